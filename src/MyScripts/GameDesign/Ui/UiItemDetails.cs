/*
 * Holds references to the parts of an item-details panel: its texts, action buttons, selected-item
 * marker and picture. Because the class is serializable, it can be embedded and filled in another
 * component's inspector. DisableAllButtons hides the drop, use, equip, unequip and delete buttons
 * together with the selected-item marker, and leaves the texts and image as they are.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MyScripts.GameDesign.Ui
{
	[System.Serializable]
	public class UiItemDetails
	{
		public TextMeshProUGUI ItemName;
		public TextMeshProUGUI ItemType;
        [Tooltip("It will be used to change the name of the label depending on item type.")]
        public TextMeshProUGUI DamageLabel;
        public TextMeshProUGUI Damage;
		public TextMeshProUGUI ResistanceLabel;
        public TextMeshProUGUI Resistance;
        public TextMeshProUGUI WorthValue;
        public TextMeshProUGUI Description;
        public GameObject ButtonDrop;
		public GameObject ButtonUse;
		public GameObject EquipButton;
		public GameObject UnequipButton;
		public GameObject ButtonDelete;
		public GameObject UiItemSelected;
		public Image UiItemImgSelected;

		public void DisableAllButtons()
		{
			ButtonDrop.SetActive(false);
			ButtonUse.SetActive(false);
			EquipButton.SetActive(false);
			UnequipButton.SetActive(false);
			ButtonDelete.SetActive(false);
			UiItemSelected.SetActive(false);
		}
	}
}
