/*
 * Exposes the inspector-set array of creatable prop prefabs through a read-only property that
 * returns the array itself, not a copy.
 */
using MyScripts.GameCore;
using UnityEngine;

namespace MyScripts.GameDesign.GameLogic
{
    public class PropsManager : JokerBehaviour
    {
        [SerializeField, Tooltip("List of props to instantiate by the player (creation). You can get the ID in game through 'prefabInstanceId' in InteractionHandler.")] private GameObject[] listOfPropsPrefabs;

        public GameObject[] GetListOfPropsPrefabs => listOfPropsPrefabs;
    }
}
