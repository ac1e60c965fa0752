// Stands in for the Branch SDK's BranchLinkProperties, the properties of a Branch link.
// Plain data: controlParams (empty unless set) and ToJsonString writing it out as JSON.
using System.Collections.Generic;
using MiniJSON;

public class BranchLinkProperties
{
	public Dictionary<string, string> controlParams = new Dictionary<string, string>();

	public string ToJsonString()
	{
		return Json.Serialize(new Dictionary<string, object>
		{
			{ "controlParams", controlParams }
		});
	}
}
