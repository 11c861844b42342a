/*
 * Undo-checkout step contract of two parameterless void calls, UndoCheckout and
 * UpdateActiveDocument.
 */
namespace Mirilix.Windows.Tabs.Studio.Services.Abstractions
{
    public interface IUndoCheckoutAgentService
    {
        void UndoCheckout();
        void UpdateActiveDocument();
    }
}
