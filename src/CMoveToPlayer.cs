/*
 * Slides an object left once a sighting event carries its own instance id, stopping after it has
 * covered movingLimit units. A restart stops the motion and puts it back where it stood at Start,
 * and pause freezes both its animator and its movement.
 */
using UnityEngine;
using System.Collections;
using System;

[Serializable]
public class CMoveToPlayer : MonoBehaviour 
{
	[Range(0,10000)]
	[SerializeField]
	public float movingLimit = 2000.0f;
	
	[Range(0,10000)]
	[SerializeField]
	public float speed = 500.0f;	
	
	private Vector3 initialPosition = Vector3.zero;
		
	private bool areWeMoving = false;
	
	private bool pauseState = false;
	
	
	private void OnEnable()
	{		
		Events.instance.AddListener<EVTISeePlayer>(StartMoving);	
		Events.instance.AddListener<EVTRestart>(Reset);	
		Events.instance.AddListener<EVTPause>(PauseReact);
	}
	
	private void Start()
	{
		initialPosition = gameObject.transform.position;		
	}
	

	
	private void OnDisable()
	{											
		Events.instance.RemoveListener<EVTISeePlayer>(StartMoving);	
		Events.instance.RemoveListener<EVTRestart>(Reset);		
		Events.instance.RemoveListener<EVTPause>(PauseReact);		
	}
	
	private void StartMoving(EVTISeePlayer e)
	{
		// The flag keeps repeated sightings from starting a second coroutine while one is running.
		if(areWeMoving == true)
		{
			return;
		}
		
		if(e.receiverID == gameObject.GetInstanceID())
		{
			StartCoroutine(Move());				
			areWeMoving = true;
		}
	}
	
	
	private void Reset(EVTRestart e)
	{
		StopAllCoroutines();
		areWeMoving = false;
		
		gameObject.transform.position = initialPosition;
	}
			
	
	private IEnumerator Move()
	{
		// Distance is measured from where this run begins, not from the position stored in Start.
		var initialPosition = gameObject.transform.position;
		
		while (Vector3.Distance(gameObject.transform.position,initialPosition) < movingLimit)
	    {
			if(pauseState == false)
			{
	        	// Example: speed 500 at 0.02 s per frame moves 10 units a frame, so the default
	        	// limit of 2000 takes about 200 frames.
	        	gameObject.transform.Translate(Vector3.left * Time.deltaTime * speed);		
			}
	    	yield return new WaitForEndOfFrame();
		}
		yield break;
	}
	
	
	private void PauseReact(EVTPause e)
	{
		if(e.activeState == true)
		{
			gameObject.GetComponent<Animator>().speed = 0;	
			pauseState = true;
		}
		else
		{
			gameObject.GetComponent<Animator>().speed = 1;		
			pauseState = false;
		}
	}
}
