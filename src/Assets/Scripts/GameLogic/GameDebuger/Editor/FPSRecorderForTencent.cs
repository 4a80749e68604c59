/*
 * Keeps one persistent recorder object that smooths frame time every frame and writes the derived
 * frames-per-second value to a text file in the persistent data path once a second. Init creates
 * the object and Start launches the writing coroutine. OnDestroy closes the file and clears the
 * singleton so Init can create it again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// 记录游戏运行FPS，以特定格式写入文件
/// </summary>
public class FPSRecorderForTencent : MonoBehaviour
{
    void CloseFStream(FileStream s)
    {
        if (null != s)
        {
            s.Close();
            s = null;
        }
    }

    void CloseWriter(StreamWriter s)
    {
        if (null != s)
        {
            s.Close();
            s = null;
        }
    }

    float _fps;
    float _deltaTime;

    FileStream _fstream;
    StreamWriter _writer;

    static FPSRecorderForTencent s_instance;
    /// <summary>
    /// Returns at once while an instance exists. The created object survives scene loads.
    /// </summary>
    public static void Init()
    {
        if (null != s_instance)
        {
            return;
        }
        GameObject go = new GameObject("FPSRecorderForTencent");
        s_instance = go.AddComponent<FPSRecorderForTencent>();
        DontDestroyOnLoad(go);
    }

    // Use this for initialization
    void Start()
    {
        StartCoroutine(SyncFPSRecord());
    }

    // Update is called once per frame
    void Update()
    {
        // Exponential moving average that closes 10% of the gap each frame. For example, 0.016
        // followed by a 0.026 frame becomes 0.017, which LateUpdate turns into about 58.8 fps.
        _deltaTime += (Time.deltaTime - _deltaTime) * 0.1f;
    }

    void LateUpdate()
    {
        _fps = 1 / _deltaTime;
    }

    IEnumerator SyncFPSRecord()
    {
        // FileMode.Create truncates any file left by an earlier run.
        _fstream = File.Open(Path.Combine(Application.persistentDataPath, "fps_for_tencent_tmp.txt"), FileMode.Create);
        if (null == _fstream)
        {
            Debug.LogError("open fps record file for tencent failed");
            yield break;
        }

        _writer = new StreamWriter(_fstream);
        // Each line is flushed to the file as soon as it is written.
        _writer.AutoFlush = true;

        while (true)
        {
            yield return Yielders.GetWaitForSeconds(1f);
            _writer.WriteLine(_fps.ToString());
        }
    }

    void OnDestroy()
    {
        // The writer is closed before the stream it wraps.
        CloseWriter(_writer);
        CloseFStream(_fstream);

        s_instance = null;
    }
}
