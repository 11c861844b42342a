/*
 * One result row with the same shape as the project permission result: two nullable ints.
 */
namespace Mirilix.Studio.Data.EntityModel
{
	public partial class uspGetUserSessionPermissions_Result
	{
		public int? PermissionType { get; set; }
		public int? Allow { get; set; }
	}
}
