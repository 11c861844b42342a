/*
 * Lists the installer's phases, from loading through setup and progress to success, failure or
 * cancellation.
 */
namespace Mirilix.Studio.Installer.CustomBA.Model
{
    public enum InstallerState
    {
        Loading,
        InstallSetup,
        UninstallSetup,
        Installing,
        InstallSuccessful,
        Uninstalling,
        UninstallSuccessful,
        Failed,
        Canceled
    }
}
