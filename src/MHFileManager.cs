using System;
using System.IO;
using System.Net.Json;
using UnityEngine;

/// <summary>
/// Application.persistentDataPath 아래의 설정 파일들. Paths may be written with '\' or '/'.
/// </summary>
public static class MHFileManager {

    /// <summary>
    /// 런처의 설정 파일 (런처 Output 폴더).
    /// </summary>
    private const string strATSPath = @"Launcher\Output\ATS.json";

    /// <summary>
    /// config.json; null when it is missing or not JSON.
    /// </summary>
    public static JsonObjectCollection ReadConfig() {
        return Read("config.json") as JsonObjectCollection;
    }

    /// <summary>
    /// GameConfig/name.json
    /// </summary>
    public static JsonObject ReadGameConfig(string name) {
        return Read(string.Format("GameConfig/{0}.json", name));
    }

    /// <summary>
    /// SensorConfig/name.json
    /// </summary>
    public static JsonObject ReadSensorConfig(string name) {
        return Read(string.Format("SensorConfig/{0}.json", name));
    }

    public static JsonObject LoadATS() {
        return Read(strATSPath);
    }

    /// <summary>
    /// name + ".json"에 쓴다 ("config"는 config.json), making its folder. A null json writes nothing.
    /// </summary>
    public static void Write(string name, JsonObject json) {
        if(json == null) {
            return;
        }

        string path = PathForDocumentsFile(name + ".json");
        string dir = Path.GetDirectoryName(path);
        if(!string.IsNullOrEmpty(dir)) {
            Directory.CreateDirectory(dir);
        }
        File.WriteAllText(path, json.ToString());
    }

    public static bool IsFile(string dir, string name) {
        return File.Exists(PathForDocumentsFile(Path.Combine(dir, name)));
    }

    public static void CreateDirectory(string dir) {
        Directory.CreateDirectory(PathForDocumentsFile(dir));
    }

    /// <summary>
    /// persistentDataPath 아래의 전체 경로. An absolute path is kept as it is.
    /// </summary>
    public static string PathForDocumentsFile(string name) {
        string path = name.Replace('\\', Path.DirectorySeparatorChar).Replace('/', Path.DirectorySeparatorChar);
        return Path.Combine(Application.persistentDataPath ?? "", path);
    }

    /// <summary>
    /// 파일을 읽어 JsonObject로: an object gives a JsonObjectCollection; missing gives null, and so
    /// does unreadable JSON, which is logged.
    /// </summary>
    private static JsonObject Read(string name) {
        string path = PathForDocumentsFile(name);
        if(!File.Exists(path)) {
            return null;
        }

        try {
            return JsonObject.Parse(File.ReadAllText(path));
        } catch(Exception e) {
            Debug.LogError(string.Format("{0}: {1}", path, e.Message));
            return null;
        }
    }
}
