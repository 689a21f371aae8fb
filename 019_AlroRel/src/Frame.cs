using System;
using System.Security.Cryptography;

namespace TalnoTo.History;

/// <summary>
/// One record is written as [payload length][IV][ciphertext][mac]. The ciphertext is
/// AES in CBC mode, chained by hand over an ECB transform, with PKCS#7-style padding.
/// The mac is SHA256-HMAC over the length, the IV and the ciphertext, written out with
/// the two pad blocks; the transforms are kept per thread and reused for the same key.
/// </summary>
internal static class Frame
{
    public const int Overhead = 16 + 32 + 4;
    public const int MinPayload = 16 + 32 + 16;

    [ThreadStatic]
    private static Tools? _tools;

    private sealed class Tools
    {
        public ProjectKey Key = null!;
        public SHA256Cng Sha = null!;
        public ICryptoTransform Decrypt = null!;
        public ICryptoTransform Encrypt = null!;
        public readonly byte[] InnerPad = new byte[MinPayload];
        public readonly byte[] OuterPad = new byte[MinPayload];
    }

    private static Tools ToolsFor(ProjectKey key)
    {
        var t = _tools;
        if (t is not null && ReferenceEquals(t.Key, key)) return t;
        t?.Sha.Dispose();
        t?.Decrypt.Dispose();
        t?.Encrypt.Dispose();

        var aes = Aes.Create();
        aes.Mode = CipherMode.ECB;
        aes.Padding = PaddingMode.None;
        aes.Key = key.Aes;
        t = new Tools
        {
            Key = key,
            Sha = new SHA256Cng(),
            Decrypt = aes.CreateDecryptor(),
            Encrypt = aes.CreateEncryptor(),
        };
        for (var i = 0; i < MinPayload; i++)
        {
            var b = i < key.Mac.Length ? key.Mac[i] : (byte)0;
            t.InnerPad[i] = (byte)(b ^ 0x36);
            t.OuterPad[i] = (byte)(b ^ 0x5c);
        }
        _tools = t;
        return t;
    }

    public static byte[] Seal(ProjectKey key, byte[] plain, int plainOffset, int plainCount)
    {
        var t = ToolsFor(key);
        var extra = 16 - plainCount % 16;
        var padded = new byte[plainCount + extra];
        Buffer.BlockCopy(plain, plainOffset, padded, 0, plainCount);
        for (var i = plainCount; i < padded.Length; i++) padded[i] = (byte)extra;

        var payload = 16 + padded.Length + 32;
        var frame = new byte[4 + payload];
        Buffer.BlockCopy(BitConverter.GetBytes(payload), 0, frame, 0, 4);

        var iv = new byte[16];
        using (var rng = RandomNumberGenerator.Create()) rng.GetBytes(iv);
        Buffer.BlockCopy(iv, 0, frame, 4, 16);

        var block = new byte[16];
        for (var at = 0; at < padded.Length; at += 16)
        {
            var vector = at == 0 ? 4 : 20 + at - 16;
            for (var i = 0; i < 16; i++) block[i] = (byte)(padded[at + i] ^ frame[vector + i]);
            t.Encrypt.TransformBlock(block, 0, 16, frame, 20 + at);
        }

        Buffer.BlockCopy(Hmac(t, frame, 0, 20 + padded.Length), 0, frame, 20 + padded.Length, 32);
        return frame;
    }

    private static byte[] Hmac(Tools t, byte[] data, int offset, int count)
    {
        t.Sha.Initialize();
        t.Sha.TransformBlock(t.InnerPad, 0, MinPayload, null, 0);
        t.Sha.TransformFinalBlock(data, offset, count);
        var inner = t.Sha.Hash!;

        t.Sha.Initialize();
        t.Sha.TransformBlock(t.OuterPad, 0, MinPayload, null, 0);
        t.Sha.TransformFinalBlock(inner, 0, inner.Length);
        return t.Sha.Hash!;
    }

    public static byte[] Seal(ProjectKey key, byte[] plain) => Seal(key, plain, 0, plain.Length);

    public static bool TryOpen(ProjectKey key, byte[] buffer, int offset, int payload, out byte[]? plain)
    {
        plain = null;
        if (!TryOpenInPlace(key, buffer, offset, payload, out var data, out var length)) return false;
        plain = new byte[length];
        Buffer.BlockCopy(data!, 0, plain, 0, length);
        return true;
    }

    /// <summary>
    /// Verifies the frame and decrypts it; the returned array may be larger than the
    /// plaintext, so use <paramref name="length"/>. Returns false for anything that is
    /// not a valid frame.
    /// </summary>
    public static bool TryOpenInPlace(ProjectKey key, byte[] buffer, int offset, int payload, out byte[]? plain, out int length)
    {
        plain = null;
        length = 0;
        if (payload < MinPayload || offset + 4 + payload > buffer.Length) return false;
        var cipher = payload - 16 - 32;
        if (cipher % 16 != 0) return false;

        var t = ToolsFor(key);
        var expected = Hmac(t, buffer, offset, 20 + cipher);
        var stored = offset + 4 + 16 + cipher;
        var difference = 0;
        for (var i = 0; i < 32; i++) difference |= expected[i] ^ buffer[stored + i];
        if (difference != 0) return false;

        var padded = new byte[cipher];
        t.Decrypt.TransformBlock(buffer, offset + 4 + 16, cipher, padded, 0);
        // Each block is XORed with the ciphertext block before it, the first one with
        // the IV; both are read straight from the frame.
        for (var block = 0; block < cipher; block += 8)
        {
            var vector = block < 16 ? offset + 4 + block : offset + 4 + 16 + block - 16;
            var value = BitConverter.ToUInt64(padded, block) ^ BitConverter.ToUInt64(buffer, vector);
            padded[block] = (byte)value;
            padded[block + 1] = (byte)(value >> 8);
            padded[block + 2] = (byte)(value >> 16);
            padded[block + 3] = (byte)(value >> 24);
            padded[block + 4] = (byte)(value >> 32);
            padded[block + 5] = (byte)(value >> 40);
            padded[block + 6] = (byte)(value >> 48);
            padded[block + 7] = (byte)(value >> 56);
        }

        var pad = padded[cipher - 1];
        if (pad < 1 || pad > 16 || pad > cipher) return false;
        for (var i = cipher - pad; i < cipher; i++) if (padded[i] != pad) return false;
        plain = padded;
        length = cipher - pad;
        return true;
    }

    /// <summary>
    /// Walks the length-prefixed records that start at <paramref name="from"/> and
    /// gives the offset the walk stopped at in <paramref name="end"/>. If the remainder
    /// is too short to be a record at all it is left in place, so an appender can
    /// finish writing it.
    /// </summary>
    public static void Walk(byte[] data, long from, Action<int, int> frame, out long end, out bool damaged)
    {
        var p = from;
        damaged = false;
        while (p + 4 <= data.Length)
        {
            var length = BitConverter.ToInt32(data, (int)p);
            if (length < MinPayload || length % 16 != 0 || length > 1 << 30)
            {
                // Anything shorter than 68 bytes is taken as a record still being
                // written; anything longer must be someone else's bytes.
                damaged = p + 4 <= data.Length && !LooksLikeShortTail(data, p);
                break;
            }
            if (p + 4 + length > data.Length) break;
            frame(checked((int)p), length);
            p += 4 + length;
        }
        end = p;
    }

    private static bool LooksLikeShortTail(byte[] data, long p) => data.Length - p < 4 + MinPayload;
}
