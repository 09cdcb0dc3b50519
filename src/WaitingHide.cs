/*
 * Deactivates its own object 15 seconds after each enable; disabling it earlier stops the timer.
 */
using UnityEngine;
using System.Collections;

public class WaitingHide : MonoBehaviour {
	void OnEnable()
	{
		StartCoroutine(HidePanel());
	}
	
	void OnDisable()
	{
		StopAllCoroutines();
	}
	
	IEnumerator HidePanel()
	{
		yield return new WaitForSeconds(15.0f);
		gameObject.SetActive(false);
	}
}
