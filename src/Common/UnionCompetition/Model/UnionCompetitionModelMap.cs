/*
 * Loads the map config, decodes its base64 bitmap of passable cells and exposes the grid size, a
 * start point and a finish area. Initialize runs as a coroutine; when the config arrives,
 * InitializeGrid fills the fields and hands the cell lookup and the finish area, converted to cell
 * indices, to the path finder. The start point, the finish check and the long index lookup use
 * fixed-point longs with 20 fractional bits, so Initialize must finish before other calls.
 */
using System;
using System.Collections;
using ProtoBuf;

/// <summary>
/// Rectangle with inclusive bounds; the map keeps one in fixed-point positions and passes one in
/// cell indices to the path finder.
/// </summary>
public struct LongRect
{
    public long xStart;   
    public long yStart;
    public long xEnd;
    public long yEnd;

    public LongRect(long destBottomLeftX, long destBottomLeftY, long destTopRightX, long destTopRightY)
    {
        xStart = destBottomLeftX;
        yStart = destBottomLeftY;
        xEnd = destTopRightX;
        yEnd = destTopRightY;
    }

    public bool Contains(long x, long y)
    {
        return (x >= xStart && x <= xEnd && y >= yStart && y <= yEnd);
    }
}

public class UnionCompetitionModelMap
{
    private const string ConfKey = "UnionCompetitionMap.bytes";
    private const int GBitLength = 20;
    
    private pb.UnionCompetitionMapConfig _mapConfig;
    private byte[] _mapData;
    
    private uint _cellColumnCount;
    public uint CellColumnCount
    {
        get { return _cellColumnCount; }
    }
    
    private uint _cellRowCount;
    public uint CellRowCount
    {
        get { return _cellRowCount; }
    }
    
    private uint _cellLength;
    public uint CellLength
    {
        get { return _cellLength; }
    }
    
    private uint _totalWidth;
    public uint TotalWidth
    {
        get { return _totalWidth; }
    }
    
    private uint _totalHeight;
    public uint TotalHeight
    {
        get { return _totalHeight; }
    }

    private long _longCellLength;
    
    private LongPoint _startPoint;
    private LongRect _finishRect;
    
    private UnionCompetitionModelMapPathFinding _pathFinding;

    public UnionCompetitionModelMap()
    {
        _pathFinding = new UnionCompetitionModelMapPathFinding();
    }
    
    /// <summary>
    /// On success the grid is built before true is reported, so listeners can query the map at
    /// once.
    /// </summary>
    public IEnumerator Initialize(Action<bool> onInitializeResult)
    {
        yield return MonoSingleton<ConfigCenterMgr>.Instance.RequestConfig(ConfKey, (obj) =>
        {
            InitializeGrid(obj);
            onInitializeResult(true);
        }, () =>
        {
            onInitializeResult(false);
        }, false);
    }

    public LongPoint GetStartPoint()
    {
        return _startPoint;
    }
    
    /// <summary>
    /// Only the first config entry is used; a null or empty array leaves every field at its
    /// default.
    /// </summary>
    private void InitializeGrid(object obj)
    {
        var masks = obj as pb.UnionCompetitionMapConfigAry;
        if (masks != null && masks.ary.Count > 0)
        {
            _mapConfig = masks.ary[0];
            _mapData = Convert.FromBase64String(_mapConfig.mapData);

            // Integer division drops partial cells: width 1000 with cell length 64 gives 15
            // columns.
            _cellColumnCount = _mapConfig.totalWidth / _mapConfig.cellLength;
            _cellRowCount = _mapConfig.totalHeight / _mapConfig.cellLength;
            _cellLength = _mapConfig.cellLength;
            
            _totalWidth = _mapConfig.totalWidth;
            _totalHeight = _mapConfig.totalHeight;

            // Config values are divided by 1000 and then shifted into fixed point: startX 12345
            // becomes 12, then 12 << 20.
            _startPoint.x = ((long)_mapConfig.startX / 1000) << GBitLength;
            _startPoint.y = ((long)_mapConfig.startY / 1000) << GBitLength;

            LongRect destRect = new LongRect((long) _mapConfig.destBottomLeftX / 1000, 
                        (long) _mapConfig.destBottomLeftY / 1000,
                        (long) _mapConfig.destTopRightX / 1000, 
                        (long) _mapConfig.destTopRightY / 1000);

            _finishRect.xStart = destRect.xStart << GBitLength;
            _finishRect.yStart = destRect.yStart << GBitLength;
            _finishRect.xEnd = destRect.xEnd << GBitLength;
            _finishRect.yEnd = destRect.yEnd << GBitLength;

            uint rowIndex = 0;
            uint columnIndex = 0;

            // The long bounds pass as floats; with cell length 10, xStart 35 gives column 3, and a
            // false result leaves both indices 0.
            TryGetGridIndexByFloatValue(destRect.xStart, destRect.yStart, out rowIndex, out columnIndex);
            destRect.xStart = columnIndex;
            destRect.yStart = rowIndex;

            TryGetGridIndexByFloatValue(destRect.xEnd, destRect.yEnd, out rowIndex, out columnIndex);
            destRect.xEnd = columnIndex;
            destRect.yEnd = rowIndex;

            _pathFinding.Initialize(GetGridState, destRect, _cellRowCount, _cellColumnCount);

            _longCellLength = _cellLength << GBitLength;
        }
    }
    
    public long FindPathLength(long row, long column)
    {
        return _pathFinding.FindPathLength(row, column);
    }

    /// <summary>
    /// Takes fixed-point positions, matching the shifted finish rect.
    /// </summary>
    public bool ReachFinishLine(long x, long y)
    {
        return x >= _finishRect.xStart && x <= _finishRect.xEnd && y >= _finishRect.yStart && y <= _finishRect.yEnd;
    }
    
    /// <summary>
    /// One bit per cell, row-major, lowest bit first: with 10 columns, row 2 column 3 is bit 23,
    /// byte 2 shifted right by 7. Cells outside the grid read as 0, which the path finder treats as
    /// blocked.
    /// </summary>
    public int GetGridState(uint rowIndex, uint columnIndex)
    {
        if(rowIndex < _cellRowCount && columnIndex < _cellColumnCount)
        {
            uint bitIndex = rowIndex * _cellColumnCount + columnIndex;

            return (_mapData[bitIndex / 8] >> (byte) (bitIndex % 8)) & 1;
        }

        return 0;
    }

    public bool TryGetGridIndexByFloatValue(float x, float y, out uint rowIndex, out uint columnIndex)
    {
        if (_cellLength != 0 && x >= 0.0f && y >= 0.0f)
        {
            rowIndex = (uint)(y / _cellLength);
            columnIndex = (uint)(x / _cellLength);
            return true;
        }

        rowIndex = 0;
        columnIndex = 0;
        return false;
    }

    /// <summary>
    /// Like the float version but for fixed-point positions, dividing by the shifted cell length.
    /// </summary>
    public bool TryGetGridIndexByLongValue(long x, long y, out uint rowIndex, out uint columnIndex)
    {
        if (_cellLength != 0 && x >= 0 && y >= 0)
        {
            rowIndex = (uint)(y / _longCellLength);
            columnIndex = (uint)(x / _longCellLength);
            return true;
        }

        rowIndex = 0;
        columnIndex = 0;
        return false;
    }
    
    public void Reset()
    {
        
    }
    
}
