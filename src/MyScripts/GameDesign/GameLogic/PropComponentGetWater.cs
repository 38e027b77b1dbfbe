/*
 * Turns water collection on for a Player-tagged collider that enters this trigger and off when one
 * leaves, passing along the optional prop this water source belongs to.
 */
using MyScripts.GameCore;
using MyScripts.GameDesign.Characters;
using MyScripts.Utilities;
using UnityEngine;

namespace MyScripts.GameDesign.GameLogic {
	
	public class PropComponentGetWater : JokerBehaviour { 
		[Header("======== SETTINGS")]
		[Tooltip("In case this water component is part of a prop. Leave it blank is there is none.")]
		[SerializeField]
		private InteractionHandler _propToInteractWith;
		
		[SerializeField, ReadOnly]
		private PlayerController _playerController;

		private void OnTriggerEnter(Collider other) {
			if (other.transform.CompareTag("Player")) {
				_playerController = other.transform.GetComponent<PlayerController>();
				if (_playerController != null) _playerController.WaterCollectToggle(true, _propToInteractWith);
			}
		}

		private void OnTriggerExit(Collider other) {
			// _playerController holds the player that entered most recently, and an exit is
			// ignored until some player has entered.
			if (_playerController == null) return;
			
			if (other.transform.CompareTag("Player")) {
				_playerController.WaterCollectToggle(false, _propToInteractWith);
			}
		}
	}
}
