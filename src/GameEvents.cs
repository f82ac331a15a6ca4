/*
 * Payload classes for the event system, each deriving from GameEvent, with public fields, an empty
 * constructor and a constructor that fills the fields.
 */
using UnityEngine;

public class EVTCharacter : GameEvent
{
	public CharacterType selected;
	/// <summary>
	/// Defaults to STNone, so an EVTCharacter built without arguments is ignored by the STSend
	/// check in CPlayerMarker.
	/// </summary>
	public SendType sendType = SendType.STNone;

	public EVTCharacter()
	{
		
	}
	
	public EVTCharacter (SendType typeValue, CharacterType selectedValue)
	{
		this.selected = selectedValue;
		this.sendType = typeValue;
	}
}

public class EVTCheckPoint : GameEvent
{
	public Vector3 position;
	
	public EVTCheckPoint()
	{
		
	}
	
	public EVTCheckPoint(Vector3 value)
	{
		this.position = value;
	}
}

public class EVTDie : GameEvent 
{
	public DieType dieType;
	
	public EVTDie()
	{
		
	}
	
	public EVTDie(DieType _type)
	{
		this.dieType = _type;
	}
}

public class EVTDisplayLives : GameEvent
{
	public int score;
	
	public EVTDisplayLives()
	{
		
	}
	
	public EVTDisplayLives(int value)
	{
		this.score = value;
	}
}
