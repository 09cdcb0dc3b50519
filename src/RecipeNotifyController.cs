using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Announces a recipe just learned for a few seconds.
/// </summary>
public class RecipeNotifyController : MonoBehaviour
{
	public GameObject notify_panel;
	public Text title_text;
	public Image recipe_icon;
	public Text recipe_name;

	private const float SHOW_TIME = 3f;
	// A newer notice keeps the panel up for its own full time.
	private int notify_id = 0;

	void Awake()
	{
		notify_panel.SetActive(false);
	}

	public void showNotify(string key)
	{
		notify_id++;
		title_text.text = Language.Get("new_recipe", "General").ToUpper();
		recipe_icon.sprite = MainActivity.getInstance().main_GUI.getIcon(key);
		recipe_name.text = Language.Get(key, "Products");
		notify_panel.SetActive(true);
		SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.bell, 0f, false, 1f);
		StartCoroutine(HideNotify(notify_id));
	}

	IEnumerator HideNotify(int id)
	{
		yield return new WaitForSeconds(SHOW_TIME);
		if (id == notify_id)
		{
			notify_panel.SetActive(false);
		}
	}
}
