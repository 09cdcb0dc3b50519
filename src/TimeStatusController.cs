using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Time left over an object on screen (TreeController writes counter_txt). It shows for a few
/// seconds, so a later tap can show it again, and goes with its object.
/// </summary>
public class TimeStatusController : MonoBehaviour
{
	public Text counter_txt;
	public GameObject parent_GO;

	private float show_time = 3f;

	void Update()
	{
		// The template under /Templates has no object and must stay.
		if (object.ReferenceEquals(parent_GO, null)) return;
		show_time -= Time.deltaTime;
		if (parent_GO == null || show_time <= 0f)
		{
			Destroy(gameObject);
			return;
		}
		transform.position = Camera.main.WorldToScreenPoint(parent_GO.transform.position + parent_GO.transform.up);
	}
}
