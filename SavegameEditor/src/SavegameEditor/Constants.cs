/*
 * Supplies fixed lookup data as constants and lazily built static tables: integer IDs for 27
 * building types and 9 categories, string tables keyed by those IDs, slot keys with positions and
 * rotations for the stick and log holders, four opaque house-boat strings, and item caps and tab
 * groupings keyed by item name. Each public table property checks its protected static backing
 * field for null, fills it on the first read and then returns that same instance.
 * BuildingCategories reads BuildingCategoryNames to create its keys, and BuildingToCategory reads
 * BuildingCategories, so the first read of BuildingToCategory builds all three in that order.
 */
using System.Collections.Generic;

namespace SavegameEditor
{
    /// <summary>
    /// The class is not static, so it can be instantiated or subclassed. Because the backing fields
    /// are protected, a subclass can set one before its property is first read, and the property
    /// then returns that value unchanged instead of building its own.
    /// </summary>
    public class Constants
    {
        /// <summary>
        /// The four HOUSEBOAT_ strings are opaque literals. Nothing in this class parses, decodes
        /// or checks them, so an edit to any of them is not caught here.
        /// </summary>
        public const string HOUSEBOAT_MESHFILTER = "BlNlclYxMAAAAAAAAAAAAA4AAADZ6k8AAVbF//9TeQAAAA==";
        public const string HOUSEBOAT_BOXCOLLIDER = "BlNlclYxMAABAAAAD1N5c3RlbS5PYmplY3RbXQAAAAAxAAAAAABPCAAAAM7wTsvwZmZGQMvwpHCdP8vwH4UrQMvwAAAAAMvw4XqUvsvwAAAAAM7wWQ==";
        public const string HOUSEBOAT_RIGIDBODY = "BlNlclYxMAABAAAAIFNlcmlhbGl6ZVJpZ2lkQm9keStSaWdpZEJvZHlJbmZvAAAAAEwBAAAAAE8WE83//073xP//WRTN//9O8Mb//1kbzf//WTHE//9P//9PAwAAAMvwAAAAAMvwAAAAAMvwAAAAALrD//9P//9PAwAAAMvwMJU4RMvwQ+GqQsvwXTyqRKPE//9P//9PAwAAAMvwAAAAAMvwAAAAAMvwAAAAABfN//9P//9PAwAAAMvwVW5PvsvwspkhQMvwSfsfvBrN//9P//9PAwAAAMvwnVUMRsvwruKJRsvwXup4RknE//9P//9PBAAAAMvw42f9vcvwgEd5P8vwno2dvcvwphczvhnN//9P//9PBAAAAMvwq1i/vcvwOmldvcvwEnehu8vwSoB+PxHN//8AAAAAEs3//83MTD3vxv/////5Q+vG//+amRk+7Mb//ylcDz7txv//AADgQBXN//8AAAAAFs3//wAAAAAczf//AAAAAO7G//8HAAAAAA==";
        public const string HOUSEBOAT_BUOYANCY = "BlNlclYxMAABAAAACEJ1b3lhbmN5BQAAAA1zbGljZXNQZXJBeGlzC3ZveGVsc0xpbWl0D3ZveGVsSGFsZkhlaWdodBRsb2NhbEFyY2hpbWVkZXNGb3JjZQZWb3hlbHPWAwAAAABPBk7F//8AAEhDAAD//woAAAABAP//IAAAAAIA///GK9s+AwD//0///08DAAAAy/AAAAAAy/AAQJxEy/AAAAAABAD//08gAAAA//9P//9PAwAAAMvwYMEqO8vwMBeOP8vwrw1ivv//T///TwMAAADL8GDBKjvL8NtGx0DL8K8NYr7//0///08DAAAAy/DZLkK/y/ClhqZAy/Cbbbe///9P//9PAwAAAMvwO4TCv8vwMBeOP8vwWOQsv///T///TwMAAADL8Mg7gj/L8HVlsT3L8FjkLL///0///08DAAAAy/DIO4I/y/AwF44/y/DI26A///9P//9PAwAAAMvwKt2nvcvwEQfoQMvwrIsmP///T///TwMAAADL8C/ysj/L8DAXjj/L8ASrSD7//0///08DAAAAy/DIO4I/y/ARB+hAy/C98gq///9P//9PAwAAAMvwYMEqO8vwO0wpQMvwrw1ivv//T///TwMAAADL8GDBKjvL8IomlkDL8K8NYr7//0///08DAAAAy/Aq3ae9y/DA5rZAy/AntaU///9P//9PAwAAAMvwO4TCv8vwO0wpQMvwWOQsv///T///TwMAAADL8DuEwr/L8IomlkDL8FjkLL///0///08DAAAAy/CgCqK/y/Duarm/y/BY5Cy///9P//9PAwAAAMvwyDuCP8vwO0wpQMvwyNugP///T///TwMAAADL8Mg7gj/L8IomlkDL8MjboD///0///08DAAAAy/Av8rI/y/A7TClAy/AEq0g+//9P//9PAwAAAMvwL/KyP8vwiiaWQMvwBKtIPv//T///TwMAAADL8KAKor/L8O5qub/L8CnxOT///0///08DAAAAy/BuR7K/y/A7TClAy/Dno0M///9P//9PAwAAAMvwbkeyv8vwiiaWQMvw56NDP///T///TwMAAADL8NkuQr/L8J2Xzz/L8Jttt7///0///08DAAAAy/Aq3ae9y/Cdl88/y/AntaU///9P//9PAwAAAMvwBymqv8vwhy0ZP8vwiMo+P///T///TwMAAADL8Acpqr/L8Pam10DL8MoXNT///0///08DAAAAy/Cmww6/y/B1ZbE9y/A0I0W///9P//9PAwAAAMvwCCmqv8vw9qbXQMvwWOQsv///T///TwMAAADL8Ot77z7L8HVlsT3L8CnxOT///0///08DAAAAy/Dre+8+y/Duarm/y/BY5Cy///9P//9PAwAAAMvw63vvPsvw7mq5v8vwKfE5P///T///TwMAAADL8PyWmj/L8Oh2z0DL8Fz4KD8CRMX//1l2w///WQ==";

        /// <summary>
        /// Key string for the stick holder's trigger, in the 8-4-4-4-12 GUID layout.
        /// LOGHOLDER_TRIGGERKEY holds the identical string.
        /// </summary>
        public const string STICKHOLDER_TRIGGERKEY = "263f412e-5bce-41d8-bd03-61f6947930e2";

        /// <summary>
        /// Twenty slot keys, STICK1KEY through STICK20KEY. They pair by number with the twenty
        /// STICKNPOS and twenty STICKNROTATION fields below, so adding or removing a slot means
        /// touching all three groups and the StickHolderSticks cap in MaxValues.
        /// </summary>
        public const string STICKHOLDER_STICK1KEY = "a54c7eff-a3b0-4e8d-a5b7-69bf94b97b1a";
        public const string STICKHOLDER_STICK2KEY = "c140796d-bb06-41c4-82a0-0031008d864a";
        public const string STICKHOLDER_STICK3KEY = "b09f0455-4942-4d74-9753-996d47002ebb";
        public const string STICKHOLDER_STICK4KEY = "46898716-3b6a-4579-8a37-ef1da4156b4b";
        public const string STICKHOLDER_STICK5KEY = "97b267fd-3c68-41c7-a402-62c0f686255f";
        public const string STICKHOLDER_STICK6KEY = "36466b8a-7697-419e-9bc7-a3bdf59e2ff8";
        public const string STICKHOLDER_STICK7KEY = "5f8ee658-191c-465f-8b71-61b94fc3f235";
        public const string STICKHOLDER_STICK8KEY = "8dc29bf9-8839-4e49-882d-0943825f0b20";
        public const string STICKHOLDER_STICK9KEY = "c147095a-c474-4d78-b3c5-d6627aa8b395";
        public const string STICKHOLDER_STICK10KEY = "1d7bff5b-09d6-42e4-9223-d80c894a27b0";
        public const string STICKHOLDER_STICK11KEY = "f1641afb-6986-4cfe-bf5b-86afbc148e5a";
        public const string STICKHOLDER_STICK12KEY = "098870de-e04e-4414-a780-6197688046e5";
        public const string STICKHOLDER_STICK13KEY = "eb96de49-49cb-48d2-b3fa-654acf3a0019";
        public const string STICKHOLDER_STICK14KEY = "0ad44d48-b0bc-4ec0-b3e5-e9382fd157c9";
        public const string STICKHOLDER_STICK15KEY = "e2296794-c47b-4894-8bf6-d44985a43263";
        public const string STICKHOLDER_STICK16KEY = "eadc8a08-d693-4e86-ac01-4657194e9ecd";
        public const string STICKHOLDER_STICK17KEY = "9dce40bf-0e3d-4aab-b601-5ee4693c826e";
        public const string STICKHOLDER_STICK18KEY = "d5b52830-bf6f-4715-9aac-16fd757ba124";
        public const string STICKHOLDER_STICK19KEY = "d893f87a-2bdd-4620-bbac-850ed06ba02a";
        public const string STICKHOLDER_STICK20KEY = "ac08685f-ba6c-4369-a98c-7481ea7a527a";

        /// <summary>
        /// Uniform 1.5 on every axis. Like every Vector3 and Quaternion field here, it is public
        /// static but not readonly, so an assignment anywhere changes the value for every later
        /// reader. Vector3 is a struct, so reading the field yields a copy, and changing that copy
        /// leaves the field as it was.
        /// </summary>
        public static UnityEngine.Vector3 STICKHOLDER_STICKSCALE = new UnityEngine.Vector3(1.5f, 1.5f, 1.5f);

        /// <summary>
        /// The trigger position lies within about 0.05 of STICK1POS: x is 2.2 against 2.190097, y
        /// is -0.7 against -0.7007611, and z is 0.5 against 0.544015.
        /// </summary>
        public static UnityEngine.Vector3 STICKHOLDER_TRIGGERPOS = new UnityEngine.Vector3(2.2f, -0.7f, 0.5f);

        /// <summary>
        /// Stick positions are plain x, y, z literals. Slots 1 to 6 and 13 share a z near 0.51 to
        /// 0.55, and slots 7 to 12 share a z near 1.33 to 1.35. Most y values stay near -0.7; slots
        /// 18 to 20 are the exceptions, at -0.228, -0.408 and -0.385.
        /// </summary>
        public static UnityEngine.Vector3 STICKHOLDER_STICK1POS = new UnityEngine.Vector3(2.190097f, -0.7007611f, 0.544015f);
        public static UnityEngine.Vector3 STICKHOLDER_STICK2POS = new UnityEngine.Vector3(1.853254f, -0.6987098f, 0.544015f);
        public static UnityEngine.Vector3 STICKHOLDER_STICK3POS = new UnityEngine.Vector3(1.547939f, -0.69871f, 0.5471357f);
        public static UnityEngine.Vector3 STICKHOLDER_STICK4POS = new UnityEngine.Vector3(1.119272f, -0.6991928f, 0.5473845f);
        public static UnityEngine.Vector3 STICKHOLDER_STICK5POS = new UnityEngine.Vector3(0.6655324f, -0.699193f, 0.5460227f);
        public static UnityEngine.Vector3 STICKHOLDER_STICK6POS = new UnityEngine.Vector3(0.2257439f, -0.699193f, 0.515312f);
        public static UnityEngine.Vector3 STICKHOLDER_STICK7POS = new UnityEngine.Vector3(0.4965783f, -0.6888582f, 1.330538f);
        public static UnityEngine.Vector3 STICKHOLDER_STICK8POS = new UnityEngine.Vector3(1.080747f, -0.688858f, 1.330538f);
        public static UnityEngine.Vector3 STICKHOLDER_STICK9POS = new UnityEngine.Vector3(1.45007f, -0.688858f, 1.330538f);
        public static UnityEngine.Vector3 STICKHOLDER_STICK10POS = new UnityEngine.Vector3(1.824593f, -0.688858f, 1.330538f);
        public static UnityEngine.Vector3 STICKHOLDER_STICK11POS = new UnityEngine.Vector3(2.285465f, -0.6908931f, 1.350965f);
        public static UnityEngine.Vector3 STICKHOLDER_STICK12POS = new UnityEngine.Vector3(0.9024032f, -0.687777f, 1.334192f);
        public static UnityEngine.Vector3 STICKHOLDER_STICK13POS = new UnityEngine.Vector3(1.373975f, -0.6962789f, 0.5444784f);
        /// <summary>
        /// Slots 14 and 15 lie within about 0.012 of each other. They differ mostly in y,
        /// -0.7087097 against -0.7201614, while x and z differ by less than 0.002.
        /// </summary>
        public static UnityEngine.Vector3 STICKHOLDER_STICK14POS = new UnityEngine.Vector3(0.9172363f, -0.7087097f, 1.07782f);
        public static UnityEngine.Vector3 STICKHOLDER_STICK15POS = new UnityEngine.Vector3(0.9173889f, -0.7201614f, 1.076477f);
        /// <summary>
        /// Slots 16 and 17 share y and z exactly (-0.692215, 0.788147) and differ only in x,
        /// 2.037613 against 0.513092.
        /// </summary>
        public static UnityEngine.Vector3 STICKHOLDER_STICK16POS = new UnityEngine.Vector3(2.037613f, -0.692215f, 0.788147f);
        public static UnityEngine.Vector3 STICKHOLDER_STICK17POS = new UnityEngine.Vector3(0.513092f, -0.692215f, 0.788147f);
        public static UnityEngine.Vector3 STICKHOLDER_STICK18POS = new UnityEngine.Vector3(1.051468f, -0.2277603f, 0.7869873f);
        public static UnityEngine.Vector3 STICKHOLDER_STICK19POS = new UnityEngine.Vector3(1.689606f, -0.4081345f, 1.291992f);
        public static UnityEngine.Vector3 STICKHOLDER_STICK20POS = new UnityEngine.Vector3(1.854736f, -0.3849869f, 1.121765f);

        /// <summary>
        /// Unity's Quaternion constructor takes its components in x, y, z, w order and stores them
        /// as given, so the last literal on each line is w. Slots 8, 9 and 10 use identical values.
        /// Slot 7 agrees with them to within 0.000001 on each component, and slots 16 and 17 agree
        /// with each other in the same way.
        /// </summary>
        public static UnityEngine.Quaternion STICKHOLDER_STICK1ROTATION = new UnityEngine.Quaternion(-0.09430462f, 0.00187389f, -0.07499365f, 0.992713f);
        public static UnityEngine.Quaternion STICKHOLDER_STICK2ROTATION = new UnityEngine.Quaternion(-0.09413593f, -0.005947371f, 0.00752869f, 0.9955131f);
        public static UnityEngine.Quaternion STICKHOLDER_STICK3ROTATION = new UnityEngine.Quaternion(-0.09159961f, -0.3240258f, -0.02297362f, 0.941323f);
        public static UnityEngine.Quaternion STICKHOLDER_STICK4ROTATION = new UnityEngine.Quaternion(-0.07699971f, -0.321102f, -0.00802655f, 0.9438751f);
        public static UnityEngine.Quaternion STICKHOLDER_STICK5ROTATION = new UnityEngine.Quaternion(-0.07529126f, -0.4416688f, -0.0180184f, 0.8938318f);
        public static UnityEngine.Quaternion STICKHOLDER_STICK6ROTATION = new UnityEngine.Quaternion(-0.03658836f, -0.9613532f, -0.06822516f, 0.2642094f);
        public static UnityEngine.Quaternion STICKHOLDER_STICK7ROTATION = new UnityEngine.Quaternion(-0.1329568f, -0.9212028f, -0.3433114f, -0.1258777f);
        public static UnityEngine.Quaternion STICKHOLDER_STICK8ROTATION = new UnityEngine.Quaternion(-0.132957f, -0.9212029f, -0.343311f, -0.125878f);
        public static UnityEngine.Quaternion STICKHOLDER_STICK9ROTATION = new UnityEngine.Quaternion(-0.132957f, -0.9212029f, -0.343311f, -0.125878f);
        public static UnityEngine.Quaternion STICKHOLDER_STICK10ROTATION = new UnityEngine.Quaternion(-0.132957f, -0.9212029f, -0.343311f, -0.125878f);
        public static UnityEngine.Quaternion STICKHOLDER_STICK11ROTATION = new UnityEngine.Quaternion(0.01293747f, -0.9306584f, -0.3587871f, -0.07056489f);
        public static UnityEngine.Quaternion STICKHOLDER_STICK12ROTATION = new UnityEngine.Quaternion(-0.0794325f, -0.8892458f, -0.4317239f, -0.128635f);
        public static UnityEngine.Quaternion STICKHOLDER_STICK13ROTATION = new UnityEngine.Quaternion(-0.1403036f, -0.4059952f, 0.03112777f, 0.9025043f);
        public static UnityEngine.Quaternion STICKHOLDER_STICK14ROTATION = new UnityEngine.Quaternion(0.1976047f, -0.1834083f, 0.4219948f, 0.8655832f);
        public static UnityEngine.Quaternion STICKHOLDER_STICK15ROTATION = new UnityEngine.Quaternion(0.3269043f, -0.3026057f, -0.1525614f, 0.8822066f);
        public static UnityEngine.Quaternion STICKHOLDER_STICK16ROTATION = new UnityEngine.Quaternion(-0.2408634f, -0.3203607f, 0.07216478f, 0.913316f);
        public static UnityEngine.Quaternion STICKHOLDER_STICK17ROTATION = new UnityEngine.Quaternion(-0.240863f, -0.320361f, 0.072165f, 0.913316f);
        public static UnityEngine.Quaternion STICKHOLDER_STICK18ROTATION = new UnityEngine.Quaternion(-0.245086f, -0.3190288f, 0.15317f, 0.9026032f);
        public static UnityEngine.Quaternion STICKHOLDER_STICK19ROTATION = new UnityEngine.Quaternion(0.3683069f, -0.3451868f, -0.0780172f, 0.8597148f);
        /// <summary>
        /// Slot 20 has the largest x magnitude of the set, -0.6728206, and the smallest w among the
        /// positive-w slots, 0.4454766.
        /// </summary>
        public static UnityEngine.Quaternion STICKHOLDER_STICK20ROTATION = new UnityEngine.Quaternion(-0.6728206f, -0.2787597f, -0.5207265f, 0.4454766f);

        /// <summary>
        /// Same string as STICKHOLDER_TRIGGERKEY, so code that compares one key against both
        /// constants matches both.
        /// </summary>
        public const string LOGHOLDER_TRIGGERKEY = "263f412e-5bce-41d8-bd03-61f6947930e2";

        /// <summary>
        /// Seven log slot keys. They pair by number with LOGHOLDER_LOGNPOS and
        /// LOGHOLDER_LOGNROTATION and match the LogHolderLogs cap of 7 in MaxValues.
        /// </summary>
        public const string LOGHOLDER_LOG1KEY = "4ec7260d-9764-4cab-a822-13d75785ef42";
        public const string LOGHOLDER_LOG2KEY = "7f92cc6f-5421-4077-9641-2e5e70a24792";
        public const string LOGHOLDER_LOG3KEY = "eff1fed5-2bfb-417a-afa3-6342f8afb948";
        public const string LOGHOLDER_LOG4KEY = "32852ee2-7581-4eb3-a2f4-78187c8229a7";
        public const string LOGHOLDER_LOG5KEY = "33d36c67-e510-44d0-b4be-ad0baff7334a";
        public const string LOGHOLDER_LOG6KEY = "d6b8dd35-c911-4286-8b5d-1f44bc58ed3b";
        public const string LOGHOLDER_LOG7KEY = "e9a42b7f-f7ef-487d-ae99-49d90cd56880";

        /// <summary>
        /// Unit scale on every axis, against the 1.5 used for sticks.
        /// </summary>
        public static UnityEngine.Vector3 LOGHOLDER_LOGSCALE = new UnityEngine.Vector3(1f, 1f, 1f);

        /// <summary>
        /// Every log position has x = 0, so the seven slots differ only in y and z. The y values
        /// run from -2 for slots 1 and 2 up to 0.7 for slot 7.
        /// </summary>
        public static UnityEngine.Vector3 LOGHOLDER_LOG1POS = new UnityEngine.Vector3(0f, -2f, 0.6f);
        public static UnityEngine.Vector3 LOGHOLDER_LOG2POS = new UnityEngine.Vector3(0f, -2f, 1.5f);
        public static UnityEngine.Vector3 LOGHOLDER_LOG3POS = new UnityEngine.Vector3(0f, -0.9f, 1f);
        public static UnityEngine.Vector3 LOGHOLDER_LOG4POS = new UnityEngine.Vector3(0f, -1.1f, 1.5f);
        public static UnityEngine.Vector3 LOGHOLDER_LOG5POS = new UnityEngine.Vector3(0f, 0.4f, 1.4f);
        public static UnityEngine.Vector3 LOGHOLDER_LOG6POS = new UnityEngine.Vector3(0f, 0f, 1f);
        public static UnityEngine.Vector3 LOGHOLDER_LOG7POS = new UnityEngine.Vector3(0f, 0.7f, 0.6f);

        /// <summary>
        /// Each log rotation sets only x and w and leaves y and z at zero, so each one turns about
        /// the x axis alone. Slots 1, 2 and 4 share (0.1, 0, 0, -1), and slots 3 and 6 share (0.8,
        /// 0, 0, -0.5). Slot 7 is the only one with a positive w.
        /// </summary>
        public static UnityEngine.Quaternion LOGHOLDER_LOG1ROTATION = new UnityEngine.Quaternion(0.1f, 0f, 0f, -1f);
        public static UnityEngine.Quaternion LOGHOLDER_LOG2ROTATION = new UnityEngine.Quaternion(0.1f, 0f, 0f, -1f);
        public static UnityEngine.Quaternion LOGHOLDER_LOG3ROTATION = new UnityEngine.Quaternion(0.8f, 0f, 0f, -0.5f);
        public static UnityEngine.Quaternion LOGHOLDER_LOG4ROTATION = new UnityEngine.Quaternion(0.1f, 0f, 0f, -1f);
        public static UnityEngine.Quaternion LOGHOLDER_LOG5ROTATION = new UnityEngine.Quaternion(1f, 0f, 0f, -0.2f);
        public static UnityEngine.Quaternion LOGHOLDER_LOG6ROTATION = new UnityEngine.Quaternion(0.8f, 0f, 0f, -0.5f);
        public static UnityEngine.Quaternion LOGHOLDER_LOG7ROTATION = new UnityEngine.Quaternion(0.9f, 0f, 0f, 0.4f);

        /// <summary>
        /// Building-type IDs run from 100 to 360 in steps of 10, giving 27 types. Each value is
        /// used as a key in several dictionaries below, so values must stay distinct from each
        /// other.
        /// </summary>
        public const int BASIC_WALL = 100;
        public const int WALL_DOORWAY = 110;
        public const int WALL_WINDOW = 120;
        public const int WALL_DEFENSIVE = 130;
        public const int STAIRS = 140;
        public const int PLATFORM = 150;

        /// <summary>
        /// Blank lines group the IDs in the same order as the category lists in BuildingCategories.
        /// A new ID is not placed in any category until it is also added to one of those lists.
        /// </summary>
        public const int LOG_CABIN = 160;
        public const int HUNTING_SHELTER = 170;
        public const int TEMPORARY_SHELTER = 180;

        public const int SIMPLE_EFFIGY = 190;
        public const int SMALL_EFFIGY = 200;
        public const int ARM_EFFIGY = 210;
        public const int LARGE_EFFIGY = 220;

        public const int LOG_HOLDER = 230;
        public const int STICK_HOLDER = 240;

        public const int SMALL_GARDEN = 250;
        public const int RABBIT_CAGE = 260;

        /// <summary>
        /// SMALL_RAFT (270) has entries in Buildings, GhostClassIDs, GhostsMapping and the boats
        /// category, but in neither BuiltClassIDs nor BuiltMapping.
        /// </summary>
        public const int SMALL_RAFT = 270;
        public const int HOUSE_BOAT = 280;

        public const int HAPPY_BIRTHDAY_TRAP = 290;
        public const int DEAD_FALL_TRAP = 300;
        public const int NOOSE_TRAP = 310;

        public const int STANDING_FIRE = 320;
        public const int BASIC_FIRE = 330;
        public const int FIRE_PIT = 340;

        public const int STICK_MARKER = 350;

        /// <summary>
        /// WOOD_BENCH (360) is the highest ID. It is left out of AddToBuilt but has an entry in
        /// every per-building dictionary and sits in CATEGORY_OTHER.
        /// </summary>
        public const int WOOD_BENCH = 360;

        /// <summary>
        /// Category IDs run from 10 to 90 and do not overlap the building IDs.
        /// </summary>
        public const int CATEGORY_CUSTOMBUILDINGS = 10;
        public const int CATEGORY_SHELTERS = 20;
        public const int CATEGORY_EFFIGIES = 30;
        public const int CATEGORY_STORAGES = 40;
        public const int CATEGORY_FOOD = 50;
        /// <summary>
        /// BuildingCategoryNames gives this category the name "water", not a word spelled like the
        /// constant.
        /// </summary>
        public const int CATEGORY_BOATS = 60;
        public const int CATEGORY_TRAPS = 70;
        public const int CATEGORY_FIRE = 80;
        /// <summary>
        /// The last of nine category IDs, spaced by 10 from CATEGORY_CUSTOMBUILDINGS (10).
        /// </summary>
        public const int CATEGORY_OTHER = 90;

        /// <summary>
        /// Backing stores for the tables below. Each stays null until its property is first read,
        /// and from then on that property returns the stored instance.
        /// </summary>
        protected static Dictionary<int, string> _Buildings;
        protected static Dictionary<int, string> _BuildingClassIDs;
        protected static Dictionary<int, string> _GhostClassIDs;
        protected static Dictionary<int, string> _GhostsMapping;
        protected static Dictionary<int, string> _BuiltClassIDs;
        protected static Dictionary<int, string> _BuiltMapping;
        protected static Dictionary<string, int> _BuildingsMapping;

        protected static Dictionary<int, List<int>> _BuildingCategories;
        protected static Dictionary<int, string> _BuildingCategoryNames;
        protected static Dictionary<int, int> _BuildingToCategory;

        protected static List<int> _AddToBuilt;
        protected static Dictionary<string, int> _MaxValues;
        protected static Dictionary<string, float> _MaxFloatValues;

        protected static Dictionary<string, List<string>> _ValueTabs;
        
        /// <summary>
        /// Lists 18 of the 27 building IDs. It leaves out the four effigies, both holders, the
        /// raft, the house boat and the wood bench. Each read returns the same List instance, so
        /// any Add or Remove by a caller changes the list for all later reads.
        /// </summary>
        public static List<int> AddToBuilt
        {
            get
            {
                // This check runs on every read. Only a read that finds the field null builds the
                // list.
                if (_AddToBuilt == null)
                {
                    _AddToBuilt = new List<int>();
                    // Entries are added in ascending ID order. List.Contains on this list scans
                    // its 18 entries in turn.
                    _AddToBuilt.Add(BASIC_WALL);
                    _AddToBuilt.Add(WALL_DOORWAY);
                    _AddToBuilt.Add(WALL_WINDOW);
                    _AddToBuilt.Add(WALL_DEFENSIVE);
                    _AddToBuilt.Add(STAIRS);
                    _AddToBuilt.Add(PLATFORM);
                    _AddToBuilt.Add(LOG_CABIN);
                    _AddToBuilt.Add(HUNTING_SHELTER);
                    _AddToBuilt.Add(TEMPORARY_SHELTER);
                    _AddToBuilt.Add(SMALL_GARDEN);
                    _AddToBuilt.Add(RABBIT_CAGE);
                    _AddToBuilt.Add(HAPPY_BIRTHDAY_TRAP);
                    _AddToBuilt.Add(DEAD_FALL_TRAP);
                    _AddToBuilt.Add(NOOSE_TRAP);
                    _AddToBuilt.Add(STANDING_FIRE);
                    _AddToBuilt.Add(BASIC_FIRE);
                    _AddToBuilt.Add(FIRE_PIT);
                    _AddToBuilt.Add(STICK_MARKER);
                }
                return _AddToBuilt;
            }
        }

        /// <summary>
        /// Maps all 27 building IDs to GUID-layout strings. Dictionary.Add throws ArgumentException
        /// on a repeated key, so two building constants with equal values would make the first read
        /// of this property throw.
        /// </summary>
        public static Dictionary<int, string> GhostClassIDs
        {
            get
            {
                if (_GhostClassIDs == null)
                {
                    _GhostClassIDs = new Dictionary<int, string>();
                    // For example, GhostClassIDs[100] returns the BASIC_WALL string and
                    // GhostClassIDs[270] returns the SMALL_RAFT string, while BuiltClassIDs has no
                    // key 270.
                    _GhostClassIDs.Add(BASIC_WALL, "77363acf-8a49-424d-afba-886cc717f415");
                    _GhostClassIDs.Add(WALL_DOORWAY, "ae6b641f-d7f9-4c59-90c9-b973322d1249");
                    _GhostClassIDs.Add(WALL_WINDOW, "50efe6db-0afb-4c47-8371-97fde2354d01");
                    _GhostClassIDs.Add(WALL_DEFENSIVE, "9491d822-685b-430f-a5cb-5f89c8b63a3d");
                    _GhostClassIDs.Add(STAIRS, "9fda78a7-46c0-45b6-aa76-d57a6843a120");
                    _GhostClassIDs.Add(PLATFORM, "fbbbcab4-0a9d-4930-8404-e735549c0633");

                    _GhostClassIDs.Add(LOG_CABIN, "ea3f3f35-eafb-4f73-8a76-1499f7027bde");
                    _GhostClassIDs.Add(HUNTING_SHELTER, "f3d06ddc-42dd-49a0-91d9-2a82bc6b1208");
                    _GhostClassIDs.Add(TEMPORARY_SHELTER, "70e5046f-321f-46dc-b452-ea3683619d09");

                    _GhostClassIDs.Add(SIMPLE_EFFIGY, "55b3a8e0-4d49-4071-9b1a-23171836ee30");
                    _GhostClassIDs.Add(SMALL_EFFIGY, "faa942b2-b5e6-4b0a-9e98-7ec100080d9f");
                    _GhostClassIDs.Add(ARM_EFFIGY, "f4a47ab1-5592-4fb1-820d-43766dc958d6");
                    _GhostClassIDs.Add(LARGE_EFFIGY, "2e3cf809-6401-458d-bbb5-4328d340f13e");

                    _GhostClassIDs.Add(LOG_HOLDER, "41d27877-b310-4386-ad12-2075ac302b87");
                    _GhostClassIDs.Add(STICK_HOLDER, "6e8ae044-dab8-4499-9b94-e759ba5bbd46");

                    _GhostClassIDs.Add(SMALL_GARDEN, "d0c2c640-6b37-43d1-9076-f99d1a07c48f");
                    _GhostClassIDs.Add(RABBIT_CAGE, "163b704e-3f96-45a5-bb1d-9f9614dd8fd5");

                    _GhostClassIDs.Add(SMALL_RAFT, "12242e62-a7c3-4d88-8ff5-1af3e8684a75");
                    _GhostClassIDs.Add(HOUSE_BOAT, "1e36e186-4cdf-47be-9c61-4330fd3cce08");

                    _GhostClassIDs.Add(HAPPY_BIRTHDAY_TRAP, "19c1419f-456f-43d6-b9dc-65f1d531cfe8");
                    _GhostClassIDs.Add(DEAD_FALL_TRAP, "a917154c-7b10-4559-94c0-aee7c87c6b02");
                    _GhostClassIDs.Add(NOOSE_TRAP, "45dcfb46-1e2a-4680-b09e-6aec244e36ad");

                    _GhostClassIDs.Add(STANDING_FIRE, "2d38a475-95e4-465c-97ac-15c2a12a7367");
                    _GhostClassIDs.Add(BASIC_FIRE, "efbcfffa-9e6e-4fda-ab45-be02ca4760e3");
                    _GhostClassIDs.Add(FIRE_PIT, "8f01073c-cc6f-456a-a8b0-c424e48cbb14");

                    _GhostClassIDs.Add(STICK_MARKER, "226a2843-2f1e-45d7-b793-b49be387e88e");

                    _GhostClassIDs.Add(WOOD_BENCH, "4dc0fb57-aa10-414e-9eef-b129bd5c3e76");
                }
                return _GhostClassIDs;
            }
        }

        /// <summary>
        /// Holds 26 entries: every building ID except SMALL_RAFT. Indexing this table with
        /// SMALL_RAFT throws KeyNotFoundException, while TryGetValue and ContainsKey return false
        /// for it.
        /// </summary>
        public static Dictionary<int, string> BuiltClassIDs
        {
            get
            {
                if (_BuiltClassIDs == null)
                {
                    _BuiltClassIDs = new Dictionary<int, string>();
                    _BuiltClassIDs.Add(BASIC_WALL, "bd4b1dce-2392-456e-9f42-ffce64ceb765");
                    _BuiltClassIDs.Add(WALL_DOORWAY, "fdddac62-71e7-47e2-896b-0577b878abd9");
                    _BuiltClassIDs.Add(WALL_WINDOW, "c5fbf2f4-b93c-4ce4-ae8c-cb4db5cfaaa7");
                    _BuiltClassIDs.Add(WALL_DEFENSIVE, "81caa6d4-e19d-4840-b488-381c0c996400");
                    _BuiltClassIDs.Add(STAIRS, "e1a631a0-070d-484e-9b33-e8007d1f8b69");
                    _BuiltClassIDs.Add(PLATFORM, "29c04762-424c-4682-a074-34fadcb9f58c");

                    _BuiltClassIDs.Add(LOG_CABIN, "9a64f7ae-5dfe-4d43-8cae-9aa61eeb2655");
                    _BuiltClassIDs.Add(HUNTING_SHELTER, "d112691f-406d-4f21-ac40-0a37f63483a1");
                    _BuiltClassIDs.Add(TEMPORARY_SHELTER, "4e2edc85-0639-44f0-9eb1-31cafbe6d1a2");

                    _BuiltClassIDs.Add(SIMPLE_EFFIGY, "af4ac795-2c13-448c-9376-1a10ace7968b");
                    _BuiltClassIDs.Add(SMALL_EFFIGY, "20152837-c50b-44b6-8758-689820a2b665");
                    _BuiltClassIDs.Add(ARM_EFFIGY, "f645294b-9b7f-4c55-8191-f3bd9a68350c");
                    _BuiltClassIDs.Add(LARGE_EFFIGY, "acbbaf9b-d616-4a51-8723-7539c8a3d383");

                    _BuiltClassIDs.Add(LOG_HOLDER, "6530445a-aa07-43fe-8c1d-d8c4664d50fd");
                    _BuiltClassIDs.Add(STICK_HOLDER, "cc57b3fd-ad8f-45cd-b3bf-30e7b3197e81");

                    _BuiltClassIDs.Add(SMALL_GARDEN, "8ec306af-8a27-49d4-b00c-cc8928775135");
                    _BuiltClassIDs.Add(RABBIT_CAGE, "3d9039dd-498d-42a4-bb5c-c2bb3f0428f3");

                    // HOUSE_BOAT follows RABBIT_CAGE directly here because this table has no
                    // SMALL_RAFT line.
                    _BuiltClassIDs.Add(HOUSE_BOAT, "e1642523-70f1-4e7c-8ea8-5bbc94a3e4f8");

                    _BuiltClassIDs.Add(HAPPY_BIRTHDAY_TRAP, "98aff60d-cf85-461a-a0dd-ad1d5725747c");
                    _BuiltClassIDs.Add(DEAD_FALL_TRAP, "1857e2ce-9a83-4d43-9efb-4410e53fbc26");
                    _BuiltClassIDs.Add(NOOSE_TRAP, "e4be75f3-5b9e-4683-a892-266353f90416");

                    _BuiltClassIDs.Add(STANDING_FIRE, "16e0df70-5394-4d0c-965a-d1abc30f91eb");
                    _BuiltClassIDs.Add(BASIC_FIRE, "0b604d4d-8a2c-4f47-bdd0-5e92db2cfb97");
                    _BuiltClassIDs.Add(FIRE_PIT, "f9e332f0-b7ce-4d8b-8f96-5b6e2b6e0f8e");

                    _BuiltClassIDs.Add(STICK_MARKER, "04c486c1-e7fe-41e6-902a-bd5606edc590");

                    _BuiltClassIDs.Add(WOOD_BENCH, "8c1e9176-72b7-427f-9b6e-4f0c2449d246");
                }
                return _BuiltClassIDs;
            }
        }

        /// <summary>
        /// Nine category names keyed by the CATEGORY_ IDs. Its keys also decide which categories
        /// BuildingCategories creates, so a category constant missing here gets no list there.
        /// </summary>
        public static Dictionary<int, string> BuildingCategoryNames
        {
            get
            {
                if (_BuildingCategoryNames == null)
                {
                    _BuildingCategoryNames = new Dictionary<int, string>();
                    _BuildingCategoryNames.Add(CATEGORY_CUSTOMBUILDINGS, "customBuildings");
                    _BuildingCategoryNames.Add(CATEGORY_SHELTERS, "shelters");
                    _BuildingCategoryNames.Add(CATEGORY_EFFIGIES, "effigies");
                    _BuildingCategoryNames.Add(CATEGORY_STORAGES, "storages");
                    _BuildingCategoryNames.Add(CATEGORY_FOOD, "food");
                    _BuildingCategoryNames.Add(CATEGORY_BOATS, "water");
                    _BuildingCategoryNames.Add(CATEGORY_TRAPS, "traps");
                    _BuildingCategoryNames.Add(CATEGORY_FIRE, "fire");
                    _BuildingCategoryNames.Add(CATEGORY_OTHER, "other");
                }
                return _BuildingCategoryNames;
            }
        }

        /// <summary>
        /// Built in two passes. The first creates an empty list for each key of
        /// BuildingCategoryNames, and the second appends each building ID to its category's list.
        /// The lists hold 27 IDs in all: six custom buildings, three shelters, four effigies, and
        /// two or three in each other category, with each building ID in exactly one list.
        /// </summary>
        public static Dictionary<int, List<int>> BuildingCategories
        {
            get
            {
                if (_BuildingCategories == null)
                {
                    _BuildingCategories = new Dictionary<int, List<int>>();

                    // Reading BuildingCategoryNames here builds that table first if it is still
                    // null.
                    foreach (int i in BuildingCategoryNames.Keys)
                    {
                        _BuildingCategories.Add(i, new List<int>());
                    }

                    // These lines index by category ID, so a category with no key in
                    // BuildingCategoryNames would throw KeyNotFoundException here. A category that
                    // receives no Add still appears, holding an empty list.
                    _BuildingCategories[CATEGORY_CUSTOMBUILDINGS].Add(BASIC_WALL);
                    _BuildingCategories[CATEGORY_CUSTOMBUILDINGS].Add(WALL_DOORWAY);
                    _BuildingCategories[CATEGORY_CUSTOMBUILDINGS].Add(WALL_WINDOW);
                    _BuildingCategories[CATEGORY_CUSTOMBUILDINGS].Add(WALL_DEFENSIVE);
                    _BuildingCategories[CATEGORY_CUSTOMBUILDINGS].Add(STAIRS);
                    _BuildingCategories[CATEGORY_CUSTOMBUILDINGS].Add(PLATFORM);

                    _BuildingCategories[CATEGORY_SHELTERS].Add(LOG_CABIN);
                    _BuildingCategories[CATEGORY_SHELTERS].Add(HUNTING_SHELTER);
                    _BuildingCategories[CATEGORY_SHELTERS].Add(TEMPORARY_SHELTER);

                    _BuildingCategories[CATEGORY_EFFIGIES].Add(SIMPLE_EFFIGY);
                    _BuildingCategories[CATEGORY_EFFIGIES].Add(SMALL_EFFIGY);
                    _BuildingCategories[CATEGORY_EFFIGIES].Add(ARM_EFFIGY);
                    _BuildingCategories[CATEGORY_EFFIGIES].Add(LARGE_EFFIGY);

                    _BuildingCategories[CATEGORY_STORAGES].Add(LOG_HOLDER);
                    _BuildingCategories[CATEGORY_STORAGES].Add(STICK_HOLDER);

                    _BuildingCategories[CATEGORY_FOOD].Add(SMALL_GARDEN);
                    _BuildingCategories[CATEGORY_FOOD].Add(RABBIT_CAGE);

                    _BuildingCategories[CATEGORY_BOATS].Add(SMALL_RAFT);
                    _BuildingCategories[CATEGORY_BOATS].Add(HOUSE_BOAT);

                    _BuildingCategories[CATEGORY_TRAPS].Add(HAPPY_BIRTHDAY_TRAP);
                    _BuildingCategories[CATEGORY_TRAPS].Add(DEAD_FALL_TRAP);
                    _BuildingCategories[CATEGORY_TRAPS].Add(NOOSE_TRAP);

                    _BuildingCategories[CATEGORY_FIRE].Add(STANDING_FIRE);
                    _BuildingCategories[CATEGORY_FIRE].Add(BASIC_FIRE);
                    _BuildingCategories[CATEGORY_FIRE].Add(FIRE_PIT);

                    _BuildingCategories[CATEGORY_OTHER].Add(STICK_MARKER);
                    _BuildingCategories[CATEGORY_OTHER].Add(WOOD_BENCH);
                }
                return _BuildingCategories;
            }
        }

        /// <summary>
        /// Inverts BuildingCategories into a building-to-category map, reading it first and
        /// building it if needed. For example, the list under key 60 holds 270 and 280, which gives
        /// the entries 270 → 60 and 280 → 60.
        /// </summary>
        public static Dictionary<int, int> BuildingToCategory
        {
            get
            {
                if (_BuildingToCategory == null)
                {
                    // The field is assigned before the loop fills it. If an Add throws, for
                    // instance because one building ID appears in two category lists, the field is
                    // already non-null, and later reads return the partly filled dictionary
                    // without retrying.
                    _BuildingToCategory = new Dictionary<int, int>();
                    foreach (KeyValuePair<int, List<int>> entry in BuildingCategories)
                    {
                        for (int i = 0; i < entry.Value.Count; ++i)
                        {
                            _BuildingToCategory.Add(entry.Value[i], entry.Key);
                        }
                    }
                }
                return _BuildingToCategory;
            }
        }

        /// <summary>
        /// Lower-camel-case names for all 27 building IDs. For example, Buildings[280] returns
        /// "houseBoat".
        /// </summary>
        public static Dictionary<int, string> Buildings
        {
            get
            {
                if (_Buildings == null)
                {
                    _Buildings = new Dictionary<int, string>();
                    _Buildings.Add(BASIC_WALL, "basicWall");
                    _Buildings.Add(WALL_DOORWAY, "wallDoorway");
                    _Buildings.Add(WALL_WINDOW, "wallWindow");
                    _Buildings.Add(WALL_DEFENSIVE, "wallDefensive");
                    _Buildings.Add(STAIRS, "stairs");
                    _Buildings.Add(PLATFORM, "platform");

                    _Buildings.Add(LOG_CABIN, "logCabin");
                    _Buildings.Add(HUNTING_SHELTER, "huntingShelter");
                    _Buildings.Add(TEMPORARY_SHELTER, "temporaryShelter");

                    _Buildings.Add(SIMPLE_EFFIGY, "simpleEffigy");
                    _Buildings.Add(SMALL_EFFIGY, "smallEffigy");
                    _Buildings.Add(ARM_EFFIGY, "armEffigy");
                    _Buildings.Add(LARGE_EFFIGY, "largeEffigy");

                    _Buildings.Add(LOG_HOLDER, "logHolder");
                    _Buildings.Add(STICK_HOLDER, "stickHolder");

                    _Buildings.Add(SMALL_GARDEN, "smallGarden");
                    _Buildings.Add(RABBIT_CAGE, "rabbitCage");

                    _Buildings.Add(SMALL_RAFT, "smallRaft");
                    _Buildings.Add(HOUSE_BOAT, "houseBoat");

                    _Buildings.Add(HAPPY_BIRTHDAY_TRAP, "happyBirthdayTrap");
                    _Buildings.Add(DEAD_FALL_TRAP, "deadFallTrap");
                    _Buildings.Add(NOOSE_TRAP, "nooseTrap");

                    _Buildings.Add(STANDING_FIRE, "standingFire");
                    _Buildings.Add(BASIC_FIRE, "basicFire");
                    _Buildings.Add(FIRE_PIT, "firePit");

                    _Buildings.Add(STICK_MARKER, "stickMarker");

                    _Buildings.Add(WOOD_BENCH, "woodBench");
                }
                return _Buildings;
            }
        }

        /// <summary>
        /// Ghost names for all 27 IDs. Their spelling follows no single pattern (GhostWall,
        /// Ghost_Stairs, Ghost_LeafHut), so none can be derived from the building's name, and each
        /// one is listed explicitly.
        /// </summary>
        public static Dictionary<int, string> GhostsMapping
        {
            get
            {
                if (_GhostsMapping == null)
                {
                    _GhostsMapping = new Dictionary<int, string>();
                    _GhostsMapping.Add(BASIC_WALL, "GhostWall");
                    _GhostsMapping.Add(WALL_DOORWAY, "GhostWallDoorway");
                    _GhostsMapping.Add(WALL_WINDOW, "GhostWallWindow");
                    _GhostsMapping.Add(WALL_DEFENSIVE, "GhostWallDefensive");
                    _GhostsMapping.Add(STAIRS, "Ghost_Stairs");
                    _GhostsMapping.Add(PLATFORM, "Ghost_Platform");

                    _GhostsMapping.Add(LOG_CABIN, "GhostLogCabin");
                    _GhostsMapping.Add(HUNTING_SHELTER, "Ghost_Shelter");
                    _GhostsMapping.Add(TEMPORARY_SHELTER, "Ghost_LeafHut");

                    _GhostsMapping.Add(SIMPLE_EFFIGY, "Ghost_Effigy_Head");
                    _GhostsMapping.Add(SMALL_EFFIGY, "Ghost_EffigySmall");
                    _GhostsMapping.Add(ARM_EFFIGY, "Ghost_Rain_Effigy");
                    _GhostsMapping.Add(LARGE_EFFIGY, "Ghost_EffigyBig");

                    _GhostsMapping.Add(LOG_HOLDER, "GhostLogHolder");
                    _GhostsMapping.Add(STICK_HOLDER, "Ghost_Stick_Holder");

                    _GhostsMapping.Add(SMALL_GARDEN, "GhostGarden");
                    _GhostsMapping.Add(RABBIT_CAGE, "GhostRabbitCage");

                    _GhostsMapping.Add(SMALL_RAFT, "Ghost_Raft");
                    _GhostsMapping.Add(HOUSE_BOAT, "Ghost_HouseBoat");

                    _GhostsMapping.Add(HAPPY_BIRTHDAY_TRAP, "GhostTrapSpikedWall");
                    _GhostsMapping.Add(DEAD_FALL_TRAP, "GhostTrapDeadFall");
                    _GhostsMapping.Add(NOOSE_TRAP, "GhostTrap_Rope");

                    _GhostsMapping.Add(STANDING_FIRE, "Ghost_FireStand");
                    _GhostsMapping.Add(BASIC_FIRE, "GhostFire");
                    _GhostsMapping.Add(FIRE_PIT, "GhostFireRockPit");

                    _GhostsMapping.Add(STICK_MARKER, "GhostStickMarker");

                    _GhostsMapping.Add(WOOD_BENCH, "Ghost_WorkBench");
                }
                return _GhostsMapping;
            }
        }

        /// <summary>
        /// Built names for 26 IDs, again without SMALL_RAFT. The forms vary from entry to entry
        /// (WallBuilt, EffigyHead, HouseBoat_Small, deadFallTrap_large), so each string is listed
        /// explicitly.
        /// </summary>
        public static Dictionary<int, string> BuiltMapping
        {
            get
            {
                if (_BuiltMapping == null)
                {
                    _BuiltMapping = new Dictionary<int, string>();
                    _BuiltMapping.Add(BASIC_WALL, "WallBuilt");
                    _BuiltMapping.Add(WALL_DOORWAY, "WallBuilt_Doorway");
                    _BuiltMapping.Add(WALL_WINDOW, "WallBuilt_Window");
                    _BuiltMapping.Add(WALL_DEFENSIVE, "WallBuiltDefensive");
                    _BuiltMapping.Add(STAIRS, "StairCaseBuilt");
                    _BuiltMapping.Add(PLATFORM, "PlatformBuilt");

                    _BuiltMapping.Add(LOG_CABIN, "LogCabinBuilt");
                    _BuiltMapping.Add(HUNTING_SHELTER, "ShelterBuilt");
                    _BuiltMapping.Add(TEMPORARY_SHELTER, "LeafHutBuilt");

                    _BuiltMapping.Add(SIMPLE_EFFIGY, "EffigyHead");
                    _BuiltMapping.Add(SMALL_EFFIGY, "EffigySmallBuilt");
                    _BuiltMapping.Add(ARM_EFFIGY, "EffigyRainBuilt");
                    _BuiltMapping.Add(LARGE_EFFIGY, "EffigyBigBuilt");

                    _BuiltMapping.Add(LOG_HOLDER, "LogHolderBuilt");
                    _BuiltMapping.Add(STICK_HOLDER, "Stick_HolderBuilt");

                    _BuiltMapping.Add(SMALL_GARDEN, "GardenBuilt");
                    _BuiltMapping.Add(RABBIT_CAGE, "RabbitCageBuilt");

                    _BuiltMapping.Add(HOUSE_BOAT, "HouseBoat_Small");

                    _BuiltMapping.Add(HAPPY_BIRTHDAY_TRAP, "Trap_SpikeWall");
                    _BuiltMapping.Add(DEAD_FALL_TRAP, "deadFallTrap_large");
                    _BuiltMapping.Add(NOOSE_TRAP, "Trap_RopeBuilt");

                    _BuiltMapping.Add(STANDING_FIRE, "FireStandBuilt");
                    _BuiltMapping.Add(BASIC_FIRE, "FireBuilt");
                    _BuiltMapping.Add(FIRE_PIT, "FireBuiltRockPit");

                    _BuiltMapping.Add(STICK_MARKER, "StickMarkerBuilt");

                    _BuiltMapping.Add(WOOD_BENCH, "WorkBenchBuilt");
                }
                return _BuiltMapping;
            }
        }

        /// <summary>
        /// Integer caps keyed by item name, 22 entries. Names used in ValueTabs such as Arrows,
        /// Leaves, Coins, Teeth or the Has flags have no entry here, so indexing this table with
        /// them throws KeyNotFoundException. Keys use the default case-sensitive string comparer,
        /// so "sticks" does not find "Sticks".
        /// </summary>
        public static Dictionary<string, int> MaxValues
        {
            get
            {
                if (_MaxValues == null)
                {
                    _MaxValues = new Dictionary<string, int>();
                    _MaxValues.Add("Batteries", 3);
                    _MaxValues.Add("Booze", 7);
                    _MaxValues.Add("CBoards", 5);
                    _MaxValues.Add("Meds", 8);
                    _MaxValues.Add("Sodas", 10);
                    _MaxValues.Add("ChocolateBars", 10);
                    _MaxValues.Add("Fish", 3);

                    _MaxValues.Add("Heads", 1);
                    _MaxValues.Add("Arms", 2);
                    _MaxValues.Add("Legs", 2);

                    _MaxValues.Add("Rocks", 5);
                    _MaxValues.Add("Sticks", 9);
                    _MaxValues.Add("Rabbits", 3);
                    _MaxValues.Add("Ropes", 4);
                    _MaxValues.Add("Lizards", 3);
                    _MaxValues.Add("LizardSkins", 5);

                    _MaxValues.Add("BombTimed", 3);
                    _MaxValues.Add("Molotovs", 9);
                    _MaxValues.Add("ThrowFlares", 9);
                    // Armor is capped at 100, while every other cap in this table is 10 or below.
                    _MaxValues.Add("Armor", 100);
                    // 7 matches the seven LOGHOLDER_LOGN slots above.
                    _MaxValues.Add("LogHolderLogs", 7);

                    // 20 matches the twenty STICKHOLDER_STICKN slots above.
                    _MaxValues.Add("StickHolderSticks", 20);
                }

                return _MaxValues;
            }
        }

        /// <summary>
        /// Float caps keyed by name, seven entries, none of which shares a name with MaxValues. The
        /// caps use different scales: 1.0 for Fullness and SunRotation, 100.0 for BatteryCharge,
        /// Energy, Health and Stamina, and 360.0 for TimeOfDay. A check against them takes the
        /// entry for the given name, since no single range fits all seven.
        /// </summary>
        public static Dictionary<string, float> MaxFloatValues
        {
            get
            {
                if (_MaxFloatValues == null)
                {
                    _MaxFloatValues = new Dictionary<string, float>();
                    _MaxFloatValues.Add("BatteryCharge", 100.0f);

                    _MaxFloatValues.Add("Energy", 100.0f);
                    _MaxFloatValues.Add("Health", 100.0f);
                    _MaxFloatValues.Add("Stamina", 100.0f);
                    _MaxFloatValues.Add("Fullness", 1.0f);

                    _MaxFloatValues.Add("TimeOfDay", 360.0f);
                    _MaxFloatValues.Add("SunRotation", 1.0f);
                }
                return _MaxFloatValues;
            }
        }

        /// <summary>
        /// Groups item names into seven tabs, and a name may sit in more than one. HasAxe,
        /// HasAxeCrafted, HasAxeRusty and HasFlareGun are in both Tools and Weapons; Heads, Arms
        /// and Legs are in both Bodyparts and Materials; and Leaves is in both Materials and
        /// Plants.
        /// </summary>
        public static Dictionary<string, List<string>> ValueTabs
        {
            get
            {
                if (_ValueTabs == null)
                {
                    _ValueTabs = new Dictionary<string, List<string>>();
                    // All seven tabs are created empty before any item is added, because the later
                    // lines reach each list by indexing with its tab name. A tab name misspelled
                    // in one of those lines would throw KeyNotFoundException on the first read.
                    _ValueTabs.Add("Tools", new List<string>());
                    _ValueTabs.Add("Weapons", new List<string>());
                    _ValueTabs.Add("Food", new List<string>());
                    _ValueTabs.Add("Materials", new List<string>());
                    _ValueTabs.Add("OtherMaterials", new List<string>());
                    _ValueTabs.Add("Bodyparts", new List<string>());
                    _ValueTabs.Add("Plants", new List<string>());

                    // Tools has 11 names. LizardSkins, ThrowFlares and Batteries have MaxValues
                    // caps, while the Has flags beside them have none.
                    _ValueTabs["Tools"].Add("LizardSkins");
                    _ValueTabs["Tools"].Add("ThrowFlares");
                    _ValueTabs["Tools"].Add("HasAxe");
                    _ValueTabs["Tools"].Add("HasAxeCrafted");
                    _ValueTabs["Tools"].Add("HasAxeRusty");
                    _ValueTabs["Tools"].Add("HasFlareGun");
                    _ValueTabs["Tools"].Add("HasTorch");
                    _ValueTabs["Tools"].Add("Batteries");
                    _ValueTabs["Tools"].Add("HasWalkman");
                    _ValueTabs["Tools"].Add("HasPedometer");
                    _ValueTabs["Tools"].Add("HasFireStick");

                    // Weapons has 9 names. BombTimed and Molotovs are capped in MaxValues, while
                    // Arrows and the Has flags are not.
                    _ValueTabs["Weapons"].Add("BombTimed");
                    _ValueTabs["Weapons"].Add("Molotovs");
                    _ValueTabs["Weapons"].Add("HasAxe");
                    _ValueTabs["Weapons"].Add("HasAxeCrafted");
                    _ValueTabs["Weapons"].Add("HasAxeRusty");
                    _ValueTabs["Weapons"].Add("HasFlareGun");
                    _ValueTabs["Weapons"].Add("HasSpear");
                    _ValueTabs["Weapons"].Add("HasBow");
                    _ValueTabs["Weapons"].Add("Arrows");

                    // Food has 7 names. MedsCrafted is the only one without a MaxValues cap.
                    _ValueTabs["Food"].Add("Meds");
                    _ValueTabs["Food"].Add("MedsCrafted");
                    _ValueTabs["Food"].Add("Sodas");
                    _ValueTabs["Food"].Add("ChocolateBars");
                    _ValueTabs["Food"].Add("Fish");
                    _ValueTabs["Food"].Add("Rabbits");
                    _ValueTabs["Food"].Add("Lizards");

                    // Teeth has no MaxValues entry, unlike the other three body parts in this tab.
                    _ValueTabs["Bodyparts"].Add("Heads");
                    _ValueTabs["Bodyparts"].Add("Arms");
                    _ValueTabs["Bodyparts"].Add("Legs");
                    _ValueTabs["Bodyparts"].Add("Teeth");

                    // Leaves has no MaxValues cap, while Rocks (5), Ropes (4) and Sticks (9) do.
                    _ValueTabs["Materials"].Add("Leaves");
                    _ValueTabs["Materials"].Add("Rocks");
                    _ValueTabs["Materials"].Add("Ropes");
                    _ValueTabs["Materials"].Add("Sticks");
                    _ValueTabs["Materials"].Add("Heads");
                    _ValueTabs["Materials"].Add("Arms");
                    _ValueTabs["Materials"].Add("Legs");

                    // Of the six OtherMaterials names, only Booze (7) and CBoards (5) have
                    // MaxValues caps.
                    _ValueTabs["OtherMaterials"].Add("Booze");
                    _ValueTabs["OtherMaterials"].Add("CBoards");
                    _ValueTabs["OtherMaterials"].Add("Cloth");
                    _ValueTabs["OtherMaterials"].Add("Coins");
                    _ValueTabs["OtherMaterials"].Add("Feathers");
                    _ValueTabs["OtherMaterials"].Add("Notes");

                    // None of the six Plants names has an entry in MaxValues or MaxFloatValues.
                    _ValueTabs["Plants"].Add("Leaves");
                    _ValueTabs["Plants"].Add("AloeVera");
                    _ValueTabs["Plants"].Add("MariGold");
                    _ValueTabs["Plants"].Add("Coneflower");
                    _ValueTabs["Plants"].Add("Seeds");
                    _ValueTabs["Plants"].Add("Thistle");
                }
                return _ValueTabs;
            }
        }
    }
}
