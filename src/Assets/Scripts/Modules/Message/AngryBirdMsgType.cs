/// <summary>
/// Message categories with explicit values 1 to 3; no member is named for 0.
/// </summary>
public enum AngryBirdMsgType
{
    GiftSteal = 1,
    Send = 2,
    Trade = 3,
}
