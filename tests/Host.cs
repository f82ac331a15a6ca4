// Does Unity's part for the tests through the engine stand-in's seam: a clean engine and save folder,
// scene objects with their serialized fields, touches on the screen, and time.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Host
{
	/// <summary>Clears the engine and the game's event hub, and points PERSISTENT_DATA_PATH at a new folder.</summary>
	public static string Fresh()
	{
		Engine.Clear();
		LevelScene.writeTraectories = false;
		typeof(Events).GetField("instanceInternal", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		string path = Path.Combine(Path.GetTempPath(), "runner-tests", Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", path);
		return path;
	}

	/// <summary>Starts the game as the start does (first scene, managers placed, menu loaded);
	/// scenes given here replace the start's own.</summary>
	public static MLevel StartGame(params (string name, Action build)[] scenes) => StartGame(null, scenes);
	public static MLevel StartGame(Action<MLevel> configure, params (string name, Action build)[] scenes)
	{
		Program.AddScenes();
		if (configure != null)
			Engine.AddScene("start", () =>
			{
				var managers = Program.Managers();
				configure(managers.GetComponent<MLevel>());
				new GameObject("ManagersPlacer").AddComponent<SCManagersPlacer>().objectsToPlace = new[] { managers };
			});
		foreach (var scene in scenes) Engine.AddScene(scene.name, scene.build);
		Application.LoadLevel("start");
		Engine.Run(7);
		return (MLevel)UnityEngine.Object.FindObjectOfType(typeof(MLevel));
	}

	public static string SavePath => Path.Combine(Application.persistentDataPath, "xml", "levelsData.xml");
	public static LevelPack Saved => LevelPack.Load(SavePath);

	public static GameObject Obj(string name, float x = 0, float y = 0, Transform parent = null, string tag = null)
	{
		var go = new GameObject(name);
		if (parent != null) go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y);
		if (tag != null) go.tag = tag;
		return go;
	}

	public static T Add<T>(GameObject go, object fields = null) where T : Component
	{
		var c = go.AddComponent<T>();
		return fields == null ? c : Set(c, fields);
	}

	/// <summary>Sets serialized fields (private ones too) from an anonymous object's properties.</summary>
	public static T Set<T>(T target, object fields)
	{
		foreach (var p in fields.GetType().GetProperties())
		{
			FieldInfo f = null;
			for (Type t = target.GetType(); f == null && t != null; t = t.BaseType)
				f = t.GetField(p.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			f.SetValue(target, p.GetValue(fields));
		}
		return target;
	}

	public static object Get(object target, string field)
	{
		for (Type t = target.GetType(); t != null; t = t.BaseType)
		{
			var f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (f != null) return f.GetValue(target);
		}
		throw new MissingFieldException(field);
	}

	/// <summary>A button as the scenes hold it: a sprite, a collider and an SCMenuButton.</summary>
	public static SCMenuButton Button(string name, ActionType action, float x, float y, Transform parent = null, object fields = null)
	{
		var go = Obj(name, x, y, parent);
		Add<SpriteRenderer>(go);
		Add<Animator>(go);
		Add<CircleCollider2D>(go, new { radius = 0.5f });
		var button = Add<SCMenuButton>(go, new { whatToDo = action });
		return fields == null ? button : Set(button, fields);
	}

	public static SCSpriteNumbers Numbers(string name, Transform parent, int length = 3) =>
		Add<SCSpriteNumbers>(Obj(name, 0, 0, parent), new { length, numbers = Enumerable.Range(0, 10).Select(i => Program.Blank(40 + i, 60)).ToArray() });

	public static Vector2 Screen(Vector3 world)
	{
		var camera = Camera.main;
		Vector3 c = camera.transform.position;
		return new Vector2(((world.x - c.x) / (2 * camera.orthographicSize * camera.aspect) + 0.5f) * camera.pixelWidth,
			((world.y - c.y) / (2 * camera.orthographicSize) + 0.5f) * camera.pixelHeight);
	}

	public static void Touch(Vector3 world, TouchPhase phase, int frames = 1)
	{
		Engine.SetTouches(new Touch { position = Screen(world), phase = phase });
		for (int i = 0; i < frames; i++) Engine.Step();
		Engine.SetTouches();
	}

	/// <summary>A tap as the input manager sees it: began, held, released.</summary>
	public static void Tap(Component target) => Tap(target.gameObject);
	public static void Tap(GameObject target)
	{
		Vector3 at = target.transform.position;
		Touch(at, TouchPhase.Began);
		Touch(at, TouchPhase.Stationary);
		Touch(at, TouchPhase.Ended);
		Engine.Step();
	}

	/// <summary>A touch that begins over two frames, so that a button polling the screen sees it.</summary>
	public static void Press(Component target)
	{
		Touch(target.transform.position, TouchPhase.Began, 2);
		Engine.Step();
	}

	/// <summary>A quick horizontal drag of eight units across the middle of the view.</summary>
	public static void Swipe(bool left) => Drag(new Vector3(left ? 4 : -4, -4), new Vector3(left ? -4 : 4, -4));

	public static void Drag(Vector3 from, Vector3 to)
	{
		Vector3 c = Camera.main.transform.position;
		Touch(c + from, TouchPhase.Began);
		Touch(c + to, TouchPhase.Ended);
		Engine.Step();
	}

	public static void Raise(ActionType action) => Events.instance.Raise(new EVTMenu(action));

	/// <summary>Collects what the game and the stand-ins print while the action runs.</summary>
	public static string Printed(Action action)
	{
		var before = Console.Out;
		var writer = new StringWriter();
		Console.SetOut(writer);
		try { action(); }
		finally { Console.SetOut(before); }
		return writer.ToString();
	}
}

public static class Scenes
{
	/// <summary>Loads a scene through MLevel, as the game does, and lets the load finish.</summary>
	public static void Load(string name)
	{
		Events.instance.Raise(new EVTLoadLevel(name));
		Engine.Run(3.5f);
	}

	/// <summary>Finishes the loaded level as its player does, then goes back to the menu page left.</summary>
	public static void Complete(int score, bool allCups, bool noSlams)
	{
		Events.instance.Raise(new EVTLevelComplete(score, allCups, noSlams, true));
		Host.Raise(ActionType.ATLoadLevelAtLevelsPage);
		Engine.Run(3.5f);
	}
}
