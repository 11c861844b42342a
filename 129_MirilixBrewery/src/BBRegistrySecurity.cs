using System.Security.AccessControl;

namespace Mirilix.Brewery;

/// <summary>
/// A Mirilix wrapper class for the Microsoft Win32 RegistrySecurity class.
///</summary>
//SB-711, RegistrySecurity inherits NetworkObjectSecurity and NetworkSecurity, which are not supported in .NET Core 2.0,
//so the right solution is abstracting the registry security with an abstraction class.
public class BBRegistrySecurity : IBBRegistrySecurity
{
    /// <summary>
    /// Initiate a BBRegistrySecurity instance.
    /// </summary>
    /// <param name="registrySecurity">A RegistrySecurity instance.</param>
    public BBRegistrySecurity(RegistrySecurity registrySecurity)
    {
        // Stored as given. BBRegistryKey passes this instance to CreateSubKey and
        // SetAccessControl.
        RegistrySecurityInstance = registrySecurity;
    }

    /// <summary>
    /// The RegistrySecurity instance encapsulated.
    /// </summary>
    public RegistrySecurity RegistrySecurityInstance { get; private set; }
}
