using DradeZa.Annotations;
using DradeZa.PDFGraphics.Line;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;

namespace Mirilix.Revu.Model.PDF.Core.DocumentModels.Annotations.LineStyles
{
    public static class ILineStyleableExtension
    {
        public enum CloudOptionsState
        {
            Create,
            Hide,
            Update,
            None,
        }

        /// <summary>
        /// Determines whether cloud-specific options for the given enabledLineStyle should be displayed and the state of those options
        /// </summary>
        /// <param name="pLineStyleable">The object for which the cloud settings state should be determined</param>
        public static CloudOptionsState CloudLineStyleOptionsState(this ILineStyleable pLineStyleable)
        {
            // A CloudIntensity of -1 marks a built-in style as having no cloud, so its options are
            // hidden, the same as for a style that is not built in.
            if (pLineStyleable.LineStyle?.Data is LineStyleBuiltIn lBuiltInLineStyle
                        && lBuiltInLineStyle.CloudIntensity != -1)
            {
                // Options appear only once the style has a cloud; with no options object yet, the
                // caller must create one before it can update.
                return pLineStyleable.LineStyleOptions == null
                    ? CloudOptionsState.Create
                    : CloudOptionsState.Update;
            }

            return CloudOptionsState.Hide;
        }
    }
}
