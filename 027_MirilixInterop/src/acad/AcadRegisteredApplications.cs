namespace Mirilix.Interop.acad
{
    using System;
    using System.Runtime.InteropServices;
    using System.Reflection;
    using System.Runtime.CompilerServices;

	
	/// <summary>
	///The wrapper class for the COM CoClass AcadRegisteredApplications
	/// </summary>
	[System.Reflection.DefaultMember("Item")]
	[System.Runtime.InteropServices.Guid("3F603B1F-39BF-4B4D-9087-A42907B79B30")]
	[System.Runtime.InteropServices.ComSourceInterfaces(typeof(Mirilix.Interop.acad.IAcadObjectEvents))]
	public class AcadRegisteredApplications
		: InteropMirilixBase , Mirilix.Interop.acad.IAcadRegisteredApplications , Mirilix.Interop.acad.IAcadObject , System.Collections.IEnumerable, Mirilix.Interop.acad.IAcadObjectEvents_Event 
	{
		/// <summary>
		/// Late-bound handle to the drawing's registered-applications collection. Every member
		/// below reaches it by name through reflection, so a member the object lacks fails only
		/// when it is called.
		/// </summary>
		private object m_oThis;

		public Mirilix.Interop.acad.IAcadObjectEvents_EventProvider EventProvider
		{
			get
			{
				// The provider is built on first use and bound to whatever m_oThis holds at that
				// moment. Replacing the handle later through MirilixInteropHandle leaves an
				// existing provider on the earlier object.
				if (m_oEventProvider == null)
	            {
		        	m_oEventProvider =
		                	new IAcadObjectEvents_EventProvider(m_oThis);
				}
				return m_oEventProvider;				
			}
		}	

		/// <summary>
		/// Make sure we are listening to COM Server
		/// </summary>
		public event Mirilix.Interop.acad.IAcadObjectEvents_ModifiedEventHandler Modified
		{
		 	add 
			{

	            // Subscribing goes through EventProvider, so the first listener is what creates
	            // the provider.
	            this.EventProvider.Modified += value;
			}			
			
		 	remove
			{
	            // Removing also goes through EventProvider, so it creates a provider if none
	            // exists yet.
	            this.EventProvider.Modified -= value;
			}
		}
		
		private IAcadObjectEvents_EventProvider m_oEventProvider ;
		
		
		/// <summary>
		/// Explicit conversion from ObjectWrapper
		/// </summary>
		public static explicit operator AcadRegisteredApplications(ObjectWrapper obj)
		{
			// obj must not be null, since obj.Value is read directly. Each cast makes a new
			// wrapper, so two casts of one object are different instances that still compare equal
			// with ==.
			return new AcadRegisteredApplications(obj.Value);
		}
		
		/// <summary>
		/// Operator == 
		/// </summary>
		public static bool operator == (AcadRegisteredApplications a, AcadRegisteredApplications b)
		{
			// The reference check comes first. It settles the same wrapper and two nulls without
			// touching any handle.
			if (object.ReferenceEquals(a, b))
			{
				return true;
			}
			
			// Exactly one side is null here, so they cannot match.
			if (object.ReferenceEquals(a, null) || object.ReferenceEquals(b, null))
			{
				return false;
			}
			
			// Both handles are typed object, so this compares the wrapped objects by reference. It
			// does not call the COM object's Equals.
			return a.MirilixInteropHandle == b.MirilixInteropHandle;
		}
		
		/// <summary>
		/// Operator != 
		/// </summary>
        public static bool operator != (AcadRegisteredApplications a, AcadRegisteredApplications b)
		{
			// Defined through == so the two operators never disagree.
			return !(a == b);
		}
		
		
		/// <summary>
		/// Constructor
		/// </summary>
		public AcadRegisteredApplications(object acadObjectHandle)
            : base(acadObjectHandle){
			// The base gets the same handle, but this class keeps its own copy. Only this copy is
			// read by the members below and changed by the MirilixInteropHandle setter.
			m_oThis = acadObjectHandle;
		}

	#region Interface IAcadRegisteredApplications

		/// <summary>
		///Property IAcadRegisteredApplications.Handle
		/// </summary>
		
		
        public virtual System.String Handle
		{
			get{
				Type oType = m_oThis.GetType();
				var param = new object[]{}; 
				
				// The argument array is empty because this getter takes no index.
				object oRet = oType.InvokeMember("Handle", BindingFlags.GetProperty, null, m_oThis, param);

				return (System.String)oRet;
			}
		}
		
		/// <summary>
		///Property IAcadRegisteredApplications.ObjectName
		/// </summary>
		
		
        public virtual System.String ObjectName
		{
			get{
				Type oType = m_oThis.GetType();
				var param = new object[]{}; 
				
				object oRet = oType.InvokeMember("ObjectName", BindingFlags.GetProperty, null, m_oThis, param);

				return (System.String)oRet;
			}
		}
		
		/// <summary>
		///Property IAcadRegisteredApplications.ObjectID
		/// </summary>
		
		
        public virtual System.Int64 ObjectID
		{
			get{
				Type oType = m_oThis.GetType();
				var param = new object[]{}; 
				
				object oRet = oType.InvokeMember("ObjectID", BindingFlags.GetProperty, null, m_oThis, param);

				// Unboxing needs an exact type match. A null result throws NullReferenceException,
				// and a boxed Int32 throws InvalidCastException.
				return (System.Int64)oRet;
			}
		}
		
		/// <summary>
		///Property IAcadRegisteredApplications.Application
		/// </summary>
		
		
        public virtual System.Object Application
		{
			get{
				Type oType = m_oThis.GetType();
				var param = new object[]{}; 
				
				object oRet = oType.InvokeMember("Application", BindingFlags.GetProperty, null, m_oThis, param);

				return oRet;
			}
		}
		
		/// <summary>
		///Property IAcadRegisteredApplications.Database
		/// </summary>
		
		
        public virtual Mirilix.Interop.acad.AcadDatabase Database
		{
			get{
				Type oType = m_oThis.GetType();
				var param = new object[]{}; 
				
				object oRet = oType.InvokeMember("Database", BindingFlags.GetProperty, null, m_oThis, param);

				// The result is wrapped with no null check.
				return new AcadDatabase(oRet);
			}
		}
		
		/// <summary>
		///Property IAcadRegisteredApplications.HasExtensionDictionary
		/// </summary>
		
		
        public virtual System.Boolean HasExtensionDictionary
		{
			get{
				Type oType = m_oThis.GetType();
				var param = new object[]{}; 
				
				object oRet = oType.InvokeMember("HasExtensionDictionary", BindingFlags.GetProperty, null, m_oThis, param);

				return (System.Boolean)oRet;
			}
		}
		
		/// <summary>
		///Property IAcadRegisteredApplications.OwnerID
		/// </summary>
		
		
        public virtual System.Int64 OwnerID
		{
			get{
				Type oType = m_oThis.GetType();
				var param = new object[]{}; 
				
				object oRet = oType.InvokeMember("OwnerID", BindingFlags.GetProperty, null, m_oThis, param);

				return (System.Int64)oRet;
			}
		}
		
		/// <summary>
		///Property IAcadRegisteredApplications.Document
		/// </summary>
		
		
        public virtual System.Object Document
		{
			get{
				Type oType = m_oThis.GetType();
				var param = new object[]{}; 
				
				object oRet = oType.InvokeMember("Document", BindingFlags.GetProperty, null, m_oThis, param);

				return oRet;
			}
		}


		/// <summary>
		///Property IAcadRegisteredApplications.Count
		/// </summary>
		
		
        public virtual System.Int32 Count
		{
			get{
				Type oType = m_oThis.GetType();
				var param = new object[]{}; 
				
				object oRet = oType.InvokeMember("Count", BindingFlags.GetProperty, null, m_oThis, param);

				return (System.Int32)oRet;
			}
		}

		/// <summary>
		///The wrapped COM object
		/// </summary>
        public virtual System.Object MirilixInteropHandle
		{
			get{
				return m_oThis;
			}
			set{
				// Every later call goes to the new handle, but an event provider already built is
				// not rebound.
				m_oThis = value;
			}
		}
		
		/// <summary>
		/// Function AcadRegisteredApplications.GetXData
		/// </summary>
		/// <param name="AppName"></param>
		/// <param name="XDataType"></param>
		/// <param name="XDataValue"></param>
		public virtual void GetXData(System.String AppName, out System.Object XDataType, out System.Object XDataValue)
		{
			// out parameters must be assigned before they can be placed in aParams. The nulls are
			// placeholders for the two by-ref slots.
			XDataType = null;
			XDataValue = null;
			Type                         oType = m_oThis.GetType();
			object[]                     aParams = {AppName, XDataType, XDataValue}; 
			System.Reflection.ParameterModifier oPM         = new ParameterModifier(3);
            // Slots 1 and 2 are flagged by-ref so the binder writes the results back into aParams.
            // Slot 0, AppName, stays by value. Without these flags the results are not copied
            // back.
            oPM[1] = true;
            oPM[2] = true;
			System.Reflection.ParameterModifier[] aPM = {oPM};

			oType.InvokeMember("GetXData", BindingFlags.InvokeMethod, null, m_oThis, aParams,	aPM, System.Globalization.CultureInfo.CurrentCulture, null);

			// The results are read from the array, not the locals, because only the array is
			// updated by the call.
			XDataType = aParams[1];			
			XDataValue = aParams[2];			
			return;
		}
		
		/// <summary>
		/// Function AcadRegisteredApplications.SetXData
		/// </summary>
		/// <param name="XDataType"></param>
		/// <param name="XDataValue"></param>
		public virtual void SetXData(System.Object XDataType, System.Object XDataValue)
		{
			Type                         oType = m_oThis.GetType();
			// Both values are passed by value, and nothing is read back.
			object[]                     aParams = {XDataType, XDataValue}; 

			oType.InvokeMember("SetXData", BindingFlags.InvokeMethod, null, m_oThis, aParams);
			return;
		}
		
		/// <summary>
		/// Function AcadRegisteredApplications.Delete
		/// </summary>
		public virtual void Delete()
		{
			Type                         oType = m_oThis.GetType();
			object[]                     aParams = {}; 

			oType.InvokeMember("Delete", BindingFlags.InvokeMethod, null, m_oThis, aParams);
			return;
		}
		
		/// <summary>
		/// Function AcadRegisteredApplications.GetExtensionDictionary
		/// </summary>
		public virtual Mirilix.Interop.acad.AcadDictionary GetExtensionDictionary()
		{
			Type                         oType = m_oThis.GetType();
			object[]                     aParams = {}; 

			object oRet = oType.InvokeMember("GetExtensionDictionary", BindingFlags.InvokeMethod, null, m_oThis, aParams);

			return new AcadDictionary(oRet);
		}
		
		/// <summary>
		/// Function AcadRegisteredApplications.Erase
		/// </summary>
		public virtual void Erase()
		{
			Type                         oType = m_oThis.GetType();
			object[]                     aParams = {}; 

			oType.InvokeMember("Erase", BindingFlags.InvokeMethod, null, m_oThis, aParams);
			return;
		}
		
		/// <summary>
		/// Function AcadRegisteredApplications.Item
		/// </summary>
		/// <param name="Index"></param>
		public virtual Mirilix.Interop.acad.AcadRegisteredApplication Item(System.Object Index)
		{
			Type                         oType = m_oThis.GetType();
			object[]                     aParams = {Index}; 

			// Index is typed object so either a position or a name can be passed. The wrapped
			// object decides how it is read.
			object oRet = oType.InvokeMember("Item", BindingFlags.InvokeMethod, null, m_oThis, aParams);

			// The result is always wrapped, so a null result gives a wrapper around null.
			return new AcadRegisteredApplication(oRet);
		}
		
		#region IEnumerable Members
		
		/// <summary>
		/// Function AcadRegisteredApplications.GetEnumerator
		/// </summary>
		public virtual System.Collections.IEnumerator GetEnumerator()
		{
			Type                         oType = m_oThis.GetType();
			object[]                     aParams = {}; 

			// The returned object must implement IEnumerator. Anything else throws
			// InvalidCastException here, before iteration starts.
			object oRet = oType.InvokeMember("GetEnumerator", BindingFlags.InvokeMethod, null, m_oThis, aParams);

			return new InteropGenericEnumerator<Mirilix.Interop.acad.AcadRegisteredApplication>((System.Collections.IEnumerator)oRet);
		}
		#endregion

		/// <summary>
		/// Function AcadRegisteredApplications.Add
		/// </summary>
		/// <param name="Name"></param>
		public virtual Mirilix.Interop.acad.AcadRegisteredApplication Add(System.String Name)
		{
			Type                         oType = m_oThis.GetType();
			object[]                     aParams = {Name}; 

			object oRet = oType.InvokeMember("Add", BindingFlags.InvokeMethod, null, m_oThis, aParams);

			// Each call returns a new wrapper instance around the returned entry.
			return new AcadRegisteredApplication(oRet);
		}
		
		#endregion
		#region Object Overrides

		/// <summary>
		/// Function ToString
		/// </summary>
		/// <returns>String of the underlying object</returns>
		public virtual System.String ToString()
		{
			// default method call
			Type                         oType = m_oThis.GetType();
			// This member and those that follow are passed by name to the wrapped object, so they
			// report on it and not on this wrapper.
			object[]                     aParams = {}; 

			object oRet = oType.InvokeMember("ToString", BindingFlags.InvokeMethod, null, m_oThis, aParams);

			return (System.String)oRet;
		}
		
		/// <summary>
		/// Function GetLifetimeService
		/// </summary>
		/// <returns>Lifetime service of the underlying object</returns>
		public virtual System.Object GetLifetimeService()
		{
			// default method call
			Type                         oType = m_oThis.GetType();
			object[]                     aParams = {}; 

			object oRet = oType.InvokeMember("GetLifetimeService", BindingFlags.InvokeMethod, null, m_oThis, aParams);

			return oRet;
		}
		
		/// <summary>
		/// Function InitializeLifetimeService
		/// </summary>
		/// <returns>Lifetime service of the underlying object</returns>
		public virtual System.Object InitializeLifetimeService()
		{
			// default method call
			Type                         oType = m_oThis.GetType();
			object[]                     aParams = {}; 

			object oRet = oType.InvokeMember("InitializeLifetimeService", BindingFlags.InvokeMethod, null, m_oThis, aParams);

			return oRet;
		}
		
		/// <summary>
		/// Function CreateObjRef
		/// </summary>
		/// <param name="requestedType">Type of object to create</param>
		/// <returns>Object reference from the underlying object</returns>
		public virtual System.Runtime.Remoting.ObjRef CreateObjRef(System.Type requestedType)
		{
			// default method call
			Type                         oType = m_oThis.GetType();
			object[]                     aParams = {requestedType}; 

			// requestedType is handed to the wrapped object as is.
			object oRet = oType.InvokeMember("CreateObjRef", BindingFlags.InvokeMethod, null, m_oThis, aParams);

			return (System.Runtime.Remoting.ObjRef)oRet;
		}
		
		/// <summary>
		/// Function Equals
		/// </summary>
		/// <param name="obj">Object to test against</param>
		/// <returns>True if same object</returns>
		public virtual System.Boolean Equals(System.Object obj)
		{
			// default method call
			Type                         oType = m_oThis.GetType();
			// Another wrapper is replaced by the handle it holds before obj is passed on.
			object[]                     aParams = {obj is AcadRegisteredApplications ? ((AcadRegisteredApplications)obj).MirilixInteropHandle : obj}; 

			object oRet = oType.InvokeMember("Equals", BindingFlags.InvokeMethod, null, m_oThis, aParams);

			return (System.Boolean)oRet;
		}
		
		/// <summary>
		/// Function GetHashCode
		/// </summary>
		/// <returns>Hash code of the underlying object</returns>
		public virtual System.Int32 GetHashCode()
		{
			// default method call
			Type                         oType = m_oThis.GetType();
			object[]                     aParams = {}; 

			object oRet = oType.InvokeMember("GetHashCode", BindingFlags.InvokeMethod, null, m_oThis, aParams);

			// The cast needs a boxed Int32, so a null result throws.
			return (System.Int32)oRet;
		}
		
		/// <summary>
		/// Function GetType
		/// </summary>
		/// <returns>Return the underlying Type</returns>
		public virtual System.Type GetType()
		{
			// default method call
			Type                         oType = m_oThis.GetType();
			object[]                     aParams = {}; 

			// m_oThis.GetType() only supplies the reflection entry point. The Type returned comes
			// from calling GetType by name on the wrapped object.
			object oRet = oType.InvokeMember("GetType", BindingFlags.InvokeMethod, null, m_oThis, aParams);

			return (System.Type)oRet;
		}
		
		#endregion

	}
}
