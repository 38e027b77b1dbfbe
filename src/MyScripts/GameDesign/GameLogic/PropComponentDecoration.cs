/*
 * Holds a per-prop decoration bonus, set in the inspector with a default of 5, for other code to
 * read.
 */
using UnityEngine;

namespace MyScripts.GameDesign.GameLogic {
	
	public class PropComponentDecoration : MonoBehaviour {
		
		[Header("======== SETUP")]

		[Tooltip("How much decoration bonus this prop will give?")]
		[SerializeField]
		private float _decorationBonus = 5f;

		public float GetDecorationBonus => _decorationBonus;
	}
}
