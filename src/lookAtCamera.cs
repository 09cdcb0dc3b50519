using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Turns this object toward the main camera every frame while its border image is enabled.
/// </summary>
public class lookAtCamera : MonoBehaviour {
	Image border_image;
	// Use this for initialization
	void Start () {
		// Uses the first child's image when there are children, otherwise its own.
		if (transform.childCount > 0) {
			border_image = transform.GetChild (0).GetComponent<Image> ();
		} else {
			border_image = GetComponent<Image> ();
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (border_image.enabled) {
			transform.LookAt (Camera.main.transform);
		}
	}
}
