/*
 * Maps a ReportIconEnum value, whose only member is CapturePlayOverlay, to an icon loader.
 */
using DradeZa.Dependencies;
using DradeZa.PDFTypes;

namespace DradeZa.Util.Report
{
    public enum ReportIconEnum
    {
        CapturePlayOverlay
    }

    public interface IReportFactory
    {
        Util.Report.ReportBuilder.IconLoader CreateIconLoader(ReportIconEnum pIcon);
    }
}
