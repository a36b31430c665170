/*
 * Persists one object as JSON in a single file under Application.persistentDataPath: SaveUser
 * serializes it with Newtonsoft.Json and overwrites the file, GetUser reads it back, and
 * ClearAllCachedData wipes that folder.
 */
using Newtonsoft.Json;
using System.IO;
using UnityEngine;

public class CacheManager
{
    private const string FILE_NAME = "uqwezkjsadkeasdklar";
    private const string PATH_FORMAT = "{0}/{1}.json";

    public static void SaveUser<T>(T cacheObject)
    {
        string jsonObject = JsonConvert.SerializeObject(cacheObject);
        string path = string.Format(PATH_FORMAT, Application.persistentDataPath, FILE_NAME);
        SaveToTextAsset(path, jsonObject);
    }

    public static T GetUser<T>()
    {
        string path = string.Format(PATH_FORMAT, Application.persistentDataPath, FILE_NAME);
        string jsonObject = LoadFromTextAsset(path);
        // A missing file (null) or an empty one yields default(T), which is null for class types
        // such as PlayerData.
        if (string.IsNullOrEmpty(jsonObject))
        {
            return default(T);
        }
        return JsonConvert.DeserializeObject<T>(jsonObject);
    }

    public static void SaveToTextAsset(string path, string text)
    {
        // Empty text returns early and leaves any earlier file as it was; otherwise append is
        // false, so the file is replaced.
        if (string.IsNullOrEmpty(text))
        {
            return;
        }
        using (StreamWriter file = new StreamWriter(path, false))
        {
            file.WriteLine(text);
        }
    }
    public static string LoadFromTextAsset(string path)
    {
        if (!File.Exists(path))
        {
            return null;
        }
        StreamReader file = new StreamReader(path);
        string text = file.ReadToEnd();
        file.Close();

        return text;
    }

    public static void ClearAllCachedData()
    {
        UnityEngine.Debug.LogError("All Cached Data Cleared");
        DirectoryInfo directory = new DirectoryInfo(Application.persistentDataPath);
        // GetFiles lists only the top folder, so subfolders stay, but every file there is deleted,
        // not just the save file.
        foreach (FileInfo file in directory.GetFiles())
            file.Delete();
    }

}
