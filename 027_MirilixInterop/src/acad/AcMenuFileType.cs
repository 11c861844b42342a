/*
 * Menu file form: compiled (0) or source (1).
 */
namespace Mirilix.Interop.acad
{
	public enum AcMenuFileType
	{
		acMenuFileCompiled = 0,
		acMenuFileSource = 1,
	}
}
