using UnityEngine;

/// <summary>
/// The mine: its model shows once built (Mine_enabled), also at later launches.
/// </summary>
public class MineController : MonoBehaviour
{
	public GameObject model;

	void Start()
	{
		model.SetActive(AppPlayerPrefs.getValue("Mine_enabled", AppPlayerPrefs.PARAM_TYPE.INT) == "1");
	}

	public void enableMine()
	{
		model.SetActive(true);
		AppPlayerPrefs.recordValue("Mine_enabled", "1", AppPlayerPrefs.PARAM_TYPE.INT);
	}
}
