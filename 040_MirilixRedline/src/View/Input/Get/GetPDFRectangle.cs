using System.Drawing;
using System.Windows.Forms;
using Mirilix.Redline.View.DocumentTab;
using Mirilix.Redline.View.DocumentTab.PDFTab;
using Mirilix.Redline.View.Input.Select;

namespace Mirilix.Redline.View.Input.Get
{
    /// <summary>
    /// GetPDFRectangle is an example of an IGet interaction.
    /// The application enters the state when an external object calls:
    /// oRedline.PushIGetPDFRectangle(myGetPDFRectangle);
    /// and exits the state when:
    /// oRedline.PopInteraction();
    /// (More precisely - the above two calls do not directly Push and Pop the interactions - 
    /// but instead queue up the interactions to be pushed and popped when the event handler is finalized).
    /// The object checks the status as follows:
    /// while (oGetPDFRectangle.Status == GetStatusEnu.InProgress)
    ///     Thread.Sleep(0);
    /// When the Status become true, the application has exited this interaction state and finalized an object.
    /// To get this object's value, call:
    /// RectanglePDF = oGetPDFRectangle.AquireRectangle();
    /// </summary>
    public class GetPDFRectangle : SelectRectangle, IGetPDF
    {
        private GetStatusEnu
            m_eStatus;

        private RectangleF 
            m_oRect;

        private bool
            m_bAllowDocumentSwitching;

        #region Code

        public GetPDFRectangle(
            Redline pRedline)
            : base(pRedline)
        {
            // Status stays Cancelled until Init, so a rectangle selected before Init is discarded.
            m_eStatus = GetStatusEnu.Cancelled;
            m_oRect = Rectangle.Empty;

            m_bAllowDocumentSwitching = false;

            m_oRedline.OnRedlineClosing +=
                new Redline.RedlineHandler(
                    RedlineClosingHandler);
            OnSelectRectangle +=
                new SelectRectangle.SelectRectangleHandler(
                    SelectRectangleHandler);
        }

        public override Cursor Cursor
        {
            get { return DefaultInteraction.Cursor_Crosshair; }
        }

        public override string Message
        {
            get { return Properties.Resources.GetString("STR_995_INTERACTION_SELECT_TEXT_MESSAGE"); }
        }

        public override bool AllowAnnotationSelection
        {
            get { return false; }
        }

        public bool AllowDocumentSwitching
        {
            get { return m_bAllowDocumentSwitching; }
            set 
            { 
                m_bAllowDocumentSwitching = value; 
            }
        }

        #endregion Code

        #region Events

        private void RedlineClosingHandler()
        {
            if (m_eStatus == GetStatusEnu.InProgress)
                m_eStatus = GetStatusEnu.Cancelled;
        }

        public override void OnBeforeDocumentTabSwitch(
            ADocumentTab pOldDocumentTab,
            ADocumentTab pNewDocumentTab)
        {
            // When switching is not allowed, a move between tabs of the same PDF document is still
            // permitted; any other switch cancels a pending request.
            if (false == m_bAllowDocumentSwitching)
            {
                // Allow document switching between pages of same document.
                //
                if (pOldDocumentTab is PDFDocumentTab && 
                    pNewDocumentTab is PDFDocumentTab && 
                    (pOldDocumentTab as PDFDocumentTab).Document == (pNewDocumentTab as PDFDocumentTab).Document)
                    return;

                if (m_eStatus == GetStatusEnu.InProgress) 
                    m_eStatus = GetStatusEnu.Cancelled;
            }
        }

        /// <summary>
        /// Any change of interaction mode abandons a pending request.
        /// </summary>
        public override void OnBeforeInterractionModeSwitch(InteractionModeEnu pOldMode, InteractionModeEnu pNewMode)
        {
            if (m_eStatus == GetStatusEnu.InProgress)
                m_eStatus = GetStatusEnu.Cancelled;
        }

        private void SelectRectangleHandler(
            Rectangle pRect,
            bool pResult)
        {
            // A rectangle is accepted only while in progress; it is converted from screen to PDF
            // space on the current view.
            if (m_eStatus == GetStatusEnu.InProgress)
            {
                m_oRect = this.ActiveDocumentView.ScreenToPDF(pRect);
                m_eStatus = GetStatusEnu.Complete;
            }
            else
            {
                // Outside a request the stored rectangle is reset so a stale value cannot be
                // acquired.
                m_oRect = Rectangle.Empty;
            }            
        }

        #endregion Events

        #region IGetPDF Implementation
        
        public override void Init()
        {
            m_eStatus = GetStatusEnu.InProgress;
        }

        public GetStatusEnu Status
        {
            get { return m_eStatus; }
        }

        /// <summary>
        /// Acquiring resets the status to Cancelled, so a second read without another Init returns
        /// the same rectangle but the poller no longer sees Complete.
        /// </summary>
        public RectangleF AquireRectangle()
        {
            m_eStatus = GetStatusEnu.Cancelled;
            return m_oRect;
        }
        #endregion // IGetPDF Implementation

    }
}
