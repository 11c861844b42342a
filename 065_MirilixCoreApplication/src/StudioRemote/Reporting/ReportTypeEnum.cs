namespace Mirilix.Core.Application.StudioRemote.Reporting
{
    /// <summary>
    /// What a session report produces: the record summary, a PDF package of the documents, or the
    /// documents combined into one file. The preferences keep it as its int value.
    /// </summary>
    public enum ReportTypeEnum
    {
        RecordSummary,
        PdfPackage,
        CombineFiles
    }
}
