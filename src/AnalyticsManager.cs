using UnityEngine;

public class AnalyticsManager {
  private const string dataVersion = "1";

  public static void ViewScreen(string screen) {
    gaLogScreen(screen);
  }

  public static void PlayStage(int level, int stage) {
    string stageName = level + "-" + stage;
    
    gaLogEvent(dataVersion, "play_stage", stageName, 0);
  }
  
  public static void ClearStage(int level, int stage, int moveCount, int stars, int resetCount, float time) {
    string stageName = level + "-" + stage;
   
    gaLogEvent(dataVersion, "clear_stage", stageName, 0);
    gaLogEvent(dataVersion, "clear_move", stageName, moveCount);
    gaLogEvent(dataVersion, "clear_star", stageName, stars);
    gaLogEvent(dataVersion, "clear_time", stageName, (long) time);

    if(resetCount > 0) {
      gaLogEvent(dataVersion, "reset_stage", stageName, resetCount);
    }
  }

  public static void UseHint(int level, int stage) {
    string stageName = level + "-" + stage;
    
    gaLogEvent(dataVersion, "use_hint", stageName, 0);
  }
  
  public static void ExitStage(int level, int stage, float time) {
    string stageName = level + "-" + stage;
    
    gaLogEvent(dataVersion, "exit_stage", stageName, 0);
    gaLogEvent(dataVersion, "exit_time", stageName, (long) time);
  }
  
  public static void InterstitialClicked(int level, int stage){
    string levelName = string.Format("level{0:D2}_stage{1:D3}", level, stage);
    gaLogEvent("ins_nextbutton", "admob", levelName, 0);
  }

  private static void gaLogEvent(string eventCategory, string eventAction, string eventLabel, long value) {
    GoogleAnalyticsV4.instance.LogEvent(eventCategory, eventAction, eventLabel, value);
  }
  
  private static void gaLogScreen(string screen) {
    GoogleAnalyticsV4.instance.LogScreen(screen);
  }
}
