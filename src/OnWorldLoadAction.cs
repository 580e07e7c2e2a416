/// <summary>
/// An action that SceneController runs once every scene of the listed worlds is loaded.
/// </summary>
public class OnWorldLoadAction
{
    public World[] worlds;
    public System.Action action;

    public OnWorldLoadAction(World[] worlds, System.Action action)
    {
        this.worlds = worlds;
        this.action = action;
    }
}
