/*
 * Implements the public and internal game-services interfaces with no backend. Sign-in always
 * reports signed out, player queries return fixed strings, and score, achievement, UI and
 * save-state calls do nothing. Two static helpers build local file paths for cloud playtime and
 * data that any caller can use without an instance.
 */
#region

using UnityEngine;
using TaldeDex;
using System;

#endregion

namespace TaldeDex.Internal
{
    public class GameServicesNull : IGameServices, IGameServicesInternal
    {
        /// <summary>
        /// Appends "/cloud_playtime.txt" to Unity's persistentDataPath; nothing in this class reads
        /// or writes the file.
        /// </summary>
        public static string CloudPlayTimeFileName()
        {
            return Application.persistentDataPath + "/cloud_playtime.txt";
        }

        /// <summary>
        /// Same pattern as CloudPlayTimeFileName, ending in "/cloud_data.txt".
        /// </summary>
        public static string CloudDataFileName()
        {
            return Application.persistentDataPath + "/cloud_data.txt";
        }

        #region IGameServices

        public void AutoSignIn()
        {
        }

        public bool IsSignedIn()
        {
            return false;
        }

        public void SignIn()
        {
        }

        public void SignOut()
        {
        }

        /// <summary>
        /// Fixed non-null id, identical on every call.
        /// </summary>
        public string GetPlayerId()
        {
            return "PLAYER_ID";
        }

        public string GetPlayerDisplayName()
        {
            return "Player";
        }

        public void SubmitScore(int score)
        {
        }

        public void GetLeaderboardScores(int maxResults)
        {
        }

        public void SubmitAchievementProgress(string achievement, double percent)
        {
        }

        public void SubmitAchievementComplete(string achievement)
        {
        }

        public void ResetAchievements()
        {
        }

        public void ShowLeaderboard()
        {
        }

        public void ShowAchievements()
        {
        }

        #endregion

        #region IGameServicesInternal

        /// <summary>
        /// The object serves as its own public interface.
        /// </summary>
        public IGameServices GetPublicInterface()
        {
            return this;
        }

        public void SaveGameState(System.TimeSpan playTime, string data)
        {
        }

        /// <summary>
        /// Returns without starting any load, so no loaded game-state result comes from this class.
        /// </summary>
        public void LoadGameStateAsync()
        {
        }

        public void DeleteGameState()
        {
        }
        
        public void EventIncrement(string id, int count)
        {
        }


        #endregion
    }
}
