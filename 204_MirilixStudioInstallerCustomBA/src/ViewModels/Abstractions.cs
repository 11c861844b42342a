/*
 * Declares the callback contract for a create-account window (show an error, accept, cancel) and
 * the two authentication modes, SQL and Windows.
 */
namespace Mirilix.Studio.Installer.CustomBA.ViewModels
{
    public interface ICreateAccountWindow
    {
        void ShowError(string message);
        void Accept();
        void Cancel();
    }

    public enum AuthenticationMode
    {
        SQL,
        Windows
    }
}
