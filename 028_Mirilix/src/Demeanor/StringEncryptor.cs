namespace Demeanor {
  /// <summary>
  /// A static helper to decode strings in this assembly
  /// </summary>
  internal static class StringEncryptor {
    /// <summary>
    /// convert an encoded string into a normal one
    /// </summary>
    /// <param name="n">encoded string</param>
    /// <returns>decoded string</returns>
    internal static string Decrypt(string n) {
      char[] c = n.ToCharArray();
      for (int i=c.Length-1; i>=0; --i) {
        // Values below 5225 wrap around modulo 65536 through the char cast when unchecked.
        c[i] = (char)(c[i] - 5225);
      }
      // Interning makes equal decoded results share one string instance.
      return string.Intern(new string(c));
    }
  }
}
