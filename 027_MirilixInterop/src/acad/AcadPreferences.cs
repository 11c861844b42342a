/*
 * Wraps a late-bound preferences object and exposes its settings groups, such as Files, Display,
 * OpenSave and Profiles, each returned as its own wrapper class built around the handle the target
 * hands back. Every member resolves the named property or method on the runtime type of m_oThis
 * through Type.InvokeMember, so names are bound only at call time and a wrong name fails only when
 * that member is used. Nothing is cached: each group property asks the target again and constructs
 * a new wrapper. The == operator compares handles by reference, while Equals defers to the target.
 */
using System;
using System.Runtime.InteropServices;
using Mirilix;
using System.Reflection;

namespace Mirilix.Interop.acad
{
	/// <summary>
	/// Contains the Mirilix.Interop.acad _AcadPreferences Interface Wrapper Class
	/// </summary>
	[Guid("02F066CC-A9C3-471D-B96D-CC260C296722")]
	public class AcadPreferences : InteropMirilixBase, IAcadPreferences
	{
		/// <summary>
		/// The handle every member dispatches on; it is set by the constructor and afterwards
		/// changes only through MirilixInteropHandle.
		/// </summary>
		private object m_oThis;
		
		/// <summary>Mirilix Interop explicit cast overloading routine</summary>
		/// <param name="obj">Interop Object Wrapper</param>
		public static explicit operator AcadPreferences (ObjectWrapper obj)
		{
			// A null ObjectWrapper throws NullReferenceException when its Value is read; otherwise
			// the wrapped value becomes the new handle.
			return new AcadPreferences(obj.Value);
		}
		
		/// <summary>Mirilix Interop equals overloading routine:</summary>
		/// <param name="a">First Object to Compare</param>
		/// <param name="b">Second Object to Compare</param>
		public static bool operator == (AcadPreferences a, AcadPreferences b)
		{
			// The same wrapper twice, or two nulls, are equal without the handles being looked at.
			if (object.ReferenceEquals(a,b) == true)
			{
				return (bool) true;
			}
			if (((object)a!=null) && ((object)b!=null))
			{
				// Object-typed handles compare by reference, so two wrappers match only if they
				// hold the very same handle object.
				return (bool) (a.MirilixInteropHandle==b.MirilixInteropHandle);
			}
			else
			{
				// One argument null and the other not: unequal.
				return (bool) false;
			}
		}
		
		/// <summary>AcadPreferences Interop not-equals overloading routine:</summary>
		/// <param name="a">First Object to Compare</param>
		/// <param name="b">Second Object to Compare</param>
		public static bool operator != (AcadPreferences a, AcadPreferences b)
		{
			return !(a==b);
		}
		
		/// <summary>AcadPreferences constructor</summary>
		/// <param name="acadObjectHandle">Interop AcadPreferences Object</param>
		public AcadPreferences(object acadObjectHandle) : base(acadObjectHandle)
		{
			// The members below use this copy and do not read anything from the base class.
			m_oThis = acadObjectHandle;
		}
		
		/// <summary>Property Application get routine</summary>
		public virtual AcadApplication Application
		{
			get
			{
				Type oType = m_oThis.GetType();
				object oResult = new object();
				oResult = oType.InvokeMember("Application", BindingFlags.GetProperty, null, m_oThis, null);
				return new AcadApplication(oResult);
			}
		}
		
		/// <summary>Property Files get routine</summary>
		public virtual AcadPreferencesFiles Files
		{
			get
			{
				Type oType = m_oThis.GetType();
				object oResult = new object();
				oResult = oType.InvokeMember("Files", BindingFlags.GetProperty, null, m_oThis, null);
				// Each settings-group getter follows this pattern: it fetches the property by
				// name, then wraps whatever the target returned in the matching class, with no
				// null check here.
				return new AcadPreferencesFiles(oResult);
			}
		}
		
		/// <summary>Property Display get routine</summary>
		public virtual AcadPreferencesDisplay Display
		{
			get
			{
				Type oType = m_oThis.GetType();
				object oResult = new object();
				oResult = oType.InvokeMember("Display", BindingFlags.GetProperty, null, m_oThis, null);
				return new AcadPreferencesDisplay(oResult);
			}
		}
		
		/// <summary>Property OpenSave get routine</summary>
		public virtual AcadPreferencesOpenSave OpenSave
		{
			get
			{
				Type oType = m_oThis.GetType();
				object oResult = new object();
				oResult = oType.InvokeMember("OpenSave", BindingFlags.GetProperty, null, m_oThis, null);
				return new AcadPreferencesOpenSave(oResult);
			}
		}
		
		/// <summary>Property Output get routine</summary>
		public virtual AcadPreferencesOutput Output
		{
			get
			{
				Type oType = m_oThis.GetType();
				object oResult = new object();
				oResult = oType.InvokeMember("Output", BindingFlags.GetProperty, null, m_oThis, null);
				return new AcadPreferencesOutput(oResult);
			}
		}
		
		/// <summary>Property System get routine</summary>
		public virtual AcadPreferencesSystem System
		{
			get
			{
				Type oType = m_oThis.GetType();
				object oResult = new object();
				oResult = oType.InvokeMember("System", BindingFlags.GetProperty, null, m_oThis, null);
				// The property named System returns the system-settings group. Type names such as
				// System.Object inside this class still resolve to the namespace, because property
				// names are not considered when a type name is looked up.
				return new AcadPreferencesSystem(oResult);
			}
		}
		
		/// <summary>Property User get routine</summary>
		public virtual AcadPreferencesUser User
		{
			get
			{
				Type oType = m_oThis.GetType();
				object oResult = new object();
				oResult = oType.InvokeMember("User", BindingFlags.GetProperty, null, m_oThis, null);
				return new AcadPreferencesUser(oResult);
			}
		}
		
		/// <summary>Property Drafting get routine</summary>
		public virtual AcadPreferencesDrafting Drafting
		{
			get
			{
				Type oType = m_oThis.GetType();
				object oResult = new object();
				oResult = oType.InvokeMember("Drafting", BindingFlags.GetProperty, null, m_oThis, null);
				return new AcadPreferencesDrafting(oResult);
			}
		}
		
		/// <summary>Property Selection get routine</summary>
		public virtual AcadPreferencesSelection Selection
		{
			get
			{
				Type oType = m_oThis.GetType();
				object oResult = new object();
				oResult = oType.InvokeMember("Selection", BindingFlags.GetProperty, null, m_oThis, null);
				return new AcadPreferencesSelection(oResult);
			}
		}
		
		/// <summary>Property Profiles get routine</summary>
		public virtual AcadPreferencesProfiles Profiles
		{
			get
			{
				Type oType = m_oThis.GetType();
				object oResult = new object();
				oResult = oType.InvokeMember("Profiles", BindingFlags.GetProperty, null, m_oThis, null);
				// Profiles is wrapped like the other groups, so every read makes a new
				// AcadPreferencesProfiles.
				return new AcadPreferencesProfiles(oResult);
			}
		}
		
		/// <summary>Property MirilixInteropHandle get routine</summary>
		public virtual System.Object MirilixInteropHandle
		{
			get
			{
				return m_oThis;
			}
			set
			{
				// Swaps the target for all later calls; no check is made on what kind of object
				// the new value is.
				m_oThis = value;
			}
		}
		
		/// <summary>ToString Method</summary>
		public virtual string ToString()
		{
			Type oType = m_oThis.GetType();
			object[] p = new object[] { };
			object oRetVal = null;
			oRetVal = oType.InvokeMember("ToString", BindingFlags.InvokeMethod, null, m_oThis, p);
			// ToString and the Equals, GetHashCode and GetType below are declared virtual rather
			// than override. They run only through a reference typed as this class; through an
			// object reference, the standard object versions run.
			return (string) oRetVal;
		}
		
		/// <summary>GetLifetimeService Method</summary>
		public virtual object GetLifetimeService()
		{
			Type oType = m_oThis.GetType();
			object[] p = new object[] { };
			object oRetVal = null;
			oRetVal = oType.InvokeMember("GetLifetimeService", BindingFlags.InvokeMethod, null, m_oThis, p);
			// Returned as the raw object the target gives back, without wrapping.
			return oRetVal;
		}
		
		/// <summary>InitializeLifetimeService Method</summary>
		public virtual object InitializeLifetimeService()
		{
			Type oType = m_oThis.GetType();
			object[] p = new object[] { };
			object oRetVal = null;
			oRetVal = oType.InvokeMember("InitializeLifetimeService", BindingFlags.InvokeMethod, null, m_oThis, p);
			return oRetVal;
		}
		
		/// <summary>CreateObjRef Method</summary>
		public virtual System.Runtime.Remoting.ObjRef CreateObjRef(System.Type requestedType)
		{
			Type oType = m_oThis.GetType();
			object[] p = new object[] { requestedType};
			object oRetVal = null;
			oRetVal = oType.InvokeMember("CreateObjRef", BindingFlags.InvokeMethod, null, m_oThis, p);
			// Cast to ObjRef: a null result passes through, and any other type throws
			// InvalidCastException.
			return (System.Runtime.Remoting.ObjRef) oRetVal;
		}
		
		/// <summary>Equals Method</summary>
		public virtual bool Equals(System.Object obj)
		{
			Type oType = m_oThis.GetType();
			// A null obj fails the is test and is forwarded as null, leaving the answer to the
			// target.
			object[] p = new object[] { obj is AcadPreferences ? ((AcadPreferences)obj).MirilixInteropHandle : obj};
			object oRetVal = null;
			// Another wrapper is replaced by the handle it holds before obj is forwarded.
			oRetVal = oType.InvokeMember("Equals", BindingFlags.InvokeMethod, null, m_oThis, p);
			// A result that is not a boxed bool throws InvalidCastException, and null throws
			// NullReferenceException.
			return (bool) oRetVal;
		}
		
		/// <summary>GetHashCode Method</summary>
		public virtual int GetHashCode()
		{
			Type oType = m_oThis.GetType();
			object[] p = new object[] { };
			object oRetVal = null;
			oRetVal = oType.InvokeMember("GetHashCode", BindingFlags.InvokeMethod, null, m_oThis, p);
			// The hash comes from the target object, unboxed to int, not from this wrapper's
			// identity.
			return (int) oRetVal;
		}
		
		/// <summary>GetType Method</summary>
		public virtual System.Type GetType()
		{
			Type oType = m_oThis.GetType();
			object[] p = new object[] { };
			object oRetVal = null;
			oRetVal = oType.InvokeMember("GetType", BindingFlags.InvokeMethod, null, m_oThis, p);
			// Reports the type the target returns from its own GetType, not this wrapper's type.
			return (System.Type) oRetVal;
		}
	}
}
