/*
 * Holds a pickable object's key and quantity; trees set the quantity on the wood they drop.
 */
using UnityEngine;

public class PickableData : MonoBehaviour 
{
	public int quantity = 0;
	public string key = string.Empty;
}
