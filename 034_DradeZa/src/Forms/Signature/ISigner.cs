namespace DradeZa.Forms.Signature
{
	/// <summary>
	/// Provides the ability to sign PDFs and a name to show to users.
	/// </summary>
	public interface ISigner
	{
		string CommonName { get; }
		string DistinguishedName { get; }

		/// <summary>
		/// Gives the signer a chance to prepare, for example to prompt or to connect, before the
		/// digest is passed in; false stops the signing.
		/// </summary>
		bool PrecomputeSignature();

		/// <summary>
		/// Signs the digest passed in, not the whole document.
		/// </summary>
		byte[] ComputeSignature(byte[] pDigest);
	}
}
