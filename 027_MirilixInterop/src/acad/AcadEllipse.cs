/*
 * Wraps one late-bound object and forwards to it the object, entity and ellipse members (radii,
 * angles, parameters, axes, area, transforms, extended data) and the Modified event. Each property
 * and method looks up a member of the same name on the runtime type of m_oThis and calls it
 * through Type.InvokeMember. Nothing is checked at compile time, so a misspelt or absent member
 * fails only when it is called. Results that stand for a database, color, hyperlinks or dictionary
 * are wrapped in a new wrapper on every call, while points, copies and arrays come back as the raw
 * objects the live member returned. m_oThis is the only state the forwarding members share: the
 * constructor sets it, MirilixInteropHandle can replace it, and every later call goes to whatever
 * it holds then.
 */
using System;

namespace Mirilix.Interop.acad
{
    /// <summary>
    /// ComSourceInterfaces names IAcadObjectEvents as the event interface COM clients connect to,
    /// and the Guid attribute fixes the COM class identifier, so changing either changes what COM
    /// clients bind to.
    /// </summary>
    [System.Runtime.InteropServices.ComSourceInterfaces(typeof(Mirilix.Interop.acad.IAcadObjectEvents))]
    [System.Runtime.InteropServices.GuidAttribute("28B2B8E9-2574-4E04-A7DE-21088D31102F")]
    public class AcadEllipse : InteropMirilixBase, IAcadEllipse, IAcadEntity, IAcadObject, IAcadObjectEvents_Event
    {
        /// <summary>
        /// The live object every member forwards to; only the constructor and the
        /// MirilixInteropHandle setter assign it.
        /// </summary>
        object m_oThis;
        /// <summary>
        /// Stays null until the first event add or remove, or a direct read of EventProvider,
        /// creates it.
        /// </summary>
        IAcadObjectEvents_EventProvider m_oEventProvider;

        /// <summary>
        /// The provider is created once, on first access, from whatever m_oThis holds at that
        /// moment. Replacing MirilixInteropHandle later does not rebuild it.
        /// </summary>
        public IAcadObjectEvents_EventProvider EventProvider => m_oEventProvider ?? (m_oEventProvider = new IAcadObjectEvents_EventProvider(m_oThis));

        /// <summary>
        /// Both accessors go through EventProvider, so even a remove creates the provider for the
        /// current handle if none exists yet.
        /// </summary>
        public event IAcadObjectEvents_ModifiedEventHandler Modified
        {
            add => EventProvider.Modified += value;
            remove => EventProvider.Modified -= value;
        }

        /// <summary>
        /// Wraps obj.Value without checking what it holds, so a wrapper around some other kind of
        /// object still converts, and members that object lacks fail only when called; a null obj
        /// throws NullReferenceException at obj.Value.
        /// </summary>
        public static explicit operator AcadEllipse(Mirilix.Interop.acad.ObjectWrapper obj)
        {
            return new AcadEllipse(obj.Value);
        }

        public static bool operator ==(AcadEllipse a, AcadEllipse b)
        {
            // Covers the same wrapper on both sides and also both operands null, which therefore
            // compare equal.
            if (ReferenceEquals(a, b))
                return true;
            // The casts to object make these null tests compare references; writing a == null here
            // would call this operator again and recurse without end.
            if (((object)a == null) || ((object)b == null))
                return false;

            // MirilixInteropHandle is typed object, so == here is reference identity of the two
            // wrapped objects, not a value comparison.
            return a.MirilixInteropHandle == b.MirilixInteropHandle;
        }

        public static bool operator !=(AcadEllipse a, AcadEllipse b)
        {
            // Defined as the negation of ==, so handle identity governs both operators.
            return !(a == b);
        }

        /// <summary>
        /// The base receives the same handle. This field is what all forwarding below uses, and the
        /// setter of MirilixInteropHandle replaces only this field.
        /// </summary>
        public AcadEllipse(object acadObjectHandle) : base(acadObjectHandle)
        {
            // No null check is done; with a null handle each forwarding member throws
            // NullReferenceException at m_oThis.GetType() before anything is invoked.
            m_oThis = acadObjectHandle;
        }

        public virtual System.String Handle
        {
            get
            {
                // A null argument array is taken by InvokeMember as a call with no arguments, the
                // same as an empty array.
                object[] NoParams = null;
                System.Type mT = m_oThis.GetType();

                // GetProperty looks up a readable property with this name on the live object's
                // runtime type. An exception thrown inside that getter reaches the caller wrapped
                // in TargetInvocationException.
                object Value =
                    mT.InvokeMember("Handle",
                    System.Reflection.BindingFlags.GetProperty, null,
                    m_oThis,
                    NoParams);

                // A null result casts to a null string, and a result that is not a string throws
                // InvalidCastException.
                return (System.String)Value;
            }
        }

        public virtual System.String ObjectName
        {
            get
            {
                // Each read is a fresh call to the live object; the wrapper caches nothing, so two
                // reads can differ if the object changed in between.
                object[] NoParams = null;
                System.Type mT = m_oThis.GetType();

                object Value =
                    mT.InvokeMember("ObjectName",
                    System.Reflection.BindingFlags.GetProperty, null,
                    m_oThis,
                    NoParams);

                return (System.String)Value;
            }
        }

        public virtual System.Int64 ObjectID
        {
            get
            {
                object[] NoParams = null;
                System.Type mT = m_oThis.GetType();

                object Value =
                    mT.InvokeMember("ObjectID",
                    System.Reflection.BindingFlags.GetProperty, null,
                    m_oThis,
                    NoParams);

                // Unboxing needs the boxed value to be exactly a long: a boxed int or a null
                // result throws here rather than being converted.
                return (System.Int64)Value;
            }
        }

        public virtual object Application
        {
            get
            {
                object[] NoParams = null;
                System.Type mT = m_oThis.GetType();

                object Value =
                    mT.InvokeMember("Application",
                    System.Reflection.BindingFlags.GetProperty, null,
                    m_oThis,
                    NoParams);

                // Returned as the raw object, not wrapped, so callers get the live object itself
                // and must cast or wrap it themselves.
                return Value;
            }
        }

        public virtual AcadDatabase Database
        {
            get
            {
                object[] NoParams = null;
                System.Type mT = m_oThis.GetType();

                object Value =
                    mT.InvokeMember("Database",
                    System.Reflection.BindingFlags.GetProperty, null,
                    m_oThis,
                    NoParams);

                // A new AcadDatabase is built on every read, so two reads give two distinct
                // wrapper instances around what the live object returned.
                return new AcadDatabase(Value);
            }
        }

        public virtual System.Boolean HasExtensionDictionary
        {
            get
            {
                object[] NoParams = null;
                System.Type mT = m_oThis.GetType();

                object Value =
                    mT.InvokeMember("HasExtensionDictionary",
                    System.Reflection.BindingFlags.GetProperty, null,
                    m_oThis,
                    NoParams);

                // As with every value-type getter here, a null result throws
                // NullReferenceException while unboxing.
                return (System.Boolean)Value;
            }
        }

        public virtual System.Int64 OwnerID
        {
            get
            {
                object[] NoParams = null;
                System.Type mT = m_oThis.GetType();

                object Value =
                    mT.InvokeMember("OwnerID",
                    System.Reflection.BindingFlags.GetProperty, null,
                    m_oThis,
                    NoParams);

                // Same exact-long unboxing rule as ObjectID.
                return (System.Int64)Value;
            }
        }

        public virtual object Document
        {
            get
            {
                object[] NoParams = null;
                System.Type mT = m_oThis.GetType();

                object Value =
                    mT.InvokeMember("Document",
                    System.Reflection.BindingFlags.GetProperty, null,
                    m_oThis,
                    NoParams);

                return Value;
            }
        }

        public virtual AcadAcCmColor TrueColor
        {
            get
            {
                object[] NoParams = null;
                System.Type mT = m_oThis.GetType();

                object Value =
                    mT.InvokeMember("TrueColor",
                    System.Reflection.BindingFlags.GetProperty, null,
                    m_oThis,
                    NoParams);

                // Each read wraps the returned color object in a new AcadAcCmColor.
                return new AcadAcCmColor(Value);
            }
            set
            {
                System.Type mT = m_oThis.GetType();

                // The wrapper passed in is unwrapped to its MirilixInteropHandle, so the live
                // entity receives the inner object; a null value throws NullReferenceException
                // before any call is made.
                mT.InvokeMember("TrueColor",
                System.Reflection.BindingFlags.SetProperty, null,
                m_oThis,
                new object[] { value.MirilixInteropHandle });
            }
        }

        public virtual System.String Layer
        {
            get
            {
                object[] NoParams = null;
                System.Type mT = m_oThis.GetType();

                object Value =
                    mT.InvokeMember("Layer",
                    System.Reflection.BindingFlags.GetProperty, null,
                    m_oThis,
                    NoParams);

                return (System.String)Value;
            }
            set
            {
                System.Type mT = m_oThis.GetType();

                // SetProperty takes the new value as the single element of the argument array; the
                // string, including null, goes through unchanged.
                mT.InvokeMember("Layer",
                System.Reflection.BindingFlags.SetProperty, null,
                m_oThis,
                new object[] { value });
            }
        }

        public virtual System.String Linetype
        {
            get
            {
                object[] NoParams = null;
                System.Type mT = m_oThis.GetType();

                object Value =
                    mT.InvokeMember("Linetype",
                    System.Reflection.BindingFlags.GetProperty, null,
                    m_oThis,
                    NoParams);

                return (System.String)Value;
            }
            set
            {
                System.Type mT = m_oThis.GetType();

                mT.InvokeMember("Linetype",
                System.Reflection.BindingFlags.SetProperty, null,
                m_oThis,
                new object[] { value });
            }
        }

        public virtual double LinetypeScale
        {
            get
            {
                object[] NoParams = null;
                System.Type mT = m_oThis.GetType();

                object Value =
                    mT.InvokeMember("LinetypeScale",
                    System.Reflection.BindingFlags.GetProperty, null,
                    m_oThis,
                    NoParams);

                return (double)Value;
            }
            set
            {
                System.Type mT = m_oThis.GetType();

                // The double is boxed as is; no range check is made here, so zero or negative
                // scales reach the live object as given.
                mT.InvokeMember("LinetypeScale",
                System.Reflection.BindingFlags.SetProperty, null,
                m_oThis,
                new object[] { value });
            }
        }

        public virtual System.Boolean Visible
        {
            get
            {
                object[] NoParams = null;
                System.Type mT = m_oThis.GetType();

                object Value =
                    mT.InvokeMember("Visible",
                    System.Reflection.BindingFlags.GetProperty, null,
                    m_oThis,
                    NoParams);

                return (System.Boolean)Value;
            }
            set
            {
                System.Type mT = m_oThis.GetType();

                mT.InvokeMember("Visible",
                System.Reflection.BindingFlags.SetProperty, null,
                m_oThis,
                new object[] { value });
            }
        }

        public virtual System.String PlotStyleName
        {
            get
            {
                object[] NoParams = null;
                System.Type mT = m_oThis.GetType();

                object Value =
                    mT.InvokeMember("PlotStyleName",
                    System.Reflection.BindingFlags.GetProperty, null,
                    m_oThis,
                    NoParams);

                return (System.String)Value;
            }
            set
            {
                System.Type mT = m_oThis.GetType();

                mT.InvokeMember("PlotStyleName",
                System.Reflection.BindingFlags.SetProperty, null,
                m_oThis,
                new object[] { value });
            }
        }

        public virtual ACAD_LWEIGHT Lineweight
        {
            get
            {
                object[] NoParams = null;
                System.Type mT = m_oThis.GetType();

                object Value =
                    mT.InvokeMember("Lineweight",
                    System.Reflection.BindingFlags.GetProperty, null,
                    m_oThis,
                    NoParams);

                // Unboxing to the enum succeeds for a boxed ACAD_LWEIGHT or a boxed value of its
                // underlying integer type; any other boxed type throws InvalidCastException.
                return (ACAD_LWEIGHT)Value;
            }
            set
            {
                System.Type mT = m_oThis.GetType();

                // The argument is boxed as ACAD_LWEIGHT, not as a plain integer.
                mT.InvokeMember("Lineweight",
                System.Reflection.BindingFlags.SetProperty, null,
                m_oThis,
                new object[] { value });
            }
        }

        public virtual System.String EntityTransparency
        {
            get
            {
                object[] NoParams = null;
                System.Type mT = m_oThis.GetType();

                object Value =
                    mT.InvokeMember("EntityTransparency",
                    System.Reflection.BindingFlags.GetProperty, null,
                    m_oThis,
                    NoParams);

                return (System.String)Value;
            }
            set
            {
                System.Type mT = m_oThis.GetType();

                mT.InvokeMember("EntityTransparency",
                System.Reflection.BindingFlags.SetProperty, null,
                m_oThis,
                new object[] { value });
            }
        }

        public virtual AcadHyperlinks Hyperlinks
        {
            get
            {
                object[] NoParams = null;
                System.Type mT = m_oThis.GetType();

                object Value =
                    mT.InvokeMember("Hyperlinks",
                    System.Reflection.BindingFlags.GetProperty, null,
                    m_oThis,
                    NoParams);

                // Wrapped anew on each read, like Database.
                return new AcadHyperlinks(Value);
            }
        }

        public virtual System.String Material
        {
            get
            {
                object[] NoParams = null;
                System.Type mT = m_oThis.GetType();

                object Value =
                    mT.InvokeMember("Material",
                    System.Reflection.BindingFlags.GetProperty, null,
                    m_oThis,
                    NoParams);

                return (System.String)Value;
            }
            set
            {
                System.Type mT = m_oThis.GetType();

                mT.InvokeMember("Material",
                System.Reflection.BindingFlags.SetProperty, null,
                m_oThis,
                new object[] { value });
            }
        }

        public virtual System.String EntityName
        {
            get
            {
                object[] NoParams = null;
                System.Type mT = m_oThis.GetType();

                object Value =
                    mT.InvokeMember("EntityName",
                    System.Reflection.BindingFlags.GetProperty, null,
                    m_oThis,
                    NoParams);

                return (System.String)Value;
            }
        }

        public virtual System.Int32 EntityType
        {
            get
            {
                object[] NoParams = null;
                System.Type mT = m_oThis.GetType();

                object Value =
                    mT.InvokeMember("EntityType",
                    System.Reflection.BindingFlags.GetProperty, null,
                    m_oThis,
                    NoParams);

                // The result must be a boxed int exactly; a boxed short or long throws
                // InvalidCastException.
                return (System.Int32)Value;
            }
        }

        public virtual ACAD_COLOR color
        {
            get
            {
                object[] NoParams = null;
                System.Type mT = m_oThis.GetType();

                // The member name is the lowercase "color". No IgnoreCase flag is given, so for a
                // managed live object the spelling must match exactly.
                object Value =
                    mT.InvokeMember("color",
                    System.Reflection.BindingFlags.GetProperty, null,
                    m_oThis,
                    NoParams);

                return (ACAD_COLOR)Value;
            }
            set
            {
                System.Type mT = m_oThis.GetType();

                mT.InvokeMember("color",
                System.Reflection.BindingFlags.SetProperty, null,
                m_oThis,
                new object[] { value });
            }
        }

        /// <summary>
        /// Has no setter here, so the start point can only be read through this class.
        /// </summary>
        public virtual object StartPoint
        {
            get
            {
                object[] NoParams = null;
                System.Type mT = m_oThis.GetType();

                object Value =
                    mT.InvokeMember("StartPoint",
                    System.Reflection.BindingFlags.GetProperty, null,
                    m_oThis,
                    NoParams);

                // The point comes back as whatever object the live member produced, with no
                // conversion, so callers cast it themselves.
                return Value;
            }
        }

        public virtual object Center
        {
            get
            {
                object[] NoParams = null;
                System.Type mT = m_oThis.GetType();

                object Value =
                    mT.InvokeMember("Center",
                    System.Reflection.BindingFlags.GetProperty, null,
                    m_oThis,
                    NoParams);

                return Value;
            }
            set
            {
                System.Type mT = m_oThis.GetType();

                // The point object is passed through without any check of its shape or length.
                mT.InvokeMember("Center",
                System.Reflection.BindingFlags.SetProperty, null,
                m_oThis,
                new object[] { value });
            }
        }

        public virtual object EndPoint
        {
            get
            {
                object[] NoParams = null;
                System.Type mT = m_oThis.GetType();

                object Value =
                    mT.InvokeMember("EndPoint",
                    System.Reflection.BindingFlags.GetProperty, null,
                    m_oThis,
                    NoParams);

                return Value;
            }
        }

        public virtual double MajorRadius
        {
            get
            {
                object[] NoParams = null;
                System.Type mT = m_oThis.GetType();

                object Value =
                    mT.InvokeMember("MajorRadius",
                    System.Reflection.BindingFlags.GetProperty, null,
                    m_oThis,
                    NoParams);

                return (double)Value;
            }
            set
            {
                System.Type mT = m_oThis.GetType();

                // Each radius, ratio or angle assignment is its own call to the live object, so
                // setting MajorRadius and then RadiusRatio makes two separate changes in that
                // order.
                mT.InvokeMember("MajorRadius",
                System.Reflection.BindingFlags.SetProperty, null,
                m_oThis,
                new object[] { value });
            }
        }

        public virtual double MinorRadius
        {
            get
            {
                object[] NoParams = null;
                System.Type mT = m_oThis.GetType();

                object Value =
                    mT.InvokeMember("MinorRadius",
                    System.Reflection.BindingFlags.GetProperty, null,
                    m_oThis,
                    NoParams);

                return (double)Value;
            }
            set
            {
                System.Type mT = m_oThis.GetType();

                mT.InvokeMember("MinorRadius",
                System.Reflection.BindingFlags.SetProperty, null,
                m_oThis,
                new object[] { value });
            }
        }

        public virtual double RadiusRatio
        {
            get
            {
                object[] NoParams = null;
                System.Type mT = m_oThis.GetType();

                object Value =
                    mT.InvokeMember("RadiusRatio",
                    System.Reflection.BindingFlags.GetProperty, null,
                    m_oThis,
                    NoParams);

                return (double)Value;
            }
            set
            {
                System.Type mT = m_oThis.GetType();

                mT.InvokeMember("RadiusRatio",
                System.Reflection.BindingFlags.SetProperty, null,
                m_oThis,
                new object[] { value });
            }
        }

        public virtual double StartAngle
        {
            get
            {
                object[] NoParams = null;
                System.Type mT = m_oThis.GetType();

                object Value =
                    mT.InvokeMember("StartAngle",
                    System.Reflection.BindingFlags.GetProperty, null,
                    m_oThis,
                    NoParams);

                // Angles and parameters travel as plain doubles; the wrapper does no unit
                // conversion or normalisation either way.
                return (double)Value;
            }
            set
            {
                System.Type mT = m_oThis.GetType();

                mT.InvokeMember("StartAngle",
                System.Reflection.BindingFlags.SetProperty, null,
                m_oThis,
                new object[] { value });
            }
        }

        public virtual double EndAngle
        {
            get
            {
                object[] NoParams = null;
                System.Type mT = m_oThis.GetType();

                object Value =
                    mT.InvokeMember("EndAngle",
                    System.Reflection.BindingFlags.GetProperty, null,
                    m_oThis,
                    NoParams);

                return (double)Value;
            }
            set
            {
                System.Type mT = m_oThis.GetType();

                mT.InvokeMember("EndAngle",
                System.Reflection.BindingFlags.SetProperty, null,
                m_oThis,
                new object[] { value });
            }
        }

        public virtual double StartParameter
        {
            get
            {
                object[] NoParams = null;
                System.Type mT = m_oThis.GetType();

                object Value =
                    mT.InvokeMember("StartParameter",
                    System.Reflection.BindingFlags.GetProperty, null,
                    m_oThis,
                    NoParams);

                return (double)Value;
            }
            set
            {
                System.Type mT = m_oThis.GetType();

                mT.InvokeMember("StartParameter",
                System.Reflection.BindingFlags.SetProperty, null,
                m_oThis,
                new object[] { value });
            }
        }

        public virtual double EndParameter
        {
            get
            {
                object[] NoParams = null;
                System.Type mT = m_oThis.GetType();

                object Value =
                    mT.InvokeMember("EndParameter",
                    System.Reflection.BindingFlags.GetProperty, null,
                    m_oThis,
                    NoParams);

                return (double)Value;
            }
            set
            {
                System.Type mT = m_oThis.GetType();

                mT.InvokeMember("EndParameter",
                System.Reflection.BindingFlags.SetProperty, null,
                m_oThis,
                new object[] { value });
            }
        }

        public virtual object MajorAxis
        {
            get
            {
                object[] NoParams = null;
                System.Type mT = m_oThis.GetType();

                object Value =
                    mT.InvokeMember("MajorAxis",
                    System.Reflection.BindingFlags.GetProperty, null,
                    m_oThis,
                    NoParams);

                return Value;
            }
            set
            {
                System.Type mT = m_oThis.GetType();

                // The axis object is passed through as given, like the other point-valued setters.
                mT.InvokeMember("MajorAxis",
                System.Reflection.BindingFlags.SetProperty, null,
                m_oThis,
                new object[] { value });
            }
        }

        /// <summary>
        /// Has only a getter here, unlike MajorAxis.
        /// </summary>
        public virtual object MinorAxis
        {
            get
            {
                object[] NoParams = null;
                System.Type mT = m_oThis.GetType();

                object Value =
                    mT.InvokeMember("MinorAxis",
                    System.Reflection.BindingFlags.GetProperty, null,
                    m_oThis,
                    NoParams);

                return Value;
            }
        }

        public virtual object Normal
        {
            get
            {
                object[] NoParams = null;
                System.Type mT = m_oThis.GetType();

                object Value =
                    mT.InvokeMember("Normal",
                    System.Reflection.BindingFlags.GetProperty, null,
                    m_oThis,
                    NoParams);

                return Value;
            }
            set
            {
                System.Type mT = m_oThis.GetType();

                mT.InvokeMember("Normal",
                System.Reflection.BindingFlags.SetProperty, null,
                m_oThis,
                new object[] { value });
            }
        }

        public virtual double Area
        {
            get
            {
                object[] NoParams = null;
                System.Type mT = m_oThis.GetType();

                object Value =
                    mT.InvokeMember("Area",
                    System.Reflection.BindingFlags.GetProperty, null,
                    m_oThis,
                    NoParams);

                // A null result or a boxed float throws here, since unboxing to double needs a
                // boxed double.
                return (double)Value;
            }
        }

        /// <summary>
        /// Replacing the handle redirects every later forwarding call and changes what == compares;
        /// no check is made on the new value.
        /// </summary>
        public virtual object MirilixInteropHandle
        {

            get { return m_oThis; }
            set { m_oThis = value; }
        }

        public virtual object Offset(double Distance)
        {
            System.Type mT = m_oThis.GetType();
            object[] MethodParams;
            object oResult;

            MethodParams = new object[] { Distance };
            // InvokeMethod calls a method named Offset with Distance as its only positional
            // argument; the result is returned without wrapping.
            oResult = mT.InvokeMember("Offset",
            System.Reflection.BindingFlags.InvokeMethod, null,
            m_oThis, MethodParams);

            return oResult;
        }

        public virtual void GetXData(string AppName, out object XDataType, out object XDataValue)
        {
            // Both outs are set to null first because C# forbids reading an out parameter before
            // it is assigned, and the array initializer below reads both.
            XDataType = null;
            XDataValue = null;

            System.Type mT = m_oThis.GetType();

            object[] MethodParams;
            System.Reflection.ParameterModifier[] modifiers;
            System.Reflection.ParameterModifier modifier;

            // Slot 0 carries AppName; slots 1 and 2 start as null and are the ones the call fills.
            MethodParams = new object[] { AppName, XDataType, XDataValue };
            // Sized to the three arguments of the call.
            modifier = new System.Reflection.ParameterModifier(3);

            // Marking positions 1 and 2 as by-reference lets the late-bound call write its two
            // results back into MethodParams; position 0 stays by value.
            modifier[1] = true;
            modifier[2] = true;

            modifiers = new[] { modifier };

            // This overload is used because it is the one that accepts the modifiers; it also
            // takes a culture, here CurrentCulture, and no named parameters.
            mT.InvokeMember("GetXData",
            System.Reflection.BindingFlags.InvokeMethod, null,
            m_oThis, MethodParams, modifiers, System.Globalization.CultureInfo.CurrentCulture, null);

            // The results are read back from the array after the call; InvokeMember never touches
            // the out arguments themselves.
            XDataType = MethodParams[1];
            XDataValue = MethodParams[2];
        }

        public virtual void SetXData(object XDataType, object XDataValue)
        {
            System.Type mT = m_oThis.GetType();
            object[] MethodParams;

            // Both arguments go by value in this order; no modifiers are needed because nothing is
            // written back.
            MethodParams = new object[] { XDataType, XDataValue };
            mT.InvokeMember("SetXData",
            System.Reflection.BindingFlags.InvokeMethod, null,
            m_oThis, MethodParams);
        }

        public virtual void Delete()
        {
            System.Type mT = m_oThis.GetType();
            // An empty array means a call with no arguments.
            object[] MethodParams = new object[0];

            mT.InvokeMember("Delete",
            System.Reflection.BindingFlags.InvokeMethod, null,
            m_oThis, MethodParams);
        }

        public virtual AcadDictionary GetExtensionDictionary()
        {
            System.Type mT = m_oThis.GetType();
            object[] MethodParams = new object[0];
            object oResult;

            oResult = mT.InvokeMember("GetExtensionDictionary",
            System.Reflection.BindingFlags.InvokeMethod, null,
            m_oThis, MethodParams);

            // Wrapped in a new AcadDictionary on each call.
            return new AcadDictionary(oResult);
        }

        public virtual void Erase()
        {
            // The wrapper keeps its handle after the call, so later calls still go to the same
            // live object in whatever state it is then in.
            System.Type mT = m_oThis.GetType();
            object[] MethodParams = new object[0];

            mT.InvokeMember("Erase",
            System.Reflection.BindingFlags.InvokeMethod, null,
            m_oThis, MethodParams);
        }

        public virtual object ArrayPolar(int NumberOfObjects, double AngleToFill, object CenterPoint)
        {
            System.Type mT = m_oThis.GetType();
            object[] MethodParams;
            object oResult;

            // No named parameters are passed, so binding is positional; the int and double are
            // boxed as Int32 and Double.
            MethodParams = new object[] { NumberOfObjects, AngleToFill, CenterPoint };
            oResult = mT.InvokeMember("ArrayPolar",
            System.Reflection.BindingFlags.InvokeMethod, null,
            m_oThis, MethodParams);

            return oResult;
        }

        public virtual object ArrayRectangular(int NumberOfRows, int NumberOfColumns, int NumberOfLevels, double DistBetweenRows, double DistBetweenCols, double DistBetweenLevels)
        {
            System.Type mT = m_oThis.GetType();
            object[] MethodParams;
            object oResult;

            // The six values must stay in this order, rows, columns and levels and then the three
            // distances, because they bind by position.
            MethodParams = new object[] { NumberOfRows, NumberOfColumns, NumberOfLevels, DistBetweenRows, DistBetweenCols, DistBetweenLevels };
            oResult = mT.InvokeMember("ArrayRectangular",
            System.Reflection.BindingFlags.InvokeMethod, null,
            m_oThis, MethodParams);

            return oResult;
        }

        public virtual void Highlight(bool HighlightFlag)
        {
            System.Type mT = m_oThis.GetType();
            object[] MethodParams;

            MethodParams = new object[] { HighlightFlag };
            mT.InvokeMember("Highlight",
            System.Reflection.BindingFlags.InvokeMethod, null,
            m_oThis, MethodParams);
        }

        public virtual object Copy()
        {
            System.Type mT = m_oThis.GetType();
            object[] MethodParams = new object[0];
            object oResult;

            oResult = mT.InvokeMember("Copy",
            System.Reflection.BindingFlags.InvokeMethod, null,
            m_oThis, MethodParams);

            // The copy comes back as the raw object; to reach it through these members, wrap it in
            // a new AcadEllipse.
            return oResult;
        }

        public virtual void Move(object FromPoint, object ToPoint)
        {
            System.Type mT = m_oThis.GetType();
            object[] MethodParams;

            MethodParams = new object[] { FromPoint, ToPoint };
            mT.InvokeMember("Move",
            System.Reflection.BindingFlags.InvokeMethod, null,
            m_oThis, MethodParams);
        }

        public virtual void Rotate(object BasePoint, double RotationAngle)
        {
            System.Type mT = m_oThis.GetType();
            object[] MethodParams;

            MethodParams = new object[] { BasePoint, RotationAngle };
            mT.InvokeMember("Rotate",
            System.Reflection.BindingFlags.InvokeMethod, null,
            m_oThis, MethodParams);
        }

        public virtual void Rotate3D(object Point1, object Point2, double RotationAngle)
        {
            System.Type mT = m_oThis.GetType();
            object[] MethodParams;

            MethodParams = new object[] { Point1, Point2, RotationAngle };
            mT.InvokeMember("Rotate3D",
            System.Reflection.BindingFlags.InvokeMethod, null,
            m_oThis, MethodParams);
        }

        public virtual object Mirror(object Point1, object Point2)
        {
            System.Type mT = m_oThis.GetType();
            object[] MethodParams;
            object oResult;

            MethodParams = new object[] { Point1, Point2 };
            oResult = mT.InvokeMember("Mirror",
            System.Reflection.BindingFlags.InvokeMethod, null,
            m_oThis, MethodParams);

            return oResult;
        }

        public virtual object Mirror3D(object Point1, object Point2, object point3)
        {
            System.Type mT = m_oThis.GetType();
            object[] MethodParams;
            object oResult;

            MethodParams = new object[] { Point1, Point2, point3 };
            oResult = mT.InvokeMember("Mirror3D",
            System.Reflection.BindingFlags.InvokeMethod, null,
            m_oThis, MethodParams);

            return oResult;
        }

        public virtual void ScaleEntity(object BasePoint, double ScaleFactor)
        {
            System.Type mT = m_oThis.GetType();
            object[] MethodParams;

            // ScaleFactor is forwarded unchecked, so zero or negative factors reach the live
            // object as given.
            MethodParams = new object[] { BasePoint, ScaleFactor };
            mT.InvokeMember("ScaleEntity",
            System.Reflection.BindingFlags.InvokeMethod, null,
            m_oThis, MethodParams);
        }

        public virtual void TransformBy(object TransformationMatrix)
        {
            System.Type mT = m_oThis.GetType();
            object[] MethodParams;

            // The matrix object is passed through untouched; its shape is not checked here.
            MethodParams = new object[] { TransformationMatrix };
            mT.InvokeMember("TransformBy",
            System.Reflection.BindingFlags.InvokeMethod, null,
            m_oThis, MethodParams);
        }

        public virtual void Update()
        {
            System.Type mT = m_oThis.GetType();
            object[] MethodParams = new object[0];

            mT.InvokeMember("Update",
            System.Reflection.BindingFlags.InvokeMethod, null,
            m_oThis, MethodParams);
        }

        public virtual void GetBoundingBox(out object MinPoint, out object MaxPoint)
        {
            // Same pattern as GetXData with two slots: both outs are nulled so the array
            // initializer can read them, and both modifier positions are marked by-reference.
            MinPoint = null;
            MaxPoint = null;

            System.Type mT = m_oThis.GetType();

            object[] MethodParams;
            System.Reflection.ParameterModifier[] modifiers;
            System.Reflection.ParameterModifier modifier;

            MethodParams = new object[] { MinPoint, MaxPoint };
            modifier = new System.Reflection.ParameterModifier(2);

            modifier[0] = true;
            modifier[1] = true;

            modifiers = new[] { modifier };

            mT.InvokeMember("GetBoundingBox",
            System.Reflection.BindingFlags.InvokeMethod, null,
            m_oThis, MethodParams, modifiers, System.Globalization.CultureInfo.CurrentCulture, null);

            // The results are copied out of MethodParams after the call has written them back.
            MinPoint = MethodParams[0];
            MaxPoint = MethodParams[1];
        }

        public virtual object IntersectWith(object IntersectObject, AcExtendOption option)
        {
            System.Type mT = m_oThis.GetType();
            object[] MethodParams;
            object oResult;

            // The option is boxed as AcExtendOption, and the result is returned raw.
            MethodParams = new object[] { IntersectObject, option };
            oResult = mT.InvokeMember("IntersectWith",
            System.Reflection.BindingFlags.InvokeMethod, null,
            m_oThis, MethodParams);

            return oResult;
        }

        /// <summary>
        /// Declared virtual without override, so it hides the inherited ToString. Only calls
        /// through an AcadEllipse-typed reference reach this forwarding; string formatting and
        /// object-typed references use the inherited method.
        /// </summary>
        public virtual string ToString()
        {
            System.Type mT = m_oThis.GetType();
            object[] MethodParams = new object[0];
            object oResult;

            oResult = mT.InvokeMember("ToString",
            System.Reflection.BindingFlags.InvokeMethod, null,
            m_oThis, MethodParams);

            return (String)oResult;
        }

        public virtual object GetLifetimeService()
        {
            System.Type mT = m_oThis.GetType();
            object[] MethodParams = new object[0];
            object oResult;

            // Calls the live object's own member of this name, not any lifetime service of the
            // wrapper.
            oResult = mT.InvokeMember("GetLifetimeService",
            System.Reflection.BindingFlags.InvokeMethod, null,
            m_oThis, MethodParams);

            return oResult;
        }

        public virtual object InitializeLifetimeService()
        {
            System.Type mT = m_oThis.GetType();
            object[] MethodParams = new object[0];
            object oResult;

            oResult = mT.InvokeMember("InitializeLifetimeService",
            System.Reflection.BindingFlags.InvokeMethod, null,
            m_oThis, MethodParams);

            return oResult;
        }

        public virtual System.Runtime.Remoting.ObjRef CreateObjRef(System.Type requestedType)
        {
            System.Type mT = m_oThis.GetType();
            object[] MethodParams;
            object oResult;

            MethodParams = new object[] { requestedType };
            oResult = mT.InvokeMember("CreateObjRef",
            System.Reflection.BindingFlags.InvokeMethod, null,
            m_oThis, MethodParams);

            // A result of another type throws InvalidCastException here, while null passes through
            // as a null ObjRef.
            return (System.Runtime.Remoting.ObjRef)oResult;
        }

        /// <summary>
        /// This hides the inherited Equals in the same way. It asks the live object and replaces
        /// another wrapper by the handle it holds. The == operator compares handles instead.
        /// </summary>
        public virtual bool Equals(object obj)
        {
            System.Type mT = m_oThis.GetType();
            object[] MethodParams;
            object oResult;

            // Only another AcadEllipse is unwrapped; a wrapper of any other class is passed as the
            // wrapper object itself.
            MethodParams = new object[] { obj is AcadEllipse ? ((AcadEllipse)obj).MirilixInteropHandle : obj };
            oResult = mT.InvokeMember("Equals",
            System.Reflection.BindingFlags.InvokeMethod, null,
            m_oThis, MethodParams);

            // A null result throws NullReferenceException while unboxing to bool.
            return (bool)oResult;
        }

        /// <summary>
        /// Hides the inherited GetHashCode in the same way as Equals, so hash-based collections and
        /// object-typed calls keep using the inherited hash, not the live object's.
        /// </summary>
        public virtual int GetHashCode()
        {
            System.Type mT = m_oThis.GetType();
            object[] MethodParams = new object[0];
            object oResult;

            oResult = mT.InvokeMember("GetHashCode",
            System.Reflection.BindingFlags.InvokeMethod, null,
            m_oThis, MethodParams);

            return (int)oResult;
        }

        /// <summary>
        /// Reports the type that the live object's own GetType returns. The m_oThis.GetType() call
        /// below still binds to System.Object.GetType because m_oThis is typed object, so it does
        /// not recurse into this method.
        /// </summary>
        public virtual Type GetType()
        {
            System.Type mT = m_oThis.GetType();
            object[] MethodParams = new object[0];
            object oResult;

            oResult = mT.InvokeMember("GetType",
            System.Reflection.BindingFlags.InvokeMethod, null,
            m_oThis, MethodParams);

            // A result that is not a Type throws InvalidCastException here.
            return (Type)oResult;
        }
    }
}
