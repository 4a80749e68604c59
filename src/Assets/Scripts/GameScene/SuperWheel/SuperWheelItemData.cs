/// <summary>
/// Pairs one wheel item's type string with its long value.
/// </summary>
public class SuperWheelItemData
{
    public string type;
    public long value;

    public SuperWheelItemData(string type, long value)
    {
        this.type = type;
        this.value = value;
    }
}
