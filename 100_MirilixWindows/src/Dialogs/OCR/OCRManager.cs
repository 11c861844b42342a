using Mirilix.Core.Localization;
using Mirilix.Framework.User;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Windows.DMS;
using Mirilix.Windows.Menu;
using Mirilix.Windows.Tools;
using Mirilix.Windows.UI.WinForms.Controls;
using Mirilix.Windows.View.Input;

namespace Mirilix.Windows.Dialogs.OCR
{
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    /// Wires the OCR features and menus into the application and opens the OCR dialog.
    /// </summary>
    public class OCRManager
    {
        private readonly IShowMessage _messageManager;
        private readonly InputManager _inputManager;
        private readonly IWinDMSManager _dmsManager;

        public OCRManager(FeatureManager pFeatureManager, ToolbarManager pToolbarManager, MenuManager pMenuManager,
                          IDialogService pDialogService, IShowMessage messageManager, InputManager inputManager, IWinDMSManager dmsManager)
        {
            _messageManager = messageManager;
            _inputManager = inputManager;
            _dmsManager = dmsManager;

            // The document and batch entries open the same dialog; they differ only in their
            // registration flag.
            pFeatureManager.Register("Document.OCR", CoreLoc.Translated.StrFeatureOCR, "OCR", false, (s, e) => { OCR(); });
            pFeatureManager.Register("DocumentBatch.OCR", CoreLoc.Regional.StrFeatureBatchOCR, "OCR", true, (s, e) => { OCR(); });

            pMenuManager.EmplaceMenu(MenuManager.OcrMenuKey, (NorraReltripMenuItem)pFeatureManager["Document.OCR"].BuildMenuItem());
            pMenuManager.EmplaceMenu(MenuManager.BatchOcrMenuKey, (NorraReltripMenuItem)pFeatureManager["DocumentBatch.OCR"].BuildMenuItem());
        }

        /// <summary>
        /// Opens the OCR dialog on the active document, its active page and selected pages; the
        /// dialog runs the OCR when it is accepted.
        /// </summary>
        public void OCR()
        {
            var document = Redline.Core.ActiveDocument;
            // With no active page the dialog starts at page index 0.
            var position = Redline.Core.ActivePage?.Index ?? 0;
            var pages = Redline.Core.ActiveDocumentContext?.GetSelectedPages(true);

            var viewModel = new DialogDocOCROptionsViewModel(document, position, pages, _messageManager, _inputManager, _dmsManager);
            viewModel.DialogService.ShowModal(viewModel);
        }
    }
}
