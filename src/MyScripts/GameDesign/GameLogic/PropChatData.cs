using System;
using MyScripts.GameDesign.Messages;
using UnityEngine;

namespace MyScripts.GameDesign.GameLogic
{
    /// <summary>
    /// Chat data of a prop: the dialogue codes it reads and, if any, the message/letter to save.
    /// </summary>
    [Serializable]
    public class PropChatData {
        /// <summary>
        /// Each code is a localization dialogue key.
        /// </summary>
        [Header("======== DIALOGUE CODES"), Tooltip("Code to be loaded from Localization Dialogues.")]
        [SerializeField] private string[] chatTextCodes;
        
        [Header("======== MESSAGE/LETTER to SAVE?"),
         Tooltip("Reference to the message/letter data, in case we have one to save.")]
        [SerializeField] private MessageData _messageDataRef;

        /// <summary>
        /// Returns the stored array itself, so changes made through it affect this object.
        /// </summary>
        public string[] GetChatTextCodes
        { get { return chatTextCodes; } }

        public MessageData GetMessageDataRef
        { get { return _messageDataRef; } }

        /// <summary>
        /// Stores the given array reference without copying it. Later edits to that array show up
        /// here.
        /// </summary>
        public void SetChatTextCodes(string[] newTexts)
        { chatTextCodes = newTexts; }
    }
}
