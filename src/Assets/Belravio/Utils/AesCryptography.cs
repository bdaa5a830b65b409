/*
 * Encrypts and decrypts byte arrays with Rijndael in CBC mode, using 128-bit blocks (which makes
 * it AES), 256-bit keys and PKCS7 padding. The string overloads turn key and IV text into exactly
 * 32 and 16 bytes with GetByteToken, then hand off to the byte-array overloads. So the same two
 * strings given to Encrypt and Decrypt round-trip the data. No state is kept between calls: each
 * call builds and disposes its own cipher object.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

using UnityEngine;

namespace Belravio
{
    public static class AesCryptography
    {
        /// <summary>
        /// Block size in bits, so GetByteToken(IV, BlockSize) yields a 16-byte IV.
        /// </summary>
        private const int BlockSize = 128;
        /// <summary>
        /// Key size in bits, so GetByteToken(key, KeySize) yields a 32-byte key.
        /// </summary>
        private const int KeySize = 256;

        public static byte[] Encrypt(byte[] src, string key, string IV)
        {
            byte[] bKey = GetByteToken(key, KeySize);
            byte[] bIV = GetByteToken(IV, BlockSize);

            return Encrypt(src, bKey, bIV);
        }
        
        /// <summary>
        /// key must be 32 bytes and IV 16 bytes to match the sizes set below. Output is the input
        /// length rounded up to the next multiple of 16, plus a full extra block when the input is
        /// already aligned: 5 bytes become 16, and 16 bytes become 32.
        /// </summary>
        public static byte[] Encrypt(byte[] src, byte[] key, byte[] IV)
        {
            using (var rijndael = new RijndaelManaged())
            {
                rijndael.Mode = CipherMode.CBC;
                rijndael.BlockSize = BlockSize;
                rijndael.KeySize = KeySize;
                rijndael.Padding = PaddingMode.PKCS7;

                var encryptor = rijndael.CreateEncryptor(key, IV);

                using (var mStream = new MemoryStream())
                {
                    // The CryptoStream is disposed before ToArray runs. Disposal writes the final
                    // padded block, so reading mStream inside this using would return a truncated
                    // ciphertext.
                    using (var cStream = new CryptoStream(mStream, encryptor, CryptoStreamMode.Write))
                    {
                        cStream.Write(src, 0, src.Length);
                    }

                    return mStream.ToArray();
                }
            }
        }
        
        public static byte[] Decrypt(byte[] src, string key, string IV)
        {
            byte[] bKey = GetByteToken(key, KeySize);
            byte[] bIV = GetByteToken(IV, BlockSize);

            return Decrypt(src, bKey, bIV);
        }
        
        /// <summary>
        /// The decryptor removes the padding, so the plaintext is shorter than src and a buffer of
        /// src.Length is always large enough.
        /// </summary>
        public static byte[] Decrypt(byte[] src, byte[] key, byte[] IV)
        {
            using (var rijndael = new RijndaelManaged())
            {
                rijndael.Mode = CipherMode.CBC;
                rijndael.BlockSize = BlockSize;
                rijndael.KeySize = KeySize;
                rijndael.Padding = PaddingMode.PKCS7;

                var decrypt = rijndael.CreateDecryptor(key, IV);

                byte[] decrypted = new byte[src.Length];

                using (var mStream = new MemoryStream(src))
                {
                    using (var cStream = new CryptoStream(mStream, decrypt, CryptoStreamMode.Read))
                    {
                        // With throwOnEndOfStream false, ReadAtLeast reads until the buffer is
                        // full or the stream ends and returns the count. Array.Resize uses that
                        // count to trim the unused tail: 32 ciphertext bytes holding 20 plaintext
                        // bytes give a 20-byte result.
                        Array.Resize(ref decrypted, cStream.ReadAtLeast(decrypted, decrypted.Length, false));
                    }
                }

                return decrypted;
            }
            
        }

        /// <summary>
        /// Converts text to exactly bitSize / 8 bytes of UTF-8, cutting longer input and
        /// zero-padding shorter input. For bitSize 256, "abc" becomes its 3 bytes followed by 29
        /// zeros, and a 40-byte string keeps its first 32 bytes. A cut can fall inside a multi-byte
        /// character, since only the byte count matters here.
        /// </summary>
        public static byte[] GetByteToken(string token, int bitSize)
        {
            int byteSize = bitSize / 8;
            byte[] bTokenRaw = Encoding.UTF8.GetBytes(token);
            if(bTokenRaw.Length > byteSize)
            {
                byte[] output = new byte[byteSize];
                Array.Copy(bTokenRaw, output, byteSize);
                return output;
            }
            else if(bTokenRaw.Length < byteSize)
            {
                byte[] output = new byte[byteSize];
                for(int i = 0; i < byteSize; ++i)
                {
                    if(i < bTokenRaw.Length)
                    {
                        output[i] = bTokenRaw[i];
                    }
                    else
                    {
                        output[i] = 0;
                    }
                }
                return output;
            }
            else
            {
                // Input of exactly the right length is returned as the encoder's own array, with
                // no copy.
                return bTokenRaw;
            }
        }
    }
}
