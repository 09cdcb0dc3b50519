using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Gives the trees under Trees their ids. Trees planted in play are recorded (type and position)
/// and planted again at the next launch; a cut-down scene tree stays gone.
/// </summary>
public class TreesManager : MonoBehaviour
{
	private const int FIRST_PLANTED_ID = 100;
	private List<TreeController> trees = new List<TreeController>();
	private List<int> planted_ids;

	void Awake()
	{
		// The scene's trees take their ids by order, all of them before a removed one goes, so an
		// id names the same tree at every launch.
		int next_id = 0;
		for (int i = 0; i < transform.childCount; i++)
		{
			TreeController tree = transform.GetChild(i).GetComponent<TreeController>();
			if (tree != null)
			{
				if (tree.id_tree == -1)
				{
					tree.id_tree = next_id;
				}
				next_id++;
				// A scene tree goes on from its saved state and age, like a replanted one.
				tree.pre_exist = true;
				if (AppPlayerPrefs.getValue("tree_" + tree.id_tree + "_removed", AppPlayerPrefs.PARAM_TYPE.INT) == "1")
				{
					tree.gameObject.SetActive(false);
					Destroy(tree.gameObject);
				}
			}
		}
		planted_ids = BuildsManager.readIds("trees_planted");
	}

	void Start()
	{
		TemplatesActivity.getInstance().init();
		foreach (int id in planted_ids)
		{
			GameObject new_tree = Instantiate<GameObject>(TemplatesActivity.getInstance().getTemplateGObyName(AppPlayerPrefs.getValue("tree_" + id + "_type", AppPlayerPrefs.PARAM_TYPE.INT)));
			// Set before the tree's Start: it then goes on from its saved state and age.
			new_tree.GetComponent<TreeController>().id_tree = id;
			new_tree.GetComponent<TreeController>().pre_exist = true;
			new_tree.transform.SetParent(transform);
			new_tree.transform.localPosition = BuildsManager.stringToPosition(AppPlayerPrefs.getValue("tree_" + id + "_position", AppPlayerPrefs.PARAM_TYPE.INT));
			new_tree.transform.up = new_tree.transform.position.normalized;
		}
	}

	public void AddTree(TreeController tree)
	{
		// Only a tree planted in play arrives without an id.
		if (tree.id_tree == -1)
		{
			tree.id_tree = BuildsManager.nextFreeId(planted_ids, FIRST_PLANTED_ID);
			BuildsManager.writeIds("trees_planted", planted_ids);
			AppPlayerPrefs.recordValue("tree_" + tree.id_tree + "_type", tree.tree_type, AppPlayerPrefs.PARAM_TYPE.INT);
			AppPlayerPrefs.recordValue("tree_" + tree.id_tree + "_position", BuildsManager.positionToString(tree.transform.localPosition), AppPlayerPrefs.PARAM_TYPE.INT);
			// The id may have been a former tree's: the new one starts as a seed.
			AppPlayerPrefs.recordValue("tree_" + tree.id_tree + "_last_state", "0", AppPlayerPrefs.PARAM_TYPE.INT);
			AppPlayerPrefs.recordValue("tree_" + tree.id_tree + "_age", "0", AppPlayerPrefs.PARAM_TYPE.INT);
		}
		trees.Add(tree);
	}

	public void removeTree(TreeController tree)
	{
		trees.Remove(tree);
		if (planted_ids.Remove(tree.id_tree))
		{
			BuildsManager.writeIds("trees_planted", planted_ids);
		}
		else
		{
			AppPlayerPrefs.recordValue("tree_" + tree.id_tree + "_removed", "1", AppPlayerPrefs.PARAM_TYPE.INT);
		}
	}

	public int getNumTotalTrees()
	{
		return trees.Count;
	}
}
