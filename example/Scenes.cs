// The game's scenes and prefabs, built in code and registered with the engine stand-in as Unity's build would.
using UnityEngine;

public static partial class Scenes
{
    public static void Boot(string lang, string version, string prefsFile)
    {
        Application.systemLanguage = lang == "ja" ? SystemLanguage.Japanese : lang == "zh_TW" ? SystemLanguage.ChineseTraditional : SystemLanguage.English;
        Application.version = version;
        Host.PrefsFile = prefsFile;
        Host.RegisterScene("Splash", () => Ui.Add<SplashController>(new GameObject("Splash")));
        Host.RegisterScene("Index", Index);
        Host.RegisterScene("Game", Game);
        Host.RegisterScene("Store", Store);
        Host.RegisterScene("RecommendApps", RecommendApps);
        Host.RegisterPrefab("GAv4", () => Ui.Add<GoogleAnalyticsV4>(new GameObject("GAv4")).gameObject);
        IndexPrefabs();
        GamePrefabs();
        Host.Start("Splash");
        Host.Run(1f);
    }
}
