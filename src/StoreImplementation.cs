/*
 * Supplies the Soomla store catalogue: six single-use carrot packs, each bought through the
 * platform market at a fixed price. It declares no currencies, currency packs or categories.
 * StoreInit passes an instance of it to SoomlaStore.Initialize. Each *_ID string is the market
 * product ID, and the third constructor argument is the store's own item ID. The two need not
 * match, as the 3000 pack shows.
 */
using UnityEngine;
using Soomla;
using Soomla.Store;

public class StoreImplementation : IStoreAssets
{
	/// <summary>
	/// Static field initialisers run in textual order, so these IDs must stay above the goods that
	/// read them.
	/// </summary>
	public static string CARROTS_1000_ID 	= "carrots_1000";
	public static string CARROTS_3000_ID 	= "android_3000";
	public static string	CARROTS_7000_ID 	= "carrots_7000";
	public static string CARROTS_15000_ID 	= "carrots_15000";
	public static string CARROTS_45000_ID 	= "carrots_45000";
	public static string CARROTS_95000_ID 	= "carrots_95000";
	
	/// <summary>
	/// SingleUseVG takes the name, the description, the item ID and the purchase type.
	/// PurchaseWithMarket takes the market product ID and the price.
	/// </summary>
	public static VirtualGood CARROTS_1000 = new SingleUseVG("1000 carrots",
	                                                          "Pack of 1000 carrots",
	                                                          "carrots_1000",
	                                                          new PurchaseWithMarket(
		CARROTS_1000_ID,
		(double)1.99));//1.99
	
	
	public static VirtualGood CARROTS_3000 = new SingleUseVG("3000 carrots",
	                                                          "Pack of 3000 carrots plus NO ADS",
	                                                          "carrots_3000",
	                                                          new PurchaseWithMarket(
		CARROTS_3000_ID,(double)4.99));//4.99
	
	public static VirtualGood CARROTS_7000 = new SingleUseVG("7000 carrots",
	                                                          "Pack of 7000 carrots plus NO ADS",
	                                                          "carrots_7000",
	                                                          new PurchaseWithMarket(
		CARROTS_7000_ID, (double)9.99));//9.99
	
	public static VirtualGood CARROTS_15000 = new SingleUseVG("15000 carrots",
	                                                           "Pack of 15000 carrots plus NO ADS",
	                                                           "carrots_15000",
	                                                           new PurchaseWithMarket(
		CARROTS_15000_ID, 19.99));
	public static VirtualGood CARROTS_45000 = new SingleUseVG("45000 carrots",
	                                                           "Pack of 45000 carrots plus NO ADS",
	                                                           "carrots_45000",
	                                                            new PurchaseWithMarket(
		CARROTS_45000_ID, 49.99));
	
	public static VirtualGood CARROTS_95000 = new SingleUseVG("95000 carrots",
	                                                           "Pack of 95000 caqrrots plus NO ADS",
	                                                           "carrots_95000",
	                                                           new PurchaseWithMarket(
		CARROTS_95000_ID, 99.99));
	
	/// <summary>
	/// The catalogue version is fixed at 0.
	/// </summary>
	public int GetVersion()
	{
		return 0;
	}
	
	/// <summary>
	/// These return empty arrays rather than null.
	/// </summary>
	public VirtualCurrency[] GetCurrencies()
	{
		return new VirtualCurrency[]
		{
		};
	}
	/// <summary>
	/// Returns the six goods in ascending pack size; the trailing comma is allowed in C# array
	/// initialisers.
	/// </summary>
	public VirtualGood[] GetGoods()
	{
		return new VirtualGood[]
		{
			CARROTS_1000,
			CARROTS_3000,
			CARROTS_7000,
			CARROTS_15000,
			CARROTS_45000,
			CARROTS_95000
			,
		};
	}
	public VirtualCurrencyPack[] GetCurrencyPacks()
	{
		return new VirtualCurrencyPack[]
		{
		};
	}
	public VirtualCategory[] GetCategories()
	{
		return new VirtualCategory[]
		{
		};
	}
}
