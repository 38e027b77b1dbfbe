using System;

namespace MyScripts.GameCore.CoreHelpers
{
    /// <summary>
    /// Mouse settings that scale the player's input.
    /// </summary>
    [Serializable]
    public class InputData
    {
        public float OverallSensitivity = 1f;
        public float MouseScrollSensitivity = 1f;
        public bool InvertMouseY;
    }
}
