/*
 * Converts a hex string into bytes, two characters per byte, so "0AFF" gives 0x0A, 0xFF.
 */
using System;
using System.Collections.Generic;

namespace Mirilix.Studio.Administration.Utilities
{
  public static class StringExtensions
  {
    public static byte[] ToByteArray(this string hash)
    {
      List<byte> bytes = new List<byte>();
      // An odd length throws at the last Substring.
      for (int i = 0; i < hash.Length; i += 2)
      {
        string val = hash.Substring(i, 2);
        bytes.Add(Convert.ToByte(val, 16));
      }
      return bytes.ToArray();
    }
  }
}
