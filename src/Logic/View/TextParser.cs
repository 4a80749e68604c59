/*
 * Reads simple key=value text into a dictionary, one entry per line. If a key appears more than
 * once, the later line overwrites the earlier one.
 */
using System.Collections.Generic;

public static class TextParser
{
    public static void Parse(string text, ref Dictionary<string, string> output, bool unescape = true)
    {
        if (output == null)
        {
            output = new Dictionary<string, string>();
        }
        if (string.IsNullOrEmpty(text))
        {
            return;
        }
        foreach (string rawLine in text.Split('\n'))
        {
            string line = rawLine.Trim();
            // Lines are split on '\n' only, and Trim strips any '\r'. Comment markers are tested
            // after trimming, so an indented "# note" is skipped too.
            if (line.Length == 0 || line.StartsWith("#") || line.StartsWith("//"))
            {
                continue;
            }
            int index = line.IndexOf('=');
            // -1 means there is no '=' and 0 means there is no key before it. Both lines are
            // skipped. Only the first '=' splits, so "a=b=c" stores key "a" with value "b=c".
            if (index <= 0)
            {
                continue;
            }
            // "key = value": the separator's space goes; a space the value begins with after it stays (a text put after a name).
            string value = line.Substring(index + 1);
            value = value.StartsWith(" ") ? value.Substring(1) : value.TrimStart();
            if (unescape)
            {
                // A literal backslash followed by n or t in the text becomes a real newline or
                // tab.
                value = value.Replace("\\n", "\n").Replace("\\t", "\t");
            }
            output[line.Substring(0, index).Trim()] = value;
        }
    }
}
