/*
 * Shows a level's score badge as active or greyed: on Start it asks the shared event bus for this
 * object's level score and for the high score of the loaded level, then compares the two. Replies
 * come back through ProceedSend, which keeps only those tagged with this object's instance ID.
 */
using UnityEngine;

/// <summary>
/// SCHighScoreLevelsInMenu
/// </summary>
[System.Serializable]
public class SCHighScore : MonoBehaviour {
//--------------MARK: Inspector
	[SerializeField]
	CCurrency myCurrency;
	[SerializeField] SpriteRenderer myLetters;
//--------------MARK: Private
	int score = 0;
	int highScore = 0;
//--------------MARK: Unity

	// Use this for initialization
	void OnEnable () {
		Events.instance.AddListener<EVTSend>(ProceedSend);
	}
	
	void OnDisable () {
		Events.instance.RemoveListener<EVTSend>(ProceedSend);
	}
//--------------MARK: + EVENTS
	void ProceedSend(EVTSend e){
		switch (e.type) {
		case SendRequestType.SRTScoreOnLevel:
			if(e.id == (int)this.gameObject.GetInstanceID()){
				score = e._int;
			}
			break;
		case SendRequestType.SRTHighScoreOfLevelWithName:
			if(e.id == (int)this.gameObject.GetInstanceID() && e._string.Equals(Application.loadedLevelName)){
				highScore = e._int;
			}
			break;
		default:
			break;
		}
	}
//--------------MARK: Business logic
	// Use this for initialization
	void Start () {
		// Replies count only if they are delivered before these Raise calls return, because the
		// comparison below runs once. With no reply both values stay 0, and 0 <= 0 gives the
		// active look.
		Events.instance.Raise(new EVTRequest(SendRequestType.SRTScoreOnLevel, (int)this.gameObject.GetInstanceID(), string.Empty));
		Events.instance.Raise(new EVTRequest(SendRequestType.SRTHighScoreOfLevelWithName, (int)this.gameObject.GetInstanceID(), Application.loadedLevelName));

		if(highScore <= score){
			myCurrency.showAs = CurrencyShowOption.CSOActive;
			myCurrency.SetLook();

			myLetters.color = Color.white;
		}else{
			myCurrency.showAs = CurrencyShowOption.CSOInactive;
			myCurrency.SetLook();

			myLetters.color = Color.grey;
		}
	}

}
