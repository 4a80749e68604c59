/*
 * Wraps File writes with an option to create the target's parent folder first.
 */
using System.IO;
using System.Text;

public static class FileEx
{
    public static void EnsureDirectoryExist(string dir)
    {
        // Directory.CreateDirectory also creates any missing parent folders, so a deep path needs
        // only this one call.
        if (!Directory.Exists(dir))
        {
            Directory.CreateDirectory(dir);
        }
    }

    private static void EnsureParentExist(string path)
    {
        string dir = Path.GetDirectoryName(path);
        // A bare file name has no folder part, so nothing is created for it.
        if (!string.IsNullOrEmpty(dir))
        {
            EnsureDirectoryExist(dir);
        }
    }

    public static void WriteAllBytes(string path, byte[] bytes, bool createDirectory = false)
    {
        if (createDirectory)
        {
            EnsureParentExist(path);
        }
        File.WriteAllBytes(path, bytes);
    }

    public static void WriteAllText(string path, string text, Encoding encoding, bool createDirectory = false)
    {
        if (createDirectory)
        {
            EnsureParentExist(path);
        }
        File.WriteAllText(path, text, encoding);
    }
}
