/*
 * Holds a RegistrySecurity object behind IBBRegistrySecurity, so BBRegistryKey can unwrap it for
 * registry access-control calls.
 */
using System.Security.AccessControl;


namespace SelviDex
{
    public class BBRegistrySecurity : IBBRegistrySecurity
    {

        public BBRegistrySecurity(RegistrySecurity registrySecurity)
        {
            // The instance is stored as given, with no copy and no null check.
            RegistrySecurityInstance = registrySecurity;
        }

        public RegistrySecurity RegistrySecurityInstance { get;private set; }

    }
}
