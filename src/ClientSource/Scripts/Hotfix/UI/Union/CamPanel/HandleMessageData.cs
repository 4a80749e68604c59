public class HandleMessageData
{
    public int Id;
    public UnionMemberType Position;

    public HandleMessageData(int id, UnionMemberType position)
    {
        Id = id;
        Position = position;
    }
}
