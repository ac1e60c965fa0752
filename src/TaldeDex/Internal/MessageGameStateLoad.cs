/*
 * Carries playtime and data, filled by name from JSON through PlatformMessage's reflection
 * parsing.
 */
using MiniJSON;

namespace TaldeDex.Internal
{
    public class MessageGameStateLoad : PlatformMessage
    {
        public long playtime;
        public string data;

        public MessageGameStateLoad(string jsonString) : base(jsonString)
        {
        }
    }
}
