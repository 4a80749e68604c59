/// <summary>
/// Panel1 is 0, Panel2 is 1 and Panel3 is 3, so no member has value 2.
/// </summary>
public enum FillCenterType {
    Panel1,
    Panel2,
    Panel3 = 3,
    Color = 100,
    Texture = 200,
}
