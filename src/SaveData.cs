using Belravio;
using UnityEngine;

/// <summary>
/// 暗号化したPlayerPrefsにクラスをJSONで保存する
/// </summary>
public static class SaveData
{
	public static T GetClass<T> (string key, T defaultValue)
	{
		string json = CryptPlayerPrefs.GetString (key);
		return string.IsNullOrEmpty (json) ? defaultValue : LitJson.JsonMapper.ToObject<T> (json);
	}

	public static void SetClass<T> (string key, T value)
	{
		CryptPlayerPrefs.SetString (key, LitJson.JsonMapper.ToJson (value));
	}

	public static void Save ()
	{
		PlayerPrefs.Save ();
	}
}
