/*
 * Grows the object from zero to full scale over 0.3 seconds whenever it is enabled.
 */
using UnityEngine;

public class ScaleAnimation : MonoBehaviour {

	void OnEnable()
	{
		gameObject.transform.localScale = new Vector3(0f,0f,0f);
		LeanTween.scale(gameObject,new Vector3(1,1,1),0.3f).setEase(LeanTweenType.easeOutCubic);
	}
}
