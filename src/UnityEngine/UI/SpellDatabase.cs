/*
 * Holds spell definitions in a ScriptableObject asset. Get reads by array position and throws on
 * an index outside the array; GetByID scans linearly and returns the first entry with that ID, or
 * null if none matches. Flags is shown as a bitmask of UISpellInfo_Flags.
 */
using UnityEngine;

namespace UnityEngine.UI{
	public class UISpellDatabase : ScriptableObject {
		public UISpellInfo[] spells;
		
		public UISpellInfo Get(int index){
			return spells [index];
		}
		
		public UISpellInfo GetByID(int ID){
			for (int i=0; i<spells.Length; i++) {
				if (spells [i].ID == ID) {
					return spells [i];
				}
			}
			return null;
		}
	}
	
	[System.Serializable]
	public class UISpellInfo{
		public int ID;
		public string Name;
		public Sprite Icon;
		public string Description;
		public float Range;
		public float Cooldown;
		public float CastTime;
		public float PowerCost;
		[BitMask(typeof(UISpellInfo_Flags))] public UISpellInfo_Flags Flags;
	}
}
