using System;

/// <summary>
/// A row of the free spins list: a friend, or the bonus gift.
/// </summary>
public interface IFreeSpinsItem
{
    event Action<int> GetBtnClick;
    event Action<int> SendBtnClick;

    bool CanGet { get; }
    bool CanSend { get; }
    int Puid { get; }

    void Init(object data);
    void UpdateState(SpinsChangeType type);
}
