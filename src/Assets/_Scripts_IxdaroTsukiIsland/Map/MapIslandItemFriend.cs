/*
 * Plain holders for map data: a friend is a uid and a star value, and each island item owns an
 * array of them.
 */
using LitJson;

public class MapIslandItemFriend
{
    public int uid;
    public int star;

    public MapIslandItemFriend(int uid, int star)
    {
        this.uid = uid;
        this.star = star;
    }
}

public class MapIslandItemData
{
    private MapIslandItemFriend[] _friendDataArr;

    public MapIslandItemData()
    {
        // Starts as an empty array, so an island with no server data reports zero friends rather
        // than null.
        _friendDataArr = new MapIslandItemFriend[0];
    }

    public MapIslandItemFriend[] Friends
    {
        get { return _friendDataArr; }
        set { _friendDataArr = value; }
    }

    public void Destroy()
    {
        for (int i = 0; i < _friendDataArr.Length; i++)
        {
            _friendDataArr[i] = null;
        }

        _friendDataArr = null;
    }
}
