/*
 * Runs one crop field through EMPTY, PLANT, COLLECT and LOST, and saves its state, crop and
 * seconds grown under keys built from id_field. Start restores these and restarts the Growing
 * coroutine for a growing field. Growing adds to grown each frame and ends by calling
 * changeStateTo. changeStateTo resets growth and infection, saves, swaps the model and pays out
 * the crops. infectField infects the field or passes the insects on to a growing sibling, and
 * TouchAction cures it. updateInsects tells MainActivity whether any field under the same parent
 * is growing.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Crop field: EMPTY, then PLANT grows to COLLECT; insects may infect a growing field, which is
/// LOST unless cured in time. Clearing a ripe field credits its crops.
/// </summary>
public class FieldController : MonoBehaviour, ITouchableObject
{
	public enum FIELD_STATE {EMPTY, PLANT, COLLECT, LOST}
	public FIELD_STATE field_state = FIELD_STATE.EMPTY;
	public int id_field = 0;
	public string crop_type = "Wheat";
	public bool b_infected = false;

	public GameObject empty_model;
	public GameObject plant_model;
	public GameObject collect_model;
	public GameObject lost_model;
	public GameObject infection_effect;

	private const float GROWING_TIME = 120f;
	private const float CURE_TIME = 60f;

	private int level = 1;
	// Seconds grown; growth stops while infected.
	private float grown = 0f;
	private float infection_time;
	private GameObject field_status;

	void Start()
	{
		infection_effect.SetActive(false);

		string saved_crop = AppPlayerPrefs.getValue("field_" + id_field + "_crop", AppPlayerPrefs.PARAM_TYPE.INT);
		if (saved_crop != "0")
		{
			crop_type = saved_crop;
		}
		// The stored int is cast straight to FIELD_STATE in the enum's order: 0 EMPTY, 1 PLANT, 2
		// COLLECT, 3 LOST.
		field_state = (FIELD_STATE)int.Parse(AppPlayerPrefs.getValue("field_" + id_field + "_state", AppPlayerPrefs.PARAM_TYPE.INT));
		// The crop also grew while the game was closed.
		grown = int.Parse(AppPlayerPrefs.getValue("field_" + id_field + "_grown", AppPlayerPrefs.PARAM_TYPE.INT)) + MainActivity.getInstance().last_ini_seconds;

		setFieldModel();
		updateInsects();
		// If the saved grown plus the offline seconds already reach GROWING_TIME (e.g. 100 + 30 =
		// 130), Growing skips its loop and the field ripens at once.
		if (field_state == FIELD_STATE.PLANT)
		{
			StartCoroutine(Growing());
		}
	}

	public void setLevel(int build_level)
	{
		level = build_level;
	}

	public int getNumCrops()
	{
		if (field_state == FIELD_STATE.LOST)
		{
			return 0;
		}
		// Level 1 gives 3 crops and level 2 gives 4.
		return 2 + level;
	}

	public void changeStateTo(FIELD_STATE new_state)
	{
		// Read before the state changes: a cleared field is paid what it held.
		int num_crops = getNumCrops();
		// LOST counts as ripe, but getNumCrops gave 0 for it, so clearing a lost field pays
		// nothing.
		bool b_was_ripe = field_state == FIELD_STATE.COLLECT || field_state == FIELD_STATE.LOST;
		bool b_was_infected = b_infected;

		// Ends any running Growing, including the one that called this, so only the one started
		// below for PLANT keeps running.
		StopAllCoroutines();
		field_state = new_state;
		b_infected = false;
		infection_effect.SetActive(false);
		grown = 0f;
		saveField();
		setFieldModel();
		updateInsects();

		if (new_state == FIELD_STATE.PLANT)
		{
			StartCoroutine(Growing());
		}
		else if (field_status != null)
		{
			Destroy(field_status);
		}

		if (new_state == FIELD_STATE.EMPTY && b_was_ripe && num_crops > 0)
		{
			MainActivity.getInstance().addNumObject(crop_type, num_crops);
		}

		if (b_was_infected)
		{
			MainActivity.getInstance().SaneField();
		}
	}

	public void infectField()
	{
		if (field_state == FIELD_STATE.PLANT && !b_infected)
		{
			b_infected = true;
			infection_time = Time.time;
			infection_effect.SetActive(true);
		}
		else if (field_state != FIELD_STATE.PLANT)
		{
			// MainActivity raises the alert for whichever field it picks: the insects go to a growing one.
			foreach (FieldController field in transform.parent.GetComponentsInChildren<FieldController>())
			{
				// The sibling is PLANT and uninfected, so its own call takes the first branch and
				// goes no deeper. With no such sibling, no field is infected.
				if (field.field_state == FIELD_STATE.PLANT && !field.b_infected)
				{
					field.infectField();
					return;
				}
			}
		}
	}

	/// <summary>
	/// Cures an infected field; otherwise shows the time left of a growing one.
	/// </summary>
	public void TouchAction()
	{
		if (b_infected)
		{
			b_infected = false;
			infection_effect.SetActive(false);
			MainActivity.getInstance().SaneField();
		}
		else if (field_state == FIELD_STATE.PLANT && field_status == null)
		{
			// field_status goes back to null once its TimeStatusController destroys itself, so a
			// later tap shows the time again.
			field_status = Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("TimeStatus"));
			field_status.transform.SetParent(GameObject.Find("/Canvas/CombatGUI").transform);
			field_status.GetComponent<TimeStatusController>().parent_GO = gameObject;
			field_status.GetComponent<TimeStatusController>().counter_txt.text = Params.getTime(GROWING_TIME - grown);
		}
	}

	IEnumerator Growing()
	{
		while (grown < GROWING_TIME)
		{
			// CURE_TIME is counted in Time.time from the infection: a field infected at 30 s and
			// not cured by 90 s becomes LOST.
			if (b_infected && Time.time - infection_time >= CURE_TIME)
			{
				changeStateTo(FIELD_STATE.LOST);
				yield break;
			}
			if (field_status != null)
			{
				field_status.GetComponent<TimeStatusController>().counter_txt.text = Params.getTime(GROWING_TIME - grown);
			}
			yield return null;
			// Growth pauses while the field is infected, so a cured field needs that much longer
			// to ripen.
			if (!b_infected)
			{
				grown += Time.deltaTime;
			}
		}
		changeStateTo(FIELD_STATE.COLLECT);
	}

	private void setFieldModel()
	{
		empty_model.SetActive(field_state == FIELD_STATE.EMPTY);
		plant_model.SetActive(field_state == FIELD_STATE.PLANT);
		collect_model.SetActive(field_state == FIELD_STATE.COLLECT);
		lost_model.SetActive(field_state == FIELD_STATE.LOST);
	}

	/// <summary>
	/// Insects come while any field is growing.
	/// </summary>
	private void updateInsects()
	{
		bool b_growing = false;
		foreach (FieldController field in transform.parent.GetComponentsInChildren<FieldController>())
		{
			if (field.field_state == FIELD_STATE.PLANT)
			{
				b_growing = true;
			}
		}
		MainActivity.getInstance().exist_insects = b_growing;
	}

	private void saveField()
	{
		AppPlayerPrefs.recordValue("field_" + id_field + "_state", ((int)field_state).ToString(), AppPlayerPrefs.PARAM_TYPE.INT);
		AppPlayerPrefs.recordValue("field_" + id_field + "_crop", crop_type, AppPlayerPrefs.PARAM_TYPE.INT);
		// grown is stored truncated: 59.7 s is saved as 59.
		AppPlayerPrefs.recordValue("field_" + id_field + "_grown", ((int)grown).ToString(), AppPlayerPrefs.PARAM_TYPE.INT);
	}

	void OnApplicationQuit()
	{
		saveField();
	}

	void OnApplicationPause(bool b_pause)
	{
		if (b_pause)
		{
			saveField();
		}
	}
}
