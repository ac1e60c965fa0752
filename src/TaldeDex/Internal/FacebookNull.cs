/*
 * Implements IFacebook and IFacebookInternal with no backing service. Every action call does
 * nothing, login queries report logged out with no publish permissions, and identity and picture
 * queries return fixed or empty values.
 */
#region

using System.Collections.Generic;
using TaldeDex;
using UnityEngine;

#endregion

namespace TaldeDex.Internal
{
    class FacebookNull : IFacebook, IFacebookInternal
    {
        #region IFacebook implementation
        public void Login() { }
        public bool IsLoggedIn() { return false; }
        public void Logout() { }
        /// <summary>
        /// Returns this fixed string rather than null, so callers that build keys or messages from
        /// the id still get a non-null value.
        /// </summary>
        public string GetUserId() { return "FACEBOOK_USER_ID"; }
        public string GetUserData() { return string.Empty; }
        public bool HavePublishPermissions() { return false; }
        public void AskPublishPermissions() { }
        public void SubmitScore(int score) { }
        public void GetLeaderboardScores(int maxResults) { }
        /// <summary>
        /// Builds a new empty list on each call, so callers can enumerate the result without a null
        /// check.
        /// </summary>
        public IEnumerable<string> GetPermissions() { return new List<string>(); }
        /// <summary>
        /// Returns null for every id, so a PlayerScore built from this has no picture.
        /// </summary>
        public Texture2D GetProfilePicture(string id) { return null; }
        public void SetDefaultProfilePicture(Texture2D tex) { }
        #endregion
        #region IFacebookInternal implementation

        /// <summary>
        /// The same object serves as both the internal and the public interface.
        /// </summary>
        public IFacebook GetPublicInterface()
        {
            return this;
        }

        public void ActivateApp() { }
        public void LevelAchieved(int level, int score) { }
        public void LogPurchase(string sku, float price, string currency) { }
        public void SpentCredits(string gemType, float amount, string itemType, string itemId) { }
        /// <summary>
        /// Reports success without storing the value, whatever the path, index or value.
        /// </summary>
        public bool UpdateParamFromRemote(string[] path, int idx, object value)
        {
            return true;
        }

        public void SetGameMetrics(GameMetrics gameMetrics)
        {
        }

        #endregion
    }
}
