using UnityEngine;

/// <summary>
/// Turns the planet under a finger drag; a tap that doesn't move leaves it still.
/// </summary>
public class PlanetRotation : MonoBehaviour
{
	private const float DEGREES_PER_PIXEL = 0.3f;
	private Vector3 last_mouse_position;

	void Update()
	{
		if (Input.GetMouseButtonDown(0))
		{
			last_mouse_position = Input.mousePosition;
		}
		else if (Input.GetMouseButton(0))
		{
			Vector3 delta = Input.mousePosition - last_mouse_position;
			last_mouse_position = Input.mousePosition;
			// The camera looks along +Z: a drag right turns the facing side right (about -Y), a
			// drag up turns it up (about +X).
			transform.rotation = Quaternion.Euler(delta.y * DEGREES_PER_PIXEL, -delta.x * DEGREES_PER_PIXEL, 0f) * transform.rotation;
		}
	}
}
