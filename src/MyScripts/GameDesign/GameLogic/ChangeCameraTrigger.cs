/*
 * When the local player enters, the virtual camera's priority rises to 100 so Cinemachine favours
 * it; leaving resets it to 0. In multiplayer, remote players are ignored.
 */
using Cinemachine;
using MyScripts.GameCore;
using MyScripts.GameDesign.Characters;
using UnityEngine;

namespace MyScripts.GameDesign.GameLogic
{
	public class ChangeCameraTrigger : JokerBehaviour
	{
		[SerializeField] CinemachineVirtualCamera _cmVcam;
		
		void OnTriggerEnter(Collider other)
		{
			if(other.CompareTag("Player"))
			{
				if(IsMultiplayer && !other.GetComponent<PlayerController>().Online_IsMine)
					return;

				_cmVcam.Priority = 100;
			}
		}

		void OnTriggerExit(Collider other)
		{
			if(other.CompareTag("Player"))
			{
				if(IsMultiplayer && !other.GetComponent<PlayerController>().Online_IsMine)
					return;

				_cmVcam.Priority = 0;
			}
		}
	}
}
