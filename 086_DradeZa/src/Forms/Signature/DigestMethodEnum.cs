namespace DradeZa.Forms.Signature
{
    /// <summary>
    /// The Digest method enum
    /// </summary>
    internal enum DigestMethodEnum
    {
        /// <summary>
        /// The values are implicit: MD5 is 0 and SHA1 is 1.
        /// </summary>
        MD5,
        SHA1,
    }
}
