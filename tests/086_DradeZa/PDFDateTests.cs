using System;
using DradeZa;
using DradeZa.JavaScript;
using DradeZa.Dependencies;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.Part086
{
    public class PDFDateTests
    {
        /// <summary>
        /// A document date that ends with the UTC marker after the seconds reaches script as a date.
        /// </summary>
        [Fact]
        public void DateEndingInUtcMarkerReachesScriptAsADate()
        {
            WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            Document doc = new Documents().CreateNewDocument();
            doc.DocumentInfo.SetInfo("ModDate", "D:20240102030405Z");

            object value = new JSDocInfo(doc).GetFileProperty("ModDate");

            Assert.Equal(new DateTime(2024, 1, 2, 3, 4, 5, DateTimeKind.Utc), value);
        }
    }
}
