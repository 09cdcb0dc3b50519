/*
 * Lists the player's crop stocks as seed slots for one field and, when one is picked, sets that
 * field's crop and sends the hero to crop it. loadSeeds must run first, as it records the field
 * index that selectSeed uses.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Crop seed picker for one field. Slot i shows crop_keys[i] while the player holds some.
/// </summary>
public class SeedsGUI : Gui
{
	/// <summary>
	/// The crops a field grows; a crop is its own seed.
	/// </summary>
	public static readonly string[] crop_keys = { "Wheat", "Carrot", "Watermelon", "Pumpkin", "Cotton", "Sunflower", "Gabbage", "Corn" };

	public Text title_text;
	public Image[] seed_slots = new Image[8];
	public Text[] seed_counters = new Text[8];

	private int id_field = 0;

	public void loadSeeds(int id_field)
	{
		this.id_field = id_field;

		int num_active = 0;
		// The slot and counter arrays are indexed by crop, so they need at least as many entries
		// as crop_keys.
		for (int i = 0; i < crop_keys.Length; i++)
		{
			int n = MainActivity.getInstance().getNumObject(crop_keys[i]);
			seed_slots[i].gameObject.SetActive(n > 0);
			seed_slots[i].sprite = MainActivity.getInstance().main_GUI.getIcon(crop_keys[i]);
			seed_counters[i].text = n.ToString();
			if (n > 0) num_active++;
		}

		// With no crop in stock, the panel stays hidden and a dialog line says so instead.
		if (num_active == 0)
		{
			MainActivity.getInstance().TypeTextMessage(Language.Get("no_seeds", "Arco_dialog"), 0, 0);
			return;
		}

		SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.click, 0f, false, 1f);
		title_text.text = Language.Get("Seeds", "Products").ToUpper();
		base.show();
	}

	public void selectSeed(string key)
	{
		// Field objects are numbered from 1: id_field 0 finds Field1.
		GameObject field = GameObject.Find("/Planet/Planet_null/Builds/Field" + (id_field + 1));
		field.GetComponent<FieldController>().crop_type = key;
		MainActivity.getInstance().actions_manager.character_movement.crop(field);
		hide();
	}

	public override void hide()
	{
		SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.click, 0f, false, 1f);
		base.hide();
	}

	void Awake()
	{
		// Base hide: the panel starts hidden with no click.
		base.hide();
	}
}
