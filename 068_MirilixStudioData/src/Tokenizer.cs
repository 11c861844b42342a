/*
 * Signs objects for Token. ComputeDigest hashes an object's UTF-8 JSON with a per-thread HMACSHA1
 * and returns Base64, while Serialize returns Base64 of the JSON alone. Each thread builds its
 * HMAC on first use through CreateHmac, whose key comes from DeriveKey using a secret kept in the
 * Configurations table. The static constructor sets secretName first because DeriveKey reads it.
 */
using System;
using System.Collections;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Web.Security;
using Mirilix.Studio.Data.EntityModel;
using Newtonsoft.Json;

namespace Mirilix.Studio.Data
{
    public static class Tokenizer
    {
        /// <summary>
        /// HMAC instances are not safe to share across threads, so each thread gets its own, and
        /// each one's first use reads the database once.
        /// </summary>
        private static readonly ThreadLocal<HMAC> hmac;
        private static string secretName;
        private static Func<HMAC> hmacFactory;
        private static readonly object keyLock = new object();

        private static byte[] DeriveKey(string keyMaterial)
        {
            using var studioContext = StudioUtilities.CreateStudioDbContext();
            var secret = studioContext.Configurations.FirstOrDefault(i => i.Name == secretName);
            string secretString;

            if (secret == null)
            {
                // When no row exists, a 65-character generated password is stored Base64-encoded,
                // so later threads and runs read the same secret.
                secretString = Convert.ToBase64String(Encoding.UTF8.GetBytes(Membership.GeneratePassword(65, 0)));
                studioContext.Configurations.Add(new Configuration() { Name = secretName, Value = secretString });
                studioContext.SaveChanges();
            }
            else
            {
                secretString = secret.Value;
            }

            // Both sides are cut to 64 bytes. Xor needs equal bit counts, so each side must decode
            // to at least 64 bytes or Xor throws.
            var secretKey = new BitArray(Convert.FromBase64String(secretString).Take(64).ToArray());
            var digestPart = new BitArray(Convert.FromBase64String(keyMaterial).Take(64).ToArray());

            var digestAray = secretKey.Xor(digestPart);
            // The XOR yields 512 bits, giving Math.Ceiling(512 / 8.0) = 64 key bytes.
            var picknPack = new byte[(int)Math.Ceiling(digestAray.Length / 8.0)];
            digestAray.CopyTo(picknPack, 0);

            return picknPack;
        }

        static Tokenizer()
        {
            secretName = Demeanor.StringEncryptor.Decrypt("ᒽᓘᓔᓎᓗᓒᓣᓎᓛᒹᓊᓛᓝᓒᓊᓕᒴᓎᓢ");
            hmacFactory ??= CreateHmac;
            hmac = new(hmacFactory);
        }

        /// <summary>
        /// Generates a signature of the specified object
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static string ComputeDigest(object obj)
        {
            string json = JsonConvert.SerializeObject(obj);
            byte[] bytes = Encoding.UTF8.GetBytes(json);
            // HMACSHA1 yields 20 bytes, which Base64 turns into 28 characters. Any change in the
            // JSON text changes the digest.
            byte[] hash = hmac.Value.ComputeHash(bytes);
            string bitPart = Convert.ToBase64String(hash);

            return bitPart;
        }

        /// <summary>
        /// Serializes specified object to JSON and encodes it as base64 string.
        /// </summary>
        public static string Serialize(object obj)
        {
            string json = JsonConvert.SerializeObject(obj);
            byte[] bytes = Encoding.UTF8.GetBytes(json);
            string encoded = Convert.ToBase64String(bytes);

            return encoded;
        }

        private static HMAC CreateHmac()
        {
            // The lock keeps threads that build their first HMAC at the same moment from each
            // finding no row and each adding a secret.
            lock (keyLock)
            return new HMACSHA1(DeriveKey(Demeanor.StringEncryptor.Decrypt("ᒺᒢᓛᓜᒴᒠᒢᓙᒭᒺᒯᒚᓠᓘᒙᒞᒲᒷᒰᒴᒰᒴᓞᒺᓎᓎᒚᒜᓀᓔᓕᓙᓔᒯᒭᓡᒠᒭᒫᒻᒜᒲᒾᓡᓕᓖᓙᓏᓁᒵᓌᓁᓚᒼᓜᓐᓙᒡᓗᒙᒺᓎᓕᓟᓊᒿᒹᒠᓑᒢᒺᒼᓜᒺᒭᒜᒞᒜᓗᓚᒜᒬᓞᓙᒺᒲᓕᒹᓗᒬᒠᓚᒜᓙᒵᒢᒮᓗᒡᒠᓓᒝᒟᓣᒳᓡᒚᓢᓞᒯᒿᒽᓐᓃᓢᓖᓛᒪᒦᒦ")));
        }
    }
}
