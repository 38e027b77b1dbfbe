/*
 * Spawns enemies around a point in the world when a player comes near, but only while a player's
 * current map matches this region. Start subscribes to three GameManager events and OnDisable
 * removes them. The game-state event fills the player list once play begins, and the map-load and
 * region-sync events decide whether the region is live, starting or stopping a repeating
 * TrackPlayer poll. Each poll finds the nearest player, asks CreaturesManager to activate a
 * creature when that player is within range, and stops activating at a cap until every player
 * moves away. ResetCreatureFromRegion lets a removed creature free its slot.
 */
using System.Collections.Generic;
using MyScripts.GameCore;
using MyScripts.GameDesign.GameLogic;
using MyScripts.Utilities;
using UnityEngine;

namespace MyScripts.GameDesign.Creatures
{
    public class CreatureRegionHandler : JokerBehaviour
    {
        [Header("======== SETUP")] [SerializeField] private CreaturesManager creaturesManager;
        [Tooltip("Is the player inside this region?")] [SerializeField]
        private WorldScenesAndPoints region;

        [Tooltip("Minimum range to consider the player to be near.")] [SerializeField]
        private float distanceRange = 20;

        [Tooltip("What type of enemies can this region spawn?")] [SerializeField]
        private CreatureEnemyId[] enemiesToSpawn;

        [Tooltip("Maximum enemies that can be activated by this region.")] [SerializeField]
        private int maxEnemiesToActivate = 2;

        [Tooltip("What is the base level of this spawn point for the enemies?")] [SerializeField]
        private CreatureLevel _enemiesLevel;


        [Tooltip("Is the player in the same map as this region?")] [SerializeField] [ReadOnly]
        private bool isPlayerInRegion;

        [Tooltip("Is the player inside the range?")] [SerializeField] [ReadOnly]
        private bool isTrackingPlayer;

        [Tooltip("Is the player inside the range?")] [SerializeField] [ReadOnly]
        private float currentDistanceFromPlayer;

        [Tooltip("Check times activated and if it can only be activated again if player moves away.")]
        [SerializeField]
        [ReadOnly]
        private int timesActivatedByPlayer;

        [Tooltip("Creature list activated.")] [SerializeField] [ReadOnly]
        private List<CreatureController> enemiesActivated;

        private Transform myTransform;
        private Transform[] playersTransforms;

        [Header("======== QUEST SPECIAL CONDITION")]
        [Tooltip("If different than -1, then if the quest below is NOT completed, it will NOT spawn creatures.")]
        [SerializeField]
        private int _questIdToCancelSpawn = -1;

        /// <summary>
        /// Set once the player list has been built; TrackPlayer does nothing until then.
        /// </summary>
        private bool _gotAllPlayers = false;

        /// <summary>
        /// Four units beyond the spawn range, e.g. 24 with the default 20, giving a margin past the
        /// point where creatures are activated.
        /// </summary>
        public float GetDistanceToDisable => distanceRange + 4;
        public bool IsTrackingPlayer => isTrackingPlayer;

        private void OnDisable()
        {
            GameManager.OnSubMapLoaded -= OnMapLoadCheckRegions;
            GameManager.OnGameStateChange -= OnGameStateCheck;
            GameManager.OnRegionPlayerSync -= OnMapCheckRegionsByPlayer;
        }

        private void Start()
        {
            myTransform = GetComponent<Transform>();
            enemiesActivated = new List<CreatureController>();
            GameManager.OnSubMapLoaded += OnMapLoadCheckRegions;
            GameManager.OnGameStateChange += OnGameStateCheck;
            GameManager.OnRegionPlayerSync += OnMapCheckRegionsByPlayer;
        }

        private void OnDrawGizmosSelected()
        {
            Gizmos.DrawWireSphere(transform.position, distanceRange);
        }

        private void OnGameStateCheck()
        {
            // Only the first change into Playing builds the list. Later state changes are ignored,
            // and a lost player is instead re-found by TrackPlayer when a stored transform goes
            // null.
            if (_gotAllPlayers) return;
            if (GameManager.Instance.GetGameState == GameState.Playing)
            {
                SearchPlayers();
                _gotAllPlayers = true;
            }
        }

        private void OnMapCheckRegionsByPlayer()
        {
            OnMapLoadCheckRegions();
        }

        private void OnMapLoadCheckRegions()
        {
            // In multiplayer only the master client runs region logic, so only one machine
            // activates creatures.
            if (IsMultiplayer && !IsMasterClient) return;

            isPlayerInRegion = region == GameManager.Instance.GetLastWorldScenePoint;
            // In multiplayer the region also counts as occupied when the other player's scene
            // matches, even if the local player is elsewhere.
            if (IsMultiplayer && !isPlayerInRegion)
                isPlayerInRegion = region == GameManager.Instance.GetOtherPlayerWorldScene;

            // Start tracking when inside the region
            if (isPlayerInRegion)
            {
                // The first poll runs after 2 seconds, then every 0.6 seconds, until the region is
                // left.
                InvokeRepeating(nameof(TrackPlayer), 2, 0.6f);
            }
            else
            {
                // Leaving drops the references to activated creatures so a later return starts
                // with free slots; timesActivatedByPlayer is not reset here.
                enemiesActivated.Clear();
                isTrackingPlayer = false;
                CancelInvoke(nameof(TrackPlayer));
            }
        }

        private void SearchPlayers()
        {
            GameObject[] players = GameObject.FindGameObjectsWithTag("Player");
            playersTransforms = new Transform[players.Length];
            for (int i = 0; i < players.Length; i++)
                playersTransforms[i] = players[i].transform;
        }

        private void TrackPlayer()
        {
            if (GameManager.Instance == null) return;
            if (GameManager.Instance.GetLocalPlayerController == null) return;
            if (playersTransforms == null) return;
            if (!_gotAllPlayers) return;

            // When a quest id of 0 or more is set, nothing spawns until that quest is completed.
            if (_questIdToCancelSpawn >= 0 && !GameManager.Instance.Quest_CheckIfHasQuestCompleted(_questIdToCancelSpawn))
            {
                return;
            }

            // Searching players
            currentDistanceFromPlayer = 999;
            // The starting value of 999 is larger than any expected distance, so the first
            // player's distance always replaces it.
            for (int i = 0; i < playersTransforms.Length; i++)
            {
                // A destroyed player object leaves a null entry; the list is rebuilt and this poll
                // ends, and the next poll uses the new list.
                if (playersTransforms[i] == null)
                {
                    SearchPlayers();
                    return;
                }

                // Getting nearest player
                float distPlayer = Vector3.Distance(myTransform.position, playersTransforms[i].position);
                if (distPlayer < currentDistanceFromPlayer)
                    currentDistanceFromPlayer = distPlayer;
            }

            // If was tracking, check if still tracking
            isTrackingPlayer = false;
            // isTrackingPlayer ends up true while at least one creature activated by this region
            // is still active in the scene.
            for (int i = 0; i < enemiesActivated.Count; i++)
            {
                if (enemiesActivated[i].gameObject.activeSelf)
                {
                    isTrackingPlayer = true;
                    break;
                }
            }

            // Check if max enemies was reached
            if (timesActivatedByPlayer >= maxEnemiesToActivate)
            {
                // If player is out range, reset it so they can activate again
                if (currentDistanceFromPlayer > distanceRange + 1)
                    timesActivatedByPlayer = 0;

                // Once the cap is reached, no creature spawns. With a range of 20 the counter
                // clears only after the nearest player is beyond 21, so standing at the edge
                // cannot keep retriggering spawns.
                return;
            }

            // Both the per-visit counter and the number of tracked creatures must be under the
            // cap; the spawned type is drawn uniformly from enemiesToSpawn.
            if (currentDistanceFromPlayer <= distanceRange && enemiesActivated.Count < maxEnemiesToActivate)
            {
                CreatureController cr = creaturesManager.ActivateCreature(myTransform.position,
                    enemiesToSpawn[Random.Range(0, enemiesToSpawn.Length)], this, _enemiesLevel);
                if (cr != null)
                    enemiesActivated.Add(cr);
                // This is counted even when ActivateCreature returns null, so a failed activation
                // still uses up one of the attempts.
                timesActivatedByPlayer++;
            }
        }

        /// <summary>
        /// Removes the first entry with the given unique id, freeing a slot so the region can
        /// activate another creature; an unknown id is ignored.
        /// </summary>
        public void ResetCreatureFromRegion(int creatureUniqueId)
        {
            for (int i = 0; i < enemiesActivated.Count; i++)
            {
                if (enemiesActivated[i].GetCreatureUniqueId == creatureUniqueId)
                {
                    Debug.Log("Enemy was reset: " + creatureUniqueId);
                    enemiesActivated.RemoveAt(i);
                    return;
                }
            }
        }
    }
}
