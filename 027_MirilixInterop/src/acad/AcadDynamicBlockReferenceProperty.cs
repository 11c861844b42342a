/*
 * Exposes a wrapped late-bound property object as typed read-only members, one settable Value and
 * forwarded object methods. Each member is found by name at run time with Type.InvokeMember on
 * m_oThis, and its result is cast to the declared type. Replacing MirilixInteropHandle retargets
 * every later call here, while the base class keeps the constructor's object. == compares held
 * references, and Equals and GetHashCode ask the wrapped object.
 */
using System;
namespace Mirilix.Interop.acad
{
    [System.Runtime.InteropServices.Guid("27858BB8-4DAB-4245-A780-332FB0801C8B")]
    public class AcadDynamicBlockReferenceProperty : InteropMirilixBase, IAcadDynamicBlockReferenceProperty
    {
        private object m_oThis;

        /// <summary>
        /// Each cast creates a new wrapper around obj.Value; == still treats two such wrappers as
        /// equal when Value is one reference.
        /// </summary>
        public static explicit operator AcadDynamicBlockReferenceProperty(ObjectWrapper obj)
        {
            return new AcadDynamicBlockReferenceProperty(obj.Value);
        }

        public static bool operator ==(AcadDynamicBlockReferenceProperty a, AcadDynamicBlockReferenceProperty b)
        {
            if (System.Object.ReferenceEquals(a, b))
            {
                return true; //Both null.
            }
            if (((object)a == null) || ((object)b == null))
            {
                return false; //Only one is null.
            }
            // Reference comparison of the held objects, since both operands are typed object.
            return a.MirilixInteropHandle == b.MirilixInteropHandle;
        }

        public static bool operator !=(AcadDynamicBlockReferenceProperty a, AcadDynamicBlockReferenceProperty b)
        {
            return !(a == b);
        }

        public AcadDynamicBlockReferenceProperty(object acadObjectHandle) : base(acadObjectHandle)
        {
            this.m_oThis = acadObjectHandle;
        }
        public virtual string PropertyName
        {
            get
            {
                System.Type t = this.m_oThis.GetType();
                object val = t.InvokeMember("PropertyName", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {});
                return ((string)(val));
            }
        }
        public virtual bool ReadOnly
        {
            get
            {
                System.Type t = this.m_oThis.GetType();
                object val = t.InvokeMember("ReadOnly", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {});
                // Unboxing to bool: a null or non-bool result throws.
                return ((bool)(val));
            }
        }
        public virtual bool show
        {
            get
            {
                System.Type t = this.m_oThis.GetType();
                // The name is sent exactly as written, lowercase, and no IgnoreCase flag is passed
                // to InvokeMember.
                object val = t.InvokeMember("show", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {});
                return ((bool)(val));
            }
        }
        public virtual string Description
        {
            get
            {
                System.Type t = this.m_oThis.GetType();
                object val = t.InvokeMember("Description", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {});
                return ((string)(val));
            }
        }
        public virtual object AllowedValues
        {
            get
            {
                System.Type t = this.m_oThis.GetType();
                object val = t.InvokeMember("AllowedValues", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {});
                // Whatever the wrapped object returns, including null, reaches the caller uncast.
                return val;
            }
        }
        public virtual object Value
        {
            get
            {
                System.Type t = this.m_oThis.GetType();
                object val = t.InvokeMember("Value", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {});
                return val;
            }
            set
            {
                System.Type t = this.m_oThis.GetType();
                // Neither ReadOnly nor AllowedValues is checked here; the wrapped object alone
                // decides whether to accept the value.
                object val = t.InvokeMember("Value", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value});
            }
        }
        public virtual Mirilix.Interop.acad.AcDynamicBlockReferencePropertyUnitsType UnitsType
        {
            get
            {
                System.Type t = this.m_oThis.GetType();
                object val = t.InvokeMember("UnitsType", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {});
                // Unboxing to the enum needs a box of the enum or of its underlying integer type;
                // anything else throws InvalidCastException.
                return ((Mirilix.Interop.acad.AcDynamicBlockReferencePropertyUnitsType)(val));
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
                // Only this class's field is replaced; Is and As in the base still use the object
                // passed to the constructor.
                m_oThis = value;
            }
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
            // A null result casts to null; a non-ObjRef result throws InvalidCastException.
            return ((System.Runtime.Remoting.ObjRef)(val));
        }
        public virtual bool Equals(object obj)
        {
            System.Type t = this.m_oThis.GetType();
            // A null obj is not a wrapper and is forwarded as null.
            object arg = obj is AcadDynamicBlockReferenceProperty ? ((AcadDynamicBlockReferenceProperty)obj).MirilixInteropHandle : obj;
            object val = t.InvokeMember("Equals", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] { arg });
            // Another wrapper is replaced by the handle it holds before the argument is
            // forwarded.
            return ((bool)(val));
        }
        public virtual int GetHashCode()
        {
            System.Type t = this.m_oThis.GetType();
            object val = t.InvokeMember("GetHashCode", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] { });
            // Taken from the wrapped object, so it agrees with Equals above rather than with the
            // reference test in ==.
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
