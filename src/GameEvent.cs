/// <summary>
/// Base type for every event passed to Events.Raise; it holds no data itself.
/// </summary>
public class GameEvent 
{
    public GameEvent () {} 
}
