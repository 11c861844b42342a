namespace Mirilix.Windows.Support
{
    /// <summary>
    /// The main program's signature manager: the program makes one at its start and hands it out through
    /// <c>Revu.SignatureManager</c>.
    /// </summary>
    public class SignatureManager
    {
    }
}
