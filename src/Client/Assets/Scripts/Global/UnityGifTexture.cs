/*
 * Builds a Unity texture from GIF bytes. GetTexture reads the screen size and global color table,
 * skips extension blocks while noting a transparent index, reads the image descriptor and joins
 * its data sub-blocks, then passes them to Decode for LZW decompression. Interlaced rows are
 * remapped to their real order, and rows are written bottom-up for Texture2D.
 */
using System.Collections.Generic;
using UnityEngine;

public static class UnityGifTexture
{
    // Decodes the first frame of a GIF image.
    public static Texture2D GetTexture(byte[] bytes, FilterMode filterMode, TextureWrapMode wrapMode, bool mipmap)
    {
        // Little-endian 16-bit screen width and height; bytes 0x40, 0x01 give 64 + 256 = 320.
        int width = bytes[6] | bytes[7] << 8;
        int height = bytes[8] | bytes[9] << 8;
        // Skips the 6-byte signature and the 7-byte screen descriptor.
        int pos = 13;
        Color32[] globalTable = null;
        if ((bytes[10] & 0x80) != 0)
        {
            // Size is 2 << n for the low three bits; n = 7 gives 256 colors.
            globalTable = ReadColorTable(bytes, ref pos, 2 << (bytes[10] & 7));
        }
        int transparent = -1;
        while (bytes[pos] == 0x21)
        {
            // In a graphic control extension, bit 0 of the packed byte at +3 marks transparency
            // and +6 holds the transparent index.
            if (bytes[pos + 1] == 0xF9 && (bytes[pos + 3] & 1) != 0)
            {
                transparent = bytes[pos + 6];
            }
            pos += 2;
            while (bytes[pos] != 0)
            {
                pos += bytes[pos] + 1;
            }
            pos++;
        }
        // Past the separator, offsets 1 to 8 hold the frame's left, top, width and height.
        int left = bytes[pos + 1] | bytes[pos + 2] << 8, top = bytes[pos + 3] | bytes[pos + 4] << 8;
        int w = bytes[pos + 5] | bytes[pos + 6] << 8, h = bytes[pos + 7] | bytes[pos + 8] << 8;
        int flags = bytes[pos + 9];
        pos += 10;
        Color32[] table = (flags & 0x80) != 0 ? ReadColorTable(bytes, ref pos, 2 << (flags & 7)) : globalTable;
        int minCodeSize = bytes[pos++];
        var data = new List<byte>();
        while (bytes[pos] != 0)
        {
            for (int i = 1; i <= bytes[pos]; i++)
            {
                data.Add(bytes[pos + i]);
            }
            pos += bytes[pos] + 1;
        }
        byte[] indices = Decode(data, minCodeSize, w * h);
        int[] rows = new int[h];
        // Interlaced rows arrive in four passes; rows[r] holds the real y of stored row r, so h =
        // 10 gives 0, 8, 4, 2, 6, 1, 3, 5, 7, 9.
        if ((flags & 0x40) != 0)
        {
            int r = 0;
            int[] starts = { 0, 4, 2, 1 }, steps = { 8, 8, 4, 2 };
            for (int p = 0; p < 4; p++)
            {
                for (int y = starts[p]; y < h; y += steps[p])
                {
                    rows[r++] = y;
                }
            }
        }
        else
        {
            for (int y = 0; y < h; y++)
            {
                rows[y] = y;
            }
        }
        var pixels = new Color32[width * height];
        for (int i = 0; i < w * h; i++)
        {
            int x = left + i % w, y = top + rows[i / w];
            // Skipped pixels stay default Color32, which is fully transparent black.
            if (x < width && y < height && indices[i] != transparent && indices[i] < table.Length)
            {
                pixels[(height - 1 - y) * width + x] = table[indices[i]];
            }
        }
        var texture = new Texture2D(width, height, TextureFormat.RGBA32, mipmap);
        texture.SetPixels32(pixels);
        texture.filterMode = filterMode;
        texture.wrapMode = wrapMode;
        texture.Apply();
        return texture;
    }

    private static Color32[] ReadColorTable(byte[] bytes, ref int pos, int count)
    {
        var table = new Color32[count];
        for (int i = 0; i < count; i++, pos += 3)
        {
            table[i] = new Color32(bytes[pos], bytes[pos + 1], bytes[pos + 2], 255);
        }
        return table;
    }

    /// <summary>
    /// LZW decoder: codes are read low bit first, the table holds up to 4096 prefix-plus-suffix
    /// entries, and output stops after count bytes.
    /// </summary>
    private static byte[] Decode(List<byte> data, int minCodeSize, int count)
    {
        var output = new byte[count];
        // With minCodeSize 8: clear is 256, end is 257, new entries start at 258 and codes are 9
        // bits wide.
        int clear = 1 << minCodeSize, codeSize = minCodeSize + 1, next = clear + 2, bitPos = 0, outPos = 0, prev = -1;
        var prefix = new int[4096];
        var suffix = new byte[4096];
        var stack = new byte[4097];
        while (outPos < count && (bitPos + codeSize) <= data.Count * 8)
        {
            int code = 0;
            for (int i = 0; i < codeSize; i++, bitPos++)
            {
                code |= (data[bitPos >> 3] >> (bitPos & 7) & 1) << i;
            }
            if (code == clear)
            {
                codeSize = minCodeSize + 1;
                next = clear + 2;
                prev = -1;
                continue;
            }
            if (code == clear + 1)
            {
                break;
            }
            int top = 0, cur = code;
            // A code not yet defined decodes as the previous string plus its own first byte; top
            // starts at 1 to keep stack[0] free for that byte.
            if (code >= next && prev >= 0)
            {
                cur = prev;
                top++;
            }
            while (cur >= clear)
            {
                stack[top++] = suffix[cur];
                cur = prefix[cur];
            }
            byte first = (byte)cur;
            stack[top++] = first;
            if (code >= next)
            {
                stack[0] = first;
            }
            while (top > 0 && outPos < count)
            {
                output[outPos++] = stack[--top];
            }
            // Adds the previous string plus this string's first byte; when next reaches 1 <<
            // codeSize the width grows, capped at 12 bits.
            if (prev >= 0 && next < 4096)
            {
                prefix[next] = prev;
                suffix[next] = first;
                next++;
                if (next == 1 << codeSize && codeSize < 12)
                {
                    codeSize++;
                }
            }
            prev = code;
        }
        return output;
    }
}
