/*
 * One puzzle tile: its type, which of its four sides are open, its grid position, its image and
 * optional star, and, for movable tiles, the directions it may move. CopyFrom copies one tile's
 * state into another, Clear resets it to an empty transparent tile, and IsSameBlock compares two
 * tiles by type and openings.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class Block : MonoBehaviour {

	public BlockType type;//ブロックのタイプ

	//入口
	public bool isPathTop;//上
	public bool isPathBottom;//下
	public bool isPathRight;//右
	public bool isPathLeft;//左

	public Vector2 nowPosition;
	[HideInInspector]public RectTransform rectTransform;
	[HideInInspector]public bool isAlredySet;

	public Image star;

	//動けるブロックのみ有効な要素
	[HideInInspector]public List<int> moveDir;//動ける方向

	void Start(){
	}

	/// <summary>
	/// With no sprite the tile becomes fully transparent instead of a white box, because
	/// Color.clear hides the Image.
	/// </summary>
	public void SetSprite( Sprite img = null ){
		Image image = GetComponent<Image>();
		if (img != null) {
			image.sprite = img;
			image.color = Color.white;
		} else {
			image.sprite = null;
			image.color = Color.clear;
		}
	}

	/// <summary>
	/// Copies field by field. rectTransform ends up pointing at the source block's transform, not
	/// this object's own, until Clear fetches it again.
	/// </summary>
	public void CopyFrom( Block fromBlock ){
		type = fromBlock.type;

		isPathTop 		= fromBlock.isPathTop;
		isPathBottom 	= fromBlock.isPathBottom;
		isPathRight 	= fromBlock.isPathRight;
		isPathLeft 		= fromBlock.isPathLeft;

		nowPosition 	= fromBlock.nowPosition;
		rectTransform	= fromBlock.rectTransform;
		isAlredySet		= fromBlock.isAlredySet;

		// starが描かれているなら反映に含む
		Image image = GetComponent<Image> ();
		Image fromBlockImage = fromBlock.gameObject.GetComponent<Image> ();
		image.sprite = fromBlockImage.sprite;
		image.color = fromBlockImage.color;
		if (star != null) {
			star.enabled = fromBlock.star.enabled;
		}

		// The list is refilled item by item rather than assigned, so the two blocks never share
		// one moveDir list and later edits to one do not change the other.
		moveDir.Clear ();
		foreach (int moveDirItem in fromBlock.moveDir) {
			moveDir.Add (moveDirItem);
		}
	}

	public void Clear(){
        type = BlockType.Normal;

        isPathTop    	= false;
        isPathBottom 	= false;
        isPathRight  	= false;
        isPathLeft   	= false;

        nowPosition = Vector2.zero;
        rectTransform = GetComponent<RectTransform>();
        isAlredySet = false;

        Image image = GetComponent<Image>();
        image.sprite = null;
        image.color = Color.clear;

        if (star != null)
        {
            star.enabled = false;
        }

		moveDir.Clear ();
    }

    /// <summary>
    /// All five checks always run. Position, image and moveDir are not compared, so tiles in
    /// different cells can still match.
    /// </summary>
    public bool IsSameBlock( Block target ){

        bool result = true;

        if (this.type != target.type) {
            result = false;
        }
        if (isPathTop != target.isPathTop) {
            result = false;
        }
        if (isPathRight != target.isPathRight) {
            result = false;
        }
        if (isPathLeft != target.isPathLeft) {
            result = false;
        }
        if (isPathBottom != target.isPathBottom) {
            result = false;
        }

        return result;
    }

}
