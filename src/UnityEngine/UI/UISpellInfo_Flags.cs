using UnityEngine;

namespace UnityEngine.UI {
	/// <summary>
	/// Spell properties; a spell may combine several.
	/// </summary>
	[System.Flags]
	public enum UISpellInfo_Flags {
		None = 0,
		Passive = 1,
		InstantCast = 2,
		PowerCostInPct = 4,
		IgnoreGlobalCooldown = 8
	}
}
