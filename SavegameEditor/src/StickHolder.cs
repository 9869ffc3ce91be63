using Serialization;
using SavegameEditor;

/// <summary>
/// State of a stick holder's trigger child. Only Sticks is serialized; SticksCount is its editable
/// copy, capped at MaxValues["StickHolderSticks"].
/// </summary>
[DoNotSerializePublic]
public class StickHolder
{
    [SerializeThis]
    public int Sticks;

    public Savegame.DataValue SticksCount;
    public LevelSerializer.StoredData StoredData;

    public void Loaded(Savegame savegame)
    {
        SticksCount = new Savegame.DataValue(savegame, Savegame.DataValue.BLUEPRINT, Sticks, 0, Constants.MaxValues["StickHolderSticks"]);
    }

    public bool changed
    {
        get { return SticksCount.IntValue != Sticks; }
    }

    /// <summary>
    /// Writes the edited count into StoredData, the bytes that reach the file.
    /// </summary>
    public void Save()
    {
        Sticks = SticksCount.IntValue;
        StoredData.Data = UnitySerializer.SerializeForDeserializeInto(this);
    }
}
