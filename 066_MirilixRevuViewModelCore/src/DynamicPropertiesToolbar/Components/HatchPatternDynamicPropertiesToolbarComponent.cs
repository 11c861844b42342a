/*
 * A hatch-pattern toolbar component, shown with the localized StrHatchPattern tooltip. Besides the
 * base binding, it keeps color and scale paths and the transaction manager.
 */
using Mirilix.Core.Localization;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    public class HatchPatternDynamicPropertiesToolbarComponent : BaseDynamicPropertiesToolbarComponent
    {
        public HatchPatternDynamicPropertiesToolbarComponent(object sourceObject, string bindingPath, string canEditPath, string colorPath, string scalePath,
            ITransactionManager transactionManager) 
            : base(sourceObject, bindingPath, canEditPath, tooltipText: CoreLoc.Translated.StrHatchPattern)
        {
            // All three are stored as given, with no checks, for the code that builds the hatch
            // editor.
            ColorPath = colorPath;
            ScalePath = scalePath;
            TransactionManager = transactionManager;
        }

        public string ColorPath { get; }
        public string ScalePath { get; }
        public ITransactionManager TransactionManager { get; }
    }
}
