/*
 * Turns the first touch on screen into swipe and tap events. On Began it records the world-space
 * start point and the time, and queues the instance ids of all 2D colliders under the finger.
 * While the touch stays Stationary, the queued ids are raised as EVTTouch every frame. On Ended,
 * CheckSwipe chooses between a horizontal swipe, raised as EVTMenu, and a tap, raised as EVTTouch
 * for each queued id, and Clear then resets the state for the next touch.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
[ExecuteInEditMode]
public class MInput : MonoBehaviour {
    private Vector3 touchStart = Vector3.zero;
    private Vector3 touchEnd = Vector3.zero;
    /// <summary>
    /// Holds the time the touch began, and after Ended holds the touch duration in seconds.
    /// </summary>
    private float deltaTime;
    private int possibleTap;
    /// <summary>
    /// Instance ids of the colliders under the finger when the touch began; Clear empties the list
    /// after each ended touch.
    /// </summary>
    private List<int> listOfPossibleTaps;
    void OnEnable()
    { }
    void OnDisable()
    { }

	// Use this for initialization
	void Start () {
        if (listOfPossibleTaps == null)
            listOfPossibleTaps = new List<int>();
        else
            Clear();
	}
	
	// Update is called once per frame
	void Update () {
        if (Input.touches.Length <= 0)
            return;
        else
        {
            if (Input.touches[0].phase == TouchPhase.Began)
            {
                touchStart = Camera.main.ScreenToWorldPoint(Input.touches[0].position);
                deltaTime = Time.time;
            }
            else if (Input.touches[0].phase == TouchPhase.Ended)
            {
                touchEnd = Camera.main.ScreenToWorldPoint(Input.touches[0].position);
                deltaTime = Time.time - deltaTime;
                CheckSwipe();
            }
        }

        // The z value from ScreenToWorldPoint is dropped, so the point test runs in the 2D plane.
        Collider2D[] colliders = Physics2D.OverlapPointAll((Vector2)Camera.main.ScreenToWorldPoint(Input.touches[0].position));
        if (colliders != null && colliders.Length > 0)
        {
            for (int i = 0; i < colliders.Length; i++)
            {
                switch (Input.touches[0].phase)
                {
                    case TouchPhase.Began:
                        listOfPossibleTaps.Add(colliders[i].gameObject.GetInstanceID());
                        break;
                    case TouchPhase.Stationary:
                        // While the touch is stationary, every queued id is raised once a frame,
                        // however many colliders are under it.
                        if (i == 0)
                            foreach (int _id in listOfPossibleTaps)
                                Events.instance.Raise(new EVTTouch(Input.touches[0].phase, _id));
                        break;
                }
            }
        }
	}

    private void CheckSwipe()
    {
        bool _isHappen = false;
        // Swipe rule in world units: under 0.5 s, vertical drift under 3 and horizontal travel
        // over 1.5. For example, x moving from 4 to 1 with a y change of 0.5 in 0.3 s is a left
        // swipe.
        _isHappen = deltaTime < 0.5f;
        _isHappen &= Mathf.Abs(touchStart.y - touchEnd.y) < 3;
        _isHappen &= Mathf.Abs(touchStart.x - touchEnd.x) > 1.5f;

        if (_isHappen)
        {
            if(touchStart.x > touchEnd.x)
                Events.instance.Raise(new EVTMenu(ActionType.ATSwipeLeft));
            else
                Events.instance.Raise(new EVTMenu(ActionType.ATSwipeRight));

            Clear();
        }
        else
        {
            if (listOfPossibleTaps != null)
            {
                // Not a swipe, so each queued collider id gets an EVTTouch carrying the Ended
                // phase.
                foreach (int i in listOfPossibleTaps)
                    Events.instance.Raise(new EVTTouch(Input.touches[0].phase, i));
            }

            Clear();
        }
    }

    void Clear()
    {
        if (listOfPossibleTaps != null)
            listOfPossibleTaps.Clear();
        touchEnd = Vector3.zero;
        touchStart = Vector3.zero;
        deltaTime = 0;
        possibleTap = 0;
    }
}
