// The host's part for the stage: the scenes Game and ResultPage, and the target and missile prefabs.
public static class GameScene
{
    public static void Register()
    {
    }
}
