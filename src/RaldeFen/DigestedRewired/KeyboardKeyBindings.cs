/*
 * Fills every child binding row with one player's current keyboard and mouse bindings and can
 * reset those bindings to their defaults. Child rows are collected once in Awake and filled in
 * Start. Each fill resets a row, then sets each of its actions with the element maps found for the
 * controller type. GetControllerType and GetSpriteAsset are virtual, so a subclass can point the
 * same rows at another device.
 */
using RaldeFen.Events;
using RaldeFen.References;
using TMPro;
using UnityEngine;
using UnityEngine.UIElements;

namespace RaldeFen.DigestedRewired
{
    [RequireComponent(typeof(ScrollView))]
    public class KeyboardKeyBindings : MonoBehaviour
    {
        public IntReference PlayerID;
        public TMP_SpriteAsset SpriteAsset;
        public GameEvent DefaultsWereRestoredEvent;

        ScrollView _scrollView;
        KeyBindingsComponent[] _components;

        void Awake()
        {
            GetMyComponents();
        }

        private void GetMyComponents()
        {
            // Rows are found only once, so rows added under this object later are not filled.
            _components = this.GetComponentsInChildren<KeyBindingsComponent>();
        }

        private void Start()
        {
            PopulateComponents();
        }

        protected void PopulateComponents()
        {
            // Both values are resolved once per fill and shared by every row.
            ControllerType type = GetControllerType();
            TMP_SpriteAsset spriteAsset = GetSpriteAsset();

            foreach (KeyBindingsComponent component in _components)
            {
                component.Reset();

                foreach (var action in component.Actions)
                {
                    GetActionElementMap(action.Value, type, out var controller, out var results);
                    component.SetKey(action.Value, results, controller, spriteAsset);
                }
            }
        }

        private void GetActionElementMap(string action, ControllerType controllerType, out Rewired.Controller controller, out System.Collections.Generic.List<Rewired.ActionElementMap> results)
        {
            RewiredUtils.GetActionElementMapForAction(controllerType, PlayerID.Value, action, out controller, out results);
        }

        protected virtual ControllerType GetControllerType()
        {
            return ControllerType.Keyboard;
        }

        protected virtual TMP_SpriteAsset GetSpriteAsset()
        {
            return SpriteAsset;
        }

        public virtual void RestoreDefaults()
        {
            Debug.Log("restoring defaults");
            // Keyboard and mouse defaults are both loaded, since the rows can show elements from
            // either device.
            Rewired.ReInput.players.GetPlayer(PlayerID.Value).controllers.maps.LoadDefaultMaps(Rewired.ControllerType.Keyboard);
            Rewired.ReInput.players.GetPlayer(PlayerID.Value).controllers.maps.LoadDefaultMaps(Rewired.ControllerType.Mouse);
            PopulateComponents();
            DefaultsWereRestoredEvent.Raise();
        }
    }
}
