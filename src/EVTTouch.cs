/*
 * Event payload holding a touch phase, Canceled by default, and the instance id of the object that
 * was hit; MInput raises one for each queued id.
 */
using UnityEngine;

public class EVTTouch : GameEvent {
	public int hittedObjectID;
	public TouchPhase phase = TouchPhase.Canceled;

	public EVTTouch(){}
	public EVTTouch(TouchPhase phaseValue, int idValude)
	{
		phase = phaseValue;
		hittedObjectID = idValude;
	}
}
