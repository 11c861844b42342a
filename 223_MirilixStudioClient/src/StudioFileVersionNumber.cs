/*
 * Works out the next major and next minor version strings from a "major.minor" version string.
 */
using System;
using Mirilix.Core.Application;

namespace Mirilix.Studio.Client
{
   public static class StudioFileVersionNumber
   {
      /// <summary>
      /// For example, "3.7" gives ("4.0", "3.8"). Null, anything other than exactly two
      /// dot-separated parts (such as "3" or "3.7.1"), or a part that is not an integer gives
      /// (null, null).
      /// </summary>
      public static Tuple<string, string> FindMajorAndMinorVersionNumbers(string currentVersion)
      {
         if (currentVersion == null) {
            return new Tuple<string, string>(null, null);
         }

         string[] parts = currentVersion.Split('.');
         if (parts.Length != 2) {
            return new Tuple<string, string>(null, null);
         }

         int major;
         if (!int.TryParse(parts[0], out major)) {
            return new Tuple<string, string>(null, null);
         }

         int minor;
         if (!int.TryParse(parts[1], out minor)) {
            return new Tuple<string, string>(null, null);
         }

         // The major bump resets minor to 0, while the minor bump keeps the same major.
         return new Tuple<string, string>(string.Format("{0}.{1}", (major + 1), 0), string.Format("{0}.{1}", major, (minor + 1)));
      }
   }
}
