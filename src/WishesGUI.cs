/*
 * Shows the four wish tracks, indexed 0 to 3 across the parallel arrays, using the current wish
 * index, counters and wish lists in WishActivity. A finished track shows a completion icon and
 * text. Any other track shows its current wish, reward and progress bar, and a reward button once
 * progress reaches 100. wishCompleted grants the reward, advances that track and redraws. hide
 * lights the main screen's wish star if any reward button is still showing.
 */
using UnityEngine;
using UnityEngine.UI;

public class WishesGUI : Gui{
	public Text title_text;

	public Text wish_counter;

	public Sprite complete_wishes_sprite;
	public Text[] wishes_texts = new Text[4];
	public Image[] wishes_icons = new Image[4];
	public Image[] wishes_progress_bar = new Image[4];
	public Text[] wishes_progress_texts = new Text[4];
	public Text[] wishes_reward_count = new Text[4];
	public GameObject[] wishes = new GameObject[4];
	public GameObject[] wishes_complete_btn = new GameObject[4];

	public void show(){
		base.show ();
		SoundManagerActivity.getInstance ().PlaySound (SoundManagerActivity.click);
		Analytics.GetInstance ().SendScreen ("Wishes GUI");
		title_text.text = Language.Get ("Wishes", "General").ToUpper ();
		// The loop bound comes from wishes_complete_btn, so every other per-track array must be at
		// least that long.
		for (int i=0; i<wishes_complete_btn.Length; i++) {
			// A track is finished once its current wish index reaches the number of wishes in its
			// list.
			if (WishActivity.getInstance ().types_current_wish [i] >= WishActivity.getInstance ().wishes[i].Count) {
				wishes_icons [i].sprite = complete_wishes_sprite;
				wishes_texts [i].text = Language.Get ("wishes_end", "General");
				wishes_reward_count [i].transform.parent.gameObject.SetActive (false);
				wishes_progress_bar[i].transform.parent.gameObject.SetActive(false);
				wishes_progress_texts[i].gameObject.SetActive(false);
				wishes_complete_btn [i].SetActive (false);
			} else {
				wishes_complete_btn [i].SetActive (false);
				wishes_progress_texts[i].text = Language.Get("Progress", "General").ToUpper();
				// The text key joins track and wish index, so track 2 at wish 1 reads "wish2_1"
				// from the Wishes table.
				wishes_texts[i].text = Language.Get ("wish" + i + "_" + WishActivity.getInstance ().types_current_wish [i], "Wishes");
				wishes_icons[i].sprite = MainActivity.getInstance().main_GUI.getIcon(WishActivity.getInstance().wishes[i][WishActivity.getInstance ().types_current_wish [i]].key);
				wishes_reward_count [i].text = WishActivity.getInstance ().wishes [i] [WishActivity.getInstance ().types_current_wish [i]].reward_count.ToString ();
				// Width is 100 × counter / n_objective clamped to 0–100, with height 5; for
				// example, 3 of 4 gives 75.
				wishes_progress_bar[i].GetComponent<RectTransform> ().sizeDelta = new Vector2 (Mathf.Clamp (100f * WishActivity.getInstance().types_current_wish_counter[i] / WishActivity.getInstance ().wishes [i] [WishActivity.getInstance ().types_current_wish [i]].n_objective, 0f, 100f), 5f);
				
				// Exact comparison with 100 works because the clamp caps any counter at or past
				// the objective to exactly 100.
				if (wishes_progress_bar [i].GetComponent<RectTransform> ().sizeDelta.x == 100) {
					wishes_complete_btn [i].SetActive (true);
					wishes_complete_btn [i].transform.GetChild(0).GetComponent<Text> ().text = Language.Get ("get_reward", "General").ToUpper();
				}
			}

			// Below level 3 the fourth track is hidden regardless of its state, from level 3 on it
			// shows; this check sits inside the loop but only ever touches index 3.
			wishes [3].SetActive (MainActivity.getInstance ().getNumObject ("LEVEL") >= 3);
		}

		wish_counter.text = MainActivity.getInstance ().getNumObject ("Wish").ToString ();
	}

	public void wishCompleted(int type){
		// The analytics value is the wish index before nextWish advances it.
		Analytics.GetInstance ().SendEvent ("Wish Completed type:" + type, WishActivity.getInstance ().types_current_wish [type].ToString());
		MainActivity.getInstance ().addNumObject ("Wish", 1, false);
		SoundManagerActivity.getInstance ().PlaySound (SoundManagerActivity.wish, 0, false, 0.1f);
		// The reward is read from the current wish before nextWish runs, so this call must stay
		// ahead of it.
		MainActivity.getInstance ().addNumObject (WishActivity.getInstance ().wishes [type] [WishActivity.getInstance ().types_current_wish [type]].reward_key, WishActivity.getInstance ().wishes [type] [WishActivity.getInstance ().types_current_wish [type]].reward_count, true);
		WishActivity.getInstance ().nextWish (type);
		// The first reward ever collected hides the wish tutorial hand, and the flag stops that
		// from repeating.
		if (AppPlayerPrefs.getValue ("First_wish_rewarded", AppPlayerPrefs.PARAM_TYPE.INT)=="0") {
			AppPlayerPrefs.recordValue ("First_wish_rewarded", "1", AppPlayerPrefs.PARAM_TYPE.INT);
			MainActivity.getInstance().main_GUI.tuto_wish_hand.SetActive(false);
		}
		// Redrawing moves the track to its next wish, or to the finished state.
		show();
	}
	public void hide(){
		SoundManagerActivity.getInstance ().PlaySound (SoundManagerActivity.click);

		// The star is cleared first and switched back on if any track still has an unclaimed
		// reward.
		MainActivity.getInstance ().main_GUI.wish_star.SetActive (false);
		for (int i=0; i<wishes_complete_btn.Length; i++) {
			if (wishes_complete_btn [i].activeSelf) {
				MainActivity.getInstance ().main_GUI.wish_star.SetActive (true);
			}
		}
		base.hide ();
	}

	void Awake () {
		// This calls base.hide directly rather than this class's hide, so scene start plays no
		// click and leaves the wish star untouched.
		base.hide ();
	}
}
