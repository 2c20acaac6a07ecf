/*
 * Keeps the rank table as a JSON array and moves it between disk and Game_Mgr's shooter list.
 * LoadData decrypts and parses a file through LibAES256, then LoadShooterDataSetting copies its
 * entries into Game_Mgr. SaveRankDataSetting rebuilds the array from that list, and SaveData
 * encrypts and writes it. Each pair must run in that order because both halves share the jArray
 * field.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;
using System;
using System.Net.Json;

public class FileMgr : Singleton<FileMgr> {
    private JArray jArray;
    /// <summary>
    /// Evaluates to "Output/RankData_Game7000", which sits inside the folder that SaveData creates.
    /// </summary>
    public readonly string strRankDataPath = $"Output/RankData_Game{iGameLabel}";

    const int iGameLabel = 7000;
    public void Initailze() {
    }


    public void SaveData(string strPath) {
        try {
            MHFileManager.CreateDirectory("Output");
            Singleton<LibAES256>.Instance.Write(MHFileManager.PathForDocumentsFile(strPath), jArray.ToString());
        } catch(Exception e) {
            Debug.Log(e);
            Debug.Log("File Write Fall");
        }
    }

    public void LoadData(string strPath) {
        // A read or parse error leaves an empty array, as a missing file does, but only a missing
        // file also marks a first play.
        jArray = null;
        try {
            if(System.IO.File.Exists(MHFileManager.PathForDocumentsFile(strPath))) {
                jArray = JArray.Parse(Singleton<LibAES256>.Instance.Read(MHFileManager.PathForDocumentsFile(strPath)));
            } else {
                Debug.Log("NO File");
                Game_Mgr.isFirstPlay = true;
                jArray = new JArray();
            }
        } catch(Exception e) {
            jArray = new JArray();
            Debug.LogError(e);
        }
    }


    public void LoadShooterDataSetting() {
        foreach(JObject entry in jArray) {
            Game_Mgr.tShooterData.Name = entry.GetValue("Name").ToString();
            Game_Mgr.tShooterData.Score = int.Parse(entry.GetValue("Score").ToString()); 
            Game_Mgr.tShooterData.Rank = int.Parse(entry.GetValue("Rank").ToString()); 
            Game_Mgr.ShooterLists.Add(Game_Mgr.tShooterData);
        }
    }
    public void SaveRankDataSetting() {
        jArray = new JArray();
        for(int i = 0; i < Game_Mgr.ShooterLists.Count;i++) {
            JObject entry = new JObject();
            // All three values are stored as strings. Loading reads them back with ToString and
            // int.Parse, so numeric JSON values would also parse.
            entry.Add("Rank", Game_Mgr.ShooterLists[i].Rank.ToString());
            entry.Add("Name", Game_Mgr.ShooterLists[i].Name.ToString());
            entry.Add("Score", Game_Mgr.ShooterLists[i].Score.ToString());
            jArray.Add(entry);
        }
    }

}
