/*
 * No-op IFirebase implementation: both methods accept their arguments and do nothing.
 */
using TaldeDex;

namespace TaldeDex.Internal
{
	class FirebaseNull : IFirebase
	{
        public void SetCustomDimension (string dimension, string value) { }
        public void SendEvent(string kind, string[] dicc) { }
    }
}
