/*
 * Shows a gold count as a row of currency markers. On character placement or taken-currency
 * processing it requests the gold score count under its own instance id, and the matching send
 * reply repaints the markers.
 */
using UnityEngine;
using System;

[Serializable]
public class CGoldCurrency : MonoBehaviour 
{
	[SerializeField]
	public CCurrency [] markers;	
	
		
	private void OnEnable()
	{
		Events.instance.AddListener<EVTSend>(ProceedSend);
		Events.instance.AddListener<EVTExecutionOrder>(ProceedExecutionOrder);			
	}
	
	
	private void OnDisable()
	{
		Events.instance.RemoveListener<EVTSend>(ProceedSend);
		Events.instance.RemoveListener<EVTExecutionOrder>(ProceedExecutionOrder);					
	}
	
	private void ProceedSend(EVTSend e)
	{
		switch (e.type) 
		{
			case SendRequestType.SRTGoldScoreCount:
			// Matching the id ignores replies meant for other requesters.
			if(e.id == gameObject.GetInstanceID())
			{
				FillByCount(e._int);
			}			
			break;
			
		}		
	}
	
	
	private void ProceedExecutionOrder(EVTExecutionOrder e)
	{
		switch (e.type)	
		{
			case ExecutionOrderEventType.EOCharacterPlaced:
			Events.instance.Raise(new EVTRequest(SendRequestType.SRTGoldScoreCount,gameObject.GetInstanceID(),string.Empty));			
			break;
			
			case ExecutionOrderEventType.EOTakenCurrencyProceed:
			Events.instance.Raise(new EVTRequest(SendRequestType.SRTGoldScoreCount,gameObject.GetInstanceID(),string.Empty));	
			break;
			
		}		
	}
	
	
	private void FillByCount(int count)
	{
		// Example: count 2 over four markers gives gold, gold, inactive, inactive; a count of zero
		// or less greys all of them.
		int tmp = count;
		
		for (int i = 0; i < markers.Length; i++) 
		{
			if(tmp > 0)
			{
				markers[i].showAs = CurrencyShowOption.CSOGold;
				markers[i].SetLook();
				--tmp;				
			}
			else
			{
				markers[i].showAs = CurrencyShowOption.CSOInactive;
				markers[i].SetLook();
			}
		}
	}
	
}
