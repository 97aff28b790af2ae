using System;
using UnityEngine;

/// <summary>
/// A free spins row; its buttons raise the click events with the row's id.
/// </summary>
public abstract class FreeSpinsBase : MonoBehaviour, IFreeSpinsItem
{
    public event Action<int> GetBtnClick;
    public event Action<int> SendBtnClick;

    public abstract bool CanGet { get; }
    public abstract bool CanSend { get; }
    public abstract int Puid { get; }

    public abstract void Init(object data);
    public abstract void UpdateState(SpinsChangeType type);

    public void GetSpins()
    {
        if (GetBtnClick != null)
            GetBtnClick(Puid);
    }

    public void SendSpins()
    {
        if (SendBtnClick != null)
            SendBtnClick(Puid);
    }
}
