/*
 * Exposes a line-type object held only as an untyped handle. Each property and method takes the
 * handle's runtime type and calls the member of the same name on it through Type.InvokeMember,
 * then casts the result or wraps it in another interop class. The handle sits in m_oThis, set by
 * the constructor or by MirilixInteropHandle, and is read afresh on every call, so replacing it
 * redirects all later calls. Description and Name can also be written. Modified handlers pass
 * through a lazily made event provider, and == compares wrappers by handle reference while Equals
 * and GetHashCode ask the handle itself.
 */
namespace Mirilix.Interop.acad
{
	using System;
	using System.Reflection;
	using System.Runtime.InteropServices;
	using System.Globalization;
	using System.ComponentModel;

	/// <summary>
	/// The GUID and ComSourceInterfaces attributes describe the class to COM, naming
	/// IAcadObjectEvents as the interface through which its events are raised.
	/// </summary>
	[System.Runtime.InteropServices.GuidAttribute("B392F9EC-5B73-4455-AD91-E845D5D978FC"), System.Runtime.InteropServices.ComSourceInterfaces(typeof(Mirilix.Interop.acad.IAcadObjectEvents))]
	public class AcadLineType : Mirilix.Interop.acad.InteropMirilixBase, IAcadLineType, IAcadObject, Mirilix.Interop.acad.IAcadObjectEvents_Event
	{
		/// <summary>
		/// The wrapped handle; every member calls GetType on it first, so with a null handle each
		/// call throws NullReferenceException.
		/// </summary>
		private object m_oThis;

				private Mirilix.Interop.acad.IAcadObjectEvents_EventProvider m_oEventProvider;

		public Mirilix.Interop.acad.IAcadObjectEvents_EventProvider EventProvider
		{
			get
			{
				// Created on first use with the handle current at that moment. A later change to
				// MirilixInteropHandle does not rebind a provider that already exists.
				if (m_oEventProvider == null)
				{
					m_oEventProvider = new  Mirilix.Interop.acad.IAcadObjectEvents_EventProvider(m_oThis);

				}
				return m_oEventProvider;

			}
		}

		public event Mirilix.Interop.acad.IAcadObjectEvents_ModifiedEventHandler Modified 
		{ 
			add
			{ 
				this.EventProvider.Modified += value;
			}
			// Removing a handler also reads EventProvider, so it builds a provider even if no
			// handler was ever added.
			remove
			{
				this.EventProvider.Modified -= value;
			}
		} 

		/// <summary>
		/// Builds a fresh wrapper around obj.Value; a null obj throws NullReferenceException when
		/// Value is read.
		/// </summary>
		public static explicit operator AcadLineType(ObjectWrapper obj)
		{
			return new AcadLineType(obj.Value);
		}

		public static bool operator == (AcadLineType a, AcadLineType b)
		{
			if (object.ReferenceEquals(a, b))
			{
				return true;
			}
			// If one is null, but not both, return false.
			if (((object) a == null) || ((object) b == null))
			{
				return false;
			}

			// MirilixInteropHandle is typed object, so this is a reference comparison: new
			// AcadLineType(h) made twice from the same h gives two equal wrappers, while two
			// distinct handle objects never compare equal here.
			return a.MirilixInteropHandle == b.MirilixInteropHandle;
		}

		public static bool operator != (AcadLineType a, AcadLineType b)
		{
			return !(a == b);
		}

		/// <summary>
		/// The handle goes to the base constructor and is also kept in m_oThis, the field every
		/// member of this class reads.
		/// </summary>
		public AcadLineType (object acadObjectHandle):base(acadObjectHandle)
		{
			m_oThis= acadObjectHandle;
		}
		public virtual string Handle
		{
			get
			{
				Type thisType= m_oThis.GetType();
				Object oResult= thisType.InvokeMember("Handle",BindingFlags.GetProperty , null, m_oThis, null);
				return ((string)(oResult));
			}
		}	
		public virtual string ObjectName
		{
			get
			{
				Type thisType= m_oThis.GetType();
				Object oResult= thisType.InvokeMember("ObjectName",BindingFlags.GetProperty , null, m_oThis, null);
				return ((string)(oResult));
			}
		}	
		public virtual long ObjectID
		{
			get
			{
				Type thisType= m_oThis.GetType();
				Object oResult= thisType.InvokeMember("ObjectID",BindingFlags.GetProperty , null, m_oThis, null);
				// Unboxing needs the call to return exactly a boxed long; a boxed int or other
				// numeric type is not converted and throws InvalidCastException.
				return ((long)(oResult));
			}
		}	
		public virtual Object Application
		{
			get
			{
				Type thisType= m_oThis.GetType();
				Object oResult= thisType.InvokeMember("Application",BindingFlags.GetProperty , null, m_oThis, null);
				return (oResult);
			}
		}	
		public virtual Mirilix.Interop.acad.AcadDatabase Database
		{
			get
			{
				Type thisType= m_oThis.GetType();
				Object oResult= thisType.InvokeMember("Database",BindingFlags.GetProperty , null, m_oThis, null);
				// Each read wraps the result in a new AcadDatabase, so two reads give two distinct
				// wrapper objects.
				return new Mirilix.Interop.acad.AcadDatabase(oResult);
			}
		}	
		public virtual bool HasExtensionDictionary
		{
			get
			{
				Type thisType= m_oThis.GetType();
				Object oResult= thisType.InvokeMember("HasExtensionDictionary",BindingFlags.GetProperty , null, m_oThis, null);
				return ((bool)(oResult));
			}
		}	
		public virtual long OwnerID
		{
			get
			{
				Type thisType= m_oThis.GetType();
				Object oResult= thisType.InvokeMember("OwnerID",BindingFlags.GetProperty , null, m_oThis, null);
				return ((long)(oResult));
			}
		}	
		public virtual Object Document
		{
			get
			{
				Type thisType= m_oThis.GetType();
				Object oResult= thisType.InvokeMember("Document",BindingFlags.GetProperty , null, m_oThis, null);
				return (oResult);
			}
		}	
		public virtual string Description
		{
			get
			{
				Type thisType= m_oThis.GetType();
				Object oResult= thisType.InvokeMember("Description",BindingFlags.GetProperty , null, m_oThis, null);
				return ((string)(oResult));
			}
			set
			{
				Type thisType= m_oThis.GetType();
				// The new value travels as the one element of the argument array; whatever the
				// call returns is discarded.
				Object oResult= thisType.InvokeMember("Description",(BindingFlags.SetProperty) , null, m_oThis, new object[]{value});
				return;
			}
		}	
		public virtual string Name
		{
			get
			{
				Type thisType= m_oThis.GetType();
				Object oResult= thisType.InvokeMember("Name",BindingFlags.GetProperty , null, m_oThis, null);
				return ((string)(oResult));
			}
			set
			{
				Type thisType= m_oThis.GetType();
				Object oResult= thisType.InvokeMember("Name",(BindingFlags.SetProperty) , null, m_oThis, new object[]{value});
				return;
			}
		}	
		public virtual object MirilixInteropHandle
		{
			get
			{
				return m_oThis;
			}
			// Replaces only m_oThis, so every later property and method call, and the ==
			// comparison, uses the new handle.
			set
			{
				m_oThis = value;
			}
		}	
		public virtual void GetXData (string AppName, out object XDataType, out object XDataValue)
		{
			XDataType = null;
			XDataValue = null;
			Type thisType= m_oThis.GetType();
			Object[] parameters = new object[] { AppName,XDataType,XDataValue};
			ParameterModifier modifiers;
			// Sized for the three arguments, the modifier marks positions 1 and 2 as by-reference
			// so the late-bound call can write the type and value back into the parameters array;
			// position 0, AppName, stays by value.
			modifiers = new ParameterModifier(3);
			modifiers[1]=true;
			modifiers[2]=true;
			ParameterModifier[] parameterModifiers= new ParameterModifier[]{modifiers};
			thisType.InvokeMember("GetXData",BindingFlags.InvokeMethod , null, m_oThis, parameters,parameterModifiers,CultureInfo.CurrentCulture,null);
			// The results are read back from the array, since the call can only change the array
			// slots, not the local out variables.
			XDataType = parameters[1];
			XDataValue = parameters[2];
		}
		public virtual void SetXData (object XDataType, object XDataValue)
		{
			Type thisType= m_oThis.GetType();
			Object[] parameters = new object[] { XDataType,XDataValue};
			thisType.InvokeMember("SetXData",BindingFlags.InvokeMethod , null, m_oThis, parameters);return;
		}
		public virtual void Delete ()
		{
			Type thisType= m_oThis.GetType();
			Object[] parameters = new object[] { 
};
			thisType.InvokeMember("Delete",BindingFlags.InvokeMethod , null, m_oThis, parameters);return;
		}
		public virtual Mirilix.Interop.acad.AcadDictionary GetExtensionDictionary ()
		{
			Type thisType= m_oThis.GetType();
			Object[] parameters = new object[] { 
};
			Object oResult= thisType.InvokeMember("GetExtensionDictionary",BindingFlags.InvokeMethod , null, m_oThis, parameters);
			return new Mirilix.Interop.acad.AcadDictionary(oResult);;
		}
		public virtual void Erase ()
		{
			Type thisType= m_oThis.GetType();
			Object[] parameters = new object[] { 
};
			thisType.InvokeMember("Erase",BindingFlags.InvokeMethod , null, m_oThis, parameters);return;
		}
		/// <summary>
		/// Declared virtual without override, so it hides the inherited method: only a call through
		/// a reference typed as this class reaches this forwarding version.
		/// </summary>
		public virtual string ToString ()
		{
			Type thisType= m_oThis.GetType();
			Object[] parameters = new object[] { 
};
			Object oResult= thisType.InvokeMember("ToString",BindingFlags.InvokeMethod , null, m_oThis, parameters);
			return ((string)(oResult));
		}
		public virtual object GetLifetimeService ()
		{
			Type thisType= m_oThis.GetType();
			Object[] parameters = new object[] { 
};
			Object oResult= thisType.InvokeMember("GetLifetimeService",BindingFlags.InvokeMethod , null, m_oThis, parameters);
			return (oResult);
		}
		public virtual object InitializeLifetimeService ()
		{
			Type thisType= m_oThis.GetType();
			Object[] parameters = new object[] { 
};
			Object oResult= thisType.InvokeMember("InitializeLifetimeService",BindingFlags.InvokeMethod , null, m_oThis, parameters);
			return (oResult);
		}
		public virtual System.Runtime.Remoting.ObjRef CreateObjRef (Type requestedType)
		{
			Type thisType= m_oThis.GetType();
			Object[] parameters = new object[] { requestedType};
			Object oResult= thisType.InvokeMember("CreateObjRef",BindingFlags.InvokeMethod , null, m_oThis, parameters);
			// The cast throws InvalidCastException unless the call returns an ObjRef or null.
			return ((System.Runtime.Remoting.ObjRef)(oResult));
		}
		/// <summary>
		/// Another wrapper is replaced by the handle it holds before obj is passed on.
		/// </summary>
		public virtual bool Equals (object obj)
		{
			Type thisType= m_oThis.GetType();
			Object[] parameters = new object[] { obj is AcadLineType ? ((AcadLineType)obj).MirilixInteropHandle : obj};
			// Here the handle's own Equals decides, whereas == only compares handle references.
			Object oResult= thisType.InvokeMember("Equals",BindingFlags.InvokeMethod , null, m_oThis, parameters);
			return ((bool)(oResult));
		}
		public virtual int GetHashCode ()
		{
			Type thisType= m_oThis.GetType();
			Object[] parameters = new object[] { 
};
			Object oResult= thisType.InvokeMember("GetHashCode",BindingFlags.InvokeMethod , null, m_oThis, parameters);
			return ((int)(oResult));
		}
		public virtual Type GetType ()
		{
			// m_oThis is typed object, so this line calls object.GetType on the handle, not the
			// method being declared, and never recurses.
			Type thisType= m_oThis.GetType();
			Object[] parameters = new object[] { 
};
			Object oResult= thisType.InvokeMember("GetType",BindingFlags.InvokeMethod , null, m_oThis, parameters);
			return ((Type)(oResult));
		}
	}
}
