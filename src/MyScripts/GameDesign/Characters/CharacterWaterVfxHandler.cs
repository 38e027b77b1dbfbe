/*
 * Switches a character's water effects on and off. Trigger contacts with colliders tagged Water
 * set the shared _waterOn flag and show or hide the looping moving effect. Animation events then
 * play a footstep effect and sound only while that flag is set. When a player controller is
 * assigned, some game state changes also force the water state off.
 */
using MyScripts.GameCore;
using MyScripts.GameDesign.GameLogic;
using MyScripts.Utilities;
using System;
using UnityEngine;


namespace MyScripts.GameDesign.Characters
{
    public class CharacterWaterVfxHandler : JokerBehaviour
    {
        [Header("======== SETUP")]
        [SerializeField] private GameObject _footStepLeftVfx = default;
        [SerializeField] private GameObject _footStepRightVfx = default;
        [SerializeField] private GameObject _movingVfx = default;

        [Header("======== AUDIO")]
        [SerializeField] private AudioSource _audioForFootstep = default;

        [Header("======== PLAYERS ONLY")]
        [SerializeField] private PlayerController _playerController = default;

        [Header("======== RUNTIME")]
        [SerializeField, ReadOnly] private bool _waterOn = default;


        #region MONO CALLS

        /// <summary>
        /// Hides the moving effect at startup whatever the scene had, matching the default false of
        /// _waterOn.
        /// </summary>
        private void Awake() => CallMovingVfx(false);

        private void OnEnable()
        {
            // Only instances with a player controller listen to game state changes; OnDisable uses
            // the same check, so each subscription made here is removed there.
            if (_playerController != null) GameManager.OnGameStateChange += OnGameStateChanged;
        }

        private void OnDisable()
        {
            if (_playerController != null) GameManager.OnGameStateChange -= OnGameStateChanged;
        }

        #endregion

        #region GAME EVENTS

        private void OnGameStateChanged()
        {
            // Guards the handler itself, since it returns early when no player controller is
            // assigned.
            if (_playerController == null) return;

            // Only the four listed states clear the water state; any other state leaves both the
            // flag and the moving effect as they are.
            switch (GameManager.Instance.GetGameState)
            {
                case GameState.LoadingSubMaps:
                case GameState.GoingInsideOrOutside:
                case GameState.GameEventPrepare:
                case GameState.PlayerFainted:
                    SetWater(false);
                    break;
            }
        }

        #endregion

        #region PLAYER TRIGGER

        private void OnTriggerEnter(Collider objCollided)
        {
            if (objCollided.CompareTag("Water")) SetWater(true);
        }

        private void OnTriggerExit(Collider objCollided)
        {
            if (objCollided.CompareTag("Water")) SetWater(false);
        }

        #endregion

        #region ANIMATION CALLS

        public void SetWater(bool toggle)
        {
            // The flag is what gates both footstep methods, so footsteps stay silent until this
            // has been called with true.
            _waterOn = toggle;

            CallMovingVfx(_waterOn);
        }
        //TO BE CALLED FROM ANIMATION
        public void CallFootStepLeft()
        {
            if (!_waterOn) return;
            // Turning the object off and straight back on restarts it even when it is still active
            // from the previous step, so rapid steps each replay from the start.
            _footStepLeftVfx.SetActive(false);
            _footStepLeftVfx.SetActive(true);
            // Each step gets a random pitch between 0.8 and 1.2 on the shared source, so repeated
            // steps do not sound identical.
            _audioForFootstep.pitch = UnityEngine.Random.Range(0.8f, 1.2f);
            _audioForFootstep.Play();
        }
        //TO BE CALLED FROM ANIMATION
        public void CallFootStepRight()
        {
            if (!_waterOn) return;
            // Same restart and pitch handling as the left foot, using the right-foot effect
            // object.
            _footStepRightVfx.SetActive(false);
            _footStepRightVfx.SetActive(true);
            _audioForFootstep.pitch = UnityEngine.Random.Range(0.8f, 1.2f);
            _audioForFootstep.Play();
        }

        private void CallMovingVfx(bool toggle)
        {
            // Shared by Awake and SetWater, so the moving effect's visibility always follows the
            // last value passed in.
            _movingVfx.SetActive(toggle);
        }

        #endregion

    }
}
