/*
 * Wraps one object, held in m_oThis, in a typed class whose properties and methods look up a
 * member by name on that object at run time with Type.InvokeMember and convert the result to the
 * declared type. Apart from the operators, the constructor, MirilixInteropHandle and the event
 * plumbing, each property and method follows the same path. It takes the type of m_oThis, packs
 * its arguments in order into an object array, and invokes the member named in its string literal.
 * It then casts, wraps or returns the raw result. The Modified event goes instead through an event
 * provider built lazily from m_oThis. Equality by == compares the wrapped objects by reference, so
 * the handle given at construction or later through MirilixInteropHandle decides identity.
 */
namespace Mirilix.Interop.acad
{
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.Remoting;
    
    
    /// <summary>
    /// The Guid attribute fixes the COM class identifier for this type, and ComSourceInterfaces
    /// names IAcadObjectEvents as the outgoing event interface that COM clients can connect to.
    /// Many members come in two forms, a plain name and an IAcadDwfUnderlay_-prefixed name. Each
    /// form forwards to the target member spelled in its own string literal, so the two forms reach
    /// different target members and never call each other inside this class.
    /// </summary>
    [Guid("345C9439-5A05-4B6D-B7B8-83FFD1EB6280")]
    [ComSourceInterfaces(typeof(Mirilix.Interop.acad.IAcadObjectEvents))]
    public class AcadDwfUnderlay : Mirilix.Interop.acad.InteropMirilixBase, IAcadObjectEvents_Event, IAcadDwfUnderlay, IAcadUnderlay, IAcadEntity, IAcadObject
    {
        
        /// <summary>
        /// This is the wrapped object. Every property and method below calls through it, and it is
        /// the value compared by == and returned by MirilixInteropHandle.
        /// </summary>
        private object m_oThis;
        
        /// <summary>
        /// Cached provider for the Modified event. It stays null until EventProvider is first read,
        /// and this class never resets it afterwards.
        /// </summary>
        private Mirilix.Interop.acad.IAcadObjectEvents_EventProvider m_oEventProvider;
        
        /// <summary>
        /// Creates the provider on first access and hands back that same instance on every later
        /// read, so each subscribe and unsubscribe through Modified reaches one provider.
        /// </summary>
        public Mirilix.Interop.acad.IAcadObjectEvents_EventProvider EventProvider
        {
            get
            {
                if ((this.m_oEventProvider == null))
                {
                    // The provider is bound to whatever m_oThis holds at this moment. Setting
                    // MirilixInteropHandle afterwards does not rebind an existing provider.
                    this.m_oEventProvider = new Mirilix.Interop.acad.IAcadObjectEvents_EventProvider(m_oThis);
                }
                return this.m_oEventProvider;
            }
        }
        
        /// <summary>
        /// Adding or removing a handler is passed straight to the provider's own Modified event, so
        /// the handler list lives in the provider and not in a field of this class.
        /// </summary>
        public event Mirilix.Interop.acad.IAcadObjectEvents_ModifiedEventHandler Modified
        {
            add
            {
                // If nothing has read EventProvider yet, this first subscription is what creates
                // the provider.
                EventProvider.Modified += value;
            }
            remove
            {
                // Unsubscribing also goes through the EventProvider getter, so removing a handler
                // before any was added still creates a provider bound to the current m_oThis.
                EventProvider.Modified -= value;
            }
        }
        
        /// <summary>
        /// Builds a new wrapper around obj.Value each time the cast is used, so two casts of the
        /// same ObjectWrapper give two distinct instances. Those instances still compare equal
        /// under == because they hold the same handle. A null obj throws NullReferenceException
        /// when Value is read.
        /// </summary>
        public static explicit operator Mirilix.Interop.acad.AcadDwfUnderlay(Mirilix.Interop.acad.ObjectWrapper obj)
        {
            return new Mirilix.Interop.acad.AcadDwfUnderlay(obj.Value);
        }
        
        /// <summary>
        /// Equality here means the two wrappers hold the same wrapped object. It does not compare
        /// the wrapper instances themselves, and it does not ask the target's own Equals.
        /// </summary>
        public static bool operator ==(Mirilix.Interop.acad.AcadDwfUnderlay a, Mirilix.Interop.acad.AcadDwfUnderlay b)
        {
            // The same reference on both sides, including both null, returns true at once without
            // reading either handle.
            if ((object.ReferenceEquals(a, b) == false))
            {
                // Casting to object makes these null tests plain reference comparisons. Written as
                // a == null, the test would call this operator again and recurse without end.
                if (((object)a == null) 
                            || ((object)b == null))
                {
                    return false;
                }
                // MirilixInteropHandle is typed object, so == here compares references. For
                // example, new AcadDwfUnderlay(h) == new AcadDwfUnderlay(h) is true. Two wrappers
                // around two distinct objects give false even if the target would call them equal.
                // A value type boxed separately for each wrapper also gives false.
                return (a.MirilixInteropHandle == b.MirilixInteropHandle);
            }
            return true;
        }
        
        public static bool operator !=(Mirilix.Interop.acad.AcadDwfUnderlay a, Mirilix.Interop.acad.AcadDwfUnderlay b)
        {
            // Parsed as (a == b) == false, so it reuses the operator above with the same handling
            // of null operands.
            return (a == b == false);
        }
        
        /// <summary>
        /// Passes the handle to the base constructor and keeps its own copy in m_oThis; each
        /// forwarding member of this class reads only m_oThis. A null handle makes each forwarding
        /// member throw NullReferenceException at m_oThis.GetType().
        /// </summary>
        public AcadDwfUnderlay(object acadObjectHandle) : 
                base(acadObjectHandle)
        {
            m_oThis = acadObjectHandle;
        }
        
        /// <summary>
        /// Reads the target's Handle property by name. The result is cast with (string), so a null
        /// result comes back as null and any non-string value throws InvalidCastException.
        /// </summary>
        public virtual string Handle
        {
            get
            {
                System.Type classType = m_oThis.GetType();
                // Passing null as the argument list is accepted by InvokeMember for a property
                // read that has no index arguments.
                object returnValue = classType.InvokeMember("Handle", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((string)(returnValue));
            }
        }
        
        /// <summary>
        /// Same read-and-cast pattern as Handle, sent to the target member ObjectName; there is no
        /// setter here.
        /// </summary>
        public virtual string ObjectName
        {
            get
            {
                System.Type classType = m_oThis.GetType();
                object returnValue = classType.InvokeMember("ObjectName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((string)(returnValue));
            }
        }
        
        /// <summary>
        /// The (long) cast is an unboxing conversion, which needs the boxed value to be exactly a
        /// long. If the target returns a boxed int such as 42, it throws InvalidCastException
        /// instead of yielding 42L. A null result throws NullReferenceException.
        /// </summary>
        public virtual long ObjectID
        {
            get
            {
                System.Type classType = m_oThis.GetType();
                object returnValue = classType.InvokeMember("ObjectID", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((long)(returnValue));
            }
        }
        
        /// <summary>
        /// Returned as the raw object the target gives, with no wrapping or cast, so callers must
        /// convert it themselves.
        /// </summary>
        public virtual object Application
        {
            get
            {
                System.Type classType = m_oThis.GetType();
                object returnValue = classType.InvokeMember("Application", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return returnValue;
            }
        }
        
        /// <summary>
        /// Each read wraps the returned object in a new AcadDatabase, so two reads give two
        /// separate wrapper instances.
        /// </summary>
        public virtual Mirilix.Interop.acad.AcadDatabase Database
        {
            get
            {
                System.Type classType = m_oThis.GetType();
                object returnValue = classType.InvokeMember("Database", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return new Mirilix.Interop.acad.AcadDatabase(returnValue);
            }
        }
        
        /// <summary>
        /// A null result throws NullReferenceException at the bool unboxing, and any boxed type
        /// other than bool throws InvalidCastException.
        /// </summary>
        public virtual bool HasExtensionDictionary
        {
            get
            {
                System.Type classType = m_oThis.GetType();
                object returnValue = classType.InvokeMember("HasExtensionDictionary", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((bool)(returnValue));
            }
        }
        
        /// <summary>
        /// Follows the same exact-long unboxing rule as ObjectID, so the target must return a boxed
        /// long.
        /// </summary>
        public virtual long OwnerID
        {
            get
            {
                System.Type classType = m_oThis.GetType();
                object returnValue = classType.InvokeMember("OwnerID", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((long)(returnValue));
            }
        }
        
        /// <summary>
        /// Like Application, it returns the target's value untouched and leaves any conversion to
        /// the caller.
        /// </summary>
        public virtual object Document
        {
            get
            {
                System.Type classType = m_oThis.GetType();
                object returnValue = classType.InvokeMember("Document", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return returnValue;
            }
        }
        
        /// <summary>
        /// The getter wraps the result in a new AcadAcCmColor on every read.
        /// </summary>
        public virtual Mirilix.Interop.acad.AcadAcCmColor TrueColor
        {
            get
            {
                System.Type classType = m_oThis.GetType();
                object returnValue = classType.InvokeMember("TrueColor", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return new Mirilix.Interop.acad.AcadAcCmColor(returnValue);
            }
            set
            {
                System.Type classType = m_oThis.GetType();
                // The setter unwraps the colour to its MirilixInteropHandle, so the target
                // receives the underlying object and not the wrapper. A null value throws
                // NullReferenceException before any call is made.
                object returnValue_temp = classType.InvokeMember("TrueColor", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value.MirilixInteropHandle});
            }
        }
        
        /// <summary>
        /// Read with a string cast. The setter sends the string as the single element of the
        /// argument array, and a null is sent as it is.
        /// </summary>
        public virtual string Layer
        {
            get
            {
                System.Type classType = m_oThis.GetType();
                object returnValue = classType.InvokeMember("Layer", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((string)(returnValue));
            }
            set
            {
                System.Type classType = m_oThis.GetType();
                object returnValue_temp = classType.InvokeMember("Layer", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        /// <summary>
        /// The same string round trip as Layer, sent to the target member Linetype.
        /// </summary>
        public virtual string Linetype
        {
            get
            {
                System.Type classType = m_oThis.GetType();
                object returnValue = classType.InvokeMember("Linetype", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((string)(returnValue));
            }
            set
            {
                System.Type classType = m_oThis.GetType();
                object returnValue_temp = classType.InvokeMember("Linetype", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        /// <summary>
        /// Unboxed as double, so the target must return a boxed double exactly. The setter sends
        /// the C# double boxed, and no range check happens here.
        /// </summary>
        public virtual double LinetypeScale
        {
            get
            {
                System.Type classType = m_oThis.GetType();
                object returnValue = classType.InvokeMember("LinetypeScale", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((double)(returnValue));
            }
            set
            {
                System.Type classType = m_oThis.GetType();
                object returnValue_temp = classType.InvokeMember("LinetypeScale", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        /// <summary>
        /// Round-trips a bool. The getter throws NullReferenceException if the target returns null.
        /// </summary>
        public virtual bool Visible
        {
            get
            {
                System.Type classType = m_oThis.GetType();
                object returnValue = classType.InvokeMember("Visible", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((bool)(returnValue));
            }
            set
            {
                System.Type classType = m_oThis.GetType();
                object returnValue_temp = classType.InvokeMember("Visible", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        /// <summary>
        /// A string in both directions, passed through with no lookup or validation in this class.
        /// </summary>
        public virtual string PlotStyleName
        {
            get
            {
                System.Type classType = m_oThis.GetType();
                object returnValue = classType.InvokeMember("PlotStyleName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((string)(returnValue));
            }
            set
            {
                System.Type classType = m_oThis.GetType();
                object returnValue_temp = classType.InvokeMember("PlotStyleName", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        /// <summary>
        /// The getter casts the boxed result straight to ACAD_LWEIGHT. The runtime allows this when
        /// the boxed value is that enum or its underlying integer type, and any other boxed type
        /// throws InvalidCastException. The setter sends the enum value boxed as the enum type.
        /// </summary>
        public virtual Mirilix.Interop.acad.ACAD_LWEIGHT Lineweight
        {
            get
            {
                System.Type classType = m_oThis.GetType();
                object returnValue = classType.InvokeMember("Lineweight", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((Mirilix.Interop.acad.ACAD_LWEIGHT)(returnValue));
            }
            set
            {
                System.Type classType = m_oThis.GetType();
                object returnValue_temp = classType.InvokeMember("Lineweight", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        /// <summary>
        /// Carried as a string in both directions. No parsing or range check happens here, so any
        /// string reaches the target as given.
        /// </summary>
        public virtual string EntityTransparency
        {
            get
            {
                System.Type classType = m_oThis.GetType();
                object returnValue = classType.InvokeMember("EntityTransparency", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((string)(returnValue));
            }
            set
            {
                System.Type classType = m_oThis.GetType();
                object returnValue_temp = classType.InvokeMember("EntityTransparency", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        /// <summary>
        /// Read-only here. Each read builds a new AcadHyperlinks around the returned object.
        /// </summary>
        public virtual Mirilix.Interop.acad.AcadHyperlinks Hyperlinks
        {
            get
            {
                System.Type classType = m_oThis.GetType();
                object returnValue = classType.InvokeMember("Hyperlinks", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return new Mirilix.Interop.acad.AcadHyperlinks(returnValue);
            }
        }
        
        /// <summary>
        /// A string in both directions, sent to the target member Material.
        /// </summary>
        public virtual string Material
        {
            get
            {
                System.Type classType = m_oThis.GetType();
                object returnValue = classType.InvokeMember("Material", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((string)(returnValue));
            }
            set
            {
                System.Type classType = m_oThis.GetType();
                object returnValue_temp = classType.InvokeMember("Material", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        /// <summary>
        /// Read-only string. A null result stays null and a non-string result throws
        /// InvalidCastException.
        /// </summary>
        public virtual string EntityName
        {
            get
            {
                System.Type classType = m_oThis.GetType();
                object returnValue = classType.InvokeMember("EntityName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((string)(returnValue));
            }
        }
        
        /// <summary>
        /// The (int) unboxing needs a boxed int exactly, so a target that returns a boxed short or
        /// long throws InvalidCastException.
        /// </summary>
        public virtual int EntityType
        {
            get
            {
                System.Type classType = m_oThis.GetType();
                object returnValue = classType.InvokeMember("EntityType", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((int)(returnValue));
            }
        }
        
        /// <summary>
        /// The member name sent is the lowercase literal "color". InvokeMember is called without
        /// BindingFlags.IgnoreCase, so a managed target must match that case exactly. The getter
        /// follows the same enum-unboxing rule as Lineweight.
        /// </summary>
        public virtual Mirilix.Interop.acad.ACAD_COLOR color
        {
            get
            {
                System.Type classType = m_oThis.GetType();
                object returnValue = classType.InvokeMember("color", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((Mirilix.Interop.acad.ACAD_COLOR)(returnValue));
            }
            set
            {
                System.Type classType = m_oThis.GetType();
                object returnValue_temp = classType.InvokeMember("color", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        /// <summary>
        /// The getter needs a boxed int. The setter forwards any int unchecked, so the target alone
        /// decides which values it accepts.
        /// </summary>
        public virtual int Contrast
        {
            get
            {
                System.Type classType = m_oThis.GetType();
                object returnValue = classType.InvokeMember("Contrast", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((int)(returnValue));
            }
            set
            {
                System.Type classType = m_oThis.GetType();
                object returnValue_temp = classType.InvokeMember("Contrast", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        /// <summary>
        /// Same int handling as Contrast, sent to the target member Fade.
        /// </summary>
        public virtual int Fade
        {
            get
            {
                System.Type classType = m_oThis.GetType();
                object returnValue = classType.InvokeMember("Fade", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((int)(returnValue));
            }
            set
            {
                System.Type classType = m_oThis.GetType();
                object returnValue_temp = classType.InvokeMember("Fade", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        /// <summary>
        /// Passed through untouched in both directions, so the shape of the value is whatever the
        /// target produces and accepts.
        /// </summary>
        public virtual object Position
        {
            get
            {
                System.Type classType = m_oThis.GetType();
                object returnValue = classType.InvokeMember("Position", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return returnValue;
            }
            set
            {
                System.Type classType = m_oThis.GetType();
                object returnValue_temp = classType.InvokeMember("Position", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        /// <summary>
        /// A double in both directions. No unit conversion or normalisation of the angle happens
        /// here.
        /// </summary>
        public virtual double Rotation
        {
            get
            {
                System.Type classType = m_oThis.GetType();
                object returnValue = classType.InvokeMember("Rotation", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((double)(returnValue));
            }
            set
            {
                System.Type classType = m_oThis.GetType();
                object returnValue_temp = classType.InvokeMember("Rotation", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        /// <summary>
        /// A double in both directions, sent to the target member Width.
        /// </summary>
        public virtual double Width
        {
            get
            {
                System.Type classType = m_oThis.GetType();
                object returnValue = classType.InvokeMember("Width", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((double)(returnValue));
            }
            set
            {
                System.Type classType = m_oThis.GetType();
                object returnValue_temp = classType.InvokeMember("Width", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        /// <summary>
        /// A double in both directions, sent to the target member Height and set separately from
        /// Width.
        /// </summary>
        public virtual double Height
        {
            get
            {
                System.Type classType = m_oThis.GetType();
                object returnValue = classType.InvokeMember("Height", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((double)(returnValue));
            }
            set
            {
                System.Type classType = m_oThis.GetType();
                object returnValue_temp = classType.InvokeMember("Height", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        /// <summary>
        /// A string in both directions, sent to the target member UnderlayName.
        /// </summary>
        public virtual string UnderlayName
        {
            get
            {
                System.Type classType = m_oThis.GetType();
                object returnValue = classType.InvokeMember("UnderlayName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((string)(returnValue));
            }
            set
            {
                System.Type classType = m_oThis.GetType();
                object returnValue_temp = classType.InvokeMember("UnderlayName", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        /// <summary>
        /// A string in both directions, sent to the target member ItemName.
        /// </summary>
        public virtual string ItemName
        {
            get
            {
                System.Type classType = m_oThis.GetType();
                object returnValue = classType.InvokeMember("ItemName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((string)(returnValue));
            }
            set
            {
                System.Type classType = m_oThis.GetType();
                object returnValue_temp = classType.InvokeMember("ItemName", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        /// <summary>
        /// A bool in both directions. A null result throws NullReferenceException at the unboxing.
        /// </summary>
        public virtual bool Monochrome
        {
            get
            {
                System.Type classType = m_oThis.GetType();
                object returnValue = classType.InvokeMember("Monochrome", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((bool)(returnValue));
            }
            set
            {
                System.Type classType = m_oThis.GetType();
                object returnValue_temp = classType.InvokeMember("Monochrome", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        /// <summary>
        /// A bool in both directions, sent to the target member AdjustForBackground.
        /// </summary>
        public virtual bool AdjustForBackground
        {
            get
            {
                System.Type classType = m_oThis.GetType();
                object returnValue = classType.InvokeMember("AdjustForBackground", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((bool)(returnValue));
            }
            set
            {
                System.Type classType = m_oThis.GetType();
                object returnValue_temp = classType.InvokeMember("AdjustForBackground", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        /// <summary>
        /// This property is distinct from the ScaleFactor parameter of ScaleEntity. Inside that
        /// method the name means the parameter, not this property.
        /// </summary>
        public virtual double ScaleFactor
        {
            get
            {
                System.Type classType = m_oThis.GetType();
                object returnValue = classType.InvokeMember("ScaleFactor", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((double)(returnValue));
            }
            set
            {
                System.Type classType = m_oThis.GetType();
                object returnValue_temp = classType.InvokeMember("ScaleFactor", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        /// <summary>
        /// The path string is forwarded without any existence check or normalisation in this class.
        /// </summary>
        public virtual string File
        {
            get
            {
                System.Type classType = m_oThis.GetType();
                object returnValue = classType.InvokeMember("File", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((string)(returnValue));
            }
            set
            {
                System.Type classType = m_oThis.GetType();
                object returnValue_temp = classType.InvokeMember("File", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        /// <summary>
        /// This forwards to the target member UnderlayVisibility, a separate target member from the
        /// one Visible reads and writes.
        /// </summary>
        public virtual bool UnderlayVisibility
        {
            get
            {
                System.Type classType = m_oThis.GetType();
                object returnValue = classType.InvokeMember("UnderlayVisibility", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((bool)(returnValue));
            }
            set
            {
                System.Type classType = m_oThis.GetType();
                object returnValue_temp = classType.InvokeMember("UnderlayVisibility", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        /// <summary>
        /// This only toggles the flag on the target. The boundary itself is sent through
        /// ClipBoundary.
        /// </summary>
        public virtual bool ClippingEnabled
        {
            get
            {
                System.Type classType = m_oThis.GetType();
                object returnValue = classType.InvokeMember("ClippingEnabled", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((bool)(returnValue));
            }
            set
            {
                System.Type classType = m_oThis.GetType();
                object returnValue_temp = classType.InvokeMember("ClippingEnabled", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        /// <summary>
        /// The getter unboxes straight to AcUnderlayLayerOverrideType under the same rule as the
        /// other enum getters, and the setter sends the enum boxed.
        /// </summary>
        public virtual Mirilix.Interop.acad.AcUnderlayLayerOverrideType UnderlayLayerOverrideApplied
        {
            get
            {
                System.Type classType = m_oThis.GetType();
                object returnValue = classType.InvokeMember("UnderlayLayerOverrideApplied", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((Mirilix.Interop.acad.AcUnderlayLayerOverrideType)(returnValue));
            }
            set
            {
                System.Type classType = m_oThis.GetType();
                object returnValue_temp = classType.InvokeMember("UnderlayLayerOverrideApplied", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        /// <summary>
        /// From here the IAcadDwfUnderlay_-prefixed properties mirror the plain ones above, but
        /// each sends its prefixed literal, for example "IAcadDwfUnderlay_Handle". The target must
        /// therefore expose a member with that exact prefixed name. These properties never call the
        /// plain properties of this class, and their casts follow the same rules as their plain
        /// counterparts.
        /// </summary>
        public virtual string IAcadDwfUnderlay_Handle
        {
            get
            {
                System.Type classType = m_oThis.GetType();
                object returnValue = classType.InvokeMember("IAcadDwfUnderlay_Handle", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((string)(returnValue));
            }
        }
        
        /// <summary>
        /// A string read of the prefixed member IAcadDwfUnderlay_ObjectName.
        /// </summary>
        public virtual string IAcadDwfUnderlay_ObjectName
        {
            get
            {
                System.Type classType = m_oThis.GetType();
                object returnValue = classType.InvokeMember("IAcadDwfUnderlay_ObjectName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((string)(returnValue));
            }
        }
        
        /// <summary>
        /// The unboxing needs a boxed long exactly, as with ObjectID.
        /// </summary>
        public virtual long IAcadDwfUnderlay_ObjectID
        {
            get
            {
                System.Type classType = m_oThis.GetType();
                object returnValue = classType.InvokeMember("IAcadDwfUnderlay_ObjectID", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((long)(returnValue));
            }
        }
        
        /// <summary>
        /// Returns the raw object unconverted.
        /// </summary>
        public virtual object IAcadDwfUnderlay_Application
        {
            get
            {
                System.Type classType = m_oThis.GetType();
                object returnValue = classType.InvokeMember("IAcadDwfUnderlay_Application", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return returnValue;
            }
        }
        
        /// <summary>
        /// Wraps the result in a new AcadDatabase on every read.
        /// </summary>
        public virtual Mirilix.Interop.acad.AcadDatabase IAcadDwfUnderlay_Database
        {
            get
            {
                System.Type classType = m_oThis.GetType();
                object returnValue = classType.InvokeMember("IAcadDwfUnderlay_Database", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return new Mirilix.Interop.acad.AcadDatabase(returnValue);
            }
        }
        
        /// <summary>
        /// Unboxes a bool, so a null result throws NullReferenceException.
        /// </summary>
        public virtual bool IAcadDwfUnderlay_HasExtensionDictionary
        {
            get
            {
                System.Type classType = m_oThis.GetType();
                object returnValue = classType.InvokeMember("IAcadDwfUnderlay_HasExtensionDictionary", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((bool)(returnValue));
            }
        }
        
        public virtual long IAcadDwfUnderlay_OwnerID
        {
            get
            {
                System.Type classType = m_oThis.GetType();
                object returnValue = classType.InvokeMember("IAcadDwfUnderlay_OwnerID", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((long)(returnValue));
            }
        }
        
        public virtual object IAcadDwfUnderlay_Document
        {
            get
            {
                System.Type classType = m_oThis.GetType();
                object returnValue = classType.InvokeMember("IAcadDwfUnderlay_Document", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return returnValue;
            }
        }
        
        /// <summary>
        /// The getter builds a new AcadAcCmColor each time.
        /// </summary>
        public virtual Mirilix.Interop.acad.AcadAcCmColor IAcadDwfUnderlay_TrueColor
        {
            get
            {
                System.Type classType = m_oThis.GetType();
                object returnValue = classType.InvokeMember("IAcadDwfUnderlay_TrueColor", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return new Mirilix.Interop.acad.AcadAcCmColor(returnValue);
            }
            set
            {
                System.Type classType = m_oThis.GetType();
                // Unwraps the colour to its handle before sending, so a null value fails here
                // before reaching the target.
                object returnValue_temp = classType.InvokeMember("IAcadDwfUnderlay_TrueColor", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value.MirilixInteropHandle});
            }
        }
        
        public virtual string IAcadDwfUnderlay_Layer
        {
            get
            {
                System.Type classType = m_oThis.GetType();
                object returnValue = classType.InvokeMember("IAcadDwfUnderlay_Layer", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((string)(returnValue));
            }
            set
            {
                System.Type classType = m_oThis.GetType();
                object returnValue_temp = classType.InvokeMember("IAcadDwfUnderlay_Layer", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        public virtual string IAcadDwfUnderlay_Linetype
        {
            get
            {
                System.Type classType = m_oThis.GetType();
                object returnValue = classType.InvokeMember("IAcadDwfUnderlay_Linetype", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((string)(returnValue));
            }
            set
            {
                System.Type classType = m_oThis.GetType();
                object returnValue_temp = classType.InvokeMember("IAcadDwfUnderlay_Linetype", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        public virtual double IAcadDwfUnderlay_LinetypeScale
        {
            get
            {
                System.Type classType = m_oThis.GetType();
                object returnValue = classType.InvokeMember("IAcadDwfUnderlay_LinetypeScale", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((double)(returnValue));
            }
            set
            {
                System.Type classType = m_oThis.GetType();
                object returnValue_temp = classType.InvokeMember("IAcadDwfUnderlay_LinetypeScale", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        /// <summary>
        /// A bool in both directions under the prefixed name; it does not change what the plain
        /// Visible property sends.
        /// </summary>
        public virtual bool IAcadDwfUnderlay_Visible
        {
            get
            {
                System.Type classType = m_oThis.GetType();
                object returnValue = classType.InvokeMember("IAcadDwfUnderlay_Visible", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((bool)(returnValue));
            }
            set
            {
                System.Type classType = m_oThis.GetType();
                object returnValue_temp = classType.InvokeMember("IAcadDwfUnderlay_Visible", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        public virtual string IAcadDwfUnderlay_PlotStyleName
        {
            get
            {
                System.Type classType = m_oThis.GetType();
                object returnValue = classType.InvokeMember("IAcadDwfUnderlay_PlotStyleName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((string)(returnValue));
            }
            set
            {
                System.Type classType = m_oThis.GetType();
                object returnValue_temp = classType.InvokeMember("IAcadDwfUnderlay_PlotStyleName", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        /// <summary>
        /// Uses the same enum unboxing as the plain Lineweight property.
        /// </summary>
        public virtual Mirilix.Interop.acad.ACAD_LWEIGHT IAcadDwfUnderlay_Lineweight
        {
            get
            {
                System.Type classType = m_oThis.GetType();
                object returnValue = classType.InvokeMember("IAcadDwfUnderlay_Lineweight", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((Mirilix.Interop.acad.ACAD_LWEIGHT)(returnValue));
            }
            set
            {
                System.Type classType = m_oThis.GetType();
                object returnValue_temp = classType.InvokeMember("IAcadDwfUnderlay_Lineweight", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        public virtual string IAcadDwfUnderlay_EntityTransparency
        {
            get
            {
                System.Type classType = m_oThis.GetType();
                object returnValue = classType.InvokeMember("IAcadDwfUnderlay_EntityTransparency", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((string)(returnValue));
            }
            set
            {
                System.Type classType = m_oThis.GetType();
                object returnValue_temp = classType.InvokeMember("IAcadDwfUnderlay_EntityTransparency", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        public virtual Mirilix.Interop.acad.AcadHyperlinks IAcadDwfUnderlay_Hyperlinks
        {
            get
            {
                System.Type classType = m_oThis.GetType();
                object returnValue = classType.InvokeMember("IAcadDwfUnderlay_Hyperlinks", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return new Mirilix.Interop.acad.AcadHyperlinks(returnValue);
            }
        }
        
        public virtual string IAcadDwfUnderlay_Material
        {
            get
            {
                System.Type classType = m_oThis.GetType();
                object returnValue = classType.InvokeMember("IAcadDwfUnderlay_Material", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((string)(returnValue));
            }
            set
            {
                System.Type classType = m_oThis.GetType();
                object returnValue_temp = classType.InvokeMember("IAcadDwfUnderlay_Material", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        public virtual string IAcadDwfUnderlay_EntityName
        {
            get
            {
                System.Type classType = m_oThis.GetType();
                object returnValue = classType.InvokeMember("IAcadDwfUnderlay_EntityName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((string)(returnValue));
            }
        }
        
        public virtual int IAcadDwfUnderlay_EntityType
        {
            get
            {
                System.Type classType = m_oThis.GetType();
                object returnValue = classType.InvokeMember("IAcadDwfUnderlay_EntityType", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((int)(returnValue));
            }
        }
        
        /// <summary>
        /// The prefix is joined to the lowercase "color", so the literal is
        /// "IAcadDwfUnderlay_color" and the case must match for a managed target.
        /// </summary>
        public virtual Mirilix.Interop.acad.ACAD_COLOR IAcadDwfUnderlay_color
        {
            get
            {
                System.Type classType = m_oThis.GetType();
                object returnValue = classType.InvokeMember("IAcadDwfUnderlay_color", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((Mirilix.Interop.acad.ACAD_COLOR)(returnValue));
            }
            set
            {
                System.Type classType = m_oThis.GetType();
                object returnValue_temp = classType.InvokeMember("IAcadDwfUnderlay_color", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        /// <summary>
        /// Forwards an int unchecked.
        /// </summary>
        public virtual int IAcadDwfUnderlay_Contrast
        {
            get
            {
                System.Type classType = m_oThis.GetType();
                object returnValue = classType.InvokeMember("IAcadDwfUnderlay_Contrast", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((int)(returnValue));
            }
            set
            {
                System.Type classType = m_oThis.GetType();
                object returnValue_temp = classType.InvokeMember("IAcadDwfUnderlay_Contrast", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        public virtual int IAcadDwfUnderlay_Fade
        {
            get
            {
                System.Type classType = m_oThis.GetType();
                object returnValue = classType.InvokeMember("IAcadDwfUnderlay_Fade", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((int)(returnValue));
            }
            set
            {
                System.Type classType = m_oThis.GetType();
                object returnValue_temp = classType.InvokeMember("IAcadDwfUnderlay_Fade", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        /// <summary>
        /// Passes the value through untouched, as Position does.
        /// </summary>
        public virtual object IAcadDwfUnderlay_Position
        {
            get
            {
                System.Type classType = m_oThis.GetType();
                object returnValue = classType.InvokeMember("IAcadDwfUnderlay_Position", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return returnValue;
            }
            set
            {
                System.Type classType = m_oThis.GetType();
                object returnValue_temp = classType.InvokeMember("IAcadDwfUnderlay_Position", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        public virtual double IAcadDwfUnderlay_Rotation
        {
            get
            {
                System.Type classType = m_oThis.GetType();
                object returnValue = classType.InvokeMember("IAcadDwfUnderlay_Rotation", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((double)(returnValue));
            }
            set
            {
                System.Type classType = m_oThis.GetType();
                object returnValue_temp = classType.InvokeMember("IAcadDwfUnderlay_Rotation", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        public virtual double IAcadDwfUnderlay_Width
        {
            get
            {
                System.Type classType = m_oThis.GetType();
                object returnValue = classType.InvokeMember("IAcadDwfUnderlay_Width", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((double)(returnValue));
            }
            set
            {
                System.Type classType = m_oThis.GetType();
                object returnValue_temp = classType.InvokeMember("IAcadDwfUnderlay_Width", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        public virtual double IAcadDwfUnderlay_Height
        {
            get
            {
                System.Type classType = m_oThis.GetType();
                object returnValue = classType.InvokeMember("IAcadDwfUnderlay_Height", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((double)(returnValue));
            }
            set
            {
                System.Type classType = m_oThis.GetType();
                object returnValue_temp = classType.InvokeMember("IAcadDwfUnderlay_Height", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        /// <summary>
        /// A string in both directions under the prefixed name.
        /// </summary>
        public virtual string IAcadDwfUnderlay_UnderlayName
        {
            get
            {
                System.Type classType = m_oThis.GetType();
                object returnValue = classType.InvokeMember("IAcadDwfUnderlay_UnderlayName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((string)(returnValue));
            }
            set
            {
                System.Type classType = m_oThis.GetType();
                object returnValue_temp = classType.InvokeMember("IAcadDwfUnderlay_UnderlayName", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        public virtual string IAcadDwfUnderlay_ItemName
        {
            get
            {
                System.Type classType = m_oThis.GetType();
                object returnValue = classType.InvokeMember("IAcadDwfUnderlay_ItemName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((string)(returnValue));
            }
            set
            {
                System.Type classType = m_oThis.GetType();
                object returnValue_temp = classType.InvokeMember("IAcadDwfUnderlay_ItemName", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        public virtual bool IAcadDwfUnderlay_Monochrome
        {
            get
            {
                System.Type classType = m_oThis.GetType();
                object returnValue = classType.InvokeMember("IAcadDwfUnderlay_Monochrome", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((bool)(returnValue));
            }
            set
            {
                System.Type classType = m_oThis.GetType();
                object returnValue_temp = classType.InvokeMember("IAcadDwfUnderlay_Monochrome", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        public virtual bool IAcadDwfUnderlay_AdjustForBackground
        {
            get
            {
                System.Type classType = m_oThis.GetType();
                object returnValue = classType.InvokeMember("IAcadDwfUnderlay_AdjustForBackground", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((bool)(returnValue));
            }
            set
            {
                System.Type classType = m_oThis.GetType();
                object returnValue_temp = classType.InvokeMember("IAcadDwfUnderlay_AdjustForBackground", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        public virtual double IAcadDwfUnderlay_ScaleFactor
        {
            get
            {
                System.Type classType = m_oThis.GetType();
                object returnValue = classType.InvokeMember("IAcadDwfUnderlay_ScaleFactor", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((double)(returnValue));
            }
            set
            {
                System.Type classType = m_oThis.GetType();
                object returnValue_temp = classType.InvokeMember("IAcadDwfUnderlay_ScaleFactor", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        /// <summary>
        /// Forwards the string without any path handling.
        /// </summary>
        public virtual string IAcadDwfUnderlay_File
        {
            get
            {
                System.Type classType = m_oThis.GetType();
                object returnValue = classType.InvokeMember("IAcadDwfUnderlay_File", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((string)(returnValue));
            }
            set
            {
                System.Type classType = m_oThis.GetType();
                object returnValue_temp = classType.InvokeMember("IAcadDwfUnderlay_File", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        public virtual bool IAcadDwfUnderlay_UnderlayVisibility
        {
            get
            {
                System.Type classType = m_oThis.GetType();
                object returnValue = classType.InvokeMember("IAcadDwfUnderlay_UnderlayVisibility", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((bool)(returnValue));
            }
            set
            {
                System.Type classType = m_oThis.GetType();
                object returnValue_temp = classType.InvokeMember("IAcadDwfUnderlay_UnderlayVisibility", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        public virtual bool IAcadDwfUnderlay_ClippingEnabled
        {
            get
            {
                System.Type classType = m_oThis.GetType();
                object returnValue = classType.InvokeMember("IAcadDwfUnderlay_ClippingEnabled", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((bool)(returnValue));
            }
            set
            {
                System.Type classType = m_oThis.GetType();
                object returnValue_temp = classType.InvokeMember("IAcadDwfUnderlay_ClippingEnabled", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        /// <summary>
        /// Unboxes to the enum under the same rule as the plain counterpart.
        /// </summary>
        public virtual Mirilix.Interop.acad.AcUnderlayLayerOverrideType IAcadDwfUnderlay_UnderlayLayerOverrideApplied
        {
            get
            {
                System.Type classType = m_oThis.GetType();
                object returnValue = classType.InvokeMember("IAcadDwfUnderlay_UnderlayLayerOverrideApplied", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((Mirilix.Interop.acad.AcUnderlayLayerOverrideType)(returnValue));
            }
            set
            {
                System.Type classType = m_oThis.GetType();
                object returnValue_temp = classType.InvokeMember("IAcadDwfUnderlay_UnderlayLayerOverrideApplied", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        /// <summary>
        /// Exists only in the plain form, with no prefixed twin, and carries a string in both
        /// directions.
        /// </summary>
        public virtual string DWFFormat
        {
            get
            {
                System.Type classType = m_oThis.GetType();
                object returnValue = classType.InvokeMember("DWFFormat", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((string)(returnValue));
            }
            set
            {
                System.Type classType = m_oThis.GetType();
                object returnValue_temp = classType.InvokeMember("DWFFormat", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        /// <summary>
        /// Returns and replaces m_oThis directly, and only m_oThis changes; the value given to the
        /// base constructor is not updated here. After a set, every forwarding member, == and
        /// Equals work against the new object.
        /// </summary>
        public virtual object MirilixInteropHandle
        {
            get
            {
                return m_oThis;
            }
            set
            {
                // Assigning null makes later forwarding calls throw NullReferenceException. Two
                // wrappers whose handles are both null compare equal under ==.
                m_oThis = value;
            }
        }
        
        /// <summary>
        /// Sends boundry as the single argument, untouched, to the prefixed target method. Nothing
        /// is returned.
        /// </summary>
        public virtual void IAcadDwfUnderlay_ClipBoundary(object boundry)
        {
            System.Type classType = m_oThis.GetType();
            object[] paramArray = new object[] {
                    boundry};
            classType.InvokeMember("IAcadDwfUnderlay_ClipBoundary", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramArray);
        }
        
        /// <summary>
        /// Same as the prefixed form but sent to the target method ClipBoundary; clipping is
        /// switched on or off through ClippingEnabled.
        /// </summary>
        public virtual void ClipBoundary(object boundry)
        {
            System.Type classType = m_oThis.GetType();
            object[] paramArray = new object[] {
                    boundry};
            classType.InvokeMember("ClipBoundary", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramArray);
        }
        
        /// <summary>
        /// Reads extended data through two by-reference slots. The out parameters are first set to
        /// null and packed after AppName. A modifier flags the last two slots as by-reference, the
        /// call runs, and the values the target wrote are copied from the array back into the out
        /// parameters.
        /// </summary>
        public virtual void IAcadDwfUnderlay_GetXData(string AppName, out object XDataType, out object XDataValue)
        {
            // Out parameters must be definitely assigned before they are read, and the array
            // initialiser reads them. Null is also what callers receive if the target leaves a
            // slot unwritten.
            XDataType = null;
            XDataValue = null;
            System.Type classType = m_oThis.GetType();
            object[] paramArray = new object[] {
                    AppName,
                    XDataType,
                    XDataValue};
            // One modifier covers all three arguments. Slots 1 and 2 are flagged by-reference, and
            // slot 0, AppName, stays by value.
            System.Reflection.ParameterModifier pm_temp_0 = new System.Reflection.ParameterModifier(3);
            pm_temp_0[1] = true;
            pm_temp_0[2] = true;
            System.Reflection.ParameterModifier[] paramMods = new System.Reflection.ParameterModifier[] {
                    pm_temp_0};
            // This is the InvokeMember overload that accepts modifiers. CurrentCulture is handed
            // to the binder for any argument coercion.
            classType.InvokeMember("IAcadDwfUnderlay_GetXData", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramArray, paramMods, System.Globalization.CultureInfo.CurrentCulture, null);
            // Values written back by the call land in paramArray, not in the out parameters, so
            // they are copied out after the call returns.
            XDataType = paramArray[1];
            XDataValue = paramArray[2];
        }
        
        /// <summary>
        /// Both arguments go by value, type first and then value. Swapping them changes what the
        /// target receives.
        /// </summary>
        public virtual void IAcadDwfUnderlay_SetXData(object XDataType, object XDataValue)
        {
            System.Type classType = m_oThis.GetType();
            object[] paramArray = new object[] {
                    XDataType,
                    XDataValue};
            classType.InvokeMember("IAcadDwfUnderlay_SetXData", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramArray);
        }
        
        /// <summary>
        /// Calls the prefixed delete method with no arguments and returns nothing.
        /// </summary>
        public virtual void IAcadDwfUnderlay_Delete()
        {
            System.Type classType = m_oThis.GetType();
            object[] paramArray = new object[0];
            classType.InvokeMember("IAcadDwfUnderlay_Delete", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramArray);
        }
        
        /// <summary>
        /// Wraps the returned dictionary object in a new AcadDictionary on each call.
        /// </summary>
        public virtual Mirilix.Interop.acad.AcadDictionary IAcadDwfUnderlay_GetExtensionDictionary()
        {
            System.Type classType = m_oThis.GetType();
            object[] paramArray = new object[0];
            object returnValue = classType.InvokeMember("IAcadDwfUnderlay_GetExtensionDictionary", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramArray);
            return new Mirilix.Interop.acad.AcadDictionary(returnValue);
        }
        
        /// <summary>
        /// A separate target method from the prefixed delete above, also called with no arguments.
        /// </summary>
        public virtual void IAcadDwfUnderlay_Erase()
        {
            System.Type classType = m_oThis.GetType();
            object[] paramArray = new object[0];
            classType.InvokeMember("IAcadDwfUnderlay_Erase", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramArray);
        }
        
        /// <summary>
        /// Arguments are matched by position in the order count, angle, centre. The result is
        /// returned raw and not wrapped.
        /// </summary>
        public virtual object IAcadDwfUnderlay_ArrayPolar(int NumberOfObjects, double AngleToFill, object CenterPoint)
        {
            System.Type classType = m_oThis.GetType();
            object[] paramArray = new object[] {
                    NumberOfObjects,
                    AngleToFill,
                    CenterPoint};
            object returnValue = classType.InvokeMember("IAcadDwfUnderlay_ArrayPolar", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramArray);
            return returnValue;
        }
        
        /// <summary>
        /// Six positional arguments, three counts followed by three distances. Reordering the array
        /// silently changes their meaning for the target.
        /// </summary>
        public virtual object IAcadDwfUnderlay_ArrayRectangular(int NumberOfRows, int NumberOfColumns, int NumberOfLevels, double DistBetweenRows, double DistBetweenCols, double DistBetweenLevels)
        {
            System.Type classType = m_oThis.GetType();
            object[] paramArray = new object[] {
                    NumberOfRows,
                    NumberOfColumns,
                    NumberOfLevels,
                    DistBetweenRows,
                    DistBetweenCols,
                    DistBetweenLevels};
            object returnValue = classType.InvokeMember("IAcadDwfUnderlay_ArrayRectangular", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramArray);
            return returnValue;
        }
        
        /// <summary>
        /// Sends the flag boxed as a bool.
        /// </summary>
        public virtual void IAcadDwfUnderlay_Highlight(bool HighlightFlag)
        {
            System.Type classType = m_oThis.GetType();
            object[] paramArray = new object[] {
                    HighlightFlag};
            classType.InvokeMember("IAcadDwfUnderlay_Highlight", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramArray);
        }
        
        /// <summary>
        /// The copy comes back as the raw object and is not wrapped in an AcadDwfUnderlay.
        /// </summary>
        public virtual object IAcadDwfUnderlay_Copy()
        {
            System.Type classType = m_oThis.GetType();
            object[] paramArray = new object[0];
            object returnValue = classType.InvokeMember("IAcadDwfUnderlay_Copy", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramArray);
            return returnValue;
        }
        
        /// <summary>
        /// Sends FromPoint then ToPoint, in that order and untouched.
        /// </summary>
        public virtual void IAcadDwfUnderlay_Move(object FromPoint, object ToPoint)
        {
            System.Type classType = m_oThis.GetType();
            object[] paramArray = new object[] {
                    FromPoint,
                    ToPoint};
            classType.InvokeMember("IAcadDwfUnderlay_Move", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramArray);
        }
        
        /// <summary>
        /// Sends the base point and the angle; no angle conversion happens here.
        /// </summary>
        public virtual void IAcadDwfUnderlay_Rotate(object BasePoint, double RotationAngle)
        {
            System.Type classType = m_oThis.GetType();
            object[] paramArray = new object[] {
                    BasePoint,
                    RotationAngle};
            classType.InvokeMember("IAcadDwfUnderlay_Rotate", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramArray);
        }
        
        /// <summary>
        /// Two axis points followed by the angle, in that positional order.
        /// </summary>
        public virtual void IAcadDwfUnderlay_Rotate3D(object Point1, object Point2, double RotationAngle)
        {
            System.Type classType = m_oThis.GetType();
            object[] paramArray = new object[] {
                    Point1,
                    Point2,
                    RotationAngle};
            classType.InvokeMember("IAcadDwfUnderlay_Rotate3D", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramArray);
        }
        
        /// <summary>
        /// Returns the target's result raw, without wrapping.
        /// </summary>
        public virtual object IAcadDwfUnderlay_Mirror(object Point1, object Point2)
        {
            System.Type classType = m_oThis.GetType();
            object[] paramArray = new object[] {
                    Point1,
                    Point2};
            object returnValue = classType.InvokeMember("IAcadDwfUnderlay_Mirror", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramArray);
            return returnValue;
        }
        
        /// <summary>
        /// Three points in order, with the third parameter spelled point3; the result is returned
        /// raw.
        /// </summary>
        public virtual object IAcadDwfUnderlay_Mirror3D(object Point1, object Point2, object point3)
        {
            System.Type classType = m_oThis.GetType();
            object[] paramArray = new object[] {
                    Point1,
                    Point2,
                    point3};
            object returnValue = classType.InvokeMember("IAcadDwfUnderlay_Mirror3D", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramArray);
            return returnValue;
        }
        
        /// <summary>
        /// Inside this method, ScaleFactor names the parameter and not the property, so the
        /// argument value is sent.
        /// </summary>
        public virtual void IAcadDwfUnderlay_ScaleEntity(object BasePoint, double ScaleFactor)
        {
            System.Type classType = m_oThis.GetType();
            object[] paramArray = new object[] {
                    BasePoint,
                    ScaleFactor};
            classType.InvokeMember("IAcadDwfUnderlay_ScaleEntity", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramArray);
        }
        
        /// <summary>
        /// Forwards the matrix object untouched.
        /// </summary>
        public virtual void IAcadDwfUnderlay_TransformBy(object TransformationMatrix)
        {
            System.Type classType = m_oThis.GetType();
            object[] paramArray = new object[] {
                    TransformationMatrix};
            classType.InvokeMember("IAcadDwfUnderlay_TransformBy", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramArray);
        }
        
        /// <summary>
        /// Takes no arguments and discards any result.
        /// </summary>
        public virtual void IAcadDwfUnderlay_Update()
        {
            System.Type classType = m_oThis.GetType();
            object[] paramArray = new object[0];
            classType.InvokeMember("IAcadDwfUnderlay_Update", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramArray);
        }
        
        /// <summary>
        /// Follows the same by-reference pattern as the prefixed GetXData, but with no leading
        /// by-value argument. Both slots, 0 and 1, are flagged.
        /// </summary>
        public virtual void IAcadDwfUnderlay_GetBoundingBox(out object MinPoint, out object MaxPoint)
        {
            MinPoint = null;
            MaxPoint = null;
            System.Type classType = m_oThis.GetType();
            object[] paramArray = new object[] {
                    MinPoint,
                    MaxPoint};
            System.Reflection.ParameterModifier pm_temp_1 = new System.Reflection.ParameterModifier(2);
            // Both slots must be flagged because both are outputs; a slot left unflagged would
            // have no written-back value to copy.
            pm_temp_1[0] = true;
            pm_temp_1[1] = true;
            System.Reflection.ParameterModifier[] paramMods = new System.Reflection.ParameterModifier[] {
                    pm_temp_1};
            classType.InvokeMember("IAcadDwfUnderlay_GetBoundingBox", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramArray, paramMods, System.Globalization.CultureInfo.CurrentCulture, null);
            // Copied out after the call, so unwritten slots leave callers holding null.
            MinPoint = paramArray[0];
            MaxPoint = paramArray[1];
        }
        
        /// <summary>
        /// The option enum is sent boxed as its enum type, and the result is returned raw.
        /// </summary>
        public virtual object IAcadDwfUnderlay_IntersectWith(object IntersectObject, Mirilix.Interop.acad.AcExtendOption option)
        {
            System.Type classType = m_oThis.GetType();
            object[] paramArray = new object[] {
                    IntersectObject,
                    option};
            object returnValue = classType.InvokeMember("IAcadDwfUnderlay_IntersectWith", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramArray);
            return returnValue;
        }
        
        /// <summary>
        /// Plain counterpart of the prefixed GetXData. It has the same slot layout: AppName by
        /// value at 0, and by-reference outputs at 1 and 2.
        /// </summary>
        public virtual void GetXData(string AppName, out object XDataType, out object XDataValue)
        {
            XDataType = null;
            XDataValue = null;
            System.Type classType = m_oThis.GetType();
            object[] paramArray = new object[] {
                    AppName,
                    XDataType,
                    XDataValue};
            // Flags indices 1 and 2 only, matching the two out parameters.
            System.Reflection.ParameterModifier pm_temp_2 = new System.Reflection.ParameterModifier(3);
            pm_temp_2[1] = true;
            pm_temp_2[2] = true;
            System.Reflection.ParameterModifier[] paramMods = new System.Reflection.ParameterModifier[] {
                    pm_temp_2};
            classType.InvokeMember("GetXData", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramArray, paramMods, System.Globalization.CultureInfo.CurrentCulture, null);
            // These copies must follow the call, since InvokeMember writes only into paramArray.
            XDataType = paramArray[1];
            XDataValue = paramArray[2];
        }
        
        /// <summary>
        /// Type array first, then value array, both by value.
        /// </summary>
        public virtual void SetXData(object XDataType, object XDataValue)
        {
            System.Type classType = m_oThis.GetType();
            object[] paramArray = new object[] {
                    XDataType,
                    XDataValue};
            classType.InvokeMember("SetXData", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramArray);
        }
        
        /// <summary>
        /// Sent to the target method Delete, which is a different name from Erase below.
        /// </summary>
        public virtual void Delete()
        {
            System.Type classType = m_oThis.GetType();
            object[] paramArray = new object[0];
            classType.InvokeMember("Delete", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramArray);
        }
        
        /// <summary>
        /// Each call returns a new AcadDictionary wrapper.
        /// </summary>
        public virtual Mirilix.Interop.acad.AcadDictionary GetExtensionDictionary()
        {
            System.Type classType = m_oThis.GetType();
            object[] paramArray = new object[0];
            object returnValue = classType.InvokeMember("GetExtensionDictionary", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramArray);
            return new Mirilix.Interop.acad.AcadDictionary(returnValue);
        }
        
        /// <summary>
        /// Called with no arguments; any result is discarded.
        /// </summary>
        public virtual void Erase()
        {
            System.Type classType = m_oThis.GetType();
            object[] paramArray = new object[0];
            classType.InvokeMember("Erase", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramArray);
        }
        
        /// <summary>
        /// Positional order is count, angle, centre; the raw result is returned.
        /// </summary>
        public virtual object ArrayPolar(int NumberOfObjects, double AngleToFill, object CenterPoint)
        {
            System.Type classType = m_oThis.GetType();
            object[] paramArray = new object[] {
                    NumberOfObjects,
                    AngleToFill,
                    CenterPoint};
            object returnValue = classType.InvokeMember("ArrayPolar", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramArray);
            return returnValue;
        }
        
        /// <summary>
        /// The argument order must match the target's parameter order exactly.
        /// </summary>
        public virtual object ArrayRectangular(int NumberOfRows, int NumberOfColumns, int NumberOfLevels, double DistBetweenRows, double DistBetweenCols, double DistBetweenLevels)
        {
            System.Type classType = m_oThis.GetType();
            object[] paramArray = new object[] {
                    NumberOfRows,
                    NumberOfColumns,
                    NumberOfLevels,
                    DistBetweenRows,
                    DistBetweenCols,
                    DistBetweenLevels};
            object returnValue = classType.InvokeMember("ArrayRectangular", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramArray);
            return returnValue;
        }
        
        /// <summary>
        /// Sends the bool flag.
        /// </summary>
        public virtual void Highlight(bool HighlightFlag)
        {
            System.Type classType = m_oThis.GetType();
            object[] paramArray = new object[] {
                    HighlightFlag};
            classType.InvokeMember("Highlight", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramArray);
        }
        
        /// <summary>
        /// Returns the new object raw, not as an AcadDwfUnderlay.
        /// </summary>
        public virtual object Copy()
        {
            System.Type classType = m_oThis.GetType();
            object[] paramArray = new object[0];
            object returnValue = classType.InvokeMember("Copy", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramArray);
            return returnValue;
        }
        
        /// <summary>
        /// Sends both points untouched, in order.
        /// </summary>
        public virtual void Move(object FromPoint, object ToPoint)
        {
            System.Type classType = m_oThis.GetType();
            object[] paramArray = new object[] {
                    FromPoint,
                    ToPoint};
            classType.InvokeMember("Move", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramArray);
        }
        
        /// <summary>
        /// Sends the base point, then the angle.
        /// </summary>
        public virtual void Rotate(object BasePoint, double RotationAngle)
        {
            System.Type classType = m_oThis.GetType();
            object[] paramArray = new object[] {
                    BasePoint,
                    RotationAngle};
            classType.InvokeMember("Rotate", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramArray);
        }
        
        /// <summary>
        /// Sends two points, then the angle.
        /// </summary>
        public virtual void Rotate3D(object Point1, object Point2, double RotationAngle)
        {
            System.Type classType = m_oThis.GetType();
            object[] paramArray = new object[] {
                    Point1,
                    Point2,
                    RotationAngle};
            classType.InvokeMember("Rotate3D", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramArray);
        }
        
        /// <summary>
        /// The mirrored object comes back raw.
        /// </summary>
        public virtual object Mirror(object Point1, object Point2)
        {
            System.Type classType = m_oThis.GetType();
            object[] paramArray = new object[] {
                    Point1,
                    Point2};
            object returnValue = classType.InvokeMember("Mirror", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramArray);
            return returnValue;
        }
        
        /// <summary>
        /// Sends three points in order and returns the result raw.
        /// </summary>
        public virtual object Mirror3D(object Point1, object Point2, object point3)
        {
            System.Type classType = m_oThis.GetType();
            object[] paramArray = new object[] {
                    Point1,
                    Point2,
                    point3};
            object returnValue = classType.InvokeMember("Mirror3D", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramArray);
            return returnValue;
        }
        
        /// <summary>
        /// Here too, the parameter ScaleFactor hides the property of the same name.
        /// </summary>
        public virtual void ScaleEntity(object BasePoint, double ScaleFactor)
        {
            System.Type classType = m_oThis.GetType();
            object[] paramArray = new object[] {
                    BasePoint,
                    ScaleFactor};
            classType.InvokeMember("ScaleEntity", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramArray);
        }
        
        /// <summary>
        /// Forwards the matrix untouched.
        /// </summary>
        public virtual void TransformBy(object TransformationMatrix)
        {
            System.Type classType = m_oThis.GetType();
            object[] paramArray = new object[] {
                    TransformationMatrix};
            classType.InvokeMember("TransformBy", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramArray);
        }
        
        /// <summary>
        /// No arguments; returns nothing.
        /// </summary>
        public virtual void Update()
        {
            System.Type classType = m_oThis.GetType();
            object[] paramArray = new object[0];
            classType.InvokeMember("Update", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramArray);
        }
        
        /// <summary>
        /// Both outputs are by-reference slots at indices 0 and 1, copied out after the call.
        /// </summary>
        public virtual void GetBoundingBox(out object MinPoint, out object MaxPoint)
        {
            MinPoint = null;
            MaxPoint = null;
            System.Type classType = m_oThis.GetType();
            object[] paramArray = new object[] {
                    MinPoint,
                    MaxPoint};
            System.Reflection.ParameterModifier pm_temp_3 = new System.Reflection.ParameterModifier(2);
            pm_temp_3[0] = true;
            pm_temp_3[1] = true;
            System.Reflection.ParameterModifier[] paramMods = new System.Reflection.ParameterModifier[] {
                    pm_temp_3};
            // Uses the modifier-taking overload so the two slots are treated as by-reference.
            classType.InvokeMember("GetBoundingBox", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramArray, paramMods, System.Globalization.CultureInfo.CurrentCulture, null);
            MinPoint = paramArray[0];
            MaxPoint = paramArray[1];
        }
        
        /// <summary>
        /// Option is sent boxed as the enum, and the result is returned raw.
        /// </summary>
        public virtual object IntersectWith(object IntersectObject, Mirilix.Interop.acad.AcExtendOption option)
        {
            System.Type classType = m_oThis.GetType();
            object[] paramArray = new object[] {
                    IntersectObject,
                    option};
            object returnValue = classType.InvokeMember("IntersectWith", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramArray);
            return returnValue;
        }
        
        /// <summary>
        /// Because it is declared virtual rather than override, this hides Object.ToString. The
        /// target's ToString runs only when the call is made through an AcadDwfUnderlay-typed
        /// reference. String formatting or a call through object uses the inherited version.
        /// </summary>
        public virtual string ToString()
        {
            System.Type classType = m_oThis.GetType();
            object[] paramArray = new object[0];
            object returnValue = classType.InvokeMember("ToString", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramArray);
            return ((string)(returnValue));
        }
        
        /// <summary>
        /// Forwarded by name with no arguments; no lifetime logic lives in this class.
        /// </summary>
        public virtual object GetLifetimeService()
        {
            System.Type classType = m_oThis.GetType();
            object[] paramArray = new object[0];
            object returnValue = classType.InvokeMember("GetLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramArray);
            return returnValue;
        }
        
        /// <summary>
        /// Forwarded by name, and the raw result is returned.
        /// </summary>
        public virtual object InitializeLifetimeService()
        {
            System.Type classType = m_oThis.GetType();
            object[] paramArray = new object[0];
            object returnValue = classType.InvokeMember("InitializeLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramArray);
            return returnValue;
        }
        
        /// <summary>
        /// Sends requestedType as the only argument. A null result passes through the ObjRef cast,
        /// and any other type throws InvalidCastException.
        /// </summary>
        public virtual System.Runtime.Remoting.ObjRef CreateObjRef(System.Type requestedType)
        {
            System.Type classType = m_oThis.GetType();
            object[] paramArray = new object[] {
                    requestedType};
            object returnValue = classType.InvokeMember("CreateObjRef", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramArray);
            return ((System.Runtime.Remoting.ObjRef)(returnValue));
        }
        
        /// <summary>
        /// Unlike ==, this asks the target to decide. As with ToString, the declaration hides
        /// Object.Equals, so a call through an object-typed reference does not reach it.
        /// </summary>
        public virtual bool Equals(object obj)
        {
            System.Type classType = m_oThis.GetType();
            object[] paramArray = new object[] {
                    obj is AcadDwfUnderlay ? ((AcadDwfUnderlay)obj).MirilixInteropHandle : obj};
            // Another wrapper is replaced by the handle it holds before obj is forwarded, so the
            // target compares itself with that handle or with the raw object passed in.
            object returnValue = classType.InvokeMember("Equals", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramArray);
            // The result must be a boxed bool; a null result throws NullReferenceException.
            return ((bool)(returnValue));
        }
        
        /// <summary>
        /// Returns the target's hash, which need not agree with the reference identity that ==
        /// tests. This declaration also hides Object.GetHashCode.
        /// </summary>
        public virtual int GetHashCode()
        {
            System.Type classType = m_oThis.GetType();
            object[] paramArray = new object[0];
            object returnValue = classType.InvokeMember("GetHashCode", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramArray);
            return ((int)(returnValue));
        }
        
        /// <summary>
        /// Returns whatever the target's own GetType member gives back, cast to System.Type.
        /// </summary>
        public virtual System.Type GetType()
        {
            // m_oThis is typed object, so this call is Object.GetType and not this method; the
            // lookup therefore does not recurse.
            System.Type classType = m_oThis.GetType();
            object[] paramArray = new object[0];
            object returnValue = classType.InvokeMember("GetType", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramArray);
            return ((System.Type)(returnValue));
        }
    }
}
