/*
 * Purchase activation message whose public fields, from sku through signature, are filled by name
 * from JSON in PlatformMessage.
 */
using MiniJSON;

namespace TaldeDex.Internal
{
    public class MessageProductActivation : PlatformMessage
    {
        public string sku;
        public bool active;
        public bool restoring;
        public string orderId;
        public string storeName;
        public string cartType;
        public string receipt;
        public string signature;

        public MessageProductActivation(string jsonString) : base(jsonString)
        {
        }
    }
}
