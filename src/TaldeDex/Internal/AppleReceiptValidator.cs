using System;
using System.IO;
using System.Collections.Generic;

namespace TaldeDex.Internal
{
	public class AppleReceiptValidator
	{
		private AppleAppReceipt appReceipt;
		private readonly string subscriptionSkuPrefix;
		
		/// <summary>
		/// Parses the receipt.
		/// IsSubscribedAtTime can be used to check whether the provided receipt is a valid subscription receipt after constructing the validator
		/// </summary>
		/// <param name="receiptData">Stream for the PKCS#7 receipt DER encoded</param>
		/// <param name="bundleId">Bundle ID of the app</param>
		/// <param name="subscriptionSkuPrefix">Expected SKU prefix for all subscription products in the family</param>
		public AppleReceiptValidator (Stream receiptData, string bundleId, string subscriptionSkuPrefix)
		{
			appReceipt = new AppleAppReceipt();
			this.subscriptionSkuPrefix = subscriptionSkuPrefix;
			
			// Parsing happens once here, so later checks never reread the stream.
			appReceipt.parseAsn1Data(receiptData);
		}
		
		/// <summary>
		/// Returns true when the app receipt contains the specified in-app product that isn't expired at the specified date.
		/// </summary>
		public bool IsSubscribedAtTime(DateTime currentDate) 
		{
			// Checks every purchase of every product and stops at the first match; a receipt with
			// no purchases gives false.
			foreach(KeyValuePair<string,List<AppleAppReceipt.AppleInAppPurchaseReceipt>> items in appReceipt.PurchaseReceipts)
			{
				foreach(AppleAppReceipt.AppleInAppPurchaseReceipt receipt in items.Value)
				{
					if (IsInAppSubscribedAtTime(receipt, currentDate))
					{
						return true;
					}
				}
			}
			return false;
		}

		//once a subscription is active, Apple does not provide a cancellation date,
		//even if the user had cancelled the device should be subscribed UNTIL the subscription time runs out
		static readonly DateTime notCancelledDate = new DateTime(1, 1, 1, 0, 0, 0);

		private bool IsInAppSubscribedAtTime (AppleAppReceipt.AppleInAppPurchaseReceipt receipt, DateTime currentDate)
		{
			//product id check
			if(!receipt.ProductIdentifier.StartsWith(subscriptionSkuPrefix, StringComparison.Ordinal))
			{
				return false;
			}
			
			//purchase date in the past
			if(currentDate < receipt.PurchaseDate && currentDate < receipt.OriginalPurchaseDate) 
			{
				return false;
			}
			
			//expiration in the future
			if(DateTime.Compare(receipt.SubscriptionExpirationDate, currentDate) < 0)
			{
				return false;
			}
			
			//is not cancelled - see comment above
			if(DateTime.Compare(notCancelledDate, receipt.CancellationDate) < 0) 
			{
				return false;
			}
			
			return true;
		}

		/// <summary>
		/// Returns true when the app receipt holds a subscription of the product family that is active at the given time.
		/// This check does NOT include an online check for revocation
		/// </summary>
		public static bool ReceiptHasValidSubscriptionAtTime(Stream receiptData, string bundleId, string subscriptionSkuPrefix, DateTime time) 
		{
			AppleReceiptValidator validator = new AppleReceiptValidator(receiptData, bundleId, subscriptionSkuPrefix);
			return validator.IsSubscribedAtTime(time);
		}
	}
}
