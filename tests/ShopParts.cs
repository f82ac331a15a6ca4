// The shop's objects as the menu scene and the "shop_additive" overlay hold them, for either controller.
using UnityEngine;

/// <summary>
/// Holds the shop objects from one build, so tests can press its tabs and buttons and read its
/// sprites.
/// </summary>
public class ShopParts
{
	public Component controller;
	public SpriteRenderer rabbitButton, girlButton, dogButton, grannyButton;
	public SCMenuButton girlSelect, girlBuy, dogSelect, dogBuy, grannySelect, grannyBuy, rabbitSelect, rabbitBuy;
	public SCMenuButton characterTab, powerupsTab, carrotsTab, buyStar, buyPortal, buyMagnet, buyBottle, buy3000;
	public GameObject characters, powerups, carrotPacks, carrots;
	/// <summary>
	/// The controller gets select and selected for both buttons and letters, so a test can tell the
	/// selected state from the selectable one by reference.
	/// </summary>
	public readonly Sprite selected = Program.Blank(), select = Program.Blank();
	public CPowerUp magnets;
	public CStar stars;

	/// <summary>
	/// Each Overlay call replaces these with its own newest build.
	/// </summary>
	public static ShopParts overlay;
	public static SCMenuButton overlayBack;

	/// <summary>The "shop_additive" overlay.</summary>
	public static void Overlay()
	{
		var root = Host.Obj("!!!ShopAdditiveRoot", 0, 0);
		overlay = Build<SCAdditiveShopController>(root);
		overlayBack = Host.Button("backAdditive", ActionType.ATBackAdditive, 8, 8, root.transform);
	}

	/// <summary>
	/// T is the controller to add, SCShopController in the menu and SCAdditiveShopController in the
	/// overlay; it is added last, once every object passed to it exists.
	/// </summary>
	public static ShopParts Build<T>(GameObject shop) where T : Component
	{
		var p = new ShopParts();
		var t = shop.transform;
		p.characters = Host.Obj("characters", 0, 0, t);
		p.powerups = Host.Obj("powerups", 0, 0, t);
		p.carrotPacks = Host.Obj("carrotPacks", 0, 0, t);
		// carrots sits under carrotPacks, so deactivating carrotPacks also makes carrots inactive
		// in the hierarchy.
		p.carrots = Host.Obj("carrots", 0, 0, p.carrotPacks.transform);
		p.characterTab = Host.Button("characterTab", ActionType.ATCharacterTab, -6, 4, t);
		p.powerupsTab = Host.Button("powerupsTab", ActionType.ATPowerupsTab, 0, 4, t);
		p.carrotsTab = Host.Button("carrotsTab", ActionType.ATGetCarrotsTab, 6, 4, t);
		// Renderer and Character place everything under characters, including the letter renderers
		// created inside the field list below.
		SpriteRenderer Renderer(string name) => Host.Add<SpriteRenderer>(Host.Obj(name, 0, 0, p.characters.transform));
		SCMenuButton Character(string name, ActionType action, float x, float y) => Host.Button(name, action, x, y, p.characters.transform);
		p.rabbitButton = Renderer("rabbitButton"); p.girlButton = Renderer("girlButton");
		p.dogButton = Renderer("dogButton"); p.grannyButton = Renderer("grannyButton");
		// Each character has its own column, with a select button at y 0 and a buy button at y -2.
		p.rabbitSelect = Character("rabbitSelect", ActionType.ATSelectRabbit, -6, 0); p.rabbitBuy = Character("rabbitBuy", ActionType.ATBuyRabbit, -6, -2);
		p.girlSelect = Character("girlSelect", ActionType.ATSelectGirl, -2, 0); p.girlBuy = Character("girlBuy", ActionType.ATBuyGigl, -2, -2);
		p.grannySelect = Character("grannySelect", ActionType.ATSelectGranny, 2, 0); p.grannyBuy = Character("grannyBuy", ActionType.ATBuyGranny, 2, -2);
		p.dogSelect = Character("dogSelect", ActionType.ATSelectDog, 6, 0); p.dogBuy = Character("dogBuy", ActionType.ATBuyDog, 6, -2);
		p.buyStar = Host.Button("buyStar", ActionType.ATBuyStar, -6, 0, p.powerups.transform);
		p.buyPortal = Host.Button("buyPortal", ActionType.ATBuyPortal, -2, 0, p.powerups.transform);
		p.buyMagnet = Host.Button("buyMagnet", ActionType.ATBuyMagnet, 2, 0, p.powerups.transform);
		p.buyBottle = Host.Button("buyBottle", ActionType.ATBuyBottle, 6, 0, p.powerups.transform);
		// The magnet and star buttons also carry their own two-digit number objects.
		p.magnets = Host.Add<CPowerUp>(p.buyMagnet.gameObject, new { type = PowerUpType.PUTMagnet, numbers = Host.Numbers("count", p.buyMagnet.transform, 2) });
		p.stars = Host.Add<CStar>(p.buyStar.gameObject, new { _numbers = Host.Numbers("count", p.buyStar.transform, 2) });
		p.buy3000 = Host.Button("buy3000", ActionType.ATBuy3000, -2, 0, p.carrots.transform);
		// The tab fields receive the content objects, not the tab buttons: characterTab gets
		// characters, powerupsTab gets powerups, and getCarrotsTab gets carrotPacks.
		p.controller = Host.Add<T>(shop, new
		{
			selectButtonSprite = p.select, selectedButtonSprite = p.selected, selectLettersSprite = p.select, selectedLettersSprite = p.selected,
			p.rabbitButton, p.girlButton, p.dogButton, p.grannyButton,
			rabbitButtonLetters = Renderer("rabbitLetters"), girlButtonLetters = Renderer("girlLetters"),
			dogButtonLetters = Renderer("dogLetters"), grannyButtonLetters = Renderer("grannyLetters"),
			girlSelectButton = p.girlSelect.gameObject, girlBuyButton = p.girlBuy.gameObject, grannySelectButton = p.grannySelect.gameObject,
			grannyBuyButton = p.grannyBuy.gameObject, dogSelectButton = p.dogSelect.gameObject, dogBuyButton = p.dogBuy.gameObject,
			rabbitSelectButton = p.rabbitSelect.gameObject, rabbitBuyButton = p.rabbitBuy.gameObject,
			characterTab = p.characters, powerupsTab = p.powerups, getCarrotsTab = p.carrotPacks, p.carrots,
		});
		return p;
	}
}
