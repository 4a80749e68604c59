/// <summary>
/// Resource whose parsed result is the raw file bytes, with every behaviour inherited unchanged
/// from I18NResBase.
/// </summary>
public class I18NResBytes : I18NResBase
{
}
