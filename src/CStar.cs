/*
 * Shows the star count on a sprite-number label: Start requests SRTStartsCount with this object's
 * instance id, and only a send whose id matches is displayed.
 */
using UnityEngine;

[System.Serializable]
public class CStar : MonoBehaviour {

    [SerializeField]
    private SCSpriteNumbers _numbers;

    void OnEnable()
    {
        Events.instance.AddListener<EVTSend>(ProceedSend);
    }

    void OnDisable()
    {
        Events.instance.RemoveListener<EVTSend>(ProceedSend);
    }

    void ProceedSend(EVTSend e)
    {
        switch (e.type)
        {
            case (SendRequestType.SRTStartsCount):
                {
                    // The id check keeps answers meant for other requesters off this label.
                    if (e.id == this.gameObject.GetInstanceID())
                    {
                        _numbers.text = e._int.ToString();
                    }

                    break;
                }
        }
    }

	// Use this for initialization
	void Start () {
		Events.instance.Raise(new EVTRequest(SendRequestType.SRTStartsCount, this.gameObject.GetInstanceID(), string.Empty));
	}
}
