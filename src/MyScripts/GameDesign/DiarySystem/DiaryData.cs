/*
 * Serializable record of one diary entry: its id, the date it was added and an extra text code,
 * which the constructor leaves empty.
 */
using MyScripts.GameCore;
using MyScripts.GameDesign.GameLogic;

namespace MyScripts.GameDesign.DiarySystem
{
    [System.Serializable]
    public class DiaryData
    {
        #region Variables

        public DateData DateAdded;
        public DiaryEntryId DiaryId;
        public string MiscCode;

        #endregion


        #region Constructors

        public DiaryData()
        {
            DateAdded = new DateData();
            MiscCode = "";
        }

        #endregion
    }
}
