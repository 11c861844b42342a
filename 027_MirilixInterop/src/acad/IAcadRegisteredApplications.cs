/*
 * Declares the COM collection interface for registered application entries, offering a count,
 * lookup through Item, Add by name and enumeration.
 */
using System.Collections;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Mirilix.Interop.acad
{
	/// <summary>Represents the methods and properties that define an AcadRegisteredApplications collection.</summary>
	[ComImport, TypeLibType((short)4160), Guid("7D6C6772-C5CD-4633-BCFC-B4A8858A6BCB"), DefaultMember("Item")]
	public interface IAcadRegisteredApplications : IAcadObject, IEnumerable
	{
		string Handle { get; }

		string ObjectName { get; }

		long ObjectID { get; }

		object Application { get; }

		AcadDatabase Database { get; }

		bool HasExtensionDictionary { get; }

		long OwnerID { get; }

		object Document { get; }

		int Count { get; }

		[DispId(1026)]
		void GetXData(string AppName, out object XDataType, out object XDataValue);

		[DispId(1027)]
		void SetXData(object XDataType, object XDataValue);

		[DispId(1028)]
		void Delete();

		[DispId(1033)]
		AcadDictionary GetExtensionDictionary();

		[DispId(1141), TypeLibFunc((short)64)]
		void Erase();

		/// <summary>
		/// DispId 0 with DefaultMember("Item") makes Item the default member, so late-bound callers
		/// can index the collection directly.
		/// </summary>
		[DispId(0)]
		AcadRegisteredApplication Item(object Index);

		[DispId(2)]
		AcadRegisteredApplication Add(string Name);

		/// <summary>
		/// The new modifier gives GetEnumerator its own slot here, and DispId -4 is the standard
		/// COM enumerator id used by foreach.
		/// </summary>
		[DispId(-4), TypeLibFunc((short)65)]
		new IEnumerator GetEnumerator();
	}
}
