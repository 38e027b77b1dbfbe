/*
 * Public entry points, named to be called from animation events, that forward to other components.
 * Attack and special-move events go to the CreatureController. Footstep events play a random
 * creature sound and trigger the matching water footstep effect.
 */
using MyScripts.GameCore;
using MyScripts.GameDesign.Characters;
using UnityEngine;

namespace MyScripts.GameDesign.Creatures
{
    public class CreatureAnimationEvents  : JokerBehaviour
    {
        [SerializeField] private CreatureController creatureController;
        [SerializeField] private CreatureSoundController _creatureSoundController;

        [SerializeField] private CharacterWaterVfxHandler _characterWaterVfxHandler;

        public void AttackTrigger()
        {
            // creatureController is used without a null check, so it must be assigned for any of
            // the combat events to work.
            creatureController.AttackTrigger();
        }
        
        public void WildBoarAttack2()
        {
            creatureController.CustomCombat_WildBoarRush();
        }
        
        public void CaveWormDigIn()
        {
            // Both worm events share one controller method with a flag: DigIn passes false and
            // DigOut passes true.
            creatureController.CustomCombat_CaveWormDiggingOut(false);
        }
        public void CaveWormDigOut()
        {
            creatureController.CustomCombat_CaveWormDiggingOut(true);
        }

        public void FootStepLeft()
        {
            // The sound and water handlers are optional. Each one is null-checked, so a creature
            // missing either still runs the other.
            if (_creatureSoundController != null)
            {
                _creatureSoundController.PlayRndSound();
            }

            if (_characterWaterVfxHandler != null)
            {
                _characterWaterVfxHandler.CallFootStepLeft();
            }
        }

        public void FootStepRight()
        {
            if (_creatureSoundController != null)
            {
                _creatureSoundController.PlayRndSound();
            }
            
            if (_characterWaterVfxHandler != null)
            {
                _characterWaterVfxHandler.CallFootStepRight();
            }
        }
    }
}
