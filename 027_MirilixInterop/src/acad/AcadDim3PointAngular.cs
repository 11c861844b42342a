/*
 * Wraps one object held in m_oThis and presents it as an IAcadDim3PointAngular. Apart from
 * MirilixInteropHandle and the event members, each property getter, property setter and method
 * looks up the member of the same name on the wrapped object's runtime type at run time. It calls
 * that member with Type.InvokeMember, then unboxes or casts the result to the declared type. A few
 * results are wrapped again in other wrapper classes such as AcadDatabase or AcadDictionary, and
 * point-like values travel as plain object in both directions. The Modified event is routed
 * through an IAcadObjectEvents_EventProvider built on first use, and the == and != operators
 * compare the wrapped objects by reference.
 */
namespace Mirilix.Interop.acad {
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// The ComSourceInterfaces attribute declares IAcadObjectEvents as the event source interface
    /// this class exposes to COM clients; the Modified event below is the member that carries it on
    /// the .NET side.
    /// </summary>
    [GuidAttribute("8506092F-B2E4-461C-A87C-E70A0931D06D")]
    [System.Runtime.InteropServices.ComSourceInterfaces(typeof(IAcadObjectEvents))]
    public class AcadDim3PointAngular : InteropMirilixBase, IAcadDim3PointAngular, IAcadObjectEvents_Event {
        
        /// <summary>
        /// The wrapped object that every member reads. The constructor does not check it for null.
        /// It is replaced only through the MirilixInteropHandle setter.
        /// </summary>
        private object m_oThis;
        
        /// <summary>
        /// Null until EventProvider is first read; nothing in this class resets it afterwards, so
        /// one provider serves every later subscription for the lifetime of the wrapper.
        /// </summary>
        private IAcadObjectEvents_EventProvider m_oEventProvider;
        
        /// <summary>
        /// Builds the provider on first read and keeps it. The provider is bound to m_oThis as it
        /// was at that moment. Replacing the wrapped object through MirilixInteropHandle
        /// afterwards does not move existing or later subscriptions to the new object.
        /// </summary>
        public IAcadObjectEvents_EventProvider EventProvider {
            get {
                // The null test is the only guard, so every later read returns the same provider
                // instance, and a handler added through Modified is later removed from that same
                // provider.
                if ((this.m_oEventProvider == null)) {
                    // m_oThis is passed on as it stands; if it is null at this moment, the
                    // provider is built around null, because nothing in this getter checks it.
                    this.m_oEventProvider = new IAcadObjectEvents_EventProvider(this.m_oThis);
                }
                return this.m_oEventProvider;
            }
        }
        
        /// <summary>
        /// Occurs when the Object has Modified
        /// </summary>
        public event IAcadObjectEvents_ModifiedEventHandler Modified {
            add {
                // Adding a handler is a first use that can build the provider, so whichever handle
                // is current at the first add or remove fixes what the provider is bound to.
                this.EventProvider.Modified += value;
            }
            remove {
                // Removal also goes through EventProvider, so removing a handler before any was
                // added still builds a provider; the delegate is handed to the provider's Modified
                // remove accessor unchanged.
                this.EventProvider.Modified -= value;
            }
        }
        
        /// <summary>
        /// This method is used to facilitate the assignment of this object Type.
        /// </summary>
        public static explicit operator AcadDim3PointAngular(ObjectWrapper obj) {
            // The wrapper is built around obj.Value with no type check, so a Value that is not the
            // expected kind of object is noticed only when a member is invoked by name; a null
            // Value gives a wrapper whose member calls throw NullReferenceException at
            // m_oThis.GetType().
            return new AcadDim3PointAngular((obj.Value as object));
        }
        
        /// <summary>
        /// This method is used to equate two proxy objects.
        /// This method actually compares the objects to which the proxies are pointing.
        /// </summary>
        public static bool operator == (AcadDim3PointAngular a,AcadDim3PointAngular b) {
            // ReferenceEquals is true both for the same wrapper on each side and for two null
            // references, so null == null returns true here before any handle is read.
            if (System.Object.ReferenceEquals(a, b)) {
                return true;
            }
            // Casting to object makes these null tests reference comparisons; writing a == null
            // directly would call this operator again and recurse without end.
            if (((object)a == null) 
                        || ((object)b == null)) {
                return false;
            }
            // Both handles are typed object, so this == is reference equality on the wrapped
            // instances. Two wrappers are equal only when they hold the very same object.
            // MirilixInteropHandle is virtual, so an override in a subclass changes what is
            // compared here.
            return a.MirilixInteropHandle == b.MirilixInteropHandle;
        }
        
        /// <summary>
        /// Method is used to compare two proxy objects for inequality
        /// </summary>
        public static bool operator != (AcadDim3PointAngular a, AcadDim3PointAngular b) {
            // Defined as the negation of ==, so the two operators cannot disagree, including the
            // null cases: one null side gives true here, two null sides give false.
            return !(a == b);
        }
        
        /// <summary>
        /// Constructor of the class
        /// </summary>
        public AcadDim3PointAngular(object acadObjectHandle) : 
                base(acadObjectHandle) {
            // The handle is stored here as well as passed to the base constructor, because the
            // members of this class read m_oThis rather than anything held by the base; a null
            // handle is accepted and fails only at the first member call.
            m_oThis = acadObjectHandle;
        }
        
        public virtual string Handle {
            get {
                // m_oThis is typed object, so this call binds to System.Object.GetType and yields
                // the wrapped instance's runtime type, not the GetType member declared at the end
                // of this class.
                System.Type type = m_oThis.GetType();
                // A null argument array means the property is read with no index arguments; the
                // same pattern is used by every getter below.
                object[] arg_s = null;
                // The member is found by its string name at run time, so a misspelt or renamed
                // name here compiles cleanly and throws only when the property is read.
                object ret = type.InvokeMember("Handle", ((System.Reflection.BindingFlags)((System.Reflection.BindingFlags.GetProperty))), null, m_oThis, arg_s);
                // A string cast of null gives null, so an absent value comes back as null; a boxed
                // value of any other type throws InvalidCastException.
                return ((string)(ret));
            }
        }
        
        public virtual string ObjectName {
            get {
                System.Type type = m_oThis.GetType();
                object[] arg_s = null;
                // Read through the same name lookup as Handle; there is no setter, so this wrapper
                // offers no way to write ObjectName.
                object ret = type.InvokeMember("ObjectName", ((System.Reflection.BindingFlags)((System.Reflection.BindingFlags.GetProperty))), null, m_oThis, arg_s);
                return ((string)(ret));
            }
        }
        
        public virtual long ObjectID {
            get {
                System.Type type = m_oThis.GetType();
                object[] arg_s = null;
                object ret = type.InvokeMember("ObjectID", ((System.Reflection.BindingFlags)((System.Reflection.BindingFlags.GetProperty))), null, m_oThis, arg_s);
                // Unboxing requires the boxed value to be exactly a long; a boxed int returned by
                // the wrapped object throws InvalidCastException instead of widening, and a null
                // result throws NullReferenceException.
                return ((long)(ret));
            }
        }
        
        public virtual object Application {
            get {
                System.Type type = m_oThis.GetType();
                object[] arg_s = null;
                object ret = type.InvokeMember("Application", ((System.Reflection.BindingFlags)((System.Reflection.BindingFlags.GetProperty))), null, m_oThis, arg_s);
                // Returned as the raw object with no wrapper and no cast, so callers get whatever
                // the wrapped member returned, null included.
                return ret;
            }
        }
        
        public virtual AcadDatabase Database {
            get {
                System.Type type = m_oThis.GetType();
                object[] arg_s = null;
                object ret = type.InvokeMember("Database", ((System.Reflection.BindingFlags)((System.Reflection.BindingFlags.GetProperty))), null, m_oThis, arg_s);
                // A new AcadDatabase is created on every read, so two reads give two distinct
                // wrapper instances; comparing those two wrappers by reference is false even when
                // both hold the same database object. A null result still yields a wrapper, not
                // null.
                return new AcadDatabase(ret);
            }
        }
        
        public virtual bool HasExtensionDictionary {
            get {
                System.Type type = m_oThis.GetType();
                object[] arg_s = null;
                object ret = type.InvokeMember("HasExtensionDictionary", ((System.Reflection.BindingFlags)((System.Reflection.BindingFlags.GetProperty))), null, m_oThis, arg_s);
                // Unboxing to bool needs a boxed Boolean; a null result throws
                // NullReferenceException and a boxed integer throws InvalidCastException.
                return ((bool)(ret));
            }
        }
        
        public virtual long OwnerID {
            get {
                System.Type type = m_oThis.GetType();
                object[] arg_s = null;
                object ret = type.InvokeMember("OwnerID", ((System.Reflection.BindingFlags)((System.Reflection.BindingFlags.GetProperty))), null, m_oThis, arg_s);
                // Same unboxing rule as ObjectID: the wrapped member must return its value boxed
                // as a long, or this line throws.
                return ((long)(ret));
            }
        }
        
        public virtual object Document {
            get {
                System.Type type = m_oThis.GetType();
                object[] arg_s = null;
                object ret = type.InvokeMember("Document", ((System.Reflection.BindingFlags)((System.Reflection.BindingFlags.GetProperty))), null, m_oThis, arg_s);
                // Passed through unwrapped, like Application, so the caller decides how to use the
                // returned object.
                return ret;
            }
        }
        
		public virtual AcadAcCmColor TrueColor{
			get {
				System.Type type = m_oThis.GetType();
				object[] arg_s = null;
				// Each read asks the wrapped object again; no color value is kept in this wrapper
				// between calls.
				object ret = type.InvokeMember("TrueColor", ((System.Reflection.BindingFlags)((System.Reflection.BindingFlags.GetProperty))), null, m_oThis, arg_s);
				
                // The as object cast has no effect because ret is already typed object; a null
                // result still produces an AcadAcCmColor wrapper, and each read builds a fresh
                // one.
                return new AcadAcCmColor((ret as object));

}
			set {
				System.Type type = m_oThis.GetType();
				// A one-element array carries the new value as the single argument of the property
				// set; every setter below follows this shape.
				object[] arg_s = new object[1];
				// The setter unwraps value and passes its MirilixInteropHandle, so the wrapped
				// object receives the inner color object rather than the AcadAcCmColor wrapper; a
				// null value throws NullReferenceException here, before InvokeMember runs.
				arg_s[0] = ((object)(value.MirilixInteropHandle));
				type.InvokeMember("TrueColor", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.SetProperty)), null, m_oThis, arg_s);				
				}
		}
        
        public virtual string Layer {
            get {
                System.Type type = m_oThis.GetType();
                object[] arg_s = null;
                object ret = type.InvokeMember("Layer", ((System.Reflection.BindingFlags)((System.Reflection.BindingFlags.GetProperty))), null, m_oThis, arg_s);
                // Layer comes back as a string cast, so a null result stays null and any
                // non-string result throws InvalidCastException.
                return ((string)(ret));
            }
            set {
                System.Type type = m_oThis.GetType();
                object[] arg_s = new object[1];
                // The string is boxed as it is, null included; nothing here checks that a layer of
                // that name exists.
                arg_s[0] = ((object)(value));
                // SetProperty with one argument writes the named property; the return value of
                // InvokeMember is not needed for a set, so it is discarded.
                type.InvokeMember("Layer", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.SetProperty)), null, m_oThis, arg_s);
            }
        }
        
        public virtual string Linetype {
            get {
                System.Type type = m_oThis.GetType();
                object[] arg_s = null;
                object ret = type.InvokeMember("Linetype", ((System.Reflection.BindingFlags)((System.Reflection.BindingFlags.GetProperty))), null, m_oThis, arg_s);
                return ((string)(ret));
            }
            set {
                System.Type type = m_oThis.GetType();
                object[] arg_s = new object[1];
                arg_s[0] = ((object)(value));
                // Writing is a separate call from reading, and this class stores no property
                // values, so a read right after a write returns whatever the wrapped object now
                // reports.
                type.InvokeMember("Linetype", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.SetProperty)), null, m_oThis, arg_s);
            }
        }
        
        public virtual double LinetypeScale {
            get {
                System.Type type = m_oThis.GetType();
                object[] arg_s = null;
                object ret = type.InvokeMember("LinetypeScale", ((System.Reflection.BindingFlags)((System.Reflection.BindingFlags.GetProperty))), null, m_oThis, arg_s);
                // Unboxing to double needs a boxed Double; a boxed float or integer throws
                // InvalidCastException rather than converting, and null throws
                // NullReferenceException.
                return ((double)(ret));
            }
            set {
                System.Type type = m_oThis.GetType();
                object[] arg_s = new object[1];
                // No range check is made here; zero or negative scales are boxed and sent
                // unchanged.
                arg_s[0] = ((object)(value));
                type.InvokeMember("LinetypeScale", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.SetProperty)), null, m_oThis, arg_s);
            }
        }
        
        public virtual bool Visible {
            get {
                System.Type type = m_oThis.GetType();
                object[] arg_s = null;
                object ret = type.InvokeMember("Visible", ((System.Reflection.BindingFlags)((System.Reflection.BindingFlags.GetProperty))), null, m_oThis, arg_s);
                // Same Boolean unboxing rule as HasExtensionDictionary.
                return ((bool)(ret));
            }
            set {
                System.Type type = m_oThis.GetType();
                object[] arg_s = new object[1];
                // The flag is boxed as Boolean, so true and false are the only values that can
                // reach the wrapped object through this setter.
                arg_s[0] = ((object)(value));
                type.InvokeMember("Visible", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.SetProperty)), null, m_oThis, arg_s);
            }
        }
        
        public virtual string PlotStyleName {
            get {
                System.Type type = m_oThis.GetType();
                object[] arg_s = null;
                object ret = type.InvokeMember("PlotStyleName", ((System.Reflection.BindingFlags)((System.Reflection.BindingFlags.GetProperty))), null, m_oThis, arg_s);
                return ((string)(ret));
            }
            set {
                System.Type type = m_oThis.GetType();
                object[] arg_s = new object[1];
                // The name is sent as given; no lookup or validation of the plot style name
                // happens in this class.
                arg_s[0] = ((object)(value));
                type.InvokeMember("PlotStyleName", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.SetProperty)), null, m_oThis, arg_s);
            }
        }
        
        public virtual ACAD_LWEIGHT Lineweight {
            get {
                System.Type type = m_oThis.GetType();
                object[] arg_s = null;
				object ret = type.InvokeMember("Lineweight", ((System.Reflection.BindingFlags)((System.Reflection.BindingFlags.GetProperty))), null, m_oThis, arg_s);
				// Unboxing to an enum succeeds when the boxed value is that enum or its underlying
				// integer type; any other boxed type throws InvalidCastException.
				return ((ACAD_LWEIGHT)(ret));
            }
            set {
                System.Type type = m_oThis.GetType();
                object[] arg_s = new object[1];
                // The enum is boxed as ACAD_LWEIGHT, not converted to a plain integer first, and
                // handed to the wrapped object in that form.
                arg_s[0] = ((object)(value));
                type.InvokeMember("Lineweight", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.SetProperty)), null, m_oThis, arg_s);
            }
        }
        
        public virtual string EntityTransparency {
            get {
                System.Type type = m_oThis.GetType();
                object[] arg_s = null;
                object ret = type.InvokeMember("EntityTransparency", ((System.Reflection.BindingFlags)((System.Reflection.BindingFlags.GetProperty))), null, m_oThis, arg_s);
                // EntityTransparency is read as a string, not as a number, so any numeric meaning
                // is left to the caller to parse.
                return ((string)(ret));
            }
            set {
                System.Type type = m_oThis.GetType();
                object[] arg_s = new object[1];
                // Passed as a string; no parsing or range check happens here, so any text reaches
                // the wrapped object.
                arg_s[0] = ((object)(value));
                type.InvokeMember("EntityTransparency", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.SetProperty)), null, m_oThis, arg_s);
            }
        }
        
		public virtual AcadHyperlinks Hyperlinks{
			get {
				System.Type type = m_oThis.GetType();
				object[] arg_s = null;
				object ret = type.InvokeMember("Hyperlinks", ((System.Reflection.BindingFlags)((System.Reflection.BindingFlags.GetProperty))), null, m_oThis, arg_s);
				
			    // Read-only: a new AcadHyperlinks wrapper is built around each result, so nothing
			    // is cached and a null result still becomes a wrapper.
			    return new AcadHyperlinks((ret as object));

}
		}
		
        public virtual string Material {
            get {
                System.Type type = m_oThis.GetType();
                object[] arg_s = null;
                object ret = type.InvokeMember("Material", ((System.Reflection.BindingFlags)((System.Reflection.BindingFlags.GetProperty))), null, m_oThis, arg_s);
                // Material is read as a name string; null stays null.
                return ((string)(ret));
            }
            set {
                System.Type type = m_oThis.GetType();
                object[] arg_s = new object[1];
                // The name is written without checking that it exists; an unknown name is left for
                // the wrapped member to handle.
                arg_s[0] = ((object)(value));
                type.InvokeMember("Material", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.SetProperty)), null, m_oThis, arg_s);
            }
        }
        
        public virtual string EntityName {
            get {
                System.Type type = m_oThis.GetType();
                object[] arg_s = null;
                object ret = type.InvokeMember("EntityName", ((System.Reflection.BindingFlags)((System.Reflection.BindingFlags.GetProperty))), null, m_oThis, arg_s);
                // Read-only string; there is no setter in this class for EntityName.
                return ((string)(ret));
            }
        }
        
        public virtual int EntityType {
            get {
                System.Type type = m_oThis.GetType();
                object[] arg_s = null;
                object ret = type.InvokeMember("EntityType", ((System.Reflection.BindingFlags)((System.Reflection.BindingFlags.GetProperty))), null, m_oThis, arg_s);
                // Unboxing needs a boxed Int32; a boxed short or long throws InvalidCastException,
                // and null throws NullReferenceException.
                return ((int)(ret));
            }
        }
        
        public virtual ACAD_COLOR color {
            get {
                System.Type type = m_oThis.GetType();
                object[] arg_s = null;
                // The string passed to InvokeMember is the lowercase name color, matching this
                // property's own spelling; no IgnoreCase flag is set.
                object ret = type.InvokeMember("color", ((System.Reflection.BindingFlags)((System.Reflection.BindingFlags.GetProperty))), null, m_oThis, arg_s);
                // Same enum unboxing rule as Lineweight, here for ACAD_COLOR.
                return ((ACAD_COLOR)(ret));
            }
            set {
                System.Type type = m_oThis.GetType();
                object[] arg_s = new object[1];
                // Boxed as ACAD_COLOR; a value outside the enum's named members is still boxed and
                // sent, since a C# enum holds any value of its underlying type.
                arg_s[0] = ((object)(value));
                type.InvokeMember("color", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.SetProperty)), null, m_oThis, arg_s);
            }
        }
        
        public virtual object Normal {
            get {
                System.Type type = m_oThis.GetType();
                object[] arg_s = null;
                object ret = type.InvokeMember("Normal", ((System.Reflection.BindingFlags)((System.Reflection.BindingFlags.GetProperty))), null, m_oThis, arg_s);
                // Returned unconverted; callers must cast it to whatever array or point type the
                // wrapped member actually returns.
                return ret;
            }
            set {
                System.Type type = m_oThis.GetType();
                object[] arg_s = new object[1];
                // The value goes through uncast as object, so the caller must supply the exact
                // shape the wrapped member expects; nothing here checks its length or element
                // type.
                arg_s[0] = value;
                type.InvokeMember("Normal", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.SetProperty)), null, m_oThis, arg_s);
            }
        }
        
        public virtual double Rotation {
            get {
                System.Type type = m_oThis.GetType();
                object[] arg_s = null;
                object ret = type.InvokeMember("Rotation", ((System.Reflection.BindingFlags)((System.Reflection.BindingFlags.GetProperty))), null, m_oThis, arg_s);
                // Unboxed from a boxed Double; no conversion between angle units happens in this
                // wrapper.
                return ((double)(ret));
            }
            set {
                System.Type type = m_oThis.GetType();
                object[] arg_s = new object[1];
                // The double is passed through without normalisation, so 7.0 reaches the wrapped
                // object as 7.0 and is not reduced to any range here.
                arg_s[0] = ((object)(value));
                type.InvokeMember("Rotation", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.SetProperty)), null, m_oThis, arg_s);
            }
        }
        
        public virtual object TextPosition {
            get {
                System.Type type = m_oThis.GetType();
                object[] arg_s = null;
                object ret = type.InvokeMember("TextPosition", ((System.Reflection.BindingFlags)((System.Reflection.BindingFlags.GetProperty))), null, m_oThis, arg_s);
                // TextPosition comes back as the raw object, like Normal, with no conversion.
                return ret;
            }
            set {
                System.Type type = m_oThis.GetType();
                object[] arg_s = new object[1];
                // As with Normal, the point is sent uncast, and its layout is not checked here.
                arg_s[0] = value;
                type.InvokeMember("TextPosition", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.SetProperty)), null, m_oThis, arg_s);
            }
        }
        
        public virtual double TextRotation {
            get {
                System.Type type = m_oThis.GetType();
                object[] arg_s = null;
                object ret = type.InvokeMember("TextRotation", ((System.Reflection.BindingFlags)((System.Reflection.BindingFlags.GetProperty))), null, m_oThis, arg_s);
                // TextRotation unboxes the same way as Rotation, from a boxed Double.
                return ((double)(ret));
            }
            set {
                System.Type type = m_oThis.GetType();
                object[] arg_s = new object[1];
                // TextRotation and Rotation are separate names sent in separate calls; setting one
                // here never touches the other.
                arg_s[0] = ((object)(value));
                type.InvokeMember("TextRotation", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.SetProperty)), null, m_oThis, arg_s);
            }
        }
        
        public virtual string TextOverride {
            get {
                System.Type type = m_oThis.GetType();
                object[] arg_s = null;
                object ret = type.InvokeMember("TextOverride", ((System.Reflection.BindingFlags)((System.Reflection.BindingFlags.GetProperty))), null, m_oThis, arg_s);
                // A null result stays null after the string cast; non-string results throw
                // InvalidCastException.
                return ((string)(ret));
            }
            set {
                System.Type type = m_oThis.GetType();
                object[] arg_s = new object[1];
                // An empty string or null is passed on as is; this class gives neither a meaning
                // of its own.
                arg_s[0] = ((object)(value));
                type.InvokeMember("TextOverride", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.SetProperty)), null, m_oThis, arg_s);
            }
        }
        
        public virtual string StyleName {
            get {
                System.Type type = m_oThis.GetType();
                object[] arg_s = null;
                object ret = type.InvokeMember("StyleName", ((System.Reflection.BindingFlags)((System.Reflection.BindingFlags.GetProperty))), null, m_oThis, arg_s);
                // StyleName is returned as the wrapped member's string, unchanged.
                return ((string)(ret));
            }
            set {
                System.Type type = m_oThis.GetType();
                object[] arg_s = new object[1];
                // The style name is not checked here against anything; a name the wrapped object
                // does not know goes through unchanged.
                arg_s[0] = ((object)(value));
                type.InvokeMember("StyleName", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.SetProperty)), null, m_oThis, arg_s);
            }
        }
        
        public virtual ACAD_COLOR TextColor {
            get {
                System.Type type = m_oThis.GetType();
                object[] arg_s = null;
                object ret = type.InvokeMember("TextColor", ((System.Reflection.BindingFlags)((System.Reflection.BindingFlags.GetProperty))), null, m_oThis, arg_s);
                // Same ACAD_COLOR unboxing as color, for the text color.
                return ((ACAD_COLOR)(ret));
            }
            set {
                System.Type type = m_oThis.GetType();
                object[] arg_s = new object[1];
                // Boxed as ACAD_COLOR and sent; the text color and the color property are written
                // by separate calls.
                arg_s[0] = ((object)(value));
                type.InvokeMember("TextColor", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.SetProperty)), null, m_oThis, arg_s);
            }
        }
        
        public virtual string DecimalSeparator {
            get {
                System.Type type = m_oThis.GetType();
                object[] arg_s = null;
                object ret = type.InvokeMember("DecimalSeparator", ((System.Reflection.BindingFlags)((System.Reflection.BindingFlags.GetProperty))), null, m_oThis, arg_s);
                // Returned as a string, so the separator may be any length the wrapped member
                // reports.
                return ((string)(ret));
            }
            set {
                System.Type type = m_oThis.GetType();
                object[] arg_s = new object[1];
                // Any string, including an empty one or one longer than one character, is handed
                // on unchanged.
                arg_s[0] = ((object)(value));
                type.InvokeMember("DecimalSeparator", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.SetProperty)), null, m_oThis, arg_s);
            }
        }
        
        public virtual double TextGap {
            get {
                System.Type type = m_oThis.GetType();
                object[] arg_s = null;
                object ret = type.InvokeMember("TextGap", ((System.Reflection.BindingFlags)((System.Reflection.BindingFlags.GetProperty))), null, m_oThis, arg_s);
                // Double unboxing as for LinetypeScale; a null result throws
                // NullReferenceException.
                return ((double)(ret));
            }
            set {
                System.Type type = m_oThis.GetType();
                object[] arg_s = new object[1];
                // A negative or zero gap is sent as is; no check is made on the sign here.
                arg_s[0] = ((object)(value));
                type.InvokeMember("TextGap", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.SetProperty)), null, m_oThis, arg_s);
            }
        }
        
        public virtual string TextPrefix {
            get {
                System.Type type = m_oThis.GetType();
                object[] arg_s = null;
                object ret = type.InvokeMember("TextPrefix", ((System.Reflection.BindingFlags)((System.Reflection.BindingFlags.GetProperty))), null, m_oThis, arg_s);
                // Returned as a string; null stays null.
                return ((string)(ret));
            }
            set {
                System.Type type = m_oThis.GetType();
                object[] arg_s = new object[1];
                // Sent as a plain string; this class adds nothing to it.
                arg_s[0] = ((object)(value));
                type.InvokeMember("TextPrefix", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.SetProperty)), null, m_oThis, arg_s);
            }
        }
        
        public virtual string TextSuffix {
            get {
                System.Type type = m_oThis.GetType();
                object[] arg_s = null;
                object ret = type.InvokeMember("TextSuffix", ((System.Reflection.BindingFlags)((System.Reflection.BindingFlags.GetProperty))), null, m_oThis, arg_s);
                return ((string)(ret));
            }
            set {
                System.Type type = m_oThis.GetType();
                object[] arg_s = new object[1];
                // TextPrefix and TextSuffix are written by separate calls, so setting both takes
                // two name lookups and two calls to the wrapped object.
                arg_s[0] = ((object)(value));
                type.InvokeMember("TextSuffix", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.SetProperty)), null, m_oThis, arg_s);
            }
        }
        
        public virtual double ScaleFactor {
            get {
                System.Type type = m_oThis.GetType();
                object[] arg_s = null;
                object ret = type.InvokeMember("ScaleFactor", ((System.Reflection.BindingFlags)((System.Reflection.BindingFlags.GetProperty))), null, m_oThis, arg_s);
                // The property read here is distinct from the ScaleEntity method, which sends its
                // own parameter and never reads this value.
                return ((double)(ret));
            }
            set {
                System.Type type = m_oThis.GetType();
                object[] arg_s = new object[1];
                // No range check; zero or negative factors are boxed and sent unchanged.
                arg_s[0] = ((object)(value));
                type.InvokeMember("ScaleFactor", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.SetProperty)), null, m_oThis, arg_s);
            }
        }
        
        public virtual AcDimVerticalJustification VerticalTextPosition {
            get {
                System.Type type = m_oThis.GetType();
                object[] arg_s = null;
                object ret = type.InvokeMember("VerticalTextPosition", ((System.Reflection.BindingFlags)((System.Reflection.BindingFlags.GetProperty))), null, m_oThis, arg_s);
                // Enum unboxing as for Lineweight, for AcDimVerticalJustification.
                return ((AcDimVerticalJustification)(ret));
            }
            set {
                System.Type type = m_oThis.GetType();
                object[] arg_s = new object[1];
                // Boxed as AcDimVerticalJustification, not as an integer.
                arg_s[0] = ((object)(value));
                type.InvokeMember("VerticalTextPosition", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.SetProperty)), null, m_oThis, arg_s);
            }
        }
        
        public virtual AcDimPrecision TolerancePrecision {
            get {
                System.Type type = m_oThis.GetType();
                object[] arg_s = null;
                object ret = type.InvokeMember("TolerancePrecision", ((System.Reflection.BindingFlags)((System.Reflection.BindingFlags.GetProperty))), null, m_oThis, arg_s);
                // Enum unboxing as for Lineweight, for AcDimPrecision.
                return ((AcDimPrecision)(ret));
            }
            set {
                System.Type type = m_oThis.GetType();
                object[] arg_s = new object[1];
                // Any AcDimPrecision value, named or not, is boxed and sent.
                arg_s[0] = ((object)(value));
                type.InvokeMember("TolerancePrecision", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.SetProperty)), null, m_oThis, arg_s);
            }
        }
        
        public virtual double ToleranceHeightScale {
            get {
                System.Type type = m_oThis.GetType();
                object[] arg_s = null;
                object ret = type.InvokeMember("ToleranceHeightScale", ((System.Reflection.BindingFlags)((System.Reflection.BindingFlags.GetProperty))), null, m_oThis, arg_s);
                // Double unboxing; the boxed value must be exactly a Double.
                return ((double)(ret));
            }
            set {
                System.Type type = m_oThis.GetType();
                object[] arg_s = new object[1];
                // The scale goes through unchecked, so zero or negative values reach the wrapped
                // object.
                arg_s[0] = ((object)(value));
                type.InvokeMember("ToleranceHeightScale", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.SetProperty)), null, m_oThis, arg_s);
            }
        }
        
        public virtual double ToleranceLowerLimit {
            get {
                System.Type type = m_oThis.GetType();
                object[] arg_s = null;
                object ret = type.InvokeMember("ToleranceLowerLimit", ((System.Reflection.BindingFlags)((System.Reflection.BindingFlags.GetProperty))), null, m_oThis, arg_s);
                // The lower limit is read independently of the upper limit; no relation between
                // the two is enforced here.
                return ((double)(ret));
            }
            set {
                System.Type type = m_oThis.GetType();
                object[] arg_s = new object[1];
                // There is no check that the lower limit stays at or below ToleranceUpperLimit;
                // each limit is written by its own call, so the wrapped object sees them one at a
                // time.
                arg_s[0] = ((object)(value));
                type.InvokeMember("ToleranceLowerLimit", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.SetProperty)), null, m_oThis, arg_s);
            }
        }
        
        public virtual AcDimTextMovement TextMovement {
            get {
                System.Type type = m_oThis.GetType();
                object[] arg_s = null;
                object ret = type.InvokeMember("TextMovement", ((System.Reflection.BindingFlags)((System.Reflection.BindingFlags.GetProperty))), null, m_oThis, arg_s);
                // Enum unboxing as for Lineweight, for AcDimTextMovement.
                return ((AcDimTextMovement)(ret));
            }
            set {
                System.Type type = m_oThis.GetType();
                object[] arg_s = new object[1];
                // Boxed as AcDimTextMovement and sent by name.
                arg_s[0] = ((object)(value));
                type.InvokeMember("TextMovement", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.SetProperty)), null, m_oThis, arg_s);
            }
        }
        
        public virtual AcDimToleranceMethod ToleranceDisplay {
            get {
                System.Type type = m_oThis.GetType();
                object[] arg_s = null;
                object ret = type.InvokeMember("ToleranceDisplay", ((System.Reflection.BindingFlags)((System.Reflection.BindingFlags.GetProperty))), null, m_oThis, arg_s);
                // Enum unboxing as for Lineweight, for AcDimToleranceMethod.
                return ((AcDimToleranceMethod)(ret));
            }
            set {
                System.Type type = m_oThis.GetType();
                object[] arg_s = new object[1];
                // Boxed as AcDimToleranceMethod; the tolerance limits are not touched when this is
                // set.
                arg_s[0] = ((object)(value));
                type.InvokeMember("ToleranceDisplay", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.SetProperty)), null, m_oThis, arg_s);
            }
        }
        
        public virtual AcDimToleranceJustify ToleranceJustification {
            get {
                System.Type type = m_oThis.GetType();
                object[] arg_s = null;
                object ret = type.InvokeMember("ToleranceJustification", ((System.Reflection.BindingFlags)((System.Reflection.BindingFlags.GetProperty))), null, m_oThis, arg_s);
                // Enum unboxing as for Lineweight, for AcDimToleranceJustify.
                return ((AcDimToleranceJustify)(ret));
            }
            set {
                System.Type type = m_oThis.GetType();
                object[] arg_s = new object[1];
                // Boxed as AcDimToleranceJustify and sent by name.
                arg_s[0] = ((object)(value));
                type.InvokeMember("ToleranceJustification", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.SetProperty)), null, m_oThis, arg_s);
            }
        }
        
        public virtual double ToleranceUpperLimit {
            get {
                System.Type type = m_oThis.GetType();
                object[] arg_s = null;
                object ret = type.InvokeMember("ToleranceUpperLimit", ((System.Reflection.BindingFlags)((System.Reflection.BindingFlags.GetProperty))), null, m_oThis, arg_s);
                // Read independently of ToleranceLowerLimit; this wrapper never compares the two.
                return ((double)(ret));
            }
            set {
                System.Type type = m_oThis.GetType();
                object[] arg_s = new object[1];
                // Written by its own call, like the lower limit, with no ordering check between
                // them.
                arg_s[0] = ((object)(value));
                type.InvokeMember("ToleranceUpperLimit", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.SetProperty)), null, m_oThis, arg_s);
            }
        }
        
        public virtual string TextStyle {
            get {
                System.Type type = m_oThis.GetType();
                object[] arg_s = null;
                object ret = type.InvokeMember("TextStyle", ((System.Reflection.BindingFlags)((System.Reflection.BindingFlags.GetProperty))), null, m_oThis, arg_s);
                // The text style name comes back as a string; null stays null.
                return ((string)(ret));
            }
            set {
                System.Type type = m_oThis.GetType();
                object[] arg_s = new object[1];
                // Sent unchanged; this setter is separate from StyleName and writes only
                // TextStyle.
                arg_s[0] = ((object)(value));
                type.InvokeMember("TextStyle", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.SetProperty)), null, m_oThis, arg_s);
            }
        }
        
        public virtual double TextHeight {
            get {
                System.Type type = m_oThis.GetType();
                object[] arg_s = null;
                object ret = type.InvokeMember("TextHeight", ((System.Reflection.BindingFlags)((System.Reflection.BindingFlags.GetProperty))), null, m_oThis, arg_s);
                // Double unboxing as for LinetypeScale.
                return ((double)(ret));
            }
            set {
                System.Type type = m_oThis.GetType();
                object[] arg_s = new object[1];
                // No check on the height value here; zero or negative heights are boxed and sent.
                arg_s[0] = ((object)(value));
                type.InvokeMember("TextHeight", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.SetProperty)), null, m_oThis, arg_s);
            }
        }
        
        public virtual bool SuppressLeadingZeros {
            get {
                System.Type type = m_oThis.GetType();
                object[] arg_s = null;
                object ret = type.InvokeMember("SuppressLeadingZeros", ((System.Reflection.BindingFlags)((System.Reflection.BindingFlags.GetProperty))), null, m_oThis, arg_s);
                // Boolean unboxing; null throws NullReferenceException.
                return ((bool)(ret));
            }
            set {
                System.Type type = m_oThis.GetType();
                object[] arg_s = new object[1];
                // Leading and trailing zero flags are set by separate calls; setting one never
                // changes the other in this class.
                arg_s[0] = ((object)(value));
                type.InvokeMember("SuppressLeadingZeros", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.SetProperty)), null, m_oThis, arg_s);
            }
        }
        
        public virtual bool SuppressTrailingZeros {
            get {
                System.Type type = m_oThis.GetType();
                object[] arg_s = null;
                object ret = type.InvokeMember("SuppressTrailingZeros", ((System.Reflection.BindingFlags)((System.Reflection.BindingFlags.GetProperty))), null, m_oThis, arg_s);
                return ((bool)(ret));
            }
            set {
                System.Type type = m_oThis.GetType();
                object[] arg_s = new object[1];
                // Boxed as Boolean and sent by name.
                arg_s[0] = ((object)(value));
                type.InvokeMember("SuppressTrailingZeros", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.SetProperty)), null, m_oThis, arg_s);
            }
        }
        
        public virtual bool ToleranceSuppressLeadingZeros {
            get {
                System.Type type = m_oThis.GetType();
                object[] arg_s = null;
                object ret = type.InvokeMember("ToleranceSuppressLeadingZeros", ((System.Reflection.BindingFlags)((System.Reflection.BindingFlags.GetProperty))), null, m_oThis, arg_s);
                // The tolerance zero flags are distinct names from SuppressLeadingZeros and
                // SuppressTrailingZeros, read and written separately.
                return ((bool)(ret));
            }
            set {
                System.Type type = m_oThis.GetType();
                object[] arg_s = new object[1];
                // Boxed as Boolean; only the tolerance flag named here is written.
                arg_s[0] = ((object)(value));
                type.InvokeMember("ToleranceSuppressLeadingZeros", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.SetProperty)), null, m_oThis, arg_s);
            }
        }
        
        public virtual bool ToleranceSuppressTrailingZeros {
            get {
                System.Type type = m_oThis.GetType();
                object[] arg_s = null;
                object ret = type.InvokeMember("ToleranceSuppressTrailingZeros", ((System.Reflection.BindingFlags)((System.Reflection.BindingFlags.GetProperty))), null, m_oThis, arg_s);
                return ((bool)(ret));
            }
            set {
                System.Type type = m_oThis.GetType();
                object[] arg_s = new object[1];
                // Boxed as Boolean and sent by name, independently of the leading-zero tolerance
                // flag.
                arg_s[0] = ((object)(value));
                type.InvokeMember("ToleranceSuppressTrailingZeros", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.SetProperty)), null, m_oThis, arg_s);
            }
        }
        
        public virtual bool TextFill {
            get {
                System.Type type = m_oThis.GetType();
                object[] arg_s = null;
                object ret = type.InvokeMember("TextFill", ((System.Reflection.BindingFlags)((System.Reflection.BindingFlags.GetProperty))), null, m_oThis, arg_s);
                // Boolean unboxing; the flag is read independently of TextFillColor.
                return ((bool)(ret));
            }
            set {
                System.Type type = m_oThis.GetType();
                object[] arg_s = new object[1];
                // Setting TextFill and setting TextFillColor are independent calls; this class
                // does not link them.
                arg_s[0] = ((object)(value));
                type.InvokeMember("TextFill", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.SetProperty)), null, m_oThis, arg_s);
            }
        }
        
        public virtual ACAD_COLOR TextFillColor {
            get {
                System.Type type = m_oThis.GetType();
                object[] arg_s = null;
                object ret = type.InvokeMember("TextFillColor", ((System.Reflection.BindingFlags)((System.Reflection.BindingFlags.GetProperty))), null, m_oThis, arg_s);
                // Enum unboxing as for Lineweight, for ACAD_COLOR.
                return ((ACAD_COLOR)(ret));
            }
            set {
                System.Type type = m_oThis.GetType();
                object[] arg_s = new object[1];
                // Sent whether or not TextFill is on; no check ties the two together here.
                arg_s[0] = ((object)(value));
                type.InvokeMember("TextFillColor", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.SetProperty)), null, m_oThis, arg_s);
            }
        }
        
        public virtual bool DimTxtDirection {
            get {
                System.Type type = m_oThis.GetType();
                object[] arg_s = null;
                object ret = type.InvokeMember("DimTxtDirection", ((System.Reflection.BindingFlags)((System.Reflection.BindingFlags.GetProperty))), null, m_oThis, arg_s);
                // Boolean unboxing; null throws NullReferenceException.
                return ((bool)(ret));
            }
            set {
                System.Type type = m_oThis.GetType();
                object[] arg_s = new object[1];
                // Boxed as Boolean and sent by name.
                arg_s[0] = ((object)(value));
                type.InvokeMember("DimTxtDirection", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.SetProperty)), null, m_oThis, arg_s);
            }
        }
        
        public virtual object ExtLine1EndPoint {
            get {
                System.Type type = m_oThis.GetType();
                object[] arg_s = null;
                object ret = type.InvokeMember("ExtLine1EndPoint", ((System.Reflection.BindingFlags)((System.Reflection.BindingFlags.GetProperty))), null, m_oThis, arg_s);
                // Returned as the raw object; its layout is whatever the wrapped member returns.
                return ret;
            }
            set {
                System.Type type = m_oThis.GetType();
                object[] arg_s = new object[1];
                // The point is sent uncast, like Normal; its shape is not checked here.
                arg_s[0] = value;
                type.InvokeMember("ExtLine1EndPoint", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.SetProperty)), null, m_oThis, arg_s);
            }
        }
        
        public virtual object ExtLine2EndPoint {
            get {
                System.Type type = m_oThis.GetType();
                object[] arg_s = null;
                object ret = type.InvokeMember("ExtLine2EndPoint", ((System.Reflection.BindingFlags)((System.Reflection.BindingFlags.GetProperty))), null, m_oThis, arg_s);
                // Same raw pass-through as ExtLine1EndPoint, under its own member name.
                return ret;
            }
            set {
                System.Type type = m_oThis.GetType();
                object[] arg_s = new object[1];
                // Sent uncast; the two extension line points are written by separate calls.
                arg_s[0] = value;
                type.InvokeMember("ExtLine2EndPoint", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.SetProperty)), null, m_oThis, arg_s);
            }
        }
        
        public virtual object AngleVertex {
            get {
                System.Type type = m_oThis.GetType();
                object[] arg_s = null;
                object ret = type.InvokeMember("AngleVertex", ((System.Reflection.BindingFlags)((System.Reflection.BindingFlags.GetProperty))), null, m_oThis, arg_s);
                // AngleVertex is returned unconverted, like the other point properties.
                return ret;
            }
            set {
                System.Type type = m_oThis.GetType();
                object[] arg_s = new object[1];
                // Sent uncast; moving the vertex here does not touch either extension line point
                // in this class.
                arg_s[0] = value;
                type.InvokeMember("AngleVertex", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.SetProperty)), null, m_oThis, arg_s);
            }
        }
        
        public virtual AcDimPrecision TextPrecision {
            get {
                System.Type type = m_oThis.GetType();
                object[] arg_s = null;
                object ret = type.InvokeMember("TextPrecision", ((System.Reflection.BindingFlags)((System.Reflection.BindingFlags.GetProperty))), null, m_oThis, arg_s);
                // Enum unboxing as for TolerancePrecision; the two precisions are separate names.
                return ((AcDimPrecision)(ret));
            }
            set {
                System.Type type = m_oThis.GetType();
                object[] arg_s = new object[1];
                // Boxed as AcDimPrecision; writing TextPrecision leaves TolerancePrecision alone.
                arg_s[0] = ((object)(value));
                type.InvokeMember("TextPrecision", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.SetProperty)), null, m_oThis, arg_s);
            }
        }
        
        public virtual AcAngleUnits AngleFormat {
            get {
                System.Type type = m_oThis.GetType();
                object[] arg_s = null;
                object ret = type.InvokeMember("AngleFormat", ((System.Reflection.BindingFlags)((System.Reflection.BindingFlags.GetProperty))), null, m_oThis, arg_s);
                // Enum unboxing as for Lineweight, for AcAngleUnits.
                return ((AcAngleUnits)(ret));
            }
            set {
                System.Type type = m_oThis.GetType();
                object[] arg_s = new object[1];
                // Boxed as AcAngleUnits; this changes only the named format property, not
                // Measurement or any stored angle.
                arg_s[0] = ((object)(value));
                type.InvokeMember("AngleFormat", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.SetProperty)), null, m_oThis, arg_s);
            }
        }
        
        public virtual ACAD_COLOR DimensionLineColor {
            get {
                System.Type type = m_oThis.GetType();
                object[] arg_s = null;
                object ret = type.InvokeMember("DimensionLineColor", ((System.Reflection.BindingFlags)((System.Reflection.BindingFlags.GetProperty))), null, m_oThis, arg_s);
                // Enum unboxing as for Lineweight, for ACAD_COLOR.
                return ((ACAD_COLOR)(ret));
            }
            set {
                System.Type type = m_oThis.GetType();
                object[] arg_s = new object[1];
                // Boxed as ACAD_COLOR; the dimension line and extension line colors are separate
                // names.
                arg_s[0] = ((object)(value));
                type.InvokeMember("DimensionLineColor", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.SetProperty)), null, m_oThis, arg_s);
            }
        }
        
        public virtual ACAD_COLOR ExtensionLineColor {
            get {
                System.Type type = m_oThis.GetType();
                object[] arg_s = null;
                object ret = type.InvokeMember("ExtensionLineColor", ((System.Reflection.BindingFlags)((System.Reflection.BindingFlags.GetProperty))), null, m_oThis, arg_s);
                // Same ACAD_COLOR unboxing for the extension line color.
                return ((ACAD_COLOR)(ret));
            }
            set {
                System.Type type = m_oThis.GetType();
                object[] arg_s = new object[1];
                // Sent by its own name; DimensionLineColor is not changed by this call.
                arg_s[0] = ((object)(value));
                type.InvokeMember("ExtensionLineColor", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.SetProperty)), null, m_oThis, arg_s);
            }
        }
        
        public virtual double ExtensionLineExtend {
            get {
                System.Type type = m_oThis.GetType();
                object[] arg_s = null;
                object ret = type.InvokeMember("ExtensionLineExtend", ((System.Reflection.BindingFlags)((System.Reflection.BindingFlags.GetProperty))), null, m_oThis, arg_s);
                // Double unboxing; the boxed value must be exactly a Double.
                return ((double)(ret));
            }
            set {
                System.Type type = m_oThis.GetType();
                object[] arg_s = new object[1];
                // No range check; a zero or negative value is sent unchanged.
                arg_s[0] = ((object)(value));
                type.InvokeMember("ExtensionLineExtend", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.SetProperty)), null, m_oThis, arg_s);
            }
        }
        
        public virtual AcDimFit Fit {
            get {
                System.Type type = m_oThis.GetType();
                object[] arg_s = null;
                object ret = type.InvokeMember("Fit", ((System.Reflection.BindingFlags)((System.Reflection.BindingFlags.GetProperty))), null, m_oThis, arg_s);
                // Enum unboxing as for Lineweight, for AcDimFit.
                return ((AcDimFit)(ret));
            }
            set {
                System.Type type = m_oThis.GetType();
                object[] arg_s = new object[1];
                // Boxed as AcDimFit and sent by name.
                arg_s[0] = ((object)(value));
                type.InvokeMember("Fit", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.SetProperty)), null, m_oThis, arg_s);
            }
        }
        
        public virtual AcDimHorizontalJustification HorizontalTextPosition {
            get {
                System.Type type = m_oThis.GetType();
                object[] arg_s = null;
                object ret = type.InvokeMember("HorizontalTextPosition", ((System.Reflection.BindingFlags)((System.Reflection.BindingFlags.GetProperty))), null, m_oThis, arg_s);
                // Enum unboxing as for Lineweight, for AcDimHorizontalJustification.
                return ((AcDimHorizontalJustification)(ret));
            }
            set {
                System.Type type = m_oThis.GetType();
                object[] arg_s = new object[1];
                // Boxed as AcDimHorizontalJustification; the vertical position is a separate
                // property.
                arg_s[0] = ((object)(value));
                type.InvokeMember("HorizontalTextPosition", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.SetProperty)), null, m_oThis, arg_s);
            }
        }
        
        public virtual ACAD_LWEIGHT ExtensionLineWeight {
            get {
                System.Type type = m_oThis.GetType();
                object[] arg_s = null;
				object ret = type.InvokeMember("ExtensionLineWeight", ((System.Reflection.BindingFlags)((System.Reflection.BindingFlags.GetProperty))), null, m_oThis, arg_s);
				// Same ACAD_LWEIGHT unboxing as Lineweight, under its own member name.
				return ((ACAD_LWEIGHT)(ret));
            }
            set {
                System.Type type = m_oThis.GetType();
                object[] arg_s = new object[1];
                // Boxed as ACAD_LWEIGHT; Lineweight and DimensionLineWeight are separate names and
                // unaffected.
                arg_s[0] = ((object)(value));
                type.InvokeMember("ExtensionLineWeight", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.SetProperty)), null, m_oThis, arg_s);
            }
        }
        
        public virtual bool DimLine1Suppress {
            get {
                System.Type type = m_oThis.GetType();
                object[] arg_s = null;
                object ret = type.InvokeMember("DimLine1Suppress", ((System.Reflection.BindingFlags)((System.Reflection.BindingFlags.GetProperty))), null, m_oThis, arg_s);
                // Boolean unboxing; null throws NullReferenceException.
                return ((bool)(ret));
            }
            set {
                System.Type type = m_oThis.GetType();
                object[] arg_s = new object[1];
                // The two dimension line flags are written by separate calls, each by its own
                // name.
                arg_s[0] = ((object)(value));
                type.InvokeMember("DimLine1Suppress", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.SetProperty)), null, m_oThis, arg_s);
            }
        }
        
        public virtual bool DimLine2Suppress {
            get {
                System.Type type = m_oThis.GetType();
                object[] arg_s = null;
                object ret = type.InvokeMember("DimLine2Suppress", ((System.Reflection.BindingFlags)((System.Reflection.BindingFlags.GetProperty))), null, m_oThis, arg_s);
                return ((bool)(ret));
            }
            set {
                System.Type type = m_oThis.GetType();
                object[] arg_s = new object[1];
                // Boxed as Boolean and sent independently of DimLine1Suppress.
                arg_s[0] = ((object)(value));
                type.InvokeMember("DimLine2Suppress", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.SetProperty)), null, m_oThis, arg_s);
            }
        }
        
        public virtual bool ExtLine1Suppress {
            get {
                System.Type type = m_oThis.GetType();
                object[] arg_s = null;
                object ret = type.InvokeMember("ExtLine1Suppress", ((System.Reflection.BindingFlags)((System.Reflection.BindingFlags.GetProperty))), null, m_oThis, arg_s);
                // Boolean unboxing, read independently of ExtLine2Suppress.
                return ((bool)(ret));
            }
            set {
                System.Type type = m_oThis.GetType();
                object[] arg_s = new object[1];
                // Boxed as Boolean; only the first extension line flag is written.
                arg_s[0] = ((object)(value));
                type.InvokeMember("ExtLine1Suppress", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.SetProperty)), null, m_oThis, arg_s);
            }
        }
        
        public virtual bool ExtLine2Suppress {
            get {
                System.Type type = m_oThis.GetType();
                object[] arg_s = null;
                object ret = type.InvokeMember("ExtLine2Suppress", ((System.Reflection.BindingFlags)((System.Reflection.BindingFlags.GetProperty))), null, m_oThis, arg_s);
                return ((bool)(ret));
            }
            set {
                System.Type type = m_oThis.GetType();
                object[] arg_s = new object[1];
                // Boxed as Boolean; only the second extension line flag is written.
                arg_s[0] = ((object)(value));
                type.InvokeMember("ExtLine2Suppress", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.SetProperty)), null, m_oThis, arg_s);
            }
        }
        
        public virtual bool DimLineInside {
            get {
                System.Type type = m_oThis.GetType();
                object[] arg_s = null;
                object ret = type.InvokeMember("DimLineInside", ((System.Reflection.BindingFlags)((System.Reflection.BindingFlags.GetProperty))), null, m_oThis, arg_s);
                // Boolean unboxing; null throws NullReferenceException.
                return ((bool)(ret));
            }
            set {
                System.Type type = m_oThis.GetType();
                object[] arg_s = new object[1];
                // Boxed as Boolean and sent by name.
                arg_s[0] = ((object)(value));
                type.InvokeMember("DimLineInside", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.SetProperty)), null, m_oThis, arg_s);
            }
        }
        
        public virtual bool TextInsideAlign {
            get {
                System.Type type = m_oThis.GetType();
                object[] arg_s = null;
                object ret = type.InvokeMember("TextInsideAlign", ((System.Reflection.BindingFlags)((System.Reflection.BindingFlags.GetProperty))), null, m_oThis, arg_s);
                // Boolean unboxing, read separately from TextOutsideAlign.
                return ((bool)(ret));
            }
            set {
                System.Type type = m_oThis.GetType();
                object[] arg_s = new object[1];
                // Writes only TextInsideAlign; TextOutsideAlign is left as it is.
                arg_s[0] = ((object)(value));
                type.InvokeMember("TextInsideAlign", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.SetProperty)), null, m_oThis, arg_s);
            }
        }
        
        public virtual bool TextInside {
            get {
                System.Type type = m_oThis.GetType();
                object[] arg_s = null;
                object ret = type.InvokeMember("TextInside", ((System.Reflection.BindingFlags)((System.Reflection.BindingFlags.GetProperty))), null, m_oThis, arg_s);
                // Boolean unboxing; null throws NullReferenceException.
                return ((bool)(ret));
            }
            set {
                System.Type type = m_oThis.GetType();
                object[] arg_s = new object[1];
                // Boxed as Boolean and sent by name.
                arg_s[0] = ((object)(value));
                type.InvokeMember("TextInside", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.SetProperty)), null, m_oThis, arg_s);
            }
        }
        
        public virtual bool ForceLineInside {
            get {
                System.Type type = m_oThis.GetType();
                object[] arg_s = null;
                object ret = type.InvokeMember("ForceLineInside", ((System.Reflection.BindingFlags)((System.Reflection.BindingFlags.GetProperty))), null, m_oThis, arg_s);
                // Boolean unboxing, independent of DimLineInside.
                return ((bool)(ret));
            }
            set {
                System.Type type = m_oThis.GetType();
                object[] arg_s = new object[1];
                // Writes only ForceLineInside; DimLineInside is a separate name.
                arg_s[0] = ((object)(value));
                type.InvokeMember("ForceLineInside", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.SetProperty)), null, m_oThis, arg_s);
            }
        }
        
        public virtual bool TextOutsideAlign {
            get {
                System.Type type = m_oThis.GetType();
                object[] arg_s = null;
                object ret = type.InvokeMember("TextOutsideAlign", ((System.Reflection.BindingFlags)((System.Reflection.BindingFlags.GetProperty))), null, m_oThis, arg_s);
                // Boolean unboxing, read separately from TextInsideAlign.
                return ((bool)(ret));
            }
            set {
                System.Type type = m_oThis.GetType();
                object[] arg_s = new object[1];
                // Boxed as Boolean and sent by name.
                arg_s[0] = ((object)(value));
                type.InvokeMember("TextOutsideAlign", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.SetProperty)), null, m_oThis, arg_s);
            }
        }
        
        public virtual double ExtensionLineOffset {
            get {
                System.Type type = m_oThis.GetType();
                object[] arg_s = null;
                object ret = type.InvokeMember("ExtensionLineOffset", ((System.Reflection.BindingFlags)((System.Reflection.BindingFlags.GetProperty))), null, m_oThis, arg_s);
                // Double unboxing; the boxed value must be exactly a Double.
                return ((double)(ret));
            }
            set {
                System.Type type = m_oThis.GetType();
                object[] arg_s = new object[1];
                // No range check; the offset is sent unchanged whatever its sign.
                arg_s[0] = ((object)(value));
                type.InvokeMember("ExtensionLineOffset", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.SetProperty)), null, m_oThis, arg_s);
            }
        }
        
        public virtual ACAD_LWEIGHT DimensionLineWeight {
            get {
                System.Type type = m_oThis.GetType();
                object[] arg_s = null;
				object ret = type.InvokeMember("DimensionLineWeight", ((System.Reflection.BindingFlags)((System.Reflection.BindingFlags.GetProperty))), null, m_oThis, arg_s);
				// Same ACAD_LWEIGHT unboxing as Lineweight, under its own member name.
				return ((ACAD_LWEIGHT)(ret));
            }
            set {
                System.Type type = m_oThis.GetType();
                object[] arg_s = new object[1];
                // Boxed as ACAD_LWEIGHT; this writes only DimensionLineWeight.
                arg_s[0] = ((object)(value));
                type.InvokeMember("DimensionLineWeight", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.SetProperty)), null, m_oThis, arg_s);
            }
        }
        
        public virtual double ArrowheadSize {
            get {
                System.Type type = m_oThis.GetType();
                object[] arg_s = null;
                object ret = type.InvokeMember("ArrowheadSize", ((System.Reflection.BindingFlags)((System.Reflection.BindingFlags.GetProperty))), null, m_oThis, arg_s);
                // Double unboxing; null throws NullReferenceException.
                return ((double)(ret));
            }
            set {
                System.Type type = m_oThis.GetType();
                object[] arg_s = new object[1];
                // No range check; a zero or negative size is boxed and sent.
                arg_s[0] = ((object)(value));
                type.InvokeMember("ArrowheadSize", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.SetProperty)), null, m_oThis, arg_s);
            }
        }
        
        public virtual AcDimArrowheadType Arrowhead1Type {
            get {
                System.Type type = m_oThis.GetType();
                object[] arg_s = null;
                object ret = type.InvokeMember("Arrowhead1Type", ((System.Reflection.BindingFlags)((System.Reflection.BindingFlags.GetProperty))), null, m_oThis, arg_s);
                // Enum unboxing as for Lineweight, for AcDimArrowheadType.
                return ((AcDimArrowheadType)(ret));
            }
            set {
                System.Type type = m_oThis.GetType();
                object[] arg_s = new object[1];
                // Boxed as AcDimArrowheadType; the second arrowhead is a separate property.
                arg_s[0] = ((object)(value));
                type.InvokeMember("Arrowhead1Type", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.SetProperty)), null, m_oThis, arg_s);
            }
        }
        
        public virtual AcDimArrowheadType Arrowhead2Type {
            get {
                System.Type type = m_oThis.GetType();
                object[] arg_s = null;
                object ret = type.InvokeMember("Arrowhead2Type", ((System.Reflection.BindingFlags)((System.Reflection.BindingFlags.GetProperty))), null, m_oThis, arg_s);
                // Same enum unboxing for the second arrowhead.
                return ((AcDimArrowheadType)(ret));
            }
            set {
                System.Type type = m_oThis.GetType();
                object[] arg_s = new object[1];
                // Writes only Arrowhead2Type; Arrowhead1Type is unchanged.
                arg_s[0] = ((object)(value));
                type.InvokeMember("Arrowhead2Type", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.SetProperty)), null, m_oThis, arg_s);
            }
        }
        
        public virtual double Measurement {
            get {
                System.Type type = m_oThis.GetType();
                object[] arg_s = null;
                object ret = type.InvokeMember("Measurement", ((System.Reflection.BindingFlags)((System.Reflection.BindingFlags.GetProperty))), null, m_oThis, arg_s);
                // There is no setter, so Measurement can only be read through this wrapper; it is
                // fetched anew from the wrapped object on every read and unboxed as a Double.
                return ((double)(ret));
            }
        }
        
        public virtual string Arrowhead1Block {
            get {
                System.Type type = m_oThis.GetType();
                object[] arg_s = null;
                object ret = type.InvokeMember("Arrowhead1Block", ((System.Reflection.BindingFlags)((System.Reflection.BindingFlags.GetProperty))), null, m_oThis, arg_s);
                // Returned as a string; null stays null.
                return ((string)(ret));
            }
            set {
                System.Type type = m_oThis.GetType();
                object[] arg_s = new object[1];
                // The block name is sent unchecked; no lookup of the block happens here.
                arg_s[0] = ((object)(value));
                type.InvokeMember("Arrowhead1Block", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.SetProperty)), null, m_oThis, arg_s);
            }
        }
        
        public virtual string Arrowhead2Block {
            get {
                System.Type type = m_oThis.GetType();
                object[] arg_s = null;
                object ret = type.InvokeMember("Arrowhead2Block", ((System.Reflection.BindingFlags)((System.Reflection.BindingFlags.GetProperty))), null, m_oThis, arg_s);
                // Same string read for the second arrowhead block.
                return ((string)(ret));
            }
            set {
                System.Type type = m_oThis.GetType();
                object[] arg_s = new object[1];
                // Writes only Arrowhead2Block, independently of Arrowhead1Block.
                arg_s[0] = ((object)(value));
                type.InvokeMember("Arrowhead2Block", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.SetProperty)), null, m_oThis, arg_s);
            }
        }
        
        public virtual string DimensionLinetype {
            get {
                System.Type type = m_oThis.GetType();
                object[] arg_s = null;
                object ret = type.InvokeMember("DimensionLinetype", ((System.Reflection.BindingFlags)((System.Reflection.BindingFlags.GetProperty))), null, m_oThis, arg_s);
                // The linetype name is returned as the wrapped member's string.
                return ((string)(ret));
            }
            set {
                System.Type type = m_oThis.GetType();
                object[] arg_s = new object[1];
                // Sent unchanged; Linetype and the extension line linetypes are separate names.
                arg_s[0] = ((object)(value));
                type.InvokeMember("DimensionLinetype", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.SetProperty)), null, m_oThis, arg_s);
            }
        }
        
        public virtual string ExtLine1Linetype {
            get {
                System.Type type = m_oThis.GetType();
                object[] arg_s = null;
                object ret = type.InvokeMember("ExtLine1Linetype", ((System.Reflection.BindingFlags)((System.Reflection.BindingFlags.GetProperty))), null, m_oThis, arg_s);
                // String read for ExtLine1Linetype; null stays null.
                return ((string)(ret));
            }
            set {
                System.Type type = m_oThis.GetType();
                object[] arg_s = new object[1];
                // Writes only the first extension line's linetype name.
                arg_s[0] = ((object)(value));
                type.InvokeMember("ExtLine1Linetype", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.SetProperty)), null, m_oThis, arg_s);
            }
        }
        
        public virtual string ExtLine2Linetype {
            get {
                System.Type type = m_oThis.GetType();
                object[] arg_s = null;
                object ret = type.InvokeMember("ExtLine2Linetype", ((System.Reflection.BindingFlags)((System.Reflection.BindingFlags.GetProperty))), null, m_oThis, arg_s);
                // String read for ExtLine2Linetype; null stays null.
                return ((string)(ret));
            }
            set {
                System.Type type = m_oThis.GetType();
                object[] arg_s = new object[1];
                // Writes only the second extension line's linetype name.
                arg_s[0] = ((object)(value));
                type.InvokeMember("ExtLine2Linetype", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.SetProperty)), null, m_oThis, arg_s);
            }
        }
        
        public virtual bool ExtLineFixedLenSuppress {
            get {
                System.Type type = m_oThis.GetType();
                object[] arg_s = null;
                object ret = type.InvokeMember("ExtLineFixedLenSuppress", ((System.Reflection.BindingFlags)((System.Reflection.BindingFlags.GetProperty))), null, m_oThis, arg_s);
                // Boolean unboxing; null throws NullReferenceException.
                return ((bool)(ret));
            }
            set {
                System.Type type = m_oThis.GetType();
                object[] arg_s = new object[1];
                // Boxed as Boolean; ExtLineFixedLen is not changed by this call.
                arg_s[0] = ((object)(value));
                type.InvokeMember("ExtLineFixedLenSuppress", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.SetProperty)), null, m_oThis, arg_s);
            }
        }
        
        public virtual double ExtLineFixedLen {
            get {
                System.Type type = m_oThis.GetType();
                object[] arg_s = null;
                object ret = type.InvokeMember("ExtLineFixedLen", ((System.Reflection.BindingFlags)((System.Reflection.BindingFlags.GetProperty))), null, m_oThis, arg_s);
                // Double unboxing; the boxed value must be exactly a Double.
                return ((double)(ret));
            }
            set {
                System.Type type = m_oThis.GetType();
                object[] arg_s = new object[1];
                // No range check; the length is sent whether or not ExtLineFixedLenSuppress is
                // set.
                arg_s[0] = ((object)(value));
                type.InvokeMember("ExtLineFixedLen", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.SetProperty)), null, m_oThis, arg_s);
            }
        }
        
        public virtual bool DimConstrForm {
            get {
                System.Type type = m_oThis.GetType();
                object[] arg_s = null;
                object ret = type.InvokeMember("DimConstrForm", ((System.Reflection.BindingFlags)((System.Reflection.BindingFlags.GetProperty))), null, m_oThis, arg_s);
                // Boolean unboxing; null throws NullReferenceException.
                return ((bool)(ret));
            }
            set {
                System.Type type = m_oThis.GetType();
                object[] arg_s = new object[1];
                // Boxed as Boolean and sent by name.
                arg_s[0] = ((object)(value));
                type.InvokeMember("DimConstrForm", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.SetProperty)), null, m_oThis, arg_s);
            }
        }
        
        public virtual bool DimConstrReference {
            get {
                System.Type type = m_oThis.GetType();
                object[] arg_s = null;
                object ret = type.InvokeMember("DimConstrReference", ((System.Reflection.BindingFlags)((System.Reflection.BindingFlags.GetProperty))), null, m_oThis, arg_s);
                // Boolean unboxing, read independently of DimConstrForm.
                return ((bool)(ret));
            }
            set {
                System.Type type = m_oThis.GetType();
                object[] arg_s = new object[1];
                // Boxed as Boolean and sent by name.
                arg_s[0] = ((object)(value));
                type.InvokeMember("DimConstrReference", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.SetProperty)), null, m_oThis, arg_s);
            }
        }
        
        public virtual string DimConstrName {
            get {
                System.Type type = m_oThis.GetType();
                object[] arg_s = null;
                object ret = type.InvokeMember("DimConstrName", ((System.Reflection.BindingFlags)((System.Reflection.BindingFlags.GetProperty))), null, m_oThis, arg_s);
                // Returned as a string; null stays null.
                return ((string)(ret));
            }
            set {
                System.Type type = m_oThis.GetType();
                object[] arg_s = new object[1];
                // Sent as given; no check on the name's form or uniqueness happens here.
                arg_s[0] = ((object)(value));
                type.InvokeMember("DimConstrName", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.SetProperty)), null, m_oThis, arg_s);
            }
        }
        
        public virtual string DimConstrExpression {
            get {
                System.Type type = m_oThis.GetType();
                object[] arg_s = null;
                object ret = type.InvokeMember("DimConstrExpression", ((System.Reflection.BindingFlags)((System.Reflection.BindingFlags.GetProperty))), null, m_oThis, arg_s);
                // The expression comes back as a plain string; this class does not parse it.
                return ((string)(ret));
            }
            set {
                System.Type type = m_oThis.GetType();
                object[] arg_s = new object[1];
                // Sent as given, without parsing; DimConstrValue is a separate name.
                arg_s[0] = ((object)(value));
                type.InvokeMember("DimConstrExpression", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.SetProperty)), null, m_oThis, arg_s);
            }
        }
        
        public virtual string DimConstrValue {
            get {
                System.Type type = m_oThis.GetType();
                object[] arg_s = null;
                object ret = type.InvokeMember("DimConstrValue", ((System.Reflection.BindingFlags)((System.Reflection.BindingFlags.GetProperty))), null, m_oThis, arg_s);
                // Read as a string, not a number, so any numeric use needs parsing by the caller.
                return ((string)(ret));
            }
            set {
                System.Type type = m_oThis.GetType();
                object[] arg_s = new object[1];
                // Sent as a string; this class does not tie it to DimConstrExpression.
                arg_s[0] = ((object)(value));
                type.InvokeMember("DimConstrValue", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.SetProperty)), null, m_oThis, arg_s);
            }
        }
        
        public virtual string DimConstrDesc {
            get {
                System.Type type = m_oThis.GetType();
                object[] arg_s = null;
                object ret = type.InvokeMember("DimConstrDesc", ((System.Reflection.BindingFlags)((System.Reflection.BindingFlags.GetProperty))), null, m_oThis, arg_s);
                // Returned as a string; null stays null.
                return ((string)(ret));
            }
            set {
                System.Type type = m_oThis.GetType();
                object[] arg_s = new object[1];
                // Sent as given, empty strings and null included.
                arg_s[0] = ((object)(value));
                type.InvokeMember("DimConstrDesc", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.SetProperty)), null, m_oThis, arg_s);
            }
        }
        
        public virtual object MirilixInteropHandle {
            get {
                // Returns the live reference, not a copy; == reads this getter on both sides.
                return m_oThis;
            }
            set {
                // Assigning redirects every later property and method call, == and Equals at once;
                // no check is made that the new object is of the same kind, and null is accepted.
                m_oThis = value;
            }
        }
        
        public virtual void GetXData(string AppName, out object XDataType, out object XDataValue) {
            // Out parameters must be assigned before they are read, and the array initializer
            // below reads them, so both start as null.
            XDataType = null;
            XDataValue = null;
            System.Type type = m_oThis.GetType();
            object[] arg_s = new object[] {
                    AppName,
                    XDataType,
                    XDataValue};
            // Three modifier slots match the three arguments; only slots 1 and 2 are marked
            // by-reference, so AppName at slot 0 is passed by value.
            System.Reflection.ParameterModifier modifier = new System.Reflection.ParameterModifier(3);
            modifier[1] = true;
            modifier[2] = true;
            System.Reflection.ParameterModifier[] mods = new System.Reflection.ParameterModifier[] {
                    modifier};
            // This overload takes the modifiers, the current culture and no named parameters; the
            // by-reference results come back written into arg_s.
            type.InvokeMember("GetXData", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.InvokeMethod)), null, m_oThis, arg_s, mods, System.Globalization.CultureInfo.CurrentCulture, null);
            // The results are read back from the same positions, 1 and 2, that the modifier
            // marked; if the call throws, the out parameters keep their null values.
            XDataType = arg_s[1];
            XDataValue = arg_s[2];
        }
        
        public virtual void SetXData(object XDataType, object XDataValue) {
            System.Type type = m_oThis.GetType();
            object[] arg_s = new object[] {
                    XDataType,
                    XDataValue};
            // Arguments go in positional order, XDataType then XDataValue; nothing here checks
            // that the two have matching lengths or types.
            type.InvokeMember("SetXData", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.InvokeMethod)), null, m_oThis, arg_s);
        }
        
        public virtual void Delete() {
            System.Type type = m_oThis.GetType();
            object[] arg_s = new object[0];
            // An empty array means no arguments; the wrapper keeps m_oThis afterwards, since
            // nothing here clears it, so later calls still go to the same object.
            type.InvokeMember("Delete", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.InvokeMethod)), null, m_oThis, arg_s);
        }
        
        public virtual AcadDictionary GetExtensionDictionary() {
            System.Type type = m_oThis.GetType();
            object[] arg_s = new object[0];
            object ret = type.InvokeMember("GetExtensionDictionary", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.InvokeMethod)), null, m_oThis, arg_s);
            // A new AcadDictionary wraps each result, so two calls give two wrapper instances; a
            // null result still becomes a wrapper.
            return new AcadDictionary((ret as object));
        }
        
        public virtual void Erase() {
            System.Type type = m_oThis.GetType();
            object[] arg_s = new object[0];
            // Same empty-argument call as Delete; m_oThis is left in place afterwards.
            type.InvokeMember("Erase", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.InvokeMethod)), null, m_oThis, arg_s);
        }
        
        public virtual object ArrayPolar(int NumberOfObjects, double AngleToFill, object CenterPoint) {
            System.Type type = m_oThis.GetType();
            // NumberOfObjects and AngleToFill are boxed as int and double in the order the wrapped
            // method takes them; CenterPoint goes through uncast.
            object[] arg_s = new object[] {
                    NumberOfObjects,
                    AngleToFill,
                    CenterPoint};
            object ret = type.InvokeMember("ArrayPolar", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.InvokeMethod)), null, m_oThis, arg_s);
            // The result is handed back unconverted, without wrapping its elements in this class.
            return ret;
        }
        
        public virtual object ArrayRectangular(int NumberOfRows, int NumberOfColumns, int NumberOfLevels, double DistBetweenRows, double DistBetweenCols, double DistBetweenLevels) {
            System.Type type = m_oThis.GetType();
            // The six values are positional: rows, columns, levels, then the three distances in
            // the same order; no check for zero or negative counts is made here.
            object[] arg_s = new object[] {
                    NumberOfRows,
                    NumberOfColumns,
                    NumberOfLevels,
                    DistBetweenRows,
                    DistBetweenCols,
                    DistBetweenLevels};
            object ret = type.InvokeMember("ArrayRectangular", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.InvokeMethod)), null, m_oThis, arg_s);
            // Returned as the raw object, like ArrayPolar.
            return ret;
        }
        
        public virtual void Highlight(bool HighlightFlag) {
            System.Type type = m_oThis.GetType();
            object[] arg_s = new object[] {
                    HighlightFlag};
            // The flag is boxed as Boolean; false is passed on like true, not skipped.
            type.InvokeMember("Highlight", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.InvokeMethod)), null, m_oThis, arg_s);
        }
        
        public virtual object Copy() {
            System.Type type = m_oThis.GetType();
            object[] arg_s = new object[0];
            object ret = type.InvokeMember("Copy", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.InvokeMethod)), null, m_oThis, arg_s);
            // The copy comes back as the raw object; to use it through this class, pass it to the
            // constructor or the explicit conversion.
            return ret;
        }
        
        public virtual void Move(object FromPoint, object ToPoint) {
            System.Type type = m_oThis.GetType();
            object[] arg_s = new object[] {
                    FromPoint,
                    ToPoint};
            // Both points go through uncast, in from-then-to order.
            type.InvokeMember("Move", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.InvokeMethod)), null, m_oThis, arg_s);
        }
        
        public virtual void Rotate(object BasePoint, double RotationAngle) {
            System.Type type = m_oThis.GetType();
            object[] arg_s = new object[] {
                    BasePoint,
                    RotationAngle};
            // The angle is passed as is; no unit conversion happens here.
            type.InvokeMember("Rotate", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.InvokeMethod)), null, m_oThis, arg_s);
        }
        
        public virtual void Rotate3D(object Point1, object Point2, double RotationAngle) {
            System.Type type = m_oThis.GetType();
            object[] arg_s = new object[] {
                    Point1,
                    Point2,
                    RotationAngle};
            // Arguments are positional: the two points, then the angle.
            type.InvokeMember("Rotate3D", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.InvokeMethod)), null, m_oThis, arg_s);
        }
        
        public virtual object Mirror(object Point1, object Point2) {
            System.Type type = m_oThis.GetType();
            object[] arg_s = new object[] {
                    Point1,
                    Point2};
            object ret = type.InvokeMember("Mirror", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.InvokeMethod)), null, m_oThis, arg_s);
            // Returned unwrapped, like Copy.
            return ret;
        }
        
        public virtual object Mirror3D(object Point1, object Point2, object point3) {
            System.Type type = m_oThis.GetType();
            object[] arg_s = new object[] {
                    Point1,
                    Point2,
                    point3};
            // Arguments are matched by position, so the lowercase name point3 has no effect on the
            // call; the result is returned unwrapped.
            object ret = type.InvokeMember("Mirror3D", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.InvokeMethod)), null, m_oThis, arg_s);
            return ret;
        }
        
        public virtual void ScaleEntity(object BasePoint, double ScaleFactor) {
            System.Type type = m_oThis.GetType();
            object[] arg_s = new object[] {
                    BasePoint,
                    ScaleFactor};
            // Inside this method ScaleFactor names the parameter, which hides the property of the
            // same name, so the argument passed in is sent, not the ScaleFactor property.
            type.InvokeMember("ScaleEntity", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.InvokeMethod)), null, m_oThis, arg_s);
        }
        
        public virtual void TransformBy(object TransformationMatrix) {
            System.Type type = m_oThis.GetType();
            object[] arg_s = new object[] {
                    TransformationMatrix};
            // The matrix goes through uncast as one argument; its size is not checked here.
            type.InvokeMember("TransformBy", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.InvokeMethod)), null, m_oThis, arg_s);
        }
        
        public virtual void Update() {
            System.Type type = m_oThis.GetType();
            object[] arg_s = new object[0];
            // Takes no arguments; the property setters above do not call this themselves.
            type.InvokeMember("Update", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.InvokeMethod)), null, m_oThis, arg_s);
        }
        
        public virtual void GetBoundingBox(out object MinPoint, out object MaxPoint) {
            // Out parameters must be assigned before the array initializer reads them, so both
            // start as null.
            MinPoint = null;
            MaxPoint = null;
            System.Type type = m_oThis.GetType();
            object[] arg_s = new object[] {
                    MinPoint,
                    MaxPoint};
            // Two modifier slots match the two arguments, and both are marked by-reference.
            System.Reflection.ParameterModifier modifier = new System.Reflection.ParameterModifier(2);
            modifier[0] = true;
            modifier[1] = true;
            System.Reflection.ParameterModifier[] mods = new System.Reflection.ParameterModifier[] {
                    modifier};
            type.InvokeMember("GetBoundingBox", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.InvokeMethod)), null, m_oThis, arg_s, mods, System.Globalization.CultureInfo.CurrentCulture, null);
            // Both points are read back from arg_s after the call; if it throws, both out
            // parameters stay null.
            MinPoint = arg_s[0];
            MaxPoint = arg_s[1];
        }
        
        public virtual object IntersectWith(object IntersectObject, AcExtendOption option) {
            System.Type type = m_oThis.GetType();
            // The object to intersect goes through uncast and the option is boxed as
            // AcExtendOption.
            object[] arg_s = new object[] {
                    IntersectObject,
                    option};
            object ret = type.InvokeMember("IntersectWith", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.InvokeMethod)), null, m_oThis, arg_s);
            // Returned unconverted; the caller decides how to read the result.
            return ret;
        }
        
        public virtual string ToString() {
            System.Type type = m_oThis.GetType();
            object[] arg_s = new object[0];
            object ret = type.InvokeMember("ToString", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.InvokeMethod)), null, m_oThis, arg_s);
            // The string cast passes null through; any non-string result throws
            // InvalidCastException.
            return ((string)(ret));
        }
        
        public virtual object GetLifetimeService() {
            System.Type type = m_oThis.GetType();
            object[] arg_s = new object[0];
            // Returned as the raw object from the wrapped member of that name.
            object ret = type.InvokeMember("GetLifetimeService", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.InvokeMethod)), null, m_oThis, arg_s);
            return ret;
        }
        
        public virtual object InitializeLifetimeService() {
            System.Type type = m_oThis.GetType();
            object[] arg_s = new object[0];
            object ret = type.InvokeMember("InitializeLifetimeService", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.InvokeMethod)), null, m_oThis, arg_s);
            // Returned unconverted, like GetLifetimeService.
            return ret;
        }
        
        public virtual System.Runtime.Remoting.ObjRef CreateObjRef(System.Type requestedType) {
            System.Type type = m_oThis.GetType();
            object[] arg_s = new object[] {
                    requestedType};
            object ret = type.InvokeMember("CreateObjRef", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.InvokeMethod)), null, m_oThis, arg_s);
            // A non-ObjRef result throws InvalidCastException here; null passes through as null.
            return ((System.Runtime.Remoting.ObjRef)(ret));
        }
        
        /// <summary>
        /// Forwards obj to the wrapped object's Equals, another wrapper replaced by its handle, and
        /// returns its answer. Only a boxed bool result unboxes.
        /// </summary>
        public virtual bool Equals(object obj) {
            System.Type type = m_oThis.GetType();
            object[] arg_s = new object[] {
                    obj is AcadDim3PointAngular ? ((AcadDim3PointAngular)obj).MirilixInteropHandle : obj};
            object ret = type.InvokeMember("Equals", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.InvokeMethod)), null, m_oThis, arg_s);
            return ((bool)(ret));
        }
        
        public virtual int GetHashCode() {
            System.Type type = m_oThis.GetType();
            object[] arg_s = new object[0];
            object ret = type.InvokeMember("GetHashCode", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.InvokeMethod)), null, m_oThis, arg_s);
            // Unboxing to int needs a boxed Int32; a null result throws NullReferenceException.
            return ((int)(ret));
        }
        
        public virtual System.Type GetType() {
            // This first call is System.Object.GetType on the wrapped object and only finds where
            // to look up the member.
            System.Type type = m_oThis.GetType();
            object[] arg_s = new object[0];
            object ret = type.InvokeMember("GetType", ((System.Reflection.BindingFlags)(System.Reflection.BindingFlags.InvokeMethod)), null, m_oThis, arg_s);
            // The second lookup, by name, asks the wrapped object's own GetType member, and its
            // result is cast to System.Type.
            return ((System.Type)(ret));
        }
    }
}
