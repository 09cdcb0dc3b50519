using UnityEngine;

namespace UnityEngine.UI {
	/// <summary>
	/// Spell properties; a spell may combine several.
	/// </summary>
	[System.Flags]
	public enum UISpellInfo_Flags {
		None = 0
	}
}
