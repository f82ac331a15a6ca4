/*
 * Holds the gold, inactive and active sprites that CCurrency can show for one currency type.
 */
using System;
using UnityEngine;

[Serializable]
public class ACCurrencyContainer : PropertyAttribute 
{
	[SerializeField]
	public Sprite goldInstance;

	[SerializeField]
	public Sprite inactiveInstance;
	
	[SerializeField]
	public Sprite activeInstance;	
	
	[SerializeField]
	public CurrencyType type = CurrencyType.CTNone;
}
