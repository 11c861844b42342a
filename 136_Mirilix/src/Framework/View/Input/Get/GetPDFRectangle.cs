/*
 * Lets a caller obtain one rectangle drawn on the canvas, expressed in PDF coordinates rather than
 * screen coordinates. Init starts a request by marking it InProgress, and the selection callback
 * then converts the drawn rectangle and marks it Complete. Closing the redline, closing or
 * switching documents, or changing interaction mode cancels a request that is still in progress.
 * The caller polls Status and reads the result through AquireRectangle, which also resets the
 * status.
 */
using System.Windows.Forms;
using Mirilix.Core.Graphics;
using DradeZa;
using Mirilix.Properties;
using Mirilix.Framework.View.Input.Select;
 
namespace Mirilix.Framework.View.Input.Get
{  
    public class GetPDFRectangle : SelectRectangle, IGetPDF
    {
        public GetPDFRectangle(string pKey) :
            base(pKey, false, false)
        {
            // Starts as Cancelled so nothing counts as pending or complete until Init is called.
            this.status = GetStatusEnu.Cancelled;
            this.acquiredRect = (BBRectangleF)BBRectangle.Empty;
            this.allowDocumentSwitch = false;
            // Both handlers act only on a request in progress, so events that arrive before Init
            // leave the status unchanged.
            Redline.Core.OnRedlineClosing += OnRedlineClosing;
            OnSelectRectangle += CanvasSelectRectangle;
        }

        public override System.Windows.Forms.Cursor Cursor
        {
            get { return AInteraction.CURSOR_CROSSHAIR; }
        }

        public override string Message
        {
            get { return Resources.StrSelectRectangle; }
        }

        public override bool AllowAnnotationSelection
        {
            get { return false; }
        }

        public bool AllowDocumentSwitching
        {
            get
            {
                return this.allowDocumentSwitch;
            }
            set
            {
                this.allowDocumentSwitch = value;
            }
        }

        private void OnRedlineClosing()
        {
            //if we were planning a get document is closing and we need to clean up!
            if (this.status != GetStatusEnu.InProgress)
                return;
            this.status = GetStatusEnu.Cancelled;
        }

        public override void OnBeforeDocumentContextSwitch(DocumentContext pDocumentContextOld, DocumentContext pDocumentContextNew)
        {
            // When switching is allowed, neither a document change nor a closed context affects
            // the request.
            if (this.allowDocumentSwitch == false)
            {
                //if we are switching to a new document context we need to cancel the plan! 
                if (pDocumentContextOld != null && pDocumentContextNew != null && pDocumentContextOld.Document == pDocumentContextNew.Document)
                    return;
                if (this.status != GetStatusEnu.InProgress)
                    return;
                this.status = GetStatusEnu.Cancelled;
            }
        }

        public override void OnDocumentContextClosed(DocumentContext pDocumentContext)
        {
            //if we are closing a plan while get is in progress cancel... 
            if (this.allowDocumentSwitch == false)
            {
                // Any closed context cancels the request, not only the one being drawn on.
                if (this.status != GetStatusEnu.InProgress)
                    return;
                this.status = GetStatusEnu.Cancelled;
            }
        }

        public override void OnBeforeInteractionModeSwitch(AInteraction pNewMode, bool pPush)
        {
            // Leaving this mode cancels a request in progress even when allowDocumentSwitch is
            // true.
            if (this.status != GetStatusEnu.InProgress)
                return;
            this.status = GetStatusEnu.Cancelled;
        }

        private void CanvasSelectRectangle(BBRectangleF rectangle, bool pOperationComplete)
        {
            //if this.status = GetStatusEnu.InProgress then the in progress rectangle was selected.
            if (this.status == GetStatusEnu.InProgress)
            {
                //convert the rectangle into the plans space
                this.acquiredRect = this.ActiveDocumentCanvas.ScreenToPDF(rectangle);
                // After Complete, a later selection falls through to the reset below and empties
                // the stored rectangle, so the result must be read before another selection.
                this.status = GetStatusEnu.Complete;
                return;
            }
            this.acquiredRect = (BBRectangleF)BBRectangle.Empty;
        }

        #region AInstGet

        public override void Init()
        {
            this.status = GetStatusEnu.InProgress;
        }

        public GetStatusEnu Status
        {
            get { return this.status; }
        }

        public BBRectangleF AquireRectangle()
        {
            // The status becomes Cancelled after reading, so Status no longer reports Complete.
            // The rectangle itself is kept and is returned again by a later call.
            this.status = GetStatusEnu.Cancelled;
            return this.acquiredRect;
        }

        #endregion

        private GetStatusEnu status;
        private BBRectangleF acquiredRect;
        bool allowDocumentSwitch;


    }
}
