/*
 * Describes a color picker for the properties toolbar. Besides the base paths it keeps a separate
 * object for the edit check, the transaction manager, whether transparent may be chosen, and which
 * ColorSourceEnum the color belongs to.
 */
using Mirilix.Revu.Model.Core.Enums;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    public class ColorPickerDynamicPropertiesToolbarComponent : BaseDynamicPropertiesToolbarComponent
    {
        /// <summary>
        /// By default transparent is not offered and the color source is ColorSourceEnum.None. The
        /// fill composite passes true with Opacity, and the font composite passes false with
        /// FontColor.
        /// </summary>
        public ColorPickerDynamicPropertiesToolbarComponent(object sourceObject,
                                                            string bindingPath,
                                                            string canEditPath,
                                                            string tooltipText,
                                                            object canEditSource,
                                                            ITransactionManager transactionManager, 
                                                            bool allowTransparent = false, 
                                                            ColorSourceEnum colorSource = ColorSourceEnum.None) : base(sourceObject, bindingPath, canEditPath, tooltipText)
        {
            CanEditSource = canEditSource;
            TransactionManager = transactionManager;
            AllowTransparent = allowTransparent;
            ColorSource = colorSource;
        }

        public object CanEditSource { get; }
        public ITransactionManager TransactionManager { get; }
        public bool AllowTransparent { get; }
        public ColorSourceEnum ColorSource { get; }
    }
}
