/// <summary>
/// Orders friends by where the keyword first appears in the lower-cased name, earlier first, then
/// shorter names first. A name without the keyword gets index -1 and sorts ahead of all matches.
/// </summary>
public class SortNick
{
    private string _keyWord;

    public SortNick(string keyWord)
    {
        _keyWord = keyWord;
    }

    public int Sort(IFriendData x, IFriendData y)
    {
        string xName = x.FriendData.name.ToLower();
        string yName = y.FriendData.name.ToLower();
        int result = xName.IndexOf(_keyWord).CompareTo(yName.IndexOf(_keyWord));
        return result != 0 ? result : xName.Length.CompareTo(yName.Length);
    }
}
