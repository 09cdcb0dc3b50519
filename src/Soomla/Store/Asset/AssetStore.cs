/*
 * Defines the Soomla store catalogue: five goods bought through the platform market, each built
 * from its product ID constant, plus empty currency, category and currency-pack lists.
 * SWORD_RECIPE is a LifetimeVG, kept once bought, while the other four are SingleUseVG goods whose
 * balance counts units. Main passes an instance of this class to SoomlaStore.Initialize.
 */
namespace Soomla.Store.Asset {
	public class AssetStore : IStoreAssets {
		public const string CURRENCY_ITEM_ID = "Coins";
		public const string SWORD_RECIPE_PRODUCT_ID = "sword_recipe";
		public const string BUILDER_PACK_PRODUCT_ID = "builder_pack";
		public const string CRYSTAL_TREASURE_SALE_PRODUCT_ID = "crystal_treasure";
		public const string COINS_TREASURE_PRODUCT_ID = "coins_treasure";
		public const string MINER_PACK_PRODUCT_ID = "miner_pack";

		/// <summary>
		/// Each product ID serves both as the item ID and as the market product ID, with the given
		/// price.
		/// </summary>
		public static VirtualGood SWORD_RECIPE = new LifetimeVG ("Sword Recipe", "Sword Recipe", SWORD_RECIPE_PRODUCT_ID, new PurchaseWithMarket (SWORD_RECIPE_PRODUCT_ID, 0.99));
		public static VirtualGood BUILDER_PACK = new SingleUseVG ("Builder pack", "Builder pack", BUILDER_PACK_PRODUCT_ID, new PurchaseWithMarket (BUILDER_PACK_PRODUCT_ID, 1.49));
		public static VirtualGood MINER_PACK = new SingleUseVG ("Miner pack", "Miner pack", MINER_PACK_PRODUCT_ID, new PurchaseWithMarket (MINER_PACK_PRODUCT_ID, 1.99));
		public static VirtualGood CRYSTAL_TREASURE = new SingleUseVG ("Crystal treasure", "Crystal treasure", CRYSTAL_TREASURE_SALE_PRODUCT_ID, new PurchaseWithMarket (CRYSTAL_TREASURE_SALE_PRODUCT_ID, 1.99));
		public static VirtualGood COINS_TREASURE = new SingleUseVG ("Coins treasure", "Coins treasure", COINS_TREASURE_PRODUCT_ID, new PurchaseWithMarket (COINS_TREASURE_PRODUCT_ID, 2.99));

		public int GetVersion () {
			return 0;
		}

		public VirtualCurrency[] GetCurrencies () {
			return new VirtualCurrency[0];
		}

		public VirtualGood[] GetGoods () {
			// Any good left out of this array is not part of the store even though its static
			// field exists.
			return new VirtualGood[] {SWORD_RECIPE, BUILDER_PACK, CRYSTAL_TREASURE, COINS_TREASURE, MINER_PACK};
		}

		public VirtualCategory[] GetCategories () {
			return new VirtualCategory[0];
		}

		public VirtualCurrencyPack[] GetCurrencyPacks () {
			return new VirtualCurrencyPack[0];
		}
	}
}
