/*
 * Handles input while the user works with an embedded 3D view, forwarding mouse wheel, 3D button
 * and 3D sensor events to the canvas's active 3D control. Each handler fetches the active control
 * from the canvas at the moment of the event and does nothing when there is none, so no control
 * reference is kept between calls. The interaction uses the arrow cursor and a 3D-specific
 * message, and turns off annotation selection, PDF hyperlinks and auto-pan.
 */
using System.Windows.Forms;
using Mirilix.Core.Localization;
using DradeZa.Annotations;
using DradeZa.Security;
using Mirilix.Windows;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Framework.Support.Units;

namespace Mirilix.Windows.View.Input.Select
{
    public class SelectView3DControl : AInteraction
    {
        public SelectView3DControl(InputManager pInputManager, UnitsManager pUnitsManager, BatchAnnotationManager pBatchAnnotationManager, string pKey)
            : base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey) { }

        /// <summary>
        /// Needs no setup because the interaction keeps no state of its own.
        /// </summary>
        public override void Init() { }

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
                return CoreLoc.Translated.Str3DInteractionMessage;
            }
        }

        /// <summary>
        /// Returns true for any flags, so document security settings never block this interaction.
        /// </summary>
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

        protected internal override AInteraction.AutoPanTypeEnu AutoPan
        {
            get
            {
                return AutoPanTypeEnu.None;
            }
        }

        /// <summary>
        /// Horizontal wheel input is passed unchanged to the active 3D control; the annotation
        /// argument is not used.
        /// </summary>
        public override void HMouseWheel(MouseEventArgs e, Annotation pAnnotation)
        {
            BB3DControl bb3dControl = ActiveDocumentCanvas.GetActive3DControl();

            if (bb3dControl != null)
            {
                bb3dControl.DoHMouseWheel(e);
            }
        }

        public override void MouseWheel(MouseEventArgs e, Annotation pAnnotation)
        {
            BB3DControl bb3dControl = ActiveDocumentCanvas.GetActive3DControl();

            if (bb3dControl != null)
            {
                bb3dControl.DoMouseWheel(e);
            }
        }

        /// <summary>
        /// Every 3D button, whatever its number, refits the model in the active 3D control.
        /// </summary>
        public override void On3DButtonDown(int pButton)
        {
            var bb3dControl = ActiveDocumentCanvas.GetActive3DControl();
            if (bb3dControl != null)
            {
                bb3dControl.FitModel();
            }
        }

        /// <summary>
        /// The six axis values are handed to the control in the same order they arrive, with no
        /// scaling or filtering here.
        /// </summary>
        public override void On3DSensorInput(double pX, double pY, double pZ, double pRX, double pRY, double pRZ)
        {
            var bb3dControl = ActiveDocumentCanvas.GetActive3DControl();
            if (bb3dControl != null)
            {
                bb3dControl.Do3DSensorInput(pX, pY, pZ, pRX, pRY, pRZ);
            }
        }
    }
}
