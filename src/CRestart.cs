/*
 * Makes this object a touch button for restarting the level: from 0.2 s after Start, every 0.03 s,
 * each touch is mapped to world space and tested against the colliders there.
 */
using UnityEngine;

public class CRestart : MonoBehaviour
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
                // Every matching hit raises its own restart event.
                if (objs[j].gameObject.Equals(this.gameObject))
                {
                    Events.instance.Raise(new EVTMenu(ActionType.ATRestartLevel));
                }
            }
        }
    }
}
