/*
 * A weapon record holding boolean flags named axe, fireStick, rock, spear and stick, plus integer
 * damage, speed, stamina drain and tired speed values, all marked SerializeThis.
 */
using System.Xml.Serialization;

using UnityEngine;

public class weaponInfo
{
        [SerializeThis]
        public bool axe;

        [SerializeThis]
        public bool fireStick;

        [SerializeThis]
        public bool rock;

        [SerializeThis]
        public int smashDamage;

        [SerializeThis]
        public bool spear;

        [SerializeThis]
        public int staminaDrain;

        [SerializeThis]
        public bool stick;

        [SerializeThis]
        public int tiredSpeed;

        [SerializeThis]
        public int weaponDamage;

        [SerializeThis]
        public int weaponSpeed;
    }
