/*
 * Event payload holding a receiver id, which is zero when built with the empty constructor.
 */
using UnityEngine;

public class EVTISeePlayer : GameEvent {
	public int receiverID;

	public EVTISeePlayer(){}
	public EVTISeePlayer(int id)
	{
		receiverID = id;
	}
}
