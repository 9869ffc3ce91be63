/*
 * Holds buoyancy settings as public fields, which stay at their defaults after construction until
 * SetValues fills them with fixed numbers for one building ID.
 */
using System.Xml.Serialization;

using UnityEngine;

public class Buoyancy {
    public bool useGUILayout;
    public float density;
    public Vector3 localArchimedesForce;
    public int slicesPerAxis;
    public float voxelHalfHeight;
    public Vector3[] Voxels;
    public int voxelsLimit;
    public Buoyancy () {}
    /// <summary>
    /// Only building ID 280 gets values. Any other ID leaves every field unchanged.
    /// </summary>
    public void SetValues (int BuildingID) {
        if (BuildingID == SavegameEditor.Constants.HOUSE_BOAT) {
            this.density = 200;
            // The force points straight up: 1250 on y, zero on x and z.
            this.localArchimedesForce = new Vector3(0, 1250, 0);
            this.slicesPerAxis = 10;
            this.voxelHalfHeight = 0.4280683f;
            // Any array already in Voxels is dropped, not kept.
            this.Voxels = null;
            this.voxelsLimit = 32;
        }
    }
}
