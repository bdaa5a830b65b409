public static partial class Scenes
{
    static void Index() { }
    static void Game() { }
    static void Store() { }
    static void RecommendApps() { }
    static void IndexPrefabs() { }
    static void GamePrefabs() { }
}
