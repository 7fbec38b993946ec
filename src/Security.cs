/*
 * Encrypts and decrypts strings with Rijndael using a 128-bit block, CBC mode and PKCS7 padding,
 * and carries ciphertext as Base64. Each public method builds the key from the UTF-8 bytes of
 * either the built-in secret or a given key. The IV comes from the first 16 characters of the same
 * string. Both private workers reject null or empty input with ArgumentNullException. Decryption
 * returns the string "keyError" when the stream fails, instead of throwing.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class Security
{
    /// <summary>
    /// Source of both the key and the IV for the overloads without a key argument.
    /// </summary>
    private static readonly string secret = "REPLACE_WITH_32_CHAR_SECRET_KEY!";

    public static string DecryptStringAES(string cipherText)
    {
        var keybytes = Encoding.UTF8.GetBytes(secret);
        // The IV must be 16 bytes to match the 128-bit block, so the first 16 characters must each
        // encode to one UTF-8 byte.
        var iv = Encoding.UTF8.GetBytes(secret.Substring(0, 16));

        // Invalid Base64 throws here, outside the try below, so it propagates instead of producing
        // "keyError".
        var encrypted = Convert.FromBase64String(cipherText);
        return DecryptStringFromBytes(encrypted, keybytes, iv);
    }
    /// <summary>
    /// The key needs at least 16 characters for the IV, and its UTF-8 length must be 16, 24 or 32
    /// bytes.
    /// </summary>
    public static string DecryptStringAES(string cipherText,string key)
    {
        var keybytes = Encoding.UTF8.GetBytes(key);
        var iv = Encoding.UTF8.GetBytes(key.Substring(0, 16));

        var encrypted = Convert.FromBase64String(cipherText);
        return DecryptStringFromBytes(encrypted, keybytes, iv);

    }

    public static string EncryptStringAES(string plainText)
    {
        var keybytes = Encoding.UTF8.GetBytes(secret);
        var iv = Encoding.UTF8.GetBytes(secret.Substring(0, 16));

        return Convert.ToBase64String(EncryptStringToBytes(plainText, keybytes, iv));
    }
    public static string EncryptStringAES(string plainText,string key)
    {
        var keybytes = Encoding.UTF8.GetBytes(key);
        var iv = Encoding.UTF8.GetBytes(key.Substring(0, 16));

        return Convert.ToBase64String(EncryptStringToBytes(plainText, keybytes, iv));
    }

    /// <summary>
    /// Same as EncryptStringAES but returns the raw ciphertext without Base64.
    /// </summary>
    public static byte[] EncryptStringAESToBytes(string plainText)
    {
        var keybytes = Encoding.UTF8.GetBytes(secret);
        var iv = Encoding.UTF8.GetBytes(secret.Substring(0, 16));

        return EncryptStringToBytes(plainText, keybytes, iv);
    }

    static byte[] EncryptStringToBytes(string plainText, byte[]key, byte[]iv)
    {
        byte[] encrypted;

        // An empty string is rejected here just like null.
        if (plainText == null || plainText.Length <= 0)
            throw new ArgumentNullException("plainText");
        if (key == null || key.Length <= 0)
            throw new ArgumentNullException("key");
        if (iv == null || iv.Length <= 0)
            throw new ArgumentNullException("iv");

        using (RijndaelManaged rijdael = new RijndaelManaged())
        {
            rijdael.Mode = CipherMode.CBC;
            rijdael.Padding = PaddingMode.PKCS7;
            // Assigning Key below resets the key size to the key's own length, so a 16-byte key
            // gives AES-128 despite this line.
            rijdael.KeySize = 256;
            rijdael.BlockSize = 128;
            rijdael.Key = key;
            rijdael.IV = iv;


            var encryptor = rijdael.CreateEncryptor(rijdael.Key, rijdael.IV);

            using (MemoryStream memoryStream = new MemoryStream())
            {
                using (CryptoStream cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
                {

                    // Disposing the writer flushes it and closes the CryptoStream, which writes
                    // the final padded block; that is why ToArray comes after this block.
                    using (StreamWriter stream = new StreamWriter(cryptoStream))
                    {
                        stream.Write(plainText);
                    }

                    encrypted = memoryStream.ToArray();
                }
            }
        }

        return encrypted;
    }

    static string DecryptStringFromBytes(byte[] cipherText, byte[] key, byte[] iv)
    {
        if (cipherText == null || cipherText.Length <= 0)
            throw new ArgumentNullException("cipherText");
        if (key == null || key.Length <= 0)
            throw new ArgumentNullException("key");
        if (iv == null || iv.Length <= 0)
            throw new ArgumentNullException("iv");

        string plaintext = null;

        using (RijndaelManaged rijdael = new RijndaelManaged())
        {
            rijdael.Mode = CipherMode.CBC;
            rijdael.Padding = PaddingMode.PKCS7;
            rijdael.KeySize = 256;
            rijdael.BlockSize = 128;
            rijdael.Key = key;
            rijdael.IV = iv;
            
            var decryptor = rijdael.CreateDecryptor(rijdael.Key, rijdael.IV);

            // A wrong key or corrupted data fails the padding check while reading, and that lands
            // in the catch; a plaintext that is literally "keyError" cannot be told apart.
            try
            {
                using (MemoryStream memoryStream = new MemoryStream(cipherText))
                {
                    using (CryptoStream cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read))
                    {

                        using (StreamReader streamReader = new StreamReader(cryptoStream))
                        {
                            plaintext = streamReader.ReadToEnd();
                        }
                    }
                }
            }catch
            {
                plaintext = "keyError";
            }
        }

        return plaintext;
    }

}
