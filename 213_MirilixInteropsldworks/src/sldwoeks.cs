/*
 * Declares runtime-callable wrapper classes for COM objects: each [ComImport] class has bodiless
 * extern methods, and the runtime forwards every call through the COM interfaces the class lists.
 * Arguments and results are converted at the boundary by the attributes on each parameter: strings
 * as BSTR, objects as IDispatch or VARIANT, and typed arguments as interface pointers. EntityClass
 * carries the entity operations, and its DispId numbers are what late-bound callers resolve, so
 * they must stay in step with the type library. The enumerator classes share one IEnum-style
 * contract: Next hands out elements with a fetched count, Skip advances, Reset rewinds and Clone
 * copies the position, with all state held by the COM object.
 */
using Mirilix.Interop.sldworks;
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Mirilix.Interop.sldworks
{
    // Entity class with ClassInterface(None)
    [ComImport]
    [TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
    [Guid("83A33D66-27C5-11CE-BFD4-00400513BB57")]
    [ClassInterface(ClassInterfaceType.None)]
    public class EntityClass : IEntity, Entity
    {
        /// <summary>
        /// The identifier is copied into a BSTR for the call and the int result is returned
        /// unchanged; the string-attribute methods below take their DefinitionTag as the same int
        /// type.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65537)]
        public virtual extern int CreateStringAttributeDefinition([In, MarshalAs(UnmanagedType.BStr)] string IdentifierString);

        /// <summary>
        /// The bool arguments and results in this class use the default COM boolean conversion,
        /// where VARIANT_BOOL is -1 for true and 0 for false, and the marshaller maps it to and
        /// from a .NET bool.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65538)]
        public virtual extern bool CreateStringAttribute([In] int DefinitionTag, [In, MarshalAs(UnmanagedType.BStr)] string StringValue);

        /// <summary>
        /// The marshaller builds a managed string from the returned BSTR and then frees the BSTR; a
        /// null BSTR arrives as null, so check for it before using the text.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65539)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string FindStringAttribute([In] int DefinitionTag);

        /// <summary>
        /// A false result is just a value; only a failing HRESULT from the COM object is turned
        /// into an exception here.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65540)]
        public virtual extern bool RemoveStringAttribute([In] int DefinitionTag);

        /// <summary>
        /// The definition goes out as an IDispatch pointer and the result returns as an untyped
        /// wrapper object, so a caller must cast it or use late binding; WhichOne is passed through
        /// as given.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65541)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        public virtual extern object FindAttribute([In, MarshalAs(UnmanagedType.IDispatch)] object AttributeDef, [In] int WhichOne);

        /// <summary>
        /// The typed counterpart of FindAttribute: the argument must already be an AttributeDef at
        /// compile time, and the result arrives as an Attribute with no cast needed.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65542)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern Attribute IFindAttribute([In, MarshalAs(UnmanagedType.Interface)] AttributeDef AttributeDef, [In] int WhichOne);

        /// <summary>
        /// Each Select overload in this class calls a separate COM member on the same object, and
        /// they differ only in the arguments they pass.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65543)]
        public virtual extern bool Select([In] bool AppendFlag);

        /// <summary>
        /// This declaration hides Object.GetType, so on a reference typed as EntityClass, GetType()
        /// returns the COM int, not a System.Type; cast to object first to get the runtime type.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65544)]
        public virtual extern int GetType();

        /// <summary>
        /// The result comes back as an IDispatch-based wrapper; IGetComponent below returns the
        /// same kind of data through a typed interface.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65545)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        public virtual extern object GetComponent();

        /// <summary>
        /// The returned interface pointer is wrapped as Component, so members can be called without
        /// late binding.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65546)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern Component IGetComponent();

        /// <summary>
        /// AppendFlag and Mark are both passed straight through; the return value reports the
        /// outcome as a bool.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65547)]
        public virtual extern bool SelectByMark([In] bool AppendFlag, [In] int Mark);

        /// <summary>
        /// With no return value, the only failure a caller can see is the exception raised from a
        /// failing HRESULT.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65549)]
        public virtual extern void DeleteModelName();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65550)]
        public virtual extern bool DeSelect();

        /// <summary>
        /// The result is typed as Component2 rather than Component, and it is reached through its
        /// own dispatch number.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65551)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern Component2 IGetComponent2();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65552)]
        public virtual extern bool Select2([In] bool Append, [In] int Mark);

        /// <summary>
        /// A null Callout is sent as a null interface pointer rather than rejected on the managed
        /// side.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65553)]
        public virtual extern bool Select3([In] bool Append, [In] int Mark, [In, MarshalAs(UnmanagedType.Interface)] Callout Callout);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65555)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern Entity GetSafeEntity();

        /// <summary>
        /// The SelectData argument goes out as an interface pointer, so the COM object reads it
        /// directly rather than reading a copy.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65556)]
        public virtual extern bool Select4([In] bool Append, [In, MarshalAs(UnmanagedType.Interface)] SelectData Data);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65557)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern DrawingComponent GetDrawingComponent([In, MarshalAs(UnmanagedType.Interface)] View View);

        /// <summary>
        /// Parameter is sent as a VARIANT, and Position1 and Position2 come back as VARIANTs
        /// converted to whatever managed type they hold; for example, a VARIANT holding a SAFEARRAY
        /// of doubles arrives as double[]. Distance is a plain double out-value and the int result
        /// is passed through.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65558)]
        public virtual extern int GetDistance([In, MarshalAs(UnmanagedType.IDispatch)] object BaseEntity, [In] bool MinDistance, [In, MarshalAs(UnmanagedType.Struct)] object Parameter, [MarshalAs(UnmanagedType.Struct)] out object Position1, [MarshalAs(UnmanagedType.Struct)] out object Position2, out double Distance);

        /// <summary>
        /// Here Parameter is passed by reference as a pointer to one double, so the callee can both
        /// read and overwrite it, and each position comes back as a single double.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65559)]
        public virtual extern int IGetDistance([In, MarshalAs(UnmanagedType.Interface)] Entity BaseEntity, [In] bool MinDistance, [In] ref double Parameter, out double Position1, out double Position2, out double Distance);
    }

    // EnumBodies2 with ClassInterface(None)
    [ComImport]
    [TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
    [Guid("F5519211-91AC-4234-8C2F-42725BC6B3FE")]
    [ClassInterface(ClassInterfaceType.None)]
    public class EnumBodies2Class : IEnumBodies2, EnumBodies2
    {
        /// <summary>
        /// Rgelt is marshalled as one interface reference, so at most one element comes back per
        /// call, and PceltFetched is set to how many were fetched. Because the method returns void,
        /// the end-of-sequence success code raises no exception, so the count is the only end
        /// signal. Trace: set fetched to 0 and call Next(1, out b, ref fetched); a result of 1
        /// means b is valid, and a result of 0 means stop.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Next([In] int Celt, [MarshalAs(UnmanagedType.Interface)] out Body2 Rgelt, [In, Out] ref int PceltFetched);

        /// <summary>
        /// Skipping past the end returns a success code that raises no exception, so the overrun
        /// only shows up when the next Next call reports 0 fetched.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Skip([In] int Celt);

        /// <summary>
        /// Rewinds this enumerator only; clones made earlier keep their own positions.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Reset();

        /// <summary>
        /// The clone starts at the current position and then advances on its own, so one pass can
        /// be saved while another continues.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Clone([MarshalAs(UnmanagedType.Interface)] out EnumBodies2 Ppenum);
    }

    // EnumBodies with ClassInterface(None)
    [ComImport]
    [TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate | System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    [Guid("83A33D97-27C5-11CE-BFD4-00400513BB57")]
    [ClassInterface(ClassInterfaceType.None)]
    public class EnumBodiesClass : IEnumBodies, EnumBodies
    {
        /// <summary>
        /// Same contract as EnumBodies2Class, but the elements are typed Body; the FHidden flag
        /// marks the class hidden in type-library browsers without changing how calls behave.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Next([In] int Celt, [MarshalAs(UnmanagedType.Interface)] out Body Rgelt, [In, Out] ref int PceltFetched);

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Skip([In] int Celt);

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Reset();

        /// <summary>
        /// The clone is an EnumBodies, not an EnumBodies2, so the two enumerator families cannot be
        /// mixed.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Clone([MarshalAs(UnmanagedType.Interface)] out EnumBodies Ppenum);
    }

    // EnumCoEdges with ClassInterface(None)
    [ComImport]
    [TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
    [Guid("83A33D62-27C5-11CE-BFD4-00400513BB57")]
    [ClassInterface(ClassInterfaceType.None)]
    public class EnumCoEdgesClass : IEnumCoEdges, EnumCoEdges
    {
        /// <summary>
        /// Yields CoEdge elements one per call; stop when PceltFetched comes back as 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Next([In] int Celt, [MarshalAs(UnmanagedType.Interface)] out CoEdge Rgelt, [In, Out] ref int PceltFetched);

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Skip([In] int Celt);

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Reset();

        /// <summary>
        /// The clone is independent of this enumerator after it is created, so a Reset on either
        /// one leaves the other in place.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Clone([MarshalAs(UnmanagedType.Interface)] out EnumCoEdges Ppenum);
    }

    // EnumComponents2 with ClassInterface(None)
    [ComImport]
    [TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
    [Guid("FD27DA22-03E0-4DB9-82DA-FCF94B11A2FE")]
    [ClassInterface(ClassInterfaceType.None)]
    public class EnumComponents2Class : IEnumComponents2, EnumComponents2
    {
        /// <summary>
        /// Elements are typed Component2; the PceltFetched count, not the element, shows whether
        /// anything was returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Next([In] int Celt, [MarshalAs(UnmanagedType.Interface)] out Component2 Rgelt, [In, Out] ref int PceltFetched);

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Skip([In] int Celt);

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Reset();

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Clone([MarshalAs(UnmanagedType.Interface)] out EnumComponents2 Ppenum);
    }

    // EnumComponents with ClassInterface(None)
    [ComImport]
    [TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate | System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    [Guid("51EFB945-D449-11D3-AEBE-00C04F683CBA")]
    [ClassInterface(ClassInterfaceType.None)]
    public class EnumComponentsClass : IEnumComponents, EnumComponents
    {
        /// <summary>
        /// A hidden counterpart of EnumComponents2Class whose elements are typed Component.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Next([In] int Celt, [MarshalAs(UnmanagedType.Interface)] out Component Rgelt, [In, Out] ref int PceltFetched);

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Skip([In] int Celt);

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Reset();

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Clone([MarshalAs(UnmanagedType.Interface)] out EnumComponents Ppenum);
    }

    // EnumCurves with ClassInterface(None)
    [ComImport]
    [TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
    [Guid("5B57E3BD-7139-11D3-AEA2-00C04F683CBA")]
    [ClassInterface(ClassInterfaceType.None)]
    public class EnumCurvesClass : IEnumCurves, EnumCurves
    {
        /// <summary>
        /// Yields Curve elements one at a time, with the same end-of-sequence rule as the other
        /// enumerators.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Next([In] int Celt, [MarshalAs(UnmanagedType.Interface)] out Curve Rgelt, [In, Out] ref int PceltFetched);

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Skip([In] int Celt);

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Reset();

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Clone([MarshalAs(UnmanagedType.Interface)] out EnumCurves Ppenum);
    }

    // EnumDisplayDimensions with ClassInterface(None)
    [ComImport]
    [TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
    [Guid("83A33DAC-27C5-11CE-BFD4-00400513BB57")]
    [ClassInterface(ClassInterfaceType.None)]
    public class EnumDisplayDimensionsClass : IEnumDisplayDimensions, EnumDisplayDimensions
    {
        /// <summary>
        /// Each successful call returns one DisplayDimension and sets PceltFetched to 1.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Next([In] int Celt, [MarshalAs(UnmanagedType.Interface)] out DisplayDimension Rgelt, [In, Out] ref int PceltFetched);

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Skip([In] int Celt);

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Reset();

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Clone([MarshalAs(UnmanagedType.Interface)] out EnumDisplayDimensions Ppenum);
    }

    // EnumDocuments2 with ClassInterface(None)
    [ComImport]
    [TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
    [Guid("FCE9FE1B-A6B2-4AB9-817D-D49F14E7F783")]
    [ClassInterface(ClassInterfaceType.None)]
    public class EnumDocuments2Class : IEnumDocuments2, EnumDocuments2
    {
        /// <summary>
        /// Elements are typed ModelDoc2; the out reference is written by the COM object, not by
        /// managed code.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Next([In] int Celt, [MarshalAs(UnmanagedType.Interface)] out ModelDoc2 Rgelt, [In, Out] ref int PceltFetched);

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Skip([In] int Celt);

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Reset();

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Clone([MarshalAs(UnmanagedType.Interface)] out EnumDocuments2 Ppenum);
    }

    // EnumDocuments with ClassInterface(None)
    [ComImport]
    [TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate | System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    [Guid("83A33DB4-27C5-11CE-BFD4-00400513BB57")]
    [ClassInterface(ClassInterfaceType.None)]
    public class EnumDocumentsClass : IEnumDocuments, EnumDocuments
    {
        /// <summary>
        /// A hidden counterpart of EnumDocuments2Class that yields ModelDoc elements.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Next([In] int Celt, [MarshalAs(UnmanagedType.Interface)] out ModelDoc Rgelt, [In, Out] ref int PceltFetched);

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Skip([In] int Celt);

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Reset();

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Clone([MarshalAs(UnmanagedType.Interface)] out EnumDocuments Ppenum);
    }

    // EnumDrSections with ClassInterface(None)
    [ComImport]
    [TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
    [Guid("585A6A16-E95B-11D3-AEBC-00C04F603FAF")]
    [ClassInterface(ClassInterfaceType.None)]
    public class EnumDrSectionsClass : IEnumDrSections, EnumDrSections
    {
        /// <summary>
        /// Yields DrSection elements; PceltFetched must be read after every call to detect the end.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Next([In] int Celt, [MarshalAs(UnmanagedType.Interface)] out DrSection Rgelt, [In, Out] ref int PceltFetched);

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Skip([In] int Celt);

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Reset();

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Clone([MarshalAs(UnmanagedType.Interface)] out EnumDrSections Ppenum);
    }

    // EnumEdges with ClassInterface(None)
    [ComImport]
    [TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
    [Guid("83A33D60-27C5-11CE-BFD4-00400513BB57")]
    [ClassInterface(ClassInterfaceType.None)]
    public class EnumEdgesClass : IEnumEdges, EnumEdges
    {
        /// <summary>
        /// Yields Edge elements under the same one-per-call contract.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Next([In] int Celt, [MarshalAs(UnmanagedType.Interface)] out Edge Rgelt, [In, Out] ref int PceltFetched);

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Skip([In] int Celt);

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Reset();

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Clone([MarshalAs(UnmanagedType.Interface)] out EnumEdges Ppenum);
    }

    // EnumFaces2 with ClassInterface(None)
    [ComImport]
    [TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
    [Guid("5F269D24-E7A6-45B4-8850-15983215B0FE")]
    [ClassInterface(ClassInterfaceType.None)]
    public class EnumFaces2Class : IEnumFaces2, EnumFaces2
    {
        /// <summary>
        /// Elements are typed Face2, and the clones come back as EnumFaces2.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Next([In] int Celt, [MarshalAs(UnmanagedType.Interface)] out Face2 Rgelt, [In, Out] ref int PceltFetched);

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Skip([In] int Celt);

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Reset();

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Clone([MarshalAs(UnmanagedType.Interface)] out EnumFaces2 Ppenum);
    }

    // EnumFaces with ClassInterface(None)
    [ComImport]
    [TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate | System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    [Guid("83A33D5C-27C5-11CE-BFD4-00400513BB57")]
    [ClassInterface(ClassInterfaceType.None)]
    public class EnumFacesClass : IEnumFaces, EnumFaces
    {
        /// <summary>
        /// A hidden counterpart of EnumFaces2Class that yields Face elements.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Next([In] int Celt, [MarshalAs(UnmanagedType.Interface)] out Face Rgelt, [In, Out] ref int PceltFetched);

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Skip([In] int Celt);

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Reset();

        /// <summary>
        /// The clone is an EnumFaces and keeps its own position from the moment it is made.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Clone([MarshalAs(UnmanagedType.Interface)] out EnumFaces Ppenum);
    }
}
