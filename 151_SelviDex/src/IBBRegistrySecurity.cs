using System.Security.AccessControl;
using Microsoft.Win32;

namespace SelviDex
{
    // Summary:
    //     Represents the Windows security access control and audit rules to apply to a
    //     registry object.
    public interface IBBRegistrySecurity
    {
        /// <summary>
        /// Exposes the wrapped RegistrySecurity that the registry key members accept.
        /// </summary>
        RegistrySecurity RegistrySecurityInstance { get; }

    }
}
