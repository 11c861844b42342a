/*
 * Abstract base for a markup action: a subclass says which annotation markups it handles, runs its
 * action on a document canvas, and may add a tooltip and paint itself.
 */
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Graphics;
using DradeZa.Annotations;
using DradeZa.PDFGraphics.Rendering;

namespace Mirilix.Core.Application
{
    public abstract class AMarkupButton
    {
        public abstract bool IsSupported(AnnotationMarkup pAnnMarkup);

        public abstract void Execute(IDocumentCanvasCore pDocumentCanvas, AnnotationMarkup pAnnMarkup);

        /// <summary>
        /// The base gives no tooltip text, and a subclass overrides this method to supply one.
        /// </summary>
        public virtual string GetToolTip(AnnotationMarkup pAnnMarkup)
        {
            return null;
        }

        public virtual void Paint(APDFGraphics pGraphics, BBRectangleF pBoundingBox)
        {
        }
    }
}
