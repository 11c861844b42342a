/*
 * Wraps a late-bound collection of selection sets and forwards each member by name through
 * Type.InvokeMember on m_oThis. Add and Item hand back their results wrapped as AcadSelectionSet,
 * and enumeration yields the same type through InteropGenericEnumerator, so callers work with that
 * wrapper rather than raw handles. Count is fetched from the target on each read, and == compares
 * handles by reference while Equals asks the target.
 */
using System;
using System.Runtime.InteropServices;
using Mirilix;
using System.Reflection;
using System.Collections;

namespace Mirilix.Interop.acad
{
	/// <summary>
	/// Contains the Mirilix.Interop.acad _AcadSelectionSets Interface Wrapper Class
	/// </summary>
	[System.Reflection.DefaultMemberAttribute("Item")]
	[Guid("660424A5-79B3-4E12-81A3-CE27D057137D")]
	public class AcadSelectionSets : InteropMirilixBase, IAcadSelectionSets, System.Collections.IEnumerable
	{
		/// <summary>
		/// The target handle for all forwarding members; a null value makes them throw
		/// NullReferenceException at GetType.
		/// </summary>
		private object m_oThis;
		
		/// <summary>Mirilix Interop explicit cast overloading routine</summary>
		/// <param name="obj">Interop Object Wrapper</param>
		public static explicit operator AcadSelectionSets (ObjectWrapper obj)
		{
			// A null ObjectWrapper throws NullReferenceException when Value is read.
			return new AcadSelectionSets(obj.Value);
		}
		
		/// <summary>Mirilix Interop equals overloading routine:</summary>
		/// <param name="a">First Object to Compare</param>
		/// <param name="b">Second Object to Compare</param>
		public static bool operator == (AcadSelectionSets a, AcadSelectionSets b)
		{
			// Two references to one wrapper, or two nulls, are equal.
			if (object.ReferenceEquals(a,b) == true)
			{
				return (bool) true;
			}
			if (((object)a!=null) && ((object)b!=null))
			{
				// Handles compare by reference, so a set obtained from Add and the same set
				// obtained from Item give equal wrappers only if the target returned one and the
				// same handle object.
				return (bool) (a.MirilixInteropHandle==b.MirilixInteropHandle);
			}
			else
			{
				return (bool) false;
			}
		}
		
		/// <summary>AcadSelectionSets Interop not-equals overloading routine:</summary>
		/// <param name="a">First Object to Compare</param>
		/// <param name="b">Second Object to Compare</param>
		public static bool operator != (AcadSelectionSets a, AcadSelectionSets b)
		{
			return !(a==b);
		}
		
		/// <summary>AcadSelectionSets constructor</summary>
		/// <param name="acadObjectHandle">Interop AcadSelectionSets Object</param>
		public AcadSelectionSets(object acadObjectHandle) : base(acadObjectHandle)
		{
			// The forwarding members read this field rather than anything in the base class.
			m_oThis = acadObjectHandle;
		}
		
		/// <summary>Property Count get routine</summary>
		public virtual int Count
		{
			get
			{
				Type oType = m_oThis.GetType();
				object oResult = new object();
				oResult = oType.InvokeMember("Count", BindingFlags.GetProperty, null, m_oThis, null);
				// Unboxed to int; a null or non-int result throws.
				return (int) oResult;
			}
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
		
		/// <summary>Property MirilixInteropHandle get routine</summary>
		public virtual System.Object MirilixInteropHandle
		{
			get
			{
				return m_oThis;
			}
			set
			{
				// Later Count, Item, Add and enumeration calls all go to the new handle.
				m_oThis = value;
			}
		}
		
		/// <summary>Item Method</summary>
		public virtual AcadSelectionSet Item(System.Object Index)
		{
			Type oType = m_oThis.GetType();
			object[] p = new object[] { Index};
			object oRetVal = null;
			// Index is passed through untouched, so its kind and range are left to the target.
			oRetVal = oType.InvokeMember("Item", BindingFlags.InvokeMethod, null, m_oThis, p);
			return new AcadSelectionSet(oRetVal);
		}
		
		/// <summary>GetEnumerator Method</summary>
		public virtual IEnumerator GetEnumerator()
		{
			Type oType = m_oThis.GetType();
			object[] p = new object[] { };
			object oRetVal = null;
			oRetVal = oType.InvokeMember("GetEnumerator", BindingFlags.InvokeMethod, null, m_oThis, p);
			// The raw enumerator is cast to IEnumerator and wrapped as InteropGenericEnumerator
			// typed on AcadSelectionSet; this is the path foreach takes.
			InteropGenericEnumerator<AcadSelectionSet> enumerator = new InteropGenericEnumerator<AcadSelectionSet>((System.Collections.IEnumerator)oRetVal);
			return enumerator;
		}
		
		/// <summary>Add Method</summary>
		public virtual AcadSelectionSet Add(string Name)
		{
			Type oType = m_oThis.GetType();
			object[] p = new object[] { Name};
			object oRetVal = null;
			// Name is forwarded as the single argument with no check here for null, empty or
			// duplicate names; whatever the target does in those cases surfaces through
			// InvokeMember.
			oRetVal = oType.InvokeMember("Add", BindingFlags.InvokeMethod, null, m_oThis, p);
			// The returned handle is wrapped in a new AcadSelectionSet.
			return new AcadSelectionSet(oRetVal);
		}
		
		/// <summary>ToString Method</summary>
		public virtual string ToString()
		{
			Type oType = m_oThis.GetType();
			object[] p = new object[] { };
			object oRetVal = null;
			oRetVal = oType.InvokeMember("ToString", BindingFlags.InvokeMethod, null, m_oThis, p);
			// This method and the Equals, GetHashCode and GetType below are declared virtual
			// rather than override, so they hide object's members and run only through a reference
			// typed as this class.
			return (string) oRetVal;
		}
		
		/// <summary>GetLifetimeService Method</summary>
		public virtual object GetLifetimeService()
		{
			Type oType = m_oThis.GetType();
			object[] p = new object[] { };
			object oRetVal = null;
			oRetVal = oType.InvokeMember("GetLifetimeService", BindingFlags.InvokeMethod, null, m_oThis, p);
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
			return (System.Runtime.Remoting.ObjRef) oRetVal;
		}
		
		/// <summary>Equals Method</summary>
		public virtual bool Equals(System.Object obj)
		{
			Type oType = m_oThis.GetType();
			// An AcadSelectionSets argument is unwrapped to its handle before the target compares;
			// null is forwarded as null.
			object[] p = new object[] { obj is AcadSelectionSets ? ((AcadSelectionSets)obj).MirilixInteropHandle : obj};
			object oRetVal = null;
			oRetVal = oType.InvokeMember("Equals", BindingFlags.InvokeMethod, null, m_oThis, p);
			return (bool) oRetVal;
		}
		
		/// <summary>GetHashCode Method</summary>
		public virtual int GetHashCode()
		{
			Type oType = m_oThis.GetType();
			object[] p = new object[] { };
			object oRetVal = null;
			oRetVal = oType.InvokeMember("GetHashCode", BindingFlags.InvokeMethod, null, m_oThis, p);
			return (int) oRetVal;
		}
		
		/// <summary>GetType Method</summary>
		public virtual System.Type GetType()
		{
			Type oType = m_oThis.GetType();
			object[] p = new object[] { };
			object oRetVal = null;
			oRetVal = oType.InvokeMember("GetType", BindingFlags.InvokeMethod, null, m_oThis, p);
			// Returns whatever type the target's own GetType reports.
			return (System.Type) oRetVal;
		}
	}
}
