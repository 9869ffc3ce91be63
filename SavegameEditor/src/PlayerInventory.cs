/// <summary>
/// The player's carried items: a count for each inventory value the editor lists, a flag for each
/// Has* item.
/// </summary>
public class PlayerInventory
{
    /// <summary>
    /// Every count is a plain int, so nothing in this type keeps it at zero or above. The Has flags
    /// further down are separate bools that this type never ties to any count, for example HasBow
    /// to Arrows.
    /// </summary>
    [SerializeThis]
    public int LizardSkins;
    [SerializeThis]
    public int ThrowFlares;
    [SerializeThis]
    public int Batteries;
    [SerializeThis]
    public int BombTimed;
    [SerializeThis]
    public int Molotovs;
    [SerializeThis]
    public int Arrows;
    [SerializeThis]
    public int Meds;
    [SerializeThis]
    public int MedsCrafted;
    [SerializeThis]
    public int Sodas;
    [SerializeThis]
    public int ChocolateBars;
    [SerializeThis]
    public int Fish;
    [SerializeThis]
    public int Rabbits;
    [SerializeThis]
    public int Lizards;
    [SerializeThis]
    public int Heads;
    [SerializeThis]
    public int Arms;
    [SerializeThis]
    public int Legs;
    [SerializeThis]
    public int Teeth;
    [SerializeThis]
    public int Leaves;
    [SerializeThis]
    public int Rocks;
    [SerializeThis]
    public int Ropes;
    [SerializeThis]
    public int Sticks;
    [SerializeThis]
    public int Booze;
    [SerializeThis]
    public int CBoards;
    [SerializeThis]
    public int Cloth;
    [SerializeThis]
    public int Coins;
    [SerializeThis]
    public int Feathers;
    [SerializeThis]
    public int Notes;
    [SerializeThis]
    public int AloeVera;
    [SerializeThis]
    public int MariGold;
    [SerializeThis]
    public int Coneflower;
    [SerializeThis]
    public int Seeds;
    [SerializeThis]
    public int Thistle;
    [SerializeThis]
    public bool HasAxe;
    /// <summary>
    /// HasAxe, HasAxeCrafted and HasAxeRusty are three independent flags, and any number of them
    /// can be true at once.
    /// </summary>
    [SerializeThis]
    public bool HasAxeCrafted;
    [SerializeThis]
    public bool HasAxeRusty;
    [SerializeThis]
    public bool HasFlareGun;
    [SerializeThis]
    public bool HasTorch;
    [SerializeThis]
    public bool HasWalkman;
    [SerializeThis]
    public bool HasPedometer;
    [SerializeThis]
    public bool HasFireStick;
    [SerializeThis]
    public bool HasSpear;
    [SerializeThis]
    public bool HasBow;
}
