/*
 * One result row; unlike UserSessionPermission, Allow here is a nullable int, not a bool.
 */
namespace Mirilix.Studio.Data.EntityModel
{
	public partial class uspGetUserProjectPermissions_Result
	{
		public int? PermissionType { get; set; }
		public int? Allow { get; set; }
	}
}
