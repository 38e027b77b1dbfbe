/*
 * One day cell in a calendar grid. SetupDay stores the day number and the owning HUD and shows the
 * number. SetDayEvent attaches optional event data and shows its picture, or hides the picture for
 * a plain day. SelectDay passes the data and day to the HUD's wedding calendar and then to its
 * regular calendar selection.
 */
using MyScripts.GameCore;
using MyScripts.GameDesign.GameEvents;
using MyScripts.GameDesign.Ui;
using MyScripts.Utilities;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MyScripts.GameDesign.Ui
{
    public class UiCalendarHandler : MonoBehaviour
    {
        [Header("======== UI SETUP")]
        [SerializeField] private TextMeshProUGUI uiDayText;
        [SerializeField] private Animator _calendarButtonAnimator;
        [SerializeField] private Image _dayEventImage;
        
        [Header("======== EVENT SETTINGS")]
        [SerializeField, ReadOnly] private GameEventData _gameEventData;

        private PlayerHud _playerHud;
        private int _day;

        public void SetupDay(PlayerHud hudMain, int day)
        {
            _day = day;
            _playerHud = hudMain;
            uiDayText.text = day.ToString();
        }

        /// <summary>
        /// Calling with no argument or null clears any earlier event, so a reused cell goes back to
        /// a plain day.
        /// </summary>
        public void SetDayEvent(GameEventData data = null)
        {
            _gameEventData = data;
            
            // if null, just disable this event, it's a regular day
            if (_gameEventData == null)
            {
                _dayEventImage.gameObject.SetActive(false);
                return;
            }

            _dayEventImage.gameObject.SetActive(true);
            
            // sets the responsible data for this day
            _dayEventImage.sprite = _gameEventData.EventImage;
        }

        public void HighlightDay(bool toggle)
        {
            // Uses the "Active" bool parameter by name on each call.
            _calendarButtonAnimator.SetBool("Active", toggle);
        }

        public void SelectDay()
        {
            // SetupDay must have run first or _playerHud is null. Event data is passed even when
            // null, so plain days can be selected too.
            _playerHud.WeddingCalendar_SelectDay(_gameEventData, _day);
            _playerHud.CalendarSelectDay(_gameEventData);
        }
    }
}
