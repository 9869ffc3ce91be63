/*
 * A plain holder for a layout flag and per-tree toggle states, with a parameterless constructor.
 */
using System.Xml.Serialization;

using UnityEngine;

public class MassDestructionSaveManager {
    public bool useGUILayout;
    public bool[] TreesToggled;
    public MassDestructionSaveManager () {}
}
