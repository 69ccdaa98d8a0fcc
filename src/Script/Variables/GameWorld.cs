namespace Assets.Script.Variables
{
    /// <summary>
    /// The game world that GlobalObjects.gwo holds; it carries no state of its own.
    /// </summary>
    public class GameWorld
    {
    }
}
