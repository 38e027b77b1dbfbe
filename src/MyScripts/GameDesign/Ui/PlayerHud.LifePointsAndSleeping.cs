/*
 * Backs several HUD windows on the player HUD. The chat option buttons close their window and then
 * pass the choice to GameManager. A prop's life bar is placed at a given position and scaled by
 * the fraction of life left. The sleeping window runs from setup, to confirm or cancel, to the
 * woke-up view, and hands the chosen hours or the cancel to GameManager. The rest holds Inspector
 * settings for the map, calendar, item list, message and quest slot counts, and localization key
 * prefixes.
 */
using MyScripts.GameCore;
using MyScripts.GameDesign.Characters;
using MyScripts.GameDesign.GameEvents;
using MyScripts.GameDesign.GameLogic;
using MyScripts.GameDesign.ItemSystem;
using MyScripts.Utilities;
using PixelCrushers.DialogueSystem; // for register conversation events
using Rewired;
using Rewired.UI.ControlMapper;
using UnityEngine;
using UnityEngine.UI;


namespace MyScripts.GameDesign.Ui
{
    public partial class PlayerHud : JokerBehaviour
    {
        #region CHAT_OPTIONS
        /// <summary>
        /// Each chat option first hides the options window and then forwards the choice to
        /// GameManager.
        /// </summary>
        public void ChatOptions_SetTrade()
        {
            ChatOptionsWindowToggle(false);
            GameManager.Instance.ChatOptions_SetTrade();
        }

        public void ChatOptions_SetCancel()
        {
            ChatOptionsWindowToggle(false);
            GameManager.Instance.ChatOptions_SetCancel();
        }
        #endregion
        
        // ===================================================== SHOW LIFE POINTS
        #region SHOW_LIFE_POINTS
        public void PropShowLifePoints(float currentLP, float maxLP, Vector3 pos)
        {
            uiPropLifePointsParent.SetActive(true);
            // Only x and y are taken from the given position; z is forced to 0 so the bar stays on
            // the canvas plane.
            uiPropLifePointsBg.position = new Vector3(pos.x, pos.y, 0 );
            // Only the x scale shrinks, so the bar fills from its pivot, for example 30 of 120
            // life points gives 0.25, a quarter of the full width; currentLP above maxLP stretches
            // it past full width.
            uiPropLifePointsBar.localScale = new Vector3(currentLP/maxLP, 1,1);
        }
        
        public void PropLifePointsDisable()
        {
            uiPropLifePointsParent.SetActive(false);
        }
        #endregion SHOW_LIFE_POINTS
        
        #region SLEEPING
        /// <summary>
        /// Opens the outer sleeping window with the hour picker showing and the woke-up panel
        /// hidden.
        /// </summary>
        public void SleepingHoursSetup()
        {
            uiSleepingWindow.SetActive(true);
            uiSleepingSetUpWindow.SetActive(true);
            uiSleepingWokeUpWindow.SetActive(false);
            
            // if it is multiplayer, AND, there is already a player confirmed...
            if (IsMultiplayer && GameManager.Instance.Online_GetPlayersWaitingToSleep > 0)
            {
                // don't open the window! Automatically confirm
                uiSleepingWindow.SetActive(false);
                // Confirms for this player without showing the picker, passing 99 instead of a
                // slider value, so a second player joins the sleep already set by the first.
                GameManager.Instance.PlayerSleepConfirm(99);
            }
        }
        
        public void SleepingHoursChange()
        {
            // Mirrors the slider value as text each time the slider changes, so the label always
            // matches what SleepingHoursConfirm will send.
            uiSleepingHours.text = (uiSleepingSlider.value).ToString();
        }
        
        public void SleepingHoursConfirm()
        {
            // The slider value is sent before the window hides. Only the outer window is turned
            // off, so the setup panel is still active under it the next time the window opens.
            GameManager.Instance.PlayerSleepConfirm(uiSleepingSlider.value);
            uiSleepingWindow.SetActive(false);
        }

        public void SleepingHoursCancel()
        {
            // Cancel hides both the outer window and the setup panel, then tells GameManager to
            // turn sleeping off.
            uiSleepingWindow.SetActive(false);
            uiSleepingSetUpWindow.SetActive(false);
            GameManager.Instance.PlayerSleepToggle(false);
        }

        public void SleepingHoursWokeUp()
        {
            // Reuses the same outer window and swaps the setup panel for the woke-up panel.
            uiSleepingWindow.SetActive(true);
            uiSleepingSetUpWindow.SetActive(false);
            uiSleepingWokeUpWindow.SetActive(true);
        }
        #endregion SLEEPING

        #region ANIMATIONS
        /// <summary>
        /// Hashing the parameter name once lets Animator calls skip the string lookup on every
        /// call.
        /// </summary>
        private static readonly int AnimEnabled = Animator.StringToHash("Enabled");
        #endregion ANIMATIONS
        
        #region MAP
        /// <summary>
        /// The map camera's size when not zoomed (400) and when zoomed in (170).
        /// </summary>
        [SerializeField] private float _uiMapCameraOriginSize = 400;
        [SerializeField] private float _uiMapCameraZoomSize = 170;
        /// <summary>
        /// Pan limits for the zoomed map; x is not symmetric (363 to -299), while z uses one value.
        /// </summary>
        [SerializeField] private float _uiMapZoomLimitsPositiveX = 363;
        [SerializeField] private float _uiMapZoomLimitsNegativeX = -299;
        [SerializeField] private float _uiMapZoomLimitsOnZ = 195;
        #endregion MAP
        
        #region WORLD_EVENTS CALENDAR
        [Tooltip("It will auto fill. Should be the same as Days per Month in TimeWeatherManager.")]
        [SerializeField, ReadOnly] private int uiCalendarDays = 30;
        #endregion
        
        #region COLLECTED ITEM IN LIST
        /// <summary>
        /// Upper limit for the collected-item list.
        /// </summary>
        [SerializeField] private int uiItemCollectedMax = 10;
        #endregion
        
        #region TRANSLATE
        [SerializeField] private int uiMsgToShowMax = 10;
        #endregion
        
        #region SKILLS
        [Header("======== SKILLS")]
        [SerializeField] private string uiSkillTxtName = "skill_";
        [SerializeField] private string uiSkillTxtDescr = "skillDescr_";
        #endregion
        
        #region FOOTER_MSGS
        [Tooltip("How many slots for messages? It will be some kind of pooling.")]
        [SerializeField] private int uiMsgsSlotsToCreate = 99;
        #endregion
        
        // ========================== QUEST MESSAGES
        #region QUEST_MSGS
        private int lastUniqueItemIdSelected = -1;
        /// <summary>
        /// These fields start at -1 before any item selection is recorded.
        /// </summary>
        private int lastItemIdSelected = -1;
        private int lastInvItemTypeSelected = -1;
        [Tooltip("How many slots? It will be some kind of pooling.")]
        [SerializeField] private int uiQuestSlotsToCreate = 99;
        #endregion
        
        #region LOCALIZATION
        [Header("======== LOCALIZATION HELP")]
        [SerializeField] private string localizationItemTypeName = "itemType_";
        [SerializeField] private string localizationPlayerTitle = "playerTitle_";
        #endregion
        // ========================== LOCALIZATION
    }
}
