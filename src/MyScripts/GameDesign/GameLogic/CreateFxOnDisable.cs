/*
 * Plays the configured VFX at this object's position whenever it is disabled, provided the
 * VfxSystem instance exists.
 */
using MyScripts.GameCore;
using UnityEngine;

namespace MyScripts.GameDesign.GameLogic
{
	public class CreateFxOnDisable : JokerBehaviour
	{
		[SerializeField] int _vfxId = 3;
		
		void OnDisable()
		{
			if(VfxSystem.Instance!=null)
			{
				VfxSystem.Instance.CallVFx(_vfxId, transform.position, Quaternion.identity, false);
			}
		}
	}
}
