// Replacement for the licence classes of Aspose.Words, Aspose.Cells, Aspose.Pdf and Aspose.Slides, and for
// Aspose.Words' BuildVersionInfo. No licence is held here: SetLicense refuses every licence file.
using System;

namespace Aspose
{
    internal static class LicenseRefusal
    {
        internal static InvalidOperationException Refuse(string product)
        {
            return new InvalidOperationException(product + ": no licence can be set.");
        }
    }
}

namespace Aspose.Words
{
    public class License
    {
        public void SetLicense(string licenseName) { throw LicenseRefusal.Refuse("Words"); }
    }

    public static class BuildVersionInfo
    {
        public static string Product => "Aspose.Words";

        public static string Version => typeof(BuildVersionInfo).Assembly.GetName().Version.ToString();
    }
}

namespace Aspose.Cells
{
    public class License
    {
        public void SetLicense(string licenseName) { throw LicenseRefusal.Refuse("Cells"); }
    }
}

namespace Aspose.Pdf
{
    public class License
    {
        public void SetLicense(string licenseName) { throw LicenseRefusal.Refuse("Pdf"); }
    }
}

namespace Aspose.Slides
{
    public class License
    {
        public void SetLicense(string licenseName) { throw LicenseRefusal.Refuse("Slides"); }
    }
}
