/*
 * Exports each Terrain found by FindObjectsOfType to files when the component starts. The files
 * are a text description, a 16-bit raw heightmap with a grayscale PNG of it, a raw file and PNG
 * for each alphamap layer, and PNGs of each splat prototype's texture and normal map. Extract
 * handles one terrain at a time and writes the splat files as it goes. The description and
 * heightmap files are written last. File names start with the GameObject name plus the terrain's
 * index, so terrains that share a name do not overwrite each other.
 */
using System;
using UnityEngine;
using System.IO;
using Object = UnityEngine.Object;

/// <summary>
/// ExecuteInEditMode lets Start run in the editor as well, so the export happens without entering
/// play mode.
/// </summary>
[ExecuteInEditMode]
public class TerrainExtractor : MonoBehaviour {
    // Use this for initialization
    void Start () {	
		// Files are written once per Start; Update does nothing.
		Extract();	
	}
	
	// Update is called once per frame
	void Update () {      
       
    }

    void Extract()
    {
        Terrain[] terrains = Object.FindObjectsOfType<Terrain>();        
        for (int terrainNum = 0; terrainNum < terrains.Length; terrainNum++)
        {

            #region terrain description       
            // Each entry ends with CRLF, vector components are joined with semicolons and tile
            // offsets and sizes with commas.
            string desc = String.Empty;
            desc += "Position: " + terrains[terrainNum].gameObject.transform.position.x + ";" + terrains[terrainNum].gameObject.transform.position.y + ";" + terrains[terrainNum].gameObject.transform.position.z + "\r\n";
            desc += "Scale: " + terrains[terrainNum].gameObject.transform.localScale.x + ";" + terrains[terrainNum].gameObject.transform.localScale.y + ";" + terrains[terrainNum].gameObject.transform.localScale.z + "\r\n";
            desc += "HeightMap-Resolution: " + terrains[terrainNum].terrainData.heightmapResolution + "\r\n";
            desc += "HeightMap-Scale: " + terrains[terrainNum].terrainData.heightmapScale + "\r\n";

            for (int splatNum = 0; splatNum < terrains[terrainNum].terrainData.splatPrototypes.Length; splatNum++)
            {
                desc += "Splat" + splatNum + "-Offset:" + terrains[terrainNum].terrainData.splatPrototypes[splatNum].tileOffset.x + "," + terrains[terrainNum].terrainData.splatPrototypes[splatNum].tileOffset.y + "\r\n";
                desc += "Splat" + splatNum + "-Size:" + terrains[terrainNum].terrainData.splatPrototypes[splatNum].tileSize.x + "," + terrains[terrainNum].terrainData.splatPrototypes[splatNum].tileSize.y + "\r\n";
            }
            for (int treeNum = 0; treeNum < terrains[terrainNum].terrainData.treePrototypes.Length; treeNum++)
            {
                desc += "Tree" + treeNum + "-Prefabname:" + terrains[terrainNum].terrainData.treePrototypes[treeNum].prefab.name + "\r\n";
            }            
            desc += "Pixel Error: " + terrains[terrainNum].heightmapPixelError + "\r\n";
            desc += "BaseMap-Resolution: " + terrains[terrainNum].terrainData.baseMapResolution + "\r\n";
            desc += "BMap-Resolution: " + terrains[terrainNum].terrainData.baseMapResolution + "\r\n";
            #endregion

            #region heightmap
            // Relative names, so File.WriteAllBytes resolves them against the process's current
            // directory.
            string fileName = terrains[terrainNum].gameObject.name + "-" + terrainNum;
            
            
            int heightmapWidth = terrains[terrainNum].terrainData.heightmapWidth;
            int heightmapHeight = terrains[terrainNum].terrainData.heightmapHeight;
            // RGB24 texture without mipmaps; the same height goes into R, G and B, which makes the
            // PNG grayscale.
            Texture2D heightmapTex = new Texture2D(heightmapWidth, heightmapHeight, TextureFormat.RGB24, false);
            

            float[,] heightmap = terrains[terrainNum].terrainData.GetHeights(0, 0, heightmapWidth, heightmapHeight);
            // Two bytes per height sample.
            Byte[] heightmapBytes = new Byte[heightmap.GetLength(0) * heightmap.GetLength(1) * 2];            
            for (int i = 0; i < heightmap.GetLength(0); i++)
            {
                for (int j = 0; j < heightmap.GetLength(1); j++)
                {                    
                    // This scales the 0..1 height to 16 bits. For example, 1.0 becomes 65535 and
                    // 0.5 becomes 32767, which is stored as bytes 0xFF, 0x7F.
                    int pixel = (int)(heightmap[i, j] * 65535f);
                    // The byte offset is (j * GetLength(1) + i) * 2; with GetLength(1) = 513, i =
                    // 2 and j = 1 it is (513 + 2) * 2 = 1030.
                    int position = (j * heightmap.GetLength(1) + i) * 2;
                    // Low byte first, then high byte, giving little-endian 16-bit samples.
                    heightmapBytes[position] = (byte)(pixel);
                    heightmapBytes[position+1] = (byte)(pixel >> 8);
                    heightmapTex.SetPixel(i, j, new Color(heightmap[i, j], heightmap[i, j], heightmap[i, j], 1f));
                }
            }
            // Commits the SetPixel writes before the texture is encoded at the end of the loop.
            heightmapTex.Apply();
            for (int splatNum = 0; splatNum < terrains[terrainNum].terrainData.splatPrototypes.Length; splatNum++)
            {
                // The empty catch skips a prototype whose write throws; if the texture write
                // throws, that prototype's normal map is not written either.
                try
                {
                    File.WriteAllBytes(fileName + "_" + "splatTex" + splatNum + ".png", terrains[terrainNum].terrainData.splatPrototypes[splatNum].texture.EncodeToPNG());
                    File.WriteAllBytes(fileName + "_" + "splatTex" + splatNum + "n.png", terrains[terrainNum].terrainData.splatPrototypes[splatNum].normalMap.EncodeToPNG());
                }
                catch (Exception)
                {
                }
            }
            #endregion
            #region splatmaps
            // The heightmap size variables are reused for the alphamap size from here on;
            // heightmapTex and heightmapBytes keep their earlier sizes.
            heightmapWidth = terrains[terrainNum].terrainData.alphamapWidth;
            heightmapHeight = terrains[terrainNum].terrainData.alphamapHeight;
            float[,,] splatmap = terrains[terrainNum].terrainData.GetAlphamaps(0, 0, heightmapWidth, heightmapHeight);

            // The third dimension of the alphamap is the layer count, so each layer gets its own
            // raw file and PNG.
            for (int splatNum = 0; splatNum < splatmap.GetLength(2); splatNum++)
            {

                Texture2D splatTex = new Texture2D(heightmapWidth, heightmapHeight, TextureFormat.RGB24, false);
                Byte[] splatBytes = new Byte[heightmapWidth * heightmapHeight * 2];

                for (int i = 0; i < splatmap.GetLength(0); i++)
                {
                    for (int j = 0; j < splatmap.GetLength(1); j++)
                    {

                        // The weight is scaled to 16 bits and packed the same way as the heightmap
                        // samples.
                        int pixel = (int)(splatmap[i, j, splatNum] * 65535f);
                        int position = (j * splatmap.GetLength(1) + i) * 2;
                        splatBytes[position] = (byte)(pixel);
                        splatBytes[position + 1] = (byte)(pixel >> 8);
                        splatTex.SetPixel(i, j, new Color(splatmap[i, j, splatNum], splatmap[i, j, splatNum], splatmap[i, j, splatNum], 1f));
                    }
                }               
                splatTex.Apply();
                File.WriteAllBytes(fileName + "_" + "splat" + splatNum + ".raw", splatBytes);
                File.WriteAllBytes(fileName + "_" + "splat" + splatNum + ".png", splatTex.EncodeToPNG());                
                // Each layer's texture is freed before the next one is created.
                Object.DestroyImmediate(splatTex);
            }
            #endregion

            #region Save all files
            // The description and heightmap files come last, after all splat files of this
            // terrain.
            File.WriteAllText(fileName + ".desc", desc);
            File.WriteAllBytes(fileName + ".png", heightmapTex.EncodeToPNG());
            File.WriteAllBytes(fileName + ".raw", heightmapBytes);            
            // The heightmap texture is freed only after its PNG has been encoded.
            Object.DestroyImmediate(heightmapTex);
            #endregion
        }
    }
}
