using MyScripts.GameCore;

namespace MyScripts.GameDesign.Characters
{
    /// <summary>
    /// Terrain layers by their index on the terrain. The layers follow the order of SceneGroundType,
    /// so that a layer's index picks its footstep clip (see CharacterFootSteps).
    /// </summary>
    public enum SceneTerrainType
    {
        Path = (int)SceneGroundType.Road,
        NormalGrass = (int)SceneGroundType.Grass,
        Beach = (int)SceneGroundType.Sand,
        TallGrass = (int)SceneGroundType.TreeGrass,
        Snow = (int)SceneGroundType.Snow
    }
}
