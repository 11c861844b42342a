/*
 * Wraps one late-bound drawing object (held in m_oThis) and exposes its properties and methods as
 * typed .NET members by forwarding each one by name through Type.InvokeMember on the held object's
 * runtime type. Reads cast or wrap the returned value, and writes pass arguments in the positional
 * order the target expects. Properties that yield other drawing objects (Database, TrueColor,
 * Hyperlinks, the extension dictionary) come back in a new wrapper on every call, while points,
 * copies and array results stay raw objects. Events are not handled here but are passed on to a
 * lazily created IAcadObjectEvents_EventProvider bound to the same held object. Equality between
 * wrappers is decided by reference identity of the held handles.
 */
using System;
using System.Reflection;
using System.Globalization;
using System.Runtime.InteropServices;

namespace Mirilix.Interop.acad
{
   /// <summary>
   /// Exposes this class's events to COM clients through IAcadObjectEvents and gives the class a
   /// fixed COM class identity through the Guid attribute.
   /// </summary>
   [ComSourceInterfaces(typeof(IAcadObjectEvents))]
   [Guid("37EFB168-E408-4A83-AF0C-5ABC92D358D4")]
   public class AcadCircle  : InteropMirilixBase,
        IAcadCircle, IAcadEntity, IAcadObject, IAcadObjectEvents_Event 
   {
      /// <summary>
      /// The target of every forwarded call, set by the constructor and replaceable through
      /// MirilixInteropHandle. Each member calls GetType on it first, so while it is null every
      /// property and method throws NullReferenceException before anything is forwarded.
      /// </summary>
      private object m_oThis;
      private IAcadObjectEvents_EventProvider m_oEventProvider;// Object used to by event handler attach/detach to implement "event"
      

      #region Event accessor

      /// <summary>
      /// Public so callers can subscribe to the provider directly; the Modified event below reaches
      /// the same instance through this getter.
      /// </summary>
      public IAcadObjectEvents_EventProvider EventProvider
      {
         get
         {
            // The provider is created on first use and bound to the object held at that moment.
            // Replacing MirilixInteropHandle afterwards does not rebind it.
            if (m_oEventProvider == null)
            {
               m_oEventProvider = new IAcadObjectEvents_EventProvider(m_oThis);
            }
            return m_oEventProvider;
         }
      }
      /// <summary>
      /// Declared with new, so it hides a Modified member of the base type. Handlers are stored on
      /// the provider, not on this wrapper, and the first add is what creates the provider.
      /// </summary>
      public new event IAcadObjectEvents_ModifiedEventHandler Modified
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

      #endregion

     /// <summary>
     /// Builds a new wrapper around obj.Value with no type check, so a non-circle handle only fails
     /// later, when a forwarded member is missing. A null obj throws NullReferenceException here.
     /// </summary>
     public static explicit operator Mirilix.Interop.acad.AcadCircle (ObjectWrapper obj)
      {
        return new AcadCircle (obj.Value);
      }

      /// <summary>
      /// Two wrappers are equal when they hold the same handle instance. For example, new
      /// AcadCircle(h) == new AcadCircle(h) gives true through the last line, null == null gives
      /// true through ReferenceEquals, and a wrapper compared with null gives false.
      /// </summary>
      public static bool operator == (AcadCircle a, AcadCircle b) 
      {
            if (Object.ReferenceEquals(a, b))
                return true;
            // The casts to object make these null tests plain reference comparisons; comparing a
            // == null directly would call this operator again and recurse.
            if (((object)a == null) || ((object)b == null))
                return false;
            // MirilixInteropHandle is typed object, so this == is reference equality: two handles
            // that are separate but equal in value compare unequal.
            return a.MirilixInteropHandle==b.MirilixInteropHandle;
      }

      /// <summary>
      /// Defined as the exact negation of ==, so it follows the same null and handle-identity
      /// rules.
      /// </summary>
      public static bool operator != (AcadCircle a, AcadCircle b)
      {
         return !(a==b);
      }

      #region Automation model constructor

      /// <summary>
      /// The handle goes both to the base constructor and into m_oThis, and all forwarding here
      /// uses m_oThis. No null check is made, so a null handle is accepted and only fails on first
      /// member access.
      /// </summary>
      public AcadCircle (object acadObjectHandle) : base(acadObjectHandle)
      {
         this.m_oThis = acadObjectHandle ;
      }

      #endregion



     #region IAcadCircle Members

      /// <summary>
      /// Typical read-only forwarder: it looks up the held object's runtime type, asks InvokeMember
      /// for the named property with no arguments and the default binder, and casts the result. Any
      /// failure inside the target surfaces as an exception from InvokeMember, not as a return
      /// value.
      /// </summary>
      public virtual System.String Handle 
      { 
         get 
         {  
             Type type = m_oThis.GetType();
             
             
             object retVal=type.InvokeMember ("Handle",
                     BindingFlags.GetProperty,
                     null,
                     m_oThis,
                     null
                     );
             // A reference cast: a null result passes through as null, and a result of any other
             // type throws InvalidCastException.
             return (System.String) retVal ;
         }
        
      }
     
     
      public virtual System.String ObjectName 
      { 
         get 
         {  
             Type type = m_oThis.GetType();
             
             
             object retVal=type.InvokeMember ("ObjectName",
                     BindingFlags.GetProperty,
                     null,
                     m_oThis,
                     null
                     );
             return (System.String) retVal ;
         }
        
      }
     
     
      /// <summary>
      /// The cast below unboxes, so it succeeds only if the target hands back a boxed Int64; a
      /// boxed Int32 holding the same number would throw InvalidCastException.
      /// </summary>
      public virtual System.Int64 ObjectID 
      { 
         get 
         {  
             Type type = m_oThis.GetType();
             
             
             object retVal=type.InvokeMember ("ObjectID",
                     BindingFlags.GetProperty,
                     null,
                     m_oThis,
                     null
                     );
             return (System.Int64) retVal ;
         }
        
      }
     
     
      public virtual object Application 
      { 
         get 
         {  
             Type type = m_oThis.GetType();
             
             
             object retVal=type.InvokeMember ("Application",
                     BindingFlags.GetProperty,
                     null,
                     m_oThis,
                     null
                     );
             return (object) retVal ;
         }
        
      }
     
     
      /// <summary>
      /// Each read builds a fresh AcadDatabase, so two reads give distinct wrapper objects even
      /// when the underlying database is the same.
      /// </summary>
      public virtual Mirilix.Interop.acad.AcadDatabase Database 
      { 
         get 
         {  
             Type type = m_oThis.GetType();
             
             
             object retVal=type.InvokeMember ("Database",
                     BindingFlags.GetProperty,
                     null,
                     m_oThis,
                     null
                     );
             // A null result is still wrapped, giving a wrapper whose members throw on use rather
             // than a null return here.
             return (Mirilix.Interop.acad.AcadDatabase) new AcadDatabase(retVal) ;
         }
        
      }
     
     
      public virtual System.Boolean HasExtensionDictionary 
      { 
         get 
         {  
             Type type = m_oThis.GetType();
             
             
             object retVal=type.InvokeMember ("HasExtensionDictionary",
                     BindingFlags.GetProperty,
                     null,
                     m_oThis,
                     null
                     );
             return (System.Boolean) retVal ;
         }
        
      }
     
     
      public virtual System.Int64 OwnerID 
      { 
         get 
         {  
             Type type = m_oThis.GetType();
             
             
             object retVal=type.InvokeMember ("OwnerID",
                     BindingFlags.GetProperty,
                     null,
                     m_oThis,
                     null
                     );
             return (System.Int64) retVal ;
         }
        
      }
     
     
      public virtual object Document 
      { 
         get 
         {  
             Type type = m_oThis.GetType();
             
             
             object retVal=type.InvokeMember ("Document",
                     BindingFlags.GetProperty,
                     null,
                     m_oThis,
                     null
                     );
             return (object) retVal ;
         }
        
      }
     
     
      /// <summary>
      /// Reads wrap the returned color in a new AcadAcCmColor, and writes unwrap the given wrapper
      /// back to its handle. A color read here can therefore be assigned straight back, or to
      /// another entity, with no conversion.
      /// </summary>
      public virtual Mirilix.Interop.acad.AcadAcCmColor TrueColor 
      { 
         get 
         {  
             Type type = m_oThis.GetType();
             
             
             object retVal=type.InvokeMember ("TrueColor",
                     BindingFlags.GetProperty,
                     null,
                     m_oThis,
                     null
                     );
             return (Mirilix.Interop.acad.AcadAcCmColor) new AcadAcCmColor(retVal) ;
         }
        
         set
         {
            Type type = m_oThis.GetType();
             // value.MirilixInteropHandle is dereferenced before the call, so assigning null
             // throws NullReferenceException and the target is never reached.
             type.InvokeMember( "TrueColor",
                        BindingFlags.SetProperty,
                        null,
                        m_oThis,
                        new object[]{value.MirilixInteropHandle});
         }
      }
    

     
      public virtual System.String Layer 
      { 
         get 
         {  
             Type type = m_oThis.GetType();
             
             
             object retVal=type.InvokeMember ("Layer",
                     BindingFlags.GetProperty,
                     null,
                     m_oThis,
                     null
                     );
             return (System.String) retVal ;
         }
        
         // Typical setter: the value is boxed into a one-element argument array and applied with
         // SetProperty, and nothing is cached locally, so the next read always asks the target
         // again.
         set
         {
            Type type = m_oThis.GetType();
             type.InvokeMember( "Layer",
                        BindingFlags.SetProperty,
                        null,
                        m_oThis,
                        new object[]{value});
         }
      }
    

     
      public virtual System.String Linetype 
      { 
         get 
         {  
             Type type = m_oThis.GetType();
             
             
             object retVal=type.InvokeMember ("Linetype",
                     BindingFlags.GetProperty,
                     null,
                     m_oThis,
                     null
                     );
             return (System.String) retVal ;
         }
        
         set
         {
            Type type = m_oThis.GetType();
             type.InvokeMember( "Linetype",
                        BindingFlags.SetProperty,
                        null,
                        m_oThis,
                        new object[]{value});
         }
      }
    

     
      /// <summary>
      /// Double reads unbox, so the target must return a boxed double; any other numeric type
      /// throws InvalidCastException.
      /// </summary>
      public virtual System.Double LinetypeScale 
      { 
         get 
         {  
             Type type = m_oThis.GetType();
             
             
             object retVal=type.InvokeMember ("LinetypeScale",
                     BindingFlags.GetProperty,
                     null,
                     m_oThis,
                     null
                     );
             return (System.Double) retVal ;
         }
        
         set
         {
            Type type = m_oThis.GetType();
             type.InvokeMember( "LinetypeScale",
                        BindingFlags.SetProperty,
                        null,
                        m_oThis,
                        new object[]{value});
         }
      }
    

     
      public virtual System.Boolean Visible 
      { 
         get 
         {  
             Type type = m_oThis.GetType();
             
             
             object retVal=type.InvokeMember ("Visible",
                     BindingFlags.GetProperty,
                     null,
                     m_oThis,
                     null
                     );
             return (System.Boolean) retVal ;
         }
        
         set
         {
            Type type = m_oThis.GetType();
             type.InvokeMember( "Visible",
                        BindingFlags.SetProperty,
                        null,
                        m_oThis,
                        new object[]{value});
         }
      }
    

     
      public virtual System.String PlotStyleName 
      { 
         get 
         {  
             Type type = m_oThis.GetType();
             
             
             object retVal=type.InvokeMember ("PlotStyleName",
                     BindingFlags.GetProperty,
                     null,
                     m_oThis,
                     null
                     );
             return (System.String) retVal ;
         }
        
         set
         {
            Type type = m_oThis.GetType();
             type.InvokeMember( "PlotStyleName",
                        BindingFlags.SetProperty,
                        null,
                        m_oThis,
                        new object[]{value});
         }
      }
    

     
      /// <summary>
      /// The enum cast unboxes, which works only for a boxed ACAD_LWEIGHT or a value boxed as its
      /// exact underlying integral type.
      /// </summary>
      public virtual Mirilix.Interop.acad.ACAD_LWEIGHT Lineweight 
      { 
         get 
         {  
             Type type = m_oThis.GetType();
             
             
             object retVal=type.InvokeMember ("Lineweight",
                     BindingFlags.GetProperty,
                     null,
                     m_oThis,
                     null
                     );
             return (Mirilix.Interop.acad.ACAD_LWEIGHT) retVal ;
         }
        
         set
         {
            Type type = m_oThis.GetType();
             type.InvokeMember( "Lineweight",
                        BindingFlags.SetProperty,
                        null,
                        m_oThis,
                        new object[]{value});
         }
      }
    

     
      /// <summary>
      /// Transparency travels as a string in both directions, with no parsing or validation here.
      /// </summary>
      public virtual System.String EntityTransparency 
      { 
         get 
         {  
             Type type = m_oThis.GetType();
             
             
             object retVal=type.InvokeMember ("EntityTransparency",
                     BindingFlags.GetProperty,
                     null,
                     m_oThis,
                     null
                     );
             return (System.String) retVal ;
         }
        
         set
         {
            Type type = m_oThis.GetType();
             type.InvokeMember( "EntityTransparency",
                        BindingFlags.SetProperty,
                        null,
                        m_oThis,
                        new object[]{value});
         }
      }
    

     
      /// <summary>
      /// Like Database, this returns a new AcadHyperlinks wrapper on every read.
      /// </summary>
      public virtual Mirilix.Interop.acad.AcadHyperlinks Hyperlinks 
      { 
         get 
         {  
             Type type = m_oThis.GetType();
             
             
             object retVal=type.InvokeMember ("Hyperlinks",
                     BindingFlags.GetProperty,
                     null,
                     m_oThis,
                     null
                     );
             return (Mirilix.Interop.acad.AcadHyperlinks) new AcadHyperlinks(retVal) ;
         }
        
      }
     
     
      public virtual System.String Material 
      { 
         get 
         {  
             Type type = m_oThis.GetType();
             
             
             object retVal=type.InvokeMember ("Material",
                     BindingFlags.GetProperty,
                     null,
                     m_oThis,
                     null
                     );
             return (System.String) retVal ;
         }
        
         set
         {
            Type type = m_oThis.GetType();
             type.InvokeMember( "Material",
                        BindingFlags.SetProperty,
                        null,
                        m_oThis,
                        new object[]{value});
         }
      }
    

     
      public virtual System.String EntityName 
      { 
         get 
         {  
             Type type = m_oThis.GetType();
             
             
             object retVal=type.InvokeMember ("EntityName",
                     BindingFlags.GetProperty,
                     null,
                     m_oThis,
                     null
                     );
             return (System.String) retVal ;
         }
        
      }
     
     
      /// <summary>
      /// Unboxed as Int32, so the target must return exactly a boxed int.
      /// </summary>
      public virtual System.Int32 EntityType 
      { 
         get 
         {  
             Type type = m_oThis.GetType();
             
             
             object retVal=type.InvokeMember ("EntityType",
                     BindingFlags.GetProperty,
                     null,
                     m_oThis,
                     null
                     );
             return (System.Int32) retVal ;
         }
        
      }
     
     
      /// <summary>
      /// The member name is looked up exactly as written here, in lower case, and is kept apart
      /// from TrueColor, which is a separate property with its own wrapper type.
      /// </summary>
      public virtual Mirilix.Interop.acad.ACAD_COLOR color 
      { 
         get 
         {  
             Type type = m_oThis.GetType();
             
             
             object retVal=type.InvokeMember ("color",
                     BindingFlags.GetProperty,
                     null,
                     m_oThis,
                     null
                     );
             return (Mirilix.Interop.acad.ACAD_COLOR) retVal ;
         }
        
         set
         {
            Type type = m_oThis.GetType();
             type.InvokeMember( "color",
                        BindingFlags.SetProperty,
                        null,
                        m_oThis,
                        new object[]{value});
         }
      }
    

     
      /// <summary>
      /// Points pass through untouched as object in both directions; whatever shape the target uses
      /// for a point is neither checked nor converted here.
      /// </summary>
      public virtual object Center 
      { 
         get 
         {  
             Type type = m_oThis.GetType();
             
             
             object retVal=type.InvokeMember ("Center",
                     BindingFlags.GetProperty,
                     null,
                     m_oThis,
                     null
                     );
             return (object) retVal ;
         }
        
         set
         {
            Type type = m_oThis.GetType();
             type.InvokeMember( "Center",
                        BindingFlags.SetProperty,
                        null,
                        m_oThis,
                        new object[]{value});
         }
      }
    

     
      /// <summary>
      /// Radius, Diameter, Circumference and Area are each forwarded on their own. Any link between
      /// them, such as a new radius changing the area, comes only from the target, and no value is
      /// computed here.
      /// </summary>
      public virtual System.Double Radius 
      { 
         get 
         {  
             Type type = m_oThis.GetType();
             
             
             object retVal=type.InvokeMember ("Radius",
                     BindingFlags.GetProperty,
                     null,
                     m_oThis,
                     null
                     );
             return (System.Double) retVal ;
         }
        
         set
         {
            Type type = m_oThis.GetType();
             type.InvokeMember( "Radius",
                        BindingFlags.SetProperty,
                        null,
                        m_oThis,
                        new object[]{value});
         }
      }
    

     
      /// <summary>
      /// The setter sends the value as given, and the target decides how the new diameter affects
      /// the other measurements.
      /// </summary>
      public virtual System.Double Diameter 
      { 
         get 
         {  
             Type type = m_oThis.GetType();
             
             
             object retVal=type.InvokeMember ("Diameter",
                     BindingFlags.GetProperty,
                     null,
                     m_oThis,
                     null
                     );
             return (System.Double) retVal ;
         }
        
         set
         {
            Type type = m_oThis.GetType();
             type.InvokeMember( "Diameter",
                        BindingFlags.SetProperty,
                        null,
                        m_oThis,
                        new object[]{value});
         }
      }
    

     
      public virtual System.Double Circumference 
      { 
         get 
         {  
             Type type = m_oThis.GetType();
             
             
             object retVal=type.InvokeMember ("Circumference",
                     BindingFlags.GetProperty,
                     null,
                     m_oThis,
                     null
                     );
             return (System.Double) retVal ;
         }
        
         set
         {
            Type type = m_oThis.GetType();
             type.InvokeMember( "Circumference",
                        BindingFlags.SetProperty,
                        null,
                        m_oThis,
                        new object[]{value});
         }
      }
    

     
      /// <summary>
      /// Area has a setter too; the value goes straight to the target's Area property like any
      /// other write.
      /// </summary>
      public virtual System.Double Area 
      { 
         get 
         {  
             Type type = m_oThis.GetType();
             
             
             object retVal=type.InvokeMember ("Area",
                     BindingFlags.GetProperty,
                     null,
                     m_oThis,
                     null
                     );
             return (System.Double) retVal ;
         }
        
         set
         {
            Type type = m_oThis.GetType();
             type.InvokeMember( "Area",
                        BindingFlags.SetProperty,
                        null,
                        m_oThis,
                        new object[]{value});
         }
      }
    

     
      /// <summary>
      /// Forwarded as a raw object, like Center.
      /// </summary>
      public virtual object Normal 
      { 
         get 
         {  
             Type type = m_oThis.GetType();
             
             
             object retVal=type.InvokeMember ("Normal",
                     BindingFlags.GetProperty,
                     null,
                     m_oThis,
                     null
                     );
             return (object) retVal ;
         }
        
         set
         {
            Type type = m_oThis.GetType();
             type.InvokeMember( "Normal",
                        BindingFlags.SetProperty,
                        null,
                        m_oThis,
                        new object[]{value});
         }
      }
    

     
      /// <summary>
      /// Thickness follows the same double read and write pattern as Radius.
      /// </summary>
      public virtual System.Double Thickness 
      { 
         get 
         {  
             Type type = m_oThis.GetType();
             
             
             object retVal=type.InvokeMember ("Thickness",
                     BindingFlags.GetProperty,
                     null,
                     m_oThis,
                     null
                     );
             return (System.Double) retVal ;
         }
        
         set
         {
            Type type = m_oThis.GetType();
             type.InvokeMember( "Thickness",
                        BindingFlags.SetProperty,
                        null,
                        m_oThis,
                        new object[]{value});
         }
      }
    
  
        
        
      /// <summary>
      /// Assigning a new handle retargets every later forwarded call and changes how == and !=
      /// judge this wrapper. The event provider, if already made, keeps its old binding.
      /// </summary>
      public virtual object MirilixInteropHandle {

        get {return m_oThis;}
        set{m_oThis = value;}
     
      }
      /// <summary>
      /// Typical method forwarder: arguments are boxed into an array in the target's positional
      /// order and called with InvokeMethod. The result is returned raw and is not wrapped.
      /// </summary>
      public virtual object Offset ( System.Double Distance )
      {
             Type classType = m_oThis.GetType();


             object[] args = new object[1];
                    args[0] = Distance ;

             object result = classType.InvokeMember("Offset",
                 BindingFlags.InvokeMethod,
                 null,
                 m_oThis,
                 args);
          
              return (object) result ;
     
       }
      
      /// <summary>
      /// Both out values are returned by reference from the target, and setting up that by-ref
      /// passing is why this method uses the longer InvokeMember overload.
      /// </summary>
      public virtual void  GetXData ( System.String AppName , out object XDataType , out object XDataValue )
      {
             Type classType = m_oThis.GetType();


              // The out parameters must be assigned before they can be read into the argument
              // array; null is the placeholder the target overwrites.
              XDataType = null; XDataValue = null;
              object[] args = new object[] {AppName , XDataType , XDataValue};
              // The modifier has one slot per argument, three here. Positions 1 and 2 are marked
              // by reference so the late-bound call writes its outputs back into args, and
              // position 0, the application name, stays by value.
              ParameterModifier parameterModifier = new ParameterModifier(3);
              parameterModifier[1] = true;
	          parameterModifier[2] = true;
              
	          ParameterModifier[] parameterModifiers = new ParameterModifier[]{parameterModifier};

             // CultureInfo.CurrentCulture is the culture given to the binder, and the final null
             // means no named parameters, so binding stays positional.
             classType.InvokeMember("GetXData",
                 BindingFlags.InvokeMethod,
                 null,
                 m_oThis,
                 args,
                 parameterModifiers,
		         CultureInfo.CurrentCulture,
		         null);
          
              // The outputs are read back from the same array that was passed in; reading
              // XDataType or XDataValue without this copy would still give the null placeholders.
              XDataType = args[1];
              XDataValue = args[2];
 
       }
      
      /// <summary>
      /// Both arguments are passed by value with no modifiers, so nothing written by the target is
      /// copied back.
      /// </summary>
      public virtual void  SetXData ( object XDataType , object XDataValue )
      {
             Type classType = m_oThis.GetType();


             object[] args = new object[2];
                    args[0] = XDataType ;
                    args[1] = XDataValue ;

             classType.InvokeMember("SetXData",
                 BindingFlags.InvokeMethod,
                 null,
                 m_oThis,
                 args);
          
       }
      
      /// <summary>
      /// An empty argument array means a call with no parameters. Delete and Erase are forwarded
      /// separately, and any difference between them lies in the target.
      /// </summary>
      public virtual void  Delete (  )
      {
             Type classType = m_oThis.GetType();


             object[] args = new object[0];
                    

             classType.InvokeMember("Delete",
                 BindingFlags.InvokeMethod,
                 null,
                 m_oThis,
                 args);
          
       }
      
      /// <summary>
      /// The returned dictionary is wrapped in a new AcadDictionary on every call.
      /// </summary>
      public virtual Mirilix.Interop.acad.AcadDictionary  GetExtensionDictionary (  )
      {
             Type classType = m_oThis.GetType();


             object[] args = new object[0];
                    

             object result = classType.InvokeMember("GetExtensionDictionary",
                 BindingFlags.InvokeMethod,
                 null,
                 m_oThis,
                 args);
          
              return (Mirilix.Interop.acad.AcadDictionary) new AcadDictionary(result) ;
     
       }
      
      /// <summary>
      /// Same zero-argument forwarding as Delete.
      /// </summary>
      public virtual void  Erase (  )
      {
             Type classType = m_oThis.GetType();


             object[] args = new object[0];
                    

             classType.InvokeMember("Erase",
                 BindingFlags.InvokeMethod,
                 null,
                 m_oThis,
                 args);
          
       }
      
      /// <summary>
      /// Arguments go in the target's order: count, angle, then center point. The center point is
      /// passed raw, and the result is whatever the target returns, unwrapped.
      /// </summary>
      public virtual object  ArrayPolar ( System.Int32 NumberOfObjects , System.Double AngleToFill , object CenterPoint )
      {
             Type classType = m_oThis.GetType();


             object[] args = new object[3];
                    args[0] = NumberOfObjects ;
                    args[1] = AngleToFill ;
                    args[2] = CenterPoint ;

             object result = classType.InvokeMember("ArrayPolar",
                 BindingFlags.InvokeMethod,
                 null,
                 m_oThis,
                 args);
          
              return (object) result ;
     
       }
      
      /// <summary>
      /// Six arguments are boxed by position. For example, ArrayRectangular(2, 3, 1, 10.0, 5.0,
      /// 0.0) sends args as [2, 3, 1, 10.0, 5.0, 0.0], so swapping the row and column distances
      /// here would silently swap them on the target.
      /// </summary>
      public virtual object  ArrayRectangular ( System.Int32 NumberOfRows , System.Int32 NumberOfColumns , System.Int32 NumberOfLevels , System.Double DistBetweenRows , System.Double DistBetweenCols , System.Double DistBetweenLevels )
      {
             Type classType = m_oThis.GetType();


             object[] args = new object[6];
                    args[0] = NumberOfRows ;
                    args[1] = NumberOfColumns ;
                    args[2] = NumberOfLevels ;
                    args[3] = DistBetweenRows ;
                    args[4] = DistBetweenCols ;
                    args[5] = DistBetweenLevels ;

             object result = classType.InvokeMember("ArrayRectangular",
                 BindingFlags.InvokeMethod,
                 null,
                 m_oThis,
                 args);
          
              return (object) result ;
     
       }
      
      /// <summary>
      /// The flag is boxed as a bool and forwarded. No highlight state is kept on the wrapper.
      /// </summary>
      public virtual void  Highlight ( System.Boolean HighlightFlag )
      {
             Type classType = m_oThis.GetType();


             object[] args = new object[1];
                    args[0] = HighlightFlag ;

             classType.InvokeMember("Highlight",
                 BindingFlags.InvokeMethod,
                 null,
                 m_oThis,
                 args);
          
       }
      
      /// <summary>
      /// The copy comes back as a raw object and, unlike Database, is not wrapped in an AcadCircle.
      /// </summary>
      public virtual object  Copy (  )
      {
             Type classType = m_oThis.GetType();


             object[] args = new object[0];
                    

             object result = classType.InvokeMember("Copy",
                 BindingFlags.InvokeMethod,
                 null,
                 m_oThis,
                 args);
          
              return (object) result ;
     
       }
      
      /// <summary>
      /// Both points are passed through unchanged, source first and destination second.
      /// </summary>
      public virtual void  Move ( object FromPoint , object ToPoint )
      {
             Type classType = m_oThis.GetType();


             object[] args = new object[2];
                    args[0] = FromPoint ;
                    args[1] = ToPoint ;

             classType.InvokeMember("Move",
                 BindingFlags.InvokeMethod,
                 null,
                 m_oThis,
                 args);
          
       }
      
      /// <summary>
      /// The angle is forwarded as given; no unit conversion is done here.
      /// </summary>
      public virtual void  Rotate ( object BasePoint , System.Double RotationAngle )
      {
             Type classType = m_oThis.GetType();


             object[] args = new object[2];
                    args[0] = BasePoint ;
                    args[1] = RotationAngle ;

             classType.InvokeMember("Rotate",
                 BindingFlags.InvokeMethod,
                 null,
                 m_oThis,
                 args);
          
       }
      
      /// <summary>
      /// The two points come before the angle, matching the target's parameter order.
      /// </summary>
      public virtual void  Rotate3D ( object Point1 , object Point2 , System.Double RotationAngle )
      {
             Type classType = m_oThis.GetType();


             object[] args = new object[3];
                    args[0] = Point1 ;
                    args[1] = Point2 ;
                    args[2] = RotationAngle ;

             classType.InvokeMember("Rotate3D",
                 BindingFlags.InvokeMethod,
                 null,
                 m_oThis,
                 args);
          
       }
      
      /// <summary>
      /// The result is returned raw, with no wrapper around it.
      /// </summary>
      public virtual object  Mirror ( object Point1 , object Point2 )
      {
             Type classType = m_oThis.GetType();


             object[] args = new object[2];
                    args[0] = Point1 ;
                    args[1] = Point2 ;

             object result = classType.InvokeMember("Mirror",
                 BindingFlags.InvokeMethod,
                 null,
                 m_oThis,
                 args);
          
              return (object) result ;
     
       }
      
      /// <summary>
      /// The third point keeps its lower-case parameter name, but only its position in args matters
      /// to the call.
      /// </summary>
      public virtual object  Mirror3D ( object Point1 , object Point2 , object point3 )
      {
             Type classType = m_oThis.GetType();


             object[] args = new object[3];
                    args[0] = Point1 ;
                    args[1] = Point2 ;
                    args[2] = point3 ;

             object result = classType.InvokeMember("Mirror3D",
                 BindingFlags.InvokeMethod,
                 null,
                 m_oThis,
                 args);
          
              return (object) result ;
     
       }
      
      /// <summary>
      /// The base point comes before the factor, and both are forwarded unchanged.
      /// </summary>
      public virtual void  ScaleEntity ( object BasePoint , System.Double ScaleFactor )
      {
             Type classType = m_oThis.GetType();


             object[] args = new object[2];
                    args[0] = BasePoint ;
                    args[1] = ScaleFactor ;

             classType.InvokeMember("ScaleEntity",
                 BindingFlags.InvokeMethod,
                 null,
                 m_oThis,
                 args);
          
       }
      
      /// <summary>
      /// The matrix object is passed through as given, with no shape check.
      /// </summary>
      public virtual void  TransformBy ( object TransformationMatrix )
      {
             Type classType = m_oThis.GetType();


             object[] args = new object[1];
                    args[0] = TransformationMatrix ;

             classType.InvokeMember("TransformBy",
                 BindingFlags.InvokeMethod,
                 null,
                 m_oThis,
                 args);
          
       }
      
      /// <summary>
      /// A zero-argument forwarder. Nothing on the wrapper is refreshed, because it keeps no cached
      /// state.
      /// </summary>
      public virtual void  Update (  )
      {
             Type classType = m_oThis.GetType();


             object[] args = new object[0];
                    

             classType.InvokeMember("Update",
                 BindingFlags.InvokeMethod,
                 null,
                 m_oThis,
                 args);
          
       }
      
      /// <summary>
      /// Follows the same by-reference pattern as GetXData, but both arguments are outputs, so both
      /// modifier slots are marked.
      /// </summary>
      public virtual void  GetBoundingBox ( out object MinPoint , out object MaxPoint )
      {
             Type classType = m_oThis.GetType();


              // The placeholders fill the argument array and are replaced by the target's results.
              MinPoint = null; MaxPoint = null;
              object[] args = new object[] {MinPoint , MaxPoint};
              // The modifier size, two, must match args.Length for it to describe this call.
              ParameterModifier parameterModifier = new ParameterModifier(2);
              parameterModifier[0] = true;
	          parameterModifier[1] = true;
              
	          ParameterModifier[] parameterModifiers = new ParameterModifier[]{parameterModifier};

             classType.InvokeMember("GetBoundingBox",
                 BindingFlags.InvokeMethod,
                 null,
                 m_oThis,
                 args,
                 parameterModifiers,
		         CultureInfo.CurrentCulture,
		         null);
          
              // The outputs come from the array after the call, in the order minimum point then
              // maximum point.
              MinPoint = args[0];
              MaxPoint = args[1];
 
       }
      
      /// <summary>
      /// The other entity is passed as a raw object, and the extend option is passed as a boxed
      /// enum value.
      /// </summary>
      public virtual object  IntersectWith ( object IntersectObject , Mirilix.Interop.acad. AcExtendOption option )
      {
             Type classType = m_oThis.GetType();


             object[] args = new object[2];
                    args[0] = IntersectObject ;
                    args[1] = option ;

             object result = classType.InvokeMember("IntersectWith",
                 BindingFlags.InvokeMethod,
                 null,
                 m_oThis,
                 args);
          
              return (object) result ;
     
       }
      #endregion
      #region IAcadObject Explicit methods
      
      /// <summary>
      /// Declared virtual without override, so it hides Object.ToString. A call through an
      /// object-typed reference, as in string formatting, runs Object.ToString and not this
      /// forwarder.
      /// </summary>
      public virtual System.String ToString (  )
      {
             Type classType = m_oThis.GetType();


             object[] args = new object[0];
                    

             object result = classType.InvokeMember("ToString",
                 BindingFlags.InvokeMethod,
                 null,
                 m_oThis,
                 args);
          
              return (System.String) result ;
     
       }
      
      /// <summary>
      /// Forwarded by name to the held object; the result is returned uncast.
      /// </summary>
      public virtual object  GetLifetimeService (  )
      {
             Type classType = m_oThis.GetType();


             object[] args = new object[0];
                    

             object result = classType.InvokeMember("GetLifetimeService",
                 BindingFlags.InvokeMethod,
                 null,
                 m_oThis,
                 args);
          
              return (object) result ;
     
       }
      
      /// <summary>
      /// Same forwarding as GetLifetimeService, by name and without arguments.
      /// </summary>
      public virtual object  InitializeLifetimeService (  )
      {
             Type classType = m_oThis.GetType();


             object[] args = new object[0];
                    

             object result = classType.InvokeMember("InitializeLifetimeService",
                 BindingFlags.InvokeMethod,
                 null,
                 m_oThis,
                 args);
          
              return (object) result ;
     
       }
      
      /// <summary>
      /// The requested type is passed through, and the result is cast to ObjRef, so a non-ObjRef
      /// result throws InvalidCastException.
      /// </summary>
      public virtual System.Runtime.Remoting.ObjRef  CreateObjRef ( System.Type requestedType )
      {
             Type classType = m_oThis.GetType();


             object[] args = new object[1];
                    args[0] = requestedType ;

             object result = classType.InvokeMember("CreateObjRef",
                 BindingFlags.InvokeMethod,
                 null,
                 m_oThis,
                 args);
          
              return (System.Runtime.Remoting.ObjRef) result ;
     
       }
      
      /// <summary>
      /// This also hides Object.Equals rather than overriding it, and the == operator above does
      /// not use it. Another wrapper is replaced by the handle it holds.
      /// </summary>
      public virtual System.Boolean  Equals ( object obj )
      {
             Type classType = m_oThis.GetType();


             object[] args = new object[1];
                    // Only AcadCircle wrappers are unwrapped here; wrappers of other types, and
                    // null, reach the target as they are.
                    args[0] = obj is AcadCircle ? ((AcadCircle)obj).MirilixInteropHandle : obj ;

             object result = classType.InvokeMember("Equals",
                 BindingFlags.InvokeMethod,
                 null,
                 m_oThis,
                 args);
          
              return (System.Boolean) result ;
     
       }
      
      /// <summary>
      /// The hash comes from the target, not from the handle's reference, and it hides
      /// Object.GetHashCode in the same way ToString does.
      /// </summary>
      public virtual System.Int32  GetHashCode (  )
      {
             Type classType = m_oThis.GetType();


             object[] args = new object[0];
                    

             object result = classType.InvokeMember("GetHashCode",
                 BindingFlags.InvokeMethod,
                 null,
                 m_oThis,
                 args);
          
              return (System.Int32) result ;
     
       }
      
      /// <summary>
      /// Declared with new, so it hides Object.GetType only for calls made through an AcadCircle
      /// reference. The result is the held object's own answer to GetType.
      /// </summary>
      public new virtual System.Type  GetType (  )
      {
             // m_oThis is typed object, so this calls the real Object.GetType of the held object,
             // not this method; every other forwarder in the class depends on this as well.
             Type classType = m_oThis.GetType();


             object[] args = new object[0];
                    

             object result = classType.InvokeMember("GetType",
                 BindingFlags.InvokeMethod,
                 null,
                 m_oThis,
                 args);
          
              return (System.Type) result ;
     
       }
      #endregion
   }
}
