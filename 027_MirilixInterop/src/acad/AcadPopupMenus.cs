/*
 * Wraps the collection of popup menus, held as a plain object reference, and forwards counting,
 * lookup, enumeration, creation and menu-bar placement to it by name through Type.InvokeMember.
 * Lookups and Add return new AcadPopupMenu wrappers, and Parent returns an AcadMenuGroup wrapper,
 * so results can be used through the typed menu classes. The wrapped reference is the only state
 * and is read on every call.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Collections;
namespace Mirilix.Interop.acad
{
	/// <summary>
	/// VBA wrapper for interop assembly Mirilix.Interop.acad.AcadPopupMenus
	/// </summary>
	[Guid("ECCE89E0-1CF9-4D8F-B3EA-3E82E673EE6F")]   
	[System.Reflection.DefaultMember("Item")]
	public class AcadPopupMenus : InteropMirilixBase , IAcadPopupMenus, IEnumerable
	{
		/// <summary>
		/// Every member starts with GetType on this handle, so a null handle makes each call throw
		/// NullReferenceException.
		/// </summary>
		private object m_oThis; // internal instance object.
		public static explicit operator AcadPopupMenus (ObjectWrapper obj) 
		{
			return new AcadPopupMenus(obj.Value); 
		}
		/// <summary>
		/// Two collection wrappers are == exactly when they hold the same wrapped object reference,
		/// or are both null.
		/// </summary>
		public static bool operator == (AcadPopupMenus a, AcadPopupMenus b)
		{
			if(object.ReferenceEquals(a,b))
				return true;
			if( (object)a == null || (object) b == null )
				return false;

			return (a.MirilixInteropHandle == b.MirilixInteropHandle);
		}

		public static bool operator !=(AcadPopupMenus a, AcadPopupMenus b)
		{
			return !(a == b);
		}

		/// <summary>
		/// The handle is passed to the base constructor and kept here for forwarding.
		/// </summary>
		public AcadPopupMenus(object acadObjectHandle) : base(acadObjectHandle)
		{
			this.m_oThis = acadObjectHandle; 
		}

        public virtual int Count
        {
            get
            {
                Type tht = this.m_oThis.GetType();
                object responseht = tht.InvokeMember("Count", BindingFlags.GetProperty, null, this.m_oThis, null);
                // The count must come back as a boxed int; a null or any other type throws at this
                // cast.
                return (int) responseht; 
            }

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
        /// The parent is wrapped as AcadMenuGroup, with no null check on the result.
        /// </summary>
        public virtual AcadMenuGroup Parent
        {
            get
            {
                Type tht = this.m_oThis.GetType();
                object responseht = tht.InvokeMember("Parent", BindingFlags.GetProperty, null, this.m_oThis, null);
                return new AcadMenuGroup(responseht); 
            }

        }


        /// <summary>
        /// Replacing the handle redirects all later calls, while the value given to the base
        /// constructor stays as it was.
        /// </summary>
        public virtual object MirilixInteropHandle
        {
            get{ return this.m_oThis; }
            set{ this.m_oThis = value; }
        }


        /// <summary>
        /// Index is forwarded unchanged, and each result gets a new AcadPopupMenu wrapper. Two
        /// lookups therefore give distinct wrappers, which still compare == if the wrapped object
        /// returned the same reference both times.
        /// </summary>
        public virtual  AcadPopupMenu Item(object Index )
        {
            Type tht = this.m_oThis.GetType();
            object [] oParams = new object[]{Index};
            object responseht = tht.InvokeMember("Item", BindingFlags.InvokeMethod, null, this.m_oThis, oParams);
            return new AcadPopupMenu(responseht); 
        }

        /// <summary>
        /// The returned enumerator is cast to IEnumerator, which throws if it is not one, and
        /// handed to InteropGenericEnumerator with AcadPopupMenu as its type argument.
        /// </summary>
        public virtual IEnumerator GetEnumerator()
        {
            Type tht = this.m_oThis.GetType();
            object [] oParams = new object[]{};
            object responseht = tht.InvokeMember("GetEnumerator", BindingFlags.InvokeMethod, null, this.m_oThis, oParams);
            InteropGenericEnumerator<AcadPopupMenu> oEnum = new InteropGenericEnumerator<AcadPopupMenu>((System.Collections.IEnumerator)responseht);
            return oEnum;
        }


        /// <summary>
        /// MenuName is the only argument, and the created menu is wrapped as AcadPopupMenu.
        /// </summary>
        public virtual  AcadPopupMenu Add(string MenuName )
        {
            Type tht = this.m_oThis.GetType();
            object [] oParams = new object[]{MenuName};
            object responseht = tht.InvokeMember("Add", BindingFlags.InvokeMethod, null, this.m_oThis, oParams);
            return new AcadPopupMenu(responseht); 
        }


        public virtual  void InsertMenuInMenuBar(string MenuName , object Index )
        {
            Type tht = this.m_oThis.GetType();
            // InvokeMember matches arguments by position, so the order MenuName then Index must
            // stay as it is.
            object [] oParams = new object[]{MenuName , Index};
            tht.InvokeMember("InsertMenuInMenuBar", BindingFlags.InvokeMethod, null, this.m_oThis, oParams);
        }


        /// <summary>
        /// The menu to remove is identified only by Index; nothing is returned, and failures
        /// propagate as exceptions.
        /// </summary>
        public virtual  void RemoveMenuFromMenuBar(object Index )
        {
            Type tht = this.m_oThis.GetType();
            object [] oParams = new object[]{Index};
            tht.InvokeMember("RemoveMenuFromMenuBar", BindingFlags.InvokeMethod, null, this.m_oThis, oParams);
        }


        /// <summary>
        /// The text comes from the wrapped collection, not from the wrapper.
        /// </summary>
        public virtual string ToString() 
        {
            Type tht = this.m_oThis.GetType();
            object [] oParams = new object[]{};
            object responseht = tht.InvokeMember("ToString", BindingFlags.InvokeMethod, null, this.m_oThis, oParams);
            return (string) responseht; 
        }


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
        /// The result is cast to ObjRef, so a null result comes back as null.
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
            // Another AcadPopupMenus is unwrapped to its handle before the wrapped object compares
            // it; other values pass through unchanged.
            object [] oParams = new object[]{obj is AcadPopupMenus ? ((AcadPopupMenus)obj).MirilixInteropHandle : obj};
            object responseht = tht.InvokeMember("Equals", BindingFlags.InvokeMethod, null, this.m_oThis, oParams);
            return (bool) responseht; 
        }


        /// <summary>
        /// The hash code is taken from the wrapped object, as Equals is, not from the handle
        /// reference that == compares.
        /// </summary>
        public virtual int GetHashCode() 
        {
            Type tht = this.m_oThis.GetType();
            object [] oParams = new object[]{};
            object responseht = tht.InvokeMember("GetHashCode", BindingFlags.InvokeMethod, null, this.m_oThis, oParams);
            return (int) responseht; 
        }


        /// <summary>
        /// Returns the wrapped object's runtime type, fetched through a by-name reflection call.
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
