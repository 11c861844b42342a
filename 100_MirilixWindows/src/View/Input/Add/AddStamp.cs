using System.Drawing;
using System.Windows.Forms;
using Mirilix.Core.Application;
using Mirilix.Core.Utilities;
using Mirilix.Core.Localization;
using Mirilix.Core.Graphics;
using DradeZa.Annotations;
using DradeZa.Util;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels.Interactions.Add;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Framework.Support.Units;
using Mirilix.Windows.UI.Utilities;
using Mirilix.Framework.View.Input.Select;
using DradeZa.Security;
using DradeZa.Measurement.Vector;
using Mirilix.Core.Logger;
using DradeZa;
using DradeZa.Measurement;
using Mirilix.Windows.View.Input;
using Mirilix.Windows.Helpers;

namespace Mirilix.Windows.View.Input.Add
{
    using Redline = Mirilix.Framework.Redline;
    /// <summary>
    /// Handles adding stamps to annotations. Be sure to understand the difference between [BRXFileName] and
    /// [IconName] after reading this. The BRXFileName is valid like "a:\Example.brx", an IconName is only valid
    /// like "Example.brx".
    /// </summary>
    public class AddStamp : SelectRectangle, IAddAnnotation
    {
        #region Declarations
        private SizeF m_oStampSize;
        private readonly IShowMessage _messageManager;
        #endregion
        #region Construction


        public AddStamp(InputManager pInputManager, UnitsManager pUnitsManager, BatchAnnotationManager pBatchAnnotationManager, string pKey, IShowMessage messageManager)
            : base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey, false, false)
        {
            OnSelectRectangle += AddStamp_OnSelectRectangle;
            m_oStampSize = SizeF.Empty;
            ActiveStamp = null;
            _messageManager = messageManager;
        }

        #endregion
        #region Overrides

        public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
        {
            if (pDocSecurityFlags == null)
            {
                return false;
            }

            return pDocSecurityFlags.CanComment;
        }

        #endregion

        #region Public Methods


        public string ActiveStamp { get; set;}

        public override Cursor Cursor
        {
            get { return CursorManager.Stamp; }
        }

        public override bool IsMarkupIn3DContent(BBRectangleF pBBox)
        {
            return true;
        }


        public override bool IsMarkup
        {
            get { return true; }
        }

        public override bool SupportSHIFT
        {
            get { return true; }
        }

        protected override bool SHIFTDown
        {
            // The meaning of SHIFT is inverted, so proportions are kept by default and holding
            // SHIFT allows a free-form box.
            get { return !base.SHIFTDown; }
        }

        public override string Message
        {
            get
            {
                return CoreLoc.Translated.StrAddStampMsg;
            }
        }

        public override BBPointF GetShiftPoint(BBPointF pPoint, BBPointF pStartPoint, out PDFVectorDataSnapAngle pSnapAngle)
        {
            pSnapAngle = PDFVectorDataSnapAngle.None;
            DocumentContext oDocumentContext = this.ActiveDocumentCanvas.DocumentContext;
            // Without a document there is nothing to measure against, so an empty point is
            // returned rather than the input.
            if (oDocumentContext == null)
            {
                return BBPointF.Empty;
            }

            //If the stamp has no size, we cannot shift it.
            if (m_oStampSize.IsEmpty || BBMath.IsZero(m_oStampSize.Width) || BBMath.IsZero(m_oStampSize.Height))
            {
                return pPoint;
            }

            //How wide/tall the stamp is relative to itself, this would refer only to its PDF space size and
            //it would be removed from the ratio if we didn't rotate with the page.
            float fRatio = (float) m_oStampSize.Height/m_oStampSize.Width;
            //If the page is rotated 90 degrees, then we need to adjust the ratio so the shifting is accurate regarding the page itself.
            if (oDocumentContext.ActivePage.Rotate % 180 == 90) fRatio = 1f/fRatio;

            float fAbsoluteDeltaX = pPoint.X - pStartPoint.X;
            float fAbsoluteDeltaY = pPoint.Y - pStartPoint.Y;
            // The slope takes the sign of the drag direction so the projection stays in the
            // quadrant the mouse is in; a drag toward lower X and lower Y keeps a positive ratio.
            if (fAbsoluteDeltaX > 0)
            {
                if (fAbsoluteDeltaY <= 0) fRatio = -fRatio;
            }
            else
            {
                if (fAbsoluteDeltaY > 0) fRatio = -fRatio;
            }

            // The point is projected onto the line through the start point with slope fRatio, so
            // the dragged box keeps the stamp's proportions. Example: start (0,0), point (10,4),
            // ratio 0.5 gives (9.6,4.8), which lies on y = 0.5x.
            float x = (fRatio*fRatio*pStartPoint.X + pPoint.X - fRatio*pStartPoint.Y + fRatio*pPoint.Y)/(1 + fRatio*fRatio);
            float y = (-fRatio*pStartPoint.X + fRatio*pPoint.X + pStartPoint.Y + fRatio*fRatio*pPoint.Y)/(1 + fRatio*fRatio);

            return new BBPointF(x, y);
        }

        public override void MouseDownLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            AnnotationBRXStamp pTempAnnotation = Redline.Core.TempAnnotation as AnnotationBRXStamp;
            if (pTempAnnotation != null)
            {
                float fWidth  = pTempAnnotation.BBox.Width;
                float fHeight = pTempAnnotation.BBox.Height;
                //Either width or heigth can be zero and it can work, but both being zero is a problem. As it would be unclickable, so do the default stamp thing.
                if (BBMath.IsZero(fWidth) && BBMath.IsZero(fHeight))
                {
                    //The pTempAnnotation has no size, so try to see if we have a customized default stamp.
                    string sStamp = StampUtil.GetDefaultStamp();
                    if (sStamp != null && sStamp.Length > 0)
                    {
                        //If we have it then initialize our size.
                        pTempAnnotation.Edit();
                        pTempAnnotation.BRXFileName = sStamp;
                        pTempAnnotation.Rebuild();

                        // The default is only recorded when dynamic defaults are switched on.
                        if (Revu.Application.DynamicDefault) Revu.Application.DefaultsManager.SetDefaultAnnotation(pTempAnnotation);
                        fWidth  = pTempAnnotation.BBox.Width;
                        fHeight = pTempAnnotation.BBox.Height;
                    }
                    else
                    {
                        //Or appropriately complain and fail to set our temporary stamp.
                        m_oStampSize = SizeF.Empty;
                        _messageManager.DoErrorMessage(CoreLoc.Translated.ErrStrNoStampSelected);
                        return;
                    }
                }

                //Determine if it needs rotated.
                int nRotate = (int)pTempAnnotation.Rotation;
                nRotate = nRotate % 360;
                if ((nRotate == 90) || (nRotate == 270))
                {
                    //Need to tranverse the height/width to meet with how the rotation modifies them (visually).
                    float fExchange = fWidth;
                    fWidth = fHeight;
                    fHeight = fExchange;
                }

                // The stored size is in visual orientation and is used both to lock the drag ratio
                // and as the preset that CreateStamp scales from.
                m_oStampSize = new SizeF( fWidth, fHeight);
            }
            else
            {
                m_oStampSize = SizeF.Empty;
            }

            base.MouseDownLeft(e, pAnnotation);
        }

        //Have to trigger a session so we can modify our stamp size custom resize( this has to happen or our size starts as zero, because that's the size we try to get without this).
        //There is no need to modify rotation, because that is handled the exact same way down in the local CreateStamp method.
        private void AddStamp_OnSelectRectangle(BBRectangleF pRectangle, bool pRightToLeft)
        {
            DocumentCanvas oDocumentCanvas = this.ActiveDocumentCanvas;
            pRectangle = UnitsManager.GetSnapRectanglePDF(oDocumentCanvas, oDocumentCanvas.ScreenToPDF(pRectangle));
            CreateStamp(pRectangle);
        }

        public override bool SupportSnapToGrid
        {
            get { return true; }
        }

        public override bool SingleClick(MouseEventArgs e)
        {
            DocumentCanvas oDocumentCanvas = this.ActiveDocumentCanvas;
            BBPointF oPointPDF = oDocumentCanvas.ScreenToPDF(e.Location.ToBB());
            Page oPage = oDocumentCanvas.DocumentContext.ActivePage;
            if (oPage == null)
            {
                return false;
            }

            // If no stamp size was recorded, the width and height are zero and the stamp is
            // created from an empty box placed at the click point.
            float fWidth = m_oStampSize.Width;
            float fHeight = m_oStampSize.Height;
            BBRectangleF oStampBox;

            //Determine if it needs rotated.
            int nRotate = oPage.Rotate;
            nRotate = nRotate % 360;
            if ((nRotate == 90) || (nRotate == 270))
            {
                //Need to tranverse the height/width to meet with how the rotation modifies them (visually).
                float fExchange = fWidth;
                fWidth = fHeight;
                fHeight = fExchange;
            }

            oPointPDF = UnitsManager.GetSnapPointPDF(oDocumentCanvas, oPointPDF);

            // The box is centred on the snapped click point.
            oStampBox = new BBRectangleF(oPointPDF.X - fWidth / 2, oPointPDF.Y - fHeight / 2, fWidth, fHeight);

            CreateStamp(oStampBox);
            return true;
        }

        private void CreateStamp(BBRectangleF pRectangle)
        {
            DocumentContext context = ActiveDocumentCanvas.DocumentContext;
            if (context == null)
            {
                return;
            }

            var pStamp = context.ActivePage.Annotations.Add(AnnotationTypeEnu.Stamp, Redline.Core.TempAnnotation as AnnotationBRXStamp) as AnnotationBRXStamp;
            pStamp.RectangleF = pRectangle;

            // In sticky mode the file name is set from ActiveStamp on every placement, so repeated
            // stamps follow the current choice and not the preview copy.
            if (InputManager.StickyInterractionMode && !string.IsNullOrEmpty(ActiveStamp))
            {
                pStamp.BRXFileName = ActiveStamp;
            }

            //It is possible to have no preset for a stamp size, since its algorithmic (for the rest at least), skip it for them.
            if (!m_oStampSize.IsEmpty)
            {
                float fNewWidth = pRectangle.Width;
                float fNewHeight = pRectangle.Height;
                //Determine if it needs rotated.
                int nRotate = pStamp.Page.Rotate;
                nRotate = nRotate % 360;
                if ((nRotate == 90) || (nRotate == 270))
                {
                    //Need to tranverse the height/width to meet with how the rotation modifies them (visually).
                    float fExchange = fNewWidth;
                    fNewWidth = fNewHeight;
                    fNewHeight = fExchange;
                }

                //These scales aren't scales directly, they are representations of how to modify the stamp size from the (BRX) presets.
                float fScaleX = fNewWidth / m_oStampSize.Width;
                float fScaleY = fNewHeight / m_oStampSize.Height;

                //Sadly these are required because of rotation and I didn't find a way for one to obtain what you obtain post session add.
                if (!BBMath.IsZero(m_oStampSize.Width)) pStamp.ScaleX = fScaleX;
                if (!BBMath.IsZero(m_oStampSize.Height)) pStamp.ScaleY = fScaleY;
            }

            //This edits ScaleX/Y (what and how) to modify the size of the stamp. Also it transfers the stamp from the BRXFile to a AnnotationBRXStamp object.
            //This AnnotationBRXStamp object is what we then interact with to modify the size (and later on standard operations like colors and such).
            pStamp.Rebuild();

            // Outside sticky mode the tool hands control back to the default interaction after one
            // stamp. In sticky mode it stays active and only refreshes the view.
            if (!InputManager.StickyInterractionMode)
            {
                context.ActiveAnnotation = pStamp;
                InputManager.SetDefaultInteraction(false);
            }
            else
            {
                context.ActiveAnnotation = pStamp;
                Redline.Core.DoViewRefresh(context.Document);
            }

            AnalyticsHelpers.TrackLineStyle(Revu.Application.LineSetManager.MatchStyleItem2(pStamp), pStamp, "AddMarkupWithLineStyle");
        }

        public override bool AllowAnnotationSelection
        {
            get { return false; }
        }
        
        public void BuildTempAnnotation()
        {
            // A new preview stamp is created when the check reports that one is needed, and it is
            // rebuilt straight away so it holds a valid state.
            if (CheckCleanTempAnnotation<AnnotationBRXStamp>())
            {
                Redline.Core.TempAnnotation = Redline.Core.TempPage.Annotations.Add(AnnotationTypeEnu.Stamp, null);
                Redline.Core.TempAnnotation.Rebuild();
            }
            
            var pTempAnnotation = Redline.Core.TempAnnotation as AnnotationBRXStamp;
            // The default stamp is used only when neither the tool nor the preview has a file
            // name, so an existing choice is never overwritten.
            if (string.IsNullOrEmpty(ActiveStamp) && string.IsNullOrEmpty(pTempAnnotation.BRXFileName))
            {
                this.ActiveStamp = StampUtil.GetDefaultStamp();
            }       
            // The preview is reloaded only when the chosen file differs from the current one, so
            // the rotation of an unchanged stamp is kept.
            if (!string.IsNullOrEmpty(ActiveStamp) && (pTempAnnotation.BRXFileName != ActiveStamp))
            {
                pTempAnnotation.Edit();
                //Rotation is carried over for the same stamp, since you can adjust it then load another later stamp. Need to nullify
                //so you're not interacting with a rotated stamp.
                pTempAnnotation.Rotation = 0.0f;
                pTempAnnotation.BRXFileName = this.ActiveStamp;
                pTempAnnotation.Rebuild();
                Revu.Application.DefaultsManager.SetDefaultAnnotation(pTempAnnotation);
            }
        }

        public bool ShowTempAnnotationInProperties
        {
            get { return true; }
        }
        #endregion
    }
}
