/*
 * XOR transform that combines each data byte with the UTF-8 bytes of a key, repeating the key as
 * needed. Because XOR undoes itself, EnCrypt and DeCrypt run the same operation, and applying it
 * twice with the same key restores the input.
 */
using System.Collections.Generic;
using System.Text;

public static class SymCrypt
{
    public static Dictionary<string, byte[]> CryptBytesDict = new Dictionary<string, byte[]>();

    private static byte[] GetKeyBytes(string key)
    {
        byte[] bytes;
        // Key bytes are cached per key string in a shared static dictionary.
        if (!CryptBytesDict.TryGetValue(key, out bytes))
        {
            bytes = Encoding.UTF8.GetBytes(key);
            CryptBytesDict.Add(key, bytes);
        }
        return bytes;
    }

    private static byte[] Crypt(byte[] data, string key)
    {
        byte[] keyBytes = GetKeyBytes(key);
        byte[] result = new byte[data.Length];
        for (int i = 0; i < data.Length; i++)
        {
            // A 3-byte key over 5 data bytes uses key bytes 0, 1, 2, 0, 1.
            result[i] = (byte)(data[i] ^ keyBytes[i % keyBytes.Length]);
        }
        return result;
    }

    public static byte[] EnCrypt(byte[] data, string key)
    {
        return Crypt(data, key);
    }

    public static byte[] DeCrypt(byte[] data, string key)
    {
        return Crypt(data, key);
    }
}
