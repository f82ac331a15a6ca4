/*
 * Touch button, polled every 0.03 s from 0.2 s after Start, that raises a start-from-checkpoint
 * menu event when a touch lands on this object's collider.
 */
using UnityEngine;

public class CRestartFromCheckpoint : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        InvokeRepeating("ProceedInput", 0.2f, 0.03f);
    }

    void ProceedInput()
    {
        for (int i = 0; i < Input.touchCount; i++)
        {
            Collider2D[] objs = Physics2D.OverlapPointAll(Camera.main.ScreenToWorldPoint(Input.touches[i].position));

            for (int j = 0; j < objs.Length; j++)
            {
                if (objs[j].gameObject.Equals(this.gameObject))
                {
                    Events.instance.Raise(new EVTMenu(ActionType.ATStartFromCheckpoint));
                    // Returning at the first hit sends at most one event per poll.
                    return;
                }
            }
        }
    }
}
