using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is one process-wide world, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test launches the game as the host does, on fresh prefs of its own and a fixed random seed.
/// </summary>
public abstract class GameTest
{
	protected GameTest()
	{
		PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "game-tests-prefs.txt");
		PlayerPrefs.DeleteAll();
		UnityEngine.Random.InitState(7);
		Player.Launch();
	}

	protected static string Run(string command)
	{
		return Player.Run(command);
	}

	// A finger tap on a point of the planet's surface, (x, y) units away from the hero's spot.
	protected static Vector3 TapGround(float x, float y)
	{
		double a = System.Math.Sqrt(x * x + y * y) / Scenery.R;
		Vector3 point = (new Vector3(0f, 0f, -(float)System.Math.Cos(a)) + new Vector3(x, y, 0f).normalized * (float)System.Math.Sin(a)) * Scenery.R;
		Vector3 screen = Camera.main.WorldToScreenPoint(point);
		Input.SimulateMouseDown(screen);
		Engine.Step();
		Input.SimulateMouseUp(screen);
		Engine.Step();
		return point;
	}

	/// <summary>
	/// From the title to the game: the scene loads, Start unlocks events and rotation.
	/// </summary>
	protected static void Play()
	{
		Run("wait 5");
		Run("press /CanvasTitle MainLoadScene StartButton");
		Run("wait 3");
	}

	/// <summary>
	/// A second launch: prefs saved as at quit, the game started again.
	/// </summary>
	protected static void Relaunch()
	{
		PlayerPrefs.Save();
		Player.Launch();
	}

	protected static MainActivity Main
	{
		get { return MainActivity.getInstance(); }
	}

	protected static string Pref(string key)
	{
		return AppPlayerPrefs.getValue(key, AppPlayerPrefs.PARAM_TYPE.INT);
	}

	protected static void Record(string key, string value)
	{
		AppPlayerPrefs.recordValue(key, value, AppPlayerPrefs.PARAM_TYPE.INT);
	}
}
