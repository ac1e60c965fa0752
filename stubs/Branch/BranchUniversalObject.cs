// Stands in for the Branch SDK's BranchUniversalObject, the content a Branch link points to.
// Plain data: the fields the game sets, and ToJsonString writing them out as JSON.
using System.Collections.Generic;
using MiniJSON;

public class BranchUniversalObject
{
	public string canonicalIdentifier = "";
	public string title = "";
	public ContentIndexMode contentIndexMode = ContentIndexMode.PUBLIC;

	public string ToJsonString()
	{
		return Json.Serialize(new Dictionary<string, object>
		{
			{ "canonicalIdentifier", canonicalIdentifier },
			{ "title", title },
			{ "contentIndexMode", contentIndexMode.ToString() }
		});
	}
}
