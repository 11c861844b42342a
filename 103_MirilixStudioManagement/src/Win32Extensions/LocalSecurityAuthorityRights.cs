/*
 * Holds Windows logon-right and privilege names as string constants, in the string form that
 * LocalSecurityAuthorityController passes to the LSA account-right calls.
 */
namespace Mirilix.Studio.Management.Win32Extensions
{
	/// <summary>
	/// Represents the privilege rights available for users.
	/// </summary>
	public class LocalSecurityAuthorityRights
	{
		public const string LogonAsService = "SeServiceLogonRight";

		public const string LogonAsBatchJob = "SeBatchLogonRight";

		public const string InteractiveLogon = "SeInteractiveLogonRight";

		public const string NetworkLogon = "SeNetworkLogonRight";

		/// <summary>
		/// This name is a privilege, not a logon right like those above.
		/// </summary>
		public const string GenerateSecurityAudits = "SeAuditPrivilege";
	}
}
