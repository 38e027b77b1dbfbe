/*
 * When an object tagged Animal enters this trigger, its PetController is sent after this transform
 * unless that pet already has a ball.
 */
using MyScripts.GameCore;
using UnityEngine;

namespace MyScripts.GameDesign.PetsSystem
{
    public class PetBallCheck : JokerBehaviour
    {
        private void OnTriggerEnter(Collider other)
        {
            if (!other.CompareTag("Animal")) { return; }

            Debug.Log("Ball touched pet");
            var petC = other.GetComponent<PetController>();

            if (petC.PetHasBall) { return; }

            petC.SetGoingAfterBall(transform);
        }
    }
}
