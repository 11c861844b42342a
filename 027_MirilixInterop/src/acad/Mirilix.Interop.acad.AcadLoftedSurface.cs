/*
 * Wraps one live object, held in m_oThis, behind the lofted-surface, surface, entity and object
 * interfaces, so callers get typed members while every call is resolved by name at run time. Each
 * property and method takes m_oThis.GetType(), calls Type.InvokeMember with a fixed member name,
 * and then unboxes or casts the result or wraps it in another wrapper class such as AcadDatabase.
 * Out parameters use a ParameterModifier that marks which argument slots are by reference, and
 * they are copied back from the argument array after the call. The Modified event goes through a
 * provider built lazily from m_oThis, and MirilixInteropHandle lets the wrapped object be read or
 * swapped after construction. Wrapper equality through == compares the held objects by reference,
 * while Equals, GetHashCode, ToString and GetType are passed on to the live object.
 */
namespace Mirilix.Interop.acad
{
    using System;
    using System.Runtime.InteropServices;


    /// <summary>
    /// The fixed GUID gives this class a stable COM identity, and ComSourceInterfaces names
    /// IAcadObjectEvents as the event interface it exposes to COM clients; the Modified event below
    /// is the managed side of that interface.
    /// </summary>
    [Guid("14934A25-A209-430F-B4DC-A91B7F92AF4B")]

    [ComSourceInterfaces(typeof(IAcadObjectEvents))]

    public class AcadLoftedSurface : InteropMirilixBase, Mirilix.Interop.acad.IAcadLoftedSurface, Mirilix.Interop.acad.IAcadSurface, Mirilix.Interop.acad.IAcadEntity, Mirilix.Interop.acad.IAcadObject, Mirilix.Interop.acad.IAcadObjectEvents_Event
    {
        /// <summary>
        /// The live object every member forwards to. It is set by the constructor and replaced only
        /// through MirilixInteropHandle.
        /// </summary>
        object m_oThis;

        /// <summary>
        /// Null until EventProvider is first read; that getter is the only place that assigns it,
        /// so each wrapper creates at most one provider.
        /// </summary>
        IAcadObjectEvents_EventProvider m_oEventProvider;

        /// <summary>
        /// Reading this property allocates the provider when none exists yet; both Modified
        /// accessors read it, so even a remove that comes before any add creates one.
        /// </summary>
        public Mirilix.Interop.acad.IAcadObjectEvents_EventProvider EventProvider
        {
            get
            {
                // Created on first access from whatever m_oThis holds at that moment. Setting
                // MirilixInteropHandle later does not rebind a provider that already exists.
                if (m_oEventProvider == null)
                    m_oEventProvider = new IAcadObjectEvents_EventProvider(m_oThis);

                return m_oEventProvider;
            }
        }

        /// <summary>
        /// Handlers are kept by the provider, not by this class; add and remove only forward to the
        /// provider's Modified event.
        /// </summary>
        public event IAcadObjectEvents_ModifiedEventHandler Modified
        {
            add { EventProvider.Modified += value; }
            remove { EventProvider.Modified -= value; }
        }

        /// <summary>
        /// Wraps obj.Value in a new instance on each conversion, so two conversions of the same
        /// wrapper give distinct objects that are still == because they hold the same value; a null
        /// obj throws NullReferenceException when Value is read.
        /// </summary>
        public static explicit operator AcadLoftedSurface (ObjectWrapper obj) { return new AcadLoftedSurface(obj.Value); }

        /// <summary>
        /// Reference-equal wrappers pass the first check, including two nulls, so a == null is true
        /// only when a itself is null.
        /// </summary>
        public static bool operator ==(AcadLoftedSurface a, AcadLoftedSurface b)
        {
            if (ReferenceEquals(a, b))
                return true;

            // The casts to object make these null tests plain reference checks; without them the
            // comparisons would call this operator again and recurse without end.
            if (((object)a == null) || ((object)b == null))
                return false;

            // MirilixInteropHandle is typed object, so this is a reference comparison. Two
            // wrappers are equal only when they hold the same runtime object; Equals on this
            // class, which asks the live object, plays no part here.
            return a.MirilixInteropHandle == b.MirilixInteropHandle;
        }

        /// <summary>
        /// Defined as the exact negation of ==, so the two operators never disagree.
        /// </summary>
        public static bool operator !=(AcadLoftedSurface a, AcadLoftedSurface b) { return !(a == b); }

        /// <summary>
        /// The same handle goes to the base class and into m_oThis. Nothing here checks it: with
        /// null, construction succeeds, but the first forwarded call fails at m_oThis.GetType()
        /// with NullReferenceException.
        /// </summary>
        public AcadLoftedSurface (object acadObjectHandle) : base(acadObjectHandle) { m_oThis = acadObjectHandle; }

        /// <summary>
        /// The (string) cast is a reference cast, so a null result comes back as null, while a
        /// result of any other type throws InvalidCastException.
        /// </summary>
        public virtual string Handle
        {
            get
            {
                Type oType = m_oThis.GetType();
                object oRetVal = oType.InvokeMember("Handle", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new Object[] { });
                return (string)oRetVal;
            }
        }

        public virtual string ObjectName
        {
            get
            {
                Type oType = m_oThis.GetType();
                object oRetVal = oType.InvokeMember("ObjectName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new Object[] { });
                return (string)oRetVal;
            }
        }

        /// <summary>
        /// (long) unboxes, so the live object must return a boxed Int64; a boxed Int32 holding the
        /// same number, for example 42, throws InvalidCastException rather than widening.
        /// </summary>
        public virtual long ObjectID
        {
            get
            {
                Type oType = m_oThis.GetType();
                object oRetVal = oType.InvokeMember("ObjectID", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new Object[] { });
                return (long)oRetVal;
            }
        }

        /// <summary>
        /// Returned as the raw object with no wrapper, unlike Database and Hyperlinks; the (object)
        /// cast changes nothing.
        /// </summary>
        public virtual object Application
        {
            get
            {
                Type oType = m_oThis.GetType();
                object oRetVal = oType.InvokeMember("Application", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new Object[] { });
                return (object)oRetVal;
            }
        }

        /// <summary>
        /// Each read wraps the result in a new AcadDatabase, so two reads give two distinct wrapper
        /// instances around whatever the live object returned.
        /// </summary>
        public virtual Mirilix.Interop.acad.AcadDatabase Database
        {
            get
            {
                Type oType = m_oThis.GetType();
                object oRetVal = oType.InvokeMember("Database", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new Object[] { });
                return new Mirilix.Interop.acad.AcadDatabase(oRetVal);
            }
        }

        /// <summary>
        /// (bool) unboxes, so the live object must return a boxed Boolean; a null result throws
        /// NullReferenceException.
        /// </summary>
        public virtual bool HasExtensionDictionary
        {
            get
            {
                Type oType = m_oThis.GetType();
                object oRetVal = oType.InvokeMember("HasExtensionDictionary", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new Object[] { });
                return (bool)oRetVal;
            }
        }

        /// <summary>
        /// Same unboxing rule as ObjectID: only a boxed Int64 passes the (long) cast.
        /// </summary>
        public virtual long OwnerID
        {
            get
            {
                Type oType = m_oThis.GetType();
                object oRetVal = oType.InvokeMember("OwnerID", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new Object[] { });
                return (long)oRetVal;
            }
        }

        /// <summary>
        /// Like Application, the result is handed back unwrapped, as whatever object the live
        /// member returned.
        /// </summary>
        public virtual object Document
        {
            get
            {
                Type oType = m_oThis.GetType();
                object oRetVal = oType.InvokeMember("Document", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new Object[] { });
                return (object)oRetVal;
            }
        }

        /// <summary>
        /// The getter wraps each result in a new AcadAcCmColor. The setter works the other way and
        /// passes only value.MirilixInteropHandle, so value must not be null and the live object
        /// receives the object inside the wrapper, not the wrapper itself.
        /// </summary>
        public virtual Mirilix.Interop.acad.AcadAcCmColor TrueColor
        {
            get
            {
                Type oType = m_oThis.GetType();
                object oRetVal = oType.InvokeMember("TrueColor", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new Object[] { });
                return new Mirilix.Interop.acad.AcadAcCmColor(oRetVal);
            }

            set
            {
                Type oType = m_oThis.GetType();
                object oRetVal = oType.InvokeMember("TrueColor", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value.MirilixInteropHandle });
            }
        }

        /// <summary>
        /// Setters here pass value as the only element of the argument array with SetProperty.
        /// Names are bound on the live object when the call runs, so a member name it does not know
        /// fails then, not at compile time.
        /// </summary>
        public virtual string Layer
        {
            get
            {
                Type oType = m_oThis.GetType();
                object oRetVal = oType.InvokeMember("Layer", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new Object[] { });
                return (string)oRetVal;
            }

            set
            {
                Type oType = m_oThis.GetType();
                object oRetVal = oType.InvokeMember("Layer", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// Text goes both ways as it stands; the wrapper does no lookup or validation, so any check
        /// on the name is left to the live object.
        /// </summary>
        public virtual string Linetype
        {
            get
            {
                Type oType = m_oThis.GetType();
                object oRetVal = oType.InvokeMember("Linetype", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new Object[] { });
                return (string)oRetVal;
            }

            set
            {
                Type oType = m_oThis.GetType();
                object oRetVal = oType.InvokeMember("Linetype", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// The getter unboxes to double, so the live object must return a boxed Double; a boxed
        /// float or integer would fail this cast.
        /// </summary>
        public virtual double LinetypeScale
        {
            get
            {
                Type oType = m_oThis.GetType();
                object oRetVal = oType.InvokeMember("LinetypeScale", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new Object[] { });
                return (double)oRetVal;
            }

            set
            {
                Type oType = m_oThis.GetType();
                object oRetVal = oType.InvokeMember("LinetypeScale", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// Both directions use a plain bool; the setter boxes value and hands it over unchanged.
        /// </summary>
        public virtual bool Visible
        {
            get
            {
                Type oType = m_oThis.GetType();
                object oRetVal = oType.InvokeMember("Visible", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new Object[] { });
                return (bool)oRetVal;
            }

            set
            {
                Type oType = m_oThis.GetType();
                object oRetVal = oType.InvokeMember("Visible", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// Same string pass-through as Layer and Linetype; a null value is placed in the argument
        /// array as is.
        /// </summary>
        public virtual string PlotStyleName
        {
            get
            {
                Type oType = m_oThis.GetType();
                object oRetVal = oType.InvokeMember("PlotStyleName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new Object[] { });
                return (string)oRetVal;
            }

            set
            {
                Type oType = m_oThis.GetType();
                object oRetVal = oType.InvokeMember("PlotStyleName", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// Unboxing to the enum succeeds when the live object returns this enum or a boxed value of
        /// its underlying integer type; the setter sends the boxed managed enum.
        /// </summary>
        public virtual Mirilix.Interop.acad.ACAD_LWEIGHT Lineweight
        {
            get
            {
                Type oType = m_oThis.GetType();
                object oRetVal = oType.InvokeMember("Lineweight", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new Object[] { });
                return (Mirilix.Interop.acad.ACAD_LWEIGHT)oRetVal;
            }

            set
            {
                Type oType = m_oThis.GetType();
                object oRetVal = oType.InvokeMember("Lineweight", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// Exchanged as a string in both directions; nothing here parses it or checks a range, so
        /// whatever text is set reaches the live object unchanged.
        /// </summary>
        public virtual string EntityTransparency
        {
            get
            {
                Type oType = m_oThis.GetType();
                object oRetVal = oType.InvokeMember("EntityTransparency", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new Object[] { });
                return (string)oRetVal;
            }

            set
            {
                Type oType = m_oThis.GetType();
                object oRetVal = oType.InvokeMember("EntityTransparency", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// As with Database, every read builds a new AcadHyperlinks around the returned object.
        /// </summary>
        public virtual Mirilix.Interop.acad.AcadHyperlinks Hyperlinks
        {
            get
            {
                Type oType = m_oThis.GetType();
                object oRetVal = oType.InvokeMember("Hyperlinks", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new Object[] { });
                return new Mirilix.Interop.acad.AcadHyperlinks(oRetVal);
            }
        }

        /// <summary>
        /// Material is exchanged as a string, with the same pass-through and binding rules as the
        /// other string properties.
        /// </summary>
        public virtual string Material
        {
            get
            {
                Type oType = m_oThis.GetType();
                object oRetVal = oType.InvokeMember("Material", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new Object[] { });
                return (string)oRetVal;
            }

            set
            {
                Type oType = m_oThis.GetType();
                object oRetVal = oType.InvokeMember("Material", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        public virtual string EntityName
        {
            get
            {
                Type oType = m_oThis.GetType();
                object oRetVal = oType.InvokeMember("EntityName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new Object[] { });
                return (string)oRetVal;
            }
        }

        /// <summary>
        /// (int) unboxes only a boxed Int32, so the live object must return exactly that type.
        /// </summary>
        public virtual int EntityType
        {
            get
            {
                Type oType = m_oThis.GetType();
                object oRetVal = oType.InvokeMember("EntityType", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new Object[] { });
                return (int)oRetVal;
            }
        }

        /// <summary>
        /// The lower-case name is passed to InvokeMember exactly as written; the value is cast to,
        /// and sent as, the ACAD_COLOR enum.
        /// </summary>
        public virtual Mirilix.Interop.acad.ACAD_COLOR color
        {
            get
            {
                Type oType = m_oThis.GetType();
                object oRetVal = oType.InvokeMember("color", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new Object[] { });
                return (Mirilix.Interop.acad.ACAD_COLOR)oRetVal;
            }

            set
            {
                Type oType = m_oThis.GetType();
                object oRetVal = oType.InvokeMember("color", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        public virtual string SurfaceType
        {
            get
            {
                Type oType = m_oThis.GetType();
                object oRetVal = oType.InvokeMember("SurfaceType", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new Object[] { });
                return (string)oRetVal;
            }
        }

        /// <summary>
        /// A plain int in both directions; the wrapper enforces no range, so any limit comes from
        /// the live object.
        /// </summary>
        public virtual int UIsolineDensity
        {
            get
            {
                Type oType = m_oThis.GetType();
                object oRetVal = oType.InvokeMember("UIsolineDensity", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new Object[] { });
                return (int)oRetVal;
            }

            set
            {
                Type oType = m_oThis.GetType();
                object oRetVal = oType.InvokeMember("UIsolineDensity", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        public virtual int VIsolineDensity
        {
            get
            {
                Type oType = m_oThis.GetType();
                object oRetVal = oType.InvokeMember("VIsolineDensity", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new Object[] { });
                return (int)oRetVal;
            }

            set
            {
                Type oType = m_oThis.GetType();
                object oRetVal = oType.InvokeMember("VIsolineDensity", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// Same enum unboxing rule as Lineweight, applied to AcWireframeType.
        /// </summary>
        public virtual Mirilix.Interop.acad.AcWireframeType WireframeType
        {
            get
            {
                Type oType = m_oThis.GetType();
                object oRetVal = oType.InvokeMember("WireframeType", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new Object[] { });
                return (Mirilix.Interop.acad.AcWireframeType)oRetVal;
            }

            set
            {
                Type oType = m_oThis.GetType();
                object oRetVal = oType.InvokeMember("WireframeType", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// Typed int here, while ShowAssociativity below is bool; each getter's cast has to match
        /// the boxed type the live object really returns.
        /// </summary>
        public virtual int MaintainAssociativity
        {
            get
            {
                Type oType = m_oThis.GetType();
                object oRetVal = oType.InvokeMember("MaintainAssociativity", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new Object[] { });
                return (int)oRetVal;
            }

            set
            {
                Type oType = m_oThis.GetType();
                object oRetVal = oType.InvokeMember("MaintainAssociativity", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        public virtual bool ShowAssociativity
        {
            get
            {
                Type oType = m_oThis.GetType();
                object oRetVal = oType.InvokeMember("ShowAssociativity", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new Object[] { });
                return (bool)oRetVal;
            }

            set
            {
                Type oType = m_oThis.GetType();
                object oRetVal = oType.InvokeMember("ShowAssociativity", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// Passed through as object both ways, so whatever array or variant shape the live object
        /// uses reaches the caller untouched, and a caller's value is sent on without conversion.
        /// </summary>
        public virtual object EdgeExtensionDistances
        {
            get
            {
                Type oType = m_oThis.GetType();
                object oRetVal = oType.InvokeMember("EdgeExtensionDistances", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new Object[] { });
                return (object)oRetVal;
            }

            set
            {
                Type oType = m_oThis.GetType();
                object oRetVal = oType.InvokeMember("EdgeExtensionDistances", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        public virtual object SurfTrimAssociativity
        {
            get
            {
                Type oType = m_oThis.GetType();
                object oRetVal = oType.InvokeMember("SurfTrimAssociativity", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new Object[] { });
                return (object)oRetVal;
            }

            set
            {
                Type oType = m_oThis.GetType();
                object oRetVal = oType.InvokeMember("SurfTrimAssociativity", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// A read-only count, unboxed as int; there is no setter, so the count can change only
        /// through the live object.
        /// </summary>
        public virtual int NumCrossSections
        {
            get
            {
                Type oType = m_oThis.GetType();
                object oRetVal = oType.InvokeMember("NumCrossSections", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new Object[] { });
                return (int)oRetVal;
            }
        }

        public virtual int NumGuidePaths
        {
            get
            {
                Type oType = m_oThis.GetType();
                object oRetVal = oType.InvokeMember("NumGuidePaths", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new Object[] { });
                return (int)oRetVal;
            }
        }

        /// <summary>
        /// Enum in both directions, following the same unboxing rule as WireframeType.
        /// </summary>
        public virtual Mirilix.Interop.acad.AcLoftedSurfaceNormalType SurfaceNormals
        {
            get
            {
                Type oType = m_oThis.GetType();
                object oRetVal = oType.InvokeMember("SurfaceNormals", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new Object[] { });
                return (Mirilix.Interop.acad.AcLoftedSurfaceNormalType)oRetVal;
            }

            set
            {
                Type oType = m_oThis.GetType();
                object oRetVal = oType.InvokeMember("SurfaceNormals", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// Angles and magnitudes are plain doubles handed over unchanged; units and valid ranges
        /// are whatever the live object applies.
        /// </summary>
        public virtual double StartDraftAngle
        {
            get
            {
                Type oType = m_oThis.GetType();
                object oRetVal = oType.InvokeMember("StartDraftAngle", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new Object[] { });
                return (double)oRetVal;
            }

            set
            {
                Type oType = m_oThis.GetType();
                object oRetVal = oType.InvokeMember("StartDraftAngle", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        public virtual double StartDraftMagnitude
        {
            get
            {
                Type oType = m_oThis.GetType();
                object oRetVal = oType.InvokeMember("StartDraftMagnitude", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new Object[] { });
                return (double)oRetVal;
            }

            set
            {
                Type oType = m_oThis.GetType();
                object oRetVal = oType.InvokeMember("StartDraftMagnitude", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        public virtual double EndDraftAngle
        {
            get
            {
                Type oType = m_oThis.GetType();
                object oRetVal = oType.InvokeMember("EndDraftAngle", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new Object[] { });
                return (double)oRetVal;
            }

            set
            {
                Type oType = m_oThis.GetType();
                object oRetVal = oType.InvokeMember("EndDraftAngle", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        public virtual double EndDraftMagnitude
        {
            get
            {
                Type oType = m_oThis.GetType();
                object oRetVal = oType.InvokeMember("EndDraftMagnitude", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new Object[] { });
                return (double)oRetVal;
            }

            set
            {
                Type oType = m_oThis.GetType();
                object oRetVal = oType.InvokeMember("EndDraftMagnitude", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// Closed and Periodic are both plain bool properties, forwarded the same way as Visible.
        /// </summary>
        public virtual bool Closed
        {
            get
            {
                Type oType = m_oThis.GetType();
                object oRetVal = oType.InvokeMember("Closed", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new Object[] { });
                return (bool)oRetVal;
            }

            set
            {
                Type oType = m_oThis.GetType();
                object oRetVal = oType.InvokeMember("Closed", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// The start and end smooth magnitudes follow the same double pass-through as the draft
        /// values above.
        /// </summary>
        public virtual double StartSmoothMagnitude
        {
            get
            {
                Type oType = m_oThis.GetType();
                object oRetVal = oType.InvokeMember("StartSmoothMagnitude", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new Object[] { });
                return (double)oRetVal;
            }

            set
            {
                Type oType = m_oThis.GetType();
                object oRetVal = oType.InvokeMember("StartSmoothMagnitude", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        public virtual double EndSmoothMagnitude
        {
            get
            {
                Type oType = m_oThis.GetType();
                object oRetVal = oType.InvokeMember("EndSmoothMagnitude", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new Object[] { });
                return (double)oRetVal;
            }

            set
            {
                Type oType = m_oThis.GetType();
                object oRetVal = oType.InvokeMember("EndSmoothMagnitude", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// Continuity is an int here, not an enum, so any meaning given to particular numbers lies
        /// with the live object.
        /// </summary>
        public virtual int StartSmoothContinuity
        {
            get
            {
                Type oType = m_oThis.GetType();
                object oRetVal = oType.InvokeMember("StartSmoothContinuity", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new Object[] { });
                return (int)oRetVal;
            }

            set
            {
                Type oType = m_oThis.GetType();
                object oRetVal = oType.InvokeMember("StartSmoothContinuity", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        public virtual int EndSmoothContinuity
        {
            get
            {
                Type oType = m_oThis.GetType();
                object oRetVal = oType.InvokeMember("EndSmoothContinuity", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new Object[] { });
                return (int)oRetVal;
            }

            set
            {
                Type oType = m_oThis.GetType();
                object oRetVal = oType.InvokeMember("EndSmoothContinuity", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        public virtual bool Periodic
        {
            get
            {
                Type oType = m_oThis.GetType();
                object oRetVal = oType.InvokeMember("Periodic", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new Object[] { });
                return (bool)oRetVal;
            }

            set
            {
                Type oType = m_oThis.GetType();
                object oRetVal = oType.InvokeMember("Periodic", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// Gives direct access to the wrapped object. Setting it redirects every later forwarded
        /// call, because each member reads m_oThis afresh, and it also changes how == compares this
        /// wrapper with others.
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
        /// The out parameters are set to null first because C# requires them to be assigned before
        /// the array initializer reads them. AppName goes by value into slot 0, while the modifier
        /// marks slots 1 and 2 as by-reference, so after the call the callee's outputs are in
        /// oRetVal[1] and oRetVal[2] and are copied out.
        /// </summary>
        public virtual void GetXData(string AppName, out object XDataType, out object XDataValue)
        {
            XDataType = null;
            XDataValue = null;
            Type oType = m_oThis.GetType();
            Object[] oRetVal = { AppName, XDataType, XDataValue };
            System.Reflection.ParameterModifier oParams = new System.Reflection.ParameterModifier(3);
            oParams[1] = true;
            oParams[2] = true;
            System.Reflection.ParameterModifier[] oParamsMod = { oParams };
            // The full InvokeMember overload is used only to pass the modifier array, which holds
            // one ParameterModifier covering the whole argument list; the null binder selects the
            // default binder and the last null means no named parameters.
            oType.InvokeMember("GetXData", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oRetVal, oParamsMod, System.Globalization.CultureInfo.CurrentCulture, null);
            XDataType = oRetVal[1];
            XDataValue = oRetVal[2];
        }

        /// <summary>
        /// Both values are passed by value with no modifiers, so unlike GetXData nothing is read
        /// back from the array.
        /// </summary>
        public virtual void SetXData(object XDataType, object XDataValue)
        {
            Type oType = m_oThis.GetType();
            Object[] oRetVal = { XDataType,XDataValue };
            oType.InvokeMember("SetXData", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oRetVal);
        }

        /// <summary>
        /// Delete and Erase take no arguments and send only their own name; m_oThis is kept
        /// afterwards, so any later call still goes to the same object.
        /// </summary>
        public virtual void Delete()
        {
            Type oType = m_oThis.GetType();
            Object[] oRetVal = { };
            oType.InvokeMember("Delete", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oRetVal);
        }

        /// <summary>
        /// oSubObj is the same reference as m_oThis; the result is wrapped in a new AcadDictionary
        /// on every call.
        /// </summary>
        public virtual Mirilix.Interop.acad.AcadDictionary GetExtensionDictionary()
        {
            Type oType = m_oThis.GetType();
            Object[] oRetVal = { };
            object oSubObj = m_oThis;
            object oRet = oType.InvokeMember("GetExtensionDictionary", System.Reflection.BindingFlags.InvokeMethod, null, oSubObj, oRetVal);
            return new Mirilix.Interop.acad.AcadDictionary(oRet);
        }

        public virtual void Erase()
        {
            Type oType = m_oThis.GetType();
            Object[] oRetVal = { };
            oType.InvokeMember("Erase", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oRetVal);
        }

        /// <summary>
        /// Arguments are boxed in their declared order and the result is returned raw as object,
        /// not wrapped; ArrayRectangular, Copy, Mirror, Mirror3D and IntersectWith follow the same
        /// pattern.
        /// </summary>
        public virtual object ArrayPolar(int NumberOfObjects, double AngleToFill, object CenterPoint)
        {
            Type oType = m_oThis.GetType();
            object[] oArgs = { NumberOfObjects, AngleToFill, CenterPoint };
            object oRet;
            oRet = oType.InvokeMember("ArrayPolar", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oArgs);
            return oRet;
        }

        /// <summary>
        /// The six values go in the order rows, columns, levels and then the three distances; the
        /// live method receives them by position, so reordering this array changes what each value
        /// means.
        /// </summary>
        public virtual object ArrayRectangular(int NumberOfRows, int NumberOfColumns, int NumberOfLevels, double DistBetweenRows, double DistBetweenCols, double DistBetweenLevels)
        {
            Type oType = m_oThis.GetType();
            object[] oArgs = { NumberOfRows, NumberOfColumns, NumberOfLevels, DistBetweenRows, DistBetweenCols, DistBetweenLevels };
            object oRet;
            oRet = oType.InvokeMember("ArrayRectangular", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oArgs);
            return oRet;
        }

        /// <summary>
        /// The flag is boxed and sent alone; the method has no result to read back.
        /// </summary>
        public virtual void Highlight( bool HighlightFlag)
        {
            Type oType = m_oThis.GetType();
            Object[] oRetVal = { HighlightFlag };
            oType.InvokeMember("Highlight", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oRetVal);
        }

        public virtual object Copy()
        {
            Type oType = m_oThis.GetType();
            Object[] oRetVal = { };
            object oRet;
            oRet = oType.InvokeMember("Copy", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oRetVal);
            return oRet;
        }

        /// <summary>
        /// Points are typed object so callers can supply whatever point form the live object
        /// accepts; nothing is checked or converted here.
        /// </summary>
        public virtual void Move( object FromPoint, object ToPoint)
        {
            Type oType = m_oThis.GetType();
            Object[] oRetVal = { FromPoint, ToPoint };
            oType.InvokeMember("Move", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oRetVal);
        }

        public virtual void Rotate( object BasePoint, double RotationAngle)
        {
            Type oType = m_oThis.GetType();
            Object[] oRetVal = { BasePoint, RotationAngle };
            oType.InvokeMember("Rotate", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oRetVal);
        }

        /// <summary>
        /// Two points and an angle are sent in declared order, the same positional rule as Rotate,
        /// with one more point.
        /// </summary>
        public virtual void Rotate3D( object Point1, object Point2, double RotationAngle)
        {
            Type oType = m_oThis.GetType();
            Object[] oRetVal = { Point1, Point2, RotationAngle };
            oType.InvokeMember("Rotate3D", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oRetVal);
        }

        public virtual object Mirror( object Point1, object Point2)
        {
            Type oType = m_oThis.GetType();
            object[] oArgs = { Point1, Point2 };
            object oRet;
            oRet = oType.InvokeMember("Mirror", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oArgs);
            return oRet;
        }

        public virtual object Mirror3D( object Point1, object Point2, object point3)
        {
            Type oType = m_oThis.GetType();
            object[] oArgs = { Point1, Point2, point3 };
            object oRet;
            oRet = oType.InvokeMember("Mirror3D", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oArgs);
            return oRet;
        }

        /// <summary>
        /// The base point and factor are forwarded unchanged; a factor of zero or below is not
        /// rejected here.
        /// </summary>
        public virtual void ScaleEntity( object BasePoint, double ScaleFactor)
        {
            Type oType = m_oThis.GetType();
            Object[] oRetVal = { BasePoint, ScaleFactor };
            oType.InvokeMember("ScaleEntity", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oRetVal);
        }

        /// <summary>
        /// The matrix goes through as a single object argument, unchanged.
        /// </summary>
        public virtual void TransformBy( object TransformationMatrix)
        {
            Type oType = m_oThis.GetType();
            Object[] oRetVal = { TransformationMatrix };
            oType.InvokeMember("TransformBy", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oRetVal);
        }

        public virtual void Update()
        {
            Type oType = m_oThis.GetType();
            Object[] oRetVal = { };
            oType.InvokeMember("Update", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oRetVal);
        }

        /// <summary>
        /// Uses the same by-reference scheme as GetXData, but here both slots, 0 and 1, are outputs
        /// and there is no input argument, so ParameterModifier(2) has to match the two-element
        /// array.
        /// </summary>
        public virtual void GetBoundingBox(out object MinPoint, out object MaxPoint)
        {
            MinPoint = null;
            MaxPoint = null;
            Type oType = m_oThis.GetType();
            Object[] oRetVal = { MinPoint, MaxPoint };
            System.Reflection.ParameterModifier oParams = new System.Reflection.ParameterModifier(2);
            oParams[0] = true;
            oParams[1] = true;
            System.Reflection.ParameterModifier[] oParamsMod = { oParams };
            oType.InvokeMember("GetBoundingBox", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oRetVal, oParamsMod, System.Globalization.CultureInfo.CurrentCulture, null);
            MinPoint = oRetVal[0];
            MaxPoint = oRetVal[1];
        }

        /// <summary>
        /// option is boxed as the managed enum and passed after IntersectObject; the result comes
        /// back raw.
        /// </summary>
        public virtual object IntersectWith( object IntersectObject, Mirilix.Interop.acad.AcExtendOption option)
        {
            Type oType = m_oThis.GetType();
            object[] oArgs = { IntersectObject, option };
            object oRet;
            oRet = oType.InvokeMember("IntersectWith", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oArgs);
            return oRet;
        }

        /// <summary>
        /// Declared virtual rather than override, so it hides the inherited ToString: calls through
        /// an AcadLoftedSurface reference reach the live object, while a call through an
        /// object-typed reference, as in string formatting, runs the inherited version.
        /// </summary>
        public virtual string ToString()
        {
            Type oType = m_oThis.GetType();
            object[] oArgs = { };
            object oRet;
            oRet = oType.InvokeMember("ToString", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oArgs);
            return (string)oRet;
        }

        /// <summary>
        /// Forwarded by name like any other method; the live object's result is returned as it is.
        /// </summary>
        public virtual object GetLifetimeService()
        {
            Type oType = m_oThis.GetType();
            object[] oArgs = { };
            object oRet;
            oRet = oType.InvokeMember("GetLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oArgs);
            return oRet;
        }

        public virtual object InitializeLifetimeService()
        {
            Type oType = m_oThis.GetType();
            object[] oArgs = { };
            object oRet;
            oRet = oType.InvokeMember("InitializeLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oArgs);
            return oRet;
        }

        /// <summary>
        /// The cast requires the live object to return an ObjRef or null; any other type throws
        /// InvalidCastException.
        /// </summary>
        public virtual System.Runtime.Remoting.ObjRef CreateObjRef( System.Type requestedType)
        {
            Type oType = m_oThis.GetType();
            object[] oArgs = { requestedType };
            object oRet;
            oRet = oType.InvokeMember("CreateObjRef", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oArgs);
            return (System.Runtime.Remoting.ObjRef)oRet;
        }

        /// <summary>
        /// Like ToString, this hides the inherited Equals rather than overriding it, so hash-based
        /// collections and other callers using object.Equals get the inherited behaviour; only
        /// direct calls on this type ask the live object.
        /// </summary>
        public virtual bool Equals( object obj)
        {
            Type oType = m_oThis.GetType();
            // Another wrapper is replaced by the handle it holds before obj reaches the live
            // object.
            object[] oArgs = { obj is AcadLoftedSurface ? ((AcadLoftedSurface)obj).MirilixInteropHandle : obj };
            object oRet;
            oRet = oType.InvokeMember("Equals", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oArgs);
            return (bool)oRet;
        }

        /// <summary>
        /// Also hides the inherited GetHashCode; the number comes from the live object and must be
        /// a boxed Int32 to pass the (int) unboxing cast.
        /// </summary>
        public virtual int GetHashCode()
        {
            Type oType = m_oThis.GetType();
            object[] oArgs = { };
            object oRet;
            oRet = oType.InvokeMember("GetHashCode", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oArgs);
            return (int)oRet;
        }

        /// <summary>
        /// Hides object.GetType. Inside this class each m_oThis.GetType() call is made on an
        /// object-typed field, so it still runs object.GetType and returns the runtime type; only
        /// calls on an AcadLoftedSurface reference reach this method, which asks the live object
        /// for its own GetType result.
        /// </summary>
        public virtual System.Type GetType()
        {
            Type oType = m_oThis.GetType();
            object[] oArgs = { };
            object oRet;
            oRet = oType.InvokeMember("GetType", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oArgs);
            return (System.Type)oRet;
        }
    }
}
