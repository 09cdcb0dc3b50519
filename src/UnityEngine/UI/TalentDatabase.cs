/*
 * Stores talent definitions with the same lookup pattern, Get by array position and GetByID
 * returning the first match or null. Each entry holds an ID, a spellEntry number and maxPoints.
 */
using UnityEngine;

namespace UnityEngine.UI{
	public class UITalentDatabase : ScriptableObject {
		public UITalentInfo[] talents;

		public UITalentInfo Get(int index){
			return talents [index];
		}

		public UITalentInfo GetByID(int ID){
			for (int i=0; i<talents.Length; i++) {
				if (talents [i].ID == ID) {
					return talents [i];
				}
			}
			return null;
		}
	}

	[System.Serializable]
	public class UITalentInfo{
		public int ID;
		public int spellEntry;
		public int maxPoints;
	}
}
