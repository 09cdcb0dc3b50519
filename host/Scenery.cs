using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What the Unity editor would have saved in the scenes: objects, their components, placeholder art
/// and the inspector references, made in code.
/// </summary>
public static class Scenery
{
	// The planet's world radius; the hero's spot is (0, 0, -R), facing the camera.
	public const float R = Params.PLANET_RADIUS * Params.PLANET_SCALE;

	// Inspector references that start empty in the scene: the code sets them in play.
	static readonly string[] keep_null = { "selected_GO", "tree_status", "parent_GO", "enemy_controller", "CombatGUI" };

	public static GameObject Obj(string name, Transform parent, params Type[] components)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent, false);
		foreach (Type t in components)
		{
			go.AddComponent(t);
		}
		return go;
	}

	// A UI object: a RectTransform and the given components.
	public static GameObject Ui(string name, Transform parent, params Type[] components)
	{
		GameObject go = Obj(name, parent, typeof(RectTransform));
		foreach (Type t in components)
		{
			go.AddComponent(t);
		}
		return go;
	}

	public static T Ui<T>(string name, Transform parent) where T : Component
	{
		return (T)Ui(name, parent, typeof(T)).GetComponent(typeof(T));
	}

	public static CanvasGroup Group(string name, Transform parent, float alpha)
	{
		CanvasGroup group = Ui<CanvasGroup>(name, parent);
		group.alpha = alpha;
		group.interactable = group.blocksRaycasts = alpha > 0f;
		return group;
	}

	/// <summary>
	/// Stands the object on the planet (x, y) units of surface away from the hero's spot, up along
	/// the outward normal, with a box collider of the given size around its foot.
	/// </summary>
	public static GameObject Ground(GameObject go, float x, float y, float size = 1.2f)
	{
		float angle = (float)System.Math.Sqrt(x * x + y * y) / R;
		Vector3 normal = new Vector3(0f, 0f, -(float)System.Math.Cos(angle)) + (angle == 0f ? Vector3.zero : new Vector3(x, y, 0f).normalized * (float)System.Math.Sin(angle));
		go.transform.position = normal * R;
		go.transform.up = normal;
		if (size > 0f)
		{
			go.AddComponent<BoxCollider>().size = Vector3.one * size;
		}
		return go;
	}

	public static Animation Anim(GameObject go, float length, params string[] clips)
	{
		Animation anim = go.AddComponent<Animation>();
		foreach (string clip in clips)
		{
			anim.AddClip(new AnimationClip(clip, length), clip);
		}
		return anim;
	}

	public static Sprite[] Sprites(IEnumerable<string> names)
	{
		List<Sprite> sprites = new List<Sprite>();
		foreach (string name in names)
		{
			sprites.Add(new Sprite(name));
		}
		return sprites.ToArray();
	}

	/// <summary>
	/// Sets the named inspector fields of a component to placeholders made under parent, e.g. the
	/// texts of a panel inside that panel. Returns the last one made.
	/// </summary>
	public static Component Put(Component owner, Transform parent, params string[] fields)
	{
		Component last = null;
		foreach (string name in fields)
		{
			FieldInfo field = owner.GetType().GetField(name);
			if (field.GetValue(owner) is Array array)
			{
				for (int i = 0; i < array.Length; i++)
				{
					array.SetValue(Make(field.FieldType.GetElementType(), name + i, parent, null), i);
				}
				continue;
			}
			object value = Make(field.FieldType, name, parent, null);
			field.SetValue(owner, value);
			last = value as Component ?? (value as GameObject)?.transform;
		}
		return last;
	}

	// A panel field made under the owner, holding the other fields.
	public static Transform Panel(Component owner, string panel, params string[] fields)
	{
		Transform t = (Transform)Put(owner, owner.transform, panel);
		Put(owner, t, fields);
		return t;
	}

	/// <summary>
	/// The editor's part: every empty public reference of the scene's scripts gets a placeholder
	/// child named after the field (or the scene's only script of the field's type), and every empty
	/// slot of a sized array one named field + index.
	/// </summary>
	public static void Fill(params GameObject[] roots)
	{
		List<MonoBehaviour> scripts = new List<MonoBehaviour>();
		foreach (GameObject root in roots)
		{
			scripts.AddRange(root.GetComponentsInChildren<MonoBehaviour>(true));
		}
		foreach (MonoBehaviour script in scripts)
		{
			foreach (FieldInfo field in script.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				object value = field.GetValue(script);
				if (value is Array array && array.Rank == 1)
				{
					for (int i = 0; i < array.Length; i++)
					{
						if (Unset(array.GetValue(i)))
						{
							array.SetValue(Make(field.FieldType.GetElementType(), field.Name + i, script.transform, scripts), i);
						}
					}
				}
				else if (Unset(value) && Array.IndexOf(keep_null, field.Name) == -1)
				{
					object made = Make(field.FieldType, field.Name, script.transform, scripts);
					if (made != null)
					{
						field.SetValue(script, made);
					}
				}
			}
		}
	}

	static bool Unset(object value)
	{
		return value == null || (value is UnityEngine.Object o && o == null);
	}

	static object Make(Type type, string name, Transform parent, List<MonoBehaviour> scripts)
	{
		if (type == typeof(Sprite)) return new Sprite(name);
		if (type == typeof(Material)) return new Material(name);
		// Children of a UI object are UI objects.
		Type[] ui = parent is RectTransform ? new[] { typeof(RectTransform) } : new Type[0];
		if (type == typeof(GameObject)) return Obj(name, parent, ui);
		if (type == typeof(Transform)) return Obj(name, parent, ui).transform;
		if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract) return null;
		if (type.Assembly != typeof(GameObject).Assembly)
		{
			// A game script: the scene's only one of that type.
			MonoBehaviour found = null;
			foreach (MonoBehaviour script in scripts ?? new List<MonoBehaviour>())
			{
				if (type.IsInstanceOfType(script))
				{
					if (found != null) return null;
					found = script;
				}
			}
			return found;
		}
		GameObject go = Obj(name, parent, ui);
		return go.GetComponent(type) ?? go.AddComponent(type);
	}
}
