/*
 * Forwards every member of a material wrapper to an untyped handle: each getter, setter and method
 * looks up the handle's runtime type and calls the same-named member through Type.InvokeMember.
 * Results come back as casts, raw objects, or new AcadDatabase and AcadDictionary wrappers. The
 * handle is stored in m_oThis and read on every call, so MirilixInteropHandle can retarget the
 * whole wrapper. Modified handlers reach the handle through an event provider created on first
 * use; == rests on handle identity, Equals and GetHashCode on the handle's own answers.
 */
namespace Mirilix.Interop.acad
{
	using System;
	using System.Reflection;
	using System.Runtime.InteropServices;
	using System.Globalization;
	using System.ComponentModel;

	/// <summary>
	/// These attributes give the class a fixed GUID for COM and declare IAcadObjectEvents as its
	/// source of events.
	/// </summary>
	[System.Runtime.InteropServices.GuidAttribute("D2A70F44-4DD3-4067-A143-7A0F1C812F26"), System.Runtime.InteropServices.ComSourceInterfaces(typeof(Mirilix.Interop.acad.IAcadObjectEvents))]
	public class AcadMaterial : Mirilix.Interop.acad.InteropMirilixBase, IAcadMaterial, IAcadObject, Mirilix.Interop.acad.IAcadObjectEvents_Event
	{
		private object m_oThis;

		private Mirilix.Interop.acad.IAcadObjectEvents_EventProvider m_oEventProvider;

		public Mirilix.Interop.acad.IAcadObjectEvents_EventProvider EventProvider
		{
			get
			{
				// Built once, from whatever handle m_oThis holds at first access. Replacing
				// MirilixInteropHandle afterwards leaves an existing provider on the old handle.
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
			remove
			{
				this.EventProvider.Modified -= value;
			}
		} 

		/// <summary>
		/// Each cast makes a new AcadMaterial around obj.Value; a null obj throws
		/// NullReferenceException.
		/// </summary>
		public static explicit operator AcadMaterial(ObjectWrapper obj)
		{
			return new AcadMaterial(obj.Value);
		}

		public static bool operator == (AcadMaterial a, AcadMaterial b)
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

			// Both operands are non-null here; the handles, typed object, are compared by
			// reference, so wrappers around the same handle instance are equal even when the
			// wrappers themselves differ.
			return a.MirilixInteropHandle == b.MirilixInteropHandle;
		}

		public static bool operator != (AcadMaterial a, AcadMaterial b)
		{
			return !(a == b);
		}

		/// <summary>
		/// Keeps its own copy of the handle in m_oThis after passing it to the base constructor;
		/// the members below never read it from the base.
		/// </summary>
		public AcadMaterial (object acadObjectHandle):base(acadObjectHandle)
		{
			m_oThis= acadObjectHandle;
		}
		public virtual string Handle
		{
			get
			{
				Type thisType= m_oThis.GetType();
				// A null argument array reads the property with no arguments; the string cast lets
				// a null result through and throws only for a non-string result.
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
				// The boxed result must be exactly a long for this unboxing cast; an int would
				// throw InvalidCastException rather than widen.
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
				// A new AcadDatabase wraps the result on each read.
				return new Mirilix.Interop.acad.AcadDatabase(oResult);
			}
		}	
		public virtual bool HasExtensionDictionary
		{
			get
			{
				Type thisType= m_oThis.GetType();
				Object oResult= thisType.InvokeMember("HasExtensionDictionary",BindingFlags.GetProperty , null, m_oThis, null);
				// Unboxing to bool throws NullReferenceException if the call returns null.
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
				// Setting sends the value as a one-element argument array and ignores the call's
				// return.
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
			set
			{
				// Changing the handle redirects every later property and method call; the base
				// receives no update from this setter.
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
			// The modifier covers all three arguments and flags the two out slots as by-reference;
			// without it the filled values would not come back through the array.
			modifiers = new ParameterModifier(3);
			modifiers[1]=true;
			modifiers[2]=true;
			ParameterModifier[] parameterModifiers= new ParameterModifier[]{modifiers};
			thisType.InvokeMember("GetXData",BindingFlags.InvokeMethod , null, m_oThis, parameters,parameterModifiers,CultureInfo.CurrentCulture,null);
			XDataType = parameters[1];
			XDataValue = parameters[2];
		}
		public virtual void SetXData (object XDataType, object XDataValue)
		{
			Type thisType= m_oThis.GetType();
			Object[] parameters = new object[] { XDataType,XDataValue};
			// XDataType and XDataValue are passed by value, in that order.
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
			// Each call wraps the returned dictionary handle in a new AcadDictionary.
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
		/// Lacking override, this hides the inherited ToString, so it only runs when called through
		/// an AcadMaterial-typed reference.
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
			// Anything other than an ObjRef or null fails this cast with InvalidCastException.
			return ((System.Runtime.Remoting.ObjRef)(oResult));
		}
		/// <summary>
		/// Another wrapper is replaced by the handle it holds before obj reaches the wrapped
		/// object.
		/// </summary>
		public virtual bool Equals (object obj)
		{
			Type thisType= m_oThis.GetType();
			// The answer is the handle's own Equals, not the reference test that == uses.
			Object[] parameters = new object[] { obj is AcadMaterial ? ((AcadMaterial)obj).MirilixInteropHandle : obj};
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
			Type thisType= m_oThis.GetType();
			Object[] parameters = new object[] { 
};
			// Returns the type the handle reports for itself, so the result describes the wrapped
			// object rather than AcadMaterial.
			Object oResult= thisType.InvokeMember("GetType",BindingFlags.InvokeMethod , null, m_oThis, parameters);
			return ((Type)(oResult));
		}
	}
}
