public static partial class Scenes
{
    static void Game() { }
    static void Store() { }
    static void RecommendApps() { }
    static void GamePrefabs() { }
}
