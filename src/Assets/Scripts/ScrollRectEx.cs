/*
 * Extends ScrollRect so other code can react to the start and end of a drag. Each override first
 * runs the base scrolling behaviour and then invokes a UnityEvent that carries the same
 * PointerEventData. Start creates either event if it is still null, so Invoke has an object to
 * call.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// ScrollRectの機能を拡張するクラス
/// </summary>
public class ScrollRectEx : ScrollRect {

    //ドラッグ開始時のデリゲート
    public ScrollRectExEvent onBeginDrag;

    //ドラッグ終了時のデリゲート
    public ScrollRectExEvent onEndDrag;

    //初期化
    void Start () {
        //親クラスの初期化
        base.Start ();

        //nullだったら初期化
        if (null == onBeginDrag) {
            onBeginDrag = new ScrollRectExEvent ();
        }

        //nullだったら初期化
        if (null == onEndDrag) {
            onEndDrag = new ScrollRectExEvent ();
        }

    }
     
    //ドラッグ開始
    public override void OnBeginDrag (PointerEventData eventData) {
        //親クラスの処理
        base.OnBeginDrag (eventData);

        //ドラッグ開始時のデリゲートを実行する
        onBeginDrag.Invoke (eventData);
    }

    //ドラッグ終了
    public override void OnEndDrag (PointerEventData eventData) {
        //親クラスの処理
        base.OnEndDrag (eventData);

        //ドラッグ終了時のデリゲートを実行する
        onEndDrag.Invoke (eventData);
    }
    
}

//unityEvent拡張
public class ScrollRectExEvent : UnityEvent<PointerEventData> {
}
