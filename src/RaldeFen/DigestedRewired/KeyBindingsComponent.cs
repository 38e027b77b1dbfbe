/*
 * One row of the bindings menu, filled with the Rewired element maps bound to its Actions and
 * shown as text or sprite glyphs. The owning bindings panel calls Reset and then SetKey once per
 * action on each repopulation, and every SetKey redraws the row. Rebinding runs through shared
 * variables and events: for each element map the row publishes the element to replace and raises a
 * request event. It then waits until OnReassignedKeySolved is called before reading the result
 * back.
 */
using RaldeFen.Events;
using RaldeFen.References;
using Rewired;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using TMPro;
using UnityEngine;

namespace RaldeFen.DigestedRewired
{
    public class KeyBindingsComponent : MonoBehaviour
    {
        [Serializable]
        public class MyAction
        {
            public string ActionName;
            public List<ActionElementMap> ActionElementMaps;
        }

        public StringReference[] Actions;
        public TextMeshProUGUI TextAction;
        public TextMeshProUGUI TextKey;

        public List<MyAction> MyActions;

        public StringReference NameOfActionToBeReassigned;
        public DigestedRewired.Variables.ActionElementMapVariable ActionElementMapToBeReassigned;
        public DigestedRewired.Variables.ActionElementMapVariable ReassignedActionElementMap;
        public GameEvent ReassignKeyRequestedEvent;

        public bool TryToShowIcons = true;
        public bool TryToFillActionText = true;

        /// <summary>
        /// True while no rebind answer is awaited; ReassignRoutine clears it after each request and
        /// OnReassignedKeySolved sets it again.
        /// </summary>
        bool _remapResponseReceived = true;

        private Dictionary<string, MyAction> _dicMyActions;
        private TMP_SpriteAsset _spriteAsset;

        void Awake()
        {
            MyActions = new List<MyAction>();
            _dicMyActions = new Dictionary<string, MyAction>();
        }

        public void Reset()
        {
            _dicMyActions.Clear();
            MyActions.Clear();
        }

        public void SetKey(string action, List<ActionElementMap> aems, Controller controller, TMP_SpriteAsset asset)
        {
            MyAction ma = new MyAction { ActionName = action, ActionElementMaps = aems };

            MyActions.Add(ma);
            // Dictionary.Add throws on a repeated key, so each action name may be set only once
            // between calls to Reset.
            _dicMyActions.Add(action, ma);
            _spriteAsset = asset;

            UpdateTextValues();
        }

        private void UpdateTextValues()
        {
            if (TryToFillActionText)
            {
                TextAction.text = GetActionsText();
            }

            TextKey.text = "";
            TextKey.spriteAsset = _spriteAsset;

            string text;

            if (!TryToShowIcons)
            {
                text = GetNames();
            }
            else
            {
                // Icons need a sprite asset; without one the row shows element names even when
                // icons are requested.
                text = _spriteAsset == null ? GetNames() : GetSpriteAssetNames();
            }

            TextKey.text = text;
        }

        private string GetActionsText()
        {
            StringBuilder sb = new StringBuilder();

            foreach (var action in Actions)
            {
                // Joins the action names with spaces, e.g. Jump and Run give "Jump Run" once the
                // trailing space is trimmed.
                sb.Append(action.Value).Append(" ");
            }

            return sb.ToString().Trim();
        }

        private string GetSpriteAssetNames()
        {
            StringBuilder sb = new StringBuilder();

            foreach (MyAction ma in MyActions)
            {
                if (ma.ActionElementMaps == null)
                {
                    continue;
                }

                foreach (ActionElementMap aem in ma.ActionElementMaps)
                {
                    // Sprites are looked up by element identifier id, with mouse elements prefixed
                    // so a mouse button and a key sharing an id pick different sprites; e.g. id 3
                    // on the mouse looks for "mouse_3".
                    string name = aem.elementIdentifierId.ToString();

                    if (aem.controllerMap.controller is Mouse)
                    {
                        name = $"mouse_{name}";
                    }

                    // A negative index means the asset has no sprite of that name, so the
                    // element's readable name is written instead.
                    if (_spriteAsset.GetSpriteIndexFromName(name) >= 0)
                    {
                        sb.Append($"<sprite name=\"{name}\"> ");
                    }
                    else
                    {
                        sb.Append($"{aem.elementIdentifierName} ");
                    }
                }
            }

            return sb.ToString().Trim();
        }

        private string GetNames()
        {
            StringBuilder sb = new StringBuilder();

            foreach (MyAction ma in MyActions)
            {
                foreach (ActionElementMap aem in ma.ActionElementMaps)
                {
                    sb.Append($"{aem.elementIdentifierName} ");
                }
            }

            return sb.ToString().Trim();
        }

        public void OnClick()
        {
            this.StartCoroutine(ReassignRoutine());
        }

        IEnumerator ReassignRoutine()
        {
            foreach (MyAction ma in MyActions)
            {
                // Indexed loop so the entry at i can be replaced in place by the reassigned map.
                for (int i = 0; i < ma.ActionElementMaps.Count; i++)
                {
                    ActionElementMap aem = ma.ActionElementMaps[i];
                    ActionElementMapToBeReassigned.Value = aem;
                    NameOfActionToBeReassigned.Value = aem.actionDescriptiveName;

                    ReassignKeyRequestedEvent.Raise();
                    _remapResponseReceived = false;

                    while (!_remapResponseReceived)
                    {
                        yield return null;
                    }

                    // A null result leaves the old element map in place; clearing it afterwards
                    // keeps the next element from reusing this answer.
                    if (ReassignedActionElementMap.Value != null)
                    {
                        ma.ActionElementMaps[i] = ReassignedActionElementMap.Value;
                        ReassignedActionElementMap.Value = null;
                    }

                    // Redraws after each element so the row shows every rebind as soon as it is
                    // answered.
                    UpdateTextValues();
                }
            }

            UpdateTextValues();
        }

        // Listener
        public void OnReassignedKeySolved()
        {
            _remapResponseReceived = true;
        }
    }
}
