/*
 * Savegame settings, each marked SerializeThis, with these defaults: an empty name, holder and
 * trigger counts of 1, a sun rotation of 0.13, and both ignore-maximum flags off.
 */
using System.Xml.Serialization;

using UnityEngine;

public class SavegamePrefs
{
    [SerializeThis]
    public string SavegameName = string.Empty;
    [SerializeThis]
    public int LogHolderNum = 1;
    [SerializeThis]
    public int StickHolderNum = 1;
    [SerializeThis]
    public int ResetTriggerNum = 1;
    [SerializeThis]
    public float SunRotation = 0.13f;

	[SerializeThis]
    public bool ignoreInventoryMax=false;
	
    [SerializeThis]
    public bool ignoreStatsMax=false;

}
