/*
 * Loads the UI strings for the device language once, when the singleton is set up. An encrypted
 * resource is decrypted with the fixed key and IV, parsed as a flat JSON object and copied into a
 * dictionary that GetText reads. Japanese and Traditional Chinese have their own files; every
 * other language falls back to English. EncryptLocalizeFile uses the same key and IV, so its
 * output is what DecryptLocalizeFile expects in those resources.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

using Belravio;

using UnityEngine;

public class LocalizationManager : Singleton<LocalizationManager>
{
    private const string CryptKey = "LOCALIZATION_CRYPT_KEY_PLACEHOLDER";
    private const string CryptIV = "LOCALIZATION_IV_PLACEHOLDER";
    

    private Dictionary<string, string> dic;

    protected override void Setup()
    {
        dic = new Dictionary<string, string>();

        TextAsset textFile = Resources.Load("Localization/" + GetLocalizationFileName()) as TextAsset;
        string jsonText = DecryptLocalizeFile(textFile.bytes);
        Debug.Log(jsonText);

        // Each top-level value is cast to string, so the file is expected to be an object whose
        // values are all strings.
        LitJson.JsonData jsonData = LitJson.JsonMapper.ToObject(jsonText);
        foreach (string key in jsonData.Keys)
        {
            dic.Add(key, (string)jsonData[key]);
        }

        // The dictionary now holds the strings, so the text asset is released.
        Resources.UnloadAsset(textFile);
    }

    private string GetLocalizationFileName()
    {
        if (Application.systemLanguage == SystemLanguage.Japanese)
        {
            return "localization_ja";
        }
        else if (Application.systemLanguage == SystemLanguage.ChineseTraditional)
        {
            return "localization_zh_TW";
        }
        else
        {
            return "localization_en";
        }
    }

    /// <summary>
    /// A missing key returns an empty string instead of throwing, so a caller that formats the
    /// result gets an empty message.
    /// </summary>
    public string GetText(string key)
    {
        if (!dic.ContainsKey(key))
        {
            return string.Empty;
        }
        else
        {
            return dic[key];
        }
    }

    public static byte[] EncryptLocalizeFile(string json)
    {
        var bytes = Encoding.UTF8.GetBytes(json);
        return AesCryptography.Encrypt(bytes, CryptKey, CryptIV);
    }

    public static string DecryptLocalizeFile(byte[] data)
    {
        var bytes = AesCryptography.Decrypt(data, CryptKey, CryptIV);
        // Trailing NUL characters are stripped from the decoded text.
        return Encoding.UTF8.GetString(bytes).TrimEnd('\0');
    }
}
