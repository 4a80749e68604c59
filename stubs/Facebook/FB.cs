// Stand-in for the Facebook SDK for Unity: sign-in answers for a local player (a stable local user id and token); graph calls answer that the service is not available here, but a notification to a user (a quiet message) is sent to him; the dialogs answer on the next frame: an app request is sent to the recipients passed in (without any, to one new local id, as no friend picker shows here), a share is posted; app events record nothing.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public enum HttpMethod { GET, POST, DELETE }

    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }
        IDictionary<string, object> ResultDictionary { get; }
        string RawResult { get; }
        bool Cancelled { get; }
    }
    public interface ILoginResult : IResult { AccessToken AccessToken { get; } }
    public interface IGraphResult : IResult { IList<object> ResultList { get; } Texture2D Texture { get; } }
    public interface IAppRequestResult : IResult { string RequestID { get; } IEnumerable<string> To { get; } }
    public interface IShareResult : IResult { string PostId { get; } }

    class Result : ILoginResult, IGraphResult, IAppRequestResult, IShareResult
    {
        public string Error { get; set; }
        public IDictionary<string, object> ResultDictionary { get; set; } = new Dictionary<string, object>();
        public string RawResult { get; set; } = string.Empty;
        public bool Cancelled { get; set; }
        public AccessToken AccessToken { get; set; }
        public IList<object> ResultList { get; } = new List<object>();
        /// <summary>
        /// Texture is always null in this stub.
        /// </summary>
        public Texture2D Texture => null;
        public string RequestID { get; set; }
        public IEnumerable<string> To { get; set; } = new string[0];
        public string PostId { get; set; }
        public static Result Unavailable => new Result { Error = "Facebook is not available here" };
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }
        public string TokenString { get; }
        public string UserId { get; }
        public DateTime ExpirationTime { get; }
        public IEnumerable<string> Permissions { get; }
        public AccessToken(string tokenString, string userId, DateTime expirationTime, IEnumerable<string> permissions)
        {
            TokenString = tokenString; UserId = userId; ExpirationTime = expirationTime; Permissions = permissions;
        }
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;

        /// <summary>
        /// Marks the SDK as initialised and calls onInitComplete at once, before returning. The
        /// Facebook SDK calls it only after its asynchronous start-up. onHideUnity is never called
        /// here.
        /// </summary>
        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        /// <summary>
        /// No login dialog is shown and the answer comes synchronously. Every requested permission
        /// is granted, and the result is never cancelled or in error, unlike the SDK's login.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            string id = PlayerPrefs.GetString("FB.LocalUserId", string.Empty);
            if (id.Length == 0)
            {
                id = (100000000000000L + new System.Random().Next()).ToString();
                PlayerPrefs.SetString("FB.LocalUserId", id);
            }
            var token = new AccessToken("local-" + id, id, DateTime.Now.AddYears(1), permissions ?? new string[0]);
            AccessToken.CurrentAccessToken = token;
            var r = new Result { AccessToken = token, RawResult = "{\"user_id\":\"" + id + "\",\"access_token\":\"" + token.TokenString + "\"}" };
            r.ResultDictionary["user_id"] = id;
            r.ResultDictionary["access_token"] = token.TokenString;
            callback?.Invoke(r);
        }

        public static void LogOut() => AccessToken.CurrentAccessToken = null;

        public static void ActivateApp() { }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null) { }

        // A notification posted to a user (POST /ID/notifications, a quiet message) is sent to him, a frame later; other graph calls are not available here.
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            if (method != HttpMethod.POST || !query.EndsWith("/notifications"))
            {
                callback?.Invoke(Result.Unavailable);
                return;
            }
            var r = new Result { RawResult = "{\"success\":true,\"to\":\"" + query.Split('/')[1] + "\"}" };
            r.ResultDictionary["success"] = true;
            PlayerLoop.Post(() => callback?.Invoke(r));
        }

        static long _sent;

        /// <summary>
        /// filters, excludeIds, maxRecipients, data and title are ignored here, while the SDK hands
        /// them to its request dialog.
        /// </summary>
        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
        {
            var ids = new List<string>(to ?? new[] { (100000000000000L + new System.Random().Next()).ToString() });
            string request = (DateTime.UtcNow.Ticks + ++_sent).ToString();
            var r = new Result { RequestID = request, To = ids, RawResult = "{\"request\":\"" + request + "\",\"to\":\"" + string.Join(",", ids) + "\"}" };
            PlayerLoop.Post(() => callback?.Invoke(r));
        }

        static void Posted(string toId, FacebookDelegate<IShareResult> callback)
        {
            string id = (string.IsNullOrEmpty(toId) ? AccessToken.CurrentAccessToken?.UserId : toId) + "_" + (DateTime.UtcNow.Ticks + ++_sent);
            var r = new Result { PostId = id, RawResult = "{\"id\":\"" + id + "\",\"posted\":true}" };
            PlayerLoop.Post(() => callback?.Invoke(r));
        }

        public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
            => Posted(null, callback);

        public static void FeedShare(string toId = "", Uri link = null, string linkName = "", string linkCaption = "", string linkDescription = "", Uri picture = null, string mediaSource = "", FacebookDelegate<IShareResult> callback = null)
            => Posted(toId, callback);
    }
}
