/*
 * Credential types run from 0 to 9 with Default at 6, so an unset value is StudioCredentialsOnly;
 * identity providers run from 0 to 6.
 */
namespace Mirilix.Studio.Client.SDK
{
	public enum StudioCredentialType
	{
		StudioCredentialsOnly,
		ActiveDirectoryCredentialsOnly,
		GoogleOpenId,
		Adfs,
		Mirilix,
		AzureOpenIdV1,
		Default,
		LegacyUnifiedCredentials,
		OpenId,
		ApiKey
	}
	public enum IdentityProvider
	{
		Studio,
		ADFS,
		OpenID,
		LDAP,
		AdfsAndLdap,
		Mirilix,
		AzureV1
	}
}
