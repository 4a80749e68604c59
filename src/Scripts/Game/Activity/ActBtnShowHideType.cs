/// <summary>
/// Whether an activity's outer or inner button is shown or hidden.
/// </summary>
public enum ActBtnShowHideType
{
    OuterBtnShow = 0,
    OuterBtnHide = 1,
    InnerBtnShow = 2,
    InnerBtnHide = 3,
}
