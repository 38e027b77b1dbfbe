/*
 * Gives game scripts protected shortcuts to the shared CoreManager and to Rewired player 0. Each
 * member reads CoreManager.Instance or the input system again on every access, with no caching, so
 * CoreManager.Instance must be set before any member is read. Most text lookups replace a null or
 * empty result with a fixed placeholder string. Input helpers map action names to button states,
 * axis values and display labels. JokerBehaviourForOnline repeats the language subset on a Photon
 * callback base class.
 */
using Rewired;
using UnityEngine;

namespace MyScripts.GameCore
{
    /// <summary>
    /// Base class for scene scripts that need core flags, localized text, input, audio or misc
    /// settings without holding their own references.
    /// </summary>
    public class JokerBehaviour : MonoBehaviour
    {
        #region CORE REFERENCES

        /// <summary>
        /// Read live from CoreManager, so a change there is seen on the next access.
        /// </summary>
        protected bool IsCheatEnabled => CoreManager.Instance.IsCheatEnabled;
        protected bool IsMultiplayer => CoreManager.Instance.IsMultiplayer;
        protected bool IsMasterClient => CoreManager.Instance.IsMasterClient;

        #endregion

        #region LANGUAGE HANDLER

        protected bool LanguageLoaded => CoreManager.Instance.LanguageLoaded;

        protected int LanguageCurrent => CoreManager.Instance.GetLanguageInfo.languageSelected;

        /// <summary>
        /// Returns the lookup result unless it is null or empty; in that case the placeholder "NO
        /// TEXT ID" is returned, so callers never get an empty label.
        /// </summary>
        protected string Language_GetTextById(string txtId)
        {
            var txt = CoreManager.Instance.GetLanguageInfo.Language_GetLocalizedText(txtId);
            return !string.IsNullOrEmpty(txt) ? txt : "NO TEXT ID";
        }

        protected bool Language_ExistsTextById(string txtId)
        {
            return CoreManager.Instance.GetLanguageInfo.Language_ExistsLocalizedText(txtId);
        }

        /// <summary>
        /// Public wrapper so scripts outside the inheritance chain can reach the protected lookup.
        /// </summary>
        public string GetLanguage_GetTextById(string txtId) => Language_GetTextById(txtId);

        /// <summary>
        /// Forwards the language id to CoreManager, which applies the change for every listener.
        /// </summary>
        protected void Language_CallGlobalChange(int langId)
        {
            CoreManager.Instance.Language_SetChange(langId);
        }

        protected string Language_GetTipsText()
        {
            // Passes the fixed arguments 0 and 9 to the tips lookup, and substitutes a placeholder
            // if nothing comes back.
            var txt = CoreManager.Instance.GetLanguageInfo.Language_GetTipsRandomText(0, 9);
            return !string.IsNullOrEmpty(txt) ? txt : "NO Tips TEXT ID";
        }

        protected string Language_GetItemName(string txtId, bool isSuperSeed = false)
        {
            var txt = CoreManager.Instance.GetLanguageInfo.Language_GetItemNameText(txtId);
            // The prefix is applied to the looked-up name. Example: "Tomato" becomes "SUPER
            // Tomato".
            if (isSuperSeed)
            {
                txt = "SUPER " + txt;
            }

            return !string.IsNullOrEmpty(txt) ? txt : "NO ITEM TEXT ID";
        }

        protected string Language_GetItemDescription(string txtId)
        {
            var txt = CoreManager.Instance.GetLanguageInfo.Language_GetItemDescriptionText(txtId);
            return !string.IsNullOrEmpty(txt) ? txt : "NO ITEM DESCR ID";
        }

        protected string Language_GetQuestName(string txtId)
        {
            var txt = CoreManager.Instance.GetLanguageInfo.Language_GetQuestNameText(txtId);
            return !string.IsNullOrEmpty(txt) ? txt : "NO QUEST ID";
        }

        protected string Language_GetQuestDescription(string txtId)
        {
            var txt = CoreManager.Instance.GetLanguageInfo.Language_GetQuestDescriptionText(txtId);
            return !string.IsNullOrEmpty(txt) ? txt : "NO QUEST DESCRIPTION ID";
        }

        /// <summary>
        /// Returns the lookup result unchanged, with no placeholder, so callers may receive null or
        /// an empty string.
        /// </summary>
        protected string Language_GetSkills(string txtId)
        {
            var txt = CoreManager.Instance.GetLanguageInfo.Language_GetSkillsText(txtId);
            return txt;
        }

        protected string Language_GetDialogues(string txtId)
        {
            var txt = CoreManager.Instance.GetLanguageInfo.Language_GetDialoguesText(txtId);
            return !string.IsNullOrEmpty(txt) ? txt : "NO Dialogues ID";
        }

        protected string Language_GetSeason(Season season)
        {
            // Spring, Summer and Fall map to their own ids. Every other value, including Winter
            // and any undefined enum value, falls to "winter". The result has no placeholder
            // substitution.
            var txt = season switch
            {
                Season.Spring => CoreManager.Instance.GetLanguageInfo.Language_GetLocalizedText("spring"),
                Season.Summer => CoreManager.Instance.GetLanguageInfo.Language_GetLocalizedText("summer"),
                Season.Fall => CoreManager.Instance.GetLanguageInfo.Language_GetLocalizedText("fall"),
                _ => CoreManager.Instance.GetLanguageInfo.Language_GetLocalizedText("winter")
            };

            return txt;
        }

        protected string Language_GetPoi(string txtId)
        {
            var txt = CoreManager.Instance.GetLanguageInfo.Language_GetPoiText(txtId);
            return !string.IsNullOrEmpty(txt) ? txt : "NO POI text ID";
        }

        /// <summary>
        /// Lookup is keyed by both the character id and the text id.
        /// </summary>
        protected string Language_GetNpc(CharacterIds npcId, string txtId)
        {
            var txt = CoreManager.Instance.GetLanguageInfo.Language_GetNpcText(npcId, txtId);
            return !string.IsNullOrEmpty(txt) ? txt : "NO NPC text ID";
        }

        protected string Language_GetCreationPropsName(string txtId)
        {
            var txt = CoreManager.Instance.GetLanguageInfo.Language_GetCreationPropsName(txtId);
            return !string.IsNullOrEmpty(txt) ? txt : "NO CREATION PROPS NAME text ID";
        }

        protected string Language_GetCreationPropsDetails(string txtId)
        {
            var txt = CoreManager.Instance.GetLanguageInfo.Language_GetCreationPropsDetails(txtId);
            return !string.IsNullOrEmpty(txt) ? txt : "NO CREATION PROPS DETAILS text ID";
        }

        protected string Language_GetTutorial(string txtId)
        {
            var txt = CoreManager.Instance.GetLanguageInfo.Language_GetTutorialText(txtId);
            return !string.IsNullOrEmpty(txt) ? txt : "NO TUTORIAL text ID";
        }

        /// <summary>
        /// Lets callers check whether a tutorial text exists before fetching it, instead of testing
        /// for the placeholder.
        /// </summary>
        protected bool Language_ExistsTutorial(string txtId)
        {
            return CoreManager.Instance.GetLanguageInfo.Language_ExistsTutorialText(txtId);
        }
        #endregion

        #region INPUT HANDLER

        /// <summary>
        /// Builds the label for the button bound to actionName. In gamepad mode it searches the
        /// last active controller's maps, or every map when no controller is active. The element's
        /// id is turned into a sprite key, which is translated through CoreManager; the raw element
        /// name is used when no key exists. In keyboard mode it looks on keyboard 0 first and then
        /// falls back to any controller. An empty string means the action is bound nowhere.
        /// </summary>
        protected string GetActionText(string actionName, bool keyboardSprite = false)
        {
            ActionElementMap ac = null;
            if (GamepadPlatformSetter.UsingGamepad)
            {
                var controller = ReInput.players.GetPlayer(0).controllers.GetLastActiveController();
                if (controller != null)
                {
                    ac = ReInput.players.GetPlayer(0).controllers.maps.GetFirstElementMapWithAction(controller, actionName, true);
                }
                else
                {
                    ac = ReInput.players.GetPlayer(0).controllers.maps.GetFirstElementMapWithAction(actionName, true);
                }

                if (ac == null)
                {
                    return string.Empty;
                }

                // An empty key means the platform has no sprite for this element. The element name
                // is then shown as plain text.
                var sprite = GamepadPlatformSetter.GetButtonSpriteKey(ac.elementIdentifierId);
                if (!string.IsNullOrEmpty(sprite))
                {
                    sprite = CoreManager.Instance.GetTextByGamepadCode(sprite);
                }
                else
                {
                    sprite = ac.elementIdentifierName;
                }

                return sprite;
            }
            else
            {
                bool usingKeyboard = true;
                var controller = ReInput.players.GetPlayer(0).controllers.GetController(ControllerType.Keyboard, 0);
                if (controller != null)
                {
                    ac = ReInput.players.GetPlayer(0).controllers.maps.GetFirstElementMapWithAction(controller, actionName, true);
                }

                if (ac == null)
                {
                    // This repeats the keyboard lookup. Only when both attempts return null does
                    // the search move to all of the player's controllers.
                    var lastController = ReInput.players.GetPlayer(0).controllers.GetController(ControllerType.Keyboard, 0);
                    if (lastController != null)
                    {
                        ac = ReInput.players.GetPlayer(0).controllers.maps.GetFirstElementMapWithAction(lastController, actionName, true);
                    }

                    if (ac == null)
                    {
                        ac = ReInput.players.GetPlayer(0).controllers.maps.GetFirstElementMapWithAction(actionName, true);
                        // Marks the match as coming from a non-keyboard controller, so the
                        // keyboard sprite tag below is not used for it.
                        usingKeyboard = false;
                    }
                }

                if (ac == null)
                {
                    return string.Empty;
                }

                if (usingKeyboard && keyboardSprite)
                {
                    // Emits a rich-text sprite tag keyed by the element id, plus a trailing space.
                    // Example: id 13 gives <sprite name="13"> followed by a space.
                    return $"<sprite name=\"{ac.elementIdentifierId}\"> ";
                }

                return ac.elementIdentifierName;
            }
        }

        /// <summary>
        /// Each plain variant returns a name or translated label. The Sprite variants can return a
        /// sprite tag, but only for keyboard bindings.
        /// </summary>
        protected string GetKeyName_Interaction => GetActionText("Interaction");
        protected string GetKeyNameSprite_Interaction => GetActionText("Interaction", true);

        protected string GetKeyName_Rebase => GetActionText("RebaseObj");
        protected string GetKeyNameSprite_Rebase => GetActionText("RebaseObj", true);

        protected string GetKeyName_Rotate => GetActionText("RotateObjects");
        protected string GetKeyNameSprite_Rotate => GetActionText("RotateObjects", true);

        protected string GetKeyName_Build => GetActionText("CreationMenu");
        protected string GetKeyNameSprite_Build => GetActionText("CreationMenu", true);

        protected string GetKeyName_Jump => GetActionText("Jump");

        protected string GetKeyName_Run => GetActionText("Run");

        protected string GetKeyName_Quests => GetActionText("Quests");

        protected string GetKeyName_Inventory => GetActionText("Inventory");

        protected string GetKeyName_Map => GetActionText("Map");

        /// <summary>
        /// Joins the bindings of Quickslot1 through Quickslot9 with commas, with none after the
        /// ninth. Quickslot0 is not included. An unbound slot adds nothing but keeps its comma.
        /// Example: only slot 3 unbound gives "1,2,,4,5,6,7,8,9".
        /// </summary>
        protected string GetKeyName_Quickslots
        {
            get
            {
                var keyN = "";
                for (int i = 1; i < 10; i++)
                {
                    // Searches every controller map of player 0, not only the keyboard or the last
                    // active device.
                    var map = ReInput.players.GetPlayer(0).controllers.maps.GetFirstElementMapWithAction("Quickslot" + i, true);
                    keyN += map?.elementIdentifierName;

                    if (i < 9)
                    {
                        keyN += ",";
                    }
                }

                return keyN;
            }
        }

        protected bool IsGamePadActive => CoreManager.Instance.GetGamePadActive;

        /// <summary>
        /// Axes come from Rewired player 0 and are read fresh on each access.
        /// </summary>
        protected float KeyInputHorizontalAxis => ReInput.players.GetPlayer(0).GetAxis("Horizontal");

        protected float KeyInputVerticalAxis => ReInput.players.GetPlayer(0).GetAxis("Vertical");

        /// <summary>
        /// Reads Unity's legacy Input axis rather than Rewired, so this axis is defined outside the
        /// Rewired maps.
        /// </summary>
        protected float KeyInputUpDownAxis => Input.GetAxis("UpAndDown");

        /// <summary>
        /// GetButton is true on every frame the button is held. GetButtonDown, used by most
        /// properties below, is true only on the frame it goes down.
        /// </summary>
        protected bool KeyInputRun => ReInput.players.GetPlayer(0).GetButton("Run");

        protected bool KeyInputRunDown => ReInput.players.GetPlayer(0).GetButtonDown("Run");

        protected bool KeyInputInteraction => ReInput.players.GetPlayer(0).GetButtonDown("Interaction");
        protected bool KeyRebaseObj => ReInput.players.GetPlayer(0).GetButtonDown("RebaseObj");

        protected bool KeyInputDefense => ReInput.players.GetPlayer(0).GetButtonDown("Defense");

        /// <summary>
        /// True only on the frame the button is released.
        /// </summary>
        protected bool KeyInputDefenseUp => ReInput.players.GetPlayer(0).GetButtonUp("Defense");

        protected bool KeyInputJump => ReInput.players.GetPlayer(0).GetButtonDown("Jump");

        protected bool KeyInputJumpHold => ReInput.players.GetPlayer(0).GetButton("Jump");

        protected bool KeyInputAttack => ReInput.players.GetPlayer(0).GetButtonDown("Action");

        protected bool KeyInputAttackHold => ReInput.players.GetPlayer(0).GetButton("Action");

        protected bool KeyInputCreation => ReInput.players.GetPlayer(0).GetButtonDown("CreationMenu");

        protected bool KeyInputPauseToggle => ReInput.players.GetPlayer(0).GetButtonDown("Pause");

        /// <summary>
        /// The action name must match the Rewired action exactly, including the slash.
        /// GamepadInputEventHandler relies on this property to detect B presses.
        /// </summary>
        protected bool KeyInputCancel => ReInput.players.GetPlayer(0).GetButtonDown("UICancel/Back");

        protected bool KeyInputCancelUp => ReInput.players.GetPlayer(0).GetButtonUp("UICancel/Back");

        protected bool KeyInputFlashlight => ReInput.players.GetPlayer(0).GetButtonDown("Flashlight");

        protected bool KeyInputQuestsToggle => ReInput.players.GetPlayer(0).GetButtonDown("Quests");

        protected bool KeyInputStatsToggle => ReInput.players.GetPlayer(0).GetButtonDown("Stats");

        protected bool KeyInputInventoryToggle => ReInput.players.GetPlayer(0).GetButtonDown("Inventory");

        protected bool KeyInputSkillsToggle => ReInput.players.GetPlayer(0).GetButtonDown("Skills");

        protected bool KeyInputMessagesToggle => ReInput.players.GetPlayer(0).GetButtonDown("Messages");

        protected bool KeyInputMapToggle => ReInput.players.GetPlayer(0).GetButtonDown("Map");

        protected bool KeyInputCalendarToggle => ReInput.players.GetPlayer(0).GetButtonDown("Calendar");

        protected bool KeyInputDiaryToggle => ReInput.players.GetPlayer(0).GetButtonDown("Diary");

        protected bool KeyInputRelationshipToggle => ReInput.players.GetPlayer(0).GetButtonDown("Relationships");

        protected bool KeyInputFinanceToggle => ReInput.players.GetPlayer(0).GetButtonDown("Finance");

        protected bool KeyInputStaffToggle => ReInput.players.GetPlayer(0).GetButtonDown("StaffWindow");

        protected bool KeyInputRotateBuilding => ReInput.players.GetPlayer(0).GetButtonDown("RotateObjects");

        protected bool KeyInputSocial1 => ReInput.players.GetPlayer(0).GetButtonDown("Social1");

        protected bool KeyInputSocial2 => ReInput.players.GetPlayer(0).GetButtonDown("Social2");

        protected bool KeyInputSocial3 => ReInput.players.GetPlayer(0).GetButtonDown("Social3");

        /// <summary>
        /// Ten separate slot buttons, 1 through 9 plus 0.
        /// </summary>
        protected bool KeyQuickSlot1 => ReInput.players.GetPlayer(0).GetButtonDown("Quickslot1");
        protected bool KeyQuickSlot2 => ReInput.players.GetPlayer(0).GetButtonDown("Quickslot2");
        protected bool KeyQuickSlot3 => ReInput.players.GetPlayer(0).GetButtonDown("Quickslot3");
        protected bool KeyQuickSlot4 => ReInput.players.GetPlayer(0).GetButtonDown("Quickslot4");
        protected bool KeyQuickSlot5 => ReInput.players.GetPlayer(0).GetButtonDown("Quickslot5");
        protected bool KeyQuickSlot6 => ReInput.players.GetPlayer(0).GetButtonDown("Quickslot6");
        protected bool KeyQuickSlot7 => ReInput.players.GetPlayer(0).GetButtonDown("Quickslot7");
        protected bool KeyQuickSlot8 => ReInput.players.GetPlayer(0).GetButtonDown("Quickslot8");
        protected bool KeyQuickSlot9 => ReInput.players.GetPlayer(0).GetButtonDown("Quickslot9");
        protected bool KeyQuickSlot0 => ReInput.players.GetPlayer(0).GetButtonDown("Quickslot0");

        /// <summary>
        /// GamepadInputEventHandler uses these two for RB and LB and KeyUiConfirm for A, so
        /// renaming these actions changes those buttons too.
        /// </summary>
        protected bool KeyNextNavigation => ReInput.players.GetPlayer(0).GetButtonDown("NextWindowNavigation");
        protected bool KeyPreviousNavigation => ReInput.players.GetPlayer(0).GetButtonDown("PreviousWindowNavigation");
        protected bool KeyInGameMenu => ReInput.players.GetPlayer(0).GetButtonDown("IngameMenu");
        protected bool KeyUiConfirm => ReInput.players.GetPlayer(0).GetButtonDown("UI Confirm");

        /// <summary>
        /// Scaled by the overall sensitivity. Example: a raw wheel value of 0.1 with sensitivity 2
        /// gives 0.2.
        /// </summary>
        protected float KeyScrollWheel => Input.GetAxis("Mouse ScrollWheel") * GetGlobalSensitivity;

        protected float KeyMouseMoveVertical => Input.GetAxis("Mouse Y") * GetGlobalSensitivity;

        protected float KeyScrollGamePad => ReInput.players.GetPlayer(0).GetAxis("UIScroll");

        // CAMERA GAMEPAD CONTROL
        protected bool KeyCameraRotateActivation => ReInput.players.GetPlayer(0).GetButton("Camera Activation");

        protected bool KeyCameraRotateActivationUp => ReInput.players.GetPlayer(0).GetButtonUp("Camera Activation");

        protected float KeyCameraRotateVertical => ReInput.players.GetPlayer(0).GetAxis("Camera Vertical");

        // UI HANDLER

        protected float KeyUiVertical => ReInput.players.GetPlayer(0).GetAxis("UISlider");

        /// <summary>
        /// Reads the Delete key directly through Unity Input, so Rewired rebinding does not change
        /// it.
        /// </summary>
        protected bool KeyDeleteInput => Input.GetKeyDown(KeyCode.Delete);

        protected float KeyInputHorizontalPad => ReInput.players.GetPlayer(0).GetAxis("UIHorizontal");

        // SETTINGS GENERAL
        protected float GetGlobalSensitivity => CoreManager.Instance.GetInputData.OverallSensitivity;
        protected float GetMouseScrollSensitivity => CoreManager.Instance.GetInputData.MouseScrollSensitivity;
        protected bool GetInvertMouseY => CoreManager.Instance.GetInputData.InvertMouseY;
        #endregion

        #region AUDIO HANDLER

        /// <summary>
        /// Volumes come from CoreManager on every read, so they reflect the latest applied change.
        /// </summary>
        protected float GetAudioOverallVolume => CoreManager.Instance.AudioGetVolumeOverall;

        protected float GetAudioMusicVolume => CoreManager.Instance.AudioGetVolumeMusic;

        protected float GetAudioSfxVolume => CoreManager.Instance.AudioGetVolumeSfx;

        // EVENTS
        protected void Audio_CallGlobalChange(float overall, float music, float sfx)
        {
            // Applies all three volumes in one call, so callers must pass the current values of
            // any channel they leave unchanged.
            CoreManager.Instance.Audio_SetChange(overall, music, sfx);
        }
        #endregion

        #region MISC SETTINGS HANDLER

        /// <summary>
        /// Stored as an int flag that is true only when it equals exactly 1. Zero and every other
        /// value read as false.
        /// </summary>
        protected bool GetShowXp => CoreManager.Instance.MiscGetShowXp == 1;

        protected bool GetAutoItemDrag => CoreManager.Instance.MiscGetAutoItemDrag == 1;

        /// <summary>
        /// A stored value of 0 means 24-hour format. Any other value reads as false.
        /// </summary>
        protected bool GetHourFormat24hSettings => CoreManager.Instance.MiscGetHourFormat == 0;

        /// <summary>
        /// Public so scripts outside the hierarchy can read the raw int setting.
        /// </summary>
        public int GetOnlineRegionSettings => CoreManager.Instance.MiscGetOnlineRegion;

        public int GetVehicleControlLegacy => CoreManager.Instance.MiscGetVehicleControlLegacy;

        // EVENTS
        protected void Misc_SettingsUpdated(int showXp, int autoItemDrag, int hourFormat, int onlineRegion, int autoSave, int tutorialEnabled, int vehicleControlType)
        {
            // Forwards seven int settings positionally, so the argument order must match
            // CoreManager's parameter order.
            CoreManager.Instance.MiscSettings_SetSavedData(showXp, autoItemDrag, hourFormat, onlineRegion, autoSave, tutorialEnabled, vehicleControlType);
        }

        protected void Misc_OnlineRegionOnly(int onlineRegion)
        {
            // Updates only the online region and leaves the other misc settings untouched.
            CoreManager.Instance.MiscSettings_SetOnlineRegionOnly(onlineRegion);
        }

        #endregion

        #region GAME DEMO HANDLER

        /// <summary>
        /// Read live from CoreManager, so demo checks follow its current value.
        /// </summary>
        protected bool IsGameDemo => CoreManager.Instance.IsGameDemo;

        #endregion
    }

    /// <summary>
    /// Same CoreManager shortcuts for scripts that need Photon's PUN callbacks. A class has only
    /// one base, so these scripts cannot inherit JokerBehaviour. Only the core flags, the language
    /// helpers and the demo flag are repeated here. There is no input, audio or misc region and no
    /// IsCheatEnabled.
    /// </summary>
    public class JokerBehaviourForOnline : Photon.Pun.MonoBehaviourPunCallbacks
    {
        #region CORE REFERENCES

        protected bool IsMultiplayer => CoreManager.Instance.IsMultiplayer;
        protected bool IsMasterClient => CoreManager.Instance.IsMasterClient;

        #endregion

        #region LANGUAGE HANDLER

        protected bool LanguageLoaded => CoreManager.Instance.LanguageLoaded;

        protected int LanguageCurrent => CoreManager.Instance.GetLanguageInfo.languageSelected;

        protected string Language_GetTextById(string txtId)
        {
            var txt = CoreManager.Instance.GetLanguageInfo.Language_GetLocalizedText(txtId);
            // Behaves like the JokerBehaviour version: a null or empty lookup becomes "NO TEXT
            // ID".
            return !string.IsNullOrEmpty(txt) ? txt : "NO TEXT ID";
        }

        /// <summary>
        /// Public wrapper that exposes the protected lookup to other classes under this name.
        /// </summary>
        public string GetLanguage_GetTestById(string txtId) => Language_GetTextById(txtId);

        protected void Language_CallGlobalChange(int langId)
        {
            CoreManager.Instance.Language_SetChange(langId);
        }

        protected string Language_GetTipsText()
        {
            var txt = CoreManager.Instance.GetLanguageInfo.Language_GetTipsRandomText(0, 9);
            return !string.IsNullOrEmpty(txt) ? txt : "NO Tips TEXT ID";
        }

        /// <summary>
        /// This version takes no super-seed flag, so the name is never prefixed.
        /// </summary>
        protected string Language_GetItemName(string txtId)
        {
            var txt = CoreManager.Instance.GetLanguageInfo.Language_GetItemNameText(txtId);
            return !string.IsNullOrEmpty(txt) ? txt : "NO ITEM TEXT ID";
        }

        protected string Language_GetItemDescription(string txtId)
        {
            var txt = CoreManager.Instance.GetLanguageInfo.Language_GetItemDescriptionText(txtId);
            return !string.IsNullOrEmpty(txt) ? txt : "NO ITEM DESCR ID";
        }

        protected string Language_GetQuestName(string txtId)
        {
            var txt = CoreManager.Instance.GetLanguageInfo.Language_GetQuestNameText(txtId);
            return !string.IsNullOrEmpty(txt) ? txt : "NO QUEST ID";
        }

        protected string Language_GetQuestDescription(string txtId)
        {
            var txt = CoreManager.Instance.GetLanguageInfo.Language_GetQuestDescriptionText(txtId);
            return !string.IsNullOrEmpty(txt) ? txt : "NO QUEST DESCRIPTION ID";
        }

        protected string Language_GetSkills(string txtId)
        {
            var txt = CoreManager.Instance.GetLanguageInfo.Language_GetSkillsText(txtId);
            // Unlike the JokerBehaviour version, this one replaces a null or empty result with "NO
            // Skills ID".
            return !string.IsNullOrEmpty(txt) ? txt : "NO Skills ID";
        }

        protected string Language_GetDialogues(string txtId)
        {
            var txt = CoreManager.Instance.GetLanguageInfo.Language_GetDialoguesText(txtId);
            return !string.IsNullOrEmpty(txt) ? txt : "NO Dialogues ID";
        }

        protected string Language_GetSeason(Season season)
        {
            // Same fall-through as in the base class: any value other than Spring, Summer or Fall
            // reads the "winter" text.
            var txt = season switch
            {
                Season.Spring => CoreManager.Instance.GetLanguageInfo.Language_GetLocalizedText("spring"),
                Season.Summer => CoreManager.Instance.GetLanguageInfo.Language_GetLocalizedText("summer"),
                Season.Fall => CoreManager.Instance.GetLanguageInfo.Language_GetLocalizedText("fall"),
                _ => CoreManager.Instance.GetLanguageInfo.Language_GetLocalizedText("winter")
            };

            return txt;
        }

        protected string Language_GetPoi(string txtId)
        {
            var txt = CoreManager.Instance.GetLanguageInfo.Language_GetPoiText(txtId);
            return !string.IsNullOrEmpty(txt) ? txt : "NO POI text ID";
        }

        /// <summary>
        /// Keyed by both character id and text id, with a placeholder on an empty result.
        /// </summary>
        protected string Language_GetNpc(CharacterIds npcId, string txtId)
        {
            var txt = CoreManager.Instance.GetLanguageInfo.Language_GetNpcText(npcId, txtId);
            return !string.IsNullOrEmpty(txt) ? txt : "NO NPC text ID";
        }

        protected string Language_GetCreationPropsName(string txtId)
        {
            var txt = CoreManager.Instance.GetLanguageInfo.Language_GetCreationPropsName(txtId);
            return !string.IsNullOrEmpty(txt) ? txt : "NO CREATION PROPS NAME text ID";
        }

        protected string Language_GetCreationPropsDetails(string txtId)
        {
            var txt = CoreManager.Instance.GetLanguageInfo.Language_GetCreationPropsDetails(txtId);
            return !string.IsNullOrEmpty(txt) ? txt : "NO CREATION PROPS DETAILS text ID";
        }

        /// <summary>
        /// There is no tutorial-exists check in this class, so callers here can only detect a
        /// missing text by its placeholder.
        /// </summary>
        protected string Language_GetTutorial(string txtId)
        {
            var txt = CoreManager.Instance.GetLanguageInfo.Language_GetTutorialText(txtId);
            return !string.IsNullOrEmpty(txt) ? txt : "NO TUTORIAL text ID";
        }
        #endregion

        #region GAME DEMO HANDLER

        /// <summary>
        /// Same live demo flag as in JokerBehaviour.
        /// </summary>
        protected bool IsGameDemo => CoreManager.Instance.IsGameDemo;

        #endregion
    }
}
