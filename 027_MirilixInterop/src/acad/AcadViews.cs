namespace Mirilix.Interop.acad
{
    using System;
    using System.Runtime.InteropServices;
    using System.Reflection;
    using System.Runtime.CompilerServices;

	
	/// <summary>
	///The wrapper class for the COM CoClass AcadViews
	/// </summary>
	[System.Runtime.InteropServices.Guid("998E1D3B-E905-462B-96E6-5419C3C940F2")]
	[System.Reflection.DefaultMember("Item")]
	[System.Runtime.InteropServices.ComSourceInterfaces(typeof(Mirilix.Interop.acad.IAcadObjectEvents))]
	public class AcadViews
		: InteropMirilixBase , Mirilix.Interop.acad.IAcadViews , Mirilix.Interop.acad.IAcadObject , System.Collections.IEnumerable, Mirilix.Interop.acad.IAcadObjectEvents_Event 
	{
		/// <summary>
		/// Late-bound handle to the drawing's named-views collection. Every member below reaches it
		/// by name through reflection, so a member the object lacks fails only when it is called.
		/// </summary>
		private object m_oThis;

		public Mirilix.Interop.acad.IAcadObjectEvents_EventProvider EventProvider
		{
			get
			{
				// The provider is built on first use and bound to the m_oThis of that moment. A
				// handle replaced later through MirilixInteropHandle does not move an existing
				// provider.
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

	            // Adding a listener goes through EventProvider, so the first subscriber creates
	            // the provider.
	            this.EventProvider.Modified += value;
			}			
			
		 	remove
			{
	            // Removing a listener also goes through EventProvider and creates a provider if
	            // there was none.
	            this.EventProvider.Modified -= value;
			}
		}
		
		private IAcadObjectEvents_EventProvider m_oEventProvider ;
		
		
		/// <summary>
		/// Explicit conversion from ObjectWrapper
		/// </summary>
		public static explicit operator AcadViews(ObjectWrapper obj)
		{
			// obj must not be null, since obj.Value is read directly. Every cast produces a fresh
			// wrapper, and == still treats two wrappers of one object as equal.
			return new AcadViews(obj.Value);
		}
		
		/// <summary>
		/// Operator == 
		/// </summary>
		public static bool operator == (AcadViews a, AcadViews b)
		{
			// Same wrapper or two nulls are settled here, before any handle is read.
			if (object.ReferenceEquals(a, b))
			{
				return true;
			}
			
			// Only one side is null at this point, so the result is false.
			if (object.ReferenceEquals(a, null) || object.ReferenceEquals(b, null))
			{
				return false;
			}
			
			// The handles are typed object, so this is reference identity of the wrapped objects.
			// No Equals call is made on them.
			return a.MirilixInteropHandle == b.MirilixInteropHandle;
		}
		
		/// <summary>
		/// Operator != 
		/// </summary>
        public static bool operator != (AcadViews a, AcadViews b)
		{
			// Written in terms of == so both operators always agree.
			return !(a == b);
		}
		
		
		/// <summary>
		/// Constructor
		/// </summary>
		public AcadViews(object acadObjectHandle)
            : base(acadObjectHandle){
			// The base receives the same handle, and this class stores its own reference as well.
			// Only m_oThis is used by the members below and changed by the MirilixInteropHandle
			// setter.
			m_oThis = acadObjectHandle;
		}

	#region Interface IAcadViews

		/// <summary>
		///Property Mirilix.Interop.acad.IAcadViews.Handle
		/// </summary>
		
		
        public virtual System.String Handle
		{
			get{
				Type oType = m_oThis.GetType();
				var param = new object[]{}; 
				
				// No arguments are passed because the property takes no index.
				object oRet = oType.InvokeMember("Handle", BindingFlags.GetProperty, null, m_oThis, param);

				return (System.String)oRet;
			}
		}
		
		/// <summary>
		///Property Mirilix.Interop.acad.IAcadViews.ObjectName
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
		///Property Mirilix.Interop.acad.IAcadViews.ObjectID
		/// </summary>
		
		
        public virtual System.Int64 ObjectID
		{
			get{
				Type oType = m_oThis.GetType();
				var param = new object[]{}; 
				
				object oRet = oType.InvokeMember("ObjectID", BindingFlags.GetProperty, null, m_oThis, param);

				// Unboxing requires a boxed Int64. A null result throws NullReferenceException,
				// and an Int32 throws InvalidCastException.
				return (System.Int64)oRet;
			}
		}
		
		/// <summary>
		///Property Mirilix.Interop.acad.IAcadViews.Application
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
		///Property Mirilix.Interop.acad.IAcadViews.Database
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
		///Property Mirilix.Interop.acad.IAcadViews.HasExtensionDictionary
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
		///Property Mirilix.Interop.acad.IAcadViews.OwnerID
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
		///Property Mirilix.Interop.acad.IAcadViews.Document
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
		///Property Mirilix.Interop.acad.IAcadViews.Count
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
				// Later calls go to the new handle. An event provider that already exists keeps
				// the old one.
				m_oThis = value;
			}
		}
		
		/// <summary>
		/// Function Mirilix.Interop.acad.IAcadViews.GetXData
		/// </summary>
		/// <param name="AppName"></param>
		/// <param name="XDataType"></param>
		/// <param name="XDataValue"></param>
		public virtual void GetXData(System.String AppName, out System.Object XDataType, out System.Object XDataValue)
		{
			// The out parameters need a value before they can be copied into aParams. These nulls
			// only fill the by-ref slots.
			XDataType = null;
			XDataValue = null;
			Type                         oType = m_oThis.GetType();
			object[]                     aParams = {AppName, XDataType, XDataValue}; 
			System.Reflection.ParameterModifier oPM         = new ParameterModifier(3);
            // Positions 1 and 2 are marked by-ref so the binder copies the results back into
            // aParams, while AppName at position 0 stays by value. Unmarked, the results are not
            // copied back.
            oPM[1] = true;
            oPM[2] = true;
			System.Reflection.ParameterModifier[] aPM = {oPM};

			oType.InvokeMember("GetXData", BindingFlags.InvokeMethod, null, m_oThis, aParams,	aPM, System.Globalization.CultureInfo.CurrentCulture, null);

			// The results come from the array, because the locals are not touched by the call.
			XDataType = aParams[1];			
			XDataValue = aParams[2];			
			return;
		}
		
		/// <summary>
		/// Function Mirilix.Interop.acad.IAcadViews.SetXData
		/// </summary>
		/// <param name="XDataType"></param>
		/// <param name="XDataValue"></param>
		public virtual void SetXData(System.Object XDataType, System.Object XDataValue)
		{
			Type                         oType = m_oThis.GetType();
			// Both arguments go by value, and nothing is read back.
			object[]                     aParams = {XDataType, XDataValue}; 

			oType.InvokeMember("SetXData", BindingFlags.InvokeMethod, null, m_oThis, aParams);
			return;
		}
		
		/// <summary>
		/// Function Mirilix.Interop.acad.IAcadViews.Delete
		/// </summary>
		public virtual void Delete()
		{
			Type                         oType = m_oThis.GetType();
			object[]                     aParams = {}; 

			oType.InvokeMember("Delete", BindingFlags.InvokeMethod, null, m_oThis, aParams);
			return;
		}
		
		/// <summary>
		/// Function Mirilix.Interop.acad.IAcadViews.GetExtensionDictionary
		/// </summary>
		public virtual Mirilix.Interop.acad.AcadDictionary GetExtensionDictionary()
		{
			Type                         oType = m_oThis.GetType();
			object[]                     aParams = {}; 

			object oRet = oType.InvokeMember("GetExtensionDictionary", BindingFlags.InvokeMethod, null, m_oThis, aParams);

			return new AcadDictionary(oRet);
		}
		
		/// <summary>
		/// Function Mirilix.Interop.acad.IAcadViews.Erase
		/// </summary>
		public virtual void Erase()
		{
			Type                         oType = m_oThis.GetType();
			object[]                     aParams = {}; 

			oType.InvokeMember("Erase", BindingFlags.InvokeMethod, null, m_oThis, aParams);
			return;
		}
		
		/// <summary>
		/// Function Mirilix.Interop.acad.IAcadViews.Item
		/// </summary>
		/// <param name="Index"></param>
		public virtual Mirilix.Interop.acad.AcadView Item(System.Object Index)
		{
			Type                         oType = m_oThis.GetType();
			object[]                     aParams = {Index}; 

			// Index is typed object so a position or a name can be given. Its meaning is left to
			// the wrapped object.
			object oRet = oType.InvokeMember("Item", BindingFlags.InvokeMethod, null, m_oThis, aParams);

			// The result is wrapped unconditionally, so a null result still yields a wrapper.
			return new AcadView(oRet);
		}
		
		#region IEnumerable Members
		
		/// <summary>
		/// Function Mirilix.Interop.acad.IAcadViews.GetEnumerator
		/// </summary>
		public virtual System.Collections.IEnumerator GetEnumerator()
		{
			Type                         oType = m_oThis.GetType();
			object[]                     aParams = {}; 

			// The returned object must be an IEnumerator. Otherwise InvalidCastException is thrown
			// here, not during the loop.
			object oRet = oType.InvokeMember("GetEnumerator", BindingFlags.InvokeMethod, null, m_oThis, aParams);

			// Each element comes out of InteropGenericEnumerator typed as AcadView.
			return new InteropGenericEnumerator<Mirilix.Interop.acad.AcadView>((System.Collections.IEnumerator)oRet);
		}
		#endregion

		/// <summary>
		/// Function Mirilix.Interop.acad.IAcadViews.Add
		/// </summary>
		/// <param name="Name"></param>
		public virtual Mirilix.Interop.acad.AcadView Add(System.String Name)
		{
			Type                         oType = m_oThis.GetType();
			object[]                     aParams = {Name}; 

			object oRet = oType.InvokeMember("Add", BindingFlags.InvokeMethod, null, m_oThis, aParams);

			// A new wrapper instance is made on every call.
			return new AcadView(oRet);
		}
		
		#endregion
		#region Object Overrides

		/// <summary>
		/// Function Mirilix.Interop.acad.IAcadViews.ToString
		/// </summary>
		/// <returns>String of the underlying object</returns>
		public virtual System.String ToString()
		{
			// default method call
			Type                         oType = m_oThis.GetType();
			// From here on the object members are forwarded by name to the wrapped object. The
			// answers describe it, not this wrapper.
			object[]                     aParams = {}; 

			object oRet = oType.InvokeMember("ToString", BindingFlags.InvokeMethod, null, m_oThis, aParams);

			return (System.String)oRet;
		}
		
		/// <summary>
		/// Function Mirilix.Interop.acad.IAcadViews.GetLifetimeService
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
		/// Function Mirilix.Interop.acad.IAcadViews.InitializeLifetimeService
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
		/// Function Mirilix.Interop.acad.IAcadViews.CreateObjRef
		/// </summary>
		/// <param name="requestedType">Type of object to create</param>
		/// <returns>Object reference from the underlying object</returns>
		public virtual System.Runtime.Remoting.ObjRef CreateObjRef(System.Type requestedType)
		{
			// default method call
			Type                         oType = m_oThis.GetType();
			object[]                     aParams = {requestedType}; 

			// requestedType reaches the wrapped object unchanged.
			object oRet = oType.InvokeMember("CreateObjRef", BindingFlags.InvokeMethod, null, m_oThis, aParams);

			return (System.Runtime.Remoting.ObjRef)oRet;
		}
		
		/// <summary>
		/// Function Mirilix.Interop.acad.IAcadViews.Equals
		/// </summary>
		/// <param name="obj">Object to test against</param>
		/// <returns>True if same object</returns>
		public virtual System.Boolean Equals(System.Object obj)
		{
			// default method call
			Type                         oType = m_oThis.GetType();
			// Another wrapper is replaced by the handle it holds before obj is forwarded.
			object[]                     aParams = {obj is AcadViews ? ((AcadViews)obj).MirilixInteropHandle : obj}; 

			object oRet = oType.InvokeMember("Equals", BindingFlags.InvokeMethod, null, m_oThis, aParams);

			return (System.Boolean)oRet;
		}
		
		/// <summary>
		/// Function Mirilix.Interop.acad.IAcadViews.GetHashCode
		/// </summary>
		/// <returns>Hash code of the underlying object</returns>
		public virtual System.Int32 GetHashCode()
		{
			// default method call
			Type                         oType = m_oThis.GetType();
			object[]                     aParams = {}; 

			object oRet = oType.InvokeMember("GetHashCode", BindingFlags.InvokeMethod, null, m_oThis, aParams);

			// The cast requires a boxed Int32, so a null result throws.
			return (System.Int32)oRet;
		}
		
		/// <summary>
		/// Function Mirilix.Interop.acad.IAcadViews.GetType
		/// </summary>
		/// <returns>Return the underlying Type</returns>
		public virtual System.Type GetType()
		{
			// default method call
			Type                         oType = m_oThis.GetType();
			object[]                     aParams = {}; 

			// m_oThis.GetType() is only the route into reflection. The Type returned is what the
			// wrapped object's own GetType gives back.
			object oRet = oType.InvokeMember("GetType", BindingFlags.InvokeMethod, null, m_oThis, aParams);

			return (System.Type)oRet;
		}
		
		#endregion

	}
}
