/*
 * Player stat values, each field marked SerializeThis, including the private DeadTimes; the class
 * itself carries DoNotSerializePublic.
 */
using System.Xml.Serialization;

using UnityEngine;

[DoNotSerializePublic]
public class PlayerStats
{
    [SerializeThis]
    public int Armor;

    [SerializeThis]
    private int DeadTimes;

    [SerializeThis]
    public float Energy;

    [SerializeThis]
    public float Fullness;

    [SerializeThis]
    public float Health;

    [SerializeThis]
    public float Stamina;
}
