/*
 * Owns the player's house as a scene singleton. When the game is ready it applies the saved house
 * level: it restores or records the house position and rotation, activates the building for that
 * level, fills the upgrade window and raises OnHouseUpdated. Purchases go from UiBuyHouseUpgrade
 * into ApplyHouseUpgrade with castOnline true, which pays the cost, closes the window and relays
 * the level to the multiplayer match. Received upgrades call it with the default false, so they
 * skip payment and relaying.
 */
using MyScripts.Achievements;
using MyScripts.GameCore;
using MyScripts.GameCore.GamepadWindow;
using MyScripts.Multiplayer;
using MyScripts.Utilities;
using MyScripts.GameDesign.Ui;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MyScripts.GameDesign.GameLogic
{
    public class PlayerHouseManager : JokerBehaviour
    {
        public static PlayerHouseManager Instance { get; private set; }
        public delegate void _OnHouseUpdated(int level);
        /// <summary>
        /// Static, so it is not tied to any one instance; subscribers must remove their handlers,
        /// as PlayerHouseInteriorHandler does in OnDisable.
        /// </summary>
        public static event _OnHouseUpdated OnHouseUpdated;
        [Header("======== RUN TIME")] 
        [SerializeField, ReadOnly] private bool _reachedMaxLevel;
        [SerializeField, ReadOnly] private int _nextLevelUpgrade;
        [Header("======== SETUP")] 
        [Tooltip("The transform position to move the house when loading.")]
        [SerializeField] private Transform _playerHouseParent;
        [Tooltip("Special case for house, to show which graphics for the player during rebase.")]
        [SerializeField] private GameObject[] _creationHouseRebaseObjs;
        [SerializeField] private GameManager _gameManager;
        [SerializeField] private MultiplayerMatch _multiplayerMatch;
        [SerializeField] private PlayerHud _playerHud;
        [Tooltip("Buildings to show in the game scene, updated.")]
        [SerializeField] private GameObject[] _houseBuildings;
        [Tooltip("Base costs for each upgrade")]
        [SerializeField] private int[] _upgradeCosts;
        [SerializeField] private GameObject _buyFullVfx;
        [Tooltip("All materials that can be used for the walls.")]
        [SerializeField] private Material[] _wallMaterials;
        [Tooltip("All materials that can be used for the roof.")]
        [SerializeField] private Material[] _roofMaterials;
        [Tooltip("All materials that can be used for the exterior wall pillars.")]
        [SerializeField] private Material[] _wallPillarMaterials;
        [Tooltip("All materials that can be used for the floor.")]
        [SerializeField] private Material[] _floorMaterials;
        [Header("======== UI")] 
        [SerializeField] private GameObject _uiCanvas;
        [SerializeField] private GameObject _uiMaxLevelWindow;
        [SerializeField] private GamepadWindowHandler _gamepadWindowHandler;
        [SerializeField] private TextMeshProUGUI _uiLevelText;
        [SerializeField] private TextMeshProUGUI _uiCostsText;
        [SerializeField] private TextMeshProUGUI _uiPlayerCoinsText;
        [SerializeField] private Image _uiUpgradePicture;
        [SerializeField] private Sprite[] _upgradePictures;
        
        private void OnEnable()
        {
            GameManager.OnGameReadyToPlay += PrepareHouseManager;
        }

        private void OnDisable()
        {
            GameManager.OnGameReadyToPlay -= PrepareHouseManager;
        }
        
        private void Awake()
        {
            // Destroy duplicate Singleton
            if (Instance != null)
            {
                // The whole duplicate GameObject is destroyed, and the early return keeps Instance
                // pointing at the first manager.
                Destroy(gameObject);
                return;
            }
            // Or, create the unique instance
            Instance = this;
        }

        private void Start()
        {
            // Only hides the canvas; UiCloseUpgradeWindow would also notify the GameManager.
            UiUpgradeWindowToggle(false);
            CancelVfx();
        }

        private void PrepareHouseManager()
        {
            ChangeHouse(_gameManager.GetSavedDataWorld.GetHouseLevel);
        }

        private void ChangeHouse(int level)
        {
            var position = _gameManager.GetSavedDataWorld.GetHousePosition;
            // Vector3.zero counts as nothing saved yet, and the scene's placement is then written
            // to the save. A house really placed at the origin is therefore treated as unsaved and
            // re-recorded each time.
            if (position != Vector3.zero)
            {
                _playerHouseParent.position = position;
            }
            else
            {
                _gameManager.GetSavedDataWorld.SetHousePosition(_playerHouseParent.position);
            }

            var rotation = _gameManager.GetSavedDataWorld.GetHouseRotation;
            if (rotation != Vector3.zero)
            {
                // Rotation is stored as Euler angles, and a zero rotation is likewise treated as
                // unsaved.
                _playerHouseParent.rotation = Quaternion.Euler(rotation);
            }
            else
            {
                _gameManager.GetSavedDataWorld.SetHouseRotation(_playerHouseParent.rotation.eulerAngles);
            }

            _uiMaxLevelWindow.SetActive(false);
            _nextLevelUpgrade = level + 1;
            // With four costs (indices 0 to 3), level 2 offers level 3 at _upgradeCosts[3]. At
            // level 3 the next index would be 4, which is out of range, so it is clamped back to 3
            // and the max-level window replaces the purchase flow.
            if (_nextLevelUpgrade >= _upgradeCosts.Length)
            {
                _nextLevelUpgrade = level;
                _reachedMaxLevel = true;
                _uiMaxLevelWindow.SetActive(true);
                _gamepadWindowHandler.enabled = false;
            }
            for (var i = 0; i < _houseBuildings.Length; i++)
            {
                _houseBuildings[i].SetActive(false);
            }
            // _houseBuildings, and below it _creationHouseRebaseObjs, are indexed by the level
            // itself. _upgradeCosts and _upgradePictures are indexed by the offered level, so each
            // array needs an entry for every index it can reach.
            _houseBuildings[level].SetActive(true);
            _uiLevelText.text = $"{Language_GetTextById("level")} {_nextLevelUpgrade}";
            // The first $ starts the interpolation; the second is a literal dollar sign shown
            // before the amount.
            _uiCostsText.text = $"${_upgradeCosts[_nextLevelUpgrade]}";
            _uiPlayerCoinsText.text = $"${_gameManager.GetPlayerCharacterData.GetCoins}";
            _uiUpgradePicture.sprite = _upgradePictures[_nextLevelUpgrade];
            OnHouseUpdated?.Invoke(level);
            
            // Show properly building for house creation graphisc
            for (var i = 0; i < _creationHouseRebaseObjs.Length; i++)
            {
                _creationHouseRebaseObjs[i].SetActive(false);
            }
            _creationHouseRebaseObjs[level].SetActive(true);
        }

        public void UiBuyHouseUpgrade()
        {
            if (_reachedMaxLevel) return;
            // If the player lacks the coins, nothing happens and no feedback is shown.
            if (_gameManager.GetPlayerCharacterData.GetCoins >= _upgradeCosts[_nextLevelUpgrade])
            {
                ApplyHouseUpgrade(_nextLevelUpgrade, true);
            }
        }

        public void ApplyHouseUpgrade(int upgradeLvl, bool castOnline = false)
        {
            // Stored before ChangeHouse, so the save already holds the new level when
            // OnHouseUpdated fires.
            _gameManager.GetSavedDataWorld.SetHouseLevel = upgradeLvl;
            if (castOnline)
            {
                // Passes the level's cost with FinanceTransaction.DebitTaxes. Only local purchases
                // reach this line, so an upgrade received online does not touch this player's
                // coins.
                _gameManager.PlayerAddOrRemoveCoins(_upgradeCosts[upgradeLvl], FinanceTransaction.DebitTaxes);
                UiCloseUpgradeWindow();
                if (IsMultiplayer)
                {
                    _multiplayerMatch.Send_HouseUpgrade(upgradeLvl);
                }
            }
            ChangeHouse(upgradeLvl);
            _playerHud.GetAudioProPlaced.Play();
            CancelVfx();
            // Turned off first so that a repeat purchase toggles the effect off and on again; the
            // Invoke hides it after three seconds.
            _buyFullVfx.SetActive(true);
            Invoke(nameof(CancelVfx), 3f);
            
            //Check for Achievement set when buying
            if (upgradeLvl >= _upgradeCosts.Length - 1)
            {
                // Checked for every applied upgrade, whether local or received, once the last
                // index of _upgradeCosts is reached.
                AchievementsManager.Instance.SetAchievement(AchievementId.Sweet_Home);
            }
        }

        private void CancelVfx()
        {
            _buyFullVfx.SetActive(false);
        }

        public void UiCloseUpgradeWindow()
        {
            UiUpgradeWindowToggle(false);
            _gameManager.HouseUpgrade_Toggle(false);
        }

        public void UiUpgradeWindowToggle(bool toggle)
        {
            _uiCanvas.SetActive(toggle);
            if (toggle) _uiPlayerCoinsText.text = $"${_gameManager.GetPlayerCharacterData.GetCoins}";
        }
    }
}
