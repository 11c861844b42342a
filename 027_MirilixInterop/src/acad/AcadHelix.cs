/*
 * Wraps an automation object held as a plain object and forwards each property read, property
 * write and method call to it by name through Type.InvokeMember, so callers get typed members
 * without binding to the object's type at compile time. Each forwarding member looks up the
 * runtime type of m_oThis afresh, so replacing the handle through MirilixInteropHandle redirects
 * all later calls at once. Results come back as object and are either unboxed to the declared type
 * or wrapped in a new AcadDatabase, AcadAcCmColor, AcadHyperlinks or AcadDictionary instance.
 * Points, arrays and other results are handed back unwrapped. Modified subscriptions go through a
 * lazily built event provider, and == between wrappers compares the wrapped handles.
 */
namespace Mirilix.Interop.acad
{
    /// <summary>
    /// The fixed Guid gives the class a stable COM identity, and ComSourceInterfaces names
    /// IAcadObjectEvents as the event interface it exposes to COM clients, matching the Modified
    /// event below.
    /// </summary>
    [System.Runtime.InteropServices.Guid("CE19F9C3-6987-4FA7-91FC-C1D7A9B9040C")]
    [System.Runtime.InteropServices.ComSourceInterfaces(typeof(IAcadObjectEvents))]
    public class AcadHelix : InteropMirilixBase, IAcadHelix, IAcadEntity, IAcadObject, IAcadObjectEvents_Event
    {
        /// <summary>
        /// The wrapped automation object, which receives every forwarded call. It can be replaced
        /// through MirilixInteropHandle.
        /// </summary>
        private object m_oThis;

        /// <summary>
        /// Stays null until the EventProvider getter first runs, and that getter is its only
        /// assignment; both add and remove of Modified reach it through that getter.
        /// </summary>
        private IAcadObjectEvents_EventProvider m_oEventProvider;

        /// <summary>
        /// Created on first access from whatever m_oThis holds at that moment, then kept. Setting
        /// MirilixInteropHandle afterwards does not rebuild it, so events stay tied to the earlier
        /// object.
        /// </summary>
        public IAcadObjectEvents_EventProvider EventProvider
        {
            get
            {
                if (m_oEventProvider == null)
                {
                    // The provider is built over the current m_oThis; if m_oThis is null at this
                    // point, the null handle is what gets passed in.
                    m_oEventProvider = new IAcadObjectEvents_EventProvider(m_oThis);
                }
                return m_oEventProvider;
            }
        }

        public event IAcadObjectEvents_ModifiedEventHandler Modified
        {
            // The first subscription triggers the lazy creation of the provider, so it decides
            // which wrapped object events come from.
            add { EventProvider.Modified += value; }
            // Removing also goes through the getter, so a remove with no earlier add still builds
            // a provider.
            remove { EventProvider.Modified -= value; }
        }

        /// <summary>
        /// Each cast creates a new wrapper around obj.Value, so two casts of the same ObjectWrapper
        /// give distinct instances that still compare equal under ==. A null obj throws
        /// NullReferenceException when Value is read.
        /// </summary>
        public static explicit operator AcadHelix(ObjectWrapper obj)
        {
            return new AcadHelix(obj.Value);
        }

        /// <summary>
        /// Two separate wrappers built over the same object count as equal. The casts to object in
        /// the null tests keep them from calling this operator recursively.
        /// </summary>
        public static bool operator ==(AcadHelix a, AcadHelix b)
        {
            // Covers the same instance, and also both sides being null, which counts as equal.
            if (object.ReferenceEquals(a, b))
                return true;
            if ((object)a == null || (object)b == null)
                return false;

            // Both handles are typed object, so this compares references and does not call their
            // Equals; wrappers around two distinct objects with the same content compare unequal.
            return a.MirilixInteropHandle == b.MirilixInteropHandle;
        }

        public static bool operator !=(AcadHelix a, AcadHelix b)
        {
            return !(a == b);
        }

        /// <summary>
        /// The handle goes to the base class and is also kept in m_oThis, which every forwarding
        /// member reads. A null handle is accepted here and fails only on the first forwarded call,
        /// when GetType is called on null.
        /// </summary>
        public AcadHelix(object acadObjectHandle)
            : base(acadObjectHandle)
        {
            m_oThis = acadObjectHandle;
        }

        public virtual string Handle
        {
            get
            {
                // Each property follows this pattern: take the runtime type of the wrapped object,
                // have InvokeMember read the property by its name, then cast the boxed result. The
                // name is resolved at run time, so a misspelled name fails only when the member is
                // called, with an exception from InvokeMember.
                System.Type typ = m_oThis.GetType();
                object ret = typ.InvokeMember("Handle", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                // A null result casts to a null string without error.
                return (string)ret;
            }
        }

        public virtual string ObjectName
        {
            get
            {
                System.Type typ = m_oThis.GetType();
                object ret = typ.InvokeMember("ObjectName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (string)ret;
            }
        }

        public virtual long ObjectID
        {
            get
            {
                System.Type typ = m_oThis.GetType();
                object ret = typ.InvokeMember("ObjectID", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                // Unboxing needs a boxed long exactly. If the call returns a boxed int or another
                // numeric type, the cast throws InvalidCastException instead of converting.
                return (long)ret;
            }
        }

        public virtual object Application
        {
            get
            {
                System.Type typ = m_oThis.GetType();
                object ret = typ.InvokeMember("Application", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                // Returned as received, without a wrapper, unlike Database below.
                return ret;
            }
        }

        public virtual AcadDatabase Database
        {
            get
            {
                System.Type typ = m_oThis.GetType();
                object ret = typ.InvokeMember("Database", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                // A new AcadDatabase is built on every read, so two reads give distinct instances;
                // compare them through their handles rather than by reference.
                return new AcadDatabase(ret);
            }
        }

        public virtual bool HasExtensionDictionary
        {
            get
            {
                System.Type typ = m_oThis.GetType();
                object ret = typ.InvokeMember("HasExtensionDictionary", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                // A null result makes this unboxing throw NullReferenceException, as with every
                // value-typed getter here.
                return (bool)ret;
            }
        }

        public virtual long OwnerID
        {
            get
            {
                System.Type typ = m_oThis.GetType();
                object ret = typ.InvokeMember("OwnerID", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (long)ret;
            }
        }

        public virtual object Document
        {
            get
            {
                System.Type typ = m_oThis.GetType();
                object ret = typ.InvokeMember("Document", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ret;
            }
        }

        public virtual AcadAcCmColor TrueColor
        {
            get
            {
                System.Type typ = m_oThis.GetType();
                object ret = typ.InvokeMember("TrueColor", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return new AcadAcCmColor(ret);
            }
            set
            {
                System.Type typ = m_oThis.GetType();
                // Passes the handle held by value rather than the wrapper itself, so the wrapped
                // object receives the object it understands. A null value throws
                // NullReferenceException before InvokeMember runs.
                typ.InvokeMember("TrueColor", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value.MirilixInteropHandle });
            }
        }

        public virtual string Layer
        {
            get
            {
                System.Type typ = m_oThis.GetType();
                object ret = typ.InvokeMember("Layer", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (string)ret;
            }
            set
            {
                System.Type typ = m_oThis.GetType();
                // Setters pass the value as the single element of the argument array, and
                // SetProperty assigns it to the property with that name.
                typ.InvokeMember("Layer", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        public virtual string Linetype
        {
            get
            {
                System.Type typ = m_oThis.GetType();
                object ret = typ.InvokeMember("Linetype", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (string)ret;
            }
            set
            {
                System.Type typ = m_oThis.GetType();
                typ.InvokeMember("Linetype", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        public virtual double LinetypeScale
        {
            get
            {
                System.Type typ = m_oThis.GetType();
                object ret = typ.InvokeMember("LinetypeScale", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                // Like ObjectID, the unboxing needs the exact boxed type, here double.
                return (double)ret;
            }
            set
            {
                System.Type typ = m_oThis.GetType();
                typ.InvokeMember("LinetypeScale", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        public virtual bool Visible
        {
            get
            {
                System.Type typ = m_oThis.GetType();
                object ret = typ.InvokeMember("Visible", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (bool)ret;
            }
            set
            {
                System.Type typ = m_oThis.GetType();
                typ.InvokeMember("Visible", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        public virtual string PlotStyleName
        {
            get
            {
                System.Type typ = m_oThis.GetType();
                object ret = typ.InvokeMember("PlotStyleName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (string)ret;
            }
            set
            {
                System.Type typ = m_oThis.GetType();
                typ.InvokeMember("PlotStyleName", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        public virtual ACAD_LWEIGHT Lineweight
        {
            get
            {
                System.Type typ = m_oThis.GetType();
                object ret = typ.InvokeMember("Lineweight", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                // The unboxing succeeds when the boxed value is this enum or its underlying
                // integral type; any other boxed type throws.
                return (ACAD_LWEIGHT)ret;
            }
            set
            {
                System.Type typ = m_oThis.GetType();
                typ.InvokeMember("Lineweight", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        public virtual string EntityTransparency
        {
            get
            {
                System.Type typ = m_oThis.GetType();
                object ret = typ.InvokeMember("EntityTransparency", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (string)ret;
            }
            set
            {
                System.Type typ = m_oThis.GetType();
                typ.InvokeMember("EntityTransparency", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        public virtual AcadHyperlinks Hyperlinks
        {
            get
            {
                System.Type typ = m_oThis.GetType();
                object ret = typ.InvokeMember("Hyperlinks", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                // Like Database, wraps the result in a fresh AcadHyperlinks on every read.
                return new AcadHyperlinks(ret);
            }
        }

        public virtual string Material
        {
            get
            {
                System.Type typ = m_oThis.GetType();
                object ret = typ.InvokeMember("Material", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (string)ret;
            }
            set
            {
                System.Type typ = m_oThis.GetType();
                typ.InvokeMember("Material", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        public virtual string EntityName
        {
            get
            {
                System.Type typ = m_oThis.GetType();
                object ret = typ.InvokeMember("EntityName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (string)ret;
            }
        }

        public virtual int EntityType
        {
            get
            {
                System.Type typ = m_oThis.GetType();
                object ret = typ.InvokeMember("EntityType", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (int)ret;
            }
        }

        public virtual ACAD_COLOR color
        {
            get
            {
                System.Type typ = m_oThis.GetType();
                // The lower-case name is passed exactly as written; no IgnoreCase flag is set, so
                // the binder receives it in this spelling.
                object ret = typ.InvokeMember("color", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (ACAD_COLOR)ret;
            }
            set
            {
                System.Type typ = m_oThis.GetType();
                typ.InvokeMember("color", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        public virtual object Position
        {
            get
            {
                System.Type typ = m_oThis.GetType();
                // Position goes in and out as an untyped object with no shape or length check, so
                // the caller must supply a value in a form the wrapped object accepts.
                object ret = typ.InvokeMember("Position", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ret;
            }
            set
            {
                System.Type typ = m_oThis.GetType();
                typ.InvokeMember("Position", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        public virtual AcHelixConstrainType Constrain
        {
            get
            {
                System.Type typ = m_oThis.GetType();
                object ret = typ.InvokeMember("Constrain", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (AcHelixConstrainType)ret;
            }
            set
            {
                System.Type typ = m_oThis.GetType();
                typ.InvokeMember("Constrain", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        public virtual double Height
        {
            get
            {
                System.Type typ = m_oThis.GetType();
                object ret = typ.InvokeMember("Height", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (double)ret;
            }
            set
            {
                System.Type typ = m_oThis.GetType();
                // Each setter is a separate call on the wrapped object, so setting several related
                // values such as Height, Turns and TurnHeight takes one call per value, in the
                // order the caller chooses.
                typ.InvokeMember("Height", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        public virtual double Turns
        {
            get
            {
                System.Type typ = m_oThis.GetType();
                object ret = typ.InvokeMember("Turns", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (double)ret;
            }
            set
            {
                System.Type typ = m_oThis.GetType();
                typ.InvokeMember("Turns", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        public virtual double TurnHeight
        {
            get
            {
                System.Type typ = m_oThis.GetType();
                object ret = typ.InvokeMember("TurnHeight", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (double)ret;
            }
            set
            {
                System.Type typ = m_oThis.GetType();
                typ.InvokeMember("TurnHeight", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        public virtual double BaseRadius
        {
            get
            {
                System.Type typ = m_oThis.GetType();
                object ret = typ.InvokeMember("BaseRadius", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (double)ret;
            }
            set
            {
                System.Type typ = m_oThis.GetType();
                typ.InvokeMember("BaseRadius", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        public virtual double TopRadius
        {
            get
            {
                System.Type typ = m_oThis.GetType();
                object ret = typ.InvokeMember("TopRadius", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (double)ret;
            }
            set
            {
                System.Type typ = m_oThis.GetType();
                typ.InvokeMember("TopRadius", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        public virtual AcHelixTwistType Twist
        {
            get
            {
                System.Type typ = m_oThis.GetType();
                object ret = typ.InvokeMember("Twist", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (AcHelixTwistType)ret;
            }
            set
            {
                System.Type typ = m_oThis.GetType();
                typ.InvokeMember("Twist", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        public virtual double TurnSlope
        {
            get
            {
                System.Type typ = m_oThis.GetType();
                object ret = typ.InvokeMember("TurnSlope", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                // TurnSlope and TotalLength have only a getter in this class.
                return (double)ret;
            }
        }

        public virtual double TotalLength
        {
            get
            {
                System.Type typ = m_oThis.GetType();
                object ret = typ.InvokeMember("TotalLength", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (double)ret;
            }
        }

        public virtual object MirilixInteropHandle
        {
            get
            {
                // Returns the wrapped object itself; == and the Equals below rely on it to reach
                // the object behind a wrapper.
                return m_oThis;
            }
            set
            {
                // Every forwarding member reads m_oThis afresh, so this assignment retargets all
                // later calls at once.
                m_oThis = value;
            }
        }

        public virtual void GetXData(string AppName, out object XDataType, out object XDataValue)
        {
            // Out parameters must be assigned before use, so both start as null and fill their
            // slots in the argument array.
            XDataType = null;
            XDataValue = null;
            System.Type typ = m_oThis.GetType();
            object[] oArgs = new object[] { AppName, XDataType, XDataValue };
            // Marks which argument slots are by reference: slot 0 holds AppName and is passed by
            // value, while slots 1 and 2 are marked to receive results.
            var pArgs = new System.Reflection.ParameterModifier(3);
            pArgs[1] = true;
            pArgs[2] = true;
            // The longer InvokeMember overload is needed to pass the modifiers; it also passes the
            // current culture for any argument conversion the binder performs.
            typ.InvokeMember("GetXData", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oArgs, new System.Reflection.ParameterModifier[] { pArgs }, System.Globalization.CultureInfo.CurrentCulture, null);
            // Results are read from oArgs after the call, because by-reference values are written
            // back into that array, not into the local variables; slot 0 is not read back.
            XDataType = oArgs[1];
            XDataValue = oArgs[2];
        }

        public virtual void SetXData(object XDataType, object XDataValue)
        {
            System.Type typ = m_oThis.GetType();
            object[] oArgs = new object[] { XDataType, XDataValue };
            // Both values are passed by value in this order; nothing is returned or read back.
            typ.InvokeMember("SetXData", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oArgs);
        }

        public virtual void Delete()
        {
            System.Type typ = m_oThis.GetType();
            object[] oArgs = new object[] { };
            // This wrapper keeps its handle after the call; nothing here clears m_oThis, so later
            // calls still go to the same object.
            typ.InvokeMember("Delete", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oArgs);
        }

        public virtual AcadDictionary GetExtensionDictionary()
        {
            System.Type typ = m_oThis.GetType();
            object[] oArgs = new object[] { };
            object ret = typ.InvokeMember("GetExtensionDictionary", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oArgs);
            // A new AcadDictionary wraps the result on every call.
            return new AcadDictionary(ret);
        }

        public virtual void Erase()
        {
            System.Type typ = m_oThis.GetType();
            object[] oArgs = new object[] { };
            typ.InvokeMember("Erase", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oArgs);
        }

        public virtual object ArrayPolar(int NumberOfObjects, double AngleToFill, object CenterPoint)
        {
            System.Type typ = m_oThis.GetType();
            object[] oArgs = new object[] { NumberOfObjects, AngleToFill, CenterPoint };
            // Arguments are boxed in parameter order; the result comes back as a raw object, and
            // any objects it holds stay unwrapped.
            object ret = typ.InvokeMember("ArrayPolar", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oArgs);
            return ret;
        }

        public virtual object ArrayRectangular(int NumberOfRows, int NumberOfColumns, int NumberOfLevels, double DistBetweenRows, double DistBetweenCols, double DistBetweenLevels)
        {
            System.Type typ = m_oThis.GetType();
            // The array is positional: rows, columns and levels, then the three distances, so
            // reordering it changes which value each parameter of the wrapped method receives.
            object[] oArgs = new object[] { NumberOfRows, NumberOfColumns, NumberOfLevels, DistBetweenRows, DistBetweenCols, DistBetweenLevels };
            object ret = typ.InvokeMember("ArrayRectangular", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oArgs);
            return ret;
        }

        public virtual void Highlight(bool HighlightFlag)
        {
            System.Type typ = m_oThis.GetType();
            object[] oArgs = new object[] { HighlightFlag };
            typ.InvokeMember("Highlight", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oArgs);
        }

        public virtual object Copy()
        {
            System.Type typ = m_oThis.GetType();
            object[] oArgs = new object[] { };
            // Returns the raw result, not an AcadHelix; pass it to the constructor to get typed
            // members.
            object ret = typ.InvokeMember("Copy", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oArgs);
            return ret;
        }

        public virtual void Move(object FromPoint, object ToPoint)
        {
            System.Type typ = m_oThis.GetType();
            object[] oArgs = new object[] { FromPoint, ToPoint };
            typ.InvokeMember("Move", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oArgs);
        }

        public virtual void Rotate(object BasePoint, double RotationAngle)
        {
            System.Type typ = m_oThis.GetType();
            object[] oArgs = new object[] { BasePoint, RotationAngle };
            typ.InvokeMember("Rotate", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oArgs);
        }

        public virtual void Rotate3D(object Point1, object Point2, double RotationAngle)
        {
            System.Type typ = m_oThis.GetType();
            object[] oArgs = new object[] { Point1, Point2, RotationAngle };
            typ.InvokeMember("Rotate3D", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oArgs);
        }

        public virtual object Mirror(object Point1, object Point2)
        {
            System.Type typ = m_oThis.GetType();
            object[] oArgs = new object[] { Point1, Point2 };
            // Like Copy, the result is handed back unwrapped.
            object ret = typ.InvokeMember("Mirror", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oArgs);
            return ret;
        }

        public virtual object Mirror3D(object Point1, object Point2, object point3)
        {
            System.Type typ = m_oThis.GetType();
            object[] oArgs = new object[] { Point1, Point2, point3 };
            object ret = typ.InvokeMember("Mirror3D", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oArgs);
            return ret;
        }

        public virtual void ScaleEntity(object BasePoint, double ScaleFactor)
        {
            System.Type typ = m_oThis.GetType();
            object[] oArgs = new object[] { BasePoint, ScaleFactor };
            typ.InvokeMember("ScaleEntity", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oArgs);
        }

        public virtual void TransformBy(object TransformationMatrix)
        {
            System.Type typ = m_oThis.GetType();
            object[] oArgs = new object[] { TransformationMatrix };
            typ.InvokeMember("TransformBy", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oArgs);
        }

        public virtual void Update()
        {
            System.Type typ = m_oThis.GetType();
            object[] oArgs = new object[] { };
            typ.InvokeMember("Update", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oArgs);
        }

        public virtual void GetBoundingBox(out object MinPoint, out object MaxPoint)
        {
            // Same by-reference pattern as GetXData, but both slots here are outputs: the modifier
            // marks slots 0 and 1, and the two points are read back from oArgs after the call.
            MinPoint = null;
            MaxPoint = null;
            System.Type typ = m_oThis.GetType();
            object[] oArgs = new object[] { MinPoint, MaxPoint };
            var pArgs = new System.Reflection.ParameterModifier(2);
            pArgs[0] = true;
            pArgs[1] = true;
            typ.InvokeMember("GetBoundingBox", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oArgs, new System.Reflection.ParameterModifier[] { pArgs }, System.Globalization.CultureInfo.CurrentCulture, null);
            MinPoint = oArgs[0];
            MaxPoint = oArgs[1];
        }

        public virtual object IntersectWith(object IntersectObject, AcExtendOption option)
        {
            System.Type typ = m_oThis.GetType();
            // IntersectObject is passed as given. Passing an AcadHelix hands the wrapper itself to
            // the wrapped object, because only Equals unwraps its argument.
            object[] oArgs = new object[] { IntersectObject, option };
            object ret = typ.InvokeMember("IntersectWith", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oArgs);
            return ret;
        }

        /// <summary>
        /// Declared virtual rather than override, so it hides object.ToString. Only calls made
        /// through an AcadHelix-typed reference reach this forwarding version; string formatting
        /// and calls through object use the inherited one.
        /// </summary>
        public virtual string ToString()
        {
            System.Type typ = m_oThis.GetType();
            object[] oArgs = new object[] { };
            object ret = typ.InvokeMember("ToString", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oArgs);
            return (string)ret;
        }

        public virtual object GetLifetimeService()
        {
            System.Type typ = m_oThis.GetType();
            object[] oArgs = new object[] { };
            // Lifetime calls are forwarded by name to the wrapped object's runtime type, so the
            // result describes that object, not this wrapper.
            object ret = typ.InvokeMember("GetLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oArgs);
            return ret;
        }

        public virtual object InitializeLifetimeService()
        {
            System.Type typ = m_oThis.GetType();
            object[] oArgs = new object[] { };
            object ret = typ.InvokeMember("InitializeLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oArgs);
            return ret;
        }

        public virtual System.Runtime.Remoting.ObjRef CreateObjRef(System.Type requestedType)
        {
            System.Type typ = m_oThis.GetType();
            object[] oArgs = new object[] { requestedType };
            object ret = typ.InvokeMember("CreateObjRef", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oArgs);
            // The result is cast to ObjRef; a null result gives null.
            return (System.Runtime.Remoting.ObjRef)ret;
        }

        /// <summary>
        /// Hides object.Equals in the same way as ToString. Another wrapper is replaced by the
        /// handle it holds before obj is passed.
        /// </summary>
        public virtual bool Equals(object obj)
        {
            System.Type typ = m_oThis.GetType();
            // Only an AcadHelix is unwrapped; any other argument, including null or an instance of
            // another wrapper class, is passed unchanged.
            object[] oArgs = new object[] { obj is AcadHelix ? ((AcadHelix)obj).MirilixInteropHandle : obj };
            object ret = typ.InvokeMember("Equals", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oArgs);
            return (bool)ret;
        }

        /// <summary>
        /// Also hides the inherited member. Hash-based collections call the virtual
        /// object.GetHashCode, so they keep using the inherited reference-based hash and never see
        /// this forwarded value.
        /// </summary>
        public virtual int GetHashCode()
        {
            System.Type typ = m_oThis.GetType();
            object[] oArgs = new object[] { };
            object ret = typ.InvokeMember("GetHashCode", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oArgs);
            return (int)ret;
        }

        /// <summary>
        /// Hides object.GetType and returns whatever the wrapped object's own GetType reports,
        /// fetched through reflection.
        /// </summary>
        public virtual System.Type GetType()
        {
            // m_oThis is typed object, so this call and the same call in every member above bind
            // to object.GetType and not to this method, which keeps it from calling itself.
            System.Type typ = m_oThis.GetType();
            object[] oArgs = new object[] { };
            object ret = typ.InvokeMember("GetType", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oArgs);
            return (System.Type)ret;
        }
    }
}
