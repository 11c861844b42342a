/*
 * Wraps a live object held as a plain object reference and forwards each property read, property
 * write and method call to it by name through Type.InvokeMember. Results come back either cast to
 * the declared type or wrapped in another wrapper class. Each forwarding member reads m_oThis at
 * the moment of the call, so replacing it through MirilixInteropHandle redirects later calls.
 * Events go instead through a provider that is created and bound once, on first use. The ==
 * operator compares the held objects by reference, while Equals, GetHashCode, ToString and GetType
 * are themselves forwarded to the held object by name.
 */
namespace Mirilix.Interop.acad
{
    /// <summary>
    /// The Guid attribute fixes the COM identity of this class. ComSourceInterfaces names
    /// IAcadObjectEvents as the outgoing event interface that COM clients can sink.
    /// </summary>
    [System.Runtime.InteropServices.Guid("35FB4B7D-05B1-4034-9018-8982D7507B9E")]
    [System.Runtime.InteropServices.ComSourceInterfaces(typeof(IAcadObjectEvents))]
    public class AcadSweptSurface : InteropMirilixBase, IAcadSweptSurface, IAcadSurface, IAcadEntity, IAcadObject, IAcadObjectEvents_Event
    {
        /// <summary>
        /// The live object that every call targets. It can be replaced through
        /// MirilixInteropHandle, and later calls then go to the new object.
        /// </summary>
        private object m_oThis;
        /// <summary>
        /// Stays null until EventProvider is first read. After that the same instance serves every
        /// add and remove, so handlers added and later removed meet the same provider.
        /// </summary>
        private IAcadObjectEvents_EventProvider m_oEventProvider;
        public IAcadObjectEvents_EventProvider EventProvider
        {
            get
            {
                // The provider is created on the first subscribe or unsubscribe and bound to the
                // object m_oThis held at that moment. Setting MirilixInteropHandle later does not
                // rebind it.
                if (m_oEventProvider == null)
                {
                    m_oEventProvider = new IAcadObjectEvents_EventProvider(m_oThis);
                }
                return m_oEventProvider;
            }
        }
        /// <summary>
        /// Both accessors go through EventProvider, so even a remove with no earlier add creates
        /// the provider and binds it to the current m_oThis.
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
        /// Builds a new wrapper around obj.Value and does not reuse an existing wrapper. A null obj
        /// throws NullReferenceException before any wrapper is made.
        /// </summary>
        public static explicit operator AcadSweptSurface(ObjectWrapper obj)
        {
            return new AcadSweptSurface(obj.Value);
        }
        /// <summary>
        /// Checks in this order: the same reference or both null gives true, exactly one null gives
        /// false, and otherwise the held handles are compared. The casts to object keep the null
        /// checks from calling this operator again.
        /// </summary>
        public static bool operator ==(AcadSweptSurface a, AcadSweptSurface b)
        {
            if (System.Object.ReferenceEquals(a, b))
            {
                return true;
            }
            if (((object)a == null) || ((object)b == null))
            {
                return false;
            }
            // MirilixInteropHandle is typed object, so this == is reference identity of the held
            // objects. Two wrappers built from the same handle compare equal. They stop being
            // equal once either one is given a different handle through MirilixInteropHandle.
            return a.MirilixInteropHandle == b.MirilixInteropHandle;
        }
        public static bool operator !=(AcadSweptSurface a, AcadSweptSurface b)
        {
            return !(a == b);
        }

        /// <summary>
        /// The handle goes both to the base class and into m_oThis. The forwarding members here use
        /// only m_oThis.
        /// </summary>
        public AcadSweptSurface(object acadObjectHandle)
            : base(acadObjectHandle)
        {
            m_oThis = acadObjectHandle;
        }


        /// <summary>
        /// Every property below follows this pattern: take the runtime type of m_oThis and ask
        /// InvokeMember for the member by its literal name. A name the held object lacks fails only
        /// when the property is used, not at compile time.
        /// </summary>
        public virtual string Handle
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object value = type.InvokeMember(@"Handle", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                // A reference-type cast, so a null result comes back as null. A non-string result
                // throws InvalidCastException.
                return ((string)(value));
            }
        }

        public virtual string ObjectName
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object value = type.InvokeMember(@"ObjectName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((string)(value));
            }
        }

        public virtual long ObjectID
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object value = type.InvokeMember(@"ObjectID", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                // This is an unboxing cast, so the boxed value must be exactly a long. For
                // example, a boxed int from the held object throws InvalidCastException, and null
                // throws NullReferenceException.
                return ((long)(value));
            }
        }

        /// <summary>
        /// Returned as the raw object, without a wrapper.
        /// </summary>
        public virtual object Application
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object value = type.InvokeMember(@"Application", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return value;
            }
        }

        public virtual AcadDatabase Database
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object value = type.InvokeMember(@"Database", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                // Each read builds a new AcadDatabase around whatever came back, so two reads give
                // two distinct wrapper objects.
                return new AcadDatabase(value);
            }
        }

        public virtual bool HasExtensionDictionary
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object value = type.InvokeMember(@"HasExtensionDictionary", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                // An unboxing cast, which needs a boxed bool. A null result throws here.
                return ((bool)(value));
            }
        }

        public virtual long OwnerID
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object value = type.InvokeMember(@"OwnerID", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((long)(value));
            }
        }

        public virtual object Document
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object value = type.InvokeMember(@"Document", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return value;
            }
        }

        public virtual AcadAcCmColor TrueColor
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object value = type.InvokeMember(@"TrueColor", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                // Each read wraps the returned color object in a fresh AcadAcCmColor.
                return new AcadAcCmColor(value);
            }
            set
            {
                System.Type type = m_oThis.GetType();
                // The wrapper is unwrapped to its handle before the write, so the held object
                // receives its own kind of value. A null value throws NullReferenceException
                // before the call is made.
                type.InvokeMember(@"TrueColor", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value.MirilixInteropHandle });
            }
        }

        public virtual string Layer
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object value = type.InvokeMember(@"Layer", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((string)(value));
            }
            set
            {
                System.Type type = m_oThis.GetType();
                // The value is boxed into a one-element argument array. A SetProperty call takes
                // the new value from that array.
                type.InvokeMember(@"Layer", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        public virtual string Linetype
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object value = type.InvokeMember(@"Linetype", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((string)(value));
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember(@"Linetype", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        public virtual double LinetypeScale
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object value = type.InvokeMember(@"LinetypeScale", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((double)(value));
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember(@"LinetypeScale", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        public virtual bool Visible
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object value = type.InvokeMember(@"Visible", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((bool)(value));
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember(@"Visible", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        public virtual string PlotStyleName
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object value = type.InvokeMember(@"PlotStyleName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((string)(value));
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember(@"PlotStyleName", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        public virtual Mirilix.Interop.acad.ACAD_LWEIGHT Lineweight
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object value = type.InvokeMember(@"Lineweight", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                // An unboxing cast to an enum succeeds when the boxed value is this enum or its
                // underlying integer type. Any other boxed type throws InvalidCastException.
                return ((Mirilix.Interop.acad.ACAD_LWEIGHT)(value));
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember(@"Lineweight", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        public virtual string EntityTransparency
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object value = type.InvokeMember(@"EntityTransparency", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((string)(value));
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember(@"EntityTransparency", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        public virtual AcadHyperlinks Hyperlinks
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object value = type.InvokeMember(@"Hyperlinks", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                // Wrapped in a new AcadHyperlinks on every read.
                return new AcadHyperlinks(value);
            }
        }

        public virtual string Material
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object value = type.InvokeMember(@"Material", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((string)(value));
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember(@"Material", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        public virtual string EntityName
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object value = type.InvokeMember(@"EntityName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((string)(value));
            }
        }

        /// <summary>
        /// Read-only. The value must come back as a boxed int, or the unboxing cast throws.
        /// </summary>
        public virtual int EntityType
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object value = type.InvokeMember(@"EntityType", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((int)(value));
            }
        }

        /// <summary>
        /// The member name is the lowercase "color", and that literal string is what InvokeMember
        /// looks up.
        /// </summary>
        public virtual Mirilix.Interop.acad.ACAD_COLOR color
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object value = type.InvokeMember(@"color", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((Mirilix.Interop.acad.ACAD_COLOR)(value));
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember(@"color", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        public virtual string SurfaceType
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object value = type.InvokeMember(@"SurfaceType", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((string)(value));
            }
        }

        /// <summary>
        /// The setter passes the int boxed as-is, and the getter needs a boxed int back.
        /// </summary>
        public virtual int UIsolineDensity
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object value = type.InvokeMember(@"UIsolineDensity", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((int)(value));
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember(@"UIsolineDensity", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        public virtual int VIsolineDensity
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object value = type.InvokeMember(@"VIsolineDensity", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((int)(value));
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember(@"VIsolineDensity", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        public virtual Mirilix.Interop.acad.AcWireframeType WireframeType
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object value = type.InvokeMember(@"WireframeType", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((Mirilix.Interop.acad.AcWireframeType)(value));
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember(@"WireframeType", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// Typed int, not bool. The value is passed through unchanged and no range is checked here.
        /// </summary>
        public virtual int MaintainAssociativity
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object value = type.InvokeMember(@"MaintainAssociativity", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((int)(value));
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember(@"MaintainAssociativity", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        public virtual bool ShowAssociativity
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object value = type.InvokeMember(@"ShowAssociativity", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((bool)(value));
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember(@"ShowAssociativity", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// Both directions pass the raw object unchanged, so the caller must supply whatever shape
        /// the held object accepts, such as an array.
        /// </summary>
        public virtual object EdgeExtensionDistances
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object value = type.InvokeMember(@"EdgeExtensionDistances", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return value;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember(@"EdgeExtensionDistances", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// Passed through as a raw object both ways, with no wrapping or conversion.
        /// </summary>
        public virtual object SurfTrimAssociativity
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object value = type.InvokeMember(@"SurfTrimAssociativity", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return value;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember(@"SurfTrimAssociativity", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// The double goes through as given, with no unit conversion or range check in the wrapper.
        /// </summary>
        public virtual double ProfileRotation
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object value = type.InvokeMember(@"ProfileRotation", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((double)(value));
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember(@"ProfileRotation", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        public virtual bool Bank
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object value = type.InvokeMember(@"Bank", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((bool)(value));
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember(@"Bank", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        public virtual double Twist
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object value = type.InvokeMember(@"Twist", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((double)(value));
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember(@"Twist", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// The member name is the lowercase "scale", and that is the exact string InvokeMember
        /// looks up.
        /// </summary>
        public virtual double scale
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object value = type.InvokeMember(@"scale", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((double)(value));
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember(@"scale", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// Read-only. The result must be a boxed double.
        /// </summary>
        public virtual double Length
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object value = type.InvokeMember(@"Length", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((double)(value));
            }
        }

        /// <summary>
        /// This is the single place where the target of all forwarding can change. It does not
        /// touch m_oEventProvider, and it does not touch the handle given to the base constructor.
        /// </summary>
        public virtual object MirilixInteropHandle
        {
            get
            {
                return m_oThis;
            }
            // Any value is accepted, including null. After a null, every forwarding member throws
            // NullReferenceException at m_oThis.GetType().
            set
            {
                m_oThis = value;
            }
        }

        /// <summary>
        /// The outputs start as null, so they hold a defined value even though the call fills them
        /// later.
        /// </summary>
        public virtual void GetXData(string AppName, out object XDataType, out object XDataValue)
        {
            XDataType = null;
            XDataValue = null;

            System.Type type = m_oThis.GetType();
            // Index 0 is the input and indexes 1 and 2 are the slots the call writes into.
            object[] args = new object[] { AppName, XDataType, XDataValue };
            // The modifier has one flag per argument (three here). Setting flags 1 and 2 tells
            // InvokeMember to pass those two positions by reference, while AppName at position 0
            // stays by value.
            System.Reflection.ParameterModifier modifier = new System.Reflection.ParameterModifier(3);
            modifier[1] = true;
            modifier[2] = true;
            System.Reflection.ParameterModifier[] modifiers = new System.Reflection.ParameterModifier[] { modifier };
            // This overload is needed to pass modifiers. It also passes the current culture, which
            // the binder may use when converting argument types.
            type.InvokeMember(@"GetXData", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args, modifiers, System.Globalization.CultureInfo.CurrentCulture, null);
            // By-ref results are written back into the args array, not into the local variables.
            // Without this copy the out parameters would stay null.
            XDataType = args[1];
            XDataValue = args[2];
        }

        /// <summary>
        /// Both values are passed unchanged as raw objects. There is no by-ref handling here,
        /// because nothing is read back.
        /// </summary>
        public virtual void SetXData(object XDataType, object XDataValue)
        {
            System.Type type = m_oThis.GetType();
            object[] args = new object[] { XDataType, XDataValue };
            type.InvokeMember(@"SetXData", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
        }

        /// <summary>
        /// The empty array means a call with no arguments.
        /// </summary>
        public virtual void Delete()
        {
            System.Type type = m_oThis.GetType();
            object[] args = new object[] {  };
            type.InvokeMember(@"Delete", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
        }

        /// <summary>
        /// The returned object is wrapped in a new AcadDictionary each time.
        /// </summary>
        public virtual AcadDictionary GetExtensionDictionary()
        {
            System.Type type = m_oThis.GetType();
            object[] args = new object[] {  };
            object value = type.InvokeMember(@"GetExtensionDictionary", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
            return new AcadDictionary(value);
        }

        /// <summary>
        /// Forwarded with no arguments, and no state in this wrapper changes afterwards. m_oThis
        /// still points at the same object.
        /// </summary>
        public virtual void Erase()
        {
            System.Type type = m_oThis.GetType();
            object[] args = new object[] {  };
            type.InvokeMember(@"Erase", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
        }

        /// <summary>
        /// The int and double arguments are boxed into the array in declaration order. The result
        /// is returned unwrapped as a plain object.
        /// </summary>
        public virtual object ArrayPolar(int NumberOfObjects, double AngleToFill, object CenterPoint)
        {
            System.Type type = m_oThis.GetType();
            object[] args = new object[] { NumberOfObjects, AngleToFill, CenterPoint };
            object value = type.InvokeMember(@"ArrayPolar", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
            return value;
        }

        /// <summary>
        /// The six values go in the order rows, columns, levels, then the three distances.
        /// Positional binding relies on that order.
        /// </summary>
        public virtual object ArrayRectangular(int NumberOfRows, int NumberOfColumns, int NumberOfLevels, double DistBetweenRows, double DistBetweenCols, double DistBetweenLevels)
        {
            System.Type type = m_oThis.GetType();
            object[] args = new object[] { NumberOfRows, NumberOfColumns, NumberOfLevels, DistBetweenRows, DistBetweenCols, DistBetweenLevels };
            object value = type.InvokeMember(@"ArrayRectangular", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
            return value;
        }

        public virtual void Highlight(bool HighlightFlag)
        {
            System.Type type = m_oThis.GetType();
            object[] args = new object[] { HighlightFlag };
            type.InvokeMember(@"Highlight", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
        }

        /// <summary>
        /// The copy comes back as a raw object, not as a new AcadSweptSurface. Wrap it with the
        /// constructor if wrapper members are needed.
        /// </summary>
        public virtual object Copy()
        {
            System.Type type = m_oThis.GetType();
            object[] args = new object[] {  };
            object value = type.InvokeMember(@"Copy", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
            return value;
        }

        /// <summary>
        /// The point objects are passed through unchanged, with no conversion in the wrapper.
        /// </summary>
        public virtual void Move(object FromPoint, object ToPoint)
        {
            System.Type type = m_oThis.GetType();
            object[] args = new object[] { FromPoint, ToPoint };
            type.InvokeMember(@"Move", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
        }

        public virtual void Rotate(object BasePoint, double RotationAngle)
        {
            System.Type type = m_oThis.GetType();
            object[] args = new object[] { BasePoint, RotationAngle };
            type.InvokeMember(@"Rotate", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
        }

        public virtual void Rotate3D(object Point1, object Point2, double RotationAngle)
        {
            System.Type type = m_oThis.GetType();
            object[] args = new object[] { Point1, Point2, RotationAngle };
            type.InvokeMember(@"Rotate3D", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
        }

        /// <summary>
        /// Returns the call's result as a raw object, without wrapping it.
        /// </summary>
        public virtual object Mirror(object Point1, object Point2)
        {
            System.Type type = m_oThis.GetType();
            object[] args = new object[] { Point1, Point2 };
            object value = type.InvokeMember(@"Mirror", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
            return value;
        }

        public virtual object Mirror3D(object Point1, object Point2, object point3)
        {
            System.Type type = m_oThis.GetType();
            object[] args = new object[] { Point1, Point2, point3 };
            object value = type.InvokeMember(@"Mirror3D", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
            return value;
        }

        public virtual void ScaleEntity(object BasePoint, double ScaleFactor)
        {
            System.Type type = m_oThis.GetType();
            object[] args = new object[] { BasePoint, ScaleFactor };
            type.InvokeMember(@"ScaleEntity", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
        }

        /// <summary>
        /// The matrix object is forwarded unchanged, and its shape is not checked here.
        /// </summary>
        public virtual void TransformBy(object TransformationMatrix)
        {
            System.Type type = m_oThis.GetType();
            object[] args = new object[] { TransformationMatrix };
            type.InvokeMember(@"TransformBy", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
        }

        /// <summary>
        /// Takes no arguments and returns nothing. Only side effects on the held object result.
        /// </summary>
        public virtual void Update()
        {
            System.Type type = m_oThis.GetType();
            object[] args = new object[] {  };
            type.InvokeMember(@"Update", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
        }

        /// <summary>
        /// Same by-ref pattern as GetXData, except that both positions are outputs. The two flags
        /// mark arguments 0 and 1 as by reference.
        /// </summary>
        public virtual void GetBoundingBox(out object MinPoint, out object MaxPoint)
        {
            MinPoint = null;
            MaxPoint = null;

            System.Type type = m_oThis.GetType();
            object[] args = new object[] { MinPoint, MaxPoint };
            System.Reflection.ParameterModifier modifier = new System.Reflection.ParameterModifier(2);
            modifier[0] = true;
            modifier[1] = true;
            System.Reflection.ParameterModifier[] modifiers = new System.Reflection.ParameterModifier[] { modifier };
            type.InvokeMember(@"GetBoundingBox", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args, modifiers, System.Globalization.CultureInfo.CurrentCulture, null);
            // The corner points are read back from args after the call. They stay null if the call
            // does not fill them.
            MinPoint = args[0];
            MaxPoint = args[1];
        }

        /// <summary>
        /// The option enum is boxed with the other argument, and the result comes back as a raw
        /// object.
        /// </summary>
        public virtual object IntersectWith(object IntersectObject, Mirilix.Interop.acad.AcExtendOption option)
        {
            System.Type type = m_oThis.GetType();
            object[] args = new object[] { IntersectObject, option };
            object value = type.InvokeMember(@"IntersectWith", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
            return value;
        }

        /// <summary>
        /// This declaration hides object.ToString rather than overriding it. Calls through a
        /// variable of this class are forwarded to the held object, but calls through an object
        /// reference, such as string formatting, still use the default.
        /// </summary>
        public virtual string ToString()
        {
            System.Type type = m_oThis.GetType();
            object[] args = new object[] {  };
            object value = type.InvokeMember(@"ToString", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
            return ((string)(value));
        }

        /// <summary>
        /// Forwarded by name, so the lifetime object belongs to the held object and not to this
        /// wrapper.
        /// </summary>
        public virtual object GetLifetimeService()
        {
            System.Type type = m_oThis.GetType();
            object[] args = new object[] {  };
            object value = type.InvokeMember(@"GetLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
            return value;
        }

        public virtual object InitializeLifetimeService()
        {
            System.Type type = m_oThis.GetType();
            object[] args = new object[] {  };
            object value = type.InvokeMember(@"InitializeLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
            return value;
        }

        /// <summary>
        /// The requested type goes through unchanged. The result must be an ObjRef or null, or the
        /// cast throws.
        /// </summary>
        public virtual System.Runtime.Remoting.ObjRef CreateObjRef(System.Type requestedType)
        {
            System.Type type = m_oThis.GetType();
            object[] args = new object[] { requestedType };
            object value = type.InvokeMember(@"CreateObjRef", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
            return ((System.Runtime.Remoting.ObjRef)(value));
        }

        /// <summary>
        /// Also hides object.Equals instead of overriding it, so collections and other code holding
        /// an object reference compare wrappers by their own reference.
        /// </summary>
        public virtual bool Equals(object obj)
        {
            System.Type type = m_oThis.GetType();
            // A wrapper argument is unwrapped to its handle, so the held object compares against
            // its peer rather than against a wrapper. Any other argument, including null, goes
            // through as given.
            object[] args = new object[] { obj is AcadSweptSurface ? ((AcadSweptSurface)obj).MirilixInteropHandle : obj };
            object value = type.InvokeMember(@"Equals", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
            return ((bool)(value));
        }

        /// <summary>
        /// Forwards to the held object's hash. It is not an override, so hash-based collections
        /// keyed by the wrapper use the wrapper's own hash.
        /// </summary>
        public virtual int GetHashCode()
        {
            System.Type type = m_oThis.GetType();
            object[] args = new object[] {  };
            object value = type.InvokeMember(@"GetHashCode", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
            return ((int)(value));
        }

        /// <summary>
        /// Hides object.GetType. The m_oThis.GetType() call on the next line binds to
        /// object.GetType on the held object, not back to this method.
        /// </summary>
        public virtual System.Type GetType()
        {
            System.Type type = m_oThis.GetType();
            object[] args = new object[] {  };
            // Invoking GetType by name on the held object gives its runtime type. Callers through
            // a variable of this class therefore see the held object's type, not AcadSweptSurface.
            object value = type.InvokeMember(@"GetType", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
            return ((System.Type)(value));
        }
    }
}
