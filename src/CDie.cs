/*
 * A hazard that raises EVTDie with its DieType when the Player enters its trigger. If canBeIgnored
 * is set, an ATApplyBottle menu action suspends it and ATBottleEffectEnded re-arms it.
 */
using System;
using UnityEngine;

[Serializable]
public class CDie : MonoBehaviour 
{
	[SerializeField]
	public bool canBeIgnored;
	private bool ignoreCollisions = false;
	
	[SerializeField]
	public DieType howWeWillDie = DieType.Horizontal;
	
	private void OnEnable()
	{
		Events.instance.AddListener<EVTMenu> (ProceedAction);
	}
	
	private void OnDisable()
	{
		Events.instance.RemoveListener<EVTMenu> (ProceedAction);
	}
	
	private void ProceedAction (EVTMenu e)
	{	
		switch (e.whatHappens)
		{
		case ActionType.ATApplyBottle:
			// Hazards without canBeIgnored keep raising EVTDie during the bottle effect.
			if (canBeIgnored)
			{
				ignoreCollisions = true;
			}
			break;
			
		case ActionType.ATBottleEffectEnded:
			if (canBeIgnored)
			{
				ignoreCollisions = false;
			}
			break;
		
		}
	}
	
	private void OnTriggerEnter2D (Collider2D other)
	{
		if (ignoreCollisions)
		{
			return;
		}
		
		if (other.tag.Equals ("Player"))
		{
			Events.instance.Raise(new EVTDie(howWeWillDie));
		}
	}
}
