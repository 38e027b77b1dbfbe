/*
 * Stores one NPC's saved progress: the last chat line shown in each season and when it was set,
 * whether and when the player first met the NPC, a relationship score and a birthday-greeting
 * flag. The constructor sizes the per-season array and creates both date objects, and the two date
 * setters then copy values into those objects. AddRelationshipLevel keeps the score between 0 and
 * 100, while SetRelationshipLevel stores whatever value it is given.
 */
using UnityEngine;
using MyScripts.GameCore;
using MyScripts.GameDesign.GameLogic;

namespace MyScripts.GameDesign.Characters
{
    [System.Serializable]
    public class NpcDataSave
    {
        #region FIELDS SERIALIZED

        [Tooltip("Npc ID.")]
        [SerializeField] private CharacterIds npcId;

        [Tooltip("ID saved when the player last spoke to the NPC. It will be used to show new chat texts.")]
        [SerializeField] private int[] lastChatIdOfSeason;

        [Tooltip("Works with last chat ID saved for the season, so we can calculate when we can change text again.")]
        [SerializeField] private DateData lastChatIdDateAdded;

        [Tooltip("Did the player really already met this NPC?")]
        [SerializeField] private bool alreadyMet;

        [Tooltip("Date to be saved to know when the player first met this NPC, it should never change.")]
        [SerializeField] private DateData firstMetDate;

        [Tooltip("Relationship of this npc, to tell if it likes the player or not.")]
        [SerializeField] private int relationshipLevel;

        [Tooltip("Did the player say happy birthday this year for this NPC?")]
        [SerializeField] private bool _saidHappyBirthday;

        #endregion
        
        public NpcDataSave(int nrOfSeasons)
        {
            // The array has one slot per season, and SetLastChatIdOfSeason indexes it by
            // (int)season, so a season value of nrOfSeasons or more throws
            // IndexOutOfRangeException.
            lastChatIdOfSeason = new int[nrOfSeasons];
            // Both dates are created here because the date setters write into these existing
            // instances part by part instead of replacing them.
            lastChatIdDateAdded = new DateData();
            firstMetDate = new DateData();
        }

        #region GET

        public CharacterIds GetNpcId => npcId;

        public int[] GetLastChatIdOfSeason => lastChatIdOfSeason;

        public DateData GetLastChatIdDateAdded => lastChatIdDateAdded;

        public bool GetAlreadyMet => alreadyMet;
        
        public DateData GetFirstMetDate => firstMetDate;
        
        public int GetRelationshipLevel => relationshipLevel;

        public bool GetIfSaidHappyBirthday => _saidHappyBirthday;
        
        #endregion

        #region SET
        
        public void SetNpcId(CharacterIds newId)
        {
            npcId = newId;
        }

        public void SetLastChatIdOfSeason(Season season, int lastId)
        {
            // Ids above 29 are capped, so 35 is stored as 29; negative ids are stored unchanged.
            if (lastId > 29) lastId = 29;

            lastChatIdOfSeason[(int)season] = lastId;
        }

        public void SetAlreadyMet()
        {
            alreadyMet = true;
        }

        /// <summary>
        /// Only these five parts are copied, so later changes to the caller's DateData do not reach
        /// the saved date.
        /// </summary>
        public void SetLastChatIdDate(DateData newDate)
        {
            lastChatIdDateAdded.year = newDate.year;
            lastChatIdDateAdded.month = newDate.month;
            lastChatIdDateAdded.day = newDate.day;
            lastChatIdDateAdded.hour = newDate.hour;
            lastChatIdDateAdded.minute = newDate.minute;
        }

        public void SetDateOfTheFirstMet(DateData newDate)
        {
            firstMetDate.year = newDate.year;
            firstMetDate.month = newDate.month;
            firstMetDate.day = newDate.day;
            firstMetDate.hour = newDate.hour;
            firstMetDate.minute = newDate.minute;
        }

        public void SetRelationshipLevel(int points)
        {
            relationshipLevel = points;
        }

        public void SetSaidHappyBirthday(bool toggle)
        {
            _saidHappyBirthday = toggle;
        }
        
        /// <summary>
        /// The change is applied first and the result is then clamped: 95 plus 10 gives 105, stored
        /// as 100, and 3 plus -5 gives -2, stored as 0.
        /// </summary>
        public void AddRelationshipLevel(int points)
        {
            relationshipLevel += points;

            if (relationshipLevel < 0) relationshipLevel = 0;
            if (relationshipLevel > 100) relationshipLevel = 100;
        }

        #endregion
    }
}
