/*
 * Wraps a late-bound base object, exposing identity, ownership and extended-data members and a
 * Modified event. Each property and method forwards by name through Type.InvokeMember on m_oThis.
 * Database and GetExtensionDictionary wrap their results in new typed wrappers, while Application
 * and Document are returned raw. Event handlers go to an event provider that the EventProvider
 * property creates on first use from the current m_oThis. After that, replacing
 * MirilixInteropHandle retargets calls but not events.
 */
using System.Runtime.InteropServices;
namespace Mirilix.Interop.acad
{
    [Guid("E89B39BB-5AE4-4C52-9011-B70FC663F249")]
    [ComSourceInterfaces(typeof(IAcadObjectEvents))]
    public class AcadObject : InteropMirilixBase, IAcadObject, IAcadObjectEvents_Event
    {
        private object m_oThis;

        /// <summary>
        /// Stays null until EventProvider is first read; after that it is never rebuilt.
        /// </summary>
        private IAcadObjectEvents_EventProvider m_oEventProvider;
        public IAcadObjectEvents_EventProvider EventProvider
        {
            get
            {
                // Both the add and the remove accessor of Modified come through here, so removing
                // a handler before any add also creates the provider.
                if (m_oEventProvider == null)
                {
                    m_oEventProvider = new IAcadObjectEvents_EventProvider(m_oThis);
                }

                return m_oEventProvider;
            }
        }

        /// <summary>
        /// Handlers are stored on the provider, not here; a later change of MirilixInteropHandle
        /// does not move them.
        /// </summary>
        public event IAcadObjectEvents_ModifiedEventHandler Modified
        {
            add
            {
                this.EventProvider.Modified += value;
            }
            remove
            {
                this.EventProvider.Modified -= value;
            }
        }

        public static explicit operator AcadObject(ObjectWrapper obj)
        {
            return new AcadObject(obj.Value);
        }

        public static bool operator ==(AcadObject a, AcadObject b)
        {
            if (System.Object.ReferenceEquals(a, b))
            {
                return true; //Both null.
            }
            if (((object)a == null) || ((object)b == null))
            {
                return false; //Only one is null.
            }
            // Reference equality of the held objects, since both sides are typed object.
            return a.MirilixInteropHandle == b.MirilixInteropHandle;
        }

        public static bool operator !=(AcadObject a, AcadObject b)
        {
            return !(a == b);
        }

        public AcadObject(object acadObjectHandle) : base(acadObjectHandle)
        {
            // The base receives the same object and keeps it in its own private field.
            this.m_oThis = acadObjectHandle;
        }
        public virtual string Handle
        {
            get
            {
                System.Type t = this.m_oThis.GetType();
                object val = t.InvokeMember("Handle", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {});
                return ((string)(val));
            }
        }
        public virtual string ObjectName
        {
            get
            {
                System.Type t = this.m_oThis.GetType();
                object val = t.InvokeMember("ObjectName", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {});
                return ((string)(val));
            }
        }
        public virtual long ObjectID
        {
            get
            {
                System.Type t = this.m_oThis.GetType();
                object val = t.InvokeMember("ObjectID", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {});
                // Unboxing to long works only for a boxed long; a boxed int throws
                // InvalidCastException, and null throws NullReferenceException.
                return ((long)(val));
            }
        }
        public virtual object Application
        {
            get
            {
                System.Type t = this.m_oThis.GetType();
                object val = t.InvokeMember("Application", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {});
                return val;
            }
        }
        public virtual Mirilix.Interop.acad.AcadDatabase Database
        {
            get
            {
                System.Type t = this.m_oThis.GetType();
                object val = t.InvokeMember("Database", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {});
                // No null check: every read passes the result, even null, to a new AcadDatabase,
                // so two reads give distinct wrappers.
                return new Mirilix.Interop.acad.AcadDatabase(val);
            }
        }
        public virtual bool HasExtensionDictionary
        {
            get
            {
                System.Type t = this.m_oThis.GetType();
                object val = t.InvokeMember("HasExtensionDictionary", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] { });
                return ((bool)(val));
            }
        }
        public virtual long OwnerID
        {
            get
            {
                System.Type t = this.m_oThis.GetType();
                object val = t.InvokeMember("OwnerID", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] { });
                // Same unboxing rule as ObjectID: the box must hold a long.
                return ((long)(val));
            }
        }
        public virtual object Document
        {
            get
            {
                System.Type t = this.m_oThis.GetType();
                object val = t.InvokeMember("Document", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {});
                // Returned raw and uncast, unlike Database.
                return val;
            }
        }
        public virtual object MirilixInteropHandle
        {
            get
            {
                return m_oThis;
            }
            set
            {
                // The event provider, once created, keeps the object it was built with, so events
                // still come from the old object after this set.
                m_oThis = value;
            }
        }
        
        public virtual void GetXData(string AppName, out object XDataType, out object XDataValue)
        {
            // Out parameters must be assigned before returning; the nulls also seed the array
            // slots that InvokeMember fills.
            XDataType = null;
            XDataValue = null;
            System.Type t = this.m_oThis.GetType();
            // The array is kept in a variable because InvokeMember writes by-reference results
            // back into it.
            object[] parameters = new object[] { AppName, XDataType, XDataValue };
            System.Reflection.ParameterModifier param = new System.Reflection.ParameterModifier(3);
            // Marks slots 1 and 2 as by-reference, so XDataType and XDataValue are returned
            // through the array, while slot 0, AppName, stays by value.
            param[1] = true;
            param[2] = true;
            object val = t.InvokeMember("GetXData", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, parameters, new System.Reflection.ParameterModifier[] { param }, null, null);
            // Read back after the call; if the member leaves a slot unchanged, the caller gets
            // null.
            XDataType = parameters[1];
            XDataValue = parameters[2];
        }
        public virtual void SetXData(object XDataType, object XDataValue)
        {
            System.Type t = this.m_oThis.GetType();
            // Both values are forwarded as given, with no check that their shapes match.
            object val = t.InvokeMember("SetXData", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] { XDataType, XDataValue });
        }
        public virtual void Delete()
        {
            System.Type t = this.m_oThis.GetType();
            object val = t.InvokeMember("Delete", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] { });
        }
        public virtual Mirilix.Interop.acad.AcadDictionary GetExtensionDictionary()
        {
            System.Type t = this.m_oThis.GetType();
            object val = t.InvokeMember("GetExtensionDictionary", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] { });
            // Wrapped without a null check, so a new AcadDictionary is built on every call.
            return new Mirilix.Interop.acad.AcadDictionary(val);
        }
        public virtual void Erase()
        {
            System.Type t = this.m_oThis.GetType();
            object val = t.InvokeMember("Erase", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] { });
        }
        public virtual string ToString()
        {
            System.Type t = this.m_oThis.GetType();
            object val = t.InvokeMember("ToString", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] { });
            return ((string)(val));
        }
        public virtual object GetLifetimeService()
        {
            System.Type t = this.m_oThis.GetType();
            object val = t.InvokeMember("GetLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] { });
            return val;
        }
        public virtual object InitializeLifetimeService()
        {
            System.Type t = this.m_oThis.GetType();
            object val = t.InvokeMember("InitializeLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] { });
            return val;
        }
        public virtual System.Runtime.Remoting.ObjRef CreateObjRef(System.Type requestedType)
        {
            System.Type t = this.m_oThis.GetType();
            object val = t.InvokeMember("CreateObjRef", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] { requestedType });
            return ((System.Runtime.Remoting.ObjRef)(val));
        }
        public virtual bool Equals(object obj)
        {
            System.Type t = this.m_oThis.GetType();
            // A null obj is forwarded as null; only an AcadObject wrapper is unwrapped to its
            // handle.
            object val = t.InvokeMember("Equals", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] { obj is AcadObject ? ((AcadObject)obj).MirilixInteropHandle : obj });
            // Another wrapper is replaced by the handle it holds before the argument is forwarded.
            return ((bool)(val));
        }
        public virtual int GetHashCode()
        {
            System.Type t = this.m_oThis.GetType();
            object val = t.InvokeMember("GetHashCode", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] { });
            // Forwarded, so wrappers of equal wrapped objects hash alike even when == on the
            // wrappers is false.
            return ((int)(val));
        }
        public virtual new System.Type GetType()
        {
            System.Type t = this.m_oThis.GetType();
            object val = t.InvokeMember("GetType", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] { });
            return ((System.Type)(val));
        }
    }
}
