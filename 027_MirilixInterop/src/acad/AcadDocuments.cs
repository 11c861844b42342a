/*
 * Wraps a late-bound document collection object. Apart from the handle accessor, its properties
 * and methods forward calls by name through Type.InvokeMember on the stored handle. Each call
 * reads the handle's run-time type, packs any arguments positionally into an object array, invokes
 * the named member, and then casts the raw result or wraps it in a new AcadDocument or
 * AcadApplication. The only state the members share is the handle, which the constructor or the
 * MirilixInteropHandle setter supplies. If the handle is null, each forwarding member throws at
 * its first GetType call.
 */
namespace Mirilix.Interop.acad
{
	using System;
	using System.Runtime.InteropServices;
	using System.Reflection;
	using System.Collections;
	using Mirilix.Interop;

	#pragma warning disable 1591

	[System.Runtime.InteropServices.GuidAttribute("F04A2229-71AE-4BC9-A300-99E058A40A8B")]
	[System.Reflection.DefaultMemberAttribute("Item")]
	public class AcadDocuments : InteropMirilixBase, IAcadDocuments, IEnumerable
    {
        /// <summary>
        /// Every forwarded call goes to this object. When the MirilixInteropHandle setter replaces
        /// it, all later calls go to the new object.
        /// </summary>
        private object m_oThis;

		/// <summary>
		/// Builds a new wrapper around the ObjectWrapper's value without checking what that value
		/// is, so a mismatch shows up only when a member is first invoked.
		/// </summary>
		public static explicit operator AcadDocuments(ObjectWrapper obj) 
        {
			return new AcadDocuments(obj.Value);
		}

		/// <summary>
		/// Compares by handle identity. ReferenceEquals makes two nulls, or the same wrapper,
		/// equal, and a single null gives false. Otherwise the handles are compared with the object
		/// == operator, which is a reference comparison, so two separate wrappers around one handle
		/// compare equal.
		/// </summary>
		public static bool operator ==(AcadDocuments a, AcadDocuments b)
		{
			if (object.ReferenceEquals(a, b)) return true;
			if ((object)a == null || (object)b == null) return false;
			return a.MirilixInteropHandle == b.MirilixInteropHandle;
		}

		public static bool operator !=(AcadDocuments a, AcadDocuments b)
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
		public AcadDocuments(Object acadObjectHandle) : base(acadObjectHandle)
		{
            // Also stored here because every member of this class reads m_oThis.
            m_oThis = acadObjectHandle;
		}



        public virtual int Count
        {
            get
            {
                // m_oThis is typed object, so this calls System.Object.GetType on the handle
                // rather than the GetType declared below, and it yields the handle's real run-time
                // type.
                Type t = m_oThis.GetType();
                // The member name is a literal string resolved at run time, so a missing member
                // throws here rather than failing at compile time. The unboxing cast throws
                // InvalidCastException unless the result is a boxed int.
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
                // A new AcadApplication wrapper is built on every read; none is cached.
                return new AcadApplication(oRes);
            }
        }

        public virtual object MirilixInteropHandle {
			get { return m_oThis; }
			set { m_oThis = value; }
		}

		#region Methods


        /// <summary>
        /// Index is forwarded unchanged in a one-element array, and the wrapped object decides how
        /// to interpret it. Each call wraps the result in a new AcadDocument.
        /// </summary>
        public virtual AcadDocument Item(object Index)
        {
            Type t = m_oThis.GetType();
            object[] aobjParams;
            object oRes;
            aobjParams = new object[] { Index };
            oRes = t.InvokeMember("Item", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, aobjParams);
            return new AcadDocument(oRes);
        }

        public virtual IEnumerator GetEnumerator()
        {
            Type t = m_oThis.GetType();
            object[] aobjParams = null;
            aobjParams = new object[] { };
            object oRes;
            // The raw enumerator from the wrapped object is handed to InteropGenericEnumerator
            // typed to AcadDocument, and foreach over this class goes through it.
            oRes = t.InvokeMember("GetEnumerator", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, aobjParams);
            InteropGenericEnumerator<AcadDocument> enumerator = new InteropGenericEnumerator<AcadDocument>((IEnumerator)oRes);
            return enumerator;
        }

        public virtual AcadDocument Add(object TemplateName)
        {
            Type t = m_oThis.GetType();
            object[] aobjParams;
            object oRes;
            aobjParams = new object[] { TemplateName };
            oRes = t.InvokeMember("Add", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, aobjParams);
            return new AcadDocument(oRes);
        }

        public virtual AcadDocument Open(string Name, object ReadOnly, object Password)
        {
            Type t = m_oThis.GetType();
            object[] aobjParams;
            object oRes;
            // Arguments are positional, so the array must keep the order Name, ReadOnly, Password.
            aobjParams = new object[] { Name, ReadOnly, Password };
            oRes = t.InvokeMember("Open", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, aobjParams);
            return new AcadDocument(oRes);
        }

        public virtual void Close()
        {
            Type t = m_oThis.GetType();
            object[] aobjParams;
            aobjParams = new object[] { };
            t.InvokeMember("Close", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, aobjParams);
        }

        public virtual string ToString()
        {
            Type t = m_oThis.GetType();
            object[] aobjParams;
            object oRes;
            aobjParams = new object[] { };
            oRes = t.InvokeMember("ToString", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, aobjParams);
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
            // If the argument is another AcadDocuments, it is unwrapped to its handle so that the
            // wrapped object compares raw handles. Any other argument, including null, is passed
            // as given.
            aobjParams = new object[] { obj is AcadDocuments ? ((AcadDocuments)obj).MirilixInteropHandle : obj };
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
            return (Type)oRes;
        }

		#endregion Methods

	}
}
