/*
 * Lights one of a row of point sprites white and the rest black, using the index carried by
 * SRTPoint send events. Start and every Update raise an SRTPoint request keyed "levels" or "lp",
 * depending on levelsPoints. The answer arrives through ProceedSend, which handles any SRTPoint
 * send whatever its id.
 */
using UnityEngine;

[System.Serializable]
public class CPoints : MonoBehaviour {

    [SerializeField] public Sprite blackPoint;
    [SerializeField] public Sprite whitePoint;

    [SerializeField] public SpriteRenderer[] points;

    [SerializeField] public bool levelsPoints;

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
            case (SendRequestType.SRTPoint):
                {
                    for(int i = 0; i < points.Length; i++)
                    {
                        // The index is 1-based: an e._int of 2 whitens points[1], while 0 or a
                        // value past the end leaves all points black.
                        if (i != (e._int - 1))
                            points[i].sprite = blackPoint;
                        else
                            points[i].sprite = whitePoint;
                    }

                    break;
                }
        }
    }

	// Use this for initialization
	void Start () {
	    if (levelsPoints)
        {
            Events.instance.Raise(new EVTRequest(SendRequestType.SRTPoint, this.gameObject.GetInstanceID(), "levels"));
        }

        else
        {
            Events.instance.Raise(new EVTRequest(SendRequestType.SRTPoint, this.gameObject.GetInstanceID(), "lp"));
        }
	}
	
	// Update is called once per frame
	void Update () {

        if (levelsPoints)
        {
            Events.instance.Raise(new EVTRequest(SendRequestType.SRTPoint, this.gameObject.GetInstanceID(), "levels"));
        }

        else
        {
            Events.instance.Raise(new EVTRequest(SendRequestType.SRTPoint, this.gameObject.GetInstanceID(), "lp"));
        }
	}
}
