/*
 * Declares two COM interfaces through which .NET code calls a table-style object and an underlay
 * entity held by the host application; there is no implementation here, so each call goes through
 * a runtime-callable wrapper to the COM object. Both interfaces are marked ComImport with a fixed
 * GUID and TypeLibType 4160, which is FDispatchable (4096) plus FDual (64). That lets the same
 * object be reached through its vtable or through IDispatch. Inherited members are restated with
 * new, because the CLR builds a ComImport interface's vtable only from the members that interface
 * declares. The declaration order is therefore the binary contract.
 */
namespace Mirilix.Interop.acad
{
	using System;
	using System.Runtime.InteropServices;


	#region 'Mirilix.Interop.acad.IAcadTableStyle2' 
	//====================================================================
	// Interface: Mirilix.Interop.acad.IAcadTableStyle2
	// GUID     : 83F389AA-C21F-49BF-A282-CE61F98E503F
	//====================================================================
	[ComImport()]
	[TypeLibType((short)4160)]
	[Guid("83F389AA-C21F-49BF-A282-CE61F98E503F")]
	public interface IAcadTableStyle2 : IAcadTableStyle, IAcadObject
	{
		#region 'Property Definitions'

		#region 'Handle'

		/// <summary>
		/// Members map to vtable slots in declaration order. Inserting, removing or reordering any
		/// member shifts every later slot, and early-bound calls then run the wrong native method
		/// while still compiling cleanly.
		/// </summary>
		new string Handle
		{
			get;
		} //end of Property IAcadTableStyle2::Handle


		#endregion 'Of Property Handle'

		#region 'ObjectName'

		new string ObjectName
		{
			get;
		} //end of Property IAcadTableStyle2::ObjectName


		#endregion 'Of Property ObjectName'

		#region 'ObjectID'

		/// <summary>
		/// ObjectID returns a 64-bit id and ObjectID32 below returns a 32-bit id. Each owns its own
		/// slot, so both have to stay declared even if callers read only one of them.
		/// </summary>
		new	 Int64 ObjectID
		{
			get;
		} //end of Property IAcadTableStyle2::ObjectID


		#endregion 'Of Property ObjectID'

		#region 'Application'

		new object Application
		{
			get;
		} //end of Property IAcadTableStyle2::Application


		#endregion 'Of Property Application'

		#region 'Database'

		/// <summary>
		/// Returns the typed AcadDatabase wrapper, while Application and Document around it come
		/// back as plain object. Callers must cast those two before using them.
		/// </summary>
		new AcadDatabase Database
		{
			get;
		} //end of Property IAcadTableStyle2::Database


		#endregion 'Of Property Database'

		#region 'HasExtensionDictionary'

		new bool HasExtensionDictionary
		{
			get;
		} //end of Property IAcadTableStyle2::HasExtensionDictionary


		#endregion 'Of Property HasExtensionDictionary'

		#region 'OwnerID'

		new	 Int64 OwnerID
		{
			get;
		} //end of Property IAcadTableStyle2::OwnerID


		#endregion 'Of Property OwnerID'

		#region 'Document'

		new object Document
		{
			get;
		} //end of Property IAcadTableStyle2::Document


		#endregion 'Of Property Document'

		#region 'ObjectID32'

		new Int32 ObjectID32
		{
			get;
		} //end of Property IAcadTableStyle2::ObjectID32


		#endregion 'Of Property ObjectID32'

		#region 'OwnerID32'

		new Int32 OwnerID32
		{
			get;
		} //end of Property IAcadTableStyle2::OwnerID32


		#endregion 'Of Property OwnerID32'

		#region 'Name'

		/// <summary>
		/// A read-write property uses two consecutive slots, getter first and setter second.
		/// Dropping the set accessor would move every later member up by one slot.
		/// </summary>
		new string Name
		{
			get;
			set;
		} //end of Property IAcadTableStyle2::Name


		#endregion 'Of Property Name'

		#region 'Description'

		new string Description
		{
			get;
			set;
		} //end of Property IAcadTableStyle2::Description


		#endregion 'Of Property Description'

		#region 'BitFlags'

		/// <summary>
		/// Exposed as a raw int with no enum, so the managed side does no checking and passes any
		/// value straight through to COM.
		/// </summary>
		new int BitFlags
		{
			get;
			set;
		} //end of Property IAcadTableStyle2::BitFlags


		#endregion 'Of Property BitFlags'

		#region 'FlowDirection'

		/// <summary>
		/// An enum property crosses the boundary as its underlying integer, so a value outside
		/// AcTableDirection's named members is not rejected here.
		/// </summary>
		new AcTableDirection FlowDirection
		{
			get;
			set;
		} //end of Property IAcadTableStyle2::FlowDirection


		#endregion 'Of Property FlowDirection'

		#region 'HorzCellMargin'

		new double HorzCellMargin
		{
			get;
			set;
		} //end of Property IAcadTableStyle2::HorzCellMargin


		#endregion 'Of Property HorzCellMargin'

		#region 'VertCellMargin'

		new double VertCellMargin
		{
			get;
			set;
		} //end of Property IAcadTableStyle2::VertCellMargin


		#endregion 'Of Property VertCellMargin'

		#region 'TitleSuppressed'

		new bool TitleSuppressed
		{
			get;
			set;
		} //end of Property IAcadTableStyle2::TitleSuppressed


		#endregion 'Of Property TitleSuppressed'

		#region 'HeaderSuppressed'

		new bool HeaderSuppressed
		{
			get;
			set;
		} //end of Property IAcadTableStyle2::HeaderSuppressed


		#endregion 'Of Property HeaderSuppressed'

		#region 'NumCellStyles'

		/// <summary>
		/// Read-only, so it takes a single slot. To change the count, use CreateCellStyle and
		/// DeleteCellStyle rather than a setter.
		/// </summary>
		new int NumCellStyles
		{
			get;
		} //end of Property IAcadTableStyle2::NumCellStyles


		#endregion 'Of Property NumCellStyles'

		#region 'TemplateId'

		/// <summary>
		/// This setter takes only the id. SetTemplateId further down also takes an
		/// AcMergeCellStyleOption, so call that method when the merge behaviour matters.
		/// </summary>
		new Int64 TemplateId
		{
			get;
			set;
		} //end of Property IAcadTableStyle2::TemplateId


		#endregion 'Of Property TemplateId'

		#region 'TemplateId32'

		new Int32 TemplateId32
		{
			get;
			set;
		} //end of Property IAcadTableStyle2::TemplateId32


		#endregion 'Of Property TemplateId32'


		#endregion 'Property Definitions'

		#region 'Method Definitions'

		#region 'GetXData'

		/// <summary>
		/// Both results come back as object out values, that is, VARIANTs. Their runtime shape is
		/// set by the COM side, so the caller has to inspect and cast them.
		/// </summary>
		[DispId(0X402)]
		void GetXData(string AppName, out object XDataType, out object XDataValue);
		#endregion 'of Method GetXData'

		#region 'SetXData'

		[DispId(0X403)]
		void SetXData(object XDataType, object XDataValue);
		#endregion 'of Method SetXData'

		#region 'Delete'

		[DispId(0X404)]
		new void Delete();
		#endregion 'of Method Delete'

		#region 'GetExtensionDictionary'

		[DispId(0x409)]
		new AcadDictionary GetExtensionDictionary();
		#endregion 'of Method GetExtensionDictionary'

		#region 'Erase'

		/// <summary>
		/// TypeLibFunc 64 is FHidden, which hides the member from type-library browsers but leaves
		/// it callable. The DispId is written in decimal here while its neighbours use hex; that
		/// does not change the id.
		/// </summary>
		[DispId(1141)]
		[TypeLibFunc((short)64)]
		new void Erase();
		#endregion 'of Method Erase'

		#region 'GetTextStyle'

		/// <summary>
		/// The row-based getters take a single AcRowType, but the matching setters take a plain int
		/// named rowTypes. Callers must cast the enum value to int when setting.
		/// </summary>
		[DispId(0x9)]
		string GetTextStyle(AcRowType rowType);
		#endregion 'of Method GetTextStyle'

		#region 'SetTextStyle'

		[DispId(0xa)]
		void SetTextStyle(int rowTypes, string bstrName);
		#endregion 'of Method SetTextStyle'

		#region 'GetTextHeight'

		[DispId(0xb)]
		double GetTextHeight(AcRowType rowType);
		#endregion 'of Method GetTextHeight'

		#region 'SetTextHeight'

		[DispId(0xc)]
		void SetTextHeight(int rowTypes, double TextHeight);
		#endregion 'of Method SetTextHeight'

		#region 'GetAlignment'

		[DispId(0xd)]
		AcCellAlignment GetAlignment(AcRowType rowType);
		#endregion 'of Method GetAlignment'

		#region 'SetAlignment'

		[DispId(0xe)]
		void SetAlignment(int rowTypes, AcCellAlignment cellAlignment);
		#endregion 'of Method SetAlignment'

		#region 'GetColor'

		[DispId(0xf)]
		AcadAcCmColor GetColor(AcRowType rowType);
		#endregion 'of Method GetColor'

		#region 'SetColor'

		[DispId(0x10)]
		void SetColor(int rowTypes, AcadAcCmColor pColor);
		#endregion 'of Method SetColor'

		#region 'GetBackgroundColor'

		[DispId(0x11)]
		AcadAcCmColor GetBackgroundColor(AcRowType rowType);
		#endregion 'of Method GetBackgroundColor'

		#region 'SetBackgroundColor'

		[DispId(0x12)]
		void SetBackgroundColor(int rowTypes, AcadAcCmColor pColor);
		#endregion 'of Method SetBackgroundColor'

		#region 'GetBackgroundColorNone'

		[DispId(0x13)]
		bool GetBackgroundColorNone(AcRowType rowType);
		#endregion 'of Method GetBackgroundColorNone'

		#region 'SetBackgroundColorNone'

		/// <summary>
		/// bValue is passed by ref, so callers must supply a bool variable rather than a literal.
		/// SetGridVisibility takes its bool by value instead.
		/// </summary>
		[DispId(20)]
		void SetBackgroundColorNone(int rowTypes, ref bool bValue);
		#endregion 'of Method SetBackgroundColorNone'

		#region 'GetGridLineWeight'

		/// <summary>
		/// Grid queries are keyed twice, by grid line type and by row type. The setters below take
		/// both keys as plain ints.
		/// </summary>
		[DispId(0x15)]
		ACAD_LWEIGHT GetGridLineWeight(AcGridLineType gridLineType, AcRowType rowType);
		#endregion 'of Method GetGridLineWeight'

		#region 'SetGridLineWeight'

		[DispId(0x16)]
		void SetGridLineWeight(int gridLineTypes, int rowTypes, ACAD_LWEIGHT Lineweight);
		#endregion 'of Method SetGridLineWeight'

		#region 'GetGridColor'

		[DispId(0x17)]
		AcadAcCmColor GetGridColor(AcGridLineType gridLineType, AcRowType rowType);
		#endregion 'of Method GetGridColor'

		#region 'SetGridColor'

		[DispId(0x18)]
		void SetGridColor(int gridLineTypes, int rowTypes, AcadAcCmColor pColor);
		#endregion 'of Method SetGridColor'

		#region 'GetGridVisibility'

		[DispId(0x19)]
		bool GetGridVisibility(AcGridLineType gridLineType, AcRowType rowType);
		#endregion 'of Method GetGridVisibility'

		#region 'SetGridVisibility'

		[DispId(0x1a)]
		void SetGridVisibility(int gridLineTypes, int rowTypes, bool bValue);
		#endregion 'of Method SetGridVisibility'

		#region 'GetDataType'

		/// <summary>
		/// Data type and unit type come back together through two out parameters, so a caller needs
		/// a variable for each even when only one is wanted.
		/// </summary>
		[DispId(0x1b)]
		void GetDataType(AcRowType rowType, out AcValueDataType pDataType, out AcValueUnitType pUnitType);
		#endregion 'of Method GetDataType'

		#region 'SetDataType'

		[DispId(0x1c)]
		void SetDataType(int rowTypes, AcValueDataType nDataType, AcValueUnitType nUnitType);
		#endregion 'of Method SetDataType'

		#region 'GetFormat'

		[DispId(0x1d)]
		string GetFormat(AcRowType rowType);
		#endregion 'of Method GetFormat'

		#region 'SetFormat'

		[DispId(30)]
		void SetFormat(int rowTypes, string val);
		#endregion 'of Method SetFormat'

		#region 'CreateCellStyle'

		/// <summary>
		/// From here most methods address a cell style by its name rather than by row type. A name
		/// string is the key for creating, renaming, deleting and reading or writing each property.
		/// </summary>
		[DispId(0x1f)]
		void CreateCellStyle(string bstrCellStyle);
		#endregion 'of Method CreateCellStyle'

		#region 'CreateCellStyleFromStyle'

		[DispId(0x20)]
		void CreateCellStyleFromStyle(string bstrCellStyle, string bstrSourceCellStyle);
		#endregion 'of Method CreateCellStyleFromStyle'

		#region 'RenameCellStyle'

		[DispId(0x21)]
		void RenameCellStyle(string bstrOldName, string bstrNewName);
		#endregion 'of Method RenameCellStyle'

		#region 'DeleteCellStyle'

		[DispId(0x22)]
		void DeleteCellStyle(string bstrCellStyle);
		#endregion 'of Method DeleteCellStyle'

		#region 'GetUniqueCellStyleName'

		/// <summary>
		/// Returns a name built from pszBaseName. It does not create a style, so CreateCellStyle
		/// still has to be called with the result.
		/// </summary>
		[DispId(0x23)]
		string GetUniqueCellStyleName(string pszBaseName);
		#endregion 'of Method GetUniqueCellStyleName'

		#region 'GetIsCellStyleInUse'

		[DispId(0x24)]
		bool GetIsCellStyleInUse(string pszCellStyle);
		#endregion 'of Method GetIsCellStyleInUse'

		#region 'GetCellStyles'

		/// <summary>
		/// The result comes back through a ref object parameter, not a return value. Callers pass a
		/// variable, then cast whatever the COM side placed in it.
		/// </summary>
		[DispId(0x26)]
		void GetCellStyles(ref object cellStylesArray);
		#endregion 'of Method GetCellStyles'

		#region 'GetTextStyleId'

		[DispId(0x27)]
		Int64 GetTextStyleId(string bstrCellStyle);
		#endregion 'of Method GetTextStyleId'

		#region 'SetTextStyleId'

		[DispId(40)]
		void SetTextStyleId(string bstrCellStyle, Int64 val);
		#endregion 'of Method SetTextStyleId'

		#region 'GetTextHeight2'

		/// <summary>
		/// The name-keyed variants carry a 2 suffix to keep them distinct from the row-keyed
		/// methods above. Each one is a separate slot and DispId, not an overload.
		/// </summary>
		[DispId(0x29)]
		double GetTextHeight2(string bstrCellStyle);
		#endregion 'of Method GetTextHeight2'

		#region 'SetTextHeight2'

		[DispId(0x2a)]
		void SetTextHeight2(string bstrCellStyle, double Height);
		#endregion 'of Method SetTextHeight2'

		#region 'GetAlignment2'

		[DispId(0x2b)]
		AcCellAlignment GetAlignment2(string bstrCellStyle);
		#endregion 'of Method GetAlignment2'

		#region 'SetAlignment2'

		[DispId(0x2c)]
		void SetAlignment2(string bstrCellStyle, AcCellAlignment cellAlignment);
		#endregion 'of Method SetAlignment2'

		#region 'GetColor2'

		[DispId(0x2d)]
		AcadAcCmColor GetColor2(string bstrCellStyle);
		#endregion 'of Method GetColor2'

		#region 'SetColor2'

		[DispId(0x2e)]
		void SetColor2(string bstrCellStyle, AcadAcCmColor color);
		#endregion 'of Method SetColor2'

		#region 'GetBackgroundColor2'

		[DispId(0x2f)]
		AcadAcCmColor GetBackgroundColor2(string bstrCellStyle);
		#endregion 'of Method GetBackgroundColor2'

		#region 'SetBackgroundColor2'

		[DispId(0x30)]
		void SetBackgroundColor2(string bstrCellStyle, AcadAcCmColor color);
		#endregion 'of Method SetBackgroundColor2'

		#region 'GetDataType2'

		[DispId(0x33)]
		void GetDataType2(string bstrCellStyle, out AcValueDataType pDataType, out AcValueUnitType pUnitType);
		#endregion 'of Method GetDataType2'

		#region 'SetDataType2'

		[DispId(0x34)]
		void SetDataType2(string bstrCellStyle, AcValueDataType nDataType, AcValueUnitType nUnitType);
		#endregion 'of Method SetDataType2'

		#region 'GetFormat2'

		/// <summary>
		/// This name-keyed format getter hands its string back through an out parameter, whereas
		/// GetFormat above returns its string directly.
		/// </summary>
		[DispId(0x35)]
		void GetFormat2(string bstrCellStyle, out string pbstrFormat);
		#endregion 'of Method GetFormat2'

		#region 'SetFormat2'

		[DispId(0x36)]
		void SetFormat2(string bstrCellStyle, string bstrFormat);
		#endregion 'of Method SetFormat2'

		#region 'GetCellClass'

		/// <summary>
		/// These DispIds lie in the 0x6004xxxx range rather than the small ids around them.
		/// IDispatch callers send that number, but vtable calls depend only on the member's
		/// position.
		/// </summary>
		[DispId(0x60040016)]
		int GetCellClass(string bstrCellStyle);
		#endregion 'of Method GetCellClass'

		#region 'SetCellClass'

		[DispId(0x60040017)]
		void SetCellClass(string bstrCellStyle, int cellClass);
		#endregion 'of Method SetCellClass'

		#region 'GetRotation'

		[DispId(0x60040018)]
		double GetRotation(string bstrCellStyle);
		#endregion 'of Method GetRotation'

		#region 'SetRotation'

		[DispId(0x60040019)]
		void SetRotation(string bstrCellStyle, double Rotation);
		#endregion 'of Method SetRotation'

		#region 'GetIsMergeAllEnabled'

		[DispId(0x6004001a)]
		bool GetIsMergeAllEnabled(string bstrCellStyle);
		#endregion 'of Method GetIsMergeAllEnabled'

		#region 'EnableMergeAll'

		[DispId(0x6004001b)]
		void EnableMergeAll(string bstrCellStyle, bool bEnable);
		#endregion 'of Method EnableMergeAll'

		#region 'GetGridLineWeight2'

		[DispId(0x37)]
		ACAD_LWEIGHT GetGridLineWeight2(string bstrCellStyle, AcGridLineType gridLineType);
		#endregion 'of Method GetGridLineWeight2'

		#region 'SetGridLineWeight2'

		[DispId(0x38)]
		void SetGridLineWeight2(string bstrCellStyle, AcGridLineType gridLineTypes, ACAD_LWEIGHT Lineweight);
		#endregion 'of Method SetGridLineWeight2'

		#region 'GetGridColor2'

		[DispId(0x39)]
		AcadAcCmColor GetGridColor2(string bstrCellStyle, AcGridLineType gridLineType);
		#endregion 'of Method GetGridColor2'

		#region 'SetGridColor2'

		[DispId(0x3a)]
		void SetGridColor2(string bstrCellStyle, AcGridLineType gridLineTypes, AcadAcCmColor pColor);
		#endregion 'of Method SetGridColor2'

		#region 'GetGridVisibility2'

		[DispId(0x3b)]
		bool GetGridVisibility2(string bstrCellStyle, AcGridLineType gridLineType);
		#endregion 'of Method GetGridVisibility2'

		#region 'SetGridVisibility2'

		[DispId(60)]
		void SetGridVisibility2(string bstrCellStyle, AcGridLineType gridLineTypes, bool bValue);
		#endregion 'of Method SetGridVisibility2'

		#region 'SetTemplateId'

		/// <summary>
		/// Sets the template id together with a merge option. The TemplateId property setter above
		/// takes only the id.
		/// </summary>
		[DispId(0x41)]
		void SetTemplateId(Int64 val, AcMergeCellStyleOption option);
		#endregion 'of Method SetTemplateId'

		#region 'GetTextStyleId32'

		/// <summary>
		/// 32-bit counterpart of GetTextStyleId, with its own slot and DispId. It sits after
		/// SetTemplateId, so moving it would change the slot numbering.
		/// </summary>
		[DispId(0x3e)]
		Int32 GetTextStyleId32(string bstrCellStyle);
		#endregion 'of Method GetTextStyleId32'

		#region 'SetTextStyleId32'

		[DispId(0x3f)]
		void SetTextStyleId32(string bstrCellStyle, Int32 val);
		#endregion 'of Method SetTextStyleId32'

		#region 'SetTemplateId32'

		[DispId(0x42)]
		void SetTemplateId32(Int32 val, AcMergeCellStyleOption option);
		#endregion 'of Method SetTemplateId32'


		#endregion 'Method Definitions'

	} //end of Interface Mirilix.Interop.acad.IAcadTableStyle2
	#endregion 'of Interface'


	#region 'Mirilix.Interop.acad.IAcadUnderlay2' 
	//====================================================================
	// Interface: Mirilix.Interop.acad.IAcadUnderlay2
	// GUID     : 7476B4A7-ED4B-4BCC-ABB6-8B8BE9A9EF25
	//====================================================================
	[ComImport()]
	[TypeLibType((short)4160)]
	[Guid("7476B4A7-ED4B-4BCC-ABB6-8B8BE9A9EF25")]
	public interface IAcadUnderlay2 : IAcadUnderlay, IAcadEntity, IAcadObject
	{
		#region 'Property Definitions'

		#region 'Handle'

		/// <summary>
		/// IAcadUnderlay2 restates members from IAcadUnderlay, IAcadEntity and IAcadObject with
		/// new, for the same vtable reason as the table-style interface. Its declaration order is
		/// fixed in the same way.
		/// </summary>
		new string Handle
		{
			get;
		} //end of Property IAcadUnderlay2::Handle


		#endregion 'Of Property Handle'

		#region 'ObjectName'

		new string ObjectName
		{
			get;
		} //end of Property IAcadUnderlay2::ObjectName


		#endregion 'Of Property ObjectName'

		#region 'ObjectID'

		new Int64 ObjectID
		{
			get;
		} //end of Property IAcadUnderlay2::ObjectID


		#endregion 'Of Property ObjectID'

		#region 'Application'

		new object Application
		{
			get;
		} //end of Property IAcadUnderlay2::Application


		#endregion 'Of Property Application'

		#region 'Database'

		new AcadDatabase Database
		{
			get;
		} //end of Property IAcadUnderlay2::Database


		#endregion 'Of Property Database'

		#region 'HasExtensionDictionary'

		new bool HasExtensionDictionary
		{
			get;
		} //end of Property IAcadUnderlay2::HasExtensionDictionary


		#endregion 'Of Property HasExtensionDictionary'

		#region 'OwnerID'

		new Int64 OwnerID
		{
			get;
		} //end of Property IAcadUnderlay2::OwnerID


		#endregion 'Of Property OwnerID'

		#region 'Document'

		new object Document
		{
			get;
		} //end of Property IAcadUnderlay2::Document


		#endregion 'Of Property Document'

		#region 'ObjectID32'

		new Int32 ObjectID32
		{
			get;
		} //end of Property IAcadUnderlay2::ObjectID32


		#endregion 'Of Property ObjectID32'

		#region 'OwnerID32'

		new Int32 OwnerID32
		{
			get;
		} //end of Property IAcadUnderlay2::OwnerID32


		#endregion 'Of Property OwnerID32'

		#region 'TrueColor'

		/// <summary>
		/// Returns an AcadAcCmColor object, while the color property further down uses the
		/// ACAD_COLOR enum. The two are separate slots.
		/// </summary>
		new AcadAcCmColor TrueColor
		{
			get;
			set;
		} //end of Property IAcadUnderlay2::TrueColor


		#endregion 'Of Property TrueColor'

		#region 'Layer'

		new string Layer
		{
			get;
			set;
		} //end of Property IAcadUnderlay2::Layer


		#endregion 'Of Property Layer'

		#region 'Linetype'

		new string Linetype
		{
			get;
			set;
		} //end of Property IAcadUnderlay2::Linetype


		#endregion 'Of Property Linetype'

		#region 'LinetypeScale'

		new double LinetypeScale
		{
			get;
			set;
		} //end of Property IAcadUnderlay2::LinetypeScale


		#endregion 'Of Property LinetypeScale'

		#region 'Visible'

		new bool Visible
		{
			get;
			set;
		} //end of Property IAcadUnderlay2::Visible


		#endregion 'Of Property Visible'

		#region 'PlotStyleName'

		new string PlotStyleName
		{
			get;
			set;
		} //end of Property IAcadUnderlay2::PlotStyleName


		#endregion 'Of Property PlotStyleName'

		#region 'Lineweight'

		new ACAD_LWEIGHT Lineweight
		{
			get;
			set;
		} //end of Property IAcadUnderlay2::Lineweight


		#endregion 'Of Property Lineweight'

		#region 'Hyperlinks'

		/// <summary>
		/// Read-only, so it takes a single slot and returns the AcadHyperlinks wrapper as-is.
		/// </summary>
		new AcadHyperlinks Hyperlinks
		{
			get;
		} //end of Property IAcadUnderlay2::Hyperlinks


		#endregion 'Of Property Hyperlinks'

		#region 'Material'

		new string Material
		{
			get;
			set;
		} //end of Property IAcadUnderlay2::Material


		#endregion 'Of Property Material'

		#region 'EntityName'

		new string EntityName
		{
			get;
		} //end of Property IAcadUnderlay2::EntityName


		#endregion 'Of Property EntityName'

		#region 'EntityType'

		new int EntityType
		{
			get;
		} //end of Property IAcadUnderlay2::EntityType


		#endregion 'Of Property EntityType'

		#region 'color'

		/// <summary>
		/// The lower-case name is kept as declared. Renaming it would change the member that
		/// late-bound callers look up by name.
		/// </summary>
		new ACAD_COLOR color
		{
			get;
			set;
		} //end of Property IAcadUnderlay2::color


		#endregion 'Of Property color'

		#region 'Contrast'

		/// <summary>
		/// Contrast and Fade are plain ints with no range checking on the managed side. Any value
		/// is passed to COM unchanged.
		/// </summary>
		new int Contrast
		{
			get;
			set;
		} //end of Property IAcadUnderlay2::Contrast


		#endregion 'Of Property Contrast'

		#region 'Fade'

		new int Fade
		{
			get;
			set;
		} //end of Property IAcadUnderlay2::Fade


		#endregion 'Of Property Fade'

		#region 'Position'

		/// <summary>
		/// The position is typed object, so it is marshaled as a VARIANT. Callers must pass, and
		/// cast back, the shape the COM side uses for points.
		/// </summary>
		new object Position
		{
			get;
			set;
		} //end of Property IAcadUnderlay2::Position


		#endregion 'Of Property Position'

		#region 'Rotation'

		new double Rotation
		{
			get;
			set;
		} //end of Property IAcadUnderlay2::Rotation


		#endregion 'Of Property Rotation'

		#region 'Width'

		new double Width
		{
			get;
			set;
		} //end of Property IAcadUnderlay2::Width


		#endregion 'Of Property Width'

		#region 'Height'

		new double Height
		{
			get;
			set;
		} //end of Property IAcadUnderlay2::Height


		#endregion 'Of Property Height'

		#region 'UnderlayName'

		new string UnderlayName
		{
			get;
			set;
		} //end of Property IAcadUnderlay2::UnderlayName


		#endregion 'Of Property UnderlayName'

		#region 'ItemName'

		new string ItemName
		{
			get;
			set;
		} //end of Property IAcadUnderlay2::ItemName


		#endregion 'Of Property ItemName'

		#region 'Monochrome'

		new bool Monochrome
		{
			get;
			set;
		} //end of Property IAcadUnderlay2::Monochrome


		#endregion 'Of Property Monochrome'

		#region 'AdjustForBackground'

		new bool AdjustForBackground
		{
			get;
			set;
		} //end of Property IAcadUnderlay2::AdjustForBackground


		#endregion 'Of Property AdjustForBackground'

		#region 'ScaleFactor'

		new double ScaleFactor
		{
			get;
			set;
		} //end of Property IAcadUnderlay2::ScaleFactor


		#endregion 'Of Property ScaleFactor'

		#region 'File'

		/// <summary>
		/// Read-write string. The managed side applies no validation, so whatever text is assigned
		/// goes to COM as-is.
		/// </summary>
		new string File
		{
			get;
			set;
		} //end of Property IAcadUnderlay2::File


		#endregion 'Of Property File'

		#region 'UnderlayVisibility'

		new bool UnderlayVisibility
		{
			get;
			set;
		} //end of Property IAcadUnderlay2::UnderlayVisibility


		#endregion 'Of Property UnderlayVisibility'

		#region 'ClippingEnabled'

		new bool ClippingEnabled
		{
			get;
			set;
		} //end of Property IAcadUnderlay2::ClippingEnabled


		#endregion 'Of Property ClippingEnabled'

		#region 'UnderlayLayerOverrideApplied'

		/// <summary>
		/// Typed as the AcUnderlayLayerOverrideType enum and, like the other enum properties,
		/// marshaled as its integer value.
		/// </summary>
		new AcUnderlayLayerOverrideType UnderlayLayerOverrideApplied
		{
			get;
			set;
		} //end of Property IAcadUnderlay2::UnderlayLayerOverrideApplied


		#endregion 'Of Property UnderlayLayerOverrideApplied'


		#endregion 'Property Definitions'

		#region 'Method Definitions'

		#region 'GetXData'

		/// <summary>
		/// Unlike in IAcadTableStyle2, GetXData and SetXData here are marked new, restating the
		/// inherited members.
		/// </summary>
		[DispId(0x402)]
		new void GetXData(string AppName, out object XDataType, out object XDataValue);
		#endregion 'of Method GetXData'

		#region 'SetXData'

		[DispId(0x403)]
		new void SetXData(object XDataType, object XDataValue);
		#endregion 'of Method SetXData'

		#region 'Delete'

		[DispId(0x404)]
		new void Delete();
		#endregion 'of Method Delete'

		#region 'GetExtensionDictionary'

		[DispId(0x409)]
		new AcadDictionary GetExtensionDictionary();
		#endregion 'of Method GetExtensionDictionary'

		#region 'Erase'

		[DispId(1141)]
		[TypeLibFunc((short)64)]
		new void Erase();
		#endregion 'of Method Erase'

		#region 'ArrayPolar'

		/// <summary>
		/// Point, matrix and result values in these entity methods are typed object and travel as
		/// VARIANTs. Callers cast each result to the type the COM side returns.
		/// </summary>
		[DispId(0x505)]
		object ArrayPolar(Int32 NumberOfObjects, double AngleToFill, object CenterPoint);
		#endregion 'of Method ArrayPolar'

		#region 'ArrayRectangular'

		[DispId(0x506)]
		object ArrayRectangular(Int32 NumberOfRows, Int32 NumberOfColumns, Int32 NumberOfLevels, double DistBetweenRows, double DistBetweenCols, double DistBetweenLevels);
		#endregion 'of Method ArrayRectangular'

		#region 'Highlight'

		[DispId(0x507)]
		void Highlight(bool HighlightFlag);
		#endregion 'of Method Highlight'

		#region 'Copy'

		/// <summary>
		/// Copy returns a plain object, so the caller must cast the result before using the new
		/// entity.
		/// </summary>
		[DispId(0x508)]
		object Copy();
		#endregion 'of Method Copy'

		#region 'Move'

		/// <summary>
		/// Both points are object parameters, so each is marshaled as a VARIANT and its shape is
		/// checked only by the COM side.
		/// </summary>
		[DispId(0x509)]
		void Move(object FromPoint, object ToPoint);
		#endregion 'of Method Move'

		#region 'Rotate'

		[DispId(0x50a)]
		void Rotate(object BasePoint, double RotationAngle);
		#endregion 'of Method Rotate'

		#region 'Rotate3D'

		[DispId(0x50b)]
		void Rotate3D(object Point1, object Point2, double RotationAngle);
		#endregion 'of Method Rotate3D'

		#region 'Mirror'

		[DispId(0x50c)]
		object Mirror(object Point1, object Point2);
		#endregion 'of Method Mirror'

		#region 'Mirror3D'

		[DispId(1293)]
		object Mirror3D(object Point1, object Point2, object point3);
		#endregion 'of Method Mirror3D'

		#region 'ScaleEntity'

		[DispId(0x50e)]
		void ScaleEntity(object BasePoint, double ScaleFactor);
		#endregion 'of Method ScaleEntity'

		#region 'TransformBy'

		/// <summary>
		/// The matrix is passed as an object, so its layout is checked only by the COM side and not
		/// by the compiler.
		/// </summary>
		[DispId(0x50f)]
		void TransformBy(object TransformationMatrix);
		#endregion 'of Method TransformBy'

		#region 'Update'

		[DispId(0x510)]
		void Update();
		#endregion 'of Method Update'

		#region 'GetBoundingBox'

		/// <summary>
		/// Both corners come back through out object parameters, so a caller needs two variables
		/// and must cast each one.
		/// </summary>
		[DispId(0x511)]
		void GetBoundingBox(out object MinPoint, out object MaxPoint);
		#endregion 'of Method GetBoundingBox'

		#region 'IntersectWith'

		/// <summary>
		/// The result is an object whose contents depend on the COM side, so callers must inspect
		/// it before casting.
		/// </summary>
		[DispId(0x512)]
		object IntersectWith(object IntersectObject, AcExtendOption option);
		#endregion 'of Method IntersectWith'

		#region 'ClipBoundary'

		/// <summary>
		/// DispId 11 is written in decimal. The parameter name boundry is kept exactly as declared.
		/// </summary>
		[DispId(11)]
		void ClipBoundary(object boundry);
		#endregion 'of Method ClipBoundary'


		#endregion 'Method Definitions'

	} //end of Interface Mirilix.Interop.acad.IAcadUnderlay2
	#endregion 'of Interface'


} //end of Namespace Mirilix.Interop.acad
