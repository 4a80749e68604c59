/*
 * A lazily created singleton decides when to ask the server whether to start the puzzle guide.
 * Login sets _acquireNum, and pieces gained during play raise it. Each "OnGainPushReward" event
 * calls TryRequest, which sends one request at a time once the count is high enough. A server
 * reply with picGuide equal to 1 starts the guide and sets _guideTrigger, so no more requests are
 * sent. On logout the instance is dropped, and the next access builds a fresh one.
 */
using System.Collections;
using LitJson;

public class PuzzleGuideData
{
    private const int StartGuideMinNum = 3;

    private static PuzzleGuideData mInstance;

    public static PuzzleGuideData Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new PuzzleGuideData();
            }

            return mInstance;
        }
    }

    private int _acquireNum;

    private bool GuideEnable
    {
        get
        {
            // Needs at least 3 pieces, the guide not yet done, and the camera in Play status.
            if (!Guided && _acquireNum >= StartGuideMinNum && Global.Camera.Status == CameraStatus.Play)
            {
                return true;
            }
            return false;
        }
    }

    private bool Guided
    {
        get
        {
            // A negative count means the guide is already done. The default int.MinValue, set when
            // totalNum is missing, keeps the guide disabled.
            return _acquireNum < 0;
        }
    }

    private bool _guideTrigger;
    private bool _isRequesting;

    private PuzzleGuideData()
    {
        // Starts as done until ParseLoginData supplies a real count.
        _acquireNum = int.MinValue;
        EventCenter.AddListener("OnGainPushReward", OnGetPiece);
        EventCenter.AddListener("Logout", OnLogout);
    }

    ~PuzzleGuideData()
    {
        EventCenter.RemoveListener("OnGainPushReward", OnGetPiece);
        EventCenter.RemoveListener("Logout", OnLogout);
    }

    void OnGetPiece(object parms)
    {
        TryRequest();
    }

    void OnLogout(object parms)
    {
        mInstance = null;
    }

    public void ParseLoginData(JsonData json)
    {
        _acquireNum = JsonUtils.GetInt(json, "totalNum", int.MinValue);
    }

    void ParseGuide(JsonData json)
    {
        var guide = JsonUtils.GetInt(json, "picGuide", 0) == 1;
        if (guide)
        {
            _guideTrigger = true;
            GuideMgr.Instance.ActiveGuide(GuideID.Puzzle);
        }
    }

    public void AddAcquirePieces(int count)
    {
        if (Guided)
        {
            return;
        }

        // For example, a count of 2 plus 1 reaches 3, so the next TryRequest can send the request.
        _acquireNum += count;
    }

    public void TryRequest()
    {
        // _isRequesting stops overlapping requests, and _guideTrigger stops requests after the
        // guide has started.
        if (GuideEnable && !_guideTrigger && !_isRequesting)
        {
            CoroutineProxy.Start(RequestGuide());
        }
    }

    private IEnumerator RequestGuide()
    {
        _isRequesting = true;
        var op = HTTP.Submit("pic/checkGuide/", false);
        yield return GameStateUtils.ActiveLoadingUntil(op);
        // The flag is cleared before the result is checked, so a failed reply lets a later piece
        // gain try again.
        _isRequesting = false;
        JsonData json = op.GetJsonData();
        var requestRes = JsonUtils.GetRequestRet(json);
        if (requestRes == 0)
        {
            ParseGuide(json);
        }
    }
}
