using Serialization;
using SavegameEditor;

/// <summary>
/// State of a log holder's trigger child. Only Logs is serialized; LogsCount is its editable copy,
/// capped at MaxValues["LogHolderLogs"].
/// </summary>
[DoNotSerializePublic]
public class LogHolder
{
    [SerializeThis]
    public int Logs;

    public Savegame.DataValue LogsCount;
    public LevelSerializer.StoredData StoredData;

    public void Loaded(Savegame savegame)
    {
        LogsCount = new Savegame.DataValue(savegame, Savegame.DataValue.BLUEPRINT, Logs, 0, Constants.MaxValues["LogHolderLogs"]);
    }

    public bool changed
    {
        get { return LogsCount.IntValue != Logs; }
    }

    /// <summary>
    /// Writes the edited count into StoredData, the bytes that reach the file.
    /// </summary>
    public void Save()
    {
        Logs = LogsCount.IntValue;
        StoredData.Data = UnitySerializer.SerializeForDeserializeInto(this);
    }
}
