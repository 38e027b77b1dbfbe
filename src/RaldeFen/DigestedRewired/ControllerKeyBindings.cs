/*
 * Shows and restores gamepad bindings by reusing the keyboard bindings panel. The first joystick's
 * hardware type picks the controller type and a matching glyph sprite asset, and the inherited
 * population passes both to each binding row. Restoring defaults reloads only the joystick maps,
 * then repopulates the rows and raises the shared event.
 */
using Rewired;
using TMPro;
using UnityEngine;

namespace RaldeFen.DigestedRewired
{
    public class ControllerKeyBindings : KeyboardKeyBindings
    {
        [SerializeField] TMP_SpriteAsset _xbox360SpriteAsset;
        [SerializeField] TMP_SpriteAsset _xboxONESpriteAsset;
        [SerializeField] TMP_SpriteAsset _ps4SpriteAsset;
        [SerializeField] TMP_SpriteAsset _steamSpriteAsset;
        [SerializeField] TMP_SpriteAsset _switchProSpriteAsset;

        protected override ControllerType GetControllerType()
        {
            // Requires the player to have at least one joystick assigned, and only the first one
            // decides the type.
            return RewiredUtils.GetControllerTypeFromHardwareID(ReInput.players.GetPlayer(PlayerID.Value).controllers.Joysticks[0].hardwareTypeGuid);
        }

        protected override TMP_SpriteAsset GetSpriteAsset()
        {
            switch (GetControllerType())
            {
                case ControllerType.Xbox360:
                    return _xbox360SpriteAsset;
                case ControllerType.XboxOne:
                    return _xboxONESpriteAsset;
                case ControllerType.Sony:
                    return _ps4SpriteAsset;
                case ControllerType.Steam:
                    return _steamSpriteAsset;
                case ControllerType.SwitchPro:
                    return _switchProSpriteAsset;
                // Unlisted types get no sprite asset, so the rows fall back to plain element
                // names.
                default:
                    return null;
            }
        }

        public override void RestoreDefaults()
        {
            ReInput.players.GetPlayer(PlayerID.Value).controllers.maps.LoadDefaultMaps(Rewired.ControllerType.Joystick);
            PopulateComponents();
            DefaultsWereRestoredEvent.Raise();
        }
    }
}
