/*
 * Raises a sighting event carrying its parent's instance id each time a player-tagged collider
 * enters its trigger.
 */
using UnityEngine;

public class CIseePlayer : MonoBehaviour 
{
	private int parentID;	
	
	
	void Start () 
	{
		parentID = gameObject.transform.parent.gameObject.GetInstanceID();		
	}
	

	private void OnTriggerEnter2D(Collider2D other)
	{
		if(other.tag.Equals("Player"))
		{
			Events.instance.Raise(new EVTISeePlayer(parentID));				
		}
	}
	
}
