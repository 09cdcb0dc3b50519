/*
 * Records the object's starting scale in Awake and, on every enable, grows it from zero back to
 * that scale over half a second.
 */
using UnityEngine;

public class ScaleOnEnable : MonoBehaviour {
	Vector3 orig_scale;
	// Use this for initialization
	void Awake () {
		orig_scale = transform.localScale;
	}

	void OnEnable(){
		gameObject.transform.localScale = new Vector3 (0, 0, 0);
		LeanTween.scale (gameObject, new Vector3 (orig_scale.x, orig_scale.y, orig_scale.z), 0.5f).setEase (LeanTweenType.easeInOutQuad);
	}
}
