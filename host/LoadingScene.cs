using UnityEngine;
using static Scenery;

/// <summary>
/// The title scene: /CanvasTitle with the loading bar, the menu, options, credits, the first-run
/// intro and the alerts, and a camera.
/// </summary>
public static class LoadingScene
{
	public static void Create()
	{
		GameObject canvas = Ui("CanvasTitle", null, typeof(Canvas), typeof(MainLoadScene), typeof(AlertsGUI));
		MainLoadScene title = canvas.GetComponent<MainLoadScene>();
		title.MainTitle_GO = canvas;

		// The title screen fades and goes as a whole after Start; the intro is its own panel.
		Transform main = (title.main_title_canvas_group = Group("MainTitle", canvas.transform, 1f)).transform;
		title.title_canvas_group = Group("Title", main, 1f);
		Put(title, (title.bar_canvas_group = Group("Bar", main, 1f)).transform, "loading_bar", "loading_image");
		Put(title, (title.menu_canvas_group = Group("Menu", main, 0f)).transform, "start_text", "options_text", "credits_text");
		Put(title, (title.options_canvas_group = Group("Options", main, 0f)).transform,
			"optionsTitle_text", "language_text", "quality_text", "reset_text", "flag1", "flag2", "flag3", "selected_flag", "quality_icon");
		Put(title, (title.credits_canvas_group = Group("Credits", main, 0f)).transform, "creditsTitle_text");
		title.first_init_canvas_group = Group("FirstInit", canvas.transform, 0f);
		Put(title, (title.initext_canvas_group = Group("IniText", title.first_init_canvas_group.transform, 0f)).transform, "ini_text");

		// The flags sit in a row: EN, ES, CA.
		title.flag1.anchoredPosition = new Vector2(-100f, 0f);
		title.flag2.anchoredPosition = new Vector2(0f, 0f);
		title.flag3.anchoredPosition = new Vector2(100f, 0f);
		title.selected_flag.anchoredPosition = title.flag1.anchoredPosition;

		AlertsGUI alerts = canvas.GetComponent<AlertsGUI>();
		Panel(alerts, "exit_alert", "exit_text");
		Panel(alerts, "review_alert", "review_text");

		GameObject camera = Obj("Main Camera", null, typeof(Camera));
		camera.tag = "MainCamera";
		camera.transform.position = new Vector3(0f, 0f, -30f);

		Fill(canvas, camera);
	}
}
