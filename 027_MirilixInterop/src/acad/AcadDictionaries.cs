/*
 * Presents a late-bound object handle as a typed collection of dictionary objects. Each property
 * and method takes the handle's runtime type at call time and forwards the call by name through
 * InvokeMember. It then casts or unboxes the result, or wraps a returned object in AcadDatabase,
 * AcadDictionary or AcadObject. The handle sits in one field that MirilixInteropHandle can
 * replace, and every later forwarded call reaches the new object. Modified subscriptions go
 * through a provider built on first use, and == compares handle references instead of calling the
 * wrapped Equals.
 */
namespace Mirilix.Interop.acad {
    
    
    /// <summary>
    /// Names Item as the default member that reflection-based callers reach when they index this
    /// type without naming a member.
    /// </summary>
    [System.Reflection.DefaultMemberAttribute("Item")]
    [System.Runtime.InteropServices.GuidAttribute("F5A1F731-868F-429D-9FC7-A3BFCECE1B52")]
    [System.Runtime.InteropServices.ComSourceInterfaces(typeof(IAcadObjectEvents))]
    public class AcadDictionaries : InteropMirilixBase, IAcadDictionaries, IAcadObject, System.Collections.IEnumerable, IAcadObjectEvents_Event {
        
        /// <summary>
        /// The object every member forwards to, read again on each call; if it is null, the GetType
        /// call at the start of each forwarding member throws NullReferenceException.
        /// </summary>
        private object m_oThis;
        
        /// <summary>
        /// Null until EventProvider is first read, which the first Modified add or remove triggers.
        /// </summary>
        private IAcadObjectEvents_EventProvider m_oEventProvider;
        
        public IAcadObjectEvents_EventProvider EventProvider {
            get {
                // The provider takes the handle held at first access and keeps it even if
                // MirilixInteropHandle is replaced afterwards.
                if ((m_oEventProvider == null)) {
                    m_oEventProvider = new IAcadObjectEvents_EventProvider(m_oThis);
                }
                return m_oEventProvider;
            }
        }

        /// <summary>
        /// Both accessors go through EventProvider, so even removing a handler that was never added
        /// creates the provider.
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
        /// Each cast builds a new wrapper around obj.Value, so two casts give two instances that ==
        /// still treats as equal when they hold the same handle reference.
        /// </summary>
        public static explicit operator AcadDictionaries(ObjectWrapper obj) {
            return new AcadDictionaries(obj.Value);
        }

        /// <summary>
        /// Same instance or both null gives true through ReferenceEquals, and exactly one null
        /// gives false. Otherwise the handles are compared by reference, because
        /// MirilixInteropHandle is typed object. Two wrappers built from one handle are equal here
        /// although they are different instances.
        /// </summary>
        public static bool operator ==(AcadDictionaries a, AcadDictionaries b) {
            if (object.ReferenceEquals(a, b)) {
                return true;
            }
            if ((((object)a == null) || ((object)b == null))) {
                return false;
            }
            return (a.MirilixInteropHandle == b.MirilixInteropHandle);
        }

        public static bool operator !=(AcadDictionaries a, AcadDictionaries b) {
            return !(a == b);
        }
        
        /// <summary>
        /// The handle goes to the base constructor and is also kept in m_oThis, the field every
        /// member of this class reads.
        /// </summary>
        public AcadDictionaries(object acadObjectHandle) : 
                base(acadObjectHandle) {
            m_oThis = acadObjectHandle;
        }

        /// <summary>
        /// Read by name with no arguments; the string cast passes null through and throws
        /// InvalidCastException for any non-string result.
        /// </summary>
        public virtual string Handle {
            get {
                System.Type type = m_oThis.GetType();
                object result = type.InvokeMember("Handle", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((string)(result));
            }
        }
        
        public virtual string ObjectName {
            get {
                System.Type type = m_oThis.GetType();
                object result = type.InvokeMember("ObjectName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((string)(result));
            }
        }
        
        /// <summary>
        /// The unboxing cast accepts only a boxed long; a boxed int is not widened and throws
        /// InvalidCastException.
        /// </summary>
        public virtual long ObjectID {
            get {
                System.Type type = m_oThis.GetType();
                object result = type.InvokeMember("ObjectID", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((long)(result));
            }
        }
        
        public virtual object Application {
            get {
                System.Type type = m_oThis.GetType();
                object result = type.InvokeMember("Application", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return result;
            }
        }
        
        /// <summary>
        /// The result is wrapped without a null check, so a null from the wrapped object still
        /// yields an AcadDatabase instance.
        /// </summary>
        public virtual AcadDatabase Database {
            get {
                System.Type type = m_oThis.GetType();
                object result = type.InvokeMember("Database", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return new AcadDatabase(result);
            }
        }
        
        /// <summary>
        /// Only a boxed bool survives the unboxing cast.
        /// </summary>
        public virtual bool HasExtensionDictionary {
            get {
                System.Type type = m_oThis.GetType();
                object result = type.InvokeMember("HasExtensionDictionary", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((bool)(result));
            }
        }
        
        public virtual long OwnerID {
            get {
                System.Type type = m_oThis.GetType();
                object result = type.InvokeMember("OwnerID", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((long)(result));
            }
        }
        
        public virtual object Document {
            get {
                System.Type type = m_oThis.GetType();
                object result = type.InvokeMember("Document", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return result;
            }
        }
        
        /// <summary>
        /// Asked of the wrapped object on every read rather than cached; the value must come back
        /// as a boxed int.
        /// </summary>
        public virtual int Count {
            get {
                System.Type type = m_oThis.GetType();
                object result = type.InvokeMember("Count", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((int)(result));
            }
        }

        /// <summary>
        /// The setter changes only m_oThis, so later forwarded calls go to the new object; an event
        /// provider created earlier keeps its own handle.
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
        /// Both outs are set to null first because C# requires an out parameter to be assigned
        /// before it is read into the argument array below.
        /// </summary>
        public virtual void GetXData(string AppName, out object XDataType, out object XDataValue) {
            XDataType = null;
            XDataValue = null;
            System.Type type = m_oThis.GetType();
            object[] parameters;
            object[] temp_parameters = new object[3];
            // A single modifier covers all three arguments. Flags 1 and 2 mark the out slots as
            // by-reference so the late-bound call can write into the array, while slot 0, AppName,
            // stays by value.
            System.Reflection.ParameterModifier modifier = new System.Reflection.ParameterModifier(3);
            temp_parameters[0] = AppName;
            temp_parameters[1] = XDataType;
            modifier[1] = true;
            temp_parameters[2] = XDataValue;
            modifier[2] = true;
            parameters = temp_parameters;
            System.Reflection.ParameterModifier[] modifiers = new System.Reflection.ParameterModifier[] {
                    modifier};
            type.InvokeMember("GetXData", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, parameters, modifiers, System.Globalization.CultureInfo.CurrentCulture, null);
            // Results are read back from the same array given to InvokeMember, which is where
            // by-reference values land after the call.
            XDataType = parameters[1];
            XDataValue = parameters[2];
        }
        
        /// <summary>
        /// Both arguments go by value in this order, and nothing is read back.
        /// </summary>
        public virtual void SetXData(object XDataType, object XDataValue) {
            System.Type type = m_oThis.GetType();
            object[] parameters;
            parameters = new object[] {
                    XDataType,
                    XDataValue};
            type.InvokeMember("SetXData", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, parameters);
        }
        
        /// <summary>
        /// Forwarded with an empty argument array; Erase below is forwarded the same way under its
        /// own name.
        /// </summary>
        public virtual void Delete() {
            System.Type type = m_oThis.GetType();
            object[] parameters = new object[0];
            type.InvokeMember("Delete", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, parameters);
        }
        
        /// <summary>
        /// The result is wrapped as AcadDictionary with no null check.
        /// </summary>
        public virtual AcadDictionary GetExtensionDictionary() {
            System.Type type = m_oThis.GetType();
            object[] parameters = new object[0];
            object result = type.InvokeMember("GetExtensionDictionary", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, parameters);
            return new AcadDictionary(result);
        }
        
        public virtual void Erase() {
            System.Type type = m_oThis.GetType();
            object[] parameters = new object[0];
            type.InvokeMember("Erase", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, parameters);
        }
        
        /// <summary>
        /// Index is forwarded unchanged, so the wrapped Item decides which key types it accepts.
        /// The result is wrapped as AcadObject, not as AcadDictionary.
        /// </summary>
        public virtual AcadObject Item(object Index) {
            System.Type type = m_oThis.GetType();
            object[] parameters;
            object result;
            parameters = new object[] {
                    Index};
            result = type.InvokeMember("Item", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, parameters);
            return new AcadObject(result);
        }
        
        /// <summary>
        /// The wrapped result must be an IEnumerator or the cast throws InvalidCastException. It is
        /// then handed to InteropGenericEnumerator typed on AcadObject, which a foreach over this
        /// collection uses.
        /// </summary>
        public virtual System.Collections.IEnumerator GetEnumerator() {
            System.Type type = m_oThis.GetType();
            object[] parameters = new object[0];
            object result = type.InvokeMember("GetEnumerator", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, parameters);
            InteropGenericEnumerator<AcadObject> enumerator = new InteropGenericEnumerator<AcadObject>(((System.Collections.IEnumerator)(result)));
            return enumerator;
        }
        
        /// <summary>
        /// Name is forwarded unchanged and the returned object is wrapped as AcadDictionary.
        /// </summary>
        public virtual AcadDictionary Add(string Name) {
            System.Type type = m_oThis.GetType();
            object[] parameters;
            object result;
            parameters = new object[] {
                    Name};
            result = type.InvokeMember("Add", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, parameters);
            return new AcadDictionary(result);
        }
        
        /// <summary>
        /// The text comes from the wrapped object's own ToString, invoked by name, not from this
        /// wrapper.
        /// </summary>
        public virtual string ToString() {
            System.Type type = m_oThis.GetType();
            object[] parameters = new object[0];
            object result = type.InvokeMember("ToString", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, parameters);
            return ((string)(result));
        }
        
        public virtual object GetLifetimeService() {
            System.Type type = m_oThis.GetType();
            object[] parameters = new object[0];
            object result = type.InvokeMember("GetLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, parameters);
            return result;
        }
        
        public virtual object InitializeLifetimeService() {
            System.Type type = m_oThis.GetType();
            object[] parameters = new object[0];
            object result = type.InvokeMember("InitializeLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, parameters);
            return result;
        }
        
        /// <summary>
        /// requestedType is forwarded unchanged; the cast succeeds only for an ObjRef or null.
        /// </summary>
        public virtual System.Runtime.Remoting.ObjRef CreateObjRef(System.Type requestedType) {
            System.Type type = m_oThis.GetType();
            object[] parameters;
            object result;
            parameters = new object[] {
                    requestedType};
            result = type.InvokeMember("CreateObjRef", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, parameters);
            return ((System.Runtime.Remoting.ObjRef)(result));
        }
        
        /// <summary>
        /// Another wrapper is replaced by the handle it holds before obj is forwarded.
        /// </summary>
        public virtual bool Equals(object obj) {
            System.Type type = m_oThis.GetType();
            object[] parameters;
            object result;
            // Only an AcadDictionaries argument is unwrapped, and a wrapper of any other class
            // reaches the wrapped Equals as it is. Unlike ==, this leaves the verdict to the
            // wrapped object, and the result must be a boxed bool.
            parameters = new object[] {
                    obj is AcadDictionaries ? ((AcadDictionaries)obj).MirilixInteropHandle : obj};
            result = type.InvokeMember("Equals", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, parameters);
            return ((bool)(result));
        }
        
        /// <summary>
        /// The hash comes from the wrapped object, so it pairs with Equals above rather than with
        /// ==; it must come back as a boxed int.
        /// </summary>
        public virtual int GetHashCode() {
            System.Type type = m_oThis.GetType();
            object[] parameters = new object[0];
            object result = type.InvokeMember("GetHashCode", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, parameters);
            return ((int)(result));
        }
        
        /// <summary>
        /// Returns whatever Type the wrapped object reports from its own GetType. The call below
        /// binds to System.Object.GetType on the handle because m_oThis is typed object, so it does
        /// not re-enter this method.
        /// </summary>
        public virtual System.Type GetType() {
            System.Type type = m_oThis.GetType();
            object[] parameters = new object[0];
            object result = type.InvokeMember("GetType", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, parameters);
            return ((System.Type)(result));
        }
    }
}
