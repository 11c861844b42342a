/*
 * Writes a session report to a full path from the options and a document resource container.
 */
using Mirilix.Windows.Tabs.Studio.Models;

namespace Mirilix.Windows.Tabs.Studio.Sessions.ReportGeneration
{
    public interface ISessionReportGenerator
    {
        void CreateReport(SessionReportOptions pOptions, string pFullPath, FinalizeSessionModel.DocumentResourceContainer container);
    }
}
