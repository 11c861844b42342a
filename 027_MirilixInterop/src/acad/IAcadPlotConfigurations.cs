/*
 * Declares the dual COM collection interface for plot configurations: indexable through Item,
 * enumerable through foreach, and extended through Add.
 */
namespace Mirilix.Interop.acad {
    using System;
    using System.Runtime.InteropServices;
    using System.Reflection;
    using System.Collections;

	[ComImport]
	[Guid("6F5C4479-94B4-4ED6-B7B0-6D17841BA198")]
	[TypeLibType((short)4160)]
	[DefaultMember("Item")]
	public interface IAcadPlotConfigurations : IAcadObject, IEnumerable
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

		[DispId(1141)]
		[TypeLibFunc((short)64)]
		void Erase();

		[DispId(0)]
		AcadPlotConfiguration Item(object Index);

		[DispId(-4)]
		[TypeLibFunc((short)65)]
		IEnumerator GetEnumerator();

		/// <summary>
		/// ModelType is passed as a VARIANT, so the server alone interprets the value it receives.
		/// </summary>
		[DispId(2)]
		AcadPlotConfiguration Add(string Name, object ModelType);
    }
}
