using UnityEngine;

namespace UnityEngine.UI {
	/// <summary>
	/// The equipment slot an item goes to.
	/// </summary>
	public enum UIEquipmentType {
		None
	}
}
