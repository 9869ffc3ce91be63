// Stand-in for the save serializer's level data classes (replacement of the game's save serializer).
using System.Collections.Generic;

namespace Serialization
{
    public class LevelSerializer
    {
        /// <summary>
        /// A save file: its text is the base64 of this entry serialized; Data is "NOCOMPRESSION"
        /// plus the base64 of the serialized LevelData.
        /// </summary>
        public class SaveEntry
        {
            public string Data;
        }

        public class LevelData
        {
            public List<StoredItem> StoredObjectNames = new List<StoredItem>();
            public List<StoredData> StoredItems = new List<StoredData>();
        }

        /// <summary>
        /// One stored object; its components' data are the StoredData of the same Name.
        /// </summary>
        public class StoredItem
        {
            public string Name;
            public string ClassId;
            public string GameObjectName;
            public string ParentName;
            public string tag;
            public int layer;
            public bool Active;
            public bool setExtraData;
            public bool createEmptyObject;
            public Dictionary<string, bool> Components = new Dictionary<string, bool>();
            public Dictionary<string, List<string>> Children = new Dictionary<string, List<string>>();
            public List<string> ChildIds;
        }

        /// <summary>
        /// The serialized bytes of one component (Type) of the object called Name.
        /// </summary>
        public class StoredData
        {
            public string Name;
            public string ClassId;
            public string Type;
            public byte[] Data;
        }
    }
}
