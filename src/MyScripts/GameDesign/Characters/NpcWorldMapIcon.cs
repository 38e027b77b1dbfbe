/*
 * Switches an NPC's map icon between the minimap and the world map whenever GameManager reports a
 * change of world map state. On enable it subscribes and starts in the minimap state.
 */
using UnityEngine;
using MyScripts.GameDesign.GameLogic;
using MyScripts.GameCore;

namespace MyScripts.GameDesign.Characters
{
    public class NpcWorldMapIcon : MonoBehaviour
    {
        [SerializeField] private GameObject _miniMap;
        [SerializeField] private GameObject _worldMap;

        private void OnEnable()
        {
            GameManager.OnWorldMapActive += Check;
            // The icon starts in the minimap state until the world map event reports otherwise.
            Check(false);
        }

        private void OnDisable()
        {
            GameManager.OnWorldMapActive -= Check;
        }

        private void Check(bool worldMapActive)
        {
            // If either icon object is missing, the method logs an error and leaves both icons
            // unchanged.
            if(_miniMap == null || _worldMap == null)
            {
                Debug.LogError("ERROR NpcWorldMapIcon: no world or mini map");
                return;
            }

            _miniMap.SetActive(!worldMapActive);
            _worldMap.SetActive(worldMapActive);
        }
    }
}
