/// <summary>
/// What a free spins row did: collected the friend's spins, or sent spins back.
/// </summary>
public enum SpinsChangeType
{
    Get,
    Send
}
