/*
 * Adds a rectangle (Square) markup from a dragged region, with optional rotation. Each completed
 * drag goes to CreateRectangle with the current rotation. CreateRectangle adds a Square to the
 * active page from the temporary annotation, snaps its bounds in PDF space, rebuilds it and makes
 * it active. During the drag, Paint previews the outline in the temporary annotation's colour.
 * When rotation is enabled, KeyUp lets keys change rotation, size and centre mode.
 */
using System;
using System.Windows.Forms;
using Mirilix.Framework.View.Input.Select;
using Mirilix.Windows.View.Input.SketchToScale;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.Security;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels.Interactions.Add;
using Mirilix.Revu.ViewModel.Core.Measurements;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Framework.Support.Units;
using Mirilix.Windows.Tabs.Measurement;
using Mirilix.Windows.UI.Utilities;
using Mirilix.Windows.View.Input.Measurement;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Windows.Helpers;

namespace Mirilix.Windows.View.Input.Add
{
    using Redline = Mirilix.Framework.Redline;
    public class AddRectangle : SelectRectangle, IAddAnnotation
    {
        /// <summary>
        /// Amount added to or taken from Rotation on each '.' or ',' key release.
        /// </summary>
        readonly private float ROTATION_INCREMENT = 5f;
        /// <summary>
        /// Amount added to the width or height on each bracket key release.
        /// </summary>
        readonly private float LENGTH_INCREMENT = 5f;
        /// <summary>
        /// pAllowRotation enables both the key handling in KeyUp and the vertex-based preview in
        /// Paint.
        /// </summary>
        public AddRectangle(InputManager pInputManager, UnitsManager pUnitsManager, BatchAnnotationManager pBatchAnnotationManager, string pKey, bool pAllowRotation = false)
            : base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey, false, pAllowRotation)
        {
            OnSelectRectangle += new SelectRectangle.SelectRectangleHandler(AddRectangle_OnSelectRectangle);
        }

        public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
        {
            return (pDocSecurityFlags != null && pDocSecurityFlags.CanComment);
        }

        public override String Message
        {
            get { return CoreLoc.Translated.StrAddRectangleMsg; }
        }

        public override bool IsMarkupIn3DContent(BBRectangleF pBBox)
        {
            return true;
        }

        public override bool IsMarkup
        {
            get { return true; }
        }

        public override Cursor Cursor
        {
            get { return CursorManager.Rectangle; }
        }

        public override bool SupportSnapToGrid => true;
        public override bool SupportSnapToContent => true;

        private void AddRectangle_OnSelectRectangle(BBRectangleF pRectangle, bool pRightToLeft)
        {
            CreateRectangle(pRectangle, this.Rotation);
        }

        public override bool AllowAnnotationSelection
        {
            get { return false; }
        }
        /// <summary>
        /// Grows only one side, starting from the current rectangle; for example, 100×50 with
        /// pWidth true becomes 105×50. There is no matching shrink.
        /// </summary>
        private void IncrementDimension(bool pWidth)
        {
            BBRectangleF rect = GetRectangle();
            if (pWidth)
            {
                this.Dimensions = new BBSizeF(rect.Width + LENGTH_INCREMENT, rect.Height);
            }
            else
            {
                this.Dimensions = new BBSizeF(rect.Width, rect.Height + LENGTH_INCREMENT);
            }
        }

        /// <summary>
        /// Keys work only when rotation is allowed: '.' and ',' rotate by ±5, '[' widens, ']'
        /// heightens and Space toggles CenterMode. Any other key still triggers the invalidate and
        /// cursor move below.
        /// </summary>
        public override void KeyUp(KeyEventArgs e)
        {
            if (AllowRotation)
            {
                // The area is captured before the change, so the union repaints both the old
                // outline and the new one.
                BBRectangle oldRect = InvalidRectangle;
                switch (e.KeyCode)
                {
                    case Keys.OemPeriod:
                        this.Rotation += ROTATION_INCREMENT;
                        break;
                    case Keys.Oemcomma:
                        this.Rotation -= ROTATION_INCREMENT;
                        break;
                    case Keys.OemOpenBrackets:
                        IncrementDimension(true);
                        break;
                    case Keys.OemCloseBrackets:
                        IncrementDimension(false);
                        break;
                    case Keys.Space:
                        this.CenterMode = !this.CenterMode;
                        break;
                }

                BBRectangle newRect = BBRectangle.Union(oldRect, InvalidRectangle);
                this.ActiveDocumentCanvas.Invalidate(newRect.ToGDI());
                // The cursor is moved to the new lower-right point so the dragged corner stays
                // under it, and the next mouse move is then skipped.
                SketchToScaleUtil.MoveCursorToCanvasPt(ActiveDocumentCanvas, LowerRightPoint);
                SkipNextMouseMove();
            }
        }
        protected virtual void CreateRectangle(BBRectangleF pRect, float pRotation)
        {
            DocumentCanvas canvas = ActiveDocumentCanvas;
            DocumentContext context = canvas.DocumentContext;
            // Without a document context there is no page, so nothing is created.
            if (context == null)
                return;

            AnnotationSquare anno = (context.ActivePage.Annotations.Add(AnnotationTypeEnu.Square, TempAnnotation as AnnotationSquare)) as AnnotationSquare;
            // The screen rectangle is converted to PDF space before snapping, so the stored bounds
            // are snapped PDF coordinates.
            anno.RectangleF = UnitsManager.GetSnapRectanglePDF(canvas, canvas.ScreenToPDF(pRect), true, true, true);
            // A zero rotation leaves the annotation's own Rotation untouched rather than setting
            // it to zero.
            if (pRotation != 0)
            {
                anno.Rotation = pRotation;
            }
            anno.Rebuild();

            if (Revu.Application.DynamicDefault)
                Revu.Application.DefaultsManager.SetDefaultAnnotation(anno);
            // The new rectangle is made active in both branches; outside sticky mode input also
            // returns to the default interaction, while in sticky mode the view is refreshed and
            // this interaction stays.
            if (!InputManager.StickyInterractionMode)
            {
                context.ActiveAnnotation = anno;
                InputManager.SetDefaultInteraction(false);
            }
            else
            {
                context.ActiveAnnotation = anno;
                Redline.Core.DoViewRefresh(context.Document);
            }
            AnalyticsHelpers.TrackLineStyle(Revu.Application.LineSetManager.MatchStyleItem2(anno), anno, "AddMarkupWithLineStyle");
        }

        public override void Paint(DocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
        {
            UnitsManager.DrawSnapContentWidget(pDocumentCanvas, pGraphics);

            // The preview is drawn only while a rectangle is being dragged.
            if (m_bGettingRectangle)
            {
                BBColor color = BBColor.Red;
                AnnotationSquare square = TempAnnotation as AnnotationSquare;
                if (square != null)
                    color = square.Color;

                IPDFPen pen = pGraphics.CreatePen(color, 1.0f);
                if (!AllowRotation)
                {
                    BBRectangleF rectangle = GetRectangle();
                    // Zero sides are drawn as 1 so a flat drag still shows; for example, 0×20 is
                    // drawn as 1×20.
                    if (rectangle.Width == 0)
                        rectangle.Width = 1;
                    if (rectangle.Height == 0)
                        rectangle.Height = 1;

                    pGraphics.DrawRectangle(pen, rectangle);
                }
                else
                {
                    BBPointF[] verts = Vertices;
                    // Starting from the last vertex makes the loop draw edges 3→0, 0→1, 1→2 and
                    // 2→3, which closes the outline.
                    BBPointF pLastPt = verts[3];
                    foreach (BBPointF pt in verts)
                    {
                        pGraphics.DrawLine(pen, pLastPt, pt);
                        pLastPt = pt;
                    }
                }

                // The pen created for this paint is disposed before returning.
                pen.Dispose();
            }
        }

        public virtual void BuildTempAnnotation()
        {
            // A Square is created on the scratch page without a template, and rebuilt, only when
            // CheckCleanTempAnnotation returns true.
            if (CheckCleanTempAnnotation<AnnotationSquare>())
            {
                TempAnnotation = TempPage.Annotations.Add(AnnotationTypeEnu.Square, null);
                TempAnnotation.Rebuild();
            }
        }

        public bool ShowTempAnnotationInProperties => true;
    }
}
