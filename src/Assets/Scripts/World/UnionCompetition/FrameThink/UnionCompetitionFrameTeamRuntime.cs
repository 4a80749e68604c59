/*
 * Moves one team across a fixed-point grid one 66 ms logic frame at a time, and keeps a separately
 * predicted copy of that motion to cover the time between frames. ExecuteOneFrame advances the
 * authoritative position, slows the team to a stop after the finish line, and bounces or stops it
 * on grid cells reported by caller-supplied delegates. It then passes itself to
 * SimulateForwardData.CopyFromRuntime. That method either rebuilds the prediction from the runtime
 * or replays SimulateForward in 66 ms steps to keep up with a stopwatch, at most 15 frames past
 * the server frame. Velocity comes from an eight-entry sin/cos table scaled by 10^11, so headings
 * resolve to 45-degree steps, and CalcRuntimeSpeed must run whenever the rotation or speed fields
 * are written directly.
 */
using Def;
using pb;
using System;
using System.Diagnostics;
using System.Linq;
using UnityEngine;
using XLua;

[LuaCallCSharp]
public class UnionCompetitionFrameTeamRuntime
{
    /// <summary>
    /// Server frame index of the previous ExecuteOneFrame call, 0 before the first call; it is
    /// passed to CopyFromRuntime as the last executed frame before being replaced.
    /// </summary>
    private uint _execFrameIndex;

    /// <summary>
    /// Snapshot of position, heading and speed; reset when a collision turns or reflects the
    /// heading, and carried over by Copy.
    /// </summary>
    private long startX;
    private long startY;
    private int startRotation;
    private long startSpeed;

    public long x;
    public long y;

    private int _rotation;
    private long _speed;

    /// <summary>
    /// Set from outside and forwarded to CopyFromRuntime, where true forces the prediction to be
    /// rebuilt from this runtime.
    /// </summary>
    private bool _inputChanged;

    //cos or sin *(10^11)
    private static long[] s_sinValueHolder =new long[]
    {
        0, 70710678119, 100000000000, 70710678119, 0, -70710678119, -100000000000, -70710678119,
    };

    /// <summary>
    /// Index k holds cos(k*45 degrees) scaled by 10^11, matching the sine table above; both tables
    /// are read only through SimulateSin and SimulateCos.
    /// </summary>
    private static long[] s_cosValueHolder = new long[]
    {
        100000000000, 70710678119, 0, -70710678119, -100000000000, -70710678119, 0, 70710678119,
    };

    /// <summary>
    /// Assigning through this property recomputes the velocity components; code that writes
    /// _rotation directly has to call CalcRuntimeSpeed itself.
    /// </summary>
    public int Rotation
    {
        get
        {
            return _rotation;
        }

        set
        {
            _rotation = value;
            CalcRuntimeSpeed();
        }
    }

    public long Speed
    {
        get
        {
            return _speed;
        }

        set
        {
            _speed = value;
            CalcRuntimeSpeed();
        }
    }

    /// <summary>
    /// Displacement per millisecond along each axis: one frame moves the position by 66 times these
    /// values.
    /// </summary>
    private long xSpeedRt;
    private long ySpeedRt;

    /// <summary>
    /// Direction-scaled offset added to a candidate position to choose the grid cell probed ahead
    /// of the team.
    /// </summary>
    private long xShipAddition;
    private long yShipAddition;

    private pb.UnionCompetitionFSyncActionType _latestCaptainCommand;

    /// <summary>
    /// True only on the frame where the finish line is first detected; cleared on the next moving
    /// frame.
    /// </summary>
    public bool firstReachFinishLine;
    public bool reachFinishLine;

    public bool competitionFinished;

    /// <summary>
    /// Speed removed on each frame after the finish line, fixed at one twenty-eighth of the speed
    /// at the crossing.
    /// </summary>
    private long _reachFinishLineSpeedDecrement;

    public bool collide;

    /// <summary>
    /// Predicted state between logic frames; the default constructor starts its stopwatch as soon
    /// as the runtime is created.
    /// </summary>
    private SimulateForwardData _forwardData = new SimulateForwardData();
    public SimulateForwardData ForwardData
    {
        get
        {
            return _forwardData;
        }

        set
        {
            _forwardData = value;
        }
    }

    public void SetInputChanged(bool changed)
    {
        _inputChanged = changed;
    }

    /// <summary>
    /// Example: speed 1000 at rotation 45 gives xSpeedRt = ySpeedRt = 1000*70710678119/10^11 = 707,
    /// truncated toward zero; at rotation 90, x becomes 0 and y becomes 1000.
    /// </summary>
    public void CalcRuntimeSpeed()
    {
        xSpeedRt = _speed * SimulateCos(_rotation) / 100000000000;
        ySpeedRt = _speed * SimulateSin(_rotation) / 100000000000;
        xShipAddition = (1363148L) * SimulateCos(_rotation) / 100000000000;
        yShipAddition = (1363148L) * SimulateSin(_rotation) / 100000000000;

    }
    /// <summary>
    /// Same computation written into a prediction instead of this runtime, used after
    /// SimulateForward or a rebuild changes the prediction's rotation or speed.
    /// </summary>
    public void CalcRuntimeSpeed(UnionCompetitionFrameTeamRuntime.SimulateForwardData forwardData)
    {
        forwardData.xSpeedRt = forwardData.speed * SimulateCos(forwardData.rotation) / 100000000000;
        forwardData.ySpeedRt = forwardData.speed * SimulateSin(forwardData.rotation) / 100000000000;
        forwardData.xShipAddition = (1363148L) * SimulateCos(forwardData.rotation) / 100000000000;
        forwardData.yShipAddition = (1363148L) * SimulateSin(forwardData.rotation) / 100000000000;

    }

    /// <summary>
    /// Adding 360 lifts small negative angles before RectifyRotation; the rectified angle divided
    /// by 45 picks the entry, so angles that rectify to 90 or 100 both read index 2.
    /// </summary>
    private long SimulateSin(int angle)
    {
        return s_sinValueHolder[UnionCompetitionFrameUtil.RectifyRotation(angle + 360) / 45];
    }

    private long SimulateCos(int angle)
    {
        return s_cosValueHolder[UnionCompetitionFrameUtil.RectifyRotation(angle + 360) / 45];
    }

    public void SetLatestCaptainCommand(pb.UnionCompetitionFSyncActionType command)
    {
        _latestCaptainCommand = command;
    }

    public pb.UnionCompetitionFSyncActionType GetLatestCaptainCommand()
    {
        return _latestCaptainCommand;
    }

    /// <summary>
    /// Places teams in alternating columns around startPoint, all on its y, heading 90 with speed
    /// 0: index 0 at x-838860, 1 at x+838860, 2 at x-1677721-838860, 3 at x+1677721+838860.
    /// </summary>
    public static UnionCompetitionFrameTeamRuntime CreateFromProto(uint teamPosIndex, LongPoint startPoint)
    {
        long px;
        long py;
        long tmpStartX = startPoint.x;
        long tmpStartY = startPoint.y;

        if (teamPosIndex % 2 == 0 /* teamPosIndex 0 2 4*/)
        {
            px = tmpStartX - 1677721L * (teamPosIndex / 2) - 838860L;
            py = tmpStartY;
        }
        else /* teamPosIndex 1 3 5*/
        {
            px = tmpStartX + 1677721L * (teamPosIndex / 2) + 838860L;
            py = tmpStartY;
        }

        var runtime = new UnionCompetitionFrameTeamRuntime(px, py, 90, 0, UnionCompetitionFSyncActionType.FrameActionTypeNone);
        return runtime;
    }

    public UnionCompetitionFrameTeamRuntime()
    {
    }

    /// <summary>
    /// The velocity components must exist before CopyFromRuntime copies them; because the new
    /// forward data has no runtime linked yet, that call takes its full-copy branch.
    /// </summary>
    public UnionCompetitionFrameTeamRuntime(long px, long py, int pRotation, int pSpeed, UnionCompetitionFSyncActionType command)
    {
        x = px;
        y = py;
        _rotation = pRotation;
        _speed = pSpeed;
        startX = x;
        startY = y;
        startRotation = _rotation;
        startSpeed = _speed;
        _latestCaptainCommand = command;

        CalcRuntimeSpeed();
        ForwardData.CopyFromRuntime(false, _execFrameIndex, _execFrameIndex, this, null, null, null, null);
    }

    /// <summary>
    /// The copy gets a fresh forward data object from the field initializer and recomputes its
    /// velocity; firstReachFinishLine, the input flag and the executed frame index keep their
    /// defaults.
    /// </summary>
    public UnionCompetitionFrameTeamRuntime Copy()
    {
        var runtime = new UnionCompetitionFrameTeamRuntime();
        runtime.x = x;
        runtime.y = y;
        runtime._rotation = _rotation;
        runtime._speed = _speed;
        runtime.startX = startX;
        runtime.startY = startY;
        runtime.startRotation = startRotation;
        runtime.startSpeed = startSpeed;
        runtime._latestCaptainCommand = _latestCaptainCommand;
        runtime.collide = collide;
        runtime.reachFinishLine = reachFinishLine;
        runtime._reachFinishLineSpeedDecrement = _reachFinishLineSpeedDecrement;
        runtime.competitionFinished = competitionFinished;
        runtime.CalcRuntimeSpeed();
        return runtime;
    }

    public long GetTickSinceLastUpdate()
    {
        return ForwardData.GetTickSinceLastUpdate();
    }

    /// <summary>
    /// Maps a position to a grid cell; callers here ignore the return value and use the out values
    /// directly.
    /// </summary>
    public delegate bool TryGetGridIndexDelegate(long x, long y, out uint rowIndex, out uint columnIndex);

    public delegate int GetGridStateDelegate(uint rowIndex, uint columnIndex);

    public delegate bool ReachFinishLineDelegate(long x, long y);

    /// <summary>
    /// Advances a prediction by milliSeconds using the movement, finish-line and grid rules of
    /// ExecuteOneFrame, but writes only into simForwardData, which it returns. The grid check
    /// depends on the live runtime's _speed, and its finish branch reads the runtime's
    /// reachFinishLine flag. Position is committed only inside that check, so a null
    /// tryGetGridIndexFunc leaves the prediction in place.
    /// </summary>
    public SimulateForwardData SimulateForward(SimulateForwardData simForwardData, 
        long milliSeconds, TryGetGridIndexDelegate tryGetGridIndexFunc, GetGridStateDelegate getGridStateFunc, ReachFinishLineDelegate reachFinishLineDelegateFunc)
    {
        if (simForwardData.speed != 0)
        {
            long xColl = simForwardData.x + (milliSeconds) * simForwardData.xSpeedRt / 1;
            long yColl = simForwardData.y + (milliSeconds) * simForwardData.ySpeedRt / 1;
            if (simForwardData.reachFinishLine)
            {
                // Splits the per-frame decrement along the heading; dividing by 66 turns it into a
                // per-millisecond rate, so for milliSeconds = 66 the subtracted distance is
                // 66*66*dec/66/2 = 33*dec.
                long xAccDec = simForwardData.reachFinishLineSpeedDecrement * SimulateCos(simForwardData.rotation) / 100000000000;
                long yAccDec = simForwardData.reachFinishLineSpeedDecrement * SimulateSin(simForwardData.rotation) / 100000000000;
                //the distance should be speed * time - 0.5 * accelerate * time * time.
                xColl = simForwardData.x + (milliSeconds) * simForwardData.xSpeedRt / 1 - (milliSeconds) * (milliSeconds) * xAccDec / (long)(66) / 2 / 1;
                yColl = simForwardData.y + (milliSeconds) * simForwardData.ySpeedRt / 1 - (milliSeconds) * (milliSeconds) * yAccDec / (long)(66) / 2 / 1;
            }
            else if (reachFinishLineDelegateFunc(xColl, yColl))
            {
                simForwardData.reachFinishLine = true;
                // Speed 2800 gives a decrement of 100, which brings the speed to 0 after 28 frames
                // in ExecuteOneFrame.
                simForwardData.reachFinishLineSpeedDecrement = simForwardData.speed / 28;
            }

            if (_speed > 0 && tryGetGridIndexFunc != null)
            {
                uint tmpRowIndex;
                uint tmpColumnIndex;
                // Probes the cell ahead of the candidate by the ship offset; a state equal to
                // CanArriave counts as a hit, and any other state lets the move through, including
                // a null getGridStateFunc.
                tryGetGridIndexFunc(xColl + simForwardData.xShipAddition, yColl + simForwardData.yShipAddition, out tmpRowIndex, out tmpColumnIndex);
                if (getGridStateFunc != null && getGridStateFunc(tmpRowIndex, tmpColumnIndex) == (int)AttackCityFarmGrid.FarmGridStateType.CanArriave)
                {
                    //forward 
                    if (reachFinishLine)
                    {
                        //front
                        xColl = simForwardData.x + simForwardData.xShipAddition * 2 + 2 * 66 * simForwardData.xSpeedRt / 1;
                        // Front probe: moves along x only, by two ship offsets plus two frames of
                        // x speed, and keeps y.
                        yColl = simForwardData.y;
                        tryGetGridIndexFunc(xColl, yColl, out tmpRowIndex, out tmpColumnIndex);
                        if (getGridStateFunc(tmpRowIndex, tmpColumnIndex) != (int)AttackCityFarmGrid.FarmGridStateType.CanArriave)
                        {
                            simForwardData.collide = true;
                            simForwardData.x = xColl;
                            simForwardData.y = yColl;
                            // 360 minus the heading negates the sine and keeps the cosine, which
                            // flips the y direction after the x-only move.
                            simForwardData.rotation = UnionCompetitionFrameUtil.RectifyRotation(360 - simForwardData.rotation);
                        }
                        else
                        {
                            //right
                            xColl = simForwardData.x;
                            // Right probe: moves along y only and keeps x.
                            yColl = simForwardData.y + simForwardData.yShipAddition * 2 + 2 * 66 * simForwardData.ySpeedRt / 1;
                            tryGetGridIndexFunc(xColl, yColl, out tmpRowIndex, out tmpColumnIndex);
                            if (getGridStateFunc(tmpRowIndex, tmpColumnIndex) != (int)AttackCityFarmGrid.FarmGridStateType.CanArriave)
                            {
                                simForwardData.collide = true;
                                simForwardData.x = xColl;
                                simForwardData.y = yColl;
                                // 180 minus the heading negates the cosine, which flips the x
                                // direction after the y-only move.
                                simForwardData.rotation = UnionCompetitionFrameUtil.RectifyRotation(180 - simForwardData.rotation);
                            }
                            else
                            {
                                // Both probes hit, so the prediction stops where it is.
                                simForwardData.speed = 0;
                            }
                        }
                        simForwardData.startRotation = simForwardData.rotation;
                        simForwardData.startSpeed = simForwardData.speed;
                        CalcRuntimeSpeed(simForwardData);
                        
                    }
                    else
                    {
                        // Hit before the finish: turn around without moving, change speed by
                        // CollideSpeedDown through RectifySpeed, and reset the start snapshot to
                        // the current position.
                        simForwardData.rotation = UnionCompetitionFrameUtil.RectifyRotation(simForwardData.rotation + 180);
                        simForwardData.speed = UnionCompetitionFrameUtil.RectifySpeed(simForwardData.speed + (long)UnionCompetitionFrameConst.CollideSpeedDown);
                        simForwardData.collide = true;
                        simForwardData.startX = simForwardData.x;
                        simForwardData.startY = simForwardData.y;
                        simForwardData.startRotation = simForwardData.rotation;
                        simForwardData.startSpeed = simForwardData.speed;
                        CalcRuntimeSpeed(simForwardData);
                    }
                }
                else
                {
                    simForwardData.collide = false;
                    simForwardData.x = xColl;
                    simForwardData.y = yColl;
                }
            }
        }
        return simForwardData;
    }

    /// <summary>
    /// Advances the authoritative state by one 66 ms frame and then updates ForwardData;
    /// deceleration and finish detection work on the candidate computed from the speed at the start
    /// of the frame.
    /// </summary>
    public void ExecuteOneFrame(uint frameIndex, TryGetGridIndexDelegate tryGetGridIndexFunc, GetGridStateDelegate getGridStateFunc, ReachFinishLineDelegate reachFinishLineDelegateFunc, UnionCompetitionFrameTriggerCollector triggerCollector)
    {
        // 66 = Def.MiscConst.FRAME_INTERVAL_MILLISECOND
        if (_speed != 0)
        {
            long xColl = x + 66 * xSpeedRt / 1;
            long yColl = y + 66 * ySpeedRt / 1;
            uint tmpRowIndex;
            uint tmpColumnIndex;
            if (reachFinishLine)
            {
                //decrease the speed to 0
                startSpeed = _speed = Math.Max(0, _speed - _reachFinishLineSpeedDecrement);
                // The lower speed takes effect next frame: the components are refreshed here, but
                // xColl and yColl already hold this frame's move.
                CalcRuntimeSpeed();
                if (_speed == 0)
                {
                    // Math.Max keeps the speed from going negative when it is not a multiple of
                    // 28; with speed 30 the decrement is 1, so finishing takes 30 frames.
                    competitionFinished = true;
                }

                firstReachFinishLine = false;
            }
            else if (reachFinishLineDelegateFunc(xColl, yColl))
            {
                // Detection runs only before the crossing; from the next moving frame on, the
                // branch above slows the team instead.
                reachFinishLine = true;
                firstReachFinishLine = true;
                _reachFinishLineSpeedDecrement = _speed / 28;
            }
            if (_speed > 0 && tryGetGridIndexFunc != null)
            {
                // Same probe and hit rules as SimulateForward; with a null tryGetGridIndexFunc, or
                // once speed is 0, the position does not advance.
                tryGetGridIndexFunc(xColl + xShipAddition, yColl + yShipAddition, out tmpRowIndex, out tmpColumnIndex);
                if (getGridStateFunc != null && getGridStateFunc(tmpRowIndex, tmpColumnIndex) == (int)AttackCityFarmGrid.FarmGridStateType.CanArriave)
                {
                    //forward 
                    if (reachFinishLine)
                    {
                        //front
                        xColl = x + xShipAddition * 2 + 2 * 66 * xSpeedRt / 1;
                        yColl = y;
                        tryGetGridIndexFunc(xColl, yColl, out tmpRowIndex, out tmpColumnIndex);
                        if (getGridStateFunc(tmpRowIndex, tmpColumnIndex) != (int)AttackCityFarmGrid.FarmGridStateType.CanArriave)
                        {
                            collide = true;
                            x = xColl;
                            y = yColl;
                            _rotation = UnionCompetitionFrameUtil.RectifyRotation(360 - _rotation);
                        }
                        else
                        {
                            //right
                            xColl = x;
                            yColl = y + yShipAddition * 2 + 2 * 66 * ySpeedRt / 1;
                            tryGetGridIndexFunc(xColl, yColl, out tmpRowIndex, out tmpColumnIndex);
                            if (getGridStateFunc(tmpRowIndex, tmpColumnIndex) != (int)AttackCityFarmGrid.FarmGridStateType.CanArriave)
                            {
                                collide = true;
                                x = xColl;
                                y = yColl;
                                _rotation = UnionCompetitionFrameUtil.RectifyRotation(180 - _rotation);
                            }
                            else
                            {
                                _speed = 0;
                            }
                        }
                        startRotation = _rotation;
                        startSpeed = _speed;
                        CalcRuntimeSpeed();
                    }
                    else
                    {
                        // Hit before the finish: turn around in place, adjust speed, and reset the
                        // start snapshot to the current position.
                        _rotation = UnionCompetitionFrameUtil.RectifyRotation(_rotation + 180);
                        _speed = UnionCompetitionFrameUtil.RectifySpeed(_speed + (long)UnionCompetitionFrameConst.CollideSpeedDown);
                        collide = true;
                        startX = x;
                        startY = y;
                        startRotation = _rotation;
                        startSpeed = _speed;
                        CalcRuntimeSpeed();
                    }
                }
                else
                {
                    collide = false;
                    x = xColl;
                    y = yColl;
                }
            }
        }
        // Must run before _execFrameIndex is updated so the prediction receives the previous frame
        // index along with the new one.
        ForwardData.CopyFromRuntime(_inputChanged, _execFrameIndex, frameIndex, this, tryGetGridIndexFunc, getGridStateFunc, reachFinishLineDelegateFunc, triggerCollector);

        _execFrameIndex = frameIndex;
    }

    public void SetCompetitionFinished()
    {
        competitionFinished = true;
    }

    /// <summary>
    /// Afterwards ForwardData is null, so members that read it, such as GetTickSinceLastUpdate, can
    /// no longer be called.
    /// </summary>
    public void Destroy()
    {
        if (ForwardData != null)
        {
            ForwardData.Destroy();
            ForwardData = null;
        }
    }

    /// <summary>
    /// Prediction of one team's motion between server frames, with a stopwatch that measures wall
    /// time since the last update.
    /// </summary>
    public class SimulateForwardData
    {
        public long x;
        public long y;
        public int rotation;
        public long speed;

        public long startX;
        public long startY;
        public int startRotation;
        public long startSpeed;

        public long xSpeedRt;
        public long ySpeedRt;

        public bool collide;
        public bool reachFinishLine;

        public long xShipAddition;
        public long yShipAddition;

        public long reachFinishLineSpeedDecrement;

        private UnionCompetitionFrameTeamRuntime _runtime;

        /// <summary>
        /// Stopwatch time and server frame index the prediction had reached at its last update;
        /// together they decide how many 66 ms frames to simulate on the next call.
        /// </summary>
        private long _lastUpdateTick;
        private uint _lastUpdateLogicFrameIndex;

        private Stopwatch _stopwatch;
        public long LastUpdateTick
        {
            get
            {
                return _lastUpdateTick;
            }

            private set
            {
                _lastUpdateTick = value;
            }
        }

        public long ElapsedMilliseconds()
        {
            return _stopwatch.ElapsedMilliseconds;
        }

        /// <summary>
        /// With initStopWatch false the stopwatch stays stopped, so the elapsed time reads 0 until
        /// it is started.
        /// </summary>
        public SimulateForwardData(bool initStopWatch = true)
        {
            _stopwatch = new Stopwatch();
            if (initStopWatch)
            {
                _stopwatch.Start();
            }
        }

        // lastExecFrameIndex is the server frame index of the last exec frame
        // currExecLogicFrameIndex is the server frame index of the curr exec frame
        public void CopyFromRuntime(bool inputChanged, uint lastExecFrameIndex, uint currExecLogicFrameIndex, UnionCompetitionFrameTeamRuntime runtime,
            TryGetGridIndexDelegate tryGetGridIndexFunc, GetGridStateDelegate getGridStateFunc, ReachFinishLineDelegate reachFinishLineDelegateFunc,
            UnionCompetitionFrameTriggerCollector triggerCollector)
        {
            // True on the first call, when no runtime has been linked yet.
            var lastSyncRuntime = _runtime == null;
            _runtime = runtime;
            var currTick = _stopwatch.ElapsedMilliseconds;
            // if it's the first frame sync之后只要同步数据
            if (lastSyncRuntime)
            {
                DoCopyFromRuntime(lastExecFrameIndex, currExecLogicFrameIndex, runtime);
                _lastUpdateTick = currTick;
                _lastUpdateLogicFrameIndex = currExecLogicFrameIndex;
            }
            else
            {
                var tick = GetTickSinceLastUpdate();

                // Example: last update at frame 100 with 200 ms elapsed gives 3 whole frames, 2 ms
                // left over, and expected frame 103.
                long leftFrameIndex = tick / 66; //由于剩余维度不一样 跟frame 不能直接相差比较
                long leftTick = tick % 66;

                var expectedFrameIndex = _lastUpdateLogicFrameIndex + leftFrameIndex;
                // With currExecLogicFrameIndex 101 this is 2 frames ahead; a negative value means
                // the prediction lags the server and is rebuilt from the runtime.
                var feededFrameIndex = expectedFrameIndex - currExecLogicFrameIndex;
                //跨越太多逻辑帧 不行 需要重新同步帧 可能是卡屏直接掉线导致的 落后态
                if (feededFrameIndex < 0)
                {
                    DoCopyFromRuntime(lastExecFrameIndex, currExecLogicFrameIndex, runtime);
                    _lastUpdateTick = currTick;
                    _lastUpdateLogicFrameIndex = currExecLogicFrameIndex;
                    runtime.CalcRuntimeSpeed(this);
                }
                else
                {
                    // Input changes and finish-line states are not predicted, so the prediction is
                    // rebuilt from the runtime and then simulated ahead again.
                    if (inputChanged
                        || runtime.reachFinishLine
                        || runtime.competitionFinished)
                    {
                        DoCopyFromRuntime(lastExecFrameIndex, currExecLogicFrameIndex, runtime);
                        _lastUpdateTick = currTick;
                        _lastUpdateLogicFrameIndex = currExecLogicFrameIndex;
                        runtime.CalcRuntimeSpeed(this);
                    }
                    //控制预测帧数
                    if (feededFrameIndex > 15)
                    {
                        // Limits prediction to 15 frames beyond the server frame.
                        expectedFrameIndex = 15 + currExecLogicFrameIndex;
                    }

                    if (_lastUpdateLogicFrameIndex < expectedFrameIndex)
                    {
                        // Continues from the last predicted frame; after a rebuild that is
                        // currExecLogicFrameIndex, so the example simulates frames 102 and 103.
                        for (uint execFrameIndex = (uint)(_lastUpdateLogicFrameIndex + 1); execFrameIndex <=expectedFrameIndex; execFrameIndex++)
                        {
                            runtime.SimulateForward(this, 66, tryGetGridIndexFunc, getGridStateFunc, reachFinishLineDelegateFunc);
                        }
                        //要加是为了矫正时间误差
                        LastUpdateTick = currTick - leftTick; 
                        // The tick set just above is pulled back by the leftover milliseconds so
                        // they count toward the next call; with 2 ms left over, the next call
                        // starts 2 ms in.
                        _lastUpdateLogicFrameIndex = (uint) expectedFrameIndex;
                    }

                }
            }
        }

        /// <summary>
        /// Copies the runtime's live state and resets the start snapshot to the current position;
        /// tick and frame bookkeeping are left to the caller.
        /// </summary>
        public void DoCopyFromRuntime(uint lastExecFrameIndex, uint currExecFrameIndex, UnionCompetitionFrameTeamRuntime runtime)
        {
            x = runtime.x;
            y = runtime.y;
            rotation = runtime._rotation;
            speed = runtime._speed;

            startX = runtime.x;
            startY = runtime.y;
            startRotation = runtime._rotation;
            startSpeed = runtime._speed;

            collide = runtime.collide;
            reachFinishLine = runtime.reachFinishLine;

            xSpeedRt = runtime.xSpeedRt;
                        ySpeedRt = runtime.ySpeedRt;

            xShipAddition = runtime.xShipAddition;
            yShipAddition = runtime.yShipAddition;

            reachFinishLineSpeedDecrement = runtime._reachFinishLineSpeedDecrement;
        }

        public void ResetUpdateTick()
        {
            LastUpdateTick = _stopwatch.ElapsedMilliseconds;
        }

        /// <summary>
        /// Milliseconds on this object's stopwatch since the last update.
        /// </summary>
        public long GetTickSinceLastUpdate()
        {
            return _stopwatch.ElapsedMilliseconds - LastUpdateTick;
        }

        public void Destroy()
        {
            if (_stopwatch != null)
            {
                _stopwatch.Stop();
                _stopwatch = null;
            }
        }


        /// <summary>
        /// Compares the server frame each prediction has reached.
        /// </summary>
        public bool IsFrameIndexEqual(SimulateForwardData forwardData)
        {
            return forwardData._lastUpdateLogicFrameIndex == _lastUpdateLogicFrameIndex;
        }

        /// <summary>
        /// Copies all state, including the runtime link and tick bookkeeping, but keeps this
        /// object's own stopwatch, so afterwards LastUpdateTick is read against a different clock.
        /// </summary>
        public void CopyFrom(SimulateForwardData runtimeForwardData)
        {
            x = runtimeForwardData.x;
            y = runtimeForwardData.y;
            rotation = runtimeForwardData.rotation;
            speed = runtimeForwardData.speed;

            startX = runtimeForwardData.startX;
            startY = runtimeForwardData.startY;
            startRotation = runtimeForwardData.startRotation;
            startSpeed = runtimeForwardData.startSpeed;

            xSpeedRt = runtimeForwardData.xSpeedRt;
            ySpeedRt = runtimeForwardData.ySpeedRt;

            collide = runtimeForwardData.collide;
            reachFinishLine = runtimeForwardData.reachFinishLine;

            xShipAddition = runtimeForwardData.xShipAddition;
            yShipAddition = runtimeForwardData.yShipAddition;

            reachFinishLineSpeedDecrement = runtimeForwardData.reachFinishLineSpeedDecrement;

            _runtime = runtimeForwardData._runtime;

            LastUpdateTick = runtimeForwardData.LastUpdateTick;
            _lastUpdateLogicFrameIndex = runtimeForwardData._lastUpdateLogicFrameIndex;
        }
    }

}
