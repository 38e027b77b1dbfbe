// Stand-in for the engine's terrain: a Terrain component with its TerrainData (size, layers and the
// alphamap of layer weights, which starts all in the first layer); TerrainLayer is a blank asset.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Terrain : Behaviour
    {
        public static Terrain[] activeTerrains => Object.FindObjectsOfType<Terrain>().Where(t => t.enabled && t.terrainData != null).ToArray();

        public TerrainData terrainData { get; set; }
    }

    public class TerrainData : Object
    {
        private float[,,] _alphamaps;

        public TerrainLayer[] terrainLayers { get; set; } = new TerrainLayer[0];
        public Vector3 size { get; set; } = new Vector3(1000f, 600f, 1000f);
        public int alphamapResolution { get; set; } = 64;
        public int alphamapWidth => alphamapResolution;
        public int alphamapHeight => alphamapResolution;

        private float[,,] Maps
        {
            get
            {
                int layers = Math.Max(1, terrainLayers.Length);
                if (_alphamaps == null || _alphamaps.GetLength(0) != alphamapHeight || _alphamaps.GetLength(2) != layers)
                {
                    _alphamaps = new float[alphamapHeight, alphamapWidth, layers];
                    for (int z = 0; z < alphamapHeight; z++)
                    for (int x = 0; x < alphamapWidth; x++) _alphamaps[z, x, 0] = 1f;
                }
                return _alphamaps;
            }
        }

        /// <summary>The weights of each layer in the cells [y, x] of the block (as Unity, rows first).</summary>
        public float[,,] GetAlphamaps(int x, int y, int width, int height)
        {
            float[,,] maps = Maps;
            var block = new float[height, width, maps.GetLength(2)];
            for (int z = 0; z < height; z++)
            for (int i = 0; i < width; i++)
            for (int l = 0; l < maps.GetLength(2); l++)
                block[z, i, l] = maps[y + z, x + i, l];
            return block;
        }

        public void SetAlphamaps(int x, int y, float[,,] block)
        {
            float[,,] maps = Maps;
            for (int z = 0; z < block.GetLength(0); z++)
            for (int i = 0; i < block.GetLength(1); i++)
            for (int l = 0; l < Math.Min(block.GetLength(2), maps.GetLength(2)); l++)
                maps[y + z, x + i, l] = block[z, i, l];
        }
    }

    public class TerrainLayer : Object
    {
        internal TerrainLayer() { }
    }
}
