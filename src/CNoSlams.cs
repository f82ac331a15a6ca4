/*
 * Shows whether the no-slams condition still holds. Every frame it raises a request for it, and
 * the reply tints heart and letters white when true or half-transparent grey when false.
 */
using UnityEngine;
using System;

[Serializable]
public class CNoSlams : MonoBehaviour 
{
	[SerializeField]
	private SpriteRenderer heart;	
	
	[SerializeField]
	private SpriteRenderer letters;
		
	private void OnEnable()
	{
		Events.instance.AddListener<EVTSend>(ProceedSend);						
	}
	
	
	private void OnDisable()
	{				
		Events.instance.RemoveListener<EVTSend>(ProceedSend);					
	}
	
	
	private void Update()
	{
		Events.instance.Raise(new EVTRequest(SendRequestType.SRTNoSlams,-1,string.Empty));				
	}
	
	
	private void ProceedSend(EVTSend e)
	{
		switch (e.type) 
		{
			case SendRequestType.SRTNoSlams:
			// Grey with alpha 0.5 dims the icons while keeping them visible.
			Color semiTransparent = Color.grey;
			semiTransparent.a = 0.5f;
			
			if(e._bool)
			{
				heart.color = Color.white;
				letters.color = Color.white;				
			}
			else
			{
				heart.color = semiTransparent;				
				letters.color = semiTransparent;
			}
			break;					
		}		
	}	
	
	private void ProceedLevelComplete(EVTLevelComplete e)
	{
		
	}
	
	
}
