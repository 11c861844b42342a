using System.Runtime.InteropServices;

namespace Mirilix.Interop.acad
{
	/// <summary>Represents the methods and properties that define a RegisteredApplication object.</summary>
	[ComImport, TypeLibType((short)4160), Guid("C50B91F6-35CF-4693-8E2D-2FC1B5B2CDF1")]
	public interface IAcadRegisteredApplication : IAcadObject
	{
		/// <summary>Gets the handle assigned to the COM object by AutoCAD.</summary>
		string Handle { get; }

		/// <summary>Gets the object name.</summary>
		string ObjectName { get; }

		/// <summary>Gets the object ID.</summary>
		long ObjectID { get; }

		/// <summary>Gets a reference to Application object that represents the current instance of the AutoCAD application.</summary>
		object Application { get; }

		/// <summary>Gets a reference to the current drawing file. </summary>
		AcadDatabase Database { get; }

		/// <summary>Gets whether or not the extension dictionary exists.</summary>
		bool HasExtensionDictionary { get; }

		/// <summary>Gets the owner ID.</summary>
		long OwnerID { get; }

		/// <summary>Gets a reference to the associated document.</summary>
		object Document { get; }

		/// <summary>Gets or sets the name of the registered application.</summary>
		string Name { get; set; }

		/// <summary>
		/// Reads the extended data stored under the given application name into arrays of type
		/// codes and values.
		/// </summary>
		[DispId(1026)]
		void GetXData(string AppName, out object XDataType, out object XDataValue);

		[DispId(1027)]
		void SetXData(object XDataType, object XDataValue);

		/// <summary>
		/// Removes this registered application entry from the drawing.
		/// </summary>
		[DispId(1028)]
		void Delete();

		[DispId(1033)]
		AcadDictionary GetExtensionDictionary();

		/// <summary>
		/// Hidden from browsers by the TypeLibFunc flag, and still reachable through dispatch ID
		/// 1141.
		/// </summary>
		[TypeLibFunc((short)64), DispId(1141)]
		void Erase();
	}
}
