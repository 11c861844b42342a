/*
 * Configures the shared base flipper for vertical mirroring; it matches the horizontal flipper
 * except for these two overrides.
 */
using Mirilix.Core.Application.Annotations;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Localization;
using DradeZa.Annotations;

namespace Mirilix.Core.Application {
    public class AnnotationFlipperVertical : AAnnotationFlipper {

        /// <summary>
        /// Both dependencies pass unchanged to the base constructor; this class keeps no state of
        /// its own.
        /// </summary>
        public AnnotationFlipperVertical(IDocumentContextCore pDocumentContext, IBatchAnnotationManager pBatchAnnotationManager) :
            base(pDocumentContext, pBatchAnnotationManager) {
        }

        public override AnnotationMarkup.MirrorModeEnum MirrorModeEnum => AnnotationMarkup.MirrorModeEnum.Vertical;
        public override string TransactionText => CoreLoc.Translated.StrFeatureFlipVertical;
    }
}
