/*
 * Eases _objToRotate's local rotation toward one of two serialized Euler angles in a coroutine.
 * ExecuteAction(true) targets _rotateBegin and false targets _rotateFinal, and each call restarts
 * the coroutine.
 */
using System.Collections;
using UnityEngine;


namespace MyScripts.GameDesign.GameLogic
{


	public class InteractionCustom_Rotate : InteractionCustomBase
	{
		#region Declarations

		//  ==========  SERIALIZED
		[Header("======== ROTATE TRANSFORM")]
		[SerializeField]
		[Utilities.ReadOnly]
		private bool _rotateTransform;

		[SerializeField]
		private Transform _objToRotate;

		[SerializeField]
		private Vector3 _rotateBegin;

		[SerializeField]
		private Vector3 _rotateFinal;


		// privates
		private float _tempTimer;
		private Coroutine _rotateRoutine;

		#endregion




		#region Public Methods


		public override void ExecuteAction(bool toFinal)
		{

			this._rotateTransform = toFinal;
			if (this._rotateRoutine != null)
			{
				// Stopping the running routine keeps two coroutines from steering the same
				// transform.
				this.StopCoroutine(this._rotateRoutine);
			}
			this._rotateRoutine = this.StartCoroutine(this.ProcessRotate());
		}


		#endregion

		#region Private Methods

		private IEnumerator ProcessRotate()
		{
			_tempTimer = 2;

			Quaternion rot = Quaternion.Euler(this._rotateBegin);
			if (this._rotateTransform == false)
			{
				rot = Quaternion.Euler(this._rotateFinal);
			}


			while (this._tempTimer > 0f)
			{
				// Each fixed step closes fixedDeltaTime times 10 of the remaining angle, 0.2 at a
				// 0.02 step, for 2 seconds, so it ends close to the target but not exactly on it.
				_objToRotate.localRotation = Quaternion.Lerp(
					_objToRotate.localRotation,
					rot,
					Time.fixedDeltaTime * 10
				);

				this._tempTimer -= Time.fixedDeltaTime;


				yield return new WaitForFixedUpdate();
			}

		}

		#endregion
	}



}
