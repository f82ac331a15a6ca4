using UnityEngine;
using System.Collections;


public class CFlyUP : MonoBehaviour 
{
	private Animator _animator;
	
	private GameObject player;
		
	private Vector3 exitPoint = Vector3.zero;	
	
	/// <summary>
	/// Takes the pad's own animator at once, so a pause can reach it; waits one second before
	/// looking up the player and exit marker, so the player tagged object exists by then.
	/// </summary>
	private IEnumerator Start()
	{
		_animator = gameObject.GetComponent<Animator>();
		yield return new WaitForSeconds(1.0f);
		player = GameObject.FindGameObjectWithTag("Player");
		
		exitPoint = gameObject.transform.FindChild("ExitMarker").transform.position;		
	}
	
	
	private void OnEnable()
	{
		Events.instance.AddListener<EVTRestart>(Reset);
		Events.instance.AddListener<EVTPause>(PauseReact);																															
	}
	
	private void OnDisable()
	{
		Events.instance.RemoveListener<EVTRestart>(Reset);		
		Events.instance.RemoveListener<EVTPause>(PauseReact);		
	}
	
	
	private void Reset(EVTRestart e)
	{
		if(gameObject.GetComponent<Animator>() != null)
		{
			gameObject.GetComponent<Animator>().SetTrigger("Reset");	
		}			
		// Cancels a pending WaitForProperPosition, so a restart never fires a late Jump or
		// EVTFlyUP.
		StopAllCoroutines();
	}
	
	
	/// <summary>
	/// Runs after the trigger is entered and waits until the player is within 0.8 units of the
	/// pad's centre, then jumps and sends the player to the exit marker.
	/// </summary>
	private IEnumerator WaitForProperPosition()
	{
		while(Vector3.Distance(player.transform.position,gameObject.transform.position) > 0.8f)
		{
			yield return null;
		}
		
		_animator.SetTrigger("Jump");
		Events.instance.Raise(new EVTFlyUP(exitPoint));		
	}
	
	
	private void OnTriggerEnter2D(Collider2D other)
	{
		if(other.tag.Equals("Player"))
		{
			StartCoroutine(WaitForProperPosition());
		}
	}
	

	private void PauseReact(EVTPause e)
	{
		if(e.activeState == true)
		{
			_animator.speed = 0;			
		}
		else
		{
			_animator.speed = 1;							
		}
	}
}
