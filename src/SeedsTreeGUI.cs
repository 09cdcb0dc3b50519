/*
 * Runs the seed picker for planting trees. Awake caches each seed slot and its counter from the
 * second child's children, skipping that container's first child. show refreshes the slots from
 * inventory, then closes with a message at the tree cap, when no seeds are held, or when the wells
 * can't support another tree; otherwise it labels the seeds. Choosing a seed passes its id to the
 * character's planting.
 */
using UnityEngine;
using UnityEngine.UI;

public class SeedsTreeGUI : Gui {
	
	/// <summary>
	/// Slot i shows the count of objects_keys[i], so the layout must have no more slots than there
	/// are keys.
	/// </summary>
	string[] objects_keys = {"Pinion","Acorn","Berry"};
	
	//Inventario
	private GameObject[] layout_objects;
	private Text[] objects_counter;
	
	public RectTransform background_panel;
	public GridLayoutGroup layout;
	private float padding = 20;
	public Text Title;
	public Text[] seeds_names;
	
	private int num_active_elements;
	
	public void show ()
	{
		SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.click,0,false,1);
		MainActivity.getInstance().main_GUI.tuto_plant_hand.SetActive(false);

		base.show();
		
		// Runs before the checks because the no-seeds test reads the num_active_elements it sets.
		UpdateLayoutObjects();
		
		if(MainActivity.getInstance().trees_manager.getNumTotalTrees() >= Params.MAX_NUMBER_TREES)
		{
			MainActivity.getInstance().TypeTextMessage(Language.Get( "trees_limit" , "Arco_dialog" ),0,0);
			hide();
			return;
		}
		
		if(num_active_elements == 0)
		{
			MainActivity.getInstance().TypeTextMessage(Language.Get( "no_seeds" , "Arco_dialog" ),0,0);
			hide();
			return;
		}
		
		//A well is required for each group of trees
		if(MainActivity.getInstance().trees_manager.getNumTotalTrees() >= (MainActivity.getInstance().builds_manager.num_Well+1)*Params.TREES_WELL_RELATION)
		{
			// Each well allows one more group of TREES_WELL_RELATION trees beyond the first.
			// Example: if the relation were 5, one well would stop planting at (1+1)*5 = 10 trees.
			MainActivity.getInstance().TypeTextMessage(Language.Get( "another_well2" , "Arco_dialog" ),0,0);
			hide();
			return;
		}

		Title.text = Language.Get( "Seeds" , "Products" ).ToUpper();
		for(int i = 0; i < objects_keys.Length ; i++)
		{
			seeds_names[i].text = Language.Get( objects_keys[i] , "Products" );
		}
		
	}
	
	public void hide()
	{
		SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.click,0,false,1);
		base.hide();
	}
	
	void Awake()
	{
		// Minus one because child 0 of that container isn't a slot.
		layout_objects = new GameObject[transform.GetChild(1).childCount-1];
		objects_counter = new Text[layout_objects.Length];
		
		for(int i = 0; i <layout_objects.Length ; i++)
		{
			layout_objects[i] = transform.GetChild(1).GetChild(i+1).gameObject;
			objects_counter[i] = transform.GetChild(1).GetChild(i+1).GetChild(2).GetChild(0).GetComponent<Text>();
			
		}
		
		base.hide();
	}
	
	void UpdateLayoutObjects()
	{
		num_active_elements = 0;
		for(int i = 0 ; i < layout_objects.Length ; i++)
		{
			int n = MainActivity.getInstance().getNumObject(objects_keys[i]);
			
			// Seed types with a count of zero are hidden rather than shown with 0.
			if(n == 0)
			{
				layout_objects[i].SetActive(false);
			}
			else
			{
				layout_objects[i].SetActive(true);
				objects_counter[i].text = n.ToString();
				
				num_active_elements ++;
			}
		}
	}
	
	public void plantTree(int id_tree)
	{
		MainActivity.getInstance().actions_manager.character_movement.plantTree(id_tree);
		hide();
	}
}
