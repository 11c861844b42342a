using System; using Mirilix.Core.Utilities.Interfaces;
using System.Security.Cryptography;
using System.Text;

namespace Mirilix.Core.Utilities.Analytics
{
    /// <summary>
    /// <para>Hasher of data for analytics. Always hashes to the same value if the same salt is provided to the constructor
    /// (Otherwise hashed values are impossible to correlate across instances or calls!).</para>
    /// </summary>
    /// 
    public class AnalyticsHasher : IAnalyticsHasher
    {
        /// <summary>
        /// Number of hash bytes kept; 5 bytes give 10 hex characters.
        /// </summary>
        private const int HASH_LENGTH = 5;

        private readonly string _salt;
        /// <summary>
        /// Created on first use; stays null if SHA256 cannot be created, after which every hash is
        /// empty.
        /// </summary>
        private readonly Lazy<HashAlgorithm> _hashAlgo = new(HashFuncInitialize);

        private static HashAlgorithm HashFuncInitialize()
        {
            HashAlgorithm hashAlgo = null;
            try
            {
                // FIPS Compliance issue
                hashAlgo = SHA256.Create();
            }
            catch
            {
                //eat it
            }
            return hashAlgo;
        }

        public AnalyticsHasher(Guid? pSalt = null)
        {
            _salt = pSalt.HasValue ? pSalt.ToString() : null;
        }

        public string GetHashedValue(string pOriginalValue)
        {
            //There are several cases where we should probably just send out a blank hash (HOSTNAME in case of no domain or network connection it seems) 
            //So if the below conditions are true, we just pass the value through and not do a hash..
            //We still have all the outcomes as empty strings pretty much so that its 'safe' though, so long as we become aware of this in the server
            // portion of things and take them in to account when viewing.
            if (_salt == null || pOriginalValue == null || pOriginalValue.Length < 1 || _hashAlgo.Value == null)
            {
                // Without a salt, input or algorithm the result is an empty string rather than an
                // unsalted hash.
                return string.Empty;
            }

            //Here we run the hash on the original value, including the unique identifier/salt, to make it (near) impossible to guess.
            byte[] hashedBytes = _hashAlgo.Value.ComputeHash(Encoding.UTF8.GetBytes(pOriginalValue + _salt));

            if (hashedBytes.Length < HASH_LENGTH)
            {
                return string.Empty;//THis shouldn't happen since SHA256 is hardly ever empty
            }

            //For some reason we convert the hashed bytes to hex codes (this is a fancy version of simply converting the byte values to ASCII encoded text).
            //And we only keep a certain number of lletters per value (same reason as described in the comment above about 'empty' hashed values).
            var hashBuilder = new StringBuilder();
            for (int i = 0; i < HASH_LENGTH; i++)
            {
                // Each byte becomes two upper-case hex digits, e.g. 0x0A gives "0A".
                hashBuilder.Append(hashedBytes[i].ToString("X2"));
            }

            return hashBuilder.ToString();
        }
    }
}
