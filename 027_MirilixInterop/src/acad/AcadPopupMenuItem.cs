/*
 * Wraps a single popup-menu entry held as a plain object reference and forwards each property and
 * method to it by name through Type.InvokeMember. Getters cast the returned value to string, bool,
 * int or AcMenuItemType, while Parent and SubMenu wrap their results in AcadPopupMenu, which leads
 * from an item back into the menu wrapper. Writable properties pass the new value as the single
 * setter argument. The wrapped reference is the only state; it is read on every call and can be
 * replaced through MirilixInteropHandle. Equality, hashing and ToString are answered by the
 * wrapped object, except for the == operator, which compares handle references.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
namespace Mirilix.Interop.acad
{
	/// <summary>
	/// VBA wrapper for interop assembly Mirilix.Interop.acad.AcadPopupMenuItem
	/// </summary>
	[Guid("03FCD8AD-66AC-4B84-A563-FE19F8BC31AF")]   
	public class AcadPopupMenuItem : InteropMirilixBase , IAcadPopupMenuItem
	{
		/// <summary>
		/// GetType is called on this handle at the start of every member, so a null handle makes
		/// each call fail with NullReferenceException.
		/// </summary>
		private object m_oThis; // internal instance object.
		/// <summary>
		/// A conversion from ObjectWrapper builds a fresh wrapper around its Value.
		/// </summary>
		public static explicit operator AcadPopupMenuItem (ObjectWrapper obj) 
		{
			return new AcadPopupMenuItem(obj.Value); 
		}
		/// <summary>
		/// Two wrappers built from one handle are ==, while two different handles are not == even
		/// if the wrapped objects' Equals would return true for them.
		/// </summary>
		public static bool operator == (AcadPopupMenuItem a, AcadPopupMenuItem b)
		{
			// Handles both the same-instance case and the both-null case.
			if(object.ReferenceEquals(a,b))
				return true;
			// Casting to object keeps these as reference checks rather than calling this operator
			// again.
			if( (object)a == null || (object) b == null )
				return false;

			return (a.MirilixInteropHandle == b.MirilixInteropHandle);
		}

		public static bool operator !=(AcadPopupMenuItem a, AcadPopupMenuItem b)
		{
			return !(a == b);
		}

		/// <summary>
		/// The handle is stored here for all forwarding and is also passed to the base constructor.
		/// </summary>
		public AcadPopupMenuItem(object acadObjectHandle) : base(acadObjectHandle)
		{
			this.m_oThis = acadObjectHandle; 
		}

        public virtual AcadApplication Application
        {
            get
            {
                Type tht = this.m_oThis.GetType();
                object responseht = tht.InvokeMember("Application", BindingFlags.GetProperty, null, this.m_oThis, null);
                return new AcadApplication(responseht); 
            }

        }


        /// <summary>
        /// The parent is always wrapped as AcadPopupMenu, with no null check on the result.
        /// </summary>
        public virtual AcadPopupMenu Parent
        {
            get
            {
                Type tht = this.m_oThis.GetType();
                object responseht = tht.InvokeMember("Parent", BindingFlags.GetProperty, null, this.m_oThis, null);
                return new AcadPopupMenu(responseht); 
            }

        }


        public virtual string Label
        {
            get
            {
                Type tht = this.m_oThis.GetType();
                object responseht = tht.InvokeMember("Label", BindingFlags.GetProperty, null, this.m_oThis, null);
                return (string) responseht; 
            }
            // Setters forward the value as their only argument; the wrapped object decides whether
            // to accept it.
            set
            {
                Type tht = this.m_oThis.GetType();
                object [] oParams = new object[]{value};
                tht.InvokeMember("Label", BindingFlags.SetProperty , null, this.m_oThis, oParams);
            }

        }


        public virtual string TagString
        {
            get
            {
                Type tht = this.m_oThis.GetType();
                object responseht = tht.InvokeMember("TagString", BindingFlags.GetProperty, null, this.m_oThis, null);
                return (string) responseht; 
            }
            set
            {
                Type tht = this.m_oThis.GetType();
                object [] oParams = new object[]{value};
                tht.InvokeMember("TagString", BindingFlags.SetProperty , null, this.m_oThis, oParams);
            }

        }


        public virtual bool Enable
        {
            get
            {
                Type tht = this.m_oThis.GetType();
                object responseht = tht.InvokeMember("Enable", BindingFlags.GetProperty, null, this.m_oThis, null);
                // Unboxing throws InvalidCastException unless the result is a boxed bool.
                return (bool) responseht; 
            }
            set
            {
                Type tht = this.m_oThis.GetType();
                object [] oParams = new object[]{value};
                tht.InvokeMember("Enable", BindingFlags.SetProperty , null, this.m_oThis, oParams);
            }

        }


        public virtual bool Check
        {
            get
            {
                Type tht = this.m_oThis.GetType();
                object responseht = tht.InvokeMember("Check", BindingFlags.GetProperty, null, this.m_oThis, null);
                return (bool) responseht; 
            }
            set
            {
                Type tht = this.m_oThis.GetType();
                object [] oParams = new object[]{value};
                tht.InvokeMember("Check", BindingFlags.SetProperty , null, this.m_oThis, oParams);
            }

        }


        /// <summary>
        /// This property's name matches System.Type, which the local declarations below use. In a
        /// declaration that name is looked up as a type, so each local still holds the wrapped
        /// object's runtime type.
        /// </summary>
        public virtual AcMenuItemType Type
        {
            get
            {
                Type tht = this.m_oThis.GetType();
                object responseht = tht.InvokeMember("Type", BindingFlags.GetProperty, null, this.m_oThis, null);
                // The cast unboxes the result into the AcMenuItemType enum, so the boxed value
                // must be of that enum or its underlying type.
                return (AcMenuItemType) responseht; 
            }

        }


        public virtual AcadPopupMenu SubMenu
        {
            get
            {
                Type tht = this.m_oThis.GetType();
                object responseht = tht.InvokeMember("SubMenu", BindingFlags.GetProperty, null, this.m_oThis, null);
                // The result is wrapped even when it is null, so a missing submenu must be
                // detected through MirilixInteropHandle of the returned wrapper, not by testing
                // the wrapper itself for null.
                return new AcadPopupMenu(responseht); 
            }

        }


        public virtual string Macro
        {
            get
            {
                Type tht = this.m_oThis.GetType();
                object responseht = tht.InvokeMember("Macro", BindingFlags.GetProperty, null, this.m_oThis, null);
                return (string) responseht; 
            }
            set
            {
                Type tht = this.m_oThis.GetType();
                object [] oParams = new object[]{value};
                tht.InvokeMember("Macro", BindingFlags.SetProperty , null, this.m_oThis, oParams);
            }

        }


        /// <summary>
        /// Index is read-only in this wrapper; its value always comes from the wrapped object.
        /// </summary>
        public virtual int Index
        {
            get
            {
                Type tht = this.m_oThis.GetType();
                object responseht = tht.InvokeMember("Index", BindingFlags.GetProperty, null, this.m_oThis, null);
                // A null or non-int result throws at this unboxing cast.
                return (int) responseht; 
            }

        }


        public virtual string Caption
        {
            get
            {
                Type tht = this.m_oThis.GetType();
                object responseht = tht.InvokeMember("Caption", BindingFlags.GetProperty, null, this.m_oThis, null);
                return (string) responseht; 
            }

        }


        public virtual string HelpString
        {
            get
            {
                Type tht = this.m_oThis.GetType();
                object responseht = tht.InvokeMember("HelpString", BindingFlags.GetProperty, null, this.m_oThis, null);
                return (string) responseht; 
            }
            set
            {
                Type tht = this.m_oThis.GetType();
                object [] oParams = new object[]{value};
                tht.InvokeMember("HelpString", BindingFlags.SetProperty , null, this.m_oThis, oParams);
            }

        }


        /// <summary>
        /// The level is read back by unboxing to int, and a new value is passed to the setter boxed
        /// as int.
        /// </summary>
        public virtual int EndSubMenuLevel
        {
            get
            {
                Type tht = this.m_oThis.GetType();
                object responseht = tht.InvokeMember("EndSubMenuLevel", BindingFlags.GetProperty, null, this.m_oThis, null);
                return (int) responseht; 
            }
            set
            {
                Type tht = this.m_oThis.GetType();
                object [] oParams = new object[]{value};
                tht.InvokeMember("EndSubMenuLevel", BindingFlags.SetProperty , null, this.m_oThis, oParams);
            }

        }


        /// <summary>
        /// The setter repoints this wrapper: every later forwarded call goes to the new object,
        /// while the value given to the base constructor is not changed here.
        /// </summary>
        public virtual object MirilixInteropHandle
        {
            get{ return this.m_oThis; }
            set{ this.m_oThis = value; }
        }


        /// <summary>
        /// Returns nothing, and the wrapper keeps its handle afterwards, so what later calls do
        /// depends on the wrapped object.
        /// </summary>
        public virtual  void Delete()
        {
            Type tht = this.m_oThis.GetType();
            object [] oParams = new object[]{};
            tht.InvokeMember("Delete", BindingFlags.InvokeMethod, null, this.m_oThis, oParams);
        }


        /// <summary>
        /// The text comes from the wrapped object's own ToString.
        /// </summary>
        public virtual string ToString() 
        {
            Type tht = this.m_oThis.GetType();
            object [] oParams = new object[]{};
            object responseht = tht.InvokeMember("ToString", BindingFlags.InvokeMethod, null, this.m_oThis, oParams);
            return (string) responseht; 
        }


        /// <summary>
        /// Lifetime-service calls are forwarded and their results returned as raw objects, without
        /// conversion.
        /// </summary>
        public virtual object GetLifetimeService() 
        {
            Type tht = this.m_oThis.GetType();
            object [] oParams = new object[]{};
            object responseht = tht.InvokeMember("GetLifetimeService", BindingFlags.InvokeMethod, null, this.m_oThis, oParams);
            return responseht; 
        }


        public virtual object InitializeLifetimeService() 
        {
            Type tht = this.m_oThis.GetType();
            object [] oParams = new object[]{};
            object responseht = tht.InvokeMember("InitializeLifetimeService", BindingFlags.InvokeMethod, null, this.m_oThis, oParams);
            return responseht; 
        }


        /// <summary>
        /// The requested type is passed through unchanged, and the result is cast to ObjRef.
        /// </summary>
        public virtual System.Runtime.Remoting.ObjRef CreateObjRef(System.Type requestedType) 
        {
            Type tht = this.m_oThis.GetType();
            object [] oParams = new object[]{requestedType};
            object responseht = tht.InvokeMember("CreateObjRef", BindingFlags.InvokeMethod, null, this.m_oThis, oParams);
            return (System.Runtime.Remoting.ObjRef) responseht; 
        }


        public virtual bool Equals(object obj) 
        {
            Type tht = this.m_oThis.GetType();
            // Another AcadPopupMenuItem is unwrapped to its handle before the comparison. Any
            // other value, including null, goes through unchanged, so comparing this wrapper with
            // a bare handle returns the wrapped object's answer.
            object [] oParams = new object[]{obj is AcadPopupMenuItem ? ((AcadPopupMenuItem)obj).MirilixInteropHandle : obj};
            object responseht = tht.InvokeMember("Equals", BindingFlags.InvokeMethod, null, this.m_oThis, oParams);
            return (bool) responseht; 
        }


        /// <summary>
        /// The hash code comes from the wrapped object, as Equals does; neither is linked to the ==
        /// operator.
        /// </summary>
        public virtual int GetHashCode() 
        {
            Type tht = this.m_oThis.GetType();
            object [] oParams = new object[]{};
            object responseht = tht.InvokeMember("GetHashCode", BindingFlags.InvokeMethod, null, this.m_oThis, oParams);
            return (int) responseht; 
        }


        /// <summary>
        /// Reports the wrapped object's runtime type through a by-name call, not the wrapper's own
        /// type.
        /// </summary>
        public virtual System.Type GetType() 
        {
            Type tht = this.m_oThis.GetType();
            object [] oParams = new object[]{};
            object responseht = tht.InvokeMember("GetType", BindingFlags.InvokeMethod, null, this.m_oThis, oParams);
            return (System.Type) responseht; 
        }
    }
}
