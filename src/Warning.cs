/*
 * Loads a sensor configuration whose file name comes from the main configuration's "warningtype"
 * entry, and gives typed read and write access to it through MHJsonParser. The constructor depends
 * on Config.Instance already holding data and passes the type name to
 * MHFileManager.ReadSensorConfig. Save writes the object back to a path built from the same name.
 * Release drops the object, so later accessors pass null to the parser.
 */
using System;
using System.Net.Json;
using UnityEngine;

public class Warning : SingletonA<Warning> {

    #region JsonValue
    public JsonObject m_json { get; set; }
    #endregion JsonValue

    private string m_strWarningType;

    private Warning() {
        var config = (JsonObjectCollection)SingletonA<Config>.Instance.m_json;
        // If Config holds no data, the constructor stops here and leaves both m_json and the
        // warning type unset. Save would then format a null name, producing "SensorConfig/".
        if(config == null) return;

        m_strWarningType = SingletonA<Config>.Instance.GetValueString("warningtype");

        m_json = MHFileManager.ReadSensorConfig(m_strWarningType);
        // Logged through LogError, so the loaded type name also shows when only errors are
        // displayed.
        Debug.LogError(string.Format("{0} Load...",m_strWarningType));
    }

    public void Release() {
        m_json = null;
    }

    /// <summary>
    /// Writes back the sensor file it was loaded from, SensorConfig/warningtype.json.
    /// </summary>
    public void Save() {
        MHFileManager.Write(string.Format("SensorConfig/{0}", m_strWarningType), m_json);
    }
    
    public Int32 GetValueInt(string key) {
        return (int)MHJsonParser.Instance.GetIntegerValue(m_json, key);
    }

    /// <summary>
    /// The indexed reads return 0 or 0.0 when the element at nIdx is missing, and otherwise convert
    /// it with Convert.
    /// </summary>
    public int GetValueInt(string key, int nIdx) {
        JsonObject jsonArray = MHJsonParser.Instance.GetJsonObject(m_json, key);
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
        JsonObject jsonArray = MHJsonParser.Instance.GetJsonObject(m_json, key);
        var jsonValue = MHJsonParser.Instance.GetArrayValue(jsonArray, nIdx);

        if(jsonValue == null) {
            return 0.0;
        }

        return Convert.ToDouble(jsonValue);
    }
        
    public void SetObjectValue(String key, String value) {
        MHJsonParser.Instance.SetObjectValue(m_json, key, value);
    }

    public void SetObjectValue(String key, Int32 value) {
        MHJsonParser.Instance.SetObjectValue(m_json, key, value);
    }

    public void SetArrayValue(string key, int nIdx, string value) {
        JsonObject jsonArray = MHJsonParser.Instance.GetJsonObject(m_json, key);
        if(jsonArray == null) {
            return;
        }
        MHJsonParser.Instance.SetArrayValue(jsonArray, nIdx, value);
    }

    public void SetArrayValue(string key, int nIdx, Int32 value) {
        JsonObject jsonArray = MHJsonParser.Instance.GetJsonObject(m_json, key);
        if(jsonArray == null) {
            return;
        }
        MHJsonParser.Instance.SetArrayValue(jsonArray, nIdx, value);
    }
}
