/*
 * Paints the terrain by moving one layer's weight into another inside a round spot. For each
 * active terrain that has both layers, it turns the world position and radius into a rectangle of
 * alphamap cells and reads that block. It then moves the weight of the cells whose centers fall
 * inside the spot and writes the block back. Other layers are left as they are, so each cell keeps
 * its total weight.
 */
using System;
using UnityEngine;

namespace MyScripts.GameDesign.GameLogic
{
    /// <summary>
    /// Paints the terrain under props: in a round spot, one terrain layer takes the place of another.
    /// </summary>
    public class TerrainPainter : MonoBehaviour
    {
        /// <summary>
        /// Within <paramref name="radius"/> of the position, the weight of layerOut goes to layerIn.
        /// </summary>
        public void PaintSpot(Vector3 position, float radius, TerrainLayer layerIn, TerrainLayer layerOut)
        {
            foreach (var terrain in Terrain.activeTerrains)
            {
                var data = terrain.terrainData;
                // Array.IndexOf gives -1 when this terrain lacks the layer. If both ids are the
                // same, the add and then the zeroing would erase that layer, so such terrains are
                // skipped.
                var idIn = Array.IndexOf(data.terrainLayers, layerIn);
                var idOut = Array.IndexOf(data.terrainLayers, layerOut);
                if (idIn < 0 || idOut < 0 || idIn == idOut)
                    continue;

                // The spot in alphamap cells
                var local = position - terrain.transform.position;
                // Alphamap cells per world unit: a 512-cell map over 1000 units gives 0.512, so a
                // radius of 2 spans about 1.02 cells.
                var cellsX = data.alphamapWidth / data.size.x;
                var cellsZ = data.alphamapHeight / data.size.z;
                var centerX = local.x * cellsX;
                var centerZ = local.z * cellsZ;
                // At least half a cell, so that a tiny radius still reaches the cell under the
                // center.
                var radiusX = Mathf.Max(radius * cellsX, 0.5f);
                var radiusZ = Mathf.Max(radius * cellsZ, 0.5f);
                // Clamping keeps the block on the map; a spot wholly off this terrain ends with an
                // empty range and is skipped below.
                var x0 = Mathf.Clamp(Mathf.FloorToInt(centerX - radiusX), 0, data.alphamapWidth);
                var z0 = Mathf.Clamp(Mathf.FloorToInt(centerZ - radiusZ), 0, data.alphamapHeight);
                var x1 = Mathf.Clamp(Mathf.CeilToInt(centerX + radiusX), 0, data.alphamapWidth);
                var z1 = Mathf.Clamp(Mathf.CeilToInt(centerZ + radiusZ), 0, data.alphamapHeight);
                if (x1 <= x0 || z1 <= z0)
                    continue;

                // The array is indexed [z, x, layer] relative to x0 and z0.
                var maps = data.GetAlphamaps(x0, z0, x1 - x0, z1 - z0);
                for (var z = 0; z < z1 - z0; z++)
                {
                    for (var x = 0; x < x1 - x0; x++)
                    {
                        // This is the cell center's distance from the spot center in radius units;
                        // the cell is inside when dx² + dz² is at most 1.
                        var dx = (x0 + x + 0.5f - centerX) / radiusX;
                        var dz = (z0 + z + 0.5f - centerZ) / radiusZ;
                        if (dx * dx + dz * dz > 1f)
                            continue;

                        maps[z, x, idIn] += maps[z, x, idOut];
                        maps[z, x, idOut] = 0f;
                    }
                }
                // The whole block is written back, including the unchanged corner cells.
                data.SetAlphamaps(x0, z0, maps);
            }
        }
    }
}
