/*
 * A serializable record of a message the player received, holding its id and the in-game date it
 * arrived; SetInGameMessage fills both at once.
 */
using MyScripts.GameDesign.GameLogic;
using UnityEngine;

namespace MyScripts.GameDesign.Messages
{
    [System.Serializable]
    public class MessageSaveData 
    {
        [Header("======== SETUP")]
        [Tooltip("Unique message id saved, so we can localize it.")]
        [SerializeField] private int _messageId = 0;
        [Tooltip("The date the player saved this message into the system/log history.")]
        [SerializeField] private DateData _dateReceived = null;
        
        public int GetMessageId => _messageId;
        public DateData GetDateReceived => _dateReceived;

        public void SetInGameMessage(int mId, DateData date)
        {
            _messageId = mId;
            // Builds a new DateData so later changes to the caller's date do not alter the saved
            // one; only year, month and day are copied.
            _dateReceived = new DateData{year = date.year, month = date.month, day = date.day};
        }
    }
}
