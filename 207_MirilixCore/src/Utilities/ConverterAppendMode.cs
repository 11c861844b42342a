/*
 * Overwrite is 0, so a default-initialized value means Overwrite.
 */
namespace Mirilix.Core.Utilities
{
	public enum ConverterAppendMode
	{
		Overwrite = 0,
		Append = 1,
		Prepend = 2,
	}
}
