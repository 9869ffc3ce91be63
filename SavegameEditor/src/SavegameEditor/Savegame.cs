/*
 * Loads a savegame file into editable objects, tracks which values the user edits, and writes the
 * edits back. Load decodes the file into a SaveEntry and its LevelData, then indexes stored
 * objects and component data in an ItemStore. It wraps finished structures as Building, unfinished
 * ones as Blueprint, and each public field of the player objects as a DataValue. AfterLoad must
 * follow so every TransformData reads its values through the shared scratch transform. Saving runs
 * PreSave then Save, which copies the DataValues back, reserializes everything, writes the file
 * under a key hashed from the savegame name and makes the saved values the new baseline.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System;
using System.Reflection;
using System.Xml.Linq;
using Serialization;

namespace SavegameEditor
{
    /// <summary>
    /// Holds one savegame: the decoded containers, the player objects read out of them, the
    /// editable structures and the DataValue maps the editor binds to.
    /// </summary>
    public class Savegame : ScriptableObject
    {
        /// <summary>
        /// File key: Load reads SavePath/PlayerPrefsFile_&lt;Name&gt;.dat, and "__RESUME__" marks
        /// the main save. Save replaces it with the key it wrote to, which for other saves is the
        /// MD5 hex of SavePrefs.SavegameName.
        /// </summary>
        public string Name;

        /// <summary>
        /// Each Load makes fresh instances and fills them from the stored data whose Type string
        /// equals their class name. Save serializes them back into those same entries. SavePrefs
        /// instead comes from the editor's marker object.
        /// </summary>
        public PlayerInventory Inventory;
        public PlayerItems Items;
        public PlayerStats Stats;
        public TheForestAtmosphere Atmosphere;
        public MassDestructionSaveManager MassDestruction;
        public SavegamePrefs SavePrefs;

        /// <summary>
        /// Set by Load when Name is "__RESUME__". It picks the localized display name, forces the
        /// file key "__RESUME__" in Save, and stops Save from deleting or renaming the old file.
        /// </summary>
        public bool IsMain;

        /// <summary>
        /// Cleared at the start of Load and set again when the parse succeeds or when AfterLoad
        /// runs. A failed parse leaves it false until AfterLoad.
        /// </summary>
        public bool isLoaded = true;

        /// <summary>
        /// Buildings holds only structures whose Loaded() found a known ID. Blueprints is filtered
        /// during Load to ones with every reference and a known ghost ID. Both are rebuilt by Load
        /// and read by Save, PreSave and IsChanged.
        /// </summary>
        public List<Building> Buildings;
        public List<Blueprint> Blueprints;

        /// <summary>
        /// Kept from Load so Save can reserialize the same container objects. LevelData holds
        /// StoredObjectNames, one StoredItem per object, and StoredItems, one StoredData per
        /// component. SaveEntry.Data carries the encoded LevelData.
        /// </summary>
        protected LevelSerializer.SaveEntry SaveEntry;
        protected LevelSerializer.LevelData LevelData;

        /// <summary>
        /// When not empty, Load keeps the current SavePrefs instead of reading them from the marker
        /// object. Save clears it, so the next Load reads the live file again.
        /// </summary>
        public string BackupName = string.Empty;

        /// <summary>
        /// Scratch GameObject that every TransformData deserializes into and serializes from, so it
        /// must be assigned before AfterLoad or any PreSave runs. Building.Save declares a local of
        /// the same name and does not use this one.
        /// </summary>
        public static GameObject tmpTransform;

        /// <summary>
        /// Set true by PreSave; no method in this class sets it back.
        /// </summary>
        public bool IsSaving = false;

        /// <summary>
        /// Main saves show a localized label. Other saves show SavegameName, which Load defaults to
        /// Name when it is empty.
        /// </summary>
        public string DisplayName
        {
            get
            {
                if (IsMain)
                {
                    return Configuration.GetLang("savegameEditor.mainSavegame");
                }
                else
                {
                    return SavePrefs.SavegameName;
                }
            }
        }


        /// <summary>
        /// Filters Blueprints with a linear scan into a new list, so callers may change the result
        /// without touching Blueprints. An unknown category gives an empty list, and Blueprints
        /// must already be set by Load.
        /// </summary>
        public List<Blueprint> GetBlueprintsByCategory(int categoryID)
        {
            List<Blueprint> returnValues = new List<Blueprint>();
            for (int i = 0; i < Blueprints.Count; i++)
            {
                if (Blueprints[i].CategoryID == categoryID)
                {
                    returnValues.Add(Blueprints[i]);
                }
            }

            return returnValues;
        }

        /// <summary>
        /// Built at the end of every Load by GetDataValue, one DataValue per public bool, int or
        /// float field, keyed by field name. Save writes them back with SetDataValue and confirms
        /// them, and IsChanged reads their changed flags.
        /// </summary>
        public Dictionary<string, DataValue> InventoryData;
        public Dictionary<string, DataValue> StatsData;
        public Dictionary<string, DataValue> ItemsData;
        public Dictionary<string, DataValue> AtmosphereData;
        public Dictionary<string, DataValue> PrefsData;

        /// <summary>
        /// Index of the loaded LevelData. Load assigns it only after the whole parse succeeds, and
        /// Destroy clears it.
        /// </summary>
        public ItemStore Store;

        /// <summary>
        /// Lookup tables over one LevelData: Items by object Name, Data by object Name then
        /// component Type, ItemParents from a child's Name to its parent item, and ItemChildren
        /// from a parent's Name to its child items. All buildings and blueprints of a load share
        /// one instance and edit it alongside LevelData's lists.
        /// </summary>
        public class ItemStore
        {
            public Dictionary<string, LevelSerializer.StoredItem> Items = new Dictionary<string, LevelSerializer.StoredItem>();
            public Dictionary<string, Dictionary<string, LevelSerializer.StoredData>> Data = new Dictionary<string, Dictionary<string, LevelSerializer.StoredData>>();
            public Dictionary<string, LevelSerializer.StoredItem> ItemParents = new Dictionary<string, LevelSerializer.StoredItem>();
            public Dictionary<string, List<LevelSerializer.StoredItem>> ItemChildren = new Dictionary<string, List<LevelSerializer.StoredItem>>();

            /// <summary>
            /// Clears each table, including every child list, then drops them. Any later use of
            /// this store throws NullReferenceException.
            /// </summary>
            public void Destroy()
            {
                if (Items != null)
                {
                    Items.Clear();
                }
                if (Data != null)
                {
                    Data.Clear();
                }
                if (ItemParents != null)
                {
                    ItemParents.Clear();
                }
                if (ItemChildren != null)
                {
                    foreach (KeyValuePair<string, List<LevelSerializer.StoredItem>> pair in ItemChildren)
                    {
                        if (pair.Value != null)
                        {
                            pair.Value.Clear();
                        }
                    }
                    ItemChildren.Clear();
                }
                Items = null;
                Data = null;
                ItemParents = null;
                ItemChildren = null;
            }
        }

        /// <summary>
        /// Builds an indented debug dump of the item tree. Each call scans all items and prints
        /// those whose ParentName equals parent.Name, or whose ParentName is null when parent is
        /// null, then recurses with four more spaces of indent. For root A with child B, the output
        /// is A's block, then B's block indented inside it, then A's closing brace. An empty
        /// ParentName is not treated as a root.
        /// </summary>
        protected string parseItems(ItemStore Store, LevelSerializer.StoredItem parent = null, string tab = "")
        {
            string logString = string.Empty;

            string indent = tab;
            tab = tab + "    ";

            foreach (LevelSerializer.StoredItem item in Store.Items.Values)
            {
                // Null entries in the store are skipped.
                if(item!= null)
                if ((parent == null && item.ParentName == null) || (parent != null && item.ParentName == parent.Name))
                {
                    // Header line: GameObjectName, Name in braces, ClassId in parentheses. The
                    // layer, tag and flag lines below are not indented.
                    logString += indent + item.GameObjectName + " {" + item.Name + "} (" + item.ClassId + ") {\r\n";
                    logString += "layer: " + item.layer + "\r\n";
                    logString += "tag: " + item.tag + "\r\n";

                    logString += "xtra: " + item.setExtraData + "\r\n";
                    logString += "emptyObject: " + item.createEmptyObject + "\r\n";


                    if (item.Components != null)
                        foreach (string component in item.Components.Keys)
                        {
                            logString += tab + "component: " + component + " (" + item.Components[component] + ")\r\n";
                        }

                    if (item.Children != null)
                        foreach (string c in item.Children.Keys)
                        {
                            foreach (string child in item.Children[c])
                            {
                                logString += c + ": " + child + "\r\n";
                            }
                        }
                    if (item.ChildIds != null)
                        foreach (string child in item.ChildIds)
                        {
                            logString += ":: " + child + "\r\n";
                        }

                    // The recursive call scans the whole store again for each printed item, so the
                    // dump's cost grows quadratically with the number of items.
                    logString += parseItems(Store, item, tab);

                    logString += indent + "}\r\n";
                }
            }

            return logString;
        }

        /// <summary>
        /// Lists one line per stored component. Each line holds the object's GameObjectName when
        /// Items has that name (else nothing), then the Name, Type key, stored Type and ClassId.
        /// </summary>
        protected string parseData(ItemStore Store, string tab = "")
        {
            string logString = string.Empty;

            string tab1;
            tab1 = tab;
            tab = tab + "    ";
           
            foreach (string objName in Store.Data.Keys)
            {
                foreach (string type in Store.Data[objName].Keys)
                {
                    string name = string.Empty;
                    if(Store.Items.ContainsKey(objName))
                        name = Store.Items[objName].GameObjectName;
                  
                    logString += name + "]: "+objName + ": (" + type + ") " + Store.Data[objName][type].Type + " (" + Store.Data[objName][type].ClassId + ") \r\n";
                }
            }


            return logString;
        }

        /// <summary>
        /// Editable copy of one stored Transform. Position and Rotation are world values and Scale
        /// is local. The Loaded fields hold the values last read or confirmed, so changed can
        /// compare against them.
        /// </summary>
        public class TransformData
        {   
            public Vector3 Position;
            public Quaternion Rotation;
            public Vector3 Scale;

            public LevelSerializer.StoredData StoredData;

            public Vector3 LoadedPosition;
            public Quaternion LoadedRotation;
            public Vector3 LoadedScale;
           
            public TransformData()
            {
               
            }

            /// <summary>
            /// Deserializes the stored bytes onto the shared tmpTransform, reads the values back,
            /// then copies them into the baseline. AfterLoad calls this for every transform Load
            /// found.
            /// </summary>
            public void Loaded()
            {
                UnitySerializer.DeserializeInto(StoredData.Data, tmpTransform.transform);
                Position = tmpTransform.transform.position;
                Rotation = tmpTransform.transform.rotation;
                Scale = tmpTransform.transform.localScale;

                LoadedPosition = Position;
                LoadedRotation = Rotation;
                LoadedScale = Scale;
            }

            /// <summary>
            /// Uses Unity's Vector3 and Quaternion equality, which treats values within a small
            /// tolerance as equal, so rounding noise does not count as an edit.
            /// </summary>
            public bool changed
            {
                get
                {
                    return LoadedPosition != Position || LoadedRotation != Rotation || LoadedScale != Scale;
                }
            }

            /// <summary>
            /// Writes the edited values onto tmpTransform and reserializes it into StoredData.Data.
            /// Load took StoredData straight from LevelData.StoredItems, so the new bytes are what
            /// Save writes out. This must run before Savegame.Save serializes LevelData.
            /// </summary>
            public void PreSave()
            {
                tmpTransform.transform.position = Position;
                tmpTransform.transform.rotation = Rotation;
                tmpTransform.transform.localScale = Scale;
                StoredData.Data = UnitySerializer.SerializeForDeserializeInto(tmpTransform.transform);
            }

            public void Save()
            {
                

            }

            /// <summary>
            /// Drops the link to the stored entry; the entry itself stays in LevelData.
            /// </summary>
            public void Destroy()
            {
                StoredData = null;
            }

            /// <summary>
            /// Makes the current values the baseline so changed reads false. Savegame.Save reaches
            /// it through Blueprint and Building Confirm after the file is written.
            /// </summary>
            public void Confirm()
            {
                LoadedPosition = Position;
                LoadedRotation = Rotation;
                LoadedScale = Scale;
            }
        }

        /// <summary>
        /// An unfinished structure. StoredItem is the object carrying the Craft_Structure data, and
        /// ParentStoredItem is its parent, whose ClassId decides the ghost type. The parent's
        /// Transform entry becomes the editable Transform. Load keeps one only when all of these
        /// are present and Loaded() returns true.
        /// </summary>
        public class Blueprint
        {
            public ItemStore ItemStore;

            public LevelSerializer.StoredItem StoredItem;
            public LevelSerializer.StoredItem ParentStoredItem;
            public LevelSerializer.StoredData StoredData;
            public Craft_Structure Structure;

            public TransformData Transform;

            /// <summary>
            /// Each Needed value holds the total the structure requires, remaining plus already
            /// added. Each Added value holds what is already placed. Save splits them back into the
            /// structure's own fields.
            /// </summary>
            public DataValue HeadsNeeded;
            public DataValue HeadsAdded;
            public DataValue ArmsNeeded;
            public DataValue ArmsAdded;
            public DataValue LeavesNeeded;
            public DataValue LeavesAdded;
            public DataValue LegsNeeded;
            public DataValue LegsAdded;
            public DataValue LogsNeeded;
            public DataValue LogsAdded;
            public DataValue RocksNeeded;
            public DataValue RocksAdded;
            public DataValue SticksNeeded;
            public DataValue SticksAdded;
            public DataValue RopesNeeded;
            public DataValue RopesAdded;

            public Savegame Savegame;

            /// <summary>
            /// The ID at load or at the last Confirm; changed compares BuildingID against it.
            /// </summary>
            protected int _BuildingID;

            protected int _LoadedBuildingID;

            public Blueprint(Savegame savegame)
            {
                this.Savegame = savegame;
            }

            /// <summary>
            /// Setting the ID also looks it up in Constants.BuildingToCategory to refresh
            /// CategoryID, so only IDs present there can be assigned.
            /// </summary>
            public int BuildingID
            {
                get
                {
                    return _BuildingID;
                }
                set
                {
                    _BuildingID = value;
                    _CategoryID = Constants.BuildingToCategory[_BuildingID];
                }
            }

            protected int _CategoryID;

            public int CategoryID
            {
                get
                {
                    return _CategoryID;
                }
            }

            /// <summary>
            /// Drops references to shared store entries and the transform; nothing is removed from
            /// LevelData.
            /// </summary>
            public void Destroy()
            {
                this.ItemStore = null;
                StoredItem = null;
                ParentStoredItem = null;
                StoredData = null;
                Structure = null;

                if (Transform != null)
                {
                    Transform.Destroy();
                }
                Transform = null;
            }

            /// <summary>
            /// Sets BuildingID from the GhostClassIDs entry whose value equals the parent's
            /// ClassId. If several match, the last wins. If none match, the ID stays 0 and the
            /// method returns false, so Load drops the blueprint. On success it builds the totals:
            /// WoodNeeded 3 and WoodAdded 2 give LogsNeeded 5 and LogsAdded 2.
            /// </summary>
            public bool Loaded()
            {
                
                foreach (KeyValuePair<int, string> pair in Constants.GhostClassIDs)
                {
                    if (pair.Value == ParentStoredItem.ClassId)
                    {
                        BuildingID = pair.Key;
                    }
                }
                if (BuildingID > 0)
                {
                    _LoadedBuildingID = BuildingID;

                    
                    // These DataValues get no min or max range, so the blueprint clamping in the
                    // setters has nothing to apply.
                    ArmsNeeded = new DataValue(Savegame, DataValue.BLUEPRINT, (Structure.ArmNeeded + Structure.Arm));
                    ArmsAdded = new DataValue(Savegame, DataValue.BLUEPRINT, Structure.Arm);
                    HeadsNeeded = new DataValue(Savegame, DataValue.BLUEPRINT, (Structure.HeadNeeded + Structure.Head));
                    HeadsAdded = new DataValue(Savegame, DataValue.BLUEPRINT, Structure.Head);
                    LeavesNeeded = new DataValue(Savegame, DataValue.BLUEPRINT, (Structure.LeavesNeeded + Structure.LeavesAdded));
                    LeavesAdded = new DataValue(Savegame, DataValue.BLUEPRINT, Structure.LeavesAdded);
                    LegsNeeded = new DataValue(Savegame, DataValue.BLUEPRINT, (Structure.LegNeeded + Structure.Leg));
                    LegsAdded = new DataValue(Savegame, DataValue.BLUEPRINT, Structure.Leg);
                    LogsNeeded = new DataValue(Savegame, DataValue.BLUEPRINT, (Structure.WoodNeeded + Structure.WoodAdded));
                    LogsAdded = new DataValue(Savegame, DataValue.BLUEPRINT, Structure.WoodAdded);
                    SticksNeeded = new DataValue(Savegame, DataValue.BLUEPRINT, (Structure.StickNeeded + Structure.StickAdded));
                    SticksAdded = new DataValue(Savegame, DataValue.BLUEPRINT, Structure.StickAdded);
                    RocksNeeded = new DataValue(Savegame, DataValue.BLUEPRINT, (Structure.RockNeeded + Structure.RockAdded));
                    RocksAdded = new DataValue(Savegame, DataValue.BLUEPRINT, Structure.RockAdded);
                    RopesNeeded = new DataValue(Savegame, DataValue.BLUEPRINT, (Structure.RopeNeeded + Structure.RopeAdded));
                    RopesAdded = new DataValue(Savegame, DataValue.BLUEPRINT, Structure.RopeAdded);
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Deletes the blueprint's own object and its listed children from LevelData and the
            /// store. Component keys are gathered first and removed afterwards, because a
            /// Dictionary cannot change while it is being enumerated. Each child name in
            /// StoredItem.Children must have a Data entry, since a missing one throws
            /// KeyNotFoundException. ParentStoredItem and its data stay in place.
            /// </summary>
            public void Remove()
            {
                if (ItemStore.Data.ContainsKey(StoredItem.Name))
                {
                    List<string> types = new List<string>();
                    foreach (KeyValuePair<string, LevelSerializer.StoredData> pair in ItemStore.Data[StoredItem.Name])
                    {
                        Savegame.LevelData.StoredItems.Remove(pair.Value);
                        types.Add(pair.Key);
                    }
                    for (int i = 0; i < types.Count; i++)
                    {
                        ItemStore.Data[StoredItem.Name].Remove(types[i]);
                    }
                }

                // For each child, its component data leaves LevelData first, then its Data entry,
                // its StoredObjectNames entry and its Items entry.
                foreach (KeyValuePair<string, List<string>> pair in StoredItem.Children)
                {
                    for (int i = 0; i < pair.Value.Count; i++)
                    {
                        foreach (KeyValuePair<string, LevelSerializer.StoredData> pair2 in ItemStore.Data[pair.Value[i]])
                        {
                            Savegame.LevelData.StoredItems.Remove(pair2.Value);
                        }
                        ItemStore.Data.Remove(pair.Value[i]);
                        if (ItemStore.Items.ContainsKey(pair.Value[i]))
                        {
                            Savegame.LevelData.StoredObjectNames.Remove(ItemStore.Items[pair.Value[i]]);
                        }
                        ItemStore.Items.Remove(pair.Value[i]);
                    }
                }
                ItemStore.Items.Remove(StoredItem.Name);
                Savegame.LevelData.StoredObjectNames.Remove(StoredItem);
            }

            /// <summary>
            /// Pushes the edited transform into its stored bytes. Transform is non-null for every
            /// blueprint that survived Load's filter.
            /// </summary>
            public void PreSave()
            {
                Transform.PreSave();
            }

            /// <summary>
            /// Inverse of Loaded: remaining equals Needed minus Added, and Added goes to every
            /// mirrored field. With LogsNeeded 5 and LogsAdded 2 it writes WoodNeeded 3,
            /// InitNeededWood 5, Wood 2 and WoodAdded 2. Arms, legs, heads and ropes have no Init
            /// field here.
            /// </summary>
            public void Save()
            {

                Structure.ArmNeeded = ArmsNeeded.IntValue - ArmsAdded.IntValue;
                Structure.Arm = ArmsAdded.IntValue;
                Structure.LegNeeded = LegsNeeded.IntValue - LegsAdded.IntValue;
                Structure.Leg = LegsAdded.IntValue;
                Structure.HeadNeeded = HeadsNeeded.IntValue - HeadsAdded.IntValue;
                Structure.Head = HeadsAdded.IntValue;
                Structure.LeavesNeeded = LeavesNeeded.IntValue - LeavesAdded.IntValue;
                Structure.InitNeededLeaves = LeavesNeeded.IntValue;
                Structure.Leaves = LeavesAdded.IntValue;
                Structure.LeavesAdded = LeavesAdded.IntValue;
                Structure.RockNeeded = RocksNeeded.IntValue - RocksAdded.IntValue;
                Structure.InitNeededRocks = RocksNeeded.IntValue;
                Structure.Rock = RocksAdded.IntValue;
                Structure.RockAdded = RocksAdded.IntValue;
                Structure.StickNeeded = SticksNeeded.IntValue - SticksAdded.IntValue;
                Structure.InitNeededStick = SticksNeeded.IntValue;
                Structure.Stick = SticksAdded.IntValue;
                Structure.StickAdded = SticksAdded.IntValue;
                Structure.RopeNeeded = RopesNeeded.IntValue - RopesAdded.IntValue;
                Structure.Rope = RopesAdded.IntValue;
                Structure.RopeAdded = RopesAdded.IntValue;
                Structure.WoodNeeded = LogsNeeded.IntValue - LogsAdded.IntValue;
                Structure.InitNeededWood = LogsNeeded.IntValue;
                Structure.Wood = LogsAdded.IntValue;
                Structure.WoodAdded = LogsAdded.IntValue;

                // The parent's ClassId and prefab name follow BuildingID, so picking another ghost
                // type retargets the parent object. The name gets the "(Clone)" suffix Unity gives
                // instantiated objects.
                ParentStoredItem.ClassId = Constants.GhostClassIDs[BuildingID];
                ParentStoredItem.GameObjectName = Constants.GhostsMapping[BuildingID] + "(Clone)";


                // StoredData is the same object Load took from LevelData.StoredItems, so the new
                // bytes are written out with the level.
                StoredData.Data = UnitySerializer.SerializeForDeserializeInto(Structure);

                Transform.Save();
            }

            /// <summary>
            /// True when the transform, any of the sixteen resource values, or the ID differs from
            /// its baseline. An int or float DataValue keeps its flag once set until Confirm, even
            /// if the value is set back.
            /// </summary>
            public bool changed
            {
                get
                {
                    return (Transform.changed ||
                    ArmsNeeded.changed ||
                    ArmsAdded.changed ||
                    LegsNeeded.changed ||
                    LegsAdded.changed ||
                    HeadsNeeded.changed ||
                    HeadsAdded.changed ||
                    LeavesNeeded.changed ||
                    LeavesAdded.changed ||
                    LogsNeeded.changed ||
                    LogsAdded.changed ||
                    SticksNeeded.changed ||
                    SticksAdded.changed ||
                    RocksNeeded.changed ||
                    RocksAdded.changed ||
                    RopesNeeded.changed ||
                    RopesAdded.changed ||
                    _LoadedBuildingID!= BuildingID
                    );
                }
            }

            /// <summary>
            /// Called by Savegame.Save after the file is written. It resets every value's flag and
            /// the ID and transform baselines.
            /// </summary>
            public void Confirm()
            {
                ArmsNeeded.Confirm();
                ArmsAdded.Confirm();

                LegsNeeded.Confirm();
                LegsAdded.Confirm();

                HeadsNeeded.Confirm();
                HeadsAdded.Confirm();

                LeavesNeeded.Confirm();
                LeavesAdded.Confirm();

                LogsNeeded.Confirm();
                LogsAdded.Confirm();

                SticksNeeded.Confirm();
                SticksAdded.Confirm();

                RocksNeeded.Confirm();
                RocksAdded.Confirm();

                RopesNeeded.Confirm();
                RopesAdded.Confirm();

                Transform.Confirm();

                _LoadedBuildingID = _BuildingID;
               
            }
        }

        /// <summary>
        /// A finished structure whose StoredItem.ClassId is one of Constants.BuiltClassIDs.
        /// Changing BuildingID and saving swaps its prefab identity and rebuilds the child objects
        /// the new type needs, such as the trigger and logs for LOG_HOLDER.
        /// </summary>
        public class Building
        {
            public ItemStore ItemStore;

            public LevelSerializer.StoredItem StoredItem;

            public TransformData Transform;

            public Savegame Savegame;

            /// <summary>
            /// Created empty here. Load deserializes matching child data into them, and Save uses
            /// them only for the LOG_HOLDER and STICK_HOLDER IDs.
            /// </summary>
            public LogHolder LogHolder;
            public StickHolder StickHolder;


            public Building(Savegame savegame)
            {
                LogHolder = new LogHolder();
                StickHolder = new StickHolder();

                this.Savegame = savegame;
            }

            /// <summary>
            /// The ID at load or at the last save. Save compares BuildingID against it to tell
            /// whether the type changed.
            /// </summary>
            protected int _BuildingID;

            protected int _LoadedBuildingID;

            /// <summary>
            /// As in Blueprint, setting the ID refreshes CategoryID from
            /// Constants.BuildingToCategory.
            /// </summary>
            public int BuildingID
            {
                get
                {
                    return _BuildingID;
                }
                set
                {
                    _BuildingID = value;
                    _CategoryID = Constants.BuildingToCategory[_BuildingID];
                }
            }

            protected int _CategoryID;

            public int CategoryID
            {
                get
                {
                    return _CategoryID;
                }
            }

            /// <summary>
            /// Drops references to the store, the item and the transform; LogHolder and StickHolder
            /// are kept.
            /// </summary>
            public void Destroy()
            {
                this.ItemStore = null;
                StoredItem = null;
                if (Transform != null)
                {
                    Transform.Destroy();
                }
                Transform = null;
            }
            /// <summary>
            /// Serializes the edited transform into its stored bytes before Savegame.Save writes
            /// LevelData.
            /// </summary>
            public void PreSave()
            {

                Transform.PreSave();

            }

            /// <summary>
            /// Finds the BuiltClassIDs key for this ClassId; if several keys match, the last wins.
            /// Load creates buildings only for ClassIds in that map. When the ID is positive, the
            /// holders get the savegame to set up their own state.
            /// </summary>
            public bool Loaded()
            {

                foreach (KeyValuePair<int, string> pair in Constants.BuiltClassIDs)
                {
                    if (pair.Value == StoredItem.ClassId)
                    {
                        BuildingID = pair.Key;
                    }
                }
                if (BuildingID > 0)
                {

                    _LoadedBuildingID = BuildingID;
                    StickHolder.Loaded(this.Savegame);
                    LogHolder.Loaded(this.Savegame);
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Same steps as Blueprint.Remove: own component data first, then each listed child's
            /// data and entries, then the object itself.
            /// </summary>
            public void Remove()
            {
                if (ItemStore.Data.ContainsKey(StoredItem.Name))
                {
                    List<string> types = new List<string>();
                    foreach (KeyValuePair<string, LevelSerializer.StoredData> pair in ItemStore.Data[StoredItem.Name])
                    {
                        Savegame.LevelData.StoredItems.Remove(pair.Value);
                        types.Add(pair.Key);
                    }
                    for (int i = 0; i < types.Count; i++)
                    {
                        ItemStore.Data[StoredItem.Name].Remove(types[i]);
                    }
                }

                foreach (KeyValuePair<string, List<string>> pair in StoredItem.Children)
                {
                    for (int i = 0; i < pair.Value.Count; i++)
                    {
                        foreach (KeyValuePair<string, LevelSerializer.StoredData> pair2 in ItemStore.Data[pair.Value[i]])
                        {
                            Savegame.LevelData.StoredItems.Remove(pair2.Value);
                        }
                        ItemStore.Data.Remove(pair.Value[i]);
                        if (ItemStore.Items.ContainsKey(pair.Value[i]))
                        {
                            Savegame.LevelData.StoredObjectNames.Remove(ItemStore.Items[pair.Value[i]]);
                        }
                        ItemStore.Items.Remove(pair.Value[i]);
                    }
                }
                ItemStore.Items.Remove(StoredItem.Name);
                Savegame.LevelData.StoredObjectNames.Remove(StoredItem);
            }

            /// <summary>
            /// Writes the building back into its StoredItem and stored data. When BuildingID
            /// differs from the last saved or loaded ID, it first strips the old type's components
            /// and children, then builds what the new type needs. Every save rewrites identity
            /// fields and flags, applies per-type rules and sets holder child visibility. Finally
            /// it records the ID so the type-change blocks do not run again.
            /// </summary>
            public void Save()
            {

                // Type changed: all component data except the Transform is removed, so position
                // and rotation survive the swap.
                if (BuildingID != _LoadedBuildingID)
                {
                    if (ItemStore.Data.ContainsKey(StoredItem.Name))
                    {
                        List<string> types = new List<string>();
                        foreach (KeyValuePair<string, LevelSerializer.StoredData> pair in ItemStore.Data[StoredItem.Name])
                        {
                            if(pair.Value.Type!= "UnityEngine.Transform")
                            {
                                // The component flag goes with its data, so Components lists only
                                // what remains.
                                StoredItem.Components.Remove(pair.Key);
                                Savegame.LevelData.StoredItems.Remove(pair.Value);
                                types.Add(pair.Key);
                            }
                           
                        }
                        for (int i = 0; i < types.Count; i++)
                        {
                            ItemStore.Data[StoredItem.Name].Remove(types[i]);
                        }
                    }

                    // Old children are removed with all their data. The new type's children are
                    // created in the second type-change block below.
                    foreach (KeyValuePair<string, List<string>> pair in StoredItem.Children)
                    {
                        for (int i = 0; i < pair.Value.Count; i++)
                        {
                            foreach (KeyValuePair<string, LevelSerializer.StoredData> pair2 in ItemStore.Data[pair.Value[i]])
                            {
                                Savegame.LevelData.StoredItems.Remove(pair2.Value);
                            }
                            ItemStore.Data.Remove(pair.Value[i]);
                            if (ItemStore.Items.ContainsKey(pair.Value[i]))
                            {
                                Savegame.LevelData.StoredObjectNames.Remove(ItemStore.Items[pair.Value[i]]);
                            }
                            ItemStore.Items.Remove(pair.Value[i]);
                        }
                    }
                    StoredItem.Children = new Dictionary<string, List<string>>();
                }
                 
                // Identity follows BuildingID on every save; for an unchanged type this rewrites
                // the same values.
                StoredItem.ClassId = Constants.BuiltClassIDs[BuildingID];
                StoredItem.GameObjectName = Constants.BuiltMapping[BuildingID] + "(Clone)";
                // After this block, the addToBuilt flag is present exactly when the ID is in
                // Constants.AddToBuilt. Components is created first if missing.
                if (Constants.AddToBuilt.Contains(BuildingID))
                {
                    if (StoredItem.Components == null)
                    {
                        StoredItem.Components = new Dictionary<string, bool>();
                    }
                    if (!StoredItem.Components.ContainsKey("addToBuilt"))
                    {
                        StoredItem.Components.Add("addToBuilt", true);
                    }
                }
                else
                {
                    if (StoredItem.Components == null)
                    {
                        StoredItem.Components = new Dictionary<string, bool>();
                    }
                    if (StoredItem.Components.ContainsKey("addToBuilt"))
                    {
                        StoredItem.Components.Remove("addToBuilt");
                    }
                    
                   
                }

                // Defaults for every type; the BASIC_WALL block below overrides layer and tag.
                StoredItem.layer = 0;
                StoredItem.setExtraData = true;
                StoredItem.createEmptyObject = false;
                StoredItem.tag = "Untagged";

                // Builds the children of the new type. Each block uses a SavePrefs counter to make
                // unique names and then advances it.
                if (BuildingID != _LoadedBuildingID)
                {

                    // LOG_HOLDER gets eight children: slot 0 is a trigger carrying the LogHolder
                    // component, and slots 1 to 7 are logs. With LogHolderNum 3, the names are
                    // LogHolder3_0 to LogHolder3_7 and the counter becomes 4.
                    if (BuildingID == Constants.LOG_HOLDER)
                    {
                        // Each entry is one slot's ClassId and also its key in
                        // StoredItem.Children; index i matches pos[i] and rot[i].
                        string[] logs = {
"263f412e-5bce-41d8-bd03-61f6947930e2",
"4ec7260d-9764-4cab-a822-13d75785ef42",
"7f92cc6f-5421-4077-9641-2e5e70a24792",
"eff1fed5-2bfb-417a-afa3-6342f8afb948",
"32852ee2-7581-4eb3-a2f4-78187c8229a7",
"33d36c67-e510-44d0-b4be-ad0baff7334a",
"d6b8dd35-c911-4286-8b5d-1f44bc58ed3b",
"e9a42b7f-f7ef-487d-ae99-49d90cd56880"
};

                        // Positions and rotations are local to the holder; the trigger sits at the
                        // origin with no rotation.
                        Vector3[] pos = { Vector3.zero, Constants.LOGHOLDER_LOG1POS, Constants.LOGHOLDER_LOG2POS, Constants.LOGHOLDER_LOG3POS, Constants.LOGHOLDER_LOG4POS, Constants.LOGHOLDER_LOG5POS, Constants.LOGHOLDER_LOG6POS, Constants.LOGHOLDER_LOG7POS };
                        Quaternion[] rot = {
                            Quaternion.identity,
                            Constants.LOGHOLDER_LOG1ROTATION,
                            Constants.LOGHOLDER_LOG2ROTATION,
                            Constants.LOGHOLDER_LOG3ROTATION,
                            Constants.LOGHOLDER_LOG4ROTATION,
                            Constants.LOGHOLDER_LOG5ROTATION,
                            Constants.LOGHOLDER_LOG6ROTATION,
                            Constants.LOGHOLDER_LOG7ROTATION
                        };

                        StoredItem.Children = new Dictionary<string, List<string>>();

                        for (int i = 0; i < logs.Length; i++)
                        {
                            // Each slot key maps to a one-element list holding the child's name.
                            StoredItem.Children.Add(logs[i], new List<string>());
                            string childName = "LogHolder" + Savegame.SavePrefs.LogHolderNum + "_" + i;
                            StoredItem.Children[logs[i]].Add(childName);
                            LevelSerializer.StoredItem storedItem = new LevelSerializer.StoredItem();
                            storedItem.ParentName = StoredItem.Name;
                            storedItem.Name = childName;
                            storedItem.layer = 28;
                            storedItem.setExtraData = true;
                            storedItem.createEmptyObject = false;
                            storedItem.Components = new Dictionary<string, bool>();
                            storedItem.Components.Add("UnityEngine.Transform", true);
                            storedItem.Components.Add("UnityEngine.MeshFilter", true);
                            // Only the trigger is made active here; log visibility is set from
                            // LogsCount further down on every save.
                            if (i == 0)
                            {
                                storedItem.GameObjectName = "Trigger";
                                storedItem.tag = "Untagged";
                                storedItem.Active = true;
                                storedItem.Components.Add("UnityEngine.SphereCollider", true);
                                storedItem.Components.Add("LogHolder", true);
                            }
                            else
                            {
                                storedItem.GameObjectName = "Log" + i;
                                storedItem.tag = "Float";
                                storedItem.Components.Add("UnityEngine.MeshRenderer", true);
                            }
                            storedItem.Components.Add("StoreInformation", true);

                            // The child is registered in all four store tables and in
                            // StoredObjectNames, so the next serialization includes it.
                            // ItemParents.Add and Items.Add throw ArgumentException if the name is
                            // already taken.
                            if (!ItemStore.ItemChildren.ContainsKey(StoredItem.Name))
                            {
                                ItemStore.ItemChildren.Add(StoredItem.Name, new List<LevelSerializer.StoredItem>());
                            }

                            ItemStore.ItemChildren[StoredItem.Name].Add(storedItem);

                            ItemStore.ItemParents.Add(childName, StoredItem);
                            ItemStore.Items.Add(childName, storedItem);
                            Savegame.LevelData.StoredObjectNames.Add(storedItem);
                            if (!ItemStore.Data.ContainsKey(childName))
                            {
                                ItemStore.Data.Add(childName, new Dictionary<string, LevelSerializer.StoredData>());
                            }


                            // The child's Transform data comes from a temporary GameObject that is
                            // serialized and destroyed at once, leaving no object in the scene.
                            // Logs get the shared log scale, while the trigger keeps the default
                            // scale of one.
                            LevelSerializer.StoredData transformData = new LevelSerializer.StoredData();
                            transformData.Name = childName;
                            transformData.ClassId = logs[i];
                            transformData.Type = "UnityEngine.Transform";
                            GameObject tmpTransform = new GameObject("tmpTransform");
                            tmpTransform.transform.localPosition = pos[i];
                            tmpTransform.transform.localRotation = rot[i];
                            if (i > 0)
                            {
                                tmpTransform.transform.localScale = Constants.LOGHOLDER_LOGSCALE;
                            }
                            transformData.Data = UnitySerializer.SerializeForDeserializeInto(tmpTransform.transform);
                            UnityEngine.Object.DestroyImmediate(tmpTransform);

                            // Stored under the "UnityEngine.Transform" key so Remove and later
                            // type changes find it like loaded data.
                            ItemStore.Data[transformData.Name].Add("UnityEngine.Transform", transformData);
                            Savegame.LevelData.StoredItems.Add(transformData);

                        }



                        // The LogHolder component data belongs to child 0 and takes slot 0's
                        // ClassId. It is serialized from the current LogHolder state and linked
                        // back to it through StoredData.
                        LevelSerializer.StoredData holderData = new LevelSerializer.StoredData();
                        holderData.Name = "LogHolder" + Savegame.SavePrefs.LogHolderNum + "_0";
                        holderData.ClassId = logs[0];
                        holderData.Type = "LogHolder";

                        holderData.Data = UnitySerializer.SerializeForDeserializeInto(LogHolder);

                        LogHolder.StoredData = holderData;

                        if (!ItemStore.Data.ContainsKey(holderData.Name))
                        {
                            ItemStore.Data.Add(holderData.Name, new Dictionary<string, LevelSerializer.StoredData>());
                        }
                        ItemStore.Data[holderData.Name].Add("LogHolder", holderData);


                        Savegame.LevelData.StoredItems.Add(holderData);

                        // Advancing the counter only after every name is built keeps all eight
                        // names on one number.
                        Savegame.SavePrefs.LogHolderNum++;

                        LogHolder.StoredData = holderData;
                    }

                    // STICK_HOLDER gets the same construction with twenty-one children, a trigger
                    // plus twenty sticks, named StickHolder<StickHolderNum>_<i>. The counter is
                    // advanced once afterwards.
                    if (BuildingID == Constants.STICK_HOLDER)
                    {
                        string[] sticks = {
"263f412e-5bce-41d8-bd03-61f6947930e2",
"a54c7eff-a3b0-4e8d-a5b7-69bf94b97b1a",
"c140796d-bb06-41c4-82a0-0031008d864a",
"b09f0455-4942-4d74-9753-996d47002ebb",
"46898716-3b6a-4579-8a37-ef1da4156b4b",
"97b267fd-3c68-41c7-a402-62c0f686255f",
"36466b8a-7697-419e-9bc7-a3bdf59e2ff8",
"5f8ee658-191c-465f-8b71-61b94fc3f235",
"8dc29bf9-8839-4e49-882d-0943825f0b20",
"c147095a-c474-4d78-b3c5-d6627aa8b395",
"1d7bff5b-09d6-42e4-9223-d80c894a27b0",
"f1641afb-6986-4cfe-bf5b-86afbc148e5a",
"098870de-e04e-4414-a780-6197688046e5",
"eb96de49-49cb-48d2-b3fa-654acf3a0019",
"0ad44d48-b0bc-4ec0-b3e5-e9382fd157c9",
"e2296794-c47b-4894-8bf6-d44985a43263",
"eadc8a08-d693-4e86-ac01-4657194e9ecd",
"9dce40bf-0e3d-4aab-b601-5ee4693c826e",
"d5b52830-bf6f-4715-9aac-16fd757ba124",
"d893f87a-2bdd-4620-bbac-850ed06ba02a",
"ac08685f-ba6c-4369-a98c-7481ea7a527a"
};

                        // Slot 0 sits at the origin; pos, rot and sticks share indexes.
                        Vector3[] pos = { Vector3.zero, Constants.STICKHOLDER_STICK1POS, Constants.STICKHOLDER_STICK2POS, Constants.STICKHOLDER_STICK3POS, Constants.STICKHOLDER_STICK4POS, Constants.STICKHOLDER_STICK5POS, Constants.STICKHOLDER_STICK6POS, Constants.STICKHOLDER_STICK7POS, Constants.STICKHOLDER_STICK8POS, Constants.STICKHOLDER_STICK9POS, Constants.STICKHOLDER_STICK10POS, Constants.STICKHOLDER_STICK11POS, Constants.STICKHOLDER_STICK12POS, Constants.STICKHOLDER_STICK13POS, Constants.STICKHOLDER_STICK14POS, Constants.STICKHOLDER_STICK15POS, Constants.STICKHOLDER_STICK16POS, Constants.STICKHOLDER_STICK17POS, Constants.STICKHOLDER_STICK18POS, Constants.STICKHOLDER_STICK19POS, Constants.STICKHOLDER_STICK20POS };
                        Quaternion[] rot = {
                            Quaternion.identity,
                            Constants.STICKHOLDER_STICK1ROTATION,
                            Constants.STICKHOLDER_STICK2ROTATION,
                            Constants.STICKHOLDER_STICK3ROTATION,
                            Constants.STICKHOLDER_STICK4ROTATION,
                            Constants.STICKHOLDER_STICK5ROTATION,
                            Constants.STICKHOLDER_STICK6ROTATION,
                            Constants.STICKHOLDER_STICK7ROTATION,
                            Constants.STICKHOLDER_STICK8ROTATION,
                            Constants.STICKHOLDER_STICK9ROTATION,
                            Constants.STICKHOLDER_STICK10ROTATION,
                            Constants.STICKHOLDER_STICK11ROTATION,
                            Constants.STICKHOLDER_STICK12ROTATION,
                            Constants.STICKHOLDER_STICK13ROTATION,
                            Constants.STICKHOLDER_STICK14ROTATION,
                            Constants.STICKHOLDER_STICK15ROTATION,
                            Constants.STICKHOLDER_STICK16ROTATION,
                            Constants.STICKHOLDER_STICK17ROTATION,
                            Constants.STICKHOLDER_STICK18ROTATION,
                            Constants.STICKHOLDER_STICK19ROTATION,
                            Constants.STICKHOLDER_STICK20ROTATION
                        };

                        StoredItem.Children = new Dictionary<string, List<string>>();

                        // Same per-slot steps as the LOG_HOLDER loop: register the child in the
                        // store and LevelData, then add its Transform data.
                        for (int i = 0; i < sticks.Length; i++)
                        {
                            StoredItem.Children.Add(sticks[i], new List<string>());
                            string childName = "StickHolder" + Savegame.SavePrefs.StickHolderNum + "_" + i;
                            StoredItem.Children[sticks[i]].Add(childName);
                            LevelSerializer.StoredItem storedItem = new LevelSerializer.StoredItem();
                            storedItem.ParentName = StoredItem.Name;
                            storedItem.Name = childName;
                            storedItem.layer = 28;
                            storedItem.setExtraData = true;
                            storedItem.createEmptyObject = false;
                            storedItem.Components = new Dictionary<string, bool>();
                            storedItem.Components.Add("UnityEngine.Transform", true);
                            storedItem.Components.Add("UnityEngine.MeshFilter", true);
                            if (i == 0)
                            {
                                storedItem.GameObjectName = "Trigger";
                                storedItem.tag = "Untagged";
                                storedItem.Active = true;
                                storedItem.Components.Add("UnityEngine.SphereCollider", true);
                                storedItem.Components.Add("StickHolder", true);
                            }
                            else
                            {
                                storedItem.GameObjectName = "Stick" + i;
                                storedItem.tag = "Float";
                                storedItem.Components.Add("UnityEngine.MeshRenderer", true);
                            }
                            storedItem.Components.Add("StoreInformation", true);

                            if (!ItemStore.ItemChildren.ContainsKey(StoredItem.Name))
                            {
                                ItemStore.ItemChildren.Add(StoredItem.Name, new List<LevelSerializer.StoredItem>());
                            }

                            ItemStore.ItemChildren[StoredItem.Name].Add(storedItem);

                            ItemStore.ItemParents.Add(childName, StoredItem);
                            ItemStore.Items.Add(childName, storedItem);
                            Savegame.LevelData.StoredObjectNames.Add(storedItem);
                            if (!ItemStore.Data.ContainsKey(childName))
                            {
                                ItemStore.Data.Add(childName, new Dictionary<string, LevelSerializer.StoredData>());
                            }


                            LevelSerializer.StoredData transformData = new LevelSerializer.StoredData();
                            transformData.Name = childName;
                            transformData.ClassId = sticks[i];
                            transformData.Type = "UnityEngine.Transform";
                            GameObject tmpTransform = new GameObject("tmpTransform");
                            tmpTransform.transform.localPosition = pos[i];
                            tmpTransform.transform.localRotation = rot[i];
                            if (i > 0)
                            {
                                tmpTransform.transform.localScale = Constants.LOGHOLDER_LOGSCALE;
                            }
                            transformData.Data = UnitySerializer.SerializeForDeserializeInto(tmpTransform.transform);
                            UnityEngine.Object.DestroyImmediate(tmpTransform);

                            ItemStore.Data[transformData.Name].Add("UnityEngine.Transform", transformData);
                            Savegame.LevelData.StoredItems.Add(transformData);

                        }



                        // Same linking as for LOG_HOLDER: the StickHolder data sits on child 0
                        // under the "StickHolder" key.
                        LevelSerializer.StoredData holderData = new LevelSerializer.StoredData();
                        holderData.Name = "StickHolder" + Savegame.SavePrefs.StickHolderNum + "_0";
                        holderData.ClassId = sticks[0];
                        holderData.Type = "StickHolder";

                        holderData.Data = UnitySerializer.SerializeForDeserializeInto(StickHolder);

                        StickHolder.StoredData = holderData;

                        if (!ItemStore.Data.ContainsKey(holderData.Name))
                        {
                            ItemStore.Data.Add(holderData.Name, new Dictionary<string, LevelSerializer.StoredData>());
                        }
                        ItemStore.Data[holderData.Name].Add("StickHolder", holderData);


                        Savegame.LevelData.StoredItems.Add(holderData);

                        Savegame.SavePrefs.StickHolderNum++;

                        StickHolder.StoredData = holderData;
                    }

                    // HOUSE_BOAT adds Rigidbody, BoxCollider, MeshFilter and Buoyancy data to the
                    // building object itself, taken from fixed pre-serialized bytes. Each entry is
                    // named after the building and carries its ClassId, and the same four are
                    // marked in Components.
                    if (BuildingID == Constants.HOUSE_BOAT)
                    {
                        LevelSerializer.StoredData rigidbodyData = new LevelSerializer.StoredData();
                        rigidbodyData.Name = StoredItem.Name;
                        rigidbodyData.ClassId = StoredItem.ClassId;
                        rigidbodyData.Data = Convert.FromBase64String(@"BlNlclYxMAABAAAAIFNlcmlhbGl6ZVJpZ2lkQm9keStSaWdpZEJvZHlJbmZvAAAAAEwBAAAAAE8WE83//073xP//WRTN//9O8Mb//1kbzf//WTHE//9P//9PAwAAAMvwAAAAAMvwAAAAAMvwAAAAALrD//9P//9PAwAAAMvwMJU4RMvwQ+GqQsvwXTyqRKPE//9P//9PAwAAAMvwAAAAAMvwAAAAAMvwAAAAABfN//9P//9PAwAAAMvwVW5PvsvwspkhQMvwSfsfvBrN//9P//9PAwAAAMvwnVUMRsvwruKJRsvwXup4RknE//9P//9PBAAAAMvw42f9vcvwgEd5P8vwno2dvcvwphczvhnN//9P//9PBAAAAMvwq1i/vcvwOmldvcvwEnehu8vwSoB+PxHN//8AAAAAEs3//83MTD3vxv/////5Q+vG//+amRk+7Mb//ylcDz7txv//AADgQBXN//8AAAAAFs3//wAAAAAczf//AAAAAO7G//8HAAAAAA==");
                        rigidbodyData.Type = "UnityEngine.Rigidbody";


                        LevelSerializer.StoredData boxColliderData = new LevelSerializer.StoredData();
                        boxColliderData.Name = StoredItem.Name;
                        boxColliderData.ClassId = StoredItem.ClassId;
                        boxColliderData.Data = Convert.FromBase64String(@"BlNlclYxMAABAAAAD1N5c3RlbS5PYmplY3RbXQAAAAAxAAAAAABPCAAAAM7wTsvwZmZGQMvwpHCdP8vwH4UrQMvwAAAAAMvw4XqUvsvwAAAAAM7wWQ==");
                        boxColliderData.Type = "UnityEngine.BoxCollider";

                        LevelSerializer.StoredData meshFilterData = new LevelSerializer.StoredData();
                        meshFilterData.Name = StoredItem.Name;
                        meshFilterData.ClassId = StoredItem.ClassId;
                        meshFilterData.Data = Convert.FromBase64String(@"BlNlclYxMAAAAAAAAAAAAA4AAADZ6k8AAVbF//9TeQAAAA==");
                        meshFilterData.Type = "UnityEngine.MeshFilter";

                        LevelSerializer.StoredData buoyancyData = new LevelSerializer.StoredData();
                        buoyancyData.Name = StoredItem.Name;
                        buoyancyData.ClassId = StoredItem.ClassId;
                        buoyancyData.Data = Convert.FromBase64String(@"BlNlclYxMAABAAAACEJ1b3lhbmN5BQAAAA1zbGljZXNQZXJBeGlzC3ZveGVsc0xpbWl0D3ZveGVsSGFsZkhlaWdodBRsb2NhbEFyY2hpbWVkZXNGb3JjZQZWb3hlbHPWAwAAAABPBk7F//8AAEhDAAD//woAAAABAP//IAAAAAIA///GK9s+AwD//0///08DAAAAy/AAAAAAy/AAQJxEy/AAAAAABAD//08gAAAA//9P//9PAwAAAMvwYMEqO8vwMBeOP8vwrw1ivv//T///TwMAAADL8GDBKjvL8NtGx0DL8K8NYr7//0///08DAAAAy/DZLkK/y/ClhqZAy/Cbbbe///9P//9PAwAAAMvwO4TCv8vwMBeOP8vwWOQsv///T///TwMAAADL8Mg7gj/L8HVlsT3L8FjkLL///0///08DAAAAy/DIO4I/y/AwF44/y/DI26A///9P//9PAwAAAMvwKt2nvcvwEQfoQMvwrIsmP///T///TwMAAADL8C/ysj/L8DAXjj/L8ASrSD7//0///08DAAAAy/DIO4I/y/ARB+hAy/C98gq///9P//9PAwAAAMvwYMEqO8vwO0wpQMvwrw1ivv//T///TwMAAADL8GDBKjvL8IomlkDL8K8NYr7//0///08DAAAAy/Aq3ae9y/DA5rZAy/AntaU///9P//9PAwAAAMvwO4TCv8vwO0wpQMvwWOQsv///T///TwMAAADL8DuEwr/L8IomlkDL8FjkLL///0///08DAAAAy/CgCqK/y/Duarm/y/BY5Cy///9P//9PAwAAAMvwyDuCP8vwO0wpQMvwyNugP///T///TwMAAADL8Mg7gj/L8IomlkDL8MjboD///0///08DAAAAy/Av8rI/y/A7TClAy/AEq0g+//9P//9PAwAAAMvwL/KyP8vwiiaWQMvwBKtIPv//T///TwMAAADL8KAKor/L8O5qub/L8CnxOT///0///08DAAAAy/BuR7K/y/A7TClAy/Dno0M///9P//9PAwAAAMvwbkeyv8vwiiaWQMvw56NDP///T///TwMAAADL8NkuQr/L8J2Xzz/L8Jttt7///0///08DAAAAy/Aq3ae9y/Cdl88/y/AntaU///9P//9PAwAAAMvwBymqv8vwhy0ZP8vwiMo+P///T///TwMAAADL8Acpqr/L8Pam10DL8MoXNT///0///08DAAAAy/Cmww6/y/B1ZbE9y/A0I0W///9P//9PAwAAAMvwCCmqv8vw9qbXQMvwWOQsv///T///TwMAAADL8Ot77z7L8HVlsT3L8CnxOT///0///08DAAAAy/Dre+8+y/Duarm/y/BY5Cy///9P//9PAwAAAMvw63vvPsvw7mq5v8vwKfE5P///T///TwMAAADL8PyWmj/L8Oh2z0DL8Fz4KD8CRMX//1l2w///WQ==");
                        buoyancyData.Type = "Buoyancy";


                        // The earlier type-change block removed every non-Transform Data key of
                        // this object, so these Adds find free keys. Dictionary.Add throws
                        // ArgumentException on an existing key.
                        if (!ItemStore.Data.ContainsKey(StoredItem.Name))
                        {
                            ItemStore.Data.Add(StoredItem.Name, new Dictionary<string, LevelSerializer.StoredData>());
                        }
                        ItemStore.Data[StoredItem.Name].Add("UnityEngine.Rigidbody", rigidbodyData);
                        ItemStore.Data[StoredItem.Name].Add("UnityEngine.BoxCollider", boxColliderData);
                        ItemStore.Data[StoredItem.Name].Add("UnityEngine.MeshFilter", meshFilterData);
                        ItemStore.Data[StoredItem.Name].Add("Buoyancy", buoyancyData);
                       
                        // Adding the entries to LevelData.StoredItems is what puts them in the
                        // file; the store tables only index them.
                        Savegame.LevelData.StoredItems.Add(rigidbodyData);
                        Savegame.LevelData.StoredItems.Add(boxColliderData);
                        Savegame.LevelData.StoredItems.Add(meshFilterData);
                        Savegame.LevelData.StoredItems.Add(buoyancyData);

                        StoredItem.Components.Add("UnityEngine.Rigidbody", true);
                        StoredItem.Components.Add("UnityEngine.BoxCollider", true);
                        StoredItem.Components.Add("UnityEngine.MeshFilter", true);
                        StoredItem.Components.Add("Buoyancy", true);

                    }
                }

                

                // Runs on every save, not only after a type change. The ContainsKey check keeps
                // repeated saves from adding the flag twice, and layer 25 with tag "structure"
                // override the defaults set above.
                if (BuildingID == Constants.BASIC_WALL)
                {
                    if (!StoredItem.Components.ContainsKey("destroyStructure"))
                    {
                        StoredItem.Components.Add("destroyStructure", true);
                    }
                    StoredItem.layer = 25;
                    StoredItem.tag = "structure";
                }

                // DEAD_FALL_TRAP, HAPPY_BIRTHDAY_TRAP and NOOSE_TRAP get one reset trigger child
                // when they have none. ResetTriggerNum is raised before use, so a counter of 4
                // gives resetTrigger_5. Only the StoredItem is added; no component data is created
                // for it.
                if (BuildingID == Constants.DEAD_FALL_TRAP || BuildingID== Constants.HAPPY_BIRTHDAY_TRAP || BuildingID== Constants.NOOSE_TRAP)
                {
                    if (StoredItem.Children.Count == 0)
                    {
                        Savegame.SavePrefs.ResetTriggerNum++;
                        LevelSerializer.StoredItem storedItem = new LevelSerializer.StoredItem();
                        storedItem.ParentName = StoredItem.Name;
                        storedItem.Name = "resetTrigger_" + Savegame.SavePrefs.ResetTriggerNum;
                        storedItem.layer = 28;
                        storedItem.tag = "Grabber";
                        storedItem.setExtraData = true;
                        storedItem.createEmptyObject = false;
                        storedItem.Components = new Dictionary<string, bool>();
                        storedItem.Components.Add("UnityEngine.Transform", true);
                        storedItem.Components.Add("UnityEngine.MeshFilter", true);
                        storedItem.Components.Add("UnityEngine.SphereCollider", true);
                        storedItem.Components.Add("ResetTraps", true);
                        storedItem.Components.Add("StoreInformation", true);

                        if (StoredItem.Children == null)
                        {
                            StoredItem.Children = new Dictionary<string, List<string>>();
                        }

                        // The child is listed under this fixed slot ClassId in Children.
                        StoredItem.Children.Add("17c31c72-7a93-4d6d-bc8b-841a757c5ed1", new List<string>());
                        StoredItem.Children["17c31c72-7a93-4d6d-bc8b-841a757c5ed1"].Add(storedItem.Name);


                        
                        if (!ItemStore.ItemChildren.ContainsKey(StoredItem.Name))
                        {
                            ItemStore.ItemChildren.Add(StoredItem.Name, new List<LevelSerializer.StoredItem>());
                        }

                        ItemStore.ItemChildren[StoredItem.Name].Add(storedItem);

                        ItemStore.ItemParents.Add(storedItem.Name, StoredItem);
                        ItemStore.Items.Add(storedItem.Name, storedItem);
                        Savegame.LevelData.StoredObjectNames.Add(storedItem);

                    }
                }

                // On every save, log slot i is active when LogsCount exceeds i: with LogsCount 3,
                // the first three logs show and the other four are hidden. Each slot's first child
                // name is looked up in Items, so the children must exist, either from the file or
                // from the type-change block.
                if (BuildingID == Constants.LOG_HOLDER)
                {
                    string[] logs = {
                        "4ec7260d-9764-4cab-a822-13d75785ef42",
                        "7f92cc6f-5421-4077-9641-2e5e70a24792",
                        "eff1fed5-2bfb-417a-afa3-6342f8afb948",
                        "32852ee2-7581-4eb3-a2f4-78187c8229a7",
                        "33d36c67-e510-44d0-b4be-ad0baff7334a",
                        "d6b8dd35-c911-4286-8b5d-1f44bc58ed3b",
                        "e9a42b7f-f7ef-487d-ae99-49d90cd56880"
                    };

                    for (int i = 0; i < logs.Length; i++)
                    {
                        ItemStore.Items[StoredItem.Children[logs[i]][0]].Active = (LogHolder.LogsCount.IntValue > i);
                    }

                    // Then LogHolder writes its own state.
                    LogHolder.Save();
                }

                // Same rule for sticks with SticksCount, except that a slot missing from Children
                // is logged with its index instead of throwing.
                if (BuildingID == Constants.STICK_HOLDER)
                {
                    string[] sticks =  {
                        "a54c7eff-a3b0-4e8d-a5b7-69bf94b97b1a",
                        "c140796d-bb06-41c4-82a0-0031008d864a",
                        "b09f0455-4942-4d74-9753-996d47002ebb",
                        "46898716-3b6a-4579-8a37-ef1da4156b4b",
                        "97b267fd-3c68-41c7-a402-62c0f686255f",
                        "36466b8a-7697-419e-9bc7-a3bdf59e2ff8",
                        "5f8ee658-191c-465f-8b71-61b94fc3f235",
                        "8dc29bf9-8839-4e49-882d-0943825f0b20",
                        "c147095a-c474-4d78-b3c5-d6627aa8b395",
                        "1d7bff5b-09d6-42e4-9223-d80c894a27b0",
                        "f1641afb-6986-4cfe-bf5b-86afbc148e5a",
                        "098870de-e04e-4414-a780-6197688046e5",
                        "eb96de49-49cb-48d2-b3fa-654acf3a0019",
                        "0ad44d48-b0bc-4ec0-b3e5-e9382fd157c9",
                        "e2296794-c47b-4894-8bf6-d44985a43263",
                        "eadc8a08-d693-4e86-ac01-4657194e9ecd",
                        "9dce40bf-0e3d-4aab-b601-5ee4693c826e",
                        "d5b52830-bf6f-4715-9aac-16fd757ba124",
                        "d893f87a-2bdd-4620-bbac-850ed06ba02a",
                        "ac08685f-ba6c-4369-a98c-7481ea7a527a"
                    };

                    for (int i = 0; i < sticks.Length; i++)
                    {
                        if (StoredItem.Children.ContainsKey(sticks[i]))
                        {
                            ItemStore.Items[StoredItem.Children[sticks[i]][0]].Active = (StickHolder.SticksCount.IntValue > i);
                        }
                        else
                        {
                            Debug.Log(i);
                        }
                    }

                    StickHolder.Save();
                }

                Transform.Save();
                // Recording the ID here means the type-change blocks and changed's ID check see no
                // change until BuildingID is edited again.
                _LoadedBuildingID = BuildingID;
            }

            /// <summary>
            /// Checks the ID, then the transform, and consults a holder's changed only when the ID
            /// is that holder's type. The first true result is returned.
            /// </summary>
            public bool changed
            {
                get
                {
                    if (BuildingID != _LoadedBuildingID)
                    {
                        return true;
                    }
                    if (Transform.changed)
                    {
                        return true;
                    }
                    if (BuildingID == Constants.LOG_HOLDER)
                    {
                        if (LogHolder.changed)
                        {
                            return true;
                        }
                    }
                    if (BuildingID == Constants.STICK_HOLDER)
                    {
                        if (StickHolder.changed)
                        {
                            return true;
                        }
                    }
                    return false;
                }
            }

            /// <summary>
            /// Makes the ID and transform the baseline; holder values are not touched here.
            /// </summary>
            public void Confirm()
            {
                _LoadedBuildingID = BuildingID;

                Transform.Confirm();

            }
        }

        /// <summary>
        /// One editable int, float or bool, with the value it had at load or last confirm and a
        /// changed flag. type says which SavePrefs switch can lift the range. INVENTORY uses
        /// ignoreInventoryMax and STATS uses ignoreStatsMax. BLUEPRINT is always bounded and
        /// SAVEPREFS is not bounded.
        /// </summary>
        public class DataValue
        {



            public const int INVENTORY = 0;
            public const int STATS = 1;
            public const int BLUEPRINT = 2;
            public const int SAVEPREFS = 3;

            /// <summary>
            /// Each constructor sets exactly one of these, and Confirm uses them to pick which
            /// baseline to refresh.
            /// </summary>
            public bool isInt;
            public bool isFloat;
            public bool isBoolean;

            protected float _FloatValue;

            protected int _IntValue;
            /// <summary>
            /// With a range, the value is clamped before comparing: min 0 and max 100 turn 150 into
            /// 100. The flag is set when the result differs from InitFloatValue and is not cleared
            /// when it matches. SavePrefs is read only for INVENTORY and STATS values.
            /// </summary>
            public float FloatValue
            {
                get
                {
                    return _FloatValue;
                }
                set
                {
                    if (useMinMax)
                    {
                        if ((type == INVENTORY && !Savegame.SavePrefs.ignoreInventoryMax) || (type == STATS && !Savegame.SavePrefs.ignoreStatsMax) || (type==BLUEPRINT))
                        {
                            if (value > MaxFloatValue) value = MaxFloatValue;
                            if (value < MinFloatValue) value = MinFloatValue;
                        }
                    }
                    if (value != InitFloatValue)
                    {
                        changed = true;
                    }
                    _FloatValue = value;
                }
            }

            public int IntValue
            {
                get
                {
                    return _IntValue;
                }
                // Same range rule as FloatValue, after which any negative result becomes 0 even
                // without a range. Setting -5 stores 0; with max 10, setting 12 stores 10.
                set
                {
                    
                    if (useMinMax)
                    {
                        if ((type == INVENTORY && !Savegame.SavePrefs.ignoreInventoryMax) || (type == STATS && !Savegame.SavePrefs.ignoreStatsMax) || (type == BLUEPRINT))
                        {
                            if (value > MaxValue) value = MaxValue;
                            if (value < MinValue) value = MinValue;
                        }
                    }
                    if (value < 0) value = 0;
                    if (value != InitIntValue)
                    {
                        changed = true;
                    }
                    _IntValue = value;
                }
            }

            protected bool _BoolValue;

            public bool BoolValue
            {
                get
                {
                    return _BoolValue;
                }
                // Unlike the number setters, this flag follows the value exactly and clears when
                // the value is set back to InitBoolValue.
                set
                {
                    if (value != InitBoolValue)
                    {
                        changed = true;
                    }
                    else
                    {
                        changed = false;
                    }
                    _BoolValue = value;
                }
            }

            /// <summary>
            /// Used to read the SavePrefs switches while clamping.
            /// </summary>
            public Savegame Savegame;

            public int type;

            public bool changed;

            /// <summary>
            /// Set only by the two ranged constructors.
            /// </summary>
            public bool useMinMax;

            public bool InitBoolValue;
            public int InitIntValue;
            public float InitFloatValue;

            public int MaxValue;
            public int MinValue;
            public float MaxFloatValue;
            public float MinFloatValue;

            /// <summary>
            /// The initial value is recorded before it passes through the setter, so changed starts
            /// false unless clamping alters it. A value of 150 with max 100 is stored as 100 and
            /// starts changed.
            /// </summary>
            public DataValue(Savegame savegame, int type, float val, float minValue, float maxValue)
            {
                Savegame = savegame;
                this.type = type;

                isFloat = true;
                InitFloatValue = val;
                useMinMax = true;
                MinFloatValue = minValue;
                MaxFloatValue = maxValue;

                FloatValue = val;
            }

            /// <summary>
            /// Unranged float, stored as given with changed false.
            /// </summary>
            public DataValue(Savegame savegame, int type, float val)
            {
                Savegame = savegame;
                this.type = type;

                isFloat = true;
                InitFloatValue = val;


                FloatValue = val;
            }

            /// <summary>
            /// Ranged int with the same start rule; a negative start also becomes 0 and counts as
            /// changed.
            /// </summary>
            public DataValue(Savegame savegame, int type, int val, int minValue, int maxValue)
            {
                Savegame = savegame;
                this.type = type;

                isInt = true;
                InitIntValue = val;
                useMinMax = true;
                MinValue = minValue;
                MaxValue = maxValue;

                IntValue = val;
            }

            /// <summary>
            /// Unranged int, so only the floor at 0 applies: -3 starts as 0 with changed true.
            /// </summary>
            public DataValue(Savegame savegame, int type, int val)
            {
                Savegame = savegame;
                this.type = type;

                isInt = true;
                InitIntValue = val;


                IntValue = val;
            }

            /// <summary>
            /// Bool values have no range, and changed starts false.
            /// </summary>
            public DataValue(Savegame savegame, int type, bool val)
            {
                Savegame = savegame;
                this.type = type;

                isBoolean = true;
                InitBoolValue = val;
                BoolValue = val;
            }

            /// <summary>
            /// Makes the current value the baseline for its kind and clears changed.
            /// </summary>
            public void Confirm()
            {
                if (isInt)
                {
                    InitIntValue = IntValue;
                }
                if (isFloat)
                {
                    InitFloatValue = FloatValue;
                }
                if (isBoolean)
                {
                    InitBoolValue = BoolValue;
                }
                changed = false;
            }
        }

        /// <summary>
        /// LoadResultCode is set by every Load. SaveResultCode is reset by PreSave and read by
        /// Save.
        /// </summary>
        public ResultCode LoadResultCode;
        public ResultCode SaveResultCode;

        public delegate void OnLoadDelegate(Savegame savegame, ResultCode code);
        public OnLoadDelegate OnLoad;

        /// <summary>
        /// Only records the backup name. The next Load reads that backup and keeps the current
        /// SavePrefs.
        /// </summary>
        public ResultCode LoadBackup(string backupName)
        {
            BackupName = backupName;

                return ResultCode.OK;
            
        }



        /// <summary>
        /// Walks obj's public fields by reflection. Each field whose name is a key gets the value
        /// of the matching kind, chosen by the field's type: bool fields take BoolValue, int fields
        /// IntValue and float fields FloatValue. Fields of other types, and keys with no field, are
        /// ignored.
        /// </summary>
        public void SetDataValue(object obj, Dictionary<string, DataValue> data)
        {
            FieldInfo[] fields = obj.GetType().GetFields();
            for (int i = 0; i < fields.Length; i++)
            {
                string fieldName = fields[i].Name;
                if (data.ContainsKey(fieldName))
                {
                    if (fields[i].FieldType == typeof(bool))
                    {
                        fields[i].SetValue(obj, data[fieldName].BoolValue);
                    }
                    if (fields[i].FieldType == typeof(int))
                    {
                        fields[i].SetValue(obj, data[fieldName].IntValue);
                    }
                    if (fields[i].FieldType == typeof(float))
                    {
                        fields[i].SetValue(obj, data[fieldName].FloatValue);
                    }
                }
            }
        }

        /// <summary>
        /// Runs only when SaveResultCode is OK, so a failure in PreSave skips the whole save. The
        /// old file is copied to Backup_Save.dat before anything is written. Every value is
        /// confirmed only after the new file is on disk, so a failed write leaves the changed flags
        /// set.
        /// </summary>
        public void Save()
        {
            if (SaveResultCode == ResultCode.OK)
            {



                // The key the savegame is written to, known to the catch block below.
                string fileKey = Name;
                try
                {
                    // Clearing it makes the next Load read the live file.
                    BackupName = string.Empty;

                    bool setData=false;

                    // Edits go back into the objects before they are serialized.
                    SetDataValue(Inventory, InventoryData);
                    SetDataValue(Stats, StatsData);
                    SetDataValue(Items, ItemsData);
                    SetDataValue(Atmosphere, AtmosphereData);
                    SetDataValue(SavePrefs, PrefsData);

                    // Applied after SetDataValue, so SavePrefs.SunRotation overrides any
                    // RotationSpeed value from AtmosphereData.
                    Atmosphere.RotationSpeed = SavePrefs.SunRotation;


                    // Non-main saves are keyed by the MD5 of SavegameName in the system default
                    // encoding, written as 32 uppercase hex characters, two per hash byte.
                    // Renaming the savegame therefore changes the file name, which the rename step
                    // below follows.
                    MD5 md5 = MD5.Create();

                    byte[] hashedBytes = md5.ComputeHash(System.Text.Encoding.Default.GetBytes(SavePrefs.SavegameName));

                    StringBuilder builder = new StringBuilder(hashedBytes.Length * 2);
                    
                    foreach (byte hashByte in hashedBytes)

                        builder.Append(hashByte.ToString("X2"));



                    fileKey = builder.ToString();

                    if (IsMain)
                    {
                        fileKey = "__RESUME__";
                    }

                    // Copies the current file aside, overwriting any older copy, so the catch
                    // block can restore it.
                    if (File.Exists(Configuration.Get("SavePath") + "/" + "PlayerPrefsFile_" + fileKey + ".dat"))
                    {
                        File.Copy(Configuration.Get("SavePath") + "/" + "PlayerPrefsFile_" + fileKey + ".dat", Configuration.Get("SavePath") + "/" + "Backup_Save.dat",true);
                    }
                    // The five player objects are written back into the entries whose Type names
                    // their class, the same entries Load read them from.
                    for (int i = 0; i < LevelData.StoredItems.Count; i++)
                    {
                        if (LevelData.StoredItems[i].Type == "PlayerInventory")
                        {
                            LevelData.StoredItems[i].Data = UnitySerializer.SerializeForDeserializeInto(Inventory);
                        }
                        if (LevelData.StoredItems[i].Type == "PlayerItems")
                        {
                            LevelData.StoredItems[i].Data = UnitySerializer.SerializeForDeserializeInto(Items);
                        }
                        if (LevelData.StoredItems[i].Type == "TheForestAtmosphere")
                        {
                            LevelData.StoredItems[i].Data = UnitySerializer.SerializeForDeserializeInto(Atmosphere);
                        }
                        if (LevelData.StoredItems[i].Type == "PlayerStats")
                        {
                            LevelData.StoredItems[i].Data = UnitySerializer.SerializeForDeserializeInto(Stats);
                        }
                        if (LevelData.StoredItems[i].Type == "MassDestructionSaveManager")
                        {
                            LevelData.StoredItems[i].Data = UnitySerializer.SerializeForDeserializeInto(MassDestruction);
                        }

                    }
                    // Blueprint saves rewrite their Craft_Structure bytes and their parent's
                    // identity.
                    for (int i = 0; i < Blueprints.Count; i++)
                    {
                        Blueprints[i].Save();
                    }
                    // Building saves can advance the LogHolderNum, StickHolderNum and
                    // ResetTriggerNum counters in SavePrefs. They run before SavePrefs is
                    // serialized into the placeholder below, so the stored counters are already
                    // advanced; PrefsData takes them on, so the next save goes on from them.
                    for (int i = 0; i < Buildings.Count; i++)
                    {
                        Buildings[i].Save();
                    }
                    PrefsData["LogHolderNum"].IntValue = SavePrefs.LogHolderNum;
                    PrefsData["StickHolderNum"].IntValue = SavePrefs.StickHolderNum;
                    PrefsData["ResetTriggerNum"].IntValue = SavePrefs.ResetTriggerNum;
                    /*savePrefs*/

                    for (int i = 0; i < LevelData.StoredObjectNames.Count; i++)
                    {
                        // SavePrefs is stored base64-encoded in the GameObjectName of a marker
                        // object whose name starts with "SAVEGAME_EDITOR_". Every marker found
                        // gets the current prefs and the fixed Name.
                        if ((LevelData.StoredObjectNames[i] != null) && (LevelData.StoredObjectNames[i].GameObjectName != null) && LevelData.StoredObjectNames[i].GameObjectName.StartsWith("SAVEGAME_EDITOR_"))
                        {
                            setData = true;
                            LevelData.StoredObjectNames[i].GameObjectName = "SAVEGAME_EDITOR_" + Convert.ToBase64String(UnitySerializer.SerializeForDeserializeInto(SavePrefs));
                            LevelData.StoredObjectNames[i].Name = "SAVEGAME_EDITOR";
                        }
                    }

                    // Saving a file that has no marker yet adds one as an empty object.
                    if (!setData)
                    {
                        LevelSerializer.StoredItem storedItem = new LevelSerializer.StoredItem();


                        storedItem.GameObjectName = "SAVEGAME_EDITOR_" + Convert.ToBase64String(UnitySerializer.SerializeForDeserializeInto(SavePrefs));
                        storedItem.Name = "SAVEGAME_EDITOR";
                        storedItem.createEmptyObject = true;
                        LevelData.StoredObjectNames.Add(storedItem);
                    }


                    // Mirrors Load in reverse: the LevelData bytes become base64 behind the
                    // "NOCOMPRESSION" prefix, that text goes into SaveEntry.Data, and the
                    // serialized SaveEntry is base64-encoded as the file text.
                    byte[] levelDataBytes = UnitySerializer.SerializeForDeserializeInto(LevelData);

                    string levelDataText = "NOCOMPRESSION" + Convert.ToBase64String(levelDataBytes);

                    SaveEntry.Data = levelDataText;

                    byte[] saveEntryBytes = UnitySerializer.SerializeForDeserializeInto(SaveEntry);

                    string fileText = Convert.ToBase64String(saveEntryBytes);

                    

                    // Overwrites the file for the key computed above.
                    File.WriteAllText(Configuration.Get("SavePath") + "/" + "PlayerPrefsFile_" + fileKey + ".dat", fileText);

                    // Only after the write do the values become the new baseline, so IsChanged
                    // then reads false for what was saved.
                    string[] keys = InventoryData.Keys.ToArray();
                    for (int i=0; i<keys.Length;i++)
                    {
                        InventoryData[keys[i]].Confirm();
                    }

                    keys = StatsData.Keys.ToArray();
                    for (int i = 0; i < keys.Length; i++)
                    {
                        StatsData[keys[i]].Confirm();
                    }

                    for (int i = 0; i < Blueprints.Count; i++)
                    {
                        Blueprints[i].Confirm();
                    }

                    for (int i = 0; i < Buildings.Count; i++)
                    {
                        Buildings[i].Confirm();
                    }

                    foreach (Dictionary<string, DataValue> values in new[] { ItemsData, AtmosphereData, PrefsData })
                    {
                        foreach (DataValue value in values.Values)
                        {
                            value.Confirm();
                        }
                    }

                    // A renamed non-main save moves its Backups_<Name> folder to the new key and
                    // deletes the file under the old key. Nothing is moved when Name was empty.
                    if (!IsMain)
                    {
                        if (fileKey != Name)
                        {
                            if (Name != string.Empty)
                            {
                                if (Directory.Exists(Configuration.Get("SavePath") + "/" + "Backups_" + Name))
                                {
                                    Directory.Move(Configuration.Get("SavePath") + "/" + "Backups_" + Name, Configuration.Get("SavePath") + "/" + "Backups_" + fileKey);
                                }
                                File.Delete(Configuration.Get("SavePath") + "/" + "PlayerPrefsFile_" + Name + ".dat");
                            }
                        }
                    }

                    // Later Save and Load calls use the key just written.
                    Name = fileKey;

                    // The pre-save copy is only needed while writing.
                    if (File.Exists(Configuration.Get("SavePath") + "/" + "Backup_Save.dat"))
                    {
                        File.Delete(Configuration.Get("SavePath") + "/" + "Backup_Save.dat");
                    }

                }
                catch (Exception ex)
                {
                    Debug.Log(ex.ToString());

                    // Puts the pre-save copy back under the key it was copied from and removes it,
                    // then reports ERROR_UNKNOWN.
                    if (File.Exists(Configuration.Get("SavePath") + "/" + "Backup_Save.dat"))
                    {
                        File.Copy(Configuration.Get("SavePath") + "/" + "Backup_Save.dat", Configuration.Get("SavePath") + "/" + "PlayerPrefsFile_" + fileKey + ".dat", true);
                        File.Delete(Configuration.Get("SavePath") + "/" + "Backup_Save.dat");
                    }
                    
                    // The code stays ERROR_UNKNOWN, so later Save calls do nothing until PreSave
                    // resets it.
                    SaveResultCode = ResultCode.ERROR_UNKNOWN;
                }


            }
        }

        /// <summary>
        /// Starts a save: resets SaveResultCode to OK and writes every blueprint and building
        /// transform into its stored bytes. Any exception sets ERROR_UNKNOWN, which makes the next
        /// Save do nothing. tmpTransform must be assigned first.
        /// </summary>
        public void PreSave()
        {
            IsSaving = true;

            SaveResultCode = ResultCode.OK;

            try
            {
                for (int i = 0; i < Blueprints.Count; i++)
                {
                    Blueprints[i].PreSave();
                }
                for (int i = 0; i < Buildings.Count; i++)
                {
                    Buildings[i].PreSave();
                }


            }
            catch (Exception e)
            {
                SaveResultCode = ResultCode.ERROR_UNKNOWN;
            }

        }

        /// <summary>
        /// Reads every stored Transform found by Load onto the shared tmpTransform, including ones
        /// not attached to a structure. It needs a prior Load and an assigned tmpTransform, and it
        /// sets isLoaded.
        /// </summary>
        public void AfterLoad()
        {
            foreach (TransformData t in LoadedTransformData)
            {
                t.Loaded();
            }
            isLoaded = true;
        }

        /// <summary>
        /// Filled by Load with one TransformData per stored Transform entry.
        /// </summary>
        protected List<TransformData> LoadedTransformData;

        public void SetInventoryData(Dictionary<string, DataValue> Data)
        {

        }

        /// <summary>
        /// Wraps each public field of obj. A name in Constants.MaxFloatValues gets a float range
        /// from 0 to its max; otherwise a name in Constants.MaxValues gets an int range from 0 to
        /// its max; otherwise the field gets an unranged value by its type. Other field types are
        /// skipped. With max 20, a stored 25 becomes 20 and starts changed. The ranged branches
        /// unbox by cast, so a listed field of another type throws InvalidCastException.
        /// </summary>
        protected Dictionary<string, DataValue> GetDataValue(int type, object obj)
        {
            Dictionary<string, DataValue> returnValues = new Dictionary<string, DataValue>();

            FieldInfo[] fields = obj.GetType().GetFields();
            for (int i = 0; i < fields.Length; i++)
            {
                string fieldName = fields[i].Name;
                if (Constants.MaxFloatValues.ContainsKey(fieldName))
                {

                    DataValue value = new DataValue(this, type, (float)fields[i].GetValue(obj), 0, Constants.MaxFloatValues[fieldName]);
                    returnValues.Add(fieldName, value);
                }
                else if (Constants.MaxValues.ContainsKey(fieldName))
                {

                    DataValue value = new DataValue(this, type, (int)fields[i].GetValue(obj), 0, Constants.MaxValues[fieldName]);
                    returnValues.Add(fieldName, value);
                }
                else
                {

                    if (fields[i].FieldType == typeof(float))
                    {
                        DataValue value = new DataValue(this, type, (float)fields[i].GetValue(obj));
                        returnValues.Add(fieldName, value);
                    }
                    if (fields[i].FieldType == typeof(int))
                    {
                        DataValue value = new DataValue(this, type, (int)fields[i].GetValue(obj));
                        returnValues.Add(fieldName, value);
                    }
                    if (fields[i].FieldType == typeof(bool))
                    {
                        DataValue value = new DataValue(this, type, (bool)fields[i].GetValue(obj));
                        returnValues.Add(fieldName, value);
                    }
                }
            }

            return returnValues;
        }

        /// <summary>
        /// Reads the file for Name, or for BackupName, into LevelData and rebuilds every index,
        /// structure and DataValue map. The parse runs in passes: clean up items, index objects,
        /// link parents, read component data and blueprints, attach transforms, then filter
        /// buildings and blueprints. Failures set LoadResultCode, but the DataValue maps are still
        /// rebuilt from whatever objects exist.
        /// </summary>
        public void Load()
        {
            isLoaded = false;
            LoadedTransformData = new List<TransformData>();
            string path = Configuration.Get("SavePath") + "/" + "PlayerPrefsFile_" + Name + ".dat";
            if (Name == "__RESUME__")
            {
                IsMain = true;
            }
            // A backup is read from Backups_<Name>/<BackupName>.bkp instead of the live file.
            if(BackupName!= string.Empty)
            {
                path = Configuration.Get("SavePath") + "/" + "Backups_" + Name + "/" + BackupName + ".bkp";
            }

            // Fresh objects, so a failed parse leaves default values rather than the previous
            // save's values. SavePrefs is kept when reading a backup.
            Items = new PlayerItems();
            Inventory = new PlayerInventory();
            Stats = new PlayerStats();
            Atmosphere = new TheForestAtmosphere();
            MassDestruction = new MassDestructionSaveManager();
            if (BackupName == string.Empty)
            {
                SavePrefs = new SavegamePrefs();
            }
            // A missing file sets ERROR_FILENOTFOUND.
            if (System.IO.File.Exists(path))
            {
                try
                {
                    string data = System.IO.File.ReadAllText(path);

                    byte[] fileBytes = Convert.FromBase64String(data);

                    // The file text is base64 of a SaveEntry, whose Data is "NOCOMPRESSION"
                    // followed by base64 of LevelData. Any decoding failure, including a Data
                    // string shorter than the prefix, lands in the catch as ERROR_CORRUPTEDFILE.
                    SaveEntry = (LevelSerializer.SaveEntry)UnitySerializer.Deserialize(fileBytes);
                    string levelDataBase64 = SaveEntry.Data.Substring(("NOCOMPRESSION").Length);
                    byte[] levelDataBytes = Convert.FromBase64String(levelDataBase64);

                    LevelData = (LevelSerializer.LevelData)UnitySerializer.Deserialize(levelDataBytes);

                    // "Sparks" objects are collected here and removed after the loop, together
                    // with their data, because a List cannot change while it is being enumerated.
                    List<LevelSerializer.StoredItem> trashItems = new List<LevelSerializer.StoredItem>();
                    foreach (LevelSerializer.StoredItem item in LevelData.StoredObjectNames)
                    {
                        if (item.GameObjectName == "Sparks")
                        {
                            trashItems.Add(item);
                            continue;
                        }
                        // These objects get fixed Names, and the loop below gives component data
                        // with matching ClassIds the same Names. This lets the Name-keyed tables
                        // link each object to its data.
                        if (item.GameObjectName == "AtmosphereSettings")
                        {
                            item.Name = "a1f6ef43-b68e-4d81-8f59-65a189b24174";
                        }
                        if (item.GameObjectName == "PlaneOpeningController")
                        {
                            item.Name = "c592278a-366a-48a7-9bba-217bd22f3cae";
                        }
                        if (item.GameObjectName == "MassDestructionSaveManager")
                        {
                            item.Name = "3653a766-f74e-4c55-87eb-faebc6f17feb";
                        }
                        if (item.GameObjectName == "player")
                        {
                            item.Name = "92a03c89-fbe0-47ce-89f7-bb4b1d103e0e";
                        }
                        if (item.GameObjectName == "Yacht")
                        {
                            item.Name = "c8286ec3-6447-404f-8c03-a9b0c174757c";
                        }
                        if (item.GameObjectName == "testSaver(Clone)")
                        {
                            item.Name = "4c296e88-91de-4588-aecb-a79542255293";
                        }
                    }

                    foreach (LevelSerializer.StoredData storedData in LevelData.StoredItems)
                    {
                        if (storedData.ClassId == "c6d5fe12-a275-4b19-b92c-964d814f32d7")
                        {
                            storedData.Name = "3653a766-f74e-4c55-87eb-faebc6f17feb";
                        }
                        if (storedData.ClassId == "4e490e3a-a941-4c0e-94d1-6ab8ac69e45d")
                        {
                            storedData.Name = "92a03c89-fbe0-47ce-89f7-bb4b1d103e0e";
                        }
                        if (storedData.ClassId == "92daf4ea-d053-4421-98bc-7bf919d24bd3")
                        {
                            storedData.Name = "a1f6ef43-b68e-4d81-8f59-65a189b24174";
                        }
                        if (storedData.ClassId == "14e00f22-3642-47a2-b084-c7daadd9f5dd")
                        {
                            storedData.Name = "c592278a-366a-48a7-9bba-217bd22f3cae";
                        }
                        if (storedData.ClassId == "a9c18b55-af6d-4545-af05-4394cda7189f")
                        {
                            storedData.Name = "c8286ec3-6447-404f-8c03-a9b0c174757c";
                        }
                        if (storedData.ClassId == "6229343b-60d6-4706-b0ff-7ee27f496d21")
                        {
                            storedData.Name = "4c296e88-91de-4588-aecb-a79542255293";
                        }
                    }

                    List<LevelSerializer.StoredData> trashData = new List<LevelSerializer.StoredData>();

                    // A trashed object's data is found by Name. The rename loop above does not
                    // touch Sparks items, so they keep their Names.
                    foreach (LevelSerializer.StoredItem trashItem in trashItems)
                    {
                        foreach (LevelSerializer.StoredData storedData in LevelData.StoredItems)
                        {
                            if (storedData.Name == trashItem.Name)
                            {
                                trashData.Add(storedData);
                            }
                        }
                        LevelData.StoredObjectNames.Remove(trashItem);
                    }

                    foreach (LevelSerializer.StoredData trashDatum in trashData)
                    {
                        LevelData.StoredItems.Remove(trashDatum);
                    }

                    // Local tables used only during Load: StoredNames maps a Name to its item with
                    // the first one winning, and StoredNameParents maps a child's Name to its
                    // parent item.
                    Dictionary<string, LevelSerializer.StoredItem> StoredNames = new Dictionary<string, LevelSerializer.StoredItem>();
                    Dictionary<string, LevelSerializer.StoredItem> StoredNameParents = new Dictionary<string, LevelSerializer.StoredItem>();

                    ItemStore storedItemsMap = new ItemStore();

                    // Buildings are keyed by object Name. A second building with the same Name
                    // throws in Add, and the load fails as corrupted.
                    Dictionary<string, Building> boundBuildings = new Dictionary<string, Building>();



                    // First pass: create buildings, index items by Name and build each parent's
                    // child list. Items with a null Name are not indexed by Name, and for
                    // duplicate Names the first item is kept.
                    for (int i = 0; i < LevelData.StoredObjectNames.Count; i++)
                    {
                        #region stuff

                        if (Constants.BuiltClassIDs.Values.Contains(LevelData.StoredObjectNames[i].ClassId))
                        {
                            Building building = new Building(this);
                            building.StoredItem = LevelData.StoredObjectNames[i];
                            building.ItemStore = storedItemsMap;
                            boundBuildings.Add(building.StoredItem.Name, building);
                        }


                        #endregion

                        if (LevelData.StoredObjectNames[i].Name != null)
                        if (!storedItemsMap.Items.ContainsKey(LevelData.StoredObjectNames[i].Name))
                        {
                            storedItemsMap.Items.Add(LevelData.StoredObjectNames[i].Name, LevelData.StoredObjectNames[i]);
                        }
                        // Prefs come from the marker only when reading the live file. A marker
                        // that fails to decode is ignored and the fresh defaults stay.
                        if (BackupName == string.Empty)
                        {
                            if ((LevelData.StoredObjectNames[i] != null) && (LevelData.StoredObjectNames[i].GameObjectName != null) && LevelData.StoredObjectNames[i].GameObjectName.StartsWith("SAVEGAME_EDITOR_"))
                            {
                                try
                                {
                                    string prefsBase64 = LevelData.StoredObjectNames[i].GameObjectName.Substring(("SAVEGAME_EDITOR_").Length);
                                    byte[] prefsBytes = Convert.FromBase64String(prefsBase64);
                                    UnitySerializer.DeserializeInto(prefsBytes, SavePrefs);
                                }
                                catch (Exception e)
                                {

                                }
                            }
                        }



                        // Children are grouped under the parent's Name even when the parent object
                        // is not in the file.
                        if (LevelData.StoredObjectNames[i].ParentName != null && LevelData.StoredObjectNames[i].ParentName != string.Empty)
                        {
                            if (!storedItemsMap.ItemChildren.ContainsKey(LevelData.StoredObjectNames[i].ParentName))
                            {
                                storedItemsMap.ItemChildren.Add(LevelData.StoredObjectNames[i].ParentName, new List<LevelSerializer.StoredItem>());
                            }
                            if (!storedItemsMap.ItemChildren[LevelData.StoredObjectNames[i].ParentName].Contains(LevelData.StoredObjectNames[i]))
                            {
                                storedItemsMap.ItemChildren[LevelData.StoredObjectNames[i].ParentName].Add(LevelData.StoredObjectNames[i]);
                            }


                        }
                        if (LevelData.StoredObjectNames[i].Name != null)
                        if (!StoredNames.ContainsKey(LevelData.StoredObjectNames[i].Name))
                        {
                            StoredNames.Add(LevelData.StoredObjectNames[i].Name, LevelData.StoredObjectNames[i]);
                        }

                    }

                    // Second pass, run after every Name is indexed, so a child listed before its
                    // parent still finds it.
                    for (int i = 0; i < LevelData.StoredObjectNames.Count; i++)
                    {
                        if (LevelData.StoredObjectNames[i].ParentName != null && LevelData.StoredObjectNames[i].ParentName != string.Empty)
                        {
                            if (!storedItemsMap.ItemParents.ContainsKey(LevelData.StoredObjectNames[i].Name))
                            {
                                if (storedItemsMap.Items.ContainsKey(LevelData.StoredObjectNames[i].ParentName))
                                {
                                    storedItemsMap.ItemParents.Add(LevelData.StoredObjectNames[i].Name, storedItemsMap.Items[LevelData.StoredObjectNames[i].ParentName]);
                                }
                            }
                        }

                        if (LevelData.StoredObjectNames[i].ParentName != null && LevelData.StoredObjectNames[i].ParentName != string.Empty)
                        {
                            if (StoredNames.ContainsKey(LevelData.StoredObjectNames[i].ParentName))
                            {
                                if (!StoredNameParents.ContainsKey(LevelData.StoredObjectNames[i].Name))
                                {

                                    StoredNameParents.Add(LevelData.StoredObjectNames[i].Name, StoredNames[LevelData.StoredObjectNames[i].ParentName]);
                                }
                            }
                        }
                    }

                    // Blueprints are built while the component data is indexed.
                    Blueprints = new List<Blueprint>();

                    for (int i = 0; i < LevelData.StoredItems.Count; i++)
                    {
                        // Holder data is recognised by belonging to a direct child of a building
                        // object.
                        if (StoredNameParents.ContainsKey(LevelData.StoredItems[i].Name) && boundBuildings.ContainsKey(StoredNameParents[LevelData.StoredItems[i].Name].Name))
                        {

                            #region logHolder+StickHolder

                            Building building = boundBuildings[StoredNameParents[LevelData.StoredItems[i].Name].Name];

                            if (LevelData.StoredItems[i].Type == "LogHolder")
                            {
                                UnitySerializer.DeserializeInto(LevelData.StoredItems[i].Data, building.LogHolder);
                                building.LogHolder.StoredData = LevelData.StoredItems[i];
                            }

                            if (LevelData.StoredItems[i].Type == "StickHolder")
                            {
                                UnitySerializer.DeserializeInto(LevelData.StoredItems[i].Data, building.StickHolder);
                                building.StickHolder.StoredData = LevelData.StoredItems[i];
                            }

                            
                            #endregion
                        }


                        // Data is indexed by object Name and component Type. A repeated pair
                        // throws in Add and fails the load.
                        if (!storedItemsMap.Data.ContainsKey(LevelData.StoredItems[i].Name))
                        {
                            storedItemsMap.Data.Add(LevelData.StoredItems[i].Name, new Dictionary<string, LevelSerializer.StoredData>());
                        }
                        storedItemsMap.Data[LevelData.StoredItems[i].Name].Add(LevelData.StoredItems[i].Type, LevelData.StoredItems[i]);

                        // A blueprint is any Craft_Structure data whose object is indexed and has
                        // a parent; its ghost type is checked later by Loaded.
                        if (LevelData.StoredItems[i].Type == "Craft_Structure" && StoredNames.ContainsKey(LevelData.StoredItems[i].Name) && StoredNameParents.ContainsKey(LevelData.StoredItems[i].Name))
                        {
                            Blueprint blueprint = new Blueprint(this);

                            blueprint.ItemStore = storedItemsMap;

                            blueprint.StoredItem = StoredNames[LevelData.StoredItems[i].Name];
                            blueprint.ParentStoredItem = StoredNameParents[LevelData.StoredItems[i].Name];

                            blueprint.StoredData = LevelData.StoredItems[i];
                            blueprint.Structure = new Craft_Structure();

                            UnitySerializer.DeserializeInto(LevelData.StoredItems[i].Data, blueprint.Structure);

                            Blueprints.Add(blueprint);
                            
                        }

                        // The player objects are filled from the entries whose Type names their
                        // class.
                        if (LevelData.StoredItems[i].Type == "PlayerInventory")
                        {
                            UnitySerializer.DeserializeInto(LevelData.StoredItems[i].Data, Inventory);
                        }
                        if (LevelData.StoredItems[i].Type == "PlayerItems")
                        {
                            UnitySerializer.DeserializeInto(LevelData.StoredItems[i].Data, Items);
                        }
                        if (LevelData.StoredItems[i].Type == "PlayerStats")
                        {
                            UnitySerializer.DeserializeInto(LevelData.StoredItems[i].Data, Stats);
                        }
                        if (LevelData.StoredItems[i].Type == "TheForestAtmosphere")
                        {
                            UnitySerializer.DeserializeInto(LevelData.StoredItems[i].Data, Atmosphere);
                        }
                        if (LevelData.StoredItems[i].Type == "MassDestructionSaveManager")
                        {
                            UnitySerializer.DeserializeInto(LevelData.StoredItems[i].Data, MassDestruction);
                        }

                    }



                    // Transforms are attached in a separate pass because the blueprints must exist
                    // first. A building's transform is the one on its own object. A blueprint's
                    // transform is the one on its parent object, so several blueprints under one
                    // parent share it.
                    for (int i = 0; i < LevelData.StoredItems.Count; i++)
                    {
                        if (LevelData.StoredItems[i].Type == "UnityEngine.Transform")
                        {
                            TransformData t = new TransformData();
                            t.StoredData = LevelData.StoredItems[i];
                            LoadedTransformData.Add(t);
                            if (boundBuildings.ContainsKey(LevelData.StoredItems[i].Name))
                            {
                                boundBuildings[LevelData.StoredItems[i].Name].Transform = t;
                            }
                            else
                            {
                                for (int j = 0; j < Blueprints.Count; j++)
                                {
                                    if (LevelData.StoredItems[i].Name == Blueprints[j].ParentStoredItem.Name)
                                    {
                                        Blueprints[j].Transform = t;
                                    }
                                }

                            }

                        }
                    }


                    // Only buildings whose Loaded() finds a positive ID are kept.
                    Buildings = new List<Building>();

                    foreach (KeyValuePair<string, Building> pair in boundBuildings)
                    {

                        if (boundBuildings[pair.Key].Loaded())
                        {
                            Buildings.Add(boundBuildings[pair.Key]);
                        }
                    }





                    // Blueprints missing any reference or failing Loaded() are removed. i is
                    // stepped back after RemoveAt so the entry that moved into slot i is checked
                    // too. Loaded() runs last, only when every reference is present.
                    for (int i = 0; i < Blueprints.Count; i++)
                    {
                        if (Blueprints[i].StoredData == null || Blueprints[i].ParentStoredItem == null || Blueprints[i].StoredItem == null || Blueprints[i].Structure == null  || Blueprints[i].Transform == null  || !Blueprints[i].Loaded())
                        {
                            Blueprints.RemoveAt(i);
                            i--;
                        }
                    }

                    // Store is replaced only when the whole parse succeeds.
                    Store = storedItemsMap;

                    isLoaded = true;
                    LoadResultCode = ResultCode.OK;

                }
                catch (Exception ex)
                {
                    // Any exception in the parse marks the file corrupted. Fields assigned before
                    // the throw keep their new values.
                    Debug.Log(ex.ToString());
                    LoadResultCode = ResultCode.ERROR_CORRUPTEDFILE;
                }
            }
            else
            {
                LoadResultCode = ResultCode.ERROR_FILENOTFOUND;
            }

            // Defaults the display name to the file key.
            if (SavePrefs.SavegameName == string.Empty)
            {
                SavePrefs.SavegameName = Name;
            }

            // Always rebuilt, even after a failed load. AtmosphereData and ItemsData use STATS, so
            // their clamping follows ignoreStatsMax. PrefsData uses SAVEPREFS and is not bounded.
            InventoryData = GetDataValue(DataValue.INVENTORY, Inventory);
            StatsData = GetDataValue(DataValue.STATS, Stats);
            AtmosphereData = GetDataValue(DataValue.STATS, Atmosphere);
            ItemsData = GetDataValue(DataValue.STATS, Items);
            PrefsData = GetDataValue(DataValue.SAVEPREFS, SavePrefs);

        }

        /// <summary>
        /// Releases the loaded state: each blueprint drops its references, the store tables are
        /// cleared, and the containers and player objects are dropped. StatsData, ItemsData,
        /// AtmosphereData, PrefsData, Atmosphere, MassDestruction and SavePrefs are left as they
        /// are.
        /// </summary>
        public void Destroy()
        {
            if (Blueprints != null)
            {
                for (int i = 0; i < Blueprints.Count; i++)
                {
                    Blueprints[i].Destroy();
                }
                Blueprints.Clear();
            }
            Blueprints = null;

            if (Buildings != null)
            {
                Buildings.Clear();
            }
            Buildings = null;
            if (Store != null)
            {
                Store.Destroy();
            }
            Store = null;

            Inventory = null;
            Items = null;
            Stats = null;

            Buildings = null;

            SaveEntry = null;

            LevelData = null;

            if (InventoryData != null)
            {
                InventoryData.Clear();
            }
            InventoryData = null;
        }

        /// <summary>
        /// Returns true at the first changed value. It checks the inventory, stats, items, prefs
        /// and atmosphere maps, then buildings, then blueprints. It needs a Load whose parse set
        /// Buildings and Blueprints, since both lists are assigned only inside the parse.
        /// </summary>
        public bool IsChanged()
        {
            string[] keys = InventoryData.Keys.ToArray();
            
            for (int i = 0; i < keys.Length; i++)
            {
                if (InventoryData[keys[i]].changed)
                {
                    return true;
                }
            }


            keys = StatsData.Keys.ToArray();

            for (int i = 0; i < keys.Length; i++)
            {
                if (StatsData[keys[i]].changed)
                {
                    return true;
                }
            }

            keys = ItemsData.Keys.ToArray();

            for (int i = 0; i < keys.Length; i++)
            {
                if (ItemsData[keys[i]].changed)
                {
                    return true;
                }
            }

            keys = PrefsData.Keys.ToArray();

            for (int i = 0; i < keys.Length; i++)
            {
                if (PrefsData[keys[i]].changed)
                {
                    return true;
                }
            }
            keys = AtmosphereData.Keys.ToArray();

            for (int i = 0; i < keys.Length; i++)
            {
                if (AtmosphereData[keys[i]].changed)
                {
                    return true;
                }
            }
            for (int i = 0; i < Buildings.Count; i++)
            {
                if(Buildings[i].changed)
                {
                    return true;
                }
            }

            for (int i = 0; i < Blueprints.Count; i++)
            {
                if(Blueprints[i].changed)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
