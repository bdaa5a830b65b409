/*
 * Stores values in Unity PlayerPrefs as Base64 text of AES-encrypted bytes, and encrypts the key
 * names too. Every method uses one fixed key and IV, and CBC with a fixed key and IV is
 * deterministic. So a given key name always maps to the same PlayerPrefs entry, which is how a Get
 * finds what a Set wrote. Ints and floats go through BitConverter, bools are stored as the ints 1
 * and 0, and arrays as a length prefix followed by the elements. Getters return the supplied
 * default when no entry exists.
 */
using System;

using UnityEngine;

namespace Belravio
{
    public static class CryptPlayerPrefs
    {
        private const string CryptKey = "PLAYERPREFS_CRYPT_KEY_PLACEHOLDER";
        private const string CryptIV = "PLAYERPREFS_IV_PLACEHOLDER";

        public static void SetString(string key, string value)
        {
            var bytes = AesCryptography.Encrypt(System.Text.Encoding.UTF8.GetBytes(value), CryptKey, CryptIV);
            var base64 = Convert.ToBase64String(bytes);
            PlayerPrefs.SetString(GetEncryptBase64Key(key), base64);
        }

        /// <summary>
        /// PlayerPrefs returns defaultValue for a missing entry, and the comparison with it detects
        /// that case.
        /// </summary>
        public static string GetString(string key, string defaultValue = "")
        {
            var base64 = PlayerPrefs.GetString(GetEncryptBase64Key(key), defaultValue);
            if (base64 == defaultValue)
            {
                return defaultValue;
            }

            var bytes = Convert.FromBase64String(base64);
            var decrypted = AesCryptography.Decrypt(bytes, CryptKey, CryptIV);
            return System.Text.Encoding.UTF8.GetString(decrypted).TrimEnd('\0');
        }

        public static void SetInt(string key, int value)
        {
            var bytes = BitConverter.GetBytes(value);
            var encBytes = AesCryptography.Encrypt(bytes, CryptKey, CryptIV);
            var base64 = Convert.ToBase64String(encBytes);
            PlayerPrefs.SetString(GetEncryptBase64Key(key), base64);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            // With no default passed, PlayerPrefs returns an empty string for a missing entry. A
            // stored entry is never empty, since every ciphertext is at least 16 bytes.
            var base64 = PlayerPrefs.GetString(GetEncryptBase64Key(key));
            if (base64 == String.Empty)
            {
                return defaultValue;
            }

            var bytes = Convert.FromBase64String(base64);
            var decrypted = AesCryptography.Decrypt(bytes, CryptKey, CryptIV);
            // Reads the 4 plaintext bytes in the machine's byte order, matching
            // BitConverter.GetBytes in SetInt.
            return BitConverter.ToInt32(decrypted, 0);
        }

        public static void SetFloat(string key, float value)
        {
            var bytes = BitConverter.GetBytes(value);
            var encBytes = AesCryptography.Encrypt(bytes, CryptKey, CryptIV);
            var base64 = Convert.ToBase64String(encBytes);
            PlayerPrefs.SetString(GetEncryptBase64Key(key), base64);
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            var base64 = PlayerPrefs.GetString(GetEncryptBase64Key(key));
            if (base64 == String.Empty)
            {
                return defaultValue;
            }

            var bytes = Convert.FromBase64String(base64);
            var decrypted = AesCryptography.Decrypt(bytes, CryptKey, CryptIV);
            // Mirrors SetFloat: 4 bytes in the machine's byte order.
            return BitConverter.ToSingle(decrypted, 0);
        }

        public static void SetBool(string key, bool value)
        {
            var valueInt = value ? 1 : 0; 
            SetInt(key, valueInt);
        }

        public static bool GetBool(string key, bool defaultValue = false)
        {
            var defValue = defaultValue ? 1 : 0;
            var valueInt = GetInt(key, defValue);
            // Only a stored 1 reads as true.
            return valueInt == 1;
        }

        /// <summary>
        /// Layout is the element count, then the elements, all as 32-bit ints. {5, 7} becomes {2,
        /// 5, 7}, which is 12 bytes and encrypts to a 16-byte ciphertext.
        /// </summary>
        public static void SetIntArray(string key, int[] value)
        {
            var lenVal = new int[value.Length + 1];
            Array.Copy(value, 0, lenVal, 1, value.Length);
            lenVal[0] = value.Length;

            var bytes = new byte[lenVal.Length * sizeof(int)];
            Buffer.BlockCopy(lenVal, 0, bytes, 0, bytes.Length);
            var encBytes = AesCryptography.Encrypt(bytes, CryptKey, CryptIV);
            var base64 = Convert.ToBase64String(encBytes);
            PlayerPrefs.SetString(GetEncryptBase64Key(key), base64);
        }

        public static int[] GetIntArray(string key, int defaultSize = 0, int defaultValue = 0)
        {
            var base64 = PlayerPrefs.GetString(GetEncryptBase64Key(key));
            if (base64 == String.Empty)
            {
                var defaultArr = new int[defaultSize];
                for(int i = 0; i < defaultArr.Length; i++)
                {
                    defaultArr[i] = defaultValue;
                }
                return defaultArr;
            }

            var bytes = Convert.FromBase64String(base64);
            var decrypted = AesCryptography.Decrypt(bytes, CryptKey, CryptIV);

            // The decrypted length is a multiple of 4 and splits into prefix plus elements. For
            // {5, 7}, the 12 bytes give {2, 5, 7}, and value[0] = 2 selects the last two.
            var value = new int[decrypted.Length / sizeof(int)];
            for(int i=0, j=0; i<value.Length; ++i, j+=sizeof(int))
            {
                var intBytes = new byte[sizeof(int)];
                for(int k = 0; k < sizeof(int); ++k)
                {
                    intBytes[k] = decrypted[j + k];
                }
                value[i] = BitConverter.ToInt32(intBytes, 0);
            }

            var arraySize = value[0];
            var output = new int[arraySize];
            Array.Copy(value, 1, output, 0, output.Length);
            return output;
        }

        public static void SetFloatArray(string key, float[] value)
        {
            // The count is stored as a float in slot 0 and cast back with (int) on read; this is
            // exact for counts up to 16,777,216.
            var lenVal = new float[value.Length + 1];
            Array.Copy(value, 0, lenVal, 1, value.Length);
            lenVal[0] = value.Length;

            var bytes = new byte[lenVal.Length * sizeof(float)];
            Buffer.BlockCopy(lenVal, 0, bytes, 0, bytes.Length);
            var encBytes = AesCryptography.Encrypt(bytes, CryptKey, CryptIV);
            var base64 = Convert.ToBase64String(encBytes);
            PlayerPrefs.SetString(GetEncryptBase64Key(key), base64);
        }

        public static float[] GetFloatArray(string key, int defaultSize = 0, float defaultValue = 0f)
        {
            var base64 = PlayerPrefs.GetString(GetEncryptBase64Key(key));
            if (base64 == String.Empty)
            {
                var defaultArr = new float[defaultSize];
                for(int i = 0; i < defaultArr.Length; i++)
                {
                    defaultArr[i] = defaultValue;
                }
                return defaultArr;
            }

            var bytes = Convert.FromBase64String(base64);
            var decrypted = AesCryptography.Decrypt(bytes, CryptKey, CryptIV);

            var value = new float[decrypted.Length / sizeof(float)];
            for(int i=0, j=0; i<value.Length; ++i, j+=sizeof(float))
            {
                var bytesSingle = new byte[sizeof(float)];
                for(int k = 0; k < sizeof(float); ++k)
                {
                    bytesSingle[k] = decrypted[j + k];
                }
                value[i] = BitConverter.ToSingle(bytesSingle, 0);
            }

            // Same prefix layout as the int array, with the count read back from a float.
            var arraySize = (int)value[0];
            var output = new float[arraySize];
            Array.Copy(value, 1, output, 0, output.Length);
            return output;
        }

        /// <summary>
        /// Booleans go through SetIntArray as 1 and 0, so they share the int-array layout.
        /// </summary>
        public static void SetBoolArray(string key, bool[] value)
        {
            var valueInt = new int[value.Length];
            for(int i=0; i<valueInt.Length; ++i)
            {
                valueInt[i] = value[i] ? 1 : 0;
            }
            SetIntArray(key, valueInt);
        }

        public static bool[] GetBoolArray(string key, int defaultSize = 0, bool defaultValue = false)
        {
            var valueInt = GetIntArray(key, defaultSize, defaultValue ? 1 : 0);
            var valueBool = new bool[valueInt.Length];
            for(int i=0; i<valueBool.Length; ++i)
            {
                // Only 1 maps to true, so any other stored value reads as false.
                valueBool[i] = (valueInt[i] == 1);
            }
            return valueBool;
        }

        /// <summary>
        /// Key names are encrypted like values, so the plain name never appears in PlayerPrefs, and
        /// the result is the same on every call.
        /// </summary>
        private static string GetEncryptBase64Key(string key)
        {
            var encString = AesCryptography.Encrypt(System.Text.Encoding.UTF8.GetBytes(key), CryptKey, CryptIV);
            var base64 = Convert.ToBase64String(encString);
            return base64;
        }
    }
}
