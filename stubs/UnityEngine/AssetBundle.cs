// Stand-in for the Unity engine: an asset bundle is a folder of prefabs (<name>.json) here, loaded at once.
using System.IO;
using LitJson;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        string folder;

        // A missing folder gives a request whose assetBundle is null, as a bundle that fails to load.
        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            AssetBundleCreateRequest request = new AssetBundleCreateRequest();
            if (Directory.Exists(path))
                request.assetBundle = new AssetBundle { folder = path, name = Path.GetFileName(path) };
            return request;
        }

        public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object
        {
            AssetBundleRequest request = new AssetBundleRequest();
            request.asset = Prefabs.Read(JsonMapper.ToObject(File.ReadAllText(Path.Combine(folder, name + ".json"))));
            return request;
        }

        public void Unload(bool unloadAllLoadedObjects) { }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle;
    }

    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset;
    }
}
