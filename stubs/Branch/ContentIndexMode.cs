// Stands in for the Branch SDK's ContentIndexMode: whether a BranchUniversalObject may be indexed
// publicly. Only data here (no link is ever made).
public enum ContentIndexMode
{
	PUBLIC = 0,
	PRIVATE
}
