/*
 * Parents this object to the main camera at start, then offsets it by xOffset quarter view widths
 * and yOffset half view heights.
 */
using UnityEngine;

[System.Serializable]
public class SCPlaceRelativeToCamera : MonoBehaviour {

	[SerializeField]
	public float yOffset;
	[SerializeField]
	public float xOffset;

	private void Start()
	{
		gameObject.transform.parent = Camera.main.transform;
		gameObject.transform.localPosition = new Vector3(Camera.main.orthographicSize * Camera.main.aspect * 0.5f * xOffset, Camera.main.orthographicSize * yOffset, 0f);
	}
}
