/*
 * Gives typed access to a late-bound collection of line types: every member asks the stored handle
 * for its runtime type and invokes the same-named member on it through InvokeMember. Results are
 * cast or unboxed, and returned objects are wrapped as AcadDatabase, AcadDictionary or
 * AcadLineType. Replacing MirilixInteropHandle changes the handle all later calls use. Modified
 * handlers attach to a provider created on first use, and == equates wrappers only when their
 * handles are the same reference.
 */
namespace Mirilix.Interop.acad {
    
    
    /// <summary>
    /// Declares Item as the default member, so reflection-based indexing of this type resolves to
    /// Item.
    /// </summary>
    [System.Reflection.DefaultMemberAttribute("Item")]
    [System.Runtime.InteropServices.GuidAttribute("0587D4C0-B89E-409F-ACEE-BD28B0FF0864")]
    [System.Runtime.InteropServices.ComSourceInterfaces(typeof(IAcadObjectEvents))]
    public class AcadLineTypes : InteropMirilixBase, IAcadLineTypes, IAcadObject, System.Collections.IEnumerable, IAcadObjectEvents_Event {
        
        /// <summary>
        /// Handle read by every forwarding member at call time; when it is null, the leading
        /// GetType call throws NullReferenceException.
        /// </summary>
        private object m_oThis;
        
        /// <summary>
        /// Created on the first EventProvider read, so it is null until a Modified handler is added
        /// or removed.
        /// </summary>
        private IAcadObjectEvents_EventProvider m_oEventProvider;
        
        public IAcadObjectEvents_EventProvider EventProvider {
            get {
                // Bound to the handle current at first access. A later change to
                // MirilixInteropHandle leaves an existing provider on the old handle.
                if ((m_oEventProvider == null)) {
                    m_oEventProvider = new IAcadObjectEvents_EventProvider(m_oThis);
                }
                return m_oEventProvider;
            }
        }

        /// <summary>
        /// Each accessor reads EventProvider, so the first add or remove, including removal of a
        /// handler never added, builds the provider.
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
        /// A cast always allocates a new wrapper over obj.Value; repeated casts give distinct
        /// objects that == still considers equal when the handle reference is the same.
        /// </summary>
        public static explicit operator AcadLineTypes(ObjectWrapper obj) {
            return new AcadLineTypes(obj.Value);
        }

        /// <summary>
        /// ReferenceEquals makes the same instance or two nulls equal, and a single null side makes
        /// the result false. Beyond that, only identical handle references count as equal, since
        /// both sides are typed object. Two wrappers constructed from one handle therefore compare
        /// equal.
        /// </summary>
        public static bool operator ==(AcadLineTypes a, AcadLineTypes b) {
            if (object.ReferenceEquals(a, b)) {
                return true;
            }
            if ((((object)a == null) || ((object)b == null))) {
                return false;
            }
            return (a.MirilixInteropHandle == b.MirilixInteropHandle);
        }

        public static bool operator !=(AcadLineTypes a, AcadLineTypes b) {
            return !(a == b);
        }
        
        /// <summary>
        /// Stores the handle in m_oThis after passing it to the base constructor; all forwarding
        /// below reads m_oThis.
        /// </summary>
        public AcadLineTypes(object acadObjectHandle) : 
                base(acadObjectHandle) {
            m_oThis = acadObjectHandle;
        }

        /// <summary>
        /// Retrieved by name without arguments; the cast lets null through and throws
        /// InvalidCastException on a non-string.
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
        /// Unboxing to long fails with InvalidCastException unless the wrapped object returns a
        /// boxed long; a boxed int is not widened.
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
        /// The wrapped object's result is put in an AcadDatabase even when it is null.
        /// </summary>
        public virtual AcadDatabase Database {
            get {
                System.Type type = m_oThis.GetType();
                object result = type.InvokeMember("Database", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return new AcadDatabase(result);
            }
        }
        
        /// <summary>
        /// Only a boxed bool can be unboxed here.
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
        /// Asked of the wrapped object on every read, so a line type added through Add or Load
        /// shows up at once if the wrapped count includes it; the value must be a boxed int.
        /// </summary>
        public virtual int Count {
            get {
                System.Type type = m_oThis.GetType();
                object result = type.InvokeMember("Count", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((int)(result));
            }
        }

        /// <summary>
        /// The setter swaps m_oThis, so all later forwarded calls go to the new object; a provider
        /// created earlier is not rebound by it.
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
        /// Both outs start as null because C# requires them assigned before they are placed into
        /// the argument array.
        /// </summary>
        public virtual void GetXData(string AppName, out object XDataType, out object XDataValue) {
            XDataType = null;
            XDataValue = null;
            System.Type type = m_oThis.GetType();
            object[] parameters;
            object[] temp_parameters = new object[3];
            // A single three-slot modifier flags positions 1 and 2 as by-reference so InvokeMember
            // copies their new values back into the array. Position 0, AppName, is passed by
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
            // The outs are filled from the argument array after the call, where the by-reference
            // values are written back.
            XDataType = parameters[1];
            XDataValue = parameters[2];
        }
        
        /// <summary>
        /// The type and value are forwarded by value in this order, and nothing is returned.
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
        /// Sends an empty argument array; Erase below does likewise under its own name.
        /// </summary>
        public virtual void Delete() {
            System.Type type = m_oThis.GetType();
            object[] parameters = new object[0];
            type.InvokeMember("Delete", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, parameters);
        }
        
        /// <summary>
        /// The returned object is wrapped as AcadDictionary with no null check.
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
        /// Index is not converted or checked here, so the wrapped Item decides which keys it
        /// accepts; the result is wrapped as AcadLineType.
        /// </summary>
        public virtual AcadLineType Item(object Index) {
            System.Type type = m_oThis.GetType();
            object[] parameters;
            object result;
            parameters = new object[] {
                    Index};
            result = type.InvokeMember("Item", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, parameters);
            return new AcadLineType(result);
        }
        
        /// <summary>
        /// Throws InvalidCastException unless the wrapped result is an IEnumerator. That enumerator
        /// is then given to InteropGenericEnumerator typed on AcadLineType, which is what a foreach
        /// over this collection walks.
        /// </summary>
        public virtual System.Collections.IEnumerator GetEnumerator() {
            System.Type type = m_oThis.GetType();
            object[] parameters = new object[0];
            object result = type.InvokeMember("GetEnumerator", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, parameters);
            InteropGenericEnumerator<AcadLineType> enumerator = new InteropGenericEnumerator<AcadLineType>(((System.Collections.IEnumerator)(result)));
            return enumerator;
        }
        
        /// <summary>
        /// Name is forwarded unchanged and the result is wrapped as AcadLineType.
        /// </summary>
        public virtual AcadLineType Add(string Name) {
            System.Type type = m_oThis.GetType();
            object[] parameters;
            object result;
            parameters = new object[] {
                    Name};
            result = type.InvokeMember("Add", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, parameters);
            return new AcadLineType(result);
        }
        
        /// <summary>
        /// Name and FileName are forwarded by value in that order and nothing is returned. Unlike
        /// Add, no wrapper for the loaded line type comes back, so a caller must fetch it through
        /// Item afterwards.
        /// </summary>
        public virtual void Load(string Name, string FileName) {
            System.Type type = m_oThis.GetType();
            object[] parameters;
            parameters = new object[] {
                    Name,
                    FileName};
            type.InvokeMember("Load", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, parameters);
        }
        
        /// <summary>
        /// Gives the wrapped object's own string, invoked by name, rather than anything describing
        /// this wrapper.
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
        /// requestedType is forwarded unchanged; only an ObjRef or null survives the cast.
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
            // An argument that is not an AcadLineTypes, such as a wrapper of another class, is
            // passed unchanged. The verdict comes from the wrapped object, unlike ==, and has to
            // be a boxed bool.
            System.Type type = m_oThis.GetType();
            object[] parameters;
            object result;
            parameters = new object[] {
                    obj is AcadLineTypes ? ((AcadLineTypes)obj).MirilixInteropHandle : obj};
            result = type.InvokeMember("Equals", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, parameters);
            return ((bool)(result));
        }
        
        /// <summary>
        /// Comes from the wrapped object so that it matches Equals above rather than ==; the
        /// wrapped object must return a boxed int.
        /// </summary>
        public virtual int GetHashCode() {
            System.Type type = m_oThis.GetType();
            object[] parameters = new object[0];
            object result = type.InvokeMember("GetHashCode", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, parameters);
            return ((int)(result));
        }
        
        /// <summary>
        /// Yields the Type that the wrapped object reports, not AcadLineTypes. The call on the next
        /// line binds to System.Object.GetType on the handle, since m_oThis is typed object, and so
        /// does not loop back into this method.
        /// </summary>
        public virtual System.Type GetType() {
            System.Type type = m_oThis.GetType();
            object[] parameters = new object[0];
            object result = type.InvokeMember("GetType", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, parameters);
            return ((System.Type)(result));
        }
    }
}
