// A level scene ("01_01" and the like) as the scene holds it, with its overlays (loose_menu, win_menu,
// pause_menu), and the host's part while it runs: touches on BTNUP / BTNSpeed, moving the player, the
// trigger messages the physics engine sends and the animator states a controller would enter.
using System.Linq;
using UnityEngine;

/// <summary>
/// One instance is created for each build of a level scene and kept in Last. The statics hold the
/// overlays' parts and the character prefabs, which each build of their scene replaces, so they
/// point at the latest copy.
/// </summary>
public class LevelScene
{
	public static LevelScene Last;
	public GameObject camera, jump, speed, checkpoint, checkpoint2, hazard, finish, rail, enemy, eye, log, start, end, bgHolder;
	public SCMenuButton pause, magnetButton, bottleButton, portalButton;
	public CPlayerMarker marker;
	public CCurrency[] carrots, gold;
	public CGoldCurrency goldHud;
	public SCSpriteNumbers carrotsHud, livesHud;
	public CProgress progress;
	public CShout shout;
	public CFlyUP pad;
	public CBackground background;
	public CPowerUp magnets;
	public CPauseButton pauseButton;
	public readonly Sprite emptyStar = Program.Blank(), shineStar = Program.Blank();
	/// <summary>
	/// Built in the order rabbit, girl, granny, dog, and handed to the marker in that same order.
	/// </summary>
	public static GameObject[] characters;
	public static ACCurrencyContainer[] looks;
	/// <summary>
	/// Copied into the marker when Build runs, so it must be set before the level loads; Host.Fresh
	/// resets it to false.
	/// </summary>
	public static bool writeTraectories;
	// overlays
	public static SCMenuButton continueButton, shopButton, restart, next, backToMenu, resume, win;
	public static CRestartFromCheckpoint restartFromCheckpoint;
	public static CRestart restartButton;
	public static CResumeButton resumeButton;
	public static SCLoadLevel toMenu;
	public static SCSpriteNumbers score;
	public static SCHighScore highScore;
	public static CAllCups cups;
	public static CNoSlams noSlams;

	/// <summary>
	/// Returns the first CPlayer in the live scene; Animator and Body throw a
	/// NullReferenceException when no player has been placed yet.
	/// </summary>
	public static CPlayer Player => (CPlayer)Object.FindObjectOfType(typeof(CPlayer));
	public static Animator Animator => Player.GetComponent<Animator>();
	public static Rigidbody2D Body => Player.GetComponent<Rigidbody2D>();

	static GameObject Prefab(string name, System.Action<GameObject> build = null)
	{
		var go = Engine.Prefab(name);
		Host.Add<SpriteRenderer>(go);
		build?.Invoke(go);
		return go;
	}

	static GameObject Character(string name)
	{
		var go = Engine.Prefab(name);
		go.tag = "Player";
		Host.Add<Rigidbody2D>(go);
		Host.Add<Animator>(go);
		Host.Add<CircleCollider2D>(go, new { radius = 0.5f, isTrigger = true });
		var wheel = Host.Obj("wheel", 0, 0, go.transform);
		// Gets a 0.3 collider and the shared looks, which is why Build fills looks before creating
		// the characters; one effect prefab serves both carrot kinds.
		var carrot = Prefab("carrot", c =>
		{
			Host.Add<CircleCollider2D>(c, new { radius = 0.3f });
			Host.Add<CCurrency>(c, new { currency = looks });
		});
		var effect = Prefab("carrotEffect", e => { Host.Add<Animator>(e); Host.Add<SCDestroyAfterAnimation>(e); });
		Host.Add<CPlayer>(go, new
		{
			wheelPivot = wheel.transform, currencyPrefab = carrot, effectCarrot = effect, effectGoldCarrot = effect,
			effectBottle = Prefab("bottleEffect"), effectPortal = Prefab("portalEffect"),
			minSpeed = 2f, maxSpeed = 6f, accelerationIncrement = 1f, decelerationValue = 0.01f, jumpImpulse = 10f,
			magnetEffectDuration = 2f, bottleEffectDuration = 2f,
		});
		return go;
	}

	/// <summary>
	/// Parented to the camera, so these buttons keep their place on screen as the view moves.
	/// </summary>
	static SCMenuButton HudButton(string name, ActionType action, float x, float y, Transform camera)
	{
		var button = Host.Button(name, action, x, y, camera, new { ignoreInputManager = true, proceedEnableDisable = true });
		button.tag = "CameraButtons";
		return button;
	}

	static GameObject Trigger(string name, float x, float y, float radius, string tag = null)
	{
		var go = Host.Obj(name, x, y, tag: tag);
		Host.Add<CircleCollider2D>(go, new { radius, isTrigger = true });
		return go;
	}

	static GameObject Checkpoint(string name, float x)
	{
		// The checkpoint sits at y 2.05 with its marker 2 below it, so the marker ends at y 0.05,
		// the height MoveTo puts the player at by default.
		var go = Trigger(name, x, 2.05f, 0.5f, "CheckPoint");
		Host.Add<CCheckpoint>(go, new { marker = Host.Obj("marker", 0, -2, go.transform).transform });
		Host.Add<CDie>(go, new { howWeWillDie = DieType.CheckPoint });
		return go;
	}

	static GameObject Shout(string name, Transform parent)
	{
		var go = Host.Obj(name, 0, 0, parent);
		Host.Add<Animator>(go);
		return go;
	}

	public static void Build()
	{
		// Application.loadedLevelName must already name this level, since the world is picked from
		// its first two digits below; looks is filled first because the character prefabs use it.
		var l = Last = new LevelScene();
		looks = MenuScene.Looks();
		characters = new[] { "rabbit", "girl", "granny", "dog" }.Select(Character).ToArray();
		l.camera = Host.Obj("Main Camera", tag: "MainCamera");
		Host.Add<Camera>(l.camera);
		Host.Add<SCCamera>(l.camera, new { playerXOffset = -6f, playerYOffset = -2f });
		// Everything created with cam as its parent keeps its offset from the camera, so the
		// controls and the HUD follow the view.
		var cam = l.camera.transform;
		l.jump = Host.Obj("BTNUP", -8, -4, cam);
		Host.Add<CircleCollider2D>(l.jump);
		l.speed = Host.Obj("BTNSpeed", 8, -4, cam);
		Host.Add<CircleCollider2D>(l.speed);
		l.pause = HudButton("pause", ActionType.ATPause, 8, 4, cam);
		l.magnetButton = HudButton("magnet", ActionType.TACheckMagnetCount, -8, 4, cam);
		l.bottleButton = HudButton("bottle", ActionType.ATCheckBottleCount, -6, 4, cam);
		l.portalButton = HudButton("portal", ActionType.ATCheckPortalCount, -4, 4, cam);
		l.magnets = Host.Add<CPowerUp>(l.magnetButton.gameObject, new { type = PowerUpType.PUTMagnet, numbers = Host.Numbers("count", l.magnetButton.transform, 2) });
		// Trigger takes no parent, so the pause button is moved under the camera afterwards and
		// then given its local place.
		l.pauseButton = Host.Add<CPauseButton>(Trigger("pauseButton", 0, 0, 0.5f), new { levelName = "pause_menu", additive = true });
		l.pauseButton.transform.parent = cam;
		l.pauseButton.transform.localPosition = new Vector3(6, 4);
		l.marker = Host.Add<CPlayerMarker>(Host.Obj("marker", 0, 0.05f), new
		{
			rabbitPrefab = characters[0], girlPrefab = characters[1], grannyPrefab = characters[2], dogPrefab = characters[3], writeTraectories,
		});

		// A circle of radius 100000 centred 100000 below has its top at y 0, so near x 35 it acts
		// as flat ground.
		Host.Add<CircleCollider2D>(Host.Obj("ground", 35, -100000, tag: "GroundCollider"), new { radius = 100000f });
		// Pickups lie along the course at y 0.5: carrots at x 6, 8 and 25, gold at x 10 to 13,
		// each with a 0.3 trigger circle.
		l.carrots = new[] { 6f, 8f, 25f }.Select(x => MenuScene.Currency("carrot", null, CurrencyShowOption.CSOActive, x, 0.5f, looks)).ToArray();
		l.gold = new[] { 10f, 11f, 12f, 13f }.Select(x => MenuScene.Currency("gold", null, CurrencyShowOption.CSOGold, x, 0.5f, looks)).ToArray();
		foreach (var c in l.carrots.Concat(l.gold)) Host.Add<CircleCollider2D>(c.gameObject, new { radius = 0.3f, isTrigger = true });
		Host.Add<CRequestCurrencyType>(Host.Obj("currencyRequest"));
		// The course runs left to right: checkpoint at x 20, hazard at 30, second checkpoint at
		// 35, pad at 40, enemy at 50, log at 55, rail at 60 and finish at 70.
		l.checkpoint = Checkpoint("checkpoint", 20);
		l.hazard = Trigger("hazard", 30, 0.5f, 0.5f);
		Host.Add<CDie>(l.hazard, new { canBeIgnored = true, howWeWillDie = DieType.Horizontal });
		l.checkpoint2 = Checkpoint("checkpoint2", 35);
		var pad = Trigger("pad", 40, 0.2f, 0.5f);
		Host.Add<Animator>(pad);
		Host.Obj("ExitMarker", 0, 10, pad.transform);
		l.pad = Host.Add<CFlyUP>(pad);
		l.enemy = Host.Obj("enemy", 50, 0.5f);
		Host.Add<Animator>(l.enemy);
		Host.Add<CMoveToPlayer>(l.enemy, new { speed = 3f });
		l.eye = Trigger("eye", 0, 0, 6, null);
		l.eye.transform.parent = l.enemy.transform;
		Host.Add<CIseePlayer>(l.eye);
		l.log = Host.Obj("log", 55, 3);
		Host.Add<Animator>(l.log);
		Host.Add<CReset>(l.log);
		Host.Add<SCPauseAnimation>(l.log);
		l.rail = Host.Obj("rail", 60, -5, tag: "RailsCollider");
		// Radius 5, centred at y -5, so the rail's top is at y 0 above x 60.
		Host.Add<CircleCollider2D>(l.rail, new { radius = 5f });
		l.finish = Trigger("finish", 70, 0.5f, 0.5f);
		Host.Add<CDie>(l.finish, new { howWeWillDie = DieType.Finish });
		// For example, "01_01" gives 1 and the forest banners, and "03_24" gives winter; a prefix
		// other than 01 to 03, or one that is not a number, throws.
		string world = new[] { "forest", "desert", "winter" }[int.Parse(Application.loadedLevelName.Substring(0, 2)) - 1];
		l.start = Host.Obj(world + "_start_baner", 0, 2);
		l.end = Host.Obj(world + "_finish", 70, 2);

		var hud = Host.Obj("hud", 0, 5, cam);
		l.carrotsHud = Host.Numbers("carrots", hud.transform, 3);
		Host.Add<CDisplayCurrency>(l.carrotsHud.gameObject, new { label = l.carrotsHud });
		l.livesHud = Host.Numbers("lives", hud.transform, 1);
		Host.Add<CDisplayPlayerLives>(l.livesHud.gameObject, new { label = l.livesHud });
		l.goldHud = Host.Add<CGoldCurrency>(Host.Obj("goldHud", 0, 0, hud.transform), new
		{
			markers = Enumerable.Range(0, 4).Select(i => MenuScene.Currency("marker", hud.transform, CurrencyShowOption.CSOInactive, i, 0)).ToArray(),
		});
		l.progress = Host.Add<CProgress>(Host.Obj("progress", 0, 0, hud.transform), new
		{
			fillBar = Program.Blank(400, 40), l.emptyStar, l.shineStar, progressMarker = Host.Obj("progressMarker", 0, 0, hud.transform),
			levelPrefix = Host.Numbers("prefix", hud.transform, 1), levelSuffix = Host.Numbers("suffix", hud.transform, 2),
		});
		var shouts = Host.Obj("shouts", 0, 0, cam);
		l.shout = Host.Add<CShout>(shouts, new
		{
			shouts = new[] { "yay", "wow", "cool" }.Select(n => Shout(n, shouts.transform)).ToArray(),
			goObject = Shout("go", shouts.transform), readyObject = Shout("ready", shouts.transform),
			checkpointObject = Shout("checkpointShout", shouts.transform), looseObject = Shout("loose", shouts.transform),
			winObject = Shout("win", shouts.transform),
		});
		l.bgHolder = Host.Obj("background", 0, 0, cam);
		// The layers are 400 high and 1000 wide, with the clouds 2000 wide, and they are created
		// at the root rather than under the camera.
		GameObject Layer(string n, int width = 1000) { var go = Host.Obj(n); Host.Add<SpriteRenderer>(go, new { sprite = Program.Blank(width, 400) }); return go; }
		l.background = Host.Add<CBackground>(l.bgHolder, new { object_0 = Layer("hills"), object_1 = Layer("trees"), object_2 = Layer("clouds", 2000) });
	}

	/// <summary>
	/// Overlay parts hang under Camera.main, so an overlay scene can be built only while a level's
	/// camera is live; without one, this throws.
	/// </summary>
	static GameObject Overlay(string name, string tag, float x, float y)
	{
		var go = Host.Obj(name, x, y, Camera.main.transform, tag);
		Host.Add<CircleCollider2D>(go);
		return go;
	}

	static SCMenuButton OverlayButton(string name, ActionType action, string tag, float x, float y)
	{
		var button = Host.Button(name, action, x, y, Camera.main.transform);
		button.tag = tag;
		return button;
	}

	public static void LooseMenu()
	{
		restartFromCheckpoint = Host.Add<CRestartFromCheckpoint>(Overlay("restartFromCheckpoint", "LooseMenuObjects", -4, 0));
		continueButton = OverlayButton("continue", ActionType.ATStartFromCheckpoint, "LooseMenuObjects", 0, 0);
		shopButton = OverlayButton("shop", ActionType.ATLooseAdditive, "LooseMenuObjects", 4, 0);
	}

	public static void WinMenu()
	{
		string tag = "WinMenuObjects";
		var scoreGo = Overlay("score", tag, 0, 3);
		score = Host.Numbers("numbers", scoreGo.transform, 4);
		Host.Add<SCGetScore>(score.gameObject);
		var best = Overlay("best", tag, 3, 3);
		highScore = Host.Add<SCHighScore>(best, new
		{
			myCurrency = MenuScene.Currency("look", best.transform, CurrencyShowOption.CSONone),
			myLetters = Host.Add<SpriteRenderer>(Host.Obj("letters", 0, 0, best.transform)),
		});
		var cupsGo = Overlay("cups", tag, -3, 3);
		var cup = Host.Obj("cup", 0, 0, cupsGo.transform);
		Host.Add<SpriteRenderer>(cup);
		cups = Host.Add<CAllCups>(cupsGo, new { cup, letters = Host.Add<SpriteRenderer>(Host.Obj("letters", 0, 0, cupsGo.transform)) });
		var heart = Overlay("noSlams", tag, -6, 3);
		noSlams = Host.Add<CNoSlams>(heart, new
		{
			heart = Host.Add<SpriteRenderer>(Host.Obj("heart", 0, 0, heart.transform)),
			letters = Host.Add<SpriteRenderer>(Host.Obj("letters", 0, 0, heart.transform)),
		});
		next = OverlayButton("next", ActionType.ATNextLevel, tag, 6, -3);
		restart = OverlayButton("restart", ActionType.ATRestartLevel, tag, 3, -3);
		win = OverlayButton("shop", ActionType.ATWinAdditive, tag, 0, -3);
		backToMenu = OverlayButton("menu", ActionType.ATLoadLevelAtLevelsPage, tag, -3, -3);
		// These two are bare colliders with their own components rather than SCMenuButtons, and
		// the tests reach them with Host.Press.
		toMenu = Host.Add<SCLoadLevel>(Overlay("toMenu", tag, -6, -3));
		restartButton = Host.Add<CRestart>(Overlay("restartButton", tag, -8, -3));
	}

	public static void PauseMenu()
	{
		resume = OverlayButton("resume", ActionType.ATResume, "PauseMenu", 0, 0);
		resumeButton = Host.Add<CResumeButton>(Overlay("resumeButton", "PauseMenu", 3, 0));
	}

	/// <summary>
	/// Each level name is built by Build, and the three overlays are registered alongside so that a
	/// level can load them additively.
	/// </summary>
	public static void AddScenes(params string[] levels)
	{
		foreach (var level in levels) Engine.AddScene(level, Build);
		Engine.AddScene("loose_menu", LooseMenu);
		Engine.AddScene("win_menu", WinMenu);
		Engine.AddScene("pause_menu", PauseMenu);
	}

	// ---- the host's part while the level runs ----

	/// <summary>Loads the level through MLevel and waits for the ready/go shouts to end.</summary>
	public static LevelScene Play(string level = "01_01")
	{
		// Scenes.Load waits 3.5 s for the load, then 1.5 s more lets the start shouts end; the
		// return is the instance Build created.
		Scenes.Load(level);
		Engine.Run(1.5f);
		return Last;
	}

	/// <summary>
	/// Gives one frame of Began only, with no Stationary or Ended frames, unlike Host.Tap.
	/// </summary>
	public static void Tap(GameObject button) => Host.Touch(button.transform.position, TouchPhase.Began);

	/// <summary>The first tap on the speed button; the controller enters Move after the Start trigger.</summary>
	public void Run()
	{
		// speed is BTNSpeed; with no animator controller, the Move state is entered by hand after
		// one step, and 0.1 s lets the player get going.
		Tap(speed);
		Engine.Step();
		Animator.Play("Move", 0, 0);
		Engine.Run(0.1f);
	}

	public static void MoveTo(float x, float y = 0.05f)
	{
		// The player is placed directly, with no velocity or collision involved, and one step lets
		// the scripts see the new place.
		Player.transform.position = new Vector3(x, y);
		Engine.Step();
	}

	/// <summary>The player reaches the object: the physics engine sends it the trigger message.</summary>
	public static void Touch(Component thing) => Touch(thing.gameObject);
	public static void Touch(GameObject thing, bool move = true)
	{
		// Moving first puts the player at the object's x, at MoveTo's default height, as if it had
		// run into it.
		if (move) MoveTo(thing.transform.position.x);
		// The argument is the player's own collider, as the receiving script would get from a real
		// overlap.
		thing.SendMessage("OnTriggerEnter2D", Player.GetComponent<Collider2D>());
		Engine.Step();
	}

	/// <summary>Runs into a hazard: the controller plays the slam, then the restart's shouts end.</summary>
	public void Die()
	{
		Touch(hazard);
		Animator.Play("SloapFront", 0, 0);
		Engine.Run(4);
	}
}
