using System.Collections.Generic;
using System.Linq;
using MyScripts.GameCore;
using UnityEngine;
using MyScripts.GameDesign.Characters;
using MyScripts.GameDesign.DiarySystem;

namespace MyScripts.GameDesign.GameLogic
{
    // This is used for Player Data as this script will be created then saved into a file. Whenever you need to SAVE a player data, it will use this data to create a json, ok? Just remember this script is mostly a DATA STORAGE
    [System.Serializable]
    public class SaveDataPlayer
    {
        [Header("======== MAIN DATA")]
        [SerializeField, Tooltip("Does not need to be unique.")] private string playerDataName;
        [SerializeField, Tooltip("Last version of the game saved?")] private string lastVersionSaved;
        [SerializeField, Tooltip("All data for the player character, including items, buffs, etc.")] private CharacterData characterData;
        
        [Header("======== GENERAL STATS")]
        [SerializeField, Tooltip("Points for each of your general stats. Check game design.")] private int[] generalStats;

        [Header("======== KICKSTARTER SPECIFIC")]
        [SerializeField, Tooltip("If this player has a pledge unlocked, save it here.")] private KickStarterPledge _kickStarterPledge;
        
        [Header("======== DIARY SYSTEM")]
        [SerializeField, Tooltip("All logs created for the player diary.")] private List<DiaryData> _diaryLogs;

        [Header("======== WEDDING DAY")]
        [SerializeField, Tooltip("If waiting for a wedding, cannot propose anyone else.")] private bool _isWaitingWedding;
        [SerializeField] private bool _isMarried;
        /// <summary>
        /// Month and day are stored as given, with no range check here.
        /// </summary>
        [SerializeField] private int _weddingMonth, _weddingDay;
        [SerializeField, Tooltip("Who is the NPC married")] private CharacterIds _marriedToNpc;
        
        [Header("======== BANKING")]
        [SerializeField, Tooltip("Amount of coins in bank (total)")] private int _bankCoinsDeposited;
        [SerializeField,Tooltip("How many days since the player last checked. Each time the player checks, it will update.")]
        private int _bankDaysPassed;
        
        // Constructor, now it is the main one used. I need to fill some data before doing anything.
        public SaveDataPlayer(string gameVersion, int generalStatsQty, int nrOfSkills, int nrOfBuffers, int xpReqPerLvl, int xpSkillReq)
        {
            playerDataName = "";
            lastVersionSaved = gameVersion;
            characterData = new CharacterData(nrOfSkills, nrOfBuffers, xpReqPerLvl, xpSkillReq);
            // Stats are indexed by casting PlayerStat, so generalStatsQty must exceed the largest
            // PlayerStat value used.
            generalStats = new int[generalStatsQty];
            for (var i = 0; i < generalStats.Length; i++)
            {
                generalStats[i] = 0;
            }
            _diaryLogs = new List<DiaryData>();
        }

        #region ==================== GETTERS & SETTERS
        
        public string GetPlayerDataName => playerDataName;
        public string GetOriginalVersionSaved => lastVersionSaved;
        public CharacterData GetCharacterData => characterData;
        /// <summary>
        /// This returns the live array, so writes through it change the saved data.
        /// </summary>
        public int[] GetGeneralStats => generalStats;
        public KickStarterPledge GetKickStarterPledge => _kickStarterPledge;
        public List<DiaryData> GetDiaryLogs
        {
            get
            {
                // I need to do this in case this is NULL (no logs initialized yet)
                if (_diaryLogs == null)
                {
                    _diaryLogs = new List<DiaryData>();
                }
                return _diaryLogs;
            }
        }
        public bool IsWaitingWedding => _isWaitingWedding;
        public bool IsMarried => _isMarried;
        public int GetWeddingMonth => _weddingMonth;
        public int GetWeddingDay => _weddingDay;
        public CharacterIds GetMarriedToNpc => _marriedToNpc;
        public int GetBankCoinsDeposited => _bankCoinsDeposited;
        public int GetBankDaysPassed => _bankDaysPassed;
        

        public string SetPlayerDataName { set => playerDataName = value; }
        public string SetLastVersionSaved { set => lastVersionSaved = value; }
        public CharacterData SetCharacterData { set => characterData = value; }
        public KickStarterPledge SetKickStarterPledge { set => _kickStarterPledge = value; }
        public bool SetIsWaitingWedding { set => _isWaitingWedding = value; }
        public bool SetIsMarried { set => _isMarried = value; }
        public int SetWeddingMonth { set => _weddingMonth = value; }
        public int SetWeddingDay { set => _weddingDay = value; }
        public CharacterIds SetMarriedToNpc { set => _marriedToNpc = value; }
        public int SetBankCoinsDeposited { set => _bankCoinsDeposited = value; }
        public int SetBankDaysPassed { set => _bankDaysPassed = value; }

        #endregion ================================================

        #region ==================== UTILITY
        
        /// <summary>
        /// This throws IndexOutOfRangeException when the stat's value is at or past the array
        /// length. After adding stats, call ReDoStatsAmount first.
        /// </summary>
        public void AddNewStats(PlayerStat statId, int amount)
        {
            // I use an ENUM here, so I can localize data and save EXP. Instead of using ID/indexes
            generalStats[(int)statId] += amount;
        }

        /// <summary>
        /// The same index rule as AddNewStats applies here.
        /// </summary>
        public void SetStats(PlayerStat statId, int setValue)
        {
            // I use an ENUM here, so I can localize data and save EXP. Instead of using ID/indexes
            generalStats[(int)statId] = setValue;
        }

        // If I modify the size of an array inside the game, this new method will change the size of it and keep all other stats intact! This is used where I made quests, where the user couldn't update his quest because of the size of the array
        public void ReDoStatsAmount(int statsQty)
        {
            // The array only ever grows. A smaller or equal statsQty leaves it untouched, so
            // existing stats are never cut. For example, length 5 with statsQty 8 copies indices
            // 0-4 and zeroes 5-7.
            if (generalStats.Length < statsQty)
            {
                // There's more quests now, I need to update it
                var copyStats = new int[statsQty];
                for (var i = 0; i < copyStats.Length; i++)
                {
                    if (i < generalStats.Length)
                    {
                        copyStats[i] = generalStats[i];
                    }
                    else
                    {
                        copyStats[i] = 0;
                    }
                }
                
                generalStats = new int[statsQty];
                generalStats = copyStats;
            }
        }

        /// <summary>
        /// Each DiaryEntryId is kept at most once. This returns true when an entry is added and
        /// false when the id already exists. A null list from older saves is created on demand.
        /// </summary>
        public bool DiaryAddNewEntry(DateData date, DiaryEntryId entryId, string miscData)
        {
            if (_diaryLogs == null)
            {
                _diaryLogs = new List<DiaryData>();
            }

            if (_diaryLogs.Any(t => t.DiaryId == entryId))
            {
                // Already exists, don't add one EVEN if the DATE is different
                return false;
            }
            
            var newDiaryLog = new DiaryData();
            newDiaryLog.DateAdded = date;
            newDiaryLog.DiaryId = entryId;
            newDiaryLog.MiscCode = miscData;

            _diaryLogs.Add(newDiaryLog);
            return true;
        }
        
        #endregion ================================================
    }
}
