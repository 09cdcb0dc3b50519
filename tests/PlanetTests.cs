using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 5-10 on the planet: taps and walking, picking up, trees, rocks and crystals, fields, planting
/// trees; then the rules they rest on.
/// </summary>
public class PlanetTests : GameTest
{
	const string P = "/Planet/Planet_null/";

	static Character Hero
	{
		get { return Main.actions_manager.character_movement; }
	}

	// What Arco says, once typed out.
	static string Said()
	{
		Run("wait 1");
		return Main.main_GUI.dialog_text.text;
	}

	static T Get<T>(string path)
	{
		return GameObject.Find(path).GetComponent<T>();
	}

	// Lets the hero walk until he stops (at the spot, or on reaching the tapped object).
	static void Walk()
	{
		for (int i = 0; i < 40 && Hero.b_movement; i++)
		{
			Run("wait 0.25");
		}
	}

	static void Tool(int n)
	{
		Run("press /Canvas/ToolsGUI ToolsGUI selectTool " + n);
	}

	// Job 5: a tap walks the hero (not to his own feet), a tapped object is acted on when reached,
	// an unselected hero leaves taps to touch elements; selecting zooms in, unselecting out.
	[Fact]
	public void TapsWalkTheHeroAndActOnArrival()
	{
		Play();
		Assert.True(Vector3.Distance(Camera.main.transform.position, Hero.transform.position) < 10f);
		Vector3 start = Hero.transform.position;
		TapGround(0.3f, 0f);
		Run("wait 0.5");
		Assert.Equal(start, Hero.transform.position);
		Vector3 point = TapGround(0f, -4f);
		Assert.True(Hero.b_movement);
		Walk();
		Assert.True(Vector3.Distance(Hero.transform.position, point) < 0.5f);

		Run("tap " + P + "Trees/Pine1");
		Assert.Null(GameObject.Find("/Canvas/CombatGUI/TimeStatus(Clone)"));
		Walk();
		Assert.True(Vector3.Distance(Hero.transform.position, GameObject.Find(P + "Trees/Pine1").transform.position) < 2f);
		Assert.NotNull(GameObject.Find("/Canvas/CombatGUI/TimeStatus(Clone)"));

		Run("press " + P + "Character Character UnSelectCharacter");
		Assert.False(Main.actions_manager.b_character_selected);
		Assert.Equal(new Vector3(0f, 0f, -3f * Scenery.R), Camera.main.transform.position);
		Run("wait 4");
		Assert.Null(GameObject.Find("/Canvas/CombatGUI/TimeStatus(Clone)"));
		Vector3 at = Hero.transform.position;
		Run("tap " + P + "Trees/Bush");
		Run("wait 1");
		Assert.Equal(at, Hero.transform.position);
		Assert.NotNull(GameObject.Find("/Canvas/CombatGUI/TimeStatus(Clone)"));
		Run("press " + P + "Character Character SelectCharacter");
		Assert.True(Vector3.Distance(Camera.main.transform.position, Hero.transform.position) < 10f);
		Assert.Equal(0, Debug.ErrorCount);
	}

	// Job 6: a pickable reached is counted, gone, unlocks the axe (Pinion) and counts for the current wish.
	[Fact]
	public void PickingUpCountsAndUnlocksTheAxe()
	{
		AppPlayerPrefs.recordValue("wish_2_current", "3", AppPlayerPrefs.PARAM_TYPE.INT);
		Play();
		Run("tap " + P + "Wood1");
		Walk();
		Run("wait 1");
		Assert.Null(GameObject.Find(P + "Wood1"));
		Assert.Equal(9, Main.getNumObject("Wood"));
		Assert.Equal(3, WishActivity.getInstance().types_current_wish_counter[2]);
		Assert.Equal("0", Pref("Axe_enabled"));
		Run("tap " + P + "Pinion1");
		Walk();
		Run("wait 1");
		Assert.Null(GameObject.Find(P + "Pinion1"));
		Assert.Equal(3, Main.getNumObject("Pinion"));
		Assert.Equal("1", Pref("Axe_enabled"));
		Assert.Equal("Axe", Main.main_GUI.GetComponentInChildren<RecipeNotifyController>().recipe_icon.sprite.name);

		// The hero dies while picking up; back on his feet he picks up again.
		Run("tap " + P + "Champignon1");
		Walk();
		Hero.damageCharacter(2000);
		Run("wait 13");

		// The planet holds what the gathering wishes ask for: three champignons, then three mushrooms.
		foreach (string key in new[] { "Champignon", "Mushroom" })
		{
			WishActivity.getInstance().types_current_wish[2] = key == "Champignon" ? 4 : 16;
			WishActivity.getInstance().types_current_wish_counter[2] = 0;
			for (int i = 1; i <= 3; i++)
			{
				Run("tap " + P + key + i);
				Walk();
				Run("wait 1");
			}
			Assert.Equal(3, WishActivity.getInstance().types_current_wish_counter[2]);
		}
		Assert.Equal(0, Debug.ErrorCount);
	}

	// Job 7: a tree grows young then adult, shows its time left when young, shakes its fruit down as
	// an adult; the axe leaves a stump and 3 wood, a second cut clears it for good.
	[Fact]
	public void TreesGrowShakeAndFallToTheAxe()
	{
		Play();
		// The pinion teaches the axe (and fruit grows slower from then on).
		Run("tap " + P + "Pinion1");
		Walk();
		TreeController pine = Get<TreeController>(P + "Trees/Pine1");
		Assert.Equal(TreeController.TREE_STATE.GROWING, pine.tree_state);
		Run("wait 60");
		Assert.Equal(TreeController.TREE_STATE.YOUNG, pine.tree_state);
		Assert.True(pine.young.activeSelf);
		Run("tap " + P + "Trees/Pine1");
		Walk();
		Assert.StartsWith("1:", Get<TimeStatusController>("/Canvas/CombatGUI/TimeStatus(Clone)").counter_txt.text);

		Run("wait 120");
		Assert.Equal(TreeController.TREE_STATE.ADULT, pine.tree_state);
		Assert.True(pine.adult.activeSelf);
		Assert.Equal("2", Pref("tree_" + pine.id_tree + "_last_state"));
		for (int i = 0; i < 70 && !pine.b_fruits_enabled; i++)
		{
			Run("wait 1");
		}
		Assert.NotEqual(0, pine.fruits_nodes[0].transform.childCount);
		Run("tap " + P + "Trees/Pine1");
		Run("wait 0.1");
		Assert.True(LeanTween.isTweening(pine.gameObject));
		Run("wait 1");
		Assert.Equal(0, pine.fruits_nodes[0].transform.childCount);
		Assert.NotNull(GameObject.Find(P + "nut(Clone)"));
		Assert.True(Main.GravityController.activeSelf);

		Tool(2);
		int exp = Main.getNumObject("EXP_POINTS");
		Run("tap " + P + "Trees/Pine1");
		Run("wait 5");
		Assert.Equal(TreeController.TREE_STATE.STUMP, pine.tree_state);
		Assert.True(pine.stump.activeSelf);
		Assert.Equal(3, Get<PickableData>(P + "wood(Clone)").quantity);
		Assert.Equal(exp + Params.CRAFTING_ACTION_EXP, Main.getNumObject("EXP_POINTS"));
		Run("tap " + P + "Trees/Pine1");
		Run("wait 5");
		Assert.Null(GameObject.Find(P + "Trees/Pine1"));
		Assert.Equal("1", Pref("tree_" + pine.id_tree + "_removed"));
		Assert.Equal(2, Main.trees_manager.getNumTotalTrees());
		Assert.Equal(0, Debug.ErrorCount);

		Relaunch();
		Play();
		Assert.Null(GameObject.Find(P + "Trees/Pine1"));
	}

	// Job 8: the hammer breaks a rock for 3 stones; a crystal needs a hammer above level 1, then the
	// unique rock gives what it has left and a meteor's crystal gives 3 and is used up.
	[Fact]
	public void TheHammerBreaksRocksAndCrystals()
	{
		Play();
		// Learned with the first crop; level 2 is crafted.
		AppPlayerPrefs.recordValue("Hammer_enabled", "1", AppPlayerPrefs.PARAM_TYPE.INT);
		Tool(4);
		Run("tap " + P + "Rock1");
		Walk();
		Run("wait 5");
		Assert.Equal(8, Main.getNumObject("Stone"));

		Run("tap " + P + "CrystalUnique");
		Walk();
		Assert.Equal("I need a better hammer to break this.", Said());
		Assert.Equal(0, Main.getNumObject("Crystal"));

		AppPlayerPrefs.recordValue("Hammer_level", "2", AppPlayerPrefs.PARAM_TYPE.INT);
		Main.setNumObject("Crystal_Unique_Rock", 2);
		Run("tap " + P + "CrystalUnique");
		Run("wait 3");
		Assert.Equal(2, Main.getNumObject("Crystal"));
		Assert.Equal(0, Main.getNumObject("Crystal_Unique_Rock"));
		Assert.Equal("1", Pref("Staff_enabled"));

		for (int i = 0; i < 60 && GameObject.Find("/Weather/Meteo") == null; i++)
		{
			Run("wait 10");
		}
		Run("wait 4");
		Run("tap /Weather/Meteo/MeteoCrystal");
		Walk();
		Run("wait 3");
		Assert.Equal(5, Main.getNumObject("Crystal"));
		Assert.Null(GameObject.Find("/Weather/Meteo/MeteoCrystal"));
		Assert.Equal(0, Debug.ErrorCount);
	}

	// Job 9: the hoe opens the seeds on an empty field; the seed planted grows to harvest, which pays
	// the crops; an infested field holds the alert until cured, and uncured it is lost (no crops).
	[Fact]
	public void FieldsArePlantedHarvestedAndCured()
	{
		Play();
		FieldController field = Get<FieldController>(P + "Builds/Field1");
		SeedsGUI seeds = Main.Seeds_GUI;
		Tool(3);
		Run("tap " + P + "Builds/Field1");
		Walk();
		Assert.True(seeds.is_visible);
		Assert.True(seeds.seed_slots[0].gameObject.activeSelf);
		Assert.Equal("1", seeds.seed_counters[0].text);
		Assert.False(seeds.seed_slots[2].gameObject.activeSelf);
		int exp = Main.getNumObject("EXP_POINTS");
		Run("press /Canvas/SeedsGUI SeedsGUI selectSeed Wheat");
		Assert.False(seeds.is_visible);
		Run("wait 5");
		Assert.Equal(FieldController.FIELD_STATE.PLANT, field.field_state);
		Assert.Equal(0, Main.getNumObject("Wheat"));
		Assert.Equal(exp + Params.CROP_FIELD_ACTION, Main.getNumObject("EXP_POINTS"));
		Assert.True(Main.exist_insects);

		// The infestation's random moment, as MainActivity's coroutine makes it.
		field.infectField();
		Main.infect_advice.SetActive(true);
		Run("wait 20");
		Assert.True(Main.infect_advice.activeSelf);
		Run("tap " + P + "Builds/Field1");
		Run("wait 0.5");
		Assert.False(field.b_infected);
		Assert.False(Main.infect_advice.activeSelf);
		Run("wait 120");
		Assert.Equal(FieldController.FIELD_STATE.COLLECT, field.field_state);
		Assert.False(Main.exist_insects);
		Run("tap " + P + "Builds/Field1");
		Run("wait 5");
		Assert.Equal(FieldController.FIELD_STATE.EMPTY, field.field_state);
		Assert.Equal(3, Main.getNumObject("Wheat"));

		Run("tap " + P + "Builds/Field1");
		Run("wait 0.5");
		Run("press /Canvas/SeedsGUI SeedsGUI selectSeed Carrot");
		Run("wait 5");
		field.infectField();
		Main.infect_advice.SetActive(true);
		Run("wait 61");
		Assert.Equal(FieldController.FIELD_STATE.LOST, field.field_state);
		Assert.False(Main.infect_advice.activeSelf);
		Run("tap " + P + "Builds/Field1");
		Run("wait 5");
		Assert.Equal(FieldController.FIELD_STATE.EMPTY, field.field_state);
		Assert.Equal(0, Main.getNumObject("Carrot"));
		Assert.Equal(0, Debug.ErrorCount);
	}

	// Job 10: the seed picker lists the seeds held; planting takes a seed and places a growing tree,
	// which the next launch plants again.
	[Fact]
	public void PlantingATreeTakesASeed()
	{
		Play();
		SeedsTreeGUI gui = Get<SeedsTreeGUI>("/Canvas/SeedsTreeGUI");
		Run("press /Canvas/SeedsTreeGUI SeedsTreeGUI show");
		Assert.True(gui.is_visible);
		Assert.Equal("SEEDS", gui.Title.text);
		Assert.Equal("2", GameObject.Find("/Canvas/SeedsTreeGUI/Seeds/Seed0/Count/Text").GetComponent<UnityEngine.UI.Text>().text);
		Assert.Null(GameObject.Find("/Canvas/SeedsTreeGUI/Seeds/Seed1"));
		int exp = Main.getNumObject("EXP_POINTS");
		Run("press /Canvas/SeedsTreeGUI SeedsTreeGUI plantTree 1");
		Assert.False(gui.is_visible);
		Run("wait 3");
		Assert.Equal(1, Main.getNumObject("Pinion"));
		Assert.Equal(4, Main.trees_manager.getNumTotalTrees());
		TreeController tree = Main.trees_manager.transform.GetChild(3).GetComponent<TreeController>();
		Assert.StartsWith("Pine", tree.name);
		Assert.Equal(TreeController.TREE_STATE.GROWING, tree.tree_state);
		Assert.True(Vector3.Distance(tree.transform.position, Hero.plant_tree.position) < 0.01f);
		Assert.Equal("100", Pref("trees_planted"));
		Assert.Equal(exp + Params.PLANT_TREE_ACTION, Main.getNumObject("EXP_POINTS"));
		Assert.Equal(0, Debug.ErrorCount);

		Relaunch();
		Play();
		Assert.Equal(4, Main.trees_manager.getNumTotalTrees());
	}

	// Rule: counters stay within 0..MAX, crystals within the altar level's cap, experience is unclamped.
	[Fact]
	public void CountersAreClampedAndCrystalsCappedByTheAltar()
	{
		Play();
		Main.setNumObject("Wood", 99990);
		Assert.Equal(Params.MAX_NUMBER_UNIQUE_OBJECT, Main.addNumObject("Wood", 20));
		Assert.Equal("99999", Get<UnityEngine.UI.Text>(P + "Resources/Wood").text);
		Assert.Equal(0, Main.addNumObject("Metal", -5));
		Assert.Equal(0, Main.removeNumObject("Stone", 8));
		Assert.Equal("0", Pref("Stone"));

		Main.setNumObject("Crystal", 45);
		Assert.Equal(50, Main.addNumObject("Crystal", 10));
		Assert.Equal("50/50", Main.main_GUI.crystals_text.text);
		Run("wait 2");
		Assert.Equal(50, Main.addNumObject("Crystal", 5));
		Assert.False(Main.main_GUI.counter_panel.activeSelf);
		AppPlayerPrefs.recordValue("build_4_level", "2", AppPlayerPrefs.PARAM_TYPE.INT);
		Assert.Equal(60, Main.addNumObject("Crystal", 10));
		Assert.Equal(40, Main.removeNumObject("Crystal", 20));

		Main.setNumObject("EXP_POINTS", 990);
		Assert.Equal(1010, Main.addNumObject("EXP_POINTS", 20));
		Assert.Equal(0, Debug.ErrorCount);
	}

	// Rule: the trees grew while the game was closed (saved state and age plus the time away).
	[Fact]
	public void TreesCatchUpOnTheTimeAway()
	{
		long now = System.DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		AppPlayerPrefs.recordValue("last_ini_time", (now - 200).ToString(), AppPlayerPrefs.PARAM_TYPE.INT);
		// Pine1 a seed (60 + 120 s to adult), Encine1 a seed (60 + 180 s), Bush young since 70 s (60 + 90 s).
		AppPlayerPrefs.recordValue("tree_2_last_state", "1", AppPlayerPrefs.PARAM_TYPE.INT);
		AppPlayerPrefs.recordValue("tree_2_age", "70", AppPlayerPrefs.PARAM_TYPE.INT);
		Run("wait 1");
		TreeController pine = Get<TreeController>(P + "Trees/Pine1");
		TreeController encine = Get<TreeController>(P + "Trees/Encine1");
		TreeController bush = Get<TreeController>(P + "Trees/Bush");
		Assert.Equal(TreeController.TREE_STATE.ADULT, pine.tree_state);
		Assert.True(pine.adult.activeSelf);
		Assert.Equal(TreeController.TREE_STATE.YOUNG, encine.tree_state);
		Assert.True(encine.young.activeSelf);
		Assert.Equal(TreeController.TREE_STATE.ADULT, bush.tree_state);
		// Encine1 has 180 - (200 - 60) = 40 s left.
		Run("wait 37");
		Assert.Equal(TreeController.TREE_STATE.YOUNG, encine.tree_state);
		Run("wait 5");
		Assert.Equal(TreeController.TREE_STATE.ADULT, encine.tree_state);
		Assert.Equal(0, Debug.ErrorCount);
	}

	// Rule: the tree seed picker refuses with no seeds, beyond 5 trees a well, and at the tree cap.
	[Fact]
	public void TreeSeedPickerRefusals()
	{
		Play();
		SeedsTreeGUI gui = Get<SeedsTreeGUI>("/Canvas/SeedsTreeGUI");
		Main.setNumObject("Pinion", 0);
		Run("press /Canvas/SeedsTreeGUI SeedsTreeGUI show");
		Assert.Equal("I have no seeds to plant.", Said());
		Assert.False(gui.is_visible);

		Main.setNumObject("Pinion", 3);
		for (int i = 0; i < 2; i++)
		{
			Run("press /Canvas/SeedsTreeGUI SeedsTreeGUI show");
			Run("press /Canvas/SeedsTreeGUI SeedsTreeGUI plantTree 1");
			Run("wait 3");
		}
		Assert.Equal(5, Main.trees_manager.getNumTotalTrees());
		Run("press /Canvas/SeedsTreeGUI SeedsTreeGUI show");
		Assert.Equal("I need another well to water more trees.", Said());
		Assert.False(gui.is_visible);
		Assert.Equal(1, Main.getNumObject("Pinion"));

		// Fifteen trees, as after a long time of planting.
		string ids = "100,101";
		for (int id = 102; id < 112; id++)
		{
			ids += "," + id;
			AppPlayerPrefs.recordValue("tree_" + id + "_type", "Bush", AppPlayerPrefs.PARAM_TYPE.INT);
			AppPlayerPrefs.recordValue("tree_" + id + "_position", Pref("tree_100_position"), AppPlayerPrefs.PARAM_TYPE.INT);
		}
		AppPlayerPrefs.recordValue("trees_planted", ids, AppPlayerPrefs.PARAM_TYPE.INT);
		Relaunch();
		Play();
		Assert.Equal(Params.MAX_NUMBER_TREES, Main.trees_manager.getNumTotalTrees());
		Run("press /Canvas/SeedsTreeGUI SeedsTreeGUI show");
		Assert.Equal("There is no room for more trees.", Said());
		Assert.False(gui.is_visible);
		Assert.Equal(0, Debug.ErrorCount);
	}

	// Rule: fields in use are capped at wells + 1; a new well opens one more.
	[Fact]
	public void FieldsInUseAreCappedByWells()
	{
		Play();
		Tool(3);
		Run("tap " + P + "Builds/Field1");
		Walk();
		Run("press /Canvas/SeedsGUI SeedsGUI selectSeed Wheat");
		Run("wait 5");
		Run("tap " + P + "Builds/Field2");
		Walk();
		Assert.Equal("I need another well to water more fields.", Said());
		Assert.False(Main.Seeds_GUI.is_visible);

		Run("press /Canvas/BuildingsGUI BuildingsGUI Build 2");
		Run("wait 8");
		Assert.Equal(1, Main.builds_manager.num_Well);
		Run("tap " + P + "Builds/Field2");
		Walk();
		Assert.True(Main.Seeds_GUI.is_visible);
		Run("press /Canvas/SeedsGUI SeedsGUI selectSeed Carrot");
		Run("wait 5");
		Assert.Equal(2, Main.GetNumUsedFields());
		Run("tap " + P + "Builds/Field3");
		Walk();
		Assert.Equal("I need another well to water more fields.", Said());
		Assert.False(Main.Seeds_GUI.is_visible);
		Assert.Equal(0, Debug.ErrorCount);
	}
}
