using System;

namespace MyScripts.GameCore.CoreHelpers
{
    /// <summary>
    /// Graphics options (indexes of the main menu's choices), kept in PlayerPrefs by CoreManager; the defaults are
    /// the ones CoreManager saves on the first run.
    /// </summary>
    [Serializable]
    public class GraphicsData
    {
        public int resolution;
        public int fullScreen = 1;
        public int overall = 3;
        public int ambientOcclusion = 1;
        public int antiAliasing = 2;
        public int vSync;
        public int FpsLimit;
        public float Fov = 45f;
    }
}
