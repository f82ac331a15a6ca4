/// <summary>
/// Event payload holding a single active-state flag, which is false when built with the empty
/// constructor.
/// </summary>
public class EVTPause : GameEvent {
	public bool activeState;
	
	public EVTPause(){}
	public EVTPause(bool value)
	{
		activeState = value;
	}
}
