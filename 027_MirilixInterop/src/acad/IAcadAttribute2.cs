using System;
using System.Runtime.InteropServices;
namespace Mirilix.Interop.acad
{

	/// <summary>
	/// ComImport means the runtime builds the type from the GUID and these declarations, so the
	/// order and DispIds must match the automation object's.
	/// </summary>
	[ComImport]
	[Guid("11DAF157-1863-4BBD-9B77-0CE4A7859904")]
	[TypeLibType(4160)]
	public interface IAcadAttribute2 : IAcadAttribute, IAcadEntity, IAcadObject
	{
		/////////////////////////////////////////////////////////////////
		// Interface Method Declarations.

		[DispId(1026)]
		void GetXData([In, MarshalAs(UnmanagedType.BStr)] string AppName, [Out, MarshalAs(UnmanagedType.Struct)] out object XDataType, [Out, MarshalAs(UnmanagedType.Struct)] out object XDataValue);
		
		/// <summary>
		/// Type codes and values go in as two parallel VARIANTs, one per argument.
		/// </summary>
		[DispId(1027)]
		void SetXData([In, MarshalAs(UnmanagedType.Struct)] object XDataType, [In, MarshalAs(UnmanagedType.Struct)] object XDataValue);
		
		[DispId(1028)]
		void Delete();
		
		[DispId(1033)]
		AcadDictionary GetExtensionDictionary();
		
		/// <summary>
		/// The new keyword hides an Erase inherited from a base interface; calls through the base
		/// interface reach that declaration instead.
		/// </summary>
		[DispId(1141)]
		[TypeLibFunc(64)]
		new void Erase();
		
		[DispId(1285)]
		object ArrayPolar([In] int NumberOfObjects, [In] double AngleToFill, [In, MarshalAs(UnmanagedType.Struct)] object CenterPoint);
		
		[DispId(1286)]
		object ArrayRectangular([In] int NumberOfRows, [In] int NumberOfColumns, [In] int NumberOfLevels, [In] double DistBetweenRows, [In] double DistBetweenCols, [In] double DistBetweenLevels);
		
		[DispId(1287)]
		void Highlight([In] bool HighlightFlag);
		
		[DispId(1288)]
		object Copy();
		
		[DispId(1289)]
		void Move([In, MarshalAs(UnmanagedType.Struct)] object FromPoint, [In, MarshalAs(UnmanagedType.Struct)] object ToPoint);
		
		[DispId(1290)]
		void Rotate([In, MarshalAs(UnmanagedType.Struct)] object BasePoint, [In] double RotationAngle);
		
		[DispId(1291)]
		void Rotate3D([In, MarshalAs(UnmanagedType.Struct)] object Point1, [In, MarshalAs(UnmanagedType.Struct)] object Point2, [In] double RotationAngle);
		
		[DispId(1292)]
		object Mirror([In, MarshalAs(UnmanagedType.Struct)] object Point1, [In, MarshalAs(UnmanagedType.Struct)] object Point2);
		
		[DispId(1293)]
		object Mirror3D([In, MarshalAs(UnmanagedType.Struct)] object Point1, [In, MarshalAs(UnmanagedType.Struct)] object Point2, [In, MarshalAs(UnmanagedType.Struct)] object point3);
		
		[DispId(1294)]
		void ScaleEntity([In, MarshalAs(UnmanagedType.Struct)] object BasePoint, [In] double ScaleFactor);
		
		[DispId(1295)]
		void TransformBy([In, MarshalAs(UnmanagedType.Struct)] object TransformationMatrix);
		
		[DispId(1296)]
		void Update();
		
		[DispId(1297)]
		void GetBoundingBox([Out, MarshalAs(UnmanagedType.Struct)] out object MinPoint, [Out, MarshalAs(UnmanagedType.Struct)] out object MaxPoint);
		
		[DispId(1298)]
		object IntersectWith([In, MarshalAs(UnmanagedType.Struct)] object IntersectObject, [In] AcExtendOption option);
		
		/// <summary>
		/// This DispId differs from the one used for the same method on the attribute reference
		/// interface.
		/// </summary>
		[DispId(28)]
		void UpdateMTextAttribute();

		/////////////////////////////////////////////////////////////////
		// Interface Property Declarations.

		// Read-only property. Do not set this property if you plan to register this type as a server.
		string Handle 
		{
			[DispId(205)]
			get;
		}

		// Read-only property. Do not set this property if you plan to register this type as a server.
		string ObjectName 
		{
			[DispId(200)]
			get;
		}

		// Read-only property. Do not set this property if you plan to register this type as a server.
		long ObjectID 
		{
			// Declared as a 64-bit long; the 32-bit form is ObjectID32.
			[DispId(203)]
			get;
		}

		// Read-only property. Do not set this property if you plan to register this type as a server.
		object Application 
		{
			[DispId(201)]
			get;
		}

        /// <summary>
        /// This getter has no DispId, unlike the other members here.
        /// </summary>
        AcadDatabase Database
        {
            get;
        }

		// Read-only property. Do not set this property if you plan to register this type as a server.
		bool HasExtensionDictionary 
		{
			[DispId(208)]
			get;
		}

		// Read-only property. Do not set this property if you plan to register this type as a server.
		long OwnerID 
		{
			[DispId(202)]
			get;
		}

		// Read-only property. Do not set this property if you plan to register this type as a server.
		object Document 
		{
			[DispId(207)]
			get;
		}

		// Read-only property. Do not set this property if you plan to register this type as a server.
		int ObjectID32 
		{
			// 32-bit counterpart of ObjectID.
			[DispId(5028)]
			get;
		}

		// Read-only property. Do not set this property if you plan to register this type as a server.
		int OwnerID32 
		{
			[DispId(5029)]
			get;
		}

		/// <summary>
		/// Getter and setter share a DispId because both are one dispatch property.
		/// </summary>
		AcadAcCmColor TrueColor
		{
			[DispId(102)]
			set;
			[DispId(102)]
			get;
		}

		string Layer
		{
			[DispId(5)]
			set;
			[DispId(5)]
			get;
		}

		string Linetype
		{
			[DispId(6)]
			set;
			[DispId(6)]
			get;
		}

		double LinetypeScale
		{
			[DispId(7)]
			set;
			[DispId(7)]
			get;
		}

		bool Visible
		{
			[DispId(8)]
			set;
			[DispId(8)]
			get;
		}

		string PlotStyleName
		{
			[DispId(9)]
			set;
			[DispId(9)]
			get;
		}

		ACAD_LWEIGHT Lineweight
		{
			[DispId(10)]
			set;
			[DispId(10)]
			get;
		}

		// Read-only property. Do not set this property if you plan to register this type as a server.
		AcadHyperlinks Hyperlinks 
		{
			[DispId(210)]
			get;
		}

		string Material
		{
			[DispId(11)]
			set;
			[DispId(11)]
			get;
		}

		// Read-only property. Do not set this property if you plan to register this type as a server.
		string EntityName 
		{
			[DispId(401)]
			get;
		}

		// Read-only property. Do not set this property if you plan to register this type as a server.
		int EntityType 
		{
			[DispId(402)]
			get;
		}

		/// <summary>
		/// The name is lowercase, and callers must spell it exactly that way.
		/// </summary>
		ACAD_COLOR color
		{
			[DispId(403)]
			set;
			[DispId(403)]
			get;
		}

		int FieldLength
		{
			[DispId(118)]
			set;
			[DispId(118)]
			get;
		}

		string TagString
		{
			[DispId(115)]
			set;
			[DispId(115)]
			get;
		}

		string PromptString
		{
			[DispId(116)]
			set;
			[DispId(116)]
			get;
		}

		string TextString
		{
			[DispId(117)]
			set;
			[DispId(117)]
			get;
		}

		string StyleName
		{
			[DispId(112)]
			set;
			[DispId(112)]
			get;
		}

		AcAlignment Alignment
		{
			[DispId(108)]
			set;
			[DispId(108)]
			get;
		}

		AcHorizontalAlignment HorizontalAlignment
		{
			[DispId(109)]
			set;
			[DispId(109)]
			get;
		}

		AcVerticalAlignment VerticalAlignment
		{
			[DispId(110)]
			set;
			[DispId(110)]
			get;
		}

		double Height
		{
			[DispId(100)]
			set;
			[DispId(100)]
			get;
		}

		double Rotation
		{
			[DispId(103)]
			set;
			[DispId(103)]
			get;
		}

		double ScaleFactor
		{
			[DispId(104)]
			set;
			[DispId(104)]
			get;
		}

		double ObliqueAngle
		{
			[DispId(133)]
			set;
			[DispId(133)]
			get;
		}

		object TextAlignmentPoint
		{
			[DispId(113)]
			set;			
			[DispId(113)]
			get;
		}

		object InsertionPoint
		{
			[DispId(105)]
			set;			
			[DispId(105)]
			get;
		}

		object Normal
		{
			[DispId(106)]
			set;			
			[DispId(106)]
			get;
		}

		int TextGenerationFlag
		{
			[DispId(107)]
			set;
			[DispId(107)]
			get;
		}

		double Thickness
		{
			[DispId(206)]
			set;
			[DispId(206)]
			get;
		}

		/// <summary>
		/// An int passes through unchecked; the automation object decides what counts as valid.
		/// </summary>
		int Mode
		{
			[DispId(111)]
			set;
			[DispId(111)]
			get;
		}

		bool UpsideDown
		{
			[DispId(456)]
			set;
			[DispId(456)]
			get;
		}

		bool Backward
		{
			[DispId(457)]
			set;
			[DispId(457)]
			get;
		}

		bool Invisible
		{
			[DispId(455)]
			set;
			[DispId(455)]
			get;
		}

		/// <summary>
		/// Here the definition exposes a setter; on the reference interface Constant is read-only.
		/// </summary>
		bool Constant
		{
			[DispId(450)]
			set;
			[DispId(450)]
			get;
		}

		bool Verify
		{
			[DispId(451)]
			set;
			[DispId(451)]
			get;
		}

		bool Preset
		{
			[DispId(452)]
			set;
			[DispId(452)]
			get;
		}

		bool LockPosition
		{
			[DispId(453)]
			set;
			[DispId(453)]
			get;
		}

		bool MTextAttribute
		{
			[DispId(26)]
			set;
			[DispId(26)]
			get;
		}

		string MTextAttributeContent
		{
			[DispId(27)]
			set;
			[DispId(27)]
			get;
		}

		double MTextBoundaryWidth
		{
			[DispId(570)]
			set;
			[DispId(570)]
			get;
		}

		AcDrawingDirection MTextDrawingDirection
		{
			[DispId(571)]
			set;
			[DispId(571)]
			get;
		}
	}
}
