/*
 * Shows one action panel at a time over the game. showAction hides every panel and then either
 * pays a find straight away (loot, seeds, a mineral) or fills a panel whose button calls
 * upgradeBuild, takeWaterBucket or watchVideo. The fields reward_crop_type and reward_crop_num
 * must be set before showAction(CROP_REWARD), since both the panel and the video result read them.
 * well is set only by the GET_WATER_BUCKET branch, so takeWaterBucket depends on that branch
 * having run first. Every close goes through hide, which plays a click and hides all panels.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using System.Collections.Generic;

/// <summary>
/// Action panels over the game: finds handed to the player (raid loot, seeds, minerals), the
/// crop reward video, a building's upgrade and the well's bucket. One panel shows at a time.
/// </summary>
public class ActionsGUI : MonoBehaviour
{
	public enum ACTION_TYPE { ENEMIES_LOOT, CROP_REWARD, SEEDS_FOUND, MINERALS_FOUND, UPDATE, GET_WATER_BUCKET }

	/// <summary>
	/// Shown by the CROP_REWARD panel and paid by HandleShowResult, so it must hold the harvest
	/// until the video ends.
	/// </summary>
	public string reward_crop_type;
	public int reward_crop_num;

	public GameObject enemies_loot_panel;
	public Text loot_coins_text;
	public Text loot_crystals_text;

	public GameObject crop_reward_panel;
	public Image crop_reward_icon;
	public Text crop_reward_text;

	public GameObject seeds_found_panel;
	public Image seeds_icon;
	public Text seeds_text;

	public GameObject minerals_found_panel;
	public Image minerals_icon;
	public Text minerals_text;

	public GameObject update_panel;
	public Text update_title;
	/// <summary>
	/// Four slots, so a level cost with more than four materials shows only its first four.
	/// </summary>
	public Image[] update_icons = new Image[4];
	public Text[] update_numbers = new Text[4];
	public Text max_level_text;
	public GameObject update_btn;

	public GameObject water_bucket_panel;
	public Text water_text;

	// Loot per hero level.
	private const int LOOT_COINS = 20;
	private const int LOOT_CRYSTALS = 2;
	// Repeats weigh the draw: Metal is three times as likely as Gold_Stone.
	private string[] minerals = { "Metal", "Metal", "Metal", "Silver_Stone", "Silver_Stone", "Gold_Stone" };

	/// <summary>
	/// Assigned in showAction for GET_WATER_BUCKET and read by takeWaterBucket.
	/// </summary>
	private WellController well;

	void Awake()
	{
		hidePanels();
	}

	void hidePanels()
	{
		enemies_loot_panel.SetActive(false);
		crop_reward_panel.SetActive(false);
		seeds_found_panel.SetActive(false);
		minerals_found_panel.SetActive(false);
		update_panel.SetActive(false);
		water_bucket_panel.SetActive(false);
	}

	public void showAction(ACTION_TYPE action_type)
	{
		hidePanels();
		MainActivity main = MainActivity.getInstance();

		if (action_type == ACTION_TYPE.ENEMIES_LOOT)
		{
			// A level of 0 counts as 1. For example, level 3 pays 60 coins and 6 crystals, and
			// level 0 pays 20 and 2.
			int level = Mathf.Max(1, main.getNumObject("LEVEL"));
			main.addNumObject("Coin", LOOT_COINS * level);
			main.addNumObject("Crystal", LOOT_CRYSTALS * level);
			loot_coins_text.text = "+" + LOOT_COINS * level;
			loot_crystals_text.text = "+" + LOOT_CRYSTALS * level;
			enemies_loot_panel.SetActive(true);
		}
		else if (action_type == ACTION_TYPE.CROP_REWARD)
		{
			// Nothing is paid here; the harvest is given again only when a rewarded video
			// finishes.
			crop_reward_icon.sprite = main.main_GUI.getIcon(reward_crop_type);
			crop_reward_text.text = "+" + reward_crop_num;
			crop_reward_panel.SetActive(true);
		}
		else if (action_type == ACTION_TYPE.SEEDS_FOUND)
		{
			// The integer Random.Range excludes its upper bound, so this picks any crop key and
			// gives between 1 and 3 seeds.
			string key = SeedsGUI.crop_keys[Random.Range(0, SeedsGUI.crop_keys.Length)];
			int n = Random.Range(1, 4);
			main.addNumObject(key, n);
			seeds_icon.sprite = main.main_GUI.getIcon(key);
			seeds_text.text = "+" + n;
			seeds_found_panel.SetActive(true);
		}
		else if (action_type == ACTION_TYPE.MINERALS_FOUND)
		{
			string key = minerals[Random.Range(0, minerals.Length)];
			main.addNumObject(key, 1);
			minerals_icon.sprite = main.main_GUI.getIcon(key);
			minerals_text.text = "+1";
			minerals_found_panel.SetActive(true);
		}
		else if (action_type == ACTION_TYPE.UPDATE)
		{
			// The selected object must carry a BuildController.
			showUpdate(main.actions_manager.selected_GO.GetComponent<BuildController>());
		}
		else if (action_type == ACTION_TYPE.GET_WATER_BUCKET)
		{
			well = main.actions_manager.selected_GO.GetComponent<WellController>();
			water_text.text = well.current_water_buckets.ToString();
			water_bucket_panel.SetActive(true);
		}
	}

	/// <summary>
	/// Lists the cost of the next level: materials[build_level] raises build_level by one.
	/// </summary>
	void showUpdate(BuildController build)
	{
		// Opening a House upgrade records the first_house flag and hides the tutorial hand.
		if (build.build_type == "House")
		{
			AppPlayerPrefs.recordValue("first_house", "1", AppPlayerPrefs.PARAM_TYPE.INT);
			MainActivity.getInstance().actions_manager.GetComponent<Main>().house_hand_tuto.SetActive(false);
		}

		List<List<Mat>> materials = MainActivity.getInstance().builds_manager.getBuild(build.build_type).materials;
		// For example, Well has three cost lists, so at build_level 3 it is at max level: the
		// button hides and no icons show.
		bool b_max_level = build.build_level >= materials.Count;
		update_title.text = Language.Get(build.build_type, "Products").ToUpper() + " LV " + build.build_level;
		max_level_text.gameObject.SetActive(b_max_level);
		max_level_text.text = Language.Get("max_level", "General");
		update_btn.SetActive(!b_max_level);

		for (int i = 0; i < update_icons.Length; i++)
		{
			// b_max_level is tested first, so materials[build_level] is never indexed past its
			// end.
			bool b_used = !b_max_level && i < materials[build.build_level].Count;
			update_icons[i].gameObject.SetActive(b_used);
			update_numbers[i].gameObject.SetActive(b_used);
			if (b_used)
			{
				Mat mat = materials[build.build_level][i];
				update_icons[i].sprite = MainActivity.getInstance().main_GUI.getIcon(mat.key);
				update_numbers[i].text = mat.number.ToString();
				// The count turns the disable colour while the player holds less than the cost.
				update_numbers[i].color = MainActivity.getInstance().getNumObject(mat.key) < mat.number ? Params.color_disable : Params.color_enable;
			}
		}
		update_panel.SetActive(true);
	}

	public void upgradeBuild()
	{
		// A tap elsewhere since the panel opened changed the selection.
		GameObject selected = MainActivity.getInstance().actions_manager.selected_GO;
		// The implicit bool of a Unity object is false for a destroyed object as well as for null.
		BuildController build = selected ? selected.GetComponent<BuildController>() : null;
		if (build == null)
		{
			hide();
			return;
		}
		List<List<Mat>> materials = MainActivity.getInstance().builds_manager.getBuild(build.build_type).materials;
		// At max level this returns without hiding the panel.
		if (build.build_level >= materials.Count) return;

		// Every material is checked before UpdateBuild, so one missing material stops the upgrade
		// and closes the panel.
		foreach (Mat mat in materials[build.build_level])
		{
			if (MainActivity.getInstance().getNumObject(mat.key) < mat.number)
			{
				MainActivity.getInstance().TypeTextMessage(Language.Get("no_materials", "Arco_dialog"), 1, 0);
				hide();
				return;
			}
		}
		MainActivity.getInstance().actions_manager.character_movement.UpdateBuild();
		hide();
	}

	public void takeWaterBucket()
	{
		// An empty well shows a message and selects no tool; the panel closes either way.
		if (well.current_water_buckets > 0)
		{
			well.TakeWaterBucket();
			GameObject.Find("/Canvas/ToolsGUI").GetComponent<ToolsGUI>().selectTool(9);
		}
		else
		{
			MainActivity.getInstance().TypeTextMessage(Language.Get("empty_well", "Arco_dialog"), 0, 0);
		}
		hide();
	}

	/// <summary>
	/// The crop reward's video button: a finished view pays the harvest once more.
	/// </summary>
	public void watchVideo()
	{
		// HandleShowResult receives the result of the ad once it ends.
		Advertisement.Show("rewardedVideo", new ShowOptions { resultCallback = HandleShowResult });
		Analytics.GetInstance().SendEvent("Monetization", "crop_video");
	}

	void HandleShowResult(ShowResult result)
	{
		// A skipped or failed video pays nothing but still closes the panel.
		if (result == ShowResult.Finished)
		{
			MainActivity.getInstance().addNumObject(reward_crop_type, reward_crop_num);
		}
		hide();
	}

	public void hide()
	{
		// This click also sounds after an upgrade, a bucket or a video.
		SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.click, 0f, false, 1f);
		hidePanels();
	}
}
