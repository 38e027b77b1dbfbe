/*
 * Holds the ordered array of every event asset. An event's position in this array is the id that
 * the manager and the save records use.
 */
using UnityEngine;

namespace MyScripts.GameDesign.GameEvents
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "New Game Event list", menuName = "SOTI/Add New Game Event List")]
    public class GameEventDataList : ScriptableObject
    {
        [Tooltip("All events.")]
        public GameEventData[] EventsList;
    }
}
