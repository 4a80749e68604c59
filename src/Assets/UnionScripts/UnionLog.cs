/*
 * Writes message, warning, error and exception lines through Debug, each behind its own switch and
 * Debug.enabled. Message, warning and error text is prefixed by GetLogString; exceptions go
 * straight to Debug.LogException with no prefix.
 */
using System;

public sealed class UnionLog
{
	private bool m_EnableTime;

	private bool m_EnableModule;

	private bool m_EnableMessageLog;

	private bool m_EnableWarningLog;

	private bool m_EnableErrorLog;

	private bool m_EnableExceptionLog;

	public UnionLog()
	{
		m_EnableTime = true;
		m_EnableModule = true;
		m_EnableMessageLog = true;
		m_EnableWarningLog = true;
		m_EnableErrorLog = true;
		m_EnableExceptionLog = true;
	}

	public void Message(UnionLogType module, object message)
	{
		if (m_EnableMessageLog && Debug.enabled)
		{
			Debug.Log(GetLogString(module, message));
		}
	}

	public void Warning(UnionLogType module, object message)
	{
		if (m_EnableWarningLog && Debug.enabled)
		{
			Debug.LogWarning(GetLogString(module, message));
		}
	}

	public void Error(UnionLogType module, object message)
	{
		if (m_EnableErrorLog && Debug.enabled)
		{
			Debug.LogError(GetLogString(module, message));
		}
	}

	public void Exception(System.Exception exception)
	{
		if (m_EnableExceptionLog && Debug.enabled)
		{
			Debug.LogException(exception);
		}
	}

	private string GetLogString(UnionLogType module, object message)
	{
		// With both prefixes on, a module that prints as Net and message "x" give
		// "[time][Union]-[Net] x" with no gap before the tag; with both off the result is " x",
		// keeping the leading space.
		return string.Format("{0}{1} {2}", m_EnableTime ? GetTimeString() : string.Empty, m_EnableModule ? GetModuleString(module) : string.Empty, message);
	}

	private string GetTimeString()
	{
		return DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss]");
	}

	private string GetModuleString(UnionLogType module)
	{
		return string.Format("[Union]-[{0}]", module);
	}

	/// <summary>
	/// Only writes a warning when Debug.enabled; no field is changed.
	/// </summary>
	public void Destroy()
	{
		if (Debug.enabled)
		{
			Debug.LogWarning("close log file");
		}
	}
}
