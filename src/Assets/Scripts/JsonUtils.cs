using UnityEngine;
using LitJson;
using System;

public class JsonUtils
{
	public JsonUtils()
	{
	}

	public static int ToInt(JsonData json)
	{
		if (json == null)
		{
			return 0;
		}
		if (json.IsInt)
		{
			return (int)json;
		}

		string str = json.ToString();
		int val = 0;
		if (string.IsNullOrEmpty(str))
		{
			Debug.LogError("Parse long fail. Json is empty.");
		}
		else if(!Int32.TryParse(str, out val))
		{
			Debug.LogError("Parse int fail.:" + str);
		}

		return val;
	}
	
	/// <summary>
	/// Gets the int type attribute value of the given key field.
	/// </summary>
	/// <param name="json">JsondDataObject, should be a dictionary(json) object</param>
	/// <param name="key">The attribute's name</param>
	/// <param name="defaultValue">If json does not match these cases, return this value.</param>
	/// <returns>The value.</returns>
	public static int GetInt(JsonData json, string key, int defaultValue = 0)
	{
		if (json == null)
		{
			return defaultValue;
		}
		if (json.GetJsonType() == JsonType.Object
		    && json.Keys.Contains(key))
		{
			return ToInt(json[key]);
		}
		return defaultValue;
	}

	public static long ToLong(JsonData json)
	{
		if (json == null)
		{
			return 0L;
		}
		if (json.IsLong)
		{
			return (long)json;
		}
		long val = 0L;
		string str = json.ToString();
		if (string.IsNullOrEmpty(str))
		{
			Debug.LogError("Parse long fail. Json is empty.");
		}
		else if(!Int64.TryParse(str, out val))
		{
			//Double 转换, 以匹配asp传出的json内数值
			var valdb = 0.0;
			if (Double.TryParse(str, out valdb))
			{
				val = (long) valdb;
			}
			else
			{
				Debug.LogError("Parse long fail.: " + json.ToString());
			}
		}
		
		return val;
	}	

	public static long GetLong(JsonData json, string key, long defaultValue = 0L)
	{
		if (json == null)
		{
			return defaultValue;
		}
		if (json.GetJsonType() == JsonType.Object
		    && json.Keys.Contains(key))
		{
			return ToLong(json[key]);
		}
		return defaultValue;
	}


	public static string ToString(JsonData json)
	{
		return json != null ? json.ToString() : string.Empty;
	}
	
	/// <summary>
	/// Gets attribute value of the given key field.
	/// </summary>
	/// <param name="json">JsondDataObject, should be a dictionary(json) object</param>
	/// <param name="key">The attribute's name</param>
	/// <param name="defaultValue">If json does not match these cases, return this value.</param>
	/// <returns>The value.</returns>
	public static string GetString(JsonData json, string key, string defaultValue = "")
	{
		if (json == null)
		{
			return defaultValue;
		}
		if (json.GetJsonType() == JsonType.Object
		    && json.Keys.Contains(key))
		{
			return ToString(json[key]);
		}
		return defaultValue;
	}

	public static bool ToBool(JsonData json)
	{
		if (json == null)
		{
			return false;
		}
		return !json.IsBoolean ? (ToString(json).ToLower() == "true" ? true : false) : (bool)json;
	}

	/// <summary>
	/// Gets the bool type attribute value of the given key field.
	/// </summary>
	/// <param name="json">JsondDataObject, should be a dictionary(json) object</param>
	/// <param name="key">The attribute's name</param>
	/// <param name="defaultvalue">If json does not match these cases, return this value.</param>
	/// <returns>The value.</returns>
	public static bool GetBool(JsonData json, string key, bool defaultvalue = false)
	{
		if (json == null)
		{
			return defaultvalue;
		}
		if (json.GetJsonType() == JsonType.Object
		    && json.Keys.Contains(key))
		{
			return ToBool(json[key]);
		}
		return defaultvalue;
	}

	public static double ToDouble(JsonData json)
	{
		if (json == null)
		{
			return 0.0;
		}
		if (json.IsDouble)
		{
			return (double)json;
		}
		if (json.IsInt)
		{
			//eg: json : { "double": 5 }
			return Convert.ToDouble((int)json);
		}
		double dv = 0.0;
		var doubleStr = json.ToString();
		if (string.IsNullOrEmpty(doubleStr))
		{
		    Debug.LogError("Parse long fail. Json is empty.");
		}
		if (!double.TryParse(doubleStr, out dv))
		{
			Debug.LogError("Double parse fail.: " + doubleStr );		
		}
		return dv;
	}


	/// <summary>
	/// Gets the double type attribute value of the given key field.
	/// </summary>
	/// <param name="json">JsondDataObject, should be a dictionary(json) object</param>
	/// <param name="key">The attribute's name</param>
	/// <param name="defaultValue">If json does not match these cases, return this value.</param>
	/// <returns>The value.</returns>
	public static double GetDouble(JsonData json, string key, double defaultValue = 0.0)
	{
		if (json == null)
		{
			return defaultValue;
		}
		if (json.GetJsonType() == JsonType.Object
		    && json.Keys.Contains(key))
		{
			return ToDouble(json[key]);
		}
		return defaultValue;
	}
	
	public static float ToFloat(JsonData json)
	{
		var val = ToDouble(json);	
		return (float) val;
	}

	/// <summary>
	/// Gets the float type attribute value of the given key field.
	/// </summary>
	/// <param name="json">JsondDataObject, should be a dictionary(json) object</param>
	/// <param name="key">The attribute's name</param>
	/// <param name="defaultValue">If json does not match these cases, return this value.</param>
	/// <returns>The value.</returns>
	public static float GetFloat(JsonData json, string key, float defaultValue = 0f)
	{
		if (json == null)
		{
			return defaultValue;
		}
		if (json.GetJsonType() == JsonType.Object
		    && json.Keys.Contains(key))
		{
			return ToFloat(json[key]);
		}
		return defaultValue;
	}
	
	public static JsonData[] ToArray(JsonData json)
	{
		if (json == null)
		{
		    return new JsonData[0];
		}
		if (!json.IsArray)
		{
		    Debug.LogWarning("This json is not a array.");
		    return new JsonData[0];
		}
		else
		{
			JsonData[] ret = new JsonData[json.Count];
			for (int i = 0; i < json.Count; i++)
			{
				ret[i] = json[i];
			}
		    return ret;
		}
	}	
	
	/// <summary>
	/// Gets the array type attribute value of the given key field.
	/// </summary>
	/// <param name="json">JsondDataObject, should be a dictionary(json) object</param>
	/// <param name="key">The attribute's name</param>
	/// <returns>The value, or an empty array if json does not match these cases.</returns>
	public static JsonData[] GetArray(JsonData json, string key)
	{
		if (json == null)
		{
		    return new JsonData[0];
		}
		if (json.GetJsonType() == JsonType.Object
		    && json.Keys.Contains(key))
		{
			return ToArray(json[key]);
		}
		return new JsonData[0];
	}

	public static JsonData GetJson(JsonData json, string key)
	{
		if (json == null)
		{
			return null;
		}
		if (json.GetJsonType() == JsonType.Object
		    && json.Keys.Contains(key))
		{
			return json[key];
		}
		return null;
	}

	public static int GetRequestRet(JsonData json)
	{
		return GetInt(json, "ret", int.MinValue);
	}
}
