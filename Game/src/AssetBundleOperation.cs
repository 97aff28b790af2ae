using UnityEngine;

/// <summary>
/// A bundle being loaded; error is set once it is done if the bundle could not be had.
/// </summary>
public class AssetBundleOperation
{
    public string assetBundleName;
    AssetBundleCreateRequest request;

    public AssetBundleOperation(string assetBundleName, AssetBundleCreateRequest request)
    {
        this.assetBundleName = assetBundleName;
        this.request = request;
    }

    public bool isDone { get { return request.isDone; } }

    public float progress { get { return request.progress; } }

    public string error { get { return isDone && request.assetBundle == null ? "Cannot load " + assetBundleName : null; } }
}
