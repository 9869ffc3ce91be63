using UnityEngine;

namespace ModAPI
{
    public class Log
    {
        /// <summary>
        /// The call a mod writes. CreateMod points each such call at Write(text, modID), adding the mod's id.
        /// </summary>
        public static void Write(string text)
        {
            Debug.Log(text);
        }

        public static void Write(string text, string modID)
        {
            Debug.Log("[" + modID + "] " + text);
        }
    }
}
