/*
 * Serializable holder for an integer version, with a string key constant and a float constant.
 */
#region

using System;
using UnityEngine;

#endregion

namespace TaldeDex.Internal
{
    [Serializable]
    public class AB_Version
    {
        public const string AB_KEY = "AB_TESTING_VERSION";
        public const float AB_LAST_PROB = 0.75f;

        public int version;
    }
}
