// Stands in for the Branch SDK (deep links, invite links and referral credits).
// There is no Branch service here: no session opens, no link is made and the credit balance is
// zero. Each call that takes a callback answers it at once with an error, which is how the SDK
// reports a failure (initSession: no object and no link properties; shareLink: no parameters;
// loadRewards: nothing changed). setIdentity has no session to name a user in.
using System.Collections.Generic;

public static class Branch
{
	public delegate void BranchCallbackWithBranchUniversalObject(BranchUniversalObject universalObject, BranchLinkProperties linkProperties, string error);
	public delegate void BranchCallbackWithParams(Dictionary<string, object> parameters, string error);
	public delegate void BranchCallbackWithStatus(bool changed, string error);

	const string NO_SESSION = "Branch is not available here: no session";

	public static void initSession(BranchCallbackWithBranchUniversalObject callback)
	{
		callback(null, null, NO_SESSION);
	}

	public static void setIdentity(string userId)
	{
	}

	public static void shareLink(BranchUniversalObject universalObject, BranchLinkProperties linkProperties, string message, BranchCallbackWithParams callback)
	{
		callback(null, NO_SESSION);
	}

	public static void loadRewards(BranchCallbackWithStatus callback)
	{
		callback(false, NO_SESSION);
	}

	public static int getCredits()
	{
		return 0;
	}
}
