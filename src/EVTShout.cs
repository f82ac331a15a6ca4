/// <summary>
/// Event payload holding a ShoutType, which is STNone when built with the empty constructor.
/// </summary>
public class EVTShout : GameEvent {
	public ShoutType shoutType = ShoutType.STNone;

	public EVTShout(){}
	public EVTShout(ShoutType st)
	{
		shoutType = st;
	}
}
