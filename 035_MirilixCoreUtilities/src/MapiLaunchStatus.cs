// The exit codes of Mirilix.MAPI.Launcher32/64.exe. EmailAttachment.GetAddresses (beside it) reads only Done,
// the launcher's exit code when the addresses were written to the output file: "Only exit code 1 means
// addresses were picked".
namespace Mirilix.Core.Utilities
{
    /// <summary>
    /// Exit codes of the MAPI launcher that reads the address book; any other code is a failure.
    /// </summary>
    public enum MapiLaunchStatus
    {
        Done = 1
    }
}
