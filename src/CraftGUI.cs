using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Crafting book and the trade catalogue: every tradable key with its coin value, the merchants'
/// stock, and the recipes by page. A tool's recipe raises the tool's level instead of adding an
/// item.
/// </summary>
public class CraftGUI : Gui
{
	/// <summary>
	/// ShopGUI builds one slot per key in its Awake, so the list is set here and not in Awake.
	/// </summary>
	public string[] keys = {
		"Pinion", "Acorn", "Berry", "Wheat", "Carrot", "Watermelon", "Pumpkin", "Cotton", "Sunflower", "Gabbage", "Corn",
		"Wood", "Stone", "Metal", "Silver_Stone", "Gold_Stone", "Silver", "Gold",
		"Champignon", "Mushroom", "Toadstool", "Limucus", "Bat_wings", "Larva", "Insect_wings", "Poisonous_liquid",
		"Thread", "Fabric", "Crystal_bottle", "Alcohol", "Oil", "Fishing_Rod",
		"Cheese", "Bread", "Soup", "Cake", "Dessert", "Sandwitch", "Dish",
		"Health_potion", "Poisonous_potion", "Gulliver_potion", "Invisibility_potion" };

	/// <summary>
	/// Coin value of each key, in the order of keys.
	/// </summary>
	public int[] values = {
		5, 8, 4, 3, 4, 10, 12, 6, 8, 7, 6,
		2, 2, 6, 10, 20, 40, 80,
		6, 8, 10, 5, 8, 6, 10, 12,
		15, 50, 15, 35, 30, 30,
		25, 12, 30, 40, 45, 50, 70,
		60, 80, 120, 120 };

	/// <summary>
	/// Current stock of each merchant (id 1..3 at index id - 1), one number per key.
	/// </summary>
	public int[][] merchant_filters;

	public int current_page = 1;

	public Text title_text;
	public Image[] recipe_slots = new Image[8];
	public Text[] recipe_names = new Text[8];
	public Text[] recipe_materials = new Text[8];

	private string[] recipe_keys = new string[8];

	private static readonly string[] tools = { "Axe", "Hoe", "Hammer", "Sword", "Staff", "Torch" };

	private static readonly string[][] pages = {
		new string[] { "Axe", "Hoe", "Hammer", "Torch", "Sword", "Staff", "Fishing_Rod" },
		new string[] { "Thread", "Fabric", "Crystal_bottle", "Alcohol", "Oil", "Silver", "Gold" },
		new string[] { "Cheese", "Bread", "Soup", "Cake", "Dessert", "Sandwitch", "Dish" },
		new string[] { "Health_potion", "Poisonous_potion", "Gulliver_potion", "Invisibility_potion" } };

	/// <summary>
	/// Each merchant's stock at the start of a visit.
	/// </summary>
	private static readonly Mat[][] merchants_stock = {
		new Mat[] { new Mat("Pinion", 3), new Mat("Acorn", 2), new Mat("Berry", 5), new Mat("Wheat", 5), new Mat("Carrot", 5),
			new Mat("Watermelon", 3), new Mat("Pumpkin", 3), new Mat("Cotton", 4), new Mat("Sunflower", 4), new Mat("Bread", 2) },
		new Mat[] { new Mat("Wood", 20), new Mat("Stone", 20), new Mat("Metal", 10), new Mat("Silver_Stone", 4), new Mat("Gold_Stone", 2),
			new Mat("Thread", 5), new Mat("Oil", 2), new Mat("Crystal_bottle", 3), new Mat("Gabbage", 4), new Mat("Corn", 4) },
		new Mat[] { new Mat("Champignon", 4), new Mat("Mushroom", 3), new Mat("Toadstool", 2), new Mat("Limucus", 5), new Mat("Bat_wings", 3),
			new Mat("Larva", 3), new Mat("Insect_wings", 3), new Mat("Poisonous_liquid", 2), new Mat("Silver", 2), new Mat("Gold", 1) } };

	private static readonly Dictionary<string, Mat[]> recipes = new Dictionary<string, Mat[]> {
		{ "Axe", new Mat[] { new Mat("Wood", 4), new Mat("Stone", 2) } },
		{ "Hoe", new Mat[] { new Mat("Wood", 4), new Mat("Metal", 1) } },
		{ "Hammer", new Mat[] { new Mat("Wood", 3), new Mat("Stone", 3) } },
		{ "Torch", new Mat[] { new Mat("Wood", 3), new Mat("Limucus", 1) } },
		{ "Sword", new Mat[] { new Mat("Metal", 5), new Mat("Silver", 1) } },
		{ "Staff", new Mat[] { new Mat("Wood", 5), new Mat("Crystal", 5) } },
		{ "Fishing_Rod", new Mat[] { new Mat("Wood", 3), new Mat("Thread", 2) } },
		{ "Thread", new Mat[] { new Mat("Cotton", 2) } },
		{ "Fabric", new Mat[] { new Mat("Thread", 3) } },
		{ "Crystal_bottle", new Mat[] { new Mat("Crystal", 2), new Mat("Stone", 2) } },
		{ "Alcohol", new Mat[] { new Mat("Crystal_bottle", 1), new Mat("Limucus", 2) } },
		{ "Oil", new Mat[] { new Mat("Crystal_bottle", 1), new Mat("Sunflower", 3) } },
		{ "Silver", new Mat[] { new Mat("Silver_Stone", 3) } },
		{ "Gold", new Mat[] { new Mat("Gold_Stone", 3) } },
		{ "Cheese", new Mat[] { new Mat("Wheat", 2), new Mat("Champignon", 1) } },
		{ "Bread", new Mat[] { new Mat("Wheat", 3) } },
		{ "Soup", new Mat[] { new Mat("Carrot", 2), new Mat("Pumpkin", 1) } },
		{ "Cake", new Mat[] { new Mat("Bread", 1), new Mat("Berry", 3) } },
		{ "Dessert", new Mat[] { new Mat("Watermelon", 1), new Mat("Berry", 2) } },
		{ "Sandwitch", new Mat[] { new Mat("Bread", 1), new Mat("Cheese", 1) } },
		{ "Dish", new Mat[] { new Mat("Soup", 1), new Mat("Corn", 2), new Mat("Mushroom", 1) } },
		{ "Health_potion", new Mat[] { new Mat("Crystal_bottle", 1), new Mat("Champignon", 2) } },
		{ "Poisonous_potion", new Mat[] { new Mat("Crystal_bottle", 1), new Mat("Poisonous_liquid", 2) } },
		{ "Gulliver_potion", new Mat[] { new Mat("Crystal_bottle", 1), new Mat("Insect_wings", 2), new Mat("Toadstool", 1) } },
		{ "Invisibility_potion", new Mat[] { new Mat("Crystal_bottle", 1), new Mat("Bat_wings", 2), new Mat("Larva", 1) } } };

	void Awake()
	{
		updateMerchantFilters();
		base.hide();
	}

	public override void show()
	{
		SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.click, 0f, false, 1f);
		base.show();
		loadPage(current_page);
		Analytics.GetInstance().SendScreen("Craft");
	}

	public override void hide()
	{
		SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.click, 0f, false, 1f);
		base.hide();
	}

	public int getValueByName(string key)
	{
		int id = System.Array.IndexOf(keys, key);
		return id == -1 ? -1 : values[id];
	}

	public void updateMerchantFilters()
	{
		merchant_filters = new int[merchants_stock.Length][];
		for (int i = 0; i < merchants_stock.Length; i++)
		{
			merchant_filters[i] = new int[keys.Length];
			foreach (Mat mat in merchants_stock[i])
			{
				merchant_filters[i][getMerchantFilterId(i + 1, mat.key)] = mat.number;
			}
		}
	}

	public int getMerchantNumberByName(int id_merchant, string key)
	{
		int id = getMerchantFilterId(id_merchant, key);
		return id == -1 ? 0 : merchant_filters[id_merchant - 1][id];
	}

	/// <summary>
	/// All merchants share the order of keys, so the index is the same for every merchant.
	/// </summary>
	public int getMerchantFilterId(int id_merchant, string key)
	{
		return System.Array.IndexOf(keys, key);
	}

	/// <summary>
	/// Fills the slots with the page's learned recipes, in page order; unused slots are hidden.
	/// </summary>
	public void loadPage(int page)
	{
		current_page = page;
		title_text.text = Language.Get("craft_page" + page, "General").ToUpper();
		int slot = 0;
		foreach (string key in pages[page - 1])
		{
			if (MainActivity.getInstance().checkCraftRecipe(key))
			{
				recipe_keys[slot] = key;
				recipe_slots[slot].sprite = MainActivity.getInstance().main_GUI.getIcon(key);
				slot++;
			}
		}
		for (; slot < recipe_keys.Length; slot++)
		{
			recipe_keys[slot] = null;
		}
		UpdateInventory();
	}

	/// <summary>
	/// Names show what is held (a tool's level); a cost the player can't pay is in the disable colour.
	/// </summary>
	public void UpdateInventory()
	{
		for (int i = 0; i < recipe_keys.Length; i++)
		{
			string key = recipe_keys[i];
			recipe_slots[i].gameObject.SetActive(key != null);
			if (key == null) continue;

			if (isTool(key))
			{
				recipe_names[i].text = Language.Get(key, "Products") + " LV " + AppPlayerPrefs.getValue(key + "_level", AppPlayerPrefs.PARAM_TYPE.INT);
			}
			else
			{
				recipe_names[i].text = Language.Get(key, "Products") + " (" + MainActivity.getInstance().getNumObject(key) + ")";
			}

			string materials_text = string.Empty;
			foreach (Mat mat in recipes[key])
			{
				materials_text += mat.number + " " + Language.Get(mat.key, "Products") + "  ";
			}
			recipe_materials[i].text = materials_text.Trim();
			recipe_materials[i].color = hasMaterials(key) ? Params.color_enable : Params.color_disable;
		}
	}

	bool isTool(string key)
	{
		return System.Array.IndexOf(tools, key) != -1;
	}

	bool hasMaterials(string key)
	{
		foreach (Mat mat in recipes[key])
		{
			if (MainActivity.getInstance().getNumObject(mat.key) < mat.number)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// A recipe slot's button: crafts the recipe that slot shows.
	/// </summary>
	public void craft(int slot)
	{
		string key = recipe_keys[slot];
		if (key == null) return;
		if (!hasMaterials(key))
		{
			MainActivity.getInstance().TypeTextMessage(Language.Get("no_materials", "Arco_dialog"), 1, 0);
			return;
		}

		foreach (Mat mat in recipes[key])
		{
			MainActivity.getInstance().removeNumObject(mat.key, mat.number);
		}

		if (isTool(key))
		{
			int level = int.Parse(AppPlayerPrefs.getValue(key + "_level", AppPlayerPrefs.PARAM_TYPE.INT)) + 1;
			AppPlayerPrefs.recordValue(key + "_enabled", "1", AppPlayerPrefs.PARAM_TYPE.INT);
			AppPlayerPrefs.recordValue(key + "_level", level.ToString(), AppPlayerPrefs.PARAM_TYPE.INT);
		}
		else
		{
			MainActivity.getInstance().addNumObject(key, 1);
		}

		SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.poof, 0f, false, 1f);
		Analytics.GetInstance().SendEvent("Craft", key);
		// A first tool craft also enables it, so the page is listed again.
		loadPage(current_page);
	}
}
