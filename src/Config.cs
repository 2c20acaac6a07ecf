/*
 * Holds the main configuration as a singleton JSON object. The private constructor loads it
 * through MHFileManager.ReadConfig, and the getters and setters read and change it in memory
 * through MHJsonParser. Save writes the whole object back under the name "config", and nothing
 * reaches disk before that. Release drops the object, so later calls pass null to the parser.
 */
using System;
using System.Net.Json;

public class Config : SingletonA<Config> {

    #region JsonValue
    public JsonObject m_json { get; private set; }
    #endregion JsonValue

    private Config() {
        m_json = MHFileManager.ReadConfig();
    }

    public void Release() {
        m_json = null;
    }

    public void Save() {
        MHFileManager.Write("config", m_json);
    }

    public bool GetValueBool(string key) {
        return MHJsonParser.Instance.GetBoolValue(m_json, key);
    }

    public Int32 GetValueInt(string key) {
        return (int)MHJsonParser.Instance.GetIntegerValue(m_json, key);
    }

    /// <summary>
    /// Reads the array stored under key and then its element at nIdx. A missing element gives 0;
    /// otherwise Convert.ToInt32 turns it into an int, so the string "12" becomes 12.
    /// </summary>
    public int GetValueInt(string key, int nIdx) {
        JsonObject jsonArray = MHJsonParser.Instance.GetJsonObject(this.m_json, key);
        var jsonValue = MHJsonParser.Instance.GetArrayValue(jsonArray, nIdx);
        if(jsonValue == null) {
            return 0;
        }

        return Convert.ToInt32(jsonValue);
    }

    public double GetValueDouble(string key) {
        return MHJsonParser.Instance.GetDoubleValue(m_json, key);
    }

    public double GetValueDouble(string key, Int32 nIdx) {
        JsonObject jsonArray = MHJsonParser.Instance.GetJsonObject(this.m_json, key);
        var jsonValue = MHJsonParser.Instance.GetArrayValue(jsonArray, nIdx);
        if(jsonValue == null) {
            return 0.0;
        }

        return Convert.ToDouble(jsonValue);
    }

    public string GetValueString(String key) {
        return MHJsonParser.Instance.GetStringValue(m_json, key);
    }

    public void SetObjectValue(String key, String value) {
        MHJsonParser.Instance.SetObjectValue(m_json, key, value);
    }

    public void SetObjectValue(String key, Int32 value) {
        MHJsonParser.Instance.SetObjectValue(m_json, key, value);
    }

    /// <summary>
    /// Returns without change when no array is stored under key, so the write is dropped rather
    /// than creating the array.
    /// </summary>
    public void SetArrayValue(string key, int nIdx, string value) {
        JsonObject jsonArray = MHJsonParser.Instance.GetJsonObject(this.m_json, key);
        if(jsonArray == null) {
            return;
        }
        MHJsonParser.Instance.SetArrayValue(jsonArray, nIdx, value);
    }

    public void SetArrayValue(string key, int nIdx, Int32 value) {
        JsonObject jsonArray = MHJsonParser.Instance.GetJsonObject(this.m_json, key);
        if(jsonArray == null) {
            return;
        }

        MHJsonParser.Instance.SetArrayValue(jsonArray, nIdx, value);
    }
}
