extern alias revu100;
using System.Windows.Forms;
using revu100::Mirilix.Windows.Dialogs.BatchMatch;
using BatchOperationEnu = revu100::Mirilix.Windows.Dialogs.PagesManagement.BatchOperationEnu;
using Xunit;

namespace Mirilix.Tests.Part100
{
    public class DialogBatchPageMatchAdvancedTests
    {
        /// <summary>
        /// The batch match's advanced options: the caption names the batch operation, the read-only
        /// match field names the match type (manual correlation shows none).
        /// </summary>
        [Fact]
        public void TheCaptionAndMatchFieldFollowTheOperationAndMatchType()
        {
            using (var dialog = new DialogBatchPageMatchAdvanced())
            {
                var field = (TextBox)dialog.Controls.Find("textBoxMatchField", true)[0];

                dialog.SetupTitleAndMatchField(BatchOperationEnu.Overlay, BatchMatchTypeEnu.PageLabel);
                Assert.Equal("Batch Overlay Pages - Advanced", dialog.Text);
                Assert.Equal("Page Label", field.Text);
                Assert.True(field.ReadOnly);

                dialog.SetupTitleAndMatchField(BatchOperationEnu.Compare, BatchMatchTypeEnu.ManualCorrelation);
                Assert.Equal("Batch Compare Documents - Advanced", dialog.Text);
                Assert.Equal("None", field.Text);
            }
        }
    }
}
