/*
 * Runs the two-step batch sign wizard: a file selection page, then the sign and seal dialog. A
 * single BatchSignStateModel is shared by the page size extractor, which fills it, and the sign
 * and seal dialog, which is refreshed from it before each showing. Show repeats both steps while
 * the sign and seal dialog answers Retry, reusing the same view models. Any non-OK answer from the
 * file page closes the file selector and returns Cancel.
 */
using System.Collections.Generic;
using Mirilix.Core.Brand;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Core.Utilities.Interfaces;
using DradeZa;
using DradeZa.Util;
using Mirilix.Revu.ViewModel.Core.BatchSign;
using Mirilix.Types.Core.Interfaces;
using Mirilix.Windows.Dialogs.PagesManagement;
using Mirilix.Windows.DMS;
using Mirilix.Framework.Support.Units;
using BBDialogResult = Mirilix.Core.Utilities.GUI.BBDialogResult;

namespace Mirilix.Windows.Dialogs.BatchSign
{
    using Redline = Mirilix.Framework.Redline;

    public class BatchSignWizard
    {
        private readonly IBatchSignSettingsModel _settingsModel;
        private readonly IBatchSignStateModel _stateModel;
        private readonly UnitsManager _unitsManager;
        private readonly IWinDMSManager _dmsManager;
        /// <summary>
        /// Resolved from the utilities factory on every access rather than cached.
        /// </summary>
        private IAnalytics Analytics => UtilitiesFactory.Worker.GetAnalytics();
        public BatchSignWizard(IBatchSignSettings pSettings, UnitsManager pUnitsManager, IWinDMSManager dmsManager)
        {
            _dmsManager = dmsManager;
            _settingsModel = new BatchSignSettingsModel(pSettings, StampUtil.GetDefaultStampFolder());
            _stateModel = new BatchSignStateModel();
            _unitsManager = pUnitsManager;
        }

        public BBDialogResult Show(Document pActiveDocument, int pActivePage, List<int> pSelectedPages)
        {
            BBDialogResult dlgResult;
            var vmBatchSignFilesPage = new BatchSignViewModel(new BatchSignPageSizeExtractor(_stateModel, _unitsManager), pActiveDocument, pActivePage, pSelectedPages, _dmsManager);
            var signAndSealDialog = new DialogBatchSignAndSealViewModel(_settingsModel, Redline.Core.DigitalIDManager, vmBatchSignFilesPage.FilesViewModel, _dmsManager);
            do
            {
                dlgResult = vmBatchSignFilesPage.DialogService.ShowModal(vmBatchSignFilesPage);
                if (dlgResult != BBDialogResult.OK)
                {
                    vmBatchSignFilesPage.FilesViewModel.Close(false, null, Document.SaveTypeEnum.Publish);
                    return BBDialogResult.Cancel;
                }

                // Refresh runs on every pass so the dialog picks up the preview groups rebuilt by
                // the latest extraction.
                signAndSealDialog.Refresh(_stateModel);
                Analytics.EventTrack(AnalyticsCategory.Dialog, "DialogOpened");
                dlgResult = signAndSealDialog.DialogService.ShowModal(signAndSealDialog);
                if (dlgResult == BBDialogResult.OK)
                {
                    Analytics.EventTrack(AnalyticsCategory.Dialog, "Completed");
                }
            } while (dlgResult == BBDialogResult.Retry);

            // Only a result other than Retry from the sign and seal dialog reaches here, and it is
            // returned unchanged.
            return dlgResult;
        }
    }
}
