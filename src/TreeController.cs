/*
 * Drives one tree through growing, young, adult and stump states, saving its state and age under
 * "tree_<id>_" keys. Start launches AddToTreelist, which after one frame registers the tree with
 * TreesManager, reloads its state and age, and schedules the next stage with changeTreeState. Each
 * entry into the adult model starts fruitCoroutine, which keeps growing fruits and later dropping
 * them, and touching an adult tree shakes them loose. Fire leads to TreeCuted two seconds later,
 * which drops wood and turns the tree into a stump or removes it. A layer 4 collider sets
 * b_water_power for a while, which makes the growth and fruit timers run faster.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TreeController : MonoBehaviour , ITouchableObject 
{
	public int id_tree =-1;
	public string tree_type = "Pine1";
	/// <summary>
	/// Seconds of growth, loaded from prefs, advanced each frame while a stage timer runs, and
	/// saved as a whole number on quit or pause.
	/// </summary>
	public float age = 0;
	/// <summary>
	/// When true, the saved state and age choose the starting stage; when false, the tree starts a
	/// full growing timer.
	/// </summary>
	public bool pre_exist = false;
	private bool b_water_power = false;
	public LeanTweenType anim_type = LeanTweenType.easeInElastic;
	public float anim_time = 1.0f;
	public string fruit_name ="nut";

	/// <summary>
	/// Extra seconds added per real second while boosted: both timers move ini_time back by this
	/// and age also gains it, so they run about 11 times as fast.
	/// </summary>
	private float water_power_speed = 10.0f;


	public GameObject young;
	public GameObject adult;
	public GameObject stump;
	public GameObject leaves;
	public GameObject ground_wood;
	public GameObject icon;
	public GameObject CombatGUI;
	public GameObject[] fruits_nodes;


	

	/// <summary>
	/// Young-to-adult duration chosen by fruit_name; it stays 0 for any other fruit name.
	/// </summary>
	private float adult_growing_time; 
	/// <summary>
	/// Captured in Start, this is the target of every scale tween.
	/// </summary>
	private float orig_scale;
	/// <summary>
	/// Number of fruits hanging now, on fruits_nodes 0..num_fruits-1.
	/// </summary>
	private int num_fruits;
	private float ini_wait_time;
	private TreesManager tree_manager;

	/// <summary>
	/// States are saved and loaded as their integer values, so the member order fixes the meaning
	/// of stored states.
	/// </summary>
	public enum TREE_STATE {GROWING=0, YOUNG, ADULT, STUMP, CUTED};
	public TREE_STATE tree_state;

	/// <summary>
	/// Seconds left in the current stage, shown on the status counter.
	/// </summary>
	private float change_state_time;

	public GameObject tree_status;
	public bool b_fruits_enabled = false;
	/// <summary>
	/// Set when the fruit wait is cut short because b_fruits_enabled changed.
	/// </summary>
	private bool b_break = false;

	IEnumerator AddToTreelist()
	{
		yield return new WaitForEndOfFrame();
		
		// Trees under any other parent never load state or start timers.
		if(transform.parent.name == "Trees")
		{
			tree_manager = GameObject.Find("/Planet/Planet_null/Trees/").GetComponent<TreesManager>();

			tree_manager.AddTree(this);

			tree_state = (TREE_STATE)int.Parse(AppPlayerPrefs.getValue("tree_"+id_tree +"_last_state",AppPlayerPrefs.PARAM_TYPE.INT));
			if(fruit_name =="nut")
			{
				adult_growing_time=Params.PINE_GROWING_TO_ADULT_TIME;
			}
			else if(fruit_name =="bellota")
			{
				adult_growing_time=Params.ENCINE_GROWING_TO_ADULT_TIME;
			}
			else if(fruit_name =="berry")
			{
				adult_growing_time=Params.BUST_GROWING_TO_ADULT_TIME;
			}

			age = int.Parse(AppPlayerPrefs.getValue("tree_"+id_tree +"_age",AppPlayerPrefs.PARAM_TYPE.INT));
			// Adds MainActivity.last_ini_seconds, so time between sessions counts toward growth.
			age +=MainActivity.getInstance().last_ini_seconds;
			
			if(pre_exist)
			{
				if(tree_state == TREE_STATE.GROWING)
				{
					// Say TREE_GROWING_TIME is 100 and adult_growing_time is 200: age 350 becomes
					// adult at once, and age 150 becomes young with 200 - (150 - 100) = 150
					// seconds still to go.
					if(age > Params.TREE_GROWING_TIME + adult_growing_time)
					{
						tree_state = TREE_STATE.ADULT;

					}
					else if(age > Params.TREE_GROWING_TIME )
					{
						tree_state = TREE_STATE.YOUNG;
						StartCoroutine(changeTreeState(adult_growing_time -(age - Params.TREE_GROWING_TIME)));
						
					}
					else
					{
						icon.SetActive(true);
						StartCoroutine(changeTreeState(Params.TREE_GROWING_TIME - (age )));
					}
				}
				else if(tree_state == TREE_STATE.YOUNG)
				{
					// Saved adult and stump states are used as they are, with no stage timer.
					if(age > Params.TREE_GROWING_TIME + adult_growing_time)
					{
						tree_state = TREE_STATE.ADULT;
					}
					else
					{
						StartCoroutine(changeTreeState(adult_growing_time -(age - Params.TREE_GROWING_TIME )));
					}
				}
			}
			else
			{
				// A new tree shows its icon and waits the full growing time.
				icon.SetActive(true);
				StartCoroutine(changeTreeState(Params.TREE_GROWING_TIME));
			}
			// Besides showing the model, setTreeModel saves the resolved state.
			setTreeModel();

		}
	}

	void OnApplicationQuit()
	{
		// The cast drops fractions of a second from the saved age.
		AppPlayerPrefs.recordValue("tree_"+id_tree +"_age",((int)age).ToString(),AppPlayerPrefs.PARAM_TYPE.INT);
	}

	void OnApplicationPause(bool b_pause)
	{
		if(b_pause)
		{
			AppPlayerPrefs.recordValue("tree_"+id_tree +"_age",((int)age).ToString(),AppPlayerPrefs.PARAM_TYPE.INT);
		}
	}

	// Use this for initialization
	void Start () 
	{
		StartCoroutine(AddToTreelist());
		orig_scale = transform.localScale.x;

	}

	void OnTriggerEnter(Collider col)
	{
		if(col.gameObject.layer == 11)//fire
		{
			BurnObject();
		}
		else if(col.gameObject.layer == 4)
		{
			// Layer 4 contact starts the growth boost.
			StartCoroutine(WaterPower());
		}
	}

	IEnumerator WaterPower()
	{
		// Ignored while already boosted or as a stump. The particles stop one second before the
		// boost ends so they can fade before the effect is destroyed.
		if(!b_water_power && tree_state!=TREE_STATE.STUMP)
		{
			GameObject effect = Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("Special_effect"));
			effect.transform.SetParent(transform);
			effect.transform.localPosition = new Vector3(0.0f,1.0f,0.0f);
			b_water_power = true;
			yield return new WaitForSeconds(Params.WATER_POWER_TIME-1.0f);
			effect.GetComponent<ParticleSystem>().Stop();
			yield return new WaitForSeconds(1.0f);
			Destroy(effect);
			b_water_power = false;
		}
	}


	/// <summary>
	/// Waits time_to_change seconds of tree time, then moves GROWING to YOUNG and chains a wait of
	/// adult_growing_time, or moves YOUNG to ADULT. While boosted, moving ini_time back makes the
	/// elapsed time grow faster than real time.
	/// </summary>
	IEnumerator changeTreeState(float time_to_change)
	{
		float ini_time = Time.time;
		while(Time.time - ini_time < time_to_change)
		{
			if(b_water_power)
			{
				ini_time -= water_power_speed*Time.deltaTime;
			}
			change_state_time = time_to_change - ( Time.time - ini_time);
			if(tree_status!=null)
			{
				tree_status.GetComponent<TimeStatusController>().counter_txt.text = Params.getTime(change_state_time);
			}
			
			float frame_time = Time.time ;
			yield return new WaitForEndOfFrame();
			// Age gains the real time that passed across the yield, measured before and after it.
			age += Time.time - frame_time;

			if(b_water_power)
			{
				age +=water_power_speed*Time.deltaTime;
			}
		}
		if(tree_state == TREE_STATE.GROWING)
		{
			SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.tree_grow,0.0f,false,0.3f);
			tree_state = TREE_STATE.YOUNG;
			setTreeModel();
			StartCoroutine(changeTreeState(adult_growing_time));
		}
		else if(tree_state == TREE_STATE.YOUNG)
		{
			SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.tree_grow,0.0f,false,0.3f);
			tree_state = TREE_STATE.ADULT;
			// Only the first tree to become adult, tracked by "first_tree_enabled", shows the
			// one-time dialog.
			if(AppPlayerPrefs.getValue("first_tree_enabled",AppPlayerPrefs.PARAM_TYPE.INT) =="0")
			{
				AppPlayerPrefs.recordValue("first_tree_enabled","1",AppPlayerPrefs.PARAM_TYPE.INT);
				MainActivity.getInstance().TypeTextMessage(Language.Get("first_tree","Arco_dialog"),2,0);
			}
			setTreeModel();
		}
	}

	public void TreeCuted()
	{
		// Stops the growth, fruit and boost coroutines before the tree changes form.
		StopAllCoroutines();
		GameObject tree_wood = Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("wood"));
		tree_wood.transform.SetParent(transform);
		// Random.Range with integers excludes the upper bound, so x is 0.5 to 0.9, mirrored to the
		// other side half the time.
		tree_wood.transform.localPosition = new Vector3(Random.Range(5,10)/10.0f,1.0f,0.0f);

		if(Random.Range(0,2) ==0)
		{
			tree_wood.transform.localPosition = new Vector3(-tree_wood.transform.localPosition.x,1.0f,0.0f);
		}

		// Moved up to the grandparent so the wood survives if this tree is destroyed.
		tree_wood.transform.SetParent(transform.parent.parent);
		tree_wood.GetComponent<Rigidbody>().isKinematic = false;
		tree_wood.GetComponent<enableKinematic>().ActiveKinematics();
		SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.wood,0.0f,false,0.2f);

		// A non-berry tree that isn't yet a stump becomes one, dropping 1 wood if it was young,
		// otherwise 3 for nut trees and 5 for others.
		if(tree_state != TREE_STATE.STUMP && fruit_name!="berry")
		{
			TREE_STATE prev_state = tree_state;
			tree_state = TREE_STATE.STUMP;
			leaves.SetActive(true);
			setTreeModel();
			if(prev_state == TREE_STATE.YOUNG)
			{
				tree_wood.GetComponent<PickableData>().quantity = 1;
			}
			else if(fruit_name =="nut")
			{
				tree_wood.GetComponent<PickableData>().quantity = 3;
			}
			else
			{
				tree_wood.GetComponent<PickableData>().quantity = 5;
			}

		}
		else
		{
			// A stump, or any berry bush, is removed: ground_wood is detached and shown, the tree
			// is unregistered, and it drops 3 wood for berries or 2 otherwise.
			ground_wood.SetActive(true);
			ground_wood.transform.SetParent(transform.parent.parent);
			tree_manager.removeTree(this);
			if(fruit_name =="berry")
			{
				tree_wood.GetComponent<PickableData>().quantity = 3;
			}
			else
			{
				tree_wood.GetComponent<PickableData>().quantity = 2;
			}
			Destroy(gameObject);
		}

		
	}

	

	/// <summary>
	/// Hides all three models, saves the state, and shows the one for the current state; GROWING
	/// shows none. A young tree pops up from zero scale and an adult from half scale, but only if
	/// no tween is already running.
	/// </summary>
	private void setTreeModel()
	{
		young.SetActive(false);
		adult.SetActive(false);
		stump.SetActive(false);

		AppPlayerPrefs.recordValue("tree_"+id_tree +"_last_state",((int)tree_state).ToString(),AppPlayerPrefs.PARAM_TYPE.INT);

		if(tree_state == TREE_STATE.YOUNG)
		{
			young.SetActive(true);
			if(!LeanTween.isTweening(gameObject))
			{
				icon.SetActive(false);
				gameObject.transform.localScale = new Vector3(0.0f,0.0f,0.0f);
				LeanTween.scale(gameObject,new Vector3(orig_scale,orig_scale,orig_scale),1.0f).setEase(LeanTweenType.easeInBounce);
			}
		}
		else if(tree_state == TREE_STATE.ADULT)
		{
			adult.SetActive(true);
			if(!LeanTween.isTweening(gameObject))
			{
				gameObject.transform.localScale = new Vector3(orig_scale/2.0f,orig_scale/2.0f,orig_scale/2.0f);
				LeanTween.scale(gameObject,new Vector3(orig_scale,orig_scale,orig_scale),1.0f).setEase(LeanTweenType.easeInBounce);
			}
			
			// Every call in the adult state starts another fruit loop.
			StartCoroutine(fruitCoroutine());

		}
		else if(tree_state == TREE_STATE.STUMP)
		{
			stump.SetActive(true);
		}
		
	}

	/// <summary>
	/// An adult tree is shaken; any other non-stump tree without a status panel gets a TimeStatus
	/// panel under CombatGUI, whose counter changeTreeState then updates.
	/// </summary>
	public void TouchAction()
	{
		Debug.Log("Touch tree");
		if(tree_state == TREE_STATE.ADULT )
		{
			MoveTree();
		}
		else
		if(tree_status == null && tree_state!=TREE_STATE.STUMP )
		{
			if(CombatGUI == null)
			{
				CombatGUI = GameObject.Find("/Canvas/CombatGUI");
			}
			
			tree_status = Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("TimeStatus"));
			tree_status.transform.SetParent(CombatGUI.transform);
			tree_status.GetComponent<TimeStatusController>().parent_GO = gameObject;

		}
	}
	

	public void BurnObject()
	{
		// Growing trees ignore fire; any other state gets a flame effect and is cut two seconds
		// later.
		if(tree_state != TREE_STATE.GROWING )
		{
			Debug.Log("Burn tree");

			GameObject effect = Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("BurnFlame"));
			effect.transform.SetParent(gameObject.transform);
			effect.transform.localEulerAngles = new Vector3(90.0f,0.0f,0.0f);
			effect.transform.localPosition = new Vector3(0.0f,0.72f,0.0f);

			StartCoroutine(waitForTreeCuted());
		}
	}


	IEnumerator waitForTreeCuted()
	{
		yield return new WaitForSeconds(2.0f);
		TreeCuted();
	}

	private void MoveTree()
	{
		if(!LeanTween.isTweening(gameObject))
		{
			
			// Grows by 0.5 and shrinks back once, as one ping-pong loop.
			LeanTween.scale(gameObject,new Vector3(orig_scale+0.5f,orig_scale+0.5f,orig_scale+0.5f),anim_time).setEase(anim_type).setLoopPingPong(1);
		}

		SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.foliage,0.0f,false,0.3f);
		
		StartCoroutine(fruitsFall());
	}

	IEnumerator fruitsFall()
	{
		if(b_fruits_enabled)
		{
			// Fruits are released halfway through the shake animation.
			yield return new WaitForSeconds(anim_time/2.0f);
			
			for(int i=0;i<num_fruits;i++)
			{
				fruits_nodes[i].transform.GetChild(0).GetComponent<BoxCollider>().enabled = true;
				fruits_nodes[i].transform.GetChild(0).GetComponent<Rigidbody>().isKinematic = false;
				fruits_nodes[i].transform.GetChild(0).GetComponent<enableKinematic>().ActiveKinematics();
				// Each fruit is pushed outward from the tree's center with a force of 200 along
				// that direction.
				Vector3 force_vector = (fruits_nodes[i].transform.GetChild(0).position - transform.position).normalized * 200;	
				
				force_vector = new Vector3(Mathf.Clamp(force_vector.x,-200,200),Mathf.Clamp(force_vector.y,-200,200),Mathf.Clamp(force_vector.z,-200,200));
				
				fruits_nodes[i].transform.GetChild(0).GetComponent<Rigidbody>().AddForce(force_vector);
				// Reparenting leaves fruits_nodes empty for the next EnableFruits.
				fruits_nodes[i].transform.GetChild(0).SetParent(transform.parent.parent);
			}
			// Resets the fruit state so fruitCoroutine grows a new batch next.
			num_fruits = 0;
			b_fruits_enabled = false;
		}
	}

	/// <summary>
	/// Loops for good: it waits a random 1..TREE_FRUIT_TIME seconds, a quarter of that while fruits
	/// hang, and a tenth while the "Axe" recipe is locked. When the wait ends, an empty tree grows
	/// fruits and a full one drops them. If b_fruits_enabled changes during the wait, for example
	/// when a shake drops the fruits, the cycle restarts without acting. With a draw of 20, hanging
	/// fruits and no axe, the wait is 20 / 4 / 10 = 0.5 s.
	/// </summary>
	IEnumerator fruitCoroutine()
	{
		while(true)
		{
			float ini_time = Time.time;
			float fruit_time = Random.Range(1.0f,Params.TREE_FRUIT_TIME);
			if(b_fruits_enabled)
			{
				fruit_time /= 4;
			}
			if(!MainActivity.getInstance().checkCraftRecipe("Axe"))
			{
				fruit_time /= 10;
			}
			bool prev_fruit_enable = b_fruits_enabled;
			b_break = false;
			while(Time.time - ini_time < fruit_time)
			{
				if(b_water_power)
				{
					ini_time -= water_power_speed*Time.deltaTime;
				}
				yield return new WaitForEndOfFrame();
				if(prev_fruit_enable != b_fruits_enabled)
				{
					b_break = true;
					break;
				}
				prev_fruit_enable = b_fruits_enabled;
			}
			if(!b_break)
			{
				if(!b_fruits_enabled)
				{
					EnableFruits();	
					b_fruits_enabled = true;
				}
				else
				{
					StartCoroutine(fruitsFall());
				}
			}
			
		}
	}

	private void EnableFruits()
	{
		// The integer bound is exclusive, so 3 nodes give 1 to 3 fruits, filled from node 0.
		num_fruits = Random.Range(1,fruits_nodes.Length+1);
		for(int i=0;i<num_fruits;i++)
		{
			GameObject new_fruit = Instantiate(TemplatesActivity.getInstance().getTemplateGObyName(fruit_name));
			// The collider stays off while the fruit hangs, and fruitsFall enables it.
			new_fruit.GetComponent<BoxCollider>().enabled = false;
			new_fruit.transform.SetParent(fruits_nodes[i].transform) ;
			new_fruit.transform.localEulerAngles = TemplatesActivity.getInstance().getTemplateGObyName(fruit_name).transform.localEulerAngles;
			new_fruit.transform.localPosition = new Vector3(0.0f,0.0f,0.0f);
		}
	}
}
