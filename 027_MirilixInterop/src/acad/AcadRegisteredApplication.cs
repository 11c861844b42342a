/*
 * Represents a registered-application object through an untyped handle, forwarding each property
 * read, the Name write and each method call to the member of the same name on the handle's runtime
 * type via Type.InvokeMember. Results are cast to the expected type, handed back raw, or wrapped
 * in new AcadDatabase and AcadDictionary objects. All members read m_oThis at call time, so a
 * handle swapped through MirilixInteropHandle takes effect for every later call. Modified handlers
 * go through a provider built on first use; == tests handle identity, while Equals and GetHashCode
 * defer to the handle.
 */
namespace Mirilix.Interop.acad
{
	using System;
	using System.Reflection;
	using System.Runtime.InteropServices;
	using System.Globalization;

	/// <summary>
	/// The attributes fix the class GUID seen by COM and name IAcadObjectEvents as the event
	/// interface it sources.
	/// </summary>
	[System.Runtime.InteropServices.GuidAttribute("11CC57D1-F68F-453C-A85E-CDD46E2CC3DF"), System.Runtime.InteropServices.ComSourceInterfaces(typeof(Mirilix.Interop.acad.IAcadObjectEvents))]
	public class AcadRegisteredApplication : Mirilix.Interop.acad.InteropMirilixBase, IAcadRegisteredApplication, IAcadObject, Mirilix.Interop.acad.IAcadObjectEvents_Event
	{
		private object m_oThis;

		/// <summary>
		/// Left null until EventProvider is first read, which adding or removing a Modified handler
		/// does.
		/// </summary>
		private Mirilix.Interop.acad.IAcadObjectEvents_EventProvider m_oEventProvider;

		public Mirilix.Interop.acad.IAcadObjectEvents_EventProvider EventProvider
		{
			get
			{
				// Made on first access from the handle current at that moment. A later
				// MirilixInteropHandle change does not rebind it.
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

		public static explicit operator AcadRegisteredApplication(ObjectWrapper obj)
		{
			// A new wrapper is created around obj.Value on every cast; a null obj throws
			// NullReferenceException.
			return new AcadRegisteredApplication(obj.Value);
		}

		public static bool operator == (AcadRegisteredApplication a, AcadRegisteredApplication b)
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

			// Reached only with two non-null wrappers; comparing the object-typed handles is a
			// reference test, so two wrappers are equal exactly when they share the handle
			// instance.
			return a.MirilixInteropHandle == b.MirilixInteropHandle;
		}

		public static bool operator != (AcadRegisteredApplication a, AcadRegisteredApplication b)
		{
			return !(a == b);
		}

		/// <summary>
		/// m_oThis keeps the handle for all members here, separately from whatever the base
		/// constructor does with it.
		/// </summary>
		public AcadRegisteredApplication (object acadObjectHandle):base(acadObjectHandle)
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
				// The boxed result has to be a long; unboxing does not widen, so a boxed int
				// throws InvalidCastException.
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
				// The result is wrapped in a new AcadDatabase on each read.
				return new Mirilix.Interop.acad.AcadDatabase(oResult);
			}
		}	
		public virtual bool HasExtensionDictionary
		{
			get
			{
				Type thisType= m_oThis.GetType();
				Object oResult= thisType.InvokeMember("HasExtensionDictionary",BindingFlags.GetProperty , null, m_oThis, null);
				// A null result makes this unboxing throw NullReferenceException.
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
				// Name is the only wrapped property this class writes; the value is sent as a
				// one-element argument array and the return is ignored.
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
				// Retargets every later forwarded call, and == comparisons, to the new handle.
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
			// Positions 1 and 2 are flagged by-reference so the late-bound call can return
			// XDataType and XDataValue through the parameters array; AppName at position 0 is
			// passed by value.
			modifiers = new ParameterModifier(3);
			modifiers[1]=true;
			modifiers[2]=true;
			ParameterModifier[] parameterModifiers= new ParameterModifier[]{modifiers};
			thisType.InvokeMember("GetXData",BindingFlags.InvokeMethod , null, m_oThis, parameters,parameterModifiers,CultureInfo.CurrentCulture,null);
			// The locals were only initial values; the call's output is in the array slots.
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
			// An empty argument array invokes the parameterless Delete on the handle.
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
		/// Declared virtual without override, this hides the inherited ToString; a call through an
		/// object-typed reference never reaches it.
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
			// The cast succeeds only for an ObjRef or null result.
			return ((System.Runtime.Remoting.ObjRef)(oResult));
		}
		/// <summary>
		/// Another wrapper is replaced by the handle it holds before obj is forwarded.
		/// </summary>
		public virtual bool Equals (object obj)
		{
			Type thisType= m_oThis.GetType();
			// A null obj, or any other non-wrapper, is passed to the handle as it is.
			Object[] parameters = new object[] { obj is AcadRegisteredApplication ? ((AcadRegisteredApplication)obj).MirilixInteropHandle : obj};
			Object oResult= thisType.InvokeMember("Equals",BindingFlags.InvokeMethod , null, m_oThis, parameters);
			return ((bool)(oResult));
		}
		public virtual int GetHashCode ()
		{
			Type thisType= m_oThis.GetType();
			Object[] parameters = new object[] { 
};
			// Taken from the handle, the same object whose Equals answers above.
			Object oResult= thisType.InvokeMember("GetHashCode",BindingFlags.InvokeMethod , null, m_oThis, parameters);
			return ((int)(oResult));
		}
		public virtual Type GetType ()
		{
			// This is object.GetType on the handle, since m_oThis is typed object, so the GetType
			// being declared does not call itself.
			Type thisType= m_oThis.GetType();
			Object[] parameters = new object[] { 
};
			Object oResult= thisType.InvokeMember("GetType",BindingFlags.InvokeMethod , null, m_oThis, parameters);
			return ((Type)(oResult));
		}
	}
}
