using Newtonsoft.Json;
using System;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Class that encapsulates objects with cryptographic signatures to be validated later
    /// </summary>
    /// <typeparam name="TContent"></typeparam>
    [Serializable]
    public class Token<TContent>
    {
        /// <summary>
        /// Exposes the inner object
        /// </summary>
        public TContent obj;

        /// <summary>
        /// Signature created by using ComputeDigest
        /// </summary>
        public string Digest;

        /// <summary>
        /// Calls the parameterless constructor
        /// </summary>
        public Token()
        {
        }

        /// <summary>
        /// Constructor that signs and encapsulates the specified object
        /// </summary>
        /// <param name="pObj"></param>
        public Token(TContent pObj)
        {
            // The digest is taken once, here. Later changes to obj are not reflected in Digest.
            obj = pObj;
            Digest = Tokenizer.ComputeDigest(obj);
        }

        /// <summary>
        /// Constructor that obtains a previously serialized token
        /// </summary>
        /// <param name="pSerialized"></param>
        public Token(string pSerialized)
        {
            // Throws FormatException on input that is not base64. Input whose JSON is the literal
            // null makes the next lines throw NullReferenceException.
            byte[] bytes = Convert.FromBase64String(pSerialized);
            string json = System.Text.Encoding.UTF8.GetString(bytes);
            Token<TContent> token = JsonConvert.DeserializeObject<Token<TContent>>(json);
            obj = token.obj;
            Digest = token.Digest;
        }

        /// <summary>
        /// Checks if the digest of the encapsulated object is the same as the 
        /// stored digest
        /// </summary>
        /// <returns></returns>
        public bool Valid()
        {
            // Recomputes the digest with this process's key. A token signed against a different
            // stored secret never validates.
            if (Digest == Tokenizer.ComputeDigest(obj))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Serializes this token to base64
        /// </summary>
        /// <returns></returns>
        public string Serialize()
        {
            // Serializes the whole token, both obj and Digest, not just the content.
            return Tokenizer.Serialize(this);
        }
    }
}
