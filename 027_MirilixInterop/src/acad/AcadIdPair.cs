/*
 * Wraps a late-bound handle object and forwards each property read and method call to it by
 * reflection, looking the member up by name on the handle's runtime type on every call. The
 * constructor stores the handle in m_oThis and also passes it to the base class.
 * MirilixInteropHandle can replace it later, and since every forwarding member reads m_oThis, a
 * replacement redirects all later calls. The == operator compares handles by reference, while
 * Equals and GetHashCode are answered by the handle itself.
 */
using System;
using System.Runtime.InteropServices;

namespace Mirilix.Interop.acad {
    [Guid("21A80FBF-5CE3-49F5-9AAB-54F879989DC8")]
    public class AcadIdPair : InteropMirilixBase, IAcadIdPair {
        // implement the left side cast for future interfaces/derived types
        // this provides similar behavior to the C++ casting between parent and derived
        public static explicit operator AcadIdPair(ObjectWrapper obj)
        {
            // No type check is made here: whatever obj.Value holds becomes the handle, and a
            // mismatch only surfaces when a forwarded member is first called.
            return new AcadIdPair(obj.Value);
        }

        public static bool operator ==(AcadIdPair a, AcadIdPair b)
        {
            // Also covers both sides being null, which counts as equal.
            if (ReferenceEquals(a, b))
            {
                return true;
            }

            // The casts to object keep these null tests from calling this operator again
            // recursively.
            if (((object)a == null) || ((object)b == null))
            {
                return false;
            }

            // Both operands are typed object, so this is a reference comparison: two wrappers
            // around one handle are equal, but wrappers around distinct handles are not, even if
            // the handles' own Equals would say they are.
            return a.MirilixInteropHandle == b.MirilixInteropHandle;
        }

        public static bool operator !=(AcadIdPair a, AcadIdPair b)
        {
            return !(a == b);
        }

        /// <summary>
        /// The object every member forwards to; it is null-unchecked, so a null handle makes each
        /// forwarding member throw on GetType.
        /// </summary>
        private object m_oThis;

        public AcadIdPair(object acadObjectHandle) : base(acadObjectHandle)
        {
            m_oThis = acadObjectHandle;
        }

        #region IAcadIdPair Members

        public virtual bool IsCloned
        {
            get
            {
                Type objType = m_oThis.GetType();
                // Looks up the property by name at call time; if the handle's type has no such
                // property, the call throws instead of failing at compile time.
                object ret = objType.InvokeMember("IsCloned", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (bool)ret;
            }
        }

        public virtual bool IsOwnerXlated
        {
            get
            {
                Type objType = m_oThis.GetType();
                object ret = objType.InvokeMember("IsOwnerXlated", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (bool)ret;
            }
        }

        public virtual bool IsPrimary
        {
            get
            {
                Type objType = m_oThis.GetType();
                object ret = objType.InvokeMember("IsPrimary", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (bool)ret;
            }
        }

        public virtual long key
        {
            get
            {
                Type objType = m_oThis.GetType();
                object ret = objType.InvokeMember("key", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                // Unboxing needs a boxed long exactly; if the handle returns a boxed int, this
                // cast throws InvalidCastException.
                return (long)ret;
            }
        }

        public virtual long Value
        {
            get
            {
                Type objType = m_oThis.GetType();
                object ret = objType.InvokeMember("Value", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (long)ret;
            }
        }

        #endregion IAcadIdPair Members

        #region IAcadObject Members

        public virtual object Application
        {
            get
            {
                Type objType = m_oThis.GetType();
                object ret = objType.InvokeMember("Application", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ret;
            }
        }

        #endregion IAcadObject Members

        #region IMirilixInterop Members

        public virtual object MirilixInteropHandle
        {
            get { return m_oThis; }
            // Only m_oThis is replaced; the value given to the base constructor is not updated
            // here.
            set { m_oThis = value; }
        }

        #endregion IMirilixInterop Members

        #region Object Members

        /// <summary>
        /// Declared virtual without override, so it hides Object.ToString; a caller holding this
        /// wrapper as System.Object gets the base implementation, not the handle's text.
        /// </summary>
        public virtual string ToString()
        {
            Type objType = m_oThis.GetType();
            object[] args = { };
            object ret = objType.InvokeMember("ToString", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
            return (string)ret;
        }

        #endregion Object Members

        #region MarshalByRefObject Members

        public virtual object GetLifetimeService()
        {
            Type objType = m_oThis.GetType();
            object[] args = { };
            // The empty args array matches a parameterless method on the handle.
            object ret = objType.InvokeMember("GetLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
            return ret;
        }

        public virtual object InitializeLifetimeService()
        {
            Type objType = m_oThis.GetType();
            object[] args = { };
            object ret = objType.InvokeMember("InitializeLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
            return ret;
        }

        public virtual System.Runtime.Remoting.ObjRef CreateObjRef(Type requestedType)
        {
            Type objType = m_oThis.GetType();
            // requestedType is passed through unchanged to the handle's own CreateObjRef.
            object[] args = { requestedType };
            object ret = objType.InvokeMember("CreateObjRef", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
            return (System.Runtime.Remoting.ObjRef)ret;
        }

        #endregion MarshalByRefObject Members

        #region Object Members

        public virtual bool Equals(Object obj)
        {
            Type objType = m_oThis.GetType();
            // An AcadIdPair argument is unwrapped first, so the handle is compared with the other
            // handle rather than with the wrapper.
            object[] args = { obj is AcadIdPair ? ((AcadIdPair)obj).MirilixInteropHandle : obj };
            object o = objType.InvokeMember("Equals", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
            return (bool)o;
        }

        public virtual int GetHashCode()
        {
            Type objType = m_oThis.GetType();
            object[] args = { };
            // The hash comes from the handle, keeping it consistent with Equals above.
            object o = objType.InvokeMember("GetHashCode", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
            return (int)o;
        }

        public new virtual Type GetType()
        {
            // Calls Object.GetType on the handle, not this hiding method, to get the handle's
            // runtime type; the reflected call below then returns that same type.
            Type objType = m_oThis.GetType();
            object[] args = { };
            object ret = objType.InvokeMember("GetType", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
            return (Type)ret;
        }

        #endregion Object Members
    }
}
