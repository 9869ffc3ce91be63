using UnityEngine;

/// <summary>
/// The example scene: one terrain and an object with TerrainExtractor, which writes the terrain's
/// files to the current folder in the first frame.
/// </summary>
class Program
{
    static void Main()
    {
        TerrainData data = new TerrainData();
        data.heightmapResolution = 33;
        data.size = new Vector3(200, 40, 200);
        // A slope rising along x and, more gently, along y.
        float[,] heights = new float[33, 33];
        for (int y = 0; y < 33; y++)
            for (int x = 0; x < 33; x++)
                heights[y, x] = (2 * x + y) / 100f;
        data.SetHeights(0, 0, heights);

        data.splatPrototypes = new[] { Splat(new Color(0.2f, 0.5f, 0.1f)), Splat(new Color(0.5f, 0.4f, 0.3f)) };
        data.alphamapResolution = 16;
        // Grass fades into dirt from left to right.
        float[,,] alphamaps = new float[16, 16, 2];
        for (int y = 0; y < 16; y++)
            for (int x = 0; x < 16; x++)
            {
                alphamaps[y, x, 0] = 1 - x / 15f;
                alphamaps[y, x, 1] = x / 15f;
            }
        data.SetAlphamaps(0, 0, alphamaps);
        data.treePrototypes = new[] { new TreePrototype { prefab = new GameObject("Fir") } };

        new GameObject("Terrain").AddComponent<Terrain>().terrainData = data;
        new GameObject("Extractor").AddComponent<TerrainExtractor>();
        Player.Command("frames 1");
    }

    // An 8x8 texture of one colour, with a flat normal map.
    static SplatPrototype Splat(Color color)
    {
        Texture2D texture = new Texture2D(8, 8), normalMap = new Texture2D(8, 8);
        for (int y = 0; y < 8; y++)
            for (int x = 0; x < 8; x++)
            {
                texture.SetPixel(x, y, color);
                normalMap.SetPixel(x, y, new Color(0.5f, 0.5f, 1f));
            }
        texture.Apply();
        normalMap.Apply();
        return new SplatPrototype { texture = texture, normalMap = normalMap };
    }
}
