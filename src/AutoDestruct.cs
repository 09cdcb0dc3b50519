/*
 * Destroys its GameObject destroy_time seconds after Start. When destroy_time is over five
 * seconds, any BoxCollider is first doubled in size at the three-second mark.
 */
using UnityEngine;
using System.Collections;

public class AutoDestruct : MonoBehaviour {

	private Vector3 box_collider_scale;
	public float destroy_time = 1.0f;

	void Start () {
		// The collider size is cached after the coroutine starts, which works because the
		// coroutine yields before it reads the cached value.
		StartCoroutine (AutoDestruction ());
		if (GetComponent<BoxCollider> ()) {
			box_collider_scale = GetComponent<BoxCollider> ().size;
		}
	}

	IEnumerator AutoDestruction(){
		if (destroy_time > 5.0f) {
			yield return new WaitForSeconds (3f);
			if (GetComponent<BoxCollider> ()) {
				GetComponent<BoxCollider> ().size = 2.0f * box_collider_scale;
			}
			// For example, destroy_time 8 gives a removal 3 + 5 = 8 seconds after Start.
			yield return new WaitForSeconds (destroy_time-3.0f);
			Destroy (gameObject);
		}else{
			yield return new WaitForSeconds (destroy_time);
			Destroy(gameObject);
		}
	}
}
