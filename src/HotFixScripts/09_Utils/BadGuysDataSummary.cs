/// <summary>
/// Holds lists by position; an index at or beyond the number of lists returns null instead of
/// throwing.
/// </summary>
public class BadGuysDataSummary
{
    private BadGuysData[][] mLists;

    public BadGuysDataSummary(params BadGuysData[][] lists)
    {
        mLists = lists;
    }

    public BadGuysData[] GetListFromIndex(int index)
    {
        return index < mLists.Length ? mLists[index] : null;
    }
}
