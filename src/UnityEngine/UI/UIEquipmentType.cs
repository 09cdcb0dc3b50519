using UnityEngine;

namespace UnityEngine.UI {
	/// <summary>
	/// The equipment slot an item goes to.
	/// </summary>
	public enum UIEquipmentType {
		None,
		Head,
		Necklace,
		Shoulders,
		Chest,
		Back,
		Bracers,
		Gloves,
		Belt,
		Pants,
		Boots,
		Finger,
		Trinket,
		Weapon_MainHand,
		Weapon_OffHand
	}
}
