namespace TaldeDex
{
	/// <summary>
	/// What the GUI shows of a product. price is the number (real money or virtual currency),
	/// displayPrice the text shown; gainType/gainCount say what a purchase gives, and
	/// inventoryPacks/inventoryCount how many packs of how many items an inventory product holds.
	/// </summary>
	public class ProductListing
	{
		public string sku;
		public string displayPrice;
		public double price;
		public double originalPrice;
		public double referencePrice;
		public string category;
		public string currency;
		public bool onSale;
		public string gainType;
		public int gainCount;
		public int inventoryPacks;
		public int inventoryCount;
	}
}
