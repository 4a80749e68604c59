// ========================================
// *Description:      Zip类型的资源包，每一个资源都对应一个zip文件，检索器下载回来的资源是zip类型时，用此类
// ========================================
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

/// <summary>
/// Each unpack extracts an in-memory zip into a fresh folder and records each entry name with its
/// disk path. Resource objects are then built lazily on lookup, typed either by meta info
/// (GetExtractedRes) or by file extension (GetExtractedResByType). They stay cached until
/// DestroyRes or Dispose.
/// </summary>
public class I18NResourceBundleZip : I18NResourceBundleBase
{
    public I18NResourceBundleZip()
    {
        // Both maps are created here because UnpackResourceBundle and every lookup use them
        // without null checks.
        _dicResEntryPaths = new Dictionary<string, string>();
        _dicResEntries = new Dictionary<string, II18NRes>();
    }

    //解压后每个文件对应实际的磁盘路径
    private Dictionary<string, string> _dicResEntryPaths;
    //解压的资源入口对象对象
    private Dictionary<string, II18NRes> _dicResEntries;
    /// <summary>
    /// A per-unpack folder under ZipTempFolder, named by a new GUID so that separate unpacks write
    /// to separate folders.
    /// </summary>
    private string _outputFolder;

    //解压zip资源
    public override IEnumerator UnpackResourceBundle(byte[] resourceBytes, Action<bool, string, System.Object> onComplete)
    {
        // All extraction runs synchronously on the coroutine's first step. The callback then
        // receives the success flag, the error message (empty on success) and this bundle, and the
        // coroutine ends without ever yielding a value.
        bool succ = true;
        string reason = string.Empty;
        // Only the cached resource objects are reset here; _dicResEntryPaths keeps entries from
        // any earlier unpack of this bundle.
        _dicResEntries.Clear();

        _outputFolder = Path.Combine(I18NDirectory.ZipTempFolder, Guid.NewGuid().ToString());

        ZipInputStream s = null;
        FileStream writer = null;
        try
        {
            ZipEntry theEntry = null;
            // The whole archive stays in memory. Each GetNextEntry advances the stream, so the
            // Read calls below return only that entry's data.
            s = new ZipInputStream(new MemoryStream(resourceBytes));
            while ((theEntry = s.GetNextEntry()) != null)
            {
                if (!String.IsNullOrEmpty(theEntry.Name))
                {
                    var fname = theEntry.Name;
                    var tmpPath = Path.Combine(_outputFolder, fname);
                    // Normalizes separators so that directory entries end in "/" and the
                    // containment check compares like with like. For example, "ui\icon.png" ends
                    // up as ".../ui/icon.png".
                    tmpPath = tmpPath.Replace('\\', '/');

                    // An entry whose resolved path falls outside the output folder, such as
                    // "../x.txt", is skipped without being written or recorded.
                    if (!IsPathInsideFolder(_outputFolder, tmpPath))
                    {
                        continue;
                    }

                    // Zip directory entries carry a trailing slash; they only create a folder, and
                    // nothing is recorded for them.
                    if (tmpPath.EndsWith("/"))
                    {
                        Directory.CreateDirectory(tmpPath);
                    }
                    else
                    {
                        // Parent folders are created here for files whose directory entry is
                        // absent or comes later in the archive.
                        var dirName = Path.GetDirectoryName(tmpPath);
                        if (!String.IsNullOrEmpty(dirName) && !Directory.Exists(dirName))
                        {
                            Directory.CreateDirectory(dirName);
                        }

                        writer = File.Create(tmpPath);
                        var size = 4096;
                        byte[] data = new byte[size];

                        // Copies in 4096-byte chunks until Read returns 0 at the end of the
                        // current entry.
                        while (true)
                        {
                            size = s.Read(data, 0, data.Length);
                            if (size > 0)
                            {
                                writer.Write(data, 0, size);
                            }
                            else
                            {
                                break;
                            }
                        }
                        writer.Close();
                        // Nulled after closing so that the finally block only closes a writer left
                        // open by an exception partway through a file.
                        writer = null;

                        // Keyed by the raw entry name, which is the path that lookups later
                        // receive.
                        SaveResource(theEntry.Name, tmpPath);
                    }
                }

            }
        }
        catch (Exception ex)
        {
            Debug.LogError(new object[] { "ZipExtractException:", ex.Message, "\n", ex.StackTrace });
            // Any failure stops extraction, but files already written stay on disk and stay
            // recorded.
            reason = ex.Message;
            succ = false;
        }
        finally
        {
            if (writer != null)
            {
                writer.Close();
                writer.Dispose();
            }
            if (s != null)
            {
                s.Close();
                s.Dispose();
            }

            // Forces a full collection after every unpack, whether it succeeded or not.
            GC.Collect();
        }

        if (onComplete != null)
        {
            onComplete(succ, reason, this);
        }
        yield break;
    }

    //判断解压路径是否位于输出目录之内
    private static bool IsPathInsideFolder(string folder, string path)
    {
        // GetFullPath resolves ".." segments before the ordinal prefix test. The appended slash
        // keeps a sibling such as ".../abcd" from passing as inside ".../abc".
        var root = Path.GetFullPath(folder).Replace('\\', '/').TrimEnd('/') + "/";
        var full = Path.GetFullPath(path).Replace('\\', '/');
        return full.StartsWith(root, StringComparison.Ordinal);
    }

    //资源解压完成时
    void SaveResource(String zipEntryPath, string fullZipPath)
    {
        // A later entry with the same name overwrites the earlier path.
        _dicResEntryPaths[zipEntryPath] = fullZipPath;
    }

    //通过zip文件的路径检索资源类型
    string GetResourceTypeByPath(string zipEntryPath)
    {
        if (_meteInfo != null)
        {
            var metaInfoItem = _meteInfo.GetResouceEntryByPath(zipEntryPath);
            if (metaInfoItem != null)
            {
                return metaInfoItem.ResType;
            }
        }

        // Returns an empty string when there is no meta info or the path is not listed in it.
        return string.Empty;
    }

    /// <summary>
    /// Checks the cache first. Otherwise a resource is built only when meta info exists and the
    /// path was extracted; its type comes from meta info, and the result is cached under that path.
    /// </summary>
    II18NRes GetExtractedRes(string resPath)
    {
        if (_dicResEntries.ContainsKey(resPath))
        {
            return _dicResEntries[resPath];
        }
        if (_meteInfo != null && _dicResEntryPaths.ContainsKey(resPath))
        {
            // If the factory yields nothing for the meta-info type, null is returned and nothing
            // is cached.
            var res = I18NResFactory.CreateRes(GetResourceTypeByPath(resPath)) as II18NRes;
            if (res != null)
            {
                res.ResBundle = this;
                res.Name = resPath;
                res.FilePath = this._dicResEntryPaths[resPath];
                _dicResEntries[resPath] = res;
                return res;
            }
        }

        return null;
    }

    /// <summary>
    /// Works like GetExtractedRes, but the caller supplies the type and meta info is not needed.
    /// resPath must be a key of _dicResEntryPaths, as the indexer below requires.
    /// </summary>
    II18NRes GetExtractedResByType(string resPath ,string type)
    {
        if (_dicResEntries.ContainsKey(resPath))
        {
            return _dicResEntries[resPath];
        }
        var res = I18NResFactory.CreateRes(type) as II18NRes;
        if (res != null)
        {
            res.ResBundle = this;
            res.Name = resPath;
            res.FilePath = this._dicResEntryPaths[resPath];
            _dicResEntries[resPath] = res;
            return res;
        }

        return null;
    }

    #region implement
    //通过路径检索资源
    public override void GetResourceBytesByPath(string path, Action<bool, string, System.Object> onComplete)
    {
        // Only paths resolvable through GetExtractedRes load here. On failure, the callback's
        // third argument is the requested path.
        II18NRes extractedRes = GetExtractedRes(path);
        if (extractedRes != null)
        {
            // Reloads the file from disk on every call, even when the resource object is cached.
            extractedRes.LoadFromFile(this._dicResEntryPaths[path]);
            onComplete(true, null, extractedRes.GetBytes());
        }
        else
        {
            onComplete(false, "can not load ", path);
        }
    }

    public override void GetResourceTextByPath(string path, Action<bool, string, System.Object> onComplete)
    {
        // Decodes successful byte results as UTF-8; failures pass through unchanged.
        this.GetResourceBytesByPath(path, (succ, reaseon, rawBytes) =>
        {
            if (succ)
            {
                string stringContent = I18NTextUtil.ConvertBytesToString((byte[])rawBytes);
                onComplete(true, reaseon, stringContent);
            }
            else
            {
                onComplete(false, reaseon, rawBytes);
            }
        });
    }

    protected override void GetRawResource(string path, Action<bool, string, System.Object> onComplete)
    {
        string filePath;
        // Reads the extracted file directly, with no resource object, type lookup or caching.
        if (this._dicResEntryPaths.TryGetValue(path, out filePath))
        {
            byte[] bytes = File.ReadAllBytes(filePath);
            onComplete(true, null, bytes);
        }
        else
        {
            onComplete(false, "can not load ", path);
        }
    }

    public override bool ContainsResource(string path)
    {
        // True when the path was extracted or when meta info lists it by name, so a name known
        // only to meta info also counts.
        return _dicResEntryPaths.ContainsKey(path) || (_meteInfo != null && _meteInfo.ContainsResouce(path));
    }

    public override bool TQuery<T>(out object result, string key)
    {
        // Meta info is tried first by key; TryGetResourceByName is the fallback when no entry
        // comes back.
        I18NResourceBundleMetaInfoItem metaConf = this.GetMetaConf(key);
        if (metaConf == null)
        {
            //无法通过元信息检索到资源才尝试下面的方式
            var resTryGet = this.TryGetResourceByName(key);
            if (resTryGet != null)
            {
                // The count is raised before Parse, so it grows even when parsing yields null.
                resTryGet.RefCount = resTryGet.RefCount + 1;
                result = resTryGet.Parse();
                if (result != null)
                {
                    // Registers the resource with the shared ref counter under the parsed object's
                    // hash code.
                    CSharpSingleton<I18NRefCounter>.Instance.AddI18NRes(result.GetHashCode(), resTryGet);
                }

                // Fails for null results and for results equal to default(T). For example, with T
                // as int, a parsed 0 returns false.
                return result != null && !result.Equals(default(T));
            }
            else
            {
                result = default(T);
                return false;
            }
        }

        // The extracted file is addressed by the meta entry's path, not by the key.
        var res = GetExtractedRes(metaConf.Path);
        if (res != null)
        {
            res.RefCount = res.RefCount + 1;
            result = res.Parse();
            if (result != null)
            {
                CSharpSingleton<I18NRefCounter>.Instance.AddI18NRes(result.GetHashCode(), res);
            }
            return result != null && !result.Equals(default(T));
        }

        Debug.LogError(new object[] { "I18NBundleManger:", "res does not exist:" + key, });
        result = default(T);
        return false;
    }

    II18NRes TryGetResourceByName(string key)
    {
        //首先检索key是否是一个路径的key
        if (_dicResEntryPaths.ContainsKey(key))
        {
            //如果res的路径能检索出该资源，那么查找类型
            string extensionName = Path.GetExtension(key);
            // Path.GetExtension keeps the dot, so "icon.png" gives ".png". An unknown extension
            // logs an error and returns null.
            string resTypeByExtension = I18NResFactory.DetectResTypeByExtensionName(extensionName);
            if (!string.IsNullOrEmpty(resTypeByExtension))
            {
                return GetExtractedResByType(key, resTypeByExtension);
            }
            else
            {
                //如果没有找到类型则无法解析
                Debug.LogError(new object[] { "TryGetResourceByName:unsupport extension:", key });
            }
        }
        else
        {
            //否则的话 遍历查询加载器， 假设都支持的扩展名
            bool finded = false;
            // Tries the key plus each supported extension, so "icon" becomes "icon.png". The
            // callback returns true to report the first extracted match, and realName and
            // typeFinded keep that match.
            string typeFinded = null;
            string realName = null;
            string fileName = null;
            I18NResFactory.LoopSupportedExtensionDo((ext, type) =>
            {
                fileName = string.Format("{0}.{1}", key, ext);
                if (_dicResEntryPaths.ContainsKey(fileName))
                {
                    finded = true;
                    typeFinded = type;
                    realName = fileName;
                    return true;
                }
                return false;
            });

            if (finded)
            {
                return GetExtractedResByType(realName, typeFinded);
            }
        }

        return null;
    }

    public override void DestroyRes(II18NRes cachedObject)
    {
        // Removes only the cached object. Its file path remains, so a later lookup rebuilds it.
        if (cachedObject != null && this._dicResEntries.ContainsKey(cachedObject.Name))
        {
            this._dicResEntries.Remove(cachedObject.Name);
        }
    }

    public override void Dispose()
    {
        // Both maps are nulled, so any lookup or unpack on a disposed bundle throws.
        if (this._dicResEntries != null)
        {
            this._dicResEntries.Clear();
            this._dicResEntries = null;
        }
        if (this._dicResEntryPaths != null)
        {
            this._dicResEntryPaths.Clear();
            this._dicResEntryPaths = null;
        }
    }

    #endregion
}
