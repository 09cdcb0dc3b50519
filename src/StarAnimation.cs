/*
 * On every enable, resets the scale to 1 and pulses it toward 0.6 in half-second ping-pong steps
 * with a loop count of 4. Disabling cancels any tween still running on the object.
 */
using UnityEngine;

public class StarAnimation : MonoBehaviour {

	Vector3 orig_scale;

	void Awake () {
		orig_scale = transform.localScale;
	}
     
	void OnEnable(){
		gameObject.transform.localScale = new Vector3 (1, 1, 1);
		LeanTween.scale (gameObject, new Vector3(0.6f, 0.6f, 0.6f), .5f).setEase(LeanTweenType.easeInOutQuad).setLoopPingPong (4);
	}
     
	void OnDisable(){
		LeanTween.cancel (gameObject);
	}
}
