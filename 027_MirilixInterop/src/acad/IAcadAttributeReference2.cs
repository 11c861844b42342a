using System;
using System.Runtime.InteropServices;
namespace Mirilix.Interop.acad
{
	/// <summary>
	/// Member order and DispIds must match the automation object's, because ComImport takes the
	/// layout from these declarations.
	/// </summary>
	[ComImport]
	[Guid("C1E493F2-A4B6-4CE5-83D9-D13B78B1252D")]
	[TypeLibType(4160)]
	public interface IAcadAttributeReference2 : IAcadAttributeReference, IAcadEntity, IAcadObject
	{
		/////////////////////////////////////////////////////////////////
		// Interface Method Declarations.

		[DispId(1026)]
		void GetXData([In, MarshalAs(UnmanagedType.BStr)] string AppName, [Out, MarshalAs(UnmanagedType.Struct)] out object XDataType, [Out, MarshalAs(UnmanagedType.Struct)] out object XDataValue);
		
		[DispId(1027)]
		void SetXData([In, MarshalAs(UnmanagedType.Struct)] object XDataType, [In, MarshalAs(UnmanagedType.Struct)] object XDataValue);
		
		[DispId(1028)]
		void Delete();
		
		[DispId(1033)]
		AcadDictionary GetExtensionDictionary();
		
		/// <summary>
		/// Hides the Erase inherited from a base interface, so calls made through that interface
		/// bind to the inherited member.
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
		/// This DispId differs from the one for the same method on IAcadAttribute2.
		/// </summary>
		[DispId(29)]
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
			// 64-bit id; ObjectID32 gives the 32-bit value.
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
        /// No DispId is given for this getter, unlike its neighbours.
        /// </summary>
        AcadDatabase Database { get; }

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
		/// One DispId covers both accessors, since they form a single dispatch property.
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
		/// Callers must use this exact lowercase name.
		/// </summary>
		ACAD_COLOR color
		{
			[DispId(403)]
			set;			
			[DispId(403)]
			get;
		}

		double Height
		{
			[DispId(100)]
			set;			
			[DispId(100)]
			get;
		}

		AcHorizontalAlignment HorizontalAlignment
		{
			[DispId(109)]
			set;			
			[DispId(109)]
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

		double ObliqueAngle
		{
			[DispId(133)]
			set;			
			[DispId(133)]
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

		string StyleName
		{
			[DispId(112)]
			set;			
			[DispId(112)]
			get;
		}

		string TagString
		{
			[DispId(115)]
			set;			
			[DispId(115)]
			get;
		}

		object TextAlignmentPoint
		{
			[DispId(113)]
			set;			
			[DispId(113)]
			get;
		}

		int TextGenerationFlag
		{
			[DispId(107)]
			set;			
			[DispId(107)]
			get;
		}

		string TextString
		{
			[DispId(117)]
			set;			
			[DispId(117)]
			get;
		}

		double Thickness
		{
			[DispId(206)]
			set;			
			[DispId(206)]
			get;
		}

		AcVerticalAlignment VerticalAlignment
		{
			[DispId(110)]
			set;			
			[DispId(110)]
			get;
		}

		int FieldLength
		{
			[DispId(118)]
			set;			
			[DispId(118)]
			get;
		}

		AcAlignment Alignment
		{
			[DispId(108)]
			set;			
			[DispId(108)]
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

		// Read-only property. Do not set this property if you plan to register this type as a server.
		bool Constant 
		{
			// There is no setter here, even though the definition interface can set this property.
			[DispId(450)]
			get;
		}

		// Read-only property. Do not set this property if you plan to register this type as a server.
		bool LockPosition 
		{
			// Read-only on references, whereas IAcadAttribute2 gives it a setter.
			[DispId(453)]
			get;
		}

		/// <summary>
		/// Unlike Constant and LockPosition, this property can be written on a reference.
		/// </summary>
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
