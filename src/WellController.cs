/*
 * Tracks a well's water buckets, capped by building level at 3, 5 or 10, and saves them under
 * "Well_<id>_waterBuckets". Start loads the saved count in place of the default. When the selected
 * well is touched by the character, it opens the upgrade GUI or the bucket GUI depending on the
 * tool. A layer 4 collider refills one bucket per second while it stays, and every change is
 * clamped to the cap and saved.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WellController : MonoBehaviour 
{
	private bool b_water = false;
	/// <summary>
	/// Counts refill loops; each loop keeps its own number and stops once a newer one starts.
	/// </summary>
	private int refill_loops = 0;
	public int current_water_buckets = 10;	
	/// <summary>
	/// Indexed by build_level - 1.
	/// </summary>
	public int[] max_water_buckets = {3,5,10};

	void OnTriggerEnter(Collider col)
	{
		if(col.gameObject.name =="Character" && MainActivity.getInstance().actions_manager.selected_GO == gameObject)
		{
			// Tool 4 offers the upgrade action; any other tool offers taking a bucket.
			if(MainActivity.getInstance().tool_selected ==4)
			{
				MainActivity.getInstance().showActionGUI(ActionsGUI.ACTION_TYPE.UPDATE);
			}
			else
			{
				MainActivity.getInstance().showActionGUI(ActionsGUI.ACTION_TYPE.GET_WATER_BUCKET);
			}
			
		}
		else if(col.gameObject.layer == 4)
		{
			StartCoroutine(WaterForWell(col.gameObject));
		}
	}

	void OnTriggerExit(Collider col)
	{	
		if(col.gameObject.layer ==4)
		{
			// Clearing the flag ends the running refill loop at its next check.
			b_water = false;
		}
		
	}

	IEnumerator WaterForWell(GameObject water)
	{
		if(!b_water)
		{
			WishActivity.getInstance().updateCondition(1,11,1);
			b_water = true;
			int refill_loop = ++refill_loops;
			GameObject effect = Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("Special_effect"));
			effect.transform.SetParent(transform);
			effect.transform.localPosition = new Vector3(0.0f,1.0f,0.0f);
			// Adds one bucket per second until the water leaves, is destroyed or is deactivated, or
			// water coming back starts a newer loop; the count stays clamped at the level cap.
			while(b_water && water!=null && water.activeSelf && refill_loop == refill_loops)
			{
				yield return new WaitForSeconds(1.0f);
				GiveWaterBucket();
			}
			Destroy(effect);
			// Only the newest loop clears b_water, so an older loop finishing can't cancel a
			// refill that is still running.
			if(refill_loop == refill_loops)
				b_water = false;
		}
	}

	void Start()
	{
		current_water_buckets = int.Parse(AppPlayerPrefs.getValue("Well_"+gameObject.GetComponent<BuildController>().id_build+"_waterBuckets",AppPlayerPrefs.PARAM_TYPE.INT));
	}

	public void TakeWaterBucket()
	{
		current_water_buckets -=1;
		// The count never drops below zero: at level 1, 0 - 1 clamps to 0.
		current_water_buckets = Mathf.Clamp(current_water_buckets ,0,max_water_buckets[gameObject.GetComponent<BuildController>().build_level-1]);
		AppPlayerPrefs.recordValue("Well_"+gameObject.GetComponent<BuildController>().id_build+"_waterBuckets",current_water_buckets.ToString(),AppPlayerPrefs.PARAM_TYPE.INT);
		SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.take_water,0.0f,false,0.1f);
	}

	public void GiveWaterBucket()
	{
		current_water_buckets +=1;
		// At level 1, 3 + 1 clamps back to the cap of 3.
		current_water_buckets = Mathf.Clamp(current_water_buckets ,0,max_water_buckets[gameObject.GetComponent<BuildController>().build_level-1]);
		AppPlayerPrefs.recordValue("Well_"+gameObject.GetComponent<BuildController>().id_build+"_waterBuckets",current_water_buckets.ToString(),AppPlayerPrefs.PARAM_TYPE.INT);
	}

	public void RestoreWaterBuckets()
	{
		// Fills the well to the cap for its current level.
		current_water_buckets = max_water_buckets[gameObject.GetComponent<BuildController>().build_level-1];
		AppPlayerPrefs.recordValue("Well_"+gameObject.GetComponent<BuildController>().id_build+"_waterBuckets",current_water_buckets.ToString(),AppPlayerPrefs.PARAM_TYPE.INT);
	}
}
