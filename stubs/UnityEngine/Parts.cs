// Plain stand-in for the Unity engine (the host, not rebuilt here): the engine parts the game's scripts
// use, kept as plain state. Nothing is rendered or played, and no physics is simulated.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public enum RuntimePlatform { WindowsEditor, WindowsPlayer, IPhonePlayer, Android }

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		internal static Touch[] current = new Touch[0];
		/// <summary>The touches the host set for this frame.</summary>
		public static Touch[] touches => (Touch[])current.Clone();
		public static int touchCount => current.Length;
	}

	public static class Time
	{
		/// <summary>
		/// A fixed 1/60 s every frame; in Unity, deltaTime is measured and varies from frame to
		/// frame.
		/// </summary>
		public static float deltaTime => 1f / 60f;
		public static float fixedDeltaTime => 0.02f;
		public static float time => Engine.frame / 60f;
	}

	public static class Screen
	{
		/// <summary>
		/// A fixed 1920 by 1080 here, while Unity reports the real screen or window size.
		/// </summary>
		public static int width => 1920;
		public static int height => 1080;
	}

	public static class QualitySettings
	{
		public static int vSyncCount;
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
	}

	public static class Gizmos
	{
		public static Color color;
		/// <summary>Nothing is drawn here.</summary>
		public static void DrawLine(Vector3 from, Vector3 to) { }
	}

	public static class Application
	{
		public static string loadedLevelName { get; internal set; } = string.Empty;
		public static bool isLoadingLevel { get; internal set; }
		public static int targetFrameRate;
		/// <summary>
		/// Always Android in this stub, whereas Unity reports the platform the game is actually
		/// running on.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.Android;
		/// <summary>The PERSISTENT_DATA_PATH setting, else persistent/ under the working folder.</summary>
		public static string persistentDataPath
		{
			get
			{
				string setting = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
				return string.IsNullOrEmpty(setting) ? Path.Combine(Directory.GetCurrentDirectory(), "persistent") : setting;
			}
		}
		public static void LoadLevel(string name) => Engine.LoadScene(name, false);
		public static void LoadLevelAdditive(string name) => Engine.LoadScene(name, true);
		public static void OpenURL(string url) => Console.WriteLine("Application.OpenURL: " + url);
		public static void Quit() => Console.WriteLine("Application.Quit");
	}

	public class Texture2D : Object
	{
		public Texture2D(int width, int height) { }
	}

	public sealed class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public float pixelsPerUnit { get; private set; }
		/// <summary>
		/// Create drops the pivot, so these bounds are always centred on zero; in Unity, a sprite's
		/// bounds are offset by its pivot.
		/// </summary>
		public Bounds bounds => new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0));
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100) =>
			new Sprite { texture = texture, rect = rect, pixelsPerUnit = pixelsPerUnit };
	}

	public sealed class AudioClip : Object { }

	public class Renderer : Component
	{
		public bool enabled = true;
		public string sortingLayerName = "Default";
		public int sortingOrder;
	}

	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
		/// <summary>The sprite's size times the scale, around the object's position.</summary>
		public Bounds bounds
		{
			get
			{
				Vector3 size = sprite is null ? Vector3.zero : sprite.bounds.size;
				return new Bounds(transform.position, new Vector3(size.x * transform.localScale.x, size.y * transform.localScale.y, 0));
			}
		}
	}

	public sealed class MeshRenderer : Renderer { }

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1;
		public bool isPlaying { get; private set; }
		/// <summary>
		/// Nothing ends playback here, so isPlaying stays true until Stop, even for a clip that
		/// does not loop; in Unity, it turns false once such a clip finishes.
		/// </summary>
		public void Play() => isPlaying = clip != null;
		public void Stop() => isPlaying = false;
	}

	public sealed class Camera : Behaviour
	{
		public bool orthographic;
		public float orthographicSize = 5, nearClipPlane = 0.3f, farClipPlane = 1000;
		public Rect rect = new Rect(0, 0, 1, 1);
		/// <summary>The active, enabled camera tagged MainCamera.</summary>
		public static Camera main => Engine.Live().Where(g => g.activeInHierarchy && g.tag == "MainCamera")
			.SelectMany(g => g.GetComponents<Camera>()).FirstOrDefault(c => c.enabled);
		public int pixelWidth => Screen.width;
		public int pixelHeight => Screen.height;
		public float aspect => (float)pixelWidth / pixelHeight;
		/// <summary>Orthographic: the screen's centre is the camera's position.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			// Every camera is treated as orthographic here, whatever the orthographic flag says,
			// and rect is ignored; Unity projects perspective cameras differently.
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x / pixelWidth - 0.5f) * 2 * orthographicSize * aspect,
				c.y + (p.y / pixelHeight - 0.5f) * 2 * orthographicSize, c.z + p.z);
		}
	}

	public struct AnimatorStateInfo
	{
		internal string state;
		public float normalizedTime;
		public bool IsName(string name) => state == name;
	}

	/// <summary>
	/// No controller assets: parameters are kept, the host sets states with Play, and the current state's
	/// normalizedTime grows by deltaTime*speed each frame (one-second clips). A trigger restarts it at 0.
	/// </summary>
	public sealed class Animator : Behaviour
	{
		internal string state = string.Empty;
		internal float time;
		public float speed = 1;
		readonly System.Collections.Generic.Dictionary<string, object> parameters = new System.Collections.Generic.Dictionary<string, object>();

		public void SetTrigger(string name) { parameters[name] = true; time = 0; }
		public void ResetTrigger(string name) => parameters.Remove(name);
		public void SetBool(string name, bool value) => parameters[name] = value;
		public void SetFloat(string name, float value) => parameters[name] = value;
		public void SetInteger(string name, int value) => parameters[name] = value;
		public void Play(string stateName, int layer = -1, float normalizedTime = 0) { state = stateName; time = normalizedTime; }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { state = state, normalizedTime = time };
		/// <summary>Re-activation restarts the default (unnamed) state at 0.</summary>
		internal override void EngineEnable() { state = string.Empty; time = 0; }
	}

	public sealed class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public bool isKinematic;
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;
	}

	public sealed class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
		public Vector2 point, normal;
		public float distance;
	}

	/// <summary>Queries over the enabled circle colliders of active objects; nothing moves by itself.</summary>
	public static class Physics2D
	{
		/// <summary>
		/// Only circle colliders are found, while Unity's 2D queries also cover the other collider
		/// shapes.
		/// </summary>
		static CircleCollider2D[] Circles() => Engine.Live().Where(g => g.activeInHierarchy)
			.SelectMany(g => g.GetComponents<CircleCollider2D>()).Where(c => c.enabled).ToArray();

		public static Collider2D[] OverlapPointAll(Vector2 point) =>
			Circles().Where(c => Vector3.Distance(point, (Vector2)c.transform.position) <= c.radius).ToArray<Collider2D>();

		/// <summary>Hits sorted by distance; a ray starting inside a circle hits at its start.</summary>
		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance)
		{
			double length = Math.Sqrt(direction.x * direction.x + direction.y * direction.y);
			double dx = direction.x / length, dy = direction.y / length;
			var hits = new System.Collections.Generic.List<RaycastHit2D>();
			foreach (var c in Circles())
			{
				Vector3 centre = c.transform.position;
				double mx = (double)origin.x - centre.x, my = (double)origin.y - centre.y;
				double b = mx * dx + my * dy, inside = mx * mx + my * my - (double)c.radius * c.radius;
				double t;
				if (inside <= 0) t = 0;
				else if (b > 0 || b * b - inside < 0) continue;
				else t = -b - Math.Sqrt(b * b - inside);
				if (t > distance) continue;
				double px = origin.x + dx * t, py = origin.y + dy * t;
				Vector2 normal = inside <= 0 ? new Vector2((float)-dx, (float)-dy)
					: new Vector2((float)((px - centre.x) / c.radius), (float)((py - centre.y) / c.radius));
				hits.Add(new RaycastHit2D { collider = c, point = new Vector2((float)px, (float)py), normal = normal, distance = (float)t });
			}
			return hits.OrderBy(h => h.distance).ToArray();
		}
	}
}
