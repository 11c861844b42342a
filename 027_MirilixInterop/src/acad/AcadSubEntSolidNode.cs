/*
 * Wraps one late-bound object and forwards each property read, property write and method call to
 * it by name through Type.InvokeMember on that object's runtime type. That object is held in
 * m_oThis, which every member reads, so replacing it through MirilixInteropHandle redirects all
 * later calls. Results are cast or unboxed to the declared return type, and results that are
 * themselves objects are wrapped in new wrapper instances. Equality between wrappers depends on
 * the handle they hold, not on the wrapper instances.
 */
using System;
using Mirilix.Interop;

namespace Mirilix.Interop.acad
{
   [ System.Runtime.InteropServices.GuidAttribute( "8283F310-73EC-41EF-9C09-9E448ECF471D" ) ]
        public class AcadSubEntSolidNode : InteropMirilixBase,IAcadSubEntSolidNode,IAcadSubEntity
  {
     /// <summary>
     /// Target of every forwarded call; set by the constructor and replaceable through the
     /// MirilixInteropHandle setter, and a null here makes every member throw
     /// NullReferenceException at the GetType call.
     /// </summary>
     private object  m_oThis;
     /// <summary>
     /// Builds a new wrapper around whatever obj.Value holds; a null obj throws
     /// NullReferenceException instead of yielding null.
     /// </summary>
     public static explicit operator AcadSubEntSolidNode ( ObjectWrapper obj )
     {
       return new AcadSubEntSolidNode( obj.Value );
     }
     /// <summary>
     /// Two nulls, or the same instance twice, are equal through the reference check; one null
     /// against a non-null is unequal; otherwise the held handles decide.
     /// </summary>
     public static bool operator == ( AcadSubEntSolidNode a, AcadSubEntSolidNode b )
     {
       if ( System.Object.ReferenceEquals( a, b ) )
       {
         return true;
       }
           // The casts to object keep these null tests from recursing into this operator.
           if ( ( ( object )a == null ) || ( ( object )b == null ) )
       {
         return false;
       }
       // Both operands are typed object, so this is reference equality of the handles: two
       // wrappers around the same object compare equal, while wrappers around distinct but
       // equivalent objects do not.
       return a.MirilixInteropHandle  == b.MirilixInteropHandle;
     }
     public static bool operator != ( AcadSubEntSolidNode a, AcadSubEntSolidNode b )
     {
       return !(a==b)  ;
     }
     /// <summary>
     /// The same handle goes to the base constructor and into m_oThis.
     /// </summary>
     public AcadSubEntSolidNode ( object  acadObjectHandle )
     : 
          base( acadObjectHandle )
     {
       m_oThis  = acadObjectHandle;
        }
     #region Properties
     /// <returns>Returns String</returns>
     public virtual  string  ObjectName
     {
      get
      {
        System.Type type = m_oThis.GetType();
        // The member is found by name only when the getter runs, so a missing member or a wrong
        // result type fails at run time, not at compile time.
        object arg0  = type.InvokeMember( "ObjectName", System.Reflection.BindingFlags.GetProperty, null, m_oThis,  null );
        return    ( string  )arg0 ;
                }
        }
        #endregion
     #region Properties
     /// <returns>Returns AcadAcCmColor</returns>
     public virtual  AcadAcCmColor  color
     {
      get
      {
        System.Type type = m_oThis.GetType();
        object arg0  = type.InvokeMember( "color", System.Reflection.BindingFlags.GetProperty, null, m_oThis,  null );
        // Each read builds a fresh AcadAcCmColor around the returned object, so two reads give two
        // distinct wrapper instances.
        return   new AcadAcCmColor ( arg0 )  ;
                }
            set
      {
        System.Type type = m_oThis.GetType();
        // The wrapper is unwrapped to its handle before it is passed on; assigning a null color
        // throws NullReferenceException here.
        type.InvokeMember( "color", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]{value.MirilixInteropHandle}  );
      }
      }
        #endregion
     #region Properties
     /// <returns>Returns String</returns>
     public virtual  string  Layer
     {
      get
      {
        System.Type type = m_oThis.GetType();
        object arg0  = type.InvokeMember( "Layer", System.Reflection.BindingFlags.GetProperty, null, m_oThis,  null );
        return    ( string  )arg0 ;
                }
        }
        #endregion
     #region Properties
     /// <returns>Returns String</returns>
     public virtual  string  Linetype
     {
      get
      {
        System.Type type = m_oThis.GetType();
        object arg0  = type.InvokeMember( "Linetype", System.Reflection.BindingFlags.GetProperty, null, m_oThis,  null );
        return    ( string  )arg0 ;
                }
        }
        #endregion
     #region Properties
     /// <returns>Returns Double</returns>
     public virtual  double  LinetypeScale
     {
      get
      {
        System.Type type = m_oThis.GetType();
        object arg0  = type.InvokeMember( "LinetypeScale", System.Reflection.BindingFlags.GetProperty, null, m_oThis,  null );
        // This is an unboxing: it succeeds only if the returned object is a boxed double, and a
        // null result throws NullReferenceException.
        return    ( double  )arg0 ;
                }
        }
        #endregion
     #region Properties
     /// <returns>Returns String</returns>
     public virtual  string  PlotStyleName
     {
      get
      {
        System.Type type = m_oThis.GetType();
        object arg0  = type.InvokeMember( "PlotStyleName", System.Reflection.BindingFlags.GetProperty, null, m_oThis,  null );
        return    ( string  )arg0 ;
                }
        }
        #endregion
     #region Properties
     /// <returns>Returns ACAD_LWEIGHT</returns>
     public virtual  ACAD_LWEIGHT  Lineweight
     {
      get
      {
        System.Type type = m_oThis.GetType();
        object arg0  = type.InvokeMember( "Lineweight", System.Reflection.BindingFlags.GetProperty, null, m_oThis,  null );
        // The returned object is unboxed straight into the enum, with no range check, so any value
        // the target returns is passed through.
        return ( ACAD_LWEIGHT ) arg0 ;
                }
        }
        #endregion
     #region Properties
     /// <returns>Returns AcadHyperlinks</returns>
     public virtual  AcadHyperlinks  Hyperlinks
     {
      get
      {
        System.Type type = m_oThis.GetType();
        object arg0  = type.InvokeMember( "Hyperlinks", System.Reflection.BindingFlags.GetProperty, null, m_oThis,  null );
        // As with color, each read returns a new wrapper around the returned object.
        return   new AcadHyperlinks ( arg0 )  ;
                }
        }
        #endregion
     #region MirilixInteropHandle Incoming Logic

     public virtual object MirilixInteropHandle
     {
	  get { return m_oThis; }
	  // Replacing the handle retargets every later property and method call; the equality
	  // operators also compare the new value.
	  set { m_oThis = value;  }
     }
     #endregion
     #region Methods
     /// <returns>Returns void</returns>
     public virtual  void  OnModified(  )
     {
      System.Type type = m_oThis.GetType();
      // An empty argument array makes InvokeMember look for a parameterless overload.
      object[] args = new object[]{};
      type.InvokeMember( "OnModified", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args );
          
     }
     #endregion
     #region Methods
     /// <returns>Returns String</returns>
     public virtual  string  ToString(  )
     {
      System.Type type = m_oThis.GetType();
      object[] args = new object[]{};
      // Calls ToString on the wrapped object, so the text comes from that object; a null result is
      // returned as null.
      object arg0  = type.InvokeMember( "ToString", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args );
      return    ( string  )arg0 ;
        }
     #endregion
     #region Methods
     /// <returns>Returns Object</returns>
     public virtual  object  GetLifetimeService(  )
     {
      System.Type type = m_oThis.GetType();
      object[] args = new object[]{};
      object arg0  = type.InvokeMember( "GetLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args );
      return   arg0 ;
        }
     #endregion
     #region Methods
     /// <returns>Returns Object</returns>
     public virtual  object  InitializeLifetimeService(  )
     {
      System.Type type = m_oThis.GetType();
      object[] args = new object[]{};
      object arg0  = type.InvokeMember( "InitializeLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args );
      return   arg0 ;
        }
     #endregion
     #region Methods
     /// <returns>Returns ObjRef</returns>
     public virtual  System.Runtime.Remoting.ObjRef  CreateObjRef( System.Type requestedType  )
     {
      System.Type type = m_oThis.GetType();
      // requestedType is passed unchanged and the result must be an ObjRef, or the cast throws
      // InvalidCastException.
      object[] args = new object[]{requestedType};
      object arg0  = type.InvokeMember( "CreateObjRef", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args );
      return ( System.Runtime.Remoting.ObjRef ) arg0 ;
        }
     #endregion
     #region Methods
     /// <returns>Returns Boolean</returns>
     public virtual  bool  Equals( object  obj  )
     {
      System.Type type = m_oThis.GetType();
      // A wrapper argument is swapped for its handle so the target compares handles with handles;
      // any other value, including null, is passed as is.
      object[] args = new object[]{obj is AcadSubEntSolidNode ? ((AcadSubEntSolidNode)obj).MirilixInteropHandle : obj};
      object arg0  = type.InvokeMember( "Equals", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args );
      // Unboxing the result throws if the target returns anything other than a boolean.
      return    ( bool  )arg0 ;
        }
     #endregion
     #region Methods
     /// <returns>Returns Int32</returns>
     public virtual  int  GetHashCode(  )
     {
      System.Type type = m_oThis.GetType();
      object[] args = new object[]{};
      object arg0  = type.InvokeMember( "GetHashCode", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args );
      // The hash comes from the wrapped object, so two wrappers around the same handle give the
      // same value.
      return    ( int  )arg0 ;
        }
     #endregion
     #region Methods
      /// <returns>Returns Type</returns>
      public virtual  System.Type  GetType(  )
      {
      // m_oThis is typed object, so this calls System.Object.GetType, and the declared GetType
      // below then forwards a by-name GetType call to the wrapped object.
      System.Type type = m_oThis.GetType();
      object[] args = new object[]{};
      object arg0  = type.InvokeMember( "GetType", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args );
         return ( System.Type )( arg0 );
         }
         #endregion
        }// class
}// Mirilix.Interop.acad
