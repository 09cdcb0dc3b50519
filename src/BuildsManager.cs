using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// A counter key and how many of it a building takes.
/// </summary>
public struct Mat
{
	public string key;
	public int number;

	public Mat(string key, int number)
	{
		this.key = key;
		this.number = number;
	}
}

/// <summary>
/// A building type: materials[0] is its build cost and materials[level] the cost to go up from that
/// level, so materials.Count is its last level.
/// </summary>
public class Build
{
	public string type;
	public List<List<Mat>> materials = new List<List<Mat>>();

	public Build(string type, params Mat[][] levels)
	{
		this.type = type;
		foreach (Mat[] level in levels)
		{
			materials.Add(new List<Mat>(level));
		}
	}
}

/// <summary>
/// Gives the buildings under Builds their ids and saved levels. The buildings placed in play are
/// recorded (type and position) and built again from their templates at the next launch.
/// </summary>
public class BuildsManager : MonoBehaviour
{
	public Build Campfire = new Build("Campfire",
		new[] { new Mat("Stone", 5) });
	public Build Well = new Build("Well",
		new[] { new Mat("Wood", 4), new Mat("Stone", 4) },
		new[] { new Mat("Wood", 8), new Mat("Stone", 8) },
		new[] { new Mat("Wood", 12), new Mat("Stone", 12), new Mat("Metal", 4) });
	public Build Bridge = new Build("Bridge",
		new[] { new Mat("Wood", 10), new Mat("Stone", 5) });
	public Build House = new Build("House",
		new[] { new Mat("Wood", 10), new Mat("Stone", 10) },
		new[] { new Mat("Wood", 10), new Mat("Stone", 10) },
		new[] { new Mat("Wood", 20), new Mat("Stone", 15), new Mat("Metal", 5) },
		new[] { new Mat("Wood", 30), new Mat("Stone", 20), new Mat("Metal", 10), new Mat("Silver", 5) });
	public Build Field = new Build("Field",
		new[] { new Mat("Wood", 5) },
		new[] { new Mat("Wood", 8), new Mat("Stone", 4) },
		new[] { new Mat("Wood", 15), new Mat("Stone", 8), new Mat("Metal", 3) });
	public Build Altar = new Build("Altar",
		new[] { new Mat("Stone", 10) },
		new[] { new Mat("Stone", 10), new Mat("Metal", 2) },
		new[] { new Mat("Stone", 15), new Mat("Metal", 5) },
		new[] { new Mat("Stone", 20), new Mat("Silver", 3) },
		new[] { new Mat("Stone", 30), new Mat("Gold", 3) });

	public int num_Well = 0;

	// The scene's buildings take their id from this list (House 0 ... Altar 4); those placed in
	// play take the first free id from FIRST_PLACED_ID.
	private string[] scene_builds = { "House", "Field1", "Field2", "Field3", "Altar" };
	private const int FIRST_PLACED_ID = 10;
	private List<int> placed_ids;

	void Awake()
	{
		int next_scene_id = scene_builds.Length;
		for (int i = 0; i < transform.childCount; i++)
		{
			BuildController build = transform.GetChild(i).GetComponent<BuildController>();
			if (build != null && build.id_build == -1)
			{
				build.id_build = System.Array.IndexOf(scene_builds, build.name);
				if (build.id_build == -1)
				{
					build.id_build = next_scene_id++;
				}
			}
		}
		placed_ids = readIds("builds_placed");
	}

	void Start()
	{
		TemplatesActivity.getInstance().init();
		foreach (int id in placed_ids)
		{
			GameObject build = Instantiate<GameObject>(TemplatesActivity.getInstance().getTemplateGObyName(AppPlayerPrefs.getValue("build_" + id + "_type", AppPlayerPrefs.PARAM_TYPE.INT)));
			// Set before the building's Start, which reads its saved data by id (WellController).
			build.GetComponent<BuildController>().id_build = id;
			build.transform.SetParent(transform);
			build.transform.localPosition = stringToPosition(AppPlayerPrefs.getValue("build_" + id + "_position", AppPlayerPrefs.PARAM_TYPE.INT));
			build.transform.up = build.transform.position.normalized;
		}
	}

	public Build getBuild(string type)
	{
		foreach (Build build in new Build[] { Campfire, Well, Bridge, House, Field, Altar })
		{
			if (build.type == type)
			{
				return build;
			}
		}
		return null;
	}

	public void AddBuild(BuildController build)
	{
		// Only a building placed in play arrives without an id.
		if (build.id_build == -1)
		{
			build.id_build = nextFreeId(placed_ids, FIRST_PLACED_ID);
			writeIds("builds_placed", placed_ids);
			AppPlayerPrefs.recordValue("build_" + build.id_build + "_type", build.build_type, AppPlayerPrefs.PARAM_TYPE.INT);
			AppPlayerPrefs.recordValue("build_" + build.id_build + "_position", positionToString(build.transform.localPosition), AppPlayerPrefs.PARAM_TYPE.INT);
		}

		build.build_level = int.Parse(AppPlayerPrefs.getValue("build_" + build.id_build + "_level", AppPlayerPrefs.PARAM_TYPE.INT));

		if (build.build_type == "Well")
		{
			num_Well++;
		}
	}

	public void removeBuild(BuildController build)
	{
		if (build.build_type == "Well")
		{
			num_Well--;
			AppPlayerPrefs.recordValue("Well_" + build.id_build + "_waterBuckets", "0", AppPlayerPrefs.PARAM_TYPE.INT);
		}
		// The id may be given again: a new building there starts from level 1.
		AppPlayerPrefs.recordValue("build_" + build.id_build + "_level", "1", AppPlayerPrefs.PARAM_TYPE.INT);
		if (placed_ids.Remove(build.id_build))
		{
			writeIds("builds_placed", placed_ids);
		}
	}

	/// <summary>
	/// The buildings placed in play, which Params.MAX_NUMBER_BUILDS caps.
	/// </summary>
	public int getNumTotalBuilds()
	{
		return placed_ids.Count;
	}

	/// <summary>
	/// The first id from first up not in ids, which it joins.
	/// </summary>
	public static int nextFreeId(List<int> ids, int first)
	{
		int id = first;
		while (ids.Contains(id))
		{
			id++;
		}
		ids.Add(id);
		return id;
	}

	/// <summary>
	/// A saved list of ids, "10,11"; a key never saved ("0") is an empty list.
	/// </summary>
	public static List<int> readIds(string key)
	{
		List<int> ids = new List<int>();
		string value = AppPlayerPrefs.getValue(key, AppPlayerPrefs.PARAM_TYPE.INT);
		if (value != "0")
		{
			foreach (string id in value.Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries))
			{
				ids.Add(int.Parse(id));
			}
		}
		return ids;
	}

	public static void writeIds(string key, List<int> ids)
	{
		AppPlayerPrefs.recordValue(key, string.Join(",", ids), AppPlayerPrefs.PARAM_TYPE.INT);
	}

	public static string positionToString(Vector3 position)
	{
		return position.x.ToString("R", CultureInfo.InvariantCulture) + ";" + position.y.ToString("R", CultureInfo.InvariantCulture) + ";" + position.z.ToString("R", CultureInfo.InvariantCulture);
	}

	public static Vector3 stringToPosition(string value)
	{
		string[] parts = value.Split(';');
		return new Vector3(float.Parse(parts[0], CultureInfo.InvariantCulture), float.Parse(parts[1], CultureInfo.InvariantCulture), float.Parse(parts[2], CultureInfo.InvariantCulture));
	}
}
