using DradeZa;
using DradeZa.Actions;

namespace Mirilix.Core.Application.StudioRemote.Reporting
{
    /// <summary>
    /// Creates the link action of a session report's entry that points at a document of the
    /// session, or at a page position in it; null where the report holds no such document.
    /// </summary>
    public interface IHyperlinkActionProvider
    {
        AAction CreateAction(SessionReportOptions pOptions, Document pSourceDoc, string pDestDocumentID, string pDestPagePosition);
    }
}
