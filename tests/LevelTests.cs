/*
 * Drives level scenes through whole play sessions and checks the outcome: spawning, speed, jumps,
 * pads, enemies, background layers, pickups, deaths, checkpoints, finishing, powerups and
 * continuing. Each test first calls Start or StartSavedIn, which calls Host.Fresh, starts the game
 * and only then registers the level scenes. It then plays a scene through LevelScene and advances
 * time with Engine.Step and Engine.Run. Assertions read the objects that LevelScene.Last exposes
 * and the progress in Host.Saved, so each result depends on the exact order of taps, touches and
 * time steps.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests
{
	/// <summary>
	/// Starts a fresh game with the given level scenes and leaves PERSISTENT_DATA_PATH unchanged.
	/// </summary>
	static MLevel Start(params string[] levels) => StartSavedIn(null, levels);
	/// <summary>
	/// Host.Fresh runs before the environment variable is set, and both happen before
	/// Host.StartGame, so a given path is already set when the game starts.
	/// </summary>
	static MLevel StartSavedIn(string savedIn, params string[] levels)
	{
		Host.Fresh();
		// A null savedIn leaves the variable as it was; the star test passes the folder it has
		// just saved into so that the restarted game plays with that save.
		if (savedIn != null) System.Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", savedIn);
		var level = Host.StartGame();
		// An empty levels array is replaced by the single scene "01_01", so Start() with no
		// arguments always gets the first level.
		LevelScene.AddScenes(levels.Length == 0 ? new[] { "01_01" } : levels);
		return level;
	}

	[Fact]
	public void LevelLoadsSpawnsTheCharacterAndRunsJumpsAndAccelerates()
	{
		var level = Start();
		// Host.Printed collects what Play writes, so the test can check that a banner ad load was
		// requested and that no exception text appeared.
		string printed = Host.Printed(() => LevelScene.Play());
		var l = LevelScene.Last;
		var player = LevelScene.Player;
		Assert.Equal("rabbit(Clone)", player.name);
		Assert.Equal(new Vector3(0, 0.05f), player.transform.position);
		Assert.Contains("LoadBannerAd", printed);
		Assert.Equal("3", l.livesHud.text);
		Assert.Null(GameObject.Find("!!!SplashScreen"));
		Assert.Contains(level.GetComponents<AudioSource>(), a => a.isPlaying && a.clip == level.forestMusic);
		// The camera must sit 6 units ahead of the player on x, compared to 2 decimal places.
		Assert.Equal(player.transform.position.x + 6, l.camera.transform.position.x, 2);
		Assert.DoesNotContain("Exception", printed);

		l.Run();
		Assert.Equal(2f, LevelScene.Body.velocity.x, 1);
		// Taps add speed: three taps take the run speed of about 2 into 4.5 to 5, roughly 0.9 per
		// tap, and one second without taps lets it fall back into 3.5 to 4.5.
		for (int i = 0; i < 3; i++) { LevelScene.Tap(l.speed); Engine.Step(); }
		Assert.InRange(LevelScene.Body.velocity.x, 4.5f, 5f);
		Engine.Run(1);
		Assert.InRange(LevelScene.Body.velocity.x, 3.5f, 4.5f);
		// At about 0.9 per tap, ten taps would pass 6 several times over, yet the speed ends at 6,
		// so it is capped there.
		for (int i = 0; i < 10; i++) { LevelScene.Tap(l.speed); Engine.Step(); }
		Assert.Equal(6f, LevelScene.Body.velocity.x, 1);

		// The first jump is tried at height 5, off the ground, and must give no upward velocity
		// and no shout.
		LevelScene.MoveTo(3, 5);
		LevelScene.Body.velocity = new Vector2(6, 0);
		LevelScene.Tap(l.jump);
		Assert.True(LevelScene.Body.velocity.y <= 0);
		Assert.DoesNotContain(l.shout.shouts, s => s.activeSelf);
		// After MoveTo(3) with its default height, the same tap sets y velocity to exactly 10 and
		// turns on a shout.
		LevelScene.MoveTo(3);
		LevelScene.Tap(l.jump);
		Assert.Equal(10f, LevelScene.Body.velocity.y);
		Assert.Contains(l.shout.shouts, s => s.activeSelf);

		// The slide source is found by its clip; at x 60 just above the ground (y 0.02) it must
		// loop, and lifted to y 4 at x 62 it must stop.
		var slide = level.GetComponents<AudioSource>().First(a => a.clip == level.slide);
		LevelScene.MoveTo(60, 0.02f);
		Engine.Run(0.1f);
		Assert.True(slide.isPlaying && slide.loop);
		LevelScene.MoveTo(62, 4);
		Engine.Run(0.1f);
		Assert.False(slide.isPlaying);
	}

	[Fact]
	public void LivesDependOnTheLevelPack()
	{
		Start("02_03", "03_01");
		// Lives depend on the pack in the scene name: 5 for pack 02 and 7 for pack 03, against 3
		// for pack 01 in the first test.
		Assert.Equal("5", LevelScene.Play("02_03").livesHud.text);
		Assert.Equal("7", LevelScene.Play("03_01").livesHud.text);
	}

	[Fact]
	public void PadsCarryThePlayerEnemiesChargeAndTheBackgroundFollows()
	{
		Start();
		// The level is loaded by event rather than LevelScene.Play, so the loop steps until Unity
		// reports the scene, and one more step follows before the pause is raised.
		Events.instance.Raise(new EVTLoadLevel("01_01"));
		while (Application.loadedLevelName != "01_01") Engine.Step();
		Engine.Step();
		Events.instance.Raise(new EVTPause(true));
		// Pausing must freeze the pad's Animator by setting its speed to 0.
		Assert.Equal(0f, LevelScene.Last.pad.GetComponent<Animator>().speed);
		Events.instance.Raise(new EVTPause(false));
		Engine.Run(5);
		var l = LevelScene.Last;
		// Cloud layers are picked from the background holder's children by name; after 5 seconds
		// their rounded local x values, sorted, must be -40 to 40 in steps of 20.
		var clouds = Enumerable.Range(0, l.bgHolder.transform.childCount).Select(i => l.bgHolder.transform.GetChild(i)).Where(t => t.name.StartsWith("clouds")).ToArray();
		Assert.Equal(new[] { -40f, -20f, 0f, 20f, 40f }, clouds.Select(t => Mathf.Round(t.localPosition.x)).OrderBy(x => x));
		l.Run();
		// Touching the pad carries the player: 3 seconds later it must be within 0.5 of (42,
		// 15.2), with its body no longer kinematic.
		LevelScene.Touch(l.pad.gameObject);
		Engine.Run(3);
		Assert.InRange(Vector3.Distance(new Vector3(42, 15.2f), LevelScene.Player.transform.position), 0, 0.5f);
		Assert.False(LevelScene.Body.isKinematic);

		float x = l.enemy.transform.position.x;
		// With movingLimit set to 4, the charge triggered through the eye moves the enemy about 3
		// units left in one second, then stops between 3.99 and 4.1 after two.
		Host.Set(l.enemy.GetComponent<CMoveToPlayer>(), new { movingLimit = 4f });
		LevelScene.Touch(l.eye, move: false);
		Engine.Run(1);
		Assert.InRange(l.enemy.transform.position.x, x - 3.2f, x - 2.9f);
		Engine.Run(1);
		Assert.InRange(l.enemy.transform.position.x, x - 4.1f, x - 3.99f);

		// Moving the holder by 2 must move its first layer by only 1.5, a factor of 0.75, checked
		// to 3 decimals.
		var layer = l.bgHolder.transform.GetChild(0);
		float layerX = layer.position.x;
		l.bgHolder.transform.position += new Vector3(2, 0);
		Engine.Step();
		Assert.Equal(layerX + 1.5f, layer.position.x, 3);
	}

	[Fact]
	public void CarrotsAndGoldScoreAndComeBackWhenTheRunRestartsBehindThem()
	{
		var level = Start();
		var l = LevelScene.Play();
		l.Run();
		var player = LevelScene.Player;
		// Carrots are drawn with the active sprite of the first look in LevelScene.looks, compared
		// by reference.
		Assert.Equal(LevelScene.looks[0].activeInstance, l.carrots[0].GetComponentsInChildren<SpriteRenderer>()[0].sprite);
		LevelScene.Touch(l.carrots[0]);
		LevelScene.Touch(l.gold[0]);
		// One carrot and one gold give 22 points; the carrot HUD counts only carrots and pads the
		// count to three digits.
		Assert.Equal(22, player.score);
		Assert.Equal("001", l.carrotsHud.text);
		// The ternary goes through Unity's overloaded bool conversion, so a destroyed carrot
		// becomes a real null for Assert.Null.
		Assert.Null(l.carrots[0] ? l.carrots[0] : null);
		// After one gold pickup, the first gold marker shows as gold and the second stays
		// inactive.
		Assert.Equal(new[] { CurrencyShowOption.CSOGold, CurrencyShowOption.CSOInactive }, l.goldHud.markers.Take(2).Select(m => m.showAs));
		Assert.True(level.GetComponents<AudioSource>().Single(a => a.clip == level.getCarrot).isPlaying);
		Assert.True(level.GetComponents<AudioSource>().Single(a => a.clip == level.raisePaw).isPlaying);

		// Pickups after the checkpoint are lost on death: the score falls from 24 back to 22 and
		// the HUD from "002" to "001", the values at the moment the checkpoint was touched.
		LevelScene.Touch(l.checkpoint);
		LevelScene.Touch(l.carrots[2]);
		Assert.Equal((24, "002"), (player.score, l.carrotsHud.text));
		l.Die();
		Assert.Equal((22, "001"), (player.score, l.carrotsHud.text));
		// The carrot at (25, 0.5) must come back as an active currency whose last child shows the
		// active sprite again.
		var back = Object.FindObjectsOfType(typeof(CCurrency)).Cast<CCurrency>().Single(c => c.transform.position == new Vector3(25, 0.5f));
		Assert.Equal(CurrencyShowOption.CSOActive, back.showAs);
		Assert.Equal(LevelScene.looks[0].activeInstance, back.transform.GetChild(back.transform.childCount - 1).GetComponent<SpriteRenderer>().sprite);
	}

	[Fact]
	public void HazardsCostLivesAndRestartAtTheCheckpointUntilTheLooseMenu()
	{
		var level = Start();
		var l = LevelScene.Play();
		l.Run();
		LevelScene.Touch(l.checkpoint);
		// Reaching the checkpoint must light a star on the progress bar and play the checkpoint
		// sound.
		Assert.Contains(l.progress.GetComponentsInChildren<SpriteRenderer>(), r => r.sprite == l.shineStar);
		Assert.True(level.GetComponents<AudioSource>().Single(a => a.clip == level.checkpoint).isPlaying);
		// The run is changed before the death (a jump, the enemy triggered through its eye, the
		// log moved to (55, 0)) so the test can see the death reset the player to (22, 0.05), the
		// enemy to (50, 0.5) and the log to (55, 3).
		LevelScene.Tap(l.jump);
		LevelScene.Touch(l.eye, move: false);
		l.log.transform.position = new Vector3(55, 0);
		Engine.Run(0.5f);
		l.Die();
		Assert.Equal("2", l.livesHud.text);
		Assert.Equal(new Vector3(22, 0.05f), LevelScene.Player.transform.position);
		Assert.Equal(new Vector3(50, 0.5f), l.enemy.transform.position);
		Assert.Equal(new Vector3(55, 3), l.log.transform.position);
		Assert.True(level.GetComponents<AudioSource>().Single(a => a.clip == level.slam).isPlaying);
		Assert.False(l.shout.checkpointObject.activeSelf);
		// After the reset, at least one background child must line up on x with the holder.
		Assert.Contains(Enumerable.Range(0, l.bgHolder.transform.childCount), i => l.bgHolder.transform.GetChild(i).position.x == l.bgHolder.transform.position.x);
		// Pausing and resuming right after a death must leave the body kinematic until Run is
		// called again.
		Host.Press(l.pause);
		Engine.Run(0.5f);
		Host.Tap(LevelScene.resume);
		Assert.True(LevelScene.Body.isKinematic);

		l.Run();
		l.Die();
		l.Run();
		// The slope animation is restarted from time 0 after the hazard, and a second checkpoint
		// is touched; afterwards the HUD reads "1" and the continue button exists while "01_01" is
		// still loaded.
		LevelScene.Touch(l.hazard);
		LevelScene.Animator.Play("SloapFront", 0, 0);
		Engine.Run(2);
		LevelScene.Touch(l.checkpoint2);
		Engine.Run(4);
		Assert.Equal("1", l.livesHud.text);
		// Assert.True here relies on Unity's bool conversion, which is true only while the button
		// object exists.
		Assert.True(LevelScene.continueButton);
		Assert.Equal("01_01", Application.loadedLevelName);

		// Continuing must restore 3 lives, leave 2 saved stars and remove the continue button.
		Host.Tap(LevelScene.continueButton);
		Engine.Run(3);
		Assert.Equal("3", l.livesHud.text);
		Assert.Equal(2, Host.Saved.starsCount);
		Assert.False(LevelScene.continueButton);
	}

	[Fact]
	public void FinishAddsTheCarrotsRecordsTheLevelAndShowsTheRunOnTheWinMenu()
	{
		var level = Start();
		var l = LevelScene.Play();
		l.Run();
		LevelScene.Touch(l.carrots[0]);
		foreach (var gold in l.gold) LevelScene.Touch(gold);
		LevelScene.Touch(l.finish);
		Engine.Run(1.2f);
		// The second checkpoint is touched without moving the player, one second after the finish
		// has been reached.
		LevelScene.Touch(l.checkpoint2, move: false);
		Engine.Run(1);
		// A score of 132 comes from one carrot and every gold piece; it is saved for level 0 with
		// completed, allCups and moSlams all true, and totalScore is saved as 1.
		Assert.Equal(132, LevelScene.Player.score);
		Assert.False(level.GetComponents<AudioSource>().Single(a => a.clip == level.forestMusic).isPlaying);
		Assert.True(level.GetComponents<AudioSource>().Single(a => a.clip == level.win).isPlaying);
		var saved = Host.Saved;
		Assert.Equal(1, saved.totalScore);
		Assert.Equal((132, true, true, true), (saved.levels[0].score, saved.levels[0].completed, saved.levels[0].allCups, saved.levels[0].moSlams));

		// After 1.5 more seconds the win menu is up; Host.Get reads the named fields myCurrency,
		// myLetters and heart from its parts, and the cup, high score and heart must all be lit.
		Engine.Run(1.5f);
		Assert.NotNull(GameObject.Find("!!!WinMenuBanner"));
		Assert.Equal("0132", LevelScene.score.text);
		Assert.Equal(CurrencyShowOption.CSOActive, ((CCurrency)Host.Get(LevelScene.highScore, "myCurrency")).showAs);
		Assert.Equal(Color.white, ((SpriteRenderer)Host.Get(LevelScene.highScore, "myLetters")).color);
		Assert.Equal(Color.white, LevelScene.cups.cup.GetComponent<SpriteRenderer>().color);
		Assert.Equal(Color.white, ((SpriteRenderer)Host.Get(LevelScene.noSlams, "heart")).color);

		// The progress bar sprite is rebuilt as the player advances: after moving to x 72 the old
		// sprite reads false through Unity's destroyed check, and the new one is 400 wide.
		var bar = l.progress.transform.FindChild("Bar").GetComponent<SpriteRenderer>();
		var drawn = bar.sprite;
		LevelScene.MoveTo(72);
		Engine.Run(0.1f);
		Assert.False(drawn);
		Assert.Equal(400f, bar.sprite.rect.width);
	}

	[Fact]
	public void MagnetBottleAndPortalWorkWhileTheirCountsLast()
	{
		var level = Start();
		var l = LevelScene.Play();
		l.Run();
		// Portal counts are read from level.test, while magnet and bottle counts come from
		// Host.Saved.
		var pack = level.test;
		// One magnet press spends a saved magnet (6 left) and parents a MagnetEffect trigger of
		// radius 6 to the player.
		Host.Press(l.magnetButton);
		var magnet = GameObject.Find("magnet_effect");
		Assert.Equal(("MagnetEffect", 6f), (magnet.tag, magnet.GetComponent<CircleCollider2D>().radius));
		Assert.Equal(LevelScene.Player.transform, magnet.transform.parent);
		Assert.Equal(6, Host.Saved.magnetsCount);
		var carrot = l.carrots[0];
		// Within half a second the magnet must pull the carrot below x 5, and 2 more seconds later
		// the effect is gone.
		carrot.gameObject.SendMessage("OnTriggerEnter2D", magnet.GetComponent<Collider2D>());
		Engine.Run(0.5f);
		Assert.True(carrot.transform.position.x < 5);
		Engine.Run(2);
		Assert.Null(GameObject.Find("magnet_effect"));

		// The bottle spends a saved bottle (4 left) and shields against the first hazard only: the
		// body stays dynamic, but a hazard 2.5 seconds later makes it kinematic.
		Host.Press(l.bottleButton);
		Assert.Equal(4, Host.Saved.bottlesCount);
		LevelScene.Touch(l.hazard);
		Assert.False(LevelScene.Body.isKinematic);
		Engine.Run(2.5f);
		LevelScene.Touch(l.hazard);
		Assert.True(LevelScene.Body.isKinematic);
		LevelScene.Animator.Play("SloapFront", 0, 0);
		Engine.Run(4);
		l.Run();

		// From x 10, each portal moves the player on to the next of x 22 and x 37 and spends one,
		// taking the count from 3 to 2 and then to 1.
		LevelScene.MoveTo(10);
		Host.Press(l.portalButton);
		Engine.Run(1.5f);
		Assert.Equal((new Vector3(22, 0.05f), 2), (LevelScene.Player.transform.position, pack.portalsCount));
		Host.Press(l.portalButton);
		Engine.Run(3);
		Assert.Equal((new Vector3(37, 0.05f), 1), (LevelScene.Player.transform.position, pack.portalsCount));
		// At x 37 another press changes neither the position nor the count.
		Host.Press(l.portalButton);
		Engine.Run(1.5f);
		Assert.Equal((new Vector3(37, 0.05f), 1), (LevelScene.Player.transform.position, pack.portalsCount));
		Host.Press(l.magnetButton);
		Assert.Equal(5, Host.Saved.magnetsCount);
		// From x 10 again, the last portal lands at 22 with the count at 0, and the second press
		// then does nothing.
		LevelScene.MoveTo(10);
		Host.Press(l.portalButton);
		Engine.Run(1.5f);
		Host.Press(l.portalButton);
		Engine.Run(1.5f);
		Assert.Equal((new Vector3(22, 0.05f), 0), (LevelScene.Player.transform.position, pack.portalsCount));
	}

	[Fact]
	public void ContinuingFromTheCheckpointCostsAStarAndNeedsOne()
	{
		// A star count of 1 is saved to Host.SavePath, then the game restarts on the persistent
		// data path so that it plays with that save.
		Start();
		var saved = Host.Saved;
		saved.starsCount = 1;
		saved.Save(Host.SavePath);
		StartSavedIn(Application.persistentDataPath);
		var l = LevelScene.Play();
		// Three rounds of run and die bring up the restart choice; restarting from the checkpoint
		// gives back 3 lives and spends the only star.
		for (int life = 0; life < 3; life++) { l.Run(); l.Die(); }
		Host.Press(LevelScene.restartFromCheckpoint);
		Engine.Run(3);
		Assert.Equal(("3", 0), (l.livesHud.text, Host.Saved.starsCount));

		// With no stars left, the same press does not restart: the lives stay at "1" and the
		// restart button still exists.
		for (int life = 0; life < 3; life++) { l.Run(); l.Die(); }
		Host.Press(LevelScene.restartFromCheckpoint);
		Engine.Run(3);
		Assert.Equal("1", l.livesHud.text);
		Assert.True(LevelScene.restartFromCheckpoint);
	}
}
