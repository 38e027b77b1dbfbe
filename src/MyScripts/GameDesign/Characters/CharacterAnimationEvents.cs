/*
 * Forwards parameterless public calls to the character handler, footstep audio, fainted audio
 * source and water VFX components, so a timed event can trigger interaction, attack-collider and
 * footstep effects. It subscribes to GameManager.OnGameStateChange only while enabled, and keeps a
 * flag that is true only while the state is Playing. That flag mutes landing sounds outside play.
 */
using MyScripts.GameCore;
using MyScripts.GameDesign.GameLogic;
using UnityEngine;

namespace MyScripts.GameDesign.Characters
{
    public class CharacterAnimationEvents : JokerBehaviour
    {
        [SerializeField] private CharacterFootSteps characterFootSteps = null;
        [SerializeField] private CharacterHandler characterHandler = null;
        [SerializeField] private AudioSource audioFainted = null;
        
        [Header("======== FOOTSTEP VFX")]
        [SerializeField] private CharacterWaterVfxHandler _characterWaterVfxHandler = null;
        
        /// <summary>
        /// Starts false and changes only when a game state change event arrives, so FootstepLand
        /// stays silent until the first change.
        /// </summary>
        private bool animationIsOn;
        
        private void OnEnable()
        {
            GameManager.OnGameStateChange += OnGameStateChanged;
        }
        private void OnDisable()
        {
            GameManager.OnGameStateChange -= OnGameStateChanged;
        }
        
        private void OnGameStateChanged()
        {
            if(GameManager.Instance.GetGameState == GameState.Playing)
                animationIsOn = true;
            else
                animationIsOn = false;
        }

        public void PlayAudioFainted()
        {
            audioFainted.Play();
        }
        
        public void ShovelGroundIn()
        {
            characterHandler.CallShovelGroundIn();
        }
        
        public void ShovelGroundOut()
        {
            characterHandler.CallShovelGroundOut();
        }
        
        public void FinishedInteraction()
        {
            if (characterHandler != null)
            {
                characterHandler.SetInteractionFinished();
            }
        }
        
        public void AttackCallStart()
        {
            if (characterHandler != null)
            {
                characterHandler.AttackColliderCall(true);
            }
        }
        
        public void AttackCallEnd()
        {
            if (characterHandler != null)
            {
                characterHandler.AttackColliderCall(false);
            }
        }
        
        /// <summary>
        /// The footstep sound depends on characterHandler being assigned, even though it plays
        /// through characterFootSteps. The water VFX call runs either way, so
        /// _characterWaterVfxHandler must be assigned.
        /// </summary>
        public void CallFootStepLeft()
        {
            if (characterHandler != null)
            {
                characterFootSteps.PlayFootstep();
            }
            
            //Custom
            _characterWaterVfxHandler.CallFootStepLeft();
        }

        public void CallFootStepRight()
        {
            if (characterHandler != null)
            {
                characterFootSteps.PlayFootstep();
            }
            
            //Custom
            _characterWaterVfxHandler.CallFootStepRight();
        }

        /// <summary>
        /// Returns before any sound while the game state is not Playing.
        /// </summary>
        public void FootstepLand()
        {
            if(animationIsOn == false)
                return;
            
            if (characterHandler != null)
            {
                characterFootSteps.PlayLanding();
            }
        }
    }
}
