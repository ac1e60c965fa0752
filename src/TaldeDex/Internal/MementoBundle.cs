/*
 * Groups a data string with a version number and hash.
 */
namespace TaldeDex.Internal
{
    public struct MementoBundle
    {
        public string data;
        public int version;
        public string hash;
    }
}
