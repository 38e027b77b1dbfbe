/*
 * Tracks what is inside a greenhouse trigger. A prop tagged PropNormal gets its inside-greenhouse
 * flag set when it enters and cleared when it leaves. Players are kept in a list, and the roof is
 * hidden while the list has anyone in it. The trigger collider is switched off in the creation
 * game states and back on in the others.
 */
using System.Collections.Generic;
using MyScripts.GameCore;
using MyScripts.Utilities;
using UnityEngine;

namespace MyScripts.GameDesign.GameLogic {
	
	public class PropComponentGreenhouse : JokerBehaviour {
		[SerializeField]
		private Collider _myCollider;
		[SerializeField]
		private GameObject _roofGraphics;

		[SerializeField, ReadOnly]
		private List<GameObject> _playersInside;
		
		private void OnEnable() {
			if (_myCollider == null) {
				_myCollider = GetComponent<Collider>();
			}
			
			GameManager.OnGameStateChange += CheckGameState;
		}

		private void OnDestroy() {
			GameManager.OnGameStateChange -= CheckGameState;
		}

		private void OnTriggerEnter(Collider other) {

			if (other.CompareTag("PropNormal")) {
				var tempProp = other.GetComponent<InteractionHandler>();
				if (tempProp != null) {
					tempProp.SetInsideGreenhouse(true);
				}
			}
			
			if (other.CompareTag("Player")) {
				// The duplicate check keeps repeated enter events from the same player from adding
				// them to the list twice.
				bool amIAlreadyHere = false;
				
				for (int i = 0; i < _playersInside.Count; i++) {
					if (_playersInside[i] == other.gameObject) {
						amIAlreadyHere = true;
						break;
					}
				}

				if (!amIAlreadyHere) {
					_playersInside.Add(other.gameObject);
					if (_roofGraphics != null) _roofGraphics.SetActive(false);
				}
			}
		}
		
		private void OnTriggerExit(Collider other) {
			if (other.CompareTag("PropNormal")) {
				var tempProp = other.GetComponent<InteractionHandler>();
				if (tempProp != null) {
					tempProp.SetInsideGreenhouse(false);
				}
			}
			
			if (other.CompareTag("Player")) {
				
				for (int i = 0; i < _playersInside.Count; i++) {
					if (_playersInside[i] == other.gameObject) {
						_playersInside.RemoveAt(i);
						break;
					}
				}

				// The roof reappears only when the last player in the list has left.
				if (_playersInside.Count == 0 && _roofGraphics != null) _roofGraphics.SetActive(true);
			}
		}

		private void CheckGameState() {
			if (_myCollider == null) return;

			// In CreationBuild and CreationMode the collider is off, so no enter or exit events
			// fire while building. It is turned back on in every other state.
			if (GameManager.Instance.GetGameState == GameState.CreationBuild ||
			    GameManager.Instance.GetGameState == GameState.CreationMode) {
				_myCollider.enabled = false;
				return;
			}
			
			_myCollider.enabled = true;
		}
	}
}
