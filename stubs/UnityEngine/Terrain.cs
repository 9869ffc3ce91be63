// Stand-in of the Unity engine: terrains with their height, splat and tree data.
namespace UnityEngine
{
    public class Terrain : Behaviour
    {
        public TerrainData terrainData;
        public float heightmapPixelError = 5;
    }

    public class SplatPrototype
    {
        public Texture2D texture, normalMap;
        public Vector2 tileSize = new Vector2(15, 15), tileOffset;
    }

    public class TreePrototype
    {
        public GameObject prefab;
    }

    // Heights and alphamaps are indexed [y, x], as the engine gives them.
    public class TerrainData : Object
    {
        float[,] heights = new float[1, 1];
        float[,,] alphamaps = new float[1, 1, 0];
        public Vector3 size = new Vector3(1, 1, 1);
        public int baseMapResolution = 1024;
        SplatPrototype[] splats = new SplatPrototype[0];
        public TreePrototype[] treePrototypes = new TreePrototype[0];

        /// <summary>
        /// This stub takes any value as given, unlike Unity, which rounds the heightmap resolution
        /// to a power of two plus one and clamps it to a fixed range.
        /// </summary>
        public int heightmapResolution { get { return heights.GetLength(0); } set { heights = new float[value, value]; } }
        public int heightmapWidth { get { return heightmapResolution; } }
        public int heightmapHeight { get { return heightmapResolution; } }
        public Vector3 heightmapScale { get { return new Vector3(size.x / (heightmapResolution - 1), size.y, size.z / (heightmapResolution - 1)); } }
        // The alphamaps hold one layer for each splat prototype.
        public SplatPrototype[] splatPrototypes { get { return splats; } set { splats = value; alphamaps = new float[alphamapResolution, alphamapResolution, value.Length]; } }
        public int alphamapResolution { get { return alphamaps.GetLength(0); } set { alphamaps = new float[value, value, splats.Length]; } }
        public int alphamapWidth { get { return alphamapResolution; } }
        public int alphamapHeight { get { return alphamapResolution; } }

        public float[,] GetHeights(int xBase, int yBase, int width, int height)
        {
            float[,] r = new float[height, width];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++) r[y, x] = heights[yBase + y, xBase + x];
            return r;
        }
        public void SetHeights(int xBase, int yBase, float[,] values)
        {
            for (int y = 0; y < values.GetLength(0); y++)
                for (int x = 0; x < values.GetLength(1); x++) heights[yBase + y, xBase + x] = values[y, x];
        }

        public float[,,] GetAlphamaps(int x, int y, int width, int height)
        {
            float[,,] r = new float[height, width, alphamaps.GetLength(2)];
            for (int i = 0; i < height; i++)
                for (int j = 0; j < width; j++)
                    for (int l = 0; l < alphamaps.GetLength(2); l++) r[i, j, l] = alphamaps[y + i, x + j, l];
            return r;
        }
        public void SetAlphamaps(int x, int y, float[,,] map)
        {
            for (int i = 0; i < map.GetLength(0); i++)
                for (int j = 0; j < map.GetLength(1); j++)
                    for (int l = 0; l < map.GetLength(2); l++) alphamaps[y + i, x + j, l] = map[i, j, l];
        }
    }
}
