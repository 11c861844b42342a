// Stand-in for the office suite's API (office.dll, Microsoft.Office.Core): a document's custom properties, as the
// office programs hand them out (Workbook.CustomDocumentProperties), with the API's property type values.
using System.Collections;

namespace Microsoft.Office.Core
{
	public interface DocumentProperties : IEnumerable
	{
		int Count { get; }
		DocumentProperty Add(string Name, bool LinkToContent, object Type, object Value, object LinkSource);
	}

	public interface DocumentProperty
	{
		string Name { get; set; }
		object Value { get; set; }
		void Delete();
	}

	public enum MsoDocProperties
	{
		msoPropertyTypeNumber = 1,
		msoPropertyTypeBoolean = 2,
		msoPropertyTypeDate = 3,
		msoPropertyTypeString = 4,
		msoPropertyTypeFloat = 5
	}
}
