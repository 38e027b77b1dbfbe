using UnityEngine;

namespace MyScripts.GameDesign.Characters
{
    /// <summary>
    /// Reads the terrain textures: which terrain layer shows most at a position.
    /// </summary>
    public class TerrainGetTexturePos : MonoBehaviour
    {
        /// <summary>
        /// Index of the terrain layer with the most weight at the position (0 when no terrain is under it).
        /// </summary>
        public int GetTerrainAtPosition(Vector3 position)
        {
            foreach (var terrain in Terrain.activeTerrains)
            {
                var data = terrain.terrainData;
                var local = position - terrain.transform.position;
                if (local.x < 0f || local.z < 0f || local.x > data.size.x || local.z > data.size.z)
                    continue;

                var x = (int)(local.x / data.size.x * (data.alphamapWidth - 1));
                var z = (int)(local.z / data.size.z * (data.alphamapHeight - 1));
                var weights = data.GetAlphamaps(x, z, 1, 1);
                var strongest = 0;
                for (var i = 1; i < weights.GetLength(2); i++)
                {
                    if (weights[0, 0, i] > weights[0, 0, strongest])
                        strongest = i;
                }
                return strongest;
            }
            return 0;
        }
    }
}
