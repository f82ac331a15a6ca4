/*
 * Writes the number from each EVTDisplayLives event into an SCSpriteNumbers label, adding the
 * listener in OnEnable and removing it in OnDisable.
 */
using System;
using UnityEngine;

[Serializable]
public class CDisplayPlayerLives : MonoBehaviour 
{
	[SerializeField]
	public SCSpriteNumbers label;
	
	private void OnEnable()
	{
		Events.instance.AddListener<EVTDisplayLives> (UpdateScore);
	}
	
	private void OnDisable()
	{
		Events.instance.RemoveListener<EVTDisplayLives> (UpdateScore);
	}
	
	private void UpdateScore (EVTDisplayLives e)
	{
		label.text = e.score.ToString();
	}
}
