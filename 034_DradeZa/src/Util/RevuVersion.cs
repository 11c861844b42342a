/*
 * Parses a dotted version of up to three integer parts, either from a string or from a document's
 * Producer info entry, and orders versions part by part. Missing minor or third parts are 0.
 * FromDocument returns null when there is no producer, when it lacks "Mirilix", or when it has no
 * digits or dots.
 */
using System;
using System.Text.RegularExpressions;

namespace DradeZa.Util
{
    public class RevuVersion : IComparable<RevuVersion>
    {
        public readonly int MajorVersion;
        public readonly int MinorVersion;
        public readonly int ReallyMinorVersion;
        
        
        public RevuVersion(string versionString)
        {
            // Each used part must be an integer; int.Parse throws FormatException otherwise, for
            // example on the empty middle part of "20..1". Parts after the third are ignored.
            var parts = versionString.Split('.');
            MajorVersion = int.Parse(parts[0]);
            MinorVersion = parts.Length > 1 ? int.Parse(parts[1]) : 0;
            if(parts.Length > 2) ReallyMinorVersion = int.Parse(parts[2]);
        }

        public RevuVersion(int major, int minor = 0, int reallyMinor = 0)
        {
            MajorVersion = major;
            MinorVersion = minor;
            ReallyMinorVersion = reallyMinor;
        }

        public static RevuVersion FromDocument(Document doc)
        {
            var producer = doc?.DocumentInfo?.GetInfo(DocumentInfo.DocumentInfoStandardEnu.Producer);
            if (producer == null) return null;
            // Only producer strings containing "Mirilix" are treated as carrying this version;
            // otherwise null is returned.
            if (!producer.Contains("Mirilix")) return null;
            
            // Takes the first run of digits and dots, e.g. "Mirilix 20.2.30" yields "20.2.30".
            var regex = new Regex(@"[0-9.]+");
            var match = regex.Match(producer);
            
            if (!match.Success) return null;
            return new RevuVersion(match.Value);
        }

        public static bool operator <(RevuVersion left, RevuVersion right)
        {
            return left.CompareTo(right) < 0;
        }
        
        public static bool operator >(RevuVersion left, RevuVersion right)
        {
            return left.CompareTo(right) > 0;
        }

        /// <summary>
        /// The comparison is numeric, so 20.10 is greater than 20.9. A later part matters only when
        /// all earlier parts are equal.
        /// </summary>
        public int CompareTo(RevuVersion other)
        {
            var first = MajorVersion.CompareTo(other.MajorVersion);
            if (first != 0) return first;
            
            var second = MinorVersion.CompareTo(other.MinorVersion);
            if (second != 0) return second;
            
            return ReallyMinorVersion.CompareTo(other.ReallyMinorVersion);
        }
    }
}
