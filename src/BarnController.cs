using UnityEngine;

/// <summary>
/// The barn: its model shows once built (Barn_enabled), also at later launches.
/// </summary>
public class BarnController : MonoBehaviour
{
	public GameObject model;

	void Start()
	{
		model.SetActive(AppPlayerPrefs.getValue("Barn_enabled", AppPlayerPrefs.PARAM_TYPE.INT) == "1");
	}

	public void enableBarn()
	{
		model.SetActive(true);
		AppPlayerPrefs.recordValue("Barn_enabled", "1", AppPlayerPrefs.PARAM_TYPE.INT);
	}
}
