using System;
using System.Security.Cryptography;
using System.Text;

namespace TalnoTo.History;

/// <summary>
/// The key the records of one project are protected with. DPAPI ties it to the
/// Windows user that created it, so it cannot be opened by another user or on
/// another PC.
/// </summary>
internal sealed class ProjectKey
{
    // An application-specific value; DPAPI takes it as additional entropy and
    // never writes it to disk.
    private static readonly byte[] Entropy = Encoding.UTF8.GetBytes("RenleFen2.ExecutionResults.v1");

    public byte[] Aes = null!;
    public byte[] Mac = null!;

    public static ProjectKey Create()
    {
        var key = new ProjectKey { Aes = new byte[32], Mac = new byte[32] };
        using var rng = RandomNumberGenerator.Create();
        rng.GetBytes(key.Aes);
        rng.GetBytes(key.Mac);
        return key;
    }

    public byte[] Wrap()
    {
        var plain = new byte[64];
        Buffer.BlockCopy(Aes, 0, plain, 0, 32);
        Buffer.BlockCopy(Mac, 0, plain, 32, 32);
        return ProtectedData.Protect(plain, Entropy, DataProtectionScope.CurrentUser);
    }

    public static ProjectKey Unwrap(byte[] wrapped)
    {
        try
        {
            var plain = ProtectedData.Unprotect(wrapped, Entropy, DataProtectionScope.CurrentUser);
            if (plain.Length != 64)
                throw new CryptographicException("the key block has the wrong size");
            var key = new ProjectKey { Aes = new byte[32], Mac = new byte[32] };
            Buffer.BlockCopy(plain, 0, key.Aes, 0, 32);
            Buffer.BlockCopy(plain, 32, key.Mac, 0, 32);
            return key;
        }
        catch (CryptographicException ex)
        {
            throw new HistoryAccessException(
                "The saved results of this project were written by another Windows user or on another PC "
                + "and cannot be opened here (they are encrypted for the user who saved them). "
                + "Move them with the project export / import.", ex);
        }
    }
}
