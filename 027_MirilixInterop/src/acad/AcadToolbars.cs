/*
 * Wraps a late-bound toolbar collection and forwards each of its properties and methods by name
 * through Type.InvokeMember on the stored handle. Item and Add return new AcadToolbar wrappers,
 * and GetEnumerator hands the raw enumerator to InteropGenericEnumerator typed to AcadToolbar.
 * Parent comes back as a new AcadMenuGroup, and LargeButtons can be both read and written. The
 * only shared state is the handle from the constructor or the MirilixInteropHandle setter, and
 * results are cast or wrapped anew on each call.
 */
namespace Mirilix.Interop.acad
{
	using System;
	using System.Runtime.InteropServices;
	using System.Reflection;
	using System.Collections;
	using Mirilix.Interop;

	#pragma warning disable 1591

	[System.Runtime.InteropServices.GuidAttribute("6B2495AE-9752-4515-BD25-3718AC70350D")]
	[System.Reflection.DefaultMemberAttribute("Item")]
	public class AcadToolbars : InteropMirilixBase, IAcadToolbars, IEnumerable
    {
        /// <summary>
        /// This is the handle every member forwards to. If it is null, each member throws
        /// NullReferenceException at its first GetType call.
        /// </summary>
        private object m_oThis;

		public static explicit operator AcadToolbars(ObjectWrapper obj) 
        {
			return new AcadToolbars(obj.Value);
		}

		/// <summary>
		/// Two nulls or the same instance are equal, and one null is unequal. Otherwise equality
		/// means the two wrappers hold the very same handle reference, compared with object ==.
		/// </summary>
		public static bool operator ==(AcadToolbars a, AcadToolbars b)
		{
			if (object.ReferenceEquals(a, b)) return true;
			if ((object)a == null || (object)b == null) return false;
			return a.MirilixInteropHandle == b.MirilixInteropHandle;
		}

		public static bool operator !=(AcadToolbars a, AcadToolbars b)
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
		public AcadToolbars(Object acadObjectHandle) : base(acadObjectHandle)
		{
            // Stored locally because every member of this class forwards through m_oThis.
            m_oThis = acadObjectHandle;
		}



        public virtual int Count
        {
            get
            {
                // Because m_oThis is typed object, this is System.Object.GetType on the handle,
                // giving its real run-time type rather than calling the class's own GetType.
                Type t = m_oThis.GetType();
                object oRes = t.InvokeMember("Count", BindingFlags.GetProperty, null, m_oThis, null);
                // The unboxing cast requires a boxed int; any other result type throws
                // InvalidCastException.
                return (int)oRes;
            }
        }

        public virtual AcadApplication Application
        {
            get
            {
                Type t = m_oThis.GetType();
                object oRes = t.InvokeMember("Application", BindingFlags.GetProperty, null, m_oThis, null);
                return new AcadApplication(oRes);
            }
        }

        public virtual AcadMenuGroup Parent
        {
            get
            {
                Type t = m_oThis.GetType();
                object oRes = t.InvokeMember("Parent", BindingFlags.GetProperty, null, m_oThis, null);
                // Unlike the toolbar's raw Parent, the parent here is wrapped in a new
                // AcadMenuGroup on every read.
                return new AcadMenuGroup(oRes);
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
            set
            {
                Type t = m_oThis.GetType();
                // The new value goes over as the single SetProperty argument, and the return value
                // is discarded.
                object oRes = t.InvokeMember("LargeButtons", BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// Reading returns the raw object the wrapper forwards to. Setting it retargets every later
        /// call, including those made through == and Equals.
        /// </summary>
        public virtual object MirilixInteropHandle {
			get { return m_oThis; }
			set { m_oThis = value; }
		}

		#region Methods


        public virtual AcadToolbar Item(object Index)
        {
            Type t = m_oThis.GetType();
            object[] aobjParams;
            object oRes;
            aobjParams = new object[] { Index };
            // Index is forwarded unchanged as object, and the wrapped object decides how it
            // selects a toolbar. The result is wrapped in a new AcadToolbar.
            oRes = t.InvokeMember("Item", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, aobjParams);
            return new AcadToolbar(oRes);
        }

        public virtual IEnumerator GetEnumerator()
        {
            Type t = m_oThis.GetType();
            object[] aobjParams = null;
            aobjParams = new object[] { };
            object oRes;
            oRes = t.InvokeMember("GetEnumerator", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, aobjParams);
            // foreach over the collection goes through InteropGenericEnumerator typed to
            // AcadToolbar, built around the raw enumerator from the wrapped object.
            InteropGenericEnumerator<AcadToolbar> enumerator = new InteropGenericEnumerator<AcadToolbar>((IEnumerator)oRes);
            return enumerator;
        }

        public virtual AcadToolbar Add(string ToolbarName)
        {
            Type t = m_oThis.GetType();
            object[] aobjParams;
            object oRes;
            aobjParams = new object[] { ToolbarName };
            // ToolbarName is the only argument. The toolbar the wrapped object creates is returned
            // in a new AcadToolbar wrapper.
            oRes = t.InvokeMember("Add", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, aobjParams);
            return new AcadToolbar(oRes);
        }

        public virtual string ToString()
        {
            Type t = m_oThis.GetType();
            object[] aobjParams;
            object oRes;
            aobjParams = new object[] { };
            oRes = t.InvokeMember("ToString", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, aobjParams);
            // A null result casts to null, and a non-string result throws InvalidCastException.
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
            // An AcadToolbars argument is replaced by its handle before forwarding, so the wrapped
            // object compares raw objects. Other values pass through as given.
            aobjParams = new object[] { obj is AcadToolbars ? ((AcadToolbars)obj).MirilixInteropHandle : obj };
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
            // Reports the Type that the wrapped object's own GetType returns, cast to Type.
            return (Type)oRes;
        }

		#endregion Methods

	}
}
