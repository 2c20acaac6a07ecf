/*
 * Checks the settings classes, the ranking file and the log against real files in a data folder
 * that each test instance owns. Config reads config.json. Setting reads GameConfig/<name>.json and
 * saves to Output/<name>.json. Warning reads and saves the SensorConfig file that config.json's
 * warningtype names. FileMgr writes the ranking to Output/RankData_Game7000 and reads it back, and
 * MHLogManager writes under Output/Log. The constructor resets Host so singletons start fresh, and
 * Dispose destroys the log manager before the folder is disposed, in that order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The settings files, the ranking file and the log, each in a data folder of its own.
/// </summary>
public class ConfigAndFilesTests : IDisposable
{
    /// <summary>
    /// Each instance, and so each test, gets its own folder; every file below is written into
    /// data.Dir and read back from it.
    /// </summary>
    readonly DataFolder data = new DataFolder(false);

    public ConfigAndFilesTests()
    {
        Host.Reset();
    }

    public void Dispose()
    {
        MHLogManager.Destroy();
        data.Dispose();
    }

    void WriteData(string name, string json)
    {
        string path = Path.Combine(data.Dir, name);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, json);
    }

    /// <summary>
    /// Runs only latency_sec_setting on an inactive Game_Mgr and returns the static it sets, so the
    /// value reflects the Config singleton as currently loaded.
    /// </summary>
    static float Latency()
    {
        var go = new GameObject();
        go.SetActive(false);    // no Awake: it needs the whole scene
        go.AddComponent<Game_Mgr>().latency_sec_setting();
        return Game_Mgr.latency_sec;
    }

    [Fact]
    public void ConfigReadsSetsAndSaves()
    {
        WriteData("config.json", "{\"effectvolume\": 80, \"type\": 3, \"screen\": [398.5, 708.4], \"mn\": [1080, 1920], \"warningtype\": \"default\"}");

        Config config = SingletonA<Config>.Instance;
        Assert.Equal(80, config.GetValueInt("effectvolume"));
        Assert.Equal(708.4, config.GetValueDouble("screen", 1));
        Assert.Equal("default", config.GetValueString("warningtype"));
        Assert.Equal(1920, config.GetValueInt("mn", 1));
        // Reading past the end of an array gives 0: mn has two entries, so index 5 reads 0, and
        // the absent key op reads 0.0 below.
        Assert.Equal(0, config.GetValueInt("mn", 5));
        Assert.Equal(0.0, config.GetValueDouble("op", 0));
        Assert.Equal(0.09f, Latency());

        // Save writes back the whole object: the changed type and mn[0] appear, and screen[0],
        // never touched, keeps 398.5.
        config.SetObjectValue("type", 1);
        config.SetArrayValue("mn", 0, 720);
        config.Save();
        JObject saved = JObject.Parse(File.ReadAllText(Path.Combine(data.Dir, "config.json")));
        Assert.Equal(1, (int)saved["type"]);
        Assert.Equal(720, (int)saved["mn"][0]);
        Assert.Equal(398.5, (double)saved["screen"][0]);

        // Dropping the singleton makes the next access read the saved file again, and its changed
        // values (type 1, mn[0] 720) give a latency of 0.10 s instead of 0.09 s.
        DataFolder.ResetSingletonA<Config>();
        Assert.Equal(0.10f, Latency());
    }

    [Fact]
    public void SettingLoadsGameConfigAndSavesToOutput()
    {
        // flags holds strings, one of them in lower case, and rates mixes a fraction with a whole
        // number.
        string original = "{\"time\": 60, \"speed\": 1.5, \"flags\": [\"True\", \"False\", \"true\"], \"rates\": [0.25, 2]}";
        WriteData("GameConfig/stage.json", original);

        Setting setting = SingletonA<Setting>.Instance;
        setting.Load("stage");
        Assert.Equal(60, setting.GetValueInt("time"));
        Assert.Equal(1.5f, setting.GetValueFloat("speed"));
        Assert.Equal(0.25, setting.GetValueDouble("rates", 0));
        Assert.Equal(2f, setting.GetValueFloat("rates", 1));
        // Only the exact string True reads as true: False and true both give false. Index 3, past
        // the end of the three-element array, also gives false.
        Assert.Equal(new[] { true, false, false, false },
            new[] { setting.GetValueBool("flags", 0), setting.GetValueBool("flags", 1), setting.GetValueBool("flags", 2), setting.GetValueBool("flags", 3) });

        setting.SetObjectValue("time", 90);
        setting.SetObjectValue("speed", 2.5f);
        // A bool set into the array is stored as the string True, the same form the file uses, as
        // the saved check confirms.
        setting.SetArrayValue("flags", 1, true);
        Assert.True(setting.GetValueBool("flags", 1));
        setting.Save();

        // Save goes to Output/stage.json, and the GameConfig original stays byte for byte as
        // written.
        JObject saved = JObject.Parse(File.ReadAllText(Path.Combine(data.Dir, "Output", "stage.json")));
        Assert.Equal(90, (int)saved["time"]);
        Assert.Equal(2.5, (double)saved["speed"]);
        Assert.Equal("True", (string)saved["flags"][1]);
        Assert.Equal(original, File.ReadAllText(Path.Combine(data.Dir, "GameConfig", "stage.json")));
    }

    [Fact]
    public void WarningLoadsTheSensorFileConfigNames()
    {
        // warningtype names the sensor file: wide selects SensorConfig/wide.json.
        WriteData("config.json", "{\"warningtype\": \"wide\"}");
        WriteData("SensorConfig/wide.json", "{\"limit\": 5, \"pos\": [1.5, 2]}");

        Warning warning = SingletonA<Warning>.Instance;
        Assert.Equal(5, warning.GetValueInt("limit"));
        Assert.Equal(1.5, warning.GetValueDouble("pos", 0));
        warning.SetObjectValue("limit", 7);
        Assert.Equal(7, warning.GetValueInt("limit"));

        // Saving writes the change into the sensor file it was read from, and config.json is left
        // exactly as written.
        warning.Save();
        Assert.Equal(7, (int)JObject.Parse(File.ReadAllText(Path.Combine(data.Dir, "SensorConfig", "wide.json")))["limit"]);
        Assert.Equal("{\"warningtype\": \"wide\"}", File.ReadAllText(Path.Combine(data.Dir, "config.json")));
    }

    [Fact]
    public void WarningWithoutConfigHoldsNothing()
    {
        // Without config.json no sensor file is chosen: m_json stays null and the getters give 0
        // instead of throwing.
        Warning warning = SingletonA<Warning>.Instance;
        Assert.Null(warning.m_json);
        Assert.Equal(0, warning.GetValueInt("limit"));
        Assert.Equal(0.0, warning.GetValueDouble("pos", 0));
    }

    [Fact]
    public void RankingFileIsEncryptedAndComesBack()
    {
        var ranks = new List<Game_Mgr.ShooterData> {
            new Game_Mgr.ShooterData { Rank = 1, Name = "ACE", Score = 9100 },
            new Game_Mgr.ShooterData { Rank = 2, Name = "BOB", Score = 4200 },
        };
        Game_Mgr.ShooterLists = new List<Game_Mgr.ShooterData>(ranks);
        FileMgr fileMgr = Singleton<FileMgr>.Instance;
        // The list is saved in two calls, SaveRankDataSetting then SaveData. The reload below
        // mirrors them with LoadData then LoadShooterDataSetting.
        fileMgr.SaveRankDataSetting();
        fileMgr.SaveData(fileMgr.strRankDataPath);

        // The bytes on disk, read as UTF-8, contain neither a player's name nor the field name
        // Score, so the file is not plain JSON.
        string text = Encoding.UTF8.GetString(File.ReadAllBytes(Path.Combine(data.Dir, "Output", "RankData_Game7000")));
        Assert.DoesNotContain("ACE", text);
        Assert.DoesNotContain("Score", text);

        Host.Reset();   // the next start
        // The list is emptied and isFirstPlay set false, so the assertions show only what loading
        // restores.
        Game_Mgr.ShooterLists.Clear();
        Game_Mgr.isFirstPlay = false;
        fileMgr = Singleton<FileMgr>.Instance;
        fileMgr.LoadData(fileMgr.strRankDataPath);
        fileMgr.LoadShooterDataSetting();
        // The reloaded list equals the saved one entry for entry, and a file that was found leaves
        // isFirstPlay false.
        Assert.Equal(ranks, Game_Mgr.ShooterLists);
        Assert.False(Game_Mgr.isFirstPlay);
    }

    [Fact]
    public void MissingRankingFileIsTheFirstPlay()
    {
        // A fresh data folder has no ranking file, so loading sets isFirstPlay and leaves the list
        // empty.
        Game_Mgr.ShooterLists.Clear();
        Game_Mgr.isFirstPlay = false;
        FileMgr fileMgr = Singleton<FileMgr>.Instance;
        fileMgr.LoadData(fileMgr.strRankDataPath);
        fileMgr.LoadShooterDataSetting();
        Assert.True(Game_Mgr.isFirstPlay);
        Assert.Empty(Game_Mgr.ShooterLists);
    }

    [Fact]
    public void UnreadableRankingFileGivesAnEmptyListAndAnError()
    {
        // Plain JSON, with its numbers as strings, sits where the encrypted ranking file is
        // expected.
        WriteData("Output/RankData_Game7000", "[{\"Rank\": \"1\", \"Name\": \"ACE\", \"Score\": \"9100\"}]");
        Game_Mgr.ShooterLists.Clear();
        var errors = new List<string>();
        // Collects Error messages only; the finally unsubscribes the handler even if loading
        // throws, so it cannot outlive the test.
        Application.LogCallback onLog = (condition, stackTrace, type) => {
            if (type == LogType.Error) errors.Add(condition);
        };
        Application.logMessageReceived += onLog;
        try {
            FileMgr fileMgr = Singleton<FileMgr>.Instance;
            fileMgr.LoadData(fileMgr.strRankDataPath);
            fileMgr.LoadShooterDataSetting();
        } finally {
            Application.logMessageReceived -= onLog;
        }
        // Unreadable content leaves the list empty and logs exactly one error rather than
        // throwing.
        Assert.Empty(Game_Mgr.ShooterLists);
        Assert.Single(errors);
    }

    [Fact]
    public void LogFileGetsEveryMessageUntilDestroy()
    {
        // Loading twice must still give one log file and one copy of each message, as the count
        // below checks.
        MHLogManager.LoadLog();
        MHLogManager.LoadLog();
        Debug.Log("plain message");
        Debug.LogError("error message");
        MHLogManager.Destroy();
        Debug.Log("after destroy");

        string log = File.ReadAllText(Assert.Single(Directory.GetFiles(Path.Combine(data.Dir, "Output", "Log"))));
        Assert.Contains("plain message", log);
        Assert.Contains("error message", log);
        Assert.DoesNotContain("after destroy", log);
        // Splitting on the message gives one more piece than it has occurrences, so 1 means the
        // message was written exactly once.
        Assert.Equal(1, log.Split("plain message").Length - 1);
    }
}
