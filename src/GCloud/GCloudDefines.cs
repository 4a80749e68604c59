/*
 * Declares the callback types and the codes used for GCloud account handling. Public handlers
 * receive a Result, and some also receive a payload, for init, login, logout, reset and actions.
 * Internal Apollo delegates carry an object id and a function name, with their strings marshalled
 * as LPStr (ANSI C strings) for native interop.
 */
using System;
using System.Runtime.InteropServices;

namespace GCloud
{
    public delegate void AccountInitializeHandle(Result result, ApolloBufferBase initInfo);
    public delegate void AccountLoginHandle(Result result, AccountInfo accountInfo);
    public delegate void AccountLogoutHandle(Result result);
    public delegate void AccountResetHandle(Result result);
    public delegate void ActionDelegate(Result result, ActionBufferBase action);

    /// <summary>
    /// Buffer variants pass an IntPtr plus its size in bytes instead of a managed array. Result
    /// variants add either an int code or a result pointer with its own size.
    /// </summary>
    internal delegate void ApolloSendBufferDelegate(ulong objectId, [MarshalAs(UnmanagedType.LPStr)] string function, IntPtr buffer, int size);
    internal delegate void ApolloSendMessageDelegate(ulong objectId, [MarshalAs(UnmanagedType.LPStr)] string function, [MarshalAs(UnmanagedType.LPStr)] string param);
    internal delegate void ApolloSendResultBufferDelegate(ulong objectId, [MarshalAs(UnmanagedType.LPStr)] string function, int result, IntPtr buffer, int size);
    internal delegate void ApolloSendResultDelegate(ulong objectId, [MarshalAs(UnmanagedType.LPStr)] string function, int result);
    internal delegate void ApolloSendResultStructBufferDelegate(ulong objectId, [MarshalAs(UnmanagedType.LPStr)] string function, IntPtr resultBuffer, int resultSize, IntPtr buffer, int size);
    internal delegate void ApolloSendResultStructDelegate(ulong objectId, [MarshalAs(UnmanagedType.LPStr)] string function, IntPtr resultBuffer, int size);
    internal delegate void ApolloSendStructDelegate(ulong objectId, [MarshalAs(UnmanagedType.LPStr)] string function, IntPtr param);

    public enum ChannelType
    {
        None = 0,
        Wechat = 1,
        QQ = 2,
        WTLogin = 3,
        /// <summary>
        /// 4 is unused, since WTLogin is 3 and Guest is 5.
        /// </summary>
        Guest = 5,
        AutoLogin = 6,
        QQByQR = 7,
        WechatByQR = 8,
    }

    public enum ClientType
    {
        None = 0,
        Android = 1,
        IOS = 2,
        PC = 3,
    }
}
