using System;
using System.Collections.Generic;

namespace MyScripts.GameCore
{
    /// <summary>
    /// The gamepad codes that texts hold and what each is shown as (a sprite of the pad's button).
    /// </summary>
    [Serializable]
    public class GamepadSpriteKeys
    {
        [Serializable]
        public class SpriteKey
        {
            public string Key;
            public string Value;
        }

        public List<SpriteKey> gamepadSpriteKeys;
    }
}
