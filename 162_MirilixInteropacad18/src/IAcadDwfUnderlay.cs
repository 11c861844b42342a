/*
 * Declares a COM interop view of a native underlay entity: because of ComImport and the GUID, the
 * CLR binds each member to the COM object behind a reference, and no managed class implements it.
 * The type is marked dual and dispatchable, so a call goes either through the vtable, where the
 * slot comes from declaration order, or through IDispatch, where the DispId on each member picks
 * the target. Strings cross as BSTR, points and arrays as VARIANT, and object references as
 * interface or IDispatch pointers. The CLR does not carry base-interface slots into a ComImport
 * interface, so every member callers need here must be declared here, in slot order.
 */
namespace Mirilix.Interop.acad18 {
    using System;
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// The interface wrapper of the interface "AcadDwfUnderlay".
    /// </summary>
    [GuidAttribute("22FE4523-B650-4DB4-AD11-933C9C5E56B1")]
    [ComImport()]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IAcadDwfUnderlay : IAcadUnderlay {
        
        /// <summary>
        /// First declared member, so it takes the first vtable slot after the seven IUnknown and
        /// IDispatch methods. TypeLibFunc 1024 is TypeLibFuncFlags.FNonBrowsable, which hides the
        /// getter from property browsers without changing how it is called.
        /// </summary>
        [DispId(1024)]
        string Handle {
            [DispId(1024)]
            [TypeLibFunc(((System.Int16)(1024)))]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        
        [DispId(1025)]
        string ObjectName {
            [DispId(1025)]
            [TypeLibFunc(((System.Int16)(1024)))]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        
        /// <summary>
        /// AppName goes in as a BSTR. Both results come back as VARIANTs boxed into object, so the
        /// caller has to inspect or cast them before use.
        /// </summary>
        [DispId(1026)]
        void GetXData([In()] [MarshalAs(UnmanagedType.BStr)] string AppName, [Out()] [MarshalAs(UnmanagedType.Struct)] out object XDataType, [Out()] [MarshalAs(UnmanagedType.Struct)] out object XDataValue);
        
        /// <summary>
        /// Both arguments are passed as VARIANTs, so the runtime type of each managed value decides
        /// how it is marshalled.
        /// </summary>
        [DispId(1027)]
        void SetXData([In()] [MarshalAs(UnmanagedType.Struct)] object XDataType, [In()] [MarshalAs(UnmanagedType.Struct)] object XDataValue);
        
        [DispId(1028)]
        void Delete();

        /// <summary>
        /// The LONG_PTR alias is only type-library metadata on a managed long, so this getter
        /// always returns 64 bits. The int-typed ObjectID32 and OwnerID32 further down have their
        /// own DispIds and slots.
        /// </summary>
        [DispId(1029)]
        [ComAliasName("Mirilix.Interop.acad18.LONG_PTR")]
        long ObjectID {
            [DispId(1029)]
            [TypeLibFunc(((System.Int16)(1024)))]
            [return: ComAliasName("Mirilix.Interop.acad18.LONG_PTR")]
            get;
        }
        /// <summary>
        /// Typed as object and marshalled as IDispatch, so callers get a late-bound reference
        /// rather than a typed wrapper.
        /// </summary>
        [DispId(1030)]
        object Application {
            [DispId(1030)]
            [TypeLibFunc(((System.Int16)(1024)))]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }
        
        /// <summary>
        /// TypeLibFunc 1088 is FNonBrowsable combined with FHidden (1024 + 64). The result is
        /// marshalled as an interface pointer and wrapped as AcadDatabase.
        /// </summary>
        [DispId(1031)]
        AcadDatabase Database {
            [DispId(1031)]
            [TypeLibFunc(((System.Int16)(1088)))]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        
        [DispId(1032)]
        bool HasExtensionDictionary {
            [DispId(1032)]
            [TypeLibFunc(((System.Int16)(1024)))]
            get;
        }
        
        /// <summary>
        /// Returns an interface pointer that the CLR wraps as AcadDictionary.
        /// </summary>
        [DispId(1033)]
        [return: MarshalAs(UnmanagedType.Interface)]
        AcadDictionary GetExtensionDictionary();
        [DispId(1034)]
        [ComAliasName("Mirilix.Interop.acad18.LONG_PTR")]
        long OwnerID {
            [DispId(1034)]
            [TypeLibFunc(((System.Int16)(1024)))]
            [return: ComAliasName("Mirilix.Interop.acad18.LONG_PTR")]
            get;
        }
        /// <summary>
        /// Like Application, this comes back as a plain IDispatch reference typed as object.
        /// </summary>
        [DispId(1035)]
        object Document {
            [DispId(1035)]
            [TypeLibFunc(((System.Int16)(1024)))]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }

        /// <summary>
        /// TypeLibFunc 64 is FHidden, so browsers hide the method, yet it stays fully callable
        /// through both the vtable and IDispatch.
        /// </summary>
        [DispId(1141)]
        [TypeLibFunc(((System.Int16)(64)))]
        void Erase();
        [DispId(1142)]
        int ObjectID32 {
            [DispId(1142)]
            [TypeLibFunc(((System.Int16)(1024)))]
            get;
        }
        [DispId(1143)]
        int OwnerID32 {
            [DispId(1143)]
            [TypeLibFunc(((System.Int16)(1024)))]
            get;
        }

        /// <summary>
        /// DispId 1302 is declared ahead of 1281. IDispatch lookups use the DispId, but early-bound
        /// calls use position, so moving this property changes which native slot every later member
        /// reaches.
        /// </summary>
        [DispId(1302)]
        AcadAcCmColor TrueColor {
            [DispId(1302)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
            [DispId(1302)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.Interface)]
            set;
        }
        [DispId(1281)]
        string Layer {
            [DispId(1281)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(1281)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
        [DispId(1282)]
        string Linetype {
            [DispId(1282)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(1282)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
        /// <summary>
        /// ACAD_NOUNITS is an alias on a plain double and does not change how the value is
        /// marshalled.
        /// </summary>
        [DispId(1283)]
        [ComAliasName("Mirilix.Interop.acad18.ACAD_NOUNITS")]
        double LinetypeScale {
            [DispId(1283)]
            [return: ComAliasName("Mirilix.Interop.acad18.ACAD_NOUNITS")]
            get;
            [DispId(1283)]
            [param: In()]
            [param: ComAliasName("Mirilix.Interop.acad18.ACAD_NOUNITS")]
            set;
        }
        /// <summary>
        /// Both accessors carry FNonBrowsable, so the flag has to be set on each accessor
        /// separately.
        /// </summary>
        [DispId(1284)]
        bool Visible {
            [DispId(1284)]
            [TypeLibFunc(((System.Int16)(1024)))]
            get;
            [DispId(1284)]
            [TypeLibFunc(((System.Int16)(1024)))]
            [param: In()]
            set;
        }
        /// <summary>
        /// CenterPoint goes in as a VARIANT and the result comes back as a VARIANT boxed into
        /// object.
        /// </summary>
        [DispId(1285)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object ArrayPolar([In()] int NumberOfObjects, [In()] double AngleToFill, [In()] [MarshalAs(UnmanagedType.Struct)] object CenterPoint);
        
        /// <summary>
        /// All six arguments are plain int or double values passed by value, and the result is a
        /// VARIANT.
        /// </summary>
        [DispId(1286)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object ArrayRectangular([In()] int NumberOfRows, [In()] int NumberOfColumns, [In()] int NumberOfLevels, [In()] double DistBetweenRows, [In()] double DistBetweenCols, [In()] double DistBetweenLevels);
        
        [DispId(1287)]
        void Highlight([In()] bool HighlightFlag);
        
        [DispId(1288)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object Copy();
        
        [DispId(1289)]
        void Move([In()] [MarshalAs(UnmanagedType.Struct)] object FromPoint, [In()] [MarshalAs(UnmanagedType.Struct)] object ToPoint);
        
        [DispId(1290)]
        void Rotate([In()] [MarshalAs(UnmanagedType.Struct)] object BasePoint, [In()] double RotationAngle);
        
        [DispId(1291)]
        void Rotate3D([In()] [MarshalAs(UnmanagedType.Struct)] object Point1, [In()] [MarshalAs(UnmanagedType.Struct)] object Point2, [In()] double RotationAngle);
        
        /// <summary>
        /// The two points go in as VARIANTs, and the result is an IDispatch reference typed as
        /// object.
        /// </summary>
        [DispId(1292)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object Mirror([In()] [MarshalAs(UnmanagedType.Struct)] object Point1, [In()] [MarshalAs(UnmanagedType.Struct)] object Point2);
        
        [DispId(1293)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object Mirror3D([In()] [MarshalAs(UnmanagedType.Struct)] object Point1, [In()] [MarshalAs(UnmanagedType.Struct)] object Point2, [In()] [MarshalAs(UnmanagedType.Struct)] object point3);
        
        [DispId(1294)]
        void ScaleEntity([In()] [MarshalAs(UnmanagedType.Struct)] object BasePoint, [In()] double ScaleFactor);
        
        [DispId(1295)]
        void TransformBy([In()] [MarshalAs(UnmanagedType.Struct)] object TransformationMatrix);
        
        [DispId(1296)]
        void Update();
        
        /// <summary>
        /// Both bounds come back as VARIANT out parameters, so the caller must inspect their
        /// runtime types.
        /// </summary>
        [DispId(1297)]
        void GetBoundingBox([Out()] [MarshalAs(UnmanagedType.Struct)] out object MinPoint, [Out()] [MarshalAs(UnmanagedType.Struct)] out object MaxPoint);
        
        /// <summary>
        /// IntersectObject is marshalled as IDispatch, so any COM object exposing IDispatch can be
        /// passed, not only one seen through this interface. The option is an enum passed as its
        /// underlying integer.
        /// </summary>
        [DispId(1298)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object IntersectWith([In()] [MarshalAs(UnmanagedType.IDispatch)] object IntersectObject, [In()] AcExtendOption option);
        
        [DispId(1299)]
        string PlotStyleName {
            [DispId(1299)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(1299)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
        /// <summary>
        /// The ACAD_LWEIGHT alias sits on an enum, so values cross as that enum's underlying
        /// integer.
        /// </summary>
        [DispId(1300)]
        [ComAliasName("Mirilix.Interop.acad18.ACAD_LWEIGHT")]
        ACAD_LWEIGHT Lineweight {
            [DispId(1300)]
            [return: ComAliasName("Mirilix.Interop.acad18.ACAD_LWEIGHT")]
            get;
            [DispId(1300)]
            [param: In()]
            [param: ComAliasName("Mirilix.Interop.acad18.ACAD_LWEIGHT")]
            set;
        }
        [DispId(1301)]
        AcadHyperlinks Hyperlinks {
            [DispId(1301)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        /// <summary>
        /// DispId 1399 is declared before 1397 and 1398. The slot order here, not DispId order, is
        /// what vtable calls depend on.
        /// </summary>
        [DispId(1399)]
        string Material {
            [DispId(1399)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(1399)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
        /// <summary>
        /// Flagged FNonBrowsable and FHidden (1088), read-only.
        /// </summary>
        [DispId(1397)]
        string EntityName {
            [DispId(1397)]
            [TypeLibFunc(((System.Int16)(1088)))]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        [DispId(1398)]
        int EntityType {
            [DispId(1398)]
            [TypeLibFunc(((System.Int16)(1088)))]
            get;
        }
        /// <summary>
        /// The name keeps its lower-case spelling because IDispatch binds by DispId, not by name.
        /// Both accessors are FHidden (64).
        /// </summary>
        [DispId(1280)]
        [ComAliasName("Mirilix.Interop.acad18.ACAD_COLOR")]
        ACAD_COLOR color {
            [DispId(1280)]
            [TypeLibFunc(((System.Int16)(64)))]
            [return: ComAliasName("Mirilix.Interop.acad18.ACAD_COLOR")]
            get;
            [DispId(1280)]
            [TypeLibFunc(((System.Int16)(64)))]
            [param: In()]
            [param: ComAliasName("Mirilix.Interop.acad18.ACAD_COLOR")]
            set;
        }
        /// <summary>
        /// DispIds restart at 1 from this member on. The members below are still reached by slot
        /// position through the vtable, so their declared order must be kept even where DispIds
        /// skip or run out of sequence.
        /// </summary>
        [DispId(1)]
        int Contrast {
            [DispId(1)]
            get;
            [DispId(1)]
            [param: In()]
            set;
        }
        
        [DispId(2)]
        int Fade {
            [DispId(2)]
            get;
            [DispId(2)]
            [param: In()]
            set;
        }
        
        /// <summary>
        /// Get and set both use a VARIANT, so the runtime type of the managed value decides how it
        /// is marshalled.
        /// </summary>
        [DispId(3)]
        object Position {
            [DispId(3)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
            [DispId(3)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.Struct)]
            set;
        }
        /// <summary>
        /// ACAD_ANGLE is an alias on a double and leaves marshalling unchanged.
        /// </summary>
        [DispId(4)]
        [ComAliasName("Mirilix.Interop.acad18.ACAD_ANGLE")]
        double Rotation {
            [DispId(4)]
            [return: ComAliasName("Mirilix.Interop.acad18.ACAD_ANGLE")]
            get;
            [DispId(4)]
            [param: In()]
            [param: ComAliasName("Mirilix.Interop.acad18.ACAD_ANGLE")]
            set;
        }
        [DispId(5)]
        double Width {
            [DispId(5)]
            get;
            [DispId(5)]
            [param: In()]
            set;
        }
        
        [DispId(6)]
        double Height {
            [DispId(6)]
            get;
            [DispId(6)]
            [param: In()]
            set;
        }
        
        [DispId(7)]
        string UnderlayName {
            [DispId(7)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(7)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
        
        [DispId(8)]
        string ItemName {
            [DispId(8)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(8)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
        
        /// <summary>
        /// DispId 9 is skipped and 10 follows 8. IDispatch needs no contiguous numbering, so the
        /// gap has no effect on calls.
        /// </summary>
        [DispId(10)]
        bool Monochrome {
            [DispId(10)]
            get;
            [DispId(10)]
            [param: In()]
            set;
        }
        
        /// <summary>
        /// DispId 15 sits before 11 in declaration order, so this member's slot comes before
        /// ClipBoundary's.
        /// </summary>
        [DispId(15)]
        bool AdjustForBackground {
            [DispId(15)]
            get;
            [DispId(15)]
            [param: In()]
            set;
        }
        
        /// <summary>
        /// Takes one VARIANT argument, named as it stands, and has no matching getter in this
        /// interface.
        /// </summary>
        [DispId(11)]
        void ClipBoundary([In()] [MarshalAs(UnmanagedType.Struct)] object boundry);
        /// <summary>
        /// ACAD_NOUNITS on a double, in the same form as LinetypeScale but reached by DispId 12.
        /// </summary>
        [DispId(12)]
        [ComAliasName("Mirilix.Interop.acad18.ACAD_NOUNITS")]
        double ScaleFactor {
            [DispId(12)]
            [return: ComAliasName("Mirilix.Interop.acad18.ACAD_NOUNITS")]
            get;
            [DispId(12)]
            [param: In()]
            [param: ComAliasName("Mirilix.Interop.acad18.ACAD_NOUNITS")]
            set;
        }
        /// <summary>
        /// The path string crosses as a BSTR in both directions.
        /// </summary>
        [DispId(13)]
        string File {
            [DispId(13)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(13)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
        
        [DispId(14)]
        bool UnderlayVisibility {
            [DispId(14)]
            get;
            [DispId(14)]
            [param: In()]
            set;
        }
        
        [DispId(16)]
        bool ClippingEnabled {
            [DispId(16)]
            get;
            [DispId(16)]
            [param: In()]
            set;
        }
        
        /// <summary>
        /// The last declared member, so it owns the final vtable slot; new members added after it
        /// leave existing slots unchanged. The enum is marshalled as its underlying integer.
        /// </summary>
        [DispId(17)]
        AcUnderlayLayerOverrideType UnderlayLayerOverrideApplied {
            [DispId(17)]
            get;
            [DispId(17)]
            [param: In()]
            set;
        }
    }
}
