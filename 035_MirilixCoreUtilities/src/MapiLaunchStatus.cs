// Written for the build: MapiLaunchStatus stands nowhere in the tree (Mirilix.MAPI.Launcher32/64.exe,
// whose exit codes it names, is not in the tree). EmailAttachment.GetAddresses (beside it) reads only
// Done, the launcher's exit code when the addresses were written to the output file. Its value is
// the one the older copy of the same method (194's Mirilix.Utilities.EmailAttachment.GetAddresses)
// checks as a plain number: "Only exit code 1 means addresses were picked".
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
