/*
 * Turns every listed tourist toward one target when Change is called, passing the target's current
 * position to each TouristController.
 */
using MyScripts.GameDesign.Tourists;
using UnityEngine;

namespace MyScripts.GameDesign.GameEvents
{
    public class GameEventTourists : MonoBehaviour
    {
        [SerializeField] private TouristController[] _touristList;
        [SerializeField] private Transform _targetToLook;

        public void Change()
        {
            for (int i = 0; i < _touristList.Length; i++)
            {
                _touristList[i].GameEventChange(_targetToLook.position);   
            }
        }
    }
}
