using UnityEngine;

/// <summary>
/// Game balance constants, plus experience and time helpers. Times are in seconds.
/// </summary>
public static class Params
{
	// Random interval between two of each world event.
	public const float METEO_TIME_MIN = 90f;
	public const float METEO_TIME_MAX = 240f;
	public const float RAIN_TIME_MIN = 60f;
	public const float RAIN_TIME_MAX = 180f;
	public const float INFECT_TIME_MIN = 90f;
	public const float INFECT_TIME_MAX = 240f;
	public const float SPACESHIP_TIME_MIN = 60f;
	public const float SPACESHIP_TIME_MAX = 180f;
	public const float ENEMIES_TIME_MIN = 120f;
	public const float ENEMIES_TIME_MAX = 240f;
	public const float REWARD_TIME_MIN = 60f;
	public const float REWARD_TIME_MAX = 150f;

	public const float RAIN_TIME_DURATION = 20f;
	public const float SPACESHIP_MERCHANT_TIME = 60f;
	public const float REWARD_TIME = 20f;

	public const float TREE_GROWING_TIME = 60f;
	public const float PINE_GROWING_TO_ADULT_TIME = 120f;
	public const float ENCINE_GROWING_TO_ADULT_TIME = 180f;
	public const float BUST_GROWING_TO_ADULT_TIME = 90f;
	public const float TREE_FRUIT_TIME = 60f;
	public const float WATER_POWER_TIME = 10f;

	// Action times, divided by the level of the tool used.
	public const float CROP_ACTION_TIME = 4f;
	public const float CUT_TREE_TIME = 4f;
	public const float BREAK_ROCK_TIME = 4f;
	public const float BUILD_ACTION_TIME = 6f;

	// Experience per action.
	public const int CROP_FIELD_ACTION = 20;
	public const int CRAFTING_ACTION_EXP = 10;
	public const int PLANT_TREE_ACTION = 20;
	public const int BUILDING_ACTION_EXP = 30;

	public const int MAX_NUMBER_UNIQUE_OBJECT = 99999;
	public const int PM_PER_ALTAR_LV = 50;
	public const int MAX_NUMBER_BUILDS = 10;
	public const int MAX_NUMBER_TREES = 15;
	public const int TREES_WELL_RELATION = 5;

	public const float PLANET_RADIUS = 10f;
	public const float PLANET_SCALE = 1f;

	public static readonly Color color_enable = Color.white;
	public static readonly Color color_disable = new Color(0.9f, 0.2f, 0.2f, 1f);

	/// <summary>
	/// EXP_POINTS at which a level ends: 200 for level 1, 600 for level 2, 1200 for level 3...
	/// </summary>
	public static int getLevelExp(int level)
	{
		return 100 * level * (level + 1);
	}

	public static void increaseExp(int n)
	{
		int exp = MainActivity.getInstance().addNumObject("EXP_POINTS", n);
		int level = MainActivity.getInstance().getNumObject("LEVEL");
		// A big gain may pass several levels at once.
		while (exp >= getLevelExp(level))
		{
			level++;
			MainActivity.getInstance().setNumObject("LEVEL", level);
			MainActivity.getInstance().showLevelUp();
		}
		MainActivity.getInstance().updateExpBar();
	}

	/// <summary>
	/// "m:ss", or "h:mm:ss" from an hour up; e.g. 65.2 gives "1:06".
	/// </summary>
	public static string getTime(float seconds)
	{
		int total = Mathf.Max(0, Mathf.CeilToInt(seconds));
		int h = total / 3600;
		int m = total / 60 % 60;
		int s = total % 60;
		if (h > 0)
			return h + ":" + m.ToString("00") + ":" + s.ToString("00");
		return m + ":" + s.ToString("00");
	}
}
