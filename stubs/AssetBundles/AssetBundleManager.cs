// Stand-in for the AssetBundle loader (AssetBundles.AssetBundleManager): no bundles exist, so every operation is done at once and loads nothing.
using System.Collections;
using System.Collections.Generic;

namespace AssetBundles
{
	public class AssetBundleManager
	{
		public static AssetBundleManager Instance { get; } = new AssetBundleManager();

		/// <summary>Names in the loaded chip bundle; null as no bundle is ever loaded.</summary>
		public List<string> bundleChip;

		public static void SetSourceAssetBundleURL(string absolutePath) { }

		public static AssetBundleLoadOperation Initialize() => new AssetBundleLoadOperation();

		public static AssetBundleLoadOperation LoadLevelAsync(string assetBundleName, string levelName, bool isAdditive)
			=> new AssetBundleLoadOperation();
	}

	/// <summary>A coroutine-able load that is already finished.</summary>
	public class AssetBundleLoadOperation : IEnumerator
	{
		public object Current => null;
		public bool MoveNext() => false;
		public void Reset() { }
	}
}
