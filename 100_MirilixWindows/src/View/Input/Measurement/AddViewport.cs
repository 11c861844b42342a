/*
 * A rectangle selection mode that turns the dragged screen rectangle into a measurement viewport
 * on the active page. The constructor hooks the base class's OnSelectRectangle event. The handler
 * converts the rectangle to PDF space and asks CreateViewportViewModel to create the viewport.
 * Starting the interaction chain runs the base setup first and then shows an explanatory dialog,
 * unless the user has turned it off.
 */
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using DradeZa;
using DradeZa.Measurement;
using DradeZa.Spaces;
using DradeZa.Util;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Revu.ViewModel.Core.Measurements;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Framework.Support.Units;
using Mirilix.Windows.UI.Utilities;
using Mirilix.Framework.View.Input.Select;
using System.Linq;
using System.Windows.Forms;

namespace Mirilix.Windows.View.Input.Measurement
{
    public class AddViewport : SelectRectangle
    {
        private readonly IRevuContextModel _revuContext;

        public AddViewport(InputManager pInputManager, UnitsManager pUnitsManager, BatchAnnotationManager pBatchAnnotationManager, string pKey, IRevuContextModel pRevuContext) : base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey, false, false)
        {
            _revuContext = pRevuContext;
            OnSelectRectangle += AddViewport_OnSelectRectangle;
        }

        public override bool AllowAnnotationSelection => false;

        public override Cursor Cursor => CursorManager.CrossHair;

        public override string Message => CoreLoc.Translated.StrApplyScaleToViewport;

        /// <summary>
        /// On failure the input manager returns to the default interaction. On success, the page's
        /// last viewport, taken as the one just created, becomes the active scale's selected
        /// viewport. Because this is async void, exceptions after the await do not reach the event
        /// raiser.
        /// </summary>
        private async void AddViewport_OnSelectRectangle(BBRectangleF pRectangle, bool pRightToLeft)
        {
            CreateViewportViewModel viewModel = new CreateViewportViewModel(new CalibrationHelper(InputManager));
            if (!await viewModel.Create(ActiveDocumentCanvas.ScreenToPDF(pRectangle), _revuContext.ActiveDocumentContextModel.ActivePageModel, _revuContext.ActiveDocumentContextModel, _revuContext))
            {
                InputManager.SetDefaultInteractionAndClearInputFlags();
            }
            else
            {
                _revuContext.ActiveScaleModel.SelectedViewport = _revuContext.ActiveDocumentContextModel.ActivePageModel.Viewports.Last();
            }
        }

        public override void BeginInteractionChain(string previousKey, bool endCurrentChain)
        {
            base.BeginInteractionChain(previousKey, endCurrentChain);

            var key = "AddViewport";
            // The do-not-show-again choice is stored under this key, and only an OK result updates
            // it, saved as the inverse of the checkbox.
            Redline.Core.DialogShowAgainManager.TryGetSavedDialogCheckState(key, out bool show);
            if (show)
            {
                var messageBoxViewModel = new MessageBoxViewModel(CoreLoc.Translated.StrApplyScaleToViewport,
                    CoreLoc.Translated.StrSelectRegionToDefineViewport, AlertButtons.OK, AlertIcons.None, true,
                    "AddViewportImage");

                if (messageBoxViewModel.DialogService.ShowModal(messageBoxViewModel) == Core.Utilities.GUI.BBDialogResult.OK)
                {
                    Redline.Core.DialogShowAgainManager.SetShowAgainState(key, !messageBoxViewModel.IsDoNotShowAgainChecked);
                }
            }
        }

    }
}
