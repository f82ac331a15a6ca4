// The start: does Unity's part for the game's first scene (the objects it holds and their serialized
// fields, blank placeholders for art and sound) and steps the engine stand-in for some seconds.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program
{
	public static Sprite Blank(int width = 100, int height = 100) =>
		Sprite.Create(new Texture2D(width, height), new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f), 100);

	static AudioClip Clip(string name) => new AudioClip { name = name };

	/// <summary>The managers prefab: MLevel, MInput, SCCurrencyManager and StoreInit on one object.</summary>
	public static GameObject Managers()
	{
		var managers = Engine.Prefab("Managers");
		var level = managers.AddComponent<MLevel>();
		level.loadingScreen = Engine.Prefab("LoadingScreen");
		level.loadingScreen.AddComponent<SpriteRenderer>().sprite = Blank(1920, 1080);
		level.defaultCharacter = CharacterType.CTRabbit;
		level.rateAndroidURL = "market://details?id=com.example.runner";
		level.moreGamesAndroidURL = "market://search?q=pub:example";
		level.menuMusic = Clip("menu");
		level.forestMusic = Clip("forest");
		level.desertMusic = Clip("desert");
		level.snowMusic = Clip("snow");
		level.buttonPress = Clip("button");
		level.checkpoint = Clip("checkpoint");
		level.getCarrot = Clip("carrot");
		level.raisePaw = Clip("gold");
		level.raiseStar = Clip("star");
		level.slam = Clip("slam");
		level.slide = Clip("slide");
		level.win = Clip("win");
		managers.AddComponent<MInput>();
		managers.AddComponent<SCCurrencyManager>().type = CurrencyType.CTCarrot;
		managers.AddComponent<StoreInit>();
		return managers;
	}

	/// <summary>Registers the first scene (the managers placer) and a menu scene holding its camera.</summary>
	public static void AddScenes()
	{
		Engine.AddScene("start", () =>
			new GameObject("ManagersPlacer").AddComponent<SCManagersPlacer>().objectsToPlace = new[] { Managers() });
		Engine.AddScene("00_00", CameraScene);
	}

	/// <summary>A scene holding only its camera, tagged MainCamera.</summary>
	public static void CameraScene()
	{
		var camera = new GameObject("Main Camera") { tag = "MainCamera" };
		camera.AddComponent<Camera>();
		camera.AddComponent<SCMenuCamera>();
	}

	public static void Main()
	{
		AddScenes();
		Application.LoadLevel("start");
		Engine.Run(8);
		var music = ((MLevel)UnityEngine.Object.FindObjectOfType(typeof(MLevel))).GetComponents<AudioSource>().FirstOrDefault(a => a.isPlaying);
		Console.WriteLine("loaded scene: " + Application.loadedLevelName);
		Console.WriteLine("music playing: " + (music == null ? "none" : music.clip.name));
		Console.WriteLine("save file: " + Path.Combine(Application.persistentDataPath, "xml", "levelsData.xml"));
	}
}
