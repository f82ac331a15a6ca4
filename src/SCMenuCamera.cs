/*
 * Sets up an orthographic main camera, also in edit mode, and picks its size by aspect: 4:3 (1.33)
 * gets 7.5 and 16:9 (1.78) gets 6.
 */
using UnityEngine;

/// <summary>
/// SCMenuCamera.cs
/// </summary>
[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
[System.Serializable]
public class SCMenuCamera : MonoBehaviour {
//--------------MARK: Private
	float defaultAspect = 1.77777777778f;
//--------------MARK: Unity

	// Use this for initialization
	void Start () {
		camera.orthographic = true;
		this.tag = "MainCamera";
		camera.nearClipPlane = -1f;
		camera.farClipPlane = 100f;
		float currentAspect = (float)Screen.width / (float)Screen.height;
		if(currentAspect<1.5f)
			camera.orthographicSize = 7.5f;
		else
			camera.orthographicSize = 6;
	}
}
