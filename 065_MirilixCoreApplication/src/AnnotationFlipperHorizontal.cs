/*
 * Configures the shared base flipper for horizontal mirroring, adding nothing but a mirror mode
 * and a localized label.
 */
using Mirilix.Core.Application.Annotations;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Localization;
using DradeZa.Annotations;

namespace Mirilix.Core.Application {
    public class AnnotationFlipperHorizontal : AAnnotationFlipper {

        public AnnotationFlipperHorizontal(IDocumentContextCore pDocumentContext, IBatchAnnotationManager pBatchAnnotationManager) :
            base(pDocumentContext, pBatchAnnotationManager) {
        }

        public override AnnotationMarkup.MirrorModeEnum MirrorModeEnum => AnnotationMarkup.MirrorModeEnum.Horizontal;
        /// <summary>
        /// Expression-bodied, so the translated text is fetched on every read and follows the
        /// current localization.
        /// </summary>
        public override string TransactionText => CoreLoc.Translated.StrFeatureFlipHorizontal;
    }
}
