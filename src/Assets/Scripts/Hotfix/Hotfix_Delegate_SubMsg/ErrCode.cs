/// <summary>
/// Result codes; only success is named, with the value 0.
/// </summary>
public enum ErrCode
{
    EC_Success = 0,
}
