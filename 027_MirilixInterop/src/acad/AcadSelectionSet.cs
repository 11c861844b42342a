/*
 * Wraps a late-bound selection-set object whose elements are read through Count, Item or foreach.
 * The Select family, AddItems, RemoveItems, Clear, Erase and Delete are forwarded to it. Each call
 * looks up the named member on the runtime type of m_oThis with Type.InvokeMember and passes the
 * arguments by position, so their order must match the target's signature. Elements come back
 * wrapped as AcadEntity, both from Item and from the enumerator GetEnumerator builds. Nothing is
 * cached locally: Count and Name are read from the target on every access, so each read returns
 * whatever the target reports at that moment.
 */
using System;
using System.Runtime.InteropServices;
using Mirilix;
using System.Reflection;
using System.Collections;

namespace Mirilix.Interop.acad
{
	/// <summary>
	/// Contains the Mirilix.Interop.acad _AcadSelectionSet Interface Wrapper Class
	/// </summary>
	[System.Reflection.DefaultMemberAttribute("Item")]
	[Guid("2B8622C5-9DB4-46A7-87C8-BC2F3EF58A6D")]
	public class AcadSelectionSet : InteropMirilixBase, IAcadSelectionSet, System.Collections.IEnumerable
	{
		/// <summary>
		/// The target of every forwarded call; it is assigned by the constructor and replaceable
		/// through MirilixInteropHandle.
		/// </summary>
		private object m_oThis;
		
		/// <summary>Mirilix Interop explicit cast overloading routine</summary>
		/// <param name="obj">Interop Object Wrapper</param>
		public static explicit operator AcadSelectionSet (ObjectWrapper obj)
		{
			// Wraps the ObjectWrapper's Value as a new handle; a null argument throws
			// NullReferenceException.
			return new AcadSelectionSet(obj.Value);
		}
		
		/// <summary>Mirilix Interop equals overloading routine:</summary>
		/// <param name="a">First Object to Compare</param>
		/// <param name="b">Second Object to Compare</param>
		public static bool operator == (AcadSelectionSet a, AcadSelectionSet b)
		{
			// Identical references, including two nulls, are equal.
			if (object.ReferenceEquals(a,b) == true)
			{
				return (bool) true;
			}
			if (((object)a!=null) && ((object)b!=null))
			{
				// A reference comparison of the two handles: wrappers from two separate Item calls
				// match only if the target returned the same handle object both times.
				return (bool) (a.MirilixInteropHandle==b.MirilixInteropHandle);
			}
			else
			{
				return (bool) false;
			}
		}
		
		/// <summary>AcadSelectionSet Interop not-equals overloading routine:</summary>
		/// <param name="a">First Object to Compare</param>
		/// <param name="b">Second Object to Compare</param>
		public static bool operator != (AcadSelectionSet a, AcadSelectionSet b)
		{
			return !(a==b);
		}
		
		/// <summary>AcadSelectionSet constructor</summary>
		/// <param name="acadObjectHandle">Interop AcadSelectionSet Object</param>
		public AcadSelectionSet(object acadObjectHandle) : base(acadObjectHandle)
		{
			// This field, not the base class, is what the members below read.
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
				// Unboxed to int: a non-int result throws InvalidCastException and null throws
				// NullReferenceException.
				return (int) oResult;
			}
		}
		
		/// <summary>Property Name get routine</summary>
		public virtual string Name
		{
			get
			{
				Type oType = m_oThis.GetType();
				object oResult = new object();
				oResult = oType.InvokeMember("Name", BindingFlags.GetProperty, null, m_oThis, null);
				// A reference cast: a null result returns null, and any non-string throws
				// InvalidCastException.
				return (string) oResult;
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
				// All later calls, including Count, Item and enumeration, go to the new handle.
				m_oThis = value;
			}
		}
		
		/// <summary>Item Method</summary>
		public virtual AcadEntity Item(System.Object Index)
		{
			Type oType = m_oThis.GetType();
			object[] p = new object[] { Index};
			object oRetVal = null;
			// Index is forwarded untouched, so its kind and range are left to the target; whatever
			// the target does with a bad index surfaces through InvokeMember.
			oRetVal = oType.InvokeMember("Item", BindingFlags.InvokeMethod, null, m_oThis, p);
			// Each call returns a fresh AcadEntity wrapper, even for the same index.
			return new AcadEntity(oRetVal);
		}
		
		/// <summary>GetEnumerator Method</summary>
		public virtual IEnumerator GetEnumerator()
		{
			Type oType = m_oThis.GetType();
			object[] p = new object[] { };
			object oRetVal = null;
			oRetVal = oType.InvokeMember("GetEnumerator", BindingFlags.InvokeMethod, null, m_oThis, p);
			// The target's enumerator is cast to IEnumerator, throwing InvalidCastException
			// otherwise, and handed to InteropGenericEnumerator typed on AcadEntity. Because the
			// class implements IEnumerable, a foreach over the set takes this path.
			InteropGenericEnumerator<AcadEntity> enumerator = new InteropGenericEnumerator<AcadEntity>((System.Collections.IEnumerator)oRetVal);
			return enumerator;
		}
		
		/// <summary>Highlight Method</summary>
		public virtual void Highlight(bool bFlag)
		{
			Type oType = m_oThis.GetType();
			object[] p = new object[] { bFlag};
			oType.InvokeMember("Highlight", BindingFlags.InvokeMethod, null, m_oThis, p);
		}
		
		/// <summary>Erase Method</summary>
		public virtual void Erase()
		{
			Type oType = m_oThis.GetType();
			object[] p = new object[] { };
			oType.InvokeMember("Erase", BindingFlags.InvokeMethod, null, m_oThis, p);
		}
		
		/// <summary>Update Method</summary>
		public virtual void Update()
		{
			Type oType = m_oThis.GetType();
			object[] p = new object[] { };
			oType.InvokeMember("Update", BindingFlags.InvokeMethod, null, m_oThis, p);
		}
		
		/// <summary>AddItems Method</summary>
		public virtual void AddItems(System.Object pSelSet)
		{
			Type oType = m_oThis.GetType();
			object[] p = new object[] { pSelSet};
			// pSelSet is passed as the single argument without unwrapping, so a wrapper object
			// passed here reaches the target as the wrapper itself, not as its handle.
			oType.InvokeMember("AddItems", BindingFlags.InvokeMethod, null, m_oThis, p);
		}
		
		/// <summary>RemoveItems Method</summary>
		public virtual void RemoveItems(System.Object Objects)
		{
			Type oType = m_oThis.GetType();
			object[] p = new object[] { Objects};
			// Objects is forwarded the same way, untouched and without unwrapping.
			oType.InvokeMember("RemoveItems", BindingFlags.InvokeMethod, null, m_oThis, p);
		}
		
		/// <summary>Clear Method</summary>
		public virtual void Clear()
		{
			Type oType = m_oThis.GetType();
			object[] p = new object[] { };
			oType.InvokeMember("Clear", BindingFlags.InvokeMethod, null, m_oThis, p);
		}
		
		/// <summary>Select Method</summary>
		public virtual void Select(AcSelect Mode, System.Object Point1, System.Object Point2, System.Object FilterType, System.Object FilterData)
		{
			Type oType = m_oThis.GetType();
			// The five arguments are sent in exactly this order because InvokeMember binds by
			// position; Point1, Point2, FilterType and FilterData are forwarded as given, null
			// included.
			object[] p = new object[] { Mode,Point1,Point2,FilterType,FilterData};
			oType.InvokeMember("Select", BindingFlags.InvokeMethod, null, m_oThis, p);
		}
		
		/// <summary>SelectAtPoint Method</summary>
		public virtual void SelectAtPoint(System.Object Point, System.Object FilterType, System.Object FilterData)
		{
			Type oType = m_oThis.GetType();
			object[] p = new object[] { Point,FilterType,FilterData};
			oType.InvokeMember("SelectAtPoint", BindingFlags.InvokeMethod, null, m_oThis, p);
		}
		
		/// <summary>SelectByPolygon Method</summary>
		public virtual void SelectByPolygon(AcSelect Mode, System.Object PointsList, System.Object FilterType, System.Object FilterData)
		{
			Type oType = m_oThis.GetType();
			object[] p = new object[] { Mode,PointsList,FilterType,FilterData};
			// The same positional rule applies with four arguments, and PointsList is not
			// converted here.
			oType.InvokeMember("SelectByPolygon", BindingFlags.InvokeMethod, null, m_oThis, p);
		}
		
		/// <summary>SelectOnScreen Method</summary>
		public virtual void SelectOnScreen(System.Object FilterType, System.Object FilterData)
		{
			Type oType = m_oThis.GetType();
			object[] p = new object[] { FilterType,FilterData};
			// Only the two filter arguments are sent, in this order.
			oType.InvokeMember("SelectOnScreen", BindingFlags.InvokeMethod, null, m_oThis, p);
		}
		
		/// <summary>Delete Method</summary>
		public virtual void Delete()
		{
			Type oType = m_oThis.GetType();
			object[] p = new object[] { };
			// Forwards the call with no arguments; the wrapper keeps its handle afterwards, so
			// later calls still go to the same target.
			oType.InvokeMember("Delete", BindingFlags.InvokeMethod, null, m_oThis, p);
		}
		
		/// <summary>ToString Method</summary>
		public virtual string ToString()
		{
			Type oType = m_oThis.GetType();
			object[] p = new object[] { };
			object oRetVal = null;
			oRetVal = oType.InvokeMember("ToString", BindingFlags.InvokeMethod, null, m_oThis, p);
			// ToString and the Equals, GetHashCode and GetType below are declared virtual, not
			// override, so they hide object's members. They run only through a reference typed as
			// AcadSelectionSet or a subclass.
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
			// Unwraps an AcadSelectionSet argument to its handle; a null obj is forwarded as null.
			object[] p = new object[] { obj is AcadSelectionSet ? ((AcadSelectionSet)obj).MirilixInteropHandle : obj};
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
			// The hash comes from the target, unboxed to int.
			return (int) oRetVal;
		}
		
		/// <summary>GetType Method</summary>
		public virtual System.Type GetType()
		{
			Type oType = m_oThis.GetType();
			object[] p = new object[] { };
			object oRetVal = null;
			oRetVal = oType.InvokeMember("GetType", BindingFlags.InvokeMethod, null, m_oThis, p);
			// Returns the type reported by the target's own GetType.
			return (System.Type) oRetVal;
		}
	}
}
