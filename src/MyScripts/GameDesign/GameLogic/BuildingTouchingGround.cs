/*
 * Tracks whether this trigger overlaps an object on one layer, and asks the CreationPreVizHandler
 * to recheck placement on every matching enter or exit.
 */
using UnityEngine;
using MyScripts.Utilities;

namespace MyScripts.GameDesign.GameLogic
{
	public class BuildingTouchingGround : MonoBehaviour
	{
		#region INSPECTOR
		[SerializeField] CreationPreVizHandler _creationPreVizHandler;
		[SerializeField, ReadOnly] bool _isTouching;
		/// <summary>
		/// This is compared with gameObject.layer, so it holds a layer index, not a mask.
		/// </summary>
		[Tooltip("What this gameObject should touch to trigger?")]
		[SerializeField] int _layerToTouch;
		#endregion

		#region GETTERS
		public bool IsTouching=>_isTouching;
		#endregion
		
		void OnTriggerEnter(Collider other)
		{
			if(other.gameObject.layer==_layerToTouch)
			{
				_isTouching = true;
				_creationPreVizHandler.CheckBuildByTrigger();
			}
		}

		void OnTriggerExit(Collider other)
		{
			if(other.gameObject.layer==_layerToTouch)
			{
				_isTouching = false;
				_creationPreVizHandler.CheckBuildByTrigger();
			}
		}
	}
}
