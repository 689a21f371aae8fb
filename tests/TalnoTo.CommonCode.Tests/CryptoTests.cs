using System.Security.Cryptography;
using System.Text;
using Xunit;

namespace TalnoTo.CommonCode.Tests
{
    public class CryptoTests
    {
        [Fact]
        public void WrongPassphraseIsRefused()
        {
            byte[] cipher = PassphraseCrypto.Encrypt(Encoding.UTF8.GetBytes("{\"id\":\"Server=x;Password=p\"}"), "right one");

            Assert.Equal("{\"id\":\"Server=x;Password=p\"}", Encoding.UTF8.GetString(PassphraseCrypto.Decrypt(cipher, "right one")));
            Assert.Throws<CryptographicException>(() => PassphraseCrypto.Decrypt(cipher, "wrong one"));
        }

        [Fact]
        public void ShortCipherIsRefused()
        {
            Assert.Throws<CryptographicException>(() => PassphraseCrypto.Decrypt(new byte[20], "pass"));
        }
    }
}
