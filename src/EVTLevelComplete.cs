/// <summary>
/// Event payload for a finished level: its score, the allCups and noSlams flags, and loadMenu,
/// which stays false unless the fourth constructor argument is passed.
/// </summary>
public class EVTLevelComplete : GameEvent {
	public int score;
	public bool allCups;
	public bool noSlams;
	public bool loadMenu;
	
	public EVTLevelComplete(){}
	public EVTLevelComplete(int scoreValue, bool allCupsValue, bool noSlamsValue, bool loadMenuValue = false)
	{
		score = scoreValue;
		allCups = allCupsValue;
		noSlams = noSlamsValue;
		loadMenu = loadMenuValue;
	}
}
