/// <summary>
/// Event with no data; listeners react to its type alone, since Events dispatches by exact type.
/// </summary>
public class EVTRequestCurrencyType : GameEvent {
	public EVTRequestCurrencyType(){}
}
