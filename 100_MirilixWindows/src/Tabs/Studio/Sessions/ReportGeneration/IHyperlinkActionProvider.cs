/*
 * Builds an AAction for a hyperlink from report options, the source document, and a destination
 * document ID and page position.
 */
using DradeZa;
using DradeZa.Actions;

namespace Mirilix.Windows.Tabs.Studio.Sessions.ReportGeneration
{
    public interface IHyperlinkActionProvider
    {
        AAction CreateAction(SessionReportOptions pOptions, Document pSourceDoc, string pDestDocumentID, string pDestPagePosition);
    }
}
