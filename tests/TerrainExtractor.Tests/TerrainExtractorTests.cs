/*
 * Checks that a terrain extractor, run over a scene with one small terrain, writes its height map
 * and splat layers as raw 16-bit data and as PNG images with the expected sizes and values.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class TerrainExtractorTests
{
    /// <summary>
    /// LoadImage resizes the 1 by 1 placeholder to the image's size and returns false if the bytes
    /// do not decode.
    /// </summary>
    static void AssertPng(string file, int width, int height)
    {
        Texture2D texture = new Texture2D(1, 1);
        Assert.True(texture.LoadImage(File.ReadAllBytes(file)));
        Assert.Equal(width, texture.width);
        Assert.Equal(height, texture.height);
    }

    // Layer 1 has no normal map: its diffuse PNG is still written and the export goes on.
    [Fact]
    public void WritesEachTerrainsFiles()
    {
        TerrainData data = new TerrainData();
        data.heightmapResolution = 5;
        float[,] heights = new float[5, 5];
        for (int y = 0; y < 5; y++)
            for (int x = 0; x < 5; x++)
                heights[y, x] = (7 * x + 3 * y) / 100f;
        heights[4, 4] = 1; // a peak fills the 16 bits
        data.SetHeights(0, 0, heights);
        data.splatPrototypes = new[] { new SplatPrototype { texture = new Texture2D(2, 3), normalMap = new Texture2D(2, 3) }, new SplatPrototype { texture = new Texture2D(2, 3) } };
        data.alphamapResolution = 4;
        float[,,] alphamaps = new float[4, 4, 2];
        alphamaps[0, 0, 0] = 1;
        data.SetAlphamaps(0, 0, alphamaps);
        new GameObject("Land").AddComponent<Terrain>().terrainData = data;
        GameObject extractor = new GameObject("Extractor");
        extractor.AddComponent<TerrainExtractor>();

        // The files are looked for in a fresh temp directory, so the current directory points
        // there while the command runs and is restored even if it throws.
        string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()), old = Environment.CurrentDirectory;
        Directory.CreateDirectory(dir);
        Environment.CurrentDirectory = dir;
        try { Player.Command("frames 1"); }
        finally { Environment.CurrentDirectory = old; }

        string name = Path.Combine(dir, "Land-0");
        Assert.Contains("HeightMap-Resolution: 5", File.ReadAllText(name + ".desc"));
        byte[] raw = File.ReadAllBytes(name + ".raw");
        Assert.Equal(5 * 5 * 2, raw.Length);
        for (int i = 0; i < 5; i++)
            for (int j = 0; j < 5; j++)
                Assert.Equal((int)(heights[i, j] * 65535f), raw[(j * 5 + i) * 2] + raw[(j * 5 + i) * 2 + 1] * 256);
        AssertPng(name + ".png", 5, 5);
        for (int layer = 0; layer < 2; layer++)
        {
            // Two bytes per sample of the 4 by 4 alphamap, and the layer textures keep their 2 by
            // 3 size.
            Assert.Equal(4 * 4 * 2, File.ReadAllBytes(name + "_splat" + layer + ".raw").Length);
            AssertPng(name + "_splat" + layer + ".png", 4, 4);
            AssertPng(name + "_splatTex" + layer + ".png", 2, 3);
        }
        // Full weight fills the 16 bits.
        Assert.Equal(new byte[] { 255, 255, 0, 0 }, File.ReadAllBytes(name + "_splat0.raw").Take(4));
        Assert.True(File.Exists(name + "_splatTex0n.png"));
        Assert.False(File.Exists(name + "_splatTex1n.png"));
    }
}
