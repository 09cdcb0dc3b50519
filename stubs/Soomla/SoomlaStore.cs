// Stand-in for the Soomla Store billing library: a catalogue lookup and a store that answers every purchase unpaid.
using System.Collections.Generic;
using UnityEngine;

namespace Soomla.Store {
	public interface IStoreAssets {
		int GetVersion();
		VirtualCurrency[] GetCurrencies();
		VirtualGood[] GetGoods();
		VirtualCategory[] GetCategories();
		VirtualCurrencyPack[] GetCurrencyPacks();
	}

	public static class SoomlaStore {
		// Only a test sets it: then purchases are paid.
		public static bool TestPaysPurchases;
		public static bool Initialized { get; private set; }
		internal static VirtualGood[] goods = new VirtualGood[0];

		// A reset starts the store afresh, as a new launch of the app would.
		static SoomlaStore() {
			Engine.OnReset += () => {
				Initialized = false;
				goods = new VirtualGood[0];
			};
		}

		public static void Initialize(IStoreAssets storeAssets) {
			goods = storeAssets.GetGoods();
			Initialized = true;
			StoreEvents.OnSoomlaStoreInitialized?.Invoke();
		}

		public static void StartIabServiceInBg() {
			StoreEvents.OnIabServiceStarted?.Invoke();
		}

		public static void StopIabServiceInBg() {
			StoreEvents.OnIabServiceStopped?.Invoke();
		}
	}

	public static class StoreInfo {
		public static PurchasableVirtualItem GetPurchasableItemWithProductId(string productId) {
			foreach (VirtualGood good in SoomlaStore.goods)
				if (good.PurchaseType is PurchaseWithMarket market && market.MarketItem.ProductId == productId)
					return good;
			throw new KeyNotFoundException("No store item has the product id " + productId);
		}
	}

	public static class StoreInventory {
		public static void BuyItem(string itemId) {
			VirtualGood item = System.Array.Find(SoomlaStore.goods, g => g.ItemId == itemId);
			if (item == null)
				throw new KeyNotFoundException("No store item has the id " + itemId);
			StoreEvents.OnMarketPurchaseStarted?.Invoke(item);
			// No billing flow opens here, unlike the Soomla store, which starts the market
			// purchase. The purchase is cancelled at once unless TestPaysPurchases is set.
			if (SoomlaStore.TestPaysPurchases) {
				SoomlaUtils.LogDebug("SoomlaStore", "the store is paid for " + itemId);
				StoreEvents.OnMarketPurchase?.Invoke(item, "", new Dictionary<string, string>());
				StoreEvents.OnItemPurchased?.Invoke(item, "");
			} else {
				SoomlaUtils.LogDebug("SoomlaStore", "the store answers unpaid for " + itemId);
				StoreEvents.OnMarketPurchaseCancelled?.Invoke(item);
			}
		}
	}
}
