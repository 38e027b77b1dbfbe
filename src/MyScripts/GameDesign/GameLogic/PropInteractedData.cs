/*
 * Serializable record of a prop's reuse cooldown, keyed by scenery prop id, or by owned id when
 * the player owns the prop. Both ids start at -1 to mean unset, and days left start at 0.
 */
using System;
using UnityEngine;
namespace MyScripts.GameDesign.GameLogic
{
    [Serializable]
    public class PropInteractedData
    {
        [Tooltip("Unique PROP id for scenery.")] [SerializeField] private int sceneryPropId;
        [Tooltip("Days left to make this prop interactable again.")] [SerializeField] private int daysLeft;
        [Tooltip("If owned by player, the ID here will be used for checking this instead of unique prop id.")] [SerializeField] private int ownedByPlayerId;

        public PropInteractedData()
        {
            sceneryPropId = -1;
            daysLeft = 0;
            ownedByPlayerId = -1;
        }

        public void DecreaseDaysLeft()
        {
            // Clamped at zero: with 0 days left, a call gives -1, which resets to 0.
            daysLeft--;
            
            if (daysLeft < 0) daysLeft = 0;
        }

        public int GetSceneryPropId => sceneryPropId;
        public int GetDaysLeft => daysLeft;
        public int GetOwnedByPlayerId => ownedByPlayerId;
        
        /// <summary>
        /// The setters are write-only and pair with the Get properties above.
        /// </summary>
        public int SetPropId { set => sceneryPropId = value; }
        public int SetDaysLeft { set => daysLeft = value; }
        public int SetOwnedByPlayerId { set => ownedByPlayerId = value;}
    }
}
