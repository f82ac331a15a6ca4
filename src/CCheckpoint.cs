/*
 * Raises EVTCheckPoint with the marker's position when an object tagged Player enters.
 */
using UnityEngine;

[System.Serializable]
public class CCheckpoint : MonoBehaviour {
	[SerializeField]
	public Transform marker;
	
	private void OnTriggerEnter2D (Collider2D other)
	{
		if (other.tag.Equals ("Player"))
		{
			Events.instance.Raise (new EVTCheckPoint (marker.position));
		}
	}
}
