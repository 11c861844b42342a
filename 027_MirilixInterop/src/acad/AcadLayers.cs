/*
 * Wraps a late-bound layer collection that is also an object itself: Handle, ObjectID, the XData
 * calls and the extension dictionary act on the collection, while Item, Add and enumeration reach
 * its layers as AcadLayer wrappers. Each of these members forwards by name through
 * Type.InvokeMember to m_oThis, read at call time so that MirilixInteropHandle can redirect it.
 * The Modified event is held by a provider created on first use, and == compares handles by
 * reference.
 */
namespace Mirilix.Interop.acad
{	
	using System;
  using System.Reflection;
  using System.Runtime.InteropServices;
  using System.Collections;
  
  /// <summary>
  /// Item is the default member for late-bound callers, and IAcadObjectEvents is exposed to COM
  /// clients as the event source.
  /// </summary>
  [DefaultMember("Item")]
  [Guid("B1F3FF11-C736-4C8C-A40F-5A3CA4CE7DF3")]
  [ComSourceInterfaces(typeof(IAcadObjectEvents))]
	public class AcadLayers : InteropMirilixBase,
                                 IAcadLayers
                                 ,IAcadObject
                                 , IEnumerable
                                 , IAcadObjectEvents_Event
		{
			/// <summary>
			/// Each forwarding member resolves its call against this object's runtime type; a null
			/// value throws NullReferenceException there.
			/// </summary>
			private Object m_oThis;

      /// <summary>
      /// Stays null until a handler is first added or removed.
      /// </summary>
      private IAcadObjectEvents_EventProvider m_oEventProvider = null;

      public IAcadObjectEvents_EventProvider EventProvider
      {
        get
        {
          // Built lazily with the current handle. A later change to MirilixInteropHandle leaves
          // this provider and its subscribers on the old object.
          if( null == m_oEventProvider )
            {	m_oEventProvider = new IAcadObjectEvents_EventProvider( m_oThis );	}
          return m_oEventProvider;
        }
      }
      /// <summary>
      /// Handlers are attached to the provider, so they live with it, not with this wrapper.
      /// </summary>
      public event IAcadObjectEvents_ModifiedEventHandler Modified
      {
        add		 {		this.EventProvider.Modified += value;		}
        remove {		this.EventProvider.Modified -= value;		}
      }

      /// <summary>
      /// Each cast creates a fresh wrapper; two casts of one ObjectWrapper are different instances
      /// that == still treats as equal.
      /// </summary>
      public static explicit operator AcadLayers( ObjectWrapper obj )
      { return new AcadLayers( obj.Value ); }

      /// <summary>
      /// Same-instance and null cases are settled first, then the handles are compared by
      /// reference. Example: null == null is true by the first check, and a == null is false for
      /// any non-null a.
      /// </summary>
      public static Boolean operator == ( AcadLayers a, AcadLayers b )
      {
        if( Object.ReferenceEquals( a, b ) )
          return true;
        if( ( (Object)a == null ) || ( (Object)b == null ) )
          return false;
        return a.MirilixInteropHandle == b.MirilixInteropHandle;
      }

      public static Boolean operator != ( AcadLayers a, AcadLayers b )
      { return !( a == b ); }

      /// <summary>
      /// The handle is kept for forwarding and also passed to the base; the MirilixInteropHandle
      /// setter later changes only the field.
      /// </summary>
      public AcadLayers( Object acadObjectHandle ) : base( acadObjectHandle )
      { this.m_oThis = acadObjectHandle; }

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
			/// Unboxing cast: the value must come back as a boxed Int64 or InvalidCastException is
			/// thrown.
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
			/// <summary>
			/// (bool) unboxes the result; a non-Boolean value throws InvalidCastException.
			/// </summary>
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
			/// <summary>
			/// Read afresh on each access; no count is stored here.
			/// </summary>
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
			/// Positions 1 and 2 of args are flagged by-ref in the ParameterModifier, filled by the
			/// late-bound call and copied into the out parameters afterwards; if the call writes
			/// nothing back, both stay null.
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
				// Values come from args, where InvokeMember stores by-ref results, not from the
				// locals set to null above.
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
			/// <summary>
			/// Returns a new AcadDictionary wrapper around the object the call returns.
			/// </summary>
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
			/// Index goes through unchanged as an Object; the returned object is wrapped as
			/// AcadLayer.
			/// </summary>
			public virtual AcadLayer Item( Object Index )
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
				return new AcadLayer( obj_ret );
			}
			/// <summary>
			/// Wraps the collection's own enumerator in InteropGenericEnumerator&lt;AcadLayer&gt;;
			/// a result that is not an IEnumerator throws InvalidCastException at the cast.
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
        var enumerator =  new Mirilix.Interop.acad.InteropGenericEnumerator<AcadLayer>( 
            (IEnumerator)obj_ret );

        return enumerator;
			}
			/// <summary>
			/// Only the name is forwarded; the returned layer object is wrapped in a new AcadLayer.
			/// </summary>
			public virtual AcadLayer Add( String Name )
			{
				Type i_type = m_oThis.GetType();
				Object[] args;


				args = new Object[]{ Name };

				Object obj_ret = i_type.InvokeMember(
											"Add"
											, BindingFlags.InvokeMethod
											, null, m_oThis
											,	args
											);
				return new AcadLayer( obj_ret );
			}
			/// <summary>
			/// Forwarded with no arguments, and its return value is discarded.
			/// </summary>
			public virtual void GenerateUsageData()
			{
				Type i_type = m_oThis.GetType();
				Object[] args;


				args = new Object[]{};

				Object obj_ret = i_type.InvokeMember(
											"GenerateUsageData"
											, BindingFlags.InvokeMethod
											, null, m_oThis
											,	args
											);
			}
			/// <summary>
			/// This and the object members below are forwarded to the wrapped object, so they
			/// report on it rather than on this wrapper.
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
			/// An AcadLayers argument is unwrapped to its handle first; other arguments, null
			/// included, pass through as given.
			/// </summary>
			virtual public Boolean Equals( Object obj)
			{
				Type i_type = m_oThis.GetType();
				Object[] args;


				args = new Object[]{ obj is AcadLayers ? ((AcadLayers)obj).MirilixInteropHandle : obj };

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
			/// <summary>
			/// The type comes from the wrapped object's own GetType, called by name.
			/// </summary>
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
