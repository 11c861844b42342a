/*
 * Wraps a late-bound point object kept in m_oThis and forwards every property and method to it by
 * name through Type.InvokeMember. Getters read with GetProperty and cast the boxed result to the
 * declared type, or build a new wrapper such as AcadDatabase or AcadDictionary around it. Setters
 * and methods pack their arguments into an object array first. The Modified event is routed
 * through a provider that is created on first use. Every member reads m_oThis, and only the
 * MirilixInteropHandle setter replaces it; equality compares these handles.
 */
#pragma warning disable 1591

namespace Mirilix.Interop.acad
{

    /// <summary>
    /// ComSourceInterfaces names IAcadObjectEvents as the event source interface this class exposes
    /// to COM clients, and the Guid fixes the class identity that COM sees.
    /// </summary>
    [System.Runtime.InteropServices.Guid("DA641859-AFBA-4E5E-9D69-38C88D7542F8")]
    [System.Runtime.InteropServices.ComSourceInterfacesAttribute(typeof(IAcadObjectEvents))]
    public class AcadPoint : InteropMirilixBase, IAcadPoint, IAcadEntity, IAcadObject, IAcadObjectEvents_Event
    {

        /// <summary>
        /// This is the target of every forwarded call. Each member starts with m_oThis.GetType(),
        /// so a null here throws NullReferenceException before InvokeMember is reached.
        /// </summary>
        object m_oThis;
        /// <summary>
        /// This stays null until EventProvider is first read. After that, the same provider serves
        /// every later add and remove.
        /// </summary>
        IAcadObjectEvents_EventProvider m_oEventProvider;

        /// <summary>
        /// Adding or removing a Modified handler reads this property, so even a remove that comes
        /// before any add creates the provider.
        /// </summary>
        public IAcadObjectEvents_EventProvider EventProvider
        {
            get
            {
                // The provider is created on first use and keeps the object it was made with. If
                // MirilixInteropHandle is replaced later, events still come from the earlier
                // object.
                if (m_oEventProvider == null) 
                {
                    m_oEventProvider = new IAcadObjectEvents_EventProvider(m_oThis);
                }
                return m_oEventProvider;
            }
        }

        /// <summary>
        /// Handlers are stored by the provider, not in this class. Removing a handler therefore
        /// works only on the provider instance that received the add.
        /// </summary>
        public event IAcadObjectEvents_ModifiedEventHandler Modified
        {
            add
            {
                EventProvider.Modified += value;
            }
            remove 
            { 
                EventProvider.Modified -= value;
            }
        }

        /// <summary>
        /// Each cast builds a fresh AcadPoint around obj.Value. Two casts of the same wrapper give
        /// distinct instances with separate event providers, so compare them with == rather than by
        /// reference.
        /// </summary>
        public static explicit operator AcadPoint(ObjectWrapper obj)
        {
            return new AcadPoint(obj.Value);
        }

        /// <summary>
        /// The ReferenceEquals check comes first and also covers the case where both sides are
        /// null. The casts to object then test for a single null without calling this operator
        /// again.
        /// </summary>
        public static bool operator ==(AcadPoint a, AcadPoint b)
        {
            if (ReferenceEquals(a, b))
            {
                return true;
            }

            if (((object)a == null) || ((object)b == null))
            {
                return false;
            }

            // Both handles are typed object, so this == is reference equality on the wrapped
            // objects. Two wrappers built from the same handle give true. This can differ from
            // Equals, which asks the wrapped object itself.
            return a.MirilixInteropHandle == b.MirilixInteropHandle;
        }

        public static bool operator !=(AcadPoint a, AcadPoint b)
        {
            return !(a == b);
        }

        /// <summary>
        /// The handle is kept here as well as being passed to the base. The MirilixInteropHandle
        /// setter changes only this copy.
        /// </summary>
        public AcadPoint(object acadObjectHandle)
            : base(acadObjectHandle)
        {
            m_oThis = acadObjectHandle;
        }

        /// <summary>
        /// Every getter follows the same pattern: look up the runtime type of m_oThis, read the
        /// named property with GetProperty, then cast the result. A string cast lets null through
        /// as null, but any other returned type throws InvalidCastException.
        /// </summary>
        public virtual string Handle
        {
            get
            {
                System.Type T = m_oThis.GetType();

                object result = T.InvokeMember("Handle", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (string)result;
            }
        }

        public virtual string ObjectName
        {
            get
            {
                System.Type T = m_oThis.GetType();

                object result = T.InvokeMember("ObjectName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (string)result;
            }
        }

        /// <summary>
        /// (long) here is an unboxing cast, so it needs a boxed Int64 exactly. For example, a boxed
        /// Int32 with value 5 throws InvalidCastException, and a null result throws
        /// NullReferenceException.
        /// </summary>
        public virtual long ObjectID
        {
            get
            {
                System.Type T = m_oThis.GetType();

                object result = T.InvokeMember("ObjectID", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (long)result;
            }
        }

        /// <summary>
        /// The result is returned as the raw object, with no wrapper and no conversion.
        /// </summary>
        public virtual object Application
        {
            get
            {
                System.Type T = m_oThis.GetType();

                object result = T.InvokeMember("Application", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return result;
            }
        }

        /// <summary>
        /// A new AcadDatabase is built on every read, so two reads give two wrapper instances even
        /// when the underlying object is the same.
        /// </summary>
        public virtual AcadDatabase Database
        {
            get
            {
                System.Type T = m_oThis.GetType();

                object result = T.InvokeMember("Database", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return new AcadDatabase(result);
            }
        }

        /// <summary>
        /// The unboxing cast requires a boxed Boolean. A null result throws NullReferenceException.
        /// </summary>
        public virtual bool HasExtensionDictionary
        {
            get
            {
                System.Type T = m_oThis.GetType();

                object result = T.InvokeMember("HasExtensionDictionary", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (bool)result;
            }
        }

        public virtual long OwnerID
        {
            get
            {
                System.Type T = m_oThis.GetType();

                object result = T.InvokeMember("OwnerID", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (long)result;
            }
        }

        public virtual object Document
        {
            get
            {
                System.Type T = m_oThis.GetType();

                object result = T.InvokeMember("Document", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return result;
            }
        }

        /// <summary>
        /// The getter wraps whatever comes back in a new AcadAcCmColor on each read.
        /// </summary>
        public virtual AcadAcCmColor TrueColor
        {
            get
            {
                System.Type T = m_oThis.GetType();

                object result = T.InvokeMember("TrueColor", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return new AcadAcCmColor(result);
            }
            set
            {
                System.Type T = m_oThis.GetType();

                // The wrapper is unwrapped so that the late-bound call receives the raw color
                // object. A null value throws NullReferenceException here, before InvokeMember
                // runs.
                T.InvokeMember("TrueColor", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value.MirilixInteropHandle });
            }
        }

        public virtual string Layer
        {
            get
            {
                System.Type T = m_oThis.GetType();

                object result = T.InvokeMember("Layer", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (string)result;
            }
            set
            {
                System.Type T = m_oThis.GetType();

                // SetProperty takes the new value as the only element of the argument array. The
                // string passes through unchanged, including null.
                T.InvokeMember("Layer", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        public virtual string Linetype
        {
            get
            {
                System.Type T = m_oThis.GetType();

                object result = T.InvokeMember("Linetype", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (string)result;
            }
            set
            {
                System.Type T = m_oThis.GetType();

                T.InvokeMember("Linetype", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        public virtual double LinetypeScale
        {
            get
            {
                System.Type T = m_oThis.GetType();

                object result = T.InvokeMember("LinetypeScale", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (double)result;
            }
            set
            {
                System.Type T = m_oThis.GetType();

                T.InvokeMember("LinetypeScale", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        public virtual bool Visible
        {
            get
            {
                System.Type T = m_oThis.GetType();

                object result = T.InvokeMember("Visible", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (bool)result;
            }
            set
            {
                System.Type T = m_oThis.GetType();

                T.InvokeMember("Visible", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        public virtual string PlotStyleName
        {
            get
            {
                System.Type T = m_oThis.GetType();

                object result = T.InvokeMember("PlotStyleName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (string)result;
            }
            set
            {
                System.Type T = m_oThis.GetType();

                T.InvokeMember("PlotStyleName", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// Unboxing to an enum succeeds when the boxed value is this enum or its underlying integer
        /// type. The setter passes the enum boxed as it is.
        /// </summary>
        public virtual ACAD_LWEIGHT Lineweight
        {
            get
            {
                System.Type T = m_oThis.GetType();

                object result = T.InvokeMember("Lineweight", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (ACAD_LWEIGHT)result;
            }
            set
            {
                System.Type T = m_oThis.GetType();

                T.InvokeMember("Lineweight", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        public virtual string EntityTransparency
        {
            get
            {
                System.Type T = m_oThis.GetType();

                object result = T.InvokeMember("EntityTransparency", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (string)result;
            }
            set
            {
                System.Type T = m_oThis.GetType();

                T.InvokeMember("EntityTransparency", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// As with Database, every read builds a new AcadHyperlinks around the returned object.
        /// </summary>
        public virtual AcadHyperlinks Hyperlinks
        {
            get
            {
                System.Type T = m_oThis.GetType();

                object result = T.InvokeMember("Hyperlinks", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return new AcadHyperlinks(result);
            }
        }

        public virtual string Material
        {
            get
            {
                System.Type T = m_oThis.GetType();

                object result = T.InvokeMember("Material", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (string)result;
            }
            set
            {
                System.Type T = m_oThis.GetType();

                T.InvokeMember("Material", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        public virtual string EntityName
        {
            get
            {
                System.Type T = m_oThis.GetType();

                object result = T.InvokeMember("EntityName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (string)result;
            }
        }

        /// <summary>
        /// The unboxing cast needs a boxed Int32. A boxed Int16 or Int64 throws
        /// InvalidCastException.
        /// </summary>
        public virtual int EntityType
        {
            get
            {
                System.Type T = m_oThis.GetType();

                object result = T.InvokeMember("EntityType", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (int)result;
            }
        }

        /// <summary>
        /// The member name is passed in lowercase exactly as written here. The value is unboxed to
        /// ACAD_COLOR under the same enum rule as Lineweight.
        /// </summary>
        public virtual ACAD_COLOR color
        {
            get
            {
                System.Type T = m_oThis.GetType();

                object result = T.InvokeMember("color", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (ACAD_COLOR)result;
            }
            set
            {
                System.Type T = m_oThis.GetType();

                T.InvokeMember("color", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// Coordinates are passed in both directions as object without conversion, so the caller
        /// must supply whatever array or variant shape the wrapped object accepts.
        /// </summary>
        public virtual object Coordinates
        {
            get
            {
                System.Type T = m_oThis.GetType();

                object result = T.InvokeMember("Coordinates", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return result;
            }
            set
            {
                System.Type T = m_oThis.GetType();

                T.InvokeMember("Coordinates", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// Like Coordinates, Normal is forwarded untouched in both directions.
        /// </summary>
        public virtual object Normal
        {
            get
            {
                System.Type T = m_oThis.GetType();

                object result = T.InvokeMember("Normal", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return result;
            }
            set
            {
                System.Type T = m_oThis.GetType();

                T.InvokeMember("Normal", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        public virtual double Thickness
        {
            get
            {
                System.Type T = m_oThis.GetType();

                object result = T.InvokeMember("Thickness", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (double)result;
            }
            set
            {
                System.Type T = m_oThis.GetType();

                T.InvokeMember("Thickness", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// The getter is what ==, Equals and the TrueColor setter use to unwrap wrappers. Assigning
        /// here retargets every later forwarded property and method call.
        /// </summary>
        public virtual object MirilixInteropHandle
        {
            get
            {
                return m_oThis;
            }
            set
            {
                m_oThis = value;
            }
        }

        /// <summary>
        /// The two out parameters are first set to null, because C# requires out parameters to be
        /// assigned and these values also seed the argument array.
        /// </summary>
        public virtual void GetXData(string AppName, out object XDataType, out object XDataValue)
        {
            XDataType = null;
            XDataValue = null;

            System.Type T = m_oThis.GetType();
            // Index 0 carries AppName in, while indices 1 and 2 are slots the call fills. The
            // positions must match the flags set on outputMods below.
            object[] outputs = {AppName, XDataType, XDataValue};
            // The modifier is sized for the three arguments. Marking indices 1 and 2 true tells
            // the binder to pass them by reference, so the values written back land in outputs.
            System.Reflection.ParameterModifier outputMods = new System.Reflection.ParameterModifier(3);
            outputMods[1] = true;
            outputMods[2] = true;
            System.Reflection.ParameterModifier[] outputModsWrapper = { outputMods };
            // This overload takes the modifiers. CurrentCulture governs any argument conversion,
            // and the final null means no named parameters.
            T.InvokeMember("GetXData", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, outputs, outputModsWrapper, System.Globalization.CultureInfo.CurrentCulture, null);
            // The results are read from the array after the call, because InvokeMember writes
            // by-ref results back into outputs rather than into the local variables.
            XDataType = outputs[1];
            XDataValue = outputs[2];
        }

        /// <summary>
        /// Both arguments are passed exactly as given, with no unwrapping of wrapper types.
        /// </summary>
        public virtual void SetXData(object XDataType, object XDataValue)
        {
            System.Type T = m_oThis.GetType();

            object[] bindArgs = {XDataType, XDataValue};
            T.InvokeMember("SetXData", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, bindArgs);
        }

        /// <summary>
        /// An empty argument array invokes the parameterless method, and any return value is
        /// discarded.
        /// </summary>
        public virtual void Delete()
        {
            System.Type T = m_oThis.GetType();

            object[] bindArgs = new object[] { };
            T.InvokeMember("Delete", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, bindArgs);
        }

        /// <summary>
        /// The returned object is wrapped in a new AcadDictionary on every call.
        /// </summary>
        public virtual AcadDictionary GetExtensionDictionary()
        {
            System.Type T = m_oThis.GetType();

            object[] bindArgs = new object[] { };
            object result = T.InvokeMember("GetExtensionDictionary", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, bindArgs);
            return new AcadDictionary(result);
        }

        public virtual void Erase()
        {
            System.Type T = m_oThis.GetType();

            object[] bindArgs = new object[] { };
            T.InvokeMember("Erase", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, bindArgs);
        }

        /// <summary>
        /// The int and double arguments are boxed into the array, and the result comes back
        /// unconverted as object.
        /// </summary>
        public virtual object ArrayPolar(int NumberOfObjects, double AngleToFill, object CenterPoint)
        {
            System.Type T = m_oThis.GetType();

            object[] bindArgs = {NumberOfObjects, AngleToFill, CenterPoint};
            object result = T.InvokeMember("ArrayPolar", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, bindArgs);
            return result;
        }

        /// <summary>
        /// The six arguments keep this order in the array, because InvokeMember binds them by
        /// position.
        /// </summary>
        public virtual object ArrayRectangular(int NumberOfRows, int NumberOfColumns, int NumberOfLevels, double DistBetweenRows, double DistBetweenCols, double DistBetweenLevels)
        {
            System.Type T = m_oThis.GetType();

            object[] bindArgs = {NumberOfRows, NumberOfColumns, NumberOfLevels, DistBetweenRows, DistBetweenCols, DistBetweenLevels};
            object result = T.InvokeMember("ArrayRectangular", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, bindArgs);
            return result;
        }

        /// <summary>
        /// The bool is boxed into a one-element array, and nothing is returned.
        /// </summary>
        public virtual void Highlight(bool HighlightFlag)
        {
            System.Type T = m_oThis.GetType();

            object[] bindArgs = new object[] {HighlightFlag};
            T.InvokeMember("Highlight", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, bindArgs);
        }

        /// <summary>
        /// The copy is returned as the raw object, not wrapped in a new AcadPoint. To use members
        /// of this class on it, it must be wrapped first.
        /// </summary>
        public virtual object Copy()
        {
            System.Type T = m_oThis.GetType();

            object[] bindArgs = new object[] { };
            object result = T.InvokeMember("Copy", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, bindArgs);
            return result;
        }

        /// <summary>
        /// Both points are forwarded as object in the order from, then to.
        /// </summary>
        public virtual void Move(object FromPoint, object ToPoint)
        {
            System.Type T = m_oThis.GetType();

            object[] bindArgs = {FromPoint, ToPoint};
            T.InvokeMember("Move", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, bindArgs);
        }

        public virtual void Rotate(object BasePoint, double RotationAngle)
        {
            System.Type T = m_oThis.GetType();

            object[] bindArgs = {BasePoint, RotationAngle};
            T.InvokeMember("Rotate", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, bindArgs);
        }

        public virtual void Rotate3D(object Point1, object Point2, double RotationAngle)
        {
            System.Type T = m_oThis.GetType();

            object[] bindArgs = {Point1, Point2, RotationAngle};
            T.InvokeMember("Rotate3D", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, bindArgs);
        }

        /// <summary>
        /// Mirror and Mirror3D return the raw result of the call without wrapping it.
        /// </summary>
        public virtual object Mirror(object Point1, object Point2)
        {
            System.Type T = m_oThis.GetType();

            object[] bindArgs = {Point1, Point2};
            object result = T.InvokeMember("Mirror", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, bindArgs);
            return result;
        }

        public virtual object Mirror3D(object Point1, object Point2, object point3)
        {
            System.Type T = m_oThis.GetType();

            object[] bindArgs = {Point1, Point2, point3};
            object result = T.InvokeMember("Mirror3D", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, bindArgs);
            return result;
        }

        /// <summary>
        /// The base point and the factor are passed positionally and nothing is returned.
        /// </summary>
        public virtual void ScaleEntity(object BasePoint, double ScaleFactor)
        {
            System.Type T = m_oThis.GetType();

            object[] bindArgs = {BasePoint, ScaleFactor};
            T.InvokeMember("ScaleEntity", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, bindArgs);
        }

        /// <summary>
        /// The matrix is passed through as object without any shape check.
        /// </summary>
        public virtual void TransformBy(object TransformationMatrix)
        {
            System.Type T = m_oThis.GetType();

            object[] bindArgs = new object[] {TransformationMatrix};
            T.InvokeMember("TransformBy", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, bindArgs);
        }

        public virtual void Update()
        {
            System.Type T = m_oThis.GetType();

            object[] bindArgs = new object[] { };
            T.InvokeMember("Update", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, bindArgs);
        }

        /// <summary>
        /// Unlike GetXData, there is no input argument here, so both positions are marked by-ref.
        /// For example, outputs starts as {null, null} and after the call holds the minimum and the
        /// maximum in that order.
        /// </summary>
        public virtual void GetBoundingBox(out object MinPoint, out object MaxPoint)
        {
            MinPoint = null;
            MaxPoint = null;

            System.Type T = m_oThis.GetType();
            object[] outputs = {MinPoint, MaxPoint};
            System.Reflection.ParameterModifier outputMods = new System.Reflection.ParameterModifier(2);
            outputMods[0] = true;
            outputMods[1] = true;
            System.Reflection.ParameterModifier[] outputModsWrapper = { outputMods };
            T.InvokeMember("GetBoundingBox", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, outputs, outputModsWrapper, System.Globalization.CultureInfo.CurrentCulture, null);
            MinPoint = outputs[0];
            MaxPoint = outputs[1];
        }

        /// <summary>
        /// The enum option is boxed and passed along with the intersecting object, which is not
        /// unwrapped. A caller holding a wrapper must pass its MirilixInteropHandle instead.
        /// </summary>
        public virtual object IntersectWith(object IntersectObject, AcExtendOption option)
        {
            System.Type T = m_oThis.GetType();

            object[] bindArgs = {IntersectObject, option};
            object result = T.InvokeMember("IntersectWith", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, bindArgs);
            return result;
        }

        /// <summary>
        /// This asks the wrapped object for its own ToString result and casts it to string.
        /// </summary>
        public virtual string ToString()
        {
            System.Type T = m_oThis.GetType();

            object[] bindArgs = new object[] { };
            object result = T.InvokeMember("ToString", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, bindArgs);
            return (string)result;
        }

        /// <summary>
        /// The lifetime methods forward by name to the wrapped object and return its result
        /// unconverted.
        /// </summary>
        public virtual object GetLifetimeService()
        {
            System.Type T = m_oThis.GetType();

            object[] bindArgs = new object[] { };
            object result = T.InvokeMember("GetLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, bindArgs);
            return result;
        }

        public virtual object InitializeLifetimeService()
        {
            System.Type T = m_oThis.GetType();

            object[] bindArgs = new object[] { };
            object result = T.InvokeMember("InitializeLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, bindArgs);
            return result;
        }

        /// <summary>
        /// The result is cast to ObjRef, so a returned object of any other type throws
        /// InvalidCastException.
        /// </summary>
        public virtual System.Runtime.Remoting.ObjRef CreateObjRef(System.Type requestedType)
        {
            System.Type T = m_oThis.GetType();

            object[] bindArgs = {requestedType};
            object result = T.InvokeMember("CreateObjRef", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, bindArgs);
            return (System.Runtime.Remoting.ObjRef)result;
        }

        /// <summary>
        /// A null obj is forwarded as null. The outcome is decided entirely by the wrapped object's
        /// Equals, unlike ==, which compares handle references.
        /// </summary>
        public virtual bool Equals(object obj)
        {
            System.Type T = m_oThis.GetType();

            object[] bindArgs = {obj is AcadPoint ? ((AcadPoint)obj).MirilixInteropHandle : obj};
            // Another wrapper is replaced by the handle it holds before the argument is passed.
            object result = T.InvokeMember("Equals", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, bindArgs);
            return (bool)result;
        }

        /// <summary>
        /// The hash code comes from the wrapped object, and the cast needs a boxed Int32.
        /// </summary>
        public virtual int GetHashCode()
        {
            System.Type T = m_oThis.GetType();

            object[] bindArgs = new object[] { };
            object result = T.InvokeMember("GetHashCode", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, bindArgs);
            return (int)result;
        }

        /// <summary>
        /// m_oThis.GetType() here is Object.GetType on the wrapped object. The method then invokes
        /// GetType by name on that object again and returns the result cast to Type.
        /// </summary>
        public virtual System.Type GetType()
        {
            System.Type T = m_oThis.GetType();

            object[] bindArgs = new object[] { };
            object result = T.InvokeMember("GetType", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, bindArgs);
            return (System.Type)result;
        }
    }
}

#pragma warning restore 1591
