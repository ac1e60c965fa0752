// Stands in for AssetBundleManager (Unity's asset-bundle download and load manager, with the
// game's download-status calls). There is no bundle server here: every LoadAssetAsync ends at
// once with no asset, as a failed download does, and records that bundle's download error
// (AnyDownloadError then answers true, GetDownloadingErrors lists them). Nothing is ever
// downloading: no bundle names, progress 0, speed 0. ActiveVariants holds the variants set, none
// at first.
using System;
using System.Collections.Generic;

namespace AssetBundles
{
	public static class AssetBundleManager
	{
		static string[] activeVariants = new string[0];
		static readonly Dictionary<string, string> downloadingErrors = new Dictionary<string, string>();

		public static string[] ActiveVariants
		{
			get { return activeVariants; }
			set { activeVariants = value; }
		}

		public static AssetBundleLoadAssetOperation LoadAssetAsync(string assetBundleName, string assetName, Type type)
		{
			downloadingErrors[assetBundleName] = "Failed downloading bundle " + assetBundleName + ": no bundle server here";
			return new AssetBundleLoadAssetOperation();
		}

		public static List<string> GetDownloadingBundleNames()
		{
			return new List<string>();
		}

		public static float GetDownloadProgress()
		{
			return 0f;
		}

		public static float GetDownloadSpeed()
		{
			return 0f;
		}

		public static List<string> GetDownloadingErrors()
		{
			return new List<string>(downloadingErrors.Values);
		}

		public static bool AnyDownloadError()
		{
			return downloadingErrors.Count > 0;
		}
	}
}
