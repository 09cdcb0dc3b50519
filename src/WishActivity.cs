/*
 * Keeps each track's position and progress in two arrays indexed by track, which init loads from
 * AppPlayerPrefs under "wish_{track}_current" and "wish_{track}_counter". updateCondition counts a
 * report only when its id equals the id of the track's current wish, then saves the track and
 * turns on the GUI's wish star once the objective is reached. nextWish moves a track on with its
 * counter at zero, and both methods write the track through save right after changing it.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Four tracks of wishes (0 build, 1 deeds, 2 gather, 3 fight), done one after another. Game code
/// reports conditions by id; only the current wish of the track counts them.
/// </summary>
public class WishActivity : Activity
{
	/// <summary>
	/// One wish: the condition id that updateCondition matches, the amount to reach, and a reward
	/// item key and count.
	/// </summary>
	public class Wish
	{
		public string key;
		/// <summary>
		/// Ids are unique within each track but repeat across tracks (3 is in tracks 0, 2 and 3),
		/// so a report must name its track too.
		/// </summary>
		public int id;
		public int n_objective;
		public string reward_key;
		public int reward_count;

		public Wish(string key, int id, int n_objective, string reward_key, int reward_count)
		{
			this.key = key;
			this.id = id;
			this.n_objective = n_objective;
			this.reward_key = reward_key;
			this.reward_count = reward_count;
		}
	}

	protected static WishActivity _instance = null;

	// Texts are "wish{track}_{position}" in the Wishes sheet; key is also the icon's name.
	public List<Wish>[] wishes = new List<Wish>[] {
		new List<Wish> {
			new Wish("Well", 3, 1, "Wood", 10),
			new Wish("House", 4, 1, "Coin", 30),
			new Wish("Campfire", 7, 1, "Stone", 10),
			new Wish("Field", 9, 1, "Wheat", 3),
			new Wish("Well", 12, 1, "Metal", 5),
			new Wish("House", 14, 1, "Coin", 50),
			new Wish("Altar", 21, 1, "Crystal", 20),
			new Wish("House", 25, 1, "Coin", 100),
		},
		new List<Wish> {
			new Wish("Crystal", 4, 1, "Coin", 10),
			new Wish("Field", 6, 1, "Carrot", 2),
			new Wish("Crystal", 9, 3, "Crystal", 10),
			new Wish("Well", 11, 1, "Coin", 20),
			new Wish("Coin", 16, 1, "Coin", 30),
			new Wish("Crystal", 18, 3, "Crystal", 10),
			new Wish("Coin", 20, 1, "Coin", 40),
			new Wish("Stone", 23, 1, "Coin", 30),
			new Wish("Desserts", 25, 1, "Coin", 30),
			new Wish("Field", 26, 1, "Corn", 2),
			new Wish("Coin", 27, 1, "Coin", 20),
			new Wish("Coin", 29, 1, "Crystal", 20),
			new Wish("Coin", 32, 1, "Coin", 100),
			new Wish("Health", 33, 1, "Crystal", 30),
		},
		new List<Wish> {
			new Wish("Wheat", 0, 2, "Carrot", 2),
			new Wish("Pinion", 1, 1, "Wood", 5),
			new Wish("Carrot", 2, 2, "Wheat", 2),
			new Wish("Wood", 3, 10, "Coin", 20),
			new Wish("Champignon", 4, 3, "Coin", 15),
			new Wish("Stone", 5, 15, "Metal", 3),
			new Wish("Pinion", 6, 3, "Coin", 15),
			new Wish("Crystal", 7, 1, "Coin", 20),
			new Wish("Acorn", 8, 1, "Wood", 10),
			new Wish("Wheat", 9, 5, "Coin", 30),
			new Wish("Wood", 10, 30, "Metal", 5),
			new Wish("Berry", 11, 10, "Coin", 20),
			new Wish("Gabbage", 12, 2, "Coin", 25),
			new Wish("Berry", 13, 1, "Berry", 3),
			new Wish("Corn", 14, 2, "Coin", 30),
			new Wish("Stone", 15, 30, "Metal", 5),
			new Wish("Mushroom", 16, 3, "Coin", 20),
			new Wish("Pinion", 17, 3, "Wood", 15),
			new Wish("Cotton", 18, 2, "Coin", 30),
			new Wish("Crystal", 19, 30, "Coin", 50),
			new Wish("Gabbage", 20, 5, "Coin", 40),
			new Wish("Acorn", 21, 5, "Coin", 25),
			new Wish("Stone", 22, 60, "Metal", 10),
			new Wish("Sunflower", 23, 3, "Coin", 40),
			new Wish("Watermelon", 24, 3, "Coin", 50),
			new Wish("Wood", 25, 100, "Coin", 60),
			new Wish("Pumpkin", 26, 3, "Coin", 80),
		},
		new List<Wish> {
			new Wish("Larva", 3, 3, "Coin", 20),
			new Wish("Limucus", 6, 3, "Coin", 25),
			new Wish("Torch", 7, 1, "Coin", 30),
			new Wish("Insect_wings", 8, 3, "Coin", 30),
			new Wish("Poisonous_liquid", 10, 3, "Coin", 35),
			new Wish("Torch", 12, 1, "Coin", 40),
			new Wish("Bat_wings", 13, 3, "Coin", 40),
			new Wish("Crystal", 15, 3, "Crystal", 20),
			new Wish("Well", 18, 3, "Coin", 50),
			new Wish("Crystal", 19, 3, "Crystal", 30),
		},
	};

	/// <summary>
	/// Per track, the index into wishes[track] of the current wish; reaching the track's Count
	/// means the track is finished.
	/// </summary>
	public int[] types_current_wish;
	/// <summary>
	/// Per track, the amount reported toward the current wish; it is not capped at the objective.
	/// </summary>
	public int[] types_current_wish_counter;

	public static WishActivity getInstance()
	{
		if (_instance == null)
			_instance = create<WishActivity>();
		return _instance;
	}

	public override bool init()
	{
		// Later calls return without reloading, so the calls that updateCondition makes do not
		// overwrite the in-memory counters with stored values.
		if (_state == State.OPENED || _state == State.OPENING)
			return true;
		types_current_wish = new int[wishes.Length];
		types_current_wish_counter = new int[wishes.Length];
		for (int t = 0; t < wishes.Length; t++)
		{
			types_current_wish[t] = int.Parse(AppPlayerPrefs.getValue("wish_" + t + "_current", AppPlayerPrefs.PARAM_TYPE.INT));
			types_current_wish_counter[t] = int.Parse(AppPlayerPrefs.getValue("wish_" + t + "_counter", AppPlayerPrefs.PARAM_TYPE.INT));
		}
		setState = State.OPENED;
		return true;
	}

	/// <summary>
	/// type must be a track index from 0 to 3, or the array access throws; n is added as given.
	/// </summary>
	public void updateCondition(int type, int id, int n)
	{
		// Game objects may report in their Start, before Main.Start has run init.
		init();
		// Example: track 2 at index 0 (Wheat, id 0, objective 2): updateCondition(2, 0, 1) twice
		// makes the counter 1 and then 2, and the second call shows the star, while
		// updateCondition(2, 1, 5) is ignored because id 1 belongs to the next wish. The Count
		// test comes first, so a finished track is never indexed past its end.
		if (types_current_wish[type] < wishes[type].Count && wishes[type][types_current_wish[type]].id == id)
		{
			types_current_wish_counter[type] += n;
			save(type);
			// The test is >=, so every report past the objective sets the star active again.
			if (types_current_wish_counter[type] >= wishes[type][types_current_wish[type]].n_objective)
				MainActivity.getInstance().main_GUI.wish_star.SetActive(true);
		}
	}

	/// <summary>
	/// This does not check the objective or the track's end, and the arrays are null until init has
	/// run.
	/// </summary>
	public void nextWish(int type)
	{
		types_current_wish[type]++;
		types_current_wish_counter[type] = 0;
		save(type);
	}

	void save(int type)
	{
		AppPlayerPrefs.recordValue("wish_" + type + "_current", types_current_wish[type].ToString(), AppPlayerPrefs.PARAM_TYPE.INT);
		AppPlayerPrefs.recordValue("wish_" + type + "_counter", types_current_wish_counter[type].ToString(), AppPlayerPrefs.PARAM_TYPE.INT);
	}
}
