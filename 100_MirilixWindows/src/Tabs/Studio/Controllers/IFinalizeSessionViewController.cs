/*
 * Controller for the finalize-session view, typed over IFinalizeSessionViewModel. It adds and
 * removes users by ID, has paired enable and disable calls for report generation, closing files
 * and a session subfolder, sets the save option and folder paths, and offers ValidateSettings.
 */
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Sessions.Finalization;

namespace Mirilix.Windows.Tabs.Studio.Controllers
{
    public interface IFinalizeSessionViewController : IController<IFinalizeSessionViewModel>
    {
        void AddUser(string pUserId);
        void RemoveUser(string pUserId);

        void EnableGenerateReport();
        void DisableGenerateReport();

        void EnableCloseFiles();
        void DisableCloseFiles();

        void EnableSessionSubfolder();
        void DisableSessionSubfolder();

        void SetSaveOption(SaveOption pSaveOption);
        void SetSpecifiedFolderPath(string pFolderPath);

        void SetReportFolderPath(string pFolderPath);

        void ValidateSettings();
    }
}
