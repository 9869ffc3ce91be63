/*
 * Time of day, day count and rotation speed, each marked SerializeThis.
 */
using System.Xml.Serialization;

using UnityEngine;

public class TheForestAtmosphere
    {
        [SerializeThis]
        public float TimeOfDay;

        [SerializeThis]
        public int DayCounter;

        [SerializeThis]
        public float RotationSpeed;
    }
