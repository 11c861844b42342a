/*
 * Builds a new mirroring helper for the requested flip direction on each call, bound to the given
 * document context and batch manager.
 */
using Mirilix.Core.Application.Annotations;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Extensions;
using DradeZa.Annotations;

namespace Mirilix.Core.Application
{
    public class AnnotationFlipperFactory
    {
        public AAnnotationFlipper CreateFlipper(IDocumentContextCore pDocumentContext, IBatchAnnotationManager pBatchAnnotationManager, AnnotationMarkup.MirrorModeEnum pMirrorEnum)
        {
            switch (pMirrorEnum)
            {
                case AnnotationMarkup.MirrorModeEnum.Horizontal:

                    return new AnnotationFlipperHorizontal(pDocumentContext, pBatchAnnotationManager);

                case AnnotationMarkup.MirrorModeEnum.Vertical:

                    return new AnnotationFlipperVertical(pDocumentContext, pBatchAnnotationManager);
            }

            // Any mode other than Horizontal ends here or in the Vertical case, so unlisted modes
            // get a vertical flipper.
            return new AnnotationFlipperVertical(pDocumentContext, pBatchAnnotationManager);
        }
    }
}
