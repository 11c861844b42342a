/*
 * Defines three fixed entitlement name strings as compile-time constants.
 */
namespace Mirilix.Core.Entitlement
{
    public static class EntitlementNames
    {
        public const string None = "None";
        public const string Unpaid = "Unpaid";
        public const string Unassigned = "Unassigned";
    }
}
