// Stands in for AssetBundleLoadAssetOperation (Unity's asset-bundle manager: the wait for one
// asset, run as a coroutine). With no bundle server the download has already failed when it is
// made: MoveNext answers false at once (done), and GetAsset gives null (no asset).
using System.Collections;

namespace AssetBundles
{
	public class AssetBundleLoadAssetOperation : IEnumerator
	{
		internal AssetBundleLoadAssetOperation()
		{
		}

		public object Current
		{
			get { return null; }
		}

		public bool MoveNext()
		{
			return false;
		}

		public void Reset()
		{
		}

		public T GetAsset<T>() where T : UnityEngine.Object
		{
			return null;
		}
	}
}
