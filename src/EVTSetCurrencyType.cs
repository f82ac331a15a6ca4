/// <summary>
/// Event payload holding a CurrencyType, which is CTNone when built with the empty constructor.
/// </summary>
public class EVTSetCurrencyType : GameEvent {
	public CurrencyType type = CurrencyType.CTNone;

	public EVTSetCurrencyType(){}
	public EVTSetCurrencyType(CurrencyType value)
	{
		type = value;
	}
}
