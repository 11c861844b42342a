/*
 * A numeric up/down component for image mask tolerance. It fixes the range settings of its
 * NumUpDown base and adds a color path.
 */
using Mirilix.Core.Localization;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    public class ImageMaskToleranceDynamicPropertiesToolbarComponent : NumUpDownDynamicPropertiesToolbarComponent
    {
        /// <summary>
        /// The second decimal is the maximum, fixed at 20m, where the line-thickness component
        /// computes its own. The remaining literals, "{0}" and 100, are passed exactly as shown.
        /// </summary>
        public ImageMaskToleranceDynamicPropertiesToolbarComponent(object sourceObject, string bindingPath, string canEditPath, string colorPath, ITransactionManager transactionManager)
            : base(sourceObject, bindingPath, canEditPath, CoreLoc.Translated.StrTolerance, 0m, 20m, 1d, false, 0, transactionManager, "{0}", 100)
        {
            ColorPath = colorPath;
        }

        public string ColorPath { get; }
    }
}
