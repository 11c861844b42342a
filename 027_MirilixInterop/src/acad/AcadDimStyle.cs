/*
 * Exposes the properties and methods of one late-bound handle object by forwarding each member by
 * name through reflection's InvokeMember on m_oThis. The constructor or the explicit conversion
 * from ObjectWrapper sets the handle, and MirilixInteropHandle can swap it. Every forwarded call
 * reads the field anew, so a swap redirects all of them. Results of wrapper types, the database
 * and the extension dictionary, come back as new wrapper instances built on each call. Subscribing
 * to Modified creates the event provider on whatever handle is current at that time.
 */
using System;

namespace Mirilix.Interop.acad
{
	[System.Runtime.InteropServices.ComSourceInterfaces(typeof(IAcadObjectEvents))]
	[System.Runtime.InteropServices.Guid("1B285082-1727-4600-BC69-1C1C004C6628")]
	public class AcadDimStyle : InteropMirilixBase, IAcadDimStyle, IAcadObject, IAcadObjectEvents_Event
	{
		/// <summary>
		/// Target of every late-bound call below; the constructor sets it and only the
		/// MirilixInteropHandle setter replaces it.
		/// </summary>
		private object m_oThis;

		//events
		private IAcadObjectEvents_EventProvider m_oEventProvider;
		/// <summary>
		/// The provider is created on first access and bound to the object held at that moment.
		/// Replacing MirilixInteropHandle later does not rebind a provider that already exists.
		/// </summary>
		public IAcadObjectEvents_EventProvider EventProvider {
			get {
				if ((m_oEventProvider == null))
					m_oEventProvider = new IAcadObjectEvents_EventProvider(m_oThis);
				return m_oEventProvider;
			}
		}

		/// <summary>
		/// Both accessors go through EventProvider, so the first add or remove is what creates the
		/// provider.
		/// </summary>
		public event IAcadObjectEvents_ModifiedEventHandler Modified {
			add { this.EventProvider.Modified += value; }
			remove { this.EventProvider.Modified -= value; }
		}

		/// <summary>
		/// Builds a fresh wrapper around obj.Value on each conversion; it compares equal under ==
		/// to any other wrapper holding that same Value reference.
		/// </summary>
		public static explicit operator AcadDimStyle(ObjectWrapper obj)
		{
			return new AcadDimStyle(obj.Value);
		}
		
		/// <summary>
		/// Equality is by handle identity: MirilixInteropHandle is typed object, so the final ==
		/// compares references. Example: two wrappers built from the same handle h give true, while
		/// wrappers over two distinct handle objects give false.
		/// </summary>
		public static bool operator ==(AcadDimStyle a, AcadDimStyle b)
		{
			if (object.ReferenceEquals(a, b))
			{
				return true;
			}
			
			// The casts to object keep these null tests from re-entering this operator; a null on
			// only one side is unequal, and ReferenceEquals has already caught both being null.
			if (((object)a == null) || ((object)b == null))
			{
				return false;
			}
			
			return a.MirilixInteropHandle == b.MirilixInteropHandle;
		}
		
		public static bool operator !=(AcadDimStyle a, AcadDimStyle b)
		{
			return !(a == b);
		}
		
		/// <summary>
		/// Creates and returns a new, auto-initialized instance of this class.
		/// </summary>
		public AcadDimStyle(object acadObjectHandle) : base(acadObjectHandle)
		{
			m_oThis = acadObjectHandle;
		}

		/// <summary>
		/// returns the object handle of this object
		/// </summary>
		public virtual string Handle {
			// Property reads pass null as the argument list and cast the boxed result; a string
			// cast of a null result gives null, while the long and bool casts below throw unless
			// the value is boxed as exactly that type.
			get { return (string)m_oThis.GetType().InvokeMember("Handle", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null); }
		}
		
		public virtual string ObjectName {
			get { return (string)m_oThis.GetType().InvokeMember("ObjectName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null); }
		}
		
		public virtual long ObjectID {
			get { return (long)m_oThis.GetType().InvokeMember("ObjectID", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null); }
		}
		
		public virtual object Application {
			get { return m_oThis.GetType().InvokeMember("Application", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null); }
		}
		
		public virtual AcadDatabase Database {
			// Each read builds a new AcadDatabase around the returned object, so compare results
			// with == rather than by wrapper reference.
			get { object r = m_oThis.GetType().InvokeMember("Database", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return new AcadDatabase(r);
			}
		}
		
		public virtual bool HasExtensionDictionary {
			get { return (bool)m_oThis.GetType().InvokeMember("HasExtensionDictionary", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null); }
		}
		
		public virtual long OwnerID {
			get { return (long)m_oThis.GetType().InvokeMember("OwnerID", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null); }
		}
		
		public virtual object Document {
			get { return m_oThis.GetType().InvokeMember("Document", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null); }
		}
		
		public virtual string Name {
			get { return (string)m_oThis.GetType().InvokeMember("Name", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null); }
			set { m_oThis.GetType().InvokeMember("Name", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value }); }
		}

		/// <summary>
		/// This is the object used for all calls to Mirilix's Interop Assembly.
		/// </summary>
		public virtual  object MirilixInteropHandle {
			set { m_oThis = value; }
			get { return m_oThis; }
		}

		/// <summary>
		/// common xdata get method
		/// </summary>
		public virtual void GetXData(string AppName, out object XDataType, out object XDataValue)
		{
			// Out parameters must be assigned before use, so they start as null placeholders in
			// slots 1 and 2 of outParams, with AppName in slot 0.
			XDataType = null;
			XDataValue = null;
			object[] outParams = new object[] {
				AppName,
				XDataType,
				XDataValue
			};
			// One modifier covers all three arguments; flagging slots 1 and 2 asks the binder to
			// pass them by reference so the callee's results land back in outParams, which is why
			// they are read from the array afterwards.
			System.Reflection.ParameterModifier[] Parameters = new System.Reflection.ParameterModifier[] {new System.Reflection.ParameterModifier(3)};
			Parameters[0][1] = true;
			Parameters[0][2] = true;
			m_oThis.GetType().InvokeMember("GetXData", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, outParams, Parameters, System.Globalization.CultureInfo.CurrentCulture, null);

			XDataType = outParams[1];
			XDataValue = outParams[2];
		}
		
		/// <summary>
		/// common xdata set method
		/// </summary>
		public virtual void SetXData(object XDataType, object XDataValue)
		{
			object[] parameters = new object[] {
				XDataType,
				XDataValue
			};
			// Both arguments are forwarded unchanged, type first and value second.
			m_oThis.GetType().InvokeMember("SetXData", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, parameters);

		}

		/// <summary>
		/// common delete method
		/// </summary>
		public virtual void Delete()
		{
			// An empty argument array, like the null lists used by property reads, means a call
			// with no arguments.
			object[] parameters = new object[] {
			};
			m_oThis.GetType().InvokeMember("Delete", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, parameters);

		}

		/// <summary>
		/// common extension dictionary get method
		/// </summary>
		public virtual AcadDictionary GetExtensionDictionary()
		{
			object[] parameters = new object[] {
			};
			object r = m_oThis.GetType().InvokeMember("GetExtensionDictionary", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, parameters);
			return new AcadDictionary(r);
		}

		/// <summary>
		/// common erase method
		/// </summary>
		public virtual void Erase()
		{
			object[] parameters = new object[] {
			};
			m_oThis.GetType().InvokeMember("Erase", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, parameters);

		}

		public virtual void CopyFrom(object StyleSource)
		{
			// StyleSource is forwarded as given; unlike the argument to Equals, a wrapper passed
			// here is not unwrapped to its handle.
			object[] parameters = new object[] { StyleSource };
			m_oThis.GetType().InvokeMember("CopyFrom", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, parameters);
		}

		/// <summary>
		/// Declared virtual without override, so it hides the inherited ToString. Only calls
		/// through an AcadDimStyle-typed reference reach this forwarding version, while calls
		/// through object or a base type, string formatting included, use the inherited one. The
		/// same holds for Equals, GetHashCode and GetType below.
		/// </summary>
		public virtual string ToString()
		{
			return (string)m_oThis.GetType().InvokeMember("ToString", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, null);
		}
		

		public virtual object GetLifetimeService()
		{
			return m_oThis.GetType().InvokeMember("GetLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, null);
		}
		
		public virtual object InitializeLifetimeService()
		{
			return m_oThis.GetType().InvokeMember("InitializeLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, null);
		}
		
		public virtual System.Runtime.Remoting.ObjRef CreateObjRef(System.Type requestedType)
		{
			return (System.Runtime.Remoting.ObjRef)m_oThis.GetType().InvokeMember("CreateObjRef", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[] { requestedType });
		}
		
		public virtual bool Equals(object obj)
		{
			// An AcadDimStyle argument is unwrapped to its handle first, so the handle's own
			// Equals compares handle with handle; any other argument, null included, is passed as
			// is.
			return (bool)m_oThis.GetType().InvokeMember("Equals", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[] { obj is AcadDimStyle ? ((AcadDimStyle)obj).MirilixInteropHandle : obj });
		}
		
		public virtual int GetHashCode()
		{
			return (int)m_oThis.GetType().InvokeMember("GetHashCode", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, null);
		}
		
		public virtual System.Type GetType()
		{
			// The m_oThis.GetType() calls throughout this class resolve on the handle's runtime
			// type, not on this hiding method.
			return (System.Type)m_oThis.GetType().InvokeMember("GetType", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, null);
		}
	}
}
