/*
 * Immutable pair of a column key and a name, both set once in the constructor.
 */
namespace Mirilix.Revu.ViewModel.Core.MarkupColumns
{
	public class ColumnFormulaTermData
	{
		public string ColumnKey { get; }
		public string Name { get; }

		public ColumnFormulaTermData(string pColumnKey, string pName)
		{
			ColumnKey = pColumnKey;
			Name = pName;
		}
	}
}
