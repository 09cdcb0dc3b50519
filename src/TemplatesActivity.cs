using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Hands out the prefabs kept as children of the scene's /Templates object, by name.
/// </summary>
public class TemplatesActivity : Activity
{
	protected static TemplatesActivity _instance = null;

	private Dictionary<string, GameObject> templates = new Dictionary<string, GameObject>();

	public static TemplatesActivity getInstance()
	{
		if (_instance == null)
			_instance = create<TemplatesActivity>();
		return _instance;
	}

	public override bool init()
	{
		if (_state == State.OPENED || _state == State.OPENING)
			return true;
		Transform templates_root = GameObject.Find("/Templates").transform;
		for (int i = 0; i < templates_root.childCount; i++)
		{
			templates[templates_root.GetChild(i).name] = templates_root.GetChild(i).gameObject;
		}
		setState = State.OPENED;
		return true;
	}

	public GameObject getTemplateGObyName(string name)
	{
		// Objects may ask for a template in their Start, before Main.Start has run init.
		init();
		GameObject template;
		if (templates.TryGetValue(name, out template))
			return template;
		Debug.LogError("Unknown template: " + name);
		return null;
	}
}
