/*
 * IGoogleTagManager implementation that ignores initialization and pushed variables and answers
 * every string lookup with one empty value.
 */
using UnityEngine;

namespace TaldeDex.Internal
{
    class GoogleTagManagerNull : IGoogleTagManager
    {
        /// <summary>
        /// Starts empty, and no shown code assigns it, so it stays empty.
        /// </summary>
        string overrides = string.Empty;

        public void Init(string containerId)
        {
        }
        
        /// <summary>
        /// The key is ignored; every lookup returns the same overrides string.
        /// </summary>
        public string GetString(string key)
        {
            return overrides;
        }

        void LoadDataFromLocalFile()
        {
        }

        public void PushVariable(string key, string value)
        {
        }

        public void PushVariable(string key, int value)
        {
        }

        public void PushVariable(string key, float value)
        {
        }
    }
}
