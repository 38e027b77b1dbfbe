/*
 * Maps Rewired hardware type ids to the game's controller kinds and gathers a player's bindings
 * for one action. GetControllerTypeFromHardwareID looks the id up in a fixed table of four pads.
 * GetActionElementMapForAction reads the player's controllers, picks the keyboard or the first
 * joystick, and returns that controller's maps for the action, followed by the mouse's when the
 * keyboard is picked.
 */
using System;
using System.Collections.Generic;
using Rewired;

namespace RaldeFen.DigestedRewired
{
    public static class RewiredUtils
    {
        // Rewired's hardware type ids of the pads that have their own button sprites
        private static readonly Dictionary<Guid, ControllerType> KnownPads = new Dictionary<Guid, ControllerType>
        {
            { new Guid("d74a350e-fe8b-4e9e-bbcd-efff16d34115"), ControllerType.Xbox360 },
            { new Guid("19002688-7406-4f4a-8340-8d25335406c8"), ControllerType.XboxOne },
            { new Guid("cd9718bf-a87a-44bc-8716-60a0def28a9f"), ControllerType.Sony },
            { new Guid("521b808c-0248-4526-bc10-f1d16ee76bf1"), ControllerType.SwitchPro },
        };

        public static ControllerType GetControllerTypeFromHardwareID(Guid hardwareTypeGuid)
        {
            // Any id outside the table's four keys yields Generic instead of throwing.
            return KnownPads.TryGetValue(hardwareTypeGuid, out var type) ? type : ControllerType.Generic;
        }

        /// <summary>
        /// The player's bindings of an action: on the keyboard and the mouse for Keyboard, otherwise on the first joystick.
        /// </summary>
        public static void GetActionElementMapForAction(ControllerType controllerType, int playerId, string action,
            out Controller controller, out List<ActionElementMap> results)
        {
            var controllers = ReInput.players.GetPlayer(playerId).controllers;
            results = new List<ActionElementMap>();
            if (controllerType == ControllerType.Keyboard)
            {
                controller = controllers.Keyboard;
                // The mouse's maps go in first so that the insert at index 0 below leaves them
                // after the keyboard's.
                results.AddRange(controllers.maps.ElementMapsWithAction(controllers.Mouse, action, true));
            }
            else
            {
                controller = controllers.Joysticks[0];
            }
            results.InsertRange(0, controllers.maps.ElementMapsWithAction(controller, action, true));
        }
    }
}
