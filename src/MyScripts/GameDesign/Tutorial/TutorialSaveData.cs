/*
 * Serializable record of which tutorial types are done, kept as a list that is appended to and
 * searched linearly.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using MyScripts.GameCore;

namespace MyScripts.GameDesign.Tutorial
{
    [System.Serializable]
    public class TutorialSaveData
    {
        public List<TutorialType> listOfTutorialsSaved;

        public TutorialSaveData()
        {
            listOfTutorialsSaved = new List<TutorialType>();
        }

        public bool CheckIfTutorialIsDone(TutorialType tType)
        {
            return listOfTutorialsSaved.Any(t => t == tType);
        }

        public void AddTutorialSaved(TutorialType tType)
        {
            // There is no duplicate check, so a type can be stored twice; CheckIfTutorialIsDone
            // returns true either way.
            listOfTutorialsSaved.Add(tType);
        }

        // Clear all data
        public void ResetTutorials()
        {
            listOfTutorialsSaved = new List<TutorialType>();
        }
    }
}
