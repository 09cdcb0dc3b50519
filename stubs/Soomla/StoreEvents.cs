// Stand-in for the Soomla Store events: the store's callbacks, all dropped when the engine resets.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Soomla.Store {
	public static class StoreEvents {
		public static Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase;
		public static Action<PurchasableVirtualItem> OnMarketRefund;
		public static Action<PurchasableVirtualItem, string> OnItemPurchased;
		public static Action<EquippableVG> OnGoodEquipped;
		public static Action<EquippableVG> OnGoodUnEquipped;
		public static Action<VirtualGood, UpgradeVG> OnGoodUpgrade;
		public static Action OnBillingSupported;
		public static Action OnBillingNotSupported;
		public static Action<PurchasableVirtualItem> OnMarketPurchaseStarted;
		public static Action<PurchasableVirtualItem> OnItemPurchaseStarted;
		public static Action<VirtualCurrency, int, int> OnCurrencyBalanceChanged;
		public static Action<VirtualGood, int, int> OnGoodBalanceChanged;
		public static Action<PurchasableVirtualItem> OnMarketPurchaseCancelled;
		public static Action OnRestoreTransactionsStarted;
		public static Action<bool> OnRestoreTransactionsFinished;
		public static Action OnSoomlaStoreInitialized;
		public static Action<int> OnUnexpectedStoreError;
		public static Action OnIabServiceStarted;
		public static Action OnIabServiceStopped;

		// A reset destroys the subscribers without OnDisable, so their handlers go too.
		static StoreEvents() {
			// Reflection sets every public static field to null, so each event loses all its
			// handlers; the Soomla library has no such reset.
			Engine.OnReset += () => {
				foreach (FieldInfo f in typeof(StoreEvents).GetFields(BindingFlags.Public | BindingFlags.Static))
					f.SetValue(null, null);
			};
		}
	}
}
