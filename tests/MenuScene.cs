// The menu scene "00_00" as the scene holds it: the camera, the menu controller and every object it
// names, the level pages with their items, the shop and the settings panel.
using System.Linq;
using UnityEngine;

/// <summary>
/// Builds the menu scene from code and keeps handles to what it built, so tests can tap these
/// objects and inspect them.
/// </summary>
public class MenuScene
{
	/// <summary>
	/// Each Build call sets this, and a rebuilt "00_00" replaces it, so tests read Last again after
	/// coming back from a level.
	/// </summary>
	public static MenuScene Last;
	public SCMenuController controller;
	public SCMenuButton play, back, shopButton, settings, rate, moreGames, pack1, pack2, pack3;
	public GameObject levelPacks, shop, totalScore, page1Items;
	public SpriteRenderer pack2Lock, pack3Lock;
	public CPoints packPoints, pagePoints;
	public SCSpriteNumbers total;
	/// <summary>
	/// Levels appends to this array: pack 1's three items come first, then pack 2's two, and pack 3
	/// adds none; items[3] is therefore "02_01".
	/// </summary>
	public CLelelItem[] items;
	/// <summary>
	/// Separate blank sprites let tests compare by reference: green and blue go to the menu
	/// controller, and white and black go to both CPoints.
	/// </summary>
	public readonly Sprite green = Program.Blank(), blue = Program.Blank(), white = Program.Blank(), black = Program.Blank();
	public ShopParts shopParts;
	// settings
	public SCSettings panel;
	public SCMenuButton music, effects, help, hideHelp;

	/// <summary>
	/// Returns a new single carrot look on each call, with its own gold, active and inactive
	/// sprites, so sprite checks compare against the exact instance handed in.
	/// </summary>
	public static ACCurrencyContainer[] Looks() => new[] { new ACCurrencyContainer
		{ type = CurrencyType.CTCarrot, goldInstance = Program.Blank(), activeInstance = Program.Blank(), inactiveInstance = Program.Blank() } };

	/// <summary>
	/// Puts a CCurrency on a new child object; with no looks given it calls Looks() for its own
	/// set.
	/// </summary>
	public static CCurrency Currency(string name, Transform parent, CurrencyShowOption showAs, float x = 0, float y = 0, ACCurrencyContainer[] looks = null) =>
		Host.Add<CCurrency>(Host.Obj(name, x, y, parent), new { currency = looks ?? Looks(), showAs });

	/// <summary>
	/// Creates count point renderers 1 unit apart under an object at y 2; levels tells CPoints
	/// whether it marks pages or packs, and Build uses 3 for packs and 4 for pages.
	/// </summary>
	static CPoints Points(string name, bool levels, int count, MenuScene m)
	{
		var go = Host.Obj(name, 0, 2);
		var renderers = Enumerable.Range(0, count).Select(i => Host.Add<SpriteRenderer>(Host.Obj("point" + i, i, 0, go.transform))).ToArray();
		return Host.Add<CPoints>(go, new { blackPoint = m.black, whitePoint = m.white, points = renderers, levelsPoints = levels });
	}

	/// <summary>
	/// Builds one level button named "level_" plus the level name, carrying number and score
	/// digits, a heart, cup and best currencies, and a lock.
	/// </summary>
	CLelelItem Item(string name, float x, Transform page)
	{
		var button = Host.Button("level_" + name, ActionType.ATNone, x, 0, page, new { levelButton = true });
		var go = button.gameObject;
		var score = Host.Numbers("score", go.transform);
		return Host.Add<CLelelItem>(go, new
		{
			levelName = name, levelNumber = Host.Numbers("number", go.transform, 2), scoreNumber = score,
			heart = Host.Add<SpriteRenderer>(Host.Obj("heart", 0, 0, go.transform)),
			allCups = Currency("cups", go.transform, CurrencyShowOption.CSOInactive),
			highScore = Currency("best", go.transform, CurrencyShowOption.CSOActive),
			locked = Host.Add<SpriteRenderer>(Host.Obj("lock", 0, 0, go.transform)),
			toDisable = new[] { score.gameObject },
		});
	}

	/// <summary>
	/// Every pack gets four pages, matching the four page fields per pack in Build, but only the
	/// first page gets items, placed 3 apart from x -6.
	/// </summary>
	GameObject Levels(string name, params string[] firstPage)
	{
		var levels = Host.Obj(name, 0, 5);
		var pages = Enumerable.Range(0, 4).Select(i => Host.Obj(name + "_page" + i, 0, 0, levels.transform)).ToArray();
		items = items.Concat(firstPage.Select((n, i) => Item(n, -6 + 3 * i, pages[0].transform))).ToArray();
		return levels;
	}

	public static void Build()
	{
		// items starts empty so that Levels can append to it.
		var m = Last = new MenuScene { items = new CLelelItem[0] };
		var camera = Host.Obj("Main Camera", tag: "MainCamera");
		Host.Add<Camera>(camera);
		Host.Add<SCMenuCamera>(camera);
		Host.Add<CRequestCurrencyType>(Host.Obj("CurrencyRequest"));

		m.play = Host.Button("play", ActionType.ATPlayPressed, 0, -5);
		m.settings = Host.Button("settings", ActionType.ATSettings, -6, -8);
		m.rate = Host.Button("rate", ActionType.ATRateButton, 6, -8);
		m.moreGames = Host.Button("moreGames", ActionType.ATMoreGamesButton, -6, -2);
		m.back = Host.Button("back", ActionType.ATBackPressed, -8, 9);
		m.shopButton = Host.Button("shop", ActionType.ATShopPressed, 8, 9);
		m.totalScore = Host.Obj("totalScore", 0, 9);
		Host.Add<Animator>(m.totalScore);
		// The total score uses six digits, which is why the menu test expects "000250".
		m.total = Host.Numbers("numbers", m.totalScore.transform, 6);
		Host.Add<SCTotalScore>(m.totalScore, new { numbers = m.total });

		m.levelPacks = Host.Obj("levelPacks", 0, 5);
		m.pack1 = Host.Button("pack1", ActionType.ATLevelPack1, 0, 0, m.levelPacks.transform);
		m.pack2 = Host.Button("pack2", ActionType.ATLevelPack2, 0, 0, m.levelPacks.transform);
		m.pack3 = Host.Button("pack3", ActionType.ATLevelPack3, 0, 0, m.levelPacks.transform);
		// Only packs 2 and 3 get locks; pack 1 has none.
		m.pack2Lock = Host.Add<SpriteRenderer>(Host.Obj("lock", 0, 0, m.pack2.transform));
		m.pack3Lock = Host.Add<SpriteRenderer>(Host.Obj("lock", 0, 0, m.pack3.transform));
		m.packPoints = Points("lpPoints", false, 3, m);
		m.pagePoints = Points("levelPoints", true, 4, m);
		var lp1 = m.Levels("lp_1_levels", "01_01", "01_02", "01_03");
		m.page1Items = lp1.transform.GetChild(0).gameObject;
		var lp2 = m.Levels("lp_2_levels", "02_01", "02_02");
		var lp3 = m.Levels("lp_3_levels");
		// Page reads back the pages that Levels created, by child index 0 to 3.
		GameObject Page(GameObject levels, int i) => levels.transform.GetChild(i).gameObject;

		m.shop = Host.Obj("shopRoot", 0, 5);
		m.shopParts = ShopParts.Build<SCShopController>(m.shop);
		m.BuildSettings();
		// The controller is added after everything it is given exists; yValue 5 matches the y of
		// levelPacks and the shop, and the tests expect the camera at y 5 while the packs show.
		m.controller = Host.Add<SCMenuController>(Host.Obj("!!!MenuController"), new
		{
			backButton = m.back.gameObject, shopButton = m.shopButton.gameObject, playButton = m.play.gameObject,
			moreGames = m.moreGames.gameObject, settings = m.settings.gameObject, rate = m.rate.gameObject,
			levelPack1 = m.pack1.gameObject, levelPack2 = m.pack2.gameObject, levelPack3 = m.pack3.gameObject, levelPacks = m.levelPacks,
			lp_1_levels = lp1, lp_1_l_00_06 = Page(lp1, 0), lp_1_l_07_12 = Page(lp1, 1), lp_1_l_13_18 = Page(lp1, 2), lp_1_l_19_24 = Page(lp1, 3),
			lp_2_levels = lp2, lp_2_l_00_06 = Page(lp2, 0), lp_2_l_07_12 = Page(lp2, 1), lp_2_l_13_18 = Page(lp2, 2), lp_2_l_19_24 = Page(lp2, 3),
			lp_3_levels = lp3, lp_3_l_00_06 = Page(lp3, 0), lp_3_l_07_12 = Page(lp3, 1), lp_3_l_13_18 = Page(lp3, 2), lp_3_l_19_24 = Page(lp3, 3),
			lpPoints = m.packPoints.gameObject, levelPoints = m.pagePoints.gameObject, shop = m.shop, totalScore = m.totalScore,
			greenButton = m.green, blueButton = m.blue, yValue = 5f, speed = 20f, shiftSpeed = 60f,
			levelPack2Lock = m.pack2Lock, levelPack3Lock = m.pack3Lock,
		});
	}

	/// <summary>
	/// Builds the settings panel: music and effects each get on and off renderers, help gets one
	/// sprite, and hideHelp sits under the help display object.
	/// </summary>
	void BuildSettings()
	{
		var go = Host.Obj("settingsPanel", -6, -6);
		SpriteRenderer Renderer(string name, GameObject parent) => Host.Add<SpriteRenderer>(Host.Obj(name, 0, 0, parent.transform));
		music = Host.Button("music", ActionType.ATMusic, -8, -6, go.transform);
		effects = Host.Button("effects", ActionType.ATSoundEffects, -4, -6, go.transform);
		help = Host.Button("help", ActionType.ATShowHelp, -8, -3, go.transform);
		var bg = Host.Obj("bg", 0, 0, go.transform);
		var display = Host.Obj("helpDisplay", 0, 0, go.transform);
		hideHelp = Host.Button("hideHelp", ActionType.ATHideHelp, 4, -3, display.transform);
		panel = Host.Add<SCSettings>(go, new
		{
			music_object = music.gameObject, sound_effects_object = effects.gameObject, help_object = help.gameObject, bg_object = bg,
			music_on = Renderer("on", music.gameObject), music_off = Renderer("off", music.gameObject),
			sound_effects_on = Renderer("on", effects.gameObject), sound_effects_off = Renderer("off", effects.gameObject),
			help = Renderer("sprite", help.gameObject), bg = Renderer("sprite", bg), bg_sprite = Program.Blank(), help_display = display,
		});
	}
}
