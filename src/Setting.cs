/*
 * Wraps one game configuration file chosen at run time. Load records the given name and reads the
 * JSON through MHFileManager.ReadGameConfig, and the typed getters and setters read and change
 * that object through MHJsonParser. Save writes it back under the Output folder. The constructor
 * loads nothing, so Load must be called before any getter or setter; before that call, and after
 * Release, they pass a null object to the parser. The indexed overloads first fetch the array
 * stored under a key and then the element at an index.
 */
using System;
using System.Net.Json;
using UnityEngine;

public class Setting : SingletonA<Setting> {

    #region String Value
    private string paths;
    #endregion StringValue

    #region JsonValue
    JsonObject m_json;
    #endregion JsonValue

    private Setting() {
    }

    public void Release() {
        m_json = null;
    }
    /// <summary>
    /// 파일 경로 GameConfig안에서 찾음
    /// </summary>
    /// <param name="setting"></param>
    public void Load(string setting) {
        // The name is kept because Save reuses it: after Load("stage.json"), Save writes
        // "Output/stage.json", a path built separately from whatever location ReadGameConfig
        // resolved.
        paths = setting;
        m_json = MHFileManager.ReadGameConfig(setting);
    }

    public void Save() {
        MHFileManager.Write(string.Format("Output/{0}", paths), m_json);
    }

    public bool GetValueBool(string key) {
        return MHJsonParser.Instance.GetBoolValue(m_json, key);
    }

    /// <summary>
    /// A missing element gives false. Otherwise only a value equal to the string "True" gives true,
    /// while "False", "true", "1" or any other value leave rValue at false.
    /// </summary>
    public bool GetValueBool(string key, int nIdx) {
        JsonObject jsonArray = MHJsonParser.Instance.GetJsonObject(this.m_json, key);
        var jsonValue = MHJsonParser.Instance.GetArrayValue(jsonArray, nIdx);
        if(jsonValue == null) {
            return false;
        }

        bool rValue = false;
        if(jsonValue.Equals("False")) {
            rValue = false;
        } else if(jsonValue.Equals("True")) {
            rValue = true;
        }

        return rValue;
    }

    public Int32 GetValueInt(string key) {
        return (int)MHJsonParser.Instance.GetIntegerValue(m_json, key);
    }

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

    public float GetValueFloat(string key) {
        return MHJsonParser.Instance.GetfloatValue(m_json, key);
    }

    /// <summary>
    /// Reads the element as a double and narrows it to float, so digits beyond float precision are
    /// lost; a missing element gives 0.0f.
    /// </summary>
    public float GetValueFloat(string key, Int32 nIdx) {
        JsonObject jsonArray = MHJsonParser.Instance.GetJsonObject(this.m_json, key);
        var jsonValue = MHJsonParser.Instance.GetArrayValue(jsonArray, nIdx);
        if(jsonValue == null) {
            return 0.0f;
        }

        return (float)Convert.ToDouble(jsonValue);
    }

    public void SetObjectValue(String key, String value) {
        MHJsonParser.Instance.SetObjectValue(m_json, key, value);
    }

    public void SetObjectValue(String key, Int32 value) {
        MHJsonParser.Instance.SetObjectValue(m_json, key, value);
    }

    public void SetObjectValue(String key, float value) {
        MHJsonParser.Instance.SetObjectValue(m_json, key, value);
    }

    /// <summary>
    /// This setter is internal, unlike the others, so only code in the same assembly can store a
    /// bool directly.
    /// </summary>
    internal void SetObjectValue(String key, bool value) {
        MHJsonParser.Instance.SetObjectValue(m_json, key, value);
    }

    /// <summary>
    /// Each array setter returns without change when no array is stored under key, and none of them
    /// creates one.
    /// </summary>
    public void SetArrayValue(string key, int nIdx, string value) {
        JsonObject jsonArray = MHJsonParser.Instance.GetJsonObject(this.m_json, key);
        if(jsonArray == null) {
            return;
        }
        MHJsonParser.Instance.SetArrayValue(jsonArray, nIdx, value);
    }

    public void SetArrayValue(string key, int nIdx, bool value) {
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

    public void SetArrayValue(string key, int nIdx, float value) {
        JsonObject jsonArray = MHJsonParser.Instance.GetJsonObject(this.m_json, key);
        if(jsonArray == null) {
            return;
        }

        MHJsonParser.Instance.SetArrayValue(jsonArray, nIdx, value);
    }
}
