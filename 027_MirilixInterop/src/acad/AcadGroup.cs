/*
 * Wraps a late-bound drawing-group object held as a plain object handle and forwards each
 * property, method and event to it by name through Type.InvokeMember. Every member reads m_oThis
 * at call time, so replacing MirilixInteropHandle retargets later calls, while the event provider
 * keeps the handle it captured on first use. Results that are objects come back in new
 * AcadDatabase, AcadDictionary or AcadEntity wrappers, and enumeration goes through
 * InteropGenericEnumerator typed for AcadEntity. Equality between wrappers compares the wrapped
 * handles, not the wrappers.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Globalization;
using System.Runtime.InteropServices;

namespace Mirilix.Interop.acad
{
	[ComSourceInterfaces(typeof(IAcadObjectEvents))]
	[Guid("5D653066-340C-4C20-BAA4-C08F663D7720"), DefaultMember("Item")]
	public class AcadGroup : InteropMirilixBase,IAcadGroup, IAcadObject, IEnumerable, IAcadObjectEvents_Event
	{
		/// <summary>
		/// Handle to the wrapped object; every forwarded call starts from m_oThis.GetType(), so
		/// while this is null each member throws NullReferenceException.
		/// </summary>
		private object m_oThis = null;
		
		#region IAcadObjectEvents_Event Members

		private IAcadObjectEvents_EventProvider m_oEventProvider;
		public IAcadObjectEvents_EventProvider EventProvider
		{
			get
			{
				// The provider is created on first access and keeps the handle it was given then,
				// so a later change to MirilixInteropHandle does not move event subscriptions.
				if( m_oEventProvider == null )
					m_oEventProvider = new IAcadObjectEvents_EventProvider(m_oThis);

				return m_oEventProvider;
			}
		}
		
		
		/// <summary>
		/// Adding or removing a handler goes through EventProvider, so it creates the provider if
		/// no earlier access did.
		/// </summary>
		public event Mirilix.Interop.acad.IAcadObjectEvents_ModifiedEventHandler Modified
		{
			add    { EventProvider.Modified += value; }
			remove { EventProvider.Modified -= value; }
		} 
		#endregion

		/// <summary>
		/// The same handle goes to the base constructor and into m_oThis; nothing is checked here,
		/// so a null handle only fails on the first forwarded call.
		/// </summary>
		public AcadGroup(object acadObjectHandle) : base( acadObjectHandle )
		{
			m_oThis = acadObjectHandle;
		}
		
		
		public virtual string Handle
		{
			get
			{
				// Each getter follows this pattern: take the runtime type of the wrapped object,
				// read the named property with an empty argument array, then cast the result,
				// which throws InvalidCastException if the target returns another type.
				System.Type classType = m_oThis.GetType();
				object ret = classType.InvokeMember("Handle", BindingFlags.GetProperty
					, null, m_oThis, new object []{});
				
				return (string) ret;
			}
		}
		
		
		public virtual string ObjectName
		{
			get
			{
				System.Type classType = m_oThis.GetType();
				object ret = classType.InvokeMember("ObjectName", BindingFlags.GetProperty
					, null, m_oThis, new object []{});
				
				return (string) ret;
			}
		}
		
		
		public virtual long ObjectID
		{
			get
			{
				System.Type classType = m_oThis.GetType();
				object ret = classType.InvokeMember("ObjectID", BindingFlags.GetProperty
					, null, m_oThis, new object []{});
				
				// (long) ret is an unboxing conversion, so it succeeds only when the returned
				// object is a boxed Int64; a boxed Int32 throws InvalidCastException.
				return (long) ret;
			}
		}
		
		
		public virtual object Application
		{
			get
			{
				System.Type classType = m_oThis.GetType();
				object ret = classType.InvokeMember("Application", BindingFlags.GetProperty
					, null, m_oThis, new object []{});
				
				return ret;
			}
		}
		
		
		public virtual AcadDatabase Database
		{
			get
			{
				System.Type classType = m_oThis.GetType();
				object ret = classType.InvokeMember("Database", BindingFlags.GetProperty
					, null, m_oThis, new object []{});
				
				// A new AcadDatabase wrapper is built on every read, so two reads give two
				// distinct wrappers around whatever the target returned.
				return new AcadDatabase(ret);
			}
		}
		
		
		public virtual bool HasExtensionDictionary
		{
			get
			{
				System.Type classType = m_oThis.GetType();
				object ret = classType.InvokeMember("HasExtensionDictionary", BindingFlags.GetProperty
					, null, m_oThis, new object []{});
				
				return (bool) ret;
			}
		}
		
		
		public virtual long OwnerID
		{
			get
			{
				System.Type classType = m_oThis.GetType();
				object ret = classType.InvokeMember("OwnerID", BindingFlags.GetProperty
					, null, m_oThis, new object []{});
				
				return (long) ret;
			}
		}
		
		
		public virtual object Document
		{
			get
			{
				System.Type classType = m_oThis.GetType();
				object ret = classType.InvokeMember("Document", BindingFlags.GetProperty
					, null, m_oThis, new object []{});
				
				return ret;
			}
		}
		
		
		public virtual int Count
		{
			get
			{
				System.Type classType = m_oThis.GetType();
				object ret = classType.InvokeMember("Count", BindingFlags.GetProperty
					, null, m_oThis, new object []{});
				
				return (int) ret;
			}
		}

		/// <summary>
		/// Write-only: the target receives value.MirilixInteropHandle, the handle inside the color
		/// wrapper rather than the wrapper itself, so a null value throws NullReferenceException
		/// before the call is made.
		/// </summary>
		public virtual AcadAcCmColor TrueColor
		{
			set
			{
				System.Type classType = m_oThis.GetType();
				classType.InvokeMember("TrueColor", BindingFlags.SetProperty
					, null, m_oThis, new object[] {value.MirilixInteropHandle});
			}
		}
		
		
		/// <summary>
		/// Like the other setters without a getter here, value goes over as the single argument of
		/// a by-name property set.
		/// </summary>
		public virtual string Layer
		{
			set
			{
				System.Type classType = m_oThis.GetType();
				classType.InvokeMember("Layer", BindingFlags.SetProperty
					, null, m_oThis, new object[] {value});
			}
		}
		
		
		public virtual string Linetype
		{
			set
			{
				System.Type classType = m_oThis.GetType();
				classType.InvokeMember("Linetype", BindingFlags.SetProperty
					, null, m_oThis, new object[] {value});
			}
		}
		
		
		public virtual double LinetypeScale
		{
			set
			{
				System.Type classType = m_oThis.GetType();
				classType.InvokeMember("LinetypeScale", BindingFlags.SetProperty
					, null, m_oThis, new object[] {value});
			}
		}
		
		
		public virtual bool Visible
		{
			set
			{
				System.Type classType = m_oThis.GetType();
				classType.InvokeMember("Visible", BindingFlags.SetProperty
					, null, m_oThis, new object[] {value});
			}
		}
		
		
		public virtual string PlotStyleName
		{
			set
			{
				System.Type classType = m_oThis.GetType();
				classType.InvokeMember("PlotStyleName", BindingFlags.SetProperty
					, null, m_oThis, new object[] {value});
			}
		}
		
		
		public virtual ACAD_LWEIGHT Lineweight
		{
			set
			{
				System.Type classType = m_oThis.GetType();
				classType.InvokeMember("Lineweight", BindingFlags.SetProperty
					, null, m_oThis, new object[] {value});
			}
		}
		
		
		public virtual string Name
		{
			get
			{
				System.Type classType = m_oThis.GetType();
				object ret = classType.InvokeMember("Name", BindingFlags.GetProperty
					, null, m_oThis, new object []{});
				
				return (string) ret;
			}
			set
			{
				System.Type classType = m_oThis.GetType();
				classType.InvokeMember("Name", BindingFlags.SetProperty
					, null, m_oThis, new object[] {value});
			}
		}		

		public virtual string Material
		{
			set
			{
				System.Type classType = m_oThis.GetType();
				classType.InvokeMember("Material", BindingFlags.SetProperty
					, null, m_oThis, new object[] {value});
			}
		}

		public virtual AcColor color
		{
			set
			{
				System.Type classType = m_oThis.GetType();
				classType.InvokeMember("color", BindingFlags.SetProperty
					, null, m_oThis, new object[] {value});
			}
		}

		/// <summary>
		/// Equality and the TrueColor setter of other wrappers reach the underlying object through
		/// this property; setting it changes the target of every later call except event
		/// subscriptions.
		/// </summary>
		public virtual object MirilixInteropHandle
		{
			get { return m_oThis; }
			set { m_oThis = value; }
		}
		
		
		// Operators
		public static explicit operator AcadGroup( ObjectWrapper obj )
		{
			// The handle comes from obj.Value; a null obj throws NullReferenceException when Value
			// is read.
			return new AcadGroup(obj.Value);
		}

		public static bool operator == (AcadGroup a, AcadGroup b)
		{
		    // The same reference, including both sides null, gives true before either handle is
		    // read.
		    if (Object.ReferenceEquals(a, b))
		    {
		        return true;
		    }		   

		    // Casting to object makes these null tests use reference comparison instead of calling
		    // this operator again.
		    if ((object)a == null || (object)b == null)
		    {
		        return false;
		    }

		    // Both handles are typed object, so == is reference equality: two wrappers built on
		    // the same handle are equal, while wrappers on different handle instances are not,
		    // even if the target would treat them as the same.
		    return a.MirilixInteropHandle == b.MirilixInteropHandle;
		}

		public static bool operator != (AcadGroup a, AcadGroup b)
		{
		    return !(a == b);
		}

				
		public virtual void GetXData(string AppName, out object XDataType, out object XDataValue)
		{
			// The out parameters must be assigned before they are read, and these nulls also seed
			// the argument array below.
			XDataType = null; XDataValue = null;
			System.Type classType = m_oThis.GetType();
			object [] oArgList;
			ParameterModifier oParamModifiers;
			ParameterModifier [] oParamsModifier;
				
			oArgList = new object[]{AppName, XDataType, XDataValue} ;
				
			// Marking positions 1 and 2 as by-reference lets the late-bound call write the type
			// and value back into oArgList; position 0, AppName, stays by value.
			oParamModifiers = new ParameterModifier(3);
			oParamModifiers[1] = true;
			oParamModifiers[2] = true;
				
			oParamsModifier = new ParameterModifier [1];
			oParamsModifier[0] = oParamModifiers;
			classType.InvokeMember("GetXData"
				, BindingFlags.InvokeMethod
				, null, m_oThis, oArgList, oParamsModifier, CultureInfo.CurrentCulture, null);
					
			// Example: oArgList starts as {AppName, null, null}; after the call slots 1 and 2 hold
			// what the target wrote, and those go to the out parameters.
			XDataType = oArgList [1];
			XDataValue = oArgList [2];
		}
		
		
		public virtual void SetXData(object XDataType, object XDataValue)
		{
			System.Type classType = m_oThis.GetType();
			object [] oArgList;
				
			oArgList = new object []{XDataType, XDataValue} ;
				
			// Both values are passed unchanged as two positional arguments, so checking their
			// shape is left to the target.
			classType.InvokeMember("SetXData"
				, BindingFlags.InvokeMethod
				, null, m_oThis, oArgList);
		}
		
		
		public virtual void Delete()
		{
			System.Type classType = m_oThis.GetType();
					
			// Forwards with no arguments; a failure inside the target surfaces from InvokeMember
			// wrapped in TargetInvocationException.
			classType.InvokeMember("Delete" , BindingFlags.InvokeMethod
				, null, m_oThis, new object []{});
		}

		
		public virtual AcadDictionary GetExtensionDictionary()
		{
			System.Type classType = m_oThis.GetType();
					
			object ret = classType.InvokeMember("GetExtensionDictionary" , BindingFlags.InvokeMethod
				, null, m_oThis, new object []{});
				
			return new AcadDictionary(ret);
		}
		
		
		public virtual void Erase()
		{
			System.Type classType = m_oThis.GetType();
					
			classType.InvokeMember("Erase" , BindingFlags.InvokeMethod
				, null, m_oThis, new object []{});
		}

		
		public virtual AcadEntity Item(object Index)
		{
			System.Type classType = m_oThis.GetType();
			object [] oArgList;
			object ret;
				
			oArgList = new object []{Index} ;
				
			// Index is passed through untouched.
			ret = classType.InvokeMember("Item"
				, BindingFlags.InvokeMethod
				, null, m_oThis, oArgList);
			// The result is always wrapped as a general AcadEntity, whatever kind of entity the
			// target returned.
			return new AcadEntity(ret);
		}
		
		
		public virtual IEnumerator GetEnumerator()
		{
			System.Type classType = m_oThis.GetType();
				
			object ret = classType.InvokeMember("GetEnumerator"
				, BindingFlags.InvokeMethod
				, null, m_oThis, new object []{});
				
			// The target's result must implement IEnumerator, or this cast throws
			// InvalidCastException; it is then handed to InteropGenericEnumerator typed for
			// AcadEntity.
			InteropGenericEnumerator<Mirilix.Interop.acad.AcadEntity> enumerator =
				new InteropGenericEnumerator<Mirilix.Interop.acad.AcadEntity>((IEnumerator) ret);
			return enumerator;
			
		}

		
		public virtual void Highlight(bool HighlightFlag)
		{
			System.Type classType = m_oThis.GetType();
			object [] oArgList;
				
			oArgList = new object []{HighlightFlag} ;
				
			classType.InvokeMember("Highlight"
				, BindingFlags.InvokeMethod
				, null, m_oThis, oArgList);
		}
		
		
		public virtual void AppendItems(object Objects)
		{
			System.Type classType = m_oThis.GetType();
			object [] oArgList;
				
			oArgList = new object []{Objects} ;
				
			// Objects is forwarded as one argument rather than spread, so a collection reaches the
			// target as a single value; RemoveItems below does the same.
			classType.InvokeMember("AppendItems"
				, BindingFlags.InvokeMethod
				, null, m_oThis, oArgList);
		}
		
		
		public virtual void RemoveItems(object Objects)
		{
			System.Type classType = m_oThis.GetType();
			object [] oArgList;
				
			oArgList = new object []{Objects} ;
				
			classType.InvokeMember("RemoveItems"
				, BindingFlags.InvokeMethod
				, null, m_oThis, oArgList);
		}

		
		public virtual void Update()
		{
			System.Type classType = m_oThis.GetType();
					
			classType.InvokeMember("Update" , BindingFlags.InvokeMethod
				, null, m_oThis, new object []{});
		}

		
		public virtual string ToString()
		{
			// Declared virtual rather than override, so this hides object.ToString: only calls
			// made through an AcadGroup-typed reference reach the target, and Equals, GetHashCode
			// and GetType below behave the same way.
			System.Type classType = m_oThis.GetType();
					
			object ret = classType.InvokeMember("ToString" , BindingFlags.InvokeMethod
				, null, m_oThis, new object []{});
				
			return (string) ret;
		}
		
		#region Overrideless DCOM funcs

		public virtual object GetLifetimeService()
		{
			// These remoting members are forwarded to the target by name like the rest, not
			// answered by the wrapper itself.
			System.Type classType = m_oThis.GetType();
					
			object ret = classType.InvokeMember("GetLifetimeService" , BindingFlags.InvokeMethod
				, null, m_oThis, new object []{});
				
			return ret;
		}
		
		
		public virtual object InitializeLifetimeService()
		{
			System.Type classType = m_oThis.GetType();
					
			object ret = classType.InvokeMember("InitializeLifetimeService" , BindingFlags.InvokeMethod
				, null, m_oThis, new object []{});
				
			return ret;
		}
		
		
		public virtual System.Runtime.Remoting.ObjRef CreateObjRef(System.Type requestedType)
		{
			System.Type classType = m_oThis.GetType();
			object [] oArgList;
			object ret;
				
			oArgList = new object []{requestedType} ;
				
			ret = classType.InvokeMember("CreateObjRef"
				, BindingFlags.InvokeMethod
				, null, m_oThis, oArgList);
			// The target's result is cast to ObjRef, so any other type throws
			// InvalidCastException.
			return (System.Runtime.Remoting.ObjRef) ret;
		}
		
		
		/// <summary>
		/// Another wrapper is replaced by the handle it holds before obj is forwarded.
		/// </summary>
		public virtual bool Equals(object obj)
		{
			System.Type classType = m_oThis.GetType();
			object [] oArgList;
			object ret;
				
			oArgList = new object []{obj is AcadGroup ? ((AcadGroup)obj).MirilixInteropHandle : obj} ;
				
			ret = classType.InvokeMember("Equals"
				, BindingFlags.InvokeMethod
				, null, m_oThis, oArgList);
			// The target's answer is unboxed to bool, so only a boxed Boolean result is accepted.
			return (bool) ret;
		}
		
		
		public virtual int GetHashCode()
		{
			System.Type classType = m_oThis.GetType();
					
			object ret = classType.InvokeMember("GetHashCode" , BindingFlags.InvokeMethod
				, null, m_oThis, new object []{});
				
			// The hash comes from the target, while operator == compares handle references, so the
			// two need not agree for distinct handles.
			return (int) ret;
		}
		
		
		public virtual System.Type GetType()
		{
			// m_oThis.GetType() here is the wrapped object's own runtime type, not this method, so
			// there is no recursion; the target's GetType is then invoked by name and its result
			// cast to Type.
			System.Type classType = m_oThis.GetType();
					
			object ret = classType.InvokeMember("GetType" , BindingFlags.InvokeMethod
				, null, m_oThis, new object []{});
				
			return (System.Type) ret;
		}
		#endregion		
	}
}
