namespace DradeZa.Forms.Signature
{
	/// <summary>
	/// Mirilix only supports reading these.
	///
	/// SHA1 is a weak algorithm and should be deprecated.
	/// </summary>
	internal enum DigestMethodEnum : int
	{
		/// <summary>
		/// Member order fixes the integer values, so new members must go at the end.
		/// </summary>
		MD5,
		SHA1
	}
}
