/*
 * Wraps a late-bound plot object kept as a plain object reference and forwards each property and
 * method to it by name through Type.InvokeMember. Results come back as .NET values or as wrapper
 * classes such as AcadApplication. The constructor stores the handle in m_oThis, which each
 * forwarding member reads at call time, so assigning MirilixInteropHandle retargets all later
 * calls. The == and != operators compare stored handles by reference, while Equals asks the
 * wrapped object after unwrapping a wrapper argument. No state other than the handle is kept, so
 * each read goes back to the target.
 */
using System;
using System.Runtime.InteropServices;
using Mirilix;
using System.Reflection;

namespace Mirilix.Interop.acad
{
	/// <summary>
	/// Contains the Mirilix.Interop.acad _AcadPlot Interface Wrapper Class
	/// </summary>
	[Guid("C8FC79B8-5C16-431E-B345-1165F1D19D47")]
	public class AcadPlot : InteropMirilixBase, IAcadPlot
	{
		/// <summary>
		/// The wrapped target. Each forwarding member calls GetType on it first, so a null handle
		/// makes those members throw NullReferenceException before anything is sent.
		/// </summary>
		private object m_oThis;
		
		/// <summary>Mirilix Interop explicit cast overloading routine</summary>
		/// <param name="obj">Interop Object Wrapper</param>
		public static explicit operator AcadPlot (ObjectWrapper obj)
		{
			// Builds a fresh wrapper around the value held by the ObjectWrapper; a null obj throws
			// NullReferenceException when Value is read.
			return new AcadPlot(obj.Value);
		}
		
		/// <summary>Mirilix Interop equals overloading routine:</summary>
		/// <param name="a">First Object to Compare</param>
		/// <param name="b">Second Object to Compare</param>
		public static bool operator == (AcadPlot a, AcadPlot b)
		{
			if (object.ReferenceEquals(a,b) == true)
			{
				return (bool) true;
			}
			// The casts to object make these plain reference null tests instead of calling this
			// operator again; if only one side is null the result is false.
			if (((object)a!=null) && ((object)b!=null))
			{
				// Both handles are typed object, so this is a reference comparison. Two separate
				// wrappers built on one handle h compare equal, while handles that are different
				// objects compare unequal even if the target would call them equal.
				return (bool) (a.MirilixInteropHandle==b.MirilixInteropHandle);
			}
			else
			{
				return (bool) false;
			}
		}
		
		/// <summary>AcadPlot Interop not-equals overloading routine:</summary>
		/// <param name="a">First Object to Compare</param>
		/// <param name="b">Second Object to Compare</param>
		public static bool operator != (AcadPlot a, AcadPlot b)
		{
			// The exact negation of ==, so the null and handle rules above apply unchanged.
			return !(a==b);
		}
		
		/// <summary>AcadPlot constructor</summary>
		/// <param name="acadObjectHandle">Interop AcadPlot Object</param>
		public AcadPlot(object acadObjectHandle) : base(acadObjectHandle)
		{
			m_oThis = acadObjectHandle;
		}
		
		/// <summary>Property Application get routine</summary>
		public virtual AcadApplication Application
		{
			get
			{
				Type oType = m_oThis.GetType();
				object oResult = new object();
				// Reads the property by name on the runtime type of the handle and wraps the
				// result in a new AcadApplication on each read. Two reads yield distinct wrappers
				// that are equal under == only if the target returned the same handle object.
				oResult = oType.InvokeMember("Application", BindingFlags.GetProperty, null, m_oThis, null);
				return new AcadApplication(oResult);
			}
		}
		
		/// <summary>Property QuietErrorMode get routine</summary>
		public virtual bool QuietErrorMode
		{
			get
			{
				Type oType = m_oThis.GetType();
				object oResult = new object();
				oResult = oType.InvokeMember("QuietErrorMode", BindingFlags.GetProperty, null, m_oThis, null);
				// Unboxing: a result that is not a boxed bool throws InvalidCastException, and a
				// null result throws NullReferenceException.
				return (bool) oResult;
			}
			set
			{
				Type oType = m_oThis.GetType();
				oType.InvokeMember("QuietErrorMode", BindingFlags.SetProperty, null, m_oThis, new object[] { value});
			}
		}
		
		/// <summary>Property NumberOfCopies get routine</summary>
		public virtual int NumberOfCopies
		{
			get
			{
				Type oType = m_oThis.GetType();
				object oResult = new object();
				oResult = oType.InvokeMember("NumberOfCopies", BindingFlags.GetProperty, null, m_oThis, null);
				return (int) oResult;
			}
			set
			{
				Type oType = m_oThis.GetType();
				oType.InvokeMember("NumberOfCopies", BindingFlags.SetProperty, null, m_oThis, new object[] { value});
			}
		}
		
		/// <summary>Property BatchPlotProgress get routine</summary>
		public virtual bool BatchPlotProgress
		{
			get
			{
				Type oType = m_oThis.GetType();
				object oResult = new object();
				oResult = oType.InvokeMember("BatchPlotProgress", BindingFlags.GetProperty, null, m_oThis, null);
				return (bool) oResult;
			}
			set
			{
				Type oType = m_oThis.GetType();
				oType.InvokeMember("BatchPlotProgress", BindingFlags.SetProperty, null, m_oThis, new object[] { value});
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
				// Replacing the handle changes only this field; every later forwarded call and ==
				// comparison uses the new value.
				m_oThis = value;
			}
		}
		
		/// <summary>DisplayPlotPreview Method</summary>
		public virtual void DisplayPlotPreview(AcPreviewMode Preview)
		{
			Type oType = m_oThis.GetType();
			object[] p = new object[] { Preview};
			oType.InvokeMember("DisplayPlotPreview", BindingFlags.InvokeMethod, null, m_oThis, p);
		}
		
		/// <summary>PlotToFile Method</summary>
		public virtual bool PlotToFile(string plotFile, System.Object plotConfig)
		{
			Type oType = m_oThis.GetType();
			object[] p = new object[] { plotFile,plotConfig};
			object oRetVal = null;
			// Arguments go in declared order, file name then configuration, because InvokeMember
			// binds them by position; plotConfig is forwarded untouched, null included.
			oRetVal = oType.InvokeMember("PlotToFile", BindingFlags.InvokeMethod, null, m_oThis, p);
			return (bool) oRetVal;
		}
		
		/// <summary>PlotToDevice Method</summary>
		public virtual bool PlotToDevice(System.Object plotConfig)
		{
			Type oType = m_oThis.GetType();
			object[] p = new object[] { plotConfig};
			object oRetVal = null;
			oRetVal = oType.InvokeMember("PlotToDevice", BindingFlags.InvokeMethod, null, m_oThis, p);
			return (bool) oRetVal;
		}
		
		/// <summary>SetLayoutsToPlot Method</summary>
		public virtual void SetLayoutsToPlot(System.Object layoutList)
		{
			Type oType = m_oThis.GetType();
			object[] p = new object[] { layoutList};
			oType.InvokeMember("SetLayoutsToPlot", BindingFlags.InvokeMethod, null, m_oThis, p);
		}
		
		/// <summary>StartBatchMode Method</summary>
		public virtual void StartBatchMode(int entryCount)
		{
			Type oType = m_oThis.GetType();
			object[] p = new object[] { entryCount};
			// entryCount is forwarded without a check, so zero or negative values reach the target
			// unchanged.
			oType.InvokeMember("StartBatchMode", BindingFlags.InvokeMethod, null, m_oThis, p);
		}
		
		/// <summary>ToString Method</summary>
		public virtual string ToString()
		{
			Type oType = m_oThis.GetType();
			object[] p = new object[] { };
			object oRetVal = null;
			// ToString and the Equals, GetHashCode and GetType below are declared virtual, not
			// override, so they hide object's versions. They run only through a reference typed
			// AcadPlot or a subclass; code holding the wrapper as object, such as a Hashtable,
			// uses object's own implementations.
			oRetVal = oType.InvokeMember("ToString", BindingFlags.InvokeMethod, null, m_oThis, p);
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
			// An AcadPlot argument is unwrapped to its handle so the target compares handle with
			// handle; a null obj fails the is test and is forwarded as null.
			object[] p = new object[] { (obj is AcadPlot) ? ((AcadPlot)obj).MirilixInteropHandle : obj};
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
			// Returns the type the target reports from its own GetType, cast to System.Type.
			return (System.Type) oRetVal;
		}
	}
}
