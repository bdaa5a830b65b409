/*
 * Animates a collectable star that spins a full turn every 0.8 seconds after a 2-second delay. On
 * its first trigger contact it plays the star sound, stops spinning, drifts up while fading out,
 * and grows the next header star to full size. isHit blocks any second collection, and setHit lets
 * other code mark a star so later contacts are ignored.
 */
using UnityEngine;
using UnityEngine.UI;

public class StarHitter : MonoBehaviour
{
	private const float NORMAL_ANIME_TIME = 0.8f;
	private const float NORMAL_ANIME_WAIT_TIME = 2f;
	private const float HIT_UP_ANIME_TIME = 0.5f;
	private const float HIT_FADE_ANIME_TIME = 0.5f;
	private const float HEADER_ANIME_TIME = 0.3f;
	
	private Image image;
	public static int thisGameCount;
	public static int starIndex;
	
	private GameObject headerImage;
	private bool isHit;
	
	#region Unity methods
	void Start ()
	{
		image = gameObject.GetComponent<Image> ();
		
		iTween.RotateAdd (gameObject, iTween.Hash (
			"z", 360,
			"time", NORMAL_ANIME_TIME,
			"delay", NORMAL_ANIME_WAIT_TIME,
			"islocal", true,
			"looptype", iTween.LoopType.loop,
			"easetype", iTween.EaseType.linear
		));
	}

	void OnTriggerEnter2D (Collider2D other)
	{
		if (isHit) {
			return;
		}
		isHit = true;
		
		execTriggerWork ();
	}

	void FadeOut (GameObject obj)
	{
		iTween.ValueTo (obj, iTween.Hash (
			"from", 1f, 
			"to", 0f, 
			"time", HIT_FADE_ANIME_TIME, 
			"onupdate", "SetValueOut"
		)
		);
	}

	void SetValueOut (float alpha)
	{
		this.image.color = new Color (1, 1, 1, alpha);
	}
	
	public bool isHitted() {
		return this.isHit;
	}
	
	public void setHit() {
		this.isHit = true;
	}
	
	public void execTriggerWork() {
		SoundController.PlaySE(SEtype.Star);
		iTween.Stop (gameObject);
		gameObject.transform.rotation = Quaternion.identity;
		
		iTween.MoveBy (gameObject, iTween.Hash (
			"y", HIT_UP_ANIME_TIME, 
			"time", HIT_UP_ANIME_TIME, 
			"islocal", false, 
			"easetype", iTween.EaseType.linear
		));
		
		FadeOut (gameObject);
		
		// starIndex is static, so every star shares it: stars pick HeaderStar0, HeaderStar1 and so
		// on in collection order, and nothing here resets it.
		headerImage = GameObject.Find ("HeaderStar" + starIndex);
		starIndex++;
		
		if (headerImage != null && headerImage.transform.localScale != Vector3.one)
			iTween.ScaleTo (headerImage, Vector3.one, 0.5f);
	}
	#endregion
}
