/*
 * Carries the caller's user token and the public project ID for a project folder permissions
 * lookup.
 */
namespace Mirilix.Studio.Data
{
	public class GetProjectFolderPermissionsRequest
	{
		public string UserToken { get; set; }
		public string PublicProjectID { get; set; }
	}
}
