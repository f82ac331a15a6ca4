/*
 * Event payload for taken currency: a position, how the currency is shown, and a separate
 * realPosition, which the two-argument constructor sets to Vector3.zero.
 */
using UnityEngine;

public class EVTTakeCurrency : GameEvent {
	public Vector3 position;
	public Vector3 realPosition;
	public CurrencyShowOption takenType = CurrencyShowOption.CSONone;
	
	public EVTTakeCurrency(){}
	public EVTTakeCurrency(Vector3 value, CurrencyShowOption type)
	{
		position = value;
		takenType = type;
		realPosition = Vector3.zero;
	}
	public EVTTakeCurrency(Vector3 value, CurrencyShowOption type, Vector3 realPosValue)
	{
		position = value;
		takenType = type;
		realPosition = realPosValue;
	}
}
