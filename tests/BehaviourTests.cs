/*
 * Three tests check game behaviour through the host's commands: experience and levelling with the
 * fade and gravity windows, a run of small timed behaviours ending in a scene load, and lookups in
 * the UI kit's databases. The first two start play with Play and then move the fixed-step clock
 * with "wait", so every assertion rests on the seconds added up before it, and both finish by
 * requiring that nothing was logged as an error. The database test fills ScriptableObject
 * instances by hand and never calls Play.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Jobs 21-23: resources and level, the small behaviours, the UI-kit databases.
/// </summary>
public class BehaviourTests : GameTest
{
	// Job 21: experience (unclamped) raising the level: the panel, more health, a full heal; the
	// fade; the gravity window. (The counters' clamps are PlanetTests' rule test.)
	[Fact]
	public void ResourcesAndLevel()
	{
		Play();
		Character hero = Main.actions_manager.character_movement;
		// The 50 damage makes the later current_PV of 200 prove a full heal rather than only a
		// higher maximum.
		hero.damageCharacter(50);
		Params.increaseExp(1500);
		// Ending at 1600 after 1500 gained means play starts with 100 points.
		Assert.Equal(1600, Main.getNumObject("EXP_POINTS"));
		Assert.Equal(4, Main.getNumObject("LEVEL"));
		LevelUpGUI level_up = GameObject.Find("/Canvas/LevelUpGUI").GetComponent<LevelUpGUI>();
		Assert.True(level_up.is_visible);
		Assert.Equal("4", level_up.level_text.text);
		Assert.Equal(200, hero.MAX_PV);
		Assert.Equal(200, hero.current_PV);
		Assert.Equal("1600/2000", Main.main_GUI.exp_text.text);

		CanvasGroup fade = Main.FadeGUI.GetComponent<CanvasGroup>();
		// The fade is opaque and blocks clicks at 0.6 s, and by 1.8 s after the call it is clear
		// and lets clicks through again.
		Main.fade();
		Run("wait 0.6");
		Assert.Equal(1f, Main.FadeGUI.GetComponent<Image>().color.a);
		Assert.True(fade.blocksRaycasts);
		Run("wait 1.2");
		Assert.Equal(0f, Main.FadeGUI.GetComponent<Image>().color.a);
		Assert.False(fade.blocksRaycasts);

		// Two calls in a row still leave the gravity controller on at 2.5 s and off by 3.1 s after
		// them.
		Main.enableGravity();
		Main.enableGravity();
		Run("wait 2.5");
		Assert.True(Main.GravityController.activeSelf);
		Run("wait 0.6");
		Assert.False(Main.GravityController.activeSelf);
		Assert.Equal(0, Debug.ErrorCount);
	}

	// Job 22: AutoDestruct (a long life doubles the box after 3 s), the scale pops, the star's
	// pulse (its end stops its own tween only), the waiting panel's hiding, lookAtCamera, Demo_LoadScene.
	[Fact]
	public void SmallBehaviours()
	{
		Play();
		// The explosion copy is gone within 1.1 s; with the 2 s and 3 s waits below, lasting is
		// checked at 3.1 s (box doubled from Vector3.one) and at 6.1 s (destroyed after its 6 s
		// life).
		GameObject effect = Object.Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("Little_explosion"));
		GameObject lasting = new GameObject("Lasting");
		lasting.AddComponent<BoxCollider>();
		lasting.AddComponent<AutoDestruct>().destroy_time = 6f;
		Run("wait 1.1");
		Assert.True(effect == null);
		Run("wait 2");
		Assert.Equal(Vector3.one * 2f, lasting.GetComponent<BoxCollider>().size);
		Run("wait 3");
		Assert.True(lasting == null);

		GameObject pop = new GameObject("Pop");
		pop.AddComponent<ScaleAnimation>();
		GameObject grow = new GameObject("Grow");
		grow.transform.localScale = Vector3.one * 2f;
		grow.AddComponent<ScaleOnEnable>();
		// Both scales read zero straight after AddComponent, before any frame runs; the 2 set on
		// grow beforehand is the size it grows back to, as the check at 0.6 s shows.
		Assert.Equal(Vector3.zero, pop.transform.localScale);
		Assert.Equal(Vector3.zero, grow.transform.localScale);
		Run("wait 0.6");
		Assert.Equal(Vector3.one, pop.transform.localScale);
		Assert.Equal(Vector3.one * 2f, grow.transform.localScale);

		GameObject star = new GameObject("Star");
		star.AddComponent<StarAnimation>();
		Run("wait 0.5");
		// The star is at 0.6 after 0.5 s, compared to three decimal places.
		Assert.Equal(0.6f, star.transform.localScale.x, 3);
		// Turning grow off and on restarts its tween, while disabling the star ends only the
		// star's, so grow still reaches 2 by the next check.
		grow.SetActive(false);
		grow.SetActive(true);
		Assert.True(LeanTween.isTweening(grow));
		star.SetActive(false);
		Assert.False(LeanTween.isTweening(star));
		Run("wait 0.6");
		Assert.Equal(Vector3.one * 2f, grow.transform.localScale);

		InAppShopGUI shop = GameObject.Find("/Canvas/InAppShopGUI").GetComponent<InAppShopGUI>();
		// The waiting panel shown by the purchase is still up at 14.5 s and hidden by 15.5 s.
		Run("press /Canvas/InAppShopGUI InAppShopGUI buyItem coins_treasure");
		Run("wait 14.5");
		Assert.True(shop.waiting_panel.activeSelf);
		Run("wait 1");
		Assert.False(shop.waiting_panel.activeSelf);

		GameObject sign = new GameObject("Sign");
		// After one 0.1 s wait the sign's forward must point at the main camera, within 0.001 as a
		// unit direction.
		sign.transform.position = new Vector3(5f, 0f, -12f);
		sign.AddComponent<Image>();
		sign.AddComponent<lookAtCamera>();
		Run("wait 0.1");
		Vector3 to_camera = (Camera.main.transform.position - sign.transform.position).normalized;
		Assert.True(Vector3.Distance(to_camera, sign.transform.forward) < 0.001f);

		Demo_LoadScene loader = new GameObject("Loader").AddComponent<Demo_LoadScene>();
		// An empty scene name leaves the game scene loaded with Canvas still present; LoadingScene
		// replaces it with the title's CanvasTitle.
		loader.scene = "";
		loader.LoadScene();
		Run("wait 0.1");
		Assert.NotNull(GameObject.Find("/Canvas"));
		loader.scene = "LoadingScene";
		loader.LoadScene();
		Run("wait 0.1");
		Assert.Null(GameObject.Find("/Canvas"));
		Assert.NotNull(GameObject.Find("/CanvasTitle"));
		Assert.Equal(0, Debug.ErrorCount);
	}

	// Job 23: the UI kit's databases, by index and by id (the first with it; null for none).
	[Fact]
	public void UiKitDatabases()
	{
		UIItemDatabase items = ScriptableObject.CreateInstance<UIItemDatabase>();
		// Two entries share ID 7: Get counts from zero by array index, and GetByID gives Shield,
		// the first match, not Helm.
		items.items = new[] { new UIItemInfo { ID = 5, Name = "Sword" }, new UIItemInfo { ID = 7, Name = "Shield" }, new UIItemInfo { ID = 7, Name = "Helm" } };
		Assert.Equal("Shield", items.Get(1).Name);
		Assert.Equal("Shield", items.GetByID(7).Name);
		Assert.Null(items.GetByID(9));

		UISpellDatabase spells = ScriptableObject.CreateInstance<UISpellDatabase>();
		spells.spells = new[] { new UISpellInfo { ID = 3, Name = "Fire" }, new UISpellInfo { ID = 4, Name = "Ice" } };
		Assert.Equal("Fire", spells.Get(0).Name);
		Assert.Equal("Ice", spells.GetByID(4).Name);
		Assert.Null(spells.GetByID(1));

		UITalentDatabase talents = ScriptableObject.CreateInstance<UITalentDatabase>();
		talents.talents = new[] { new UITalentInfo { ID = 1, spellEntry = 4 }, new UITalentInfo { ID = 2, spellEntry = 3 } };
		Assert.Equal(2, talents.Get(1).ID);
		// Talent 1's spellEntry of 4 resolves through the spell database to Ice.
		Assert.Equal("Ice", spells.GetByID(talents.GetByID(1).spellEntry).Name);
		Assert.Null(talents.GetByID(3));
	}
}
