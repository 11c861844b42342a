/*
 * Wraps a late-bound hyperlink collection, forwarding Count, Application, Item, Add and the object
 * members by name through Type.InvokeMember to the handle in m_oThis. Items come back as new
 * AcadHyperlink wrappers, enumeration wraps the collection's own enumerator, and == compares
 * handles by reference. It has no event provider and indexes by int.
 */
namespace Mirilix.Interop.acad
{
	using System;
  using System.Reflection;
  using System.Runtime.InteropServices;
  using System.Collections;

  
  /// <summary>
  /// Item is the default member for late-bound callers.
  /// </summary>
  [Guid("61C3D6C7-2377-44AA-8BEE-679F5F33B43E")]
  [DefaultMember("Item")]
	public class AcadHyperlinks : InteropMirilixBase,
                                 IAcadHyperlinks
                                 , IEnumerable
		{
			/// <summary>
			/// Target of every forwarded call; a null handle makes each one throw
			/// NullReferenceException.
			/// </summary>
			private Object m_oThis;

      public static explicit operator AcadHyperlinks( ObjectWrapper obj )
      { return new AcadHyperlinks( obj.Value ); }

      /// <summary>
      /// Null tests go through Object casts so they do not recurse into this operator; the last
      /// line is reference identity of the handles.
      /// </summary>
      public static Boolean operator == ( AcadHyperlinks a, AcadHyperlinks b )
      {
        if( Object.ReferenceEquals( a, b ) )
          return true;
        if( ( (Object)a == null ) || ( (Object)b == null ) )
          return false;
        return a.MirilixInteropHandle == b.MirilixInteropHandle;
      }

      public static Boolean operator != ( AcadHyperlinks a, AcadHyperlinks b )
      { return !( a == b ); }

      public AcadHyperlinks( Object acadObjectHandle ) : base( acadObjectHandle )
      { this.m_oThis = acadObjectHandle; }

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
			/// Setting this redirects all later forwarded calls and changes what == compares.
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
			/// The int is boxed into args and forwarded as is; no range check is done here.
			/// </summary>
			public virtual AcadHyperlink Item( int Index )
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
				return new AcadHyperlink( obj_ret );
			}
			/// <summary>
			/// The cast throws InvalidCastException if the late-bound call returns something other
			/// than an IEnumerator.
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
        var enumerator =  new InteropGenericEnumerator<AcadHyperlink>( 
            (IEnumerator)obj_ret );

        return enumerator;
			}
			/// <summary>
			/// Description and NamedLocation are typed Object and forwarded as given, in the order
			/// Name, Description, NamedLocation; the result is wrapped in a new AcadHyperlink.
			/// </summary>
			public virtual AcadHyperlink Add( String Name, Object Description, Object NamedLocation )
			{
				Type i_type = m_oThis.GetType();
				Object[] args;

				args = new Object[]{ Name, Description, NamedLocation };

				Object obj_ret = i_type.InvokeMember(
											"Add"
											, BindingFlags.InvokeMethod
											, null, m_oThis
											,	args
											);
				return new AcadHyperlink( obj_ret );
			}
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
			/// An AcadHyperlinks argument is unwrapped to its handle before the wrapped object's
			/// Equals is called.
			/// </summary>
			virtual public Boolean Equals( Object obj)
			{
				Type i_type = m_oThis.GetType();
				Object[] args;


				args = new Object[]{ obj is AcadHyperlinks ? ((AcadHyperlinks)obj).MirilixInteropHandle : obj };

				Object obj_ret = i_type.InvokeMember(
											"Equals"
											, BindingFlags.InvokeMethod
											, null, m_oThis
											,	args
											);
				return (Boolean) obj_ret;
			}
			/// <summary>
			/// The hash code comes from the wrapped object, not from this wrapper.
			/// </summary>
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
