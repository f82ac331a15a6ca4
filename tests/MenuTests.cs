/*
 * Plays the code-built menu through taps, swipes and raw touches, checking menu states, level
 * items, pack locks and how buttons receive input. Menu starts a game whose scene list begins with
 * "00_00" and adds each named level with a camera-only builder. Go taps a button and runs the
 * engine so the transition can finish. After a level completes the menu is built again, so tests
 * read MenuScene.Last anew instead of keeping old handles.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class MenuTests
{
	static MenuScene Menu(params string[] levels)
	{
		Host.Fresh();
		// The menu scene goes first, followed by each level with Program.CameraScene as its
		// builder.
		var scenes = new List<(string, System.Action)> { ("00_00", MenuScene.Build) };
		foreach (var level in levels) scenes.Add((level, Program.CameraScene));
		Host.StartGame(scenes.ToArray());
		return MenuScene.Last;
	}

	/// <summary>
	/// Go waits 4 seconds by default; pack, page and shop moves pass 1, and a level item passes 0
	/// because that test runs the load time itself.
	/// </summary>
	static void Go(Component button, float seconds = 4)
	{
		Host.Tap(button);
		Engine.Run(seconds);
	}

	[Fact]
	public void LevelListShowsItsLevelsAndLoadsOnlyOpenOnes()
	{
		var m = Menu("01_01", "01_02");
		Go(m.play);
		Go(m.pack1, 1);
		Go(m.items[0], 0);
		Engine.Run(3.5f);
		Assert.Equal("01_01", Application.loadedLevelName);
		// The level is completed with score 120 and both flags true, which returns to the menu.
		Scenes.Complete(120, true, true);

		m = MenuScene.Last;
		// The menu must return to the level list of the pack that was just played.
		Assert.Equal((MenuState.MSLevels, 1), (m.controller.currentState, m.controller.currentLevelPack));
		var (first, second, third) = (m.items[0], m.items[1], m.items[2]);
		// After "01_01" the first item shows its number, its score, gold cups and a white heart;
		// the second is open but gray, with an inactive best score.
		Assert.Equal(("01", "120"), (first.levelNumber.text, first.scoreNumber.text));
		Assert.Equal(CurrencyShowOption.CSOGold, first.allCups.showAs);
		Assert.Equal(Color.white, first.heart.color);
		Assert.False(first.isLocked || first.locked.enabled);
		Assert.False(second.isLocked);
		Assert.Equal(Color.gray, second.heart.color);
		Assert.Equal(CurrencyShowOption.CSOInactive, second.highScore.showAs);
		// The third item is locked with its score hidden, while items[3], the first of pack 2, is
		// not locked.
		Assert.True(third.isLocked && third.locked.enabled);
		Assert.False(third.scoreNumber.gameObject.activeSelf);
		Assert.Equal("03", third.levelNumber.text);
		Assert.False(m.items[3].isLocked);

		// Tapping the locked item keeps "00_00" loaded; the open second item loads "01_02".
		Go(third, 4);
		Assert.Equal("00_00", Application.loadedLevelName);
		Go(second, 4);
		Assert.Equal("01_02", Application.loadedLevelName);
	}

	[Fact]
	public void UnlockAllLevelsOpensEveryLevel()
	{
		Host.Fresh();
		// This overload takes a callback that sets unlockAllLevels before the menu scene is built.
		Host.StartGame(level => level.unlockAllLevels = true, ("00_00", MenuScene.Build));
		var m = MenuScene.Last;
		Go(m.play);
		Assert.False(m.pack2Lock.enabled);
		Go(m.pack1, 1);
		Assert.DoesNotContain(m.items, i => i.isLocked);
	}

	/// <summary>
	/// A point counts as lit when its sprite is the white point sprite given to CPoints.
	/// </summary>
	static bool Lit(CPoints points, int index) => points.points[index].sprite == points.whitePoint;

	[Fact]
	public void MenuMovesBetweenTitlePacksPagesAndShop()
	{
		var m = Menu("01_24");
		// A carrots-taken event of 250 must show up as "000250" in the six-digit total.
		Events.instance.Raise(new EVTSend(SendRequestType.SRTCarrotsTakenOnLevel, 0, 250));
		Go(m.play);
		var c = m.controller;
		Assert.Equal(MenuState.MSLevelPacks, c.currentState);
		Assert.Equal(5f, Camera.main.transform.position.y);
		Assert.True(m.back.gameObject.activeSelf && m.shopButton.gameObject.activeSelf && m.totalScore.activeSelf);
		Assert.False(m.play.gameObject.activeSelf);
		Assert.Equal("000250", m.total.text);
		Assert.True(Lit(m.packPoints, 0));

		// Three left swipes from pack 1 end at pack 3: 1 to 2 to 3, and the third swipe is
		// absorbed, so the index never passes 3.
		Host.Swipe(left: true); Engine.Run(1);
		Host.Swipe(left: true); Engine.Run(1);
		Host.Swipe(left: true); Engine.Run(1);
		Assert.Equal(3, c.currentLevelPack);
		Assert.True(Lit(m.packPoints, 2) && !Lit(m.packPoints, 0));
		Host.Swipe(left: false); Engine.Run(1);
		Assert.Equal(2, c.currentLevelPack);
		Assert.True(m.pack2Lock.enabled);
		// Pack 2 is still locked, so tapping it stays on the pack list.
		Go(m.pack2, 1);
		Assert.Equal(MenuState.MSLevelPacks, c.currentState);

		Host.Swipe(left: false); Engine.Run(1);
		Go(m.pack1, 1);
		Assert.Equal(MenuState.MSLevels, c.currentState);
		Assert.True(m.page1Items.activeInHierarchy);
		// Four swipes from page 1 end at page 4, the last page, with the fourth point lit.
		for (int i = 0; i < 4; i++) { Host.Swipe(left: true); Engine.Run(1); }
		Assert.Equal(4, c.currentLevelPage);
		Assert.True(Lit(m.pagePoints, 3));

		// Back steps out one state at a time: the shop returns to whichever list it was opened
		// from, levels go back to packs, and packs go back to the title.
		Go(m.shopButton, 1);
		Assert.Equal(MenuState.MSShop, c.currentState);
		Assert.True(m.shop.activeSelf);
		Go(m.back, 1);
		Assert.Equal(MenuState.MSLevels, c.currentState);
		Assert.False(m.shop.activeSelf);
		Go(m.back, 1);
		Assert.Equal(MenuState.MSLevelPacks, c.currentState);
		Go(m.shopButton, 1);
		Go(m.back, 1);
		Assert.Equal(MenuState.MSLevelPacks, c.currentState);
		Go(m.back);
		Assert.Equal(MenuState.MSInitial, c.currentState);
		Assert.True(m.play.gameObject.activeSelf);
		Assert.Contains("Application.Quit", Host.Printed(() => Host.Raise(ActionType.ATExit)));

		Go(m.play);
		Go(m.pack1, 1);
		// Completing "01_24", even with score 10 and both flags false, unlocks pack 2 but not pack
		// 3 in the rebuilt menu.
		Scenes.Load("01_24");
		Scenes.Complete(10, false, false);
		m = MenuScene.Last;
		Assert.Equal(5f, Camera.main.transform.position.y);
		Assert.False(m.pack2Lock.enabled);
		Assert.True(m.pack3Lock.enabled);
		Go(m.back, 1);
		Host.Swipe(left: true); Engine.Run(1);
		Go(m.pack2, 1);
		Assert.Equal((MenuState.MSLevels, 2), (m.controller.currentState, m.controller.currentLevelPack));
	}

	[Fact]
	public void TouchesReachButtonsThroughTheInputManagerOrTheirOwnPolling()
	{
		Host.Fresh();
		SCMenuButton settings = null, onBegin = null, gated = null;
		GameObject plain = null;
		// Buttons are built directly here rather than through MenuScene, so only input routing is
		// under test.
		Host.StartGame(("00_00", () =>
		{
			Program.CameraScene();
			settings = Host.Button("settings", ActionType.ATSettings, -4, 0);
			// Tests expect buttons with ignoreInputManager to react to their own touch polling;
			// the magnet button also has proceedEnableDisable, and it follows the enable and
			// disable actions.
			onBegin = Host.Button("pause", ActionType.ATPause, 0, 3, fields: new { ignoreInputManager = true });
			gated = Host.Button("magnet", ActionType.TACheckMagnetCount, 4, 3, fields: new { ignoreInputManager = true, proceedEnableDisable = true });
			plain = Host.Obj("plain", 4, -3);
			Host.Add<CircleCollider2D>(plain);
		}));
		var actions = new List<ActionType>();
		var touches = new List<EVTTouch>();
		Events.instance.AddListener<EVTMenu>(e => actions.Add(e.whatHappens));
		Events.instance.AddListener<EVTTouch>(e => touches.Add(e));

		// A tap on an object that has only a collider still yields an Ended touch event carrying
		// its instance ID.
		Host.Tap(plain);
		Assert.Contains(touches, t => t.hittedObjectID == plain.GetInstanceID() && t.phase == TouchPhase.Ended);
		Host.Swipe(left: true);
		Host.Swipe(left: false);
		// The first drag moves 7 right and 0 up, so it counts as a right swipe; the second moves 5
		// right and 9 up, so it gives no swipe.
		Host.Drag(new Vector3(-3, -4), new Vector3(4, -4));
		Host.Drag(new Vector3(-1, -4.5f), new Vector3(4, 4.5f));
		Assert.Equal(new[] { ActionType.ATSwipeLeft, ActionType.ATSwipeRight, ActionType.ATSwipeRight }, actions);

		actions.Clear();
		// A held touch shrinks the settings button to 0.9 and sends nothing; the release restores
		// scale 1 and sends ATSettings, then ATButtonPressed.
		Host.Touch(settings.transform.position, TouchPhase.Began);
		Host.Touch(settings.transform.position, TouchPhase.Stationary);
		Assert.Equal(0.9f, settings.transform.localScale.x, 3);
		Assert.Empty(actions);
		Host.Touch(settings.transform.position, TouchPhase.Ended);
		Assert.Equal(1f, settings.transform.localScale.x, 3);
		Assert.Equal(new[] { ActionType.ATSettings, ActionType.ATButtonPressed }, actions);

		actions.Clear();
		// Six taps 3 frames apart at 60 per second must all register as pauses, with none dropped.
		for (int tap = 0; tap < 6; tap++)
		{
			Host.Touch(onBegin.transform.position, TouchPhase.Began);
			Host.Touch(onBegin.transform.position, TouchPhase.Ended);
			Engine.Run(3 / 60f);
		}
		Assert.Equal(6, actions.FindAll(a => a == ActionType.ATPause).Count);
		actions.Clear();
		// The magnet button sends nothing until a DieType.Start event; after that ATDisableButtons
		// silences it until ATEnableButtons is raised.
		Host.Press(gated);
		Assert.Empty(actions);
		Events.instance.Raise(new EVTDie(DieType.Start));
		Host.Press(gated);
		Assert.Contains(ActionType.TACheckMagnetCount, actions);
		Host.Raise(ActionType.ATDisableButtons);
		actions.Clear();
		Host.Press(gated);
		Assert.Empty(actions);
		Host.Raise(ActionType.ATEnableButtons);
		Host.Press(gated);
		Assert.Contains(ActionType.TACheckMagnetCount, actions);
	}
}
