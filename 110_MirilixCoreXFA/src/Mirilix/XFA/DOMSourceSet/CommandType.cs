/*
 * Command kinds with fixed values, from Unknown at 0 to Text at 3.
 */
namespace Mirilix.XFA.DOMSourceSet
{
	public enum CommandType
	{
		Unknown = 0,
		StoredProc = 1,
		Table = 2,
		Text = 3,
	}
}
