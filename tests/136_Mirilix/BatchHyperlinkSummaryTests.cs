using System;
using Mirilix.Framework.Support.Search;
using Mirilix.Windows.Support.Search;
using Xunit;

namespace Mirilix.Tests.Framework
{
    // The batch hyperlink run's summary (136's BatchSearchSummary): per-file tallies, the RTF report the
    // run shows, and the maintained-links line that only the keep-existing mode writes.
    public class BatchHyperlinkSummaryTests
    {
        private static BatchSearchSummary Run(HyperlinkBehaviorEnum pBehavior)
        {
            BatchSearchSummary summary = new BatchSearchSummary(pBehavior);
            summary.AddOutbound(@"C:\docs\b.pdf");
            summary.AddOutbound(@"C:\docs\b.pdf");
            summary.AddInbound(@"C:\docs\b.pdf");
            summary.AddMaintained(@"C:\docs\a.pdf", 3);
            summary.AddException(@"C:\docs\a.pdf", "first failure");
            summary.AddException(@"C:\docs\a.pdf", "second failure");
            return summary;
        }

        [Fact]
        public void Summary_tallies_per_file_and_reports_files_in_name_order_with_rtf_escaped_paths()
        {
            BatchSearchSummary summary = Run(HyperlinkBehaviorEnum.MaintainExisting);
            Assert.Equal(2, summary.CreatedCount);
            Assert.Equal(3, summary.MaintainedCount);
            Assert.Equal(1, summary.ErrorCount);

            string rtf = summary.GetString();
            Assert.StartsWith("{\\rtf1", rtf);
            int a = rtf.IndexOf(@"C:\\docs\\a.pdf", StringComparison.Ordinal);
            int b = rtf.IndexOf(@"C:\\docs\\b.pdf", StringComparison.Ordinal);
            Assert.True(a >= 0 && b > a);
            Assert.Contains("first failure", rtf);
            Assert.DoesNotContain("second failure", rtf);
        }

        [Fact]
        public void Only_the_keep_existing_mode_writes_a_maintained_line_per_file()
        {
            string[] keep = Run(HyperlinkBehaviorEnum.MaintainExisting).GetString().Split('\n');
            string[] overwrite = Run(HyperlinkBehaviorEnum.OverwriteExisting).GetString().Split('\n');
            Assert.Equal(overwrite.Length + 2, keep.Length);
        }
    }
}
