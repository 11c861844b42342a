/*
 * Turns a rectangle the user drags on screen into a scale viewport on the active page. When the
 * interaction chain starts, it may show an instruction dialog, depending on a saved show-again
 * flag. After a rectangle is selected, the handler converts it to PDF coordinates and asks
 * CreateViewportViewModel to build the viewport. It then selects the new viewport or returns input
 * to the default interaction.
 */
using System.Linq;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Framework.Support.Units;
using Mirilix.Windows.UI.Utilities;
using Mirilix.Framework.View.Input.Select;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Revu.ViewModel.Core.Measurements;
using System.Windows.Forms;
using Mirilix.Framework.Support.DialogShowAgain;
using Mirilix.Windows.Helpers;


namespace Mirilix.Windows.View.Input.Measurement
{
    using Redline = Mirilix.Framework.Redline;
    public class AddViewport : SelectRectangle
    {
        /// <summary>
        /// Supplies the active document, its active page and the active scale model; these are read
        /// again on each rectangle selection rather than captured once.
        /// </summary>
        private readonly IRevuContextModel _revuContext;

        public AddViewport(InputManager pInputManager, 
                            UnitsManager pUnitsManager, 
                            BatchAnnotationManager pBatchAnnotationManager, 
                            string pKey, 
                            IRevuContextModel pRevuContext)
        : base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey, false, false)
        {
            _revuContext = pRevuContext;
            OnSelectRectangle += AddViewport_OnSelectRectangle;
        }
        
        public override bool AllowAnnotationSelection
        {
            get { return false; }
        }
        public override Cursor Cursor
        {
            get { return CursorManager.CrossHair; }
        }

        public override string Message
        {
            get { return CoreLoc.Translated.StrApplyScaleToViewport; }
        }

        /// <summary>
        /// Runs as async void, so the selection event returns before viewport creation finishes;
        /// the rectangle arrives in screen coordinates and is converted to PDF space before Create
        /// receives it.
        /// </summary>
        private async void AddViewport_OnSelectRectangle(BBRectangleF pRectangle, bool pRightToLeft)
        {
            var calHelper = new CalibrationHelper(InputManager, false);
            var vm = new CreateViewportViewModel(calHelper);
            if (await vm.Create(ActiveDocumentCanvas.ScreenToPDF(pRectangle), 
                                _revuContext.ActiveDocumentContextModel.ActivePageModel, 
                                _revuContext.ActiveDocumentContextModel, 
                                _revuContext))
            {
                // On success, the last entry in the active page's Viewports list becomes the
                // selected viewport of the active scale model.
                _revuContext.ActiveScaleModel.SelectedViewport = _revuContext.ActiveDocumentContextModel.ActivePageModel.Viewports.Last();
            }
            else
            {
                // When Create reports failure, this tool is dropped and input goes back to the
                // default interaction with its flags cleared.
                InputManager.SetDefaultInteractionAndClearInputFlags();
            }
        }

        public override void BeginInteractionChain(string previousKey, bool endCurrentChain)
        {
            base.BeginInteractionChain(previousKey, endCurrentChain);
            string key = "AddViewport";
            bool showPrompt;

            // The return value is ignored; only showPrompt decides whether the instructions
            // appear.
            Redline.Core.DialogShowAgainManager.TryGetSavedDialogCheckState(key, out showPrompt);
            if (showPrompt)
            {
                var message = new MessageBoxViewModel(
                    CoreLoc.Translated.StrApplyScaleToViewport,
                                            CoreLoc.Translated.StrSelectRegionToDefineViewport,
                                            AlertButtons.Ok,
                                            AlertIcons.None,
                                            pIsDoNotShowAgainVisible: true,
                                            pCustomIconPath: "AddViewportImage",
                                            pDefaultResult: BBDialogResult.OK);

                if (message.DialogService.ShowModal(message) == BBDialogResult.OK)
                {
                    // Saves the inverse of the checkbox, so ticking do-not-show-again and pressing
                    // OK stores false and later starts skip the dialog; closing it any other way
                    // leaves the saved state unchanged.
                    Redline.Core.DialogShowAgainManager.SetShowAgainState(key, !(message.IsDoNotShowAgainChecked));
                }
            }
        }
    }
}
