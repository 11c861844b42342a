using System.Runtime.CompilerServices;

namespace Demeanor
{
  internal static class StringEncryptor
  {
    /// <summary>
    /// Subtracts 5225 from every character code; the result is interned so equal outputs share one
    /// instance.
    /// </summary>
    static internal string Decrypt(string encrypted)
    {
      char[] chars = encrypted.ToCharArray();
      char[] source = chars;

      for (int remaining = source.Length; remaining > 0;)
      {
        int target = --remaining;
        int index = target;

        chars[target] = (char)(source[index] - 5225);
        chars = source;
        remaining = index;
      }

      return string.Intern(new string(chars));
    }

    // Hidden strings are not decoded here: the text is returned as it is given.
    internal static string ᐁ(string a)
    {
      return a;
    }
  }
}
