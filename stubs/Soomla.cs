// Billing stand-in (Soomla store plug-in; the app store is not here): holds the store assets the game
// declares and completes no purchase. BuyItem answers unpaid, always; a completed purchase is only ever
// raised by a test's own call of StoreEvents.OnMarketPurchase.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Soomla.Store
{
	public interface IStoreAssets
	{
		int GetVersion();
		VirtualCurrency[] GetCurrencies();
		VirtualGood[] GetGoods();
		VirtualCurrencyPack[] GetCurrencyPacks();
		VirtualCategory[] GetCategories();
	}

	public class PurchaseType { }

	public class PurchaseWithMarket : PurchaseType
	{
		public PurchaseWithMarket(string productId, double price) { }
	}

	public class PurchasableVirtualItem
	{
		public readonly string ID;
		protected PurchasableVirtualItem(string itemId) { ID = itemId; }
		public string ItemId => ID;
	}

	public class VirtualGood : PurchasableVirtualItem
	{
		protected VirtualGood(string itemId) : base(itemId) { }
	}

	public class SingleUseVG : VirtualGood
	{
		public SingleUseVG(string name, string description, string itemId, PurchaseType purchaseType) : base(itemId) { }
	}

	public class VirtualCurrency { }
	public class VirtualCurrencyPack { }
	public class VirtualCategory { }

	public static class SoomlaStore
	{
		internal static IStoreAssets assets;
		public static void Initialize(IStoreAssets storeAssets)
		{
			assets = storeAssets;
			Console.WriteLine("[billing stand-in] store initialised with " + storeAssets.GetGoods().Length + " goods");
		}
	}

	public static class StoreInventory
	{
		/// <summary>An unknown item throws; a known one is asked for and never paid.</summary>
		public static void BuyItem(string itemId)
		{
			if (SoomlaStore.assets == null || !SoomlaStore.assets.GetGoods().Any(g => g.ItemId == itemId))
				throw new KeyNotFoundException("[billing stand-in] unknown item " + itemId);
			Console.WriteLine("[billing stand-in] purchase of " + itemId + " asked: not paid, nothing completed");
		}
	}

	public static class StoreEvents
	{
		/// <summary>Raised for a completed market purchase: never by the stand-in itself.</summary>
		public static Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase = delegate { };
	}
}
