/// <summary>
/// Pairs a puzzle file name with an asset bundle name.
/// </summary>
public class PuzzleAsset
{
    public string puzzleFileName;
    public string puzzleAssetBundle;
}
