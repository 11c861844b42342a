/*
 * Forwards wheel and 3D input device events to the 3D control of the active document's active 3D
 * scene, and drops them when no control is found. Each handler looks the control up again through
 * GetBB3DControl, so input always goes to whichever scene is active at that moment. Annotation
 * selection, hyperlinks in the PDF and auto-pan are turned off, and the arrow cursor is shown.
 */
using System.Windows.Forms;
using DradeZa.Security;
using Mirilix.Core.Graphics;
using DradeZa.Annotations;
using DradeZa.PDFGraphics.Rendering;
using DradeZa;
using Mirilix.Properties;

namespace Mirilix.Framework.View.Input.Select
{
    /// <summary>
    /// An interaction mode that simply passes keyboard/mouse events to the
    /// currently active 3d view (if there is any), so the wheel/3d navigator
    /// can be used when the user hasn't explicitly selected a navigation mode.
    /// </summary>
    public class SelectView3DControl : AInteraction
    {
        #region Constructors

        public SelectView3DControl(string pKey)
            : base(pKey)
        {
        }
        #endregion

        #region Overrides

        public override void Init()
        {
        }

        public override void Reset()
        {
            base.Reset();
        }

        public override Cursor Cursor
        {
            get
            {
                return Cursors.Arrow;
            }
        }

        public override string Message
        {
            get
            {
                return Resources.Str3DInteractionMessage;
            }
        }

        public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
        {
            return true;
        }

        public override bool AllowAnnotationSelection
        {
            get
            {
                return false;
            }
        }

        internal override bool AllowHyperlinksInPDF
        {
            get
            {
                return false;
            }
        }

        protected internal override AutoPanTypeEnu AutoPan
        {
            get
            {
                // No auto-pan, so the canvas does not scroll while wheel and device input drive
                // the 3D view.
                return AutoPanTypeEnu.None;
            }
        }

        /// <summary>
        /// The 3D control of the active document's active scene, or null when none is shown.
        /// </summary>
        private BB3DControl GetBB3DControl()
        {
            // Returns null when there is no document context or no active 3D scene. Every caller
            // checks the result for null before using it.
            DocumentContext context = base.ActiveDocumentCanvas.DocumentContext;
            if (context == null || context.ActiveScene3D == null)
                return null;
            return base.ActiveDocumentCanvas.TryGet3DControl(context.ActiveScene3D.Annotation3D);
        }

        /// <summary>
        /// The horizontal wheel goes to the control as pointer wheel input, and the vertical wheel
        /// as mouse wheel input.
        /// </summary>
        public override void HMouseWheel(MouseEventArgs e, Annotation pAnnotation)
        {
            var control = GetBB3DControl();
            if (control != null)
                control.ProcessPointerWheelChanged(e);
        }

        public override void MouseWheel(MouseEventArgs e, Annotation pAnnotation)
        {
            var control = GetBB3DControl();
            if (control != null)
                control.ProcessMouseWheelChanged(e);
        }

        /// <summary>
        /// The button number is ignored: any 3D device button calls FitModel.
        /// </summary>
        public override void On3DButtonDown(int pButton)
        {
            var control = GetBB3DControl();
            if (control != null)
                control.FitModel();
        }

        /// <summary>
        /// All six axis values are passed on to the control unchanged.
        /// </summary>
        public override void On3DSensorInput(double pX, double pY, double pZ, double pRX, double pRY, double pRZ)
        {
            var control = GetBB3DControl();
            if (control != null)
                control.ProcessPointerMovedInfo(pX, pY, pZ, pRX, pRY, pRZ);
        }
        #endregion
    }
}
