/// <summary>
/// Holds the battery charge as a single float, marked SerializeThis like the inventory fields.
/// </summary>
public class PlayerItems
{
    [SerializeThis]
    public float BatteryCharge;
}
