/*
 * Starts a level load when this object's collider is touched: ProceedInput polls touches and
 * raises a menu event once, while the Load coroutine loads a named or next level. Both share the
 * loading flag, so whichever runs first blocks the other.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// SCLoadLevel
/// </summary>
public class SCLoadLevel : MonoBehaviour {
//--------------MARK: Inspector
	public string levelName = string.Empty;
	public bool additive = false;
//--------------MARK: Private
	bool loading;
//--------------MARK: Unity
//--------------MARK: Business logic
	// Use this for initialization
	void Start () {
		InvokeRepeating("ProceedInput", 0.2f, 0.03f);
	}

	void ProceedInput(){
		for (int i = 0; i < Input.touchCount; i++) {
			var hitColliders = Physics2D.OverlapPointAll(Camera.main.ScreenToWorldPoint(Input.touches[i].position));
			for (int j = 0; j < hitColliders.Length; j++) {
				if(hitColliders[j].gameObject.Equals(this.gameObject) && !loading){
					// Asked once: a finger resting over later polls raises nothing more.
					loading = true;
					Debug.Log("level pressed");
					Events.instance.Raise(new EVTMenu(ActionType.ATLoadLevelAtLevelsPage));
					return;
				}
			}
		}
	}

	IEnumerator Load(){
		if(loading){
			yield break;
		}
		loading = true;
		if(levelName.Equals(string.Empty)){
			// With no name set, the next level follows from the current name: "03_07" gives prefix
			// 3, suffix 8 and "03_08". A suffix of 24 or more leaves levelName as it is, and a
			// name without '_' or with non-numeric parts makes the index or int.Parse throw.
			string[] split = Application.loadedLevelName.Split('_');
			int prefix = int.Parse(split[0]);
			int suffix = int.Parse(split[1]);
			if(suffix<24){
				suffix++;
				levelName = prefix.ToString("00")+"_"+suffix.ToString("00");
			}
		}
		if(additive){
			Application.LoadLevelAdditive(levelName);
		}else{
			Application.LoadLevel(levelName);
		}
		while(Application.isLoadingLevel){
			yield return null;
			Debug.Log("loading...");
		}
		yield return new WaitForSeconds(0.5f);
		if(!additive){
			DestroyImmediate(this.gameObject);
		}
	}
}
