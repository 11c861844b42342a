using System.Collections.Generic;
using System.Threading.Tasks;
using DradeZa;
using DradeZa.Annotations;
using Mirilix.Revu.Model.Core.Interfaces;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels;

namespace Mirilix.Windows.Tabs.Measurement
{
    /// <summary>
    /// Scale checks for markups that arrive by pasting.
    /// </summary>
    public static class CheckScaleHelpers
    {
        /// <summary>
        /// Pasted measurements keep their values only under a scale: when one of them (counts
        /// aside) lies outside the viewports of its page, the page's scale is checked and asked for
        /// if missing. False when the user declines; true when nothing needed asking.
        /// </summary>
        public static async Task<bool> CheckScaleOnPastedMeasurements(Page pPage, List<Annotation> pPastedAnnotations,
            IDocumentContextModel pDocumentContextModel, IScaleSource pScaleSource, InputManager pInputManager)
        {
            if (pPastedAnnotations == null)
            {
                return true;
            }

            foreach (Annotation annotation in pPastedAnnotations)
            {
                if (annotation is AnnotationMarkup markup && markup.IsMeasure && !(annotation is AnnotationMeasureCount) &&
                    markup.GetAnnotationViewPort() == null)
                {
                    return await ScaleCheckerFactory.CreateLimitedPagesWithoutViewportCheck(pDocumentContextModel, pScaleSource, true, pInputManager)
                        .CheckScale(false, false);
                }
            }
            return true;
        }
    }
}
