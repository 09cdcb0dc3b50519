using System;
using Soomla.Store;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Jobs 14-17 and 20: merchant trading, the in-app shop, the daily reward, wishes and crafting;
/// then the rules of the shop's totals, the store's answers, the reward days and the wish tracks.
/// </summary>
public class ShopTests : GameTest
{
	static ShopGUI Shop
	{
		get { return Main.shop_GUI; }
	}

	static T Get<T>(string path)
	{
		return GameObject.Find(path).GetComponent<T>();
	}

	// The merchant's active slot showing that good or book.
	static GameObject Slot(string key)
	{
		foreach (GameObject slot in Shop.seller_inventory_slots)
		{
			if (slot.activeSelf && slot.transform.GetChild(1).GetComponent<Image>().sprite.name == key)
			{
				return slot;
			}
		}
		return null;
	}

	static string Price(string key)
	{
		return Slot(key).transform.GetChild(0).GetChild(0).GetComponent<Text>().text;
	}

	// A click on a shop slot, as the host's click does (the slots share one name).
	static void Click(GameObject slot)
	{
		slot.GetComponent<Button>().onClick.Invoke();
		Engine.Step();
	}

	static void Merchant(string mode)
	{
		Run("press /Canvas/ShopGUI ShopGUI StartMerchantMode " + mode);
	}

	// Job 14: the first visit's presentation, then the buy/sell dialog; buying the merchant's
	// goods (stock, total, coins), selling the hero's; the visit counts for the wish.
	[Fact]
	public void Merchant_PresentationBuyAndSell()
	{
		Record("wish_1_current", "10");
		Play();
		Main.setNumObject("Coin", 100);
		Run("press /Canvas/ShopGUI ShopGUI ShowDialog");
		Run("wait 3");
		Assert.Equal(Language.Get("Merchant1_presentation", "Arco_dialog"), Main.main_GUI.dialog_text.text);
		Assert.False(Shop.Dialog.activeSelf);
		Run("wait 8");
		Assert.Equal("1", Pref("Merchant1_enabled"));
		Assert.True(Shop.Dialog.activeSelf);
		Assert.Equal("BUY", Shop.dialog_btn1_text.text);

		Merchant("Buyer");
		Assert.False(Shop.Dialog.activeSelf);
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal("3", Slot("Pinion").transform.GetChild(2).GetChild(0).GetComponent<Text>().text);
		Click(Slot("Pinion"));
		Click(Slot("Pinion"));
		Assert.Equal("- 10", Shop.coins_text.text);
		Assert.Equal("2", Shop.buyer_slots[0].transform.GetChild(1).GetChild(0).GetComponent<Text>().text);
		Assert.Equal("1", Slot("Pinion").transform.GetChild(2).GetChild(0).GetComponent<Text>().text);
		Run("press /Canvas/ShopGUI ShopGUI Sell");
		Assert.Equal(90, Main.getNumObject("Coin"));
		Assert.Equal(4, Main.getNumObject("Pinion"));
		Assert.Equal(1, Main.Craft_GUI.merchant_filters[0][0]);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(Shop.is_visible);
		Assert.Equal("1", Pref("wish_1_counter"));

		Merchant("Seller");
		Assert.Equal("5 c", Price("Pinion"));
		Click(Slot("Pinion"));
		Assert.Equal("+ 5", Shop.coins_text.text);
		Run("press /Canvas/ShopGUI ShopGUI Sell");
		Assert.Equal(95, Main.getNumObject("Coin"));
		Assert.Equal(3, Main.getNumObject("Pinion"));
		Assert.Equal(0, Debug.ErrorCount);
	}

	// Rule: selling a good the merchant doesn't stock pays half its value, rounded up; one he
	// stocks pays in full.
	[Fact]
	public void Merchant_HalfPriceForGoodsNotStocked()
	{
		Play();
		Main.setNumObject("Gabbage", 3);
		Merchant("Seller");
		Assert.Equal("4 c", Price("Gabbage"));
		Click(Slot("Gabbage"));
		Click(Slot("Gabbage"));
		Click(Slot("Pinion"));
		Assert.Equal("+ 13", Shop.coins_text.text);
		Run("press /Canvas/ShopGUI ShopGUI Sell");
		Assert.Equal(13, Main.getNumObject("Coin"));
		Assert.Equal(1, Main.getNumObject("Gabbage"));
		Assert.Equal(1, Main.getNumObject("Pinion"));
		Assert.Equal(0, Debug.ErrorCount);
	}

	// Rule: with the house at level 3 the first merchant sells cooking books; totals and coins
	// show a thousands separator; a total above the coins held blocks the purchase; a book bought
	// teaches its recipes and is not offered again.
	[Fact]
	public void Merchant_BooksThousandsAndBlock()
	{
		Record("build_0_level", "3");
		Play();
		Main.addNumObject("Coin", 1005);
		Merchant("Buyer");
		Assert.Equal("1,005", Shop.user_coins_buyer.text);
		// The grid's rows (4 slots each, one to spare) reach the books too: 12 slots, 4 rows.
		Assert.Equal(12, System.Array.FindAll(Shop.seller_inventory_slots, slot => slot.activeSelf).Length);
		Assert.Equal(280, Shop.Seller_slots_parent.GetComponent<RectTransform>().sizeDelta.y);
		Click(Slot("Desserts"));
		Click(Slot("Dishes"));
		Assert.Equal("- 1,500", Shop.coins_text.text);
		Assert.False(Shop.transaction_btn.interactable);
		Assert.Equal(Params.color_disable, Shop.coins_text.color);
		Click(Shop.buyer_slots[1]);
		Assert.Equal("- 500", Shop.coins_text.text);
		Assert.True(Shop.transaction_btn.interactable);
		Run("press /Canvas/ShopGUI ShopGUI Sell");
		Assert.Equal(505, Main.getNumObject("Coin"));
		Assert.True(Main.checkCraftRecipe("Cake") && Main.checkCraftRecipe("Dessert"));
		Merchant("Buyer");
		Assert.Null(Slot("Desserts"));
		Assert.NotNull(Slot("Dishes"));
		Assert.Equal(0, Debug.ErrorCount);
	}

	// Job 15: prices from the store's catalogue; a purchase asks the store, which answers unpaid:
	// the shop closes and grants nothing.
	[Fact]
	public void InAppShop_PricesAndUnpaidPurchase()
	{
		Play();
		InAppShopGUI shop = Get<InAppShopGUI>("/Canvas/InAppShopGUI");
		Run("press /Canvas/InAppShopGUI InAppShopGUI show");
		Assert.True(shop.is_visible);
		Assert.Equal("$0.99", shop.price_text1.text);
		Assert.Equal("$1.49", shop.price_text2.text);
		Assert.Equal("$2.99", shop.price_text4.text);
		Assert.True(shop.coin_treasure_item.activeSelf);
		Assert.Equal(1000f, shop.inAppsPanel.sizeDelta.x);

		Run("press /Canvas/InAppShopGUI InAppShopGUI buyItem builder_pack");
		Assert.True(shop.waiting_panel.activeSelf);
		Assert.False(shop.is_visible);
		Assert.Equal(6, Main.getNumObject("Wood"));
		Assert.Equal(0, Debug.ErrorCount);
	}

	// Rule: a paid purchase grants its pack; the sword recipe, once bought, leaves the shop.
	[Fact]
	public void InAppShop_PaidPurchaseGrants()
	{
		Play();
		InAppShopGUI shop = Get<InAppShopGUI>("/Canvas/InAppShopGUI");
		SoomlaStore.TestPaysPurchases = true;
		try
		{
			Run("press /Canvas/InAppShopGUI InAppShopGUI show");
			Run("press /Canvas/InAppShopGUI InAppShopGUI buyItem builder_pack");
			Run("press /Canvas/InAppShopGUI InAppShopGUI show");
			Run("press /Canvas/InAppShopGUI InAppShopGUI buyItem sword_recipe");
		}
		finally
		{
			SoomlaStore.TestPaysPurchases = false;
		}
		Assert.False(shop.is_visible);
		Assert.Equal(106, Main.getNumObject("Wood"));
		Assert.Equal(105, Main.getNumObject("Stone"));
		Assert.Equal(32, Main.getNumObject("Metal"));
		Assert.True(Main.checkCraftRecipe("Sword"));
		Run("press /Canvas/InAppShopGUI InAppShopGUI show");
		Assert.False(shop.sword_item.activeSelf);
		Assert.Equal(800f, shop.inAppsPanel.sizeDelta.x);
		Assert.Equal(0, Debug.ErrorCount);
	}

	static void LastVisit(int days_ago)
	{
		DateTime day = DateTime.Today.AddDays(-days_ago);
		Record("year_", day.Year.ToString());
		Record("month_", day.Month.ToString());
		Record("day_", day.Day.ToString());
	}

	// Job 16: the first day is stored and nothing offered; the next day offers day 1, whose
	// reward is paid.
	[Fact]
	public void DailyReward_FirstDayThenNextDay()
	{
		Play();
		RewardsGUI gui = Get<RewardsGUI>("/Canvas/RewardsGUI");
		Assert.False(gui.is_visible);
		Assert.Equal(DateTime.Today.Day.ToString(), Pref("day_"));

		LastVisit(1);
		Relaunch();
		Play();
		gui = Get<RewardsGUI>("/Canvas/RewardsGUI");
		Assert.True(gui.is_visible);
		Assert.True(gui.btn1.activeSelf);
		Assert.False(gui.btn2.activeSelf);
		Assert.Equal("1", Pref("count_day"));
		Run("press /Canvas/RewardsGUI RewardsGUI getReward");
		Assert.False(gui.is_visible);
		Assert.Equal(16, Main.getNumObject("Wood"));
		Assert.Equal(10, Main.getNumObject("Stone"));
		Assert.Equal(0, Debug.ErrorCount);
	}

	// Rule: the next day advances the days (day 3 pays coins and crystals), the same day hides
	// the panel, a longer gap starts again at day 1.
	[Fact]
	public void DailyReward_DayGaps()
	{
		Record("count_day", "2");
		LastVisit(1);
		Play();
		RewardsGUI gui = Get<RewardsGUI>("/Canvas/RewardsGUI");
		Assert.True(gui.btn3.activeSelf);
		Assert.False(gui.btn1.activeSelf || gui.btn2.activeSelf || gui.btn4.activeSelf);
		Run("press /Canvas/RewardsGUI RewardsGUI getReward");
		Assert.Equal(50, Main.getNumObject("Coin"));
		Assert.Equal(5, Main.getNumObject("Crystal"));

		Relaunch();
		Play();
		Assert.False(Get<RewardsGUI>("/Canvas/RewardsGUI").is_visible);
		Assert.Equal("3", Pref("count_day"));

		LastVisit(3);
		Relaunch();
		Play();
		gui = Get<RewardsGUI>("/Canvas/RewardsGUI");
		Assert.True(gui.is_visible && gui.btn1.activeSelf);
		Assert.Equal("1", Pref("count_day"));
		Assert.Equal(0, Debug.ErrorCount);
	}

	// Job 17: building a well fulfils the first build wish (star lit); claiming pays, advances
	// the track, counts a Wish and hides the tutorial hand; the fourth track is hidden below
	// level 3.
	[Fact]
	public void Wishes_FulfilAndClaim()
	{
		Play();
		Main.setNumObject("Wood", 10);
		Main.setNumObject("Stone", 10);
		Run("press /Canvas/BuildingsGUI BuildingsGUI Build 2");
		Run("wait 7");
		Assert.True(Main.main_GUI.wish_star.activeSelf);
		WishesGUI gui = Get<WishesGUI>("/Canvas/WishesGUI");
		Run("press /Canvas/WishesGUI WishesGUI show");
		Assert.Equal(Language.Get("wish0_0", "Wishes"), gui.wishes_texts[0].text);
		Assert.Equal("10", gui.wishes_reward_count[0].text);
		Assert.True(gui.wishes_complete_btn[0].activeSelf);
		Assert.False(gui.wishes_complete_btn[1].activeSelf);
		Assert.False(gui.wishes[3].activeSelf);

		Run("press /Canvas/WishesGUI WishesGUI wishCompleted 0");
		Assert.Equal(16, Main.getNumObject("Wood"));
		Assert.Equal(1, Main.getNumObject("Wish"));
		Assert.Equal("1", Pref("wish_0_current"));
		Assert.False(Main.main_GUI.tuto_wish_hand.activeSelf);
		Assert.Equal(Language.Get("wish0_1", "Wishes"), gui.wishes_texts[0].text);
		Assert.False(gui.wishes_complete_btn[0].activeSelf);
		Run("press /Canvas/WishesGUI WishesGUI hide");
		Assert.False(Main.main_GUI.wish_star.activeSelf);
		Main.setNumObject("LEVEL", 3);
		Run("press /Canvas/WishesGUI WishesGUI show");
		Assert.True(gui.wishes[3].activeSelf);
		Assert.Equal(0, Debug.ErrorCount);
	}

	// Rule: a finished track shows wishes_end and no progress or claim; a reward left unclaimed
	// keeps the star lit when the panel closes.
	[Fact]
	public void Wishes_FinishedTrackAndWaitingReward()
	{
		Record("wish_3_current", "10");
		Record("wish_2_counter", "2");
		Play();
		Main.setNumObject("LEVEL", 3);
		WishesGUI gui = Get<WishesGUI>("/Canvas/WishesGUI");
		Run("press /Canvas/WishesGUI WishesGUI show");
		Assert.True(gui.wishes[3].activeSelf);
		Assert.Equal(Language.Get("wishes_end", "General"), gui.wishes_texts[3].text);
		Assert.Same(gui.complete_wishes_sprite, gui.wishes_icons[3].sprite);
		Assert.False(gui.wishes_complete_btn[3].activeSelf);
		Assert.False(gui.wishes_progress_bar[3].transform.parent.gameObject.activeSelf);
		Assert.True(gui.wishes_complete_btn[2].activeSelf);
		Run("press /Canvas/WishesGUI WishesGUI hide");
		Assert.True(Main.main_GUI.wish_star.activeSelf);
		Assert.Equal(0, Debug.ErrorCount);
	}

	// Job 20: the learned recipes of a page; crafting a tool takes its materials and raises its
	// level, an item adds one; short of materials nothing happens; a new recipe is announced.
	[Fact]
	public void Crafting_RecipesByPageAndNewRecipe()
	{
		Play();
		CraftGUI craft = Main.Craft_GUI;
		Run("press /Canvas/CraftGUI CraftGUI show");
		Assert.Equal("Hoe LV 1", craft.recipe_names[0].text);
		Assert.Equal("4 Wood  1 Metal", craft.recipe_materials[0].text);
		Assert.False(craft.recipe_slots[1].gameObject.activeSelf);

		Run("press /Canvas/CraftGUI CraftGUI craft 0");
		Assert.Equal("2", Pref("Hoe_level"));
		Assert.Equal(2, Main.getNumObject("Wood"));
		Assert.Equal(1, Main.getNumObject("Metal"));
		Assert.Equal("Hoe LV 2", craft.recipe_names[0].text);
		Assert.Equal(Params.color_disable, craft.recipe_materials[0].color);
		Run("press /Canvas/CraftGUI CraftGUI craft 0");
		Assert.Equal("2", Pref("Hoe_level"));
		Assert.Equal(2, Main.getNumObject("Wood"));

		Record("Thread_enabled", "1");
		Main.setNumObject("Cotton", 2);
		Run("press /Canvas/CraftGUI CraftGUI loadPage 2");
		Run("press /Canvas/CraftGUI CraftGUI craft 0");
		Assert.Equal(1, Main.getNumObject("Thread"));
		Assert.Equal(0, Main.getNumObject("Cotton"));
		Assert.Equal("Thread (1)", craft.recipe_names[0].text);

		Run("tap /Planet/Planet_null/Pinion1");
		for (int i = 0; i < 50 && !Main.checkCraftRecipe("Axe"); i++)
		{
			Run("wait 0.1");
		}
		RecipeNotifyController notify = Get<RecipeNotifyController>("/Canvas/MainGUI/RecipesNotify");
		Assert.True(notify.notify_panel.activeSelf);
		Assert.Equal("Axe", notify.recipe_name.text);
		Run("press /Canvas/CraftGUI CraftGUI loadPage 1");
		Assert.Equal("Axe LV 1", craft.recipe_names[0].text);
		Assert.Equal("Hoe LV 2", craft.recipe_names[1].text);
		Main.setNumObject("Wood", 4);
		Main.setNumObject("Metal", 1);
		Run("press /Canvas/CraftGUI CraftGUI craft 1");
		Assert.Equal("3", Pref("Hoe_level"));
		// An empty slot crafts nothing.
		Run("press /Canvas/CraftGUI CraftGUI craft 5");
		Assert.Equal(0, Debug.ErrorCount);
	}
}
