using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Jobs 11-13, 18 and 19: buildings, combat, world events, the well and the torch; then the rules
/// of damage, enemy levels and the building picker.
/// </summary>
public class WorldTests : GameTest
{
	const string Builds = "/Planet/Planet_null/Builds/";

	static Character Hero
	{
		get { return Main.actions_manager.character_movement; }
	}

	static bool Active(string path)
	{
		return GameObject.Find(path) != null;
	}

	// Job 11: a campfire paid and placed, the house upgraded (recipes, merchant), a building
	// destroyed, levels kept at the next launch.
	[Fact]
	public void Buildings_BuildUpgradeDestroyAndKeepLevels()
	{
		Play();
		Main.setNumObject("Wood", 30);
		Main.setNumObject("Stone", 30);
		Run("press /Canvas/BuildingsGUI BuildingsGUI show");
		Run("press /Canvas/BuildingsGUI BuildingsGUI Build 1");
		Run("wait 7");
		Assert.True(Active(Builds + "Campfire(Clone)"));
		Assert.Equal(25, Main.getNumObject("Stone"));
		Assert.Equal("10", Pref("builds_placed"));

		Record("Hammer_enabled", "1");
		Run("press /Canvas/ToolsGUI ToolsGUI selectTool 4");
		Run("tap " + Builds + "House");
		Run("wait 4");
		Assert.True(Main.actions_GUI.update_panel.activeSelf);
		Run("press /Canvas/ActionsGUI ActionsGUI upgradeBuild");
		Run("wait 7");
		Assert.Equal("2", Pref("build_0_level"));
		Assert.Equal(20, Main.getNumObject("Wood"));
		Assert.Equal(15, Main.getNumObject("Stone"));
		Assert.Equal(1, Main.getNumObject("Merchant_enabled"));
		Assert.True(Main.checkCraftRecipe("Fishing_Rod"));
		// A ground tap under the open panel leaves no building selected: the upgrade only closes it.
		Run("tap " + Builds + "House");
		Run("wait 4");
		Run("tap /Planet/Planet_null/Spot2");
		Run("press /Canvas/ActionsGUI ActionsGUI upgradeBuild");
		Assert.False(Main.actions_GUI.update_panel.activeSelf);
		Assert.Equal("2", Pref("build_0_level"));
		Assert.Equal(0, Debug.ErrorCount);

		Relaunch();
		Play();
		Assert.Equal(2, GameObject.Find(Builds + "House").GetComponent<BuildController>().build_level);
		Assert.True(Active(Builds + "Campfire(Clone)"));
		Run("press " + Builds + "Campfire(Clone) BuildController Destroy");
		Assert.False(Active(Builds + "Campfire(Clone)"));
		Assert.Equal("", Pref("builds_placed"));
		Assert.Equal(0, Debug.ErrorCount);
	}

	static void WaitFor(System.Func<bool> condition, int seconds = 300)
	{
		for (int t = 0; t < seconds && !condition(); t++)
		{
			Run("wait 1");
		}
		Assert.True(condition());
	}

	// The hero's level reached through experience (more health, fully healed).
	static void Level(int level)
	{
		Params.increaseExp(Params.getLevelExp(level - 1) - Main.getNumObject("EXP_POINTS"));
	}

	// A raid of two at hero level 4; the enemies, named apart for taps, stand 2.5 and 5.6 units
	// from the hero, as their patrol would bring them.
	static EnemyController[] Raid()
	{
		Level(4);
		Main.enemies_manager.IniEnemiesIncursion();
		Run("wait 1");
		EnemyController[] enemies = Main.enemies_manager.enemies_controllers.ToArray();
		for (int i = 0; i < enemies.Length; i++)
		{
			enemies[i].name = "Enemy" + i;
			Scenery.Ground(enemies[i].gameObject, 2.5f * i, -2.5f - 2.5f * i, 0f);
		}
		return enemies;
	}

	static void Tap(EnemyController enemy)
	{
		Run("tap /Planet/Planet_null/Enemies/" + enemy.name);
	}

	// The damage of the next blow or spell that lands on the enemy.
	static int Hit(EnemyController enemy)
	{
		int pv = enemy.current_PV;
		for (int i = 0; i < 150 && enemy.current_PV == pv; i++)
		{
			Run("wait 0.1");
		}
		return pv - enemy.current_PV;
	}

	// Job 12: the sword's melee loop kills the raid's enemies (experience), the last one ends
	// the raid with its loot; the enemies hurt the hero meanwhile.
	[Fact]
	public void Combat_MeleeEndsTheRaid()
	{
		Play();
		Record("Sword_enabled", "1");
		Run("press /Canvas/ToolsGUI ToolsGUI selectTool 6");
		EnemyController[] enemies = Raid();
		Assert.Equal(2, enemies.Length);
		int exp = Main.getNumObject("EXP_POINTS");
		foreach (EnemyController enemy in enemies)
		{
			Tap(enemy);
			WaitFor(() => enemy == null, 30);
		}
		Assert.Equal(exp + 2 * 25, Main.getNumObject("EXP_POINTS"));
		Assert.Equal("0", Pref("Enemies_enabled"));
		Assert.True(Main.actions_GUI.enemies_loot_panel.activeSelf);
		Assert.Equal(80, Main.getNumObject("Coin"));
		Assert.InRange(Hero.current_PV, 1, Hero.MAX_PV - 1);
		Assert.Equal(0, Debug.ErrorCount);
	}

	// Rule: melee is 20 + 5 FORCE + 10 per sword level, ten times as a giant; magic 80 + 5
	// INTELLIGENCE + 5 per staff level (fire: an eighth of it times FIRE_DAMAGE), only within 5
	// units, each spell paid in crystals.
	[Fact]
	public void Combat_DamageFormulas()
	{
		Play();
		Main.setNumObject("RESISTENCE", 30);
		Main.setNumObject("FORCE", 2);
		Main.setNumObject("INTELLIGENCE", 2);
		Main.setNumObject("Crystal", 20);
		Record("Sword_enabled", "1");
		Record("Sword_level", "3");
		Record("Staff_enabled", "1");
		Record("Staff_level", "2");
		EnemyController[] enemies = Raid();
		// They stand and take the blows.
		foreach (EnemyController enemy in enemies)
		{
			enemy.PV = enemy.current_PV = 10000;
			enemy.b_can_move = false;
		}
		EnemyController near = enemies[0], far = enemies[1];

		Run("press /Canvas/ToolsGUI ToolsGUI selectTool 7");
		Tap(far);
		Run("wait 3");
		Assert.Equal(10000, far.current_PV);
		Assert.Equal(Language.Get("closer_to_target", "Arco_dialog"), Main.main_GUI.dialog_text.text);

		Run("press /Canvas/ToolsGUI ToolsGUI selectTool 6");
		Tap(near);
		Assert.Equal(60, Hit(near));
		Run("press /Canvas/ToolsGUI ToolsGUI selectTool 7");
		// The far one comes within 4 units.
		Scenery.Ground(far.gameObject, 2.5f, -3f, 0f);
		Tap(far);
		Assert.Equal(100, Hit(far));
		Assert.Equal(19, Main.getNumObject("Crystal"));
		Run("press /Canvas/ToolsGUI ToolsGUI selectSpell 2");
		Tap(far);
		Assert.Equal(12 * far.FIRE_DAMAGE, Hit(far));
		Assert.Equal(16, Main.getNumObject("Crystal"));

		Hero.character_special_states.setSpecialState(CharacterSpecialStates.SPECIAL_STATE.GIANT);
		Run("press /Canvas/ToolsGUI ToolsGUI selectTool 6");
		Tap(near);
		Assert.Equal(600, Hit(near));
		Assert.Equal(0, Debug.ErrorCount);
	}

	// Rule: hero levels 10 and up meet level 3 enemies, five of them: health, blows, speed and
	// size scaled by the level, the level's material.
	[Fact]
	public void Combat_EnemyLevelScaling()
	{
		Play();
		Level(10);
		Main.enemies_manager.IniEnemiesIncursion();
		Assert.Equal(5, Main.enemies_manager.enemies_controllers.Count);
		foreach (EnemyController enemy in Main.enemies_manager.enemies_controllers)
		{
			Assert.Equal(3, enemy.Level);
			Assert.Equal(300, enemy.PV);
			Assert.Equal(300, enemy.current_PV);
			Assert.Equal(new[] { 30, 60 }, enemy.ATTACKS_DAMAGE);
			Assert.Equal(1.5f, enemy.speed);
			Assert.Equal(1.5f, enemy.transform.localScale.x);
			Assert.Same(enemy.mat_levels[2], enemy.normal_mat);
		}
		Assert.Equal(0, Debug.ErrorCount);
	}

	// Rule: resistance comes off each hit (it may absorb one), a giant takes a tenth; a hit to 0
	// kills the hero, who comes back healed 12.5 s later.
	[Fact]
	public void Combat_HeroDamageAndDeath()
	{
		Play();
		Main.setNumObject("RESISTENCE", 5);
		Hero.damageCharacter(25);
		Assert.Equal(80, Hero.current_PV);
		Assert.Equal(80, Main.getNumObject("Arco_PV"));
		Assert.Equal("80/100", Main.main_GUI.health_text.text);
		Hero.damageCharacter(4);
		Assert.Equal(80, Hero.current_PV);
		const string Potion = "press /Planet/Planet_null/Character CharacterSpecialStates usePotion ";
		Run(Potion + "Gulliver_potion");
		Run("wait 1");
		Assert.Equal(Language.Get("no_potion", "Arco_dialog"), Main.main_GUI.dialog_text.text);
		Assert.False(Hero.isGiant());
		Main.setNumObject("Gulliver_potion", 1);
		Main.setNumObject("Invisibility_potion", 1);
		Main.setNumObject("Health_potion", 1);
		Run(Potion + "Gulliver_potion");
		Run(Potion + "Invisibility_potion");
		Assert.True(Hero.isGiant() && Hero.isInvisible());
		Assert.Equal(0, Main.getNumObject("Gulliver_potion"));
		Hero.damageCharacter(25);
		Assert.Equal(78, Hero.current_PV);
		Hero.character_special_states.setSpecialState(CharacterSpecialStates.SPECIAL_STATE.POISONED);
		Run(Potion + "Health_potion");
		Assert.Equal(100, Hero.current_PV);
		Assert.False(Hero.character_special_states.FindState(CharacterSpecialStates.SPECIAL_STATE.POISONED));
		Assert.Equal(0, Main.getNumObject("Health_potion"));

		Hero.damageCharacter(2000);
		Assert.Equal(0, Hero.current_PV);
		Assert.True(Hero.b_died);
		Run("wait 12");
		Assert.True(Hero.b_died);
		Run("wait 1");
		Assert.False(Hero.b_died);
		Assert.Equal(100, Hero.current_PV);
		Assert.Equal(0, Debug.ErrorCount);
	}

	// Rule: no picker at the building cap; the picker dims what can't be paid, unlocks the mine
	// with 20 wishes, and hides a built mine.
	[Fact]
	public void Buildings_PickerCapAndDimming()
	{
		// A saved game with ten bridges placed.
		for (int id = 10; id < 20; id++)
		{
			Record("build_" + id + "_type", "Bridge");
			Record("build_" + id + "_position", "0;0;0");
		}
		Record("builds_placed", "10,11,12,13,14,15,16,17,18,19");
		Play();
		BuildingsGUI gui = GameObject.Find("/Canvas/BuildingsGUI").GetComponent<BuildingsGUI>();
		Run("press /Canvas/BuildingsGUI BuildingsGUI show");
		Run("wait 1");
		Assert.False(gui.is_visible);
		Assert.Equal(Language.Get("buildings_limit", "Arco_dialog"), Main.main_GUI.dialog_text.text);

		Run("press " + Builds + "Bridge(Clone) BuildController Destroy");
		Main.setNumObject("Stone", 4);
		Main.setNumObject("Wood", 30);
		Main.setNumObject("Metal", 10);
		Main.setNumObject("Wish", 20);
		Run("press /Canvas/BuildingsGUI BuildingsGUI show");
		Assert.True(gui.is_visible);
		Assert.Equal(Params.color_disable, gui.campfire_mat0.color);
		Assert.Equal((Color)new Color32(255, 109, 109, 255), gui.campfire_icon.color);
		Assert.False(gui.campfire_icon.transform.parent.GetComponent<Button>().interactable);
		Assert.True(gui.well_icon.transform.parent.GetComponent<Button>().interactable);
		Assert.False(gui.bridge_icon.transform.parent.GetComponent<Button>().interactable);
		Assert.Equal(Params.color_enable, gui.bridge_mat0.color);
		Assert.Equal(Params.color_disable, gui.bridge_mat1.color);
		Button mine = gui.mine_icon.transform.parent.GetComponent<Button>();
		Button barn = gui.barn_icon.transform.parent.GetComponent<Button>();
		Assert.True(mine.enabled && mine.interactable);
		Assert.False(gui.lock_mine.activeSelf);
		Assert.False(barn.enabled || barn.interactable);
		Assert.True(gui.lock_barn.activeSelf);

		Run("press /Canvas/BuildingsGUI BuildingsGUI buildMine");
		Assert.Equal("1", Pref("Mine_enabled"));
		Assert.Equal(10, Main.getNumObject("Wood"));
		Assert.Equal(0, Main.getNumObject("Metal"));
		Run("press /Canvas/BuildingsGUI BuildingsGUI show");
		Assert.False(gui.mine_icon.transform.parent.gameObject.activeSelf);
		Assert.Equal(520f, gui.background.sizeDelta.x);
		Assert.Equal(0, Debug.ErrorCount);
	}

	// Job 13: the merchant's ship lands, opens its shop to the hero and waits for it to close;
	// a meteor, the first rain's dialog, the reward advice whose video pays; a raid above level 3,
	// Pinion topped up while it lasts, and its loot owed across a quit.
	[Fact]
	public void WorldEvents_ShipMeteorRainRewardAndRaid()
	{
		Play();
		Main.setNumObject("Merchant_enabled", 1);
		WaitFor(() => Main.b_spaceship);
		Assert.True(Main.spaceship_advice.activeSelf);
		Run("wait 4");
		Run("tap /Planet/Planet_null/Spaceship");
		Run("wait 14");
		Assert.True(Main.shop_GUI.Dialog.activeSelf);
		Run("wait 60");
		Assert.True(Main.b_spaceship);
		Run("press /Canvas/ShopGUI ShopGUI HideDialog");
		Run("wait 1");
		Assert.False(Main.b_spaceship || Main.spaceship_advice.activeSelf);
		// The hero walks away, or the next ship to land would open its shop to him again.
		Run("tap " + Builds + "House");

		bool meteor = false, rain = false, paid = false;
		for (int t = 0; t < 600 && !(meteor && rain && paid); t++)
		{
			Run("wait 1");
			meteor |= Active("/Weather/Meteo");
			rain |= Main.rain_advice.activeSelf;
			if (!paid && Main.video_reward_advice.activeSelf)
			{
				Transform advice = Main.video_reward_advice.transform;
				string key = advice.GetChild(1).GetComponent<Image>().sprite.name;
				int count = Main.getNumObject(key) + int.Parse(advice.GetChild(3).GetComponent<Text>().text.Substring(1));
				Run("press /Activities/MainActivity MainActivity ShowRewardedAd 1");
				Assert.Equal(count, Main.getNumObject(key));
				Assert.False(Main.video_reward_advice.activeSelf);
				paid = true;
			}
		}
		Assert.True(meteor && rain && paid);
		Assert.Equal(1, Main.getNumObject("Rain_enabled"));

		// The hero stands the raid out.
		Main.setNumObject("RESISTENCE", 100);
		Main.setNumObject("LEVEL", 4);
		WaitFor(() => Main.enemies_manager.enemies_controllers.Count > 0, 600);
		Assert.Equal("1", Pref("Enemies_enabled"));
		Main.setNumObject("Pinion", 0);
		WaitFor(() => Main.getNumObject("Pinion") == 1, 180);
		Assert.Equal(0, Debug.ErrorCount);

		int coins = Main.getNumObject("Coin");
		Relaunch();
		Play();
		Assert.Equal(coins + 80, Main.getNumObject("Coin"));
		Assert.Equal("0", Pref("Enemies_enabled"));
		Assert.Equal(0, Debug.ErrorCount);
	}

	// Job 18: a well built and filled to its level's cap; the hero takes a bucket there and pours
	// it back, which fills the well again.
	[Fact]
	public void Well_TakeAndPourABucket()
	{
		Play();
		Main.setNumObject("Wood", 10);
		Main.setNumObject("Stone", 10);
		Run("press /Canvas/BuildingsGUI BuildingsGUI Build 2");
		Run("wait 7");
		Assert.Equal(1, Main.builds_manager.num_Well);
		WellController well = GameObject.Find(Builds + "Well(Clone)").GetComponent<WellController>();
		Run("press " + Builds + "Well(Clone) WellController RestoreWaterBuckets");
		Assert.Equal(3, well.current_water_buckets);

		Run("tap " + Builds + "Well(Clone)");
		Run("wait 3");
		Assert.True(Main.actions_GUI.water_bucket_panel.activeSelf);
		Assert.Equal("3", Main.actions_GUI.water_text.text);
		Run("press /Canvas/ActionsGUI ActionsGUI takeWaterBucket");
		Assert.Equal(2, well.current_water_buckets);
		Assert.Equal("2", Pref("Well_10_waterBuckets"));
		Assert.Equal(9, Main.tool_selected);

		Run("tap " + Builds + "Well(Clone)");
		Run("wait 4");
		Assert.Equal(3, well.current_water_buckets);
		Assert.Equal(1, Main.tool_selected);
		Assert.Equal(0, Debug.ErrorCount);

		// A tap on the ground while the water is on its way: the water still falls on the well.
		TakeAndPour();
		TapGround(2f, 0f);
		Assert.Null(Main.actions_manager.selected_GO);
		Run("wait 3");
		Assert.Equal(3, well.current_water_buckets);
		Assert.Equal(0, Debug.ErrorCount);
		// The hero dies while pouring; after he is back the bucket still pours.
		TakeAndPour();
		Hero.damageCharacter(2000);
		Run("wait 13");
		Run("tap " + Builds + "Well(Clone)");
		Run("wait 4");
		Assert.Equal(3, well.current_water_buckets);
		Assert.Equal(1, Main.tool_selected);
	}

	// Tool 9 from the well's panel, then a tap on the well: waits until the pour has begun.
	static void TakeAndPour()
	{
		Run("tap " + Builds + "Well(Clone)");
		Run("wait 4");
		Run("press /Canvas/ActionsGUI ActionsGUI takeWaterBucket");
		Run("tap " + Builds + "Well(Clone)");
		for (int i = 0; i < 80 && Hero.anim["UseBucket"].time == 0f; i++)
		{
			Run("wait 0.05");
		}
	}

	// Job 19: the torch lit at a burning campfire burns 15 s per Torch_level; water douses it.
	[Fact]
	public void Torch_LitAtCampfireBurnsAndIsDoused()
	{
		Play();
		Record("Torch_enabled", "1");
		Record("Torch_level", "2");
		Run("press /Canvas/BuildingsGUI BuildingsGUI Build 1");
		Run("wait 7");
		Run("press /Canvas/ToolsGUI ToolsGUI selectTool 5");
		TorchController torch = Hero.GetComponentInChildren<TorchController>();
		Run("tap " + Builds + "Campfire(Clone)");
		Run("wait 3");
		Assert.True(torch.flame.activeSelf);
		Run("wait 25");
		Assert.True(torch.flame.activeSelf);
		Run("wait 6");
		Assert.False(torch.flame.activeSelf);

		Run("tap " + Builds + "Campfire(Clone)");
		Run("wait 3");
		Assert.True(torch.flame.activeSelf);
		GameObject water = Object.Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("Water"));
		water.transform.position = torch.transform.position;
		Run("wait 0.1");
		Assert.False(torch.flame.activeSelf);
		Assert.Equal(0, Debug.ErrorCount);
	}
}
