using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Always-on game HUD: the dialog box, the counter popup, the hero's status bars, the action lock
/// buttons and the icon sprites shared by the other panels.
/// </summary>
public class MainGUI : MonoBehaviour
{
	public GameObject dialog_panel;
	public Text dialog_text;
	public Image dialog_portrait;
	/// <summary>
	/// Three emotions per character: index character * 3 + emotion (0 Arco, 1..3 the merchants).
	/// </summary>
	public Sprite[] portraits;

	public GameObject counter_panel;
	public Image counter_icon;
	public Text counter_text;

	public Text health_text;
	public RectTransform health_bar;
	public Text level_text;
	public Text crystals_text;
	public Text exp_text;
	public RectTransform exp_bar;

	/// <summary>
	/// Sprites named after the item keys; other panels and the reward advice read keys back from
	/// these names.
	/// </summary>
	public Sprite[] icons;
	public Sprite[] book_icons;

	public GameObject character_GUI;
	public GameObject break_action_Btn;
	public GameObject end_action_Btn;

	public GameObject tuto_plant_hand;
	public GameObject tuto_wish_hand;
	public GameObject wish_star;

	private const int CHARS_PER_FRAME = 2;
	private const float DIALOG_TIME = 4f;
	private const float COUNTER_TIME = 1.5f;
	private const float BAR_WIDTH = 100f;

	// Each call takes a new id; an older coroutine that sees a newer id stops touching its panel.
	private int message_id = 0;
	private int counter_id = 0;
	private int lock_id = 0;

	void Awake()
	{
		dialog_panel.SetActive(false);
		counter_panel.SetActive(false);
		break_action_Btn.SetActive(false);
		end_action_Btn.SetActive(false);
		wish_star.SetActive(false);
		tuto_wish_hand.SetActive(AppPlayerPrefs.getValue("First_wish_rewarded", AppPlayerPrefs.PARAM_TYPE.INT) == "0");
	}

	void Start()
	{
		updateExp();
		// Rewards left waiting in an earlier session light the star again.
		WishActivity wishes = WishActivity.getInstance();
		wishes.init();
		for (int t = 0; t < wishes.wishes.Length; t++)
		{
			int current = wishes.types_current_wish[t];
			if (current < wishes.wishes[t].Count && wishes.types_current_wish_counter[t] >= wishes.wishes[t][current].n_objective)
			{
				wish_star.SetActive(true);
			}
		}
	}

	public void TypeTextMessage(string message, int emotion = 0, int character = 0)
	{
		message_id++;
		int index = Mathf.Min(character * 3 + emotion, portraits.Length - 1);
		if (index >= 0)
		{
			dialog_portrait.sprite = portraits[index];
		}
		dialog_text.text = string.Empty;
		dialog_panel.SetActive(true);
		StartCoroutine(TypeText(message, message_id));
	}

	IEnumerator TypeText(string message, int id)
	{
		int shown = 0;
		while (shown < message.Length)
		{
			if (id != message_id) yield break;
			shown = Mathf.Min(shown + CHARS_PER_FRAME, message.Length);
			dialog_text.text = message.Substring(0, shown);
			yield return null;
		}
		yield return new WaitForSeconds(DIALOG_TIME);
		if (id == message_id)
		{
			dialog_panel.SetActive(false);
		}
	}

	public void showCounter(string key, int value, int delta)
	{
		counter_id++;
		counter_icon.sprite = getIcon(key);
		counter_text.text = (delta < 0 ? "-" : "+") + Mathf.Abs(delta);
		counter_panel.SetActive(true);
		StartCoroutine(HideCounter(counter_id));
	}

	IEnumerator HideCounter(int id)
	{
		yield return new WaitForSeconds(COUNTER_TIME);
		if (id == counter_id)
		{
			counter_panel.SetActive(false);
		}
	}

	public void updateCharacterStatus()
	{
		Character character = MainActivity.getInstance().actions_manager.character_movement;
		int pv = MainActivity.getInstance().getNumObject("Arco_PV");
		health_text.text = pv + "/" + character.MAX_PV;
		health_bar.sizeDelta = new Vector2(BAR_WIDTH * Mathf.Clamp01((float)pv / character.MAX_PV), health_bar.sizeDelta.y);
		level_text.text = MainActivity.getInstance().getNumObject("LEVEL").ToString();
		int crystals_cap = int.Parse(AppPlayerPrefs.getValue("build_4_level", AppPlayerPrefs.PARAM_TYPE.INT)) * Params.PM_PER_ALTAR_LV;
		crystals_text.text = MainActivity.getInstance().getNumObject("Crystal") + "/" + crystals_cap;
	}

	/// <summary>
	/// The bar fills from the threshold of the previous level to the one of the current level.
	/// </summary>
	public void updateExp()
	{
		// LEVEL is still 0 before the hero's first Start.
		int level = Mathf.Max(1, MainActivity.getInstance().getNumObject("LEVEL"));
		int exp = MainActivity.getInstance().getNumObject("EXP_POINTS");
		int level_start = level > 1 ? Params.getLevelExp(level - 1) : 0;
		int level_end = Params.getLevelExp(level);
		exp_text.text = exp + "/" + level_end;
		exp_bar.sizeDelta = new Vector2(BAR_WIDTH * Mathf.Clamp01((float)(exp - level_start) / (level_end - level_start)), exp_bar.sizeDelta.y);
	}

	public Sprite getIcon(string key)
	{
		return findSprite(icons, key);
	}

	public Sprite getBookIcon(string key)
	{
		return findSprite(book_icons, key);
	}

	Sprite findSprite(Sprite[] sprites, string key)
	{
		for (int i = 0; i < sprites.Length; i++)
		{
			if (sprites[i].name == key)
			{
				return sprites[i];
			}
		}
		return null;
	}

	public void showCharacterGUI()
	{
		character_GUI.SetActive(true);
		// The crystal cap follows the altar, which may have been upgraded meanwhile.
		updateCharacterStatus();
	}

	public void hideCharacterGUI()
	{
		character_GUI.SetActive(false);
	}

	public void LockCharacter(float seconds)
	{
		lock_id++;
		break_action_Btn.SetActive(true);
		end_action_Btn.SetActive(true);
		StartCoroutine(Unlock(seconds, lock_id));
	}

	IEnumerator Unlock(float seconds, int id)
	{
		yield return new WaitForSeconds(seconds);
		if (id == lock_id)
		{
			break_action_Btn.SetActive(false);
			end_action_Btn.SetActive(false);
		}
	}
}
