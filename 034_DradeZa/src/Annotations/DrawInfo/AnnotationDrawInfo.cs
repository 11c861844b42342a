/*
 * Copies an annotation's drawing flags and rectangle when constructed, then draws the annotation
 * through an IAnnotationRenderer. Draw opens a graphics state, works out dimming from preferences
 * and the draw params' dim info, positions the graphics with InitGraphics, hands the drawing to
 * the renderer and then calls the overridable DrawBorder, closing the graphics state in a finally
 * block. InitGraphics either clips to the rectangle and applies the renderer's matrix or
 * translates to the rectangle's origin, then cancels zoom for NoZoom and applies page rotation for
 * NoRotate. After each render Rect is replaced by the renderer's rectangle.
 */
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFTypes.Extended;
using System.Threading;
using Mirilix.Core.PDF;

using System.Linq;

namespace DradeZa.Annotations.DrawInfo
{
    public class AnnotationDrawInfo
    {
        public Annotation Annotation { get; }
        public PageDrawInfo PageInfo;
        public BBRectangleF Rect;
        public bool Hidden;
        public IAnnotationRenderer Renderer;
        public string BatchQuery;
        public bool Print;
        public bool CanPrint;
        public bool NoView;
        public bool NoRotate;
        public bool NoZoom;
        public bool HasNormalAppearanceStream;
        // Whether a hidden item is drawn dimmed when the view asks for hidden markups (DrawHiddenDimmed):
        // only items hidden by their own Hidden flag, not those hidden by a layer, reply grouping or 3D view.
        public bool DrawGhost;


        public AnnotationDrawInfo(Annotation annotation, PageDrawInfo pageInfo, IAnnotationRenderer renderer)
        {
            PageInfo = pageInfo;
            Annotation = annotation;

            // The cast gives null for any annotation that is not an AnnotationSquare, so
            // BatchQuery stays null for those.
            AnnotationSquare sqaure = annotation as AnnotationSquare;
            if (sqaure?.BatchQuery != null)
            {
                this.BatchQuery = sqaure?.BatchQuery;
            }
            Rect = annotation.Rect;
            Hidden = annotation.Hidden;
            DrawGhost = annotation.HiddenFlag;
            Print = annotation.Print;
            CanPrint = annotation.CanPrint;
            NoView = annotation.NoView;
            NoRotate = annotation.NoRotate;
            NoZoom = annotation.NoZoom;
            Renderer = renderer;
            // AnnotationDrawInfoWithBorder.DrawBorder draws nothing when this is true.
            HasNormalAppearanceStream = (annotation.AppearanceStreamManager.Normal != null);
        }

        public virtual bool Draw(APDFGraphics g, CancellationToken cancel, BBRectangleF pRectangle, int pRotation, float pScale, float pBaseScale, DrawParams pDrawParams = null, IRenderServicePrioritySync pauseEvent = null)
        {

            bool success = true;
            
            if (pDrawParams == null)
            {
                pDrawParams = new DrawParams();
            }
            else
            {
                // Draw sets Dim, DimValue, DrawText and other fields below, and it writes them to
                // this clone rather than to the caller's object.
                pDrawParams = pDrawParams.Clone();
            }

            try
            {
                g.InitializeGS(pScale);

                // A fraction of 1 turns dimming off, but per-annotation dim info below can turn it
                // back on with its own factor; a dimmed annotation with a fraction of 0 is not
                // rendered at all.
                float MarkupDimFraction = APreferences.Keg.MarkupDimFraction;
                if (MarkupDimFraction == 1)
                {
                    pDrawParams.Dim = false;
                }
                if (pDrawParams.AnnotationDimInfo != null)
                {
                    if (pDrawParams.AnnotationDimInfo.AnnotationIsDimmed(this.Annotation) == true)
                    {
                        pDrawParams.Dim = true;
                        MarkupDimFraction = pDrawParams.AnnotationDimInfo.AnnotationDimFactor(this.Annotation);
                    }
                }

                // Only render if either regular full render, or a dim amount that is not 0 (i.e. no render)
                if (pDrawParams.Dim == false || MarkupDimFraction > 0)
                {

                    //DimValue is a value between 0 and 255. Markup dim factor is a percentage between 0 and 1.
                    pDrawParams.DimValue = (byte)(System.Math.Min(1, System.Math.Max(MarkupDimFraction, 0))*255);

                    pDrawParams.DrawText = (!Annotation.Editing);
                    pDrawParams.UseLineWeights = true;
                    pDrawParams.FirstDraw = false;
                    // AppearanceStreamRender supplies its appearance matrix here, while
                    // NoApStreamRender gives null, which sends InitGraphics to the translation
                    // branch instead.
                    this.InitGraphics(g, this.Renderer.AAMatrix, pRectangle, pRotation, pScale, pBaseScale);
                    success = this.Renderer.Draw(g, cancel, pDrawParams, pauseEvent);
                    // Later border drawing and later calls use the renderer's rectangle; for a
                    // NoApStreamRender with no content this becomes Empty.
                    Rect = Renderer.Rect;
                }

                // This runs even when dimming skipped the render above, so a border can appear
                // without content.
                DrawBorder(g); // Does nothing unless, inherited 
                
            }
            finally
            {
                g.FinalizeGS();
            }




            return success;
        }

        internal void InitGraphics(APDFGraphics g, BBMatrix pFormObjectAAMatrix, BBRectangleF pRectangle, int pRotation, float pScale, float pBaseScale)
        {
            var actualRect = BBRectangleF.Empty;
            // An empty pRectangle means no outer limit, so the whole Rect is used.
            if (!pRectangle.IsEmpty)
            {
                actualRect = BBRectangleF.Intersect(Rect, pRectangle);
            }
            else
            {
                actualRect = Rect;
            }

            if (NoRotate)
            {
                // Page and view rotations add up, e.g. 270 + 180 = 450, and 450 % 360 = 90, so
                // width and height are swapped.
                int pageRotate = (PageInfo.Rotation + pRotation) % 360;
                if (pageRotate == 90 || pageRotate == 270)
                {
                    float temp = actualRect.Width;
                    actualRect.Width = actualRect.Height;
                    actualRect.Height = temp;
                }
            }
            if (pFormObjectAAMatrix != null)
            {
                if (NoZoom)
                {
                    actualRect = new BBRectangleF(actualRect.X, actualRect.Y,
                                                  actualRect.Width, actualRect.Height);
                }


                // The clip is applied before the matrix is multiplied in, so it is taken in the
                // coordinates in effect before the appearance matrix.
                g.IntersectClip(actualRect);
                g.MultiplyTransform(pFormObjectAAMatrix);
            }
            else if (this.Annotation is Annotation3D ||
                     this.Annotation is AnnotationWidget ||
                     this.Annotation is AnnotationHyperlink ||
                     NoZoom)
            {
                // The translation moves the origin to the rectangle's corner, which is why
                // Annotation3DDrawInfo and the border code draw from (0,0).
                g.TranslateTransform(this.Rect.X, this.Rect.Y);
            }


            if (NoZoom)
            {
                // Example: pScale 2 and pBaseScale 1 give ratio 2, and scaling by 0.5 keeps the
                // annotation at base size; with a ratio below 1 nothing is scaled, so it still
                // shrinks when zoomed out.
                float ratio = pScale / pBaseScale;
                if (ratio >= 1)
                {
                    g.ScaleTransform(1 / ratio, 1 / ratio);
                }
            }
            if (NoRotate)
            {
                // Rotating about the origin swings the content out of the rectangle, and the
                // translations below shift it back by the rectangle's width, height or both; a
                // total of 0 needs no shift.
                g.RotateTransform(PageInfo.Rotation + pRotation);
                switch ((PageInfo.Rotation + pRotation) % 360)
                {
                    case 90:
                        g.TranslateTransform(0, -Rect.Height);
                        break;
                    case 180:
                        g.TranslateTransform(-Rect.Width, -Rect.Height);
                        break;
                    case 270:
                        g.TranslateTransform(-Rect.Width, 0);
                        break;
                }
            }
        }

        internal virtual void DrawBorder(APDFGraphics g)
        {

        }
    }
}
