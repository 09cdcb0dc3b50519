/*
 * Runs the in-app shop panel through the Soomla store. Opening it localizes the labels, hides the
 * sword offer once owned and, when the store is initialized, starts the billing service and shows
 * each product's market price. A buy button shows a waiting panel and starts the purchase. The
 * store events, subscribed only while the object is enabled, either grant the goods for the
 * purchased item id, refresh the crafting inventory and close the panel, or close it on cancel.
 * Closing stops the billing service.
 */
using UnityEngine;
using UnityEngine.UI;
using Soomla.Store;

public class InAppShopGUI : Gui {

	public Text inapp1_text;
	public Text inapp2_text;
	public Text inapp3_text;
    public Text inapp4_text;
    public Text inapp5_text;

    public Text title_text;

	//Prices
	public Text price_text1;
	public Text price_text2;
	public Text price_text3;
	public Text price_text4;
    public Text price_text5;

	public Text waiting_text;

    public GameObject sword_item;
    public GameObject coin_treasure_item;
	
	public GameObject waiting_panel;
    
    /// <summary>
    /// The width follows the visible offers: 1000 with all of them, 800 without the sword, and 600
    /// when the coin offer can't be priced.
    /// </summary>
    public RectTransform inAppsPanel;

    public CraftGUI Craft_GUI;

	public void show()
	{
		SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.click,0,false,1);
		base.show();
		
		Analytics.GetInstance().SendScreen("Monetization screen");

		updateTexts();

        inAppsPanel.sizeDelta = new Vector2(1000, 445);

        // This is the same flag buySword records, so the sword recipe is offered only until it is
        // bought.
        if (AppPlayerPrefs.getValue("Sword_enabled", AppPlayerPrefs.PARAM_TYPE.INT) == "1")
        {
            sword_item.SetActive(false);
            inAppsPanel.sizeDelta = new Vector2(800, 445);
        }
		
		waiting_panel.SetActive(false);


		// Prices are fetched only when the store is initialized; otherwise the price texts keep
		// whatever they already held.
		if(SoomlaStore.Initialized)
		{
			SoomlaStore.StartIabServiceInBg();
			PurchasableVirtualItem pvi = StoreInfo.GetPurchasableItemWithProductId("sword_recipe");
			MarketItem mi = ((PurchaseWithMarket)pvi.PurchaseType).MarketItem;
			price_text1.text = mi.MarketPriceAndCurrency;

            pvi = StoreInfo.GetPurchasableItemWithProductId("builder_pack");
			mi = ((PurchaseWithMarket)pvi.PurchaseType).MarketItem;
			price_text2.text = mi.MarketPriceAndCurrency;
			
			pvi = StoreInfo.GetPurchasableItemWithProductId("crystal_treasure");
			mi = ((PurchaseWithMarket)pvi.PurchaseType).MarketItem;
			price_text3.text = mi .MarketPriceAndCurrency;

            pvi = StoreInfo.GetPurchasableItemWithProductId("miner_pack");
            mi = ((PurchaseWithMarket)pvi.PurchaseType).MarketItem;
            price_text5.text = mi.MarketPriceAndCurrency;
            // Any exception while looking up or casting the coins offer hides it, and the 600
            // width then replaces the 800 or 1000 set above.
            try
            {
                pvi = StoreInfo.GetPurchasableItemWithProductId("coins_treasure");
                mi = ((PurchaseWithMarket)pvi.PurchaseType).MarketItem;
                price_text4.text = mi.MarketPriceAndCurrency;
            }
            catch (System.Exception)
            {
                coin_treasure_item.SetActive(false);
                inAppsPanel.sizeDelta = new Vector2(600, 445);
            }
		}
	}
	
	public void hide()
	{
		SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.click,0,false,1);
		
		// Pairs with the service start in show.
		if(SoomlaStore.Initialized)
		{
			SoomlaStore.StopIabServiceInBg();
		}
		base.hide();
	}



	
	
	void OnEnable()
	{
		// Adding the handlers in OnEnable and removing them in OnDisable keeps one registration
		// per enable, so a purchase event isn't handled twice after the object is re-enabled.
		StoreEvents.OnItemPurchased += onMarketPurchase;
		StoreEvents.OnMarketPurchaseCancelled += onMarketPurchaseCancelled;
	}
	
	void OnDisable()
	{
		StoreEvents.OnItemPurchased -= onMarketPurchase;
		StoreEvents.OnMarketPurchaseCancelled -= onMarketPurchaseCancelled;
	}
	
	void Awake()
	{
		base.hide();
	}

	public void updateTexts()
	{
		title_text.text = Language.Get( "shop" , "General" ).ToUpper();

		inapp1_text.text = Language.Get( "sword_recipe" , "General" ).ToUpper();
		inapp2_text.text = Language.Get( "builder_pack" , "General" ).ToUpper();
		inapp3_text.text = Language.Get( "crystal_treasure" , "General" ).ToUpper();
        inapp4_text.text = Language.Get("coins_treasure", "General").ToUpper();
        inapp5_text.text = Language.Get("miner_pack", "General").ToUpper();
	}
		
	void buySword()
	{
        // Saved first so later openings of the shop hide this offer.
        AppPlayerPrefs.recordValue("Sword_enabled", "1", AppPlayerPrefs.PARAM_TYPE.INT);
        MainActivity.getInstance().enableCraftRecipe("Sword");
        // Reloads the craft page only if page 1 is the one showing, so the new recipe appears
        // there.
        if (Craft_GUI.current_page == 1)
        {
            Craft_GUI.loadPage(1);
        }
	}

    void buyBuilderPack()
    {
        MainActivity.getInstance().addNumObject("Wood", 100);
        MainActivity.getInstance().addNumObject("Stone", 100);
        MainActivity.getInstance().addNumObject("Metal", 30);
    }

    void buyMinerPack()
    {
        MainActivity.getInstance().addNumObject("Gold", 2);
        MainActivity.getInstance().addNumObject("Silver", 10);
        MainActivity.getInstance().addNumObject("Metal", 50);
    }

	void buyCrystalTreasure()
	{
		MainActivity.getInstance().addNumObject("Crystal",100);
	}

	void buyCoinTreasure()
	{
		MainActivity.getInstance().addNumObject("Coin",500);
	}
	
	public void onMarketPurchaseCancelled( PurchasableVirtualItem pvi )
	{
		hide ();
	}

	public void onMarketPurchase( PurchasableVirtualItem pvi, string payload )
	{
        // Analytics is sent for every purchase. Item ids that match no branch below grant nothing
        // but still refresh the inventory and close the shop.
        Analytics.GetInstance().SendEvent("Buy", pvi.ItemId);

		if(pvi.ItemId == "sword_recipe")
		{
			buySword();
		}
        else if (pvi.ItemId == "builder_pack")
        {
            buyBuilderPack();
        }
		else if (pvi.ItemId == "crystal_treasure")
		{
			buyCrystalTreasure();
		}
		else if (pvi.ItemId == "coins_treasure")
		{
			buyCoinTreasure();
		}
        else if (pvi.ItemId == "miner_pack")
        {
            buyMinerPack();
        }

        Craft_GUI.UpdateInventory();

		hide ();
	}
	
	/// <summary>
	/// The waiting panel goes up before the purchase call; show turns it off again.
	/// </summary>
	public void buyItem(string item_for_buy)
	{
		SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.click,0,false,1);
		showWaitingPanel();
		StoreInventory.BuyItem(item_for_buy);
	}
	
	
	void showWaitingPanel()
	{
		waiting_panel.SetActive(true);
		waiting_text.text = Language.Get( "waiting" , "General" );
	}
}
