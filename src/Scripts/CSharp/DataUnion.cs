/// <summary>
/// Keeps a sign flag that only SetSign changes.
/// </summary>
public class DataUnion
{
    public bool IsSign { get; private set; }

    public void SetSign(bool isSign)
    {
        IsSign = isSign;
    }
}
