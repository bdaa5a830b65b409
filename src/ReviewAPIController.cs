/*
 * Opens the store review page for the current platform, iOS or otherwise Android. It then marks
 * the player as having reviewed, unlocks the second level if asked, and saves.
 */
using UnityEngine;

public class ReviewAPIController : MonoBehaviour
{
	public static bool isOn = true;

	private static string REVIEW_URL_IOS = "https://itunes.apple.com/jp/app/idYOUR_APP_ID?action=write-review";
	private static string REVIEW_URL_ANDROID = "https://play.google.com/store/apps/details?id=com.taldanor.roll";

    void SetIsOn(){
	}

	public static void OpenReview(bool isStage2Open)
	{
		Application.OpenURL (Application.platform == RuntimePlatform.IPhonePlayer 
			? REVIEW_URL_IOS 
			: REVIEW_URL_ANDROID);

		SaveController.player.isReview = true;
		if (isStage2Open) SaveController.player.levelOpen [1] = true;
		SaveController.Save ();
	}

}
