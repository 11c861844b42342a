/*
 * Edits a list of options by index, with clear and rebuild calls and an option count; adding and
 * deleting report success as bool.
 */
namespace Mirilix.Core.XFA.DOMLayout.Interfaces
{
	public interface IXFAItemCollection
	{
		void ClearOptions();
		bool AddOption(string pOption, string pExport, int pIndex);
		bool DeleteOption(int pIndex);
		void Rebuild();

		int OptionCount { get; }
	}
}
