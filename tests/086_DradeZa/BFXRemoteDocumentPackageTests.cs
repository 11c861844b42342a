using System;
using System.Globalization;
using System.IO;
using System.Threading;
using DradeZa;
using DradeZa.Dependencies;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.Part086
{
    public class BFXRemoteDocumentPackageTests
    {
        /// <summary>
        /// A package's Date is read as month/day/year under a culture that writes the day first.
        /// </summary>
        [Fact]
        public void PackageDateIsReadTheSameUnderADayFirstCulture()
        {
            WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            string file = Path.Combine(Path.GetTempPath(), "t086-package-" + Guid.NewGuid().ToString("N") + ".bfx");
            File.WriteAllText(file, "<MirilixRemotePackage Version=\"1.1\" ID=\"p1\"><Date>03/04/2020</Date></MirilixRemotePackage>");
            CultureInfo before = Thread.CurrentThread.CurrentCulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                Assert.Equal(new DateTime(2020, 3, 4), new Documents().OpenRemotePackage(file, true, () => true).Date);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = before;
                File.Delete(file);
            }
        }
    }
}
