using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Announces a recipe just learned for a few seconds; recipes learned together (a house level,
/// a book) are announced one after another.
/// </summary>
public class RecipeNotifyController : MonoBehaviour
{
	public GameObject notify_panel;
	public Text title_text;
	public Image recipe_icon;
	public Text recipe_name;

	private const float SHOW_TIME = 3f;
	// The recipe announced now comes first.
	private Queue<string> waiting = new Queue<string>();

	void Awake()
	{
		notify_panel.SetActive(false);
	}

	public void showNotify(string key)
	{
		waiting.Enqueue(key);
		if (waiting.Count == 1)
		{
			StartCoroutine(Notify());
		}
	}

	IEnumerator Notify()
	{
		while (waiting.Count > 0)
		{
			string key = waiting.Peek();
			title_text.text = Language.Get("new_recipe", "General").ToUpper();
			recipe_icon.sprite = MainActivity.getInstance().main_GUI.getIcon(key);
			recipe_name.text = Language.Get(key, "Products");
			notify_panel.SetActive(true);
			SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.bell, 0f, false, 1f);
			yield return new WaitForSeconds(SHOW_TIME);
			waiting.Dequeue();
		}
		notify_panel.SetActive(false);
	}
}
