/*
 * Log priorities and callback signatures: the native-facing delegate receives each message as a
 * raw pointer, while the public handler receives a managed string.
 */
using System;

namespace GCloud
{
	internal delegate void LogDelegate (LogPriority pri, IntPtr msg);		// C++存储log委托
	public enum LogPriority									//日志等级
	{ 
		Debug	= 0,										//DEBUG
		Info	= 1,										//Info	
		Warning	= 2, 										//警告
		Event	= 3,										//事件
		Error   = 4,										//错误
		None    = 5,										//不输出
	}
	
	public delegate void LogHandler(LogPriority pri, string msg);	// C# 存储Log回调函数

	internal delegate void TXPerformSelectorDelegate(IntPtr selector);

	internal delegate void UnitySendMessageDelegate(IntPtr obj, IntPtr method, IntPtr msg);

}
