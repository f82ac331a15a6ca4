/*
 * Acts as a touch button that pauses play and loads a scene. It polls touches on a timer; once
 * enabled by a start die event or by leaving pause, a touch on its collider raises pause, disables
 * the button and starts loading. Disabling the object raises an unpause.
 */
using UnityEngine;
using System.Collections;
using System;

[Serializable]
public class CPauseButton : MonoBehaviour
{
	[SerializeField]
	public string levelName = string.Empty;
	
	[SerializeField]
	public bool additive = false;

	private bool loading = false;	
	private bool canBeHitted = false;	
	
	private void OnEnable()
	{
		Events.instance.AddListener<EVTDie>(EnableButton);	
		Events.instance.AddListener<EVTPause>(PauseReact);	
	}
	
	
	private void OnDisable()
	{
		Events.instance.RemoveListener<EVTDie>(EnableButton);
		Events.instance.Raise(new EVTPause(false));
		Events.instance.RemoveListener<EVTPause>(PauseReact);			
	}
	
	
	private void Start()
	{
		// Input is polled every 0.03 s after a 0.2 s delay rather than each frame.
		InvokeRepeating("ProceedInput",0.2f,0.03f);			
		canBeHitted = false;
		
		loading = false;
	}
	
	
	private void EnableButton(EVTDie e)
	{
		if(e.dieType.Equals(DieType.Start))
		{
			canBeHitted = true;			
		}		
	}
	
	
	private void PauseReact(EVTPause e)
	{
		if(e.activeState.Equals(false))
		{
			canBeHitted = true;
		}
		else
		{
			// Entering pause stops any coroutine already running on this button.
			StopAllCoroutines();			
		}	
	}
	
	
	private void ProceedInput()
	{				
		// user input 
        for (int i = 0; i < Input.touchCount; i++) 
		{			
			Collider2D[] hit = Physics2D.OverlapPointAll(Camera.main.ScreenToWorldPoint(Input.touches[i].position));
									
			for (int j = 0; j < hit.Length; j++) 
			{
				if(hit[j].gameObject.Equals(gameObject) && canBeHitted == true)
				{	
					Events.instance.Raise(new EVTPause(true));
					// Clearing the flag keeps further touches from starting another load until
					// pause ends or a start die event arrives.
					canBeHitted = false;
					StartCoroutine(Load());										
					return;
				}
			}
		}
		
	}
	

	private IEnumerator Load()
	{
		Debug.Log("pause load");
		
		if(loading) yield break;
		loading = true;
			
		if(levelName.Equals(string.Empty))
		{
			string [] test = Application.loadedLevelName.Split('_');
			
			int prefix = int.Parse(test[0]);
			int suffix = int.Parse(test[1]);
			
			// With no name set, 02_07 becomes 02_08; from suffix 24 on the name stays empty.
			if(suffix < 24)
			{
				++suffix;
				
				levelName = prefix.ToString("00") + "_" + suffix.ToString("00");		
			}
		}
		
		if(additive)
		{
			Application.LoadLevelAdditive(levelName);		
		}
		else
		{
			Application.LoadLevel(levelName);			
		}	
		
		
		
		while(Application.isLoadingLevel)
		{
			yield return null;	
		}	
		
		yield return new WaitForSeconds(0.5f);
		
		if(additive == false)
		{
			// After a full scene load the button is destroyed at once, while an additive load
			// keeps it.
			DestroyImmediate(gameObject);
		}
		
		loading = false;
		
		yield break;
	}
}
