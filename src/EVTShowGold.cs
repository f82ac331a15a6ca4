/// <summary>
/// Event payload holding one integer score, which is zero when built with the empty constructor.
/// </summary>
public class EVTShowGold : GameEvent {
	public int score;
	
	public EVTShowGold(){}
	public EVTShowGold(int value)
	{
		score = value;
	}
}
