/*
 * Asks every frame for the all-cups state by raising an EVTRequest of type SRTAllCups. When the
 * matching EVTSend answer arrives, it tints this object's sprites white if _bool is true and
 * half-transparent grey otherwise.
 */
using System;
using UnityEngine;

[Serializable]
public class CAllCups : MonoBehaviour 
{	
	[SerializeField]
	public GameObject cup;
	[SerializeField]
	public SpriteRenderer letters;
	
	private SpriteRenderer[] childRenderers;
	
	private void OnEnable()
	{
		Events.instance.AddListener <EVTSend> (ProceedSend);
	}
	
	private void OnDisable()
	{
		Events.instance.RemoveListener <EVTSend> (ProceedSend);		
	}
	
	private void Update ()
	{
			Events.instance.Raise (new EVTRequest (SendRequestType.SRTAllCups, -1, string.Empty));		
	}
	
	private void ProceedSend (EVTSend e)
	{
		switch (e.type)
		{
			case SendRequestType.SRTAllCups:
			
				Color invisible = Color.grey;
				invisible.a = 0.5f;
				
				// Renderers are gathered once, on the first answer, and include this object's own
				// SpriteRenderer, so sprites added after that are never tinted.
				if (childRenderers == null)
				{
					childRenderers = gameObject.transform.GetComponentsInChildren<SpriteRenderer>();	
				}
				
				if (childRenderers == null) 
				{
					break;
				}
				
				if(e._bool)
				{
					foreach (SpriteRenderer ren in childRenderers)
					{
						if (ren != null)
							ren.color = Color.white;
					}
				}
				else
				{
					foreach (SpriteRenderer ren in childRenderers)
					{
						if (ren != null)
							ren.color = invisible;
					}
				}
				
				break;
		}
	}
	
 	private void ProceedLevelComplete (EVTLevelComplete e)
 	{
 	}
}
