using UnityEngine;

/// <summary>
/// 旧バージョンの暗号化していないセーブデータ（読み込みのみ）
/// </summary>
public static class SaveDataOld
{
	public static T GetClass<T> (string key, T defaultValue)
	{
		string json = PlayerPrefs.GetString (key, string.Empty);
		return string.IsNullOrEmpty (json) ? defaultValue : LitJson.JsonMapper.ToObject<T> (json);
	}
}
