/*
 * Four tests launch the game through GameTest's constructor and walk the title flow: the intro on
 * a first launch and the menu after it, Start with its presentation and review prompt, the title's
 * options, and the init of the game scene. Relaunch saves prefs and starts again inside the same
 * test, so state kept in prefs (launch counts, language, quality, saved times) is checked across
 * launches. Every step's timing comes from "wait" on the fixed-step clock, and buttons are pressed
 * through Run commands.
 */
using System;
using Soomla.Store;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 1-4: the title scene, the start, the title options and the game's init.
/// </summary>
public class LaunchTests : GameTest
{
	/// <summary>
	/// Found again on every read, so after a Relaunch it returns the new title scene's
	/// MainLoadScene, not the old one.
	/// </summary>
	static MainLoadScene Title
	{
		get { return GameObject.Find("/CanvasTitle").GetComponent<MainLoadScene>(); }
	}

	/// <summary>
	/// Whether the planet answers drags, read afresh from PlanetRotation's enabled flag each time.
	/// </summary>
	static bool RotationOn
	{
		get { return GameObject.Find("/Planet/Planet_null").GetComponent<PlanetRotation>().enabled; }
	}

	// Job 1: the planet loads behind the bar, the first launch plays the intro, a later one shows the menu.
	[Fact]
	public void LaunchPlaysTheIntroOnceThenTheMenu()
	{
		// After 1 s the planet and hero already exist behind the loading bar, which spans at least
		// the fixed 1280 px screen width.
		Run("wait 1");
		Assert.NotNull(GameObject.Find("/Planet/Planet_null/Character"));
		Assert.True(Title.loading_bar.sizeDelta.x >= Screen.width);
		Run("wait 2");
		// At 3 s the first launch is in the intro: title and menu hidden, the intro's first line
		// shown, input locked and rotation off.
		Assert.Equal(0f, Title.title_canvas_group.alpha);
		Assert.Equal("Far away, a tiny planet drifts among the stars.", Title.ini_text.text);
		Assert.Equal(0f, Title.menu_canvas_group.alpha);
		Assert.True(Main.b_events_locked);
		Assert.False(RotationOn);
		// A drag during the intro must leave the planet unturned.
		Run("drag 100 0");
		Assert.Equal(Quaternion.identity, GameObject.Find("/Planet/Planet_null").transform.rotation);
		// By 38 s the intro has ended on its last line, First_ini is saved as 1 and the menu is
		// shown and usable, though events stay locked until Start.
		Run("wait 35");
		Assert.Equal("Help Arco make his little planet grow!", Title.ini_text.text);
		Assert.Equal("1", Pref("First_ini"));
		Assert.Equal(1f, Title.menu_canvas_group.alpha);
		Assert.True(Title.menu_canvas_group.interactable);
		Assert.Equal(".START", Title.start_text.text);
		Assert.True(Main.b_events_locked);
		Assert.Equal(0, Debug.ErrorCount);

		// With First_ini saved, the next launch skips the intro: after 4 s the menu is up, the
		// intro panel hidden and its text empty.
		Relaunch();
		Run("wait 4");
		Assert.Equal(1f, Title.menu_canvas_group.alpha);
		Assert.Equal(0f, Title.first_init_canvas_group.alpha);
		Assert.Equal("", Title.ini_text.text);
		Assert.False(RotationOn);
		Assert.Equal(0, Debug.ErrorCount);
	}

	// Job 2: Start unlocks, presents Arco once, counts launches; from the fifth the review alert, until rated.
	[Fact]
	public void StartUnlocksPresentsAndAsksForAReview()
	{
		Play();
		Assert.False(Main.b_events_locked);
		Assert.True(RotationOn);
		// A drag turns the planet to the right; it is no tap, so the hero stays.
		Run("drag 100 0");
		// 100 px of drag gives a yaw of 330 degrees, checked to one decimal place; b_movement
		// staying false shows the drag moved nobody.
		Assert.Equal(330f, GameObject.Find("/Planet/Planet_null").transform.eulerAngles.y, 1);
		Assert.False(Main.actions_manager.character_movement.b_movement);
		// Start removes MainTitle and shows the presentation line, which is recorded so it isn't
		// repeated; the first Play counts as launch 1.
		Assert.Null(GameObject.Find("/CanvasTitle/MainTitle"));
		Assert.Equal("Hi, I'm Arco! This little planet is my home. Let's make it grow!", Main.main_GUI.dialog_text.text);
		Assert.Equal("1", Pref("Presentation_done"));
		Assert.Equal("1", Pref("Num_inits"));
		Assert.Null(GameObject.Find("/CanvasTitle/review_alert"));
		Assert.Equal(0, Debug.ErrorCount);

		// Starting the count at 4 makes this Play launch 5: no alert yet, and no presentation
		// dialog since it was already done.
		AppPlayerPrefs.recordValue("Num_inits", "4", AppPlayerPrefs.PARAM_TYPE.INT);
		Relaunch();
		Play();
		Assert.Equal("5", Pref("Num_inits"));
		Assert.Null(GameObject.Find("/CanvasTitle/review_alert"));
		Assert.False(Main.main_GUI.dialog_panel.activeSelf);

		// The launch after the count reaches 5 shows the alert and leaves the count at 5; rating
		// sets it to -1, after which later launches neither count nor ask.
		Relaunch();
		Play();
		Assert.NotNull(GameObject.Find("/CanvasTitle/review_alert"));
		Assert.Equal("5", Pref("Num_inits"));
		Run("press /CanvasTitle AlertsGUI rate");
		Assert.Null(GameObject.Find("/CanvasTitle/review_alert"));
		Assert.Equal("-1", Pref("Num_inits"));

		Relaunch();
		Play();
		Assert.Null(GameObject.Find("/CanvasTitle/review_alert"));
		Assert.Equal("-1", Pref("Num_inits"));
		Assert.Equal(0, Debug.ErrorCount);
	}

	// Job 3: language flags and texts, quality kept across launches, credits and back, Escape, Quit, Reset.
	[Fact]
	public void TitleOptionsChangeLanguageQualityAndQuit()
	{
		Run("wait 5");
		Run("press /CanvasTitle MainLoadScene showOptions");
		Run("wait 1");
		Assert.Equal(1f, Title.options_canvas_group.alpha);
		// English is the starting language, so flag1 is selected; each changeLanguage moves the
		// marker to that language's flag and translates the texts at once.
		Assert.Equal(Title.flag1.anchoredPosition, Title.selected_flag.anchoredPosition);
		Run("press /CanvasTitle MainLoadScene changeLanguage ES");
		Assert.Equal(Title.flag2.anchoredPosition, Title.selected_flag.anchoredPosition);
		Assert.Equal(".EMPEZAR", Title.start_text.text);
		Assert.Equal(".Calidad", Title.quality_text.text);
		Run("press /CanvasTitle MainLoadScene changeLanguage CA");
		Assert.Equal(Title.flag3.anchoredPosition, Title.selected_flag.anchoredPosition);
		Assert.Equal(".COMENÇAR", Title.start_text.text);
		Assert.Equal("CA", AppPlayerPrefs.language);

		// Low quality is saved as Quality_low 1 and applied as level 0 with the off icon; the icon
		// is compared with the sprite MainLoadScene holds.
		Run("press /CanvasTitle MainLoadScene toggleQuality");
		Run("wait 0.2");
		Assert.Equal("1", Pref("Quality_low"));
		Assert.Equal(0, QualitySettings.GetQualityLevel());
		Assert.Equal(Title.quality_off, Title.quality_icon.sprite);

		Run("press /CanvasTitle MainLoadScene backMainMenu");
		Run("wait 1");
		Assert.Equal(0f, Title.options_canvas_group.alpha);
		Assert.Equal(1f, Title.menu_canvas_group.alpha);
		Run("press /CanvasTitle MainLoadScene showCredits");
		Run("wait 1");
		Assert.Equal(1f, Title.credits_canvas_group.alpha);
		Assert.Equal(".CRÈDITS", Title.creditsTitle_text.text);
		Run("press /CanvasTitle MainLoadScene backFromCredits");
		Run("wait 1");
		Assert.Equal(0f, Title.credits_canvas_group.alpha);
		Assert.Equal(1f, Title.menu_canvas_group.alpha);

		// Relaunched in Catalan with the low quality applied again; toggled back.
		Relaunch();
		// The saved low quality is already applied during Launch, before any wait.
		Assert.Equal(0, QualitySettings.GetQualityLevel());
		Run("wait 5");
		Assert.Equal(".COMENÇAR", Title.start_text.text);
		Run("press /CanvasTitle MainLoadScene showOptions");
		Assert.Equal(Title.flag3.anchoredPosition, Title.selected_flag.anchoredPosition);
		// Toggling back saves 0 and restores level 1 and the on icon.
		Run("press /CanvasTitle MainLoadScene toggleQuality");
		Run("wait 0.2");
		Assert.Equal("0", Pref("Quality_low"));
		Assert.Equal(1, QualitySettings.GetQualityLevel());
		Assert.Equal(Title.quality_on, Title.quality_icon.sprite);

		// Escape opens the exit alert, and its Quit only raises Engine.QuitRequested, so the test
		// goes on running.
		Run("key Escape");
		Assert.NotNull(GameObject.Find("/CanvasTitle/exit_alert"));
		Run("press /CanvasTitle MainLoadScene Quit");
		Assert.True(Engine.QuitRequested);
		Assert.Equal(0, Debug.ErrorCount);

		Relaunch();
		Run("wait 5");
		// Reset returns saved progress to first-launch values (Hoe_enabled 0, first_init 0,
		// language EN) and quits as well.
		Assert.Equal("1", Pref("Hoe_enabled"));
		Run("press /CanvasTitle MainLoadScene Reset");
		Assert.True(Engine.QuitRequested);
		Assert.Equal("0", Pref("Hoe_enabled"));
		Assert.Equal("0", Pref("first_init"));
		Assert.Equal("EN", AppPlayerPrefs.language);
	}

	// Job 4: singletons, analytics and store; the starting inventory once; time away; tutorial hand; fade in.
	[Fact]
	public void GameInitSeedsOnceAndMeasuresTimeAway()
	{
		// Run returns the log written during the wait, which must include the init message.
		string log = Run("wait 0.5");
		Assert.Contains("Ini app", log);
		Assert.True(SoomlaStore.Initialized);
		Assert.NotNull(GameObject.Find("/Activities/WishActivity"));
		// A first launch seeds the inventory and enables the hoe; last_ini_seconds is 0 with no
		// earlier time saved, and the house tutorial hand shows.
		Assert.Equal(6, Main.getNumObject("Wood"));
		Assert.Equal(2, Main.getNumObject("Pinion"));
		Assert.Equal(100, Main.getNumObject("Crystal_Unique_Rock"));
		Assert.Equal("1", Pref("Hoe_enabled"));
		Assert.Equal(0, Main.last_ini_seconds);
		Assert.True(GameObject.Find("/Main").GetComponent<Main>().house_hand_tuto.activeSelf);
		// The fade starts opaque and is clear within 3 s.
		Assert.Equal(1f, Main.FadeGUI.GetComponent<UnityEngine.UI.Image>().color.a);
		Run("wait 3");
		Assert.Equal(0f, Main.FadeGUI.GetComponent<UnityEngine.UI.Image>().color.a);

		// Paused, the time is kept; a launch ten minutes later finds it, and the inventory isn't seeded again.
		Engine.Pause(true);
		int paused = int.Parse(Pref("last_ini_time"));
		Assert.True(Math.Abs(paused - DateTimeOffset.UtcNow.ToUnixTimeSeconds()) < 5);
		// With Wood lowered to 1, the saved time pushed back 600 s and first_house set, the
		// relaunch must measure 600 to 610 s away, keep Wood at 1 instead of seeding again, and
		// hide the house hand.
		Main.setNumObject("Wood", 1);
		AppPlayerPrefs.recordValue("last_ini_time", (paused - 600).ToString(), AppPlayerPrefs.PARAM_TYPE.INT);
		AppPlayerPrefs.recordValue("first_house", "1", AppPlayerPrefs.PARAM_TYPE.INT);
		Relaunch();
		Run("wait 1");
		Assert.InRange(Main.last_ini_seconds, 600, 610);
		Assert.Equal(1, Main.getNumObject("Wood"));
		Assert.False(GameObject.Find("/Main").GetComponent<Main>().house_hand_tuto.activeSelf);

		// A quit keeps the time as well.
		AppPlayerPrefs.recordValue("last_ini_time", "0", AppPlayerPrefs.PARAM_TYPE.INT);
		Run("quit");
		Assert.True(Math.Abs(int.Parse(Pref("last_ini_time")) - DateTimeOffset.UtcNow.ToUnixTimeSeconds()) < 5);
		Assert.Equal(0, Debug.ErrorCount);
	}
}
