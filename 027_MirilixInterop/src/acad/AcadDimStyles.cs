/*
 * Exposes a late-bound handle as a typed collection of dimension styles by forwarding every
 * member, by name, to the handle's runtime type through InvokeMember. Returned values are cast or
 * unboxed, and returned objects are wrapped as AcadDatabase, AcadDictionary or AcadDimStyle. A
 * single field holds the handle, and assigning MirilixInteropHandle redirects all later forwarded
 * calls. Modified handlers pass through a lazily created provider, while == decides equality from
 * handle references alone.
 */
namespace Mirilix.Interop.acad {
    
    
    /// <summary>
    /// Makes Item the default member seen by reflection-based callers that index this type.
    /// </summary>
    [System.Reflection.DefaultMemberAttribute("Item")]
    [System.Runtime.InteropServices.GuidAttribute("AA729017-8814-447E-9689-8938E9E80DCC")]
    [System.Runtime.InteropServices.ComSourceInterfaces(typeof(IAcadObjectEvents))]
    public class AcadDimStyles : InteropMirilixBase, IAcadDimStyles, IAcadObject, System.Collections.IEnumerable, IAcadObjectEvents_Event {
        
        /// <summary>
        /// Target of every forwarded call, read anew each time; a null value makes the first
        /// GetType call in any forwarding member throw NullReferenceException.
        /// </summary>
        private object m_oThis;
        
        /// <summary>
        /// Remains null until the first read of EventProvider, which any Modified add or remove
        /// performs.
        /// </summary>
        private IAcadObjectEvents_EventProvider m_oEventProvider;
        
        public IAcadObjectEvents_EventProvider EventProvider {
            get {
                // The provider is bound to whatever handle is current on first access. Assigning
                // MirilixInteropHandle later does not rebind a provider that already exists.
                if ((m_oEventProvider == null)) {
                    m_oEventProvider = new IAcadObjectEvents_EventProvider(m_oThis);
                }
                return m_oEventProvider;
            }
        }

        /// <summary>
        /// Routing both accessors through EventProvider means the first add, or even a remove of an
        /// unknown handler, creates the provider.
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
        /// A fresh wrapper is created around obj.Value each time, so repeated casts yield separate
        /// instances that == still equates if Value returns the same handle reference.
        /// </summary>
        public static explicit operator AcadDimStyles(ObjectWrapper obj) {
            return new AcadDimStyles(obj.Value);
        }

        /// <summary>
        /// The result is true for the same instance or two nulls and false when only one side is
        /// null. Otherwise it is true only if both handles are the same reference, since
        /// MirilixInteropHandle is typed object and object == compares references.
        /// </summary>
        public static bool operator ==(AcadDimStyles a, AcadDimStyles b) {
            if (object.ReferenceEquals(a, b)) {
                return true;
            }
            if ((((object)a == null) || ((object)b == null))) {
                return false;
            }
            return (a.MirilixInteropHandle == b.MirilixInteropHandle);
        }

        public static bool operator !=(AcadDimStyles a, AcadDimStyles b) {
            return !(a == b);
        }
        
        /// <summary>
        /// The base constructor receives the handle and m_oThis keeps it for the forwarding members
        /// here.
        /// </summary>
        public AcadDimStyles(object acadObjectHandle) : 
                base(acadObjectHandle) {
            m_oThis = acadObjectHandle;
        }

        /// <summary>
        /// Fetched by name with no arguments; a null result stays null, while a non-string result
        /// throws InvalidCastException at the cast.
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
        /// Needs a boxed long exactly; a boxed int throws InvalidCastException instead of widening.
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
        /// No null check precedes wrapping, so an AcadDatabase is returned even if the wrapped
        /// object gives null.
        /// </summary>
        public virtual AcadDatabase Database {
            get {
                System.Type type = m_oThis.GetType();
                object result = type.InvokeMember("Database", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return new AcadDatabase(result);
            }
        }
        
        /// <summary>
        /// The unboxing cast accepts only a boxed bool.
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
        /// Not cached; each read asks the wrapped object again and expects a boxed int.
        /// </summary>
        public virtual int Count {
            get {
                System.Type type = m_oThis.GetType();
                object result = type.InvokeMember("Count", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((int)(result));
            }
        }

        /// <summary>
        /// Setting replaces only m_oThis, so forwarded calls from then on use the new object, but
        /// an already created event provider stays on the old one.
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
        /// The outs are nulled first because C# will not let an unassigned out parameter be copied
        /// into temp_parameters.
        /// </summary>
        public virtual void GetXData(string AppName, out object XDataType, out object XDataValue) {
            XDataType = null;
            XDataValue = null;
            System.Type type = m_oThis.GetType();
            object[] parameters;
            object[] temp_parameters = new object[3];
            // Three slots share one modifier. Slots 1 and 2 are flagged by-reference so the
            // late-bound GetXData can write results into the array, and slot 0 carries AppName by
            // value.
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
            // Results are taken from the argument array after the call, where by-reference values
            // are written back.
            XDataType = parameters[1];
            XDataValue = parameters[2];
        }
        
        /// <summary>
        /// Forwards the two values by value in this order and reads nothing back.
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
        /// Called with no arguments, like Erase below, each under its own member name.
        /// </summary>
        public virtual void Delete() {
            System.Type type = m_oThis.GetType();
            object[] parameters = new object[0];
            type.InvokeMember("Delete", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, parameters);
        }
        
        /// <summary>
        /// Whatever the wrapped call returns is wrapped as AcadDictionary without a null check.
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
        /// Index passes through unchanged, leaving the accepted key types to the wrapped Item; the
        /// result is wrapped as AcadDimStyle.
        /// </summary>
        public virtual AcadDimStyle Item(object Index) {
            System.Type type = m_oThis.GetType();
            object[] parameters;
            object result;
            parameters = new object[] {
                    Index};
            result = type.InvokeMember("Item", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, parameters);
            return new AcadDimStyle(result);
        }
        
        /// <summary>
        /// The raw result is cast to IEnumerator, which throws InvalidCastException for anything
        /// else. It is then handed to InteropGenericEnumerator typed on AcadDimStyle, the object a
        /// foreach over this collection uses.
        /// </summary>
        public virtual System.Collections.IEnumerator GetEnumerator() {
            System.Type type = m_oThis.GetType();
            object[] parameters = new object[0];
            object result = type.InvokeMember("GetEnumerator", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, parameters);
            InteropGenericEnumerator<AcadDimStyle> enumerator = new InteropGenericEnumerator<AcadDimStyle>(((System.Collections.IEnumerator)(result)));
            return enumerator;
        }
        
        /// <summary>
        /// Name goes through unchanged and the new entry comes back wrapped as AcadDimStyle.
        /// </summary>
        public virtual AcadDimStyle Add(string Name) {
            System.Type type = m_oThis.GetType();
            object[] parameters;
            object result;
            parameters = new object[] {
                    Name};
            result = type.InvokeMember("Add", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, parameters);
            return new AcadDimStyle(result);
        }
        
        /// <summary>
        /// Returns the wrapped object's own text, obtained by invoking ToString by name on the
        /// handle.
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
        /// Forwards requestedType as is; the cast succeeds only when the wrapped call returns an
        /// ObjRef or null.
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
        /// Another wrapper is replaced by the handle it holds before the argument goes to the
        /// wrapped Equals.
        /// </summary>
        public virtual bool Equals(object obj) {
            // An argument of any class other than AcadDimStyles, including other wrapper types, is
            // passed unchanged. The wrapped object decides equality here, unlike ==, and must
            // return a boxed bool.
            System.Type type = m_oThis.GetType();
            object[] parameters;
            object result;
            parameters = new object[] {
                    obj is AcadDimStyles ? ((AcadDimStyles)obj).MirilixInteropHandle : obj};
            result = type.InvokeMember("Equals", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, parameters);
            return ((bool)(result));
        }
        
        /// <summary>
        /// Taken from the wrapped object so it agrees with Equals above, not with ==; the value
        /// must be a boxed int.
        /// </summary>
        public virtual int GetHashCode() {
            System.Type type = m_oThis.GetType();
            object[] parameters = new object[0];
            object result = type.InvokeMember("GetHashCode", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, parameters);
            return ((int)(result));
        }
        
        /// <summary>
        /// Callers receive the Type reported by the wrapped object's GetType. The call on the next
        /// line binds to System.Object.GetType because m_oThis is typed object, so this method is
        /// not re-entered.
        /// </summary>
        public virtual System.Type GetType() {
            System.Type type = m_oThis.GetType();
            object[] parameters = new object[0];
            object result = type.InvokeMember("GetType", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, parameters);
            return ((System.Type)(result));
        }
    }
}
