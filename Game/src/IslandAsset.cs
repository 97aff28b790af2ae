/// <summary>
/// The asset bundle that holds an island's model.
/// </summary>
public class IslandAsset
{
    public string mapAssetBundle;
}
