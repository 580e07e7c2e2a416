/// <summary>
/// An action that SceneController runs once the named scene has loaded; an empty name means the
/// next scene to load.
/// </summary>
public class OnSceneLoadAction
{
    public string sceneName;
    public System.Action action;

    public OnSceneLoadAction(string sceneName, System.Action action)
    {
        this.sceneName = sceneName;
        this.action = action;
    }
}
