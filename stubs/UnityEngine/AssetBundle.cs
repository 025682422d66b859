// Stand-in for the Unity engine (UnityEngine.AssetBundle): a loaded bundle whose main asset is a plain GameObject named
// after the bundle file, with a MeshRenderer and a BoxCollider. The asset lives under an inactive holder object, so it is
// neither seen nor hit by rays, as assets are not part of the scene; Instantiate gives scene copies of it. Loading a
// scene (and Host.Reset) leaves the assets alone: Unity keeps a bundle's assets until Unload.
namespace UnityEngine
{
	public class AssetBundle : Object
	{
		private static GameObject _assetHolder;

		public Object mainAsset { get; private set; }

		internal AssetBundle(string bundleName)
		{
			name = bundleName;
			if (!_assetHolder) {
				_assetHolder = new GameObject("AssetBundle assets");
				_assetHolder.SetActive(false);
			}
			GameObject asset = new GameObject(bundleName);
			asset.transform.parent = _assetHolder.transform;
			asset.AddComponent<MeshRenderer>();
			asset.AddComponent<BoxCollider>();
			mainAsset = asset;
		}

		/// <summary>True for the holder of the loaded assets and for what it holds.</summary>
		internal static bool IsAsset(GameObject go)
		{
			Transform root = go.transform;
			while (root.parent != null) root = root.parent;
			return _assetHolder && root.gameObject == _assetHolder;
		}

		/// <summary>Unloads the bundle; with unloadAllLoadedObjects its asset is destroyed too (scene copies stay).</summary>
		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects && mainAsset) Destroy(mainAsset);
			mainAsset = null;
		}
	}
}
