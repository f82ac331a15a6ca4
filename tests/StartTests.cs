/*
 * Checks what the game's start writes to and reads from its save file, plus the event hub's
 * delivery rules. The first start must create a save with 72 levels, the starting power-ups and
 * the rabbit selected, then load the menu. A second start pointed at the same folder reads those
 * values back. The event test checks that listeners are matched by exact type, that duplicates are
 * ignored and that removal works.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void FirstStartCreatesTheSaveLoadsTheMenuAndPlaysItsMusic()
	{
		Host.Fresh();
		var level = Host.StartGame();

		var saved = Host.Saved;
		Assert.Equal(72, saved.levels.Length);
		Assert.Equal("01_01", saved.levels[0].name);
		Assert.Equal("03_24", saved.levels[71].name);
		// The first start stocks 3 stars, 5 bottles, 3 portals and 7 magnets.
		Assert.Equal((3, 5, 3, 7), (saved.starsCount, saved.bottlesCount, saved.portalsCount, saved.magnetsCount));
		Assert.True(saved.rabbitActive);
		Assert.Equal(CharacterType.CTRabbit, saved.selectedCharacter);
		Assert.Equal("00_00", Application.loadedLevelName);
		Assert.Null(GameObject.Find("!!!SplashScreen"));
		Assert.Contains(level.GetComponents<AudioSource>(), a => a.isPlaying && a.clip == level.menuMusic);
	}

	[Fact]
	public void SecondStartReadsBackWhatTheFirstSaved()
	{
		Host.Fresh();
		Host.StartGame();
		var first = Host.Saved;
		first.totalScore = 1234;
		first.levels[4].completed = true;
		first.Save(Host.SavePath);

		string path = Application.persistentDataPath;
		Host.Fresh();
		// Pointing PERSISTENT_DATA_PATH at the first run's folder makes this fresh start read the
		// file the first one saved.
		System.Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", path);
		var second = Host.StartGame().test;
		Assert.Equal(1234, second.totalScore);
		Assert.True(second.levels[4].completed);
		Assert.Equal(3, second.starsCount);
	}

	[Fact]
	public void WithoutTheSaveFileInAnExistingFolderTheStartMakesTenOfEachPowerUp()
	{
		Host.Fresh();
		// When the xml folder already exists but has no save in it, the new save gets ten of each
		// power-up instead of the first-start stock.
		Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "xml"));
		var saved = Host.StartGame().test;
		Assert.Equal((10, 10, 10, 10), (saved.starsCount, saved.bottlesCount, saved.portalsCount, saved.magnetsCount));
		Assert.Equal(72, saved.levels.Length);
	}
}

public class EventsTests
{
	class Derived : EVTRestart { }

	[Fact]
	public void ListenersGetOnlyTheirExactTypeOnceUntilRemoved()
	{
		var events = new Events();
		int restarts = 0, pauses = 0;
		Events.EventDelegate<EVTRestart> onRestart = e => restarts++;
		events.AddListener(onRestart);
		// Adding the same delegate twice still delivers each event to it once.
		events.AddListener(onRestart);
		events.AddListener<EVTPause>(e => pauses++);

		events.Raise(new EVTRestart());
		// A subclass of EVTRestart is not delivered to EVTRestart listeners, so restarts stays at
		// 1.
		events.Raise(new Derived());
		Assert.Equal((1, 0), (restarts, pauses));

		events.RemoveListener(onRestart);
		events.Raise(new EVTRestart());
		Assert.Equal(1, restarts);
	}
}
