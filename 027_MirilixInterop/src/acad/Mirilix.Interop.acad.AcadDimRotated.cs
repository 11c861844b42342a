/*
 * Gives callers a typed view of one late-bound rotated dimension entity by forwarding calls by
 * name to a wrapped object. Apart from the handle accessor, the event members and the operators,
 * each property accessor and method takes the wrapped object's runtime type and calls the member
 * of the same name through Type.InvokeMember, then casts the result, wraps it in another wrapper
 * class, or returns it raw. The wrapped object lives in m_oThis, which the constructor sets and
 * MirilixInteropHandle can replace, so later calls go to the new object. The only state kept
 * besides the handle is the event provider, which is built lazily and relays the Modified event.
 * Equality operators compare wrapped objects by reference, while Equals, GetHashCode and ToString
 * are answered by the wrapped object itself. Each forwarding member throws NullReferenceException
 * at m_oThis.GetType() while the handle is null.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System_Runtime_InteropServices_ComTypes = System.Runtime.InteropServices.ComTypes;

namespace Mirilix.Interop.acad
{
    /// <summary>
    /// The fixed Guid gives the class a stable COM identity, and ComSourceInterfaces names
    /// IAcadObjectEvents as the event interface the class sources to COM clients. The class derives
    /// from InteropMirilixBase and meets its four Acad interfaces and the event interface
    /// implicitly, through the public members below.
    /// </summary>
    [GuidAttribute("CA6599F0-DAD2-4798-92AE-90D5D3571E31")]
    [ComSourceInterfaces(typeof(IAcadObjectEvents))]
    public class AcadDimRotated : InteropMirilixBase, IAcadDimRotated, IAcadDimension, IAcadEntity, IAcadObject, IAcadObjectEvents_Event
    {
        /// <summary>
        /// The raw object that every late-bound call targets. The reflection calls take their type
        /// from this object's runtime type, never from the wrapper. It is set by the constructor
        /// and can be replaced through the MirilixInteropHandle setter.
        /// </summary>
        private object m_oThis = null;

        /// <summary>
        /// Stays null until EventProvider is first read, either directly or through the Modified
        /// accessors. A wrapper whose events are never touched therefore never builds a provider.
        /// </summary>
        private IAcadObjectEvents_EventProvider m_oEventProvider = null;

        #region Event
        /// <summary>
        /// Builds the provider on first use, from whatever m_oThis holds at that moment. After that
        /// the field is never null again, so the same provider is returned on every later read. A
        /// provider that already exists keeps the object it was built with, even if
        /// MirilixInteropHandle is set to another object afterwards.
        /// </summary>
        public IAcadObjectEvents_EventProvider EventProvider
        {
            get
            {
                if (m_oEventProvider == null)
                {
                    // The raw wrapped object goes to the provider, not this wrapper, so event
                    // wiring works against the wrapped object directly.
                    m_oEventProvider = new IAcadObjectEvents_EventProvider(m_oThis);
                }
                return m_oEventProvider;
            }
        }
        /// <summary>
        /// Handlers are not stored in this wrapper. Each add or remove is passed to the provider's
        /// Modified event, so the handler list lives in the provider that EventProvider returns.
        /// </summary>
        public event Mirilix.Interop.acad.IAcadObjectEvents_ModifiedEventHandler Modified
        {
            add { this.EventProvider.Modified += value; }
            // Removing a handler also goes through EventProvider. A remove that comes before any
            // add therefore still builds a provider from the current handle.
            remove { this.EventProvider.Modified -= value; }
        }
        #endregion


        #region OperatorCasting
        /// <summary>
        /// Builds a new wrapper around obj.Value on every conversion. Two casts of one
        /// ObjectWrapper give two instances, which are equal under == when Value returns the same
        /// reference both times. A null obj throws NullReferenceException at obj.Value. Nothing
        /// here checks that Value has the members this class forwards to, so a mismatch first shows
        /// when one of them is called.
        /// </summary>
        public static explicit operator AcadDimRotated(Mirilix.Interop.acad.ObjectWrapper obj)
        {
            return new AcadDimRotated(obj.Value);
        }
        #endregion

        #region OperatorEqualEqual
        /// <summary>
        /// Null rules: both operands null gives true from the ReferenceEquals test, exactly one
        /// null gives false, and only two non-null wrappers reach the handle comparison.
        /// </summary>
        public static bool operator ==(AcadDimRotated a, AcadDimRotated b)
        {
            // Also catches a wrapper compared with itself, which returns before either handle is
            // read.
            if (System.Object.ReferenceEquals(a, b))
            {
                return true;
            }
            // The casts to object turn these into plain reference tests. Writing a == null would
            // call this same operator again and recurse without end.
            if (((object)a == null) || ((object)b == null))
            {
                return false;
            }
            // MirilixInteropHandle is typed object, so == here is reference equality on the two
            // wrapped objects. Two distinct wrapped objects compare unequal whatever their
            // contents. Because the property is virtual, a subclass that overrides it changes what
            // is compared.
            return a.MirilixInteropHandle == b.MirilixInteropHandle;
        }
        /// <summary>
        /// Defined as the negation of ==, so the null rules carry over: null != null is false, and
        /// a non-null wrapper != null is true.
        /// </summary>
        public static bool operator !=(AcadDimRotated a, AcadDimRotated b)
        {
            return !(a == b);
        }
        #endregion

        #region Constructor
        /// <summary>
        /// The handle goes both to the base constructor and into m_oThis, which every forwarding
        /// member here reads. No null check is made. A null handle yields a wrapper whose
        /// forwarding members throw on first use, while the operators and MirilixInteropHandle
        /// still work.
        /// </summary>
        public AcadDimRotated(object  acadObjectHandle):
            base(acadObjectHandle)
        {
            m_oThis = acadObjectHandle;
        }
        #endregion

        #region Generated Codes

        #region Public Properties

        #region Method - InvokeMember
        /// <summary>
        /// The object's own string handle, read from the wrapped object. This is not
        /// MirilixInteropHandle, which is the wrapped object itself. The property has no setter,
        /// so assigning it does not compile.
        /// </summary>
        public virtual System.String Handle
        {
                get
                {
                    // Each read asks the wrapped object again and nothing is cached, so two reads
                    // can differ if the object changed between them. The string cast passes a null
                    // result through as null and throws InvalidCastException for any result that
                    // is not a string.
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("Handle", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((System.String)result);
                }
        }
        public virtual System.String ObjectName
        {
                get
                {
                    // No binder, culture or modifiers are given, so the default binder resolves
                    // the name ObjectName against the type m_oThis.GetType() returns, the wrapped
                    // object's type rather than this wrapper's.
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("ObjectName", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((System.String)result);
                }
        }
        /// <summary>
        /// Unboxing to Int64 needs a boxed long exactly. A boxed Int32 such as 42 throws
        /// InvalidCastException instead of widening to 42L, and a null result throws
        /// NullReferenceException.
        /// </summary>
        public virtual System.Int64 ObjectID
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("ObjectID", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((System.Int64)result);
                }
        }
        /// <summary>
        /// Returned raw with no wrapper, unlike Database below. The cast to Object only restates
        /// the type and cannot fail.
        /// </summary>
        public virtual System.Object Application
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("Application", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((System.Object)result);
                }
        }
        /// <summary>
        /// Each read creates a fresh AcadDatabase around the returned object, with no null check
        /// here. Two reads give two wrapper instances even when the underlying object is the same.
        /// </summary>
        public virtual AcadDatabase Database
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("Database", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return (AcadDatabase)new AcadDatabase(result);
                }
        }
        /// <summary>
        /// The Boolean unbox needs a boxed bool, so a boxed integer such as 1 throws
        /// InvalidCastException rather than reading as true. Nothing here ties this flag to
        /// GetExtensionDictionary; each is a separate call to the wrapped object.
        /// </summary>
        public virtual System.Boolean HasExtensionDictionary
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("HasExtensionDictionary", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((System.Boolean)result);
                }
        }
        /// <summary>
        /// Same exact-Int64 unbox rule as ObjectID. The number is handed back as read, and no owner
        /// object is looked up or wrapped.
        /// </summary>
        public virtual System.Int64 OwnerID
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("OwnerID", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((System.Int64)result);
                }
        }
        /// <summary>
        /// Returned raw like Application, so the caller gets whatever object the wrapped entity
        /// hands back, null included.
        /// </summary>
        public virtual System.Object Document
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("Document", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((System.Object)result);
                }
        }
        /// <summary>
        /// The getter wraps each result in a new AcadAcCmColor, and the setter unwraps its argument
        /// through MirilixInteropHandle. In both directions the raw colour object, not a wrapper,
        /// crosses to the wrapped entity.
        /// </summary>
        public virtual AcadAcCmColor TrueColor
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("TrueColor", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return (AcadAcCmColor)new AcadAcCmColor(result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    // value.MirilixInteropHandle is read while the argument array is built, so
                    // assigning null throws NullReferenceException here and nothing is sent.
                    type.InvokeMember("TrueColor", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value.MirilixInteropHandle});
                }
        }
        /// <summary>
        /// The getter and setter are separate calls with no local check. The string is sent exactly
        /// as given, null included, and only the wrapped object accepts or rejects the name.
        /// </summary>
        public virtual System.String Layer
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("Layer", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((System.String)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    // The new value travels in a one-element argument array, which is the form
                    // InvokeMember takes for SetProperty.
                    type.InvokeMember("Layer", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        public virtual System.String Linetype
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("Linetype", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((System.String)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("Linetype", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        /// <summary>
        /// The Double unbox accepts only a boxed double, so a boxed float or int result throws
        /// InvalidCastException. After writing 2.5, a read returns whatever the wrapped object now
        /// holds, because the wrapper keeps no copy.
        /// </summary>
        public virtual System.Double LinetypeScale
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("LinetypeScale", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((System.Double)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("LinetypeScale", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        /// <summary>
        /// Read under the same exact-bool unbox rule as HasExtensionDictionary. The setter sends a
        /// boxed bool.
        /// </summary>
        public virtual System.Boolean Visible
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("Visible", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((System.Boolean)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("Visible", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        public virtual System.String PlotStyleName
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("PlotStyleName", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((System.String)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("PlotStyleName", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        /// <summary>
        /// The enum unbox succeeds for a boxed ACAD_LWEIGHT or a boxed value of its underlying
        /// integral type, and throws InvalidCastException for a boxed value of any other type. The
        /// setter sends the value boxed as the enum type, not as a bare integer.
        /// </summary>
        public virtual ACAD_LWEIGHT Lineweight
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("Lineweight", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((ACAD_LWEIGHT)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("Lineweight", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        /// <summary>
        /// Kept as a string in both directions. The wrapper does no parsing or range check, so any
        /// text reaches the wrapped object unchanged.
        /// </summary>
        public virtual System.String EntityTransparency
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("EntityTransparency", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((System.String)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("EntityTransparency", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        /// <summary>
        /// Read-only, and a new AcadHyperlinks wrapper is made on each read around the returned
        /// collection object.
        /// </summary>
        public virtual AcadHyperlinks Hyperlinks
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("Hyperlinks", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return (AcadHyperlinks)new AcadHyperlinks(result);
                }
        }
        public virtual System.String Material
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("Material", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((System.String)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("Material", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        /// <summary>
        /// Read-only string, and assigning it does not compile. The value comes straight from the
        /// wrapped object on each read.
        /// </summary>
        public virtual System.String EntityName
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("EntityName", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((System.String)result);
                }
        }
        /// <summary>
        /// The Int32 unbox passes only a boxed int. A boxed short or long result throws
        /// InvalidCastException.
        /// </summary>
        public virtual System.Int32 EntityType
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("EntityType", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((System.Int32)result);
                }
        }
        /// <summary>
        /// The member name is sent as the exact string "color". No IgnoreCase flag is given, so on
        /// a managed target the lookup is case-sensitive.
        /// </summary>
        public virtual ACAD_COLOR color
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("color", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((ACAD_COLOR)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("color", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        /// <summary>
        /// Typed Object in both directions. The setter forwards whatever it is given, with no check
        /// of shape or length, and the getter returns the raw result.
        /// </summary>
        public virtual System.Object Normal
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("Normal", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((System.Object)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("Normal", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        /// <summary>
        /// The angle is sent and returned as a plain double. No unit conversion or normalising
        /// happens in the wrapper.
        /// </summary>
        public virtual System.Double Rotation
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("Rotation", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((System.Double)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("Rotation", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        /// <summary>
        /// Like Normal, a raw object in both directions. A point read here can be passed back to
        /// the setter unchanged.
        /// </summary>
        public virtual System.Object TextPosition
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("TextPosition", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((System.Object)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("TextPosition", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        /// <summary>
        /// A separate value from Rotation above. Each has its own call, and setting one does not
        /// touch the other in this code.
        /// </summary>
        public virtual System.Double TextRotation
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("TextRotation", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((System.Double)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("TextRotation", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        /// <summary>
        /// The override string is forwarded as given, and the wrapper adds no prefix, suffix or
        /// formatting of its own.
        /// </summary>
        public virtual System.String TextOverride
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("TextOverride", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((System.String)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("TextOverride", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        /// <summary>
        /// Both StyleName and TextStyle below take a string name. They are separate members on the
        /// wrapped object, and this class does not link them.
        /// </summary>
        public virtual System.String StyleName
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("StyleName", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((System.String)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("StyleName", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        /// <summary>
        /// Unlike TrueColor, this is an enum sent and returned directly, with no wrapper object
        /// involved.
        /// </summary>
        public virtual ACAD_COLOR TextColor
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("TextColor", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((ACAD_COLOR)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("TextColor", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        /// <summary>
        /// Forwarded as any string. Length and content are not checked here.
        /// </summary>
        public virtual System.String DecimalSeparator
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("DecimalSeparator", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((System.String)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("DecimalSeparator", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        /// <summary>
        /// Double value under the same exact-double unbox rule. The setter boxes the caller's
        /// double unchanged.
        /// </summary>
        public virtual System.Double TextGap
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("TextGap", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((System.Double)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("TextGap", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        /// <summary>
        /// TextPrefix and TextSuffix are separate calls. Setting both takes two round trips in the
        /// order the caller writes them.
        /// </summary>
        public virtual System.String TextPrefix
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("TextPrefix", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((System.String)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("TextPrefix", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        public virtual System.String TextSuffix
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("TextSuffix", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((System.String)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("TextSuffix", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        /// <summary>
        /// This property is hidden inside ScaleEntity by a parameter of the same name, so that
        /// method never reads this value.
        /// </summary>
        public virtual System.Double ScaleFactor
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("ScaleFactor", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((System.Double)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("ScaleFactor", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        /// <summary>
        /// Enum read and write follow the same rule as Lineweight: the setter sends the enum value
        /// boxed, and the getter unboxes to AcDimVerticalJustification.
        /// </summary>
        public virtual AcDimVerticalJustification VerticalTextPosition
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("VerticalTextPosition", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((AcDimVerticalJustification)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("VerticalTextPosition", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        /// <summary>
        /// AcDimPrecision is shared with AltUnitsPrecision, AltTolerancePrecision and
        /// PrimaryUnitsPrecision. Each is still its own call, so setting one leaves the others as
        /// the wrapped object holds them.
        /// </summary>
        public virtual AcDimPrecision TolerancePrecision
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("TolerancePrecision", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((AcDimPrecision)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("TolerancePrecision", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        public virtual System.Double ToleranceHeightScale
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("ToleranceHeightScale", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((System.Double)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("ToleranceHeightScale", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        /// <summary>
        /// Set independently of ToleranceUpperLimit. The wrapper does not compare the two, so any
        /// pair of doubles is forwarded in the order the caller sets them.
        /// </summary>
        public virtual System.Double ToleranceLowerLimit
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("ToleranceLowerLimit", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((System.Double)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("ToleranceLowerLimit", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        /// <summary>
        /// Enum-typed read and write. Nothing here links the value to the text position members;
        /// each is a separate call.
        /// </summary>
        public virtual AcDimTextMovement TextMovement
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("TextMovement", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((AcDimTextMovement)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("TextMovement", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        /// <summary>
        /// ToleranceDisplay, ToleranceJustification and the tolerance limits are each forwarded
        /// alone, with no grouping or ordering imposed by the wrapper.
        /// </summary>
        public virtual AcDimToleranceMethod ToleranceDisplay
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("ToleranceDisplay", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((AcDimToleranceMethod)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("ToleranceDisplay", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        public virtual AcDimToleranceJustify ToleranceJustification
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("ToleranceJustification", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((AcDimToleranceJustify)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("ToleranceJustification", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        /// <summary>
        /// The counterpart of ToleranceLowerLimit under the same rule: a value below the lower
        /// limit is still forwarded unchanged.
        /// </summary>
        public virtual System.Double ToleranceUpperLimit
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("ToleranceUpperLimit", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((System.Double)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("ToleranceUpperLimit", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        /// <summary>
        /// See StyleName above: a separate string member with the same pass-through handling.
        /// </summary>
        public virtual System.String TextStyle
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("TextStyle", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((System.String)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("TextStyle", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        /// <summary>
        /// Double property: a read right after writing 0.18 gives the wrapped object's stored
        /// value, not a value held by the wrapper.
        /// </summary>
        public virtual System.Double TextHeight
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("TextHeight", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((System.Double)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("TextHeight", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        /// <summary>
        /// SuppressLeadingZeros and SuppressTrailingZeros are two separate bool calls. Setting both
        /// to true takes two round trips.
        /// </summary>
        public virtual System.Boolean SuppressLeadingZeros
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("SuppressLeadingZeros", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((System.Boolean)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("SuppressLeadingZeros", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        public virtual System.Boolean SuppressTrailingZeros
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("SuppressTrailingZeros", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((System.Boolean)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("SuppressTrailingZeros", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        /// <summary>
        /// The tolerance zero flags are separate from the primary flags above, and setting one
        /// group leaves the other as it was.
        /// </summary>
        public virtual System.Boolean ToleranceSuppressLeadingZeros
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("ToleranceSuppressLeadingZeros", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((System.Boolean)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("ToleranceSuppressLeadingZeros", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        public virtual System.Boolean ToleranceSuppressTrailingZeros
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("ToleranceSuppressTrailingZeros", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((System.Boolean)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("ToleranceSuppressTrailingZeros", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        /// <summary>
        /// TextFill and TextFillColor below are forwarded separately. Setting the colour does not
        /// turn the fill on in this code.
        /// </summary>
        public virtual System.Boolean TextFill
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("TextFill", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((System.Boolean)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("TextFill", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        public virtual ACAD_COLOR TextFillColor
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("TextFillColor", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((ACAD_COLOR)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("TextFillColor", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        /// <summary>
        /// Boolean flag under the exact-bool unbox rule. A boxed integer result would throw
        /// InvalidCastException.
        /// </summary>
        public virtual System.Boolean DimTxtDirection
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("DimTxtDirection", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((System.Boolean)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("DimTxtDirection", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        /// <summary>
        /// AltUnits and the Alt-prefixed members after it are each their own call. Switching this
        /// flag does not set or clear any of them here.
        /// </summary>
        public virtual System.Boolean AltUnits
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("AltUnits", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((System.Boolean)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("AltUnits", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        public virtual AcDimPrecision AltUnitsPrecision
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("AltUnitsPrecision", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((AcDimPrecision)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("AltUnitsPrecision", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        /// <summary>
        /// AltUnitsScale and AltRoundDistance are plain doubles forwarded as given, with no check
        /// for zero or negative values.
        /// </summary>
        public virtual System.Double AltUnitsScale
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("AltUnitsScale", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((System.Double)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("AltUnitsScale", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        public virtual System.Double AltRoundDistance
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("AltRoundDistance", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((System.Double)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("AltRoundDistance", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        public virtual AcDimPrecision AltTolerancePrecision
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("AltTolerancePrecision", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((AcDimPrecision)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("AltTolerancePrecision", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        /// <summary>
        /// AltUnitsFormat uses AcDimUnits, while UnitsFormat further down uses AcDimLUnits. The two
        /// enum types cannot be assigned to each other in C# without a cast.
        /// </summary>
        public virtual AcDimUnits AltUnitsFormat
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("AltUnitsFormat", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((AcDimUnits)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("AltUnitsFormat", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        public virtual System.String AltTextPrefix
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("AltTextPrefix", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((System.String)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("AltTextPrefix", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        public virtual System.String AltTextSuffix
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("AltTextSuffix", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((System.String)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("AltTextSuffix", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        /// <summary>
        /// DimensionLineColor and ExtensionLineColor are enum values like TextColor, forwarded
        /// without a wrapper.
        /// </summary>
        public virtual ACAD_COLOR DimensionLineColor
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("DimensionLineColor", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((ACAD_COLOR)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("DimensionLineColor", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        public virtual ACAD_COLOR ExtensionLineColor
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("ExtensionLineColor", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((ACAD_COLOR)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("ExtensionLineColor", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        public virtual AcDimPrecision PrimaryUnitsPrecision
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("PrimaryUnitsPrecision", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((AcDimPrecision)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("PrimaryUnitsPrecision", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        /// <summary>
        /// DimensionLineExtend and ExtensionLineExtend are independent double members, each sent
        /// straight to the wrapped object.
        /// </summary>
        public virtual System.Double DimensionLineExtend
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("DimensionLineExtend", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((System.Double)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("DimensionLineExtend", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        public virtual System.Double ExtensionLineExtend
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("ExtensionLineExtend", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((System.Double)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("ExtensionLineExtend", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        /// <summary>
        /// Enum-typed. An unknown integer cast to AcDimFit still compiles and is forwarded, and
        /// only the wrapped object can reject it.
        /// </summary>
        public virtual AcDimFit Fit
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("Fit", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((AcDimFit)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("Fit", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        public virtual AcDimFractionType FractionFormat
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("FractionFormat", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((AcDimFractionType)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("FractionFormat", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        public virtual AcDimHorizontalJustification HorizontalTextPosition
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("HorizontalTextPosition", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((AcDimHorizontalJustification)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("HorizontalTextPosition", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        /// <summary>
        /// LinearScaleFactor is a different member from ScaleFactor above; each name is sent as
        /// written.
        /// </summary>
        public virtual System.Double LinearScaleFactor
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("LinearScaleFactor", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((System.Double)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("LinearScaleFactor", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        /// <summary>
        /// Uses AcDimLUnits; see AltUnitsFormat for the differing enum type.
        /// </summary>
        public virtual AcDimLUnits UnitsFormat
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("UnitsFormat", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((AcDimLUnits)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("UnitsFormat", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        /// <summary>
        /// Same ACAD_LWEIGHT unbox rule as Lineweight, applied to a separate member.
        /// </summary>
        public virtual ACAD_LWEIGHT ExtensionLineWeight
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("ExtensionLineWeight", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((ACAD_LWEIGHT)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("ExtensionLineWeight", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        /// <summary>
        /// RoundDistance is forwarded as a double, and no rounding is done in the wrapper.
        /// </summary>
        public virtual System.Double RoundDistance
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("RoundDistance", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((System.Double)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("RoundDistance", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        /// <summary>
        /// The numbered suppress flags, 1 and 2, are separate members for each line. Setting one
        /// leaves its partner unchanged.
        /// </summary>
        public virtual System.Boolean DimLine1Suppress
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("DimLine1Suppress", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((System.Boolean)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("DimLine1Suppress", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        public virtual System.Boolean DimLine2Suppress
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("DimLine2Suppress", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((System.Boolean)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("DimLine2Suppress", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        /// <summary>
        /// Same pattern for the extension lines. ExtLine1Suppress and ExtLine2Suppress are read and
        /// written one at a time.
        /// </summary>
        public virtual System.Boolean ExtLine1Suppress
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("ExtLine1Suppress", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((System.Boolean)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("ExtLine1Suppress", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        public virtual System.Boolean ExtLine2Suppress
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("ExtLine2Suppress", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((System.Boolean)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("ExtLine2Suppress", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        /// <summary>
        /// DimLineInside, TextInsideAlign, TextInside, ForceLineInside and TextOutsideAlign are
        /// separate flags, and this class imposes no rule between them.
        /// </summary>
        public virtual System.Boolean DimLineInside
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("DimLineInside", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((System.Boolean)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("DimLineInside", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        public virtual System.Boolean TextInsideAlign
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("TextInsideAlign", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((System.Boolean)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("TextInsideAlign", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        public virtual System.Boolean TextInside
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("TextInside", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((System.Boolean)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("TextInside", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        public virtual System.Boolean ForceLineInside
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("ForceLineInside", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((System.Boolean)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("ForceLineInside", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        public virtual System.Boolean TextOutsideAlign
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("TextOutsideAlign", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((System.Boolean)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("TextOutsideAlign", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        /// <summary>
        /// Double offset passed through unchanged in both directions.
        /// </summary>
        public virtual System.Double ExtensionLineOffset
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("ExtensionLineOffset", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((System.Double)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("ExtensionLineOffset", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        /// <summary>
        /// The alternate-unit zero flags mirror the primary ones but are separate members with
        /// separate calls.
        /// </summary>
        public virtual System.Boolean AltSuppressLeadingZeros
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("AltSuppressLeadingZeros", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((System.Boolean)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("AltSuppressLeadingZeros", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        public virtual System.Boolean AltSuppressTrailingZeros
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("AltSuppressTrailingZeros", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((System.Boolean)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("AltSuppressTrailingZeros", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        public virtual System.Boolean AltSuppressZeroFeet
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("AltSuppressZeroFeet", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((System.Boolean)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("AltSuppressZeroFeet", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        public virtual System.Boolean AltSuppressZeroInches
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("AltSuppressZeroInches", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((System.Boolean)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("AltSuppressZeroInches", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        public virtual System.Boolean AltToleranceSuppressLeadingZeros
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("AltToleranceSuppressLeadingZeros", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((System.Boolean)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("AltToleranceSuppressLeadingZeros", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        public virtual System.Boolean AltToleranceSuppressTrailingZeros
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("AltToleranceSuppressTrailingZeros", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((System.Boolean)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("AltToleranceSuppressTrailingZeros", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        public virtual System.Boolean AltToleranceSuppressZeroFeet
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("AltToleranceSuppressZeroFeet", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((System.Boolean)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("AltToleranceSuppressZeroFeet", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        public virtual System.Boolean AltToleranceSuppressZeroInches
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("AltToleranceSuppressZeroInches", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((System.Boolean)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("AltToleranceSuppressZeroInches", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        /// <summary>
        /// SuppressZeroFeet and SuppressZeroInches are two independent flags sent one at a time.
        /// </summary>
        public virtual System.Boolean SuppressZeroFeet
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("SuppressZeroFeet", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((System.Boolean)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("SuppressZeroFeet", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        public virtual System.Boolean SuppressZeroInches
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("SuppressZeroInches", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((System.Boolean)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("SuppressZeroInches", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        public virtual System.Boolean ToleranceSuppressZeroFeet
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("ToleranceSuppressZeroFeet", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((System.Boolean)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("ToleranceSuppressZeroFeet", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        public virtual System.Boolean ToleranceSuppressZeroInches
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("ToleranceSuppressZeroInches", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((System.Boolean)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("ToleranceSuppressZeroInches", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        /// <summary>
        /// ACAD_LWEIGHT again, for the dimension line. Separate from ExtensionLineWeight and
        /// Lineweight.
        /// </summary>
        public virtual ACAD_LWEIGHT DimensionLineWeight
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("DimensionLineWeight", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((ACAD_LWEIGHT)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("DimensionLineWeight", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        /// <summary>
        /// ArrowheadSize is a double forwarded without a range check.
        /// </summary>
        public virtual System.Double ArrowheadSize
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("ArrowheadSize", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((System.Double)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("ArrowheadSize", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        /// <summary>
        /// Arrowhead1Type and Arrowhead1Block further down are separate members, and this wrapper
        /// does not keep them consistent with each other.
        /// </summary>
        public virtual AcDimArrowheadType Arrowhead1Type
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("Arrowhead1Type", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((AcDimArrowheadType)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("Arrowhead1Type", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        public virtual AcDimArrowheadType Arrowhead2Type
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("Arrowhead2Type", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((AcDimArrowheadType)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("Arrowhead2Type", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        /// <summary>
        /// Read-only double; no setter exists, so the value can only change through the wrapped
        /// object.
        /// </summary>
        public virtual System.Double Measurement
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("Measurement", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((System.Double)result);
                }
        }
        /// <summary>
        /// Block names are plain strings forwarded as given, without any lookup in this class.
        /// </summary>
        public virtual System.String Arrowhead1Block
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("Arrowhead1Block", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((System.String)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("Arrowhead1Block", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        public virtual System.String Arrowhead2Block
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("Arrowhead2Block", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((System.String)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("Arrowhead2Block", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        /// <summary>
        /// DimensionLinetype, ExtLine1Linetype and ExtLine2Linetype are three separate string
        /// members, each with its own call.
        /// </summary>
        public virtual System.String DimensionLinetype
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("DimensionLinetype", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((System.String)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("DimensionLinetype", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        public virtual System.String ExtLine1Linetype
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("ExtLine1Linetype", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((System.String)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("ExtLine1Linetype", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        public virtual System.String ExtLine2Linetype
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("ExtLine2Linetype", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((System.String)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("ExtLine2Linetype", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        /// <summary>
        /// ExtLineFixedLenSuppress and ExtLineFixedLen below are separate calls. Setting the length
        /// does not change the flag here.
        /// </summary>
        public virtual System.Boolean ExtLineFixedLenSuppress
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("ExtLineFixedLenSuppress", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((System.Boolean)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("ExtLineFixedLenSuppress", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        public virtual System.Double ExtLineFixedLen
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("ExtLineFixedLen", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((System.Double)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("ExtLineFixedLen", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        /// <summary>
        /// The DimConstr members are forwarded one by one with the same get and set pattern, and
        /// their values are not cross-checked in this class.
        /// </summary>
        public virtual System.Boolean DimConstrForm
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("DimConstrForm", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((System.Boolean)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("DimConstrForm", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        public virtual System.Boolean DimConstrReference
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("DimConstrReference", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((System.Boolean)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("DimConstrReference", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        public virtual System.String DimConstrName
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("DimConstrName", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((System.String)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("DimConstrName", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        public virtual System.String DimConstrExpression
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("DimConstrExpression", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((System.String)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("DimConstrExpression", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        /// <summary>
        /// Kept as a string in both directions, so no numeric conversion happens in the wrapper.
        /// </summary>
        public virtual System.String DimConstrValue
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("DimConstrValue", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((System.String)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("DimConstrValue", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        public virtual System.String DimConstrDesc
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("DimConstrDesc", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((System.String)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("DimConstrDesc", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        /// <summary>
        /// SubUnitsSuffix and SubUnitsFactor are separate, as are their Alt counterparts below.
        /// </summary>
        public virtual System.String SubUnitsSuffix
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("SubUnitsSuffix", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((System.String)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("SubUnitsSuffix", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        public virtual System.Double SubUnitsFactor
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("SubUnitsFactor", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((System.Double)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("SubUnitsFactor", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        public virtual System.String AltSubUnitsSuffix
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("AltSubUnitsSuffix", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((System.String)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("AltSubUnitsSuffix", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }
        /// <summary>
        /// Last of the forwarded properties: a double read under the exact-double unbox rule and
        /// written boxed.
        /// </summary>
        public virtual System.Double AltSubUnitsFactor
        {
                get
                {
                    Type type = m_oThis.GetType();
                    object result = type.InvokeMember("AltSubUnitsFactor", System.Reflection.BindingFlags.GetProperty, null , m_oThis, null);
                    return ((System.Double)result);
                }
                set
                {
                    Type type = m_oThis.GetType();
                    type.InvokeMember("AltSubUnitsFactor", System.Reflection.BindingFlags.SetProperty, null , m_oThis, new Object[]{ value});
                }
        }

        #endregion // Property

        #region Method - Reflection

        /// <summary>
        /// Gives out and replaces the raw object that every forwarding call targets. Setting it
        /// changes the target of all later forwarding calls, what == compares and what Equals sends
        /// for another wrapper. The setter changes only m_oThis, and a null value is accepted,
        /// after which the forwarding members throw.
        /// </summary>
        public virtual object MirilixInteropHandle
        {
            get { return m_oThis; }
            set { m_oThis = value; }
        }

        /// <summary>
        /// Results come back through the args array: InvokeMember writes by-reference results into
        /// that array, not into the caller's variables, so they are copied out after the call.
        /// </summary>
        public virtual void GetXData(
			System.String AppName, out System.Object XDataType, out System.Object XDataValue)
        {
            // Both outs are assigned first because C# forbids reading an out parameter, as the
            // args array below does, until it is set. If the call writes nothing back, the caller
            // sees these nulls.
            XDataType = null;
            XDataValue = null;
            
            Type type = m_oThis.GetType();
            object[] args = new object[]{AppName, XDataType, XDataValue};
            // One modifier covers all three arguments. Position 0, AppName, stays by value, and
            // positions 1 and 2 are marked by-reference so the call's results land back in args.
            System.Reflection.ParameterModifier modifier = new System.Reflection.ParameterModifier(3);
            modifier[1]=true;
            modifier[2]=true;
            
            // InvokeMember takes an array of modifiers, and its single entry applies to the one
            // argument list passed.
            System.Reflection.ParameterModifier[] modifierArray = new System.Reflection.ParameterModifier[1];
            modifierArray[0] = modifier;
            
            // This longer overload is what allows modifiers. The culture is given to the binder
            // for argument conversions, and the final null means no named parameters.
            type.InvokeMember("GetXData", System.Reflection.BindingFlags.InvokeMethod, null , m_oThis, args, modifierArray, System.Globalization.CultureInfo.CurrentCulture, null);
            // Whatever object the call left in args[1] becomes XDataType, and args[2] becomes
            // XDataValue, with no conversion or wrapping.
            XDataType = ((System.Object)args[1]);
            XDataValue = ((System.Object)args[2]);
        }
        /// <summary>
        /// Both arguments go by value, without modifiers, in the order type then value. Unlike
        /// GetXData, no application name is passed separately.
        /// </summary>
        public virtual void SetXData(
			System.Object XDataType, System.Object XDataValue)
        {
            Type type = m_oThis.GetType();
            object[] args = new object[]{XDataType, XDataValue};
            type.InvokeMember("SetXData", System.Reflection.BindingFlags.InvokeMethod, null , m_oThis, args);
            
        }
        /// <summary>
        /// Forwarded with an empty argument array. The wrapper keeps its handle afterwards, so
        /// later calls still target the same wrapped object.
        /// </summary>
        public virtual void Delete()
        {
            Type type = m_oThis.GetType();
            object[] args = new object[]{};
            type.InvokeMember("Delete", System.Reflection.BindingFlags.InvokeMethod, null , m_oThis, args);
            
        }
        /// <summary>
        /// Each call creates a new AcadDictionary around the returned object, with no null check
        /// here.
        /// </summary>
        public virtual AcadDictionary GetExtensionDictionary()
        {
            Type type = m_oThis.GetType();
            object[] args = new object[]{};
            object  result =type.InvokeMember("GetExtensionDictionary", System.Reflection.BindingFlags.InvokeMethod, null , m_oThis, args);
            return (AcadDictionary)new AcadDictionary(result);
        }
        /// <summary>
        /// A separate forwarded call from Delete. This class adds no logic to either one, and
        /// neither clears m_oThis.
        /// </summary>
        public virtual void Erase()
        {
            Type type = m_oThis.GetType();
            object[] args = new object[]{};
            type.InvokeMember("Erase", System.Reflection.BindingFlags.InvokeMethod, null , m_oThis, args);
            
        }
        /// <summary>
        /// Arguments are sent as a boxed Int32, a boxed Double and the caller's object, in that
        /// order. The result comes back raw and is not wrapped in any class here.
        /// </summary>
        public virtual System.Object ArrayPolar(
			System.Int32 NumberOfObjects, System.Double AngleToFill, System.Object CenterPoint)
        {
            Type type = m_oThis.GetType();
            object[] args = new object[]{NumberOfObjects, AngleToFill, CenterPoint};
                       
            object result=type.InvokeMember("ArrayPolar", System.Reflection.BindingFlags.InvokeMethod, null , m_oThis, args);
            return ((System.Object)result);
        }
        /// <summary>
        /// Six arguments in fixed order: rows, columns, levels, then the three distances. Swapping
        /// the two distance arguments still compiles because both are double. For example, 2, 3, 1,
        /// 10.0, 5.0, 0.0 reaches the target as exactly those boxed values in that order.
        /// </summary>
        public virtual System.Object ArrayRectangular(
			System.Int32 NumberOfRows, System.Int32 NumberOfColumns, System.Int32 NumberOfLevels, System.Double DistBetweenRows, System.Double DistBetweenCols, System.Double DistBetweenLevels)
        {
            Type type = m_oThis.GetType();
            object[] args = new object[]{NumberOfRows, NumberOfColumns, NumberOfLevels, DistBetweenRows, DistBetweenCols, DistBetweenLevels};
                       
            object result=type.InvokeMember("ArrayRectangular", System.Reflection.BindingFlags.InvokeMethod, null , m_oThis, args);
            return ((System.Object)result);
        }
        /// <summary>
        /// The flag is sent boxed as a bool, and nothing is returned or stored.
        /// </summary>
        public virtual void Highlight(
			System.Boolean HighlightFlag)
        {
            Type type = m_oThis.GetType();
            object[] args = new object[]{HighlightFlag};
            type.InvokeMember("Highlight", System.Reflection.BindingFlags.InvokeMethod, null , m_oThis, args);
            
        }
        /// <summary>
        /// The copy comes back as a raw object and is not wrapped here.
        /// </summary>
        public virtual System.Object Copy()
        {
            Type type = m_oThis.GetType();
            object[] args = new object[]{};
                       
            object result=type.InvokeMember("Copy", System.Reflection.BindingFlags.InvokeMethod, null , m_oThis, args);
            return ((System.Object)result);
        }
        /// <summary>
        /// Points are forwarded as given. A wrapper passed here is sent as the wrapper itself,
        /// since this method does no unwrapping.
        /// </summary>
        public virtual void Move(
			System.Object FromPoint, System.Object ToPoint)
        {
            Type type = m_oThis.GetType();
            object[] args = new object[]{FromPoint, ToPoint};
            type.InvokeMember("Move", System.Reflection.BindingFlags.InvokeMethod, null , m_oThis, args);
            
        }
        /// <summary>
        /// Not the Rotation property: this forwards a method call with a base point and an angle,
        /// while Rotation reads or writes a stored value.
        /// </summary>
        public virtual void Rotate(
			System.Object BasePoint, System.Double RotationAngle)
        {
            Type type = m_oThis.GetType();
            object[] args = new object[]{BasePoint, RotationAngle};
            type.InvokeMember("Rotate", System.Reflection.BindingFlags.InvokeMethod, null , m_oThis, args);
            
        }
        /// <summary>
        /// Three arguments in order: two points, then the angle as a boxed double.
        /// </summary>
        public virtual void Rotate3D(
			System.Object Point1, System.Object Point2, System.Double RotationAngle)
        {
            Type type = m_oThis.GetType();
            object[] args = new object[]{Point1, Point2, RotationAngle};
            type.InvokeMember("Rotate3D", System.Reflection.BindingFlags.InvokeMethod, null , m_oThis, args);
            
        }
        /// <summary>
        /// Returns the wrapped object's result raw. Nothing here wraps it or replaces this
        /// wrapper's handle.
        /// </summary>
        public virtual System.Object Mirror(
			System.Object Point1, System.Object Point2)
        {
            Type type = m_oThis.GetType();
            object[] args = new object[]{Point1, Point2};
                       
            object result=type.InvokeMember("Mirror", System.Reflection.BindingFlags.InvokeMethod, null , m_oThis, args);
            return ((System.Object)result);
        }
        /// <summary>
        /// Same as Mirror with a third point, and the parameter point3 is forwarded in the third
        /// slot.
        /// </summary>
        public virtual System.Object Mirror3D(
			System.Object Point1, System.Object Point2, System.Object point3)
        {
            Type type = m_oThis.GetType();
            object[] args = new object[]{Point1, Point2, point3};
                       
            object result=type.InvokeMember("Mirror3D", System.Reflection.BindingFlags.InvokeMethod, null , m_oThis, args);
            return ((System.Object)result);
        }
        /// <summary>
        /// Inside this method the name ScaleFactor means the parameter, which hides the ScaleFactor
        /// property. The value sent is the caller's factor, and the property is never read.
        /// </summary>
        public virtual void ScaleEntity(
			System.Object BasePoint, System.Double ScaleFactor)
        {
            Type type = m_oThis.GetType();
            object[] args = new object[]{BasePoint, ScaleFactor};
            type.InvokeMember("ScaleEntity", System.Reflection.BindingFlags.InvokeMethod, null , m_oThis, args);
            
        }
        /// <summary>
        /// The matrix object is forwarded as given, with no check of its dimensions.
        /// </summary>
        public virtual void TransformBy(
			System.Object TransformationMatrix)
        {
            Type type = m_oThis.GetType();
            object[] args = new object[]{TransformationMatrix};
            type.InvokeMember("TransformBy", System.Reflection.BindingFlags.InvokeMethod, null , m_oThis, args);
            
        }
        /// <summary>
        /// A call with an empty argument array that returns nothing. The wrapper holds no state
        /// that this call refreshes.
        /// </summary>
        public virtual void Update()
        {
            Type type = m_oThis.GetType();
            object[] args = new object[]{};
            type.InvokeMember("Update", System.Reflection.BindingFlags.InvokeMethod, null , m_oThis, args);
            
        }
        /// <summary>
        /// Same by-reference pattern as GetXData, except that both arguments are marked, since this
        /// call takes no input argument.
        /// </summary>
        public virtual void GetBoundingBox(
			out System.Object MinPoint, out System.Object MaxPoint)
        {
            MinPoint = null;
            MaxPoint = null;
            
            Type type = m_oThis.GetType();
            object[] args = new object[]{MinPoint, MaxPoint};
            // The modifier length of 2 matches the two-element args array, and both positions are
            // by-reference outputs.
            System.Reflection.ParameterModifier modifier = new System.Reflection.ParameterModifier(2);
            modifier[0]=true;
            modifier[1]=true;
            
            System.Reflection.ParameterModifier[] modifierArray = new System.Reflection.ParameterModifier[1];
            modifierArray[0] = modifier;
            
            type.InvokeMember("GetBoundingBox", System.Reflection.BindingFlags.InvokeMethod, null , m_oThis, args, modifierArray, System.Globalization.CultureInfo.CurrentCulture, null);
            // The objects the call wrote into args become the outs unchanged. Any slot left
            // untouched comes back as the null set above.
            MinPoint = ((System.Object)args[0]);
            MaxPoint = ((System.Object)args[1]);
        }
        /// <summary>
        /// option is boxed as the AcExtendOption enum. IntersectObject is sent as given, so passing
        /// a wrapper sends the wrapper itself, not its MirilixInteropHandle.
        /// </summary>
        public virtual System.Object IntersectWith(
			System.Object IntersectObject, AcExtendOption option)
        {
            Type type = m_oThis.GetType();
            object[] args = new object[]{IntersectObject, option};
                       
            object result=type.InvokeMember("IntersectWith", System.Reflection.BindingFlags.InvokeMethod, null , m_oThis, args);
            return ((System.Object)result);
        }
        #region Methods inherited from System.Object

        /// <summary>
        /// The text comes from the wrapped object's ToString, found by name on its runtime type.
        /// The result is cast to string, so a null result stays null.
        /// </summary>
        public virtual System.String ToString()
        {
            Type type = m_oThis.GetType();
            object[] args = new object[]{};
                       
            object result=type.InvokeMember("ToString", System.Reflection.BindingFlags.InvokeMethod, null , m_oThis, args);
            return ((System.String)result);
        }
        /// <summary>
        /// Forwarded by name, so the wrapped object's runtime type must expose a public member of
        /// this name, as MarshalByRefObject does.
        /// </summary>
        public virtual System.Object GetLifetimeService()
        {
            Type type = m_oThis.GetType();
            object[] args = new object[]{};
                       
            object result=type.InvokeMember("GetLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null , m_oThis, args);
            return ((System.Object)result);
        }
        /// <summary>
        /// Same forwarding as GetLifetimeService, and the result comes back raw.
        /// </summary>
        public virtual System.Object InitializeLifetimeService()
        {
            Type type = m_oThis.GetType();
            object[] args = new object[]{};
                       
            object result=type.InvokeMember("InitializeLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null , m_oThis, args);
            return ((System.Object)result);
        }
        /// <summary>
        /// requestedType is the only argument. The result is cast to ObjRef, which keeps null as
        /// null and throws InvalidCastException for any other type.
        /// </summary>
        public virtual System.Runtime.Remoting.ObjRef CreateObjRef(
			System.Type requestedType)
        {
            Type type = m_oThis.GetType();
            object[] args = new object[]{requestedType};
                       
            object result=type.InvokeMember("CreateObjRef", System.Reflection.BindingFlags.InvokeMethod, null , m_oThis, args);
            return ((System.Runtime.Remoting.ObjRef)result);
        }
        /// <summary>
        /// Another wrapper is replaced by the handle it holds before obj is sent.
        /// </summary>
        public virtual System.Boolean Equals(
			System.Object obj)
        {
            Type type = m_oThis.GetType();
            object[] args = new object[]{obj is AcadDimRotated ? ((AcadDimRotated)obj).MirilixInteropHandle : obj};
                       
            // The comparison itself is the wrapped object's Equals. If that keeps Object's
            // reference equality, two wrappers around one object give true, while a wrapper around
            // a different object with equal contents gives false.
            object result=type.InvokeMember("Equals", System.Reflection.BindingFlags.InvokeMethod, null , m_oThis, args);
            return ((System.Boolean)result);
        }
        /// <summary>
        /// The hash is the wrapped object's own, so wrappers around the same object return the same
        /// number. This matches ==, which compares the wrapped objects.
        /// </summary>
        public virtual System.Int32 GetHashCode()
        {
            Type type = m_oThis.GetType();
            object[] args = new object[]{};
                       
            object result=type.InvokeMember("GetHashCode", System.Reflection.BindingFlags.InvokeMethod, null , m_oThis, args);
            return ((System.Int32)result);
        }
        /// <summary>
        /// Returns the wrapped object's runtime type, not AcadDimRotated. Inside this class m_oThis
        /// is typed object, so m_oThis.GetType() calls Object.GetType and never this method, which
        /// keeps the forwarding members from recursing.
        /// </summary>
        public virtual System.Type GetType()
        {
            Type type = m_oThis.GetType();
            object[] args = new object[]{};
                       
            object result=type.InvokeMember("GetType", System.Reflection.BindingFlags.InvokeMethod, null , m_oThis, args);
            return ((System.Type)result);
        }

        #endregion // Inherited Methods

        #endregion // Method

        #endregion // Public Properties

        #endregion // Generated Codes
    }
}
