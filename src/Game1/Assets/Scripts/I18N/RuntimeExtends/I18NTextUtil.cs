/// <summary>
/// Decodes raw resource bytes into text as UTF-8.
/// </summary>
public class I18NTextUtil
{
    public static string ConvertBytesToString(byte[] rawBytes)
    {
        return System.Text.Encoding.UTF8.GetString(rawBytes);
    }
}
