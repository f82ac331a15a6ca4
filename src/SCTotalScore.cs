/*
 * Shows the total score through SCSpriteNumbers. Start requests SRTTotalScore with this object's
 * instance ID, and both an EVTSend reply and an STTotalScoreSend EVTScore write the score into
 * numbers.text, which is redrawn on that component's next Update.
 */
using UnityEngine;

[System.Serializable]
public class SCTotalScore : MonoBehaviour 
{
	[SerializeField] public SCSpriteNumbers numbers;

	private void OnEnable()
	{
		Events.instance.AddListener<EVTScore>	(ProceedScore);
		Events.instance.AddListener<EVTSend>	(ProceedSend);
	}
	private void OnDisable()
	{
		Events.instance.RemoveListener<EVTScore>(ProceedScore);
		Events.instance.RemoveListener<EVTSend>	(ProceedSend);
	}

	private void Start()
	{
		Events.instance.Raise (new EVTRequest (SendRequestType.SRTTotalScore, gameObject.GetInstanceID()));
	}

	private void ProceedScore(EVTScore e)
	{
		switch(e.scoreType)
		{
		case ScoreType.STTotalScoreSend:
			numbers.text = e.score.ToString();
			break;
		}
	}
	private void ProceedSend(EVTSend e)
	{
		switch(e.type)
		{
		case SendRequestType.SRTTotalScore:
			numbers.text = e._int.ToString();
			break;
		}
	}
}
