/*
 * Event payload holding an exit position, which stays Vector3.zero unless the constructor sets it.
 */
using UnityEngine;

public class EVTFlyUP : GameEvent {
	public Vector3 exitPosition = Vector3.zero;

	public EVTFlyUP(){}
	public EVTFlyUP(Vector3 position)
	{
		exitPosition = position;
	}
}
