/// <summary>
/// Event payload naming a level to load and saying whether to load it additively; additive defaults
/// to false.
/// </summary>
public class EVTLoadLevel : GameEvent {
	public bool additive;
	public string levelName = string.Empty;
	
	public EVTLoadLevel(){}
	public EVTLoadLevel(string levelNameValue, bool additiveValue = false)
	{
		levelName = levelNameValue;
		additive = additiveValue;
	}
}
