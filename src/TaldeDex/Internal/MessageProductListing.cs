/*
 * Store listing message; sku, prices, category and currency are filled by name from JSON in
 * PlatformMessage.
 */
using MiniJSON;

namespace TaldeDex.Internal
{
    public class MessageProductListing : PlatformMessage
    {
        public string sku;
        public string displayPrice;
        public double price;
        public string category;
        public string currency;

        public MessageProductListing(string jsonString) : base(jsonString)
        {
        }
    }
}
