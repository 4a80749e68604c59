/// <summary>
/// Tests whether a string equals any of the candidates by ordinal equality, returning false when no
/// candidates are given.
/// </summary>
public static class StringExtension
{
    public static bool EqualsAny(this string value, params string[] candidates)
    {
        for (int i = 0; i < candidates.Length; i++)
        {
            if (value == candidates[i])
            {
                return true;
            }
        }
        return false;
    }
}
