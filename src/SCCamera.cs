/*
 * Keeps an orthographic camera following the player at a fixed offset. When an EOCharacterPlaced
 * event arrives, DelayedStart finds the Player-tagged object, narrows the horizontal offset on
 * narrow screens, places the camera and sets its projection and clip planes. After half a second
 * it announces EOCameraPlaced and starts Track, which follows the player every frame.
 */
using UnityEngine;
using System.Collections;

[ExecuteInEditMode]
[RequireComponent (typeof(Camera))]
[System.Serializable]
public class SCCamera : MonoBehaviour {
	/// <summary>
	/// Subtracted from the player's position, so a positive X offset puts the player right of
	/// centre.
	/// </summary>
	[Range(-960.0f, 960.0f)]
	[SerializeField]
	private float playerXOffset;
	[Range(-540.0f, 540.0f)]
	[SerializeField]
	private float playerYOffset;

	private ScreenOrientation currentOrientation;

	private GameObject player;

	private Vector3 currentPosition = Vector3.zero;

	private float defaultAspect = 16.0f/9.0f;

	/// <summary>
	/// Guards Track against running twice; OnDisable clears it so tracking can start again after
	/// the camera is re-enabled.
	/// </summary>
	private bool tracking = false;

	private bool offsetNarrowed = false;

	private void OnEnable() {
		Events.instance.AddListener<EVTExecutionOrder>(ProceedExecutionOrder);
	}

	private void OnDisable() {
		Events.instance.RemoveListener<EVTExecutionOrder>(ProceedExecutionOrder);
		tracking = false;
	}

	private void ProceedExecutionOrder(EVTExecutionOrder e) {
		switch(e.type) {
		case ExecutionOrderEventType.EOCharacterPlaced:
			StartCoroutine(DelayedStart());
			break;
		}
	}

	/// <summary>
	/// Each frame the camera's x snaps to the target, then MoveTowards eases y, and z toward 0
	/// because currentPosition.z is never set. The step grows with distance: at 0.02 s per frame
	/// and 8 units away it is 0.3 + 1.0 = 1.3.
	/// </summary>
	private IEnumerator Track() {
		if(tracking)
			yield break;
		tracking = true;
		while(enabled) {
			if(player != null) {
				currentPosition.x = player.transform.position.x - playerXOffset;
				currentPosition.y = player.transform.position.y - playerYOffset;
				gameObject.transform.position = new Vector3(currentPosition.x, gameObject.transform.position.y, gameObject.transform.position.z);
				gameObject.transform.position = Vector3.MoveTowards(gameObject.transform.position, currentPosition, Time.deltaTime * 15 + 0.125f*Vector3.Distance(currentPosition, gameObject.transform.position));
			}
			yield return null;
		}
		tracking = false;
		yield break;
	}

	private void SSStart() {
		player = GameObject.FindGameObjectWithTag("Player");
		if(player != null) {
				gameObject.transform.position = new Vector3(player.transform.position.x - playerXOffset, player.transform.position.y - playerYOffset, 0.0f);
		}
		camera.orthographic = true;
		tag = "MainCamera";
		camera.nearClipPlane = -1.0f;
		camera.farClipPlane = 100.0f;
		StartCoroutine(Track());
	}

	private IEnumerator DelayedStart() {
		player = GameObject.FindGameObjectWithTag("Player");
		
		// Rounded to two decimals, so 1024x768 gives 1.33 and 1280x800 gives 1.6.
		float windowAspect = Mathf.Round(((float)Screen.width / (float)Screen.height) * 100.0f) / 100.0f;
		if(windowAspect < 1.5f && playerXOffset != 0.0f && !offsetNarrowed) {
			// On screens narrower than 3:2 the offset shrinks 0.75 toward zero once, not again on
			// each restart, keeping its sign: 3 becomes 2.25, -3 becomes -2.25, 0.5 becomes 0.
			offsetNarrowed = true;
			playerXOffset = (playerXOffset/Mathf.Abs(playerXOffset))*Mathf.Max(Mathf.Abs(playerXOffset) - 0.75f, 0f);
		}
		if(player != null) {
			gameObject.transform.position = new Vector3(player.transform.position.x - playerXOffset, player.transform.position.y - playerYOffset, 0.0f);
		}
	
		yield return null;

		camera.orthographic = true;
		tag = "MainCamera";
		camera.nearClipPlane = -1.0f;
		camera.farClipPlane = 100.0f;

		yield return new WaitForSeconds(0.5f);

		Events.instance.Raise(new EVTExecutionOrder(ExecutionOrderEventType.EOCameraPlaced));
		StartCoroutine(Track());
		yield break;
	}

	/// <summary>
	/// Letterboxes the camera rect by aspect. Wider than 16:9 narrows the width and centres it: 2.0
	/// gives width 1 - (2.0 - 1.778) = 0.778 and x = 0.111. From 4:3 through 16:9 the full screen
	/// is used, and below 4:3 the height shrinks and is centred vertically.
	/// </summary>
	private void ArrangeCameraToViewport() {
		Rect oldViewport = new Rect(camera.rect);
		float windowAspect = (float)Screen.width / (float)Screen.height;
		if(windowAspect > defaultAspect) {
			oldViewport.height = 1.0f;
			oldViewport.width = (1.0f - (windowAspect - defaultAspect));
			oldViewport.x = (1.0f - oldViewport.width)/2;
			oldViewport.y = 0.0f;
		} else if(windowAspect >= 4.0f/3.0f && windowAspect <= defaultAspect) {
			oldViewport.height = 1.0f;
			oldViewport.width = 1.0f;
			oldViewport.x = 0.0f;
			oldViewport.y = 0.0f;
		} else if(windowAspect < 4.0f/3.0f && windowAspect < 1.0f) {
			oldViewport.height = 1.0f - windowAspect;
			oldViewport.width = 1.0f;
			oldViewport.x = 0.0f;
			oldViewport.y = (1.0f - oldViewport.height)/2;
		} else if(windowAspect < 4.0f/3.0f && windowAspect > 1.0f) {
			oldViewport.height = 1.0f - (4.0f/3.0f - windowAspect);
			oldViewport.width = 1.0f;
			oldViewport.x = 0.0f;
			oldViewport.y = (1.0f - oldViewport.height)/2;
		} 
		Camera.main.rect = oldViewport;
	}
}
