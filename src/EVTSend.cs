/// <summary>
/// Event payload carrying a SendRequestType, an id and one value slot of each kind (int, float,
/// bool, string); the constructor defaults the id to -1 and the other slots to zero, false or
/// empty.
/// </summary>
public class EVTSend : GameEvent {
	public SendRequestType type;
	public int _int;
	public float _float;
	public bool _bool;
	public int id = -1;
	public string _string = string.Empty;
	
	public EVTSend(){}
	public EVTSend(SendRequestType typeValue, int idValue = -1, int intValue = 0, float floatValue = 0,bool boolValue = false, string stringValue = "" )
	{
		type = typeValue;
		id = idValue;
		_int = intValue;
		_float = floatValue;
		_bool = boolValue;
		_string = stringValue;
	}
}
