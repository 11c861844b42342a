/*
 * Parses dotted version numbers of up to three parts and orders them, either from a string or from
 * a document's Producer info when it contains "Mirilix". FromDocument pulls the first run of
 * digits and dots out of the producer text and passes it to the string constructor. CompareTo
 * orders versions by major, then minor, then the third part, and the < and > operators use it.
 */
using System.Text.RegularExpressions;

namespace DradeZa.Util
{
    public class RevuVersion : System.IComparable<RevuVersion>
    {
        private const char VERSION_DELIM = '.';
        private const string VERSION_RE = "[0-9.]+";

        public readonly int MajorVersion;
        public readonly int MinorVersion;
        public readonly int ReallyMinorVersion;

        public RevuVersion(string versionString)
        {
            // Missing parts default to zero, so "20" gives 20.0.0 and "20.3" gives 20.3.0. Parts
            // after the third are ignored, and an empty part, as in "20..3", makes int.Parse
            // throw.
            var array = versionString.Split(VERSION_DELIM);

            MajorVersion = int.Parse(array[0]);
            MinorVersion = array.Length > 1 ? int.Parse(array[1]) : 0;

            if (array.Length > 2)
                ReallyMinorVersion = int.Parse(array[2]);
        }

        public RevuVersion(int major, int minor = 0, int reallyMinor = 0)
        {
            MajorVersion = major;
            MinorVersion = minor;
            ReallyMinorVersion = reallyMinor;
        }

        /// <summary>
        /// Returns null when the producer is absent, lacks "Mirilix", or has no run of digits or
        /// dots.
        /// </summary>
        public static RevuVersion FromDocument(Document doc)
        {
            string producer = doc?.DocumentInfo?.GetInfo(DocumentInfo.DocumentInfoStandardEnu.Producer);
            if (producer == null)
                return null;

            if (!producer.Contains("Mirilix"))
                return null;

            // Takes the first run of digits and dots in the producer, so "Mirilix 20.3 x64" gives
            // "20.3".
            var re = new Regex(VERSION_RE);
            Match m = re.Match(producer);
            if (!m.Success)
                return null;

            return new RevuVersion(m.Value);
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
        /// The first field that differs decides the order, so 20.3.9 sorts before 21.0.0 and 20.3.1
        /// sorts after 20.2.9.
        /// </summary>
        public int CompareTo(RevuVersion other)
        {
            if (MajorVersion != other.MajorVersion)
                return MajorVersion.CompareTo(other.MajorVersion);

            if (MinorVersion != other.MinorVersion)
                return MinorVersion.CompareTo(other.MinorVersion);

            return ReallyMinorVersion.CompareTo(other.ReallyMinorVersion);
        }
    }
}
