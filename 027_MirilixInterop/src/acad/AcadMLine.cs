/*
 * Wraps an arbitrary object handle and exposes its entity properties and methods by late binding:
 * nearly every member reads the runtime type of m_oThis on each call and uses Type.InvokeMember to
 * reach the member of the same name on that object. Results come back as casts or unboxings to the
 * declared type, or are passed to new wrapper instances such as AcadDatabase and AcadAcCmColor.
 * The handle given to the constructor can be replaced later through MirilixInteropHandle, and
 * later forwarded calls use the new value. The event provider captures the handle at its first use
 * and keeps it. The == operator compares handles by reference, while Equals, GetHashCode, ToString
 * and GetType are forwarded to the wrapped object.
 */
namespace Mirilix.Interop.acad
{
    [System.Runtime.InteropServices.Guid("9C0DF51E-0F61-48DE-9EC4-4D003B93E536")]
    [System.Runtime.InteropServices.ComSourceInterfaces(typeof(IAcadObjectEvents))]
    public class AcadMLine : InteropMirilixBase, IAcadMLine, IAcadEntity, IAcadObject, IAcadObjectEvents_Event
    {


        /// <summary>
        /// The wrapped object that every forwarded member calls into. Each call asks it for its
        /// runtime type first, so a null handle fails with NullReferenceException before any
        /// reflection happens.
        /// </summary>
        private System.Object m_oThis;
        /// <summary>
        /// Cached event source, created on first access to EventProvider and reused after that; it
        /// stays null until then.
        /// </summary>
        private Mirilix.Interop.acad.IAcadObjectEvents_EventProvider m_oEventProvider;

        public Mirilix.Interop.acad.IAcadObjectEvents_EventProvider EventProvider
        {
            get
            {
                // The provider is built lazily from m_oThis as it is at first access. Changing
                // MirilixInteropHandle afterwards does not rebind an existing provider.
                if (m_oEventProvider == null)
                {
                    m_oEventProvider = new IAcadObjectEvents_EventProvider(this.m_oThis);
                }
                return m_oEventProvider;
            }
        }

        /// <summary>
        /// Handlers are stored on the provider, not on this wrapper. The first add or remove
        /// creates the provider, even a remove that has no earlier add.
        /// </summary>
        public event Mirilix.Interop.acad.IAcadObjectEvents_ModifiedEventHandler Modified
        {
            add { EventProvider.Modified += value; }
            remove { EventProvider.Modified -= value; }
        }

        /// <summary>
        /// Each cast builds a fresh wrapper around obj.Value. Two casts of the same ObjectWrapper
        /// give distinct instances, which still compare equal under == when Value returns the same
        /// reference both times.
        /// </summary>
        public static explicit operator Mirilix.Interop.acad.AcadMLine(Mirilix.Interop.acad.ObjectWrapper obj)
        {
            return new Mirilix.Interop.acad.AcadMLine(obj.Value);
        }

        public static bool operator == (Mirilix.Interop.acad.AcadMLine a, Mirilix.Interop.acad.AcadMLine b)
        {
            // Covers the same instance passed twice and also the case where both operands are
            // null, which yields true.
            if (object.ReferenceEquals(a, b))
            {
                return true;
            }
            // Casting to object makes these null tests plain reference checks instead of calls
            // back into this operator. Exactly one null operand yields false.
            if (((object)a == null || (object)b == null))
            {
                return false;
            }
            // MirilixInteropHandle is typed object, so this == is a reference comparison. Two
            // wrappers are equal exactly when they hold the same underlying object, and the Equals
            // method below is not consulted.
            return a.MirilixInteropHandle == b.MirilixInteropHandle;
        }

        /// <summary>
        /// Defined as the negation of ==, so it also compares handle references rather than calling
        /// Equals.
        /// </summary>
        public static bool operator != (Mirilix.Interop.acad.AcadMLine a, Mirilix.Interop.acad.AcadMLine b)
        {
            return !(a == b);
        }

        /// <summary>
        /// The handle goes both to the base constructor and into m_oThis, and it is not checked
        /// here. A null handle is accepted but makes the first forwarded member throw.
        /// </summary>
        public AcadMLine(System.Object acadObjectHandle) : 
                base(acadObjectHandle)
        {
            m_oThis = acadObjectHandle;
        }

        /// <summary>
        /// Every getter follows the same pattern. It looks up the runtime type, invokes the named
        /// property with GetProperty and no arguments, then casts the result. If the wrapped object
        /// has no such member, reflection throws MissingMemberException. An exception raised inside
        /// the wrapped member arrives wrapped in TargetInvocationException. A result of the wrong
        /// type fails at the cast with InvalidCastException.
        /// </summary>
        public virtual string Handle
        {
            get
            {
                System.Type oType = m_oThis.GetType();
                System.Object oRetVal = oType.InvokeMember("Handle", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);

                return (string)oRetVal;
            }
        }

        public virtual string ObjectName
        {
            get
            {
                System.Type oType = m_oThis.GetType();
                System.Object oRetVal = oType.InvokeMember("ObjectName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);

                return (string)oRetVal;
            }
        }

        /// <summary>
        /// (long)oRetVal is an unboxing, so it succeeds only when the boxed value is exactly a
        /// long. A boxed int here would throw InvalidCastException, not widen.
        /// </summary>
        public virtual long ObjectID
        {
            get
            {
                System.Type oType = m_oThis.GetType();
                System.Object oRetVal = oType.InvokeMember("ObjectID", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);

                return (long)oRetVal;
            }
        }

        /// <summary>
        /// Returned raw and untyped, unlike Database below, which is wrapped.
        /// </summary>
        public virtual System.Object Application
        {
            get
            {
                System.Type oType = m_oThis.GetType();
                System.Object oRetVal = oType.InvokeMember("Application", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);

                return oRetVal;
            }
        }
        /// <summary>
        /// Creates a new AcadDatabase wrapper on every read, so two reads give distinct wrapper
        /// objects. A null result is still wrapped, not returned as null.
        /// </summary>
        public virtual Mirilix.Interop.acad.AcadDatabase Database
        {
            get
            {
                System.Type oType = m_oThis.GetType();
                System.Object oRetVal = oType.InvokeMember("Database", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);

                return new AcadDatabase(oRetVal);
            }
        }

        /// <summary>
        /// Unboxing to bool throws NullReferenceException if the wrapped property returns null.
        /// </summary>
        public virtual bool HasExtensionDictionary
        {
            get
            {
                System.Type oType = m_oThis.GetType();
                System.Object oRetVal = oType.InvokeMember("HasExtensionDictionary", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);

                return (bool)oRetVal;
            }
        }

        public virtual long OwnerID
        {
            get
            {
                System.Type oType = m_oThis.GetType();
                System.Object oRetVal = oType.InvokeMember("OwnerID", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);

                return (long)oRetVal;
            }
        }

        public virtual System.Object Document
        {
            get
            {
                System.Type oType = m_oThis.GetType();
                System.Object oRetVal = oType.InvokeMember("Document", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);

                return oRetVal;
            }
        }

        /// <summary>
        /// The getter wraps the returned object in a new AcadAcCmColor. The setter unwraps the
        /// argument back to its handle, so a null value throws NullReferenceException before
        /// anything is sent.
        /// </summary>
        public virtual Mirilix.Interop.acad.AcadAcCmColor TrueColor
        {
            get
            {
                System.Type oType = m_oThis.GetType();
                System.Object oRetVal = oType.InvokeMember("TrueColor", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);

                return new AcadAcCmColor(oRetVal);
            }
            set
            {
                System.Type oType = m_oThis.GetType();
                // Only the raw handle inside the color wrapper is passed on, never the wrapper
                // object itself.
                oType.InvokeMember("TrueColor", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new System.Object[] {value.MirilixInteropHandle});
            }
        }

        public virtual string Layer
        {
            get
            {
                System.Type oType = m_oThis.GetType();
                System.Object oRetVal = oType.InvokeMember("Layer", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);

                return (string)oRetVal;
            }
            set
            {
                System.Type oType = m_oThis.GetType();
                // Setters pass the value unchanged as the single argument of a SetProperty
                // invocation. A null string is forwarded as null.
                oType.InvokeMember("Layer", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new System.Object[] {value});
            }
        }

        public virtual string Linetype
        {
            get
            {
                System.Type oType = m_oThis.GetType();
                System.Object oRetVal = oType.InvokeMember("Linetype", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);

                return (string)oRetVal;
            }
            set
            {
                System.Type oType = m_oThis.GetType();
                oType.InvokeMember("Linetype", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new System.Object[] {value});
            }
        }

        /// <summary>
        /// Unboxed as double, so the wrapped property must return a boxed double and not, for
        /// example, a float.
        /// </summary>
        public virtual double LinetypeScale
        {
            get
            {
                System.Type oType = m_oThis.GetType();
                System.Object oRetVal = oType.InvokeMember("LinetypeScale", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);

                return (double)oRetVal;
            }
            set
            {
                System.Type oType = m_oThis.GetType();
                oType.InvokeMember("LinetypeScale", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new System.Object[] {value});
            }
        }

        public virtual bool Visible
        {
            get
            {
                System.Type oType = m_oThis.GetType();
                System.Object oRetVal = oType.InvokeMember("Visible", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);

                return (bool)oRetVal;
            }
            set
            {
                System.Type oType = m_oThis.GetType();
                oType.InvokeMember("Visible", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new System.Object[] {value});
            }
        }

        public virtual string PlotStyleName
        {
            get
            {
                System.Type oType = m_oThis.GetType();
                System.Object oRetVal = oType.InvokeMember("PlotStyleName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);

                return (string)oRetVal;
            }
            set
            {
                System.Type oType = m_oThis.GetType();
                oType.InvokeMember("PlotStyleName", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new System.Object[] {value});
            }
        }

        /// <summary>
        /// Unboxing to the enum succeeds when the boxed value is either this enum or its underlying
        /// integer type. The setter passes the value boxed as the enum.
        /// </summary>
        public virtual Mirilix.Interop.acad.ACAD_LWEIGHT Lineweight
        {
            get
            {
                System.Type oType = m_oThis.GetType();
                System.Object oRetVal = oType.InvokeMember("Lineweight", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);

                return (ACAD_LWEIGHT)oRetVal;
            }
            set
            {
                System.Type oType = m_oThis.GetType();
                // The enum is passed as the enum type, not converted to its integer first.
                oType.InvokeMember("Lineweight", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new System.Object[] {value});
            }
        }

        public virtual string EntityTransparency
        {
            get
            {
                System.Type oType = m_oThis.GetType();
                System.Object oRetVal = oType.InvokeMember("EntityTransparency", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);

                return (string)oRetVal;
            }
            set
            {
                System.Type oType = m_oThis.GetType();
                oType.InvokeMember("EntityTransparency", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new System.Object[] {value});
            }
        }

        public virtual Mirilix.Interop.acad.AcadHyperlinks Hyperlinks
        {
            get
            {
                System.Type oType = m_oThis.GetType();
                System.Object oRetVal = oType.InvokeMember("Hyperlinks", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);

                // A new AcadHyperlinks wrapper is made on every read.
                return new AcadHyperlinks(oRetVal);
            }
        }

        public virtual string Material
        {
            get
            {
                System.Type oType = m_oThis.GetType();
                System.Object oRetVal = oType.InvokeMember("Material", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);

                return (string)oRetVal;
            }
            set
            {
                System.Type oType = m_oThis.GetType();
                oType.InvokeMember("Material", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new System.Object[] {value});
            }
        }

        public virtual string EntityName
        {
            get
            {
                System.Type oType = m_oThis.GetType();
                System.Object oRetVal = oType.InvokeMember("EntityName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);

                return (string)oRetVal;
            }
        }

        /// <summary>
        /// Unboxed as int, so a boxed short or long from the wrapped object would throw
        /// InvalidCastException.
        /// </summary>
        public virtual int EntityType
        {
            get
            {
                System.Type oType = m_oThis.GetType();
                System.Object oRetVal = oType.InvokeMember("EntityType", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);

                return (int)oRetVal;
            }
        }

        /// <summary>
        /// The lower-case name string is sent as written. Without BindingFlags.IgnoreCase,
        /// reflection on a managed object matches member names case-sensitively.
        /// </summary>
        public virtual Mirilix.Interop.acad.ACAD_COLOR color
        {
            get
            {
                System.Type oType = m_oThis.GetType();
                System.Object oRetVal = oType.InvokeMember("color", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);

                return (ACAD_COLOR)oRetVal;
            }
            set
            {
                System.Type oType = m_oThis.GetType();
                oType.InvokeMember("color", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new System.Object[] {value});
            }
        }

        public virtual string StyleName
        {
            get
            {
                System.Type oType = m_oThis.GetType();
                System.Object oRetVal = oType.InvokeMember("StyleName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);

                return (string)oRetVal;
            }
        }

        /// <summary>
        /// Passed through untyped in both directions, so the caller must build and interpret
        /// whatever point array the wrapped object uses.
        /// </summary>
        public virtual System.Object Coordinates
        {
            get
            {
                System.Type oType = m_oThis.GetType();
                System.Object oRetVal = oType.InvokeMember("Coordinates", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);

                return oRetVal;
            }
            set
            {
                System.Type oType = m_oThis.GetType();
                oType.InvokeMember("Coordinates", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new System.Object[] {value});
            }
        }

        /// <summary>
        /// Same enum unboxing rule as Lineweight: the boxed result must be this enum or its
        /// underlying type.
        /// </summary>
        public virtual Mirilix.Interop.acad.AcMLineJustification Justification
        {
            get
            {
                System.Type oType = m_oThis.GetType();
                System.Object oRetVal = oType.InvokeMember("Justification", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);

                return (AcMLineJustification)oRetVal;
            }
            set
            {
                System.Type oType = m_oThis.GetType();
                oType.InvokeMember("Justification", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new System.Object[] {value});
            }
        }

        public virtual double MLineScale
        {
            get
            {
                System.Type oType = m_oThis.GetType();
                System.Object oRetVal = oType.InvokeMember("MLineScale", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);

                return (double)oRetVal;
            }
            set
            {
                System.Type oType = m_oThis.GetType();
                oType.InvokeMember("MLineScale", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new System.Object[] {value});
            }
        }

        /// <summary>
        /// The setter only assigns m_oThis. Later forwarded calls and the == operator use the new
        /// object. An EventProvider that already exists keeps the old handle.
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

        // Invoking method: GetXData
        public virtual void GetXData(string AppName, out object XDataType, out object XDataValue)
        {
            // Out parameters must be assigned before use, so both start as null and are copied
            // into the argument array as placeholders.
            XDataType = null;
            XDataValue = null;

            System.Type oType = m_oThis.GetType();
            System.Object[] oParams;
            // One modifier entry per argument. Flags set to true mark those positions as
            // by-reference when InvokeMember calls into a COM object.
            System.Reflection.ParameterModifier oModifiers = new System.Reflection.ParameterModifier(3);
            oParams = new System.Object[3];
            oParams[0] = AppName;
            oParams[1] = XDataType;
            oParams[2] = XDataValue;

            // Index 0 (AppName) stays by-value input; indexes 1 and 2 are the outputs.
            oModifiers[1] = true;
            oModifiers[2] = true;

            System.Reflection.ParameterModifier[] oModifiersList = new System.Reflection.ParameterModifier[1];
            oModifiersList[0] = oModifiers;

            // This overload is needed because the simpler one used elsewhere takes no
            // ParameterModifier array. CurrentCulture is passed for argument conversion.
            oType.InvokeMember("GetXData", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oParams, oModifiersList, System.Globalization.CultureInfo.CurrentCulture, null);

            // The callee writes its outputs back into the argument array, so the results are read
            // from the array slots, not from the original locals. Slots the callee leaves
            // untouched come back as null.
            XDataType = oParams[1];
            XDataValue = oParams[2];
        }

        // Invoking method: SetXData
        public virtual void SetXData(object XDataType, object XDataValue)
        {
            // Both values are forwarded as given, in order (type first, value second). Unlike
            // GetXData, no by-reference modifiers are used.
            System.Type oType = m_oThis.GetType();
            System.Object[] oParams;
            oParams = new System.Object[2];
            oParams[0] = XDataType;
            oParams[1] = XDataValue;

            oType.InvokeMember("SetXData", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oParams);
        }

        // Invoking method: Delete
        public virtual void Delete()
        {
            // An empty argument array, not null, is passed for parameterless methods.
            System.Type oType = m_oThis.GetType();
            System.Object[] oParams;
            oParams = new System.Object[0];

            oType.InvokeMember("Delete", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oParams);
        }

        // Invoking method: GetExtensionDictionary
        public virtual Mirilix.Interop.acad.AcadDictionary GetExtensionDictionary()
        {
            System.Type oType = m_oThis.GetType();
            System.Object[] oParams;
            oParams = new System.Object[0];

            System.Object oRetVal = oType.InvokeMember("GetExtensionDictionary", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oParams);

            return new AcadDictionary(oRetVal);
        }

        // Invoking method: Erase
        public virtual void Erase()
        {
            System.Type oType = m_oThis.GetType();
            System.Object[] oParams;
            oParams = new System.Object[0];

            oType.InvokeMember("Erase", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oParams);
        }

        // Invoking method: ArrayPolar
        public virtual System.Object ArrayPolar(int NumberOfObjects, double AngleToFill, object CenterPoint)
        {
            // Arguments are boxed into the array in declaration order, and InvokeMember binds them
            // by position. The returned object is passed back unwrapped.
            System.Type oType = m_oThis.GetType();
            System.Object[] oParams;
            System.Object oRetVal;
            oParams = new System.Object[3];
            oParams[0] = NumberOfObjects;
            oParams[1] = AngleToFill;
            oParams[2] = CenterPoint;

            oRetVal = oType.InvokeMember("ArrayPolar", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oParams);

            return oRetVal;
        }

        // Invoking method: ArrayRectangular
        public virtual System.Object ArrayRectangular(int NumberOfRows, int NumberOfColumns, int NumberOfLevels, double DistBetweenRows, double DistBetweenCols, double DistBetweenLevels)
        {
            // All six arguments bind by position only. Because the three counts are all int and
            // the three distances all double, swapping two of them would still bind and silently
            // pass the wrong values.
            System.Type oType = m_oThis.GetType();
            System.Object[] oParams;
            System.Object oRetVal;
            oParams = new System.Object[6];
            oParams[0] = NumberOfRows;
            oParams[1] = NumberOfColumns;
            oParams[2] = NumberOfLevels;
            oParams[3] = DistBetweenRows;
            oParams[4] = DistBetweenCols;
            oParams[5] = DistBetweenLevels;

            oRetVal = oType.InvokeMember("ArrayRectangular", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oParams);

            return oRetVal;
        }

        // Invoking method: Highlight
        public virtual void Highlight(bool HighlightFlag)
        {
            // The flag is boxed as bool and passed as the single argument.
            System.Type oType = m_oThis.GetType();
            System.Object[] oParams;
            oParams = new System.Object[1];
            oParams[0] = HighlightFlag;

            oType.InvokeMember("Highlight", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oParams);
        }

        // Invoking method: Copy
        public virtual System.Object Copy()
        {
            // The result is the raw new object, not an AcadMLine. A caller wanting the wrapped
            // members can pass it to the constructor.
            System.Type oType = m_oThis.GetType();
            System.Object[] oParams;
            System.Object oRetVal;
            oParams = new System.Object[0];

            oRetVal = oType.InvokeMember("Copy", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oParams);

            return oRetVal;
        }

        // Invoking method: Move
        public virtual void Move(object FromPoint, object ToPoint)
        {
            // Both points are forwarded untyped; their layout is whatever the wrapped object
            // expects.
            System.Type oType = m_oThis.GetType();
            System.Object[] oParams;
            oParams = new System.Object[2];
            oParams[0] = FromPoint;
            oParams[1] = ToPoint;

            oType.InvokeMember("Move", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oParams);
        }

        // Invoking method: Rotate
        public virtual void Rotate(object BasePoint, double RotationAngle)
        {
            // Base point first, then the angle, matching the positional binding.
            System.Type oType = m_oThis.GetType();
            System.Object[] oParams;
            oParams = new System.Object[2];
            oParams[0] = BasePoint;
            oParams[1] = RotationAngle;

            oType.InvokeMember("Rotate", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oParams);
        }

        // Invoking method: Rotate3D
        public virtual void Rotate3D(object Point1, object Point2, double RotationAngle)
        {
            // The two points come first, then the angle, all bound by position.
            System.Type oType = m_oThis.GetType();
            System.Object[] oParams;
            oParams = new System.Object[3];
            oParams[0] = Point1;
            oParams[1] = Point2;
            oParams[2] = RotationAngle;

            oType.InvokeMember("Rotate3D", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oParams);
        }

        // Invoking method: Mirror
        public virtual System.Object Mirror(object Point1, object Point2)
        {
            // The mirrored result is returned raw, without a wrapper.
            System.Type oType = m_oThis.GetType();
            System.Object[] oParams;
            System.Object oRetVal;
            oParams = new System.Object[2];
            oParams[0] = Point1;
            oParams[1] = Point2;

            oRetVal = oType.InvokeMember("Mirror", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oParams);

            return oRetVal;
        }

        // Invoking method: Mirror3D
        public virtual System.Object Mirror3D(object Point1, object Point2, object point3)
        {
            // Three points are forwarded in order and the result is returned unwrapped.
            System.Type oType = m_oThis.GetType();
            System.Object[] oParams;
            System.Object oRetVal;
            oParams = new System.Object[3];
            oParams[0] = Point1;
            oParams[1] = Point2;
            oParams[2] = point3;

            oRetVal = oType.InvokeMember("Mirror3D", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oParams);

            return oRetVal;
        }

        // Invoking method: ScaleEntity
        public virtual void ScaleEntity(object BasePoint, double ScaleFactor)
        {
            // The point and the factor are forwarded unchanged; nothing checks the factor's range
            // here.
            System.Type oType = m_oThis.GetType();
            System.Object[] oParams;
            oParams = new System.Object[2];
            oParams[0] = BasePoint;
            oParams[1] = ScaleFactor;

            oType.InvokeMember("ScaleEntity", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oParams);
        }

        // Invoking method: TransformBy
        public virtual void TransformBy(object TransformationMatrix)
        {
            // The matrix object is passed through untouched as the only argument.
            System.Type oType = m_oThis.GetType();
            System.Object[] oParams;
            oParams = new System.Object[1];
            oParams[0] = TransformationMatrix;

            oType.InvokeMember("TransformBy", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oParams);
        }

        // Invoking method: Update
        public virtual void Update()
        {
            // No arguments and no result; any failure in the wrapped method surfaces as an
            // exception.
            System.Type oType = m_oThis.GetType();
            System.Object[] oParams;
            oParams = new System.Object[0];

            oType.InvokeMember("Update", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oParams);
        }

        // Invoking method: GetBoundingBox
        public virtual void GetBoundingBox(out object MinPoint, out object MaxPoint)
        {
            // Same by-reference pattern as GetXData, except that both arguments are outputs, so
            // there is no input slot.
            MinPoint = null;
            MaxPoint = null;

            System.Type oType = m_oThis.GetType();
            System.Object[] oParams;
            System.Reflection.ParameterModifier oModifiers = new System.Reflection.ParameterModifier(2);
            oParams = new System.Object[2];
            oParams[0] = MinPoint;
            oParams[1] = MaxPoint;

            // Both positions are flagged, because both slots receive values from the callee.
            oModifiers[0] = true;
            oModifiers[1] = true;

            System.Reflection.ParameterModifier[] oModifiersList = new System.Reflection.ParameterModifier[1];
            oModifiersList[0] = oModifiers;

            oType.InvokeMember("GetBoundingBox", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oParams, oModifiersList, System.Globalization.CultureInfo.CurrentCulture, null);

            // The results are read back from the array after the call, just as in GetXData.
            MinPoint = oParams[0];
            MaxPoint = oParams[1];
        }

        // Invoking method: IntersectWith
        public virtual System.Object IntersectWith(object IntersectObject, Mirilix.Interop.acad.AcExtendOption option)
        {
            // Arguments are forwarded as given. An AcadMLine passed as IntersectObject is sent as
            // the wrapper itself, not its handle, unlike in Equals below.
            System.Type oType = m_oThis.GetType();
            System.Object[] oParams;
            System.Object oRetVal;
            oParams = new System.Object[2];
            oParams[0] = IntersectObject;
            oParams[1] = option;

            oRetVal = oType.InvokeMember("IntersectWith", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oParams);

            return oRetVal;
        }

        // Invoking method: ToString
        public virtual string ToString()
        {
            // Declared virtual without override, so this hides the inherited ToString. Only calls
            // made through an AcadMLine-typed reference reach it; string formatting and
            // object-typed calls use the inherited version.
            System.Type oType = m_oThis.GetType();
            System.Object[] oParams;
            System.Object oRetVal;
            oParams = new System.Object[0];

            oRetVal = oType.InvokeMember("ToString", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oParams);

            return (string)oRetVal;
        }

        // Invoking method: GetLifetimeService
        public virtual System.Object GetLifetimeService()
        {
            // Forwarded by name to the wrapped object, and the result is returned untouched.
            System.Type oType = m_oThis.GetType();
            System.Object[] oParams;
            System.Object oRetVal;
            oParams = new System.Object[0];

            oRetVal = oType.InvokeMember("GetLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oParams);

            return oRetVal;
        }

        // Invoking method: InitializeLifetimeService
        public virtual System.Object InitializeLifetimeService()
        {
            // Forwarded by name like GetLifetimeService, with no arguments.
            System.Type oType = m_oThis.GetType();
            System.Object[] oParams;
            System.Object oRetVal;
            oParams = new System.Object[0];

            oRetVal = oType.InvokeMember("InitializeLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oParams);

            return oRetVal;
        }

        // Invoking method: CreateObjRef
        public virtual System.Runtime.Remoting.ObjRef CreateObjRef(System.Type requestedType)
        {
            // The Type argument is passed through. The result is cast to ObjRef, so any other
            // returned type throws InvalidCastException.
            System.Type oType = m_oThis.GetType();
            System.Object[] oParams;
            System.Object oRetVal;
            oParams = new System.Object[1];
            oParams[0] = requestedType;

            oRetVal = oType.InvokeMember("CreateObjRef", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oParams);

            return (System.Runtime.Remoting.ObjRef)oRetVal;
        }

        // Invoking method: Equals
        public virtual bool Equals(object obj)
        {
            // Hides the inherited Equals instead of overriding it, so collections and object-typed
            // callers do not use it. Its result can differ from ==, which compares handle
            // references.
            System.Type oType = m_oThis.GetType();
            System.Object[] oParams;
            System.Object oRetVal;
            oParams = new System.Object[1];
            // Unwrapping means that comparing two wrappers around the same handle H calls
            // H.Equals(H), rather than asking H about a wrapper type it cannot know.
            oParams[0] = obj is AcadMLine ? ((AcadMLine)obj).MirilixInteropHandle : obj;

            // Forwarded to the wrapped object; another wrapper is replaced by the handle it holds.
            oRetVal = oType.InvokeMember("Equals", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oParams);

            return (bool)oRetVal;
        }

        // Invoking method: GetHashCode
        public virtual int GetHashCode()
        {
            // Forwarded, so the hash comes from the wrapped object and matches the forwarded
            // Equals. Like Equals, it is reached only through AcadMLine-typed references.
            System.Type oType = m_oThis.GetType();
            System.Object[] oParams;
            System.Object oRetVal;
            oParams = new System.Object[0];

            oRetVal = oType.InvokeMember("GetHashCode", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oParams);

            return (int)oRetVal;
        }

        /// <summary>
        /// Hides object.GetType. Called through an AcadMLine reference, it returns the type the
        /// wrapped object reports; called through an object reference, it returns AcadMLine.
        /// </summary>
        public virtual System.Type GetType()
        {
            // m_oThis is typed System.Object, so this call uses object.GetType and does not
            // recurse into this method.
            System.Type oType = m_oThis.GetType();
            System.Object[] oParams;
            System.Object oRetVal;
            oParams = new System.Object[0];

            oRetVal = oType.InvokeMember("GetType", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oParams);

            return (System.Type)oRetVal;
        }
    }
}
