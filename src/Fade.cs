using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// 画面のフェードアウト・フェードイン
/// </summary>
public class Fade : MonoBehaviour
{
	const float duration = 0.3f;

	static Fade instance;

	Image overlay;
	List<Action<Fade>> onFadeOutComplete = new List<Action<Fade>> ();

	public static Fade Out ()
	{
		if (instance == null) {
			var go = new GameObject ("Fade");
			DontDestroyOnLoad (go);
			go.AddComponent<Canvas> ().sortingOrder = 100;
			instance = go.AddComponent<Fade> ();
			instance.overlay = go.AddComponent<Image> ();
			instance.overlay.color = new Color (0f, 0f, 0f, 0f);
		}
		instance.StartCoroutine (instance.fadeTo (1f, () => {
			var actions = instance.onFadeOutComplete.ToArray ();
			instance.onFadeOutComplete.Clear ();
			foreach (var action in actions) {
				action (instance);
			}
		}));
		return instance;
	}

	public Fade AddOnFadeOutComplete (Action<Fade> action)
	{
		onFadeOutComplete.Add (action);
		return this;
	}

	public void In ()
	{
		StartCoroutine (fadeTo (0f, null));
	}

	public static void LoadScene (string sceneName)
	{
		Out ().AddOnFadeOutComplete ((fade) => {
			SceneManager.LoadScene (sceneName);
			fade.In ();
		});
	}

	IEnumerator fadeTo (float alpha, Action onComplete)
	{
		Color color = overlay.color;
		float from = color.a;
		for (float t = 0f; t < duration; t += Time.deltaTime) {
			color.a = from + (alpha - from) * t / duration;
			overlay.color = color;
			yield return null;
		}
		color.a = alpha;
		overlay.color = color;
		if (onComplete != null) {
			onComplete ();
		}
	}
}
