/*
 * Wraps a late-bound paper-space block object and exposes its properties, entity-creation methods,
 * enumeration and Modified event through typed members. Every property read or write and every
 * method call is forwarded by name with reflection InvokeMember to the object held in m_oThis, so
 * a member name that the underlying object does not recognise fails only at run time. Results that
 * stand for drawing objects are wrapped in a fresh wrapper instance on each call, while a few
 * results are returned raw. Arguments that are themselves wrappers are unwrapped to their
 * MirilixInteropHandle before forwarding. Subscribing to Modified lazily creates one event
 * provider bound to the handle held at that moment.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Remoting;

namespace Mirilix.Interop.acad
{
    /// <summary>
    /// Declares IAcadObjectEvents as the source interface for outgoing events, and marks Item as
    /// the default member for callers that bind by reflection.
    /// </summary>
    [ComSourceInterfaces(typeof(IAcadObjectEvents))]
    [DefaultMember("Item")]
    [Guid("E6DE2C14-5BD6-4D81-B019-1FE5A40148C5")]
    public class AcadPaperSpace : InteropMirilixBase, IAcadPaperSpace, IAcadBlock, IAcadObject, IEnumerable, IAcadObjectEvents_Event
    {
        /// <summary>
        /// Target of every forwarded call; it is set by the constructor and can be replaced through
        /// the MirilixInteropHandle setter, which redirects all later calls.
        /// </summary>
        private object m_oThis;
        /// <summary>
        /// Null until EventProvider is first read, then cached for the life of this wrapper.
        /// </summary>
        private IAcadObjectEvents_EventProvider m_oEventProvider;

        /// <summary>
        /// Passes the handle to the base class and also keeps its own copy, which all the
        /// forwarding helpers below use.
        /// </summary>
        public AcadPaperSpace(object acadObjectHandle) : base(acadObjectHandle)
        {
            m_oThis = acadObjectHandle;
        }

        /// <summary>
        /// Creates the provider on first access from whatever m_oThis holds at that moment; if the
        /// handle is replaced later, the cached provider stays bound to the earlier object.
        /// </summary>
        public IAcadObjectEvents_EventProvider EventProvider
        {
            get
            {
                if (m_oEventProvider == null)
                {
                    m_oEventProvider = new IAcadObjectEvents_EventProvider(m_oThis);
                }
                return m_oEventProvider;
            }
        }

        /// <summary>
        /// Both accessors go through EventProvider, so even a remove made before any add creates
        /// the provider.
        /// </summary>
        public event IAcadObjectEvents_ModifiedEventHandler Modified
        {
            add { EventProvider.Modified += value; }
            remove { EventProvider.Modified -= value; }
        }

        /// <summary>
        /// Builds a new wrapper around the wrapper's Value rather than reusing any existing
        /// AcadPaperSpace for that object.
        /// </summary>
        public static explicit operator AcadPaperSpace(ObjectWrapper obj)
        {
            return new AcadPaperSpace(obj.Value);
        }

        /// <summary>
        /// Equality compares the wrapped handles by reference, not the wrappers: two wrappers built
        /// from the same handle h compare equal, while wrappers around different handles do not.
        /// </summary>
        public static bool operator ==(AcadPaperSpace a, AcadPaperSpace b)
        {
            // Covers the same instance and also two null operands, which therefore compare equal.
            if (object.ReferenceEquals(a, b))
            {
                return true;
            }
            // The casts to object make these plain reference checks instead of recursive calls
            // into this operator; exactly one null operand yields false.
            if ((object)a == null || (object)b == null)
            {
                return false;
            }
            // Both sides are typed object, so this is reference equality on the handles.
            return a.MirilixInteropHandle == b.MirilixInteropHandle;
        }

        /// <summary>
        /// Defined as the negation of ==, so the null and handle rules are the same.
        /// </summary>
        public static bool operator !=(AcadPaperSpace a, AcadPaperSpace b)
        {
            return !(a == b);
        }

        /// <summary>
        /// Reads a property by name on the runtime type of the handle; any exception the call
        /// raises reaches the caller unchanged, since nothing here catches it.
        /// </summary>
        private object GetComProperty(string name)
        {
            return m_oThis.GetType().InvokeMember(name, BindingFlags.GetProperty, null, m_oThis, null);
        }

        /// <summary>
        /// Passes the value as the single argument of the property set; the value is not converted
        /// here.
        /// </summary>
        private void SetComProperty(string name, object value)
        {
            m_oThis.GetType().InvokeMember(name, BindingFlags.SetProperty, null, m_oThis, new object[] { value });
        }

        /// <summary>
        /// The params array is forwarded as the argument list, so a call with no extra arguments
        /// passes an empty array.
        /// </summary>
        private object InvokeComMethod(string name, params object[] args)
        {
            return m_oThis.GetType().InvokeMember(name, BindingFlags.InvokeMethod, null, m_oThis, args);
        }

        public virtual string Handle
        {
            // A cast to string yields null when the forwarded read returns null, whereas the bool,
            // int and long casts below unbox and throw when the read returns null.
            get { return (string)GetComProperty("Handle"); }
        }

        public virtual string ObjectName
        {
            get { return (string)GetComProperty("ObjectName"); }
        }

        public virtual long ObjectID
        {
            // Unboxing requires the returned value to be a boxed long exactly; a boxed int would
            // throw InvalidCastException here.
            get { return (long)GetComProperty("ObjectID"); }
        }

        public virtual object Application
        {
            get { return GetComProperty("Application"); }
        }

        public virtual AcadDatabase Database
        {
            // Each read builds a new AcadDatabase, so two reads give two distinct wrapper
            // instances.
            get { return new AcadDatabase(GetComProperty("Database")); }
        }

        public virtual bool HasExtensionDictionary
        {
            // The unboxing cast throws if the forwarded read returns null or a non-bool value.
            get { return (bool)GetComProperty("HasExtensionDictionary"); }
        }

        public virtual long OwnerID
        {
            get { return (long)GetComProperty("OwnerID"); }
        }

        public virtual object Document
        {
            get { return GetComProperty("Document"); }
        }

        public virtual int Count
        {
            // Unboxing to int requires a boxed int; a boxed short or long would throw.
            get { return (int)GetComProperty("Count"); }
        }

        public virtual string Name
        {
            get { return (string)GetComProperty("Name"); }
            // The setter forwards the new value unchanged, and a null value is passed through as
            // null.
            set { SetComProperty("Name", value); }
        }

        public virtual object Origin
        {
            // Origin is passed raw in both directions, so callers supply and receive whatever
            // point representation the wrapped object uses.
            get { return GetComProperty("Origin"); }
            set { SetComProperty("Origin", value); }
        }

        public virtual bool IsLayout
        {
            get { return (bool)GetComProperty("IsLayout"); }
        }

        public virtual AcadLayout Layout
        {
            get { return new AcadLayout(GetComProperty("Layout")); }
        }

        public virtual bool IsXRef
        {
            get { return (bool)GetComProperty("IsXRef"); }
        }

        public virtual AcadDatabase XRefDatabase
        {
            get { return new AcadDatabase(GetComProperty("XRefDatabase")); }
        }

        public virtual string Path
        {
            get { return (string)GetComProperty("Path"); }
            set { SetComProperty("Path", value); }
        }

        public virtual string Comments
        {
            get { return (string)GetComProperty("Comments"); }
            set { SetComProperty("Comments", value); }
        }

        public virtual AcInsertUnits Units
        {
            // Unboxing to the enum type succeeds when the value is boxed as the enum or its
            // underlying type, so an int coming back from the wrapped object converts directly.
            get { return (AcInsertUnits)GetComProperty("Units"); }
            set { SetComProperty("Units", value); }
        }

        public virtual bool Explodable
        {
            get { return (bool)GetComProperty("Explodable"); }
            set { SetComProperty("Explodable", value); }
        }

        public virtual AcBlockScaling BlockScaling
        {
            get { return (AcBlockScaling)GetComProperty("BlockScaling"); }
            set { SetComProperty("BlockScaling", value); }
        }

        public virtual bool IsDynamicBlock
        {
            get { return (bool)GetComProperty("IsDynamicBlock"); }
        }

        /// <summary>
        /// Exposes the raw handle that other wrappers pass on when they hand this object to a
        /// forwarded call; setting it retargets every later property read and method call.
        /// </summary>
        public virtual object MirilixInteropHandle
        {
            get { return m_oThis; }
            set { m_oThis = value; }
        }

        /// <summary>
        /// All eleven arguments are forwarded in declaration order, and the result is wrapped
        /// without a null check.
        /// </summary>
        public virtual AcadMInsertBlock AddMInsertBlock(object InsertionPoint, string Name, double Xscale, double Yscale, double Zscale, double Rotation, int NumRows, int NumColumns, int RowSpacing, int ColumnSpacing, object Password)
        {
            object result = InvokeComMethod("AddMInsertBlock", InsertionPoint, Name, Xscale, Yscale, Zscale, Rotation, NumRows, NumColumns, RowSpacing, ColumnSpacing, Password);
            return new AcadMInsertBlock(result);
        }

        public virtual AcadPolyfaceMesh AddPolyfaceMesh(object VertexList, object FaceList)
        {
            object result = InvokeComMethod("AddPolyfaceMesh", VertexList, FaceList);
            return new AcadPolyfaceMesh(result);
        }

        public virtual AcadMLine AddMLine(object VertexList)
        {
            object result = InvokeComMethod("AddMLine", VertexList);
            return new AcadMLine(result);
        }

        public virtual AcadDim3PointAngular AddDim3PointAngular(object AngleVertex, object FirstEndPoint, object SecondEndPoint, object TextPoint)
        {
            object result = InvokeComMethod("AddDim3PointAngular", AngleVertex, FirstEndPoint, SecondEndPoint, TextPoint);
            return new AcadDim3PointAngular(result);
        }

        /// <summary>
        /// The Password argument is forwarded as an untyped object, so the wrapped method receives
        /// exactly what the caller gives.
        /// </summary>
        public virtual AcadExternalReference AttachExternalReference(string PathName, string Name, object InsertionPoint, double Xscale, double Yscale, double Zscale, double Rotation, bool bOverlay, object Password)
        {
            object result = InvokeComMethod("AttachExternalReference", PathName, Name, InsertionPoint, Xscale, Yscale, Zscale, Rotation, bOverlay, Password);
            return new AcadExternalReference(result);
        }

        /// <summary>
        /// Unload, Reload, Bind and Detach forward by name and discard any return value.
        /// </summary>
        public virtual void Unload()
        {
            InvokeComMethod("Unload");
        }

        public virtual void Reload()
        {
            InvokeComMethod("Reload");
        }

        public virtual void Bind(bool bPrefixName)
        {
            InvokeComMethod("Bind", bPrefixName);
        }

        public virtual void Detach()
        {
            InvokeComMethod("Detach");
        }

        public virtual AcadTable AddTable(object InsertionPoint, int NumRows, int NumColumns, double RowHeight, double ColWidth)
        {
            object result = InvokeComMethod("AddTable", InsertionPoint, NumRows, NumColumns, RowHeight, ColWidth);
            return new AcadTable(result);
        }

        public virtual AcadDimArcLength AddDimArc(object ArcCenter, object FirstEndPoint, object SecondEndPoint, object ArcPoint)
        {
            object result = InvokeComMethod("AddDimArc", ArcCenter, FirstEndPoint, SecondEndPoint, ArcPoint);
            return new AcadDimArcLength(result);
        }

        public virtual AcadDimRadialLarge AddDimRadialLarge(object Center, object ChordPoint, object OverrideCenter, object JogPoint, double JogAngle)
        {
            object result = InvokeComMethod("AddDimRadialLarge", Center, ChordPoint, OverrideCenter, JogPoint, JogAngle);
            return new AcadDimRadialLarge(result);
        }

        /// <summary>
        /// The declared return type is the interface, but the value built is always a concrete
        /// AcadSection.
        /// </summary>
        public virtual IAcadSection AddSection(object FromPoint, object ToPoint, object planeVector)
        {
            object result = InvokeComMethod("AddSection", FromPoint, ToPoint, planeVector);
            return new AcadSection(result);
        }

        /// <summary>
        /// Uses the long InvokeMember overload because the second argument is by-reference: the
        /// array is passed as built and the method writes the output back into args[1].
        /// </summary>
        public virtual AcadMLeader AddMLeader(object PointsArray, out int leaderLineIndex)
        {
            leaderLineIndex = 0;
            object[] args = new object[] { PointsArray, leaderLineIndex };
            // The modifier covers both arguments; only index 1 is flagged by-ref, so PointsArray
            // is passed by value.
            ParameterModifier modifier = new ParameterModifier(2);
            modifier[1] = true;
            ParameterModifier[] modifiers = new ParameterModifier[] { modifier };
            object result = m_oThis.GetType().InvokeMember("AddMLeader", BindingFlags.InvokeMethod, null, m_oThis, args, modifiers, CultureInfo.CurrentCulture, null);
            // Reads the output from the array rather than from the local variable; Convert.ToInt32
            // returns 0 for null and converts any other boxed numeric, so if the call leaves 2 in
            // args[1], leaderLineIndex becomes 2.
            leaderLineIndex = Convert.ToInt32(args[1]);
            return new AcadMLeader(result);
        }

        public virtual AcadPViewport AddPViewport(object Center, double Width, double Height)
        {
            object result = InvokeComMethod("AddPViewport", Center, Width, Height);
            return new AcadPViewport(result);
        }

        /// <summary>
        /// Both outputs start as null so the out parameters are assigned even before the call, and
        /// they are then passed through the argument array as by-ref slots 1 and 2.
        /// </summary>
        public virtual void GetXData(string AppName, out object XDataType, out object XDataValue)
        {
            XDataType = null;
            XDataValue = null;
            object[] args = new object[] { AppName, XDataType, XDataValue };
            // Slot 0 (AppName) stays by value, and slots 1 and 2 are flagged by-ref so the
            // forwarded call can write both arrays back into args.
            ParameterModifier modifier = new ParameterModifier(3);
            modifier[1] = true;
            modifier[2] = true;
            ParameterModifier[] modifiers = new ParameterModifier[] { modifier };
            m_oThis.GetType().InvokeMember("GetXData", BindingFlags.InvokeMethod, null, m_oThis, args, modifiers, CultureInfo.CurrentCulture, null);
            // Copies the written-back values out of the array; if the call leaves a slot
            // unchanged, the matching output stays null.
            XDataType = args[1];
            XDataValue = args[2];
        }

        /// <summary>
        /// Type and value arrays are forwarded as given; no check ties their lengths together here.
        /// </summary>
        public virtual void SetXData(object XDataType, object XDataValue)
        {
            InvokeComMethod("SetXData", XDataType, XDataValue);
        }

        public virtual void Delete()
        {
            InvokeComMethod("Delete");
        }

        /// <summary>
        /// The dictionary result is wrapped whether or not HasExtensionDictionary was true
        /// beforehand.
        /// </summary>
        public virtual AcadDictionary GetExtensionDictionary()
        {
            object result = InvokeComMethod("GetExtensionDictionary");
            return new AcadDictionary(result);
        }

        public virtual void Erase()
        {
            InvokeComMethod("Erase");
        }

        /// <summary>
        /// Index is forwarded untyped, so the wrapped object decides whether it accepts a number, a
        /// name or something else; the result is always wrapped as the base AcadEntity type.
        /// </summary>
        public virtual AcadEntity Item(object Index)
        {
            object result = InvokeComMethod("Item", Index);
            return new AcadEntity(result);
        }

        /// <summary>
        /// The forwarded result must implement IEnumerator or the cast throws InvalidCastException;
        /// it is then handed to InteropGenericEnumerator typed for AcadEntity.
        /// </summary>
        public virtual IEnumerator GetEnumerator()
        {
            object result = InvokeComMethod("GetEnumerator");
            return new InteropGenericEnumerator<AcadEntity>((IEnumerator)result);
        }

        /// <summary>
        /// Returns the raw result without wrapping, unlike most Add methods here.
        /// </summary>
        public virtual object AddCustomObject(string ClassName)
        {
            return InvokeComMethod("AddCustomObject", ClassName);
        }

        public virtual Acad3DFace Add3DFace(object Point1, object Point2, object point3, object Point4)
        {
            object result = InvokeComMethod("Add3DFace", Point1, Point2, point3, Point4);
            return new Acad3DFace(result);
        }

        public virtual AcadPolygonMesh Add3DMesh(int M, int N, object PointsMatrix)
        {
            object result = InvokeComMethod("Add3DMesh", M, N, PointsMatrix);
            return new AcadPolygonMesh(result);
        }

        public virtual Acad3DPolyline Add3DPoly(object PointsArray)
        {
            object result = InvokeComMethod("Add3DPoly", PointsArray);
            return new Acad3DPolyline(result);
        }

        public virtual AcadArc AddArc(object Center, double Radius, double StartAngle, double EndAngle)
        {
            object result = InvokeComMethod("AddArc", Center, Radius, StartAngle, EndAngle);
            return new AcadArc(result);
        }

        public virtual AcadAttribute AddAttribute(double Height, AcAttributeMode Mode, string Prompt, object InsertionPoint, string Tag, string Value)
        {
            object result = InvokeComMethod("AddAttribute", Height, Mode, Prompt, InsertionPoint, Tag, Value);
            return new AcadAttribute(result);
        }

        public virtual Acad3DSolid AddBox(object Origin, double Length, double Width, double Height)
        {
            object result = InvokeComMethod("AddBox", Origin, Length, Width, Height);
            return new Acad3DSolid(result);
        }

        public virtual AcadCircle AddCircle(object Center, double Radius)
        {
            object result = InvokeComMethod("AddCircle", Center, Radius);
            return new AcadCircle(result);
        }

        public virtual Acad3DSolid AddCone(object Center, double BaseRadius, double Height)
        {
            object result = InvokeComMethod("AddCone", Center, BaseRadius, Height);
            return new Acad3DSolid(result);
        }

        public virtual Acad3DSolid AddCylinder(object Center, double Radius, double Height)
        {
            object result = InvokeComMethod("AddCylinder", Center, Radius, Height);
            return new Acad3DSolid(result);
        }

        public virtual AcadDimAligned AddDimAligned(object ExtLine1Point, object ExtLine2Point, object TextPosition)
        {
            object result = InvokeComMethod("AddDimAligned", ExtLine1Point, ExtLine2Point, TextPosition);
            return new AcadDimAligned(result);
        }

        public virtual AcadDimAngular AddDimAngular(object AngleVertex, object FirstEndPoint, object SecondEndPoint, object TextPoint)
        {
            object result = InvokeComMethod("AddDimAngular", AngleVertex, FirstEndPoint, SecondEndPoint, TextPoint);
            return new AcadDimAngular(result);
        }

        public virtual AcadDimDiametric AddDimDiametric(object ChordPoint, object FarChordPoint, double LeaderLength)
        {
            object result = InvokeComMethod("AddDimDiametric", ChordPoint, FarChordPoint, LeaderLength);
            return new AcadDimDiametric(result);
        }

        public virtual AcadDimRotated AddDimRotated(object ExtLine1Point, object ExtLine2Point, object DimLineLocation, double RotationAngle)
        {
            object result = InvokeComMethod("AddDimRotated", ExtLine1Point, ExtLine2Point, DimLineLocation, RotationAngle);
            return new AcadDimRotated(result);
        }

        public virtual AcadDimOrdinate AddDimOrdinate(object DefinitionPoint, object LeaderEndPoint, int UseXAxis)
        {
            object result = InvokeComMethod("AddDimOrdinate", DefinitionPoint, LeaderEndPoint, UseXAxis);
            return new AcadDimOrdinate(result);
        }

        public virtual AcadDimRadial AddDimRadial(object Center, object ChordPoint, double LeaderLength)
        {
            object result = InvokeComMethod("AddDimRadial", Center, ChordPoint, LeaderLength);
            return new AcadDimRadial(result);
        }

        public virtual AcadEllipse AddEllipse(object Center, object MajorAxis, double RadiusRatio)
        {
            object result = InvokeComMethod("AddEllipse", Center, MajorAxis, RadiusRatio);
            return new AcadEllipse(result);
        }

        public virtual Acad3DSolid AddEllipticalCone(object Center, double MajorRadius, double MinorRadius, double Height)
        {
            object result = InvokeComMethod("AddEllipticalCone", Center, MajorRadius, MinorRadius, Height);
            return new Acad3DSolid(result);
        }

        public virtual Acad3DSolid AddEllipticalCylinder(object Center, double MajorRadius, double MinorRadius, double Height)
        {
            object result = InvokeComMethod("AddEllipticalCylinder", Center, MajorRadius, MinorRadius, Height);
            return new Acad3DSolid(result);
        }

        /// <summary>
        /// Unwraps the profile wrapper to its handle so the forwarded call receives the underlying
        /// region object, and a null profile is forwarded as null.
        /// </summary>
        public virtual Acad3DSolid AddExtrudedSolid(AcadRegion Profile, double Height, double TaperAngle)
        {
            object result = InvokeComMethod("AddExtrudedSolid", Profile != null ? Profile.MirilixInteropHandle : null, Height, TaperAngle);
            return new Acad3DSolid(result);
        }

        /// <summary>
        /// Same unwrapping as AddExtrudedSolid; Path is forwarded raw.
        /// </summary>
        public virtual Acad3DSolid AddExtrudedSolidAlongPath(AcadRegion Profile, object Path)
        {
            object result = InvokeComMethod("AddExtrudedSolidAlongPath", Profile != null ? Profile.MirilixInteropHandle : null, Path);
            return new Acad3DSolid(result);
        }

        /// <summary>
        /// The annotation wrapper is unwrapped to its handle, and a null annotation is forwarded as
        /// null.
        /// </summary>
        public virtual AcadLeader AddLeader(object PointsArray, AcadEntity Annotation, AcLeaderType Type)
        {
            object result = InvokeComMethod("AddLeader", PointsArray, Annotation != null ? Annotation.MirilixInteropHandle : null, Type);
            return new AcadLeader(result);
        }

        public virtual AcadMText AddMText(object InsertionPoint, double Width, string Text)
        {
            object result = InvokeComMethod("AddMText", InsertionPoint, Width, Text);
            return new AcadMText(result);
        }

        public virtual AcadPoint AddPoint(object Point)
        {
            object result = InvokeComMethod("AddPoint", Point);
            return new AcadPoint(result);
        }

        public virtual AcadLWPolyline AddLightWeightPolyline(object VerticesList)
        {
            object result = InvokeComMethod("AddLightWeightPolyline", VerticesList);
            return new AcadLWPolyline(result);
        }

        public virtual AcadPolyline AddPolyline(object VerticesList)
        {
            object result = InvokeComMethod("AddPolyline", VerticesList);
            return new AcadPolyline(result);
        }

        public virtual AcadRay AddRay(object Point1, object Point2)
        {
            object result = InvokeComMethod("AddRay", Point1, Point2);
            return new AcadRay(result);
        }

        /// <summary>
        /// Returns the raw result; the caller must interpret what comes back.
        /// </summary>
        public virtual object AddRegion(object ObjectList)
        {
            return InvokeComMethod("AddRegion", ObjectList);
        }

        /// <summary>
        /// Same profile unwrapping as the extruded-solid methods; the axis point and direction are
        /// forwarded raw.
        /// </summary>
        public virtual Acad3DSolid AddRevolvedSolid(AcadRegion Profile, object AxisPoint, object AxisDir, double Angle)
        {
            object result = InvokeComMethod("AddRevolvedSolid", Profile != null ? Profile.MirilixInteropHandle : null, AxisPoint, AxisDir, Angle);
            return new Acad3DSolid(result);
        }

        public virtual AcadShape AddShape(string Name, object InsertionPoint, double ScaleFactor, double RotationAngle)
        {
            object result = InvokeComMethod("AddShape", Name, InsertionPoint, ScaleFactor, RotationAngle);
            return new AcadShape(result);
        }

        public virtual AcadSolid AddSolid(object Point1, object Point2, object point3, object Point4)
        {
            object result = InvokeComMethod("AddSolid", Point1, Point2, point3, Point4);
            return new AcadSolid(result);
        }

        public virtual Acad3DSolid AddSphere(object Center, double Radius)
        {
            object result = InvokeComMethod("AddSphere", Center, Radius);
            return new Acad3DSolid(result);
        }

        public virtual AcadSpline AddSpline(object PointsArray, object StartTangent, object EndTangent)
        {
            object result = InvokeComMethod("AddSpline", PointsArray, StartTangent, EndTangent);
            return new AcadSpline(result);
        }

        public virtual AcadText AddText(string TextString, object InsertionPoint, double Height)
        {
            object result = InvokeComMethod("AddText", TextString, InsertionPoint, Height);
            return new AcadText(result);
        }

        public virtual AcadTolerance AddTolerance(string Text, object InsertionPoint, object Direction)
        {
            object result = InvokeComMethod("AddTolerance", Text, InsertionPoint, Direction);
            return new AcadTolerance(result);
        }

        public virtual Acad3DSolid AddTorus(object Center, double TorusRadius, double TubeRadius)
        {
            object result = InvokeComMethod("AddTorus", Center, TorusRadius, TubeRadius);
            return new Acad3DSolid(result);
        }

        public virtual AcadTrace AddTrace(object PointsArray)
        {
            object result = InvokeComMethod("AddTrace", PointsArray);
            return new AcadTrace(result);
        }

        public virtual Acad3DSolid AddWedge(object Center, double Length, double Width, double Height)
        {
            object result = InvokeComMethod("AddWedge", Center, Length, Width, Height);
            return new Acad3DSolid(result);
        }

        public virtual AcadXline AddXline(object Point1, object Point2)
        {
            object result = InvokeComMethod("AddXline", Point1, Point2);
            return new AcadXline(result);
        }

        /// <summary>
        /// Scale factors and rotation are forwarded as given, and the result is wrapped as a block
        /// reference.
        /// </summary>
        public virtual AcadBlockReference InsertBlock(object InsertionPoint, string Name, double Xscale, double Yscale, double Zscale, double Rotation, object Password)
        {
            object result = InvokeComMethod("InsertBlock", InsertionPoint, Name, Xscale, Yscale, Zscale, Rotation, Password);
            return new AcadBlockReference(result);
        }

        /// <summary>
        /// HatchObjectType is untyped and forwarded as is.
        /// </summary>
        public virtual AcadHatch AddHatch(int PatternType, string PatternName, bool Associativity, object HatchObjectType)
        {
            object result = InvokeComMethod("AddHatch", PatternType, PatternName, Associativity, HatchObjectType);
            return new AcadHatch(result);
        }

        /// <summary>
        /// The image file name is forwarded unchanged; nothing here checks that the file exists.
        /// </summary>
        public virtual AcadRasterImage AddRaster(string imageFileName, object InsertionPoint, double ScaleFactor, double RotationAngle)
        {
            object result = InvokeComMethod("AddRaster", imageFileName, InsertionPoint, ScaleFactor, RotationAngle);
            return new AcadRasterImage(result);
        }

        public virtual AcadLine AddLine(object StartPoint, object EndPoint)
        {
            object result = InvokeComMethod("AddLine", StartPoint, EndPoint);
            return new AcadLine(result);
        }

        /// <summary>
        /// Because this hides object.ToString with new, it is only called through a variable typed
        /// as AcadPaperSpace; through an object reference the inherited ToString runs instead.
        /// </summary>
        public new virtual string ToString()
        {
            return (string)InvokeComMethod("ToString");
        }

        /// <summary>
        /// Forwards by name to the wrapped object instead of using any local implementation; the
        /// same applies to InitializeLifetimeService below.
        /// </summary>
        public virtual object GetLifetimeService()
        {
            return InvokeComMethod("GetLifetimeService");
        }

        public virtual object InitializeLifetimeService()
        {
            return InvokeComMethod("InitializeLifetimeService");
        }

        /// <summary>
        /// The forwarded result is cast to ObjRef, so any other returned type throws
        /// InvalidCastException.
        /// </summary>
        public virtual ObjRef CreateObjRef(Type requestedType)
        {
            return (ObjRef)InvokeComMethod("CreateObjRef", requestedType);
        }

        /// <summary>
        /// An AcadPaperSpace argument is unwrapped to its handle before forwarding, and any other
        /// argument, including null, is passed as is; like ToString, this hides the inherited
        /// method rather than overriding it.
        /// </summary>
        public new virtual bool Equals(object obj)
        {
            return (bool)InvokeComMethod("Equals", obj is AcadPaperSpace ? ((AcadPaperSpace)obj).MirilixInteropHandle : obj);
        }

        /// <summary>
        /// Forwards to the wrapped object and unboxes the result as int; it hides rather than
        /// overrides, so hashing through an object reference uses the inherited implementation.
        /// </summary>
        public new virtual int GetHashCode()
        {
            return (int)InvokeComMethod("GetHashCode");
        }

        /// <summary>
        /// Hides object.GetType only for callers typed as AcadPaperSpace; the helpers above call
        /// GetType on m_oThis, which is typed object, so they still use the runtime type.
        /// </summary>
        public new virtual Type GetType()
        {
            return (Type)InvokeComMethod("GetType");
        }
    }
}
