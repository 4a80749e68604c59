/// <summary>
/// Placement categories for activities; the position field stores one of these values.
/// </summary>
public enum ActivityType
{
    None = 0,
    OuterExtList = 1,
    InnerActList = 2,
    TaskList = 3,
    LimitTimeActList = 4,
    LongTimeActList = 5,
    SocialShareList = 6,
}
