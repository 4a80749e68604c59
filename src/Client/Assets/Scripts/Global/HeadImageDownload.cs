using System.Collections.Generic;
using System.IO;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using System;

[XLua.Hotfix]
public class HeadImageDownload : MonoBehaviour
{
    public delegate void OnIconLoaded(Texture2D texture);

    /// <summary>
    /// 缓存图片的最大数量
    /// </summary>
    private int maxSize = 100;

    /// <summary>
    /// 保存的是图片的网址
    /// </summary>
    private List<string> urls = new List<string>();

    /// <summary>
    /// 保存的是缓存图片
    /// </summary>
    private List<Texture2D> textures = new List<Texture2D>();

    /// <summary>
    /// 关于图片使用次数的缓存队列
    /// </summary>
    private List<IconIndexNode> iconIndexList = new List<IconIndexNode>();

    /// <summary>
    /// 图片下载好了之后的回调
    /// </summary>
    private Dictionary<string, OnIconLoaded> onLoadFinishDic = new Dictionary<string, OnIconLoaded>();

    /// <summary>
    /// 加载中的url
    /// </summary>
    private List<string> onLoadingUrls = new List<string>();

    /// <summary>
    /// 记录使用次数所用Dict
    /// 格式是<url_MD5,IconIndexNode>
    /// </summary>
    private Dictionary<string, IconIndexNode> iconUsedtimeCached = new Dictionary<string, IconIndexNode>();

    /// <summary>
    /// Age in days after which a cached PNG counts as outdated and is downloaded again.
    /// </summary>
    private double timeToChangeImg = 1;

    private string cacheDir = "img_cache/";
    /// <summary>
    /// Path, relative to the cache directory, of the text file holding one "MD5=time" line per
    /// index node.
    /// </summary>
    private string cacheTextName = "used_time_text/CacheTextureList";
    /// <summary>
    /// Next Time.time at which Update runs RecordUsed; stays at MaxValue until Awake sets it 60
    /// seconds ahead.
    /// </summary>
    private float timeToRefresh = float.MaxValue;

    private static HeadImageDownload mInstance;

    /// <summary>
    /// Built on first access on a new GameObject kept across scene loads.
    /// </summary>
    public static HeadImageDownload instance
    {
        get
        {
            if (mInstance == null)
            {
                GameObject go = new UnityEngine.GameObject();
                UnityEngine.Object.DontDestroyOnLoad(go);
                go.name = "HeadImgDownload";

                mInstance = go.AddComponent<HeadImageDownload>();
            }

            return mInstance;
        }
    }

    private void Awake()
    {
        ParseUsedCountText();

        timeToRefresh = Time.time + 60;
    }

    void Update()
    {
        if (timeToRefresh < Time.time)
        {
            RecordUsed();            
        }
    }

    public void GetImageFromUrl(string url, bool dontCache = false, UnityAction onDownload = null, OnIconLoaded onLoaded = null)
    {
        if (string.IsNullOrEmpty(url))
        {
            return;
        }

        //注册下载完成后的回调
        RegisterLoadedCallback(url, onLoaded);

        //先从内存里找有没有，有的话直接返回，结束
        Texture2D texture = GetTextureFromRam(url);
        // The callback is registered before this lookup, so a memory hit calls it at once, inside
        // this call.
        if (texture != null)
        {
            if (onLoadFinishDic != null)
            {
                ExecuteCallback(url, texture);
            }
            return;
        }

        //从内存里没取到就从文件里取，取到了返回，结束
        string MD5 = GetUrlMD5(url);
        // A file counts only if it has an index node and is fresh; otherwise the image is
        // downloaded again.
        if (HaveTextureInFile(MD5, url))
        {
            CoroutineProxy.Start(LoadFromFile(url, MD5));
            return;
        }

        // Past both caches: the URL's MD5 gets a pending stamp, and a download starts unless one
        // for this URL is already running, in which case the registered callback is served when
        // that one finishes.
        if (onDownload != null)
        {
            onDownload();
        }

        //既然有下载行为那就是说使用频繁了
        iconUsedtimeRegister(Utils.StringToMD5(url), 1);

        //从网上下载
        if (!onLoadingUrls.Contains(url))
            CoroutineProxy.Start(LoadWithWWW(url, !dontCache));
    }

    private void RegisterLoadedCallback(string url, OnIconLoaded cb)
    {
        if (cb == null)
        {
            return;
        }

        // Delegates are combined, so several HeadImage components waiting on one URL are all
        // called from a single load.
        if (onLoadFinishDic.ContainsKey(url))
        {
            onLoadFinishDic[url] += cb;
        }
        else
        {
            onLoadFinishDic.Add(url, cb);
        }
    }

    public static void UnRegisterLoadedCallback(string url, OnIconLoaded cb)
    {
        // Returns before touching instance so that unregistering never creates the singleton.
        if (mInstance == null)
        {
            return;
        }

        if (!string.IsNullOrEmpty(url) && instance.onLoadFinishDic.ContainsKey(url))
        {
            instance.onLoadFinishDic[url] -= cb;
            // Removing the last handler leaves null, and the key is then dropped so the dictionary
            // holds only live entries.
            if (instance.onLoadFinishDic[url] == null)
            {
                instance.onLoadFinishDic.Remove(url);
            }
        }
    }

    /// <summary>
    /// 执行设置好的回调
    /// </summary>
    /// <param name="url"></param>
    /// <param name="texture"></param>
    private void ExecuteCallback(string url, Texture2D texture)
    {
        if (string.IsNullOrEmpty(url) || texture == null)
        {
            return;
        }

        // The whole multicast delegate runs once and the key is removed; a later request for the
        // same URL must register again.
        if (onLoadFinishDic.ContainsKey(url))
        {
            onLoadFinishDic[url](texture);
            onLoadFinishDic.Remove(url);
        }
    }

    IEnumerator LoadWithWWW(string url, bool needCached)
    {
        // The URL stays in onLoadingUrls for the length of the request, which stops
        // GetImageFromUrl from starting a second download.
        onLoadingUrls.Add(url);
        WWW www = new WWW(url);
        yield return www;
        onLoadingUrls.Remove(url);

        ParseWWW_To_Texture(www, url, needCached);
    }

    private void ParseWWW_To_Texture(WWW www, string url, bool needCached)
    {
        // On an error it returns without calling back, so callbacks for this URL stay registered
        // until a later load or an unregister.
        if (!string.IsNullOrEmpty(www.error))
        {
            return;
        }
        string contentTypeKey = "CONTENT-TYPE";
        string contentType = string.Empty;
        string textureType = string.Empty;

        //getTextureType
        if (www.responseHeaders != null && www.responseHeaders.TryGetValue(contentTypeKey, out contentType) && !string.IsNullOrEmpty(contentType))
        {
            textureType = GetType(contentType);
        }
        Texture2D tex;
        if (textureType == "gif")
        {
            tex = UnityGifTexture.GetTexture(www.bytes, FilterMode.Bilinear, TextureWrapMode.Clamp, false);
        }
        else
        {
            tex = www.texture;
        }

        if (onLoadFinishDic != null)
        {
            ExecuteCallback(url, tex);
        }
        else
        {
            Debug.LogError("not callback" + www.url);
        }

        //自己头像不缓存到本地
        if (url != Global.userData.headUrl)
        {
            SaveImgToLocal(tex, url, needCached);
        }
        else
        {
            // The user's own head URL only goes to memory; HaveTextureInFile also refuses it, so
            // it is downloaded whenever it is not in memory.
            AddTexture(url, tex);
        }
    }

    /// <summary>
    /// Returns the lowercased subtype of an image content type when it is png, jpeg or gif, so
    /// "image/JPEG" gives "jpeg" while "image/webp" and "text/html" give an empty string.
    /// </summary>
    private string GetType(string contentType)
    {
        string[] str = contentType.Split('/');

        if (str[0] == "image")
        {
            if (str[1].ToLower() == "png" || str[1].ToLower() == "jpeg" || str[1].ToLower() == "gif")
            {
                return str[1].ToLower();
            }
            else
            {
                return string.Empty;
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// 判断本地文件里有没有图片
    /// </summary>
    /// <param name="MD5"></param>
    /// <param name="url"></param>
    /// <returns></returns>
    private bool HaveTextureInFile(string MD5, string url)
    {
        // haveFile needs a non-empty MD5, a URL other than the user's own head, and the PNG on
        // disk.
        bool haveFile = !string.IsNullOrEmpty(MD5) && Global.userData.headUrl != url && File.Exists(GetCachedPngPath(MD5));

        //存储过久就置为true，使其重新下载
        bool outdated = true;

        if (haveFile)
        {
            IconIndexNode tInode = GetItemFromList(MD5);

            if(tInode == null)
            {
                return false;
            }
            DateTime time = NewDays.ConvertIntDateTime(tInode.usedTime);

            // A node stamped at 10:00 stays fresh until 10:00 the next day; after that Compare is
            // positive and the image is downloaded again.
            outdated = DateTime.Compare(DateTime.Now, time.AddDays(timeToChangeImg)) > 0;
        }



        return haveFile && !outdated;
    }

    /// <summary>
    /// 下载图片后，把图片缓存至文件或以url为键对应添加至内存
    /// </summary>
    private void SaveImgToLocal(Texture2D texture, string url, bool needCached)
    {
        // The PNG and index text are written only when caching is asked for and outside the
        // editor; the texture always goes to memory.
        if (needCached)
        {
            if (!Application.isEditor)
            {
                string MD5 = GetUrlMD5(url);
                if (!string.IsNullOrEmpty(MD5))
                {
                    iconUsedtimeRegister(MD5, 1);

                    // RecordUsed also moves timeToRefresh 60 seconds on, so each save delays the
                    // next periodic run.
                    RecordUsed();

                    CachedTexture(MD5, texture);
                }
            }
        }

        AddTexture(url, texture);
    }

    private void iconUsedtimeRegister(string MD5, int usedCount)
    {
        // Repeated registrations for one MD5 only refresh its timestamp to the current
        // LocalTimeStamp.
        if (iconUsedtimeCached.ContainsKey(MD5))
        {
            iconUsedtimeCached[MD5].usedTime = NewDays.LocalTimeStamp;            
        }
        else
        {
            IconIndexNode node = new IconIndexNode(MD5, NewDays.LocalTimeStamp);
            iconUsedtimeCached.Add(MD5, node);
        }
    }

    private void CachedTexture(string MD5, Texture2D texture)
    {
        TextureCachedManage(MD5, texture);
        WriteText();
    }

    /// <summary>
    /// 在本地保存图片文件，然后把使用情况存到列表里
    /// </summary>
    /// <param name="MD5"></param>
    /// <param name="texture"></param>
    private void TextureCachedManage(string MD5, Texture2D texture)
    {
        // When the index is full, one node goes before the new one is added: the loop picks the
        // node with the largest usedTime, the first one on ties, and its PNG is deleted.
        if (iconIndexList.Count >= maxSize)
        {
            string removeMD5 = iconIndexList[0].MD5;
            long maxUsedtime = iconIndexList[0].usedTime;
            IconIndexNode removeNode = iconIndexList[0];

            for (int i = 1; i < iconIndexList.Count; i++)
            {
                if (maxUsedtime < iconIndexList[i].usedTime)
                {
                    maxUsedtime = iconIndexList[i].usedTime;
                    removeMD5 = iconIndexList[i].MD5;
                    removeNode = iconIndexList[i];
                }
            }

            iconIndexList.Remove(removeNode);

            File.Delete(GetCachedPngPath(removeMD5));
        }

        IconIndexNode node = new IconIndexNode(MD5, NewDays.LocalTimeStamp);
        iconIndexList.Add(node);

        string path = GetCachedPngPath(MD5);
        // The file is always PNG-encoded, whatever format was downloaded, at the path
        // HaveTextureInFile and LoadFromFile look up.
        FileEx.WriteAllBytes(path, texture.EncodeToPNG(), true);
    }

    /// <summary>
    /// 根据MD5从list里取子结点
    /// </summary>
    /// <param name="MD5"></param>
    /// <returns></returns>
    private IconIndexNode GetItemFromList(string MD5)
    {
        foreach (var item in iconIndexList)
        {
            if (item.MD5 == MD5)
            {
                return item;
            }
        }

        return null;
    }

    // 每过一分钟保存一次缓存的数据
    private void RecordUsed()
    {
        // Advances from the previous deadline, not from Time.time.
        timeToRefresh += 60;

        if (iconUsedtimeCached.Count == 0)
        {
            return;
        }

        foreach (var item in iconIndexList)
        {
            // Only nodes already in the index take a pending stamp; stamps for MD5s without a node
            // stay in iconUsedtimeCached.
            if (iconUsedtimeCached.ContainsKey(item.MD5))
            {
                item.usedTime = iconUsedtimeCached[item.MD5].usedTime;
                iconUsedtimeCached.Remove(item.MD5);
            }
        }
    }

    // 讲缓存的数据写入txt文件
    void WriteText()
    {
        string content = CreateUsedCountContent();
        // Overwrites the whole index file with the current iconIndexList.
        FileEx.WriteAllText(GetCacheFilePath() + cacheTextName, content, System.Text.Encoding.UTF8, true);
    }

    /// <summary>
    /// 对可用的url和texture缓存至列表
    /// </summary>
    /// <param name="url"></param>
    /// <param name="texture"></param>
    private void AddTexture(string url, Texture2D texture)
    {
        // Duplicates are ignored, so the first texture stored for a URL stays until evicted.
        if (string.IsNullOrEmpty(url) || texture == null || urls.Contains(url))
        {
            return;
        }

        // First in, first out: at 100 entries index 0 leaves both lists, which must stay aligned
        // by index.
        if (urls.Count >= maxSize)
        {
            urls.RemoveAt(0);
            textures.RemoveAt(0);
        }

        urls.Add(url);
        textures.Add(texture);
    }

    /// <summary>
    /// 读取记录图片使用次数的txt文件，从txt里缓存的内容读取存到缓存列表。
    /// 格式是
    /// MD5=time
    /// </summary>
    private void ParseUsedCountText()
    {
        if (!File.Exists(GetCacheFilePath() + cacheTextName))
        {
            return;
        }

        string content = File.ReadAllText(GetCacheFilePath() + cacheTextName);

        string[] rankWithNewLine = content.Split('\n');

        foreach (var item in rankWithNewLine)
        {
            if (item.Length > 0)
            {
                // Each non-empty line is split at its first "=", so "abc=123" gives MD5 "abc" and
                // usedTime 123.
                int splitIndex = item.IndexOf("=");
                IconIndexNode node = new IconIndexNode(item.Substring(0, splitIndex), long.Parse(item.Substring(splitIndex + 1, item.Length - splitIndex - 1)));

                nodeRegister(node);
            }
        }
    }

    private void nodeRegister(IconIndexNode node)
    {
        if (iconIndexList.Count >= maxSize)
        {
            // Lines after the first 100 are dropped.
            return;
        }

        iconIndexList.Add(node);
    }

    /// <summary>
    /// 用来生成写入txt文件的文本，格式是"MD5=使用时间\n"
    /// </summary>
    /// <returns></returns>
    private string CreateUsedCountContent()
    {
        string str = string.Empty;

        foreach (var item in iconIndexList)
        {
            str += item.MD5 + "=" + item.usedTime.ToString() + "\n";
        }

        return str;
    }

    private string GetCacheFilePath()
    {
        return Env.dataPath + cacheDir;
    }

    /// <summary>
    /// 使用URL计算MD5码
    /// </summary>
    /// <param name="url"></param>
    /// <returns></returns>
    private string GetUrlMD5(string url)
    {
        string valus = Utils.StringToMD5(url);

        return valus;
    }

    /// <summary>
    /// 从文件里获取的图片是异步的
    /// </summary>
    /// <param name="url"></param>
    /// <param name="MD5"></param>
    /// <returns></returns>
    IEnumerator LoadFromFile(string url, string MD5)
    {
        // The "File:" prefix lets WWW read the cached PNG as a local URL; the texture goes to the
        // callbacks but not into the memory cache, so the next request reads the file again.
        string file = "File:" + GetCachedPngPath(MD5);
        WWW www = new WWW(file);
        yield return www;

        if (onLoadFinishDic != null)
        {
            ExecuteCallback(url, www.texture);
        }
    }

    /// <summary>
    /// 从缓存里取图片
    /// </summary>
    /// <param name="url"></param>
    /// <returns></returns>
    private Texture2D GetTextureFromRam(string url)
    {
        // urls and textures run in parallel, so the index found in urls points at the matching
        // texture.
        int index = urls.IndexOf(url);
        if (index >= 0)
        {
            return textures[index];
        }

        return null;
    }

    private string GetCachedPngPath(string MD5)
    {
        return GetCacheFilePath() + MD5 + ".png";
    }

    /// <summary>
    /// One index entry: the MD5 that names a cached PNG and the timestamp used for freshness and
    /// eviction.
    /// </summary>
    class IconIndexNode
    {
        public string MD5;
        public long usedTime;

        public IconIndexNode(string md5, long usedtime)
        {
            MD5 = md5;
            usedTime = usedtime;
        }
    }
}
