/*
 * Builds Unity WWW requests: a form posts as form data, a null form sends a plain GET, and bytes
 * post with an octet-stream Content-Type.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Helper
{
    public class HTTPClient
    {
        public static WWW Post(string url, WWWForm form)
        {
            return form != null ? new WWW(url, form) : new WWW(url);
        }

        public static WWW Post(string url, byte[] data)
        {
            Dictionary<string, string> headers = new Dictionary<string, string>();
            headers["Content-Type"] = "application/octet-stream";
            return new WWW(url, data, headers);
        }
    }
}
