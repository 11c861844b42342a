/*
 * Presents a late-bound automation object, held as a plain object, through typed members and a
 * Modified event. Each property and method asks the held object for its runtime type and forwards
 * the call by name through Type.InvokeMember. Results are cast to the declared type or wrapped in
 * new AcadDatabase, AcadDictionary or AcadSection instances. The held object comes from the
 * constructor or from the explicit conversion from ObjectWrapper, and the MirilixInteropHandle
 * setter can replace it. The == operator compares held objects by reference, while Equals,
 * GetHashCode, ToString and GetType are answered by the held object itself.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Remoting;
using System.Security.Permissions;
using System.Globalization;
namespace Mirilix.Interop.acad
{
	[ComSourceInterfaces(typeof(IAcadObjectEvents))]
	[DefaultMember("Item")]
	[Guid("109786BA-4BEB-44F2-94E9-8F079AC78137")]
	public class AcadSectionManager : InteropMirilixBase, IAcadSectionManager, IAcadObject, IEnumerable, IAcadObjectEvents_Event
	{
		/// <summary>
		/// The target of every forwarded call; its type is looked up again on each call, so a value
		/// assigned through MirilixInteropHandle is used from the next call onward.
		/// </summary>
		private object m_oThis;
		private IAcadObjectEvents_EventProvider m_oEventProvider;
		public IAcadObjectEvents_EventProvider EventProvider
		{
			get
			{
				// The provider is created once, bound to the handle held at first access, and
				// reused afterwards; replacing MirilixInteropHandle later does not rebind it.
				if (m_oEventProvider != null)
				{
				    return m_oEventProvider;
				}
			    m_oEventProvider = new IAcadObjectEvents_EventProvider(m_oThis);
			    return m_oEventProvider;
			}
		}

        /// <summary>
        /// Adding or removing a handler goes through EventProvider, so the first subscription or
        /// removal is what creates the provider from the current handle.
        /// </summary>
        public event IAcadObjectEvents_ModifiedEventHandler Modified
        {
            add
            {
                EventProvider.Modified += value;
            }
            remove
            {
                EventProvider.Modified -= value;
            }
        }
		/// <summary>
		/// Builds a fresh wrapper around obj.Value; a null obj throws NullReferenceException when
		/// Value is read.
		/// </summary>
		public static explicit operator AcadSectionManager(ObjectWrapper obj)
		{
			return new AcadSectionManager(obj.Value);
		}
		/// <summary>
		/// The same instance or two nulls give true and a single null gives false; otherwise the
		/// handles are compared with object ==, that is by reference, so distinct handle objects
		/// count as unequal whatever their own Equals would answer.
		/// </summary>
		public static bool operator ==(AcadSectionManager a, AcadSectionManager b)
		{
		    if (ReferenceEquals(a, b))
		    {
		        return true;
		    }
		    if ((object)a == null || (object)b == null)
		    {
		        return false;
		    }
		    return a.MirilixInteropHandle == b.MirilixInteropHandle;
		}
        public static bool operator !=(AcadSectionManager a, AcadSectionManager b)
        {
            return !(a == b);
        }
		/// <summary>
		/// The handle is passed to the base constructor and also kept in m_oThis, which every
		/// member below reads.
		/// </summary>
		public AcadSectionManager(object acadObjectHandle)
			: base(acadObjectHandle)
		{
			m_oThis = acadObjectHandle;
		}
		public virtual string Handle
		{
			get
			{
				Type type = m_oThis.GetType();
				// GetProperty asks the handle's runtime type for a property by name; for a COM
				// object the name is resolved by late binding, so a wrong name shows up only as an
				// exception at run time.
				object result = type.InvokeMember("Handle", BindingFlags.GetProperty, null, m_oThis, null);
				return (string)result;
			}
		}
		public virtual string ObjectName
		{
			get
			{
				Type type = m_oThis.GetType();
				object result = type.InvokeMember("ObjectName", BindingFlags.GetProperty, null, m_oThis, null);
				return (string)result;
			}
		}
		public virtual long ObjectID
		{
			get
			{
				Type type = m_oThis.GetType();
				object result = type.InvokeMember("ObjectID", BindingFlags.GetProperty, null, m_oThis, null);
				// The (long) cast unboxes, so it succeeds only when the call returns a boxed long;
				// the int and bool casts in the other getters have the same requirement.
				return (long)result;
			}
		}
		public virtual object Application
		{
			get
			{
				Type type = m_oThis.GetType();
				return type.InvokeMember("Application", BindingFlags.GetProperty, null, m_oThis, null);
			}
		}
		public virtual AcadDatabase Database
		{
			get
			{
				Type type = m_oThis.GetType();
				object result = type.InvokeMember("Database", BindingFlags.GetProperty, null, m_oThis, null);
				// Each read wraps the result in a new AcadDatabase; no wrapper is cached between
				// reads.
				return new AcadDatabase(result);
			}
		}
		public virtual bool HasExtensionDictionary
		{
			get
			{
				Type type = m_oThis.GetType();
				object result = type.InvokeMember("HasExtensionDictionary", BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)result;
			}
		}
		public virtual long OwnerID
		{
			get
			{
				Type type = m_oThis.GetType();
				object result = type.InvokeMember("OwnerID", BindingFlags.GetProperty, null, m_oThis, null);
				return (long)result;
			}
		}
		public virtual object Document
		{
			get
			{
				Type type = m_oThis.GetType();
				return type.InvokeMember("Document", BindingFlags.GetProperty, null, m_oThis, null);
			}
		}
		public virtual int Count
		{
			get
			{
				Type type = m_oThis.GetType();
				object result = type.InvokeMember("Count", BindingFlags.GetProperty, null, m_oThis, null);
				return (int)result;
			}
		}
		public virtual object MirilixInteropHandle
		{
			get
			{
				return m_oThis;
			}
            set { m_oThis = value; }

		}
		public virtual void GetXData(string AppName, out object XDataType, out object XDataValue)
		{
			// The out parameters must be assigned before they are placed in argValues, so both
			// start as null and go out as initial values.
			XDataType = null;
			XDataValue = null;
		    var type = m_oThis.GetType();
			object[] args;
			ParameterModifier[] modifiers;
			object[] argValues = new object[3];
			argValues[0] = AppName;
			argValues[1] = XDataType;
			argValues[2] = XDataValue;
			args = argValues;
			// Marking positions 1 and 2 as by-reference makes the late-bound call write its
			// outputs back into args; without the modifier args[1] and args[2] would still hold
			// null afterwards.
			ParameterModifier parameterModifier = new ParameterModifier(3);
			parameterModifier[1] = true;
			parameterModifier[2] = true;
			ParameterModifier[] modifierArray = new ParameterModifier[1];
			modifierArray[0] = parameterModifier;
			modifiers = modifierArray;
			type.InvokeMember("GetXData", BindingFlags.InvokeMethod, null, m_oThis, args, modifiers,
				CultureInfo.CurrentCulture, null);
			// The outputs are read from args, the array that was passed in, not from argValues'
			// original contents.
			XDataType = args[1];
			XDataValue = args[2];
		}
		public virtual void SetXData(object XDataType, object XDataValue)
		{
			Type type = m_oThis.GetType();
			object[] args;
			object[] argValues = new object[2];
			argValues[0] = XDataType;
			argValues[1] = XDataValue;
			args = argValues;
			// Both values go through unchanged as by-value arguments, with no modifier.
			type.InvokeMember("SetXData", BindingFlags.InvokeMethod, null, m_oThis, args);
		}
		public virtual void Delete()
		{
			Type type = m_oThis.GetType();
			object[] args = new object[0];
			type.InvokeMember("Delete", BindingFlags.InvokeMethod, null, m_oThis, args);
		}
		public virtual AcadDictionary GetExtensionDictionary()
		{
			Type type = m_oThis.GetType();
			object[] args = new object[0];
			object result = type.InvokeMember("GetExtensionDictionary", BindingFlags.InvokeMethod, null, m_oThis, args);
			return new AcadDictionary(result);
		}
		public virtual void Erase()
		{
			Type type = m_oThis.GetType();
			object[] args = new object[0];
			type.InvokeMember("Erase", BindingFlags.InvokeMethod, null, m_oThis, args);
		}
		/// <summary>
		/// Index is forwarded unconverted, so whichever index types the held object accepts can be
		/// used; each call returns a new AcadSection wrapper.
		/// </summary>
		public virtual IAcadSection Item(object Index)
		{
			Type type = m_oThis.GetType();
			object[] args;
			object result;
			object[] argValues = new object[1];
			argValues[0] = Index;
			args = argValues;
			result = type.InvokeMember("Item", BindingFlags.InvokeMethod, null, m_oThis, args);
			return new AcadSection(result);
		}
		public virtual IEnumerator GetEnumerator()
		{
			Type type = m_oThis.GetType();
			object[] args = new object[0];
			object result = type.InvokeMember("GetEnumerator", BindingFlags.InvokeMethod, null, m_oThis, args);
			// The result is cast to IEnumerator, which throws InvalidCastException if it is not
			// one, and then wrapped so that enumeration is typed as IAcadSection.
			InteropGenericEnumerator<IAcadSection> interopGenericEnumerator = new InteropGenericEnumerator<IAcadSection>((IEnumerator)result);
			return interopGenericEnumerator;
		}
		public virtual IAcadSection GetLiveSection()
		{
			Type type = m_oThis.GetType();
			object[] args = new object[0];
			object result = type.InvokeMember("GetLiveSection", BindingFlags.InvokeMethod, null, m_oThis, args);
			return new AcadSection(result);
		}
		/// <summary>
		/// pBaseName is forwarded as-is and the returned value is unboxed as a string.
		/// </summary>
		public virtual string GetUniqueSectionName(string pBaseName)
		{
			Type type = m_oThis.GetType();
			object[] args;
			object result;
			object[] argValues = new object[1];
			argValues[0] = pBaseName;
			args = argValues;
			result = type.InvokeMember("GetUniqueSectionName", BindingFlags.InvokeMethod, null, m_oThis, args);
			return (string)result;
		}
		public virtual string ToString()
		{
			Type type = m_oThis.GetType();
			object[] args = new object[0];
			object result = type.InvokeMember("ToString", BindingFlags.InvokeMethod, null, m_oThis, args);
			return (string)result;
		}
		public virtual object GetLifetimeService()
		{
			Type type = m_oThis.GetType();
			object[] args = new object[0];
			object result = type.InvokeMember("GetLifetimeService", BindingFlags.InvokeMethod, null, m_oThis, args);
			return result;
		}
		public virtual object InitializeLifetimeService()
		{
			Type type = m_oThis.GetType();
			object[] args = new object[0];
			object result = type.InvokeMember("InitializeLifetimeService", BindingFlags.InvokeMethod, null, m_oThis, args);
			return result;
		}
		public virtual ObjRef CreateObjRef(Type requestedType)
		{
			Type type = m_oThis.GetType();
			object[] args;
			object result;
			object[] argValues = new object[1];
			argValues[0] = requestedType;
			args = argValues;
			result = type.InvokeMember("CreateObjRef", BindingFlags.InvokeMethod, null, m_oThis, args);
			return (ObjRef)result;
		}
		public virtual bool Equals(object obj)
		{
			Type type = m_oThis.GetType();
			object[] args;
			object result;
			object[] argValues = new object[1];
			// When the argument is another AcadSectionManager, its handle is sent instead of the
			// wrapper, so the held object compares handle with handle; any other argument is sent
			// as-is.
			argValues[0] = obj is AcadSectionManager ? ((AcadSectionManager)obj).MirilixInteropHandle : obj;
			args = argValues;
			result = type.InvokeMember("Equals", BindingFlags.InvokeMethod, null, m_oThis, args);
			return (bool)result;
		}
		/// <summary>
		/// The hash comes from the held object, not from this wrapper.
		/// </summary>
		public virtual int GetHashCode()
		{
			Type type = m_oThis.GetType();
			object[] args = new object[0];
			object result = type.InvokeMember("GetHashCode", BindingFlags.InvokeMethod, null, m_oThis, args);
			return (int)result;
		}
		/// <summary>
		/// Returns the Type that the held object's own GetType reports; the forwarding code in this
		/// class calls m_oThis.GetType() directly and does not go through this method.
		/// </summary>
		public virtual Type GetType()
		{
			Type type = m_oThis.GetType();
			object[] args = new object[0];
			object result = type.InvokeMember("GetType", BindingFlags.InvokeMethod, null, m_oThis, args);
			return (Type)result;
		}
	}
}
