/*
 * Exposes a late-bound COM object as a typed .NET class: every property read, property write and
 * method call resolves a member by its name string on the stored handle through Type.InvokeMember.
 * Getters cast or unbox the result, except colour getters, which wrap it in a new AcadAcCmColor;
 * setters pass the value as the sole argument, except colour setters, which pass the colour's own
 * handle. The Modified event goes through a provider created on first use and bound to the handle
 * held then. The equality operators compare handles by reference, while Equals and GetHashCode are
 * answered by the handle itself.
 */
namespace Mirilix.Interop.acad
{
    using System;
    using System.Runtime.InteropServices;
    using System.Reflection;
    using System.Runtime.Remoting;
    using System.Security.Permissions;
    using Mirilix.Interop;
    
    
    #region COCLASS: AcadSectionTypeSettings
    /// <summary>
    /// This class has helper methods to access the COM object AcadSectionTypeSettings.
    /// </summary>
    [Guid("B6EBE4C1-471A-414D-B327-81448DC0C695")]
    [ComSourceInterfacesAttribute(typeof(IAcadObjectEvents))]
    public class AcadSectionTypeSettings : InteropMirilixBase, IAcadSectionTypeSettings2, IAcadSectionTypeSettings, IAcadObjectEvents_Event
    {
        /// <summary>
        /// The wrapped COM object. Every property and method below reaches it only by name through
        /// InvokeMember, so a misspelt member string fails as an exception at run time, never at
        /// compile time. MirilixInteropHandle can replace this reference after construction.
        /// </summary>
        private object m_oThis;
        /// <summary>
        /// Stays null until EventProvider is first read; from then on the same provider instance is
        /// returned, so every Modified handler added or removed through this wrapper goes to that
        /// one provider.
        /// </summary>
        private IAcadObjectEvents_EventProvider m_oEventProvider;

        
        /// <summary>
        /// Provides access to the com events of this object.
        /// </summary>
        public IAcadObjectEvents_EventProvider EventProvider
        {
            // The null check means construction happens once, on the first read from any path,
            // including the add and remove accessors of Modified below; later reads skip
            // construction and hand back the cached provider.
            get
            {
                if (m_oEventProvider == null)
                {
                    // The provider is bound to the handle held at first access. If
                    // MirilixInteropHandle is replaced later, this provider and every handler
                    // already attached to it stay on the earlier object.
                    m_oEventProvider = new IAcadObjectEvents_EventProvider(m_oThis);
                }
                
                return m_oEventProvider;
            }
        }

        /// COM INTERFACE: IAcadObjectEvents
        public event IAcadObjectEvents_ModifiedEventHandler Modified
        {
            // Subscribing reads the EventProvider property rather than the field, so the first
            // subscription is what builds the provider; the handler delegate is forwarded
            // unchanged and this class keeps no handler list of its own.
            add
            {
                EventProvider.Modified += value;
            }
            // Removal also reads EventProvider, so unsubscribing on a wrapper that never
            // subscribed still builds a provider first. Another wrapper around the same handle
            // holds a separate provider instance, so removing a handler there does not reach the
            // provider that received the add.
            remove
            {
                EventProvider.Modified -= value;
            }
        }

        /// <summary>
        /// Builds a fresh wrapper from obj.Value on every conversion, so converting the same
        /// ObjectWrapper twice gives two distinct instances; if Value returns the same reference
        /// both times they still compare equal under the == operator below. A null obj throws
        /// NullReferenceException when Value is read.
        /// </summary>
        public static explicit operator AcadSectionTypeSettings(ObjectWrapper obj)
        {
            return new AcadSectionTypeSettings(obj.Value);
        }

        /// <summary>
        /// Equality is decided by the wrapped handles, not by the wrapper instances. Example: x =
        /// new AcadSectionTypeSettings(h) and y = new AcadSectionTypeSettings(h) are different
        /// objects, yet x == y is true because both handles are the reference h; if y wraps a
        /// second object h2 the result is false, whatever h2 contains.
        /// </summary>
        public static bool operator == (AcadSectionTypeSettings a, AcadSectionTypeSettings b)
        {
            // Catches the same instance on both sides and the case where both operands are null,
            // returning true before any handle is read.
            if (object.ReferenceEquals(a, b) == true)
                return true;
            
            // Each side is cast to object so the null test is a plain reference comparison;
            // comparing AcadSectionTypeSettings operands directly would call this operator again
            // and recurse without end. Exactly one null operand gives false.
            if ((((object)a) == null) || (((object)b) == null))
                return false;
            
            // MirilixInteropHandle is typed object, so this == is reference identity of the two
            // handles. A wrapper whose handle was replaced through the MirilixInteropHandle setter
            // compares by its current handle, and two wrappers both holding null handles compare
            // equal.
            return a.MirilixInteropHandle == b.MirilixInteropHandle;
        }

        /// <summary>
        /// Defined as the negation of == so the two operators cannot disagree, including for null
        /// operands.
        /// </summary>
        public static bool operator != (AcadSectionTypeSettings a, AcadSectionTypeSettings b)
        {
            return !(a == b);
        }

        /// <summary>
        /// Hands the handle to the base constructor and also keeps it in m_oThis, which every
        /// member below dereferences. Nothing here checks for null, so a null handle fails only
        /// later, as a NullReferenceException from m_oThis.GetType() in the first member used.
        /// </summary>
        public AcadSectionTypeSettings(object acadObjectHandle) : 
                base(acadObjectHandle)
        {
            m_oThis = acadObjectHandle;
        }

        /// COM Interface member proxy
        public virtual AcSectionGeneration GenerationOptions
        {
            // Each read makes a new late-bound call and nothing is cached, so two reads can differ
            // if the COM object changed in between. The cast is an unboxing conversion: a result
            // whose boxed type does not match throws InvalidCastException rather than being
            // converted.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("GenerationOptions", BindingFlags.GetProperty, null, m_oThis, null);
                return (AcSectionGeneration)(o);
            }
            // All setters share this shape: oType is the runtime type of the current handle;
            // pType, pName, pLookUp and pobjWhom are plain aliases for that type, the member name,
            // the binding flag and the target; p is a one-element argument array holding the new
            // value. BindingFlags.SetProperty makes InvokeMember assign the named member, and no
            // local validation happens, so range and type checks are left to the COM member.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "GenerationOptions";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                Object[] p = new Object[] {value};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual object SourceObjects
        {
            // Returns the raw result with no cast or wrapping, so callers receive exactly what the
            // late-bound call produced, including null, and must inspect or cast it themselves.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("SourceObjects", BindingFlags.GetProperty, null, m_oThis, null);
                return  (o);
            }
            // The value is forwarded as given. Unlike the colour setters, nothing is unwrapped:
            // passing one of the wrapper classes here sends the wrapper object itself, not its
            // MirilixInteropHandle.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "SourceObjects";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                Object[] p = new Object[] {value};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual object DestinationBlock
        {
            // Same raw pass-through as SourceObjects: the object returned by the late-bound read
            // is handed back untouched and no wrapper type is built around it.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("DestinationBlock", BindingFlags.GetProperty, null, m_oThis, null);
                return  (o);
            }
            // Forwards value directly in the one-element argument array; a null value is sent as a
            // null argument rather than being rejected here.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "DestinationBlock";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                Object[] p = new Object[] {value};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual string DestinationFile
        {
            // (string) is a reference conversion, so a null result comes back as null and any
            // non-string result throws InvalidCastException instead of being turned into text.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("DestinationFile", BindingFlags.GetProperty, null, m_oThis, null);
                return (string)(o);
            }
            // The string is passed unchanged; empty and null strings are neither told apart nor
            // trimmed here, so whatever meaning they carry is decided by the COM member.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "DestinationFile";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                Object[] p = new Object[] {value};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual AcadAcCmColor IntersectionBoundaryColor
        {
            // Every read wraps the returned object in a brand-new AcadAcCmColor, so two reads
            // never yield the same wrapper instance even when the underlying colour object is the
            // same; reading once and reusing the wrapper also saves a late-bound call.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("IntersectionBoundaryColor", BindingFlags.GetProperty, null, m_oThis, null);
                return new AcadAcCmColor((object)o);
            }
            // The colour is reduced to its handle before the call, so the COM member receives the
            // object that AcadAcCmColor wraps, never the wrapper; a value read from the getter
            // above can therefore be written straight back.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "IntersectionBoundaryColor";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                // Reading MirilixInteropHandle on a null value throws NullReferenceException here,
                // so assigning null never reaches the COM member.
                Object[] p = new Object[] {value.MirilixInteropHandle};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual string IntersectionBoundaryLayer
        {
            // Returns the boundary layer name as the COM call reports it; a null result passes
            // through the reference cast unchanged.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("IntersectionBoundaryLayer", BindingFlags.GetProperty, null, m_oThis, null);
                return (string)(o);
            }
            // No check is made that the named layer exists; the name goes out as given, and any
            // failure inside the COM member surfaces as an exception from InvokeMember.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "IntersectionBoundaryLayer";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                Object[] p = new Object[] {value};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual string IntersectionBoundaryLinetype
        {
            // Only the boundary linetype name travels here; its scale is a separate double
            // property with its own round trip, so reading one never refreshes the other.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("IntersectionBoundaryLinetype", BindingFlags.GetProperty, null, m_oThis, null);
                return (string)(o);
            }
            // The name is sent verbatim with no case folding or trimming, so " A" and "A" are
            // different arguments as far as this wrapper is concerned.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "IntersectionBoundaryLinetype";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                Object[] p = new Object[] {value};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual double IntersectionBoundaryLinetypeScale
        {
            // The result is unboxed, so it must come back boxed as a double: a boxed 1.0 yields
            // 1.0, while a boxed float or int of the same value throws InvalidCastException
            // because unboxing does not widen.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("IntersectionBoundaryLinetypeScale", BindingFlags.GetProperty, null, m_oThis, null);
                return (double)(o);
            }
            // Setting 2.5 boxes it into p as { 2.5 } and sends it as the sole argument; no sign or
            // zero check is made, so 0 or a negative scale reaches the COM member as given.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "IntersectionBoundaryLinetypeScale";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                Object[] p = new Object[] {value};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual string IntersectionBoundaryPlotStyleName
        {
            // Same string read as the layer and linetype getters; the cast neither converts nor
            // trims, so the text returned is exactly what the COM call produced.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("IntersectionBoundaryPlotStyleName", BindingFlags.GetProperty, null, m_oThis, null);
                return (string)(o);
            }
            // Like every setter here it performs one late-bound assignment per call, so setting
            // several boundary properties in a row costs one InvokeMember round trip each, in the
            // order the caller writes them.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "IntersectionBoundaryPlotStyleName";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                Object[] p = new Object[] {value};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual ACAD_LWEIGHT IntersectionBoundaryLineweight
        {
            // Whatever value comes back is taken as the ACAD_LWEIGHT result directly by the
            // unboxing cast, without being checked against any list of allowed values in this
            // wrapper.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("IntersectionBoundaryLineweight", BindingFlags.GetProperty, null, m_oThis, null);
                return (ACAD_LWEIGHT)(o);
            }
            // The value is boxed and sent as is; an arbitrary integer cast to ACAD_LWEIGHT before
            // assigning still passes through here untouched, leaving validation to the COM member.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "IntersectionBoundaryLineweight";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                Object[] p = new Object[] {value};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual bool IntersectionBoundaryDivisionLines
        {
            // Unboxed to bool; a result that arrives boxed as another type, such as an integer,
            // throws InvalidCastException instead of being read as true or false.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("IntersectionBoundaryDivisionLines", BindingFlags.GetProperty, null, m_oThis, null);
                return (bool)(o);
            }
            // Writes only this flag; IntersectionBoundaryVisible further down is a separate member
            // with its own name string, and neither setter changes the other.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "IntersectionBoundaryDivisionLines";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                Object[] p = new Object[] {value};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual bool IntersectionFillVisible
        {
            // Reads the flag fresh from the COM object on every access, so a change made elsewhere
            // shows up on the next read without any refresh call on this wrapper.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("IntersectionFillVisible", BindingFlags.GetProperty, null, m_oThis, null);
                return (bool)(o);
            }
            // Writes only the visibility flag; the pattern, colour and other fill members are not
            // touched by this setter and keep whatever their own setters last sent.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "IntersectionFillVisible";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                Object[] p = new Object[] {value};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual AcPatternType IntersectionFillHatchPatternType
        {
            // The pattern type is unboxed from the late-bound result; a result boxed as a
            // different type throws InvalidCastException instead of being mapped.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("IntersectionFillHatchPatternType", BindingFlags.GetProperty, null, m_oThis, null);
                return (AcPatternType)(o);
            }
            // The pattern type and the pattern name below are written by separate calls, each its
            // own InvokeMember round trip; this wrapper does not group them, so the COM object
            // receives them one at a time in the order the caller assigns them.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "IntersectionFillHatchPatternType";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                Object[] p = new Object[] {value};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual string IntersectionFillHatchPatternName
        {
            // Returns the pattern name as reported, with null kept as null; it is read
            // independently of the pattern type above.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("IntersectionFillHatchPatternName", BindingFlags.GetProperty, null, m_oThis, null);
                return (string)(o);
            }
            // The name is forwarded without being checked against
            // IntersectionFillHatchPatternType; if the two have to match, the caller must set
            // both.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "IntersectionFillHatchPatternName";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                Object[] p = new Object[] {value};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual double IntersectionFillHatchAngle
        {
            // The angle is returned exactly as the COM member reports it; no unit conversion or
            // reduction into a range happens in this wrapper.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("IntersectionFillHatchAngle", BindingFlags.GetProperty, null, m_oThis, null);
                return (double)(o);
            }
            // Setting 7.0 sends { 7.0 } unchanged; negative or very large angles are not reduced
            // into any range here.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "IntersectionFillHatchAngle";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                Object[] p = new Object[] {value};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual double IntersectionFillHatchScale
        {
            // Unboxed as a double with the same exact-type rule as the other double getters, so a
            // boxed integer result throws rather than converting.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("IntersectionFillHatchScale", BindingFlags.GetProperty, null, m_oThis, null);
                return (double)(o);
            }
            // Setting 0.25 sends { 0.25 }; the value is not combined with the spacing, the
            // linetype scale or any other setting by this wrapper, each double member being
            // written on its own.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "IntersectionFillHatchScale";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                Object[] p = new Object[] {value};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual double IntersectionFillHatchSpacing
        {
            // Same unboxing rule as the other double getters: a result boxed as double is returned
            // as is, anything else throws InvalidCastException.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("IntersectionFillHatchSpacing", BindingFlags.GetProperty, null, m_oThis, null);
                return (double)(o);
            }
            // No relation to IntersectionFillHatchScale is enforced here; both are written by
            // independent late-bound assignments.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "IntersectionFillHatchSpacing";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                Object[] p = new Object[] {value};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual AcadAcCmColor IntersectionFillColor
        {
            // Returns a fresh AcadAcCmColor around the fill colour handle; the wrapper is not
            // stored in this class, so reading IntersectionFillColor twice gives two separate
            // wrapper objects.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("IntersectionFillColor", BindingFlags.GetProperty, null, m_oThis, null);
                return new AcadAcCmColor((object)o);
            }
            // Accepts any AcadAcCmColor, including one read from another colour property such as
            // IntersectionBoundaryColor; only its handle is sent to this member.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "IntersectionFillColor";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                // value.MirilixInteropHandle is read while building p, so a null colour throws
                // NullReferenceException at this point and the COM member is never called.
                Object[] p = new Object[] {value.MirilixInteropHandle};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual string IntersectionFillLayer
        {
            // Reads the fill layer name independently of the boundary layer above; the two are
            // separate members with separate name strings.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("IntersectionFillLayer", BindingFlags.GetProperty, null, m_oThis, null);
                return (string)(o);
            }
            // The layer name is passed through as given; an empty string is forwarded like any
            // other text.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "IntersectionFillLayer";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                Object[] p = new Object[] {value};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual string IntersectionFillLinetype
        {
            // Returns the fill linetype name; a non-string result throws InvalidCastException at
            // the cast.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("IntersectionFillLinetype", BindingFlags.GetProperty, null, m_oThis, null);
                return (string)(o);
            }
            // One late-bound assignment of the name only; the fill linetype scale is not touched.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "IntersectionFillLinetype";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                Object[] p = new Object[] {value};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual double IntersectionFillLinetypeScale
        {
            // Example: a boxed 1.5 returns 1.5, while a result marshalled as a boxed float 1.5f
            // throws InvalidCastException because unboxing does not widen.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("IntersectionFillLinetypeScale", BindingFlags.GetProperty, null, m_oThis, null);
                return (double)(o);
            }
            // The scale is forwarded unchanged; zero and negative values are not filtered out in
            // this wrapper.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "IntersectionFillLinetypeScale";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                Object[] p = new Object[] {value};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual string IntersectionFillPlotStyleName
        {
            // Returns the fill plot style name as text, with null passing through the reference
            // cast.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("IntersectionFillPlotStyleName", BindingFlags.GetProperty, null, m_oThis, null);
                return (string)(o);
            }
            // The name is written on its own; no other fill member is set by this call.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "IntersectionFillPlotStyleName";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                Object[] p = new Object[] {value};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual ACAD_LWEIGHT IntersectionFillLineweight
        {
            // Unboxes the fill lineweight; this value is read separately from
            // IntersectionBoundaryLineweight even though both have the same enum type.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("IntersectionFillLineweight", BindingFlags.GetProperty, null, m_oThis, null);
                return (ACAD_LWEIGHT)(o);
            }
            // The boxed ACAD_LWEIGHT is sent as the single argument with no range check.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "IntersectionFillLineweight";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                Object[] p = new Object[] {value};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual int IntersectionFillFaceTransparency
        {
            // Unboxed to int, so the value must come back boxed as exactly int: a boxed 40 gives
            // 40, while a boxed short or long throws InvalidCastException.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("IntersectionFillFaceTransparency", BindingFlags.GetProperty, null, m_oThis, null);
                return (int)(o);
            }
            // No range check: any int, including negative values, is boxed into p and handed to
            // the COM member, which alone decides what it accepts.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "IntersectionFillFaceTransparency";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                Object[] p = new Object[] {value};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual bool BackgroundLinesVisible
        {
            // Reads the background line visibility flag; like each member in this group it has its
            // own name string, so a misspelt name fails only the property that uses it.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("BackgroundLinesVisible", BindingFlags.GetProperty, null, m_oThis, null);
                return (bool)(o);
            }
            // Writes only the visibility flag; the colour, layer and other background settings are
            // left to their own setters.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "BackgroundLinesVisible";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                Object[] p = new Object[] {value};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual bool BackgroundLinesHiddenLine
        {
            // A separate boolean from BackgroundLinesVisible; this wrapper does not make either
            // depend on the other, both being independent late-bound reads.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("BackgroundLinesHiddenLine", BindingFlags.GetProperty, null, m_oThis, null);
                return (bool)(o);
            }
            // The bool is boxed and forwarded; nothing here checks BackgroundLinesVisible first.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "BackgroundLinesHiddenLine";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                Object[] p = new Object[] {value};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual AcadAcCmColor BackgroundLinesColor
        {
            // Builds a new AcadAcCmColor around the background colour handle on every read, so
            // wrapper identity is never shared between reads.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("BackgroundLinesColor", BindingFlags.GetProperty, null, m_oThis, null);
                return new AcadAcCmColor((object)o);
            }
            // As with the other colour setters, only the handle inside the AcadAcCmColor reaches
            // the COM member.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "BackgroundLinesColor";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                // A null colour throws NullReferenceException while p is being built, before
                // InvokeMember runs.
                Object[] p = new Object[] {value.MirilixInteropHandle};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual string BackgroundLinesLayer
        {
            // Returns the background layer name unchanged, null included.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("BackgroundLinesLayer", BindingFlags.GetProperty, null, m_oThis, null);
                return (string)(o);
            }
            // Sends the layer name verbatim, without trimming or case changes.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "BackgroundLinesLayer";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                Object[] p = new Object[] {value};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual string BackgroundLinesLinetype
        {
            // Reads the background linetype name; its scale is a separate member with its own
            // call.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("BackgroundLinesLinetype", BindingFlags.GetProperty, null, m_oThis, null);
                return (string)(o);
            }
            // The name alone is written; the background linetype scale is not changed by this
            // setter.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "BackgroundLinesLinetype";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                Object[] p = new Object[] {value};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual double BackgroundLinesLinetypeScale
        {
            // Exact-type unboxing: only a boxed double result returns normally.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("BackgroundLinesLinetypeScale", BindingFlags.GetProperty, null, m_oThis, null);
                return (double)(o);
            }
            // Setting 0.5 sends { 0.5 } as given; no bounds are applied here.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "BackgroundLinesLinetypeScale";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                Object[] p = new Object[] {value};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual string BackgroundLinesPlotStyleName
        {
            // Returns the background plot style name; a non-string result throws
            // InvalidCastException.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("BackgroundLinesPlotStyleName", BindingFlags.GetProperty, null, m_oThis, null);
                return (string)(o);
            }
            // Forwards the name in a one-element argument array, with null sent as a null
            // argument.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "BackgroundLinesPlotStyleName";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                Object[] p = new Object[] {value};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual ACAD_LWEIGHT BackgroundLinesLineweight
        {
            // The background lineweight is unboxed directly, with no mapping step between the COM
            // value and ACAD_LWEIGHT.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("BackgroundLinesLineweight", BindingFlags.GetProperty, null, m_oThis, null);
                return (ACAD_LWEIGHT)(o);
            }
            // Any ACAD_LWEIGHT value, named or not, is forwarded unchecked.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "BackgroundLinesLineweight";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                Object[] p = new Object[] {value};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual bool ForegroundLinesVisible
        {
            // Reads the foreground line visibility flag fresh on each access; nothing is cached in
            // this wrapper.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("ForegroundLinesVisible", BindingFlags.GetProperty, null, m_oThis, null);
                return (bool)(o);
            }
            // Writes the flag alone; the foreground transparency, colour and line settings are
            // untouched.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "ForegroundLinesVisible";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                Object[] p = new Object[] {value};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual bool ForegroundLinesHiddenLine
        {
            // Independent of ForegroundLinesVisible; each is its own late-bound read by name.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("ForegroundLinesHiddenLine", BindingFlags.GetProperty, null, m_oThis, null);
                return (bool)(o);
            }
            // The flag is boxed as bool and sent without consulting any other foreground member.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "ForegroundLinesHiddenLine";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                Object[] p = new Object[] {value};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual AcadAcCmColor ForegroundLinesColor
        {
            // Each read returns a new AcadAcCmColor around the foreground colour handle, so
            // compare results by their handles rather than by wrapper reference.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("ForegroundLinesColor", BindingFlags.GetProperty, null, m_oThis, null);
                return new AcadAcCmColor((object)o);
            }
            // The wrapper is unwrapped to its handle before the call, matching the form the getter
            // receives from the COM side.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "ForegroundLinesColor";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                // Null throws NullReferenceException here, before the COM member is reached.
                Object[] p = new Object[] {value.MirilixInteropHandle};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual string ForegroundLinesLayer
        {
            // Returns the foreground layer name as reported, null included.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("ForegroundLinesLayer", BindingFlags.GetProperty, null, m_oThis, null);
                return (string)(o);
            }
            // The layer name is forwarded verbatim; no existence check is made.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "ForegroundLinesLayer";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                Object[] p = new Object[] {value};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual string ForegroundLinesLinetype
        {
            // Reads only the foreground linetype name, not its scale.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("ForegroundLinesLinetype", BindingFlags.GetProperty, null, m_oThis, null);
                return (string)(o);
            }
            // Writes the linetype name alone in a single late-bound assignment.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "ForegroundLinesLinetype";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                Object[] p = new Object[] {value};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual double ForegroundLinesLinetypeScale
        {
            // Unboxed as a double; a result boxed as any other numeric type throws
            // InvalidCastException.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("ForegroundLinesLinetypeScale", BindingFlags.GetProperty, null, m_oThis, null);
                return (double)(o);
            }
            // Setting 3.0 sends { 3.0 } unchanged, with no bounds applied.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "ForegroundLinesLinetypeScale";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                Object[] p = new Object[] {value};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual string ForegroundLinesPlotStyleName
        {
            // Returns the foreground plot style name; non-string results throw at the cast.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("ForegroundLinesPlotStyleName", BindingFlags.GetProperty, null, m_oThis, null);
                return (string)(o);
            }
            // Sends the name as given, with no trimming or validation.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "ForegroundLinesPlotStyleName";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                Object[] p = new Object[] {value};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual ACAD_LWEIGHT ForegroundLinesLineweight
        {
            // Unboxes the foreground lineweight with no check against allowed values.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("ForegroundLinesLineweight", BindingFlags.GetProperty, null, m_oThis, null);
                return (ACAD_LWEIGHT)(o);
            }
            // The value is forwarded boxed, unchecked.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "ForegroundLinesLineweight";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                Object[] p = new Object[] {value};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual int ForegroundLinesFaceTransparency
        {
            // Face and edge transparency are two separate int members here; this getter reads only
            // the face value, unboxed as exactly int.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("ForegroundLinesFaceTransparency", BindingFlags.GetProperty, null, m_oThis, null);
                return (int)(o);
            }
            // Writes only the face transparency; ForegroundLinesEdgeTransparency below keeps its
            // value, since it is a different member name.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "ForegroundLinesFaceTransparency";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                Object[] p = new Object[] {value};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual int ForegroundLinesEdgeTransparency
        {
            // Reads the edge value on its own round trip; a result boxed as anything but int
            // throws InvalidCastException.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("ForegroundLinesEdgeTransparency", BindingFlags.GetProperty, null, m_oThis, null);
                return (int)(o);
            }
            // Any int goes through unchecked, for example -1 is sent as { -1 }, leaving acceptance
            // to the COM member.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "ForegroundLinesEdgeTransparency";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                Object[] p = new Object[] {value};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual bool CurveTangencyLinesVisible
        {
            // Reads the curve tangency visibility flag, separate from the background and
            // foreground flags above.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("CurveTangencyLinesVisible", BindingFlags.GetProperty, null, m_oThis, null);
                return (bool)(o);
            }
            // Writes only this flag; the other curve tangency settings are untouched.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "CurveTangencyLinesVisible";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                Object[] p = new Object[] {value};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual AcadAcCmColor CurveTangencyLinesColor
        {
            // Returns a new AcadAcCmColor wrapper around the curve tangency colour handle on every
            // read.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("CurveTangencyLinesColor", BindingFlags.GetProperty, null, m_oThis, null);
                return new AcadAcCmColor((object)o);
            }
            // Sends the colour's handle rather than the wrapper, like the other colour setters.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "CurveTangencyLinesColor";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                // Null value throws NullReferenceException here without any COM call.
                Object[] p = new Object[] {value.MirilixInteropHandle};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual string CurveTangencyLinesLayer
        {
            // Returns the curve tangency layer name, null passing through.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("CurveTangencyLinesLayer", BindingFlags.GetProperty, null, m_oThis, null);
                return (string)(o);
            }
            // The name is forwarded verbatim in the argument array.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "CurveTangencyLinesLayer";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                Object[] p = new Object[] {value};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual string CurveTangencyLinesLinetype
        {
            // Reads only the linetype name; the scale is a separate member.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("CurveTangencyLinesLinetype", BindingFlags.GetProperty, null, m_oThis, null);
                return (string)(o);
            }
            // A single late-bound assignment of the linetype name.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "CurveTangencyLinesLinetype";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                Object[] p = new Object[] {value};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual double CurveTangencyLinesLinetypeScale
        {
            // Exact double unboxing, as for every double getter in this class.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("CurveTangencyLinesLinetypeScale", BindingFlags.GetProperty, null, m_oThis, null);
                return (double)(o);
            }
            // The scale is sent unchanged, without bounds or sign checks.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "CurveTangencyLinesLinetypeScale";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                Object[] p = new Object[] {value};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual string CurveTangencyLinesPlotStyleName
        {
            // Returns the plot style name as text; non-string results throw at the cast.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("CurveTangencyLinesPlotStyleName", BindingFlags.GetProperty, null, m_oThis, null);
                return (string)(o);
            }
            // The name is written on its own, with null forwarded as null.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "CurveTangencyLinesPlotStyleName";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                Object[] p = new Object[] {value};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual ACAD_LWEIGHT CurveTangencyLinesLineweight
        {
            // Unboxes the lineweight with no check against allowed values.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("CurveTangencyLinesLineweight", BindingFlags.GetProperty, null, m_oThis, null);
                return (ACAD_LWEIGHT)(o);
            }
            // Forwards the boxed ACAD_LWEIGHT unchecked.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "CurveTangencyLinesLineweight";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                Object[] p = new Object[] {value};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual bool IntersectionBoundaryVisible
        {
            // Declared after the curve tangency members but reads the intersection boundary
            // visibility flag; position in the class plays no part in binding, which goes only by
            // the name string.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("IntersectionBoundaryVisible", BindingFlags.GetProperty, null, m_oThis, null);
                return (bool)(o);
            }
            // Writes the boundary visibility flag only; IntersectionBoundaryDivisionLines and the
            // other boundary members are unaffected.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "IntersectionBoundaryVisible";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                Object[] p = new Object[] {value};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual AcSectionGeneration IAcadSectionTypeSettings_GenerationOptions
        {
            // Unlike GenerationOptions above, this reads a member whose name string carries the
            // IAcadSectionTypeSettings_ prefix verbatim, so the handle must expose a member by
            // exactly that name or InvokeMember throws; the two properties are separate late-bound
            // calls and nothing here links them.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("IAcadSectionTypeSettings_GenerationOptions", BindingFlags.GetProperty, null, m_oThis, null);
                return (AcSectionGeneration)(o);
            }
            // Assigns the prefixed member only; the unprefixed GenerationOptions is not written by
            // this setter.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "IAcadSectionTypeSettings_GenerationOptions";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                Object[] p = new Object[] {value};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual object IAcadSectionTypeSettings_SourceObjects
        {
            // Raw pass-through of the prefixed source objects result, with no cast or wrapping.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("IAcadSectionTypeSettings_SourceObjects", BindingFlags.GetProperty, null, m_oThis, null);
                return  (o);
            }
            // The value, wrapper or not, is forwarded as given; no handle is extracted.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "IAcadSectionTypeSettings_SourceObjects";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                Object[] p = new Object[] {value};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual object IAcadSectionTypeSettings_DestinationBlock
        {
            // Returns the prefixed destination block result untouched, null included.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("IAcadSectionTypeSettings_DestinationBlock", BindingFlags.GetProperty, null, m_oThis, null);
                return  (o);
            }
            // Forwards value unchanged under the prefixed member name.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "IAcadSectionTypeSettings_DestinationBlock";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                Object[] p = new Object[] {value};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual string IAcadSectionTypeSettings_DestinationFile
        {
            // Reference cast to string, so null stays null and other types throw
            // InvalidCastException.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("IAcadSectionTypeSettings_DestinationFile", BindingFlags.GetProperty, null, m_oThis, null);
                return (string)(o);
            }
            // The file name string is sent verbatim; no path checks are made in this wrapper.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "IAcadSectionTypeSettings_DestinationFile";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                Object[] p = new Object[] {value};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual AcadAcCmColor IAcadSectionTypeSettings_IntersectionBoundaryColor
        {
            // Wraps the prefixed boundary colour result in a new AcadAcCmColor on each read.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("IAcadSectionTypeSettings_IntersectionBoundaryColor", BindingFlags.GetProperty, null, m_oThis, null);
                return new AcadAcCmColor((object)o);
            }
            // Only the colour's handle is sent under the prefixed name.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "IAcadSectionTypeSettings_IntersectionBoundaryColor";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                // A null colour throws NullReferenceException while p is built.
                Object[] p = new Object[] {value.MirilixInteropHandle};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual string IAcadSectionTypeSettings_IntersectionBoundaryLayer
        {
            // Reads the prefixed boundary layer name; a rename of the member string here breaks
            // only this property, at run time.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("IAcadSectionTypeSettings_IntersectionBoundaryLayer", BindingFlags.GetProperty, null, m_oThis, null);
                return (string)(o);
            }
            // Sends the layer name unchanged.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "IAcadSectionTypeSettings_IntersectionBoundaryLayer";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                Object[] p = new Object[] {value};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual string IAcadSectionTypeSettings_IntersectionBoundaryLinetype
        {
            // Returns the prefixed boundary linetype name as text.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("IAcadSectionTypeSettings_IntersectionBoundaryLinetype", BindingFlags.GetProperty, null, m_oThis, null);
                return (string)(o);
            }
            // Writes the name under the prefixed member only.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "IAcadSectionTypeSettings_IntersectionBoundaryLinetype";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                Object[] p = new Object[] {value};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual double IAcadSectionTypeSettings_IntersectionBoundaryLinetypeScale
        {
            // Exact double unboxing of the prefixed scale result.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("IAcadSectionTypeSettings_IntersectionBoundaryLinetypeScale", BindingFlags.GetProperty, null, m_oThis, null);
                return (double)(o);
            }
            // The scale is forwarded without bounds checks.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "IAcadSectionTypeSettings_IntersectionBoundaryLinetypeScale";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                Object[] p = new Object[] {value};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual string IAcadSectionTypeSettings_IntersectionBoundaryPlotStyleName
        {
            // Returns the prefixed boundary plot style name, null included.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("IAcadSectionTypeSettings_IntersectionBoundaryPlotStyleName", BindingFlags.GetProperty, null, m_oThis, null);
                return (string)(o);
            }
            // Sends the name as given.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "IAcadSectionTypeSettings_IntersectionBoundaryPlotStyleName";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                Object[] p = new Object[] {value};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual ACAD_LWEIGHT IAcadSectionTypeSettings_IntersectionBoundaryLineweight
        {
            // Unboxes the prefixed boundary lineweight directly.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("IAcadSectionTypeSettings_IntersectionBoundaryLineweight", BindingFlags.GetProperty, null, m_oThis, null);
                return (ACAD_LWEIGHT)(o);
            }
            // Forwards any ACAD_LWEIGHT value unchecked.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "IAcadSectionTypeSettings_IntersectionBoundaryLineweight";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                Object[] p = new Object[] {value};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual bool IAcadSectionTypeSettings_IntersectionBoundaryDivisionLines
        {
            // Unboxes the prefixed division-lines flag; non-bool results throw
            // InvalidCastException.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("IAcadSectionTypeSettings_IntersectionBoundaryDivisionLines", BindingFlags.GetProperty, null, m_oThis, null);
                return (bool)(o);
            }
            // Writes the prefixed flag alone.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "IAcadSectionTypeSettings_IntersectionBoundaryDivisionLines";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                Object[] p = new Object[] {value};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual bool IAcadSectionTypeSettings_IntersectionFillVisible
        {
            // Reads the prefixed fill visibility flag on its own call.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("IAcadSectionTypeSettings_IntersectionFillVisible", BindingFlags.GetProperty, null, m_oThis, null);
                return (bool)(o);
            }
            // Writes only the prefixed fill visibility flag.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "IAcadSectionTypeSettings_IntersectionFillVisible";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                Object[] p = new Object[] {value};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual AcPatternType IAcadSectionTypeSettings_IntersectionFillHatchPatternType
        {
            // Unboxes the prefixed pattern type result.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("IAcadSectionTypeSettings_IntersectionFillHatchPatternType", BindingFlags.GetProperty, null, m_oThis, null);
                return (AcPatternType)(o);
            }
            // Written separately from the prefixed pattern name; the order of the two assignments
            // is the caller's.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "IAcadSectionTypeSettings_IntersectionFillHatchPatternType";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                Object[] p = new Object[] {value};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual string IAcadSectionTypeSettings_IntersectionFillHatchPatternName
        {
            // Returns the prefixed pattern name as text.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("IAcadSectionTypeSettings_IntersectionFillHatchPatternName", BindingFlags.GetProperty, null, m_oThis, null);
                return (string)(o);
            }
            // The name is not checked against the prefixed pattern type.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "IAcadSectionTypeSettings_IntersectionFillHatchPatternName";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                Object[] p = new Object[] {value};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual double IAcadSectionTypeSettings_IntersectionFillHatchAngle
        {
            // Returns the prefixed angle unchanged, with no unit conversion.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("IAcadSectionTypeSettings_IntersectionFillHatchAngle", BindingFlags.GetProperty, null, m_oThis, null);
                return (double)(o);
            }
            // The angle is sent as given, not reduced into a range.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "IAcadSectionTypeSettings_IntersectionFillHatchAngle";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                Object[] p = new Object[] {value};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual double IAcadSectionTypeSettings_IntersectionFillHatchScale
        {
            // Exact double unboxing of the prefixed hatch scale.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("IAcadSectionTypeSettings_IntersectionFillHatchScale", BindingFlags.GetProperty, null, m_oThis, null);
                return (double)(o);
            }
            // The scale goes out unchanged in a one-element array.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "IAcadSectionTypeSettings_IntersectionFillHatchScale";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                Object[] p = new Object[] {value};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual double IAcadSectionTypeSettings_IntersectionFillHatchSpacing
        {
            // Reads the prefixed spacing; a non-double boxed result throws.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("IAcadSectionTypeSettings_IntersectionFillHatchSpacing", BindingFlags.GetProperty, null, m_oThis, null);
                return (double)(o);
            }
            // No relation to the prefixed hatch scale is enforced.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "IAcadSectionTypeSettings_IntersectionFillHatchSpacing";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                Object[] p = new Object[] {value};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual AcadAcCmColor IAcadSectionTypeSettings_IntersectionFillColor
        {
            // Builds a new AcadAcCmColor around the prefixed fill colour handle each read.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("IAcadSectionTypeSettings_IntersectionFillColor", BindingFlags.GetProperty, null, m_oThis, null);
                return new AcadAcCmColor((object)o);
            }
            // Sends the handle held by the AcadAcCmColor, not the wrapper.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "IAcadSectionTypeSettings_IntersectionFillColor";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                // Null throws NullReferenceException here, before the COM call.
                Object[] p = new Object[] {value.MirilixInteropHandle};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual string IAcadSectionTypeSettings_IntersectionFillLayer
        {
            // Returns the prefixed fill layer name.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("IAcadSectionTypeSettings_IntersectionFillLayer", BindingFlags.GetProperty, null, m_oThis, null);
                return (string)(o);
            }
            // Forwards the name verbatim.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "IAcadSectionTypeSettings_IntersectionFillLayer";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                Object[] p = new Object[] {value};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual string IAcadSectionTypeSettings_IntersectionFillLinetype
        {
            // Reads the prefixed fill linetype name only.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("IAcadSectionTypeSettings_IntersectionFillLinetype", BindingFlags.GetProperty, null, m_oThis, null);
                return (string)(o);
            }
            // Writes the name without touching the prefixed scale.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "IAcadSectionTypeSettings_IntersectionFillLinetype";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                Object[] p = new Object[] {value};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual double IAcadSectionTypeSettings_IntersectionFillLinetypeScale
        {
            // Exact double unboxing, as for the unprefixed scale.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("IAcadSectionTypeSettings_IntersectionFillLinetypeScale", BindingFlags.GetProperty, null, m_oThis, null);
                return (double)(o);
            }
            // Forwards the scale unchanged.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "IAcadSectionTypeSettings_IntersectionFillLinetypeScale";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                Object[] p = new Object[] {value};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual string IAcadSectionTypeSettings_IntersectionFillPlotStyleName
        {
            // Returns the prefixed fill plot style name.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("IAcadSectionTypeSettings_IntersectionFillPlotStyleName", BindingFlags.GetProperty, null, m_oThis, null);
                return (string)(o);
            }
            // Sends the name as given.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "IAcadSectionTypeSettings_IntersectionFillPlotStyleName";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                Object[] p = new Object[] {value};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual ACAD_LWEIGHT IAcadSectionTypeSettings_IntersectionFillLineweight
        {
            // Unboxes the prefixed fill lineweight.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("IAcadSectionTypeSettings_IntersectionFillLineweight", BindingFlags.GetProperty, null, m_oThis, null);
                return (ACAD_LWEIGHT)(o);
            }
            // Forwards the value unchecked.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "IAcadSectionTypeSettings_IntersectionFillLineweight";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                Object[] p = new Object[] {value};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual int IAcadSectionTypeSettings_IntersectionFillFaceTransparency
        {
            // Unboxes the prefixed face transparency as exactly int.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("IAcadSectionTypeSettings_IntersectionFillFaceTransparency", BindingFlags.GetProperty, null, m_oThis, null);
                return (int)(o);
            }
            // Any int, negative included, is forwarded unchecked.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "IAcadSectionTypeSettings_IntersectionFillFaceTransparency";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                Object[] p = new Object[] {value};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual bool IAcadSectionTypeSettings_BackgroundLinesVisible
        {
            // Reads the prefixed background visibility flag.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("IAcadSectionTypeSettings_BackgroundLinesVisible", BindingFlags.GetProperty, null, m_oThis, null);
                return (bool)(o);
            }
            // Writes only that flag.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "IAcadSectionTypeSettings_BackgroundLinesVisible";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                Object[] p = new Object[] {value};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual bool IAcadSectionTypeSettings_BackgroundLinesHiddenLine
        {
            // Independent of the prefixed background visibility flag; each is its own call.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("IAcadSectionTypeSettings_BackgroundLinesHiddenLine", BindingFlags.GetProperty, null, m_oThis, null);
                return (bool)(o);
            }
            // The flag is forwarded boxed as bool.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "IAcadSectionTypeSettings_BackgroundLinesHiddenLine";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                Object[] p = new Object[] {value};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual AcadAcCmColor IAcadSectionTypeSettings_BackgroundLinesColor
        {
            // Each read wraps the prefixed background colour in a fresh AcadAcCmColor.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("IAcadSectionTypeSettings_BackgroundLinesColor", BindingFlags.GetProperty, null, m_oThis, null);
                return new AcadAcCmColor((object)o);
            }
            // Only the handle inside the colour wrapper is sent.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "IAcadSectionTypeSettings_BackgroundLinesColor";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                // Null throws NullReferenceException at this point.
                Object[] p = new Object[] {value.MirilixInteropHandle};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual string IAcadSectionTypeSettings_BackgroundLinesLayer
        {
            // Returns the prefixed background layer name.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("IAcadSectionTypeSettings_BackgroundLinesLayer", BindingFlags.GetProperty, null, m_oThis, null);
                return (string)(o);
            }
            // Forwards the layer name unchanged.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "IAcadSectionTypeSettings_BackgroundLinesLayer";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                Object[] p = new Object[] {value};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual string IAcadSectionTypeSettings_BackgroundLinesLinetype
        {
            // Reads only the prefixed background linetype name.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("IAcadSectionTypeSettings_BackgroundLinesLinetype", BindingFlags.GetProperty, null, m_oThis, null);
                return (string)(o);
            }
            // Writes the name alone.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "IAcadSectionTypeSettings_BackgroundLinesLinetype";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                Object[] p = new Object[] {value};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual double IAcadSectionTypeSettings_BackgroundLinesLinetypeScale
        {
            // Exact double unboxing of the prefixed background scale.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("IAcadSectionTypeSettings_BackgroundLinesLinetypeScale", BindingFlags.GetProperty, null, m_oThis, null);
                return (double)(o);
            }
            // Sends the scale as given.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "IAcadSectionTypeSettings_BackgroundLinesLinetypeScale";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                Object[] p = new Object[] {value};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual string IAcadSectionTypeSettings_BackgroundLinesPlotStyleName
        {
            // Returns the prefixed background plot style name.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("IAcadSectionTypeSettings_BackgroundLinesPlotStyleName", BindingFlags.GetProperty, null, m_oThis, null);
                return (string)(o);
            }
            // Forwards the name unchanged.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "IAcadSectionTypeSettings_BackgroundLinesPlotStyleName";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                Object[] p = new Object[] {value};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual ACAD_LWEIGHT IAcadSectionTypeSettings_BackgroundLinesLineweight
        {
            // Unboxes the prefixed background lineweight.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("IAcadSectionTypeSettings_BackgroundLinesLineweight", BindingFlags.GetProperty, null, m_oThis, null);
                return (ACAD_LWEIGHT)(o);
            }
            // Forwards the value unchecked.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "IAcadSectionTypeSettings_BackgroundLinesLineweight";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                Object[] p = new Object[] {value};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual bool IAcadSectionTypeSettings_ForegroundLinesVisible
        {
            // Reads the prefixed foreground visibility flag.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("IAcadSectionTypeSettings_ForegroundLinesVisible", BindingFlags.GetProperty, null, m_oThis, null);
                return (bool)(o);
            }
            // Writes only that flag.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "IAcadSectionTypeSettings_ForegroundLinesVisible";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                Object[] p = new Object[] {value};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual bool IAcadSectionTypeSettings_ForegroundLinesHiddenLine
        {
            // A separate flag from the prefixed foreground visibility; neither depends on the
            // other here.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("IAcadSectionTypeSettings_ForegroundLinesHiddenLine", BindingFlags.GetProperty, null, m_oThis, null);
                return (bool)(o);
            }
            // Forwards the bool unchanged.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "IAcadSectionTypeSettings_ForegroundLinesHiddenLine";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                Object[] p = new Object[] {value};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual AcadAcCmColor IAcadSectionTypeSettings_ForegroundLinesColor
        {
            // Returns a new AcadAcCmColor wrapper around the prefixed foreground colour.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("IAcadSectionTypeSettings_ForegroundLinesColor", BindingFlags.GetProperty, null, m_oThis, null);
                return new AcadAcCmColor((object)o);
            }
            // Sends the colour's handle only.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "IAcadSectionTypeSettings_ForegroundLinesColor";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                // Null throws NullReferenceException before any COM call.
                Object[] p = new Object[] {value.MirilixInteropHandle};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual string IAcadSectionTypeSettings_ForegroundLinesLayer
        {
            // Returns the prefixed foreground layer name.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("IAcadSectionTypeSettings_ForegroundLinesLayer", BindingFlags.GetProperty, null, m_oThis, null);
                return (string)(o);
            }
            // Forwards the name verbatim.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "IAcadSectionTypeSettings_ForegroundLinesLayer";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                Object[] p = new Object[] {value};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual string IAcadSectionTypeSettings_ForegroundLinesLinetype
        {
            // Reads the prefixed foreground linetype name only.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("IAcadSectionTypeSettings_ForegroundLinesLinetype", BindingFlags.GetProperty, null, m_oThis, null);
                return (string)(o);
            }
            // Writes the name alone.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "IAcadSectionTypeSettings_ForegroundLinesLinetype";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                Object[] p = new Object[] {value};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual double IAcadSectionTypeSettings_ForegroundLinesLinetypeScale
        {
            // Exact double unboxing of the prefixed foreground scale.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("IAcadSectionTypeSettings_ForegroundLinesLinetypeScale", BindingFlags.GetProperty, null, m_oThis, null);
                return (double)(o);
            }
            // Sends the scale unchanged.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "IAcadSectionTypeSettings_ForegroundLinesLinetypeScale";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                Object[] p = new Object[] {value};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual string IAcadSectionTypeSettings_ForegroundLinesPlotStyleName
        {
            // Returns the prefixed foreground plot style name.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("IAcadSectionTypeSettings_ForegroundLinesPlotStyleName", BindingFlags.GetProperty, null, m_oThis, null);
                return (string)(o);
            }
            // Forwards the name as given.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "IAcadSectionTypeSettings_ForegroundLinesPlotStyleName";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                Object[] p = new Object[] {value};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual ACAD_LWEIGHT IAcadSectionTypeSettings_ForegroundLinesLineweight
        {
            // Unboxes the prefixed foreground lineweight.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("IAcadSectionTypeSettings_ForegroundLinesLineweight", BindingFlags.GetProperty, null, m_oThis, null);
                return (ACAD_LWEIGHT)(o);
            }
            // Forwards the value unchecked.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "IAcadSectionTypeSettings_ForegroundLinesLineweight";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                Object[] p = new Object[] {value};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual int IAcadSectionTypeSettings_ForegroundLinesFaceTransparency
        {
            // Reads the prefixed face transparency, unboxed as exactly int.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("IAcadSectionTypeSettings_ForegroundLinesFaceTransparency", BindingFlags.GetProperty, null, m_oThis, null);
                return (int)(o);
            }
            // Writes face transparency only; the prefixed edge value is a different member.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "IAcadSectionTypeSettings_ForegroundLinesFaceTransparency";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                Object[] p = new Object[] {value};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual int IAcadSectionTypeSettings_ForegroundLinesEdgeTransparency
        {
            // Reads the prefixed edge transparency on its own call.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("IAcadSectionTypeSettings_ForegroundLinesEdgeTransparency", BindingFlags.GetProperty, null, m_oThis, null);
                return (int)(o);
            }
            // Any int is sent unchecked.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "IAcadSectionTypeSettings_ForegroundLinesEdgeTransparency";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                Object[] p = new Object[] {value};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual bool IAcadSectionTypeSettings_CurveTangencyLinesVisible
        {
            // Reads the prefixed curve tangency visibility flag.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("IAcadSectionTypeSettings_CurveTangencyLinesVisible", BindingFlags.GetProperty, null, m_oThis, null);
                return (bool)(o);
            }
            // Writes only that flag.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "IAcadSectionTypeSettings_CurveTangencyLinesVisible";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                Object[] p = new Object[] {value};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual AcadAcCmColor IAcadSectionTypeSettings_CurveTangencyLinesColor
        {
            // Wraps the prefixed curve tangency colour in a new AcadAcCmColor each read.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("IAcadSectionTypeSettings_CurveTangencyLinesColor", BindingFlags.GetProperty, null, m_oThis, null);
                return new AcadAcCmColor((object)o);
            }
            // Sends the handle inside the colour wrapper.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "IAcadSectionTypeSettings_CurveTangencyLinesColor";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                // Null throws NullReferenceException here.
                Object[] p = new Object[] {value.MirilixInteropHandle};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual string IAcadSectionTypeSettings_CurveTangencyLinesLayer
        {
            // Returns the prefixed curve tangency layer name.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("IAcadSectionTypeSettings_CurveTangencyLinesLayer", BindingFlags.GetProperty, null, m_oThis, null);
                return (string)(o);
            }
            // Forwards the name verbatim.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "IAcadSectionTypeSettings_CurveTangencyLinesLayer";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                Object[] p = new Object[] {value};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual string IAcadSectionTypeSettings_CurveTangencyLinesLinetype
        {
            // Reads the prefixed curve tangency linetype name only.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("IAcadSectionTypeSettings_CurveTangencyLinesLinetype", BindingFlags.GetProperty, null, m_oThis, null);
                return (string)(o);
            }
            // Writes the name alone.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "IAcadSectionTypeSettings_CurveTangencyLinesLinetype";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                Object[] p = new Object[] {value};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual double IAcadSectionTypeSettings_CurveTangencyLinesLinetypeScale
        {
            // Exact double unboxing of the prefixed curve tangency scale.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("IAcadSectionTypeSettings_CurveTangencyLinesLinetypeScale", BindingFlags.GetProperty, null, m_oThis, null);
                return (double)(o);
            }
            // Sends the scale as given.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "IAcadSectionTypeSettings_CurveTangencyLinesLinetypeScale";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                Object[] p = new Object[] {value};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual string IAcadSectionTypeSettings_CurveTangencyLinesPlotStyleName
        {
            // Returns the prefixed curve tangency plot style name.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("IAcadSectionTypeSettings_CurveTangencyLinesPlotStyleName", BindingFlags.GetProperty, null, m_oThis, null);
                return (string)(o);
            }
            // Forwards the name unchanged.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "IAcadSectionTypeSettings_CurveTangencyLinesPlotStyleName";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                Object[] p = new Object[] {value};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual ACAD_LWEIGHT IAcadSectionTypeSettings_CurveTangencyLinesLineweight
        {
            // Unboxes the prefixed curve tangency lineweight.
            get
            {
                System.Type oType = m_oThis.GetType();
                object o = oType.InvokeMember("IAcadSectionTypeSettings_CurveTangencyLinesLineweight", BindingFlags.GetProperty, null, m_oThis, null);
                return (ACAD_LWEIGHT)(o);
            }
            // Forwards the value unchecked; this is the last of the forwarded settings properties.
            set
            {
                System.Type oType = m_oThis.GetType();
                System.Type pType = oType;
                string pName = "IAcadSectionTypeSettings_CurveTangencyLinesLineweight";
                System.Reflection.BindingFlags pLookUp = BindingFlags.SetProperty;
                object pobjWhom = m_oThis;
                Object[] p = new Object[] {value};
                pType.InvokeMember(pName, pLookUp, null, pobjWhom, p);
            }
        }

        /// COM Interface member proxy
        public virtual object MirilixInteropHandle
        {
            // Returns the same reference held in m_oThis, so calls made on it directly act on the
            // same object this wrapper forwards to; the == operator and the colour setters read
            // this property to get at the handle.
            get
            {
                return m_oThis;
            }
            // Replacing the handle redirects every later property and method call, because each
            // reads m_oThis afresh, and == then compares by the new handle; an event provider
            // already created keeps its earlier handle, and a null value makes every later member
            // throw NullReferenceException.
            set
            {
                m_oThis = value;
            }
        }

        /// COM Interface member proxy
        public virtual string ToString()
        {
            // Forwards ToString by name to the handle with an empty argument array, so the text
            // comes from the wrapped object rather than from this wrapper; a non-string result
            // throws InvalidCastException at the cast.
            System.Type oType = m_oThis.GetType();
            object[] p = new Object[] {};
            object o = oType.InvokeMember("ToString", BindingFlags.InvokeMethod, null, m_oThis, p);
            return (string)(o);
        }

        /// COM Interface member proxy
        public virtual object GetLifetimeService()
        {
            // Invoked by name on the handle with no arguments; the result is returned without a
            // cast, so it may be null.
            System.Type oType = m_oThis.GetType();
            object[] p = new Object[] {};
            object o = oType.InvokeMember("GetLifetimeService", BindingFlags.InvokeMethod, null, m_oThis, p);
            return  (o);
        }

        /// COM Interface member proxy
        public virtual object InitializeLifetimeService()
        {
            // Same pattern as GetLifetimeService: the call acts on the handle's member of that
            // name, and nothing in this wrapper changes.
            System.Type oType = m_oThis.GetType();
            object[] p = new Object[] {};
            object o = oType.InvokeMember("InitializeLifetimeService", BindingFlags.InvokeMethod, null, m_oThis, p);
            return  (o);
        }

        /// COM Interface member proxy
        public virtual System.Runtime.Remoting.ObjRef CreateObjRef(System.Type requestedType)
        {
            // requestedType is placed in the argument array as is, so null is forwarded as a null
            // argument; the result is cast to ObjRef, and any other type throws
            // InvalidCastException.
            System.Type oType = m_oThis.GetType();
            object[] p = new Object[] {requestedType};
            object o = oType.InvokeMember("CreateObjRef", BindingFlags.InvokeMethod, null, m_oThis, p);
            return (System.Runtime.Remoting.ObjRef)(o);
        }

        /// COM Interface member proxy
        public virtual bool Equals(object obj)
        {
            // The verdict comes from the handle's own Equals, unboxed to bool, so it can differ
            // from the == operator, which compares handles by reference. Example: wrappers around
            // two distinct handles give == false even if the first handle's Equals reports true
            // for the second.
            System.Type oType = m_oThis.GetType();
            object[] p = new Object[] {obj is AcadSectionTypeSettings ? ((AcadSectionTypeSettings)obj).MirilixInteropHandle : obj};
            // Another wrapper is replaced by the handle it holds, as in the colour setters.
            object o = oType.InvokeMember("Equals", BindingFlags.InvokeMethod, null, m_oThis, p);
            return (bool)(o);
        }

        /// COM Interface member proxy
        public virtual int GetHashCode()
        {
            // The hash is taken from the handle, so wrappers around the same handle report the
            // same code, in line with Equals, which also defers to the handle; the result must
            // come back boxed as exactly int.
            System.Type oType = m_oThis.GetType();
            object[] p = new Object[] {};
            object o = oType.InvokeMember("GetHashCode", BindingFlags.InvokeMethod, null, m_oThis, p);
            return (int)(o);
        }

        /// COM Interface member proxy
        public virtual System.Type GetType()
        {
            // Returns the Type reported by invoking GetType by name on the handle, not the
            // wrapper's own type; the other members call m_oThis.GetType(), which is
            // Object.GetType on the handle, so this method does not affect their binding.
            System.Type oType = m_oThis.GetType();
            object[] p = new Object[] {};
            object o = oType.InvokeMember("GetType", BindingFlags.InvokeMethod, null, m_oThis, p);
            return (System.Type)(o);
        }
    }
    #endregion
}
