using UnityEngine;

/// <summary>
/// Lets a dropped object fall for a moment, in the planet's gravity window, then holds it still again.
/// </summary>
public class enableKinematic : MonoBehaviour
{
	private const float FALL_TIME = 1f;
	private bool b_falling = false;
	private float fall_end;

	/// <summary>
	/// Timed in Update rather than a coroutine: callers may still have the object inactive.
	/// </summary>
	public void ActiveKinematics()
	{
		GetComponent<Rigidbody>().isKinematic = false;
		b_falling = true;
		fall_end = Time.time + FALL_TIME;
		MainActivity.getInstance().enableGravity();
	}

	void Update()
	{
		if (b_falling && Time.time >= fall_end)
		{
			b_falling = false;
			GetComponent<Rigidbody>().isKinematic = true;
		}
	}
}
