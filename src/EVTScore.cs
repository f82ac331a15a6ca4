/// <summary>
/// Event payload holding a ScoreType, which is STNone by default, plus an optional level name and
/// score that default to empty and zero.
/// </summary>
public class EVTScore : GameEvent {
	public int score;
	public ScoreType scoreType = ScoreType.STNone; 
	public string levelName = string.Empty;
	
	public EVTScore(){}
	public EVTScore(ScoreType typeValue, string levelValue = "", int scoreValue = 0)
	{
		scoreType = typeValue;
		levelName = levelValue;
		score = scoreValue;
	}
}
