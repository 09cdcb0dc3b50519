using UnityEngine;

namespace UnityEngine.UI {
	/// <summary>
	/// Marks an enum field to be edited as a bitmask of the given flags type.
	/// </summary>
	public class BitMaskAttribute : PropertyAttribute {
		public BitMaskAttribute(System.Type aType){}
	}
}
