/*
 * Serializable saved state for one inventory item: ids, alias, remaining resistance, quantity,
 * quick slot, type and subtype, body-equip flag, creation date and item-kind flags. Fields change
 * only through write-only setter properties and two helper methods. Getters read them back.
 * ChangeResistance keeps resistance within zero and a caller-given maximum, while AddQuantity
 * applies no bounds.
 */
using MyScripts.GameCore;
using MyScripts.GameDesign.GameLogic;
using MyScripts.Utilities;
using UnityEngine;

namespace MyScripts.GameDesign.ItemSystem
{
	[System.Serializable]
	public class ItemSaveData
	{
		#region INSPECTOR
		[Header("======== BASE SETTINGS")]
		[SerializeField, ReadOnly] string alias;
		[Tooltip("Unique ID created when you add this item for the first time in your inventory list.")]
		[SerializeField, ReadOnly] int uniqueSystemId;
		[Tooltip("Item ID from ItemManager, it is unique for array order, but not unique in game.")]
		[SerializeField, ReadOnly] int itemDataId;
		[Tooltip("For food, it will be spoil time.For watering cans, it is used also to determine the amount of water inside.")]
		[SerializeField, ReadOnly] float resistanceLeft;
		[SerializeField, ReadOnly] int quantity;
			
		[Header("======== PLAYER REF ONLY")]
		[SerializeField, ReadOnly] int quickSlot;
		[SerializeField, ReadOnly] ItemType itemType;
		[SerializeField, ReadOnly] ItemSubType _subType;
		[SerializeField, ReadOnly] bool equippedBody;
		[SerializeField, ReadOnly] DateData dateCreated;
		[SerializeField, ReadOnly] bool canSpoil;
		[SerializeField, ReadOnly] bool _isFish;
		[SerializeField, ReadOnly] bool _isInsect;
		[SerializeField, ReadOnly] bool _isWorm;
		#endregion

		/// <summary>
		/// The ids and the quick slot start at -1, which stands for "not assigned". The spoil,
		/// fish, insect and worm flags are left at their default, false.
		/// </summary>
		public ItemSaveData()
		{
			alias = "";
			uniqueSystemId = -1;
			itemDataId = -1;
			resistanceLeft = 0;
			quantity = 0;
			quickSlot = -1;
			itemType = ItemType.None;
			_subType = ItemSubType.Default;
			equippedBody = false;
			dateCreated = new DateData();
		}

		#region GETTERS
		public int GetUniqueSystemId { get { return uniqueSystemId; } }
		public int GetItemDataId { get { return itemDataId; } }
		public float GetResistanceLeft { get { return resistanceLeft; } }
		public int GetQuantity { get { return quantity; } }
		public int GetQuickSlot { get { return quickSlot; } }
		public ItemType GetItemType { get { return itemType; } }
		public ItemSubType GetSubType { get { return _subType;} }
		public bool IsEquippedInBody { get { return equippedBody; } }
		public DateData GetDateCreated { get { return dateCreated; } }
		public bool CanSpoil { get { return canSpoil; } }
		public bool IsFish { get { return _isFish; } }
		public bool IsInsect { get { return _isInsect;} }
		public bool IsWorm { get { return _isWorm;} }
		#endregion

		#region SETTERS
		/// <summary>
		/// Setters are write-only properties, so assignment is the only way to change these fields.
		/// </summary>
		public string SetAlias { set { alias = value; } }
		public int SetUniqueSystemId { set { uniqueSystemId = value; } }
		public int SetItemDataId { set { itemDataId = value; } }
		public void SetResistance(float res) { resistanceLeft = res; }
		public int SetQuantity { set { quantity = value; } }
		public int SetQuickSlot { set { quickSlot = value; } }
		public ItemType SetItemType { set { itemType = value; } }
		public ItemSubType SetSubType { set { _subType = value;} }
		public bool SetEquippedBody { set { equippedBody = value; } }
		public DateData SetDateCreated { set { dateCreated = value; } }
		public bool SetCanSpoil { set { canSpoil = value; } }
		public bool SetIsFish { set { _isFish = value; } }
		public bool SetIsInsect { set { _isInsect = value; } }
		public bool SetIsWorm { set { _isWorm = value; } }
		#endregion

		#region ADD
		/// <summary>
		/// A negative amount subtracts, and the quantity can go below zero.
		/// </summary>
		public void AddQuantity(int amount) { quantity += amount; }
		#endregion

		#region CHANGE
		/// <summary>
		/// Adds the amount, then clamps to [0, maxRes]; for example, 5 with -8 gives 0, and 5 with
		/// +7 and a maximum of 10 gives 10.
		/// </summary>
		public void ChangeResistance(float amount, float maxRes)
		{
			resistanceLeft += amount;
			if(resistanceLeft < 0)
				resistanceLeft = 0;
			if(resistanceLeft > maxRes)
				resistanceLeft = maxRes;
		}
		#endregion
	}
}
