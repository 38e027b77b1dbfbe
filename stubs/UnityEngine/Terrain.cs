// Stand-in for the engine's terrain assets: TerrainData holds its layers; TerrainLayer is a blank asset.
namespace UnityEngine
{
    public class TerrainData : Object
    {
        internal TerrainData() { }

        public TerrainLayer[] terrainLayers { get; set; } = new TerrainLayer[0];
    }

    public class TerrainLayer : Object
    {
        internal TerrainLayer() { }
    }
}
