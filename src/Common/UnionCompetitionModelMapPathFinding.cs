/*
 * Runs an A* search over the map grid from a start cell to any cell inside a finish rectangle and
 * returns the accumulated step cost. Initialize stores the passability callback, the finish
 * rectangle in cell indices and the grid size. Each FindPathLength call then resets the search
 * tables and expands cells by lowest F = G + H. Cells are keyed by packing row and column into one
 * long, and a straight step costs 1 << 20.
 */
using System;
using System.Collections.Generic;

public class UnionCompetitionModelMapPathFinding
{
    public delegate int GridStateDelegate(uint rowIndex, uint columnIndex);
    
    private const int GBitLength = 20;
    /// <summary>
    /// Straight step cost in 20-bit fixed point; G2 is the diagonal step cost.
    /// </summary>
    private const long G1 = 1L << GBitLength;
    private const long G2 = 1482910L;

    private Dictionary<long, long> _dicCostOfF;
    private Dictionary<long, long> _dicCostOfG;
    private Dictionary<long, long> _dicCostOfH;
    
    private List<long> _listOpenGrids;
    private Dictionary<long, bool> _dicOpenGrids;
    private Dictionary<long, bool> _dicCloseGrids;
    private Dictionary<long, long> _dicParent;
    
    private GridStateDelegate _gridStateCallback;
    
    private uint _rowCount;
    private uint _columnCount;
    private LongRect _finishRect;

    public UnionCompetitionModelMapPathFinding()
    {
        _dicCostOfF = new Dictionary<long, long>();
        _dicCostOfG = new Dictionary<long, long>();
        _dicCostOfH = new Dictionary<long, long>();
        
        _listOpenGrids = new List<long>();
        _dicOpenGrids = new Dictionary<long, bool>();
        _dicCloseGrids = new Dictionary<long, bool>();
        _dicParent = new Dictionary<long, long>();
    }
    
    public void Initialize(GridStateDelegate gridStateCallback, LongRect finishRect, uint rowCount, uint columnCount)
    {
        _gridStateCallback = gridStateCallback;
        _finishRect = finishRect;
        _rowCount = rowCount;
        _columnCount = columnCount;
    }

    public long FindPathLength(long row, long column)
    {
        _listOpenGrids.Clear();
        _dicOpenGrids.Clear();
        _dicCloseGrids.Clear();
        _dicParent.Clear();
        _dicCostOfF.Clear();
        _dicCostOfG.Clear();
        
        // Nearest point of the finish rectangle to the start, used as the heuristic target: with
        // xStart 5 and xEnd 9, column 2 gives 5 and column 7 gives 7.
        long finishMinX = column >= _finishRect.xStart ? (column <= _finishRect.xEnd ? column : _finishRect.xEnd) : _finishRect.xStart;
        long finishMinY = row >= _finishRect.yStart ? (row <= _finishRect.yEnd ? row : _finishRect.yEnd) : _finishRect.yStart;
        
        _listOpenGrids.Add(GetGridKey(row, column));
        _dicOpenGrids[GetGridKey(row, column)] = true;
        _dicCostOfG[GetGridKey(row, column)] = 0;
        
        while (_listOpenGrids.Count > 0)
        {
            long currentNode = _listOpenGrids[0];
            int index = 0;

            // Linear scan for the lowest F; >= lets later entries win ties. The start node has no
            // F, so the first pass falls back to index 0.
            long currentCostOfF = long.MaxValue;
            for (int i = 0, imax = _listOpenGrids.Count; i < imax; i++)
            {
                long f;
                if (_dicCostOfF.TryGetValue(_listOpenGrids[i], out f))
                {
                    if (currentCostOfF >= f)
                    {
                        currentCostOfF = f;
                        currentNode = _listOpenGrids[i];
                        index = i;
                    }
                }
            }

            _listOpenGrids.RemoveAt(index);
            _dicOpenGrids.Remove(currentNode);
            _dicCloseGrids[currentNode] = true;

            long currentX = GetX(currentNode);
            long currentY = GetY(currentNode);
            
            // The goal test runs when a node is taken from the open list, not when it is first
            // reached.
            if (_finishRect.Contains(currentX, currentY))
            {
                return _dicCostOfG[currentNode];
            }
            
            // Neighbors are the up to eight surrounding cells clipped to the grid; the current
            // cell is skipped as closed.
            long rightMaxX = Math.Min(_columnCount - 1, currentX + 1);
            long rightMaxY = Math.Min(_rowCount - 1, currentY + 1);
            
            long currentCostOfG;
            _dicCostOfG.TryGetValue(currentNode, out currentCostOfG);

            for (long i = Math.Max(0, currentX - 1); i <= rightMaxX; i++)
            {
                for (long j = Math.Max(0, currentY - 1); j <= rightMaxY; j++)
                {
                    long gridKey = GetGridKey(j, i);
                   
                    if (_dicCloseGrids.ContainsKey(gridKey))
                    {
                        continue;
                    }

                    // Only cells whose state is exactly 1 are passable.
                    if (_gridStateCallback((uint) j, (uint) i) != 1)
                    {
                        continue;
                    }

                    // Offsets (1,0) or (-1,0) sum to an odd number and cost G1; diagonals such as
                    // (1,1) or (-1,1) sum to an even number and cost G2.
                    long costOfG = currentCostOfG + (((i - currentX + j - currentY) & 1) != 1 ? G2 : G1);
                    
                    long costOfH;
                    if (!_dicCostOfH.TryGetValue(gridKey, out costOfH))
                    {
                        long dx = finishMinX - i;
                        long dy = finishMinY - j;
                        
                        // Manhattan distance in cells to the target point, in the same fixed point
                        // as G: dx 3 and dy -2 give 5 << 20.
                        _dicCostOfH[gridKey] = costOfH = (Math.Abs(dx) + Math.Abs(dy)) << GBitLength;
                    }

                    if (!_dicOpenGrids.ContainsKey(gridKey))
                    {
                        _dicOpenGrids[gridKey] = true;
                        _listOpenGrids.Add(gridKey);
                        
                        _dicCostOfG[gridKey] = costOfG;
                        _dicCostOfF[gridKey] = costOfG + costOfH;

                        _dicParent[gridKey] = currentNode;
                    }
                    else
                    {
                        // A cheaper route to an open cell takes over its parent and costs; H is
                        // unchanged.
                        if (costOfG < _dicCostOfG[gridKey])
                        {
                            _dicParent[gridKey] = currentNode;
                            _dicCostOfG[gridKey] = costOfG;
                            _dicCostOfF[gridKey] = costOfG + costOfH;
                        }
                    }
                }
            }
        }
        
        // The open list ran empty without reaching the finish rectangle.
        return long.MaxValue;
    }

    /// <summary>
    /// Row fills the upper 32 bits and column the lower ones, so both must be non-negative and
    /// below 2^32 for GetX and GetY to recover them.
    /// </summary>
    private long GetGridKey(long row, long column)
    {
        return (row << 32) + column;
    }

    private long GetX(long node)
    {
        return node & 4294967295;
    }

    private long GetY(long node)
    {
        return node >> 32;
    }
}
