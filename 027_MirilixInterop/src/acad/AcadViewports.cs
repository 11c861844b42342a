namespace Mirilix.Interop.acad
{
    using System;
    using System.Runtime.InteropServices;
    using System.Reflection;
    using System.Runtime.CompilerServices;

	
	/// <summary>
	///The wrapper class for the COM CoClass AcadViewports
	/// </summary>
	[System.Runtime.InteropServices.Guid("0F11EBC7-5D82-4F89-9554-2875939D147A")]
	[System.Reflection.DefaultMember("Item")]
	[System.Runtime.InteropServices.ComSourceInterfaces(typeof(Mirilix.Interop.acad.IAcadObjectEvents))]
	public class AcadViewports
		: InteropMirilixBase , Mirilix.Interop.acad.IAcadViewports , Mirilix.Interop.acad.IAcadObject , System.Collections.IEnumerable, Mirilix.Interop.acad.IAcadObjectEvents_Event 
	{
		/// <summary>
		/// Late-bound handle to the drawing's viewports collection. Every member below reaches it
		/// by name through reflection, so a member the object lacks fails only at call time.
		/// </summary>
		private object m_oThis;

		public Mirilix.Interop.acad.IAcadObjectEvents_EventProvider EventProvider
		{
			get
			{
				// Built on first use and tied to the m_oThis current at that moment. Swapping the
				// handle afterwards through MirilixInteropHandle leaves an existing provider
				// attached to the earlier object.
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

	            // Subscribing goes through EventProvider, so the first listener is what brings the
	            // provider into being.
	            this.EventProvider.Modified += value;
			}			
			
		 	remove
			{
	            // Unsubscribing goes through EventProvider too, and builds a provider if none
	            // exists yet.
	            this.EventProvider.Modified -= value;
			}
		}
		
		private IAcadObjectEvents_EventProvider m_oEventProvider ;
		
		
		/// <summary>
		/// Explicit conversion from ObjectWrapper
		/// </summary>
		public static explicit operator AcadViewports(ObjectWrapper obj)
		{
			// obj must not be null, since obj.Value is read directly. Each cast yields a distinct
			// wrapper instance, yet == treats wrappers of the same object as equal.
			return new AcadViewports(obj.Value);
		}
		
		/// <summary>
		/// Operator == 
		/// </summary>
		public static bool operator == (AcadViewports a, AcadViewports b)
		{
			// The reference test comes first. It covers the same wrapper and the case of two nulls
			// without reading any handle.
			if (object.ReferenceEquals(a, b))
			{
				return true;
			}
			
			// Exactly one operand is null here, so there is no match.
			if (object.ReferenceEquals(a, null) || object.ReferenceEquals(b, null))
			{
				return false;
			}
			
			// The handles are typed object, so == compares the wrapped objects by reference rather
			// than calling their Equals.
			return a.MirilixInteropHandle == b.MirilixInteropHandle;
		}
		
		/// <summary>
		/// Operator != 
		/// </summary>
        public static bool operator != (AcadViewports a, AcadViewports b)
		{
			// Defined via == so the pair cannot give conflicting answers.
			return !(a == b);
		}
		
		
		/// <summary>
		/// Constructor
		/// </summary>
		public AcadViewports(object acadObjectHandle)
            : base(acadObjectHandle){
			// The base is handed the same handle, but this class holds its own reference. Only
			// m_oThis is read by the members below and rewritten by the MirilixInteropHandle
			// setter.
			m_oThis = acadObjectHandle;
		}

	#region Interface IAcadViewports

		/// <summary>
		///Property Mirilix.Interop.acad.IAcadViewports.Handle
		/// </summary>
		
		
        public virtual System.String Handle
		{
			get{
				Type oType = m_oThis.GetType();
				var param = new object[]{}; 
				
				// An empty argument list is passed because the getter is not indexed.
				object oRet = oType.InvokeMember("Handle", BindingFlags.GetProperty, null, m_oThis, param);

				return (System.String)oRet;
			}
		}
		
		/// <summary>
		///Property Mirilix.Interop.acad.IAcadViewports.ObjectName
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
		///Property Mirilix.Interop.acad.IAcadViewports.ObjectID
		/// </summary>
		
		
        public virtual System.Int64 ObjectID
		{
			get{
				Type oType = m_oThis.GetType();
				var param = new object[]{}; 
				
				object oRet = oType.InvokeMember("ObjectID", BindingFlags.GetProperty, null, m_oThis, param);

				// Unboxing needs exactly a boxed Int64. A null result throws
				// NullReferenceException, and a boxed Int32 throws InvalidCastException.
				return (System.Int64)oRet;
			}
		}
		
		/// <summary>
		///Property Mirilix.Interop.acad.IAcadViewports.Application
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
		///Property Mirilix.Interop.acad.IAcadViewports.Database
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
		///Property Mirilix.Interop.acad.IAcadViewports.HasExtensionDictionary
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
		///Property Mirilix.Interop.acad.IAcadViewports.OwnerID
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
		///Property Mirilix.Interop.acad.IAcadViewports.Document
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
		///Property Mirilix.Interop.acad.IAcadViewports.Count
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
				// Redirects every later call to the new object. A provider that was already
				// created is not rebound.
				m_oThis = value;
			}
		}
		
		/// <summary>
		/// Function Mirilix.Interop.acad.IAcadViewports.GetXData
		/// </summary>
		/// <param name="AppName"></param>
		/// <param name="XDataType"></param>
		/// <param name="XDataValue"></param>
		public virtual void GetXData(System.String AppName, out System.Object XDataType, out System.Object XDataValue)
		{
			// out parameters must hold a value before they can go into aParams. These nulls stand
			// in the by-ref positions.
			XDataType = null;
			XDataValue = null;
			Type                         oType = m_oThis.GetType();
			object[]                     aParams = {AppName, XDataType, XDataValue}; 
			System.Reflection.ParameterModifier oPM         = new ParameterModifier(3);
            // Flagging positions 1 and 2 as by-ref lets the binder write the results into aParams,
            // while AppName at position 0 stays by value. Without the flags the results are not
            // copied back.
            oPM[1] = true;
            oPM[2] = true;
			System.Reflection.ParameterModifier[] aPM = {oPM};

			oType.InvokeMember("GetXData", BindingFlags.InvokeMethod, null, m_oThis, aParams,	aPM, System.Globalization.CultureInfo.CurrentCulture, null);

			// The results are taken from the array, since only the array is updated by the call.
			XDataType = aParams[1];			
			XDataValue = aParams[2];			
			return;
		}
		
		/// <summary>
		/// Function Mirilix.Interop.acad.IAcadViewports.SetXData
		/// </summary>
		/// <param name="XDataType"></param>
		/// <param name="XDataValue"></param>
		public virtual void SetXData(System.Object XDataType, System.Object XDataValue)
		{
			Type                         oType = m_oThis.GetType();
			// Both arguments travel by value, and nothing is copied back.
			object[]                     aParams = {XDataType, XDataValue}; 

			oType.InvokeMember("SetXData", BindingFlags.InvokeMethod, null, m_oThis, aParams);
			return;
		}
		
		/// <summary>
		/// Function Mirilix.Interop.acad.IAcadViewports.Delete
		/// </summary>
		public virtual void Delete()
		{
			Type                         oType = m_oThis.GetType();
			object[]                     aParams = {}; 

			oType.InvokeMember("Delete", BindingFlags.InvokeMethod, null, m_oThis, aParams);
			return;
		}
		
		/// <summary>
		/// Function Mirilix.Interop.acad.IAcadViewports.GetExtensionDictionary
		/// </summary>
		public virtual Mirilix.Interop.acad.AcadDictionary GetExtensionDictionary()
		{
			Type                         oType = m_oThis.GetType();
			object[]                     aParams = {}; 

			object oRet = oType.InvokeMember("GetExtensionDictionary", BindingFlags.InvokeMethod, null, m_oThis, aParams);

			return new AcadDictionary(oRet);
		}
		
		/// <summary>
		/// Function Mirilix.Interop.acad.IAcadViewports.Erase
		/// </summary>
		public virtual void Erase()
		{
			Type                         oType = m_oThis.GetType();
			object[]                     aParams = {}; 

			oType.InvokeMember("Erase", BindingFlags.InvokeMethod, null, m_oThis, aParams);
			return;
		}
		
		/// <summary>
		/// Function Mirilix.Interop.acad.IAcadViewports.Item
		/// </summary>
		/// <param name="Index"></param>
		public virtual Mirilix.Interop.acad.AcadViewport Item(System.Object Index)
		{
			Type                         oType = m_oThis.GetType();
			object[]                     aParams = {Index}; 

			// Index is typed object so a position or a name can be passed. How it is read is up to
			// the wrapped object.
			object oRet = oType.InvokeMember("Item", BindingFlags.InvokeMethod, null, m_oThis, aParams);

			// The result is always wrapped, so a null result gives a wrapper around null.
			return new AcadViewport(oRet);
		}
		
		#region IEnumerable Members
		
		/// <summary>
		/// Function Mirilix.Interop.acad.IAcadViewports.GetEnumerator
		/// </summary>
		public virtual System.Collections.IEnumerator GetEnumerator()
		{
			Type                         oType = m_oThis.GetType();
			object[]                     aParams = {}; 

			// The result must implement IEnumerator. Any other type throws InvalidCastException
			// here, before enumeration begins.
			object oRet = oType.InvokeMember("GetEnumerator", BindingFlags.InvokeMethod, null, m_oThis, aParams);

			// InteropGenericEnumerator hands each element out typed as AcadViewport.
			return new InteropGenericEnumerator<Mirilix.Interop.acad.AcadViewport>((System.Collections.IEnumerator)oRet);
		}
		#endregion

		/// <summary>
		/// Function Mirilix.Interop.acad.IAcadViewports.Add
		/// </summary>
		/// <param name="Name"></param>
		public virtual Mirilix.Interop.acad.AcadViewport Add(System.String Name)
		{
			Type                         oType = m_oThis.GetType();
			object[]                     aParams = {Name}; 

			object oRet = oType.InvokeMember("Add", BindingFlags.InvokeMethod, null, m_oThis, aParams);

			// A new wrapper instance is created on every call.
			return new AcadViewport(oRet);
		}
		
		/// <summary>
		/// Function Mirilix.Interop.acad.IAcadViewports.DeleteConfiguration
		/// </summary>
		/// <param name="Name"></param>
		public virtual void DeleteConfiguration(System.String Name)
		{
			Type                         oType = m_oThis.GetType();
			object[]                     aParams = {Name}; 

			// Name is passed by value, and the call returns nothing.
			oType.InvokeMember("DeleteConfiguration", BindingFlags.InvokeMethod, null, m_oThis, aParams);
			return;
		}
		
		#endregion
		#region Object Overrides

		/// <summary>
		/// Function Mirilix.Interop.acad.IAcadViewports.ToString
		/// </summary>
		/// <returns>String of the underlying object</returns>
		public virtual System.String ToString()
		{
			// default method call
			Type                         oType = m_oThis.GetType();
			// This member and the ones after it are passed by name to the wrapped object. They
			// describe that object, not this wrapper.
			object[]                     aParams = {}; 

			object oRet = oType.InvokeMember("ToString", BindingFlags.InvokeMethod, null, m_oThis, aParams);

			return (System.String)oRet;
		}
		
		/// <summary>
		/// Function Mirilix.Interop.acad.IAcadViewports.GetLifetimeService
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
		/// Function Mirilix.Interop.acad.IAcadViewports.InitializeLifetimeService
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
		/// Function Mirilix.Interop.acad.IAcadViewports.CreateObjRef
		/// </summary>
		/// <param name="requestedType">Type of object to create</param>
		/// <returns>Object reference from the underlying object</returns>
		public virtual System.Runtime.Remoting.ObjRef CreateObjRef(System.Type requestedType)
		{
			// default method call
			Type                         oType = m_oThis.GetType();
			object[]                     aParams = {requestedType}; 

			// requestedType is given to the wrapped object without change.
			object oRet = oType.InvokeMember("CreateObjRef", BindingFlags.InvokeMethod, null, m_oThis, aParams);

			return (System.Runtime.Remoting.ObjRef)oRet;
		}
		
		/// <summary>
		/// Function Mirilix.Interop.acad.IAcadViewports.Equals
		/// </summary>
		/// <param name="obj">Object to test against</param>
		/// <returns>True if same object</returns>
		public virtual System.Boolean Equals(System.Object obj)
		{
			// default method call
			Type                         oType = m_oThis.GetType();
			// Another wrapper is replaced by the handle it holds before obj is forwarded.
			object[]                     aParams = {obj is AcadViewports ? ((AcadViewports)obj).MirilixInteropHandle : obj}; 

			object oRet = oType.InvokeMember("Equals", BindingFlags.InvokeMethod, null, m_oThis, aParams);

			return (System.Boolean)oRet;
		}
		
		/// <summary>
		/// Function Mirilix.Interop.acad.IAcadViewports.GetHashCode
		/// </summary>
		/// <returns>Hash code of the underlying object</returns>
		public virtual System.Int32 GetHashCode()
		{
			// default method call
			Type                         oType = m_oThis.GetType();
			object[]                     aParams = {}; 

			object oRet = oType.InvokeMember("GetHashCode", BindingFlags.InvokeMethod, null, m_oThis, aParams);

			// The cast expects a boxed Int32, so a null result throws.
			return (System.Int32)oRet;
		}
		
		/// <summary>
		/// Function Mirilix.Interop.acad.IAcadViewports.GetType
		/// </summary>
		/// <returns>Return the underlying Type</returns>
		public virtual System.Type GetType()
		{
			// default method call
			Type                         oType = m_oThis.GetType();
			object[]                     aParams = {}; 

			// m_oThis.GetType() only provides the reflection entry point. The Type returned is the
			// one the wrapped object's GetType reports.
			object oRet = oType.InvokeMember("GetType", BindingFlags.InvokeMethod, null, m_oThis, aParams);

			return (System.Type)oRet;
		}
		
		#endregion

	}
}
