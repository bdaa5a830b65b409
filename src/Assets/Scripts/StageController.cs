/*
 * Builds the stage-select screen for the current level: 100 stage buttons coloured by saved
 * results, and a header with the level number and its star total out of 300. Stage i of the level
 * lives at SaveController.player.stars[LevelController.now*100 + i], where -1 means not cleared.
 * Pressing a button repeats Init's unlock test, stores the stage in the static now and loads the
 * Game scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class StageController : MonoBehaviour
{
	public GameObject stageObj;
	
	//ステージ画面の上画像、レベルstring、星の合計
	public Image headerImg;
	public Text  levelTxt;
	public Text  totalStarTxt;
	public Image allCompleteTrophyImg;
	
	//ステージボタンとその親
	public GameObject stageBtnObj;
	public Transform  stageBtnParent;
	//ステージ番号の文字色
	public Color notryTextColor;
	
	//真ん中らへんにある画像を変更するために
	public Sprite[] starSprites;
	
	//ロック状態の色と画像
	Color lockColor;
	Sprite lockSprite;

	#region Unity methods
	void Start ()
	{
	}

	public void Init ()
	{
		AnalyticsManager.ViewScreen("StageSelect-" + (LevelController.now+1));
		
		headerImg.color = ColorList.LevelColor [LevelController.now];
		levelTxt.text = "Level " + (LevelController.now + 1);
		int totalStar = 0;
		// Only positive entries are added, so -1 does not lower the total; for now = 1 this sums
		// stars[100] through stars[199].
		for (int i = LevelController.now*100; i < LevelController.now*100+100; i++) {
			if (SaveController.player.stars [i] > 0) {
				totalStar += SaveController.player.stars [i];
			}
		}
		totalStarTxt.text = totalStar + "/300";
		allCompleteTrophyImg.enabled = (totalStar == 300);
		
		//まだStage作ってなかったら作る
		for (int i = 0; i < 100; i++) {
			GameObject obj;
			// Existing buttons are reused once the parent holds exactly 100, so Init can run
			// again, for example after the debug clears, without duplicating them.
			if (stageBtnParent.childCount == 100) {
				obj = stageBtnParent.GetChild (i).gameObject;
			} else {
				obj = GameObject.Instantiate (stageBtnObj);
				obj.name = (i + 1).ToString ();
				obj.transform.SetParent (stageBtnParent);
				obj.transform.localScale = Vector3.one;

				// The first created button's untouched colour and stage sprite become the locked
				// look, captured before any styling is applied.
				if (lockSprite == null) {
					lockColor = obj.GetComponent<Image>().color;
					lockSprite = obj.transform.Find("StageImage").GetComponent<Image>().sprite;
				}
			}
			
			//ヒントステージのバッジ表示
			GameObject badgeObj = obj.transform.Find ("HintStageBadgeImage").gameObject;
			// The badge shows only while a hint stage is uncleared; IsHintStage takes the 1-based
			// stage number.
			if (HintStage.IsHintStage (i + 1) && SaveController.player.stars [LevelController.now * 100 + i] == -1) {
				badgeObj.SetActive (true);
			} else {
				badgeObj.SetActive (false);
			}
			
			obj.transform.Find ("StageText").GetComponent<Text> ().text = (i + 1).ToString ();
			
			// A stage is open if it is among the first three or any of the three before it is
			// cleared. For example, with only i = 4 cleared, i = 5, 6 and 7 open but i = 8 stays
			// locked.
			if (
				i == 0 || i == 1 || i == 2 ||
				SaveController.player.stars [LevelController.now * 100 + i - 1] > -1 || 
				(i >= 2 && SaveController.player.stars [LevelController.now * 100 + i - 2] > -1) || 
				(i >= 3 && SaveController.player.stars [LevelController.now * 100 + i - 3] > -1)) {
				
				//Historyが-1だったら挑戦可能で，
				if (SaveController.player.stars [LevelController.now * 100 + i] == -1) {
					obj.GetComponent<Image> ().color = Color.white;
					obj.GetComponentInChildren<Text> ().color = notryTextColor;
					obj.transform.Find ("StageImage").GetComponent<Image> ().sprite = starSprites [0];
				}
				//1以上だったらクリア状態
				else {
					obj.GetComponent<Image> ().color = ColorList.LevelColor [LevelController.now];
					obj.GetComponentInChildren<Text> ().color = Color.white;
					// The stored star count indexes starSprites directly.
					obj.transform.Find ("StageImage").GetComponent<Image> ().sprite = starSprites [SaveController.player.stars [LevelController.now * 100 + i]];
				}
			}
			//ロックだったら
			else {
				obj.GetComponent<Image> ().color = lockColor;
				obj.GetComponentInChildren<Text> ().color = Color.white;
				obj.transform.Find ("StageImage").GetComponent<Image> ().sprite = lockSprite;
			}
		}
		
		stageObj.SetActive (true);
		
		//一番上に
		stageBtnParent.parent.GetComponent<ScrollRect> ().verticalNormalizedPosition = 1.0f;
	}

	//値を常に盗んで行けるように
	public static int now = 0;

	public void PushStageSelectBtn (GameObject obj)
	{
		// Init names each button with its 1-based number, so parsing the name gives the stage
		// index back.
		int num = int.Parse (obj.name) - 1;
		
		// Same unlock rule as Init, so pressing a locked button does nothing.
		if (num == 0 || num == 1 || num == 2 ||
		    SaveController.player.stars [LevelController.now * 100 + num - 1] > -1 || 
		    (num >= 2 && SaveController.player.stars [LevelController.now * 100 + num - 2] > -1) || 
		    (num >= 3 && SaveController.player.stars [LevelController.now * 100 + num - 3] > -1)) {
			StageController.now = num;
			Fade.LoadScene ("Game");
		} else {
		}
	}

	#region DEBUG

	public void Debug_ClearStage1 ()
	{
		// Only the first uncleared stage gets 3 stars.
		for (int i = 0; i < 100; i++) {
			if (SaveController.player.stars [LevelController.now * 100 + i] == -1) {
				SaveController.player.stars [LevelController.now * 100 + i] = 3;
				break;
			}
		}
		
		// Once the level's cleared stars reach 100, the next level opens and its button is
		// refreshed; now < 19 stops this at the twentieth level.
		int sum = 0;
		for (int i = LevelController.now*100; i < LevelController.now*100+100; i++) {
			sum += Mathf.Max (SaveController.player.stars [i], 0);
		}
		
		//ある程度進んだら
		if (sum >= 100 && LevelController.now < 19 && SaveController.player.levelOpen[LevelController.now+1] == false) {
			//開ける
			SaveController.player.levelOpen[LevelController.now+1] = true;
			
			FindObjectOfType<LevelController>().UpdateLevelButton(LevelController.now+1);
		}
		
		SaveController.Save ();
		// Rebuilds the grid so the new clears show at once.
		Init ();
	}

	public void Debug_ClearStage10 ()
	{
		int x = 0;
		// x counts the stages changed, stopping after ten, or earlier if fewer remain.
		for (int i = 0; i < 100; i++) {
			if (SaveController.player.stars [LevelController.now * 100 + i] == -1) {
				SaveController.player.stars [LevelController.now * 100 + i] = 3;
				
				if (++x == 10) {
					break;
				}
			}
		}
		
		int sum = 0;
		for (int i = LevelController.now*100; i < LevelController.now*100+100; i++) {
			sum += Mathf.Max (SaveController.player.stars [i], 0);
		}
		
		//ある程度進んだら
		if (sum >= 100 && LevelController.now < 19 && SaveController.player.levelOpen[LevelController.now+1] == false) {
			//開ける
			SaveController.player.levelOpen[LevelController.now+1] = true;
			
			FindObjectOfType<LevelController>().UpdateLevelButton(LevelController.now+1);
		}
		
		SaveController.Save ();
		Init ();
	}
	#endregion
	#endregion
}
