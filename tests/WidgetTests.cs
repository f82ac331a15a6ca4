/*
 * Builds small scenes out of single components to check the shared widgets: digit sprites, text
 * sorting, camera-following helpers, pause and self-destroy after animation. The same file also
 * checks trajectory recording during a level and its loading for display, along with the array,
 * component and singleton helpers. Load resets the host, registers a scene builder, loads it and
 * steps one frame, so components have run their start code before any assertion.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class WidgetTests
{
	static void Load(System.Action build)
	{
		Host.Fresh();
		Engine.AddScene("widgets", build);
		Application.LoadLevel("widgets");
		Engine.Step();
	}

	[Fact]
	public void WidgetsDrawNumbersSortTextAndFollowTheCamera()
	{
		SCSpriteNumbers numbers = null;
		MeshRenderer text = null;
		GameObject relative = null, tracking = null, resized = null, fading = null, still = null;
		Animator paused = null;
		Load(() =>
		{
			// The camera starts at (3, 2); helpers placed at (9, 9) are expected to move there.
			var camera = Host.Obj("Main Camera", 3, 2);
			Host.Add<Camera>(camera);
			Host.Add<SCMenuCamera>(camera);
			var parent = Host.Obj("label");
			Host.Add<SpriteRenderer>(parent, new { sortingOrder = 4 });
			numbers = Host.Numbers("numbers", parent.transform, 4);
			numbers.text = "42";
			text = Host.Add<MeshRenderer>(Host.Obj("text"));
			Host.Add<C3DText>(text.gameObject, new { SortingOrder = 7, SortingLayerName = "GUI" });
			relative = Host.Obj("relative");
			Host.Add<SCPlaceRelativeToCamera>(relative, new { xOffset = 1f, yOffset = -0.5f });
			tracking = Host.Obj("tracking", 9, 9);
			Host.Add<SCTrackMainCamera>(tracking);
			resized = Host.Obj("resized", 9, 9);
			Host.Add<SCResizeToCamera>(resized);
			fading = Host.Obj("fading");
			Host.Add<Animator>(fading);
			Host.Add<SCDestroyAfterAnimation>(fading);
			still = Host.Obj("still");
			Host.Add<SCDestroyAfterAnimation>(still);
			paused = Host.Add<Animator>(Host.Obj("paused"));
			Host.Add<SCPauseAnimation>(paused.gameObject);
		});
		var camera = Camera.main;
		// The camera is set to orthographic with size 6 and a near clip plane of -1.
		Assert.Equal((6f, true, -1f), (camera.orthographicSize, camera.orthographic, camera.nearClipPlane));
		Engine.Step();
		// "42" shown with four digits is padded to "0042".
		Assert.Equal("0042", numbers.text);
		var digits = Enumerable.Range(0, 4).Select(i => numbers.transform.GetChild(i).GetComponent<SpriteRenderer>()).ToArray();
		Assert.Equal(new[] { 0, 0, 4, 2 }.Select(d => numbers.numbers[d]), digits.Select(r => r.sprite));
		// Digits are 0.49 apart, with the third digit at the label origin.
		Assert.Equal(new[] { -0.98f, -0.49f, 0, 0.49f }, digits.Select(r => r.transform.localPosition.x));
		// Digits sort one above the parent sprite's order of 4.
		Assert.Equal(5, digits[0].sortingOrder);
		numbers.text = "12345";
		Engine.Step();
		// A value too long for four digits is shown as 9999, and a negative one as 0000.
		Assert.Equal("9999", numbers.text);
		numbers.text = "-7";
		Engine.Step();
		Assert.Equal("0000", numbers.text);
		Assert.Equal(("GUI", 7), (text.sortingLayerName, text.sortingOrder));
		Assert.Equal(camera.transform, relative.transform.parent);
		// With size 6, the offsets 1 and -0.5 place it at 6 * aspect * 0.5 across and -3 down, in
		// camera-local space.
		Assert.Equal(new Vector3(6 * camera.aspect * 0.5f, -3), relative.transform.localPosition);
		Assert.Equal(new Vector3(3, 2), tracking.transform.position);
		Assert.Equal(new Vector3(3, 2), resized.transform.position);

		Events.instance.Raise(new EVTPause(true));
		Assert.Equal(0f, paused.speed);
		Events.instance.Raise(new EVTPause(false));
		Assert.Equal(1f, paused.speed);
		camera.transform.position = new Vector3(-5, 0);
		Engine.Run(1);
		Assert.Equal(new Vector3(-5, 0), tracking.transform.position);
		// The object with an Animator is destroyed once its animation ends; the one without an
		// Animator stays.
		Assert.False(fading);
		Assert.True(still);
	}

	[Fact]
	public void JumpsAreRecordedAsTrajectoriesAndLoadedForDisplay()
	{
		Host.Fresh();
		Host.StartGame();
		LevelScene.writeTraectories = true;
		LevelScene.AddScenes("01_01");
		LevelScene.Play();
		var body = LevelScene.Body;
		// Four jumps with 5, 10, 15 and 20 moving steps, each ended by zeroing the velocity so it
		// is recorded as a separate trajectory.
		for (int jump = 1; jump <= 4; jump++)
		{
			for (int i = 0; i < 5 * jump; i++)
			{
				body.velocity = new Vector2(2, 1);
				LevelScene.Player.transform.position += new Vector3(0.1f, 0.1f);
				Engine.Step();
			}
			body.velocity = Vector2.zero;
			Engine.Run(0.1f);
		}
		// Leaving for the menu writes the recorded trajectories to xml/traectories.xml.
		Scenes.Load("00_00");
		string file = Path.Combine(Application.persistentDataPath, "xml", "traectories.xml");
		var saved = Traectories.Load(file).traectories;
		Assert.Equal(4, saved.Length);
		Assert.True(saved[3].GetLength() > saved[0].GetLength());
		saved[1].Normalize();
		// Normalizing shifts the trajectory so its first point is at the origin.
		Assert.Equal((0f, 0f), (saved[1].points[0].x, saved[1].points[0].y));

		Engine.AddScene("display", () => Host.Add<SCDisplayTraectory>(Host.Obj("display")));
		Application.LoadLevel("display");
		Engine.Step();
		// max1 is a private field, read by reflection; it matches the fourth jump, the one with
		// the most steps, in point count and starts at x 0.
		var max1 = (Traectory)Host.Get(Object.FindObjectOfType(typeof(SCDisplayTraectory)), "max1");
		Assert.Equal(saved[3].points.Length, max1.points.Length);
		Assert.Equal(0f, max1.points[0].x);
	}

	class Probe : MonoBehaviour { }

	[Fact]
	public void SharedPiecesAddItemsComponentsAndKeepOneSingleton()
	{
		// AddItem on null returns a one-item array; on an array it returns a new, longer array and
		// leaves the original unchanged.
		Assert.Equal(new[] { 7 }, ((int[])null).AddItem(7));
		var original = new[] { 1, 2 };
		Assert.Equal(new[] { 1, 2, 3 }, original.AddItem(3));
		Assert.Equal(2, original.Length);

		Load(() => Host.Add<SCDontDestroyOnLoad>(Host.Obj("kept")));
		var first = Object.FindObjectOfType(typeof(SCDontDestroyOnLoad));
		var go = new GameObject("probe");
		var probe = go.AddComponentIfDontHaveItAlredy<Probe>();
		Assert.NotNull(probe);
		// Returns null when the component is already there.
		Assert.Null(go.AddComponentIfDontHaveItAlredy<Probe>());
		var replaced = go.ReplaceComponentIfHaveOne<Probe>();
		// The old component is destroyed and one new instance takes its place.
		Assert.False(probe);
		Assert.Single(go.GetComponents<Probe>());
		Assert.Same(replaced, go.GetComponent<Probe>());

		// The singleton instance is the first SCDontDestroyOnLoad object.
		Assert.Same(first, PSingletont<MonoBehaviour>.Instance);
		Application.LoadLevel("widgets");
		Assert.True(first);
		Assert.Same(first, PSingletont<MonoBehaviour>.Instance);
		Assert.Single(Object.FindObjectsOfType(typeof(SCDontDestroyOnLoad)));
		// After the reload that object survives, and only one SCDontDestroyOnLoad component
		// remains, but the scene's new "kept" object is still there, so two share the name.
		Assert.Equal(2, GameObject.FindObjectsOfType(typeof(Transform)).Count(t => ((Transform)t).name == "kept"));
	}
}
