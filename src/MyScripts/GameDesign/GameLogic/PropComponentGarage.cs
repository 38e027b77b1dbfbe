/*
 * On Start, registers the prop's save data as a garage, big or normal, and stores the vehicle
 * spawn point as the vehicle's home position. GarageMovedToAnotherPos raises the static
 * OnGarageMoved event with the prop's owned id and the spawn point's current position, so
 * listeners can follow the moved garage.
 */
using UnityEngine;

namespace MyScripts.GameDesign.GameLogic {
	
	public class PropComponentGarage : MonoBehaviour {
		public delegate void _OnGarageMoved(int propOwnedId,Vector3 newPos);
		public static _OnGarageMoved OnGarageMoved;
		
		[Tooltip("Where should the vehicle spawn when calling back?")]
		[SerializeField]
		private Transform _vehicleSpawnPlace;
		[Tooltip("Set this to make it as big garage for bigger vehicles.")]
		[SerializeField]
		private bool _isBigGarage;
		
		private InteractionHandler propScript;

		private void Start() {
			propScript = GetComponent<InteractionHandler>();
			propScript.GetOwnedSaveData.SetGarage(_isBigGarage);
			propScript.GetOwnedSaveData.SetVehicleHomePosition(_vehicleSpawnPlace.position);
		}

		public void GarageMovedToAnotherPos() {
			OnGarageMoved?.Invoke(propScript.GetOwnedSaveData.GetOwnedId, _vehicleSpawnPlace.position);
		}
	}
}
