/*
 * Burns the TreeController on this object when a layer 8 collider enters its trigger.
 */
using UnityEngine;

public class BurnController : MonoBehaviour 
{

	void OnTriggerEnter(Collider col)
	{
		if(col.gameObject.layer == 8)
		{
			Debug.Log("hoguera burn tree");
			GetComponent<TreeController>().BurnObject();
		}
	}
}
