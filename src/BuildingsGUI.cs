/*
 * Runs the building menu. When it opens, it refuses to open if the build cap is reached, localizes
 * the titles, hides the mine and barn entries once they are built and shrinks the background to
 * match, and unlocks them by Wish count. It then colours each cost and enables each button by what
 * the player can afford. Start fills the campfire and well cost labels from the builds manager's
 * material tables. Evaluate reads the same tables for the campfire, well and bridge but uses fixed
 * mine and barn costs, which buildMine and buildBarn deduct directly instead of going through
 * Build.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuildingsGUI : Gui {

	public Text campfire_mat0;
	
	public Text well_mat0;
	public Text well_mat1;

	public Text bridge_mat0;
	public Text bridge_mat1;

	public Text mine_mat0;
	public Text mine_mat1;
	
	public Text barn_mat0;
	public Text barn_mat1;
	
	/// <summary>
	/// These tints go on the building icon itself; the cost labels use the shared colours from
	/// Params instead.
	/// </summary>
	private Color32 icon_color_enable = new Color32(255, 255, 255, 255);
	private Color32 icon_color_disable = new Color32(255, 109, 109, 255);
	
	public Image campfire_icon;
	public Image well_icon;
	public Image bridge_icon;
	public Image mine_icon;
	public Image barn_icon;
	
	public Text Title;
	public Text campfire_title;
    public Text well_title;
    public Text mine_title;
    public Text barn_title;

	public MineController mine_controller;
	public BarnController barn_controller;

	/// <summary>
	/// Resized in show: it starts 640 wide and loses 120 for each already-built entry it hides.
	/// </summary>
	public RectTransform background;
	public GameObject lock_mine;
	public GameObject lock_barn;
	
	public void show ()
	{
		SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.click,0,false,1);

		// Checked before base.show, so at the cap the menu is never filled in and only the limit
		// message appears.
		if(MainActivity.getInstance().builds_manager.getNumTotalBuilds() >= Params.MAX_NUMBER_BUILDS)
		{
			MainActivity.getInstance().TypeTextMessage(Language.Get( "buildings_limit" , "Arco_dialog" ),0,0);
			hide();
			return;
		}
		
		base.show();

		Title.text = Language.Get( "Buildings" , "Products" ).ToUpper();
		campfire_title.text =  Language.Get( "Campfire" , "Products" );
        well_title.text =  Language.Get( "Well" , "Products" );
        mine_title.text =  Language.Get( "Mine" , "Products" );
        barn_title.text =  Language.Get( "Barn" , "Products" );

        // The width is reset on every opening before the deductions below, so repeated openings
        // don't keep shrinking it. Example: with both mine and barn built, 640 - 120 - 120 = 400.
        background.sizeDelta = new Vector2(640, 238);

        // The mine and barn are tracked by these saved flags; once a flag is "1", the whole entry
        // (the icon's parent) is hidden.
        if (AppPlayerPrefs.getValue("Mine_enabled", AppPlayerPrefs.PARAM_TYPE.INT) == "1")
        {
            mine_icon.transform.parent.gameObject.SetActive(false);
            background.sizeDelta = new Vector2(background.sizeDelta.x - 120, 238);
        }

        if (AppPlayerPrefs.getValue("Barn_enabled", AppPlayerPrefs.PARAM_TYPE.INT) == "1")
        {
            barn_icon.transform.parent.gameObject.SetActive(false);
            background.sizeDelta = new Vector2(background.sizeDelta.x - 120, 238);
        }

        // Wish unlocks use Button.enabled and the lock overlay, which are separate from the
        // interactable flag that Evaluate sets for affordability, so both must allow a click.
        // Below 20 Wish this block is skipped, and the button and lock stay as they were.
        if (MainActivity.getInstance().getNumObject("Wish") >= 20)
        {
            mine_icon.transform.parent.GetComponent<Button>().enabled = true;
            lock_mine.SetActive(false);
        }

        if (MainActivity.getInstance().getNumObject("Wish") >= 40)
        {
            barn_icon.transform.parent.GetComponent<Button>().enabled = true;
            lock_barn.SetActive(false);
        }
		
		// Runs last so affordability reflects the current stock each time the menu opens.
		Evaluate();

	}
	
	public void hide()
	{
		SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.click,0,false,1);
		base.hide();
	}
	
	void Awake()
	{
		base.hide();
	}
	
	void Start()
	{
		// Cost labels are written once at start from the material tables, indexed as [0][k] for
		// the k-th material of the first entry.
		campfire_mat0.text = MainActivity.getInstance().builds_manager.Campfire.materials[0][0].number.ToString();
		well_mat0.text = MainActivity.getInstance().builds_manager.Well.materials[0][0].number.ToString();
		well_mat1.text = MainActivity.getInstance().builds_manager.Well.materials[0][1].number.ToString();

	}

	/// <summary>
	/// id_build is passed through unchanged; the menu closes at once and the build itself is
	/// handled by the character movement.
	/// </summary>
	public void Build(int id_build)
	{	
		MainActivity.getInstance().actions_manager.character_movement.Build(id_build);
		hide();
		
	}
	
	/// <summary>
	/// For each building, all_enabled starts true and any short material clears it; the icon tint
	/// and the button's interactable flag follow the result. Example: wood 25 and metal 8 give the
	/// mine a normal wood label, a disabled metal label, a disabled icon and a non-interactable
	/// button.
	/// </summary>
	void Evaluate()
	{
		// Stock is read once, so all buildings are judged against the same snapshot.
		int wood = MainActivity.getInstance().getNumObject( "Wood" );
		int stone = MainActivity.getInstance().getNumObject( "Stone" );
		int metal = MainActivity.getInstance().getNumObject( "Metal" );
		
		bool all_enabled = true;


		//Campfire
		if(stone < MainActivity.getInstance().builds_manager.Campfire.materials[0][0].number)
		{
			campfire_mat0.color = Params.color_disable;
			all_enabled = false;
		}
		else
		{
			campfire_mat0.color = Params.color_enable;
		}
		
		
		// The campfire depends only on stone, compared with its first material.
		if(!all_enabled)
		{
			campfire_icon.color = icon_color_disable;
			campfire_icon.transform.parent.GetComponent<Button>().interactable = false;
		}
		else
		{
			campfire_icon.color = icon_color_enable;
			campfire_icon.transform.parent.GetComponent<Button>().interactable = true;
		}
		
		//Well

		all_enabled = true;
		
		//wood
		if(wood < MainActivity.getInstance().builds_manager.Well.materials[0][0].number)
		{
			well_mat0.color = Params.color_disable;
			all_enabled = false;
		}
		else
		{
			well_mat0.color = Params.color_enable;
		}
		
		//stone
		if(stone < MainActivity.getInstance().builds_manager.Well.materials[0][1].number)
		{
			well_mat1.color = Params.color_disable;
			all_enabled = false;
		}
		else
		{
			well_mat1.color = Params.color_enable;
		}
		
		
		if(!all_enabled)
		{
			well_icon.color = icon_color_disable;
			well_icon.transform.parent.GetComponent<Button>().interactable = false;
		}
		else
		{
			well_icon.color = icon_color_enable;
			well_icon.transform.parent.GetComponent<Button>().interactable = true;
		}

		//Bridge
		all_enabled = true;
		//wood
		if(wood < MainActivity.getInstance().builds_manager.Bridge.materials[0][0].number)
		{
			bridge_mat0.color = Params.color_disable;
			all_enabled = false;
		}
		else
		{
			bridge_mat0.color = Params.color_enable;
		}
		//stone
		if(stone < MainActivity.getInstance().builds_manager.Bridge.materials[0][1].number)
		{
			bridge_mat1.color = Params.color_disable;
			all_enabled = false;
		}
		else
		{
			bridge_mat1.color = Params.color_enable;
		}
		// Same check as the other buildings, written as conditional expressions.
		bridge_icon.color = all_enabled ? icon_color_enable : icon_color_disable;
		bridge_icon.transform.parent.GetComponent<Button>().interactable = all_enabled;

        //Mine
        all_enabled = true;
        //wood
        if (wood < 20)
        {
            // The fixed thresholds of 20 wood and 10 metal equal the amounts buildMine removes.
            mine_mat0.color = Params.color_disable;
            all_enabled = false;
        }
        else
        {
            mine_mat0.color = Params.color_enable;
        }
        
        //metal
        if (metal < 10)
        {
            mine_mat1.color = Params.color_disable;
            all_enabled = false;
        }
        else
        {
            mine_mat1.color = Params.color_enable;
        }


        if (!all_enabled)
        {
            mine_icon.color = icon_color_disable;
            mine_icon.transform.parent.GetComponent<Button>().interactable = false;
        }
        else
        {
            mine_icon.color = icon_color_enable;
            mine_icon.transform.parent.GetComponent<Button>().interactable = true;
        }
        //BARN
        all_enabled = true;
        //wood
        if (wood < 40)
        {
            // The barn needs 40 wood and 15 metal, the same amounts buildBarn removes.
            barn_mat0.color = Params.color_disable;
            all_enabled = false;
        }
        else
        {
            barn_mat0.color = Params.color_enable;
        }

        //metal
        if (metal < 15)
        {
            barn_mat1.color = Params.color_disable;
            all_enabled = false;
        }
        else
        {
            barn_mat1.color = Params.color_enable;
        }


        if (!all_enabled)
        {
            barn_icon.color = icon_color_disable;
            barn_icon.transform.parent.GetComponent<Button>().interactable = false;
        }
        else
        {
            barn_icon.color = icon_color_enable;
            barn_icon.transform.parent.GetComponent<Button>().interactable = true;
        }
    }
	
	/// <summary>
	/// Bypasses Build: the mine is enabled at once and its fixed cost is taken straight from the
	/// inventory. Its button is interactable when Evaluate found at least 20 wood and 10 metal.
	/// </summary>
	public void buildMine()
	{
        mine_controller.enableMine();
        
        MainActivity.getInstance().TypeTextMessage(Language.Get( "mine_enable" , "Arco_dialog" ),2,0);

        MainActivity.getInstance().removeNumObject("Wood",20);
        MainActivity.getInstance().removeNumObject("Metal", 10);

        Analytics.GetInstance().SendEvent("Build", "Mine");

		hide();
	}

    /// <summary>
    /// Same flow as buildMine, for the barn, with 40 wood and 15 metal.
    /// </summary>
    public void buildBarn()
	{
        barn_controller.enableBarn();

        MainActivity.getInstance().TypeTextMessage(Language.Get("barn_enable", "Arco_dialog"), 2, 0);

        MainActivity.getInstance().removeNumObject("Wood", 40);
        MainActivity.getInstance().removeNumObject("Metal", 15);

        Analytics.GetInstance().SendEvent("Build", "Barn");

		hide();
	}
}
