/*
 * Each time the pause view is enabled, fills the easy, medium and hard mission panels with the
 * currently active missions, routing each mission by its difficulty.
 */
using TaldeDex;
using UnityEngine;

public class MissionsInPause : MonoBehaviour
{
    [SerializeField] private MissionInPauseScreen easy;

    [SerializeField] private MissionInPauseScreen medium;

    [SerializeField] private MissionInPauseScreen hard;

    private Mission[] missions;

    private void OnEnable()
    {
        missions = MissionManager.GetInstance().GetActiveMissions();
        // Missions with any other difficulty are ignored; if two share a difficulty, the later one
        // overwrites the panel.
        foreach (Mission mission in missions)
        {
            switch (mission.Difficulty)
            {
                case MissionDifficulty.Easy:
                    easy.SetUp(mission);
                    break;
                case MissionDifficulty.Medium:
                    medium.SetUp(mission);
                    break;
                case MissionDifficulty.Hard:
                    hard.SetUp(mission);
                    break;
                default:
                    break;
            }
        }
    }
}
