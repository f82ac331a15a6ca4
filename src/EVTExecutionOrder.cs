/// <summary>
/// Event payload holding an ExecutionOrderEventType, left at the enum default by the empty
/// constructor.
/// </summary>
public class EVTExecutionOrder : GameEvent {
	public ExecutionOrderEventType type;
	

	public EVTExecutionOrder(){}
	public EVTExecutionOrder(ExecutionOrderEventType typeValue)
	{
		type = typeValue;
	}
}
