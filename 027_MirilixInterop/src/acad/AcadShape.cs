/*
 * Wraps one late-bound object held in m_oThis and forwards every property, method and the Modified
 * event to it by name through Type.InvokeMember, so no compile-time type of the wrapped object is
 * needed. Plain values come back by casting or unboxing the reflected result. Database, TrueColor,
 * Hyperlinks and GetExtensionDictionary wrap the returned object in another wrapper class, while
 * the TrueColor setter and Equals unwrap a wrapper back to its handle before forwarding. Events
 * run through an event provider built from m_oThis on first use. A null handle makes any forwarded
 * member throw at m_oThis.GetType().
 */
namespace Mirilix.Interop.acad
{
    /// <summary>
    /// Names IAcadObjectEvents as the COM event source interface, so COM clients can sink this
    /// class's events; the Guid below fixes the class identifier COM sees for it.
    /// </summary>
    [System.Runtime.InteropServices.ComSourceInterfaces(typeof(IAcadObjectEvents))]
    [System.Runtime.InteropServices.Guid("9DEE32A4-1B1E-4BC4-A505-C2DDFC1B93D4")]
    public class AcadShape : InteropMirilixBase, IAcadShape, IAcadEntity, IAcadObject, IAcadObjectEvents_Event
    {
        /// <summary>
        /// The wrapped object that every member forwards to. It is set by the constructor and
        /// replaced only through the MirilixInteropHandle setter. Its static type is object, so
        /// m_oThis.GetType() below binds to System.Object.GetType and not to the GetType declared
        /// in this class.
        /// </summary>
        private object m_oThis;
        /// <summary>
        /// Stays null until EventProvider is first read; after that the same provider is reused.
        /// </summary>
        private IAcadObjectEvents_EventProvider m_oEventProvider;

        /// <summary>
        /// Created on first access and kept after that. It stays bound to whatever m_oThis held at
        /// that moment, even if MirilixInteropHandle is later set to another object.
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
        /// Both add and remove go through EventProvider, so even a remove before any add builds the
        /// provider. Handlers are stored on the provider, not on this wrapper.
        /// </summary>
        public event IAcadObjectEvents_ModifiedEventHandler Modified
        {
            add { EventProvider.Modified += value; }
            remove { EventProvider.Modified -= value; }
        }

        /// <summary>
        /// Builds a new wrapper around obj.Value, so a null obj throws NullReferenceException here.
        /// Each cast makes a distinct wrapper, so results should be compared with == rather than by
        /// reference.
        /// </summary>
        public static explicit operator AcadShape(ObjectWrapper obj)
        {
            return new AcadShape(obj.Value);
        }

        public static bool operator ==(AcadShape a, AcadShape b)
        {
            // Catches the same instance and also two nulls, which therefore compare equal; one
            // null against a non-null wrapper falls to the next check and is unequal.
            if (ReferenceEquals(a, b))
                return true;

            if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
                return false;

            // MirilixInteropHandle is typed object, so this is reference equality on the wrapped
            // objects: two wrappers around the same object are equal, while two distinct objects
            // are not, even if they describe the same thing.
            return a.MirilixInteropHandle == b.MirilixInteropHandle;
        }

        public static bool operator !=(AcadShape a, AcadShape b)
        {
            return !(a == b);
        }

        /// <summary>
        /// Passes the handle to the base class and keeps its own reference in m_oThis, which is
        /// what every member here uses. There is no null check, so a null handle fails only on the
        /// first forwarded call.
        /// </summary>
        public AcadShape(object acadObjectHandle) : base(acadObjectHandle)
        {
            m_oThis = acadObjectHandle;
        }

        public virtual string Handle
        {
            get
            {
                // Every getter follows this shape: read the wrapped object's runtime type, fetch
                // the property by name, then convert the result. A member the wrapped type lacks
                // fails inside InvokeMember at call time, not at compile time.
                System.Type type = m_oThis.GetType();
                object getResult = type.InvokeMember("Handle", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                // A null result passes through the string cast as null; a result of any other type
                // throws InvalidCastException.
                return (string)getResult;
            }
        }
        
        public virtual string ObjectName
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object getResult = type.InvokeMember("ObjectName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (string)getResult;
            }
        }
        
        public virtual long ObjectID
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object getResult = type.InvokeMember("ObjectID", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                // Unboxing needs the boxed value to be exactly a long; a boxed int, for instance,
                // throws InvalidCastException rather than widening.
                return (long)getResult;
            }
        }
        
        public virtual object Application
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object getResult = type.InvokeMember("Application", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                // Returned raw, without a wrapper, unlike Database below.
                return getResult;
            }
        }
        
        public virtual AcadDatabase Database
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object getResult = type.InvokeMember("Database", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                // A new wrapper is built on every read, so two reads give two different
                // AcadDatabase instances. Even a null result is wrapped, so the property itself
                // never returns null.
                return new AcadDatabase(getResult);
            }
        }
        
        public virtual bool HasExtensionDictionary
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object getResult = type.InvokeMember("HasExtensionDictionary", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                // Unboxing a null result to bool throws NullReferenceException; a result of
                // another type throws InvalidCastException.
                return (bool)getResult;
            }
        }
        
        public virtual long OwnerID
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object getResult = type.InvokeMember("OwnerID", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (long)getResult;
            }
        }
        
        public virtual object Document
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object getResult = type.InvokeMember("Document", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return getResult;
            }
        }
        
        public virtual AcadAcCmColor TrueColor
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object getResult = type.InvokeMember("TrueColor", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                // Wrapped fresh on each read, like Database.
                return new AcadAcCmColor(getResult);
            }
            set
            {
                System.Type type = m_oThis.GetType();
                // The wrapper is unwrapped so that the wrapped object receives its own kind of
                // color object. A null value throws NullReferenceException before any call is
                // made.
                type.InvokeMember("TrueColor", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value.MirilixInteropHandle });
            }
        }
        
        public virtual string Layer
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object getResult = type.InvokeMember("Layer", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (string)getResult;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                // Setters pass the value as the only element of the argument array. The string
                // goes through unchanged, and whether a layer of that name exists is left to the
                // wrapped object.
                type.InvokeMember("Layer", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }
        
        public virtual string Linetype
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object getResult = type.InvokeMember("Linetype", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (string)getResult;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("Linetype", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }
        
        public virtual double LinetypeScale
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object getResult = type.InvokeMember("LinetypeScale", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                // As with ObjectID, the boxed result must be exactly a double, or the unboxing
                // throws.
                return (double)getResult;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("LinetypeScale", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }
        
        public virtual bool Visible
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object getResult = type.InvokeMember("Visible", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (bool)getResult;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("Visible", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }
        
        public virtual string PlotStyleName
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object getResult = type.InvokeMember("PlotStyleName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (string)getResult;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("PlotStyleName", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }
        
        public virtual ACAD_LWEIGHT Lineweight
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object getResult = type.InvokeMember("Lineweight", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                // Unboxing to the enum succeeds when the boxed value is that enum or its
                // underlying integer type. The value is not checked against the enum's defined
                // members.
                return (ACAD_LWEIGHT)getResult;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("Lineweight", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }
        
        public virtual string EntityTransparency
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object getResult = type.InvokeMember("EntityTransparency", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (string)getResult;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("EntityTransparency", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }
        
        public virtual AcadHyperlinks Hyperlinks
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object getResult = type.InvokeMember("Hyperlinks", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                // Wrapped like Database, with a new AcadHyperlinks on every read.
                return new AcadHyperlinks(getResult);
            }
        }
        
        public virtual string Material
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object getResult = type.InvokeMember("Material", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (string)getResult;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("Material", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }
        
        public virtual string EntityName
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object getResult = type.InvokeMember("EntityName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (string)getResult;
            }
        }
        
        public virtual int EntityType
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object getResult = type.InvokeMember("EntityType", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                // Returned as a plain int, with no mapping to named values here.
                return (int)getResult;
            }
        }
        
        public virtual ACAD_COLOR color
        {
            get
            {
                System.Type type = m_oThis.GetType();
                // The string is the name looked up at run time. Renaming this C# property does not
                // change which member is reached, but changing the string does.
                object getResult = type.InvokeMember("color", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (ACAD_COLOR)getResult;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("color", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }
        
        public virtual object InsertionPoint
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object getResult = type.InvokeMember("InsertionPoint", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                // Points are returned and passed on as raw objects with no conversion, so callers
                // must supply whatever shape the wrapped object accepts.
                return getResult;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("InsertionPoint", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }
        
        public virtual string Name
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object getResult = type.InvokeMember("Name", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (string)getResult;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("Name", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }
        
        public virtual double Height
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object getResult = type.InvokeMember("Height", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (double)getResult;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("Height", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }
        
        public virtual double Rotation
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object getResult = type.InvokeMember("Rotation", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (double)getResult;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("Rotation", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }
        
        public virtual double ScaleFactor
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object getResult = type.InvokeMember("ScaleFactor", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (double)getResult;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("ScaleFactor", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }
        
        public virtual double ObliqueAngle
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object getResult = type.InvokeMember("ObliqueAngle", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (double)getResult;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("ObliqueAngle", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }
        
        public virtual object Normal
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object getResult = type.InvokeMember("Normal", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return getResult;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("Normal", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }
        
        public virtual double Thickness
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object getResult = type.InvokeMember("Thickness", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (double)getResult;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("Thickness", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }
        public virtual object MirilixInteropHandle
        {
            get
            {
                return m_oThis;
            }
            set
            {
                // Only m_oThis changes here. Later forwarded calls and the == operator use the new
                // object, and a null value makes the next forwarded member throw.
                m_oThis = value;
            }
        }

        public virtual void GetXData(string AppName, out object XDataType, out object XDataValue)
        {
            // Out parameters must be assigned before they can be read into the argument array, so
            // both start as null placeholders.
            XDataType = null;
            XDataValue = null;

            System.Type type = m_oThis.GetType();
            object[] args = new object[] { AppName, XDataType, XDataValue };
            // Marks positions 1 and 2 of the three arguments as by-reference. InvokeMember then
            // passes them by reference to a COM object and writes the returned values back into
            // args, while position 0, the application name, stays by value.
            System.Reflection.ParameterModifier pm = new System.Reflection.ParameterModifier(3);
            pm[1] = true;
            pm[2] = true;
            System.Reflection.ParameterModifier[] pms = new System.Reflection.ParameterModifier[] { pm };
            // This overload is the one that accepts parameter modifiers; the named-parameter list
            // is null, so arguments bind by position.
            type.InvokeMember("GetXData", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args, pms, System.Globalization.CultureInfo.CurrentCulture, null);
            // The results are read back from the array, not from the locals, because only the
            // array receives the written-back values.
            XDataType = args[1];
            XDataValue = args[2];
        }
        
        public virtual void SetXData(object XDataType, object XDataValue)
        {
            System.Type type = m_oThis.GetType();
            object[] args = new object[] { XDataType, XDataValue };
            // Both values are passed by value with no modifiers, and neither is unwrapped, so the
            // caller supplies the raw type and value arrays.
            type.InvokeMember("SetXData", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
        }
        
        public virtual void Delete()
        {
            System.Type type = m_oThis.GetType();
            object[] args = new object[] {  };
            // An empty argument array matches a member with no parameters.
            type.InvokeMember("Delete", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
        }
        
        public virtual AcadDictionary GetExtensionDictionary()
        {
            System.Type type = m_oThis.GetType();
            object[] args = new object[] {  };
            object result = type.InvokeMember("GetExtensionDictionary", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
            // The result is always wrapped, even when it is null, so callers get a non-null
            // AcadDictionary whose handle may still be null.
            return new AcadDictionary(result);
        }
        
        public virtual void Erase()
        {
            System.Type type = m_oThis.GetType();
            object[] args = new object[] {  };
            // Forwarded separately from Delete; each calls the member of its own name on the
            // wrapped object.
            type.InvokeMember("Erase", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
        }
        
        public virtual object ArrayPolar(int NumberOfObjects, double AngleToFill, object CenterPoint)
        {
            System.Type type = m_oThis.GetType();
            object[] args = new object[] { NumberOfObjects, AngleToFill, CenterPoint };
            // The resulting objects come back as the raw result, not wrapped in any class here.
            object result = type.InvokeMember("ArrayPolar", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
            return result;
        }
        
        public virtual object ArrayRectangular(int NumberOfRows, int NumberOfColumns, int NumberOfLevels, double DistBetweenRows, double DistBetweenCols, double DistBetweenLevels)
        {
            System.Type type = m_oThis.GetType();
            // The values must stay in parameter order, because InvokeMember binds them by
            // position, for example rows before columns before levels.
            object[] args = new object[] { NumberOfRows, NumberOfColumns, NumberOfLevels, DistBetweenRows, DistBetweenCols, DistBetweenLevels };
            object result = type.InvokeMember("ArrayRectangular", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
            return result;
        }
        
        public virtual void Highlight(bool HighlightFlag)
        {
            System.Type type = m_oThis.GetType();
            object[] args = new object[] { HighlightFlag };
            type.InvokeMember("Highlight", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
        }
        
        public virtual object Copy()
        {
            System.Type type = m_oThis.GetType();
            object[] args = new object[] {  };
            // The copy is returned raw; to use it through this class, construct a new AcadShape
            // around the result.
            object result = type.InvokeMember("Copy", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
            return result;
        }
        
        public virtual void Move(object FromPoint, object ToPoint)
        {
            System.Type type = m_oThis.GetType();
            object[] args = new object[] { FromPoint, ToPoint };
            type.InvokeMember("Move", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
        }
        
        public virtual void Rotate(object BasePoint, double RotationAngle)
        {
            System.Type type = m_oThis.GetType();
            object[] args = new object[] { BasePoint, RotationAngle };
            type.InvokeMember("Rotate", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
        }
        
        public virtual void Rotate3D(object Point1, object Point2, double RotationAngle)
        {
            System.Type type = m_oThis.GetType();
            object[] args = new object[] { Point1, Point2, RotationAngle };
            type.InvokeMember("Rotate3D", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
        }
        
        public virtual object Mirror(object Point1, object Point2)
        {
            System.Type type = m_oThis.GetType();
            object[] args = new object[] { Point1, Point2 };
            object result = type.InvokeMember("Mirror", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
            return result;
        }
        
        public virtual object Mirror3D(object Point1, object Point2, object point3)
        {
            System.Type type = m_oThis.GetType();
            object[] args = new object[] { Point1, Point2, point3 };
            object result = type.InvokeMember("Mirror3D", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
            return result;
        }
        
        public virtual void ScaleEntity(object BasePoint, double ScaleFactor)
        {
            System.Type type = m_oThis.GetType();
            object[] args = new object[] { BasePoint, ScaleFactor };
            // Inside this method, ScaleFactor refers to the parameter, which shadows the
            // ScaleFactor property declared above.
            type.InvokeMember("ScaleEntity", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
        }
        
        public virtual void TransformBy(object TransformationMatrix)
        {
            System.Type type = m_oThis.GetType();
            object[] args = new object[] { TransformationMatrix };
            // The matrix is forwarded as a raw object, with no shape or size check here.
            type.InvokeMember("TransformBy", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
        }
        
        public virtual void Update()
        {
            System.Type type = m_oThis.GetType();
            object[] args = new object[] {  };
            type.InvokeMember("Update", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
        }
        
        public virtual void GetBoundingBox(out object MinPoint, out object MaxPoint)
        {
            // Uses the same by-reference pattern as GetXData, but here both arguments are outputs,
            // so modifier positions 0 and 1 are set.
            MinPoint = null;
            MaxPoint = null;

            System.Type type = m_oThis.GetType();
            object[] args = new object[] { MinPoint, MaxPoint };
            System.Reflection.ParameterModifier pm = new System.Reflection.ParameterModifier(2);
            pm[0] = true;
            pm[1] = true;
            System.Reflection.ParameterModifier[] pms = new System.Reflection.ParameterModifier[] { pm };
            type.InvokeMember("GetBoundingBox", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args, pms, System.Globalization.CultureInfo.CurrentCulture, null);
            MinPoint = args[0];
            MaxPoint = args[1];
        }
        
        public virtual object IntersectWith(object IntersectObject, AcExtendOption option)
        {
            System.Type type = m_oThis.GetType();
            // The option is boxed as its enum type before the call; IntersectObject is passed
            // unchanged and is not unwrapped even if it is an AcadShape.
            object[] args = new object[] { IntersectObject, option };
            object result = type.InvokeMember("IntersectWith", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
            return result;
        }
        
        public virtual string ToString()
        {
            // Declared virtual without override, so it hides Object.ToString. Code holding the
            // wrapper as AcadShape gets the forwarded string, while code holding it as object,
            // such as string formatting, gets System.Object's result.
            System.Type type = m_oThis.GetType();
            object[] args = new object[] {  };
            object result = type.InvokeMember("ToString", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
            return (string) result;
        }
        
        public virtual object GetLifetimeService()
        {
            System.Type type = m_oThis.GetType();
            object[] args = new object[] {  };
            // Forwarded by name like the rest, and the result is returned unconverted.
            object result = type.InvokeMember("GetLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
            return result;
        }
        
        public virtual object InitializeLifetimeService()
        {
            System.Type type = m_oThis.GetType();
            object[] args = new object[] {  };
            object result = type.InvokeMember("InitializeLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
            return result;
        }
        
        public virtual System.Runtime.Remoting.ObjRef CreateObjRef(System.Type requestedType)
        {
            System.Type type = m_oThis.GetType();
            object[] args = new object[] { requestedType };
            // The result must be an ObjRef or null, or the cast throws InvalidCastException.
            object result = type.InvokeMember("CreateObjRef", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
            return (System.Runtime.Remoting.ObjRef) result;
        }
        
        /// <summary>
        /// Forwards to the wrapped object's Equals by name, another wrapper replaced by its handle.
        /// This is separate from the == operator, which compares wrapped references.
        /// </summary>
        public virtual bool Equals(object obj)
        {
            System.Type type = m_oThis.GetType();
            // Only an AcadShape argument is unwrapped; any other wrapper type, raw object or null
            // is passed unchanged.
            object[] args = new object[] { obj is AcadShape ? ((AcadShape)obj).MirilixInteropHandle : obj };
            object result = type.InvokeMember("Equals", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
            return (bool) result;
        }
        
        public virtual int GetHashCode()
        {
            // Hides rather than overrides Object.GetHashCode. Hash-based collections, which call
            // through object, therefore use System.Object's hash of the wrapper instance instead
            // of this forwarded value.
            System.Type type = m_oThis.GetType();
            object[] args = new object[] {  };
            object result = type.InvokeMember("GetHashCode", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
            return (int) result;
        }
        
        public virtual System.Type GetType()
        {
            // m_oThis is typed object, so this calls System.Object.GetType on the wrapped object
            // and does not recurse into this method.
            System.Type type = m_oThis.GetType();
            object[] args = new object[] {  };
            object result = type.InvokeMember("GetType", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
            // The forwarded result is returned, so a caller holding an AcadShape sees the type
            // reported by the wrapped object instead of AcadShape.
            return (System.Type) result;
        }
    }
}
