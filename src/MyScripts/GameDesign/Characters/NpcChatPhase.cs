/*
 * Describes one step of an NPC conversation: NPC lines shown first, then optional player answers
 * with a relationship effect, NPC reply and loop flag for each, plus animation, face and quest
 * hooks. Fields are edited in the inspector and read through getters only. SetDefaultData is the
 * sole writer from code and fills a phase with fixed relationship values. Nothing here checks that
 * the answer, relationship, reply and loop arrays share a length.
 */
using UnityEngine;
using MyScripts.GameCore;
using System.Linq;

namespace MyScripts.GameDesign.Characters
{
    [System.Serializable]
    public class NpcChatPhase
    {
        [Tooltip("NPC Only: Set this to true if you don't want to change the current NPC animation")]
        [SerializeField] private bool doNotChangeNpcAnimation = default;
        [Tooltip("NPC Only: Animation action ID, check the Animator from NPCs, parameter 'ActionId' and Action layer")]
        [SerializeField] private int animationActionId = default;
        [Tooltip("NPC Only: what face should the npc be doing?")]
        [SerializeField] private FaceTextureOrder faceToChat = default;

        [Tooltip("Code to be loaded from Localization NPCs. This is showed first.")]
        [SerializeField] private string[] npcTextCodes = default;

        [Tooltip("NPC Only: Code for Localization NPCs. This is answers, after the npc texts are showed.")]
        [SerializeField] private string[] answersTextCodes = default;
        [Tooltip("NPC Only: should be the same as answersTextCodes. Tells if the player receives a bonus or not.")]
        [SerializeField] private NpcRelationAnswer[] relationshipPoints = default;

        [Tooltip("NPC Only: If npc has something to say to any of the players answers, put the code here.")]
        [SerializeField] private string[] npcReplyTextCodes = default;

        [Tooltip("NPC Only: If the text for the chat needs to loop in this phase, for any of the answers, mark here.")]
        [SerializeField] private bool[] npcLoopQuestion = default;

        /// <summary>
        /// A value of -1 is the no-quest marker, as the constructor comments note.
        /// </summary>
        [Tooltip("NPC Only: in case there is a quest to interact, set ID here. ONLY works in single player now.")]
        [SerializeField] private int questIdToInteract = -1;

        [Tooltip("NPC Only: in case there is a quest to interact, set the PHASE ID here. ONLY works in single player now.")]
        [SerializeField] private int questPhaseToComplete = -1;

        /// <summary>
        /// The constructor sets the same -1 values as the field initializers, so both quest fields
        /// read -1 on any new instance.
        /// </summary>
        public NpcChatPhase()
        {
            questIdToInteract = -1;//means no quest is attached to it
            questPhaseToComplete = -1;//means no quest is attached to it
        }

        #region Variables getters
        public bool GetDoNotChangeNpcAnimation => doNotChangeNpcAnimation;

        public int GetAnimationActionId => animationActionId;

        public FaceTextureOrder GetFaceToChat => faceToChat;

        public int GetQuestIdToInteract => questIdToInteract;

        public int GetQuestPhaseToComplete => questPhaseToComplete;

        public string[] GetNpcTextCodes => npcTextCodes;

        public string[] GetAnswersTextCodes => answersTextCodes;

        public NpcRelationAnswer[] GetRelationshipPoints => relationshipPoints;

        public string[] GetNpcReplyTextCodes => npcReplyTextCodes;

        public bool[] GetNpcLoopQuestion => npcLoopQuestion;
        #endregion

        /// <summary>
        /// Leaves doNotChangeNpcAnimation, npcLoopQuestion and both quest fields as they were, so a
        /// phase built only through this call has no loop flags and no quest.
        /// </summary>
        public void SetDefaultData(int actionId, FaceTextureOrder face, string[] txtCodes, string[] answers, string[] replies)
        {
            animationActionId = actionId;
            faceToChat = face;
            npcTextCodes = txtCodes;
            answersTextCodes = answers;

            // The relationship array is always three long whatever the number of answers. For
            // example, two answers still get three entries, and a fourth answer would have none.
            relationshipPoints = new NpcRelationAnswer[3];
            // The loop writes index 0 Positive, 1 Neutral and 2 Negative, giving the fixed order
            // [Positive, Neutral, Negative].
            for (int i = 0; i < 3; i++)
            {
                if (i == 0) relationshipPoints[0] = NpcRelationAnswer.Positive;
                else if (i == 1) relationshipPoints[1] = NpcRelationAnswer.Neutral;
                else relationshipPoints[2] = NpcRelationAnswer.Negative;
            }
            // Like the other arrays, the replies are stored by reference, so later changes to the
            // caller's array show up in this phase.
            npcReplyTextCodes = replies;
        }
    }
}
