/*
 * Instantiates each configured prefab, then raises ATLoadLevelManager and removes itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// SCManagersPlacer
/// </summary>
[System.Serializable]
public class SCManagersPlacer : MonoBehaviour {
//--------------MARK: Inspector
	[SerializeField] public GameObject[] objectsToPlace;
//--------------MARK: Private
//--------------MARK: Unity
//--------------MARK: Business logic
	IEnumerator Start () {
		if(objectsToPlace != null && objectsToPlace.Length>0){
			foreach (var item in objectsToPlace) {
				var newObject = Instantiate(item) as GameObject;
			}
		}
		// Raised after the loop, so the new objects, whose OnEnable runs inside Instantiate, can
		// already be listening.
		Events.instance.Raise(new EVTMenu(ActionType.ATLoadLevelManager));
		Destroy(this.gameObject);
		yield break;
	}

}
