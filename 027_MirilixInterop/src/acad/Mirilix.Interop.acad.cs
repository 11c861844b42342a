/*
 * Wraps a held object as an XRecord or as a sorted-entities table, forwarding most properties and
 * methods to it by name through Type.InvokeMember on its runtime type, so each member is looked up
 * only when called. Each class keeps the wrapped object in m_oThis, which the constructor sets and
 * MirilixInteropHandle can replace, and every forwarded member reads that field at call time.
 * Results that are themselves objects are wrapped again in AcadDatabase, AcadDictionary or
 * AcadBlock. Out parameters travel through an argument array marked by-reference and are copied
 * back after the call. The Modified event goes through an event provider that is built on first
 * use from the same handle.
 */
namespace Mirilix.Interop.acad {
    using System.Runtime.InteropServices;
    
    
    [System.Runtime.InteropServices.GuidAttribute("D405F96F-C9DB-46FD-9900-D9D1BB0D1F03")]
    [System.Runtime.InteropServices.ComSourceInterfacesAttribute(typeof(IAcadObjectEvents))]
    public class AcadXRecord : InteropMirilixBase, IAcadXRecord, IAcadObject, IAcadObjectEvents_Event {
        
        /// <summary>
        /// The object that every forwarded call targets. If it is null, any forwarded member throws
        /// NullReferenceException at its GetType call, before InvokeMember runs.
        /// </summary>
        private object m_oThis;
        
        /// <summary>
        /// Created on the first read of EventProvider and reused after that. Nothing resets it, so
        /// assigning MirilixInteropHandle later does not rebuild it; it keeps the handle it was
        /// constructed with.
        /// </summary>
        private IAcadObjectEvents_EventProvider m_oEventProvider;
        
        public IAcadObjectEvents_EventProvider EventProvider {
            get {
                if ((this.m_oEventProvider == null)) {
                    // The provider is built from whatever m_oThis holds at this moment.
                    this.m_oEventProvider = new IAcadObjectEvents_EventProvider(this.m_oThis);
                }
                return m_oEventProvider;
            }
        }
        
        /// <summary>
        /// Handlers are stored on the provider, not on this wrapper, so the first add or remove is
        /// what creates the provider through EventProvider.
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
        /// Builds a new wrapper around obj.Value, so each cast yields a distinct AcadXRecord
        /// instance. Compare such results with ==, which looks at handles, rather than with
        /// ReferenceEquals. A null obj throws NullReferenceException when Value is read.
        /// </summary>
        public static explicit operator AcadXRecord(ObjectWrapper obj)
        {
            return new AcadXRecord(obj.Value);
        }

        /// <summary>
        /// Returns true when both sides are the same reference or both are null, and false when
        /// exactly one is null. Otherwise it compares the two MirilixInteropHandle values with ==;
        /// both are typed object, so this is reference identity. Example: two wrappers built over
        /// the same handle are equal, while wrappers over two distinct objects with equal contents
        /// are not.
        /// </summary>
        public static bool operator ==(AcadXRecord a, AcadXRecord b)
        {
            if (object.ReferenceEquals(a, b))
            {
                return true;
            }
            else if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
            {
                // ReferenceEquals is used for the null test so that this operator does not call
                // itself recursively.
                return false;
            }
            else
            {
                return (a.MirilixInteropHandle == b.MirilixInteropHandle);
            }
        }

        public static bool operator !=(AcadXRecord a, AcadXRecord b)
        {
            // Defined as the negation of ==, so the two operators always agree.
            return !(a == b);
        }
        
        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public AcadXRecord(object acadObjectHandle):
                base(acadObjectHandle) {
            // The handle also goes to the base constructor, but this field is the one the
            // forwarded members use.
            this.m_oThis = acadObjectHandle;
        }
        
        /// <summary>
        /// Reads the wrapped object's Handle property by name. The string cast passes a null result
        /// through and throws InvalidCastException if a value of another type comes back.
        /// </summary>
        public virtual string Handle {
            get {
                System.Type oThisType = this.m_oThis.GetType();
                object ret = oThisType.InvokeMember("Handle", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
                return ((string)(ret));
            }
        }
        
        /// <summary>
        /// Follows the same by-name read and string cast as Handle.
        /// </summary>
        public virtual string ObjectName {
            get {
                System.Type oThisType = this.m_oThis.GetType();
                object ret = oThisType.InvokeMember("ObjectName", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
                return ((string)(ret));
            }
        }
        
        /// <summary>
        /// Unboxing to long succeeds only when the returned value is a boxed Int64. A boxed Int32
        /// would throw InvalidCastException rather than widen.
        /// </summary>
        public virtual long ObjectID {
            get {
                System.Type oThisType = this.m_oThis.GetType();
                object ret = oThisType.InvokeMember("ObjectID", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
                return ((long)(ret));
            }
        }
        
        /// <summary>
        /// Returned as it is, with no wrapper, unlike Database below.
        /// </summary>
        public virtual object Application {
            get {
                System.Type oThisType = this.m_oThis.GetType();
                object ret = oThisType.InvokeMember("Application", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
                return ret;
            }
        }
        
        /// <summary>
        /// Wraps the result in a new AcadDatabase on every read, so two reads give two distinct
        /// wrapper instances.
        /// </summary>
        public virtual Mirilix.Interop.acad.AcadDatabase Database {
            get {
                System.Type oThisType = this.m_oThis.GetType();
                object ret = oThisType.InvokeMember("Database", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
                return new Mirilix.Interop.acad.AcadDatabase(ret);
            }
        }
        
        /// <summary>
        /// The bool cast requires the member to return a boxed Boolean.
        /// </summary>
        public virtual bool HasExtensionDictionary {
            get {
                System.Type oThisType = this.m_oThis.GetType();
                object ret = oThisType.InvokeMember("HasExtensionDictionary", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
                return ((bool)(ret));
            }
        }
        
        /// <summary>
        /// Subject to the same Int64 unboxing rule as ObjectID.
        /// </summary>
        public virtual long OwnerID {
            get {
                System.Type oThisType = this.m_oThis.GetType();
                object ret = oThisType.InvokeMember("OwnerID", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
                return ((long)(ret));
            }
        }
        
        /// <summary>
        /// Like Application, this is returned unwrapped as a plain object.
        /// </summary>
        public virtual object Document {
            get {
                System.Type oThisType = this.m_oThis.GetType();
                object ret = oThisType.InvokeMember("Document", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
                return ret;
            }
        }
        
        public virtual string Name {
            get {
                System.Type oThisType = this.m_oThis.GetType();
                object ret = oThisType.InvokeMember("Name", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
                return ((string)(ret));
            }
            // Sends value as the single element of the argument array. A null name is forwarded
            // unchanged.
            set {
                System.Type oThisType = this.m_oThis.GetType();
                oThisType.InvokeMember("Name", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {
                            value});
            }
        }
        
        /// <summary>
        /// Both accessors go through InvokeMember. The getter needs a boxed Boolean back; the
        /// setter sends value in a one-element array.
        /// </summary>
        public virtual bool TranslateIDs {
            get {
                System.Type oThisType = this.m_oThis.GetType();
                object ret = oThisType.InvokeMember("TranslateIDs", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
                return ((bool)(ret));
            }
            set {
                System.Type oThisType = this.m_oThis.GetType();
                oThisType.InvokeMember("TranslateIDs", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {
                            value});
            }
        }
        
        /// <summary>
        /// Exposes m_oThis directly. Assigning it redirects every later forwarded call and the ==
        /// comparison, but not an event provider that already exists.
        /// </summary>
        public virtual object MirilixInteropHandle {
            get {
                return this.m_oThis;
            }
            set {
                this.m_oThis = value;
            }
        }
        
        public virtual void GetXData(string AppName, out object XDataType, out object XDataValue) {
            // Fixup for out parameters
            XDataType = null;
            // An out parameter must be assigned before it can be read into the argument array,
            // which is why both outputs are first set to null.
            XDataValue = null;
            System.Type oThisType = this.m_oThis.GetType();
            // Slot 0 carries AppName by value, and slots 1 and 2 carry the two outputs.
            object[] args = new object[3];
            args[0] = ((object)(AppName));
            args[1] = ((object)(XDataType));
            args[2] = ((object)(XDataValue));
            // Marks argument positions 1 and 2 as by-reference so the invoked member can write its
            // results back into args. Position 0 stays by value.
            System.Reflection.ParameterModifier byRefParams = new System.Reflection.ParameterModifier(3);
            byRefParams[1] = true;
            byRefParams[2] = true;
            System.Reflection.ParameterModifier[] byRefParamArray = new System.Reflection.ParameterModifier[1];
            byRefParamArray[0] = byRefParams;
            // Only this InvokeMember overload accepts the modifiers. CurrentCulture is the culture
            // the binder uses for any argument conversion. The outputs are read from args
            // afterwards, because the array, not the local variables, receives the by-reference
            // writes.
            oThisType.InvokeMember("GetXData", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, args, byRefParamArray, System.Globalization.CultureInfo.CurrentCulture, null);
            // Copy values back to output parameters
            XDataType = ((object)(args[1]));
            XDataValue = ((object)(args[2]));
        }
        
        /// <summary>
        /// Forwards both values unchanged as a two-element array. No by-reference marking is needed
        /// because nothing comes back.
        /// </summary>
        public virtual void SetXData(object XDataType, object XDataValue) {
            System.Type oThisType = this.m_oThis.GetType();
            object[] args = new object[2];
            args[0] = ((object)(XDataType));
            args[1] = ((object)(XDataValue));
            oThisType.InvokeMember("SetXData", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, args);
        }
        
        /// <summary>
        /// Forwarded by name with an empty argument array. Erase below is a separate member name
        /// and is forwarded the same way.
        /// </summary>
        public virtual void Delete() {
            System.Type oThisType = this.m_oThis.GetType();
            object[] args = new object[0];
            oThisType.InvokeMember("Delete", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, args);
        }
        
        /// <summary>
        /// Like Database, this returns a fresh AcadDictionary wrapper around whatever the call
        /// returned.
        /// </summary>
        public virtual Mirilix.Interop.acad.AcadDictionary GetExtensionDictionary() {
            System.Type oThisType = this.m_oThis.GetType();
            object[] args = new object[0];
            object ret = oThisType.InvokeMember("GetExtensionDictionary", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, args);
            return new Mirilix.Interop.acad.AcadDictionary(ret);
        }
        
        public virtual void Erase() {
            System.Type oThisType = this.m_oThis.GetType();
            object[] args = new object[0];
            oThisType.InvokeMember("Erase", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, args);
        }
        
        /// <summary>
        /// Both arguments are outputs here, so unlike GetXData, slots 0 and 1 are both marked
        /// by-reference and both are copied back after the call.
        /// </summary>
        public virtual void GetXRecordData(out object XRecordDataType, out object XRecordDataValue) {
            // Fixup for out parameters
            XRecordDataType = null;
            XRecordDataValue = null;
            System.Type oThisType = this.m_oThis.GetType();
            object[] args = new object[2];
            args[0] = ((object)(XRecordDataType));
            args[1] = ((object)(XRecordDataValue));
            System.Reflection.ParameterModifier byRefParams = new System.Reflection.ParameterModifier(2);
            byRefParams[0] = true;
            byRefParams[1] = true;
            System.Reflection.ParameterModifier[] byRefParamArray = new System.Reflection.ParameterModifier[1];
            byRefParamArray[0] = byRefParams;
            oThisType.InvokeMember("GetXRecordData", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, args, byRefParamArray, System.Globalization.CultureInfo.CurrentCulture, null);
            // Copy values back to output parameters
            XRecordDataType = ((object)(args[0]));
            XRecordDataValue = ((object)(args[1]));
        }
        
        /// <summary>
        /// Mirrors GetXRecordData, passing the type and value by value in the same slot order.
        /// </summary>
        public virtual void SetXRecordData(object XRecordDataType, object XRecordDataValue) {
            System.Type oThisType = this.m_oThis.GetType();
            object[] args = new object[2];
            args[0] = ((object)(XRecordDataType));
            args[1] = ((object)(XRecordDataValue));
            oThisType.InvokeMember("SetXRecordData", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, args);
        }
        
        /// <summary>
        /// Declared virtual without override, so it hides object.ToString. A call through an
        /// AcadXRecord-typed reference forwards to the wrapped object, while a call through an
        /// object-typed reference uses the inherited implementation.
        /// </summary>
        public virtual string ToString() {
            System.Type oThisType = this.m_oThis.GetType();
            object[] args = new object[0];
            object ret = oThisType.InvokeMember("ToString", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, args);
            return ((string)(ret));
        }
        
        /// <summary>
        /// Lifetime-service members are forwarded by name like any other method, and the result is
        /// returned uncast.
        /// </summary>
        public virtual object GetLifetimeService() {
            System.Type oThisType = this.m_oThis.GetType();
            object[] args = new object[0];
            object ret = oThisType.InvokeMember("GetLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, args);
            return ret;
        }
        
        public virtual object InitializeLifetimeService() {
            System.Type oThisType = this.m_oThis.GetType();
            object[] args = new object[0];
            object ret = oThisType.InvokeMember("InitializeLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, args);
            return ret;
        }
        
        /// <summary>
        /// Sends requestedType as the single argument and casts the result to ObjRef; a null result
        /// passes through the cast.
        /// </summary>
        public virtual System.Runtime.Remoting.ObjRef CreateObjRef(System.Type requestedType) {
            System.Type oThisType = this.m_oThis.GetType();
            object[] args = new object[1];
            args[0] = ((object)(requestedType));
            object ret = oThisType.InvokeMember("CreateObjRef", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, args);
            return ((System.Runtime.Remoting.ObjRef)(ret));
        }
        
        /// <summary>
        /// The result is whatever the wrapped object's Equals returns, so it need not agree with
        /// ==, which compares handles by reference. Like ToString, this hides the inherited member
        /// rather than overriding it.
        /// </summary>
        public virtual bool Equals(object obj) {
            System.Type oThisType = this.m_oThis.GetType();
            object[] args = new object[1];
            // Unwraps an AcadXRecord argument to its handle so the wrapped object compares itself
            // with the raw object. Any other argument, including null, is passed unchanged.
            args[0] = obj is AcadXRecord ? ((AcadXRecord)obj).MirilixInteropHandle : obj;
            object ret = oThisType.InvokeMember("Equals", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, args);
            return ((bool)(ret));
        }
        
        /// <summary>
        /// Returns the wrapped object's own hash code, unboxed to int.
        /// </summary>
        public virtual int GetHashCode() {
            System.Type oThisType = this.m_oThis.GetType();
            object[] args = new object[0];
            object ret = oThisType.InvokeMember("GetHashCode", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, args);
            return ((int)(ret));
        }
        
        /// <summary>
        /// The new modifier hides object.GetType for calls made through this type. The method asks
        /// the wrapped object for its GetType by name; oThisType itself comes from the wrapped
        /// object's inherited GetType, not from this method.
        /// </summary>
        public virtual new System.Type GetType() {
            System.Type oThisType = this.m_oThis.GetType();
            object[] args = new object[0];
            object ret = oThisType.InvokeMember("GetType", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, args);
            return ((System.Type)(ret));
        }

    }
    
    [System.Runtime.InteropServices.GuidAttribute("A611C7DB-74C8-4FD9-AB5B-D083762000CD")]
    [System.Runtime.InteropServices.ComSourceInterfacesAttribute(typeof(IAcadObjectEvents))]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((System.Int16)(2)))]
    public class AcadSortentsTable : InteropMirilixBase, IAcadSortentsTable, IAcadObject, IAcadObjectEvents_Event {
        
        /// <summary>
        /// Holds the wrapped target in the same role as AcadXRecord.m_oThis, with the same null
        /// behaviour.
        /// </summary>
        private object m_oThis;
        
        /// <summary>
        /// Created lazily, reused, and never rebuilt when the handle changes.
        /// </summary>
        private IAcadObjectEvents_EventProvider m_oEventProvider;
        
        public IAcadObjectEvents_EventProvider EventProvider {
            get {
                if ((this.m_oEventProvider == null)) {
                    this.m_oEventProvider = new IAcadObjectEvents_EventProvider(this.m_oThis);
                }
                return m_oEventProvider;
            }
        }
        
        /// <summary>
        /// Handlers live on the provider, so the first subscription creates it.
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
        /// Each cast produces a new wrapper around obj.Value; a null obj throws when Value is read.
        /// </summary>
        public static explicit operator AcadSortentsTable(ObjectWrapper obj)
        {
            return new AcadSortentsTable(obj.Value);
        }

        /// <summary>
        /// Follows the same null and reference-handle rules as the AcadXRecord operator. Its
        /// parameters are AcadSortentsTable, so it is not the operator chosen when comparing an
        /// AcadXRecord.
        /// </summary>
        public static bool operator ==(AcadSortentsTable a, AcadSortentsTable b)
        {
            if (object.ReferenceEquals(a, b))
            {
                return true;
            }
            else if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
            {
                return false;
            }
            else
            {
                return (a.MirilixInteropHandle == b.MirilixInteropHandle);
            }
        }

        public static bool operator !=(AcadSortentsTable a, AcadSortentsTable b)
        {
            // Kept as the exact negation of == so the two cannot disagree.
            return !(a == b);
        }
        
        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public AcadSortentsTable(object acadObjectHandle):
                base(acadObjectHandle) {
            // This field, not the base class, is what every forwarded member below reads.
            this.m_oThis = acadObjectHandle;
        }
        
        public virtual string Handle {
            get {
                System.Type oThisType = this.m_oThis.GetType();
                object ret = oThisType.InvokeMember("Handle", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
                return ((string)(ret));
            }
        }
        
        public virtual string ObjectName {
            get {
                System.Type oThisType = this.m_oThis.GetType();
                object ret = oThisType.InvokeMember("ObjectName", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
                return ((string)(ret));
            }
        }
        
        /// <summary>
        /// Subject to the same boxed-Int64 requirement as in AcadXRecord; OwnerID below follows it
        /// too.
        /// </summary>
        public virtual long ObjectID {
            get {
                System.Type oThisType = this.m_oThis.GetType();
                object ret = oThisType.InvokeMember("ObjectID", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
                return ((long)(ret));
            }
        }
        
        public virtual object Application {
            get {
                System.Type oThisType = this.m_oThis.GetType();
                object ret = oThisType.InvokeMember("Application", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
                return ret;
            }
        }
        
        /// <summary>
        /// Returns a new AcadDatabase wrapper on each read.
        /// </summary>
        public virtual Mirilix.Interop.acad.AcadDatabase Database {
            get {
                System.Type oThisType = this.m_oThis.GetType();
                object ret = oThisType.InvokeMember("Database", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
                return new Mirilix.Interop.acad.AcadDatabase(ret);
            }
        }
        
        public virtual bool HasExtensionDictionary {
            get {
                System.Type oThisType = this.m_oThis.GetType();
                object ret = oThisType.InvokeMember("HasExtensionDictionary", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
                return ((bool)(ret));
            }
        }
        
        public virtual long OwnerID {
            get {
                System.Type oThisType = this.m_oThis.GetType();
                object ret = oThisType.InvokeMember("OwnerID", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
                return ((long)(ret));
            }
        }
        
        public virtual object Document {
            get {
                System.Type oThisType = this.m_oThis.GetType();
                object ret = oThisType.InvokeMember("Document", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
                return ret;
            }
        }
        
        /// <summary>
        /// Replacing the handle affects later forwarded calls and ==, but not an event provider
        /// that already exists.
        /// </summary>
        public virtual object MirilixInteropHandle {
            get {
                return this.m_oThis;
            }
            set {
                this.m_oThis = value;
            }
        }
        
        public virtual void GetXData(string AppName, out object XDataType, out object XDataValue) {
            // Fixup for out parameters
            XDataType = null;
            // Both outputs are set to null first so they can be copied into the argument array.
            XDataValue = null;
            System.Type oThisType = this.m_oThis.GetType();
            object[] args = new object[3];
            args[0] = ((object)(AppName));
            args[1] = ((object)(XDataType));
            args[2] = ((object)(XDataValue));
            // Positions 1 and 2 are by-reference outputs, and AppName at position 0 is passed by
            // value.
            System.Reflection.ParameterModifier byRefParams = new System.Reflection.ParameterModifier(3);
            byRefParams[1] = true;
            byRefParams[2] = true;
            System.Reflection.ParameterModifier[] byRefParamArray = new System.Reflection.ParameterModifier[1];
            byRefParamArray[0] = byRefParams;
            oThisType.InvokeMember("GetXData", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, args, byRefParamArray, System.Globalization.CultureInfo.CurrentCulture, null);
            // Copy values back to output parameters
            XDataType = ((object)(args[1]));
            XDataValue = ((object)(args[2]));
        }
        
        /// <summary>
        /// Forwards both values by value; nothing is written back.
        /// </summary>
        public virtual void SetXData(object XDataType, object XDataValue) {
            System.Type oThisType = this.m_oThis.GetType();
            object[] args = new object[2];
            args[0] = ((object)(XDataType));
            args[1] = ((object)(XDataValue));
            oThisType.InvokeMember("SetXData", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, args);
        }
        
        public virtual void Delete() {
            System.Type oThisType = this.m_oThis.GetType();
            object[] args = new object[0];
            oThisType.InvokeMember("Delete", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, args);
        }
        
        /// <summary>
        /// Wraps whatever the call returns in a new AcadDictionary.
        /// </summary>
        public virtual Mirilix.Interop.acad.AcadDictionary GetExtensionDictionary() {
            System.Type oThisType = this.m_oThis.GetType();
            object[] args = new object[0];
            object ret = oThisType.InvokeMember("GetExtensionDictionary", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, args);
            return new Mirilix.Interop.acad.AcadDictionary(ret);
        }
        
        public virtual void Erase() {
            System.Type oThisType = this.m_oThis.GetType();
            object[] args = new object[0];
            oThisType.InvokeMember("Erase", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, args);
        }
        
        /// <summary>
        /// Forwards Objects unchanged in a one-element array; the wrapped object decides what shape
        /// it accepts. MoveToTop below has the same layout.
        /// </summary>
        public virtual void MoveToBottom(object Objects) {
            System.Type oThisType = this.m_oThis.GetType();
            object[] args = new object[1];
            args[0] = ((object)(Objects));
            oThisType.InvokeMember("MoveToBottom", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, args);
        }
        
        public virtual void MoveToTop(object Objects) {
            System.Type oThisType = this.m_oThis.GetType();
            object[] args = new object[1];
            args[0] = ((object)(Objects));
            oThisType.InvokeMember("MoveToTop", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, args);
        }
        
        /// <summary>
        /// Objects goes in slot 0 and Target in slot 1. InvokeMember matches them to the target
        /// member's parameters by position, so the order matters. MoveAbove uses the same layout.
        /// </summary>
        public virtual void MoveBelow(object Objects, Mirilix.Interop.acad.AcadEntity Target) {
            System.Type oThisType = this.m_oThis.GetType();
            object[] args = new object[2];
            args[0] = ((object)(Objects));
            args[1] = ((object)(Target));
            oThisType.InvokeMember("MoveBelow", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, args);
        }
        
        public virtual void MoveAbove(object Objects, Mirilix.Interop.acad.AcadEntity Target) {
            System.Type oThisType = this.m_oThis.GetType();
            object[] args = new object[2];
            args[0] = ((object)(Objects));
            args[1] = ((object)(Target));
            oThisType.InvokeMember("MoveAbove", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, args);
        }
        
        /// <summary>
        /// Forwards the two entities in slots 0 and 1, in the order given.
        /// </summary>
        public virtual void SwapOrder(Mirilix.Interop.acad.AcadEntity Object1, Mirilix.Interop.acad.AcadEntity Object2) {
            System.Type oThisType = this.m_oThis.GetType();
            object[] args = new object[2];
            args[0] = ((object)(Object1));
            args[1] = ((object)(Object2));
            oThisType.InvokeMember("SwapOrder", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, args);
        }
        
        /// <summary>
        /// Forwarded with InvokeMethod rather than GetProperty, and the result is wrapped in a new
        /// AcadBlock.
        /// </summary>
        public virtual Mirilix.Interop.acad.AcadBlock Block() {
            System.Type oThisType = this.m_oThis.GetType();
            object[] args = new object[0];
            object ret = oThisType.InvokeMember("Block", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, args);
            return new Mirilix.Interop.acad.AcadBlock(ret);
        }
        
        public virtual void GetFullDrawOrder(out object Objects, bool honorSortentsSysvar) {
            // Fixup for out parameters
            Objects = null;
            System.Type oThisType = this.m_oThis.GetType();
            object[] args = new object[2];
            args[0] = ((object)(Objects));
            args[1] = ((object)(honorSortentsSysvar));
            // Only slot 0 is an output. honorSortentsSysvar in slot 1 is an input passed by value,
            // so only index 0 is marked.
            System.Reflection.ParameterModifier byRefParams = new System.Reflection.ParameterModifier(2);
            byRefParams[0] = true;
            System.Reflection.ParameterModifier[] byRefParamArray = new System.Reflection.ParameterModifier[1];
            byRefParamArray[0] = byRefParams;
            oThisType.InvokeMember("GetFullDrawOrder", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, args, byRefParamArray, System.Globalization.CultureInfo.CurrentCulture, null);
            // Copy values back to output parameters
            Objects = ((object)(args[0]));
        }
        
        /// <summary>
        /// Has the same argument layout and by-reference marking as GetFullDrawOrder; only the
        /// member name differs.
        /// </summary>
        public virtual void GetRelativeDrawOrder(out object Objects, bool honorSortentsSysvar) {
            // Fixup for out parameters
            Objects = null;
            System.Type oThisType = this.m_oThis.GetType();
            object[] args = new object[2];
            args[0] = ((object)(Objects));
            args[1] = ((object)(honorSortentsSysvar));
            System.Reflection.ParameterModifier byRefParams = new System.Reflection.ParameterModifier(2);
            byRefParams[0] = true;
            System.Reflection.ParameterModifier[] byRefParamArray = new System.Reflection.ParameterModifier[1];
            byRefParamArray[0] = byRefParams;
            oThisType.InvokeMember("GetRelativeDrawOrder", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, args, byRefParamArray, System.Globalization.CultureInfo.CurrentCulture, null);
            // Copy values back to output parameters
            Objects = ((object)(args[0]));
        }
        
        /// <summary>
        /// Sends Objects as the single by-value argument.
        /// </summary>
        public virtual void SetRelativeDrawOrder(object Objects) {
            System.Type oThisType = this.m_oThis.GetType();
            object[] args = new object[1];
            args[0] = ((object)(Objects));
            oThisType.InvokeMember("SetRelativeDrawOrder", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, args);
        }
        
        /// <summary>
        /// Hides object.ToString in the same way as the AcadXRecord version, so it forwards only
        /// when called through this type.
        /// </summary>
        public virtual string ToString() {
            System.Type oThisType = this.m_oThis.GetType();
            object[] args = new object[0];
            object ret = oThisType.InvokeMember("ToString", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, args);
            return ((string)(ret));
        }
        
        public virtual object GetLifetimeService() {
            System.Type oThisType = this.m_oThis.GetType();
            object[] args = new object[0];
            object ret = oThisType.InvokeMember("GetLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, args);
            return ret;
        }
        
        public virtual object InitializeLifetimeService() {
            System.Type oThisType = this.m_oThis.GetType();
            object[] args = new object[0];
            object ret = oThisType.InvokeMember("InitializeLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, args);
            return ret;
        }
        
        /// <summary>
        /// Sends requestedType and casts the result to ObjRef; a null result passes through.
        /// </summary>
        public virtual System.Runtime.Remoting.ObjRef CreateObjRef(System.Type requestedType) {
            System.Type oThisType = this.m_oThis.GetType();
            object[] args = new object[1];
            args[0] = ((object)(requestedType));
            object ret = oThisType.InvokeMember("CreateObjRef", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, args);
            return ((System.Runtime.Remoting.ObjRef)(ret));
        }
        
        public virtual bool Equals(object obj) {
            System.Type oThisType = this.m_oThis.GetType();
            object[] args = new object[1];
            // Unwraps an AcadSortentsTable argument to its handle; any other argument, including
            // an AcadXRecord, is passed unchanged.
            args[0] = obj is AcadSortentsTable ? ((AcadSortentsTable)obj).MirilixInteropHandle : obj;
            object ret = oThisType.InvokeMember("Equals", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, args);
            return ((bool)(ret));
        }
        
        /// <summary>
        /// Unboxes the wrapped object's hash code to int.
        /// </summary>
        public virtual int GetHashCode() {
            System.Type oThisType = this.m_oThis.GetType();
            object[] args = new object[0];
            object ret = oThisType.InvokeMember("GetHashCode", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, args);
            return ((int)(ret));
        }
        
        /// <summary>
        /// Hides object.GetType for calls made through this type and returns whatever the wrapped
        /// object reports, while oThisType still comes from the inherited GetType.
        /// </summary>
        public virtual new System.Type GetType() {
            System.Type oThisType = this.m_oThis.GetType();
            object[] args = new object[0];
            object ret = oThisType.InvokeMember("GetType", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, args);
            return ((System.Type)(ret));
        }
    }
}
