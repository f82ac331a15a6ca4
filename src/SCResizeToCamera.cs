/*
 * Snaps this object to the main camera's position at start, including in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SCResizeToCamera : MonoBehaviour {
	
	void Start () {
		if (Camera.main != null)
			gameObject.transform.position = Camera.main.transform.position;
	}
}
