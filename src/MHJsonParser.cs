using System;
using System.Globalization;
using System.Net.Json;
using Newtonsoft.Json.Linq;

/// <summary>
/// JsonObject 값 읽기/쓰기. A missing key or item, or a null JsonObject, reads as 0, 0.0, false,
/// "" or null, and writes to it are skipped.
/// </summary>
public class MHJsonParser : SingletonA<MHJsonParser> {

    private MHJsonParser() {
    }

    public bool GetBoolValue(JsonObject json, string key) {
        JToken token = GetToken(json, key);
        if(token == null) {
            return false;
        }
        if(token.Type == JTokenType.Boolean) {
            return (bool)token;
        }
        if(token.Type == JTokenType.String) {
            bool value;
            return bool.TryParse((string)token, out value) && value;
        }
        return ToDouble(token) != 0.0;
    }

    public long GetIntegerValue(JsonObject json, string key) {
        JToken token = GetToken(json, key);
        if(token == null) {
            return 0;
        }
        if(token.Type == JTokenType.Integer) {
            return (long)token;
        }
        return (long)ToDouble(token);
    }

    public double GetDoubleValue(JsonObject json, string key) {
        return ToDouble(GetToken(json, key));
    }

    public float GetfloatValue(JsonObject json, string key) {
        return (float)ToDouble(GetToken(json, key));
    }

    public string GetStringValue(JsonObject json, string key) {
        JToken token = GetToken(json, key);
        if(token == null) {
            return "";
        }
        if(token is JValue value) {
            return Convert.ToString(value.Value, CultureInfo.InvariantCulture);
        }
        return token.ToString();
    }

    /// <summary>
    /// key의 값(객체나 배열)을 돌려준다. 돌려받은 것을 고치면 원래 json에도 반영된다.
    /// </summary>
    public JsonObject GetJsonObject(JsonObject json, string key) {
        return JsonObject.From(GetToken(json, key));
    }

    /// <summary>
    /// 배열의 nIdx번째 값: long, double, string or bool; null when json is not an array or the
    /// item is missing or not a plain value.
    /// </summary>
    public object GetArrayValue(JsonObject json, int nIdx) {
        JArray array = json?.Token as JArray;
        if(array == null || nIdx < 0 || nIdx >= array.Count) {
            return null;
        }
        return (array[nIdx] as JValue)?.Value;
    }

    public void SetObjectValue(JsonObject json, string key, string value) {
        SetToken(json, key, new JValue(value));
    }

    public void SetObjectValue(JsonObject json, string key, int value) {
        SetToken(json, key, new JValue(value));
    }

    public void SetObjectValue(JsonObject json, string key, float value) {
        SetToken(json, key, FloatToken(value));
    }

    public void SetObjectValue(JsonObject json, string key, bool value) {
        SetToken(json, key, new JValue(value));
    }

    /// <summary>
    /// 배열의 nIdx번째 값을 바꾼다. An index outside the array changes nothing.
    /// </summary>
    public void SetArrayValue(JsonObject json, int nIdx, string value) {
        SetItem(json, nIdx, new JValue(value));
    }

    public void SetArrayValue(JsonObject json, int nIdx, int value) {
        SetItem(json, nIdx, new JValue(value));
    }

    public void SetArrayValue(JsonObject json, int nIdx, float value) {
        SetItem(json, nIdx, FloatToken(value));
    }

    /// <summary>
    /// bool은 "True"/"False" 문자열로 저장한다 (Setting.GetValueBool이 읽는 형식).
    /// </summary>
    public void SetArrayValue(JsonObject json, int nIdx, bool value) {
        SetItem(json, nIdx, new JValue(value ? "True" : "False"));
    }

    private static JToken GetToken(JsonObject json, string key) {
        JObject obj = json?.Token as JObject;
        if(obj == null || key == null) {
            return null;
        }
        JToken token;
        if(!obj.TryGetValue(key, out token) || token.Type == JTokenType.Null) {
            return null;
        }
        return token;
    }

    private static void SetToken(JsonObject json, string key, JToken value) {
        JObject obj = json?.Token as JObject;
        if(obj == null || key == null) {
            return;
        }
        obj[key] = value;
    }

    private static void SetItem(JsonObject json, int nIdx, JToken value) {
        JArray array = json?.Token as JArray;
        if(array == null || nIdx < 0 || nIdx >= array.Count) {
            return;
        }
        array[nIdx] = value;
    }

    /// <summary>
    /// float를 짧은 십진수로 (0.1f는 0.1로) 저장한다.
    /// </summary>
    private static JValue FloatToken(float value) {
        if(float.IsFinite(value)) {
            return new JValue((double)(decimal)value);
        }
        return new JValue((double)value);
    }

    /// <summary>
    /// 숫자, 숫자 문자열, bool을 double로; 그 밖에는 0.0.
    /// </summary>
    private static double ToDouble(JToken token) {
        if(token == null) {
            return 0.0;
        }
        switch(token.Type) {
            case JTokenType.Integer:
            case JTokenType.Float:
                return (double)token;
            case JTokenType.Boolean:
                return (bool)token ? 1.0 : 0.0;
            case JTokenType.String:
                double value;
                return double.TryParse((string)token, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0.0;
            default:
                return 0.0;
        }
    }
}
