/*
 * A ScriptableObject asset describing one in-game message: an integer id, an optional sender
 * character, a title code and text codes for localization lookup, a prop id reference, and the
 * in-game year, month and day it should trigger. The id, character, title and text codes are
 * private and exposed through read-only Get properties; the prop reference and trigger date are
 * plain public fields.
 */
using MyScripts.GameCore;
using UnityEngine;

namespace MyScripts.GameDesign.Messages
{
    [System.Serializable]
    public class MessageData : ScriptableObject
    {
        [Header("======== MESSAGE")]
        [Tooltip("Unique ID for the message, so we can localize it easier.")]
        [SerializeField] private int _messageId = 0;
        [Tooltip("ID of the character in case this messages should be added to message list.")]
        [SerializeField] private CharacterIds _characterId = CharacterIds.None;
        [Tooltip("Title code from Localization Dialogues, used for Messages. Leave it blank if it has no title.")]
        [SerializeField] private string _titleCode = "";
        [Tooltip("Code to be loaded from Localization Dialogues.")]
        [SerializeField] private string[] _textCodes = null;
        [Tooltip("What is the prop ID to create this letter from PROPS manager?")]
        [SerializeField] public int PropIdReference = 0;

        public int GetMessageId => _messageId;
        public string GetTitleCode => _titleCode;
        public CharacterIds GetCharacterId => _characterId;
        /// <summary>
        /// Returns the asset's own array, so a caller that edits its elements changes the asset
        /// data.
        /// </summary>
        public string[] GetTextCodes => _textCodes;
        
        
        [Header("======== WHEN TO HAPPEN")]
        [Tooltip("Year to trigger this message.")]
        [Range(1,4)] public int YearToHappen = 1;
        [Tooltip("Month to trigger this message.")]
        [Range(1,4)] public int MonthToHappen = 1;
        [Tooltip("Day to trigger this message.")]
        [Range(1,30)] public int DayToHappen = 1;
        
    }

    
}
