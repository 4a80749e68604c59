/*
 * Turns integer error codes into localized message text and shows it to the player.
 * GetErrorMessage tries a key built from the enum name of the code, then a key built from the raw
 * number, and finally falls back to a randomly chosen generic network message with the code
 * appended. FormatErrorMessage fills that text with arguments. ProcessErrorCodeGenerally logs the
 * code and pops the formatted text up through TopTip, and the "On" variant does this only for
 * codes listed in a given array.
 */
using System;
using UnityEngine;
public class ErrorCodeHelper
{
    /// <summary>
    /// 返回错误码对应的文本（从Language文件中读取）
    /// </summary>
    /// <param name="errorCode">错误码，或者注释（如果是负数错误码，可读性较差）</param>
    /// <param name="useDefaultWhenNotFound">是否使用默认提示信息（“网络不给力”）</param>
    public static string GetErrorMessage(int errorCode, bool useDefaultWhenNotFound = true)
    {
        string errorMessageKey = GetErrorMessageKey(errorCode);
        // ContainsKey is checked first so that a missing key gives null here instead of whatever
        // GetText returns for an unknown key.
        string message = Language.ContainsKey(errorMessageKey) ? Language.GetText(errorMessageKey) : null;
        if (string.IsNullOrEmpty(message))
        {
            //尝试使用另一个语言KEY
            string errorMessageKey2 = "E." + errorCode;
            message = Language.ContainsKey(errorMessageKey2) ? Language.GetText(errorMessageKey2) : null;
        }
        if (string.IsNullOrEmpty(message) && useDefaultWhenNotFound)
            return string.Format("{0}({1})", Language.GetText("Common.badNetworks" + UnityEngine.Random.Range(0, 3)), errorCode);

        return message;
    }
    /// <summary>
    /// 错误码对应的语言KEY
    /// </summary>
    /// <param name="errorCode">错误码</param>
    public static string GetErrorMessageKey(int errorCode)
    {
        return ("E." + (pb.CALVOTEC_ERR)errorCode);
    }
    /// <summary>
    /// 返回错误码对应的文本（从Language文件中读取）并用paramList格式化
    /// </summary>
    /// <param name="errorCode">错误码，或者注释（如果是负数错误码，可读性较差）</param>
    public static string FormatErrorMessage(int errorCode, params object[] paramList)
    {
        string message = GetErrorMessage(errorCode);
        // string.Format throws if the text uses more placeholders than paramList supplies, or
        // contains unescaped braces.
        return string.Format(message, paramList);
    }
    /// <summary>
    /// 通用处理错误码流程
    /// </summary>
    public static void ProcessErrorCodeGenerally(int errorCode, string msgPrefix = "", params object[] paramList)
    {
        // The "/" separator is logged only when a prefix was given.
        Debug.LogError(msgPrefix, !string.IsNullOrEmpty(msgPrefix) ? "/" : string.Empty, "ErrorCode:", errorCode);

        //弹出提示
        string msg = FormatErrorMessage(errorCode, paramList);
        if (!string.IsNullOrEmpty(msg))
            TopTip.Show(msg);
        else
            Debug.LogError("ErrorCode:find message exception @", errorCode);
    }
    /// <summary>
    /// 通用处理错误码流程，仅处理在supportedErrorCodeArr范围中的错误码
    /// </summary>
    public static void ProcessErrorCodeGenerallyOn(int errorCode, int[] supportedErrorCodeArr, string msgPrefix, params object[] paramList)
    {
        // A null array, or a code not in it, means nothing is logged or shown.
        if (supportedErrorCodeArr != null && Array.IndexOf(supportedErrorCodeArr, errorCode) >= 0)
        {
            ProcessErrorCodeGenerally(errorCode, msgPrefix, paramList);
        }
    }
}
