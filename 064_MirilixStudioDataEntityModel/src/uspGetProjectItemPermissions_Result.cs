/*
 * One result row whose three columns are all nullable ints, so any can be null.
 */
namespace Mirilix.Studio.Data.EntityModel
{
	public partial class uspGetProjectItemPermissions_Result
	{
		public int? projectitemid { get; set; }
		public int? parentfolderid { get; set; }
		public int? finalPerm { get; set; }
	}
}
