using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AppInitializer : MonoBehaviour {
  private static GameObject go;
  
  [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterSceneLoad)]
  public static void Initialize() {
    if(go != null) GameObject.Destroy(go);
    
    go = new GameObject("~AppInitializer");
    go.AddComponent<AppInitializer>();
    GameObject.DontDestroyOnLoad(go);

    // MultiTouch無効
    Input.multiTouchEnabled = false;
    // FPS制限
    Application.targetFrameRate = 30;

    // GAv4ComponentをResources経由で生成
    GameObject.Instantiate(Resources.Load<GameObject>("GAv4"));

    SaveController.Initialize();
    IAPManager.Initialize();
    OneSignal.StartInit("ONESIGNAL_APP_ID", "GCM_SENDER_ID")
      .EndInit();

    RankingUtility.Auth(null);

    // AppsFlyer
    AppsFlyer.setAppsFlyerKey("APPSFLYER_DEV_KEY");
    AppsFlyer.setIsDebug(Debug.isDebugBuild);
    AppsFlyer.setAppID("com.example.roll");
    AppsFlyer.init("APPSFLYER_DEV_KEY");
    AppsFlyer.setGCMProjectNumber("GCM_SENDER_ID");
    AppsFlyer.loadConversionData("StartUp");
    AppsFlyer.trackAppLaunch();
  }
  
  void Start() {
    StartCoroutine(onLoadedSaveController(() => {
      AdSwitcher.Banner.Load(true);
      AdSwitcher.Rectangle.Load();
    }));
  }

  void OnApplicationPause(bool pauseStatus) {
  }

  void OnApplicationQuit() {
  }

  private IEnumerator onLoadedSaveController(Action action) {
    yield return new WaitWhile(() => SaveController.player == null);

    action();
  }
}
