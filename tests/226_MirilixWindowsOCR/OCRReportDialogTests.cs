using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Mirilix.Windows.OCR;
using ZenneTra;
using Xunit;
using CoreResources = Mirilix.Core.Localization.Properties.Resources;

namespace Mirilix.Tests.Part226
{
    // The OCR report dialog: one line per failed page in its upper box, one per processed page in
    // its lower box; a document-level item has no page part, and page indexes show 1-based.
    public class OCRReportDialogTests
    {
        static TextBox Box(Form dialog, string name)
        {
            return (TextBox)dialog.Controls.Find(name, true).Single();
        }

        [Fact]
        public void Failed_and_processed_pages_are_listed_one_a_line_with_their_page_shown_from_one()
        {
            using (var dialog = new DialogOCRReportMessage())
            {
                Assert.Equal(CoreResources.StrOCRModule, dialog.Text);

                dialog.SetErrorReportItems(new List<OCRReportItem>
                {
                    new OCRReportItem { DocumentName = "plan.pdf", PageIndex = 4, ErrorMessage = "no text found" },
                    new OCRReportItem { DocumentName = "spec.pdf", PageIndex = -1, ErrorMessage = "encrypted" },
                });
                dialog.SetSuccessReportItems(new List<OCRReportItem> { new OCRReportItem { DocumentName = "plan.pdf", PageIndex = 0 } });

                string page5 = string.Format(CoreResources.StrPageInfo, CoreResources.StrPage, 5);
                Assert.Equal(
                    string.Format(CoreResources.StrReportItemError, "plan.pdf", page5, "no text found") + Environment.NewLine +
                    string.Format(CoreResources.StrReportItemError, "spec.pdf", "", "encrypted") + Environment.NewLine,
                    Box(dialog, "textBoxErrorReport").Text);
                Assert.Equal(
                    string.Format(CoreResources.StrReportItemError, "plan.pdf", string.Format(CoreResources.StrPageInfo, CoreResources.StrPage, 1), "") + Environment.NewLine,
                    Box(dialog, "textBoxProcessed").Text);

                // A null list leaves the box as it was.
                dialog.SetErrorReportItems(null);
                Assert.StartsWith(string.Format(CoreResources.StrReportItemError, "plan.pdf", page5, "no text found"), Box(dialog, "textBoxErrorReport").Text);
            }
        }
    }
}
