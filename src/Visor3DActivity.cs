using UnityEngine;

/// <summary>
/// Moves the main camera between the whole-planet view and a close view of the hero.
/// </summary>
public class Visor3DActivity : Activity
{
	protected static Visor3DActivity _instance = null;

	public bool b_zoom_enable = true;

	// Distance from the hero in the close view.
	private const float ZOOM_DISTANCE = 8f;

	private Vector3 ini_position;
	private Quaternion ini_rotation;

	public static Visor3DActivity getInstance()
	{
		if (_instance == null)
			_instance = create<Visor3DActivity>();
		return _instance;
	}

	/// <summary>
	/// The camera's place at this moment is the zoomed-out view.
	/// </summary>
	public override bool init()
	{
		if (_state == State.OPENED || _state == State.OPENING)
			return true;
		ini_position = Camera.main.transform.position;
		ini_rotation = Camera.main.transform.rotation;
		setState = State.OPENED;
		return true;
	}

	/// <summary>
	/// Mostly above the hero along the planet normal, leaning back toward the zoomed-out view.
	/// </summary>
	public void setZoomIn()
	{
		if (b_zoom_enable)
		{
			Vector3 hero = MainActivity.getInstance().actions_manager.character_movement.transform.position;
			Vector3 back = (ini_position - hero).normalized;
			Camera.main.transform.position = hero + (hero.normalized * 2f + back).normalized * ZOOM_DISTANCE;
			Camera.main.transform.LookAt(hero);
		}
	}

	public void setZoomOut()
	{
		Camera.main.transform.position = ini_position;
		Camera.main.transform.rotation = ini_rotation;
		b_zoom_enable = false;
	}
}
