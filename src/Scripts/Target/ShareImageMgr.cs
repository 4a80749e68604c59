/*
 * Keeps share background images on local storage and picks which image to use for a given share
 * type. On the GameStart event, and only on one platform value, it requests a config. SetConfig
 * turns that config into a map from share-type key to image file names, and DownloadShareImage
 * then downloads any listed files not yet on disk. The second map, _shareLocalImageDic, records
 * which files are known to be present. The getters choose a random entry from it, or fall back to
 * a bundled asset named after the share type or "common". GetPicNameByShareType supplies the key
 * used for folder names, config keys, asset names and temp file names alike.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Object = System.Object;

public class ShareImageMgr : MonoSingleton<ShareImageMgr>
    {
        private const string SaveSharePicFilesName = "sharePic";
        private const string DownloadSharePicFilesName = "downloadShare";
        private const string TempSharePicFilesName = "tempShare";
        private const string ShareCDNDirectoryName = "img";
        private const string ShareImageVersion = "v3_";

        /// <summary>
        /// Written by the DownloadServerRecord callback and read after each attempt to decide
        /// whether to retry.
        /// </summary>
        private bool _isDownloadServerRecordSuccess;

        /// <summary>
        /// Share-type key, with the version prefix removed, mapped to the file names the config
        /// lists; filled by SetConfig.
        /// </summary>
        private Dictionary<string, List<string>> _shareImageConfigs = new Dictionary<string, List<string>>();
        /// <summary>
        /// Share-type key mapped to file names known to exist under the download folder; entries
        /// are only ever added, never removed.
        /// </summary>
        private Dictionary<string, List<string>> _shareLocalImageDic = new Dictionary<string, List<string>>();

        protected override void OnAwake()
        {
            base.OnAwake();
            // The matching RemoveListener is in OnDestroy.
            EventCenter.AddListener("GameStart", OnGameStart);
        }

        public void OnGameStart(object obj)
        {
            if (Global.platform == Platform.Tencent)
            {
				CoroutineProxy.Start (MonoSingleton<ConfigCenterMgr>.Instance.RequestConfig ("ShareBgImage.bytes", SetupConfig,
					null, false));
            }
        }

        private void SetupConfig(object configObject)
        {
            SetConfig(configObject);
            // The config must be applied before the download starts, because DownloadShareImage
            // iterates _shareImageConfigs.
            StartCoroutine(DownloadShareImage());
        }

        private void SetConfig(Object obj)
        {
            if (obj == null) return;

            pb.ShareBgImageConfigAry data = (pb.ShareBgImageConfigAry)obj;

            // The map is replaced rather than cleared. Only entries whose key starts with the
            // version prefix are kept, so "v3_icon" becomes "icon". Add throws if two entries
            // reduce to the same key.
            _shareImageConfigs = new Dictionary<string, List<string>>();
            for (int i = 0, imax = data.ary.Count; i < imax; i++)
            {
                pb.ShareBgImageConfig config = data.ary[i];
                if (config.shareKey.StartsWith(ShareImageVersion))
                    _shareImageConfigs.Add(config.shareKey.Replace(ShareImageVersion, string.Empty), config.imgList);
            }
        }

        public IEnumerator DownloadShareImage()
        {
            foreach (var type in _shareImageConfigs)
            {
                var saveFilePath = Path.Combine(Application.persistentDataPath, DownloadSharePicFilesName);
                saveFilePath = Path.Combine(saveFilePath, type.Key);
                // These are bare file names, which is why they can be compared directly with the
                // config's file names.
                var temFiles = GetFiles(saveFilePath);

                for (int i = 0; i < type.Value.Count; i++)
                {
                    var file = type.Value[i];

                    if (IsExistFile(file, temFiles))
                        AddImagePathToLocalImageDic(type.Key, file);

                    if (!IsExistFile(file, temFiles))
                    {
                        string url = string.Format("{0}{1}/{2}/{3}", Global.CdnUrl, ShareCDNDirectoryName,
                                                    type.Key, file);
                        yield return DownloadHelper.Instance.DownloadByUrl(url,
                            (www) =>
                            {
                                if (www == null) return;
                                try
                                {
                                    var imageData = www.bytes;
                                    if (imageData == null) return;

                                    // After a successful save, the file is registered as usable
                                    // and any previously composed temp share image for this key is
                                    // deleted.
                                    SaveShareBgImage(imageData, type.Key, file);
                                    AddImagePathToLocalImageDic(type.Key, file);
                                    ClearOldImage(type.Key);
                                }
                                catch (Exception e)
                                {
                                    Utils.LogErrorSocket(e.StackTrace);
                                    Debug.LogError(e.StackTrace);
                                }
                            });
                    }
                }
            }
        }

        /// <summary>
        /// True only when the config has this key and lists at least one file; it says nothing
        /// about whether those files have been downloaded yet.
        /// </summary>
        public bool IsSaveConfig(TencentShareType shareType)
        {
            if (_shareImageConfigs.ContainsKey(GetPicNameByShareType(shareType))
                && _shareImageConfigs[GetPicNameByShareType(shareType)].Count != 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Chooses one registered file name at random. Returns null if no file is registered for
        /// this key, or if the chosen file is no longer on disk.
        /// </summary>
        private byte[] GetShareLocalImage(TencentShareType shareType)
        {
            var saveFilePath = Path.Combine(Application.persistentDataPath, DownloadSharePicFilesName);
            var type = GetPicNameByShareType(shareType);
            saveFilePath = Path.Combine(saveFilePath, type);
            if (_shareLocalImageDic.ContainsKey(type)
                && _shareLocalImageDic[type].Count != 0)
            {
                saveFilePath = Path.Combine(saveFilePath, _shareLocalImageDic[type][
                    UnityEngine.Random.Range(0, _shareLocalImageDic[type].Count)]);
                if (File.Exists(saveFilePath))
                {
                    return GetLocalImgData(saveFilePath);
                }
            }

            return null;
        }

        /// <summary>
        /// Same random choice as GetShareLocalImage, but it returns the path without checking that
        /// the file exists.
        /// </summary>
        public string GetShareLocalImagePath(TencentShareType shareType)
        {
            var saveFilePath = Path.Combine(Application.persistentDataPath, DownloadSharePicFilesName);
            var type = GetPicNameByShareType(shareType);
            saveFilePath = Path.Combine(saveFilePath, type);
            if (_shareLocalImageDic.ContainsKey(type)
                && _shareLocalImageDic[type].Count != 0)
            {
                saveFilePath = Path.Combine(saveFilePath, _shareLocalImageDic[type][
                    UnityEngine.Random.Range(0, _shareLocalImageDic[type].Count)]);
                return saveFilePath;
            }

            return null;
        }

        /// <summary>
        /// Adding the same name twice has no effect, so the same file can be registered both from
        /// the directory scan and after a download.
        /// </summary>
        private void AddImagePathToLocalImageDic(string shareType, string fileName)
        {
            if (!_shareLocalImageDic.ContainsKey(shareType))
            {
                _shareLocalImageDic.Add(shareType, new List<string>() { fileName });
            }
            else if (!_shareLocalImageDic[shareType].Contains(fileName))
            {
                _shareLocalImageDic[shareType].Add(fileName);
            }
        }

        /// <summary>
        /// Fetches CdnUrl + "img/feed/&lt;recordFileName&gt;" at most twice, stopping after the
        /// first success. The third argument passed to DownloadByUrl is 7 on the first attempt and
        /// 9 on the second.
        /// </summary>
        private IEnumerator DownloadServerRecord(string shareType, string recordFileName)
        {
            // Reset so that a success left over from an earlier call cannot end the retry loop
            // early.
            _isDownloadServerRecordSuccess = false;
            string url = string.Format("{0}{1}/{2}/{3}", Global.CdnUrl, ShareCDNDirectoryName, "feed", recordFileName);

            for (int i = 0; i < 2; i++)
            {
                yield return DownloadHelper.Instance.DownloadByUrl(url,
                    (www) =>
                    {
                        if (www == null) return;
                        try
                        {
                            var imageData = www.bytes;
                            if (imageData == null) return;

                            SaveShareBgImage(imageData, shareType, recordFileName);
                            _isDownloadServerRecordSuccess = true;
                            AddImagePathToLocalImageDic(shareType, recordFileName);
                            ClearOldImage(shareType);
                        }
                        catch (Exception e)
                        {
                            Debug.LogError(e.StackTrace);
                        }
                    },(7 + i * 2));

                if (_isDownloadServerRecordSuccess)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// 如果存在老一轮图片就删除
        /// </summary>
        private void ClearOldImage(string shareType)
        {
            var saveFilePath = Path.Combine(Application.persistentDataPath, TempSharePicFilesName);
            var file = string.Format("{0}/calvotec_share_{1}.jpg", saveFilePath, shareType);
            if (File.Exists(file))
            {
                File.Delete(file);
            }
        }

        /// <summary>
        /// Exact, case-sensitive comparison of names.
        /// </summary>
        private bool IsExistFile(string file, string[] temFiles)
        {
            for (int i = 0, imax = temFiles.Length; i < imax; i++)
            {
                if (file == temFiles[i])
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// When no registered local image can be read, returns the bundled asset's bytes. Otherwise
        /// it lists the type's download folder again and returns a random file from it, and falls
        /// back to the bundled asset if the folder is empty.
        /// </summary>
        public byte[] GetShareImageNew(TencentShareType type)
        {
			var shareLocalImage = GetShareLocalImage(type);
			if(shareLocalImage == null)
			{
				var shareBgObj = GetShareBgPhotoFormAB(type);                                          
				var shareBg = shareBgObj as TextAsset;                                                 
				return shareBg.bytes;
			}              
			else
			{
				var saveFilePath = Path.Combine(Application.persistentDataPath, DownloadSharePicFilesName);
	            saveFilePath = Path.Combine(saveFilePath, GetPicNameByShareType(type));
	            var temFiles = GetFiles(saveFilePath);

	            if (temFiles.Length > 0)
	            {
	                var file = temFiles[UnityEngine.Random.Range(0, temFiles.Length)];
	                saveFilePath = Path.Combine(saveFilePath, file);
	                return GetLocalImgData(saveFilePath);
	            }
	            
	            var shareBgPhotoObj = GetShareBgPhotoFormAB(type);
	            var bgBytesAsset = shareBgPhotoObj as TextAsset;
	            return bgBytesAsset.bytes;
			}

            
		}

        /// <summary>
        /// Returns null unless the config lists icon files; otherwise returns a random downloaded
        /// icon, or null if none is registered or present.
        /// </summary>
        public byte[] GetInviteIcon(TencentShareType type = TencentShareType.Icon)
        {
            if (!IsSaveConfig(type))
                return null;                

            return GetShareLocalImage(type);
        }

        /// <summary>
        /// Returns only file names, taken from the last slash or backslash onward, so files in
        /// subfolders are flattened into one list. Returns an empty array if the directory still
        /// does not exist after Utils.CheckDirectory.
        /// </summary>
        private string[] GetFiles(string path)
        {
            Utils.CheckDirectory(path);
            if (!Directory.Exists(path))
            {
                return new string[0];
            }
            else
            {
                var files = Directory.GetFiles(path, "*.*", SearchOption.AllDirectories);
                var nameFiles = new string[files.Length];
                for (int i = 0; i < files.Length; i++)
                {
                    // Replacing backslashes with slashes keeps the string length, so the index
                    // found in the replaced string is valid in the original; for example,
                    // "a\b\x.jpg" gives "x.jpg".
                    nameFiles[i] = files[i].Substring(files[i].Replace("\\", "/").LastIndexOf("/") + 1);
                }

                return nameFiles;
            }
        }



        /// <summary>
        /// Reads the whole file in a single Read call. Returns null if the file is missing or
        /// reading throws, and the stream is closed on every path.
        /// </summary>
        private byte[] GetLocalImgData(string path)
        {
            if (!File.Exists(path)) return null;

            FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read);
            try 
            {
                byte[] buffur = new byte[fs.Length];
                fs.Read(buffur, 0, (int)fs.Length);
                return buffur;
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
                return null;
            }
            finally
            {
                if (fs != null)
                    fs.Close();
            }
        }

        /// <summary>
        /// Tries the asset "&lt;key&gt;_1" first, then "common_1"; the result may still be null.
        /// </summary>
        private object GetShareBgPhotoFormAB(TencentShareType type)
        {
            string fileName = GetPicNameByShareType(type);
            string name = string.Format("{0}_{1}", fileName, 1);
            var obj = ResourcePatchMgr.Instance.Load(name);
            if (obj != null)
            {
                return obj;
            }

            name = string.Format("{0}_{1}", "common", 1);
            obj = ResourcePatchMgr.Instance.Load(name);
            return obj;
        }

        /// <summary>
        /// Maps share types to the keys used in config, folder, asset and temp file names.
        /// ShieldShare maps to "attackShare", and the four listed types plus every unlisted value
        /// map to "common".
        /// </summary>
        public string GetPicNameByShareType(TencentShareType type)
        {
            switch (type)
            {
                case TencentShareType.Destroyed:
                    return "destroyed";
                case TencentShareType.FindIsland:
                    return "findIsland";
                case TencentShareType.WantedOrder:
                    return "wantedOrder";
                case TencentShareType.WantedIn:
                    return "wantedIn";
                case TencentShareType.StealCK:
                    return "stealCk";
                case TencentShareType.KillBoss:
                    return "killBoss";
                case TencentShareType.HelpKillBoss:
                    return "helpKillBoss";
                case TencentShareType.PuzzleFinish:
                    return "puzzleFinish";
                case TencentShareType.PuzzleOnline:
                    return "puzzleOnline";
                case TencentShareType.HandBook:
                    return "handBook";
                case TencentShareType.PicPiece:
                    return "picPiece";
                case TencentShareType.OlTimeShare:
                    return "olTimeShare";
                case TencentShareType.StealShare:
                    return "stealShare";
                case TencentShareType.ShieldShare:
                    return "attackShare";
                case TencentShareType.DungeonShare:
                    return "dungeonShare";
                case TencentShareType.MapAerialView:
                    return "mapAerialView";
                case TencentShareType.RelationNetReport:
                    return "relationNetReport";
                case TencentShareType.WeeklyPaper:
                    return "weeklyPaper";
                case TencentShareType.InviteShare:
                    return "inviteShare";
                case TencentShareType.Icon:
                    return "icon";
                case TencentShareType.BeyondFriend:
                case TencentShareType.IslandMax:
                case TencentShareType.WheelShare:
                case TencentShareType.AngryBird:
                default:
                    return "common";
            }
        }

        /// <summary>
        /// 获取图片保存到本地的路径
        /// </summary>
        public string GetSaveFilePath(bool isSave = false, TencentShareType mShareType = TencentShareType.None)
        {
            string saveFilePath = null;
            string fileName = null;
            // Saved screenshots get a name built from the current tick count, so each call gets a
            // new file. Temp share images get one fixed name per share type and are overwritten on
            // each save.
            if (isSave)
            {
                saveFilePath = Path.Combine(Application.persistentDataPath, SaveSharePicFilesName);
                Utils.CheckDirectory(saveFilePath);
                fileName = saveFilePath + "/ScreenShot_" + DateTime.Now.Ticks + ".jpg";
            }
            else
            {
                saveFilePath = Path.Combine(Application.persistentDataPath, TempSharePicFilesName);
                Utils.CheckDirectory(saveFilePath);
                fileName = string.Format("{0}/calvotec_share_{1}.jpg", saveFilePath, GetPicNameByShareType(mShareType));
            }
            return fileName;
        }
        /// <summary>
        /// Writes to the per-type temp path, replacing whatever earlier capture was stored for that
        /// share type.
        /// </summary>
        public void SaveCaptureImage(byte[] imageData, TencentShareType mShareType = TencentShareType.None)
        {
            var fileName = GetSaveFilePath(false, mShareType);
            FileEx.WriteAllBytes(fileName, imageData, true);
        }

        public void SaveShareBgImage(byte[] imageData, string ShareType, string file = "")
        {
            var saveFilePath = Path.Combine(Application.persistentDataPath, DownloadSharePicFilesName);
            saveFilePath = Path.Combine(saveFilePath, ShareType);
            saveFilePath = Path.Combine(saveFilePath, file);
            FileEx.WriteAllBytes(saveFilePath, imageData, true);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            EventCenter.RemoveListener("GameStart", OnGameStart);
        }
    }
