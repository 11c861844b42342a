/*
 * Exposes a wrapped late-bound link object through typed string properties, an untyped Application
 * and forwarded methods. Each member calls Type.InvokeMember by name on m_oThis and casts the
 * result, so mismatches surface only when the member runs. MirilixInteropHandle swaps the target
 * of all later calls, but not the base class's copy. Wrappers compare equal under == when they
 * hold the same reference, and Equals and GetHashCode defer to the wrapped object.
 */
using System;
namespace Mirilix.Interop.acad
{
    [System.Runtime.InteropServices.Guid("964DCDEF-9FFD-4F26-AFD3-C72A487DAF0E")]
    public class AcadHyperlink : InteropMirilixBase, IAcadHyperlink
    {
        private object m_oThis;

        /// <summary>
        /// A new wrapper is made per cast; identity of wrappers is not preserved, only of the held
        /// object.
        /// </summary>
        public static explicit operator AcadHyperlink(ObjectWrapper obj)
        {
            return new AcadHyperlink(obj.Value);
        }

        public static bool operator ==(AcadHyperlink a, AcadHyperlink b)
        {
            if (System.Object.ReferenceEquals(a, b))
            {
                return true; //Both null.
            }
            if (((object)a == null) || ((object)b == null))
            {
                return false; //Only one is null.
            }
            // Reference equality on the held objects, since the handle is typed object.
            return a.MirilixInteropHandle == b.MirilixInteropHandle;
        }

        public static bool operator !=(AcadHyperlink a, AcadHyperlink b)
        {
            return !(a == b);
        }

        public AcadHyperlink(object acadObjectHandle) : base(acadObjectHandle)
        {
            this.m_oThis = acadObjectHandle;
        }
        public virtual string URL
        {
            get
            {
                System.Type t = this.m_oThis.GetType();
                object val = t.InvokeMember("URL", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {});
                // A null result casts to null instead of throwing.
                return ((string)(val));
            }
            set
            {
                System.Type t = this.m_oThis.GetType();
                // The string is forwarded unchanged; a null value is passed through as a null
                // argument.
                object val = t.InvokeMember("URL", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value});
            }
        }
        public virtual string URLDescription
        {
            get
            {
                System.Type t = this.m_oThis.GetType();
                object val = t.InvokeMember("URLDescription", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {});
                return ((string)(val));
            }
            set
            {
                System.Type t = this.m_oThis.GetType();
                object val = t.InvokeMember("URLDescription", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value});
            }
        }
        public virtual object Application
        {
            get
            {
                System.Type t = this.m_oThis.GetType();
                object val = t.InvokeMember("Application", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {});
                // Returned raw, without a wrapper; a caller needing typed access must wrap it.
                return val;
            }
        }
        public virtual string URLNamedLocation
        {
            get
            {
                System.Type t = this.m_oThis.GetType();
                object val = t.InvokeMember("URLNamedLocation", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {});
                return ((string)(val));
            }
            set
            {
                System.Type t = this.m_oThis.GetType();
                object val = t.InvokeMember("URLNamedLocation", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value});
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
                // Later forwarded calls use the new object; the base class keeps the one given to
                // the constructor.
                m_oThis = value;
            }
        }
        public virtual void Delete()
        {
            System.Type t = this.m_oThis.GetType();
            // The wrapper itself is unchanged by the call: m_oThis still points at the same object
            // afterwards.
            object val = t.InvokeMember("Delete", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] { });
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
        /// <summary>
        /// Another wrapper is replaced by the handle it holds before the argument goes to the
        /// wrapped object.
        /// </summary>
        public virtual bool Equals(object obj)
        {
            System.Type t = this.m_oThis.GetType();
            // A null obj is forwarded as null; the wrapped object's Equals must return a boxed
            // bool for the cast to succeed.
            object val = t.InvokeMember("Equals", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] { obj is AcadHyperlink ? ((AcadHyperlink)obj).MirilixInteropHandle : obj });
            return ((bool)(val));
        }
        public virtual int GetHashCode()
        {
            System.Type t = this.m_oThis.GetType();
            object val = t.InvokeMember("GetHashCode", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] { });
            // Forwarded so that the hash matches the wrapped object's Equals, not the reference
            // test used by ==.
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
