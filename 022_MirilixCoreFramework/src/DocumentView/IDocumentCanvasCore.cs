/*
 * Declares the drawing surface that a document context works with. It converts points and
 * rectangles between PDF and screen space in both directions, repaints, sets up graphics for
 * drawing rotated annotations, and exposes its size, owning context and a progress id. Holders
 * must dispose it.
 */
#region Using Directives

using System;
using Mirilix.Core.Graphics;
using DradeZa.Annotations;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using Mirilix.Core.Framework.View.Input;
using DradeZa.Actions;
using DradeZa;
using Mirilix.Core.Framework.Support.Annotations;

#endregion

namespace Mirilix.Core.Framework.DocumentView
{
    public interface IDocumentCanvasCore : IDisposable
    {
        BBRectangleF GetPDFPageViewRectangleNoOffset();

        BBRectangleF PDFToScreen(BBRectangleF pdfRect);

        BBPointF PDFToScreen(BBPointF pdfPoint);

        BBPointF ScreenToPDF(BBPointF screenPoint);

        BBRectangleF ScreenToPDF(BBRectangleF screenRect);

        void Repaint();

		void SetupGraphicsForAnnotationRotation(APDFGraphics graphics, AnnotationMarkup annotation);

        void SetupGraphicsForAnnotationRotation(APDFGraphics graphics, AnnotationMarkup annotation, ControlPoint anchorPoint, float scaleX, float scaleY, bool includePageRotation);


		IDocumentContextCore DocumentContext { get; }
        /// <summary>
        /// PagePosition records this width and height as its display size. For a Custom zoom it
        /// compares against it again in Equals, rescaling the stored offset when the size has
        /// changed.
        /// </summary>
        BBSize Size { get; }

        int ProgressID { get; }
    }
}
