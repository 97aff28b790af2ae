/// <summary>
/// The wheel's state: the energy (spins) and the cash king shown beside it.
/// </summary>
public class WheelData
{
    public int energy;
    public int maxTili;
    public CashKing cashKing = new CashKing();
}
