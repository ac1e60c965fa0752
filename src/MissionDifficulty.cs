/// <summary>
/// Serialized in the mission assets and used as the slot index of the active missions, so the
/// order must stay Easy, Medium, Hard.
/// </summary>
public enum MissionDifficulty
{
	Easy,
	Medium,
	Hard
}
