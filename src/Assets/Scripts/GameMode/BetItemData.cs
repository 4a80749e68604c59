/// <summary>
/// A wheel item that also carries the bet multiple it was built with.
/// </summary>
public class BetItemData : WheelItem
{
    public int multiple;

    public BetItemData(int id, string type, long value, int multiple) : base(id, type, value)
    {
        this.value = value;
        this.id = id;
        this.type = type;
        this.multiple = multiple;
    }
}
