/*
 * Pairs a chosen overwrite option with a flag for applying it to all.
 */
using Mirilix.Types.Core.Enums;

namespace Mirilix.Revu.Model.Core.Structs
{
	public struct FileOverwriteDialogResult
	{
		public FileOverwriteEnum OverwriteOption;
		public bool ApplyToAll;
	}
}
