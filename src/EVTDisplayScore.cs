/// <summary>
/// Event payload holding one score integer, dispatched through Events by its exact type.
/// </summary>
public class EVTDisplayScore : GameEvent {
	public int score;
	
	public EVTDisplayScore(){}
	public EVTDisplayScore(int value)
	{
		score = value;
	}
}
