/*
 * Serializes and parses the fixed-layout header that opens a saved-results file. The layout is 8
 * ASCII magic bytes at 0, the Int32 version at 8, the 16-byte Guid at 12, the Int32 wrapped-key
 * length at 28, and the wrapped key from 32. ToBytes writes that layout. Read checks each part
 * before returning a header whose Magic is the expected value.
 */
using System;
using System.Text;

namespace TalnoTo.History;

/// <summary>
/// The header of a saved-results file: the magic, the format version, the id of the
/// project the file belongs to, and the project key wrapped for the user who owns
/// the file.
/// </summary>
internal sealed class FileHeader
{
    public const string HistoryMagic = "EZHIST1\0";
    public const string StoreMagic = "EZSTOR1\0";
    public const int Version = 1;

    public string Magic = null!;
    public Guid Id;
    public byte[] WrappedKey = null!;

    /// <summary>
    /// Fixed 32 bytes plus the key, so a 178-byte wrapped key gives a 210-byte header.
    /// </summary>
    public int Length => 8 + 4 + 16 + 4 + WrappedKey.Length;

    public byte[] ToBytes()
    {
        var result = new byte[Length];
        Buffer.BlockCopy(Encoding.ASCII.GetBytes(Magic), 0, result, 0, 8);
        Buffer.BlockCopy(BitConverter.GetBytes(Version), 0, result, 8, 4);
        Buffer.BlockCopy(Id.ToByteArray(), 0, result, 12, 16);
        Buffer.BlockCopy(BitConverter.GetBytes(WrappedKey.Length), 0, result, 28, 4);
        Buffer.BlockCopy(WrappedKey, 0, result, 32, WrappedKey.Length);
        return result;
    }

    public static FileHeader Read(byte[] data, string expectedMagic, string name)
    {
        // The 32-byte minimum covers everything up to the key length, so the reads at 8 and 28
        // stay inside the array; name only appears in the messages.
        if (data.Length < 32 || Encoding.ASCII.GetString(data, 0, 8) != expectedMagic)
            throw new HistoryAccessException($"{name} is not a saved-results file of this application.");
        var version = BitConverter.ToInt32(data, 8);
        if (version != Version)
            throw new HistoryAccessException($"{name} has the format version {version}, which this build does not know.");
        var keyLength = BitConverter.ToInt32(data, 28);
        // The key must be 16 to 4096 bytes and must fit in the data, so a 200-byte key needs at
        // least 232 bytes of data and 231 is rejected as damaged.
        if (keyLength < 16 || keyLength > 4096 || 32 + keyLength > data.Length)
            throw new HistoryAccessException($"{name} has a damaged header.");
        return new FileHeader { Magic = expectedMagic, Id = new Guid(Copy(data, 12, 16)), WrappedKey = Copy(data, 32, keyLength) };
    }

    private static byte[] Copy(byte[] data, int offset, int count)
    {
        var result = new byte[count];
        Buffer.BlockCopy(data, offset, result, 0, count);
        return result;
    }
}
