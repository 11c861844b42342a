using System;
using Mirilix.Core.Utilities.Cryptography;
using Xunit;

namespace Mirilix.Tests.CoreUtilities
{
    // The stored-password encryption (BBEncryption, 207) that 151's Express e-mail and FTP panels, and
    // the PDF security settings of 104/114/230/004, keep their passwords with. It is driven directly.
    public class ExpressPublishTests
    {
        [Fact]
        public void StoredPasswordRoundTripsForThisUser()
        {
            string password = "pa55 wörd/+=";
            string stored = BBEncryption.Encrypt(password);

            Assert.NotEqual(password, stored);
            Assert.DoesNotContain(password, stored);
            Assert.Equal(password, BBEncryption.Decrypt(stored));
            // A password never set is stored and read back as "" (the callers' registry default).
            Assert.Equal("", BBEncryption.Encrypt(""));
            Assert.Equal("", BBEncryption.Decrypt(""));
            Assert.Equal("", BBEncryption.Decrypt(null));
        }

        // Stored text that Encrypt did not write for this user (not Base64, or Base64 that is no
        // protected blob) reads as no password rather than throwing out of the settings loaders.
        [Fact]
        public void StoredTextThatDoesNotDecodeReadsAsNoPassword()
        {
            Assert.Equal("", BBEncryption.Decrypt("not base64 at all!"));
            Assert.Equal("", BBEncryption.Decrypt(Convert.ToBase64String(new byte[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16 })));
            string stored = BBEncryption.Encrypt("secret");
            byte[] tampered = Convert.FromBase64String(stored);
            tampered[tampered.Length / 2] ^= 0xFF;
            Assert.Equal("", BBEncryption.Decrypt(Convert.ToBase64String(tampered)));
        }
    }
}
