/*
 * A toolbar component for count style that sets up the base with the source, edit path and
 * tooltip. It keeps the style path, color path and transaction manager for the code that consumes
 * the component.
 */
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    public class CountStyleDynamicPropertiesToolbarComponent : BaseDynamicPropertiesToolbarComponent
    {
        public CountStyleDynamicPropertiesToolbarComponent(object sourceObject, string stylePath, string colorPath, string canEditPath, string tooltipText, ITransactionManager transactionManager)
            : base(sourceObject, canEditPath: canEditPath, tooltipText: tooltipText)
        {
            // All three values are stored unchanged, with no validation or null checks.
            StylePath = stylePath;
            ColorPath = colorPath;
            TransactionManager = transactionManager;
        }

        public string StylePath { get; }
        public string ColorPath { get; }
        public ITransactionManager TransactionManager { get; }
    }
}
