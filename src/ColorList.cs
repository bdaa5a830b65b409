using UnityEngine;

/// <summary>
/// エディタ上で色を指定し、その色を取得します
/// </summary>
public class ColorList : MonoBehaviour {

  /// <summary>
  /// エディタで色を設定できるようにするための配列
  /// </summary>
  public Color[] levelColors;

  /// <summary>
  /// エディタで設定した色情報
  /// </summary>
  public static Color[] LevelColor;

  // 現在どの色
  public static int CurIndex;
  
  public static float hintAlpha {
    get {
      var alphaInt = RemoteSettings.GetInt("hint_alpha", 100);
      return alphaInt / 255f;
    }
  }

  // 色情報をエディタから受け取る
  void Awake() {
    if(LevelColor == null) {
      LevelColor = new Color[levelColors.Length];
      for(int i = 0; i < levelColors.Length; i++) {
        LevelColor[i] = levelColors[i];
      }
    }
  }

 }
