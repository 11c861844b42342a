/*
 * Wraps a late-bound group collection object held in m_oThis and exposes its members as typed C#
 * members. Every member calls Type.InvokeMember by name on the wrapped object's runtime type and
 * casts the result or wraps it in AcadGroup, AcadDatabase or AcadDictionary. Modified handlers
 * pass through an event provider built on first use. The == and != operators compare the wrapped
 * objects by reference, while Equals forwards the comparison to the wrapped object.
 */
namespace Mirilix.Interop.acad{
	using System;
	using System.Runtime.InteropServices;
	using System.Reflection;
	using System.Collections;
	using System.Globalization;

	[System.Runtime.InteropServices.GuidAttribute("6E6C338C-ABF8-4F0A-AD69-2D3DF31ED81A")]
	[System.Runtime.InteropServices.ComSourceInterfaces(typeof(IAcadObjectEvents))]
	[DefaultMember("Item")]
	public class AcadGroups: InteropMirilixBase, IAcadGroups, IAcadObject, IEnumerable, IAcadObjectEvents_Event
	{
		/// <summary>
		/// Object that every forwarded call targets; the constructor sets it and
		/// MirilixInteropHandle can replace it. A null value makes each forwarding member throw
		/// NullReferenceException.
		/// </summary>
		private object m_oThis;
		private IAcadObjectEvents_EventProvider m_oEventProvider;

		public IAcadObjectEvents_EventProvider EventProvider
		{
			get
			{
				// Built once, from whatever m_oThis holds at first use. Assigning
				// MirilixInteropHandle later does not rebind it.
				if (m_oEventProvider == null)
				{
					m_oEventProvider = new IAcadObjectEvents_EventProvider(m_oThis);
				}
				return m_oEventProvider;
			}
		}

		public event IAcadObjectEvents_ModifiedEventHandler Modified
		{
			// The first add reads EventProvider and so builds the provider.
			add { EventProvider.Modified += value; }
			remove { EventProvider.Modified -= value; }
		}
		
		#region function members
				
		public static explicit operator AcadGroups (ObjectWrapper obj)
		{
		    // Throws NullReferenceException if obj itself is null; a null obj.Value still yields a
		    // wrapper.
		    return new AcadGroups(obj.Value);
		}

		public static bool operator ==(AcadGroups a, AcadGroups b)
		{
			if (Object.ReferenceEquals(a, b))
			{
				return true;
			}
			if (((object)a == null) || ((object)b == null))
			{
				return false;
			}
			// The handles are compared as object references. Wrappers built separately over one
			// underlying object are equal; wrappers over different objects are not. Two null
			// arguments already returned true at ReferenceEquals.
			return a.MirilixInteropHandle == b.MirilixInteropHandle;
		}
		public static bool operator !=(AcadGroups a, AcadGroups b)
		{
			return !(a == b);
		}

		#endregion		

		public AcadGroups(object acadObjectHandle) : base(acadObjectHandle)
		{
			// Also passed to the base constructor; assigning MirilixInteropHandle later changes
			// only this field.
			m_oThis = acadObjectHandle;
		}

		public virtual string Handle
		{
			get { return (string)m_oThis.GetType().InvokeMember("Handle", BindingFlags.GetProperty, null, m_oThis, null); }
		}

		public virtual string ObjectName
		{
			get { return (string)m_oThis.GetType().InvokeMember("ObjectName", BindingFlags.GetProperty, null, m_oThis, null); }
		}

		public virtual long ObjectID
		{
			// Unboxing cast: the value must be a boxed long exactly, or InvalidCastException is
			// thrown.
			get { return (long)m_oThis.GetType().InvokeMember("ObjectID", BindingFlags.GetProperty, null, m_oThis, null); }
		}

		public virtual object Application
		{
			get { return m_oThis.GetType().InvokeMember("Application", BindingFlags.GetProperty, null, m_oThis, null); }
		}

		public virtual AcadDatabase Database
		{
			// Every read builds a fresh AcadDatabase wrapper.
			get { return new AcadDatabase(m_oThis.GetType().InvokeMember("Database", BindingFlags.GetProperty, null, m_oThis, null)); }
		}

		public virtual bool HasExtensionDictionary
		{
			get { return (bool)m_oThis.GetType().InvokeMember("HasExtensionDictionary", BindingFlags.GetProperty, null, m_oThis, null); }
		}

		public virtual long OwnerID
		{
			get { return (long)m_oThis.GetType().InvokeMember("OwnerID", BindingFlags.GetProperty, null, m_oThis, null); }
		}

		public virtual object Document
		{
			get { return m_oThis.GetType().InvokeMember("Document", BindingFlags.GetProperty, null, m_oThis, null); }
		}

		public virtual int Count
		{
			get { return (int)m_oThis.GetType().InvokeMember("Count", BindingFlags.GetProperty, null, m_oThis, null); }
		}

		public virtual object MirilixInteropHandle
		{
			get { return m_oThis; }
			set { m_oThis = value; }
		}

		public virtual void GetXData(string AppName, out object XDataType, out object XDataValue)
		{
			XDataType = null;
			XDataValue = null;
			// After InvokeMember returns, the by-ref results sit in args[1] and args[2], which is
			// why they are copied back from the array.
			object[] args = new object[] { AppName, XDataType, XDataValue };
			// Index 0 (AppName) is passed by value; indexes 1 and 2 are flagged by-ref.
			ParameterModifier byRef = new ParameterModifier(3);
			byRef[1] = true;
			byRef[2] = true;
			m_oThis.GetType().InvokeMember("GetXData", BindingFlags.InvokeMethod, null, m_oThis, args, new ParameterModifier[] { byRef }, CultureInfo.CurrentCulture, null);
			XDataType = args[1];
			XDataValue = args[2];
		}

		public virtual void SetXData(object XDataType, object XDataValue)
		{
			m_oThis.GetType().InvokeMember("SetXData", BindingFlags.InvokeMethod, null, m_oThis, new object[] { XDataType, XDataValue });
		}

		public virtual void Delete()
		{
			m_oThis.GetType().InvokeMember("Delete", BindingFlags.InvokeMethod, null, m_oThis, new object[0]);
		}

		public virtual AcadDictionary GetExtensionDictionary()
		{
			object result = m_oThis.GetType().InvokeMember("GetExtensionDictionary", BindingFlags.InvokeMethod, null, m_oThis, new object[0]);
			return new AcadDictionary(result);
		}

		public virtual void Erase()
		{
			m_oThis.GetType().InvokeMember("Erase", BindingFlags.InvokeMethod, null, m_oThis, new object[0]);
		}

		public virtual AcadGroup Item(object Index)
		{
			object result = m_oThis.GetType().InvokeMember("Item", BindingFlags.InvokeMethod, null, m_oThis, new object[] { Index });
			return new AcadGroup(result);
		}

		public virtual IEnumerator GetEnumerator()
		{
			object result = m_oThis.GetType().InvokeMember("GetEnumerator", BindingFlags.InvokeMethod, null, m_oThis, new object[0]);
			// If the returned object does not implement IEnumerator the cast throws; otherwise it
			// is handed to InteropGenericEnumerator with AcadGroup as the type argument.
			return new InteropGenericEnumerator<AcadGroup>((IEnumerator)result);
		}

		public virtual AcadGroup Add(string Name)
		{
			// Name is the only argument; whatever comes back is wrapped without a null check.
			object result = m_oThis.GetType().InvokeMember("Add", BindingFlags.InvokeMethod, null, m_oThis, new object[] { Name });
			return new AcadGroup(result);
		}

		public new virtual string ToString()
		{
			return (string)m_oThis.GetType().InvokeMember("ToString", BindingFlags.InvokeMethod, null, m_oThis, new object[0]);
		}

		public new virtual object GetLifetimeService()
		{
			return m_oThis.GetType().InvokeMember("GetLifetimeService", BindingFlags.InvokeMethod, null, m_oThis, new object[0]);
		}

		public new virtual object InitializeLifetimeService()
		{
			return m_oThis.GetType().InvokeMember("InitializeLifetimeService", BindingFlags.InvokeMethod, null, m_oThis, new object[0]);
		}

		public new virtual System.Runtime.Remoting.ObjRef CreateObjRef(Type requestedType)
		{
			return (System.Runtime.Remoting.ObjRef)m_oThis.GetType().InvokeMember("CreateObjRef", BindingFlags.InvokeMethod, null, m_oThis, new object[] { requestedType });
		}

		public new virtual bool Equals(object obj)
		{
			// An AcadGroups argument is replaced by its handle before the call. Being declared
			// new, this method is not used when the call is made through an object or base-class
			// reference.
			return (bool)m_oThis.GetType().InvokeMember("Equals", BindingFlags.InvokeMethod, null, m_oThis, new object[] { obj is AcadGroups ? ((AcadGroups)obj).MirilixInteropHandle : obj });
		}

		public new virtual int GetHashCode()
		{
			return (int)m_oThis.GetType().InvokeMember("GetHashCode", BindingFlags.InvokeMethod, null, m_oThis, new object[0]);
		}

		public new virtual Type GetType()
		{
			// The inner m_oThis.GetType() is object.GetType on the wrapped object, so this does
			// not recurse; it returns the Type the wrapped object's own GetType member gives.
			return (Type)m_oThis.GetType().InvokeMember("GetType", BindingFlags.InvokeMethod, null, m_oThis, new object[0]);
		}
	}
}
