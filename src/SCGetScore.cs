/*
 * Fills a sprite number display with a score. Start asks through Events for this level's current
 * score or, with highScoreRequest set, its high score, and tags the request with this object's
 * instance ID. ProceedSend writes only answers that carry that ID, and for high scores this
 * level's name, so several displays can share one event stream.
 */
using UnityEngine;

[System.Serializable]
public class SCGetScore : MonoBehaviour {
	SCSpriteNumbers myNumbers;

	[SerializeField]
	public bool highScoreRequest = false;

	private void OnEnable() {
		Events.instance.AddListener<EVTSend>(ProceedSend);
	}

	private void OnDisable() {
		Events.instance.RemoveListener<EVTSend>(ProceedSend);
	}

	private void ProceedSend(EVTSend e) {
		switch(e.type) {
		case SendRequestType.SRTScoreOnLevel:
			if(e.id == gameObject.GetInstanceID()) {
				myNumbers.text = e._int.ToString();
			}
			break;
		case SendRequestType.SRTHighScoreOfLevelWithName:
			if(e.id == gameObject.GetInstanceID() && e._string.Equals(Application.loadedLevelName)) {
				myNumbers.text = e._int.ToString();
			}
			break;
		}
	}

	private void Start() {
		myNumbers = GetComponent<SCSpriteNumbers>();
		if(myNumbers == null) {
			return;
		}
		if(!highScoreRequest) {
			Events.instance.Raise(new EVTRequest(SendRequestType.SRTScoreOnLevel, gameObject.GetInstanceID()));
		} else {
			Events.instance.Raise(new EVTRequest(SendRequestType.SRTHighScoreOfLevelWithName, gameObject.GetInstanceID(), Application.loadedLevelName));
		}
	}
}
