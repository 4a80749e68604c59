/*
 * Receives frame-sync notifications from both a UDP and a TCP channel, stores each frame by index,
 * and tracks how far the frame sequence is complete. Frames with a nonzero impFrameIndex are kept
 * as received and numbered in a second sequence. Once both ends of a gap between consecutive
 * impFrames are known, the frames in between are filled with a shared empty frame. Each
 * notification runs HandleFrame on every frame, then VerifyPopulateImpFrameForward, which advances
 * the verified indices. A coroutine started by the first new frame calls
 * CheckResendMissingFrameList every second; it turns gaps in the impFrame sequence into resend
 * requests over UDP and raises OnResendingStateChangedEvent when resending starts or stops.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using event_sync.client.game;
using event_sync.client.game.communication;
using event_sync.client.net.communication;
using event_sync.client.util;
using pb_helper;
using ProtoBuf;
using UnityEngine;

public class FSyncManager
{
    /// <summary>
    /// Frame and impFrame indices at or above this are dropped, both for single frames in
    /// HandleFrame and for the maxima a notify reports.
    /// </summary>
    private const int RESERVED_MAX_FRAME_INDEX = 1048576;
    /// <summary>
    /// Bucket size for _frameDic, so frame index 2500 lands in bucket 2500 / 1024 = 2.
    /// </summary>
    private const int FRAME_DIC_CAPACITY = 1024;
    /// <summary>
    /// How many impFrame indices past the last verified one GetMissingFrameIndexList scans per
    /// call.
    /// </summary>
    private const int MAX_RESEND_CHECK_COUNT = 1024 * 2;
    /// <summary>
    /// Once the missing impFrame indices put into segments reach this count,
    /// GetMissingFrameIndexList adds no more gap segments.
    /// </summary>
    private const int MAX_RESEND_COUNT = 32;
    private const uint FRAME_SYNC_NOTIFY_CMD_ID = 202000;


    private UdpCommunicationChannel _udpCommunicationChannel;
    private TcpCommunicationChannel _tcpCommunicationChannel;

    /// <summary>
    /// Outer key is frameIndex / FRAME_DIC_CAPACITY and inner key is the full frame index.
    /// </summary>
    private readonly Dictionary<int, Dictionary<uint, pb.FSyncFrame>> _frameDic =
        new Dictionary<int, Dictionary<uint, pb.FSyncFrame>>();

    /// <summary>
    /// impFrameIndex values received and not yet removed by verification; GetMissingFrameIndexList
    /// treats any index absent here as missing.
    /// </summary>
    private readonly Dictionary<uint, bool> _impFrameTmpRecvDic = new Dictionary<uint, bool>();


    private pb.FSyncFrame _emptyFrame;

    /// <summary>
    /// Starts true, so frames are accepted right after construction; Reset clears it and only Start
    /// sets it again.
    /// </summary>
    private bool _started = true;

    /// <summary>
    /// The verified pair is the last impFrame reached with no gap in impFrameIndex, the max pair is
    /// the highest impFrameIndex seen with its frame, and _verifiedFrameIndex ends the unbroken run
    /// of stored frames.
    /// </summary>
    private uint _verifiedImpFrameImpIndex = 0;
    private uint _verifiedImpFrameIndex = 0;
    private uint _maxImpFrameImpIndex = 0;
    private uint _maxImpFrameIndex = 0;
    private uint _maxFrameIndex = 0;
    private uint _verifiedFrameIndex = 0;

    private Coroutine _resendCoroutine;
    private bool _connectionCheckSet;
    private bool _resending;

    public void Initialize(TcpCommunicationChannel tcpCommunicationChannel,
        UdpCommunicationChannel udpCommunicationChannel)
    {
        _tcpCommunicationChannel = tcpCommunicationChannel;
        _udpCommunicationChannel = udpCommunicationChannel;

        // Both channels feed the same handler, so a frame may arrive twice; HandleFrame keeps the
        // first copy.
        _udpCommunicationChannel.AddMsgListener(FRAME_SYNC_NOTIFY_CMD_ID, OnFrameSyncMsgReceived);
        _tcpCommunicationChannel.AddMsgListener(FRAME_SYNC_NOTIFY_CMD_ID, OnFrameSyncMsgReceived);

        // 预定义的下标为0的帧(第1帧)
        pb.FSyncFrame dataFrame = new pb.FSyncFrame();
        dataFrame.impFrameIndex = 0;
        dataFrame.frameIndex = 0;
        // Reset clears this entry and only Initialize adds it.
        GetFrameDic(0)[0] = dataFrame;
    }

    private void OnFrameSyncMsgReceived(IExtensible frameNotifyRaw)
    {
        if (!_started)
        {
            return;
        }

        var frameNotify = (pb.FSyncFrameNotify) frameNotifyRaw;

        // 处理帧数据补齐
        var frameCnt = frameNotify.frameList.Count;
        for (var index = 0; index < frameCnt; index++)
        {
            var dataFrame = frameNotify.frameList[index];
            HandleFrame(dataFrame);
        }

        // 缺帧校验，补空帧
        if (frameNotify.maxFrameIndex != 0 && frameNotify.maxImpFrameIndex != 0 &&
            frameNotify.maxFrameIndex < RESERVED_MAX_FRAME_INDEX &&
            frameNotify.maxImpFrameIndex < RESERVED_MAX_FRAME_INDEX)
        {
            _maxFrameIndex = Math.Max(_maxFrameIndex, frameNotify.maxFrameIndex);
            // If the notify's highest impFrameIndex equals the highest one verification has seen,
            // no impFrame follows ours, so frames after it, up to but not including the notify's
            // maxFrameIndex, are filled as empty. Example: highest impFrame at frame 40 and notify
            // max 45 gives empty frames 41 to 44.
            if (frameNotify.maxImpFrameIndex == _maxImpFrameImpIndex)
            {
                PopulateEmptyFrame(_maxImpFrameIndex + 1, frameNotify.maxFrameIndex);
            }
        }

        // Runs after every notify, even one with no frames, so frames filled above can advance the
        // verified indices.
        VerifyPopulateImpFrameForward();
    }

    /// <summary>
    /// Creates the bucket on first access, so even a lookup through GetFrame adds an empty bucket.
    /// </summary>
    private Dictionary<uint, pb.FSyncFrame> GetFrameDic(uint frameIndex)
    {
        var key = (int) (frameIndex / FRAME_DIC_CAPACITY);
        if (!_frameDic.ContainsKey(key))
        {
            _frameDic[key] = new Dictionary<uint, pb.FSyncFrame>(FRAME_DIC_CAPACITY);
        }

        return _frameDic[key];
    }

    private pb.FSyncFrame CreateEmptyFrame()
    {
        // One shared instance backs every empty slot, so changing it would change all of them.
        if (_emptyFrame == null)
        {
            _emptyFrame = new pb.FSyncFrame();
        }

        return _emptyFrame;
    }

    private void HandleFrame(pb.FSyncFrame dataFrame)
    {
        if (dataFrame == null || dataFrame.frameIndex >= RESERVED_MAX_FRAME_INDEX ||
            dataFrame.impFrameIndex >= RESERVED_MAX_FRAME_INDEX)
        {
            return;
        }

        var frameDict = GetFrameDic(dataFrame.frameIndex);

        // Raised before the duplicate check, so a repeated frame still counts toward the maximum.
        if (_maxFrameIndex < dataFrame.frameIndex)
        {
            _maxFrameIndex = dataFrame.frameIndex;
        }

        // 忽略重复的帧
        if (!frameDict.ContainsKey(dataFrame.frameIndex))
        {
            // impFrameIndex 0 marks an empty frame, stored as the shared instance rather than the
            // received object.
            if (dataFrame.impFrameIndex != 0)
            {
                frameDict[dataFrame.frameIndex] = dataFrame;
                _impFrameTmpRecvDic[dataFrame.impFrameIndex] = true;
            }
            else
            {
                frameDict[dataFrame.frameIndex] = CreateEmptyFrame();
            }

            // Starts the resend loop and connect checking on the first new frame; later calls do
            // nothing while these are running.
            StartCheckResendInCoroutine();
        }

        if (dataFrame.frameIndex == 1)
        {
            Debug.Log("FSync First Frame Received");
        }
    }

    /// <summary>
    /// The first loop walks stored frames past _verifiedFrameIndex and skips missing and empty
    /// ones. An impFrame whose index is one past the verified one becomes verified, and the frames
    /// between the two are filled empty. A gap stops the walk. Example: verified impFrame 0 is at
    /// frame 0, frame 5 carries impFrameIndex 1, and frames 1 to 4 are absent; frames 1 to 4 become
    /// empty and verification reaches frame 5. The second loop then extends _verifiedFrameIndex
    /// over contiguous stored frames.
    /// </summary>
    private void VerifyPopulateImpFrameForward()
    {
        for (var i = _verifiedFrameIndex + 1; i <= _maxFrameIndex; i++)
        {
            var frame = GetFrame(i);
            if (frame == null || frame.impFrameIndex == 0)
            {
                continue;
            }

            // Tracked even for impFrames that break the sequence, so the resend scan knows how far
            // to look.
            if (_maxImpFrameImpIndex < frame.impFrameIndex)
            {
                _maxImpFrameImpIndex = frame.impFrameIndex;
                _maxImpFrameIndex = frame.frameIndex;
            }

            if (frame.impFrameIndex == _verifiedImpFrameImpIndex + 1)
            {
                PopulateEmptyFrame(_verifiedImpFrameIndex + 1, frame.frameIndex);
                // Removes the index being replaced, so the newly verified index stays in the map
                // until the next step.
                _impFrameTmpRecvDic.Remove(_verifiedImpFrameImpIndex);
                _verifiedImpFrameImpIndex = frame.impFrameIndex;
                _verifiedImpFrameIndex = frame.frameIndex;
                _verifiedFrameIndex = _verifiedImpFrameIndex;
            }
            else
            {
                break;
            }
        }

        for (var i = _verifiedFrameIndex + 1; i <= _maxFrameIndex; i++)
        {
            var frame = GetFrame(i);
            if (frame == null)
            {
                break;
            }

            _verifiedFrameIndex = i;
        }
    }

    private void PopulateEmptyFrame(uint startFrameIndex, uint endFrameIndex)
    {
        // The end index is exclusive, and any entry already in the range is overwritten with the
        // empty frame.
        for (var i = startFrameIndex; i < endFrameIndex; i++)
        {
            var frameDict = GetFrameDic(i);
            frameDict[i] = CreateEmptyFrame();
        }
    }

    public uint GetMaxVerifiedFrameIndex()
    {
        return _verifiedFrameIndex;
    }

    public uint GetMaxReceivedFrameIndex()
    {
        return _maxFrameIndex;
    }

    /// <summary>
    /// Scans impFrame indices after the verified one, up to MAX_RESEND_CHECK_COUNT ahead or to the
    /// highest seen. Each run of indices missing from _impFrameTmpRecvDic becomes a segment from
    /// its first missing index to the received index that ends it. Example: verified 3 and received
    /// 4, 6, 7 and 10 give segments {5,6} and {8,10}, count 1 + 2 = 3 and requestStartFrameId 10.
    /// Returns null when nothing is requested.
    /// </summary>
    public List<pb.FSyncFrameSegment> GetMissingFrameIndexList()
    {
        var resendCount = 0;
        List<pb.FSyncFrameSegment> resendReqList = null;
        var missingStartIndex = 0u;
        var requestStartFrameId = _verifiedImpFrameImpIndex + 1;
        for (var i = _verifiedImpFrameImpIndex + 1;
            i <= Math.Min(_verifiedImpFrameImpIndex + MAX_RESEND_CHECK_COUNT, _maxImpFrameImpIndex);
            i++)
        {
            if (_impFrameTmpRecvDic.ContainsKey(i))
            {
                if (missingStartIndex != 0)
                {
                    if (resendReqList == null)
                    {
                        resendReqList = new List<pb.FSyncFrameSegment>();
                    }

                    resendReqList.Add(new pb.FSyncFrameSegment {start = missingStartIndex, end = i});
                    if (requestStartFrameId < i)
                    {
                        requestStartFrameId = i;
                    }

                    resendCount += (int) (i - missingStartIndex);
                    missingStartIndex = 0;

                    // The check follows a whole run, so the total can pass MAX_RESEND_COUNT by the
                    // size of that run.
                    if (resendCount >= MAX_RESEND_COUNT)
                    {
                        break;
                    }
                }
            }
            else if (missingStartIndex == 0)
            {
                missingStartIndex = i;
            }
        }

        // 最大确认帧离当前最大帧ID距离较远
        if (_maxFrameIndex - _verifiedFrameIndex > 15 * 5)
        {
            if (resendReqList == null)
            {
                resendReqList = new List<pb.FSyncFrameSegment>();
            }

            // When received frames run more than 75 past the verified run, an open segment with
            // end 0 is added. It starts at the last received index that closed a gap, or one past
            // the verified impFrameIndex if no gap was closed.
            resendReqList.Add(new pb.FSyncFrameSegment {start = requestStartFrameId, end = 0});
        }

        return resendReqList;
    }

    /// <summary>
    /// Returns null when the frame is not stored; empty frames come back as the shared instance.
    /// </summary>
    public pb.FSyncFrame GetFrame(uint frameIndex)
    {
        var frameDict = GetFrameDic(frameIndex);
        return frameDict.ContainsKey(frameIndex) ? frameDict[frameIndex] : null;
    }

    public void StartCheckResendInCoroutine()
    {
        // 开 请求重发 协程
        if (_resendCoroutine == null)
        {
            _resendCoroutine = CoroutineProxy.Start(CheckResendInCoroutine());
        }

        if (!_connectionCheckSet)
        {
            _connectionCheckSet = true;
            // Connect checking on the UDP channel begins with the first frame and is turned off
            // only through StopConnectChecking.
            _udpCommunicationChannel.StartConnectChecking();
        }
    }

    private IEnumerator CheckResendInCoroutine()
    {
        while (true)
        {
            // Waits a second before the first check, then checks once a second until the coroutine
            // is stopped.
            yield return Yielders.GetWaitForSeconds(1f);

            CheckResendMissingFrameList();
        }
    }

    public void CheckResendMissingFrameList()
    {
        var missingIndexList = GetMissingFrameIndexList();

        if (missingIndexList != null)
        {
            var req = new pb.FSyncResendFrameReq();
            req.segmentList.AddRange(missingIndexList);
            // The request goes out over UDP only, whichever channel delivered the frames.
            _udpCommunicationChannel.SendMsg(req);

            ChangeResendState(true);
        }
        else
        {
            ChangeResendState(false);
        }
    }

    /// <summary>
    /// Fires the event only on a change, so the once-a-second check does not raise it again while
    /// resending continues.
    /// </summary>
    private void ChangeResendState(bool resending)
    {
        if (_resending != resending)
        {
            _resending = resending;
            if (OnResendingStateChangedEvent != null)
                OnResendingStateChangedEvent.Invoke(_resending);
        }
    }

    public void StopResendCoroutineAndConnectChecking()
    {
        if (_resendCoroutine != null)
        {
            CoroutineProxy.Stop(_resendCoroutine);
            _resendCoroutine = null;
        }

        StopConnectChecking();
    }

    public void StopConnectChecking()
    {
        if (_connectionCheckSet)
        {
            _connectionCheckSet = false;
            _udpCommunicationChannel.StopConnectChecking();
        }
    }

    /// <summary>
    /// Only raises the value; a lower index is ignored.
    /// </summary>
    public void SetMaxFrameIndex(uint currentMaxFrameIndex)
    {
        _maxFrameIndex = Math.Max(_maxFrameIndex, currentMaxFrameIndex);
    }


    public void Destroy()
    {
        // Reset runs first so it can stop connect checking while the UDP channel is still set; the
        // listeners are unhooked afterward.
        Reset();
        if (_udpCommunicationChannel != null)
        {
            _udpCommunicationChannel.RemoveMsgListener(FRAME_SYNC_NOTIFY_CMD_ID, OnFrameSyncMsgReceived);
            _udpCommunicationChannel = null;
        }

        if (_tcpCommunicationChannel != null)
        {
            _tcpCommunicationChannel.RemoveMsgListener(FRAME_SYNC_NOTIFY_CMD_ID, OnFrameSyncMsgReceived);
            _tcpCommunicationChannel = null;
        }

        _emptyFrame = null;
    }

    public void Reset()
    {
        // Notifications are ignored from here until Start is called.
        _started = false;
        _verifiedImpFrameImpIndex = 0;
        _verifiedImpFrameIndex = 0;
        _maxImpFrameImpIndex = 0;
        _maxImpFrameIndex = 0;
        _maxFrameIndex = 0;
        _verifiedFrameIndex = 0;
        StopResendCoroutineAndConnectChecking();
        _connectionCheckSet = false;
        foreach (var dictPair in _frameDic)
        {
            dictPair.Value.Clear();
        }

        // The frame 0 entry added by Initialize is removed as well.
        _frameDic.Clear();
        _impFrameTmpRecvDic.Clear();

        ChangeResendState(false);
    }

    public void Start()
    {
        _started = true;
    }

    public event Action<bool> OnResendingStateChangedEvent;
}
