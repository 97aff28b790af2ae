using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Loads the islands' asset bundles (island n from the bundle "islandn") from the folder they were
/// downloaded to, and keeps those loaded by name.
/// </summary>
public static class AssetBundleManager
{
    public static string root = Path.Combine(AppContext.BaseDirectory, "AssetBundles");
    public static Dictionary<int, IslandAsset> islandAssets = new Dictionary<int, IslandAsset>();
    static Dictionary<string, AssetBundle> loaded = new Dictionary<string, AssetBundle>();
    static HashSet<string> downloaded = new HashSet<string>();

    // The map has 14 islands.
    static AssetBundleManager()
    {
        for (int n = 1; n <= 14; n++)
            islandAssets[n] = new IslandAsset { mapAssetBundle = "island" + n };
    }

    public static AssetBundle GetLoaded(string assetBundleName)
    {
        AssetBundle bundle;
        return loaded.TryGetValue(assetBundleName, out bundle) ? bundle : null;
    }

    // A bundle not yet fetched in this session must be downloaded first.
    public static bool NeedDownload(string assetBundleName)
    {
        return !downloaded.Contains(assetBundleName);
    }

    public static AssetBundleOperation Load(string assetBundleName)
    {
        AssetBundleCreateRequest request = AssetBundle.LoadFromFileAsync(Path.Combine(root, assetBundleName));
        if (request.assetBundle != null)
        {
            loaded[assetBundleName] = request.assetBundle;
            downloaded.Add(assetBundleName);
        }
        return new AssetBundleOperation(assetBundleName, request);
    }

    public static void Unload(string assetBundleName)
    {
        AssetBundle bundle = GetLoaded(assetBundleName);
        if (bundle != null)
            bundle.Unload(false);
        loaded.Remove(assetBundleName);
    }
}
