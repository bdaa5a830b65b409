/*
 * Keeps one persistent audio object across scene loads and exposes static calls for background
 * music and sound effects. The first instance to wake names itself, survives scene changes, and
 * copies its Inspector clips and child AudioSources into static fields. Play calls re-read the
 * saved sound setting through IsOn, so muting follows the player's stored choice.
 */
using UnityEngine;
using UnityEngine.UI;

public enum SEtype
{
	Coin,
	CountDown4,
	CountDown123,
	Finish,
	Header,
	Star,
	View_Level,
	View_Stage,
	Select,
	Hint,
	Slide,
	Roll,
	Burst,
	Clear,
	Complete,
}

public class SoundController : MonoBehaviour
{
	public AudioClip bgmTop;
	public AudioClip[] bgmGame;

	static private bool isOn = true;

	static AudioSource bgm;
	static AudioClip _bgmTop;
	static AudioClip[] _bgmGame;
	static AudioSource[] _seSources;

	#region Unity methods
	void Awake ()
	{
		GameObject soundController = GameObject.Find("SoundController");
		if (soundController != null) {
			Destroy(this.gameObject);
		}
		else {
			this.gameObject.name = "SoundController";
			DontDestroyOnLoad(this.gameObject);
			bgm = transform.Find ("BGM").GetComponent<AudioSource> ();
			_bgmTop = bgmTop;
			_bgmGame = bgmGame;
			// There is one child AudioSource per SEtype member, matched by position: SE0 is Coin,
			// SE1 is CountDown4 and so on, so the enum order must match the child names.
			_seSources = new AudioSource[System.Enum.GetValues(typeof(SEtype)).Length];
			for (int i = 0; i < _seSources.Length; i++) {
				_seSources [i] = transform.Find ("SE" + i).GetComponent<AudioSource> ();
			}
			
			OnOff (SaveController.player.isSoundOn);
		}
	}
	
	void Start ()
	{
	}
	#endregion

	static public void OnOff (bool _isOn)
	{
		// Mute state changes only when the request differs from isOn, but the setting is saved
		// either way.
		if (_isOn == true && _isOn != isOn) {
			bgm.mute = false;
			foreach (AudioSource obj in _seSources) {
				obj.mute = false;
			}
			isOn = _isOn;
		} else if (_isOn == false && _isOn != isOn) {
			bgm.mute = true;
			foreach (AudioSource obj in _seSources) {
				obj.mute = true;
			}
			isOn = _isOn;
		}
		SaveController.player.isSoundOn = isOn;
		SaveController.Save ();
	}

	public static bool IsOn ()
	{
		OnOff (SaveController.player.isSoundOn);
		return isOn;
	}

	static public void PlayBGM (bool isTop)
	{
		if (!IsOn ()) {
			return;
		}
		if (isTop)
			bgm.clip = _bgmTop;
		else
			bgm.clip = _bgmGame [Random.Range (0, _bgmGame.Length)];
		bgm.Play ();
	}

	static public void StopBGM (bool isTop)
	{
		if (isTop)
			bgm.clip = _bgmTop;
		else
			bgm.clip = _bgmGame [Random.Range (0, _bgmGame.Length)];
		bgm.Stop ();
	}

	static public void PlaySE (SEtype type)
	{
		if (!IsOn ()) {
			return;
		}
		if (_seSources == null) {
			return;
		}
		_seSources [(int)type].Play ();
	}

	static public void StopSE (SEtype type)
	{
		if (_seSources == null) {
			return;
		}
		_seSources [(int)type].Stop ();
	}
}
