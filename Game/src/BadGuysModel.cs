/// <summary>
/// The players who attacked this one; needRefresh marks the list for reloading on its next use.
/// </summary>
public class BadGuysModel
{
    static BadGuysModel mInstance;
    public bool needRefresh;

    public static BadGuysModel Instance
    {
        get
        {
            if (mInstance == null)
                mInstance = new BadGuysModel();
            return mInstance;
        }
    }
}
