/*
 * Item asset offering Get by array index and GetByID, a linear scan that returns the first match
 * or null.
 */
using UnityEngine;

namespace UnityEngine.UI {
	public class UIItemDatabase : ScriptableObject {
		public UIItemInfo[] items;

		public UIItemInfo Get(int index){
			return items [index];
		}

		public UIItemInfo GetByID(int ID){
			for (int i=0; i<items.Length; i++) {
				if (items [i].ID == ID) {
					return items [i];
				}
			}
			return null;
		}
	}
}
