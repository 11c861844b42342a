using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    /// <summary>
    /// Opacity spinner. The bound value is a fraction from 0 to 1 in steps of 0.05; the control
    /// shows it as whole percent.
    /// </summary>
    public class OpacityDynamicPropertiesToolbarComponent : NumUpDownDynamicPropertiesToolbarComponent
    {
        public OpacityDynamicPropertiesToolbarComponent(object sourceObject, string bindingPath, string canEditPath, string tooltipText, ITransactionManager transactionManager)
            : base(sourceObject, bindingPath, canEditPath, tooltipText, 0m, 1m, 0.05, false, 0, transactionManager)
        {
        }
    }
}
