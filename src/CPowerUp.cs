/*
 * Shows the stored count of one power-up kind on a sprite-number label. Start raises a single
 * count request matching type, and ProceedSend writes the number from the matching count send into
 * numbers, ignoring sends for other kinds. Because the id is not checked, any send of the right
 * kind updates every widget of that kind.
 */
using UnityEngine;

[System.Serializable]
public class CPowerUp : MonoBehaviour {

    [SerializeField] private PowerUpType type;

    [SerializeField] private SCSpriteNumbers numbers;

    void OnEnable()
    {
        Events.instance.AddListener<EVTSend>(ProceedSend);
        Events.instance.AddListener<EVTMenu>(ProceedAction);
    }

    void OnDisable()
    {
        Events.instance.RemoveListener<EVTSend>(ProceedSend);
        Events.instance.RemoveListener<EVTMenu>(ProceedAction);
    }

    void ProceedAction(EVTMenu e)
    {
    }

    void ProceedSend(EVTSend e)
    {
        // Without a label assigned, all sends are ignored.
        if (numbers == null)
            return;

        switch (e.type)
        {
            // Each case pairs a send type with one power-up type: an SRTPortalsCount send carrying
            // 3 shows "3" only when type is PUTPortal.
            case (SendRequestType.SRTBottlesCount):
                {
                    if (type == PowerUpType.PUTBottle)
                    {
                        numbers.text = e._int.ToString();
                    }

                    break;
                }

            case (SendRequestType.SRTPortalsCount):
                {
                    if (type == PowerUpType.PUTPortal)
                    {
                        numbers.text = e._int.ToString();
                    }

                    break;
                }

            case (SendRequestType.SRTMagnetsCount):
                {
                    if (type == PowerUpType.PUTMagnet)
                    {
                        numbers.text = e._int.ToString();
                    }

                    break;
                }

            // Star counts arrive as SRTStartsCount, the same send type CStar listens for.
            case (SendRequestType.SRTStartsCount):
                {
                    if (type == PowerUpType.PUTStar)
                    {
                        numbers.text = e._int.ToString();
                    }

                    break;
                }
        }
    }

	// Use this for initialization
	void Start () {
	    // A type outside these four cases raises no request, so its label stays as set in the
	    // scene.
	    switch (type)
        {
            case (PowerUpType.PUTBottle):
                {
                    Events.instance.Raise(new EVTRequest(SendRequestType.SRTBottlesCount, this.gameObject.GetInstanceID(), string.Empty));
                    break;
                }

            case (PowerUpType.PUTPortal):
                {
                    Events.instance.Raise(new EVTRequest(SendRequestType.SRTPortalsCount, this.gameObject.GetInstanceID(), string.Empty));
                    break;
                }

            case (PowerUpType.PUTMagnet):
                {
                    Events.instance.Raise(new EVTRequest(SendRequestType.SRTMagnetsCount, this.gameObject.GetInstanceID(), string.Empty));
                    break;
                }

            case (PowerUpType.PUTStar):
                {
                    Events.instance.Raise(new EVTRequest(SendRequestType.SRTStartsCount, this.gameObject.GetInstanceID(), string.Empty));
                    break;
                }
        }
	}
}
