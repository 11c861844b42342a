/*
 * Exposes a late-bound toolbar item through a typed class. Apart from the constructor, the
 * operators and MirilixInteropHandle, each member calls the member of the same name on the held
 * object at run time with InvokeMember and passes its arguments through. Object results come back
 * wrapped in AcadApplication or AcadToolbar, and other results are cast to the declared return
 * type. The held object is the only state, and replacing it through MirilixInteropHandle sends all
 * later calls to the new object. The equality operators compare held objects, while Equals,
 * GetHashCode, ToString and GetType ask the held object itself.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.Interop.acad
{
	/// <summary>
	/// ToString, Equals, GetHashCode and GetType are declared here without the override modifier,
	/// so they hide the object members and run only through references typed as AcadToolbarItem or
	/// a subclass.
	/// </summary>
	[Guid("C71C7438-0568-4631-82AA-ABC2EBFC1D23")]
    public class AcadToolbarItem : InteropMirilixBase, IAcadToolbarItem
    {
        /// <summary>
        /// Target of every forwarded call; set by the constructor and replaced by the
        /// MirilixInteropHandle setter.
        /// </summary>
        object m_oThis;

        /// <summary>
        /// Builds a new wrapper around obj.Value, so each cast yields a distinct instance even for
        /// the same wrapped object.
        /// </summary>
        public static explicit operator AcadToolbarItem(ObjectWrapper obj)
        {
            return new AcadToolbarItem(obj.Value);
        }

        /// <summary>
        /// The same instance or two nulls are equal, and exactly one null is unequal; otherwise the
        /// handles are compared as object, which is reference equality, so two wrappers around one
        /// raw object are equal.
        /// </summary>
        public static bool operator == (AcadToolbarItem a, AcadToolbarItem b)
        {
            if (!ReferenceEquals(a, b))
            {
                // Casting to object keeps these null checks from calling this operator again and
                // recursing.
                if (null != (object)a && null != (object)b)
                {
                    return a.MirilixInteropHandle == b.MirilixInteropHandle;
                }
                return false;
            }
            return true;
        }

        public static bool operator !=(AcadToolbarItem a, AcadToolbarItem b)
        {
            return !(a == b);
        }

        /// <summary>
        /// MirilixInteropHandle can later replace m_oThis, and all calls after that go to the new
        /// object.
        /// </summary>
        public AcadToolbarItem(object acadObjectHandle) : base(acadObjectHandle) { m_oThis = acadObjectHandle; }

        /// <summary>
        /// Each read wraps the returned object in a fresh AcadApplication, and Parent and Flyout do
        /// the same with AcadToolbar.
        /// </summary>
        public virtual AcadApplication Application
        {
            get
            {
                Type oType = m_oThis.GetType();
                object oReturn = oType.InvokeMember("Application", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return new AcadApplication(oReturn);
            }
        }

        public virtual AcadToolbar Parent
        {
            get
            {
                Type oType = m_oThis.GetType();
                object oReturn = oType.InvokeMember("Parent", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return new AcadToolbar(oReturn);
            }
        }

        public virtual string Name
        {
            get
            {
                Type oType = m_oThis.GetType();
                object oReturn = oType.InvokeMember("Name", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                string sVal;
                // The cast gives null when the call returns null and throws InvalidCastException
                // for a non-string; the other string properties behave the same way.
                sVal = (string)oReturn;
                return sVal;
            }
            set
            {
                Type oType = m_oThis.GetType();
                // The value goes as the single argument of a property set on the held object, as
                // in the other setters.
                oType.InvokeMember("Name", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        public virtual string TagString
        {
            get
            {
                Type oType = m_oThis.GetType();
                object oReturn = oType.InvokeMember("TagString", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                string sVal;
                sVal = (string)oReturn;
                return sVal;
            }
            set
            {
                Type oType = m_oThis.GetType();
                oType.InvokeMember("TagString", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        public virtual AcToolbarItemType Type
        {
            get
            {
                Type oType = m_oThis.GetType();
                object oReturn = oType.InvokeMember("Type", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                AcToolbarItemType toolbarItemType;
                // Unboxing succeeds only if the returned box holds an AcToolbarItemType or its
                // exact underlying integral type; anything else throws InvalidCastException.
                toolbarItemType = (AcToolbarItemType)oReturn;
                return toolbarItemType;
            }
        }

        public virtual AcadToolbar Flyout
        {
            get
            {
                Type oType = m_oThis.GetType();
                object oReturn = oType.InvokeMember("Flyout", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return new AcadToolbar(oReturn);
            }
        }

        public virtual string Macro
        {
            get
            {
                Type oType = m_oThis.GetType();
                object oReturn = oType.InvokeMember("Macro", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                string sVal;
                sVal = (string)oReturn;
                return sVal;
            }
            set
            {
                Type oType = m_oThis.GetType();
                oType.InvokeMember("Macro", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        public virtual int Index
        {
            get
            {
                Type oType = m_oThis.GetType();
                object oReturn = oType.InvokeMember("Index", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                int mIndex;
                // Unboxing needs exactly a boxed int; a boxed short or long from the call would
                // throw InvalidCastException.
                mIndex = (int)oReturn;
                return mIndex;
            }
        }

        public virtual string HelpString
        {
            get
            {
                Type oType = m_oThis.GetType();
                object oReturn = oType.InvokeMember("HelpString", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                string sVal;
                sVal = (string)oReturn;
                return sVal;
            }
            set
            {
                Type oType = m_oThis.GetType();
                oType.InvokeMember("HelpString", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        public virtual string CommandDisplayName
        {
            get
            {
                Type oType = m_oThis.GetType();
                object oReturn = oType.InvokeMember("CommandDisplayName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                string sVal;
                sVal = (string)oReturn;
                return sVal;
            }
            set
            {
                Type oType = m_oThis.GetType();
                oType.InvokeMember("CommandDisplayName", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// The setter changes the target of every later forwarded call and also what == compares.
        /// </summary>
        public virtual object MirilixInteropHandle
        {
            get
            {
                return m_oThis;
            }
            set
            {
                m_oThis = value;
            }
        }

        public virtual void GetBitmaps(out string SmallIconName, out string LargeIconName)
        {
            // Out parameters must be assigned before return, and these empty strings also seed the
            // argument array handed to the call.
            SmallIconName = String.Empty;
            LargeIconName = String.Empty;
            Type oType = m_oThis.GetType();
            object[] p = { SmallIconName, LargeIconName };
            // Marking both positions true makes InvokeMember pass them by reference, so the values
            // the callee writes land back in p.
            System.Reflection.ParameterModifier owningParameterModifier = new System.Reflection.ParameterModifier(2);
            owningParameterModifier[0] = true;
            owningParameterModifier[1] = true;
            System.Reflection.ParameterModifier[] owningParameterModifiers = { owningParameterModifier };
            oType.InvokeMember("GetBitmaps", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, p, owningParameterModifiers, System.Globalization.CultureInfo.CurrentCulture, null);
            // Results come from p after the call, not from the locals, because InvokeMember writes
            // by-reference results into the array.
            SmallIconName = (string)p[0];
            LargeIconName = (string)p[1];
        }

        public virtual void SetBitmaps(string SmallIconName, string LargeIconName)
        {
            Type oType = m_oThis.GetType();
            object[] p = { SmallIconName, LargeIconName };
            // Both names go by value; no ParameterModifier is needed since nothing comes back.
            oType.InvokeMember("SetBitmaps", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, p);
        }

        public virtual void AttachToolbarToFlyout(string MenuGroupName, string ToolbarName)
        {
            Type oType = m_oThis.GetType();
            object[] p = { MenuGroupName, ToolbarName };
            oType.InvokeMember("AttachToolbarToFlyout", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, p);
        }

        public virtual void Delete()
        {
            Type oType = m_oThis.GetType();
            // An empty array invokes the parameterless Delete; m_oThis is left unchanged
            // afterwards.
            object[] p = new object[] { };
            oType.InvokeMember("Delete", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, p);
        }

        /// <summary>
        /// Returns the held object's own ToString result rather than a description of the wrapper.
        /// </summary>
        public virtual String ToString()
        {
            Type oType = m_oThis.GetType();
            object[] p = new object[] { };
            Object oReturn = oType.InvokeMember("ToString", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, p);
            String sVal;
            sVal = (string)oReturn;
            return sVal;
        }

        /// <summary>
        /// The lifetime-service methods and CreateObjRef forward to the held object and return its
        /// result cast to the declared type.
        /// </summary>
        public virtual Object GetLifetimeService()
        {
            Type oType = m_oThis.GetType();
            object[] p = new object[] { };
            Object oReturn = oType.InvokeMember("GetLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, p);
            return (Object)oReturn;
        }

        public virtual Object InitializeLifetimeService()
        {
            Type oType = m_oThis.GetType();
            object[] p = new object[] { };
            Object oReturn = oType.InvokeMember("InitializeLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, p);
            return (Object)oReturn;
        }

        public virtual System.Runtime.Remoting.ObjRef CreateObjRef(Type requestedType)
        {
            Type oType = m_oThis.GetType();
            object[] p = new object[] { requestedType };
            object oReturn = oType.InvokeMember("CreateObjRef", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, p);
            return (System.Runtime.Remoting.ObjRef)oReturn;
        }

        public virtual bool Equals(object obj)
        {
            Type oType = m_oThis.GetType();
            // A wrapper argument is unwrapped to its handle, so the held object compares itself
            // with a raw object; two wrappers around one raw object thus pass that object to its
            // own Equals. Any other argument, null included, is passed as is.
            Object[] p = new object[] { obj is AcadToolbarItem ? ((AcadToolbarItem)obj).MirilixInteropHandle : obj };
            object oReturn =  oType.InvokeMember("Equals", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, p);
            return (bool)oReturn;
        }

        public virtual int GetHashCode() 
        {
            Type oType = m_oThis.GetType();
            object[] p = new object[] {  };
            // Forwarded like Equals, so hash codes follow the held object's notion of equality
            // rather than the wrapper's.
            object oReturn = oType.InvokeMember("GetHashCode", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, p);
            return (int)oReturn;
        }

        public virtual Type GetType()
        {
            // m_oThis is typed object, so this call binds to object.GetType and not to this
            // method, which avoids recursion; the remote GetType result is then cast to Type.
            Type oType = m_oThis.GetType();
            object[] p = { };
            object oReturn = oType.InvokeMember("GetType", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, p);
            return (Type)oReturn;
        }
    }
}
