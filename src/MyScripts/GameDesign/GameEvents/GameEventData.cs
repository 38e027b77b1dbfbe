/*
 * Defines the designer-made asset for one in-game event: the calendar day it falls on, its start
 * hour, its type, image, music, the prefab spawned when it runs and the NPC it concerns. A
 * separate serializable record stores which entry of the event list a player logged and on what
 * date.
 */
using MyScripts.GameCore;
using UnityEngine;

namespace MyScripts.GameDesign.GameEvents
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "New Game Event", menuName = "SOTI/Add New Game Event")]
    public class GameEventData : ScriptableObject
    {
        [Header("======== SETUP")]
        [Tooltip("Month to trigger this event for anything that needs to.")]
        [Range(1, 4)]
        public int MonthToHappen = 1;
        
        [Tooltip("Day to trigger this event for anything that needs to.")]
        [Range(1, 30)]
        public int DayToHappen = 1;
        
        [Tooltip("What is the hour this event will start.")]
        [Range(0, 24)]
        public int HourToStart = 18;
        
        [Tooltip("The event type will tell which of the events will work")]
        public GameEventType EventType;
        
        public Sprite EventImage;
        
        [Tooltip("If this is a global event, this prefab will be instantiated when it starts.")]
        public GameObject PrefabToCreate;
        
        [Tooltip("Type of NPC interaction for this event.")]
        public NpcInteractionResult NpcInteraction;

        public AudioClip EventMusic;

        [Header("======== NPC EVENTS")]
        public CharacterIds NpcId;
        
        /// <summary>
        /// Overwrites the asset's own month and day. The manager does not use these fields to pick
        /// the wedding, because it reads the wedding date from the player save data.
        /// </summary>
        public void SetWeddingDate(int month, int day)
        {
            MonthToHappen = month;
            DayToHappen = day;
        }
    }
    
    [System.Serializable]
    public class GameEventDataSave
    {
        [Header("======== SETUP")]
        [Tooltip("Array order id saved for the event, in the events list, so we can localize it.")]
        [SerializeField] private int _eventId;
        [Tooltip("The date the player saved this event into the system/log history.")]
        [SerializeField] private GameLogic.DateData _dateReceived;
        
        public int GetEventId => _eventId;
        public GameLogic.DateData GetDateReceived => _dateReceived;
        
        public void SetEvent(int eventId, GameLogic.DateData date)
        {
            _eventId = eventId;
            // Builds a new DateData from only year, month and day, so the saved record keeps just
            // those three values of the date passed in.
            _dateReceived = new GameLogic.DateData
            {
                year = date.year,
                month = date.month,
                day = date.day
            };
        }
    }
}
