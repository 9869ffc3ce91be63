/*
 * Builds a small level save in memory, encodes it in two base64 layers as a save file, and reads
 * it back for tests. Write fills two lists of the level: object entries with class ids, parents
 * and children, and serialized component data keyed by object name and type name, which Get looks
 * up.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Serialization;
using SavegameEditor;
using UnityEngine;

/// <summary>
/// Writes save files as the game would, with the serializer replacement, and reads them back.
/// </summary>
public static class Saves
{
    /// <summary>
    /// The type name defaults to the value's runtime class name, which is what Get matches with
    /// typeof(T).Name.
    /// </summary>
    static LevelSerializer.StoredData Data(string name, object value, string type = null)
    {
        return new LevelSerializer.StoredData { Name = name, ClassId = name, Type = type ?? value.GetType().Name, Data = UnitySerializer.SerializeForDeserializeInto(value) };
    }

    static LevelSerializer.StoredData At(string name, float x, float y, float z)
    {
        // Stored under the full name "UnityEngine.Transform", so Get needs that string as its type
        // to read a transform back.
        Transform t = new GameObject(name).transform;
        t.localPosition = new Vector3(x, y, z);
        return Data(name, t, "UnityEngine.Transform");
    }

    /// <summary>
    /// The player, the atmosphere, two walls at (1, 2, 3), a log holder holding 3 logs with its
    /// trigger and seven log children, a stick holder holding 5 sticks and a wall blueprint with 4
    /// of 10 logs.
    /// </summary>
    public static void Write(string file, float health)
    {
        LevelSerializer.LevelData level = new LevelSerializer.LevelData();
        List<LevelSerializer.StoredItem> items = level.StoredObjectNames;
        List<LevelSerializer.StoredData> data = level.StoredItems;
        data.Add(Data("player", new PlayerStats { Health = health, Stamina = 40, Energy = 30, Fullness = 0.5f, Armor = 10 }));
        data.Add(Data("player", new PlayerInventory { Rocks = 2, HasAxe = true }));
        data.Add(Data("player", new PlayerItems { BatteryCharge = 20 }));
        data.Add(Data("atmosphere", new TheForestAtmosphere { TimeOfDay = 90 }));
        // Insertion order makes wall, lh, sh and wall2 items 0 to 3, which is why items[1] and
        // items[2] below are the log and stick holders.
        foreach (var b in new[] { Tuple.Create("wall", 100), Tuple.Create("lh", 230), Tuple.Create("sh", 240), Tuple.Create("wall2", 100) })
        {
            items.Add(new LevelSerializer.StoredItem { Name = b.Item1, GameObjectName = b.Item1, ClassId = Constants.BuiltClassIDs[b.Item2] });
            data.Add(At(b.Item1, 1, 2, 3));
        }
        // Index 0 is the trigger and 1 to 7 are the logs; Active holds for i up to 3, so the
        // trigger and logs 1 to 3 are on, agreeing with the 3 logs stored.
        for (int i = 0; i < 8; i++)
        {
            string key = (string)typeof(Constants).GetField(i == 0 ? "LOGHOLDER_TRIGGERKEY" : "LOGHOLDER_LOG" + i + "KEY").GetValue(null);
            items[1].Children.Add(key, new List<string> { "lh_" + i });
            items.Add(new LevelSerializer.StoredItem { Name = "lh_" + i, GameObjectName = "Log" + i, ClassId = key, ParentName = "lh", Active = i <= 3 });
            data.Add(At("lh_" + i, 0, 0, i));
        }
        data.Add(Data("lh_0", new LogHolder { Logs = 3 }));
        items[2].Children.Add(Constants.STICKHOLDER_TRIGGERKEY, new List<string> { "sh_0" });
        items.Add(new LevelSerializer.StoredItem { Name = "sh_0", GameObjectName = "Trigger", ClassId = Constants.STICKHOLDER_TRIGGERKEY, ParentName = "sh" });
        data.Add(At("sh_0", 0, 0, 0));
        data.Add(Data("sh_0", new StickHolder { Sticks = 5 }));
        items.Add(new LevelSerializer.StoredItem { Name = "ghost", GameObjectName = "GhostWall(Clone)", ClassId = Constants.GhostClassIDs[100] });
        items.Add(new LevelSerializer.StoredItem { Name = "bp", GameObjectName = "Blueprint", ClassId = "bp", ParentName = "ghost" });
        data.Add(At("ghost", 5, 0, 5));
        // The 6 needed is the initial 10 minus the 4 added.
        data.Add(Data("bp", new Craft_Structure { WoodNeeded = 6, WoodAdded = 4, InitNeededWood = 10 }));

        // The serialized level is base64 encoded behind the marker, then wrapped in a SaveEntry
        // that is encoded the same way as the file text.
        LevelSerializer.SaveEntry entry = new LevelSerializer.SaveEntry { Data = "NOCOMPRESSION" + Convert.ToBase64String(UnitySerializer.SerializeForDeserializeInto(level)) };
        File.WriteAllText(file, Convert.ToBase64String(UnitySerializer.SerializeForDeserializeInto(entry)));
    }

    public static LevelSerializer.LevelData Read(string file)
    {
        LevelSerializer.SaveEntry entry = (LevelSerializer.SaveEntry)UnitySerializer.Deserialize(Convert.FromBase64String(File.ReadAllText(file)));
        // Drops the marker by its length, so the data must start with it.
        return (LevelSerializer.LevelData)UnitySerializer.Deserialize(Convert.FromBase64String(entry.Data.Substring("NOCOMPRESSION".Length)));
    }

    /// <summary>
    /// The component data of the given type stored under the given object name.
    /// </summary>
    public static T Get<T>(this LevelSerializer.LevelData level, string name, string type = null) where T : new()
    {
        T value = new T();
        // First throws when no item matches both name and type, and takes the earliest of several.
        UnitySerializer.DeserializeInto(level.StoredItems.First(d => d.Name == name && d.Type == (type ?? typeof(T).Name)).Data, value);
        return value;
    }
}
