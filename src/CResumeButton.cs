/*
 * Touch button that resumes the game: polled every 0.03 s, a touch on its collider destroys every
 * object tagged PauseMenu and raises an unpause event.
 */
using UnityEngine;

public class CResumeButton : MonoBehaviour {

	// Use this for initialization
	void Start () {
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
                    // If this button carries the PauseMenu tag it is destroyed too; the return
                    // leaves the loops so the event is raised once per poll.
                    GameObject[] menuElements = GameObject.FindGameObjectsWithTag("PauseMenu");

                    for (int k = 0; k < menuElements.Length; k++)
                    {
                        Destroy(menuElements[k]);
                    }

                    Events.instance.Raise(new EVTPause(false));

                    return;
                }
            }
        }
    }
}
