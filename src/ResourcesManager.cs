using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The counters shown on the planet: a child named after a counter key shows its value in its Text.
/// </summary>
public class ResourcesManager : MonoBehaviour
{
	void Start()
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			UpdateResources(transform.GetChild(i).name);
		}
	}

	public void UpdateResources(string key)
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			Text counter = transform.GetChild(i).GetComponent<Text>();
			if (transform.GetChild(i).name == key && counter != null)
			{
				// Read from the prefs, not MainActivity: this also runs inside MainActivity's Awake.
				counter.text = AppPlayerPrefs.getValue(key, AppPlayerPrefs.PARAM_TYPE.INT);
			}
		}
	}
}
