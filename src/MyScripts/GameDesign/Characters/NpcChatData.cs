/*
 * Pairs an interaction result with the ordered chat phases used for it, serialized for inspector
 * editing. The setters let code fill both later, storing the given array reference rather than
 * copying it.
 */
using MyScripts.GameCore;
using UnityEngine;

namespace MyScripts.GameDesign.Characters
{
    [System.Serializable]
    public class NpcChatData
    {
        [Tooltip("Which interaction this should be used to?")]
        [SerializeField] private NpcInteractionResult interactionReference = default;

        [Tooltip("Phases of the chat, to work with player answers.")]
        [SerializeField] private NpcChatPhase[] chatPhases = default;


        public NpcInteractionResult GetInteractionReference => interactionReference;

        public NpcChatPhase[] GetChatPhases => chatPhases;

        public void SetDefaultData(NpcChatPhase[] phases)
        {   
            // Replaces the whole phase array; passing null leaves the getter returning null.
            chatPhases = phases;
        }

        public void SetInteractionReference(NpcInteractionResult reference)
        {
            interactionReference = reference;
        }
    }
}
