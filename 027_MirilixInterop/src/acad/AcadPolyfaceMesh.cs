/*
 * Wraps a late-bound automation object for a polyface mesh entity and forwards property reads,
 * property writes and method calls to it by name with Type.InvokeMember, so no compile-time type
 * for the target is needed. Each forwarding member reads m_oThis again, takes its runtime type and
 * packs any arguments into an object array. Results come back as object and are returned as they
 * are, cast to the declared type, or wrapped in a new wrapper such as AcadDatabase or
 * AcadDictionary. The Modified event goes through a lazily created event provider built on the
 * same handle. Equality between two wrappers is decided by the identity of their wrapped handles,
 * not by the identity of the wrappers.
 */
namespace Mirilix.Interop.acad {
    using System.Runtime.InteropServices;
    
    /// <summary>
    /// The Guid gives the class a fixed COM identity, and ComSourceInterfaces names
    /// IAcadObjectEvents as the outgoing event interface that COM clients see for this class's
    /// events.
    /// </summary>
    [Guid("FD1D0023-6D6C-4140-A37A-AB10BFF1C01D")]
    [ComSourceInterfaces(typeof(Mirilix.Interop.acad.IAcadObjectEvents))]
    public class AcadPolyfaceMesh : InteropMirilixBase, IAcadPolyfaceMesh, IAcadEntity, IAcadObject, IAcadObjectEvents_Event {
        
        /// <summary>
        /// The wrapped automation object. Every member below reaches it by late binding, and
        /// MirilixInteropHandle can replace it.
        /// </summary>
        private object m_oThis;
        
        /// <summary>
        /// Stays null until EventProvider is first read; every later read returns this same
        /// instance.
        /// </summary>
        private Mirilix.Interop.acad.IAcadObjectEvents_EventProvider m_oEventProvider;
        
        /// <summary>
        /// Both accessors of Modified go through this getter, so the first add or remove of a
        /// handler is what creates the provider, even a remove with nothing subscribed.
        /// </summary>
        public Mirilix.Interop.acad.IAcadObjectEvents_EventProvider EventProvider {
            get {
                if ((m_oEventProvider == null)) {
                    // The provider is created on first access from whatever handle m_oThis holds
                    // at that moment. Replacing MirilixInteropHandle later leaves an existing
                    // provider attached to the earlier handle.
                    m_oEventProvider = new Mirilix.Interop.acad.IAcadObjectEvents_EventProvider(m_oThis);
                }
                return m_oEventProvider;
            }
        }
        
        public event Mirilix.Interop.acad.IAcadObjectEvents_ModifiedEventHandler Modified {
            add {
                // Subscription is handed over entirely; this class keeps no handler list of its
                // own, so the provider decides when handlers run.
                EventProvider.Modified += value;
            }
            remove {
                EventProvider.Modified -= value;
            }
        }
        
        /// <summary>
        /// The cast wraps whatever obj.Value holds and does no type check here, so a non-mesh
        /// object shows up only when a forwarded call names a member that object lacks; a null obj
        /// throws NullReferenceException at obj.Value.
        /// </summary>
        public static explicit operator Mirilix.Interop.acad.AcadPolyfaceMesh(Mirilix.Interop.acad.ObjectWrapper obj) {
            return new Mirilix.Interop.acad.AcadPolyfaceMesh(obj.Value);
        }
        
        /// <summary>
        /// Trace: the same reference on both sides, including two nulls, gives true at once; null
        /// on one side only gives false; two distinct wrappers give true only when both hold the
        /// very same handle object, as when both were built from one handle.
        /// </summary>
        public static bool operator == (Mirilix.Interop.acad.AcadPolyfaceMesh a, Mirilix.Interop.acad.AcadPolyfaceMesh b) {
            // g is true when a and b are different references, so the early return below covers
            // only identical references and the both-null case.
            bool g = !object.ReferenceEquals((object)a, (object)b);
            if (!g) {
                return true;
            }
            // Reached only when the references differ, so at least one side is non-null; the casts
            // to object keep this check from calling this same operator recursively.
            g = (object)a != null && (object)b != null;
            if (!g) {
                return false;
            }
            // Both handles are cast to object, so this is a reference comparison and any ==
            // overload on the handle's own type is not used.
            return ((a.MirilixInteropHandle as object) == b.MirilixInteropHandle as object);
        }
        
        public static bool operator != (Mirilix.Interop.acad.AcadPolyfaceMesh a, Mirilix.Interop.acad.AcadPolyfaceMesh b) {
            // Defined by negating ==, so the two operators always give opposite answers for the
            // same pair.
            return !(a == b);
        }
        
        /// <summary>
        /// The same handle goes both to the base constructor and into m_oThis, which every
        /// forwarding member below reads.
        /// </summary>
        public AcadPolyfaceMesh(object acadObjectHandle) : 
                base(acadObjectHandle) {
            m_oThis = acadObjectHandle;
        }
        
        public virtual string Handle {
            get {
                // The pattern used by each forwarding member: take the target's runtime type and
                // ask it for the named property at call time, so a name the target doesn't have
                // fails only when the member is used, not at compile time.
                System.Type staticType = m_oThis.GetType();
                object value = staticType.InvokeMember("Handle", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                // A null result casts to a null string without error.
                return ((string)(value));
            }
        }
        
        public virtual string ObjectName {
            get {
                System.Type staticType = m_oThis.GetType();
                object value = staticType.InvokeMember("ObjectName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((string)(value));
            }
        }
        
        public virtual long ObjectID {
            get {
                System.Type staticType = m_oThis.GetType();
                object value = staticType.InvokeMember("ObjectID", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                // This is an unboxing cast, so it needs the returned value to be a boxed long
                // exactly; a boxed int or a null would throw instead of converting.
                return ((long)(value));
            }
        }
        
        public virtual object Application {
            get {
                System.Type staticType = m_oThis.GetType();
                object value = staticType.InvokeMember("Application", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                // Returned raw, without a wrapper, so the caller must bind to it late or cast it
                // itself.
                return value;
            }
        }
        
        public virtual Mirilix.Interop.acad.AcadDatabase Database {
            get {
                System.Type staticType = m_oThis.GetType();
                object value = staticType.InvokeMember("Database", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                // A new AcadDatabase is made on every read, so object.ReferenceEquals on the
                // results of two reads gives false even when both wrap the same database.
                return new Mirilix.Interop.acad.AcadDatabase(value);
            }
        }
        
        public virtual bool HasExtensionDictionary {
            get {
                System.Type staticType = m_oThis.GetType();
                object value = staticType.InvokeMember("HasExtensionDictionary", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                // Unboxing again: the value must come back as a boxed bool, and a null throws.
                return ((bool)(value));
            }
        }
        
        public virtual long OwnerID {
            get {
                System.Type staticType = m_oThis.GetType();
                object value = staticType.InvokeMember("OwnerID", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((long)(value));
            }
        }
        
        public virtual object Document {
            get {
                System.Type staticType = m_oThis.GetType();
                object value = staticType.InvokeMember("Document", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return value;
            }
        }
        
        public virtual Mirilix.Interop.acad.AcadAcCmColor TrueColor {
            get {
                System.Type staticType = m_oThis.GetType();
                object value = staticType.InvokeMember("TrueColor", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                // Wrapped fresh on each read, as with Database.
                return new Mirilix.Interop.acad.AcadAcCmColor(value);
            }
            set {
                System.Type staticType = m_oThis.GetType();
                object[] tempArray = new object[1];
                // The setter unwraps its argument to the raw handle, because the target is given
                // its own kind of object rather than this library's wrapper; a null value throws
                // NullReferenceException here, before any call reaches the target.
                tempArray[0] = value.MirilixInteropHandle;
                staticType.InvokeMember("TrueColor", System.Reflection.BindingFlags.SetProperty, null, m_oThis, tempArray);
            }
        }
        
        public virtual string Layer {
            get {
                System.Type staticType = m_oThis.GetType();
                object value = staticType.InvokeMember("Layer", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((string)(value));
            }
            set {
                System.Type staticType = m_oThis.GetType();
                object[] tempArray = new object[1];
                // Setters pass the new value as the single element of the argument array that
                // SetProperty takes; strings and other plain values go through unconverted.
                tempArray[0] = value;
                staticType.InvokeMember("Layer", System.Reflection.BindingFlags.SetProperty, null, m_oThis, tempArray);
            }
        }
        
        public virtual string Linetype {
            get {
                System.Type staticType = m_oThis.GetType();
                object value = staticType.InvokeMember("Linetype", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((string)(value));
            }
            set {
                System.Type staticType = m_oThis.GetType();
                object[] tempArray = new object[1];
                tempArray[0] = value;
                staticType.InvokeMember("Linetype", System.Reflection.BindingFlags.SetProperty, null, m_oThis, tempArray);
            }
        }
        
        public virtual double LinetypeScale {
            get {
                System.Type staticType = m_oThis.GetType();
                object value = staticType.InvokeMember("LinetypeScale", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((double)(value));
            }
            set {
                System.Type staticType = m_oThis.GetType();
                object[] tempArray = new object[1];
                tempArray[0] = value;
                staticType.InvokeMember("LinetypeScale", System.Reflection.BindingFlags.SetProperty, null, m_oThis, tempArray);
            }
        }
        
        public virtual bool Visible {
            get {
                System.Type staticType = m_oThis.GetType();
                object value = staticType.InvokeMember("Visible", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((bool)(value));
            }
            set {
                System.Type staticType = m_oThis.GetType();
                object[] tempArray = new object[1];
                tempArray[0] = value;
                // The bool is boxed into the array; the target receives it as the property's new
                // value.
                staticType.InvokeMember("Visible", System.Reflection.BindingFlags.SetProperty, null, m_oThis, tempArray);
            }
        }
        
        public virtual string PlotStyleName {
            get {
                System.Type staticType = m_oThis.GetType();
                object value = staticType.InvokeMember("PlotStyleName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((string)(value));
            }
            set {
                System.Type staticType = m_oThis.GetType();
                object[] tempArray = new object[1];
                tempArray[0] = value;
                staticType.InvokeMember("PlotStyleName", System.Reflection.BindingFlags.SetProperty, null, m_oThis, tempArray);
            }
        }
        
        public virtual Mirilix.Interop.acad.ACAD_LWEIGHT Lineweight {
            get {
                System.Type staticType = m_oThis.GetType();
                object value = staticType.InvokeMember("Lineweight", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                // The cast from object is an unboxing conversion, so it succeeds only when the
                // boxed value has the enum's type or its underlying type.
                return ((Mirilix.Interop.acad.ACAD_LWEIGHT)(value));
            }
            set {
                System.Type staticType = m_oThis.GetType();
                object[] tempArray = new object[1];
                tempArray[0] = value;
                staticType.InvokeMember("Lineweight", System.Reflection.BindingFlags.SetProperty, null, m_oThis, tempArray);
            }
        }
        
        public virtual string EntityTransparency {
            get {
                System.Type staticType = m_oThis.GetType();
                object value = staticType.InvokeMember("EntityTransparency", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((string)(value));
            }
            set {
                System.Type staticType = m_oThis.GetType();
                object[] tempArray = new object[1];
                tempArray[0] = value;
                staticType.InvokeMember("EntityTransparency", System.Reflection.BindingFlags.SetProperty, null, m_oThis, tempArray);
            }
        }
        
        public virtual Mirilix.Interop.acad.AcadHyperlinks Hyperlinks {
            get {
                System.Type staticType = m_oThis.GetType();
                object value = staticType.InvokeMember("Hyperlinks", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                // Wrapped in a new AcadHyperlinks on each read, like the other wrapped results.
                return new Mirilix.Interop.acad.AcadHyperlinks(value);
            }
        }
        
        public virtual string Material {
            get {
                System.Type staticType = m_oThis.GetType();
                object value = staticType.InvokeMember("Material", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((string)(value));
            }
            set {
                System.Type staticType = m_oThis.GetType();
                object[] tempArray = new object[1];
                tempArray[0] = value;
                staticType.InvokeMember("Material", System.Reflection.BindingFlags.SetProperty, null, m_oThis, tempArray);
            }
        }
        
        public virtual string EntityName {
            get {
                System.Type staticType = m_oThis.GetType();
                object value = staticType.InvokeMember("EntityName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((string)(value));
            }
        }
        
        public virtual int EntityType {
            get {
                System.Type staticType = m_oThis.GetType();
                object value = staticType.InvokeMember("EntityType", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                // Unboxed to int, so the value must come back as a boxed int exactly.
                return ((int)(value));
            }
        }
        
        public virtual Mirilix.Interop.acad.ACAD_COLOR color {
            get {
                System.Type staticType = m_oThis.GetType();
                object value = staticType.InvokeMember("color", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                // Same unboxing rule as Lineweight applies to this enum.
                return ((Mirilix.Interop.acad.ACAD_COLOR)(value));
            }
            set {
                System.Type staticType = m_oThis.GetType();
                object[] tempArray = new object[1];
                tempArray[0] = value;
                staticType.InvokeMember("color", System.Reflection.BindingFlags.SetProperty, null, m_oThis, tempArray);
            }
        }
        
        public virtual object Coordinates {
            get {
                System.Type staticType = m_oThis.GetType();
                object value = staticType.InvokeMember("Coordinates", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return value;
            }
            set {
                System.Type staticType = m_oThis.GetType();
                object[] tempArray = new object[1];
                tempArray[0] = value;
                staticType.InvokeMember("Coordinates", System.Reflection.BindingFlags.SetProperty, null, m_oThis, tempArray);
            }
        }
        
        public virtual object Coordinate {
            get {
                System.Type staticType = m_oThis.GetType();
                // This form passes no arguments, while get_Coordinate below passes an index, so
                // both reach the same name with different argument lists.
                object value = staticType.InvokeMember("Coordinate", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return value;
            }
            set {
                System.Type staticType = m_oThis.GetType();
                object[] tempArray = new object[1];
                tempArray[0] = value;
                staticType.InvokeMember("Coordinate", System.Reflection.BindingFlags.SetProperty, null, m_oThis, tempArray);
            }
        }
        
        /// <summary>
        /// Index goes in as the only argument of a property get and selects which entry is read;
        /// for example get_Coordinate(0) sends an argument array holding just 0.
        /// </summary>
        public virtual object get_Coordinate(int Index) {
            System.Type staticType = m_oThis.GetType();
            return staticType.InvokeMember("Coordinate", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new object[] { Index });
        }
        
        public virtual void set_Coordinate(int Index, object pVal) {
            System.Type staticType = m_oThis.GetType();
            // The argument order is index first, then the new value; swapping them would send the
            // value in the index slot.
            staticType.InvokeMember("Coordinate", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { Index, pVal });
        }
        
        public virtual int NumberOfVertices {
            get {
                System.Type staticType = m_oThis.GetType();
                object value = staticType.InvokeMember("NumberOfVertices", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                // Counts are read from the target on each access and not cached, so they reflect
                // edits made since the previous read.
                return ((int)(value));
            }
        }
        
        public virtual int NumberOfFaces {
            get {
                System.Type staticType = m_oThis.GetType();
                object value = staticType.InvokeMember("NumberOfFaces", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((int)(value));
            }
        }
        
        public virtual object Faces {
            // Write-only: there is no getter, so faces can be assigned through this wrapper but
            // not read back.
            set {
                System.Type staticType = m_oThis.GetType();
                object[] tempArray = new object[1];
                tempArray[0] = value;
                staticType.InvokeMember("Faces", System.Reflection.BindingFlags.SetProperty, null, m_oThis, tempArray);
            }
        }
        
        public virtual object MirilixInteropHandle {
            get {
                // Every forwarding member reads this field at call time, so assigning a new handle
                // redirects all later calls at once; a null handle makes the next forwarded call
                // throw NullReferenceException at m_oThis.GetType().
                return m_oThis;
            }
            set {
                m_oThis = value;
            }
        }

        public virtual void GetXData(string AppName, out object XDataType, out object XDataValue) {
            // Out parameters must be assigned before they can be read into the argument array;
            // null is the placeholder the target overwrites.
            XDataType = null;
            XDataValue = null;
            System.Type staticType = m_oThis.GetType();
            object[] tempArray = new object[3];
            tempArray[0] = AppName;
            tempArray[1] = XDataType;
            tempArray[2] = XDataValue;
            object[] argsArray = tempArray;
            // Slots 1 and 2 are marked as by-reference so the target can write its results back
            // into argsArray; slot 0, the application name, stays a plain input.
            System.Reflection.ParameterModifier paramModifier = new System.Reflection.ParameterModifier(3);
            paramModifier[1] = true;
            paramModifier[2] = true;
            System.Reflection.ParameterModifier[] paramModifiers = new System.Reflection.ParameterModifier[1];
            paramModifiers[0] = paramModifier;
            // The longer overload is needed only to pass the modifiers; CurrentCulture governs
            // argument conversion and the final null means no named parameters.
            staticType.InvokeMember("GetXData", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argsArray, paramModifiers, System.Globalization.CultureInfo.CurrentCulture, null);
            // Results are read from the same array slots the call filled, matching the positions
            // of the parameters.
            XDataType = argsArray[1];
            XDataValue = argsArray[2];
        }
        
        public virtual void SetXData(object XDataType, object XDataValue) {
            System.Type staticType = m_oThis.GetType();
            object[] tempArray = new object[2];
            tempArray[0] = XDataType;
            tempArray[1] = XDataValue;
            object[] argsArray = tempArray;
            // Both values are passed as received with no unwrapping, so any wrapper objects inside
            // them reach the target as wrappers, not handles.
            staticType.InvokeMember("SetXData", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argsArray);
        }
        
        public virtual void Delete() {
            System.Type staticType = m_oThis.GetType();
            object[] tempArray = new object[0];
            object[] argsArray = tempArray;
            // An empty argument array tells InvokeMember to call the method with no arguments.
            staticType.InvokeMember("Delete", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argsArray);
        }
        
        public virtual Mirilix.Interop.acad.AcadDictionary GetExtensionDictionary() {
            System.Type staticType = m_oThis.GetType();
            object[] tempArray = new object[0];
            object[] argsArray = tempArray;
            object value = staticType.InvokeMember("GetExtensionDictionary", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argsArray);
            // Wrapped in a new AcadDictionary on each call, like the wrapped property results.
            return new Mirilix.Interop.acad.AcadDictionary(value);
        }
        
        public virtual void Erase() {
            System.Type staticType = m_oThis.GetType();
            object[] tempArray = new object[0];
            object[] argsArray = tempArray;
            staticType.InvokeMember("Erase", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argsArray);
        }
        
        public virtual object ArrayPolar(int NumberOfObjects, double AngleToFill, object CenterPoint) {
            System.Type staticType = m_oThis.GetType();
            object[] tempArray = new object[3];
            tempArray[0] = NumberOfObjects;
            tempArray[1] = AngleToFill;
            tempArray[2] = CenterPoint;
            object[] argsArray = tempArray;
            // Arguments keep the target's parameter order, and the result is returned as received,
            // without any wrapping.
            object value = staticType.InvokeMember("ArrayPolar", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argsArray);
            return value;
        }
        
        public virtual object ArrayRectangular(int NumberOfRows, int NumberOfColumns, int NumberOfLevels, double DistBetweenRows, double DistBetweenCols, double DistBetweenLevels) {
            System.Type staticType = m_oThis.GetType();
            object[] tempArray = new object[6];
            tempArray[0] = NumberOfRows;
            tempArray[1] = NumberOfColumns;
            tempArray[2] = NumberOfLevels;
            tempArray[3] = DistBetweenRows;
            tempArray[4] = DistBetweenCols;
            tempArray[5] = DistBetweenLevels;
            object[] argsArray = tempArray;
            // Six arguments in fixed order: three counts, then three distances; a change in order
            // would send a distance where a count is expected.
            object value = staticType.InvokeMember("ArrayRectangular", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argsArray);
            return value;
        }
        
        public virtual void Highlight(bool HighlightFlag) {
            System.Type staticType = m_oThis.GetType();
            object[] tempArray = new object[1];
            tempArray[0] = HighlightFlag;
            object[] argsArray = tempArray;
            staticType.InvokeMember("Highlight", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argsArray);
        }
        
        public virtual object Copy() {
            System.Type staticType = m_oThis.GetType();
            object[] tempArray = new object[0];
            object[] argsArray = tempArray;
            // The copy comes back raw; wrap it with the constructor to use it through this class.
            object value = staticType.InvokeMember("Copy", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argsArray);
            return value;
        }
        
        public virtual void Move(object FromPoint, object ToPoint) {
            System.Type staticType = m_oThis.GetType();
            object[] tempArray = new object[2];
            tempArray[0] = FromPoint;
            tempArray[1] = ToPoint;
            object[] argsArray = tempArray;
            // Points are passed as received, with no conversion or check of their shape.
            staticType.InvokeMember("Move", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argsArray);
        }
        
        public virtual void Rotate(object BasePoint, double RotationAngle) {
            System.Type staticType = m_oThis.GetType();
            object[] tempArray = new object[2];
            tempArray[0] = BasePoint;
            tempArray[1] = RotationAngle;
            object[] argsArray = tempArray;
            staticType.InvokeMember("Rotate", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argsArray);
        }
        
        public virtual void Rotate3D(object Point1, object Point2, double RotationAngle) {
            System.Type staticType = m_oThis.GetType();
            object[] tempArray = new object[3];
            tempArray[0] = Point1;
            tempArray[1] = Point2;
            tempArray[2] = RotationAngle;
            object[] argsArray = tempArray;
            // Two points and an angle, in that order, as the target's parameter list takes them.
            staticType.InvokeMember("Rotate3D", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argsArray);
        }
        
        public virtual object Mirror(object Point1, object Point2) {
            System.Type staticType = m_oThis.GetType();
            object[] tempArray = new object[2];
            tempArray[0] = Point1;
            tempArray[1] = Point2;
            object[] argsArray = tempArray;
            // Like Copy, the result is returned unwrapped.
            object value = staticType.InvokeMember("Mirror", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argsArray);
            return value;
        }
        
        public virtual object Mirror3D(object Point1, object Point2, object point3) {
            System.Type staticType = m_oThis.GetType();
            object[] tempArray = new object[3];
            tempArray[0] = Point1;
            tempArray[1] = Point2;
            tempArray[2] = point3;
            object[] argsArray = tempArray;
            object value = staticType.InvokeMember("Mirror3D", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argsArray);
            return value;
        }
        
        public virtual void ScaleEntity(object BasePoint, double ScaleFactor) {
            System.Type staticType = m_oThis.GetType();
            object[] tempArray = new object[2];
            tempArray[0] = BasePoint;
            tempArray[1] = ScaleFactor;
            object[] argsArray = tempArray;
            // The scale factor is boxed as a double; a base point of any form reaches the target
            // unchanged.
            staticType.InvokeMember("ScaleEntity", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argsArray);
        }
        
        public virtual void TransformBy(object TransformationMatrix) {
            System.Type staticType = m_oThis.GetType();
            object[] tempArray = new object[1];
            tempArray[0] = TransformationMatrix;
            object[] argsArray = tempArray;
            // The matrix is passed as received, so its layout must already be what the target
            // accepts.
            staticType.InvokeMember("TransformBy", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argsArray);
        }
        
        public virtual void Update() {
            System.Type staticType = m_oThis.GetType();
            object[] tempArray = new object[0];
            object[] argsArray = tempArray;
            staticType.InvokeMember("Update", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argsArray);
        }

        public virtual void GetBoundingBox(out object MinPoint, out object MaxPoint) {
            MinPoint = null;
            MaxPoint = null;
            System.Type staticType = m_oThis.GetType();
            object[] tempArray = new object[2];
            tempArray[0] = MinPoint;
            tempArray[1] = MaxPoint;
            object[] argsArray = tempArray;
            // Same by-reference pattern as GetXData, here flagging both slot 0 and slot 1, because
            // both parameters are outputs.
            System.Reflection.ParameterModifier paramModifier = new System.Reflection.ParameterModifier(2);
            paramModifier[0] = true;
            paramModifier[1] = true;
            System.Reflection.ParameterModifier[] paramModifiers = new System.Reflection.ParameterModifier[1];
            paramModifiers[0] = paramModifier;
            staticType.InvokeMember("GetBoundingBox", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argsArray, paramModifiers, System.Globalization.CultureInfo.CurrentCulture, null);
            // The bounds come back as the raw objects the target wrote into the array.
            MinPoint = argsArray[0];
            MaxPoint = argsArray[1];
        }
        
        public virtual object IntersectWith(object IntersectObject, Mirilix.Interop.acad.AcExtendOption option) {
            System.Type staticType = m_oThis.GetType();
            object[] tempArray = new object[2];
            tempArray[0] = IntersectObject;
            // The enum value is boxed into the array as it is.
            tempArray[1] = option;
            object[] argsArray = tempArray;
            object value = staticType.InvokeMember("IntersectWith", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argsArray);
            return value;
        }
        
        public virtual string ToString() {
            System.Type staticType = m_oThis.GetType();
            object[] tempArray = new object[0];
            object[] argsArray = tempArray;
            // Forwards to the wrapped object's ToString, so the text comes from the target, not
            // from this wrapper.
            object value = staticType.InvokeMember("ToString", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argsArray);
            return ((string)(value));
        }
        
        public virtual object GetLifetimeService() {
            System.Type staticType = m_oThis.GetType();
            object[] tempArray = new object[0];
            object[] argsArray = tempArray;
            // Forwards by name to the wrapped object's method of the same name and returns its
            // result unchanged.
            object value = staticType.InvokeMember("GetLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argsArray);
            return value;
        }
        
        public virtual object InitializeLifetimeService() {
            System.Type staticType = m_oThis.GetType();
            object[] tempArray = new object[0];
            object[] argsArray = tempArray;
            object value = staticType.InvokeMember("InitializeLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argsArray);
            return value;
        }
        
        public virtual System.Runtime.Remoting.ObjRef CreateObjRef(System.Type requestedType) {
            System.Type staticType = m_oThis.GetType();
            object[] tempArray = new object[1];
            tempArray[0] = requestedType;
            object[] argsArray = tempArray;
            object value = staticType.InvokeMember("CreateObjRef", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argsArray);
            // The result is cast to ObjRef, so a return value of another type throws
            // InvalidCastException.
            return ((System.Runtime.Remoting.ObjRef)(value));
        }
        
        public virtual bool Equals(object obj) {
            System.Type staticType = m_oThis.GetType();
            object[] tempArray = new object[1];
            // A wrapper argument is unwrapped to its handle so the target compares raw object with
            // raw object; Equals(otherMesh) and Equals(otherMesh.MirilixInteropHandle) therefore
            // send the same argument.
            tempArray[0] = obj is AcadPolyfaceMesh ? ((AcadPolyfaceMesh)obj).MirilixInteropHandle : obj;
            object[] argsArray = tempArray;
            object value = staticType.InvokeMember("Equals", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argsArray);
            // The answer is the target's own, unboxed to bool, so it can differ from ==, which
            // compares handle references.
            return ((bool)(value));
        }
        
        public virtual int GetHashCode() {
            System.Type staticType = m_oThis.GetType();
            object[] tempArray = new object[0];
            object[] argsArray = tempArray;
            // The hash comes from the target, not from the handle reference that == compares.
            object value = staticType.InvokeMember("GetHashCode", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argsArray);
            return ((int)(value));
        }
        
        public virtual System.Type GetType() {
            // staticType comes from m_oThis.GetType(), the wrapped object's own method, so this
            // member does not call itself.
            System.Type staticType = m_oThis.GetType();
            object[] tempArray = new object[0];
            object[] argsArray = tempArray;
            object value = staticType.InvokeMember("GetType", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argsArray);
            // The result describes the type as the wrapped object reports it, not
            // AcadPolyfaceMesh.
            return ((System.Type)(value));
        }
    }
}
