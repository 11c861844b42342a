using System.Security;
using System.Security.Cryptography;

namespace Mirilix.Core.SharedUtilities
{
    public static class StringUtil
    {
        /// <summary>
        /// original GetHashCode() string function that is reimplemented to be stable across multiple processes and DLL's
        /// </summary>
        /// <param name="pStr">The string to hash</param>
        /// <returns>The hash code of the string</returns>
        public static int GetHashCode(string pStr)
        {
            // Two interleaved djb2-style accumulators, one for even indices and one for odd. The
            // result does not depend on the runtime's randomized string hashing.
            int hash1 = 5381;
            int hash2 = hash1;

            for (int i = 0, len = pStr.Length; i < len; i++)
            {
                // The index is advanced inside the expression, so one pass of the loop handles two
                // characters.
                hash1 = ((hash1 << 5) + hash1) ^ pStr[i++];
                if (i < len)
                    hash2 = ((hash2 << 5) + hash2) ^ pStr[i];
            }

            // Arithmetic wraps around on overflow because the default build is unchecked, so the
            // result is the same on every run.
            return hash1 + (hash2 * 1566083941);
        }
    }
}
