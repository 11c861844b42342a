/*
 * Zero is Deny, so an unset field of this type denies rather than taking Default.
 */
namespace Mirilix.Studio.Client.SDK.Data
{
	public enum PermissionSetting
	{
		Default = -1,//Inherit
		Deny = 0,
		Allow = 1
	}
}
