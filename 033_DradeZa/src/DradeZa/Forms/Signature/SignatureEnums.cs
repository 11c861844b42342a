namespace DradeZa.Forms.Signature
{
  /// <summary>
  /// Digest methods
  /// </summary>
  internal enum DigestMethodEnum
  {
    /// <summary>
    /// The numeric values are fixed at 0 and 1, so code that stores or compares them as integers
    /// stays valid only while these numbers do not change.
    /// </summary>
    MD5 = 0,
    SHA1 = 1
  }

  /// <summary>
  /// Signature transform methods
  /// </summary>
  internal enum TransformMethodEnum
  {
    /// <summary>
    /// Values are fixed from 0 to 4; Default is last, so any new method added before it would shift
    /// its number.
    /// </summary>
    DocMDP = 0,
    UR = 1,
    FieldMDP = 2,
    Identity = 3,
    Default = 4
  }
}
