/*
 * Registers a building with the BuildsManager once it sits under an object named "Builds", shows
 * the model for its level, and handles upgrades and demolition. Start waits one frame before
 * registering, and that registration is what sets builds_manager, which Destroy later uses.
 * UpdateBuilding raises the level, saves it under "build_<id>_level", awards experience, refreshes
 * the model, and then unlocks recipes or reports wish conditions according to build_type and the
 * new level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BuildController : MonoBehaviour 
{
	/// <summary>
	/// One model per level, indexed by build_level - 1, so level 1 shows element 0.
	/// </summary>
	public GameObject[] model_levels;

	private BuildsManager builds_manager;


	/// <summary>
	/// Part of the saved keys "build_&lt;id&gt;_level" and the well's
	/// "Well_&lt;id&gt;_waterBuckets".
	/// </summary>
	public int id_build =-1;
	public string build_type = "Well";
	public int build_level = 1;
	public int PV =100;

	// Use this for initialization
	void Start () 
	{
		StartCoroutine(AddToBuildlist());
	}

	IEnumerator AddToBuildlist()
	{
		// Waiting to the end of the first frame lets parenting settle before the parent's name is
		// checked.
		yield return new WaitForEndOfFrame();
		
		// Buildings under any other parent are not registered, get no model set, and keep
		// builds_manager null.
		if(transform.parent.name == "Builds")
		{
			builds_manager = GameObject.Find("/Planet/Planet_null/Builds/").GetComponent<BuildsManager>();

			builds_manager.AddBuild(this);

			setBuildModel();

		}
	}

	/// <summary>
	/// Hides every level model and then shows the one for build_level, which must lie in
	/// 1..model_levels.Length; for example, level 2 with three models activates only element 1.
	/// </summary>
	private void setBuildModel()
	{
		for(int i=0;i< model_levels.Length;i++)
		{ 
			model_levels[i].SetActive(false);
		}
		if(model_levels.Length>0)
		{
			model_levels[build_level-1].SetActive(true);
		}

		if(build_type =="House")
		{
			// Copies the active level model's collider size and center onto the house's own
			// BoxCollider so the hit area follows the visible model.
			gameObject.GetComponent<BoxCollider>().size =  model_levels[build_level-1].GetComponent<BoxCollider>().size;
			gameObject.GetComponent<BoxCollider>().center = model_levels[build_level-1].GetComponent<BoxCollider>().center;
		}

		if(build_type =="Field")
		{
			GetComponent<FieldController>().setLevel(build_level);
		}
	}

	public void UpdateBuilding()
	{
		// The level is raised and saved before setBuildModel runs, so the new model is shown and a
		// restart loads the new level.
		build_level +=1;
		AppPlayerPrefs.recordValue("build_"+id_build+"_level",build_level.ToString(),AppPlayerPrefs.PARAM_TYPE.INT);
		Params.increaseExp(Params.BUILDING_ACTION_EXP);
		setBuildModel();
		// Houses unlock recipes only on reaching levels 2, 3 or 4, while fields, wells and altars
		// report their wish condition on every upgrade.
		if(build_type == "House")
		{
			if(build_level==2)
			{
				MainActivity.getInstance().enableCraftRecipe("Fishing_Rod");
				MainActivity.getInstance().enableCraftRecipe("Thread");
				MainActivity.getInstance().enableCraftRecipe("Crystal_bottle");
				MainActivity.getInstance().setNumObject("Merchant_enabled",1);
				WishActivity.getInstance().updateCondition(0,4,1);
			}
			else if(build_level==3)
			{
				MainActivity.getInstance().enableCraftRecipe("Fabric");
				MainActivity.getInstance().enableCraftRecipe("Cheese");
				MainActivity.getInstance().enableCraftRecipe("Oil");
				MainActivity.getInstance().enableCraftRecipe("Bread");
				MainActivity.getInstance().enableCraftRecipe("Soup");
				WishActivity.getInstance().updateCondition(0,14,1);
			}
			else if(build_level==4)
			{
				MainActivity.getInstance().enableCraftRecipe("Gold");
				MainActivity.getInstance().enableCraftRecipe("Silver");
				WishActivity.getInstance().updateCondition(0,25,1);
			}
		}
		else if(build_type == "Field")
		{
			WishActivity.getInstance().updateCondition(0,9,1);
		}
		else if(build_type == "Well")
		{
			WishActivity.getInstance().updateCondition(0,12,1);
		}
		else if(build_type == "Altar")
		{
			WishActivity.getInstance().updateCondition(0,21,1);
		}
	}

	public void Destroy()
	{
		builds_manager.removeBuild(this);
		// The effect is placed relative to the building and then reparented to the manager, so it
		// outlives the building.
		GameObject destroy_effect = Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("destroyBuild"));
		destroy_effect.transform.SetParent(transform) ;
		destroy_effect.transform.localPosition = new Vector3(0.0f,0.3f,0.0f);
		destroy_effect.transform.localEulerAngles = new Vector3(0.0f,0.0f,0.0f);
		destroy_effect.transform.SetParent(builds_manager.transform);
		SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.rock_drop,0.0f,false,0.2f);
		// With an argument, this call binds to the inherited Object.Destroy rather than to this
		// parameterless method.
		Destroy(gameObject);
	}
	
}
