/// <summary>
/// Event payload for a request of some SendRequestType, with an optional id that defaults to -1 and
/// an optional string that defaults to empty.
/// </summary>
public class EVTRequest : GameEvent {
	public SendRequestType type;
	public int id = -1;
	public string _string = string.Empty;
	
	public EVTRequest(){}
	public EVTRequest(SendRequestType typeValue, int idValue = -1, string stringValue = "")
	{
		type = typeValue;
		id = idValue;
		_string = stringValue;
	}
}
