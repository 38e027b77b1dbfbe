/*
 * Damages or poisons the player when it touches or enters this prop, with a one-second cooldown
 * and a tutorial prompt.
 */
using MyScripts.GameDesign.Characters;
using MyScripts.GameDesign.Tutorial;
using UnityEngine;
namespace MyScripts.GameDesign.GameLogic
{
    public class PropDamagePlayer : GameCore.JokerBehaviour
    {
        [Tooltip("Amount of damage to deliver.")] [SerializeField] private float normalDamage = 10;
        [Tooltip("Enable to set the player on poison.")] [SerializeField] private bool _hasPoisonDamage;
        [Tooltip("How long, in percentage, the player should be poisoned.")] [SerializeField] [Range(1,100)] private float poisonTimer;
        
        private float lastDmgTimer;

        
        
        private void OnCollisionEnter(Collision other)
        {
            CheckCollision(other.transform);
        }

        private void OnTriggerEnter(Collider other)
        {
            CheckCollision(other.transform);
        }

        private void Start()
        {
            // Starting the timer at load means no damage during the first second.
            lastDmgTimer = Time.time;
        }

        private void CheckCollision(Component target)
        {
            if (!target.CompareTag("Player")) return;
                
            // Example: with the last hit at 10.0 s, contact at 10.6 s is ignored and contact at
            // 11.2 s deals damage.
            if (lastDmgTimer + 1f > Time.time) return;
                
            var tmpController = target.GetComponent<PlayerController>();

            // The poison branch returns before lastDmgTimer is updated, so only normal hits
            // restart the cooldown.
            if (_hasPoisonDamage)
            {
                TutorialSystem.Instance.OpenTutorial(4, true);
                tmpController.TakePoisonDamage(poisonTimer);
                return;
            }
            
            tmpController.TakeDamage(normalDamage);
            lastDmgTimer = Time.time;
            TutorialSystem.Instance.OpenTutorial(7, true);
        }
    }
}
