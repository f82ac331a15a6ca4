/// <summary>
/// Event payload describing one level entry: its score, the allCups and noSlams flags, its name,
/// and a completed flag, which the constructor sets from its final argument, lockedValue.
/// </summary>
public class EVTLevelItem : GameEvent {
	public int score;
	public bool allCups;
	public bool noSlams;
	public bool completed;
	public string levelName = string.Empty;

	public EVTLevelItem(){}
	public EVTLevelItem(int scoreValue, bool allCupsValue, bool noSlamsValue, string levelNameValue, bool lockedValue)
	{
		score = scoreValue;
		allCups = allCupsValue;
		noSlams  = noSlamsValue;
		levelName = levelNameValue;
		completed = lockedValue;
	}
}
