/*
 * Checks what follows a finished or paused level: the saved completion record, the next and
 * restart controls, the way back to the menu and through the shop overlay, and the freeze on
 * pause. Each test starts from Host.Fresh, because the engine, the event hub and the save folder
 * are shared. It then drives the game with raised events and touches, running the clock long
 * enough for each load to finish.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class AfterLevelTests
{
	/// <summary>
	/// Host.Saved reads the file again on every call, so each check sees what was last written;
	/// Single throws when the name is missing or repeated.
	/// </summary>
	static Level Saved(string name) => Host.Saved.levels.Single(l => l.name == name);

	[Fact]
	public void LevelCompletionKeepsTheBestScoreAndOnlyEverSetsItsFlags()
	{
		Host.Fresh();
		Host.StartGame(("01_03", Program.CameraScene));
		Scenes.Load("01_03");
		Events.instance.Raise(new EVTLevelComplete(100, false, true, true));
		var level = Saved("01_03");
		Assert.Equal((100, false, true, true), (level.score, level.allCups, level.moSlams, level.completed));
		// The lower 50 leaves the best score at 100 while allCups turns true, and the false
		// no-slams flag does not clear the earlier true.
		Events.instance.Raise(new EVTLevelComplete(50, true, false, true));
		// Although 500 beats the best, the score checked below is still 100, so this
		// three-argument event does not raise the stored score.
		Events.instance.Raise(new EVTLevelComplete(500, true, true));
		level = Saved("01_03");
		Assert.Equal((100, true, true, true), (level.score, level.allCups, level.moSlams, level.completed));
		Assert.False(Saved("01_02").completed);
	}

	[Fact]
	public void NextLevelFollowsOnlyACompletedLevelAndRestartReloadsIt()
	{
		Host.Fresh();
		Host.StartGame(("01_24", Program.CameraScene), ("02_01", Program.CameraScene), ("03_24", Program.CameraScene));
		LevelScene.AddScenes("01_01", "01_02");
		var l = LevelScene.Play();
		Events.instance.Raise(new EVTLoadLevel("win_menu", true));
		Engine.Run(0.5f);
		// The level was not completed yet, so next reloads 01_01 instead of moving on.
		Host.Tap(LevelScene.next);
		Engine.Run(3.5f);
		Assert.Equal("01_01", Application.loadedLevelName);

		Host.Tap(LevelScene.restart);
		Engine.Run(3.5f);
		Assert.NotSame(l, LevelScene.Last);
		Assert.NotNull(LevelScene.Player);
		Events.instance.Raise(new EVTLoadLevel("win_menu", true));
		Engine.Run(0.5f);
		l = LevelScene.Last;
		// CRestart is reached with Press, the touch held over two frames, rather than with Tap.
		Host.Press(LevelScene.restartButton);
		Engine.Run(3.5f);
		Assert.NotSame(l, LevelScene.Last);
		Assert.NotNull(LevelScene.Player);

		Events.instance.Raise(new EVTLevelComplete(10, false, false, true));
		Events.instance.Raise(new EVTLoadLevel("win_menu", true));
		Engine.Run(0.5f);
		Host.Tap(LevelScene.next);
		Engine.Run(3.5f);
		Assert.Equal("01_02", Application.loadedLevelName);
		// The last level of a pack leads to the first level of the next pack, and after the last
		// level of the third world the menu scene 00_00 is loaded.
		foreach (var (from, to) in new[] { ("01_24", "02_01"), ("03_24", "00_00") })
		{
			Scenes.Load(from);
			Events.instance.Raise(new EVTLevelComplete(10, false, false, true));
			Host.Raise(ActionType.ATNextLevel);
			Engine.Run(3.5f);
			Assert.Equal(to, Application.loadedLevelName);
		}
	}

	[Fact]
	public void AfterALevelTheMenuReturnsToThePageLeftAndTheShopOverlayRestoresTheScreen()
	{
		Host.Fresh();
		Host.StartGame(("00_00", MenuScene.Build), ("shop_additive", ShopParts.Overlay));
		LevelScene.AddScenes("01_01");
		var m = MenuScene.Last;
		Host.Tap(m.play); Engine.Run(4);
		Host.Tap(m.pack1); Engine.Run(1);
		Host.Tap(m.items[0]); Engine.Run(5);
		var l = LevelScene.Last;
		Events.instance.Raise(new EVTLoadLevel("win_menu", true));
		Engine.Run(0.5f);
		Events.instance.Raise(new EVTSend(SendRequestType.SRTCarrotsTakenOnLevel, 0, 2000));

		// The win menu's shop button loads the shop additively, so 01_01 stays the loaded level
		// while its HUD is hidden.
		Host.Tap(LevelScene.win);
		Engine.Run(1);
		Assert.Equal("01_01", Application.loadedLevelName);
		Assert.False(l.magnetButton.gameObject.activeSelf || LevelScene.score.gameObject.activeInHierarchy);
		Host.Tap(ShopParts.overlay.powerupsTab);
		Host.Tap(ShopParts.overlay.buyMagnet);
		var hudCount = (SCSpriteNumbers)Host.Get(l.magnets, "numbers");
		// The purchase is saved at once as 8 magnets, but the level's counter still reads 07 until
		// the overlay closes.
		Assert.Equal(("07", 8), (hudCount.text, Host.Saved.magnetsCount));
		Host.Tap(ShopParts.overlayBack);
		Assert.Null(GameObject.Find("!!!ShopAdditiveRoot"));
		Assert.True(l.magnetButton.gameObject.activeSelf && LevelScene.score.gameObject.activeInHierarchy);
		Assert.Equal("08", hudCount.text);

		Events.instance.Raise(new EVTLoadLevel("loose_menu", true));
		Engine.Run(0.5f);
		Host.Tap(LevelScene.shopButton);
		Engine.Run(1);
		Assert.False(LevelScene.continueButton.gameObject.activeSelf || l.pause.gameObject.activeSelf);
		Host.Tap(ShopParts.overlayBack);
		Assert.True(LevelScene.continueButton.gameObject.activeSelf && l.pause.gameObject.activeSelf);

		Host.Press(LevelScene.toMenu);
		Engine.Run(3.5f);
		m = MenuScene.Last;
		Assert.Equal("00_00", Application.loadedLevelName);
		// Going back opens the levels page of pack 1, page 1, the page left to start the level.
		Assert.Equal((MenuState.MSLevels, 1, 1), (m.controller.currentState, m.controller.currentLevelPack, m.controller.currentLevelPage));
		Assert.True(m.page1Items.activeInHierarchy);
		Host.Tap(m.items[0]); Engine.Run(5);
		Host.Raise(ActionType.ATLoadShop);
		Engine.Run(3.5f);
		Assert.Equal(MenuState.MSShop, MenuScene.Last.controller.currentState);
		Assert.True(MenuScene.Last.shop.activeSelf);
	}

	[Fact]
	public void PauseFreezesTheLevelUntilResumed()
	{
		Host.Fresh();
		var level = Host.StartGame();
		LevelScene.AddScenes("01_01");
		Scenes.Load("01_01");
		var l = LevelScene.Last;
		Host.Press(l.pause);
		Host.Press(l.pauseButton);
		// Right after the load, before the 1.5 s that LevelScene.Play waits for the start shouts,
		// neither pause control brings up the pause menu.
		Assert.False(LevelScene.resume);
		Engine.Run(1.5f);

		l.Run();
		LevelScene.Touch(l.eye, move: false);
		LevelScene.MoveTo(60, 0.02f);
		Engine.Run(0.1f);
		var slide = level.GetComponents<AudioSource>().Single(a => a.clip == level.slide);
		Assert.True(slide.isPlaying);
		Host.Press(l.pause);
		Engine.Run(0.5f);
		Assert.True(LevelScene.resume);
		// While paused, the body is stopped and kinematic, and the player, pad, enemy and log
		// animators all run at speed 0, so the enemy's x stays put.
		Assert.Equal((Vector2.zero, true, 0f), (LevelScene.Body.velocity, LevelScene.Body.isKinematic, LevelScene.Animator.speed));
		Assert.Equal((0f, 0f, 0f), (l.pad.GetComponent<Animator>().speed, l.enemy.GetComponent<Animator>().speed, l.log.GetComponent<Animator>().speed));
		Assert.False(slide.isPlaying);
		float x = l.enemy.transform.position.x;
		Engine.Run(0.5f);
		Assert.Equal(x, l.enemy.transform.position.x);

		Host.Tap(LevelScene.resume);
		Assert.False(LevelScene.resume);
		Assert.Equal((false, 1f), (LevelScene.Body.isKinematic, LevelScene.Animator.speed));
		Assert.True(LevelScene.Body.velocity.x > 1);
		Assert.True(l.enemy.transform.position.x < x);

		Host.Press(l.pause);
		Engine.Run(0.5f);
		Host.Press(LevelScene.resumeButton);
		Assert.False(LevelScene.resumeButton);
		Assert.Equal(1f, l.log.GetComponent<Animator>().speed);
		Host.Press(l.pauseButton);
		Engine.Run(0.5f);
		Assert.True(LevelScene.resumeButton);
		Assert.Equal(0f, LevelScene.Animator.speed);
	}
}
