/*
 * Holds one shared instance of T in a static slot per T, returned by Instance: found in the scene
 * on first use or, if none exists, added to a new hidden game object. Awake lets the first copy
 * claim the slot, destroys the component of any later copy, and keeps the object across scene
 * loads. Once the quitting flag is set, Instance returns null instead of building a replacement.
 */
using UnityEngine;

[ExecuteInEditMode]
[System.Serializable]
public class PSingletont<T> : MonoBehaviour where T : Component {
	private static T _instance;

	private static bool applicationIsQuitting = false;
	public static T Instance {
		get {
			if (applicationIsQuitting) {
				Debug.LogWarning("[" + typeof(T) + "] Instance already destroyed on application quit. " +
					"Won't create again - returning null.");
				return null;
			}
			if (_instance == null) {
				_instance = FindObjectOfType(typeof(T)) as T;
				
				// With several copies it warns and returns whichever one FindObjectOfType gave.
				if (FindObjectsOfType(typeof(T)).Length > 1) {
					Debug.LogWarning("[" + typeof(T).ToString() + "] There should never be more than 1 singleton!");
					return _instance;
				}

				if (_instance == null) {
					Debug.Log("[" + typeof(T).ToString() + "] An instance is needed in the scene, so " +
						" object was created with DontDestroyOnLoad.");
					GameObject singleton = new GameObject();
					singleton.hideFlags = HideFlags.HideAndDontSave;
					_instance = singleton.AddComponent(typeof(T)) as T;
				}
			}
			return _instance;
		}
	}

	public virtual void Awake() {
		DontDestroyOnLoad(gameObject);

		if (_instance == null) {
			_instance = this as T;
		} else {
			DestroyImmediate(this);
		}
	}

	/// <summary>
	/// The kept instance being destroyed sets the quitting flag; a second copy removed in Awake
	/// leaves it as it was.
	/// </summary>
	public virtual void OnDestroy() {
		if (_instance == this)
			applicationIsQuitting = true;
	}
}
