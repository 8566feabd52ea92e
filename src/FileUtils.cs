/*
 * Wraps file I/O: JsonUtility text files, the same JSON stored encrypted as Base64,
 * BinaryFormatter files, directory helpers and an MD5 hex digest. An encrypted write goes from
 * object to JSON to UTF-8 bytes, through a Rijndael encryptor keyed from the device identifier,
 * and then to Base64 text; a read runs the same chain backwards with the decryptor.
 */
using UnityEngine;
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Text;

public class FileUtils
{
    public const string SEPARATOR = "/";
    /// <summary>
    /// Every encrypt and decrypt rebuilds its key from this value, so encrypted files read back
    /// only where the identifier yields the same first 16 bytes.
    /// </summary>
    private static readonly string PrivateKey = SystemInfo.deviceUniqueIdentifier.Replace("-", string.Empty);

    public static string ToJson(object obj)
    {
        return JsonUtility.ToJson(obj);
    }

    public static void StringToFile(string str, string path)
    {
        File.WriteAllText(path, str);
    }

    public static string FileToString(string path)
    {
        return File.ReadAllText(path);
    }

    #region encrypted

    public static void EncryptStringToFile(string str, string path)
    {
        str = EncryptData(str);
        File.WriteAllText(path, str);
    }

    public static string EncryptedFileToString(string path)
    {
        string text = File.ReadAllText(path);
        return DecryptData(text);
    }

    #endregion encrypted

    public static void ObjToJsonFile(object obj, string path)
    {
        StringToFile(ToJson(obj), path);
    }

    public static void ObjToEncryptedJsonFile(object obj, string path)
    {
        EncryptStringToFile(ToJson(obj), path);
    }

    public static T JsonFileToObject<T>(string path)
    {
        // Unlike FromJson, this lets read and parse exceptions reach the caller.
        return JsonUtility.FromJson<T>(FileToString(path));
    }

    public static T EncryptedJsonFileToObject<T>(string path)
    {
        return JsonUtility.FromJson<T>(EncryptedFileToString(path));
    }

    public static string ToUnix(string path)
    {
        return path.Replace("\\", "/");
    }

    /// <summary>
    /// Catches any parse exception and returns default(T), which is null for reference types.
    /// </summary>
    public static T FromJson<T>(string json)
    {
        try
        {
            return JsonUtility.FromJson<T>(json);
        }
        catch (Exception)
        {
            return default(T);
        }
    }

    public static void SaveToBinary(object obj, string path)
    {
        BinaryFormatter bFormatter = new BinaryFormatter();

        using (FileStream file = File.Create(path))
        {
            bFormatter.Serialize(file, obj);
        }
    }

    public static T LoadFromBinary<T>(string path)
    {
        // A missing file gives default(T) instead of an exception; a stored object of another type
        // makes the cast throw.
        if (!File.Exists(path))
        {
            return default(T);
        }

        BinaryFormatter bFormatter = new BinaryFormatter();

        using (FileStream file = File.Open(path, FileMode.Open))
        {
            return (T)bFormatter.Deserialize(file);
        }
    }

    public static string EncryptData(string toEncrypt)
    {
        byte[] toEncryptArray = UTF8Encoding.UTF8.GetBytes(toEncrypt);
        RijndaelManaged rDel = CreateRijndaelManaged();

        ICryptoTransform cTransform = rDel.CreateEncryptor();

        byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
        return Convert.ToBase64String(resultArray, 0, resultArray.Length);
    }

    public static string DecryptData(string toDecrypt)
    {
        // Expects Base64 text as written by EncryptData; any other text makes FromBase64String
        // throw.
        byte[] toEncryptArray = Convert.FromBase64String(toDecrypt);
        RijndaelManaged rDel = CreateRijndaelManaged();

        ICryptoTransform cTransform = rDel.CreateDecryptor();

        byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
        return UTF8Encoding.UTF8.GetString(resultArray);
    }

    private static RijndaelManaged CreateRijndaelManaged()
    {
        byte[] keyArray = UTF8Encoding.UTF8.GetBytes(PrivateKey);
        var result = new RijndaelManaged();

        // RijndaelManaged.Key requires a 16 bitarray as key and we gave it a 32 bit one so we need to resize it
        var newKeysArray = new byte[16];
        // Keeps only the first 16 bytes, giving a 128-bit key; an identifier shorter than 16 UTF-8
        // bytes makes this copy throw.
        Array.Copy(keyArray, 0, newKeysArray, 0, 16);

        result.Key = newKeysArray;
        result.Mode = CipherMode.ECB;
        result.Padding = PaddingMode.PKCS7;

        return result;
    }

    public static bool FileExists(string path)
    {
        return File.Exists(path);
    }

    public static void DeleteDirIfExists(string path)
    {
        if (Directory.Exists(path))
        {
            // The delete is recursive, so all files and subfolders go with it.
            Directory.Delete(path, true);
        }
    }

    public static void CreateDirIfNotExists(string path)
    {
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }
    }

    public static string GetMD5HashFromFile(string path)
    {
        using (var md5 = new MD5CryptoServiceProvider())
        {
            using (var stream = new BufferedStream(File.OpenRead(path)))
            {
                var hashBytes = md5.ComputeHash(stream);
                var sb = new StringBuilder();
                for (int i = 0; i < hashBytes.Length; i++)
                {
                    // x2 writes two lowercase hex digits per byte, so the 16-byte digest becomes
                    // 32 characters, the form BundleUtils.TryValidateBundle compares against.
                    sb.Append(hashBytes[i].ToString("x2"));
                }
                return sb.ToString().ToLower();
            }
        }
    }
}
