/*
 * Wraps two late-bound objects, a plot-configuration collection and a drawing entity, behind typed
 * members that forward each call by name through Type.InvokeMember on a held handle, then cast,
 * wrap or return the result raw. Each class stores the handle given to its constructor in m_oThis,
 * passes it to the InteropMirilixBase base, and reads m_oThis again on every forwarded call, so
 * replacing it through MirilixInteropHandle redirects later calls. Results that are themselves
 * model objects come back in a new Acad* wrapper on each call. Out parameters return through the
 * argument array, marked with ParameterModifier flags. The Modified event goes to a provider built
 * from the handle on first use.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Collections;

namespace Mirilix.Interop.acad
{
   //--------------------------------------------
   //        AcadPlotConfigurations class
   //--------------------------------------------

   [Guid("65D87C07-AE70-42B5-B6C9-3CA47ADB4CFF")]
   [DefaultMember("Item")]
   [ComSourceInterfaces(typeof(Mirilix.Interop.acad.IAcadObjectEvents))]
   public class AcadPlotConfigurations 
      : InteropMirilixBase,
        Mirilix.Interop.acad.IAcadPlotConfigurations,
        Mirilix.Interop.acad.IAcadObject,
        System.Collections.IEnumerable,
        Mirilix.Interop.acad.IAcadObjectEvents_Event

   {
      /// <summary>
      /// The live object nearly every member forwards to. The constructor and the
      /// MirilixInteropHandle setter assign it, and no member checks it for null, so a null handle
      /// fails on the first forwarded call, at m_oThis.GetType().
      /// </summary>
      private object m_oThis;

      /// <summary>
      /// Stays null until EventProvider or the Modified event is first used; after that the same
      /// provider is kept.
      /// </summary>
      private Mirilix.Interop.acad.IAcadObjectEvents_EventProvider m_oEventProvider;

      /// <summary>
      /// Builds the provider from whatever m_oThis holds at first access and reuses it afterwards.
      /// A handle swapped in later through MirilixInteropHandle therefore does not reach a provider
      /// that already exists.
      /// </summary>
      public Mirilix.Interop.acad.IAcadObjectEvents_EventProvider EventProvider
      {  
         get 
         {
            // The null test makes creation lazy, so wrappers that never touch events never build a
            // provider.
            if (m_oEventProvider == null)
            {
               m_oEventProvider = 
                  new Mirilix.Interop.acad.IAcadObjectEvents_EventProvider(m_oThis);
            }

            return m_oEventProvider;
         }
      }

      /// <summary>
      /// Adding and removing go straight to the shared provider, so removing a delegate that was
      /// added restores the previous subscriber list. The first add also forces the provider into
      /// existence.
      /// </summary>
      public event Mirilix.Interop.acad.IAcadObjectEvents_ModifiedEventHandler Modified
      {
         add
         {
            // pass to helper class
            EventProvider.Modified += value;
         }

         remove
         {
            // pass to helper class
            EventProvider.Modified -= value;
         }
      }

      /// <summary>
      /// Takes obj.Value as the new handle without checking its kind. A null obj throws
      /// NullReferenceException here, before anything is forwarded.
      /// </summary>
      public static explicit operator Mirilix.Interop.acad.AcadPlotConfigurations(Mirilix.Interop.acad.ObjectWrapper obj)
      {
         return new AcadPlotConfigurations(obj.Value);
      }

      /// <summary>
      /// Compares wrappers without calling into the live object. The same wrapper, or two nulls,
      /// gives true; exactly one null gives false; otherwise the held handles are compared.
      /// </summary>
      public static bool operator ==(Mirilix.Interop.acad.AcadPlotConfigurations a, Mirilix.Interop.acad.AcadPlotConfigurations b)
      {
         // Also catches the case where both are null, which the next test would otherwise report
         // as unequal.
         if (Object.ReferenceEquals(a, b))
         {
            return true;
         }

         // The casts to object keep these null tests from calling this operator again, which would
         // recurse without end.
         if ((((object)a) == null) || (((object)b) == null))
         {
            return false;
         }

         // MirilixInteropHandle is typed object, so this == is reference equality of the wrapped
         // objects. Two distinct wrappers built around one handle, as Item or the explicit cast
         // produce, compare equal.
         return a.MirilixInteropHandle == b.MirilixInteropHandle;
      }

      public static bool operator !=(Mirilix.Interop.acad.AcadPlotConfigurations a, Mirilix.Interop.acad.AcadPlotConfigurations b)
      {
         // Defined through ==, so the two operators agree in every case, including the null cases.
         return !( a == b );
      }

      /// <summary>
      /// Hands the same handle to the base class and keeps its own copy for forwarding; neither
      /// step checks it.
      /// </summary>
      public AcadPlotConfigurations(Object acadObjectHandle)
            : base(acadObjectHandle)
      {
         m_oThis = acadObjectHandle;
      }

      /// <summary>
      /// Read-only. Like every getter here, it resolves the name at run time with
      /// BindingFlags.GetProperty and no arguments, so a member the live object lacks fails only
      /// when the property is read.
      /// </summary>
      public virtual String Handle
      {
         get 
         {
            System.Type inReturnType = m_oThis.GetType();
            object[] oArgs = null;
            object oReturnValue = 
                  inReturnType.InvokeMember("Handle", 
                  BindingFlags.GetProperty, 
                  null, 
                  m_oThis, 
                  oArgs);

            // A direct reference cast: a null result comes back as null, and a value of any other
            // type throws InvalidCastException.
            return (String)oReturnValue;
         }
      }

      public virtual String ObjectName
      {
         get 
         {
            System.Type inReturnType = m_oThis.GetType();
            object[] oArgs = null;
            object oReturnValue = 
                  inReturnType.InvokeMember("ObjectName", 
                  BindingFlags.GetProperty, 
                  null, 
                  m_oThis, 
                  oArgs);

            return (String)oReturnValue;
         }
      }

      /// <summary>
      /// Read through the same late-bound path as Handle, but the result is a value type, so its
      /// cast is stricter.
      /// </summary>
      public virtual Int64 ObjectID
      {
         get 
         {
            System.Type inReturnType = m_oThis.GetType();
            object[] oArgs = null;
            object oReturnValue = 
                  inReturnType.InvokeMember("ObjectID", 
                  BindingFlags.GetProperty, 
                  null, 
                  m_oThis, 
                  oArgs);

            // An unboxing cast, so the live value must be a boxed Int64 exactly. A null result, or
            // a boxed Int32, throws instead of converting.
            return (Int64)oReturnValue;
         }
      }

      /// <summary>
      /// Typed object, so callers receive whatever the live object returns, with no wrapper.
      /// </summary>
      public virtual object Application
      {
         get 
         {
            System.Type inReturnType = m_oThis.GetType();
            object[] oArgs = null;
            object oReturnValue = 
                  inReturnType.InvokeMember("Application", 
                  BindingFlags.GetProperty, 
                  null, 
                  m_oThis, 
                  oArgs);

            // Returned raw, unlike Database below, which is wrapped.
            return oReturnValue;
         }
      }

      /// <summary>
      /// The only getter in this class that wraps its result in another typed wrapper.
      /// </summary>
      public virtual Mirilix.Interop.acad.AcadDatabase Database
      {
         get 
         {
            System.Type inReturnType = m_oThis.GetType();
            object[] oArgs = null;
            object oReturnValue = 
                  inReturnType.InvokeMember("Database", 
                  BindingFlags.GetProperty, 
                  null, 
                  m_oThis, 
                  oArgs);

            // Builds a new AcadDatabase on each read, so compare two reads with ==, not by
            // reference. A null live result still yields a wrapper, around null.
            return new Mirilix.Interop.acad.AcadDatabase(oReturnValue);
         }
      }

      public virtual Boolean HasExtensionDictionary
      {
         get 
         {
            System.Type inReturnType = m_oThis.GetType();
            object[] oArgs = null;
            object oReturnValue = 
                  inReturnType.InvokeMember("HasExtensionDictionary", 
                  BindingFlags.GetProperty, 
                  null, 
                  m_oThis, 
                  oArgs);

            // Unboxing to Boolean: a null result throws NullReferenceException rather than giving
            // false.
            return (Boolean)oReturnValue;
         }
      }

      /// <summary>
      /// Same unboxing rule as ObjectID: the live value must be a boxed Int64.
      /// </summary>
      public virtual Int64 OwnerID
      {
         get 
         {
            System.Type inReturnType = m_oThis.GetType();
            object[] oArgs = null;
            object oReturnValue = 
                  inReturnType.InvokeMember("OwnerID", 
                  BindingFlags.GetProperty, 
                  null, 
                  m_oThis, 
                  oArgs);

            return (Int64)oReturnValue;
         }
      }

      public virtual object Document
      {
         get 
         {
            System.Type inReturnType = m_oThis.GetType();
            object[] oArgs = null;
            object oReturnValue = 
                  inReturnType.InvokeMember("Document", 
                  BindingFlags.GetProperty, 
                  null, 
                  m_oThis, 
                  oArgs);

            // Passed back raw; no wrapper type is applied.
            return oReturnValue;
         }
      }

      /// <summary>
      /// Read live on each access, so the value reflects additions and removals made since the last
      /// read.
      /// </summary>
      public virtual Int32 Count
      {
         get 
         {
            System.Type inReturnType = m_oThis.GetType();
            object[] oArgs = null;
            object oReturnValue = 
                  inReturnType.InvokeMember("Count", 
                  BindingFlags.GetProperty, 
                  null, 
                  m_oThis, 
                  oArgs);

            // The live value must be a boxed Int32; a value of any other numeric type throws.
            return (Int32)oReturnValue;
         }
      }

      /// <summary>
      /// The handle the whole wrapper works on. Setting it redirects every later forwarded call,
      /// but not an event provider that already exists.
      /// </summary>
      public virtual Object MirilixInteropHandle
      {
         get 
         {
            return m_oThis;
         }
         // Accepts any object, including null; a wrong kind of object is detected only when a
         // forwarded call runs.
         set 
         {
            m_oThis = value;
         }
      }

      /// <summary>
      /// Fetches extended data through by-reference arguments. The XDataType and XDataValue slots
      /// are flagged so the invoked member can fill them, then they are copied out.
      /// </summary>
      public virtual void GetXData(String AppName,
                          out object XDataType,
                          out object XDataValue)
      {
         // Out parameters must be assigned before they can be read into oArgs; these nulls are
         // only initial slot contents.
         XDataType = null;
         XDataValue = null;

         System.Type inReturnType = m_oThis.GetType();
         // Slot order must match the live member's parameter order, because binding here is by
         // position.
         object[] oArgs = new object[] {AppName, XDataType, XDataValue};
         ParameterModifier modifier1 = new ParameterModifier(3); //3 parameters
         // Slot 0, AppName, stays by value; slots 1 and 2 line up with XDataType and XDataValue in
         // oArgs.
         modifier1[1] = true;
         modifier1[2] = true;
         ParameterModifier[] modifiers = { modifier1 };

         // The longer overload is needed to pass the modifiers. CurrentCulture governs any
         // argument conversion the default binder performs.
         inReturnType.InvokeMember("GetXData",
                  BindingFlags.InvokeMethod,
                  null,
                  m_oThis,
                  oArgs,
                  modifiers,
                  CultureInfo.CurrentCulture,
                  null);

         // Results are read from the array, not from the out variables, because InvokeMember
         // writes by-reference results back into oArgs.
         XDataType = oArgs[1];
         XDataValue = oArgs[2];
      }

      /// <summary>
      /// Both values go through by value, in this order, with no check on their shape or length.
      /// </summary>
      public virtual void SetXData(object XDataType,
                          object XDataValue)
      {
         System.Type inReturnType = m_oThis.GetType();
         object[] oArgs = new object[] {XDataType, XDataValue};
         inReturnType.InvokeMember("SetXData", 
                  BindingFlags.InvokeMethod, 
                  null, 
                  m_oThis, 
                  oArgs);
      }

      /// <summary>
      /// Forwards with an empty argument array. Delete and Erase are separate calls, and each
      /// reaches the live member of its own name.
      /// </summary>
      public virtual void Delete()
      {
         System.Type inReturnType = m_oThis.GetType();
         object[] oArgs = new object[]{};
         inReturnType.InvokeMember("Delete", 
                  BindingFlags.InvokeMethod, 
                  null, 
                  m_oThis, 
                  oArgs);
      }

      /// <summary>
      /// Wraps whatever comes back. A null result still yields an AcadDictionary, which fails only
      /// when one of its members is used.
      /// </summary>
      public virtual Mirilix.Interop.acad.AcadDictionary GetExtensionDictionary()
      {
         System.Type inReturnType = m_oThis.GetType();
         object[] oArgs = new object[]{};
         object oReturnValue = 
                  inReturnType.InvokeMember("GetExtensionDictionary", 
                  BindingFlags.InvokeMethod, 
                  null, 
                  m_oThis, 
                  oArgs);

         return new Mirilix.Interop.acad.AcadDictionary(oReturnValue) ;
      }

      /// <summary>
      /// Like Delete, this returns nothing, and any failure surfaces as an exception from
      /// InvokeMember.
      /// </summary>
      public virtual void Erase()
      {
         System.Type inReturnType = m_oThis.GetType();
         object[] oArgs = new object[]{};
         inReturnType.InvokeMember("Erase", 
                  BindingFlags.InvokeMethod, 
                  null, 
                  m_oThis, 
                  oArgs);
      }

      /// <summary>
      /// Index is passed untouched, so the live object decides which key types it accepts and what
      /// happens when nothing matches. DefaultMember marks this method as the type's default
      /// member.
      /// </summary>
      public virtual Mirilix.Interop.acad.AcadPlotConfiguration Item(object Index)
      {
         System.Type inReturnType = m_oThis.GetType();
         object[] oArgs = new object[] {Index};
         object oReturnValue =
                  inReturnType.InvokeMember("Item",
                  BindingFlags.InvokeMethod,
                  null,
                  m_oThis,
                  oArgs);

         // Each call makes a fresh AcadPlotConfiguration, so two lookups of the same item give
         // distinct wrappers that == still treats as equal.
         return new Mirilix.Interop.acad.AcadPlotConfiguration(oReturnValue);
      }

      /// <summary>
      /// Backs foreach over this collection through IEnumerable. The live result must be an
      /// IEnumerator, or the cast made before wrapping throws InvalidCastException.
      /// </summary>
      public virtual System.Collections.IEnumerator GetEnumerator()
      {
         System.Type inReturnType = m_oThis.GetType();
         object[] oArgs = new object[]{};
         object oReturnValue =
                  inReturnType.InvokeMember("GetEnumerator",
                  BindingFlags.InvokeMethod,
                  null,
                  m_oThis,
                  oArgs);

         // create a type-safe (generic) wrapper around the COM IEnumerable instance
         Mirilix.Interop.acad.InteropGenericEnumerator<Mirilix.Interop.acad.AcadPlotConfiguration> em =
             new Mirilix.Interop.acad.InteropGenericEnumerator<Mirilix.Interop.acad.AcadPlotConfiguration>((System.Collections.IEnumerator)oReturnValue); 

         // The enumerator handed out is the wrapper, never the raw live enumerator.
         return em;
      }

      /// <summary>
      /// Name and ModelType go through in that order. The created item comes back in a new
      /// AcadPlotConfiguration wrapper.
      /// </summary>
      public virtual Mirilix.Interop.acad.AcadPlotConfiguration Add(String Name,
                          object ModelType)
      {
         System.Type inReturnType = m_oThis.GetType();
         object[] oArgs = new object[] {Name, ModelType};
         object oReturnValue =
                  inReturnType.InvokeMember("Add",
                  BindingFlags.InvokeMethod,
                  null,
                  m_oThis,
                  oArgs);

         return new Mirilix.Interop.acad.AcadPlotConfiguration(oReturnValue);
      }

      /// <summary>
      /// Forwards to the live object's ToString and casts the answer to string. As a new virtual
      /// member rather than an override, it is the one chosen when the call is made through this
      /// class or a subclass.
      /// </summary>
      public virtual String ToString()
      {
         System.Type inReturnType = m_oThis.GetType();
         object[] oArgs = new object[]{};
         object oReturnValue =
                  inReturnType.InvokeMember("ToString",
                  BindingFlags.InvokeMethod,
                  null,
                  m_oThis,
                  oArgs);

         return (String)oReturnValue;
      }

      /// <summary>
      /// Forwarded by name with no arguments; the result is returned raw.
      /// </summary>
      public virtual object GetLifetimeService()
      {
         System.Type inReturnType = m_oThis.GetType();
         object[] oArgs = new object[]{};
         object oReturnValue =
                  inReturnType.InvokeMember("GetLifetimeService",
                  BindingFlags.InvokeMethod,
                  null,
                  m_oThis,
                  oArgs);

         return oReturnValue;
      }

      /// <summary>
      /// Same forwarding as GetLifetimeService: no arguments, raw result.
      /// </summary>
      public virtual object InitializeLifetimeService()
      {
         System.Type inReturnType = m_oThis.GetType();
         object[] oArgs = new object[]{};
         object oReturnValue =
                  inReturnType.InvokeMember("InitializeLifetimeService",
                  BindingFlags.InvokeMethod,
                  null,
                  m_oThis,
                  oArgs);

         return oReturnValue;
      }

      /// <summary>
      /// requestedType is the single argument passed to the live member.
      /// </summary>
      public virtual System.Runtime.Remoting.ObjRef CreateObjRef(System.Type requestedType)
      {
         System.Type inReturnType = m_oThis.GetType();
         object[] oArgs = new object[] {requestedType};
         object oReturnValue =
                  inReturnType.InvokeMember("CreateObjRef",
                  BindingFlags.InvokeMethod,
                  null,
                  m_oThis,
                  oArgs);

         // A reference cast: a null result stays null, and any non-ObjRef result throws
         // InvalidCastException.
         return (System.Runtime.Remoting.ObjRef)oReturnValue;
      }

      /// <summary>
      /// Asks the live object, with another wrapper replaced by its handle. This is separate from
      /// ==, which compares handles on the wrapper side.
      /// </summary>
      public virtual Boolean Equals(object obj)
      {
         System.Type inReturnType = m_oThis.GetType();
         // Only an AcadPlotConfigurations is unwrapped. Null, or any other wrapper type such as
         // AcadEntity, reaches the live Equals as it is.
         object[] oArgs = new object[] {obj is AcadPlotConfigurations ? ((AcadPlotConfigurations)obj).MirilixInteropHandle : obj};
         object oReturnValue =
                  inReturnType.InvokeMember("Equals",
                  BindingFlags.InvokeMethod,
                  null,
                  m_oThis,
                  oArgs);

         // The live Equals must return a boxed Boolean, or this unboxing throws.
         return (Boolean)oReturnValue;
      }

      /// <summary>
      /// Comes from the live object, not from the handle reference that == compares, so the two
      /// notions of sameness are independent.
      /// </summary>
      public virtual Int32 GetHashCode()
      {
         System.Type inReturnType = m_oThis.GetType();
         object[] oArgs = new object[]{};
         object oReturnValue =
                  inReturnType.InvokeMember("GetHashCode",
                  BindingFlags.InvokeMethod,
                  null,
                  m_oThis,
                  oArgs);

         return (Int32)oReturnValue;
      }

      /// <summary>
      /// The inner m_oThis.GetType() is object's own GetType, applied to the handle. The forwarded
      /// call then asks the live object for GetType by name and casts the answer to Type.
      /// </summary>
      public virtual Type GetType()
      {
         System.Type inReturnType = m_oThis.GetType();
         object[] oArgs = new object[]{};
         object oReturnValue =
                  inReturnType.InvokeMember("GetType",
                  BindingFlags.InvokeMethod,
                  null,
                  m_oThis,
                  oArgs);

         return (Type)oReturnValue;
      }

   }

   //--------------------------------------------
   //             AcadEntity class
   //--------------------------------------------

   [Guid("375AD5D6-937B-43B3-96B9-311E71FD3443")]
   [ComSourceInterfaces(typeof(Mirilix.Interop.acad.IAcadObjectEvents))]
   public class AcadEntity 
      : InteropMirilixBase,
        Mirilix.Interop.acad.IAcadEntity,
        Mirilix.Interop.acad.IAcadObject,
        Mirilix.Interop.acad.IAcadObjectEvents_Event
   {
      /// <summary>
      /// Handle for every forwarded entity call. As in AcadPlotConfigurations, no member checks it
      /// for null.
      /// </summary>
      private object m_oThis;

      private Mirilix.Interop.acad.IAcadObjectEvents_EventProvider m_oEventProvider;

      /// <summary>
      /// Built once, from the handle current at first access, and kept even if the handle is
      /// replaced later.
      /// </summary>
      public Mirilix.Interop.acad.IAcadObjectEvents_EventProvider EventProvider
      {  
         get 
         {
            if (m_oEventProvider == null)
            {
               m_oEventProvider = 
                  new Mirilix.Interop.acad.IAcadObjectEvents_EventProvider(m_oThis);
            }

            return m_oEventProvider;
         }
      }

      /// <summary>
      /// Subscriptions go to the shared provider; the first add creates it.
      /// </summary>
      public event Mirilix.Interop.acad.IAcadObjectEvents_ModifiedEventHandler Modified
      {
         add
         {
            // pass to helper class
            EventProvider.Modified += value;
         }

         remove
         {
            // pass to helper class
            EventProvider.Modified -= value;
         }
      }

      /// <summary>
      /// Takes obj.Value as the handle without checking that it is an entity. A wrong object fails
      /// only at the first forwarded member it lacks, and a null obj throws NullReferenceException
      /// here.
      /// </summary>
      public static explicit operator Mirilix.Interop.acad.AcadEntity(Mirilix.Interop.acad.ObjectWrapper obj)
      {
         return new AcadEntity(obj.Value);
      }

      /// <summary>
      /// The same null-aware identity test as for AcadPlotConfigurations. It compares held handles
      /// by reference and never calls into the live object.
      /// </summary>
      public static bool operator ==(Mirilix.Interop.acad.AcadEntity a, Mirilix.Interop.acad.AcadEntity b)
      {
         if (Object.ReferenceEquals(a, b))
         {
            return true;
         }

         if ((((object)a) == null) || (((object)b) == null))
         {
            return false;
         }

         return a.MirilixInteropHandle == b.MirilixInteropHandle;
      }

      public static bool operator !=(Mirilix.Interop.acad.AcadEntity a, Mirilix.Interop.acad.AcadEntity b)
      {
         // Defined as the negation of ==, so the two operators cannot disagree.
         return !( a == b );
      }

      /// <summary>
      /// Stores the handle for forwarding after passing it to the base; no validation is done.
      /// </summary>
      public AcadEntity(Object acadObjectHandle)
            : base(acadObjectHandle)
      {
         m_oThis = acadObjectHandle;
      }

      /// <summary>
      /// Late-bound read through BindingFlags.GetProperty; a missing member surfaces as an
      /// exception on read.
      /// </summary>
      public virtual String Handle
      {
         get 
         {
            System.Type inReturnType = m_oThis.GetType();
            object[] oArgs = null;
            object oReturnValue = 
                  inReturnType.InvokeMember("Handle", 
                  BindingFlags.GetProperty, 
                  null, 
                  m_oThis, 
                  oArgs);

            return (String)oReturnValue;
         }
      }

      public virtual String ObjectName
      {
         get 
         {
            System.Type inReturnType = m_oThis.GetType();
            object[] oArgs = null;
            object oReturnValue = 
                  inReturnType.InvokeMember("ObjectName", 
                  BindingFlags.GetProperty, 
                  null, 
                  m_oThis, 
                  oArgs);

            return (String)oReturnValue;
         }
      }

      public virtual Int64 ObjectID
      {
         get 
         {
            System.Type inReturnType = m_oThis.GetType();
            object[] oArgs = null;
            object oReturnValue = 
                  inReturnType.InvokeMember("ObjectID", 
                  BindingFlags.GetProperty, 
                  null, 
                  m_oThis, 
                  oArgs);

            // Unboxing cast: only a boxed Int64 is accepted.
            return (Int64)oReturnValue;
         }
      }

      public virtual object Application
      {
         get 
         {
            System.Type inReturnType = m_oThis.GetType();
            object[] oArgs = null;
            object oReturnValue = 
                  inReturnType.InvokeMember("Application", 
                  BindingFlags.GetProperty, 
                  null, 
                  m_oThis, 
                  oArgs);

            return oReturnValue;
         }
      }

      public virtual Mirilix.Interop.acad.AcadDatabase Database
      {
         get 
         {
            System.Type inReturnType = m_oThis.GetType();
            object[] oArgs = null;
            object oReturnValue = 
                  inReturnType.InvokeMember("Database", 
                  BindingFlags.GetProperty, 
                  null, 
                  m_oThis, 
                  oArgs);

            // A fresh AcadDatabase wrapper on every read.
            return new Mirilix.Interop.acad.AcadDatabase(oReturnValue);
         }
      }

      public virtual Boolean HasExtensionDictionary
      {
         get 
         {
            System.Type inReturnType = m_oThis.GetType();
            object[] oArgs = null;
            object oReturnValue = 
                  inReturnType.InvokeMember("HasExtensionDictionary", 
                  BindingFlags.GetProperty, 
                  null, 
                  m_oThis, 
                  oArgs);

            // A null live result throws on unboxing rather than reading as false.
            return (Boolean)oReturnValue;
         }
      }

      public virtual Int64 OwnerID
      {
         get 
         {
            System.Type inReturnType = m_oThis.GetType();
            object[] oArgs = null;
            object oReturnValue = 
                  inReturnType.InvokeMember("OwnerID", 
                  BindingFlags.GetProperty, 
                  null, 
                  m_oThis, 
                  oArgs);

            return (Int64)oReturnValue;
         }
      }

      public virtual object Document
      {
         get 
         {
            System.Type inReturnType = m_oThis.GetType();
            object[] oArgs = null;
            object oReturnValue = 
                  inReturnType.InvokeMember("Document", 
                  BindingFlags.GetProperty, 
                  null, 
                  m_oThis, 
                  oArgs);

            return oReturnValue;
         }
      }

      /// <summary>
      /// The getter returns a new AcadAcCmColor around the live result on every read.
      /// </summary>
      public virtual Mirilix.Interop.acad.AcadAcCmColor TrueColor
      {
         get 
         {
            System.Type inReturnType = m_oThis.GetType();
            object[] oArgs = null;
            object oReturnValue = 
                  inReturnType.InvokeMember("TrueColor", 
                  BindingFlags.GetProperty, 
                  null, 
                  m_oThis, 
                  oArgs);

            return new Mirilix.Interop.acad.AcadAcCmColor(oReturnValue);
         }
         // Unlike the other setters, this one unwraps value to its handle before passing it. A
         // null value therefore throws NullReferenceException here, before any call is made.
         set 
         {
            System.Type inReturnType = m_oThis.GetType();
            inReturnType.InvokeMember("TrueColor", 
                  BindingFlags.SetProperty, 
                  null, 
                  m_oThis, 
                  new object[] {value.MirilixInteropHandle} );
         }
      }

      public virtual String Layer
      {
         get 
         {
            System.Type inReturnType = m_oThis.GetType();
            object[] oArgs = null;
            object oReturnValue = 
                  inReturnType.InvokeMember("Layer", 
                  BindingFlags.GetProperty, 
                  null, 
                  m_oThis, 
                  oArgs);

            return (String)oReturnValue;
         }
         // Setters pass the new value as the only argument with BindingFlags.SetProperty. Any
         // check on the value is left to the live object.
         set 
         {
            System.Type inReturnType = m_oThis.GetType();
            inReturnType.InvokeMember("Layer", 
                  BindingFlags.SetProperty, 
                  null, 
                  m_oThis, 
                  new object[] {value} );
         }
      }

      public virtual String Linetype
      {
         get 
         {
            System.Type inReturnType = m_oThis.GetType();
            object[] oArgs = null;
            object oReturnValue = 
                  inReturnType.InvokeMember("Linetype", 
                  BindingFlags.GetProperty, 
                  null, 
                  m_oThis, 
                  oArgs);

            return (String)oReturnValue;
         }
         set 
         {
            System.Type inReturnType = m_oThis.GetType();
            inReturnType.InvokeMember("Linetype", 
                  BindingFlags.SetProperty, 
                  null, 
                  m_oThis, 
                  new object[] {value} );
         }
      }

      public virtual double LinetypeScale
      {
         get 
         {
            System.Type inReturnType = m_oThis.GetType();
            object[] oArgs = null;
            object oReturnValue = 
                  inReturnType.InvokeMember("LinetypeScale", 
                  BindingFlags.GetProperty, 
                  null, 
                  m_oThis, 
                  oArgs);

            // The live value must be a boxed double; a boxed float or integer throws on unboxing.
            return (double)oReturnValue;
         }
         set 
         {
            System.Type inReturnType = m_oThis.GetType();
            inReturnType.InvokeMember("LinetypeScale", 
                  BindingFlags.SetProperty, 
                  null, 
                  m_oThis, 
                  new object[] {value} );
         }
      }

      public virtual Boolean Visible
      {
         get 
         {
            System.Type inReturnType = m_oThis.GetType();
            object[] oArgs = null;
            object oReturnValue = 
                  inReturnType.InvokeMember("Visible", 
                  BindingFlags.GetProperty, 
                  null, 
                  m_oThis, 
                  oArgs);

            return (Boolean)oReturnValue;
         }
         // The Boolean is passed boxed; the getter applies the same strict unboxing as the other
         // Boolean reads.
         set 
         {
            System.Type inReturnType = m_oThis.GetType();
            inReturnType.InvokeMember("Visible", 
                  BindingFlags.SetProperty, 
                  null, 
                  m_oThis, 
                  new object[] {value} );
         }
      }

      public virtual String PlotStyleName
      {
         get 
         {
            System.Type inReturnType = m_oThis.GetType();
            object[] oArgs = null;
            object oReturnValue = 
                  inReturnType.InvokeMember("PlotStyleName", 
                  BindingFlags.GetProperty, 
                  null, 
                  m_oThis, 
                  oArgs);

            return (String)oReturnValue;
         }
         set 
         {
            System.Type inReturnType = m_oThis.GetType();
            inReturnType.InvokeMember("PlotStyleName", 
                  BindingFlags.SetProperty, 
                  null, 
                  m_oThis, 
                  new object[] {value} );
         }
      }

      /// <summary>
      /// Enum-typed in both directions. The setter sends the value boxed as the enum.
      /// </summary>
      public virtual Mirilix.Interop.acad.ACAD_LWEIGHT Lineweight
      {
         get 
         {
            System.Type inReturnType = m_oThis.GetType();
            object[] oArgs = null;
            object oReturnValue = 
                  inReturnType.InvokeMember("Lineweight", 
                  BindingFlags.GetProperty, 
                  null, 
                  m_oThis, 
                  oArgs);

            // Unboxing to the enum succeeds for a value boxed as that enum or as its underlying
            // integer type; anything else throws InvalidCastException.
            return (Mirilix.Interop.acad.ACAD_LWEIGHT)oReturnValue;
         }
         set 
         {
            System.Type inReturnType = m_oThis.GetType();
            inReturnType.InvokeMember("Lineweight", 
                  BindingFlags.SetProperty, 
                  null, 
                  m_oThis, 
                  new object[] {value} );
         }
      }

      /// <summary>
      /// Read and written as a string, with the same null and cast rules as Layer.
      /// </summary>
      public virtual String EntityTransparency
      {
         get 
         {
            System.Type inReturnType = m_oThis.GetType();
            object[] oArgs = null;
            object oReturnValue = 
                  inReturnType.InvokeMember("EntityTransparency", 
                  BindingFlags.GetProperty, 
                  null, 
                  m_oThis, 
                  oArgs);

            return (String)oReturnValue;
         }
         set 
         {
            System.Type inReturnType = m_oThis.GetType();
            inReturnType.InvokeMember("EntityTransparency", 
                  BindingFlags.SetProperty, 
                  null, 
                  m_oThis, 
                  new object[] {value} );
         }
      }

      /// <summary>
      /// Read-only; each read returns a new AcadHyperlinks wrapper.
      /// </summary>
      public virtual Mirilix.Interop.acad.AcadHyperlinks Hyperlinks
      {
         get 
         {
            System.Type inReturnType = m_oThis.GetType();
            object[] oArgs = null;
            object oReturnValue = 
                  inReturnType.InvokeMember("Hyperlinks", 
                  BindingFlags.GetProperty, 
                  null, 
                  m_oThis, 
                  oArgs);

            return new Mirilix.Interop.acad.AcadHyperlinks(oReturnValue);
         }
      }

      public virtual String Material
      {
         get 
         {
            System.Type inReturnType = m_oThis.GetType();
            object[] oArgs = null;
            object oReturnValue = 
                  inReturnType.InvokeMember("Material", 
                  BindingFlags.GetProperty, 
                  null, 
                  m_oThis, 
                  oArgs);

            return (String)oReturnValue;
         }
         set 
         {
            System.Type inReturnType = m_oThis.GetType();
            inReturnType.InvokeMember("Material", 
                  BindingFlags.SetProperty, 
                  null, 
                  m_oThis, 
                  new object[] {value} );
         }
      }

      /// <summary>
      /// Read-only string property; a null result passes through as null.
      /// </summary>
      public virtual String EntityName
      {
         get 
         {
            System.Type inReturnType = m_oThis.GetType();
            object[] oArgs = null;
            object oReturnValue = 
                  inReturnType.InvokeMember("EntityName", 
                  BindingFlags.GetProperty, 
                  null, 
                  m_oThis, 
                  oArgs);

            return (String)oReturnValue;
         }
      }

      public virtual Int32 EntityType
      {
         get 
         {
            System.Type inReturnType = m_oThis.GetType();
            object[] oArgs = null;
            object oReturnValue = 
                  inReturnType.InvokeMember("EntityType", 
                  BindingFlags.GetProperty, 
                  null, 
                  m_oThis, 
                  oArgs);

            // Int32 unboxing: a value of any other numeric type throws rather than converting.
            return (Int32)oReturnValue;
         }
      }

      /// <summary>
      /// The enum travels boxed both ways, with the same unboxing rule as Lineweight. The member
      /// name is sent exactly as written in the string.
      /// </summary>
      public virtual Mirilix.Interop.acad.ACAD_COLOR color
      {
         get 
         {
            System.Type inReturnType = m_oThis.GetType();
            object[] oArgs = null;
            object oReturnValue = 
                  inReturnType.InvokeMember("color", 
                  BindingFlags.GetProperty, 
                  null, 
                  m_oThis, 
                  oArgs);

            return (Mirilix.Interop.acad.ACAD_COLOR)oReturnValue;
         }
         set 
         {
            System.Type inReturnType = m_oThis.GetType();
            inReturnType.InvokeMember("color", 
                  BindingFlags.SetProperty, 
                  null, 
                  m_oThis, 
                  new object[] {value} );
         }
      }

      /// <summary>
      /// Replacing the handle redirects every later call except those of an event provider that
      /// already exists.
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
      /// Same by-reference pattern as AcadPlotConfigurations.GetXData: slots 1 and 2 are flagged,
      /// then read back after the call.
      /// </summary>
      public virtual void GetXData(String AppName,
                          out object XDataType,
                          out object XDataValue)
      {
         // Assigning the out parameters first lets them be placed in the argument array.
         XDataType = null;
         XDataValue = null;

         System.Type inReturnType = m_oThis.GetType();
         object[] oArgs = new object[] {AppName, XDataType, XDataValue};
         ParameterModifier modifier1 = new ParameterModifier(3); //3 parameters
         modifier1[1] = true;
         modifier1[2] = true;
         ParameterModifier[] modifiers = { modifier1 };

         inReturnType.InvokeMember("GetXData",
                  BindingFlags.InvokeMethod,
                  null,
                  m_oThis,
                  oArgs,
                  modifiers,
                  CultureInfo.CurrentCulture,
                  null);

         // The by-reference results are in oArgs, so they are copied into the out parameters here.
         XDataType = oArgs[1];
         XDataValue = oArgs[2];
      }

      /// <summary>
      /// Passes both values by value, in order, without inspecting them.
      /// </summary>
      public virtual void SetXData(object XDataType,
                          object XDataValue)
      {
         System.Type inReturnType = m_oThis.GetType();
         object[] oArgs = new object[] {XDataType, XDataValue};
         inReturnType.InvokeMember("SetXData", 
                  BindingFlags.InvokeMethod, 
                  null, 
                  m_oThis, 
                  oArgs);
      }

      public virtual void Delete()
      {
         System.Type inReturnType = m_oThis.GetType();
         object[] oArgs = new object[]{};
         inReturnType.InvokeMember("Delete", 
                  BindingFlags.InvokeMethod, 
                  null, 
                  m_oThis, 
                  oArgs);
      }

      /// <summary>
      /// Always returns a wrapper, even around a null live result.
      /// </summary>
      public virtual Mirilix.Interop.acad.AcadDictionary GetExtensionDictionary()
      {
         System.Type inReturnType = m_oThis.GetType();
         object[] oArgs = new object[]{};
         object oReturnValue = 
                  inReturnType.InvokeMember("GetExtensionDictionary", 
                  BindingFlags.InvokeMethod, 
                  null, 
                  m_oThis, 
                  oArgs);

         return new Mirilix.Interop.acad.AcadDictionary(oReturnValue) ;
      }

      public virtual void Erase()
      {
         System.Type inReturnType = m_oThis.GetType();
         object[] oArgs = new object[]{};
         inReturnType.InvokeMember("Erase", 
                  BindingFlags.InvokeMethod, 
                  null, 
                  m_oThis, 
                  oArgs);
      }

      /// <summary>
      /// The three arguments go through in order, and the result comes back unwrapped. Callers must
      /// interpret it themselves, as also for ArrayRectangular, Copy, Mirror, Mirror3D and
      /// IntersectWith.
      /// </summary>
      public virtual object ArrayPolar(Int32 NumberOfObjects,
                          double AngleToFill,
                          object CenterPoint)
      {
         System.Type inReturnType = m_oThis.GetType();
         object[] oArgs = new object[] {NumberOfObjects, AngleToFill, CenterPoint};
         object oReturnValue =
                  inReturnType.InvokeMember("ArrayPolar",
                  BindingFlags.InvokeMethod,
                  null,
                  m_oThis,
                  oArgs);

         return oReturnValue;
      }

      /// <summary>
      /// Six positional arguments in declared order: the three counts, then the three distances.
      /// The binder matches them to the live member by position, so reordering them changes their
      /// meaning.
      /// </summary>
      public virtual object ArrayRectangular(Int32 NumberOfRows,
                          Int32 NumberOfColumns,
                          Int32 NumberOfLevels,
                          double DistBetweenRows,
                          double DistBetweenCols,
                          double DistBetweenLevels)
      {
         System.Type inReturnType = m_oThis.GetType();
         object[] oArgs = new object[] {NumberOfRows, NumberOfColumns, NumberOfLevels, DistBetweenRows, DistBetweenCols, DistBetweenLevels};
         object oReturnValue =
                  inReturnType.InvokeMember("ArrayRectangular",
                  BindingFlags.InvokeMethod,
                  null,
                  m_oThis,
                  oArgs);

         return oReturnValue;
      }

      /// <summary>
      /// The flag is passed boxed; nothing is returned.
      /// </summary>
      public virtual void Highlight(Boolean HighlightFlag)
      {
         System.Type inReturnType = m_oThis.GetType();
         object[] oArgs = new object[] {HighlightFlag};
         inReturnType.InvokeMember("Highlight", 
                  BindingFlags.InvokeMethod, 
                  null, 
                  m_oThis, 
                  oArgs);
      }

      /// <summary>
      /// The copy comes back raw. Wrapping it, for example as new AcadEntity(result), gives typed
      /// access.
      /// </summary>
      public virtual object Copy()
      {
         System.Type inReturnType = m_oThis.GetType();
         object[] oArgs = new object[]{};
         object oReturnValue =
                  inReturnType.InvokeMember("Copy",
                  BindingFlags.InvokeMethod,
                  null,
                  m_oThis,
                  oArgs);

         return oReturnValue;
      }

      /// <summary>
      /// Points are plain objects, so their format is whatever the live member accepts; nothing is
      /// validated here.
      /// </summary>
      public virtual void Move(object FromPoint,
                          object ToPoint)
      {
         System.Type inReturnType = m_oThis.GetType();
         object[] oArgs = new object[] {FromPoint, ToPoint};
         inReturnType.InvokeMember("Move", 
                  BindingFlags.InvokeMethod, 
                  null, 
                  m_oThis, 
                  oArgs);
      }

      /// <summary>
      /// RotationAngle is forwarded as a double, with no unit conversion on this side.
      /// </summary>
      public virtual void Rotate(object BasePoint,
                          double RotationAngle)
      {
         System.Type inReturnType = m_oThis.GetType();
         object[] oArgs = new object[] {BasePoint, RotationAngle};
         inReturnType.InvokeMember("Rotate", 
                  BindingFlags.InvokeMethod, 
                  null, 
                  m_oThis, 
                  oArgs);
      }

      /// <summary>
      /// The two points and the angle go through in order, with the same unchecked point format as
      /// Move.
      /// </summary>
      public virtual void Rotate3D(object Point1,
                          object Point2,
                          double RotationAngle)
      {
         System.Type inReturnType = m_oThis.GetType();
         object[] oArgs = new object[] {Point1, Point2, RotationAngle};
         inReturnType.InvokeMember("Rotate3D", 
                  BindingFlags.InvokeMethod, 
                  null, 
                  m_oThis, 
                  oArgs);
      }

      /// <summary>
      /// Result returned raw, like Copy.
      /// </summary>
      public virtual object Mirror(object Point1,
                          object Point2)
      {
         System.Type inReturnType = m_oThis.GetType();
         object[] oArgs = new object[] {Point1, Point2};
         object oReturnValue =
                  inReturnType.InvokeMember("Mirror",
                  BindingFlags.InvokeMethod,
                  null,
                  m_oThis,
                  oArgs);

         return oReturnValue;
      }

      /// <summary>
      /// Three points in order; the lower-case point3 name has no effect on positional binding.
      /// </summary>
      public virtual object Mirror3D(object Point1,
                          object Point2,
                          object point3)
      {
         System.Type inReturnType = m_oThis.GetType();
         object[] oArgs = new object[] {Point1, Point2, point3};
         object oReturnValue =
                  inReturnType.InvokeMember("Mirror3D",
                  BindingFlags.InvokeMethod,
                  null,
                  m_oThis,
                  oArgs);

         return oReturnValue;
      }

      /// <summary>
      /// ScaleFactor is not screened, so zero or negative values reach the live member as given.
      /// </summary>
      public virtual void ScaleEntity(object BasePoint,
                          double ScaleFactor)
      {
         System.Type inReturnType = m_oThis.GetType();
         object[] oArgs = new object[] {BasePoint, ScaleFactor};
         inReturnType.InvokeMember("ScaleEntity", 
                  BindingFlags.InvokeMethod, 
                  null, 
                  m_oThis, 
                  oArgs);
      }

      /// <summary>
      /// The matrix goes through as one object argument; its size and element type are not checked.
      /// </summary>
      public virtual void TransformBy(object TransformationMatrix)
      {
         System.Type inReturnType = m_oThis.GetType();
         object[] oArgs = new object[] {TransformationMatrix};
         inReturnType.InvokeMember("TransformBy", 
                  BindingFlags.InvokeMethod, 
                  null, 
                  m_oThis, 
                  oArgs);
      }

      /// <summary>
      /// Takes no arguments and returns nothing.
      /// </summary>
      public virtual void Update()
      {
         System.Type inReturnType = m_oThis.GetType();
         object[] oArgs = new object[]{};
         inReturnType.InvokeMember("Update", 
                  BindingFlags.InvokeMethod, 
                  null, 
                  m_oThis, 
                  oArgs);
      }

      /// <summary>
      /// Both parameters are outputs here, so modifier slots 0 and 1 are both set and both array
      /// entries are read back.
      /// </summary>
      public virtual void GetBoundingBox(out object MinPoint,
                          out object MaxPoint)
      {
         // These initial nulls exist only so the out variables can be placed in oArgs.
         MinPoint = null;
         MaxPoint = null;

         System.Type inReturnType = m_oThis.GetType();
         object[] oArgs = new object[] {MinPoint, MaxPoint};
         ParameterModifier modifier1 = new ParameterModifier(2); //2 parameters
         modifier1[0] = true;
         modifier1[1] = true;
         ParameterModifier[] modifiers = { modifier1 };

         // The overload with modifiers is needed for by-reference passing to take effect.
         inReturnType.InvokeMember("GetBoundingBox",
                  BindingFlags.InvokeMethod,
                  null,
                  m_oThis,
                  oArgs,
                  modifiers,
                  CultureInfo.CurrentCulture,
                  null);

         // InvokeMember writes results into oArgs, not into MinPoint and MaxPoint, hence this
         // copy.
         MinPoint = oArgs[0];
         MaxPoint = oArgs[1];
      }

      /// <summary>
      /// option is an enum passed boxed. The result is returned raw, so its shape when nothing
      /// intersects is up to the live object.
      /// </summary>
      public virtual object IntersectWith(object IntersectObject,
                          Mirilix.Interop.acad.AcExtendOption option)
      {
         System.Type inReturnType = m_oThis.GetType();
         object[] oArgs = new object[] {IntersectObject, option};
         object oReturnValue =
                  inReturnType.InvokeMember("IntersectWith",
                  BindingFlags.InvokeMethod,
                  null,
                  m_oThis,
                  oArgs);

         return oReturnValue;
      }

      /// <summary>
      /// Forwards ToString to the live object and casts the answer to string; a non-string result
      /// throws.
      /// </summary>
      public virtual String ToString()
      {
         System.Type inReturnType = m_oThis.GetType();
         object[] oArgs = new object[]{};
         object oReturnValue =
                  inReturnType.InvokeMember("ToString",
                  BindingFlags.InvokeMethod,
                  null,
                  m_oThis,
                  oArgs);

         return (String)oReturnValue;
      }

      public virtual object GetLifetimeService()
      {
         System.Type inReturnType = m_oThis.GetType();
         object[] oArgs = new object[]{};
         object oReturnValue =
                  inReturnType.InvokeMember("GetLifetimeService",
                  BindingFlags.InvokeMethod,
                  null,
                  m_oThis,
                  oArgs);

         return oReturnValue;
      }

      public virtual object InitializeLifetimeService()
      {
         System.Type inReturnType = m_oThis.GetType();
         object[] oArgs = new object[]{};
         object oReturnValue =
                  inReturnType.InvokeMember("InitializeLifetimeService",
                  BindingFlags.InvokeMethod,
                  null,
                  m_oThis,
                  oArgs);

         return oReturnValue;
      }

      /// <summary>
      /// Forwards requestedType and casts the result to ObjRef.
      /// </summary>
      public virtual System.Runtime.Remoting.ObjRef CreateObjRef(System.Type requestedType)
      {
         System.Type inReturnType = m_oThis.GetType();
         object[] oArgs = new object[] {requestedType};
         object oReturnValue =
                  inReturnType.InvokeMember("CreateObjRef",
                  BindingFlags.InvokeMethod,
                  null,
                  m_oThis,
                  oArgs);

         return (System.Runtime.Remoting.ObjRef)oReturnValue;
      }

      /// <summary>
      /// Only an AcadEntity argument is unwrapped. An AcadPlotConfigurations, or any other wrapper,
      /// reaches the live Equals as the wrapper itself.
      /// </summary>
      public virtual Boolean Equals(object obj)
      {
         System.Type inReturnType = m_oThis.GetType();
         object[] oArgs = new object[] {obj is AcadEntity ? ((AcadEntity)obj).MirilixInteropHandle : obj};
         object oReturnValue =
                  inReturnType.InvokeMember("Equals",
                  BindingFlags.InvokeMethod,
                  null,
                  m_oThis,
                  oArgs);

         return (Boolean)oReturnValue;
      }

      /// <summary>
      /// Taken from the live object, independent of the reference comparison that == performs.
      /// </summary>
      public virtual Int32 GetHashCode()
      {
         System.Type inReturnType = m_oThis.GetType();
         object[] oArgs = new object[]{};
         object oReturnValue =
                  inReturnType.InvokeMember("GetHashCode",
                  BindingFlags.InvokeMethod,
                  null,
                  m_oThis,
                  oArgs);

         return (Int32)oReturnValue;
      }

      /// <summary>
      /// Asks the live object for GetType by name; the answer must be a Type or the cast throws.
      /// </summary>
      public virtual Type GetType()
      {
         System.Type inReturnType = m_oThis.GetType();
         object[] oArgs = new object[]{};
         object oReturnValue =
                  inReturnType.InvokeMember("GetType",
                  BindingFlags.InvokeMethod,
                  null,
                  m_oThis,
                  oArgs);

         return (Type)oReturnValue;
      }

   }
}
