/*
 * Subscribes one instance to each of the listed Soomla StoreEvents in its constructor. Most
 * handlers are empty, and the unexpected-error, market purchase started, completed and cancelled
 * handlers only write log lines. Because the events are static, the delegates keep the instance
 * reachable after Main drops its reference. Constructing a second instance would add a second set
 * of handlers, so each logged event would then be written twice.
 */
using System.Collections.Generic;

namespace Soomla.Store.Asset {
	public class StoreEventHandler {

		public StoreEventHandler () {
			StoreEvents.OnMarketPurchase += onMarketPurchase;
			StoreEvents.OnMarketRefund += onMarketRefund;
			StoreEvents.OnItemPurchased += onItemPurchased;
			StoreEvents.OnGoodEquipped += onGoodEquipped;
			StoreEvents.OnGoodUnEquipped += onGoodUnequipped;
			StoreEvents.OnGoodUpgrade += onGoodUpgrade;
			StoreEvents.OnBillingSupported += onBillingSupported;
			StoreEvents.OnBillingNotSupported += onBillingNotSupported;
			StoreEvents.OnMarketPurchaseStarted += onMarketPurchaseStarted;
			StoreEvents.OnItemPurchaseStarted += onItemPurchaseStarted;
			StoreEvents.OnCurrencyBalanceChanged += onCurrencyBalanceChanged;
			StoreEvents.OnGoodBalanceChanged += onGoodBalanceChanged;
			StoreEvents.OnMarketPurchaseCancelled += onMarketPurchaseCancelled;
			StoreEvents.OnRestoreTransactionsStarted += onRestoreTransactionsStarted;
			StoreEvents.OnRestoreTransactionsFinished += onRestoreTransactionsFinished;
			StoreEvents.OnSoomlaStoreInitialized += onSoomlaStoreInitialized;
			StoreEvents.OnUnexpectedStoreError += onUnexpectedStoreError;
			StoreEvents.OnIabServiceStarted += onIabServiceStarted;
			StoreEvents.OnIabServiceStopped += onIabServiceStopped;
		}

		/// <summary>
		/// Only logs the numeric error code under a fixed tag; no retry or user message happens
		/// here.
		/// </summary>
		public void onUnexpectedStoreError (int errorCode) {
			SoomlaUtils.LogError ("ExampleEventHandler", "error with code: " + errorCode);
		}

		/// <summary>
		/// Only logs success; nothing in this handler grants items or changes balances.
		/// </summary>
		public void onMarketPurchase (PurchasableVirtualItem pvi, string payload, Dictionary<string, string> extra) {
			SoomlaUtils.LogDebug ("compra", "Compra exitosa, termina la espera.");
		}

		public void onMarketRefund (PurchasableVirtualItem pvi) {
		}

		public void onItemPurchased (PurchasableVirtualItem pvi, string payload) {
		}

		public void onGoodEquipped (EquippableVG good) {
		}

		public void onGoodUnequipped (EquippableVG good) {
		}

		public void onGoodUpgrade (VirtualGood good, UpgradeVG currentUpgrade) {
		}

		public void onBillingSupported () {
		}

		public void onBillingNotSupported () {
		}

		/// <summary>
		/// Logs the start of a market purchase, paired with the completed and cancelled handlers
		/// that log its end.
		/// </summary>
		public void onMarketPurchaseStarted (PurchasableVirtualItem pvi) {
			SoomlaUtils.LogDebug ("compra", "Empieza la compra, ahora a esperar.");
		}

		public void onItemPurchaseStarted (PurchasableVirtualItem pvi) {
		}

		/// <summary>
		/// Logs the cancellation; no state is rolled back here because none was changed when the
		/// purchase started.
		/// </summary>
		public void onMarketPurchaseCancelled (PurchasableVirtualItem pvi) {
			SoomlaUtils.LogDebug ("compra", "Compra cancelada, termina la espera.");
		}

		public void onCurrencyBalanceChanged (VirtualCurrency virtualCurrency, int balance, int amountAdded) {
		}

		public void onGoodBalanceChanged (VirtualGood good, int balance, int amountAdded) {
		}

		public void onRestoreTransactionsStarted () {
		}

		public void onRestoreTransactionsFinished (bool success) {
		}

		public void onSoomlaStoreInitialized () {
		}

		public void onIabServiceStarted () {
		}

		public void onIabServiceStopped () {
		}
	}
}
