/*
 * Logging helpers that forward to the engine's logger. The message arguments are concatenated into
 * one string, and a null argument array logs the text "Null".
 */
using System;

/// <summary>
/// 游戏日志：各参数拼成一行交给引擎日志；enabled 供调用处判断是否输出详细日志
/// </summary>
public static class Debug
{
	/// <summary>
	/// The methods here never check this flag, so every call logs.
	/// </summary>
	public static bool enabled = true;

	public static void Log(params object[] messages)
	{
		UnityEngine.Debug.Log(Join(messages));
	}

	public static void LogFormat(string format, params object[] args)
	{
		UnityEngine.Debug.LogFormat(format, args);
	}

	public static void LogWarning(params object[] messages)
	{
		UnityEngine.Debug.LogWarning(Join(messages));
	}

	public static void LogError(params object[] messages)
	{
		UnityEngine.Debug.LogError(Join(messages));
	}

	public static void LogException(Exception exception)
	{
		UnityEngine.Debug.LogException(exception);
	}

	private static string Join(object[] messages)
	{
		// Null elements inside the array are concatenated as empty text.
		return messages == null ? "Null" : string.Concat(messages);
	}
}
