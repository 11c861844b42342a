/*
 * Wraps one late-bound object, held as a plain object reference, and gives it typed properties,
 * methods and a Modified event. The forwarding properties and methods all work the same way: they
 * take the wrapped object's runtime type, call Type.InvokeMember with the member name as a string,
 * then cast the result or wrap it in another wrapper class. The handle given to the constructor,
 * or swapped later through MirilixInteropHandle, is the one piece of state they all read, so it
 * must be non-null before any of them runs. The event provider is the only thing built once and
 * kept.
 */
namespace Mirilix.Interop.acad {
    
    
    /// <summary>
    /// ComSourceInterfaces names IAcadObjectEvents as the event interface COM clients can sink on
    /// this class, and the Guid attribute pins its class identifier so it stays the same across
    /// builds.
    /// </summary>
    [System.Runtime.InteropServices.ComSourceInterfaces(typeof(IAcadObjectEvents))]
    [System.Runtime.InteropServices.GuidAttribute("5AA6CF53-6973-488B-9889-890446476CA7")]
    public class AcadGeoPositionMarker : InteropMirilixBase, IAcadGeoPositionMarker, IAcadEntity, IAcadObject, IAcadObjectEvents_Event {
        
        /// <summary>
        /// The wrapped object that every forwarding call targets. It is also passed to the base
        /// constructor, and it can be replaced at runtime through MirilixInteropHandle.
        /// </summary>
        private object m_oThis;
        
        /// <summary>
        /// Null until the first read of EventProvider; after that it is reused for the life of this
        /// wrapper.
        /// </summary>
        private IAcadObjectEvents_EventProvider m_oEventProvider;
        
        /// <summary>
        /// Creates the provider lazily, around whatever m_oThis holds at that moment. If
        /// MirilixInteropHandle is later set to a different object, the provider already built
        /// still points at the old one, because nothing here rebuilds it.
        /// </summary>
        public IAcadObjectEvents_EventProvider EventProvider {
            get {
                if ((m_oEventProvider == null)) {
                    m_oEventProvider = new IAcadObjectEvents_EventProvider(m_oThis);
                }
                return m_oEventProvider;
            }
        }
        
        /// <summary>
        /// Subscribing or unsubscribing touches EventProvider, so the first add or remove is what
        /// creates the provider. Removing a handler that was never added simply passes the removal
        /// on to the provider.
        /// </summary>
        public event IAcadObjectEvents_ModifiedEventHandler Modified {
            add {
                this.EventProvider.Modified += value;
            }
            remove {
                this.EventProvider.Modified -= value;
            }
        }
        
        /// <summary>
        /// Lets an ObjectWrapper be cast to this type by taking its Value as the new handle. A null
        /// wrapper throws NullReferenceException when Value is read, and the result is always a new
        /// instance, even if another wrapper already holds the same handle.
        /// </summary>
        public static explicit operator AcadGeoPositionMarker(ObjectWrapper obj) {
            return new AcadGeoPositionMarker(obj.Value);
        }
        
        /// <summary>
        /// Equality compares wrappers by identity of their handles, not by wrapper instance. Two
        /// nulls, or the same instance twice, give true; exactly one null gives false. Otherwise
        /// the two handles are compared with the object == operator, which is reference equality.
        /// For example, two wrappers built from the same handle compare equal, while two distinct
        /// handles compare unequal even if they describe the same drawing entity.
        /// </summary>
        public static bool operator ==(AcadGeoPositionMarker a, AcadGeoPositionMarker b) {
            if ((object.ReferenceEquals(a, b) == true)) {
                return true;
            }
            // The casts to object make these null tests use reference comparison rather than
            // calling this operator again, which would recurse without end.
            if (((object)a != null) 
                        && ((object)b != null)) {
                // Both sides are typed object, so this compares references and does not call
                // Equals on the wrapped objects.
                return (a.MirilixInteropHandle == b.MirilixInteropHandle);
            }
            return false;
        }
        
        /// <summary>
        /// Defined as the exact negation of == so the two operators can never disagree.
        /// </summary>
        public static bool operator !=(AcadGeoPositionMarker a, AcadGeoPositionMarker b) {
            return !(a == b);
        }
        
        /// <summary>
        /// Stores the handle in m_oThis without checking it. Passing null builds a wrapper whose
        /// forwarding members all throw NullReferenceException at m_oThis.GetType().
        /// </summary>
        public AcadGeoPositionMarker(object acadObjectHandle) : 
                base(acadObjectHandle) {
            this.m_oThis = acadObjectHandle;
        }
        
        /// <summary>
        /// Reads a string property by name. The cast turns a null result into a null string, and it
        /// throws InvalidCastException if the wrapped object returns some other type.
        /// </summary>
        public virtual string Handle {
            get {
                // m_oThis is typed object, so this calls Object.GetType on the wrapped instance,
                // not the GetType declared at the end of this class.
                System.Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember("Handle", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((string)(result));
            }
        }
        
        public virtual string ObjectName {
            get {
                System.Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember("ObjectName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((string)(result));
            }
        }
        
        /// <summary>
        /// The cast unboxes, so the wrapped object must return a boxed long exactly. A boxed int
        /// throws InvalidCastException, and a null result throws NullReferenceException.
        /// </summary>
        public virtual long ObjectID {
            get {
                System.Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember("ObjectID", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((long)(result));
            }
        }
        
        /// <summary>
        /// Returned unwrapped, as the raw object the wrapped instance gives back, so callers must
        /// do their own late binding on it.
        /// </summary>
        public virtual object Application {
            get {
                System.Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember("Application", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return result;
            }
        }
        
        /// <summary>
        /// Each read builds a new AcadDatabase around the returned handle, so two reads give
        /// different wrapper instances that still compare by whatever rules AcadDatabase defines.
        /// </summary>
        public virtual AcadDatabase Database {
            get {
                System.Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember("Database", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return new AcadDatabase(result);
            }
        }
        
        /// <summary>
        /// Unboxes to bool; a null result throws NullReferenceException.
        /// </summary>
        public virtual bool HasExtensionDictionary {
            get {
                System.Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember("HasExtensionDictionary", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((bool)(result));
            }
        }
        
        public virtual long OwnerID {
            get {
                System.Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember("OwnerID", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((long)(result));
            }
        }
        
        /// <summary>
        /// Like Application, returned as the raw object with no wrapper.
        /// </summary>
        public virtual object Document {
            get {
                System.Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember("Document", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return result;
            }
        }
        
        /// <summary>
        /// The getter wraps the returned color object in a new AcadAcCmColor on every read.
        /// </summary>
        public virtual AcadAcCmColor TrueColor {
            get {
                System.Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember("TrueColor", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return new AcadAcCmColor(result);
            }
            // The setter unwraps the AcadAcCmColor back to its handle before forwarding it, so the
            // wrapped object receives its own kind of object and not this library's wrapper. A
            // null value throws NullReferenceException before the call is made.
            set {
                System.Type thisType = m_oThis.GetType();
                thisType.InvokeMember("TrueColor", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value.MirilixInteropHandle});
            }
        }
        
        /// <summary>
        /// Strings go to the setter as they are; this code does no validation, so an unknown layer
        /// name surfaces only as whatever exception InvokeMember raises.
        /// </summary>
        public virtual string Layer {
            get {
                System.Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember("Layer", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((string)(result));
            }
            set {
                System.Type thisType = m_oThis.GetType();
                thisType.InvokeMember("Layer", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        public virtual string Linetype {
            get {
                System.Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember("Linetype", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((string)(result));
            }
            set {
                System.Type thisType = m_oThis.GetType();
                thisType.InvokeMember("Linetype", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        /// <summary>
        /// Doubles are boxed into the argument array for the setter and unboxed on read, so the
        /// getter needs a boxed double back.
        /// </summary>
        public virtual double LinetypeScale {
            get {
                System.Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember("LinetypeScale", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((double)(result));
            }
            set {
                System.Type thisType = m_oThis.GetType();
                thisType.InvokeMember("LinetypeScale", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        public virtual bool Visible {
            get {
                System.Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember("Visible", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((bool)(result));
            }
            set {
                System.Type thisType = m_oThis.GetType();
                thisType.InvokeMember("Visible", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        public virtual string PlotStyleName {
            get {
                System.Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember("PlotStyleName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((string)(result));
            }
            set {
                System.Type thisType = m_oThis.GetType();
                thisType.InvokeMember("PlotStyleName", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        /// <summary>
        /// The getter unboxes straight to the enum, which works only when the boxed value's type
        /// matches the enum's underlying type. The setter passes the enum value boxed as it is.
        /// </summary>
        public virtual ACAD_LWEIGHT Lineweight {
            get {
                System.Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember("Lineweight", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((ACAD_LWEIGHT)(result));
            }
            set {
                System.Type thisType = m_oThis.GetType();
                thisType.InvokeMember("Lineweight", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        /// <summary>
        /// Transparency is carried as a string in both directions, with no parsing or range check
        /// done here.
        /// </summary>
        public virtual string EntityTransparency {
            get {
                System.Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember("EntityTransparency", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((string)(result));
            }
            set {
                System.Type thisType = m_oThis.GetType();
                thisType.InvokeMember("EntityTransparency", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        /// <summary>
        /// Wrapped in a new AcadHyperlinks instance on every read, the same pattern as Database.
        /// </summary>
        public virtual AcadHyperlinks Hyperlinks {
            get {
                System.Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember("Hyperlinks", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return new AcadHyperlinks(result);
            }
        }
        
        public virtual string Material {
            get {
                System.Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember("Material", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((string)(result));
            }
            set {
                System.Type thisType = m_oThis.GetType();
                thisType.InvokeMember("Material", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        public virtual string EntityName {
            get {
                System.Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember("EntityName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((string)(result));
            }
        }
        
        /// <summary>
        /// Returned as a plain int, not an enum, so callers compare against raw numbers.
        /// </summary>
        public virtual int EntityType {
            get {
                System.Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember("EntityType", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((int)(result));
            }
        }
        
        /// <summary>
        /// The member name string is passed exactly as written, in lower case, to InvokeMember;
        /// this string, not the C# property name, is what reaches the wrapped object.
        /// </summary>
        public virtual ACAD_COLOR color {
            get {
                System.Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember("color", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((ACAD_COLOR)(result));
            }
            set {
                System.Type thisType = m_oThis.GetType();
                thisType.InvokeMember("color", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        /// <summary>
        /// Position passes through untouched as object in both directions, so the caller must
        /// supply the shape the wrapped object accepts (for example a coordinate array) and decode
        /// what comes back.
        /// </summary>
        public virtual object Position {
            get {
                System.Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember("Position", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return result;
            }
            set {
                System.Type thisType = m_oThis.GetType();
                thisType.InvokeMember("Position", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        public virtual string TextString {
            get {
                System.Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember("TextString", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((string)(result));
            }
            set {
                System.Type thisType = m_oThis.GetType();
                thisType.InvokeMember("TextString", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        public virtual string TextStyleName {
            get {
                System.Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember("TextStyleName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((string)(result));
            }
            set {
                System.Type thisType = m_oThis.GetType();
                thisType.InvokeMember("TextStyleName", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        /// <summary>
        /// Same boxed-enum pattern as Lineweight: unboxed on read, boxed on write.
        /// </summary>
        public virtual AcAttachmentPoint TextJustify {
            get {
                System.Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember("TextJustify", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((AcAttachmentPoint)(result));
            }
            set {
                System.Type thisType = m_oThis.GetType();
                thisType.InvokeMember("TextJustify", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        public virtual AcDrawingDirection DrawingDirection {
            get {
                System.Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember("DrawingDirection", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((AcDrawingDirection)(result));
            }
            set {
                System.Type thisType = m_oThis.GetType();
                thisType.InvokeMember("DrawingDirection", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        public virtual double TextWidth {
            get {
                System.Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember("TextWidth", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((double)(result));
            }
            set {
                System.Type thisType = m_oThis.GetType();
                thisType.InvokeMember("TextWidth", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        public virtual double Height {
            get {
                System.Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember("Height", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((double)(result));
            }
            set {
                System.Type thisType = m_oThis.GetType();
                thisType.InvokeMember("Height", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        public virtual double Rotation {
            get {
                System.Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember("Rotation", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((double)(result));
            }
            set {
                System.Type thisType = m_oThis.GetType();
                thisType.InvokeMember("Rotation", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        /// <summary>
        /// Spacing is exposed both as a factor and as a distance through separate names; this
        /// wrapper forwards each one on its own and does not keep them in step.
        /// </summary>
        public virtual double LineSpacingFactor {
            get {
                System.Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember("LineSpacingFactor", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((double)(result));
            }
            set {
                System.Type thisType = m_oThis.GetType();
                thisType.InvokeMember("LineSpacingFactor", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        public virtual double LineSpacingDistance {
            get {
                System.Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember("LineSpacingDistance", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((double)(result));
            }
            set {
                System.Type thisType = m_oThis.GetType();
                thisType.InvokeMember("LineSpacingDistance", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        public virtual AcLineSpacingStyle LineSpacingStyle {
            get {
                System.Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember("LineSpacingStyle", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((AcLineSpacingStyle)(result));
            }
            set {
                System.Type thisType = m_oThis.GetType();
                thisType.InvokeMember("LineSpacingStyle", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        /// <summary>
        /// Unboxes to bool on read; the setter boxes the flag.
        /// </summary>
        public virtual bool BackgroundFill {
            get {
                System.Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember("BackgroundFill", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((bool)(result));
            }
            set {
                System.Type thisType = m_oThis.GetType();
                thisType.InvokeMember("BackgroundFill", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        public virtual double LandingGap {
            get {
                System.Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember("LandingGap", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((double)(result));
            }
            set {
                System.Type thisType = m_oThis.GetType();
                thisType.InvokeMember("LandingGap", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        public virtual double Radius {
            get {
                System.Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember("Radius", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((double)(result));
            }
            set {
                System.Type thisType = m_oThis.GetType();
                thisType.InvokeMember("Radius", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        public virtual bool TextFrameDisplay {
            get {
                System.Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember("TextFrameDisplay", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((bool)(result));
            }
            set {
                System.Type thisType = m_oThis.GetType();
                thisType.InvokeMember("TextFrameDisplay", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        /// <summary>
        /// Latitude and Longitude travel as strings while Altitude below is a double, so callers
        /// format and parse the first two themselves.
        /// </summary>
        public virtual string Latitude {
            get {
                System.Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember("Latitude", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((string)(result));
            }
            set {
                System.Type thisType = m_oThis.GetType();
                thisType.InvokeMember("Latitude", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        public virtual string Longitude {
            get {
                System.Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember("Longitude", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((string)(result));
            }
            set {
                System.Type thisType = m_oThis.GetType();
                thisType.InvokeMember("Longitude", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        /// <summary>
        /// Unboxes to double; a null or differently typed result throws at the cast.
        /// </summary>
        public virtual double Altitude {
            get {
                System.Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember("Altitude", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((double)(result));
            }
            set {
                System.Type thisType = m_oThis.GetType();
                thisType.InvokeMember("Altitude", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        public virtual string Notes {
            get {
                System.Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember("Notes", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((string)(result));
            }
            set {
                System.Type thisType = m_oThis.GetType();
                thisType.InvokeMember("Notes", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        /// <summary>
        /// Exposes the raw wrapped object. The operators, TrueColor's setter and Equals all read
        /// handles through this property. Setting it redirects every later forwarding call to the
        /// new object, but an event provider that already exists keeps its original target.
        /// </summary>
        public virtual object MirilixInteropHandle {
            get {
                return m_oThis;
            }
            set {
                m_oThis = value;
            }
        }
        
        /// <summary>
        /// Returns two values through out parameters by late binding. The out parameters must be
        /// assigned before they can be placed in the argument array, so they start as null, and the
        /// real results are read back from that array after the call.
        /// </summary>
        public virtual void GetXData(string AppName, out object XDataType, out object XDataValue) {
            XDataType = null;
            XDataValue = null;
            System.Type thisType = m_oThis.GetType();
            object[] paramList = new object[] {
                    AppName,
                    XDataType,
                    XDataValue};
            // One modifier entry per argument, three in all. Index 0 (AppName) stays by-value;
            // indices 1 and 2 are flagged by-reference so the late-bound call writes its outputs
            // back into paramList.
            System.Reflection.ParameterModifier byRefModifier = new System.Reflection.ParameterModifier(3);
            byRefModifier[1] = true;
            byRefModifier[2] = true;
            System.Reflection.ParameterModifier[] paramModifier = new System.Reflection.ParameterModifier[1];
            paramModifier[0] = byRefModifier;
            // This overload is needed because the short InvokeMember form takes no
            // ParameterModifier array, and without the by-reference flags the written-back values
            // would not reach paramList.
            thisType.InvokeMember("GetXData", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramList, paramModifier, System.Globalization.CultureInfo.CurrentCulture, null);
            // The values are read from the array slots and not from the original locals, because
            // only the array was updated by the call.
            XDataType = ((object)(paramList[1]));
            XDataValue = ((object)(paramList[2]));
            return;
        }
        
        /// <summary>
        /// Both arguments pass by value with no modifiers; their shapes are whatever the wrapped
        /// object expects and are not checked here.
        /// </summary>
        public virtual void SetXData(object XDataType, object XDataValue) {
            System.Type thisType = m_oThis.GetType();
            object[] paramList = new object[] {
                    XDataType,
                    XDataValue};
            thisType.InvokeMember("SetXData", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramList);
            return;
        }
        
        /// <summary>
        /// Forwards with an empty argument array; any effect or failure is the wrapped object's,
        /// surfaced through InvokeMember.
        /// </summary>
        public virtual void Delete() {
            System.Type thisType = m_oThis.GetType();
            object[] paramList = new object[0];
            thisType.InvokeMember("Delete", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramList);
            return;
        }
        
        /// <summary>
        /// Wraps the returned dictionary object in a new AcadDictionary on each call.
        /// </summary>
        public virtual AcadDictionary GetExtensionDictionary() {
            System.Type thisType = m_oThis.GetType();
            object[] paramList = new object[0];
            object result = thisType.InvokeMember("GetExtensionDictionary", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramList);
            return new AcadDictionary(result);
        }
        
        public virtual void Erase() {
            System.Type thisType = m_oThis.GetType();
            object[] paramList = new object[0];
            thisType.InvokeMember("Erase", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramList);
            return;
        }
        
        /// <summary>
        /// Arguments are boxed in declaration order, and the result is returned raw as object with
        /// no wrapping of the objects it contains.
        /// </summary>
        public virtual object ArrayPolar(int NumberOfObjects, double AngleToFill, object CenterPoint) {
            System.Type thisType = m_oThis.GetType();
            object[] paramList = new object[] {
                    NumberOfObjects,
                    AngleToFill,
                    CenterPoint};
            object result = thisType.InvokeMember("ArrayPolar", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramList);
            return result;
        }
        
        /// <summary>
        /// The six arguments must stay in this order, since late binding matches them by position;
        /// rows, columns and levels come first, then the three spacings.
        /// </summary>
        public virtual object ArrayRectangular(int NumberOfRows, int NumberOfColumns, int NumberOfLevels, double DistBetweenRows, double DistBetweenCols, double DistBetweenLevels) {
            System.Type thisType = m_oThis.GetType();
            object[] paramList = new object[] {
                    NumberOfRows,
                    NumberOfColumns,
                    NumberOfLevels,
                    DistBetweenRows,
                    DistBetweenCols,
                    DistBetweenLevels};
            object result = thisType.InvokeMember("ArrayRectangular", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramList);
            return result;
        }
        
        /// <summary>
        /// The boolean is boxed and passed by value; the wrapper keeps no record of the highlight
        /// state.
        /// </summary>
        public virtual void Highlight(bool HighlightFlag) {
            System.Type thisType = m_oThis.GetType();
            object[] paramList = new object[] {
                    HighlightFlag};
            thisType.InvokeMember("Highlight", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramList);
            return;
        }
        
        /// <summary>
        /// Returns the copy as a raw object, not as a new wrapper of this type; a caller can wrap
        /// it with the constructor.
        /// </summary>
        public virtual object Copy() {
            System.Type thisType = m_oThis.GetType();
            object[] paramList = new object[0];
            object result = thisType.InvokeMember("Copy", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramList);
            return result;
        }
        
        /// <summary>
        /// Both points pass through as object in the same shape that Position uses.
        /// </summary>
        public virtual void Move(object FromPoint, object ToPoint) {
            System.Type thisType = m_oThis.GetType();
            object[] paramList = new object[] {
                    FromPoint,
                    ToPoint};
            thisType.InvokeMember("Move", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramList);
            return;
        }
        
        /// <summary>
        /// Angle is forwarded unchanged; no unit conversion is done here.
        /// </summary>
        public virtual void Rotate(object BasePoint, double RotationAngle) {
            System.Type thisType = m_oThis.GetType();
            object[] paramList = new object[] {
                    BasePoint,
                    RotationAngle};
            thisType.InvokeMember("Rotate", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramList);
            return;
        }
        
        /// <summary>
        /// Point1 and Point2 set the axis, in that order, followed by the angle.
        /// </summary>
        public virtual void Rotate3D(object Point1, object Point2, double RotationAngle) {
            System.Type thisType = m_oThis.GetType();
            object[] paramList = new object[] {
                    Point1,
                    Point2,
                    RotationAngle};
            thisType.InvokeMember("Rotate3D", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramList);
            return;
        }
        
        /// <summary>
        /// Returns the mirrored object raw, like Copy.
        /// </summary>
        public virtual object Mirror(object Point1, object Point2) {
            System.Type thisType = m_oThis.GetType();
            object[] paramList = new object[] {
                    Point1,
                    Point2};
            object result = thisType.InvokeMember("Mirror", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramList);
            return result;
        }
        
        /// <summary>
        /// The lower-case point3 parameter name is local to C# only; late binding matches arguments
        /// by position, not by name.
        /// </summary>
        public virtual object Mirror3D(object Point1, object Point2, object point3) {
            System.Type thisType = m_oThis.GetType();
            object[] paramList = new object[] {
                    Point1,
                    Point2,
                    point3};
            object result = thisType.InvokeMember("Mirror3D", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramList);
            return result;
        }
        
        /// <summary>
        /// Base point and factor are forwarded in order with no range check, so a zero or negative
        /// factor goes to the wrapped object as it is.
        /// </summary>
        public virtual void ScaleEntity(object BasePoint, double ScaleFactor) {
            System.Type thisType = m_oThis.GetType();
            object[] paramList = new object[] {
                    BasePoint,
                    ScaleFactor};
            thisType.InvokeMember("ScaleEntity", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramList);
            return;
        }
        
        /// <summary>
        /// The matrix is passed as a single object argument, in the shape the wrapped object
        /// requires.
        /// </summary>
        public virtual void TransformBy(object TransformationMatrix) {
            System.Type thisType = m_oThis.GetType();
            object[] paramList = new object[] {
                    TransformationMatrix};
            thisType.InvokeMember("TransformBy", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramList);
            return;
        }
        
        /// <summary>
        /// Forwards a call that takes no arguments; this wrapper keeps no state to refresh.
        /// </summary>
        public virtual void Update() {
            System.Type thisType = m_oThis.GetType();
            object[] paramList = new object[0];
            thisType.InvokeMember("Update", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramList);
            return;
        }
        
        /// <summary>
        /// Uses the same write-back technique as GetXData, but here both arguments are outputs, so
        /// indices 0 and 1 are both flagged by-reference.
        /// </summary>
        public virtual void GetBoundingBox(out object MinPoint, out object MaxPoint) {
            MinPoint = null;
            MaxPoint = null;
            System.Type thisType = m_oThis.GetType();
            object[] paramList = new object[] {
                    MinPoint,
                    MaxPoint};
            // The modifier length must equal the argument count, which is two here.
            System.Reflection.ParameterModifier byRefModifier = new System.Reflection.ParameterModifier(2);
            byRefModifier[0] = true;
            byRefModifier[1] = true;
            System.Reflection.ParameterModifier[] paramModifier = new System.Reflection.ParameterModifier[1];
            paramModifier[0] = byRefModifier;
            // After the call, paramList holds the two corner values and the null placeholders have
            // been replaced.
            thisType.InvokeMember("GetBoundingBox", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramList, paramModifier, System.Globalization.CultureInfo.CurrentCulture, null);
            MinPoint = ((object)(paramList[0]));
            MaxPoint = ((object)(paramList[1]));
            return;
        }
        
        /// <summary>
        /// The enum option is boxed into the argument array; the intersection result comes back raw
        /// as object.
        /// </summary>
        public virtual object IntersectWith(object IntersectObject, AcExtendOption option) {
            System.Type thisType = m_oThis.GetType();
            object[] paramList = new object[] {
                    IntersectObject,
                    option};
            object result = thisType.InvokeMember("IntersectWith", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramList);
            return result;
        }
        
        /// <summary>
        /// Declared virtual without override, so it hides Object.ToString rather than replacing it.
        /// A call through a variable typed as object, or implicit string formatting, reaches
        /// Object.ToString and not this forwarding version.
        /// </summary>
        public virtual string ToString() {
            System.Type thisType = m_oThis.GetType();
            object[] paramList = new object[0];
            object result = thisType.InvokeMember("ToString", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramList);
            return ((string)(result));
        }
        
        /// <summary>
        /// The lifetime-service and ObjRef members forward by name to the wrapped object in the
        /// same way, passing through what it returns with no remoting logic of their own.
        /// </summary>
        public virtual object GetLifetimeService() {
            System.Type thisType = m_oThis.GetType();
            object[] paramList = new object[0];
            object result = thisType.InvokeMember("GetLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramList);
            return result;
        }
        
        public virtual object InitializeLifetimeService() {
            System.Type thisType = m_oThis.GetType();
            object[] paramList = new object[0];
            object result = thisType.InvokeMember("InitializeLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramList);
            return result;
        }
        
        /// <summary>
        /// The result is cast to ObjRef, so anything of another non-null type returned by the
        /// wrapped object throws InvalidCastException.
        /// </summary>
        public virtual System.Runtime.Remoting.ObjRef CreateObjRef(System.Type requestedType) {
            System.Type thisType = m_oThis.GetType();
            object[] paramList = new object[] {
                    requestedType};
            object result = thisType.InvokeMember("CreateObjRef", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramList);
            return ((System.Runtime.Remoting.ObjRef)(result));
        }
        
        /// <summary>
        /// A wrapper argument is replaced by its handle before forwarding, so the wrapped object
        /// compares itself to another raw handle. This path asks the wrapped object, unlike ==,
        /// which compares handle references itself, so the two can give different answers. It also
        /// hides Object.Equals, so collections calling Equals through object do not reach it.
        /// </summary>
        public virtual bool Equals(object obj) {
            System.Type thisType = m_oThis.GetType();
            object[] paramList = new object[] {
                    obj is AcadGeoPositionMarker ? ((AcadGeoPositionMarker)obj).MirilixInteropHandle : obj};
            object result = thisType.InvokeMember("Equals", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramList);
            return ((bool)(result));
        }
        
        /// <summary>
        /// Forwards to the wrapped object's own hash code. Like Equals, it hides the Object member
        /// instead of overriding it, so hash-based collections keyed on this wrapper use the
        /// default Object hash.
        /// </summary>
        public virtual int GetHashCode() {
            System.Type thisType = m_oThis.GetType();
            object[] paramList = new object[0];
            object result = thisType.InvokeMember("GetHashCode", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramList);
            return ((int)(result));
        }
        
        /// <summary>
        /// Returns the type the wrapped object reports, not this wrapper's type. The calls to
        /// m_oThis.GetType() throughout the class are unaffected, because m_oThis is typed object
        /// and binds to Object.GetType.
        /// </summary>
        public virtual System.Type GetType() {
            System.Type thisType = m_oThis.GetType();
            object[] paramList = new object[0];
            object result = thisType.InvokeMember("GetType", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramList);
            return ((System.Type)(result));
        }
    }
}
