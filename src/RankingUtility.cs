/*
 * Wraps Unity's Social API over Google Play Games for sign-in, leaderboard scores and
 * achievements. ReportProgress spawns a temporary object whose coroutine counts cleared stages in
 * the saved star list. It sends per-level and overall progress through reportProgress, which maps
 * each key through GPGSIds and records finished achievements in the save data.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using System.Reflection;
using System;
using System.Collections;

public static class RankingUtility {
	
	public const string IOS_LEADERBOARD_ID = "Roll_GetStars";

	public static void Auth(System.Action<bool> callBack = null){
		// Runs only when not already signed in, and activates PlayGamesPlatform first so that
		// Social calls go through it.
		if( !Social.localUser.authenticated ){
			PlayGamesPlatform.Activate();
			
			if( callBack == null ){
				callBack = (bool success) => {
					Debug.Log( success ? "認証成功" : "認証失敗" );
				};
			}
			Social.localUser.Authenticate(callBack);
		}
	}

	public static void ShowLeaderboardUI()
	{
		Social.ShowLeaderboardUI ();
	}

	public static void ReportScore( long score, System.Action<bool> callBack = null )
	{
		string id = IOS_LEADERBOARD_ID;
		
		if (Application.platform == RuntimePlatform.Android) {
			id = "YOUR_ANDROID_LEADERBOARD_ID";
		}

		if( callBack == null ){
			callBack = (bool success) => {
				Debug.Log( success ? "スコア送信成功" : "スコア送信失敗" );
			};
		}
		Social.ReportScore( score, id, callBack );
	}

	public static void ShowAchievementsUI()
	{
		Social.ShowAchievementsUI ();
	}

	public static void ReportProgress()
	{
		var go = new GameObject ("~ReportProgress");
		go.AddComponent<ReportBehaviour> ();
	}

	/// <summary>
	/// Builds a GPGSIds field name. For level 3: stage 1 gives achievement_clear_lv3_first_stage,
	/// 100 gives achievement_clear_all_lv3_stages, and 10 gives achievement_clear_lv3_10_stages.
	/// </summary>
	private static string getAchievementKey( int level, int stage )
	{
		if (stage == 1) {
			return "achievement_clear_lv" + level + "_first_stage";
		}else if (stage == 100) {
			return "achievement_clear_all_lv" + level + "_stages";
		} else {
			return "achievement_clear_lv" + level +"_" + stage + "_stages";
		}
	}
	
	private static void reportProgress( string achievementKey, float percent, System.Action<bool> callBack = null )
	{
		
		percent = Mathf.Min (percent, 100);

		// The key arrives as a GPGSIds field name and is replaced by that static field's value
		// through reflection, so it must match a field exactly.
		var type = typeof( GPGSIds );
		var field = type.GetField(achievementKey);

		achievementKey = (string)field.GetValue(type);

		if (SaveController.player.achievements.ContainsKey (achievementKey)
			&& SaveController.player.achievements [achievementKey]) {
			Debug.Log ("Achievement already achieved : " + achievementKey);
			if( callBack != null ){
				callBack( true );
			}
			return;
		}

		System.Action<bool> reportCallBack = (bool result) => {
			if( callBack != null ){
				callBack( result );
			}
			Debug.Log ("Achievement Sended : " + achievementKey + " : " + result.ToString());

			// Only a successful report at 100 percent is remembered, so partial progress is sent
			// again on the next run.
			if (result && percent >= 100) {
				SaveController.player.achievements [achievementKey] = true;
			}
		};

		Social.ReportProgress (achievementKey, percent, reportCallBack );
	}

	public class ReportBehaviour : MonoBehaviour
	{
		void Awake()
		{
			DontDestroyOnLoad( gameObject );
		}
	
		void Start()
		{
			StartCoroutine( report () );
		}

		private IEnumerator report()
		{
			var levelNum = 20;
			var stageNum = 100;

			int clearCountAll = 0;

			for (int l = 0; l < levelNum; l++) {
				var clearCount = 0;
				for (int stage = 0; stage < stageNum; stage++) {
					// Stars are stored 100 per level. A value above 0 counts as cleared, while the
					// default -1 does not.
					if(SaveController.player.stars [l * stageNum + stage] > 0){
						clearCount++;
						clearCountAll++;
					}
				}
				var level = (l + 1);

				if (clearCount > 0) {
					RankingUtility.reportProgress (getAchievementKey (level,   1), 100, null);
					// With 25 cleared stages this reports: first stage 100, ten stages 100 after
					// capping, fifty stages 50, and all stages 25, since out of 100 stages the
					// count equals the percentage.
					RankingUtility.reportProgress (getAchievementKey (level,  10), Mathf.Min (clearCount / 10.0f * 100, 100), null);
					RankingUtility.reportProgress (getAchievementKey (level,  50), Mathf.Min (clearCount / 50.0f * 100, 100), null);
					RankingUtility.reportProgress (getAchievementKey (level, 100), clearCount, null);
				}

				// Spreads the work over frames, one level per frame.
				yield return new WaitForEndOfFrame();
			}

			if (clearCountAll > 0) {
				// Percentage over all 2000 stages: for example, 300 cleared gives 15.
				RankingUtility.reportProgress ("achievement_clear_all_stages", (float)clearCountAll / (levelNum * stageNum) * 100, null);
			}
			
			Destroy (gameObject);
		}
	}
}
