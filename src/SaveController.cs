/*
 * Holds the player's save data in static fields. Initialize loads the current save and an older
 * one, and Awake merges them so that progress only grows; Save writes the current one back.
 * Initialize must run before Awake, which reads both.
 */
using UnityEngine;
using System.Collections.Generic;

public class SaveController : MonoBehaviour
{
	public static Player player;
	public static Player playerOld;

	// このクラス用カスタム関数
	public static void Initialize ()
	{
		player = SaveData.GetClass<Player> ("player", new Player ());		
		playerOld = SaveDataOld.GetClass<Player>("player", new Player());
	}


	[SerializeField]
	public class Player
	{
		public List<bool> levelOpen;
		public List<int> stars;
		public bool isReview;
		public bool isSoundOn;

		public bool isRemoveAd;

		public string appVersion;

		public Dictionary<string,bool> achievements = new Dictionary<string, bool>();

		public int dailyBonusCurrentDay;
		public string dailyBonusGetDate;

		public int hintNum = -1;
		public long niceCheckTime;

		/// <summary>
		/// A new save opens only the first of 20 levels and turns sound on. Its 2000 star slots
		/// start at -1, which counts as not cleared.
		/// </summary>
		public Player ()
		{
			levelOpen = new List<bool> ();
			for (int i = 0; i < 20; i++) {
				if (i == 0) {
					levelOpen.Add (true);
				} else {
					levelOpen.Add (false);
				}
			}

			//星
			stars = new List<int> ();

			for (int i = 0; i < 2000; i++) {
				if (i != 0 && i < 1) {
					stars.Add (3);
				} else {
					stars.Add (-1);
				}
			}
			isSoundOn = true;
		}
	}
							


	void Awake ()
	{

		// レビューのみ後退不可に
		if( player.isReview || playerOld.isReview ){
			player.isReview = true;
		}else{
			player.isReview = false;
		}

        for (int i = 0; i < 20; i++) {
            if (player.levelOpen[i] || playerOld.levelOpen [i]) {
                player.levelOpen[i] = true;
            } else {
                player.levelOpen[i] = false;
            }
        }

		// 星のうち大きすぎる方を採用（レベル8突破してても新規にデフォルトデータ入った時）
		for (int i = 0; i < 2000; i++) {
			if( player.stars [i] < playerOld.stars [i] ){
				player.stars [i] = playerOld.stars [i];
			}
		}
		
		// -1 marks a save that never got the starting hints. Setting it to 0 at once stops a later
		// Awake from scheduling a second grant; the remote value, 10 if unset, is added a second
		// later.
		if (player.hintNum == -1) {
			player.hintNum = 0;
            LeanTween.delayedCall(1f, () => {
               player.hintNum += RemoteSettings.GetInt("hint_first_num", 10);
                Save();
            });
		}
	}

	// このクラス用カスタム関数
	public static void Save ()
	{
		SaveData.SetClass<Player> ("player", player);
		SaveData.Save ();
	}
}
