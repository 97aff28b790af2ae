using System;

/// <summary>
/// A friend on the free spins list. get and send are 1 while the gift can be collected or spins sent;
/// a change of either is told to the row that shows it.
/// </summary>
public class FreeSpinsData
{
    public int uid;
    public string name;
    public int cur_pic;
    public string fbpic;
    public string platformUid;
    public bool isGot;
    public Action OnGetSpins;
    public Action OnSendSpins;
    int mGet;
    int mSend;

    public int get
    {
        get { return mGet; }
        set
        {
            bool changed = mGet != value;
            mGet = value;
            if (changed && OnGetSpins != null)
                OnGetSpins();
        }
    }

    public int send
    {
        get { return mSend; }
        set
        {
            bool changed = mSend != value;
            mSend = value;
            if (changed && OnSendSpins != null)
                OnSendSpins();
        }
    }
}
