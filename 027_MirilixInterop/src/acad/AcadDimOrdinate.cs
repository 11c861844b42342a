/*
 * Wraps a late-bound handle to a dimension object and exposes its properties and methods as typed
 * .NET members. The constructor stores the handle in m_oThis. The typed properties and forwarding
 * methods then reach it through Type.InvokeMember by member name, casting or wrapping the result.
 * Nothing is cached, so each access is a fresh call on the wrapped object. Database, TrueColor,
 * Hyperlinks and GetExtensionDictionary wrap their results in new wrapper instances, while points,
 * Application and Document come back raw. The Modified event is routed through a provider created
 * on first use from the current handle, and == compares handle references rather than wrapper
 * instances.
 */
namespace Mirilix.Interop.acad
{
    using System;
    using System.Reflection;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The Guid sets the class identifier used when this class is exposed to COM.
    /// ComSourceInterfaces names IAcadObjectEvents as the outgoing event interface that COM clients
    /// can connect to. The public members below implicitly implement the listed interfaces, so
    /// renaming one or changing its signature breaks that mapping at compile time.
    /// </summary>
    [Guid("7A95551F-09AB-4620-982F-7D1702F52BBB")]
    [ComSourceInterfaces(typeof(IAcadObjectEvents))]
    public class AcadDimOrdinate :
        InteropMirilixBase,
        IAcadDimOrdinate,
        IAcadDimension,
        IAcadEntity,
        IAcadObject,
        IAcadObjectEvents_Event
    {
        

        #region Initialization

        /// <summary>
        /// The object this interface object wraps and through which all calls to the COM interface will be made.
        /// </summary>
        private object m_oThis;

        /// <summary>
        /// The lazily-instantiated event provider for this object.
        /// </summary>
        private IAcadObjectEvents_EventProvider m_oEventProvider;

        /// <summary>
        /// The event provider object for multiplexing object events into delegate based
        /// events of the typed interface.
        /// </summary>
        public IAcadObjectEvents_EventProvider EventProvider
        {
            get
            {
                // The first access creates the provider from whatever m_oThis holds at that
                // moment. Replacing MirilixInteropHandle afterwards does not rebind a provider
                // that already exists.
                if (m_oEventProvider == null)
                {
                    // The raw handle is passed rather than this wrapper, so the provider works on
                    // the wrapped object directly. No null check is made, so a null handle reaches
                    // the provider unchanged.
                    m_oEventProvider = new IAcadObjectEvents_EventProvider(m_oThis);
                }

                // Later reads return the same provider instance, so handlers added and removed
                // through Modified act on one shared provider.
                return m_oEventProvider;
            }
        }
        #endregion

        #region Events

        /// <summary>
        /// The custom add and remove accessors keep no delegate list in this class. Each
        /// subscription is stored by EventProvider, so the first add also creates the provider.
        /// </summary>
        public event IAcadObjectEvents_ModifiedEventHandler Modified
        {
            // Subscribing builds EventProvider if it does not exist yet, binding it to the handle
            // held at that moment.
            add { this.EventProvider.Modified += value; }
            // Removing also goes through EventProvider, so a remove before any add still creates a
            // provider just to detach from it.
            remove { this.EventProvider.Modified -= value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Builds a fresh wrapper around obj.Value on each conversion. Two casts of the same
        /// ObjectWrapper give different instances that still compare equal with ==, because their
        /// handles are the same reference.
        /// </summary>
        public static explicit operator AcadDimOrdinate( ObjectWrapper obj )
        {
            // A null obj throws NullReferenceException here when Value is read, before any wrapper
            // is built.
            return new AcadDimOrdinate(obj.Value);
        }

        /// <summary>
        /// Equality operator
        /// </summary>
        public static bool operator ==(AcadDimOrdinate a, AcadDimOrdinate b)
        {
            // Same-reference operands, which includes both being null, return true before any
            // member of either side is touched.
            if (Object.ReferenceEquals(a, b))
                return true;

            // Casting to object forces a plain reference comparison. Writing == on the typed
            // operands would call this operator again and recurse without end.
            if ((object)a == null || (object)b == null)
                return false;

            // Handles are compared by reference only, so two wrappers are equal exactly when they
            // hold the same handle object. The wrapped object's own Equals is not consulted here,
            // unlike the Equals method further down.
            if (!Object.ReferenceEquals(a.MirilixInteropHandle, b.MirilixInteropHandle))
                return false;

            return true;
        }
        
        /// <summary>
        /// Inequality operator
        /// </summary>
        public static bool operator !=(AcadDimOrdinate a, AcadDimOrdinate b)
        {
            // Defined by negating ==, so the two operators always agree, including the null cases:
            // null != null is false, and wrapper != null is true.
            return !(a == b);
        }
        
        /// <summary>
        /// Constructor. Delegates to the base class.
        /// </summary>
        public AcadDimOrdinate(Object acadObjectHandle)
            : base(acadObjectHandle)
        {
            // The handle is kept in m_oThis as well as handed to the base constructor, and the
            // accessors below read m_oThis. No null check is made, so a null handle is only
            // discovered on the first member call, where m_oThis.GetType() throws
            // NullReferenceException.
            m_oThis = acadObjectHandle;
        }



        /// <summary>
        /// Read-only, using GetProperty alone. Every member below follows the same pattern. The
        /// runtime type of m_oThis supplies InvokeMember, and the null binder selects the default
        /// binder. The string names the member on the wrapped object, so a misspelling fails only
        /// at run time. The string cast lets a null result through unchanged.
        /// </summary>
        public virtual System.String Handle
        {
            get
            {
                return (System.String) (this.m_oThis.GetType().InvokeMember("Handle", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            }
        }

        /// <summary>
        /// Each read makes a new call to the wrapped object with nothing cached, so reading this in
        /// a loop costs one late-bound call per iteration.
        /// </summary>
        public virtual System.String ObjectName
        {
            get
            {
                return (System.String) (this.m_oThis.GetType().InvokeMember("ObjectName", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            }
        }

        /// <summary>
        /// The (System.Int64) cast unboxes, so it succeeds only if the wrapped member returns a
        /// boxed long. A boxed int 42 throws InvalidCastException even though 42 fits in a long,
        /// and a null result throws NullReferenceException.
        /// </summary>
        public virtual System.Int64 ObjectID
        {
            get
            {
                return (System.Int64) (this.m_oThis.GetType().InvokeMember("ObjectID", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            }
        }

        /// <summary>
        /// Returned as a plain object with no wrapper, so callers make their own late-bound calls
        /// on it. The cast to object cannot fail.
        /// </summary>
        public virtual System.Object Application
        {
            get
            {
                return (System.Object) (this.m_oThis.GetType().InvokeMember("Application", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            }
        }

        /// <summary>
        /// Unlike Application, the result is wrapped in a new AcadDatabase on every read. Two reads
        /// therefore give two distinct wrapper instances, and a null result is passed to the
        /// constructor as well, since nothing checks it first.
        /// </summary>
        public virtual AcadDatabase Database
        {
            get
            {
                return new AcadDatabase( this.m_oThis.GetType().InvokeMember("Database", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null) );
            }
        }

        /// <summary>
        /// A read-only flag unboxed to bool. GetExtensionDictionary below does not consult it
        /// before making its own call.
        /// </summary>
        public virtual System.Boolean HasExtensionDictionary
        {
            get
            {
                return (System.Boolean) (this.m_oThis.GetType().InvokeMember("HasExtensionDictionary", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            }
        }

        /// <summary>
        /// The same Int64 unboxing rule as ObjectID applies. The wrapper only returns the number
        /// and does not resolve it to an owner object.
        /// </summary>
        public virtual System.Int64 OwnerID
        {
            get
            {
                return (System.Int64) (this.m_oThis.GetType().InvokeMember("OwnerID", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            }
        }

        /// <summary>
        /// A raw object result, as with Application, with no conversion or wrapping.
        /// </summary>
        public virtual System.Object Document
        {
            get
            {
                return (System.Object) (this.m_oThis.GetType().InvokeMember("Document", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            }
        }

        /// <summary>
        /// The one property that converts in both directions: get wraps the result, and set unwraps
        /// the argument.
        /// </summary>
        public virtual AcadAcCmColor TrueColor
        {
            get
            {
                // A new AcadAcCmColor wraps each read, so wrappers from separate reads are
                // separate instances, even when == on their own type might treat them differently.
                return new AcadAcCmColor( this.m_oThis.GetType().InvokeMember("TrueColor", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null) );
            }
            set
            {
                // The setter sends value.MirilixInteropHandle rather than the wrapper, so the
                // wrapped object receives the underlying handle. A null value throws
                // NullReferenceException before any call is made.
                this.m_oThis.GetType().InvokeMember("TrueColor", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value.MirilixInteropHandle });
            }
        }

        /// <summary>
        /// A read-write string. The setter places the string as the single element of the argument
        /// array, and null is passed through as null.
        /// </summary>
        public virtual System.String Layer
        {
            get
            {
                return (System.String) (this.m_oThis.GetType().InvokeMember("Layer", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            }
            set
            {
                this.m_oThis.GetType().InvokeMember("Layer", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// No check against existing names happens here. Whether an unknown name is accepted is
        /// decided by the wrapped object, and a rejection reaches the caller as an exception from
        /// InvokeMember.
        /// </summary>
        public virtual System.String Linetype
        {
            get
            {
                return (System.String) (this.m_oThis.GetType().InvokeMember("Linetype", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            }
            set
            {
                this.m_oThis.GetType().InvokeMember("Linetype", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// The setter boxes the double, so 2.5 becomes new object[] { 2.5 }. The getter unboxes
        /// with (System.Double), so a boxed float or int from the wrapped object throws
        /// InvalidCastException instead of converting.
        /// </summary>
        public virtual System.Double LinetypeScale
        {
            get
            {
                return (System.Double) (this.m_oThis.GetType().InvokeMember("LinetypeScale", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            }
            set
            {
                this.m_oThis.GetType().InvokeMember("LinetypeScale", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// A bool read-write. The setter makes no further call, such as Update, after writing the
        /// value.
        /// </summary>
        public virtual System.Boolean Visible
        {
            get
            {
                return (System.Boolean) (this.m_oThis.GetType().InvokeMember("Visible", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            }
            set
            {
                this.m_oThis.GetType().InvokeMember("Visible", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// String pass-through in both directions, with no trimming. An empty string goes to the
        /// wrapped object as it is.
        /// </summary>
        public virtual System.String PlotStyleName
        {
            get
            {
                return (System.String) (this.m_oThis.GetType().InvokeMember("PlotStyleName", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            }
            set
            {
                this.m_oThis.GetType().InvokeMember("PlotStyleName", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// The cast to ACAD_LWEIGHT unboxes and succeeds when the boxed value is that enum or its
        /// underlying integer type. Values matching no named member are kept, since an enum cast
        /// does not check that the value is defined.
        /// </summary>
        public virtual ACAD_LWEIGHT Lineweight
        {
            get
            {
                return (ACAD_LWEIGHT) (this.m_oThis.GetType().InvokeMember("Lineweight", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            }
            set
            {
                this.m_oThis.GetType().InvokeMember("Lineweight", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// Handled as text both ways, not as a number, so whatever string form the wrapped object
        /// uses passes through unchanged.
        /// </summary>
        public virtual System.String EntityTransparency
        {
            get
            {
                return (System.String) (this.m_oThis.GetType().InvokeMember("EntityTransparency", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            }
            set
            {
                this.m_oThis.GetType().InvokeMember("EntityTransparency", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// Read-only. As with Database, each read builds a new AcadHyperlinks around the returned
        /// object.
        /// </summary>
        public virtual AcadHyperlinks Hyperlinks
        {
            get
            {
                return new AcadHyperlinks( this.m_oThis.GetType().InvokeMember("Hyperlinks", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null) );
            }
        }

        /// <summary>
        /// String pass-through, the same shape as Layer, with no validation in this class.
        /// </summary>
        public virtual System.String Material
        {
            get
            {
                return (System.String) (this.m_oThis.GetType().InvokeMember("Material", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            }
            set
            {
                this.m_oThis.GetType().InvokeMember("Material", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// A read-only string that this class does not tie to ObjectName; each is fetched
        /// separately by its own member name.
        /// </summary>
        public virtual System.String EntityName
        {
            get
            {
                return (System.String) (this.m_oThis.GetType().InvokeMember("EntityName", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            }
        }

        /// <summary>
        /// Unboxed as Int32 rather than an enum, so callers get the raw number. A boxed short from
        /// the wrapped object would throw InvalidCastException.
        /// </summary>
        public virtual System.Int32 EntityType
        {
            get
            {
                return (System.Int32) (this.m_oThis.GetType().InvokeMember("EntityType", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            }
        }

        /// <summary>
        /// The member name is sent in lower case exactly as written, and no BindingFlags.IgnoreCase
        /// is passed. For a reflected .NET type the case must therefore match, and renaming the C#
        /// property does not change the string that is sent.
        /// </summary>
        public virtual ACAD_COLOR color
        {
            get
            {
                return (ACAD_COLOR) (this.m_oThis.GetType().InvokeMember("color", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            }
            set
            {
                this.m_oThis.GetType().InvokeMember("color", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// Typed as object both ways and never converted. Callers supply whatever value shape the
        /// wrapped object accepts and get back whatever it returns.
        /// </summary>
        public virtual System.Object Normal
        {
            get
            {
                return (System.Object) (this.m_oThis.GetType().InvokeMember("Normal", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            }
            set
            {
                this.m_oThis.GetType().InvokeMember("Normal", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// A double read-write with no angle normalization, so a value such as 7.0 is sent as 7.0.
        /// </summary>
        public virtual System.Double Rotation
        {
            get
            {
                return (System.Double) (this.m_oThis.GetType().InvokeMember("Rotation", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            }
            set
            {
                this.m_oThis.GetType().InvokeMember("Rotation", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// Object pass-through like Normal. The setter puts the given value in the single argument
        /// slot without inspecting it.
        /// </summary>
        public virtual System.Object TextPosition
        {
            get
            {
                return (System.Object) (this.m_oThis.GetType().InvokeMember("TextPosition", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            }
            set
            {
                this.m_oThis.GetType().InvokeMember("TextPosition", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// Independent of Rotation: each property forwards to its own member name, and this wrapper
        /// keeps no link between them.
        /// </summary>
        public virtual System.Double TextRotation
        {
            get
            {
                return (System.Double) (this.m_oThis.GetType().InvokeMember("TextRotation", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            }
            set
            {
                this.m_oThis.GetType().InvokeMember("TextRotation", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// A string read-write. Empty string and null stay distinct, and both reach the wrapped
        /// object unchanged.
        /// </summary>
        public virtual System.String TextOverride
        {
            get
            {
                return (System.String) (this.m_oThis.GetType().InvokeMember("TextOverride", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            }
            set
            {
                this.m_oThis.GetType().InvokeMember("TextOverride", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// The style name is forwarded as given; the wrapper does no lookup of the name.
        /// </summary>
        public virtual System.String StyleName
        {
            get
            {
                return (System.String) (this.m_oThis.GetType().InvokeMember("StyleName", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            }
            set
            {
                this.m_oThis.GetType().InvokeMember("StyleName", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// Takes and returns the ACAD_COLOR enum, unlike TrueColor, which exchanges a wrapper. The
        /// setter boxes the enum value itself, not a separate integer.
        /// </summary>
        public virtual ACAD_COLOR TextColor
        {
            get
            {
                return (ACAD_COLOR) (this.m_oThis.GetType().InvokeMember("TextColor", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            }
            set
            {
                this.m_oThis.GetType().InvokeMember("TextColor", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// Typed as string, not char, and the wrapper imposes no length, so a multi-character or
        /// empty string is sent without complaint.
        /// </summary>
        public virtual System.String DecimalSeparator
        {
            get
            {
                return (System.String) (this.m_oThis.GetType().InvokeMember("DecimalSeparator", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            }
            set
            {
                this.m_oThis.GetType().InvokeMember("DecimalSeparator", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// Double pass-through; negative or zero values are not rejected in this class.
        /// </summary>
        public virtual System.Double TextGap
        {
            get
            {
                return (System.Double) (this.m_oThis.GetType().InvokeMember("TextGap", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            }
            set
            {
                this.m_oThis.GetType().InvokeMember("TextGap", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// The wrapper never combines prefix, suffix and measurement. Each is a separate late-bound
        /// property.
        /// </summary>
        public virtual System.String TextPrefix
        {
            get
            {
                return (System.String) (this.m_oThis.GetType().InvokeMember("TextPrefix", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            }
            set
            {
                this.m_oThis.GetType().InvokeMember("TextPrefix", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// Set independently of TextPrefix. Each setter is one self-contained call, so the order of
        /// the two writes makes no difference to this class.
        /// </summary>
        public virtual System.String TextSuffix
        {
            get
            {
                return (System.String) (this.m_oThis.GetType().InvokeMember("TextSuffix", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            }
            set
            {
                this.m_oThis.GetType().InvokeMember("TextSuffix", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// Distinct from LinearScaleFactor further down, and from the ScaleFactor parameter of
        /// ScaleEntity. Each maps to a different member or argument of the wrapped object.
        /// </summary>
        public virtual System.Double ScaleFactor
        {
            get
            {
                return (System.Double) (this.m_oThis.GetType().InvokeMember("ScaleFactor", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            }
            set
            {
                this.m_oThis.GetType().InvokeMember("ScaleFactor", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// The getter follows the same unboxing rule as Lineweight. The setter passes the boxed
        /// enum and leaves any conversion to the invocation layer.
        /// </summary>
        public virtual AcDimVerticalJustification VerticalTextPosition
        {
            get
            {
                return (AcDimVerticalJustification) (this.m_oThis.GetType().InvokeMember("VerticalTextPosition", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            }
            set
            {
                this.m_oThis.GetType().InvokeMember("VerticalTextPosition", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// AcDimPrecision is also used by PrimaryUnitsPrecision, AltUnitsPrecision and
        /// AltTolerancePrecision. This class does not copy a value from one to another; each
        /// property reads and writes its own member.
        /// </summary>
        public virtual AcDimPrecision TolerancePrecision
        {
            get
            {
                return (AcDimPrecision) (this.m_oThis.GetType().InvokeMember("TolerancePrecision", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            }
            set
            {
                this.m_oThis.GetType().InvokeMember("TolerancePrecision", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// A double forwarded without range checks, so a zero or negative value reaches the wrapped
        /// object as given.
        /// </summary>
        public virtual System.Double ToleranceHeightScale
        {
            get
            {
                return (System.Double) (this.m_oThis.GetType().InvokeMember("ToleranceHeightScale", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            }
            set
            {
                this.m_oThis.GetType().InvokeMember("ToleranceHeightScale", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// Not compared with ToleranceUpperLimit. A lower value larger than the upper one is passed
        /// on, and any check belongs to the wrapped object.
        /// </summary>
        public virtual System.Double ToleranceLowerLimit
        {
            get
            {
                return (System.Double) (this.m_oThis.GetType().InvokeMember("ToleranceLowerLimit", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            }
            set
            {
                this.m_oThis.GetType().InvokeMember("ToleranceLowerLimit", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// Enum read-write; a null result throws NullReferenceException at the unboxing cast, and a
        /// boxed value of another enum type throws InvalidCastException.
        /// </summary>
        public virtual AcDimTextMovement TextMovement
        {
            get
            {
                return (AcDimTextMovement) (this.m_oThis.GetType().InvokeMember("TextMovement", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            }
            set
            {
                this.m_oThis.GetType().InvokeMember("TextMovement", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// The property name and its enum type name differ. Only the string ToleranceDisplay
        /// decides which member is called.
        /// </summary>
        public virtual AcDimToleranceMethod ToleranceDisplay
        {
            get
            {
                return (AcDimToleranceMethod) (this.m_oThis.GetType().InvokeMember("ToleranceDisplay", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            }
            set
            {
                this.m_oThis.GetType().InvokeMember("ToleranceDisplay", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// The setter passes the value boxed as AcDimToleranceJustify, and the getter's cast must
        /// unbox the same enum or its underlying integer type.
        /// </summary>
        public virtual AcDimToleranceJustify ToleranceJustification
        {
            get
            {
                return (AcDimToleranceJustify) (this.m_oThis.GetType().InvokeMember("ToleranceJustification", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            }
            set
            {
                this.m_oThis.GetType().InvokeMember("ToleranceJustification", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// Forwarded separately from ToleranceLowerLimit. Setting both takes two late-bound calls,
        /// and the wrapper offers no combined update.
        /// </summary>
        public virtual System.Double ToleranceUpperLimit
        {
            get
            {
                return (System.Double) (this.m_oThis.GetType().InvokeMember("ToleranceUpperLimit", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            }
            set
            {
                this.m_oThis.GetType().InvokeMember("ToleranceUpperLimit", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// Returns a name string, not a wrapper, in contrast to Database or Hyperlinks.
        /// </summary>
        public virtual System.String TextStyle
        {
            get
            {
                return (System.String) (this.m_oThis.GetType().InvokeMember("TextStyle", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            }
            set
            {
                this.m_oThis.GetType().InvokeMember("TextStyle", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// The getter throws InvalidCastException if the wrapped member returns a boxed decimal or
        /// integer instead of a double, for example a boxed int 3 rather than 3.0.
        /// </summary>
        public virtual System.Double TextHeight
        {
            get
            {
                return (System.Double) (this.m_oThis.GetType().InvokeMember("TextHeight", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            }
            set
            {
                this.m_oThis.GetType().InvokeMember("TextHeight", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// A bool forwarded boxed. The leading and trailing flags are separate members with no
        /// interplay in this class.
        /// </summary>
        public virtual System.Boolean SuppressLeadingZeros
        {
            get
            {
                return (System.Boolean) (this.m_oThis.GetType().InvokeMember("SuppressLeadingZeros", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            }
            set
            {
                this.m_oThis.GetType().InvokeMember("SuppressLeadingZeros", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// Unboxed with (System.Boolean), so a null result throws NullReferenceException rather
        /// than reading as false.
        /// </summary>
        public virtual System.Boolean SuppressTrailingZeros
        {
            get
            {
                return (System.Boolean) (this.m_oThis.GetType().InvokeMember("SuppressTrailingZeros", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            }
            set
            {
                this.m_oThis.GetType().InvokeMember("SuppressTrailingZeros", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// The tolerance variants use their own member names, so setting SuppressLeadingZeros does
        /// not write this one through the wrapper.
        /// </summary>
        public virtual System.Boolean ToleranceSuppressLeadingZeros
        {
            get
            {
                return (System.Boolean) (this.m_oThis.GetType().InvokeMember("ToleranceSuppressLeadingZeros", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            }
            set
            {
                this.m_oThis.GetType().InvokeMember("ToleranceSuppressLeadingZeros", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// A separate call from SuppressTrailingZeros; neither value is derived from the other
        /// here.
        /// </summary>
        public virtual System.Boolean ToleranceSuppressTrailingZeros
        {
            get
            {
                return (System.Boolean) (this.m_oThis.GetType().InvokeMember("ToleranceSuppressTrailingZeros", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            }
            set
            {
                this.m_oThis.GetType().InvokeMember("ToleranceSuppressTrailingZeros", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// Nothing here couples this to TextFillColor, so the two can be set in either order.
        /// </summary>
        public virtual System.Boolean TextFill
        {
            get
            {
                return (System.Boolean) (this.m_oThis.GetType().InvokeMember("TextFill", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            }
            set
            {
                this.m_oThis.GetType().InvokeMember("TextFill", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// An ACAD_COLOR enum like TextColor. An integer cast to the enum that matches no named
        /// member is still sent unchanged.
        /// </summary>
        public virtual ACAD_COLOR TextFillColor
        {
            get
            {
                return (ACAD_COLOR) (this.m_oThis.GetType().InvokeMember("TextFillColor", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            }
            set
            {
                this.m_oThis.GetType().InvokeMember("TextFillColor", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// Bool pass-through. The string DimTxtDirection must match the wrapped member's name,
        /// whatever the C# property is called.
        /// </summary>
        public virtual System.Boolean DimTxtDirection
        {
            get
            {
                return (System.Boolean) (this.m_oThis.GetType().InvokeMember("DimTxtDirection", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            }
            set
            {
                this.m_oThis.GetType().InvokeMember("DimTxtDirection", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// A bool forwarded as is. The wrapper never checks it, so the Alt properties below can be
        /// read and written whatever its value.
        /// </summary>
        public virtual System.Boolean AltUnits
        {
            get
            {
                return (System.Boolean) (this.m_oThis.GetType().InvokeMember("AltUnits", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            }
            set
            {
                this.m_oThis.GetType().InvokeMember("AltUnits", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// The same AcDimPrecision unboxing rule as TolerancePrecision applies; the Alt prefix only
        /// changes the member name that is sent.
        /// </summary>
        public virtual AcDimPrecision AltUnitsPrecision
        {
            get
            {
                return (AcDimPrecision) (this.m_oThis.GetType().InvokeMember("AltUnitsPrecision", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            }
            set
            {
                this.m_oThis.GetType().InvokeMember("AltUnitsPrecision", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// A double with no check, so 25.4 is sent as 25.4, and a read returns only what the
        /// wrapped object stores.
        /// </summary>
        public virtual System.Double AltUnitsScale
        {
            get
            {
                return (System.Double) (this.m_oThis.GetType().InvokeMember("AltUnitsScale", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            }
            set
            {
                this.m_oThis.GetType().InvokeMember("AltUnitsScale", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// Any rounding is done by the wrapped object; this class only forwards the double.
        /// </summary>
        public virtual System.Double AltRoundDistance
        {
            get
            {
                return (System.Double) (this.m_oThis.GetType().InvokeMember("AltRoundDistance", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            }
            set
            {
                this.m_oThis.GetType().InvokeMember("AltRoundDistance", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// Kept apart from TolerancePrecision, since each precision value lives under its own
        /// member name.
        /// </summary>
        public virtual AcDimPrecision AltTolerancePrecision
        {
            get
            {
                return (AcDimPrecision) (this.m_oThis.GetType().InvokeMember("AltTolerancePrecision", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            }
            set
            {
                this.m_oThis.GetType().InvokeMember("AltTolerancePrecision", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// Uses AcDimUnits, while UnitsFormat uses AcDimLUnits. A value of one enum cannot be
        /// assigned to the other without an explicit cast.
        /// </summary>
        public virtual AcDimUnits AltUnitsFormat
        {
            get
            {
                return (AcDimUnits) (this.m_oThis.GetType().InvokeMember("AltUnitsFormat", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            }
            set
            {
                this.m_oThis.GetType().InvokeMember("AltUnitsFormat", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// String pass-through that this class keeps independent of TextPrefix.
        /// </summary>
        public virtual System.String AltTextPrefix
        {
            get
            {
                return (System.String) (this.m_oThis.GetType().InvokeMember("AltTextPrefix", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            }
            set
            {
                this.m_oThis.GetType().InvokeMember("AltTextPrefix", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// String pass-through that this class keeps independent of TextSuffix.
        /// </summary>
        public virtual System.String AltTextSuffix
        {
            get
            {
                return (System.String) (this.m_oThis.GetType().InvokeMember("AltTextSuffix", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            }
            set
            {
                this.m_oThis.GetType().InvokeMember("AltTextSuffix", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// An ACAD_COLOR enum rather than a color wrapper, so only the enum value is exchanged.
        /// </summary>
        public virtual ACAD_COLOR ExtensionLineColor
        {
            get
            {
                return (ACAD_COLOR) (this.m_oThis.GetType().InvokeMember("ExtensionLineColor", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            }
            set
            {
                this.m_oThis.GetType().InvokeMember("ExtensionLineColor", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// The getter casts to AcDimPrecision and the setter boxes the enum, as with the other
        /// precision properties.
        /// </summary>
        public virtual AcDimPrecision PrimaryUnitsPrecision
        {
            get
            {
                return (AcDimPrecision) (this.m_oThis.GetType().InvokeMember("PrimaryUnitsPrecision", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            }
            set
            {
                this.m_oThis.GetType().InvokeMember("PrimaryUnitsPrecision", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// The enum is forwarded unchanged; the wrapper applies no formatting itself.
        /// </summary>
        public virtual AcDimFractionType FractionFormat
        {
            get
            {
                return (AcDimFractionType) (this.m_oThis.GetType().InvokeMember("FractionFormat", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            }
            set
            {
                this.m_oThis.GetType().InvokeMember("FractionFormat", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// Double pass-through. Measurement is read separately, and this class never multiplies it
        /// by this factor.
        /// </summary>
        public virtual System.Double LinearScaleFactor
        {
            get
            {
                return (System.Double) (this.m_oThis.GetType().InvokeMember("LinearScaleFactor", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            }
            set
            {
                this.m_oThis.GetType().InvokeMember("LinearScaleFactor", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// Takes AcDimLUnits, a different enum type from the one AltUnitsFormat uses.
        /// </summary>
        public virtual AcDimLUnits UnitsFormat
        {
            get
            {
                return (AcDimLUnits) (this.m_oThis.GetType().InvokeMember("UnitsFormat", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            }
            set
            {
                this.m_oThis.GetType().InvokeMember("UnitsFormat", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// Reuses ACAD_LWEIGHT like Lineweight but forwards to its own member name.
        /// </summary>
        public virtual ACAD_LWEIGHT ExtensionLineWeight
        {
            get
            {
                return (ACAD_LWEIGHT) (this.m_oThis.GetType().InvokeMember("ExtensionLineWeight", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            }
            set
            {
                this.m_oThis.GetType().InvokeMember("ExtensionLineWeight", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// A double where zero is sent as 0.0, with no special casing here.
        /// </summary>
        public virtual System.Double RoundDistance
        {
            get
            {
                return (System.Double) (this.m_oThis.GetType().InvokeMember("RoundDistance", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            }
            set
            {
                this.m_oThis.GetType().InvokeMember("RoundDistance", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// A double read-write with no sign check in the wrapper.
        /// </summary>
        public virtual System.Double ExtensionLineOffset
        {
            get
            {
                return (System.Double) (this.m_oThis.GetType().InvokeMember("ExtensionLineOffset", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            }
            set
            {
                this.m_oThis.GetType().InvokeMember("ExtensionLineOffset", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// The Alt suppress flags match the primary ones by name only. Each is a separate boxed
        /// bool call, and none is derived from another.
        /// </summary>
        public virtual System.Boolean AltSuppressLeadingZeros
        {
            get
            {
                return (System.Boolean) (this.m_oThis.GetType().InvokeMember("AltSuppressLeadingZeros", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            }
            set
            {
                this.m_oThis.GetType().InvokeMember("AltSuppressLeadingZeros", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value });
            }
        }

        public virtual System.Boolean AltSuppressTrailingZeros
        {
            get
            {
                return (System.Boolean) (this.m_oThis.GetType().InvokeMember("AltSuppressTrailingZeros", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            }
            set
            {
                this.m_oThis.GetType().InvokeMember("AltSuppressTrailingZeros", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// This class does not tie the flag to AltUnitsFormat, so it can be set whatever that
        /// format is.
        /// </summary>
        public virtual System.Boolean AltSuppressZeroFeet
        {
            get
            {
                return (System.Boolean) (this.m_oThis.GetType().InvokeMember("AltSuppressZeroFeet", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            }
            set
            {
                this.m_oThis.GetType().InvokeMember("AltSuppressZeroFeet", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value });
            }
        }

        public virtual System.Boolean AltSuppressZeroInches
        {
            get
            {
                return (System.Boolean) (this.m_oThis.GetType().InvokeMember("AltSuppressZeroInches", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            }
            set
            {
                this.m_oThis.GetType().InvokeMember("AltSuppressZeroInches", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// The tolerance flags of the Alt group are yet another set of members, separate from both
        /// the primary and the Alt non-tolerance flags.
        /// </summary>
        public virtual System.Boolean AltToleranceSuppressLeadingZeros
        {
            get
            {
                return (System.Boolean) (this.m_oThis.GetType().InvokeMember("AltToleranceSuppressLeadingZeros", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            }
            set
            {
                this.m_oThis.GetType().InvokeMember("AltToleranceSuppressLeadingZeros", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value });
            }
        }

        public virtual System.Boolean AltToleranceSuppressTrailingZeros
        {
            get
            {
                return (System.Boolean) (this.m_oThis.GetType().InvokeMember("AltToleranceSuppressTrailingZeros", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            }
            set
            {
                this.m_oThis.GetType().InvokeMember("AltToleranceSuppressTrailingZeros", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// Unboxed with (System.Boolean). A null result throws NullReferenceException, and a boxed
        /// integer throws InvalidCastException.
        /// </summary>
        public virtual System.Boolean AltToleranceSuppressZeroFeet
        {
            get
            {
                return (System.Boolean) (this.m_oThis.GetType().InvokeMember("AltToleranceSuppressZeroFeet", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            }
            set
            {
                this.m_oThis.GetType().InvokeMember("AltToleranceSuppressZeroFeet", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value });
            }
        }

        public virtual System.Boolean AltToleranceSuppressZeroInches
        {
            get
            {
                return (System.Boolean) (this.m_oThis.GetType().InvokeMember("AltToleranceSuppressZeroInches", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            }
            set
            {
                this.m_oThis.GetType().InvokeMember("AltToleranceSuppressZeroInches", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// Not checked against UnitsFormat here; the flag is written whatever format is set.
        /// </summary>
        public virtual System.Boolean SuppressZeroFeet
        {
            get
            {
                return (System.Boolean) (this.m_oThis.GetType().InvokeMember("SuppressZeroFeet", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            }
            set
            {
                this.m_oThis.GetType().InvokeMember("SuppressZeroFeet", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value });
            }
        }

        public virtual System.Boolean SuppressZeroInches
        {
            get
            {
                return (System.Boolean) (this.m_oThis.GetType().InvokeMember("SuppressZeroInches", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            }
            set
            {
                this.m_oThis.GetType().InvokeMember("SuppressZeroInches", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// A separate member from SuppressZeroFeet, so each needs its own assignment.
        /// </summary>
        public virtual System.Boolean ToleranceSuppressZeroFeet
        {
            get
            {
                return (System.Boolean) (this.m_oThis.GetType().InvokeMember("ToleranceSuppressZeroFeet", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            }
            set
            {
                this.m_oThis.GetType().InvokeMember("ToleranceSuppressZeroFeet", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value });
            }
        }

        public virtual System.Boolean ToleranceSuppressZeroInches
        {
            get
            {
                return (System.Boolean) (this.m_oThis.GetType().InvokeMember("ToleranceSuppressZeroInches", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            }
            set
            {
                this.m_oThis.GetType().InvokeMember("ToleranceSuppressZeroInches", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// A double read-write; the wrapper enforces no minimum.
        /// </summary>
        public virtual System.Double ArrowheadSize
        {
            get
            {
                return (System.Double) (this.m_oThis.GetType().InvokeMember("ArrowheadSize", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            }
            set
            {
                this.m_oThis.GetType().InvokeMember("ArrowheadSize", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// Read-only, so assigning it does not compile. The value is fetched fresh on every read,
        /// so it reflects the wrapped object's current value rather than one captured earlier.
        /// </summary>
        public virtual System.Double Measurement
        {
            get
            {
                return (System.Double) (this.m_oThis.GetType().InvokeMember("Measurement", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            }
        }

        /// <summary>
        /// A bool that this class keeps apart from ExtLineFixedLen; setting the length does not set
        /// this flag.
        /// </summary>
        public virtual System.Boolean ExtLineFixedLenSuppress
        {
            get
            {
                return (System.Boolean) (this.m_oThis.GetType().InvokeMember("ExtLineFixedLenSuppress", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            }
            set
            {
                this.m_oThis.GetType().InvokeMember("ExtLineFixedLenSuppress", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// A double the wrapper writes even when ExtLineFixedLenSuppress is false.
        /// </summary>
        public virtual System.Double ExtLineFixedLen
        {
            get
            {
                return (System.Double) (this.m_oThis.GetType().InvokeMember("ExtLineFixedLen", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            }
            set
            {
                this.m_oThis.GetType().InvokeMember("ExtLineFixedLen", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// A string written by its own call, separate from SubUnitsFactor.
        /// </summary>
        public virtual System.String SubUnitsSuffix
        {
            get
            {
                return (System.String) (this.m_oThis.GetType().InvokeMember("SubUnitsSuffix", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            }
            set
            {
                this.m_oThis.GetType().InvokeMember("SubUnitsSuffix", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// A double where a factor of 0 is passed through unchanged; no division happens here.
        /// </summary>
        public virtual System.Double SubUnitsFactor
        {
            get
            {
                return (System.Double) (this.m_oThis.GetType().InvokeMember("SubUnitsFactor", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            }
            set
            {
                this.m_oThis.GetType().InvokeMember("SubUnitsFactor", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// The Alt counterpart of SubUnitsSuffix, forwarded under its own member name.
        /// </summary>
        public virtual System.String AltSubUnitsSuffix
        {
            get
            {
                return (System.String) (this.m_oThis.GetType().InvokeMember("AltSubUnitsSuffix", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            }
            set
            {
                this.m_oThis.GetType().InvokeMember("AltSubUnitsSuffix", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// The Alt counterpart of SubUnitsFactor, with the same double unboxing rule on read.
        /// </summary>
        public virtual System.Double AltSubUnitsFactor
        {
            get
            {
                return (System.Double) (this.m_oThis.GetType().InvokeMember("AltSubUnitsFactor", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            }
            set
            {
                this.m_oThis.GetType().InvokeMember("AltSubUnitsFactor", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value });
            }
        }

        #region dispatch calls

        /// <summary>
        /// Provides lower level access to the object we wrap
        /// </summary>
        virtual public Object MirilixInteropHandle
        {
            get
            {
                // This is the reference that == compares, so it defines wrapper equality.
                return this.m_oThis;
            }

            set
            {
                // Every later property and method call reads m_oThis at call time, so assigning
                // retargets all of them. Null is accepted and makes those later calls throw
                // NullReferenceException.
                this.m_oThis = value;
            }
        }

        /// <summary>
        /// Returns two results through by-reference slots of one late-bound call instead of through
        /// a return value.
        /// </summary>
        public virtual void GetXData(System.String AppName, out System.Object XDataType, out System.Object XDataValue)
        {
            // The out parameters must be assigned before they are read into the argument array, so
            // both start as null. These nulls also serve as the initial slot values.
            XDataType = null;
            XDataValue = null;

            // Slot order is AppName, type, value. Indexes 1 and 2 must stay in step with the
            // modifiers below and with the reads after the call.
            object[] args = new object[] { AppName, XDataType, XDataValue };
            // One ParameterModifier sized to the argument count of 3. Only slots 1 and 2 are
            // flagged as by reference, so AppName in slot 0 stays by value.
            ParameterModifier modifiers = new ParameterModifier(3);
            modifiers[1] = true;
            modifiers[2] = true;
            // InvokeMember takes an array of modifiers; one entry describes the whole argument
            // list. The default binder honours these flags for calls into COM objects.
            ParameterModifier[] aModifiers = new ParameterModifier[1];
            aModifiers[0] = modifiers;

            // The overload that takes modifiers also needs a culture, given as the current culture
            // for argument coercion, and null named parameters. Values the callee writes back land
            // in args.
            this.m_oThis.GetType().InvokeMember("GetXData", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, args, aModifiers, System.Globalization.CultureInfo.CurrentCulture, null);
            // Results are copied out of the slots after the call, and if the callee writes
            // nothing, both stay null. For example, args starts as {"A", null, null} and ends
            // holding whatever two values the wrapped GetXData stored.
            XDataType = args[1];
            XDataValue = args[2];
        }
        
        /// <summary>
        /// Both values go in a two-slot argument array with no modifiers, so nothing the callee
        /// might write back is read.
        /// </summary>
        public virtual void SetXData(System.Object XDataType, System.Object XDataValue)
        {
            this.m_oThis.GetType().InvokeMember("SetXData", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] { XDataType, XDataValue });
        }

        /// <summary>
        /// Takes an empty argument array. Afterwards this wrapper still holds the same handle, and
        /// later calls go to the wrapped object in whatever state it is then in.
        /// </summary>
        public virtual void Delete()
        {
            this.m_oThis.GetType().InvokeMember("Delete", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] {  });
        }

        /// <summary>
        /// Wraps the result in a new AcadDictionary on each call, without reading
        /// HasExtensionDictionary first.
        /// </summary>
        public virtual AcadDictionary GetExtensionDictionary()
        {
            return new AcadDictionary( this.m_oThis.GetType().InvokeMember("GetExtensionDictionary", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] {  }) );
        }

        /// <summary>
        /// Separate from Delete: each forwards to its own member name, and the wrapper adds nothing
        /// around either.
        /// </summary>
        public virtual void Erase()
        {
            this.m_oThis.GetType().InvokeMember("Erase", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] {  });
        }

        /// <summary>
        /// Arguments go in the order NumberOfObjects, AngleToFill, CenterPoint. The int and double
        /// are boxed, the point passes as given, and the result comes back unwrapped as object.
        /// </summary>
        public virtual System.Object ArrayPolar(System.Int32 NumberOfObjects, System.Double AngleToFill, System.Object CenterPoint)
        {
            return (System.Object)this.m_oThis.GetType().InvokeMember("ArrayPolar", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] { NumberOfObjects, AngleToFill, CenterPoint });
        }

        /// <summary>
        /// The six arguments go in the order shown. A caller that swaps DistBetweenRows and
        /// DistBetweenCols still compiles, since both are double, so the order must be kept by
        /// hand.
        /// </summary>
        public virtual System.Object ArrayRectangular(System.Int32 NumberOfRows, System.Int32 NumberOfColumns, System.Int32 NumberOfLevels, System.Double DistBetweenRows, System.Double DistBetweenCols, System.Double DistBetweenLevels)
        {
            return (System.Object)this.m_oThis.GetType().InvokeMember("ArrayRectangular", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] { NumberOfRows, NumberOfColumns, NumberOfLevels, DistBetweenRows, DistBetweenCols, DistBetweenLevels });
        }

        /// <summary>
        /// Sends a single boxed bool; the wrapper keeps no highlight state of its own.
        /// </summary>
        public virtual void Highlight(System.Boolean HighlightFlag)
        {
            this.m_oThis.GetType().InvokeMember("Highlight", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] { HighlightFlag });
        }

        /// <summary>
        /// Returns the raw result of the copy, not an AcadDimOrdinate. For typed access a caller
        /// passes it to the constructor.
        /// </summary>
        public virtual System.Object Copy()
        {
            return (System.Object)this.m_oThis.GetType().InvokeMember("Copy", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] {  });
        }

        /// <summary>
        /// Both points pass as object, with no shape check in this class.
        /// </summary>
        public virtual void Move(System.Object FromPoint, System.Object ToPoint)
        {
            this.m_oThis.GetType().InvokeMember("Move", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] { FromPoint, ToPoint });
        }

        /// <summary>
        /// The angle is sent as a double with no unit conversion.
        /// </summary>
        public virtual void Rotate(System.Object BasePoint, System.Double RotationAngle)
        {
            this.m_oThis.GetType().InvokeMember("Rotate", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] { BasePoint, RotationAngle });
        }

        /// <summary>
        /// Two points and an angle, sent positionally in the order shown.
        /// </summary>
        public virtual void Rotate3D(System.Object Point1, System.Object Point2, System.Double RotationAngle)
        {
            this.m_oThis.GetType().InvokeMember("Rotate3D", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] { Point1, Point2, RotationAngle });
        }

        /// <summary>
        /// Returns the raw result, as Copy does.
        /// </summary>
        public virtual System.Object Mirror(System.Object Point1, System.Object Point2)
        {
            return (System.Object)this.m_oThis.GetType().InvokeMember("Mirror", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] { Point1, Point2 });
        }

        /// <summary>
        /// The third parameter is named point3 in lower case, but only argument position matters to
        /// the late-bound call, not the C# name.
        /// </summary>
        public virtual System.Object Mirror3D(System.Object Point1, System.Object Point2, System.Object point3)
        {
            return (System.Object)this.m_oThis.GetType().InvokeMember("Mirror3D", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] { Point1, Point2, point3 });
        }

        /// <summary>
        /// Inside this method the ScaleFactor parameter hides the ScaleFactor property. The
        /// argument sent is the caller's value, and the property is neither read nor changed here.
        /// </summary>
        public virtual void ScaleEntity(System.Object BasePoint, System.Double ScaleFactor)
        {
            this.m_oThis.GetType().InvokeMember("ScaleEntity", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] { BasePoint, ScaleFactor });
        }

        /// <summary>
        /// The matrix argument passes as object with no check of its size or shape.
        /// </summary>
        public virtual void TransformBy(System.Object TransformationMatrix)
        {
            this.m_oThis.GetType().InvokeMember("TransformBy", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] { TransformationMatrix });
        }

        /// <summary>
        /// An empty argument array; any effect is entirely the wrapped object's.
        /// </summary>
        public virtual void Update()
        {
            this.m_oThis.GetType().InvokeMember("Update", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] {  });
        }

        /// <summary>
        /// Uses the same by-reference pattern as GetXData, with two slots that are both flagged
        /// because neither is an input.
        /// </summary>
        public virtual void GetBoundingBox(out System.Object MinPoint, out System.Object MaxPoint)
        {
            MinPoint = null;
            MaxPoint = null;

            // Slot 0 receives MinPoint and slot 1 MaxPoint. These indexes must stay in step with
            // the modifiers and with the reads below.
            object[] args = new object[] { MinPoint, MaxPoint };
            ParameterModifier modifiers = new ParameterModifier(2);
            modifiers[0] = true;
            modifiers[1] = true;
            ParameterModifier[] aModifiers = new ParameterModifier[1];
            aModifiers[0] = modifiers;

            // Uses the same culture and null named parameters as GetXData.
            this.m_oThis.GetType().InvokeMember("GetBoundingBox", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, args, aModifiers, System.Globalization.CultureInfo.CurrentCulture, null);
            // The out parameters were set to null before the call, so a caller that catches an
            // exception from InvokeMember finds both of its variables null.
            MinPoint = args[0];
            MaxPoint = args[1];
        }

        public virtual System.Object IntersectWith(System.Object IntersectObject, AcExtendOption option)
        {
            // option is boxed as the enum, and the result is returned as object without
            // interpretation.
            return (System.Object)this.m_oThis.GetType().InvokeMember("IntersectWith", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] { IntersectObject, option });
        }
        
        /// <summary>
        /// return string value of the object being wrapped
        /// </summary>
        virtual public System.String ToString()
        {
            // Asks the wrapped object for its own ToString by name, so the text describes the
            // handle, not this wrapper.
            return (System.String)this.m_oThis.GetType().InvokeMember("ToString", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] {  });
        }

        virtual public System.Object GetLifetimeService()
        {
            // Forwarded by name with no arguments, and the result is returned as object.
            return (System.Object)this.m_oThis.GetType().InvokeMember("GetLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] {  });
        }

        virtual public System.Object InitializeLifetimeService()
        {
            // Like GetLifetimeService, this makes one name-based call with an empty argument
            // array.
            return (System.Object)this.m_oThis.GetType().InvokeMember("InitializeLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] {  });
        }

        virtual public System.Runtime.Remoting.ObjRef CreateObjRef(System.Type requestedType)
        {
            // requestedType is sent as the single argument. The result is cast to ObjRef, so a
            // result of another type throws InvalidCastException.
            return (System.Runtime.Remoting.ObjRef)this.m_oThis.GetType().InvokeMember("CreateObjRef", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] { requestedType });
        }

        virtual public System.Boolean Equals(System.Object obj)
        {
            // An AcadDimOrdinate argument is unwrapped to its handle first, so x.Equals(y) asks
            // x's handle whether it equals y's handle. Any other argument, null included, is sent
            // as is. == does not call this method and compares handle references instead, so the
            // two can disagree.
            return (System.Boolean)this.m_oThis.GetType().InvokeMember("Equals", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] { obj is AcadDimOrdinate ? ((AcadDimOrdinate)obj).MirilixInteropHandle : obj });
        }

        virtual public System.Int32 GetHashCode()
        {
            // The hash comes from the wrapped object, not from the handle reference that ==
            // compares.
            return (System.Int32)this.m_oThis.GetType().InvokeMember("GetHashCode", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] {  });
        }

        virtual public System.Type GetType()
        {
            // Here m_oThis.GetType() is the runtime's GetType on the handle, not this method, so
            // there is no recursion. Callers receive whatever the wrapped object's member named
            // GetType returns.
            return (System.Type)this.m_oThis.GetType().InvokeMember("GetType", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] {  });
        }

        #endregion

        #endregion
    }
}
