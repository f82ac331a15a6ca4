/*
 * Shows each EVTDisplayScore value on an SCSpriteNumbers label, listening only while this
 * component is enabled.
 */
using System;
using UnityEngine;

[Serializable]
public class CDisplayCurrency : MonoBehaviour 
{
	[SerializeField]
	public SCSpriteNumbers label;
	
	private void OnEnable()
	{
		Events.instance.AddListener<EVTDisplayScore> (UpdateScore);
	}
	
	private void OnDisable()
	{
		Events.instance.RemoveListener<EVTDisplayScore> (UpdateScore);
	}
	
	private void UpdateScore (EVTDisplayScore e)
	{
		label.text = e.score.ToString();
	}
}
