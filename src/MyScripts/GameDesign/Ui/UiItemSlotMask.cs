/*
 * Switches a slot between its disabled and enabled visuals by activating one of two objects and
 * deactivating the other.
 */
using UnityEngine;

namespace MyScripts.GameDesign.Ui
{
	public class UiItemSlotMask : MonoBehaviour
	{
		[SerializeField] private GameObject _slotDisabled;
		[SerializeField] private GameObject _slotEnabled;

		public void ToggleSlot(bool slotToggle)
		{
			_slotDisabled.SetActive(!slotToggle);
			_slotEnabled.SetActive(slotToggle);
		}
	}
}
