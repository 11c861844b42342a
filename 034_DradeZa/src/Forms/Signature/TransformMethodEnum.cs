namespace DradeZa.Forms.Signature
{
	/// <summary>
	/// Mirilix only reads and acknowledges these.
	///
	/// I wouldn't count on them for any serious validation of digital signature integrity.
	/// </summary>
	internal enum TransformMethodEnum : int
	{
		/// <summary>
		/// These are PDF signature transform method names, plus Default.
		/// </summary>
		DocMDP,
		UR,
		FieldMDP,
		Identity,
		Default
	}
}
