/*
 * On Start, fills the attached Text with prefix, then the localized string for the key, then
 * sufix. With no Text or an empty key, the text is left as it is.
 */
using UnityEngine;
using Belravio;
using UnityEngine.UI;

public class LocalizeText : MonoBehaviour {
	[SerializeField] private string localizeKey = string.Empty;
	[SerializeField] private string prefix 		= string.Empty;
	[SerializeField] private string sufix 		= string.Empty;

	private Text text = null;

	void Start ()
    {
		text = GetComponent<Text>();
		if (text == null) {
			return;
		}
		if (string.IsNullOrEmpty(localizeKey)) {
			return;
		}

		string localize = LocalizationManager.Instance.GetText (localizeKey);

		text.text = prefix + localize + sufix;
	}
}
