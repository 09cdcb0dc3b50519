/*
 * Runs the merchant trade screen for both buying from and selling to a merchant, with the player's
 * goods or the merchant's stock on one side and a cart of up to eight entries on the other.
 * ShopGUI.StartMerchantMode sets the mode and opens the screen; show rebuilds both panels and
 * pauses the game. Clicks on the left-side slots add to products_to_sell, and clicks on the cart
 * slots take items back out. UpdateCoins re-totals the cart after each change, and Sell applies
 * coins, items, recipes and wish conditions before closing. Items, cart entries and slots are
 * matched by the sprite name of each slot's icon.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class ShopGUI : Gui
{
	public Image              buyer_icon;
	public Image              seller_icon;
	public Sprite             Arco_sprite;
	public Sprite[]           Merchant_sprite;
	public Text               buyer_name;
	public Text               seller_name;
	public Text               transaction_btn_text;
	public Text               coins_text;
	public Text               user_coins_buyer;
	public Text               user_coins_seller;
	public Text               dialog_btn1_text;
	public Text               dialog_btn2_text;
	public GameObject[]       buyer_slots = new GameObject[8];
	public GameObject[]       seller_inventory_slots;
	public Transform          Seller_slots_parent;
	public GameObject         seller_slot1;
	public GameObject         Dialog;
	public Button             transaction_btn;
	public CraftGUI           Craft_GUI;

	/// <summary>
	/// Merchant portraits shown in the buy/sell choice dialog.
	/// </summary>
	public Image 			  dialog_merchant1;
	public Image 			  dialog_merchant2;

	/// <summary>
	/// Cart contents in either mode, keyed by icon sprite name; capped at eight entries, the same
	/// count as buyer_slots.
	/// </summary>
	List<Mat>                 products_to_sell = new List<Mat>();
	/// <summary>
	/// Compared by exact string in every branch, so a value other than "Buyer" or "Seller" skips
	/// the mode-specific setup.
	/// </summary>
	private string            merchant_mode = "Buyer"; // "Buyer", "Seller"

	/// <summary>
	/// 1-based merchant number; index into Merchant_sprite and merchant_filters after subtracting
	/// 1.
	/// </summary>
	private int               id_merchant = 1;
	/// <summary>
	/// Parallel arrays: the price at an index belongs to the book name at the same index, so both
	/// must keep the same length and order.
	/// </summary>
	private string[]          magic_books = new string[] { "Health", "Poisonous", "Gulliver", "Invisibility" };
	private int[]             magic_books_value = new int[] { 500, 1000, 2000, 2000 };
	private string[]          cooking_books = new string[] { "Desserts", "Dishes" };
	private int[]             cooking_books_value = new int[] { 500, 1000 };

	/// <summary>
	/// Cart total computed by UpdateCoins and spent or credited by Sell.
	/// </summary>
	private int               Coins = 0;

	/// <summary>
	/// Linear lookup in the parallel arrays; -1 means "not a magic book", which UpdateCoins and
	/// Sell use to tell books from craft items.
	/// </summary>
	private int getMagicBookValue(string key)
	{
		for (int i = 0 ; i < magic_books.Length ; i++)
		{
			if (magic_books[i] == key)
			{
				return magic_books_value[i];
			}
		}

		return -1;
	}

	private int getCookingBookValue(string key)
	{
		for (int i = 0 ; i < cooking_books.Length ; i++)
		{
			if (cooking_books[i] == key)
			{
				return cooking_books_value[i];
			}
		}
		
		return -1;
	}

	/// <summary>
	/// Clears the cart first so both panels and the total are rebuilt from an empty selection, then
	/// labels buyer and seller sides by mode.
	/// </summary>
	public void show()
	{
		SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.click, 0f, false, 1f);
		base.show();

		this.products_to_sell.Clear();
		UpdateBuyerInventory();
		UpdateSellerInventory();

		UpdateCoins();
		
		this.transaction_btn.interactable = true;
		this.coins_text.color = Params.color_enable;

		if (this.merchant_mode == "Buyer")
		{
			this.user_coins_buyer.gameObject.SetActive(true);
			this.user_coins_seller.gameObject.SetActive(false);

			buyer_icon.sprite  = Arco_sprite;
			seller_icon.sprite = Merchant_sprite[this.id_merchant - 1];
			buyer_name.text    = "ARCO";
			seller_name.text   = Language.Get("Merchant"+this.id_merchant+"_name", "Arco_dialog").ToUpper();
			transaction_btn_text.text = Language.Get("buy", "General").ToUpper();
		}
		else if (this.merchant_mode == "Seller")
		{
			this.user_coins_buyer.gameObject.SetActive(false);
			this.user_coins_seller.gameObject.SetActive(true);

			buyer_icon.sprite  = Merchant_sprite[this.id_merchant - 1];
			seller_icon.sprite = Arco_sprite;
			buyer_name.text    = Language.Get("Merchant"+this.id_merchant+"_name", "Arco_dialog").ToUpper();
			seller_name.text   = "ARCO";
			transaction_btn_text.text = Language.Get("sell", "General").ToUpper();
		}

		// Pauses scaled game time while the shop is open; hide sets it back to 1.
		Time.timeScale = 0f;

		// Analytics
		Analytics.GetInstance().SendScreen("Shop");
	}

	public void hide()
    {
		SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.click, 0f, false, 1f);
		Time.timeScale = 1f;
		base.hide();
	}

	public void setRandomMerchant()
	{
		// The integer overload of Random.Range excludes the upper bound, so this picks 1, 2 or 3.
		this.id_merchant = Random.Range(1, 4);

		// Merchant 3 falls back to merchant 1 while the LEVEL count is below 10.
		if (this.id_merchant == 3 && MainActivity.getInstance().getNumObject("LEVEL") < 10)
		{
			this.id_merchant = 1;
		}
	}

	/// <summary>
	/// Builds one seller slot per Craft_GUI.keys entry by cloning the template, then destroys the
	/// template so only clones stay under Seller_slots_parent.
	/// </summary>
	void Awake()
	{
		this.seller_inventory_slots = new GameObject[this.Craft_GUI.keys.Length];
		for (int i = 0 ; i < this.Craft_GUI.keys.Length ; i++)
		{
			GameObject newSlot = Instantiate(this.seller_slot1);
			newSlot.transform.SetParent(this.Seller_slots_parent);
			newSlot.transform.localScale = new Vector3(1f, 1f, 1f);

			// newSlot is declared inside the loop, so each listener captures its own slot.
			newSlot.GetComponent<Button>().onClick.AddListener(() => { AddProductToSell(newSlot); });

			this.seller_inventory_slots[i] = newSlot;
		}
		Destroy(this.seller_slot1);

		for (int i = 0 ; i < this.buyer_slots.Length ; i++)
		{
			// Copying into a loop-local gives each closure its own slot rather than the shared
			// loop counter.
			GameObject buyerSlot = this.buyer_slots[i];
			this.buyer_slots[i].GetComponent<Button>().onClick.AddListener(() => { RemoveSellProduct(buyerSlot); });
		}

		// Starts the screen hidden.
		base.hide();
	}
	
	/// <summary>
	/// Rebuilds the left panel: slot i always shows Craft_GUI.keys[i]. Slot text holds price, icon
	/// and available count, and AddProductToSell later reads those.
	/// </summary>
	public void UpdateSellerInventory()
	{
		// Scrolls the list back to the top on every rebuild.
		this.Seller_slots_parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);
		int slotIndx = 0;

		for (int i = 0 ; i < this.Craft_GUI.keys.Length ; i++)
		{
			if (this.merchant_mode == "Seller")
			{
				if (MainActivity.getInstance().getNumObject(this.Craft_GUI.keys[i]) > 0)
				{
					this.seller_inventory_slots[i].SetActive(true);
					
					// A filter value of 0 means this merchant does not stock the item, so it buys
					// it at half price rounded up; a value of 7 shows "4 c".
					if (this.Craft_GUI.merchant_filters[this.id_merchant - 1][i] == 0)
					{
						this.seller_inventory_slots[i].transform.GetChild(0).GetChild(0).GetComponent<Text>().text      = Mathf.Ceil(this.Craft_GUI.getValueByName(this.Craft_GUI.keys[i]) / 2f).ToString() + " c";
					}
					else
					{
						this.seller_inventory_slots[i].transform.GetChild(0).GetChild(0).GetComponent<Text>().text      = this.Craft_GUI.getValueByName(this.Craft_GUI.keys[i]).ToString() + " c";
					}
					this.seller_inventory_slots[i].transform.GetChild(1             ).GetComponent<Image>().sprite       = MainActivity.getInstance().main_GUI.getIcon(this.Craft_GUI.keys[i]);
					this.seller_inventory_slots[i].transform.GetChild(2).GetChild(0).GetComponent<Text>().text           = MainActivity.getInstance().getNumObject(this.Craft_GUI.keys[i]).ToString();
					this.seller_inventory_slots[i].GetComponent<Button>().interactable = true;

					slotIndx++;
				}
				else
				{
					this.seller_inventory_slots[i].SetActive(false);
				}
			}
			else if (this.merchant_mode == "Buyer")
			{
				// In buy mode the filter entry is the merchant's remaining stock, and only items
				// with a non-zero entry are listed.
				if (this.Craft_GUI.merchant_filters[this.id_merchant - 1][i] != 0)
				{
					this.seller_inventory_slots[i].SetActive(true);
					this.seller_inventory_slots[i].transform.GetChild(0).GetChild(0).GetComponent<Text>().text      = this.Craft_GUI.getValueByName(this.Craft_GUI.keys[i]).ToString() + " c";
					this.seller_inventory_slots[i].transform.GetChild(1             ).GetComponent<Image>().sprite       = MainActivity.getInstance().main_GUI.getIcon(this.Craft_GUI.keys[i]);
					this.seller_inventory_slots[i].transform.GetChild(2).GetChild(0).GetComponent<Text>().text           = this.Craft_GUI.merchant_filters[this.id_merchant - 1][i].ToString();
					this.seller_inventory_slots[i].GetComponent<Button>().interactable = true;
					
					slotIndx++;
				}
				else
				{
					this.seller_inventory_slots[i].SetActive(false);
				}
			}
		}

		// Books are placed into the first slot left inactive by the loop above; a book already
		// recorded as enabled is not offered again.
		if (this.id_merchant == 1 && this.merchant_mode == "Buyer" && int.Parse(AppPlayerPrefs.getValue("build_0_level", AppPlayerPrefs.PARAM_TYPE.INT)) >= 3)	// Cooking books unlocked
		{
			for (int i = 0 ; i < this.cooking_books.Length ; i++)
			{
				if (AppPlayerPrefs.getValue(this.cooking_books[i] + "_enabled", AppPlayerPrefs.PARAM_TYPE.INT) != "1")
				{
					for (int j = 0 ; j < this.seller_inventory_slots.Length ; j++)
					{
						// Each book takes a different free slot because the slot just filled is
						// set active before the break.
						if (!this.seller_inventory_slots[j].activeSelf)
						{
							this.seller_inventory_slots[j].transform.GetChild(1).                    GetComponent<Image>().sprite = MainActivity.getInstance().main_GUI.getBookIcon(this.cooking_books[i]);
							this.seller_inventory_slots[j].transform.GetChild(0).GetChild(0).        GetComponent<Text> ().text   = this.cooking_books_value[i].ToString() + " c";
							this.seller_inventory_slots[j].transform.GetChild(2).GetChild(0).        GetComponent<Text> ().text   = "1";
							this.seller_inventory_slots[j].SetActive(true);
							this.seller_inventory_slots[j].GetComponent<Button>().interactable = true;
							slotIndx++;
							break;
						}
					}
				}
			}
		}

		if (this.id_merchant == 3 && this.merchant_mode == "Buyer" && int.Parse(AppPlayerPrefs.getValue("build_0_level", AppPlayerPrefs.PARAM_TYPE.INT)) >= 4)	// Magic books unlocked
		{
			for (int i = 0 ; i < this.magic_books.Length ; i++)
			{
				if (AppPlayerPrefs.getValue(this.magic_books[i] + "_potion_enabled", AppPlayerPrefs.PARAM_TYPE.INT) != "1")
				{
					for (int j = 0 ; j < this.seller_inventory_slots.Length ; j++)
					{
						if (!this.seller_inventory_slots[j].activeSelf)
						{
							this.seller_inventory_slots[j].transform.GetChild(1). 					 GetComponent<Image>().sprite = MainActivity.getInstance().main_GUI.getBookIcon(this.magic_books[i]);
							this.seller_inventory_slots[j].transform.GetChild(0).GetChild(0).        GetComponent<Text> ().text   = this.magic_books_value[i].ToString() + " c";
							this.seller_inventory_slots[j].transform.GetChild(2).GetChild(0).        GetComponent<Text> ().text   = "1";
							this.seller_inventory_slots[j].SetActive(true);
							this.seller_inventory_slots[j].GetComponent<Button>().interactable = true;
							slotIndx++;
							break;
						}
					}
				}
			}
		}

		if (this.merchant_mode == "Buyer")
        {
			this.user_coins_buyer.text   = this.formatCoins(MainActivity.getInstance().getNumObject("Coin"), false);
		}
        else
        {
			this.user_coins_seller.text  = this.formatCoins(MainActivity.getInstance().getNumObject("Coin"), false);
		}

		// Four slots per row, 70 units per row; 9 shown slots give (9/4 + 1) * 70 = 210, and an
		// exact multiple such as 8 still adds one extra row.
		this.Seller_slots_parent.GetComponent<RectTransform>().sizeDelta = new Vector2(321, ((slotIndx / 4 ) + 1) * 70);
	}

	/// <summary>
	/// Shows one cart slot per cart entry in order and hides the rest.
	/// </summary>
	public void UpdateBuyerInventory()
	{
		for (int i = 0 ; i < this.buyer_slots.Length ; i++)
		{
			if (i < this.products_to_sell.Count)
			{
				this.buyer_slots[i].SetActive(true);
				this.buyer_slots[i].transform.GetChild(0).             GetComponent<Image>().sprite = MainActivity.getInstance().main_GUI.getIcon(this.products_to_sell[i].key);
				
				// Book keys have no regular item icon, so a null sprite falls back to the book
				// icon.
				if (this.buyer_slots[i].transform.GetChild(0).GetComponent<Image>().sprite == null)
                {
					this.buyer_slots[i].transform.GetChild(0).GetComponent<Image>().sprite = MainActivity.getInstance().main_GUI.getBookIcon(this.products_to_sell[i].key);
				}
				this.buyer_slots[i].transform.GetChild(1).GetChild(0). GetComponent<Text>().text  = this.products_to_sell[i].number.ToString();
			}
			else
			{
				this.buyer_slots[i].SetActive(false);
			}
		}
	}

	/// <summary>
	/// Moves one unit from a left-panel slot into the cart, either as a new entry or by adding to
	/// the matching one.
	/// </summary>
	public void AddProductToSell(GameObject slot)
	{
		SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.click, 0f, false, 1f);
		string key   = slot.transform.GetChild(1).     GetComponent<Image>().sprite.name;
		int    index = this.checkSlot(key);

		// checkSlot returns Count when the key is not yet in the cart, which signals a new entry.
		if (index == this.products_to_sell.Count)
		{
			if (this.products_to_sell.Count < 8)
			{
				this.products_to_sell.Add(new Mat(key, 1));
			}
			else
			{
				// A ninth distinct item is refused before the slot count is touched.
				return;
			}
		}
		else
		{
			// The entry is replaced rather than edited in place, since indexing a List returns a
			// copy when the element type is a struct.
			this.products_to_sell[index] = new Mat(key, this.products_to_sell[index].number + 1);
		}

		// The displayed count is the only record of how many units remain to pick, so it is parsed
		// back from the label.
		int num = int.Parse(slot.transform.GetChild(2).GetChild(0).GetComponent<Text>().text) - 1;
		slot.transform.GetChild(2).GetChild(0).GetComponent<Text>().text = num.ToString();

		// At zero the button is disabled so the count cannot go negative.
		if (num == 0)
		{
			slot.GetComponent<Button>().interactable = false;
		}

		this.UpdateBuyerInventory();
		this.UpdateCoins();
	}

	/// <summary>
	/// Reverses one AddProductToSell: takes one unit off the cart entry, drops the entry at zero
	/// and returns the unit to the left-side slot with the same icon name.
	/// </summary>
	public void RemoveSellProduct(GameObject slot)
	{
		SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.click, 0f, false, 1f);
		string key   = slot.transform.GetChild(0).GetComponent<Image>().sprite.name;
		int    index = this.checkSlot(key);

		this.products_to_sell[index] = new Mat(key, this.products_to_sell[index].number - 1);
		
		if (this.products_to_sell[index].number < 1)
		{
			this.products_to_sell.Remove(this.products_to_sell[index]);
		}

		GameObject seller_slot = getSellerSlot(key);
		int num = int.Parse(seller_slot.transform.GetChild(2).GetChild(0).GetComponent<Text>().text) + 1;
		seller_slot.transform.GetChild(2).GetChild(0).GetComponent<Text>().text = num.ToString();
		seller_slot.GetComponent<Button>().interactable = true;
		this.UpdateBuyerInventory();
		this.UpdateCoins();
	}

	/// <summary>
	/// Returns the first left-panel slot whose icon sprite name equals key, or null when none
	/// matches.
	/// </summary>
	GameObject getSellerSlot(string key)
	{
		for (int i = 0 ; i < this.seller_inventory_slots.Length ; i++)
		{
			if (this.seller_inventory_slots[i].transform.GetChild(1).GetComponent<Image>().sprite.name == key)
			{
				return this.seller_inventory_slots[i];
			}
		}

		return null;
	}

	/// <summary>
	/// Totals the cart. Craft items cost count times value, halved and rounded up per unit when
	/// selling to a merchant that does not stock them. A book adds its listed price once per cart
	/// entry.
	/// </summary>
	void UpdateCoins()
	{
		this.Coins = 0;
		for (int i = 0 ; i < this.products_to_sell.Count ; i++)
		{
			// getValueByName is compared against -1 to tell craft items from books.
			if (this.Craft_GUI.getValueByName(this.products_to_sell[i].key) != -1)
			{
				if (this.Craft_GUI.getMerchantNumberByName(this.id_merchant, this.products_to_sell[i].key) == 0 && this.merchant_mode == "Seller")
				{
					this.Coins += this.products_to_sell[i].number * (int) Mathf.Ceil(this.Craft_GUI.getValueByName(this.products_to_sell[i].key) / 2f);
				}
				else
				{
					this.Coins += this.products_to_sell[i].number * this.Craft_GUI.getValueByName(this.products_to_sell[i].key);
				}
			}
			else if (this.getMagicBookValue(this.products_to_sell[i].key) != -1)
			{
				this.Coins += this.getMagicBookValue(this.products_to_sell[i].key);
			}
			else if (this.getCookingBookValue(this.products_to_sell[i].key) != -1)
			{
				this.Coins += this.getCookingBookValue(this.products_to_sell[i].key);
			}
		}

		this.coins_text.text = this.formatCoins(this.Coins);

		if (this.merchant_mode == "Buyer")
		{
			// In buy mode the trade button is disabled and the total greyed whenever it exceeds
			// the player's coins.
			if (this.Coins > MainActivity.getInstance().getNumObject("Coin"))
			{
				this.transaction_btn.interactable = false;
				this.coins_text.color = Params.color_disable;
			}
			else
			{
				this.transaction_btn.interactable = true;
				this.coins_text.color = Params.color_enable;
			}
		}
	}

	/// <summary>
	/// Adds one thousands separator and pads the remainder to three digits: 12005 gives "12,005"
	/// and 999 stays "999". Values of a million or more still get only one comma, so 1234567 gives
	/// "1234,567".
	/// </summary>
	string formatCoins(int number_coins, bool sign = true)
	{
		string number = string.Empty;
		if (number_coins >= 1000)
		{
			number = (number_coins / 1000).ToString() + ",";

			int aux = number_coins % 1000;
			if (aux < 10)
			{
				number += "00" + aux.ToString();
			}
			else if (aux < 100)
			{
				number += "0" + aux.ToString();
			}
			else
			{
				number += aux.ToString();
			}
		}
		else
		{
			number = number_coins.ToString();
		}

		// The sign shows the coin direction, "+" when selling and "-" when buying; zero and
		// sign=false get none.
		if (this.merchant_mode == "Seller" && number_coins != 0 && sign)
		{
			number = "+ " + number;
		}
		else if (this.merchant_mode == "Buyer" && number_coins != 0 && sign)
		{
			number = "- " + number;
		}

		return number;
	}

	/// <summary>
	/// Returns the cart index of key, or Count when it is absent; callers treat Count as "append".
	/// </summary>
	private int checkSlot(string key)
	{
		for (int i = 0 ; i < this.products_to_sell.Count ; i++)
		{
			if (this.products_to_sell[i].key == key)
			{
				return i;
			}
		}

		return this.products_to_sell.Count;
	}
	
	/// <summary>
	/// Completes the trade in the current mode and closes the shop. A zero total skips the
	/// exchange, but the per-merchant wish condition below still updates.
	/// </summary>
	public void Sell()
	{
		SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.click, 0f, false, 1f);

		if (this.Coins != 0)
		{
			if (this.merchant_mode == "Seller")
			{
				MainActivity.getInstance().addNumObject("Coin", this.Coins, true);

				for (int i = 0 ; i < this.products_to_sell.Count ; i++)
				{
					// The last argument is true only when the cart has a single entry.
					if (this.products_to_sell.Count == 1)
					{
						MainActivity.getInstance().removeNumObject(this.products_to_sell[i].key, this.products_to_sell[i].number, true);
					}
					else
					{
						MainActivity.getInstance().removeNumObject(this.products_to_sell[i].key, this.products_to_sell[i].number, false);
					}

					if (this.products_to_sell[i].key == "Stone")
					{
						// Counts only an entry of exactly 30 stones.
						if (this.products_to_sell[i].number == 30)
						{
							WishActivity.getInstance().updateCondition(1, 23, 1);	// SELL 30 STONES
						}
					}
				}

				if (this.products_to_sell.Count == 8)
				{
					WishActivity.getInstance().updateCondition(1, 32, 1);	// SELL 8 DIFFERENT PRODUCTS
				}

				SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.coin_increase, 0f, false, 1f);

			}
			else if (this.merchant_mode == "Buyer")
			{
				MainActivity.getInstance().removeNumObject("Coin", this.Coins, true);

				for (int i = 0 ; i < this.products_to_sell.Count ; i++)
				{
					if (this.getMagicBookValue(this.products_to_sell[i].key) == -1 && this.getCookingBookValue(this.products_to_sell[i].key) == -1)
					{
						if (this.products_to_sell.Count == 1)
						{
							MainActivity.getInstance().addNumObject(this.products_to_sell[i].key, this.products_to_sell[i].number, true);
						}
						else
						{
							MainActivity.getInstance().addNumObject(this.products_to_sell[i].key, this.products_to_sell[i].number, false);
						}
						
						// Reduces the merchant's stored stock so the next buy-mode rebuild shows
						// the lower count.
						this.Craft_GUI.merchant_filters[this.id_merchant - 1][this.Craft_GUI.getMerchantFilterId(this.id_merchant, this.products_to_sell[i].key)] -= this.products_to_sell[i].number;
					}
					else if (this.getMagicBookValue(this.products_to_sell[i].key) != -1)
					{
						WishActivity.getInstance().updateCondition(1, 33, 1);	// BUY MAGIC BOOK
						
						if (this.products_to_sell[i].key == this.magic_books[0])
						{
							MainActivity.getInstance().enableCraftRecipe("Health_potion");
						}
						else if (this.products_to_sell[i].key == this.magic_books[1])
						{
							MainActivity.getInstance().enableCraftRecipe("Poisonous_potion");
						}
						else if (this.products_to_sell[i].key == this.magic_books[2])
						{
							MainActivity.getInstance().enableCraftRecipe("Gulliver_potion");
						}
						else if (this.products_to_sell[i].key == this.magic_books[3])
						{
							MainActivity.getInstance().enableCraftRecipe("Invisibility_potion");
						}
					}
					else if (this.getCookingBookValue(this.products_to_sell[i].key) != -1)
					{
						WishActivity.getInstance().updateCondition(1, 25, 1);	// BUY COOKING BOOK
						
						if (this.products_to_sell[i].key == this.cooking_books[0])
						{
							MainActivity.getInstance().enableCraftRecipe("Cake");
							MainActivity.getInstance().enableCraftRecipe("Dessert");
							// Recording this flag stops UpdateSellerInventory from offering the
							// book again.
							AppPlayerPrefs.recordValue(this.cooking_books[0]+"_enabled", "1", AppPlayerPrefs.PARAM_TYPE.INT);
						}
						else if (this.products_to_sell[i].key == this.cooking_books[1])
						{
							MainActivity.getInstance().enableCraftRecipe("Sandwitch");
							MainActivity.getInstance().enableCraftRecipe("Dish");
							AppPlayerPrefs.recordValue(this.cooking_books[1]+"_enabled", "1", AppPlayerPrefs.PARAM_TYPE.INT);
						}
					}
				}

				SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.coin_decrease, 0f, false, 1f);
			}
		}

		// Updates a wish condition tied to the current merchant number.
		if (this.id_merchant == 1)
		{
			WishActivity.getInstance().updateCondition(1, 27, 1);
		}
		else if (this.id_merchant == 2)
		{
			WishActivity.getInstance().updateCondition(1, 16, 1);
		}
		else if (this.id_merchant == 3)
		{
			WishActivity.getInstance().updateCondition(1, 20, 1);
		}

		this.hide();
	}

	/// <summary>
	/// On the first visit to a merchant the presentation plays instead of the dialog. Otherwise the
	/// dialog is shown with every child re-activated.
	/// </summary>
	public void ShowDialog()
	{
		if (int.Parse(AppPlayerPrefs.getValue("Merchant"+this.id_merchant+"_enabled", AppPlayerPrefs.PARAM_TYPE.INT)) == 0)
		{
			StartCoroutine(this.MerchantPresentation());
		}
		else
		{
			is_visible = true;
			this.Dialog.SetActive(true);
			Transform[] items = this.Dialog.GetComponentsInChildren<Transform>(true);
			foreach (Transform item in items)
			{
				item.gameObject.SetActive(true);
			}

			this.dialog_merchant1.sprite = this.Merchant_sprite[this.id_merchant - 1];
			this.dialog_merchant2.sprite = this.Merchant_sprite[this.id_merchant - 1];

			this.dialog_btn1_text.text   = Language.Get("buy", "General").ToUpper();
			this.dialog_btn2_text.text   = Language.Get("sell", "General").ToUpper();
		}
	}

	/// <summary>
	/// Types the merchant's introduction, waits 10 seconds, then records the merchant as met and
	/// calls ShowDialog again, which now takes the dialog branch.
	/// </summary>
	IEnumerator MerchantPresentation()
	{
		MainActivity.getInstance().TypeTextMessage(Language.Get("Merchant" + this.id_merchant + "_presentation", "Arco_dialog"), 0, this.id_merchant);
		yield return new WaitForSeconds(10f);
		AppPlayerPrefs.recordValue("Merchant"+this.id_merchant+"_enabled", "1", AppPlayerPrefs.PARAM_TYPE.INT);
		this.ShowDialog();
	}

	public void HideDialog()
	{
		this.is_visible = false;
		this.Dialog.SetActive(false);
	}

	/// <summary>
	/// The mode must be set before show, which reads it. is_visible is set again afterwards because
	/// HideDialog clears it.
	/// </summary>
	public void StartMerchantMode(string _mode)
	{
		this.merchant_mode = _mode;
		this.show();
		this.HideDialog();

		is_visible = true;
	}
}
