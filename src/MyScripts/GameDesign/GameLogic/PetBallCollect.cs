/*
 * Lets a pet pick up a thrown pet ball. After a one-second wait, a collider tagged Animal that has
 * a PetController without a ball takes the ball, and this ball prop is removed.
 */
using MyScripts.GameCore;
using MyScripts.GameDesign.PetsSystem;
using MyScripts.Multiplayer;
using UnityEngine;

namespace MyScripts.GameDesign.GameLogic
{
    public class PetBallCollect : JokerBehaviour
    {
        [SerializeField] private MultiplayerThrowableItem _multiplayerThrowableItem;
        [SerializeField] private PropThrowablePetBall _propThrowablePetBall;

        private bool _collectEnabled; 

        private void Start()
        {
            // No pickups can happen during the first second after Start.
            Invoke(nameof(EnableCollect), 1);
        }

        private void OnTriggerEnter(Collider collision)
        {
            if (!_collectEnabled)
            {
                return;
            }
            
            // In multiplayer only the host resolves pickups, so each ball is collected once and
            // not on every client.
            if (IsMultiplayer && !IsMasterClient)
            {
                return;
            }
            
            var o = collision.transform;
            if (!o.CompareTag("Animal")) { return; }
            
            var pet = o.GetComponent<PetController>();

            if (pet == null) { return; }
            
            // A pet that already holds a ball leaves this one where it is.
            if (!pet.PetHasBall)
            {
                pet.CollectPetBall();
                
                _propThrowablePetBall.Kill();
            }
        }

        private void EnableCollect()
        {
            _collectEnabled = true;
        }
    }
}
