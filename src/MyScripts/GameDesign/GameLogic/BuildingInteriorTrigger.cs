/*
 * Holds inspector settings for a passage trigger: the destination scene point and id, whether it
 * leads in or out, whether it is a door, and whether it works at night. Other code reads these
 * through the getters; the class has no behaviour of its own.
 */
using MyScripts.GameCore;
using UnityEngine;

namespace MyScripts.GameDesign.GameLogic
{
	public class BuildingInteriorTrigger : JokerBehaviour
	{
		#region INSPECTOR
		[Tooltip("Destiny ID in world scene, if the player touches it. Can be used to go in or out. Check IDs on GameManager PlayerSpawnPointData.")]
		[SerializeField] WorldScenesAndPoints destinyWorldScenePoint;
		[Tooltip("Destiny ID inside world scene. Can be used to go in or out. Check IDs on GameManager PlayerSpawnPointData.")]
		[SerializeField] int destinyId=-1;
		[Tooltip("True means the player will go inside. While false, going outside.")]
		[SerializeField] bool goingIn;
		[Tooltip("If door, it will play the proper sound.")]
		[SerializeField] bool isDoor=true;
		[Tooltip("Check if the player can go to this trigger at night.")]
		[SerializeField] bool canEnterAtNight;
		#endregion

		#region GETTERS
		public WorldScenesAndPoints GetDestinyWorldScenePoint { get { return destinyWorldScenePoint; } }
		public int GetDestinyId { get { return destinyId; } }
		public bool IsGoingIn { get { return goingIn; } }
		public bool IsDoor { get { return isDoor; } }
		public bool CanEnterAtNight { get { return canEnterAtNight; } }
		#endregion
	}
}
