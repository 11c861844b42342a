/*
 * An interaction mode for driving an embedded 3D view. Wheel, horizontal wheel, 3D button and 3D
 * sensor input go to the canvas's active 3D control, and each handler does nothing when no 3D
 * control is active. The mode shows an arrow cursor and turns off annotation selection, PDF
 * hyperlinks and auto-panning.
 */
using System.Windows;
using System.Windows.Forms;
using System.Windows.Threading;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Extensions;
using DradeZa;
using DradeZa.Annotations;
using Mirilix.Windows.Communication;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Windows.Support.Text;
using Mirilix.Windows.Support.Units;
using Cursor = System.Windows.Forms.Cursor;
using Cursors = System.Windows.Forms.Cursors;

namespace Mirilix.Windows.View.Input.Select
{
    public class SelectView3DControl : AInteraction
    {
        public SelectView3DControl(InputManager pInputManager, UnitsManager pUnitsManager, BatchAnnotationManager pBatchAnnotationManager, string pKey)
            : base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey)
        {

        }

        public override void Init()
        {
            // do nothing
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
        public override string Message => CoreLoc.Translated.Str3DInteractionMessage;

        /// <summary>
        /// Returns true for every flag set, so the mode stays available whatever the document's
        /// security restrictions are.
        /// </summary>
        public override bool ValidateSecurity(PDF.Security.DocSecurityFlags pDocSecurityFlags)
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

        internal override bool AllowHyperlinksInPDF => false;

        protected internal override AutoPanTypeEnu AutoPan => AutoPanTypeEnu.None;

        public override void HMouseWheel(System.Windows.Forms.MouseEventArgs e, Annotation pAnnotation)
        {
            var control = ActiveDocumentCanvas.GetActive3DControl();
            if (control != null) control.DoHMouseWheel(e);
        }

        public override void MouseWheel(System.Windows.Forms.MouseEventArgs e, Annotation pAnnotation)
        {
            var control = ActiveDocumentCanvas.GetActive3DControl();
            if (control != null) control.DoMouseWheel(e);
        }

        /// <summary>
        /// Any 3D device button fits the model to the view; the button number is ignored.
        /// </summary>
        public override void On3DButtonDown(int pButton)
        {
            var control = ActiveDocumentCanvas.GetActive3DControl();
            if (control != null) control.FitModel();
        }

        /// <summary>
        /// Translation and rotation values are passed through unchanged.
        /// </summary>
        public override void On3DSensorInput(double pX, double pY, double pZ, double pRX, double pRY, double pRZ)
        {
            var control = ActiveDocumentCanvas.GetActive3DControl();
            if (control != null) control.Do3DSensorInput(pX, pY, pZ, pRX, pRY, pRZ);
        }
    }

}
