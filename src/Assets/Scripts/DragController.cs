/*
 * Runs a sliding-block path puzzle on a UI grid. LoadStage builds blocks from a stage's flat field
 * array and scales them in with a diagonal sweep. The drag handlers let the player slide one
 * movable block into an empty neighbouring cell per drag, sharing the target block, the press
 * coordinates and dragState across OnBeginDrag, OnDrag and OnEndDrag. A committed move tweens the
 * block and ends in AnimationEnd, which snaps it to its cell and runs CheckGoal; a solved board
 * stores the ball's route, which StartBallAnime plays before _CompleteBallAnime flings unused
 * blocks and opens the clear dialog. Cell (col,row) maps to index row * fieldSize + col, with row
 * 0 at the bottom.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

using UnityEngine.EventSystems;

using UnityEngine.UI;

/// <summary>
/// The EventSystem searches up from the pressed object for drag handlers, so drags on the block
/// children reach these handlers; OnBeginDrag therefore reads the pressed block from the raycast
/// instead of using this object.
/// </summary>
public class DragController : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler {

	/// <summary>iTweenのアニメーションスピード</summary>
	private const float iTweenMoveTime = 0.02f;
	/// <summary>列数(4x4)</summary>
	private const int maxCount_4x4 = 3;
	/// <summary>BlockのPixel(4x4)</summary>
	private const float blockSize_4x4 = 233f;
	/// <summary>iTweenの移動距離(4x4)</summary>
	private const float iTweenMoveDistance_4x4 = 1.15f;
	/// <summary>iTweenの移動判定(4x4)</summary>
	private const float iTweenMoveLimit_4x4 = 15f;

	/// <summary>列数(5x5)</summary>
	private const int maxCount_5x5 = 4;
	/// <summary>BlockのPixel(5x5)</summary>
	private const float blockSize_5x5 = 186f;
	/// <summary>iTweenの移動距離(5x5)</summary>
	private const float iTweenMoveDistance_5x5 = 0.92f;
	/// <summary>iTweenの移動判定(5x5)</summary>
	private const float iTweenMoveLimit_5x5 = 12f;
	/// <summary>列数</summary>
	private int maxCount;
	/// <summary>BlockのPixel</summary>
	[HideInInspector]
	public float blockSize;
	/// <summary>iTweenの移動距離</summary>
	[HideInInspector]
	public float iTweenMoveDistance;
	/// <summary>iTweenの移動判定</summary>
	[HideInInspector]
	public float iTweenMoveLimit;

	/// <summary>プレイ中のステージ情報</summary>
	[HideInInspector]
	public Stage nowStage;

	/// <summary>ステージ開始時のアニメの速度</summary>
	public float startBlockAnimeSpeed;
	/// <summary>クリア時のアニメの速度</summary>
	public float goalBallAnimeSpeed;

	/// <summary>ドラッグ処理のステータス</summary>
	private int dragState;

	/// <summary>ヒントを表示しているか</summary>
	[HideInInspector]
	public bool isHint;

	/// <summary>プレイ中のヒント情報</summary>
	[HideInInspector]
	public Hint nowHint;

	/// <summary>ドラッグ対象</summary>
	private Block targetBlock;

	/// <summary>ステージ上のBlockの配列</summary>
	[HideInInspector]
	public Block[] blockObjs;

	/// <summary>動いているか</summary>
	[HideInInspector]
	public bool isMoving;


	/// <summary>クリア時の玉の道</summary>
	private Vector3 [] ballPath;
	/// <summary>クリア時の玉の道の要素数</summary>
	private int numPath;
	/// <summary>ボールアニメーションの速度</summary>
	private float ballSpeed;


	// ドラッグ開始時の対象座標
	private float st_x;
	/// <summary>
	/// World position of the pressed block at drag start, restored by OnEndDrag when the drag ends
	/// without a committed move.
	/// </summary>
	private float st_y;

	// ドラッグ開始座標
	private float beginX;
	/// <summary>
	/// Screen position of the initial press; OnDrag compares the distance from it with
	/// iTweenMoveLimit to decide when a move is committed.
	/// </summary>
	private float beginY;
	// ドラッグ方向
	private string dir;
	/// <summary>
	/// dir is "x" or "y" and doubles as the iTween MoveBy hash key; dir2 is the step sign, +1 for
	/// right or up and -1 for left or down, added to the block's grid position.
	/// </summary>
	private int dir2;
	// 1つ前のドラッグ座標
	private float pre_deltaX;
	/// <summary>
	/// Press-relative delta already applied on the previous OnDrag call, so each call moves the
	/// block only by the change since then; reset to 0 in OnBeginDrag.
	/// </summary>
	private float pre_deltaY;

	/// <summary>
	/// OnDrag and _CompleteBallAnime call it without a null check, so it must be assigned before a
	/// move or a clear.
	/// </summary>
	public GameController gameCont;

	/// <summary>
	/// Board backgrounds that LoadStage puts on the parent Image for 4x4 and 5x5 fields.
	/// </summary>
	public Sprite sprite4x4;
	public Sprite sprite5x5;
	/// <summary>
	/// The ball's collider; LoadStage moves its object onto the start block, and the collider is
	/// enabled only while the clear animation runs.
	/// </summary>
	public BoxCollider2D ballObj;

	public Button replayButton;
	public Button hintButton;
	public Button pauseButton;


	// Use this for initialization
	void Start () {
	}

	/// <summary>
	/// Called by iTween when the slide tween from OnDrag finishes. Recomputing anchoredPosition
	/// from nowPosition with the LoadStage formula discards any leftover offset from
	/// finger-following plus the tween; on 4x4 (blockSize 233, maxCount 3) cell (3,0) lands at
	/// (349.5, -349.5).
	/// </summary>
	public void AnimationEnd () {
		// 座標の差を補正
		targetBlock.rectTransform.anchoredPosition = new Vector3(blockSize * targetBlock.nowPosition.x - blockSize*0.5f*maxCount, blockSize * (targetBlock.nowPosition.y - maxCount) + blockSize*0.5f*maxCount);
		// オブジェクトの位置を書き換え
		targetBlock.name =  targetBlock.nowPosition.x+","+targetBlock.nowPosition.y;

		// CheckGoal runs after every completed move and refills StarHitter.thisGameCount, which
		// the analytics call reads. A solved board turns off raycasts on every movable block so no
		// further drag can start.
		if (CheckGoal() && gameCont != null) {

			GameObject[] objs = GameObject.FindGameObjectsWithTag ("MovableBlock");
			for (int i = 0; i < objs.Length; i++) {
				Image block = objs [i].GetComponent<Image> ();
				block.raycastTarget = false;

			}

			AnalyticsManager.ClearStage ((LevelController.now + 1), StageController.now + 1, gameCont.moveCount, StarHitter.thisGameCount, gameCont.resetCount, Time.time - gameCont.startTime);

			StarHitter.starIndex = 0;

			gameCont.CompleteGoal ();

		}


		// Cleared only here; OnDrag sets it as soon as it handles a drag on a movable block.
		isMoving = false;
	}

	/// <summary>
	/// 対象をドラッグ中
	/// </summary>
	public void OnDrag (PointerEventData eventData) {

		// Only state 1, a movable block picked and no move yet committed, is handled, so one drag
		// moves a block at most one cell.
		if (dragState == 1) { // 動いているとみなす

			isMoving = true;

			// deltaX and deltaY are measured from the press point and choose axis and sign; difX
			// and difY are measured from the raycast screen point and checked against the
			// threshold below.
			float deltaX = eventData.position.x - eventData.pressPosition.x;
			float deltaY = eventData.position.y - eventData.pressPosition.y;

			float difX = eventData.position.x - beginX;
			float difY = eventData.position.y - beginY;

			// The axis with the larger squared delta wins and ties go to y; a delta of (-30, 10)
			// gives dir "x" and dir2 -1, a move to the left.
			dir = deltaX * deltaX > deltaY * deltaY ? "x" : "y";
			dir2 = dir == "x" && deltaX < 0 || dir == "y" && deltaY < 0 ? -1 : 1;

			// 次に移動する座標が空いているか
			Vector2 checkBlockPosition = new Vector2 (targetBlock.nowPosition.x, targetBlock.nowPosition.y);
			MoveDirection direction;
			if (dir == "x") {
				checkBlockPosition.x += dir2;
				direction = (dir2 > 0) ? MoveDirection.Right : MoveDirection.Left;
			} else {
				checkBlockPosition.y += dir2;
				direction = (dir2 > 0) ? MoveDirection.Top : MoveDirection.Bottom;
			}

			// A drag toward an occupied cell or off the board is ignored for this event, but
			// dragState stays 1, so later events of the same drag can still pick another
			// direction.
			foreach (Block block in blockObjs) {
				if (block != null && block.nowPosition == checkBlockPosition) {
					return;
				}
			}

			// ステージ外がは動けない
			if (checkBlockPosition.x < 0 || checkBlockPosition.x >= nowStage.fieldSize || checkBlockPosition.y < 0 || checkBlockPosition.y >= nowStage.fieldSize)
				return;

			// Below the threshold the block only follows the finger along the axis. Once the
			// distance reaches iTweenMoveLimit (15 px on 4x4, 12 on 5x5), nowPosition is updated
			// first, and the tween plus AnimationEnd finish the move.
			if (dir == "x") {
				if (difX * difX < iTweenMoveLimit * iTweenMoveLimit) {
					targetBlock.rectTransform.anchoredPosition = new Vector3 (targetBlock.rectTransform.anchoredPosition.x + deltaX - pre_deltaX, targetBlock.rectTransform.anchoredPosition.y);
					pre_deltaX = deltaX;
					return;
				} else {
					targetBlock.nowPosition.x += dir2;
				}
			} else {
				if (difY * difY < iTweenMoveLimit * iTweenMoveLimit) {
					targetBlock.rectTransform.anchoredPosition = new Vector3 (targetBlock.rectTransform.anchoredPosition.x, targetBlock.rectTransform.anchoredPosition.y + deltaY - pre_deltaY);
					pre_deltaY = deltaY;
					return;
				} else {
					targetBlock.nowPosition.y += dir2;
				}
			}

			// iTween takes the axis key from dir and moves by iTweenMoveDistance times the sign,
			// then calls AnimationEnd on this object.
			Hashtable hash = new Hashtable();
			hash.Add(dir, iTweenMoveDistance * dir2);
			hash.Add("time", iTweenMoveTime);
			hash.Add("easeType", "easeInCirc");
			hash.Add("oncomplete", "AnimationEnd");
			hash.Add("oncompletetarget", this.gameObject);
			iTween.MoveBy(targetBlock.gameObject,hash);

			// State 2 blocks further moves until the next OnBeginDrag and tells OnEndDrag not to
			// restore the start position.
			dragState = 2;
			SoundController.PlaySE (SEtype.Slide);

			gameCont.moveCount++;

		} else {
		}
	}

	/// <summary>
	/// ドラッグを開始したオブジェクト
	/// </summary>
	public void OnBeginDrag(PointerEventData eventData) {

		// Only objects tagged MovableBlock start a drag; for anything else dragState is left
		// unchanged and targetBlock keeps its previous value.
		GameObject dragObj = eventData.pointerPressRaycast.gameObject;

		if (!dragObj.CompareTag("MovableBlock")) {
			return;
		}
		targetBlock = dragObj.GetComponent<Block>();

		st_x = dragObj.transform.position.x;
		st_y = dragObj.transform.position.y;

		this.beginX = eventData.pointerPressRaycast.screenPosition.x;
		this.beginY = eventData.pointerPressRaycast.screenPosition.y;

		pre_deltaX = 0;
		pre_deltaY = 0;

		dragState = 1;
	}

	/// <summary>
	/// ドラッグが終了したオブジェクト
	/// </summary>
	public void OnEndDrag (PointerEventData eventData) {
		// Without a committed move the pressed object returns to its world position from
		// OnBeginDrag, with z forced to 0; after a move the tween and AnimationEnd own its
		// position.
		if (dragState != 2) { // 移動終わった時点の座標に置く
			eventData.pointerPressRaycast.gameObject.transform.position = new Vector3(st_x, st_y, 0);
		}
		dragState = 0;
	}

	/// <summary>
	/// ステージを読み込む
	/// </summary>
	public void LoadStage(Stage stage) {

		// Only 4x4 and 5x5 fields are handled; any other size returns before the board is touched.
		// maxCount is the last column or row index, fieldSize - 1.
		if (stage.fieldSize == 4) {
			maxCount = maxCount_4x4;
			blockSize = blockSize_4x4;
			iTweenMoveDistance = iTweenMoveDistance_4x4;
			iTweenMoveLimit = iTweenMoveLimit_4x4;
			transform.parent.GetComponent<Image> ().sprite = sprite4x4;
		} else if (stage.fieldSize == 5) {
			maxCount = maxCount_5x5;
			blockSize = blockSize_5x5;
			iTweenMoveDistance = iTweenMoveDistance_5x5;
			iTweenMoveLimit = iTweenMoveLimit_5x5;
			transform.parent.GetComponent<Image> ().sprite = sprite5x5;
		} else {
			return;
		}

		// 確保
		blockObjs = new Block[stage.fieldSize * stage.fieldSize];

		// ステージ情報を記録しておく
		nowStage = stage;

		// 全て消す
		foreach (Transform child in transform) {
			// Destroy takes effect at the end of the frame, so the old blocks are still children
			// while the new ones are added.
			Destroy (child.gameObject);
		}

		int nowRow = 0;
		int nowCol = 0;
		// nowCol advances for every cell and wraps after maxCount, so index i maps to (i %
		// fieldSize, i / fieldSize); cells holding 0 stay null in blockObjs.
		for (int i = 0; i < stage.field.Length; i++) {
			if (stage.field [i] > 0) {
				// Each positive field value names a prefab loaded from Resources under Blocks.
				GameObject blockObj = Instantiate (Resources.Load ("Blocks/" + stage.field [i])) as GameObject;
				blockObj.transform.SetParent(this.transform);
				Image img = blockObj.GetComponent<Image> ();
				img.raycastTarget = false; // 以下書き換え設定なければタッチされない

				blockObj.name = nowCol + "," + nowRow;

				RectTransform rect = blockObj.GetComponent<RectTransform> ();
				// Blocks start at zero scale and are grown by StageLoadAnimtion; only the start
				// block gets full size at once below.
				rect.localScale = Vector3.zero;

				// Centres the grid on the parent: on 5x5 (blockSize 186, maxCount 4) col 0 gives x
				// = -372, row 0 gives y = -372 and row 4 gives y = 372.
				rect.anchoredPosition = new Vector3 (blockSize * nowCol - blockSize * 0.5f * maxCount, blockSize * (nowRow - maxCount) + blockSize * 0.5f * maxCount);

				Block blockStatus = blockObj.GetComponent<Block>();
				blockStatus.nowPosition = new Vector2 (nowCol, nowRow);
				blockStatus.rectTransform = rect;

				int[] noItemColors = new int[]
				{ 0,  1,  2,  3,  7,  8,  9, 10, 11,
					12, 13, 15, 16, 17, 18};
				if (blockStatus.type == BlockType.Start) { // スタートブロック
					// The start block's colour index is drawn at random from the listed indices
					// into ColorList.LevelColor and kept in ColorList.CurIndex.
					ColorList.CurIndex = noItemColors [Random.Range (0, noItemColors.Length)];
					blockObj.GetComponent<Image> ().color = ColorList.LevelColor [ColorList.CurIndex];

					// ボールの初期位置
					ballObj.transform.position = blockObj.transform.position;

					rect.localScale = Vector3.one * iTweenMoveDistance;

				}

				// A star is shown when the flat field index appears in starPosition; CheckGoal
				// counts the active stars on the solved path.
				foreach (int starPos in stage.starPosition) {
					if (starPos == i) {
						blockStatus.star.gameObject.SetActive (true);
					}
				}

				blockObjs [i] = blockStatus;
			}
			nowCol++;

			if (nowCol > maxCount) {
				nowCol = 0;
				nowRow++;
			}
		}

		// The ball is drawn larger on 4x4, with the same 1.25 factor StartBallAnime applies to its
		// speed there.
		if(maxCount==maxCount_4x4){
			ballObj.transform.localScale = new Vector2 (1.25f, 1.25f);
		}else{
			ballObj.transform.localScale = new Vector2 (1f, 1f);
		}

		ballObj.gameObject.SetActive (true);


		// ブロックのロードアニメーション処理
		StartCoroutine (StageLoadAnimtion ());

	}

	/// <summary>
	/// ステージ読み込み時のアニメーション
	/// </summary>
	private IEnumerator StageLoadAnimtion () {

		// アニメーション用
		int id = maxCount * (maxCount + 1);
		// Scales blocks in along 2*maxCount+1 diagonals from the top-left cell toward the
		// bottom-right, one every startBlockAnimeSpeed/2. Subtracting maxCount+2 moves one row
		// down and one column left. On 4x4, id starts at 12, cell (0,3); the fourth pass covers
		// 15, 10, 5, 0, and later passes cover 11, 6, 1, then 7, 2, then 3.
		for (int i = 0; i < maxCount * 2 + 1; i++) {
			if (i <= maxCount) {
				for (int j = 0; j <= i; j++) {

					if (blockObjs [id - j * (maxCount + 2)] != null) {
						iTween.ScaleTo (blockObjs [id - j * (maxCount + 2)].gameObject, iTween.Hash (
							"x", iTweenMoveDistance,
							"y", iTweenMoveDistance,
							"z", iTweenMoveDistance,
							"time", startBlockAnimeSpeed,
							"easetype", iTween.EaseType.linear
						));
					}
				}
				id++;
			} else {
				// After the upper-left half, id is one past maxCount*(maxCount+2) and is reset to
				// the right-column cell one row below the top, 11 on 4x4. Each later pass
				// subtracts maxCount+1 to go one row down, and indices below 1 are skipped.
				if (id == maxCount * (maxCount + 2) + 1)
					id = maxCount * (maxCount + 1) - 1;

				for (int j = maxCount; j > 0; j--) {
					if (id - (maxCount + 2) * (maxCount - j) > 0 && blockObjs [id - (maxCount + 2) * (maxCount - j)] != null) {
						iTween.ScaleTo (blockObjs [id - (maxCount + 2) * (maxCount - j)].gameObject, iTween.Hash (
							"x", iTweenMoveDistance,
							"y", iTweenMoveDistance,
							"z", iTweenMoveDistance,
							"time", startBlockAnimeSpeed,
							"easetype", iTween.EaseType.linear
						));
					}
				}
				id -= (maxCount + 1);
			}
			yield return new WaitForSeconds (startBlockAnimeSpeed / 2);
		}

		// StageLoadCompleteに知らせる
		if (gameCont != null) {
			// Called after the last diagonal's half-length wait, while that diagonal's tween is
			// still running.
			gameCont.CompleteLoadStage ();
		}
	}

	// ステージのブロック全てを最初に戻す
	public void ResetStage () {

		// ステージ情報の初期化
		int nowRow = 0;
		int nowCol = 0;
		// Puts each block back on the cell its field index gives, with the same walk and formula
		// as LoadStage. blockObjs must come from LoadStage for this same nowStage, since every
		// positive entry is dereferenced; scale, stars and colours are left as they are.
		for (int i = 0; i < this.nowStage.field.Length; i++) {
			if (nowStage.field [i] > 0) {
				Block blockObj = blockObjs [i];

				blockObj.nowPosition = new Vector2 (nowCol, nowRow);

				blockObj.name = nowCol + "," + nowRow;

				RectTransform rect = blockObj.GetComponent<RectTransform> ();

				rect.anchoredPosition = new Vector3 (blockSize * nowCol - blockSize * 0.5f * maxCount, blockSize * (nowRow - maxCount) + blockSize * 0.5f * maxCount);
			}
			nowCol++;

			if (nowCol > maxCount) {
				nowCol = 0;
				nowRow++;
			}
		}
	}

	/// <summary>
	/// ゴールしているか
	/// </summary>
	private bool CheckGoal () {

		bool result = false;



		bool continueAnalysis = true;


		// Visited flags are cleared first; the walk sets them again, and _CompleteBallAnime later
		// flings every block left unflagged.
		foreach (Block block in blockObjs) {
			if (block != null)
				block.isAlredySet = false;
		}


		List<Vector3> paths = new List<Vector3> ();
		Vector2 checkPath = Vector2.zero;

		Block nowBlock;

		// スタート位置の設定
		nowBlock = blockObjs [nowStage.answers [0].position];
		// blockObjs keeps each block at its load-time index even after it moves, so
		// answers[0].position selects the block loaded there, wherever it is now.
		nowBlock.isAlredySet = true;

		// prevDir names the side the walk entered the current block through: 0 top, 1 right, 2
		// bottom, 3 left. For the start block it is set opposite its first opening in top, right,
		// bottom, left order, so that opening is not excluded.
		int prevDir = nowBlock.isPathTop ? 2 : nowBlock.isPathRight ? 3 : nowBlock.isPathBottom ? 0 : 1;
		SearchPath (paths, nowBlock);
		StarHitter.thisGameCount = 0;


		// Each pass picks the first open side, in top, right, bottom, left order, that is not the
		// entry side and stays on the board, then looks for a block in that cell with an opening
		// facing back. Without a match the walk ends unsolved; reaching a Goal block ends it
		// solved.
		while (continueAnalysis) {


			checkPath = new Vector2(nowBlock.nowPosition.x, nowBlock.nowPosition.y);
			continueAnalysis = false;

			// 上正解
			if (nowBlock.isPathTop && prevDir != 0 && nowBlock.nowPosition.y < nowStage.fieldSize - 1) {
				// Moving up enters the next block through its bottom, so prevDir becomes 2; the
				// other branches follow the same rule.
				checkPath.y += 1;
				prevDir = 2;
			} else if (nowBlock.isPathRight && prevDir != 1 && nowBlock.nowPosition.x < nowStage.fieldSize - 1) {
				checkPath.x += 1;
				prevDir = 3;
			} else if (nowBlock.isPathBottom && prevDir != 2 && nowBlock.nowPosition.y != 0) {
				checkPath.y -= 1;
				prevDir = 0;
			} else if (nowBlock.isPathLeft && prevDir != 3 && nowBlock.nowPosition.x != 0) {
				checkPath.x -= 1;
				prevDir = 1;
			}

			// If no exit was chosen, checkPath still equals nowBlock's own cell, which the block
			// != nowBlock test rejects.
			foreach (Block block in blockObjs) {
				if (block != null && block.nowPosition == checkPath && block != nowBlock) {
					if ((block.isPathTop && prevDir == 0) ||
						(block.isPathRight && prevDir == 1) ||
						(block.isPathBottom && prevDir == 2) ||
						(block.isPathLeft && prevDir == 3)) {
						nowBlock = block;
						SearchPath (paths, nowBlock);
						block.isAlredySet = true;
						continueAnalysis = true;
						// Stars count only on blocks reached after the start, and only while their
						// star object is active.
						if (block.star != null) {
							if (block.star.gameObject.activeInHierarchy) {
								StarHitter.thisGameCount++;
							}
						}

						if (nowBlock.type == BlockType.Goal) {
							continueAnalysis = false;
							result = true;
						}
					}
				}
			}
			Debug.Log("star(" + StarHitter.thisGameCount + ")");
		}

		// ゴールならボールの移動に使う経路を保存
		if (result) {
			// The route starts at the start block's point and adds one point per block reached; it
			// is kept only on success, so a failed check leaves the previous route in place.
			ballPath = paths.ToArray ();
		}

		return result;
	}

	/// <summary>
	/// Adds the block's world position to the route, or for a corner block with one vertical and
	/// one horizontal opening its star's position, so the ball turns at that point; corner blocks
	/// therefore need a star object.
	/// </summary>
	private void SearchPath (List<Vector3> paths , Block nowBlock) {

		// 曲がり角ならスターの位置に補正
		Vector3 p = nowBlock.transform.position;
		if (nowBlock.isPathTop && nowBlock.isPathLeft || nowBlock.isPathTop && nowBlock.isPathRight || nowBlock.isPathBottom && nowBlock.isPathLeft || nowBlock.isPathBottom && nowBlock.isPathRight) {
			p = nowBlock.star.transform.position;
		}
		paths.Add (p);
	}

	/// <summary>
	/// クリアアニメーション開始
	/// </summary>
	public void StartBallAnime () {

		// Hint objects are destroyed before the ball starts; the ball follows ballPath, so
		// CheckGoal must have succeeded first.
		GameObject[] hintBlocks = GameObject.FindGameObjectsWithTag ("Hint");
		for (int i = 0; i < hintBlocks.Length; i++) {
			DestroyObject(hintBlocks [i]);
		}

		ballObj.enabled = true;
		if (maxCount == maxCount_4x4) {
			ballSpeed = goalBallAnimeSpeed * 1.25f;
		} else {
			ballSpeed = goalBallAnimeSpeed;
		}
		iTween.MoveTo (ballObj.gameObject, iTween.Hash (
			"path", this.ballPath,
			"speed", ballSpeed,
			"easetype", iTween.EaseType.linear,
			"oncomplete", "CompleteBallAnime",
			"oncompletetarget", this.gameObject
		));

		SoundController.PlaySE (SEtype.Roll);
	}

	/// <summary>
	/// 経路の1区間分ボールを移動する
	/// </summary>
	private void movePath(int index) {

		// Vector3配列に格納された地点から出力を切り出し
		Vector3 [] moveingpath = new Vector3[2];
		moveingpath [0] = ballPath[index];
		moveingpath [1] = ballPath[index+1];

		// 作成した配列の分だけMoveToする
		if(index != numPath - 2){
			iTween.MoveTo (ballObj.gameObject, iTween.Hash (
				"path", moveingpath,
				"speed", ballSpeed,
				"easetype", iTween.EaseType.linear,
				"oncomplete", "movePath",
				"oncompleteparams", index+1,
				"oncompletetarget", this.gameObject
			));
		}else{
			iTween.MoveTo (ballObj.gameObject, iTween.Hash (
				"path", moveingpath,
				"speed", ballSpeed,
				"easetype", iTween.EaseType.linear,
				"oncomplete", "CompleteBallAnime",
				"oncompletetarget", this.gameObject
			));
		}
	}

	/// <summary>
	/// ボールのアニメーション完了
	/// </summary>
	public void CompleteBallAnime () {
		// Called by iTween when the ball reaches the end of ballPath.
		ballObj.enabled = false;
		StartCoroutine (_CompleteBallAnime());
	}

	/// <summary>
	/// 経路外のブロックを飛ばしてクリアダイアログを開く
	/// </summary>
	private IEnumerator _CompleteBallAnime () {

		// 回転演出
		SoundController.StopSE (SEtype.Roll);
		SoundController.PlaySE (SEtype.Burst);

		int count = 0;

		int direction = 1;
		// Every block not flagged by the last CheckGoal walk flies off; direction flips per block
		// so they alternate right and left, and min adds a random 0 to 1 of extra height.
		foreach (Block block in blockObjs) {
			if (block != null && !block.isAlredySet) {
				count++;

				Vector3[] tweenParth = new Vector3[2];
				Vector3[] setupParth = new Vector3[2];

				float pos_x = block.transform.position.x;
				float pos_y = block.transform.position.y;

				float min = Random.value;

				tweenParth[0].x = pos_x;
				tweenParth[0].y = pos_y;

				tweenParth[1].x = pos_x + 0.3f * direction;
				tweenParth[1].y = pos_y + 0.3f + min;

				setupParth[0].x = pos_x + 0.3f * direction;
				setupParth[0].y = pos_y + 0.3f + min;

				setupParth[1].x = setupParth[0].x + 0.3f * direction;
				setupParth[1].y = setupParth[0].y - 10;

				// Moving the block to the ball's parent as its last sibling draws it above the
				// board while it flies.
				block.transform.SetParent(ballObj.transform.parent.transform);
				block.transform.SetAsLastSibling ();

				// The first tween lifts the block 1.7+min up and 1.2 sideways over 0.25 s; the
				// second starts after that 0.25 s delay and drops it far below while drifting 8
				// times further sideways, and the rotation spins it a full turn every 0.6 s.
				iTween.MoveTo (block.gameObject, iTween.Hash ("x", pos_x + 1.2f * direction, "y", pos_y + 1.7f + min, "time", 0.25f,"easetype",iTween.EaseType.easeOutQuad));
				iTween.MoveTo (block.gameObject, iTween.Hash ("x", pos_x + 1.2f * direction * 8, "y", pos_y - (1.7f+min)*iTweenMoveLimit_4x4, "time", 1.1f,"delay",0.25f, "easetype", iTween.EaseType.easeInQuad));
				iTween.RotateAdd (block.gameObject, iTween.Hash ("z", 360, "time", 0.6f, "islocal", false, "looptype", iTween.LoopType.loop,"easetype",iTween.EaseType.linear));

				direction *= -1;
			}
		}

		// 1.35 s is the 0.25 s lift plus the 1.1 s fall, so the dialog opens once the last block
		// has landed; with nothing to fling only one frame passes.
		if (count == 0) {
			yield return 0;
		} else {
			yield return new WaitForSeconds (1.35f);
		}

		gameCont.OpenClearDialog ();
	}
}
