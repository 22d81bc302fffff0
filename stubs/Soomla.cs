// Stand-in for the billing service (Soomla.Store): a plain stand-in that answers unpaid. No market
// answers here, so a purchase never completes and a restore finds nothing; only a direct GiveItem
// (a test's own call) changes a balance. Balances last until the host starts afresh.
using System;
using System.Collections.Generic;

namespace Soomla.Store {
	public interface IStoreAssets {
		int GetVersion();
		VirtualCurrency[] GetCurrencies();
		VirtualGood[] GetGoods();
		VirtualCurrencyPack[] GetCurrencyPacks();
		VirtualCategory[] GetCategories();
	}

	public class VirtualCurrency {
	}

	public class VirtualCurrencyPack {
	}

	public class VirtualCategory {
	}

	public class PurchaseType {
	}

	public class MarketItem {
		public double Price;
		// Empty: no market gives a localized price here.
		public string MarketPriceAndCurrency = "";
	}

	public class PurchaseWithMarket : PurchaseType {
		public MarketItem MarketItem;

		public PurchaseWithMarket(string productId, double price) {
			MarketItem = new MarketItem { Price = price };
		}
	}

	public class PurchasableVirtualItem {
		public string ItemId;
		public PurchaseType PurchaseType;
	}

	public class VirtualGood : PurchasableVirtualItem {
	}

	public class LifetimeVG : VirtualGood {
		public LifetimeVG(string name, string description, string itemId, PurchaseType purchaseType) {
			ItemId = itemId;
			PurchaseType = purchaseType;
		}
	}

	public static class StoreEvents {
		public static Action OnSoomlaStoreInitialized;
		public static Action<VirtualGood, int, int> OnGoodBalanceChanged;
		public static Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase;
		public static Action<bool> OnRestoreTransactionsFinished;
	}

	public static class SoomlaStore {
		public static bool Initialize(IStoreAssets assets) {
			foreach(VirtualGood good in assets.GetGoods()) {
				StoreInfo.items[good.ItemId] = good;
			}
			StoreEvents.OnSoomlaStoreInitialized?.Invoke();
			return true;
		}

		public static void RestoreTransactions() {
			StoreEvents.OnRestoreTransactionsFinished?.Invoke(false);
		}
	}

	public static class StoreInfo {
		internal static Dictionary<string, PurchasableVirtualItem> items = new Dictionary<string, PurchasableVirtualItem>();

		public static PurchasableVirtualItem GetItemByItemId(string itemId) {
			// An unknown id throws KeyNotFoundException in this stub, whereas Soomla's StoreInfo
			// throws its own VirtualItemNotFoundException.
			return items[itemId];
		}
	}

	public static class StoreInventory {
		private static Dictionary<string, int> balances = new Dictionary<string, int>();

		public static int GetItemBalance(string itemId) {
			return balances.GetValueOrDefault(itemId);
		}

		public static void BuyItem(string itemId, string payload) {
			Console.WriteLine("No market answers: " + itemId + " is not bought");
		}

		public static void GiveItem(string itemId, int amount) {
			change(itemId, amount);
		}

		public static void TakeItem(string itemId, int amount) {
			change(itemId, -amount);
		}

		private static void change(string itemId, int amount) {
			balances[itemId] = GetItemBalance(itemId) + amount;
			StoreEvents.OnGoodBalanceChanged?.Invoke((VirtualGood)StoreInfo.GetItemByItemId(itemId), balances[itemId], amount);
		}

		internal static void reset() {
			balances.Clear();
			StoreInfo.items.Clear();
			StoreEvents.OnSoomlaStoreInitialized = null;
			StoreEvents.OnGoodBalanceChanged = null;
			StoreEvents.OnMarketPurchase = null;
			StoreEvents.OnRestoreTransactionsFinished = null;
		}
	}
}
