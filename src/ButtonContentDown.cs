using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ButtonContentDown : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler {
  /// <summary>
  /// レベルセレクトボタンかどうか
  /// </summary>
  public bool isLevelSelectButton;

  /// <summary>
  /// ステージセレクトボタンかどうか
  /// </summary>
  public bool isStageSelectButton;

  public bool isDown = true;

  /// <summary>
  /// 下に何ピクセル下げるか
  /// </summary>
  private const float moveDistance = 6f/100f;
  
  private Color offCollor = new Color(1f,1f,1f,0.5f);
  private Color normalColor;

  /// <summary>
  /// ボタンが押されている状態かどうか
  /// </summary>
  private bool isPush;

  /// <summary>
  /// スクロールRectが存在するか(エディタではUnity標準で初期設定のあるScrollRectを使用するために使っている)
  /// </summary>
  private bool isInScroll;
  private bool isDrag;

  // オブジェクト取得
  private Button myButton;
  private Image myImage;
  LevelController levelCont;
  StageController stageCont;

  // 初期化
  private void Start () {
    myButton = GetComponent<Button>();

    foreach(Transform t in transform) {
      myImage = t.GetComponent<Image>();
      if(myImage != null) {
        normalColor = myImage.color;
        break;
      }
    }
    isInScroll = transform.parent.parent.GetComponent<ScrollRect>() != null;
    var scrollRect = transform.parent.parent.GetComponent<ScrollRectEx>();
    if(scrollRect != null) {
      if(scrollRect.onBeginDrag != null) {
        scrollRect.onBeginDrag.AddListener(OnBeginDrag);
      }
      if(scrollRect.onEndDrag != null) {
        scrollRect.onEndDrag.AddListener(OnEndDrag);
      }
    }
  }

  void Update() {
    if(myButton.IsInteractable() && myImage != null && myImage.color != normalColor) {
      myImage.color = normalColor;
    } else if(!myButton.IsInteractable() && myImage != null && myImage.color != offCollor) {
      myImage.color = offCollor;
    }
  }

  /// <summary>
  /// 押された時の処理
  /// </summary>
  /// <param name="eventData"></param>
  public void OnPointerDown(PointerEventData eventData) {
    if(!myButton.IsInteractable()) return;
    UpDown(true);
  }

  /// <summary>
  /// 離れた時の処理
  /// </summary>
  /// <param name="eventData"></param>
  public void OnPointerUp(PointerEventData eventData) {
    if(!myButton.IsInteractable()) return;
    SoundController.PlaySE(SEtype.Select);
    bool pressed = isPush || !isDown;
    UpDown(false);
    if(pressed) Invoke("ReleaseButton", Time.deltaTime);
  }

  /// <summary>
  /// ボタンが離れた時の処理
  /// </summary>
  /// <param name="eventData"></param>
  public void OnPointerExit(PointerEventData eventData) {
    if(!myButton.IsInteractable()) return;
    UpDown(false);
  }
  
  public void OnBeginDrag(PointerEventData eventData) {
    isDrag = true;
  }
  
  public void OnEndDrag(PointerEventData eventData) {
    isDrag = false;
  }

  private void ReleaseButton() {
    #if UNITY_EDITOR || UNITY_ANDROID
    if(isDrag && isInScroll) return;
    #endif
    // レベルボタン
    if(isLevelSelectButton) {
      LevelSelect();
    }

    // ステージボタン
    if(isStageSelectButton) {
      StageSelect();
    }
  }

  /// <summary>
  /// ボタンを上下させる処理
  /// </summary>
  /// <param name="flag"></param>
  private void UpDown(bool flag) {
    if(!isDown) return;

    if(!isPush && flag) {
      foreach(Transform t in transform) {
        t.Translate(0, -moveDistance, 0);
      }
      isPush = true;
    }else if(isPush && !flag) {
      foreach(Transform t in transform) {
        t.Translate(0, moveDistance, 0);
      }
      isPush = false;
    }

  }

  private void LevelSelect() {
    if(levelCont == null) {
      levelCont = transform.root.GetComponent<LevelController>();
    }
    levelCont.PushLevelSelectBtn(gameObject);
  }

  private void StageSelect() {
    if(stageCont == null) {
      stageCont = transform.root.GetComponent<StageController>();
    }
    stageCont.PushStageSelectBtn(gameObject);
  }
}
