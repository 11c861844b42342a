/*
 * Wraps a late-bound dictionary object held as a plain Object and reaches its properties and
 * methods by name through Type.InvokeMember, so no compile-time interface of that object is
 * needed. The handle given to the constructor sits in m_oThis and is read at every call, so
 * replacing it through MirilixInteropHandle redirects all later calls. Returned objects come back
 * in new AcadObject, AcadDatabase, AcadDictionary or AcadXRecord wrappers, while Application and
 * Document stay raw. Modified is routed through an event provider built on first use.
 */
namespace Mirilix.Interop.acad
{	
	using System;
  using System.Reflection;
  using System.Runtime.InteropServices;
  using System.Collections;
  
  /// <summary>
  /// DefaultMember makes Item the member that late-bound callers reach through the type's default
  /// member, such as InvokeMember with an empty name; ComSourceInterfaces exposes IAcadObjectEvents
  /// to COM clients as the event source.
  /// </summary>
  [DefaultMember("Item")]
  [Guid("93F9C422-E004-4A54-BF80-52413AC1AE4C")]
  [ComSourceInterfaces(typeof(IAcadObjectEvents))]
	public class AcadDictionary : InteropMirilixBase,
                                 IAcadDictionary
                                 ,IAcadObject
                                 , IEnumerable
                                 , IAcadObjectEvents_Event
		{
			/// <summary>
			/// Target of every forwarded call, resolved against its runtime type; a null handle
			/// makes each forwarding member throw NullReferenceException at m_oThis.GetType().
			/// </summary>
			private Object m_oThis;

      private IAcadObjectEvents_EventProvider m_oEventProvider = null;

      /// <summary>
      /// Both accessors of Modified go through here, so the first add or remove creates the
      /// provider.
      /// </summary>
      public IAcadObjectEvents_EventProvider EventProvider
      {
        get
        {
          // The provider keeps the object it was built with. Setting MirilixInteropHandle
          // afterwards does not move it or its subscribers.
          if( null == m_oEventProvider )
            {	m_oEventProvider = new IAcadObjectEvents_EventProvider( m_oThis );	}
          return m_oEventProvider;
        }
      }
      public event IAcadObjectEvents_ModifiedEventHandler Modified
      {
        add		 {		this.EventProvider.Modified += value;		}
        remove {		this.EventProvider.Modified -= value;		}
      }

      /// <summary>
      /// Builds a fresh wrapper on each cast, so two casts of one ObjectWrapper are different
      /// instances that == still treats as equal.
      /// </summary>
      public static explicit operator AcadDictionary( ObjectWrapper obj )
      { return new AcadDictionary( obj.Value ); }

      /// <summary>
      /// MirilixInteropHandle is typed Object, so the last comparison is reference identity of the
      /// wrapped objects, not a call to their Equals. Example: new AcadDictionary(h) == new
      /// AcadDictionary(h) is true, while wrappers around two distinct handles give false.
      /// </summary>
      public static Boolean operator == ( AcadDictionary a, AcadDictionary b )
      {
        if( Object.ReferenceEquals( a, b ) )
          return true;
        // The casts to Object keep these null tests from calling this operator again and
        // recursing.
        if( ( (Object)a == null ) || ( (Object)b == null ) )
          return false;
        return a.MirilixInteropHandle == b.MirilixInteropHandle;
      }

      public static Boolean operator != ( AcadDictionary a, AcadDictionary b )
      { return !( a == b ); }

      /// <summary>
      /// The handle goes to the base class and into m_oThis; the MirilixInteropHandle setter later
      /// changes only m_oThis.
      /// </summary>
      public AcadDictionary( Object acadObjectHandle ) : base( acadObjectHandle )
      { this.m_oThis = acadObjectHandle; }

			/// <summary>
			/// Each property below is read from the wrapped object on every access; nothing is
			/// cached here.
			/// </summary>
			public virtual string Handle
			{
				get
				{
					Type type = m_oThis.GetType();

					Object obj = type.InvokeMember( "Handle"
						, BindingFlags.GetProperty, null, m_oThis, null );

					return (string)obj;
				}
			}
			public virtual string ObjectName
			{
				get
				{
					Type type = m_oThis.GetType();

					Object obj = type.InvokeMember( "ObjectName"
						, BindingFlags.GetProperty, null, m_oThis, null );

					return (string)obj;
				}
			}
			/// <summary>
			/// (Int64) is an unboxing cast: a boxed Int32 result would throw InvalidCastException
			/// rather than widen.
			/// </summary>
			public virtual Int64 ObjectID
			{
				get
				{
					Type type = m_oThis.GetType();

					Object obj = type.InvokeMember( "ObjectID"
						, BindingFlags.GetProperty, null, m_oThis, null );

					return (Int64)obj;
				}
			}
			public virtual Object Application
			{
				get
				{
					Type type = m_oThis.GetType();

					Object obj = type.InvokeMember( "Application"
						, BindingFlags.GetProperty, null, m_oThis, null );

					return (Object)obj;
				}
			}
			/// <summary>
			/// Every read creates a new AcadDatabase wrapper around whatever the call returns.
			/// </summary>
			public virtual AcadDatabase Database
			{
				get
				{
					Type type = m_oThis.GetType();

					Object obj = type.InvokeMember( "Database"
						, BindingFlags.GetProperty, null, m_oThis, null );

					return new AcadDatabase(obj);
				}
			}
			public virtual bool HasExtensionDictionary
			{
				get
				{
					Type type = m_oThis.GetType();

					Object obj = type.InvokeMember( "HasExtensionDictionary"
						, BindingFlags.GetProperty, null, m_oThis, null );

					return (bool)obj;
				}
			}
			public virtual Int64 OwnerID
			{
				get
				{
					Type type = m_oThis.GetType();

					Object obj = type.InvokeMember( "OwnerID"
						, BindingFlags.GetProperty, null, m_oThis, null );

					return (Int64)obj;
				}
			}
			public virtual Object Document
			{
				get
				{
					Type type = m_oThis.GetType();

					Object obj = type.InvokeMember( "Document"
						, BindingFlags.GetProperty, null, m_oThis, null );

					return (Object)obj;
				}
			}
			public virtual string Name
			{
				get
				{
					Type type = m_oThis.GetType();

					Object obj = type.InvokeMember( "Name"
						, BindingFlags.GetProperty, null, m_oThis, null );

					return (string)obj;
				}
				set
				{
					Type type = m_oThis.GetType();

					Object [] value_array = new Object[]{ value };

					type.InvokeMember( "Name"
									, BindingFlags.SetProperty, null, m_oThis, value_array );
				}
			}
			public virtual int Count
			{
				get
				{
					Type type = m_oThis.GetType();

					Object obj = type.InvokeMember( "Count"
						, BindingFlags.GetProperty, null, m_oThis, null );

					return (int)obj;
				}
			}
			/// <summary>
			/// Setting this redirects every later forwarded call and changes the outcome of ==.
			/// </summary>
			public virtual Object MirilixInteropHandle
			{
				get
				{
					return m_oThis;
				}
				set
				{
					m_oThis = value;
				}
			}
			/// <summary>
			/// The out values come from a by-reference late-bound call: both start as null to fill
			/// their slots in args, the ParameterModifier flags positions 1 and 2 as by-ref while
			/// AppName at 0 stays by value, and the results are read back from the array
			/// afterwards.
			/// </summary>
			public virtual void GetXData( String AppName, out Object XDataType, out Object XDataValue )
			{
				XDataType = null;
				XDataValue = null;

				Type i_type = m_oThis.GetType();
				Object[] args;
				ParameterModifier[] modifierArray;


				args = new Object[]{ AppName, XDataType, XDataValue };

				ParameterModifier modifier = new ParameterModifier( 3 );
				modifier[1] = true;
				modifier[2] = true;

				modifierArray = new ParameterModifier[]{ modifier };					


				Object an_ret = i_type.InvokeMember(
											"GetXData"
											, BindingFlags.InvokeMethod
											, null, m_oThis
											,	args, modifierArray
											, System.Globalization.CultureInfo.CurrentCulture
											, null
											);
				// Values must come from args, where InvokeMember stores by-ref results; the locals
				// still hold null.
				XDataType = args[1];
				XDataValue = args[2];
			}
			public virtual void SetXData( Object XDataType, Object XDataValue )
			{
				Type i_type = m_oThis.GetType();
				Object[] args;


				args = new Object[]{ XDataType, XDataValue };

				Object obj_ret = i_type.InvokeMember(
											"SetXData"
											, BindingFlags.InvokeMethod
											, null, m_oThis
											,	args
											);
			}
			public virtual void Delete()
			{
				Type i_type = m_oThis.GetType();
				Object[] args;


				args = new Object[]{};

				Object obj_ret = i_type.InvokeMember(
											"Delete"
											, BindingFlags.InvokeMethod
											, null, m_oThis
											,	args
											);
			}
			public virtual AcadDictionary GetExtensionDictionary()
			{
				Type i_type = m_oThis.GetType();
				Object[] args;


				args = new Object[]{};

				Object obj_ret = i_type.InvokeMember(
											"GetExtensionDictionary"
											, BindingFlags.InvokeMethod
											, null, m_oThis
											,	args
											);
				return new AcadDictionary( obj_ret );
			}
			public virtual void Erase()
			{
				Type i_type = m_oThis.GetType();
				Object[] args;


				args = new Object[]{};

				Object obj_ret = i_type.InvokeMember(
											"Erase"
											, BindingFlags.InvokeMethod
											, null, m_oThis
											,	args
											);
			}
			/// <summary>
			/// Whatever kind of object the call creates, it is wrapped as a plain AcadObject.
			/// </summary>
			public virtual AcadObject AddObject( String Keyword, String ObjectName )
			{
				Type i_type = m_oThis.GetType();
				Object[] args;


				args = new Object[]{ Keyword, ObjectName };

				Object obj_ret = i_type.InvokeMember(
											"AddObject"
											, BindingFlags.InvokeMethod
											, null, m_oThis
											,	args
											);
				return new AcadObject( obj_ret );
			}
			/// <summary>
			/// The AcadObject wrapper itself, not its handle, goes into args; Equals is the only
			/// member here that unwraps an argument.
			/// </summary>
			public virtual String GetName( AcadObject Object )
			{
				Type i_type = m_oThis.GetType();
				Object[] args;


				args = new Object[]{ Object };

				Object obj_ret = i_type.InvokeMember(
											"GetName"
											, BindingFlags.InvokeMethod
											, null, m_oThis
											,	args
											);
				return (String) obj_ret;
			}
			public virtual AcadObject GetObject( String Name )
			{
				Type i_type = m_oThis.GetType();
				Object[] args;


				args = new Object[]{ Name };

				Object obj_ret = i_type.InvokeMember(
											"GetObject"
											, BindingFlags.InvokeMethod
											, null, m_oThis
											,	args
											);
				return new AcadObject( obj_ret );
			}
			public virtual AcadObject Remove( String Name )
			{
				Type i_type = m_oThis.GetType();
				Object[] args;


				args = new Object[]{ Name };

				Object obj_ret = i_type.InvokeMember(
											"Remove"
											, BindingFlags.InvokeMethod
											, null, m_oThis
											,	args
											);
				return new AcadObject( obj_ret );
			}
			public virtual void Rename( String OldName, String NewName )
			{
				Type i_type = m_oThis.GetType();
				Object[] args;


				args = new Object[]{ OldName, NewName };

				Object obj_ret = i_type.InvokeMember(
											"Rename"
											, BindingFlags.InvokeMethod
											, null, m_oThis
											,	args
											);
			}
			public virtual void Replace( String OldName, AcadObject pObj )
			{
				Type i_type = m_oThis.GetType();
				Object[] args;


				args = new Object[]{ OldName, pObj };

				Object obj_ret = i_type.InvokeMember(
											"Replace"
											, BindingFlags.InvokeMethod
											, null, m_oThis
											,	args
											);
			}
			/// <summary>
			/// Index is forwarded unchanged as an Object; no conversion happens here.
			/// </summary>
			public virtual AcadObject Item( Object Index )
			{
				Type i_type = m_oThis.GetType();
				Object[] args;


				args = new Object[]{ Index };

				Object obj_ret = i_type.InvokeMember(
											"Item"
											, BindingFlags.InvokeMethod
											, null, m_oThis
											,	args
											);
				return new AcadObject( obj_ret );
			}
			/// <summary>
			/// The wrapped object's own enumerator is fetched by name and handed to
			/// InteropGenericEnumerator&lt;AcadObject&gt;; the cast throws InvalidCastException if
			/// the call returns anything that is not an IEnumerator.
			/// </summary>
			public virtual IEnumerator GetEnumerator()
			{
				Type i_type = m_oThis.GetType();
				Object[] args;
				Object obj_ret;

				args = new Object[]{};

        obj_ret = i_type.InvokeMember(
					  "GetEnumerator"
					  , BindingFlags.InvokeMethod
					  , null, m_oThis
					  ,	args
					  );
        var enumerator =  new Mirilix.Interop.acad.InteropGenericEnumerator<AcadObject>( 
            (IEnumerator)obj_ret );

        return enumerator;
			}
			public virtual AcadXRecord AddXRecord( String Keyword )
			{
				Type i_type = m_oThis.GetType();
				Object[] args;


				args = new Object[]{ Keyword };

				Object obj_ret = i_type.InvokeMember(
											"AddXRecord"
											, BindingFlags.InvokeMethod
											, null, m_oThis
											,	args
											);
				return new AcadXRecord( obj_ret );
			}
			/// <summary>
			/// ToString and the object members after it are also forwarded by name, so each answers
			/// for the wrapped object rather than for this wrapper.
			/// </summary>
			virtual public String ToString()
			{
				Type i_type = m_oThis.GetType();
				Object[] args;


				args = new Object[]{};

				Object obj_ret = i_type.InvokeMember(
											"ToString"
											, BindingFlags.InvokeMethod
											, null, m_oThis
											,	args
											);
				return (String) obj_ret;
			}
			virtual public Object GetLifetimeService()
			{
				Type i_type = m_oThis.GetType();
				Object[] args;


				args = new Object[]{};

				Object obj_ret = i_type.InvokeMember(
											"GetLifetimeService"
											, BindingFlags.InvokeMethod
											, null, m_oThis
											,	args
											);
				return ( obj_ret );
			}
			virtual public Object InitializeLifetimeService()
			{
				Type i_type = m_oThis.GetType();
				Object[] args;


				args = new Object[]{};

				Object obj_ret = i_type.InvokeMember(
											"InitializeLifetimeService"
											, BindingFlags.InvokeMethod
											, null, m_oThis
											,	args
											);
				return ( obj_ret );
			}
			virtual public System.Runtime.Remoting.ObjRef CreateObjRef( System.Type requestedType)
			{
				Type i_type = m_oThis.GetType();
				Object[] args;


				args = new Object[]{ requestedType };

				Object obj_ret = i_type.InvokeMember(
											"CreateObjRef"
											, BindingFlags.InvokeMethod
											, null, m_oThis
											,	args
											);
				return (System.Runtime.Remoting.ObjRef) obj_ret;
			}
			/// <summary>
			/// An AcadDictionary argument is swapped for its handle before forwarding, so comparing
			/// two wrappers compares their wrapped objects; any other argument, null included,
			/// passes through as given.
			/// </summary>
			virtual public Boolean Equals( Object obj)
			{
				Type i_type = m_oThis.GetType();
				Object[] args;


				args = new Object[]{ obj is AcadDictionary ? ((AcadDictionary)obj).MirilixInteropHandle : obj };

				Object obj_ret = i_type.InvokeMember(
											"Equals"
											, BindingFlags.InvokeMethod
											, null, m_oThis
											,	args
											);
				return (Boolean) obj_ret;
			}
			virtual public int GetHashCode()
			{
				Type i_type = m_oThis.GetType();
				Object[] args;


				args = new Object[]{};

				Object obj_ret = i_type.InvokeMember(
											"GetHashCode"
											, BindingFlags.InvokeMethod
											, null, m_oThis
											,	args
											);
				return (int) obj_ret;
			}
			virtual public System.Type GetType()
			{
				Type i_type = m_oThis.GetType();
				Object[] args;


				args = new Object[]{};

				Object obj_ret = i_type.InvokeMember(
											"GetType"
											, BindingFlags.InvokeMethod
											, null, m_oThis
											,	args
											);
				return (System.Type) obj_ret;
			}
		}
}
