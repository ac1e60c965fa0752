using System;
using System.Collections.Generic;

namespace TaldeDex.Internal
{
	/// <summary>
	/// Refills the batches of a currency that the game may gift (Store.GiftVC, Store.AdRewardGems).
	/// A batch gets fillCount more when it runs low and minsToFill minutes have passed since its
	/// last fill. For example, with 500 every 60 minutes, a batch at 20 gets to 520 an hour after
	/// its last fill.
	/// </summary>
	public class StoreVCBatchHandler : IRemoteConfigReceiver
	{
		class BatchParams
		{
			public int lowLevel;
			public int minsToFill;
			public int fillCount;
		}

		Dictionary<string, BatchParams> batchParams = new Dictionary<string, BatchParams>();

		public void SetBatchParams(string type, int lowLevel, int minsToFill, int fillCount)
		{
			batchParams[type] = new BatchParams {
				lowLevel = lowLevel,
				minsToFill = minsToFill,
				fillCount = fillCount
			};
		}

		/// <summary>
		/// Refills the batches below their low level.
		/// </summary>
		public void Check(SerializableDictionary<string, Store.BatchInfo> batches)
		{
			foreach (KeyValuePair<string, Store.BatchInfo> kvp in batches)
			{
				BatchParams p;
				if (batchParams.TryGetValue(kvp.Key, out p) && kvp.Value.count < p.lowLevel)
					Fill(kvp.Value, p);
			}
		}

		/// <summary>
		/// Refills the batches that hold less than needed.
		/// </summary>
		public void TryToFillIfNeeded(SerializableDictionary<string, Store.BatchInfo> batches, int needed)
		{
			foreach (KeyValuePair<string, Store.BatchInfo> kvp in batches)
			{
				BatchParams p;
				if (batchParams.TryGetValue(kvp.Key, out p) && kvp.Value.count < needed)
					Fill(kvp.Value, p);
			}
		}

		void Fill(Store.BatchInfo batch, BatchParams p)
		{
			DateTime now = TimeKeeper.Now();
			if ((now - batch.lastFill).TotalMinutes < p.minsToFill)
				return;

			batch.count += p.fillCount;
			batch.lastFill = now;
		}

		/// <summary>
		/// path[idx] is the currency, path[idx + 1] the parameter: "batch/gems/minutes_to_fill".
		/// </summary>
		public bool UpdateParamFromRemote(string[] path, int idx, object value)
		{
			BatchParams p;
			if (!batchParams.TryGetValue(path[idx], out p))
				return false;

			switch (path[idx + 1])
			{
			case "low_level": p.lowLevel = (int)(long)value; break;
			case "minutes_to_fill": p.minsToFill = (int)(long)value; break;
			case "batch_fill_count": p.fillCount = (int)(long)value; break;
			default: return false;
			}
			return true;
		}
	}
}
