/*
 * Wraps a popup-menu object held as a plain object reference and exposes its menu members as typed
 * C# properties and methods. Each member is looked up by name through reflection at call time.
 * Every member follows the same path: read the runtime type of the wrapped object, call
 * Type.InvokeMember with the member's name and arguments, then cast the result or wrap it in
 * another wrapper class such as AcadPopupMenuItem or AcadApplication. The only state is the
 * wrapped reference, which the constructor sets and MirilixInteropHandle can replace; each call
 * reads it afresh. Member names and argument types are not checked at compile time, so mismatches
 * surface as exceptions from InvokeMember or from the casts.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Collections;
namespace Mirilix.Interop.acad
{
	/// <summary>
	/// VBA wrapper for interop assembly Mirilix.Interop.acad.AcadPopupMenu
	/// </summary>
	[Guid("67FE9EA9-C8DD-48EA-98BB-E285D06B9482")]   
	[System.Reflection.DefaultMember("Item")]
	public class AcadPopupMenu : InteropMirilixBase , IAcadPopupMenu, IEnumerable
	{
		/// <summary>
		/// Every member calls GetType on this reference first, so a null value makes every
		/// forwarded call throw NullReferenceException.
		/// </summary>
		private object m_oThis; // internal instance object.
		/// <summary>
		/// Builds a new wrapper around obj.Value, so an explicit cast from ObjectWrapper always
		/// yields a fresh instance; a null obj throws when Value is read.
		/// </summary>
		public static explicit operator AcadPopupMenu (ObjectWrapper obj) 
		{
			return new AcadPopupMenu(obj.Value); 
		}
		/// <summary>
		/// Two wrappers are equal when they hold the same wrapped object, not when they are the
		/// same wrapper: two separate AcadPopupMenu instances built on one handle compare equal.
		/// </summary>
		public static bool operator == (AcadPopupMenu a, AcadPopupMenu b)
		{
			// Catches the same wrapper and also two nulls, so null == null is true before any
			// handle is read.
			if(object.ReferenceEquals(a,b))
				return true;
			// The casts to object make these plain reference null checks instead of recursive
			// calls into this operator.
			if( (object)a == null || (object) b == null )
				return false;

			// Both handles are typed object, so this == compares references and never calls the
			// wrapped object's Equals, unlike the Equals method below.
			return (a.MirilixInteropHandle == b.MirilixInteropHandle);
		}

		public static bool operator !=(AcadPopupMenu a, AcadPopupMenu b)
		{
			return !(a == b);
		}

		/// <summary>
		/// The handle goes both to the base constructor and into m_oThis; the members of this class
		/// use only m_oThis.
		/// </summary>
		public AcadPopupMenu(object acadObjectHandle) : base(acadObjectHandle)
		{
			this.m_oThis = acadObjectHandle; 
		}

        public virtual int Count
        {
            get
            {
                Type tht = this.m_oThis.GetType();
                // A null argument array calls the property getter with no arguments.
                object responseht = tht.InvokeMember("Count", BindingFlags.GetProperty, null, this.m_oThis, null);
                // Unboxing needs the result to be exactly a boxed int; a null or another numeric
                // type throws at this cast.
                return (int) responseht; 
            }

        }


        public virtual AcadApplication Application
        {
            get
            {
                Type tht = this.m_oThis.GetType();
                object responseht = tht.InvokeMember("Application", BindingFlags.GetProperty, null, this.m_oThis, null);
                // The result is wrapped without a null check.
                return new AcadApplication(responseht); 
            }

        }


        public virtual object Parent
        {
            get
            {
                Type tht = this.m_oThis.GetType();
                object responseht = tht.InvokeMember("Parent", BindingFlags.GetProperty, null, this.m_oThis, null);
                // Unlike the other accessors, Parent is returned unwrapped, so callers get the raw
                // object and must wrap it themselves to reach typed members.
                return responseht; 
            }

        }


        public virtual string Name
        {
            get
            {
                Type tht = this.m_oThis.GetType();
                object responseht = tht.InvokeMember("Name", BindingFlags.GetProperty, null, this.m_oThis, null);
                // A cast to string passes null through as null; any result that is not a string
                // throws InvalidCastException.
                return (string) responseht; 
            }
            set
            {
                Type tht = this.m_oThis.GetType();
                // The new value is sent as the single argument of the property setter.
                object [] oParams = new object[]{value};
                tht.InvokeMember("Name", BindingFlags.SetProperty , null, this.m_oThis, oParams);
            }

        }


        public virtual string NameNoMnemonic
        {
            get
            {
                Type tht = this.m_oThis.GetType();
                object responseht = tht.InvokeMember("NameNoMnemonic", BindingFlags.GetProperty, null, this.m_oThis, null);
                return (string) responseht; 
            }

        }


        public virtual bool ShortcutMenu
        {
            get
            {
                Type tht = this.m_oThis.GetType();
                object responseht = tht.InvokeMember("ShortcutMenu", BindingFlags.GetProperty, null, this.m_oThis, null);
                return (bool) responseht; 
            }

        }


        public virtual bool OnMenuBar
        {
            get
            {
                Type tht = this.m_oThis.GetType();
                object responseht = tht.InvokeMember("OnMenuBar", BindingFlags.GetProperty, null, this.m_oThis, null);
                return (bool) responseht; 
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

        }


        /// <summary>
        /// Exposes the wrapped object itself. The setter replaces only m_oThis, so later calls go
        /// to the new object and the value handed to the base constructor is left as it was.
        /// </summary>
        public virtual object MirilixInteropHandle
        {
            get{ return this.m_oThis; }
            set{ this.m_oThis = value; }
        }


        /// <summary>
        /// Index is forwarded as given, so the kinds of value and the range it accepts are those of
        /// the wrapped Item. Each call builds a new AcadPopupMenuItem wrapper.
        /// </summary>
        public virtual  AcadPopupMenuItem Item(object Index )
        {
            Type tht = this.m_oThis.GetType();
            object [] oParams = new object[]{Index};
            object responseht = tht.InvokeMember("Item", BindingFlags.InvokeMethod, null, this.m_oThis, oParams);
            return new AcadPopupMenuItem(responseht); 
        }

        /// <summary>
        /// Gets an enumerator from the wrapped object and hands it to InteropGenericEnumerator with
        /// AcadPopupMenuItem as its type argument.
        /// </summary>
        public virtual IEnumerator GetEnumerator()
        {
            Type tht = this.m_oThis.GetType();
            object [] oParams = new object[]{};
            object responseht = tht.InvokeMember("GetEnumerator", BindingFlags.InvokeMethod, null, this.m_oThis, oParams);
            // This cast throws InvalidCastException if the wrapped GetEnumerator returns something
            // that is not an IEnumerator.
            InteropGenericEnumerator<AcadPopupMenuItem> oEnum = new InteropGenericEnumerator<AcadPopupMenuItem>((System.Collections.IEnumerator)responseht);
            return oEnum;
        }


        public virtual  AcadPopupMenuItem AddMenuItem(object Index , string Label , string Macro )
        {
            Type tht = this.m_oThis.GetType();
            // InvokeMember passes arguments by position, so this array's order Index, Label, Macro
            // decides which value reaches which parameter.
            object [] oParams = new object[]{Index , Label , Macro};
            object responseht = tht.InvokeMember("AddMenuItem", BindingFlags.InvokeMethod, null, this.m_oThis, oParams);
            return new AcadPopupMenuItem(responseht); 
        }


        /// <summary>
        /// The created submenu is wrapped as another AcadPopupMenu, so AddSubMenu can be called
        /// again on the result to nest deeper.
        /// </summary>
        public virtual  AcadPopupMenu AddSubMenu(object Index , string Label )
        {
            Type tht = this.m_oThis.GetType();
            object [] oParams = new object[]{Index , Label};
            object responseht = tht.InvokeMember("AddSubMenu", BindingFlags.InvokeMethod, null, this.m_oThis, oParams);
            return new AcadPopupMenu(responseht); 
        }


        /// <summary>
        /// The separator comes back wrapped as an AcadPopupMenuItem, the same as a result from
        /// AddMenuItem.
        /// </summary>
        public virtual  AcadPopupMenuItem AddSeparator(object Index )
        {
            Type tht = this.m_oThis.GetType();
            object [] oParams = new object[]{Index};
            object responseht = tht.InvokeMember("AddSeparator", BindingFlags.InvokeMethod, null, this.m_oThis, oParams);
            return new AcadPopupMenuItem(responseht); 
        }


        /// <summary>
        /// Returns nothing; any failure of the wrapped call propagates as an exception from
        /// InvokeMember.
        /// </summary>
        public virtual  void InsertInMenuBar(object Index )
        {
            Type tht = this.m_oThis.GetType();
            object [] oParams = new object[]{Index};
            tht.InvokeMember("InsertInMenuBar", BindingFlags.InvokeMethod, null, this.m_oThis, oParams);
        }


        public virtual  void RemoveFromMenuBar()
        {
            Type tht = this.m_oThis.GetType();
            object [] oParams = new object[]{};
            tht.InvokeMember("RemoveFromMenuBar", BindingFlags.InvokeMethod, null, this.m_oThis, oParams);
        }


        /// <summary>
        /// The text comes from the wrapped object's ToString, called through reflection, not from
        /// the wrapper.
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
        /// The remoting members are forwarded unchanged; this one casts its result to ObjRef, so a
        /// null result comes back as null.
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
            // A wrapper argument is unwrapped to its handle first, so the wrapped object is
            // compared with the other underlying object rather than with the wrapper; any other
            // argument, including null, is passed as given.
            object [] oParams = new object[]{obj is AcadPopupMenu ? ((AcadPopupMenu)obj).MirilixInteropHandle : obj};
            object responseht = tht.InvokeMember("Equals", BindingFlags.InvokeMethod, null, this.m_oThis, oParams);
            // The cast needs the result to be a boxed bool.
            return (bool) responseht; 
        }


        /// <summary>
        /// The hash code comes from the wrapped object, as Equals does, whereas the == operator
        /// uses only reference identity of the handles.
        /// </summary>
        public virtual int GetHashCode() 
        {
            Type tht = this.m_oThis.GetType();
            object [] oParams = new object[]{};
            object responseht = tht.InvokeMember("GetHashCode", BindingFlags.InvokeMethod, null, this.m_oThis, oParams);
            return (int) responseht; 
        }


        /// <summary>
        /// Returns the type that the wrapped object reports from its own GetType, fetched by name
        /// through reflection.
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
