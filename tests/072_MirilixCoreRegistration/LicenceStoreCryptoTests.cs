using System;
using System.Linq;
using System.Text;
using Mirilix.Core.Registration.Cryptography;
using Xunit;

namespace Mirilix.Tests.CoreRegistration
{
    // MS_AES encrypts the floating-licence data store (FLOfflineData / OfflineTimeoutData).
    public class LicenceStoreCryptoTests
    {
        [Fact]
        public void Store_data_reads_back_only_with_the_same_pass_phrase()
        {
            var aes = new MS_AES();
            byte[] plain = Encoding.UTF8.GetBytes("seat record 0001");
            byte[] sealedData = aes.EncryptAES(plain, "phrase-one");

            Assert.False(sealedData.Skip(4).SequenceEqual(plain));
            byte[] back = aes.DecryptAES(sealedData, "phrase-one");
            Assert.Equal(plain, back.Take(plain.Length).ToArray());

            byte[] wrong = aes.DecryptAES(sealedData, "phrase-two");
            Assert.NotEqual(plain, wrong.Take(plain.Length).ToArray());
        }

        [Fact]
        public void Empty_data_or_pass_phrase_is_refused()
        {
            var aes = new MS_AES();
            Assert.Throws<ArgumentNullException>(() => aes.EncryptAES(new byte[0], "p"));
            Assert.Throws<ArgumentNullException>(() => aes.EncryptAES(new byte[] { 1 }, ""));
            Assert.Throws<ArgumentNullException>(() => aes.DecryptAES(null, "p"));
            Assert.Throws<Exception>(() => aes.DecryptAES(new byte[] { 1, 2, 3 }, "p"));   // not a sealed record
        }
    }
}
