/*
 * Resolves a host name to one IP address string from a Unity coroutine. It starts the platform's
 * asynchronous DNS lookup, then polls a flag until the completion handler or a timeout sets it.
 * The completion handler and the polling loop share two captured locals: that flag and the chosen
 * address. When the loop ends, the caller's callback gets the address and whether it is non-empty.
 */
using System;
using System.Collections;
using System.Net;
using System.Threading;

public class DnsResolver
{
    public static IEnumerator StartResolveHostInCoroutine(string hostName, Action<string,bool> onResultCallback, float timeOut = 5f) 
    {
        bool asyncResult = false;
        string resultIp = null;

        AsyncCallback ResolveCompleteHandler = new AsyncCallback(delegate(IAsyncResult ar) {
            try
            {
                IPAddress[] addresses = Dns.EndGetHostAddresses(ar);
                if (addresses != null)
                {
                    for (int i = 0; i < addresses.Length; ++i)
                    {
                        Debug.Log("DnsResolver:", "ResolvedIp:", hostName, "->", addresses[i]);
                    }
                    if (addresses.Length > 0)
                    {
                        // Every returned address is logged, but only the first one is kept.
                        resultIp = addresses[0].ToString();
                    }
                }
            }
            catch (Exception e)
            {
                Debug.Log("DnsResolver:", "Exception:", e.Message);
                resultIp = null;
            }

            asyncResult = true;
        });

        // 异步解析hostname的操作
        Dns.BeginGetHostAddresses(hostName, ResolveCompleteHandler, null);

        float acquired = 0f;
        float updateInterval = 0.05f;
        while(!asyncResult)
        {
            yield return Yielders.GetWaitForSeconds(updateInterval);
            // Time is counted in fixed steps rather than measured, so the default 5 second limit
            // is passed after roughly 100 waits, however long each wait took.
            acquired += updateInterval;
            if(acquired > timeOut)
            {
                Debug.Log("DnsResolver:", "Timeout!");
                resultIp = null;
                asyncResult = true;
            }
        }

        if(onResultCallback != null)
        {
            onResultCallback(resultIp, !string.IsNullOrEmpty(resultIp));
            // A lookup that finishes after the timeout still writes the captured locals, but
            // nothing reads them anymore.
            onResultCallback = null;
        }

        yield break;
    }
}
