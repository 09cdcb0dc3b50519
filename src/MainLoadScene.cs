/*
 * Runs the title screen. It keeps the title hierarchy alive across the asynchronous load of the
 * Planet scene and drives a loading bar from that load. It then fades the bar and title out and
 * either plays a four-part intro, when First_ini is "0", or fades the menu in. While the title is
 * up, MainActivity events are locked and planet rotation is off; StartButton restores both and
 * later destroys the title panels. Menu, options and credits panels switch by cross-fading
 * CanvasGroups through LeanTween value tweens, and quality and language choices are stored through
 * AppPlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Advertisements;

public class MainLoadScene : MonoBehaviour {
	/// <summary>
	/// Load percentage from 0 to 100, written only inside LoadScene.
	/// </summary>
	private int progress = 0;

	public GameObject MainTitle_GO;

	public RectTransform loading_bar;
	public RectTransform loading_image;

	public CanvasGroup title_canvas_group;
	public CanvasGroup bar_canvas_group;
	public CanvasGroup menu_canvas_group;

	public CanvasGroup main_title_canvas_group;
	public CanvasGroup options_canvas_group;
	public CanvasGroup credits_canvas_group;
	public CanvasGroup first_init_canvas_group;
	public CanvasGroup initext_canvas_group;

	public Text start_text;
	public Text options_text;
	public Text credits_text;
	public Text ini_text;
	public Text optionsTitle_text;
	public Text creditsTitle_text;
	public Text language_text;
	public Text quality_text;
	public Text reset_text;

	public RectTransform selected_flag;
	public RectTransform flag1;
	public RectTransform flag2;
	public RectTransform flag3;

	public Sprite quality_on;
	public Sprite quality_off;
	public Image quality_icon;

	public AlertsGUI alert_GUI;

	/// <summary>
	/// This is set in Awake so the screen stays on during the whole load, which Start begins.
	/// </summary>
	void Awake(){
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}

	void Start(){
		// LoadScene replaces the current scene with Planet; this keeps MainTitle_GO and everything
		// under it alive across that load.
		DontDestroyOnLoad (MainTitle_GO);

		StartCoroutine (LoadScene ());

		// Quality_low holds "1" after low quality was chosen, and level 0 is applied here at
		// startup; otherwise the current level stays.
		if (AppPlayerPrefs.getValue ("Quality_low", AppPlayerPrefs.PARAM_TYPE.INT) == "1") {
			QualitySettings.SetQualityLevel (0);
		}
	}

	void Update(){
		if (Input.GetKeyDown (KeyCode.Escape)) {
			alert_GUI.showExitAlert();
		}
	}


	IEnumerator LoadScene(){
		// Waiting for the end of one frame lets the title screen be drawn before loading begins.
		yield return new WaitForEndOfFrame();
		AsyncOperation async = Application.LoadLevelAsync("Planet");
		while(!async.isDone){
			yield return new WaitForEndOfFrame();
			// Example: async.progress 0.45 gives progress 45, so on a 1000-pixel-wide screen the
			// bar becomes 0.45 × 1000 × 1.01 = 454.5 by 10. The 1.01 factor makes a full bar
			// slightly overrun the screen width.
			progress = Mathf.Clamp((int)(async.progress * 100), 0, 100);
			this.loading_bar.sizeDelta = new Vector2 (((float)progress / 100) * Screen.width*1.01f, 10);
		}

		UpdateTexts (); 

		LeanTween.value (this.gameObject, setTitleAlpha, 1.0f, 0.0f, 1.5f);
		LeanTween.value (this.gameObject, setBarAlpha, 1.0f, 0.0f, 1.5f);

		LeanTween.move (loading_image, new Vector2(-120f, 0), 15).setDelay(1.0f);
		// The menu takes no input while it fades in; setMenuAlpha turns interaction back on once
		// alpha reaches 1.
		menu_canvas_group.interactable = false;

		// First_ini "0" means the intro has not been shown. IniTextCoroutine records "1" at its
		// end, so later launches go straight to the menu.
		if (AppPlayerPrefs.getValue ("First_ini", AppPlayerPrefs.PARAM_TYPE.INT) == "0") {
			LeanTween.value (this.gameObject, setIniAlpha, 0.0f, 1.0f, 1.5f).setDelay (1.5f);
			StartCoroutine (IniTextCoroutine ());
		} else {
			LeanTween.value (this.gameObject, setMenuAlpha, 0.0f, 1.0f, 1.5f).setDelay (1.5f);
		}

		// Game input stays locked and the planet stays still until StartButton undoes both of
		// these lines.
		MainActivity.getInstance ().b_events_locked = true;
		GameObject.Find("/Planet/Planet_null").GetComponent<PlanetRotation>().enabled = false;
	}

	private void setTitleAlpha(float val){
		title_canvas_group.alpha = val;
	}
	private void setBarAlpha(float val){
		bar_canvas_group.alpha = val;
	}
	/// <summary>
	/// Only the end of a fade-in re-enables interaction; fade-outs leave interactable as the caller
	/// set it.
	/// </summary>
	private void setMenuAlpha(float val){
		menu_canvas_group.alpha = val;
		if (val == 1.0f) {
			menu_canvas_group.interactable = true;
		}
	}
	private void setIniAlpha(float val){
		first_init_canvas_group.alpha = val;
	}
	private void setIniTextAlpha(float val){
		initext_canvas_group.alpha = val;
	}

	private void setMainTitleAlpha(float val){
		main_title_canvas_group.alpha = val;
	}
	private void setOptionsAlpha(float val){
		options_canvas_group.alpha = val;
	}
	private void setCreditsAlpha(float val){
		credits_canvas_group.alpha = val;
	}

	/// <summary>
	/// Menu input is turned off before the menu fades out, and the options fade starts after the
	/// menu's half second. The quality icon reflects the stored Quality_low value.
	/// </summary>
	public void showOptions(){
		SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.click, 0, false, 1);
		menu_canvas_group.interactable=false; 
		menu_canvas_group.blocksRaycasts=false; 
		setLanguage ();
		LeanTween.value (this.gameObject, setMenuAlpha, 1.0f, 0.0f, .5f);
		LeanTween.value (this.gameObject, setOptionsAlpha, 0.0f, 1.0f, .5f).setDelay(.5f);
		options_canvas_group.interactable = true;
		options_canvas_group.blocksRaycasts = true;
		if (AppPlayerPrefs.getValue ("Quality_low", AppPlayerPrefs.PARAM_TYPE.INT) == "0") {
			quality_icon.sprite = quality_on;
		} else {
			quality_icon.sprite = quality_off;
		}
	}
	public void toggleQuality(){
		SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.click, 0, false, 1);
		StartCoroutine (toggleQualityWait ());
	}
	/// <summary>
	/// options_canvas_group.interactable doubles as a lock: a tap during a toggle finds it false
	/// and does nothing. The stored flag and quality level flip together, "0" with level 1 and "1"
	/// with level 0.
	/// </summary>
	private IEnumerator toggleQualityWait(){
		if (options_canvas_group.interactable) {
			options_canvas_group.interactable=false; 
			yield return new WaitForEndOfFrame();
			if (AppPlayerPrefs.getValue ("Quality_low", AppPlayerPrefs.PARAM_TYPE.INT) == "0") {
				quality_icon.sprite = quality_off;
				AppPlayerPrefs.recordValue ("Quality_low", "1", AppPlayerPrefs.PARAM_TYPE.INT);
				QualitySettings.SetQualityLevel (0);
			} else {
				quality_icon.sprite = quality_on;
				AppPlayerPrefs.recordValue ("Quality_low", "0", AppPlayerPrefs.PARAM_TYPE.INT);
				QualitySettings.SetQualityLevel (1);
			}
			yield return new WaitForEndOfFrame();
			options_canvas_group.interactable=true; 
		}
	}
	public void showCredits(){
		SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.click, 0, false, 1);
		menu_canvas_group.interactable=false; 
		menu_canvas_group.blocksRaycasts=false; 
		LeanTween.value (this.gameObject, setMenuAlpha, 1.0f, 0.0f, .5f);
		LeanTween.value (this.gameObject, setCreditsAlpha, 0.0f, 1.0f, .5f).setDelay(.5f);
		credits_canvas_group.interactable = true;
		credits_canvas_group.blocksRaycasts = true;
	}

	/// <summary>
	/// The alpha check ignores taps until the options panel has fully faded in, so a half-finished
	/// cross-fade is not reversed.
	/// </summary>
	public void backMainMenu(){
		if (options_canvas_group.alpha == 1.0f) {
			SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.click, 0, false, 1);
			options_canvas_group.interactable=false; 
			options_canvas_group.blocksRaycasts=false; 
			LeanTween.value (this.gameObject, setOptionsAlpha, 1.0f, 0.0f, .5f);
			LeanTween.value (this.gameObject, setMenuAlpha, 0.0f, 1.0f, .5f).setDelay(.5f);
			menu_canvas_group.interactable = true;
			menu_canvas_group.blocksRaycasts = true;
		}
	}
	/// <summary>
	/// Same guard and cross-fade as backMainMenu, for the credits panel.
	/// </summary>
	public void backFromCredits(){
		if (credits_canvas_group.alpha == 1.0f) {
			SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.click, 0, false, 1);
			credits_canvas_group.interactable=false;
			credits_canvas_group.blocksRaycasts=false;
			LeanTween.value (this.gameObject, setCreditsAlpha, 1.0f, 0.0f, .5f);
			LeanTween.value (this.gameObject, setMenuAlpha, 0.0f, 1.0f, .5f).setDelay(.5f);
			menu_canvas_group.interactable = true;
			menu_canvas_group.blocksRaycasts = true;
		}
	}

	/// <summary>
	/// Hands control to the game. It fades the title out, sets the canvas sort order to 1, and
	/// undoes the event lock and planet stop set in LoadScene. destroyCoroutine then removes the
	/// title panels two seconds later.
	/// </summary>
	public void StartButton(){
		SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.alert, 0, false, 0.1f);
		LeanTween.value (this.gameObject, setMainTitleAlpha, 1.0f, 0.0f, 1.5f);
		main_title_canvas_group.interactable = false;
		main_title_canvas_group.blocksRaycasts=false; 
		GetComponent<Canvas> ().sortingOrder = 1;

		MainActivity.getInstance ().b_events_locked = false;
		GameObject.Find("/Planet/Planet_null").GetComponent<PlanetRotation>().enabled = true;

		StartCoroutine (destroyCoroutine ());
	}

	/// <summary>
	/// Every label gets a leading dot, and the Start button and the two panel titles are
	/// upper-cased. This runs after loading and on each language change.
	/// </summary>
	private void UpdateTexts(){
		start_text.text = "."+Language.Get("start", "General").ToUpper();
		options_text.text = "."+Language.Get("options", "General");
		credits_text.text = "."+Language.Get("credits", "General");

		optionsTitle_text.text = "."+Language.Get("options", "General").ToUpper();
		language_text.text = "."+Language.Get("languages", "General");
		quality_text.text = "."+Language.Get("quality", "General");
		reset_text.text = "."+Language.Get("reset", "General");
		creditsTitle_text.text = "."+Language.Get("credits", "General").ToUpper();
	}

	public void changeLanguage(string lang){
		SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.click, 0, false, 1);
		AppPlayerPrefs.language = lang;
		setLanguage ();
		UpdateTexts ();
	}

	/// <summary>
	/// Moves the selection marker onto the flag for ES, EN or CA; any other code leaves the marker
	/// where it was.
	/// </summary>
	private void setLanguage(){
		if (AppPlayerPrefs.language == "ES") {
			selected_flag.anchoredPosition = flag2.anchoredPosition;
		} else if (AppPlayerPrefs.language == "EN") {
			selected_flag.anchoredPosition = flag1.anchoredPosition;
		} else if (AppPlayerPrefs.language == "CA") {
			selected_flag.anchoredPosition = flag3.anchoredPosition;
		}
	}

	public void Quit(){
		Application.Quit ();
	}

	/// <summary>
	/// Deletes every stored preference, including First_ini and Quality_low, and then quits, so the
	/// next launch finds none of them.
	/// </summary>
	public void Reset(){
		PlayerPrefs.DeleteAll ();
		Application.Quit ();
	}

	/// <summary>
	/// Shows intro1 to intro4 from the General table, each fading in over 0.5 s and held for 8 s,
	/// with 0.75 s gaps between them. That is 4 × 8 + 3 × 0.75 = 34.25 s before the intro panel
	/// fades out and the menu starts fading in one second later.
	/// </summary>
	private IEnumerator IniTextCoroutine(){
		int i = 1;
		while (i<=4) {
			ini_text.text = Language.Get ("intro"+i, "General");
			LeanTween.value (this.gameObject, setIniTextAlpha, 0.0f, 1.0f, .5f);
			yield return new WaitForSeconds (8f);
			LeanTween.value (this.gameObject, setIniTextAlpha, 1.0f, 0.0f, .5f);
			if (i!=4) {
				yield return new WaitForSeconds (0.75f);
			}
			i++;
		}
		LeanTween.value (this.gameObject, setIniAlpha, 1.0f, 0.0f, 0.5f);
		LeanTween.value (this.gameObject, setMenuAlpha, 0.0f, 1.0f, 1.5f).setDelay (1f);
		AppPlayerPrefs.recordValue ("First_ini", "1", AppPlayerPrefs.PARAM_TYPE.INT);
	}

	/// <summary>
	/// The two-second wait outlasts the 1.5 s title fade started by StartButton.
	/// </summary>
	private IEnumerator destroyCoroutine(){
		yield return new WaitForSeconds (2f);

		// The presentation dialogue runs only once, because its flag is recorded before the
		// message is typed.
		if (AppPlayerPrefs.getValue ("Presentation_done", AppPlayerPrefs.PARAM_TYPE.INT) == "0") {
			AppPlayerPrefs.recordValue ("Presentation_done", "1", AppPlayerPrefs.PARAM_TYPE.INT);
			MainActivity.getInstance ().TypeTextMessage (Language.Get("presentation", "Arco_dialog"), 2, 0);
		}

		// Num_inits counts starts: any stored value below 5 other than -1 is incremented, so 4
		// becomes 5. From 5 on, every start shows the review alert instead, and a stored -1 is
		// neither counted nor alerted. int.Parse throws if the stored string is not an integer.
		int num_inits = int.Parse(AppPlayerPrefs.getValue ("Num_inits", AppPlayerPrefs.PARAM_TYPE.INT));
		if (num_inits >= 5) {
			alert_GUI.showReviewAlert ();
		} else if (num_inits != -1) {
			num_inits++;
			AppPlayerPrefs.recordValue ("Num_inits", (num_inits).ToString (), AppPlayerPrefs.PARAM_TYPE.INT);
		}

		// Removes the intro and title panels now that they are faded out.
		Destroy (first_init_canvas_group.gameObject);
		Destroy (main_title_canvas_group.gameObject);
	}
}
