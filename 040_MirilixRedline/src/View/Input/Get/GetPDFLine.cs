using DradeZa;
using DradeZa.Annotations;
using Mirilix.Core.Graphics;
using Mirilix.Framework.Support.Annotations;
using Mirilix.Framework.Support.Units;
using Mirilix.Framework.View.Input;
using Mirilix.Windows.View;
using Mirilix.Windows.View.Input.Add;
using PDFGraphicsTypes = DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using Color = Mirilix.Core.Graphics.BBColor;
using PointF = Mirilix.Core.Graphics.BBPointF;
using System.Drawing;
using System.Windows.Forms;

namespace Mirilix.Windows.View.Input.Get
{
    using Redline = Mirilix.Framework.Redline;
    /// <summary>
    /// Basically an AddLine, but it only reports the start and end points the user drew.
    /// </summary>
    class GetPDFLine : AddLine
    {
        //fields
        private GetStatusEnu m_eGetStatus;
        private PointF m_oStartPoint;
        private PointF m_oEndPoint;
        private bool m_bAllowDocumentSwitching;

        public GetPDFLine(InputManager pInputManager, UnitsManager pUnitsManager, BatchAnnotationManager pBatchAnnotationManager, string pKey)
            : base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey, AnnotationLine.LineTypeEnum.None)
        {
            // Starts as Cancelled so a caller polling Status before Init is called sees no line to
            // collect.
            m_eGetStatus = GetStatusEnu.Cancelled;
            m_oStartPoint = PointF.Empty;
            m_oEndPoint = PointF.Empty;
            m_bAllowDocumentSwitching = false;
            // Closing Redline while a line is still being drawn ends the wait as Cancelled instead
            // of leaving it InProgress.
            Redline.Core.OnRedlineClosing += Cancel;
        }

        public override System.Windows.Forms.Cursor Cursor
        {
            get { return DefaultCursor; }
        }

        public override string Message
        {
            get { return Mirilix.Redline.Properties.Resources.GetPDFLine_Message; }
        }

        /// <summary>
        /// Overriding this because we don't want to allow the user
        /// to select an annotation while drawing the line.
        /// </summary>
        public override bool AllowAnnotationSelection
        {
            get { return false; }
        }

        public bool AllowDocumentSwitching
        {
            get
            {
                return m_bAllowDocumentSwitching;
            }
            set
            {
                m_bAllowDocumentSwitching = value;
            }
        }

        /// <summary>
        /// This is for in case Redline is closing, but the
        /// user never finished drawing the line. If this 
        /// happens, it just cancels.
        /// </summary>
        private void Cancel()
        {
            if (m_eGetStatus == GetStatusEnu.InProgress)
                m_eGetStatus = GetStatusEnu.Cancelled;
        }

        /// <summary>
        /// Automatically cancels the line
        /// if the tab is changed to something besides 
        /// this document.
        /// </summary>
        public override void OnBeforeDocumentContextSwitch(Mirilix.Framework.View.DocumentContext pOldDocumentContext, Mirilix.Framework.View.DocumentContext pNewDocumentContext)
        {
            if (!m_bAllowDocumentSwitching)
            {
                // Moving between two tabs that show the same PDF document keeps the drawing alive;
                // any other switch cancels it.
                if (pOldDocumentContext != null && pNewDocumentContext != null)
                    if (pOldDocumentContext.Document == pNewDocumentContext.Document)
                        return;
                // Only an unfinished line is cancelled, so a Complete result survives a tab switch
                // until AquireLine takes it.
                if (m_eGetStatus == GetStatusEnu.InProgress)
                    m_eGetStatus = GetStatusEnu.Cancelled;
            }
        }

        /// <summary>
        /// Automatically cancels the line
        /// if the user switches modes.
        /// </summary>
        public override void OnBeforeInteractionModeSwitch(AInteraction pNewMode, bool pPush)
        {
            if (m_eGetStatus == GetStatusEnu.InProgress)
                m_eGetStatus = GetStatusEnu.Cancelled;
        }

        protected override BBColor LineColor
        {
            get { return Color.Blue; }
        }

        protected override PDFGraphicsTypes.PDFDashStyle DashStyle
        {
            get { return PDFGraphicsTypes.PDFDashStyle.GDI_Dash; }
        }

        /// <summary>
        /// After the line is drawn, this gets its points,
        /// but doesn't actually make any annotation.
        /// </summary>
        protected override void CreateLine(BBPointF pStartPoint, BBPointF pEndPoint)
        {
            // A line finished after a cancel, or before Init, clears both points, so AquireLine
            // then hands back PointF.Empty for each.
            if (m_eGetStatus == GetStatusEnu.InProgress)
            {
                DocumentCanvas docView = ActiveDocumentCanvas;
                // Points arrive in screen coordinates and are converted through the active view,
                // so the caller gets page coordinates.
                m_oStartPoint = docView.ScreenToPDF(pStartPoint);
                m_oEndPoint = docView.ScreenToPDF(pEndPoint);
                m_eGetStatus = GetStatusEnu.Complete;
            }
            else
            {
                //this'll probably look like a cancel.
                m_oStartPoint = PointF.Empty;
                m_oEndPoint = PointF.Empty;
            }
        }

        /// <summary>
        /// Sends it off into the world.
        /// </summary>
        public override void Init()
        {
            // Init only marks the mode as waiting; the points are filled in later when CreateLine
            // runs.
            m_eGetStatus = GetStatusEnu.InProgress;
        }

        /// <summary>
        /// Lets the calling class know how this is doing.
        /// </summary>
        public GetStatusEnu Status
        {
            get
            {
                return m_eGetStatus;
            }
        }

        /// <summary>
        /// Use this to get the starting and ending points
        /// of the line the user just drew.
        /// It sets the status to Cancelled after this is used,
        /// so don't assume the status will be the same after this is called.
        /// </summary>
        public void AquireLine(out PointF pStartPoint, out PointF pEndPoint)
        {
            pStartPoint = m_oStartPoint;
            pEndPoint = m_oEndPoint;
            // Reading the line resets the status, so a second call finds Cancelled and the same
            // points are not taken as a new result.
            m_eGetStatus = GetStatusEnu.Cancelled;
        }
    }
}
