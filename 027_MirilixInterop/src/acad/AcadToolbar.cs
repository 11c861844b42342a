/*
 * Wraps a late-bound toolbar object and forwards its properties and methods by name through
 * Type.InvokeMember on the stored handle. Getters call GetProperty with no arguments and cast the
 * result. Setters call SetProperty with the new value as the single argument, and methods pack
 * their parameters positionally into an object array. Item, AddToolbarButton and AddSeparator
 * return new AcadToolbarItem wrappers, and GetEnumerator hands the raw enumerator to
 * InteropGenericEnumerator of that type. All members share only the handle, which the
 * MirilixInteropHandle setter can swap at any time.
 */
namespace Mirilix.Interop.acad
{
	using System;
	using System.Runtime.InteropServices;
	using System.Reflection;
	using System.Collections;
	using Mirilix.Interop;

	#pragma warning disable 1591

	[System.Runtime.InteropServices.GuidAttribute("A6E075A0-0A09-4928-BD6D-655C61716DC6")]
	[System.Reflection.DefaultMemberAttribute("Item")]
	public class AcadToolbar : InteropMirilixBase, IAcadToolbar, IEnumerable
    {
        /// <summary>
        /// Set by the constructor and by the MirilixInteropHandle setter. If it is null, every
        /// member throws NullReferenceException at its first GetType call.
        /// </summary>
        private object m_oThis;

		/// <summary>
		/// Creates a fresh wrapper around the ObjectWrapper's value. Nothing checks that the value
		/// is a toolbar, so a wrong value fails only when a member is first invoked.
		/// </summary>
		public static explicit operator AcadToolbar(ObjectWrapper obj) 
        {
			return new AcadToolbar(obj.Value);
		}

		/// <summary>
		/// ReferenceEquals makes two nulls, or the same instance, equal, and exactly one null gives
		/// false. Otherwise the handles are compared with object ==, which is reference equality,
		/// so two wrappers holding the same handle are equal even though they are different
		/// instances.
		/// </summary>
		public static bool operator ==(AcadToolbar a, AcadToolbar b)
		{
			if (object.ReferenceEquals(a, b)) return true;
			if ((object)a == null || (object)b == null) return false;
			return a.MirilixInteropHandle == b.MirilixInteropHandle;
		}

		public static bool operator !=(AcadToolbar a, AcadToolbar b)
		{
			return !(a == b);
		}


		/// <summary>
		/// Initialize a new COM Object class
		/// 
		/// A wrapper class of COM object whose interface is derived at runtime
		/// </summary>
		/// <param name="acadObjectHandle">
		/// (Optional) the .net object created through COM object
		/// </param>
		public AcadToolbar(Object acadObjectHandle) : base(acadObjectHandle)
		{
            // Stored locally because every member below reads m_oThis rather than anything held by
            // the base class.
            m_oThis = acadObjectHandle;
		}



        public virtual int Count
        {
            get
            {
                // m_oThis is declared as object, so this resolves to System.Object.GetType rather
                // than the GetType defined in this class. It returns the handle's actual run-time
                // type, which InvokeMember needs for late binding.
                Type t = m_oThis.GetType();
                // A null argument list means no arguments. The (int) unboxing throws
                // InvalidCastException if the wrapped object returns anything other than a boxed
                // int.
                object oRes = t.InvokeMember("Count", BindingFlags.GetProperty, null, m_oThis, null);
                return (int)oRes;
            }
        }

        public virtual AcadApplication Application
        {
            get
            {
                Type t = m_oThis.GetType();
                object oRes = t.InvokeMember("Application", BindingFlags.GetProperty, null, m_oThis, null);
                // Each read constructs another AcadApplication around the returned object, so
                // repeated reads give distinct wrapper instances.
                return new AcadApplication(oRes);
            }
        }

        public virtual object Parent
        {
            get
            {
                Type t = m_oThis.GetType();
                // Returned raw, without a wrapper, so callers must cast or wrap the parent
                // themselves.
                object oRes = t.InvokeMember("Parent", BindingFlags.GetProperty, null, m_oThis, null);
                return oRes;
            }
        }

        public virtual string Name
        {
            get
            {
                Type t = m_oThis.GetType();
                object oRes = t.InvokeMember("Name", BindingFlags.GetProperty, null, m_oThis, null);
                return (string)oRes;
            }
            set
            {
                Type t = m_oThis.GetType();
                // The new value is boxed into a one-element array, as SetProperty requires, and
                // whatever InvokeMember returns is ignored.
                object oRes = t.InvokeMember("Name", BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        public virtual bool Visible
        {
            get
            {
                Type t = m_oThis.GetType();
                object oRes = t.InvokeMember("Visible", BindingFlags.GetProperty, null, m_oThis, null);
                return (bool)oRes;
            }
            set
            {
                Type t = m_oThis.GetType();
                object oRes = t.InvokeMember("Visible", BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        public virtual AcToolbarDockStatus DockStatus
        {
            get
            {
                Type t = m_oThis.GetType();
                object oRes = t.InvokeMember("DockStatus", BindingFlags.GetProperty, null, m_oThis, null);
                // The unboxing cast succeeds only if the boxed result is the enum or its
                // underlying integral type; any other boxed type throws InvalidCastException.
                return (AcToolbarDockStatus)oRes;
            }
        }

        public virtual bool LargeButtons
        {
            get
            {
                Type t = m_oThis.GetType();
                object oRes = t.InvokeMember("LargeButtons", BindingFlags.GetProperty, null, m_oThis, null);
                return (bool)oRes;
            }
        }

        public virtual int left
        {
            get
            {
                Type t = m_oThis.GetType();
                // The lower-case name is sent exactly as written, so renaming this C# property
                // does not change which member of the wrapped object is read or written.
                object oRes = t.InvokeMember("left", BindingFlags.GetProperty, null, m_oThis, null);
                return (int)oRes;
            }
            set
            {
                Type t = m_oThis.GetType();
                object oRes = t.InvokeMember("left", BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        public virtual int top
        {
            get
            {
                Type t = m_oThis.GetType();
                object oRes = t.InvokeMember("top", BindingFlags.GetProperty, null, m_oThis, null);
                return (int)oRes;
            }
            set
            {
                Type t = m_oThis.GetType();
                object oRes = t.InvokeMember("top", BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// Width, Height, DockStatus, LargeButtons and TagString have no setter here, so assigning
        /// to them does not compile.
        /// </summary>
        public virtual int Width
        {
            get
            {
                Type t = m_oThis.GetType();
                object oRes = t.InvokeMember("Width", BindingFlags.GetProperty, null, m_oThis, null);
                return (int)oRes;
            }
        }

        public virtual int Height
        {
            get
            {
                Type t = m_oThis.GetType();
                object oRes = t.InvokeMember("Height", BindingFlags.GetProperty, null, m_oThis, null);
                return (int)oRes;
            }
        }

        public virtual int FloatingRows
        {
            get
            {
                Type t = m_oThis.GetType();
                object oRes = t.InvokeMember("FloatingRows", BindingFlags.GetProperty, null, m_oThis, null);
                return (int)oRes;
            }
            set
            {
                Type t = m_oThis.GetType();
                // The same name string is used for both get and set, so a typo would break only
                // one direction if the two were edited separately.
                object oRes = t.InvokeMember("FloatingRows", BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        public virtual string HelpString
        {
            get
            {
                Type t = m_oThis.GetType();
                object oRes = t.InvokeMember("HelpString", BindingFlags.GetProperty, null, m_oThis, null);
                return (string)oRes;
            }
            set
            {
                Type t = m_oThis.GetType();
                object oRes = t.InvokeMember("HelpString", BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        public virtual string TagString
        {
            get
            {
                Type t = m_oThis.GetType();
                object oRes = t.InvokeMember("TagString", BindingFlags.GetProperty, null, m_oThis, null);
                return (string)oRes;
            }
        }

        public virtual object MirilixInteropHandle {
			get { return m_oThis; }
			set { m_oThis = value; }
		}

		#region Methods


        /// <summary>
        /// Index is passed through as object, and its interpretation is left to the wrapped object.
        /// The result is wrapped in a new AcadToolbarItem on every call.
        /// </summary>
        public virtual AcadToolbarItem Item(object Index)
        {
            Type t = m_oThis.GetType();
            object[] aobjParams;
            object oRes;
            aobjParams = new object[] { Index };
            oRes = t.InvokeMember("Item", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, aobjParams);
            return new AcadToolbarItem(oRes);
        }

        public virtual IEnumerator GetEnumerator()
        {
            Type t = m_oThis.GetType();
            object[] aobjParams = null;
            aobjParams = new object[] { };
            object oRes;
            oRes = t.InvokeMember("GetEnumerator", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, aobjParams);
            // Wraps the raw enumerator in InteropGenericEnumerator typed to AcadToolbarItem, and
            // foreach over the toolbar goes through that enumerator.
            InteropGenericEnumerator<AcadToolbarItem> enumerator = new InteropGenericEnumerator<AcadToolbarItem>((IEnumerator)oRes);
            return enumerator;
        }

        public virtual AcadToolbarItem AddToolbarButton(object Index, string Name, string HelpString, string Macro, object FlyoutButton)
        {
            Type t = m_oThis.GetType();
            object[] aobjParams;
            object oRes;
            // Arguments are positional, so the array must keep the order Index, Name, HelpString,
            // Macro, FlyoutButton. Swapping Name and HelpString, for instance, would still compile
            // because both are strings, but the wrapped call would receive them reversed.
            aobjParams = new object[] { Index, Name, HelpString, Macro, FlyoutButton };
            oRes = t.InvokeMember("AddToolbarButton", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, aobjParams);
            return new AcadToolbarItem(oRes);
        }

        public virtual AcadToolbarItem AddSeparator(object Index)
        {
            Type t = m_oThis.GetType();
            object[] aobjParams;
            object oRes;
            aobjParams = new object[] { Index };
            // The returned entry is wrapped as an AcadToolbarItem like any button.
            oRes = t.InvokeMember("AddSeparator", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, aobjParams);
            return new AcadToolbarItem(oRes);
        }

        public virtual void Dock(AcToolbarDockStatus Side)
        {
            Type t = m_oThis.GetType();
            object[] aobjParams;
            // Side is boxed as the enum value itself, not converted to its underlying number,
            // before it is passed on.
            aobjParams = new object[] { Side };
            t.InvokeMember("Dock", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, aobjParams);
        }

        public virtual void Float(int top, int left, int NumberFloatRows)
        {
            Type t = m_oThis.GetType();
            object[] aobjParams;
            // Inside this method, the parameters top and left shadow the properties of the same
            // names. The array keeps the order top, left, NumberFloatRows, so the first value
            // given becomes the top coordinate.
            aobjParams = new object[] { top, left, NumberFloatRows };
            t.InvokeMember("Float", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, aobjParams);
        }

        public virtual void Delete()
        {
            Type t = m_oThis.GetType();
            object[] aobjParams;
            aobjParams = new object[] { };
            // The wrapper keeps its handle after this call, and later member calls are still sent
            // to the same wrapped object.
            t.InvokeMember("Delete", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, aobjParams);
        }

        public virtual string ToString()
        {
            Type t = m_oThis.GetType();
            object[] aobjParams;
            object oRes;
            aobjParams = new object[] { };
            oRes = t.InvokeMember("ToString", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, aobjParams);
            // A null result casts to null; any other non-string result throws
            // InvalidCastException.
            return (string)oRes;
        }

        public virtual object GetLifetimeService()
        {
            Type t = m_oThis.GetType();
            object[] aobjParams;
            object oRes;
            aobjParams = new object[] { };
            oRes = t.InvokeMember("GetLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, aobjParams);
            return oRes;
        }

        public virtual object InitializeLifetimeService()
        {
            Type t = m_oThis.GetType();
            object[] aobjParams;
            object oRes;
            aobjParams = new object[] { };
            oRes = t.InvokeMember("InitializeLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, aobjParams);
            return oRes;
        }

        public virtual System.Runtime.Remoting.ObjRef CreateObjRef(Type requestedType)
        {
            Type t = m_oThis.GetType();
            object[] aobjParams;
            object oRes;
            aobjParams = new object[] { requestedType };
            oRes = t.InvokeMember("CreateObjRef", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, aobjParams);
            return (System.Runtime.Remoting.ObjRef)oRes;
        }

        public virtual bool Equals(Object obj)
        {
            Type t = m_oThis.GetType();
            object[] aobjParams;
            object oRes;
            // Another AcadToolbar is unwrapped to its handle so that the wrapped object compares
            // raw objects. Anything else, including null, is forwarded unchanged.
            aobjParams = new object[] { obj is AcadToolbar ? ((AcadToolbar)obj).MirilixInteropHandle : obj };
            oRes = t.InvokeMember("Equals", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, aobjParams);
            return (bool)oRes;
        }

        public virtual int GetHashCode()
        {
            Type t = m_oThis.GetType();
            object[] aobjParams;
            object oRes;
            aobjParams = new object[] { };
            oRes = t.InvokeMember("GetHashCode", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, aobjParams);
            return (int)oRes;
        }

        public virtual Type GetType()
        {
            Type t = m_oThis.GetType();
            object[] aobjParams;
            object oRes;
            aobjParams = new object[] { };
            oRes = t.InvokeMember("GetType", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, aobjParams);
            // The Type returned is whatever the wrapped object's own GetType reports, cast to
            // Type.
            return (Type)oRes;
        }

		#endregion Methods

	}
}
