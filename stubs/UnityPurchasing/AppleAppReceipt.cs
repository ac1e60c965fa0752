// Stands in for AppleAppReceipt, the App Store receipt parser (Unity IAP's receipt validation
// side) that TaldeDex.Internal.AppleReceiptValidator reads. This is billing, so it answers
// unpaid: there is no App Store receipt or Apple certificate here to check a PKCS#7 receipt
// against, so parseAsn1Data finds no in-app purchase receipt and PurchaseReceipts stays empty;
// no subscription is ever active.
using System;
using System.Collections.Generic;
using System.IO;

public class AppleAppReceipt
{
	public class AppleInAppPurchaseReceipt
	{
		AppleInAppPurchaseReceipt()
		{
		}

		public string ProductIdentifier { get; }
		public DateTime PurchaseDate { get; }
		public DateTime OriginalPurchaseDate { get; }
		public DateTime SubscriptionExpirationDate { get; }
		public DateTime CancellationDate { get; }
	}

	public Dictionary<string, List<AppleInAppPurchaseReceipt>> PurchaseReceipts { get; } = new Dictionary<string, List<AppleInAppPurchaseReceipt>>();

	public void parseAsn1Data(Stream data)
	{
	}
}
