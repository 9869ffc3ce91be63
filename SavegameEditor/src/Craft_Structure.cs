/// <summary>
/// A blueprint's building progress: for each material what is still needed and what was added.
/// </summary>
public class Craft_Structure
{
    /// <summary>
    /// Arm, Head and Leg have only a needed amount and a plain count. Leaves, Rock, Stick and Wood
    /// also have an Added and an InitNeeded value, and Rope has an Added value but no InitNeeded.
    /// All are plain ints, so nothing in this type keeps a count at zero or above, or at or below
    /// its Needed value.
    /// </summary>
    [SerializeThis]
    public int ArmNeeded;
    [SerializeThis]
    public int Arm;
    [SerializeThis]
    public int HeadNeeded;
    [SerializeThis]
    public int Head;
    [SerializeThis]
    public int LeavesNeeded;
    [SerializeThis]
    public int LeavesAdded;
    [SerializeThis]
    public int Leaves;
    [SerializeThis]
    public int InitNeededLeaves;
    [SerializeThis]
    public int LegNeeded;
    [SerializeThis]
    public int Leg;
    [SerializeThis]
    public int RockNeeded;
    [SerializeThis]
    public int RockAdded;
    [SerializeThis]
    public int Rock;
    [SerializeThis]
    public int InitNeededRocks;
    [SerializeThis]
    public int StickNeeded;
    [SerializeThis]
    public int StickAdded;
    [SerializeThis]
    public int Stick;
    [SerializeThis]
    public int InitNeededStick;
    [SerializeThis]
    public int RopeNeeded;
    [SerializeThis]
    public int RopeAdded;
    [SerializeThis]
    public int Rope;
    [SerializeThis]
    public int WoodNeeded;
    [SerializeThis]
    public int WoodAdded;
    [SerializeThis]
    public int Wood;
    [SerializeThis]
    public int InitNeededWood;
}
