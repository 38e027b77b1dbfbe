/*
 * Shows only the interior building whose index equals the house level, refreshing when the game
 * becomes ready and on every house update.
 */
using UnityEngine;

namespace MyScripts.GameDesign.GameLogic
{
    public class PlayerHouseInteriorHandler : MonoBehaviour
    {
        [Header("======== SETUP")] 
        [Tooltip("Buildings to show in the game scene, updated.")]
        [SerializeField] private GameObject[] _houseBuildings;

        private void OnEnable()
        {
            GameManager.OnGameReadyToPlay += Prepare;
            PlayerHouseManager.OnHouseUpdated += ChangeInterior;
            // Also called at once, so an object enabled after the game is already ready still
            // shows the saved level. This requires GameManager.Instance and its saved world data
            // to exist at that point.
            Prepare();
        }

        private void OnDisable()
        {
            GameManager.OnGameReadyToPlay -= Prepare;
            PlayerHouseManager.OnHouseUpdated -= ChangeInterior;
        }


        private void Prepare()
        {
            ChangeInterior(GameManager.Instance.GetSavedDataWorld.GetHouseLevel);
        }

        private void ChangeInterior(int level)
        {
            for (var i = 0; i < _houseBuildings.Length; i++)
            {
                _houseBuildings[i].SetActive(false);
            }
            _houseBuildings[level].SetActive(true);
        }
    }
}
