/*
 * Wraps a COM class so managed code can edit an underlay entity and read or set its properties.
 * The class holds no logic of its own: every member is an extern InternalCall stub, and the
 * runtime forwards each call to the wrapped COM object. The public methods carry explicit dispatch
 * IDs. The members of IAcadDwfUnderlay are implemented explicitly, so they can be reached only
 * through a reference typed as that interface. Strings cross the boundary as BSTRs, object
 * parameters as VARIANTs, and returned objects as IDispatch or typed interfaces. No member uses
 * PreserveSig, so a failing HRESULT from the server is thrown as an exception instead of being
 * returned.
 */
namespace Mirilix.Interop.acad18
{
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// The Guid is the class ID that the runtime uses to create or match the COM object.
    /// ClassInterfaceType.None means no class interface is generated, so only the listed interfaces
    /// are exposed. ComSourceInterfaces names the event source as a null-separated list ended by a
    /// double null, and that source is what backs the IAcadObjectEvents_Event implementation.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None), ComSourceInterfaces("Mirilix.Interop.acad18.IAcadObjectEvents\0\0"), Guid("7EC3558C-E1A0-4E0B-92BD-17CEA1902A6B")]
    [ComImport]
    public class AcadDwfUnderlayClass : IAcadUnderlay, AcadDwfUnderlay, IAcadObjectEvents_Event, IAcadDwfUnderlay
    {
        /// <summary>
        /// Both results come back as VARIANTs through out parameters and must be unpacked by the
        /// caller. AppName is passed as a BSTR and selects which application's extended data the
        /// server returns.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x402)]
        public virtual extern void GetXData([In, MarshalAs(UnmanagedType.BStr)] string AppName, [MarshalAs(UnmanagedType.Struct)] out object XDataType, [MarshalAs(UnmanagedType.Struct)] out object XDataValue);
        /// <summary>
        /// The two arguments are sent as VARIANTs, and the server decides how they are paired and
        /// checked. Mismatched contents are rejected by the server and reach managed code as an
        /// exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x403)]
        public virtual extern void SetXData([In, MarshalAs(UnmanagedType.Struct)] object XDataType, [In, MarshalAs(UnmanagedType.Struct)] object XDataValue);
        /// <summary>
        /// Delete and Erase are separate server calls with their own dispatch IDs. After either
        /// one, further calls on this wrapper depend on how the server treats the removed object.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x404)]
        public virtual extern void Delete();
        /// <summary>
        /// The dictionary comes back as a typed interface, not as IDispatch, so no cast is needed.
        /// HasExtensionDictionary can be read first to check whether one exists.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x409)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern AcadDictionary GetExtensionDictionary();
        /// <summary>
        /// TypeLibFunc flag 64 is FHidden, so browsers of the type library hide this member, but it
        /// can still be called like any other.
        /// </summary>
        [TypeLibFunc((short) 64), MethodImpl(MethodImplOptions.InternalCall), DispId(0x475)]
        public virtual extern void Erase();
        /// <summary>
        /// The return is a VARIANT and is typed here only as object. The caller must inspect it to
        /// reach the new copies. CenterPoint is also passed as a VARIANT, so its shape is checked
        /// by the server, not by the compiler.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x505)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object ArrayPolar([In] int NumberOfObjects, [In] double AngleToFill, [In, MarshalAs(UnmanagedType.Struct)] object CenterPoint);
        /// <summary>
        /// The three counts are passed as 32-bit ints and the three spacings as doubles, in row,
        /// column, level order. Swapping arguments of the same type compiles without error but
        /// changes the resulting grid.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x506)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object ArrayRectangular([In] int NumberOfRows, [In] int NumberOfColumns, [In] int NumberOfLevels, [In] double DistBetweenRows, [In] double DistBetweenCols, [In] double DistBetweenLevels);
        /// <summary>
        /// A managed bool in a COM interop signature is marshaled as VARIANT_BOOL by default, so
        /// true and false map to the COM boolean values.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x507)]
        public virtual extern void Highlight([In] bool HighlightFlag);
        /// <summary>
        /// Returns the new object as a raw IDispatch reference typed as object. The caller casts it
        /// to the interface it needs.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x508)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        public virtual extern object Copy();
        /// <summary>
        /// Both points travel as VARIANTs. The displacement the server applies is the difference
        /// between ToPoint and FromPoint.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x509)]
        public virtual extern void Move([In, MarshalAs(UnmanagedType.Struct)] object FromPoint, [In, MarshalAs(UnmanagedType.Struct)] object ToPoint);
        /// <summary>
        /// RotationAngle is a plain double, and the unit it is read in is set by the server.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x50a)]
        public virtual extern void Rotate([In, MarshalAs(UnmanagedType.Struct)] object BasePoint, [In] double RotationAngle);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x50b)]
        public virtual extern void Rotate3D([In, MarshalAs(UnmanagedType.Struct)] object Point1, [In, MarshalAs(UnmanagedType.Struct)] object Point2, [In] double RotationAngle);
        /// <summary>
        /// Mirror and Mirror3D return the mirrored copy as IDispatch, unlike Move, Rotate and
        /// ScaleEntity, which return nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x50c)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        public virtual extern object Mirror([In, MarshalAs(UnmanagedType.Struct)] object Point1, [In, MarshalAs(UnmanagedType.Struct)] object Point2);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x50d)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        public virtual extern object Mirror3D([In, MarshalAs(UnmanagedType.Struct)] object Point1, [In, MarshalAs(UnmanagedType.Struct)] object Point2, [In, MarshalAs(UnmanagedType.Struct)] object point3);
        /// <summary>
        /// ScaleFactor is a plain double with no checks on the managed side, so zero or negative
        /// values go to the server unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x50e)]
        public virtual extern void ScaleEntity([In, MarshalAs(UnmanagedType.Struct)] object BasePoint, [In] double ScaleFactor);
        /// <summary>
        /// The matrix is wrapped in a single VARIANT, and its layout is validated only by the
        /// server.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x50f)]
        public virtual extern void TransformBy([In, MarshalAs(UnmanagedType.Struct)] object TransformationMatrix);
        /// <summary>
        /// Takes no arguments and returns nothing. Any failure the server reports still comes back
        /// as an exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x510)]
        public virtual extern void Update();
        /// <summary>
        /// Both corners come back as VARIANTs through out parameters, and the caller has to unpack
        /// them.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x511)]
        public virtual extern void GetBoundingBox([MarshalAs(UnmanagedType.Struct)] out object MinPoint, [MarshalAs(UnmanagedType.Struct)] out object MaxPoint);
        /// <summary>
        /// The other entity is passed as IDispatch, so any COM object with a dispatch interface
        /// fits this signature. The AcExtendOption value travels as a plain enum.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x512)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object IntersectWith([In, MarshalAs(UnmanagedType.IDispatch)] object IntersectObject, [In] AcExtendOption option);
        /// <summary>
        /// The single boundary argument is a VARIANT, so the boundary's shape is checked only by
        /// the server.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(11)]
        public virtual extern void ClipBoundary([In, MarshalAs(UnmanagedType.Struct)] object boundry);

        /// <summary>
        /// These explicitly implemented read-only properties have no setter. TypeLibFunc 0x400 is
        /// FNonBrowsable, which hides them from property browsers without blocking calls.
        /// </summary>
        extern string IAcadDwfUnderlay.Handle { [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc((short) 0x400)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        extern string IAcadDwfUnderlay.ObjectName { [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc((short) 0x400)] [return: MarshalAs(UnmanagedType.BStr)] get; }

        /// <summary>
        /// These explicit members repeat the public methods' signatures but have no DispId
        /// attribute. Calls through IAcadDwfUnderlay are bound by that interface's own declaration.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern void IAcadDwfUnderlay.GetXData([In, MarshalAs(UnmanagedType.BStr)] string AppName, [MarshalAs(UnmanagedType.Struct)] out object XDataType, [MarshalAs(UnmanagedType.Struct)] out object XDataValue);
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern void IAcadDwfUnderlay.SetXData([In, MarshalAs(UnmanagedType.Struct)] object XDataType, [In, MarshalAs(UnmanagedType.Struct)] object XDataValue);
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern void IAcadDwfUnderlay.Delete();
        /// <summary>
        /// The LONG_PTR alias is surfaced as a 64-bit long here, while ObjectID32 and OwnerID32
        /// give 32-bit int forms of the IDs.
        /// </summary>
        [ComAliasName("Mirilix.Interop.acad18.LONG_PTR")]
        extern long IAcadDwfUnderlay.ObjectID { [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc((short) 0x400)] [return: ComAliasName("Mirilix.Interop.acad18.LONG_PTR")] get; }
        extern object IAcadDwfUnderlay.Application { [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc((short) 0x400)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }
        /// <summary>
        /// TypeLibFunc 0x440 combines FHidden with FNonBrowsable.
        /// </summary>
        extern AcadDatabase IAcadDwfUnderlay.Database { [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc((short) 0x440)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        extern bool IAcadDwfUnderlay.HasExtensionDictionary { [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc((short) 0x400)] get; }

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        extern AcadDictionary IAcadDwfUnderlay.GetExtensionDictionary();
        [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc((short) 64)]
        extern void IAcadDwfUnderlay.Erase();
        [ComAliasName("Mirilix.Interop.acad18.LONG_PTR")]
        extern long IAcadDwfUnderlay.OwnerID { [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc((short) 0x400)] [return: ComAliasName("Mirilix.Interop.acad18.LONG_PTR")] get; }
        extern object IAcadDwfUnderlay.Document { [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc((short) 0x400)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }
        /// <summary>
        /// A 32-bit counterpart to ObjectID, for callers that need an int ID rather than a long.
        /// </summary>
        extern int IAcadDwfUnderlay.ObjectID32 { [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc((short) 0x400)] get; }
        extern int IAcadDwfUnderlay.OwnerID32 { [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc((short) 0x400)] get; }
        /// <summary>
        /// Both the getter and the setter pass the color object as a typed interface. The value set
        /// is whatever object the caller supplies.
        /// </summary>
        extern AcadAcCmColor IAcadDwfUnderlay.TrueColor { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In, MarshalAs(UnmanagedType.Interface)] set; }
        extern string IAcadDwfUnderlay.Layer { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        extern string IAcadDwfUnderlay.Linetype { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        /// <summary>
        /// The ACAD_NOUNITS alias only marks the double as unitless in the type library. Marshaling
        /// is the same as for any plain double.
        /// </summary>
        [ComAliasName("Mirilix.Interop.acad18.ACAD_NOUNITS")]
        extern double IAcadDwfUnderlay.LinetypeScale { [MethodImpl(MethodImplOptions.InternalCall)] [return: ComAliasName("Mirilix.Interop.acad18.ACAD_NOUNITS")] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In, ComAliasName("Mirilix.Interop.acad18.ACAD_NOUNITS")] set; }
        /// <summary>
        /// Visible has both accessors marked FNonBrowsable. The getter and setter marshal a bool as
        /// VARIANT_BOOL.
        /// </summary>
        extern bool IAcadDwfUnderlay.Visible { [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc((short) 0x400)] get; [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc((short) 0x400)] [param: In] set; }

        /// <summary>
        /// The explicit editing members repeat the public ones. Casting to IAcadDwfUnderlay leads
        /// to these declarations instead of the DispId-tagged public methods.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        extern object IAcadDwfUnderlay.ArrayPolar([In] int NumberOfObjects, [In] double AngleToFill, [In, MarshalAs(UnmanagedType.Struct)] object CenterPoint);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        extern object IAcadDwfUnderlay.ArrayRectangular([In] int NumberOfRows, [In] int NumberOfColumns, [In] int NumberOfLevels, [In] double DistBetweenRows, [In] double DistBetweenCols, [In] double DistBetweenLevels);
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern void IAcadDwfUnderlay.Highlight([In] bool HighlightFlag);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        extern object IAcadDwfUnderlay.Copy();
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern void IAcadDwfUnderlay.Move([In, MarshalAs(UnmanagedType.Struct)] object FromPoint, [In, MarshalAs(UnmanagedType.Struct)] object ToPoint);
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern void IAcadDwfUnderlay.Rotate([In, MarshalAs(UnmanagedType.Struct)] object BasePoint, [In] double RotationAngle);
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern void IAcadDwfUnderlay.Rotate3D([In, MarshalAs(UnmanagedType.Struct)] object Point1, [In, MarshalAs(UnmanagedType.Struct)] object Point2, [In] double RotationAngle);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        extern object IAcadDwfUnderlay.Mirror([In, MarshalAs(UnmanagedType.Struct)] object Point1, [In, MarshalAs(UnmanagedType.Struct)] object Point2);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        extern object IAcadDwfUnderlay.Mirror3D([In, MarshalAs(UnmanagedType.Struct)] object Point1, [In, MarshalAs(UnmanagedType.Struct)] object Point2, [In, MarshalAs(UnmanagedType.Struct)] object point3);
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern void IAcadDwfUnderlay.ScaleEntity([In, MarshalAs(UnmanagedType.Struct)] object BasePoint, [In] double ScaleFactor);
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern void IAcadDwfUnderlay.TransformBy([In, MarshalAs(UnmanagedType.Struct)] object TransformationMatrix);
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern void IAcadDwfUnderlay.Update();
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern void IAcadDwfUnderlay.GetBoundingBox([MarshalAs(UnmanagedType.Struct)] out object MinPoint, [MarshalAs(UnmanagedType.Struct)] out object MaxPoint);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        extern object IAcadDwfUnderlay.IntersectWith([In, MarshalAs(UnmanagedType.IDispatch)] object IntersectObject, [In] AcExtendOption option);
        /// <summary>
        /// Plot style names are sent and received as BSTRs, and the server checks whether a name is
        /// valid.
        /// </summary>
        extern string IAcadDwfUnderlay.PlotStyleName { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        /// <summary>
        /// Lineweight is a typed ACAD_LWEIGHT enum rather than a raw int, so the compiler limits
        /// callers to that enum type.
        /// </summary>
        [ComAliasName("Mirilix.Interop.acad18.ACAD_LWEIGHT")]
        extern ACAD_LWEIGHT IAcadDwfUnderlay.Lineweight { [MethodImpl(MethodImplOptions.InternalCall)] [return: ComAliasName("Mirilix.Interop.acad18.ACAD_LWEIGHT")] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In, ComAliasName("Mirilix.Interop.acad18.ACAD_LWEIGHT")] set; }
        extern AcadHyperlinks IAcadDwfUnderlay.Hyperlinks { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        extern string IAcadDwfUnderlay.Material { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        /// <summary>
        /// EntityName and EntityType are read-only, hidden and non-browsable (0x440).
        /// </summary>
        extern string IAcadDwfUnderlay.EntityName { [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc((short) 0x440)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        extern int IAcadDwfUnderlay.EntityType { [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc((short) 0x440)] get; }
        /// <summary>
        /// The lower-case color property is flagged hidden (0x40) on both accessors. TrueColor is
        /// the browsable color member on this interface.
        /// </summary>
        [ComAliasName("Mirilix.Interop.acad18.ACAD_COLOR")]
        extern ACAD_COLOR IAcadDwfUnderlay.color { [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc((short) 0x40)] [return: ComAliasName("Mirilix.Interop.acad18.ACAD_COLOR")] get; [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc((short) 0x40)] [param: In, ComAliasName("Mirilix.Interop.acad18.ACAD_COLOR")] set; }
        /// <summary>
        /// Declared as the explicit twin of the public ClipBoundary, with the same VARIANT
        /// argument.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern void IAcadDwfUnderlay.ClipBoundary([In, MarshalAs(UnmanagedType.Struct)] object boundry);
        /// <summary>
        /// ScaleFactor here is a property, separate from the ScaleEntity method. Setting it sends a
        /// unitless double straight to the server.
        /// </summary>
        [ComAliasName("Mirilix.Interop.acad18.ACAD_NOUNITS")]
        extern double IAcadDwfUnderlay.ScaleFactor { [MethodImpl(MethodImplOptions.InternalCall)] [return: ComAliasName("Mirilix.Interop.acad18.ACAD_NOUNITS")] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In, ComAliasName("Mirilix.Interop.acad18.ACAD_NOUNITS")] set; }
        /// <summary>
        /// Contrast and Fade are plain 32-bit ints. Range checks, if any, happen on the server
        /// side.
        /// </summary>
        extern int IAcadDwfUnderlay.Contrast { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }
        extern int IAcadDwfUnderlay.Fade { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }
        /// <summary>
        /// Position is read and written as a VARIANT, so a value that is read can be passed back to
        /// the setter unchanged.
        /// </summary>
        extern object IAcadDwfUnderlay.Position { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Struct)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In, MarshalAs(UnmanagedType.Struct)] set; }
        /// <summary>
        /// The path is sent as a BSTR. Whether the file exists is not checked in managed code.
        /// </summary>
        extern string IAcadDwfUnderlay.File { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        /// <summary>
        /// The ACAD_ANGLE alias only labels this double in the type library. The unit it is read in
        /// is decided by the server.
        /// </summary>
        [ComAliasName("Mirilix.Interop.acad18.ACAD_ANGLE")]
        extern double IAcadDwfUnderlay.Rotation { [MethodImpl(MethodImplOptions.InternalCall)] [return: ComAliasName("Mirilix.Interop.acad18.ACAD_ANGLE")] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In, ComAliasName("Mirilix.Interop.acad18.ACAD_ANGLE")] set; }
        /// <summary>
        /// Width and Height are independent double properties, and setting one does not touch the
        /// other on the managed side.
        /// </summary>
        extern double IAcadDwfUnderlay.Width { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }
        extern double IAcadDwfUnderlay.Height { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }
        /// <summary>
        /// UnderlayName and ItemName are both read-write BSTR properties that marshal the same way.
        /// </summary>
        extern string IAcadDwfUnderlay.UnderlayName { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        extern string IAcadDwfUnderlay.ItemName { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        /// <summary>
        /// These flags, down to ClippingEnabled, all marshal as VARIANT_BOOL on get and set.
        /// </summary>
        extern bool IAcadDwfUnderlay.Monochrome { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }
        extern bool IAcadDwfUnderlay.AdjustForBackground { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }
        extern bool IAcadDwfUnderlay.UnderlayVisibility { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }
        extern bool IAcadDwfUnderlay.ClippingEnabled { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }
        /// <summary>
        /// The override mode is a typed enum on both accessors, so callers must pass an
        /// AcUnderlayLayerOverrideType value.
        /// </summary>
        extern AcUnderlayLayerOverrideType IAcadDwfUnderlay.UnderlayLayerOverrideApplied { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }
    }
}
