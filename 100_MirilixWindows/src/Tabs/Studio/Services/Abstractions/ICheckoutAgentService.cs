/*
 * Checkout step contract of two parameterless void calls, so no target file is passed in.
 */
namespace Mirilix.Windows.Tabs.Studio.Services.Abstractions
{
    public interface ICheckoutAgentService
    {
        void Prepare();

        void UpdateActiveDocument();
    }
}
