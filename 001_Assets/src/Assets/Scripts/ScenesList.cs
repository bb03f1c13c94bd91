/// <summary>
/// Scene names as constants; Scenes.Build compares against MainMenuScene to pick the scene manager.
/// </summary>
public class ScenesList
{
	public const string MainMenuScene = "MainMenuScene";
	public const string GameScene = "GameScene";
}
