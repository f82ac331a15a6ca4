/// <summary>
/// Event payload holding an ActionType, which is ATNone unless given; MInput raises it for swipes.
/// </summary>
public class EVTMenu : GameEvent {
	public ActionType whatHappens = ActionType.ATNone;
	
	public EVTMenu(){}
	public EVTMenu(ActionType action)
	{
		whatHappens = action;
	}
}
