using System;
using System.Collections;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Remoting;
namespace Mirilix.Interop.acad
{

	// Sample: 
	// Mirilix.Interop.ObjectWrapper objWrap = ... // object wrapper around acad object
	// Mirilix.Interop.acad.AcadFileDependencies acadFileDependenciesObj = (Mirilix.Interop.acad.AcadFileDependencies)objWrap;
	[Guid("834CE679-2E47-49DE-9E41-FEC87E9192EB")]
	[DefaultMember("Item")]
	public class AcadFileDependencies : InteropMirilixBase, IAcadFileDependencies, IEnumerable
	{
		// Generic object provided by owner or derived class that holds the AutoMation object.
		// This member is non-static in order to support multiple instance
		// of this type exposed to the same COM Automation controller (client).
		private object m_oThis;

		/////////////////////////////////////////////////////////////////
		// Conversion operator declarations for late-bound conversion.

		// Use these conversions to convert between this type and ObjectWrapper 
		// (in cases where the runtime would not automatically convert and where
		// you would prefer to use the type's conversion operator).
		// Example: 
		//		C#:	AcadFileDependencies AcadFileDependenciesObj = (AcadFileDependencies)objWrap;
		//		VB:	Dim AcadFileDependenciesObj As AcadFileDependencies = CType(objWrap, AcadFileDependencies)

		public static explicit operator AcadFileDependencies(ObjectWrapper obj)
		{
			// The handle is taken from obj.Value without a check, so a null wrapper throws
			// NullReferenceException here.
			return new AcadFileDependencies(obj.Value);
		}

		/////////////////////////////////////////////////////////////////
		// Equals. Compare wrapped runtime callable wrapper "this" pointers.

		/// <summary>
		/// Static overload of == operator checks for reference equality.
		/// </summary>
		/// <remarks>
		/// Two wrappers for the same underlying pointer are considered equal.
		/// </remarks>
		/// <param name="a">The left-hand side (lhs) of the == operator.</param>
		/// <param name="b">The right-hand side (rhs) of the == operator.</param>
		/// <returns>True if equal.</returns>
		public static bool operator == (AcadFileDependencies a, AcadFileDependencies b)
		{
			// Check if both args reference the same object (this also covers reference types).
			if (Object.ReferenceEquals(a, b))	
			{
				// Also reached when both sides are null, which makes null == null true.
				return true;
			}
			else 
			{
				// If one is null, but not both, return false. 
				if ((((object)a) == null) || (((object)b) == null))
				{
					// The object casts prevent this comparison from calling the overloaded
					// operator again.
					return false;
				}
				else 
				{
					// Compare the underlying AutoMation object "this" pointers. 
					return ((AcadFileDependencies)a).MirilixInteropHandle == ((AcadFileDependencies)b).MirilixInteropHandle;
				}
			}
		}

		/// <summary>
		/// Static overload of != operator checks for reference inequality.
		/// </summary>
		/// <remarks>
		/// Two wrappers for the same underlying pointer are considered equal.
		/// </remarks>
		/// <param name="a">The left-hand side (lhs) of the == operator.</param>
		/// <param name="b">The right-hand side (rhs) of the == operator.</param>
		/// <returns>False if equal.</returns>
		public static bool operator != (AcadFileDependencies a, AcadFileDependencies b)
		{
			// Written in terms of == so the two operators can never disagree.
			return !(a == b);
		}

        /////////////////////////////////////////////////////////////////
        // Constructor. Takes an object reference and initializes the private m_oThis object.


		public AcadFileDependencies(object acadObjectHandle):base(acadObjectHandle)
		{
			// Member calls go only through this field; the copy handed to the base constructor is
			// not read here.
			m_oThis = acadObjectHandle;
		}
		

		public virtual object Application
		{
			get
			{
				Type t = m_oThis.GetType();
				object objRet = t.InvokeMember("Application", BindingFlags.GetProperty, null, m_oThis, null);
				// The application object is returned as the raw automation object, without a
				// wrapper.
				return objRet;
			}
		}

		public virtual int Count
		{
			get
			{
				Type t = m_oThis.GetType();
				object objRet = t.InvokeMember("Count", BindingFlags.GetProperty, null, m_oThis, null);
				// The unbox throws InvalidCastException unless the automation object returns
				// exactly an int.
				return (int)objRet;
			}
		}

        /////////////////////////////////////////////////////////////////
        // Gets or sets this object.
		public virtual object MirilixInteropHandle
		{
			get 
			{
				return m_oThis;
			}
			set
			{
				// Replacing the handle redirects every later call, including Item and enumeration.
				m_oThis = value;
			}
		}

		/////////////////////////////////////////////////////////////////
		// Interface Methods

		public virtual AcadFileDependency Item(object Index)
		{
			Type t = m_oThis.GetType();
			Object []aobjArgs = new Object[]{Index};
			object objRet = t.InvokeMember("Item", BindingFlags.InvokeMethod, null, m_oThis, aobjArgs);
			// Each call creates a new wrapper, so fetching the same entry twice gives two distinct
			// wrappers that still compare equal with == when the handle references match.
			return new AcadFileDependency(objRet);
		}

		/// <summary>
		/// Enumeration is delegated to the wrapped collection, and each element it yields is
		/// presented as AcadFileDependency.
		/// </summary>
		public virtual IEnumerator GetEnumerator()
		{
			Type t = m_oThis.GetType();
			Object []aobjArgs = new Object[0];
			object objRet = t.InvokeMember("GetEnumerator", BindingFlags.InvokeMethod, null, m_oThis, aobjArgs);
			 // The cast throws InvalidCastException if the wrapped object's enumerator does not
			 // implement IEnumerator.
			 InteropGenericEnumerator<Mirilix.Interop.acad.AcadFileDependency> iter = new  InteropGenericEnumerator<Mirilix.Interop.acad.AcadFileDependency>((IEnumerator)objRet);
			return iter;
		}

		/// <summary>
		/// Arguments go in declaration order, so reordering these parameters changes what the
		/// automation call receives.
		/// </summary>
		public virtual int CreateEntry(string Feature, string FullFileName, bool AffectsGraphics, bool noIncrement)
		{
			Type t = m_oThis.GetType();
			Object []aobjArgs = new Object[]{Feature, FullFileName, AffectsGraphics, noIncrement};
			object objRet = t.InvokeMember("CreateEntry", BindingFlags.InvokeMethod, null, m_oThis, aobjArgs);
			// The returned integer from the wrapped call is passed back to the caller unchanged.
			return (int)objRet;
		}

		public virtual int IndexOf(string Feature, string FullFileName)
		{
			Type t = m_oThis.GetType();
			Object []aobjArgs = new Object[]{Feature, FullFileName};
			object objRet = t.InvokeMember("IndexOf", BindingFlags.InvokeMethod, null, m_oThis, aobjArgs);
			return (int)objRet;
		}

		public virtual void RemoveEntry(int Index, bool forceRemove)
		{
			Type t = m_oThis.GetType();
			Object []aobjArgs = new Object[]{Index, forceRemove};
			// Any value returned by the remote call is discarded.
			t.InvokeMember("RemoveEntry", BindingFlags.InvokeMethod, null, m_oThis, aobjArgs);
		}

		public virtual void UpdateEntry(int Index)
		{
			Type t = m_oThis.GetType();
			Object []aobjArgs = new Object[]{Index};
			t.InvokeMember("UpdateEntry", BindingFlags.InvokeMethod, null, m_oThis, aobjArgs);
		}

		public virtual object GetLifetimeService()
		{
			Type t = m_oThis.GetType();
			Object []aobjArgs = new Object[0];
			object objRet = t.InvokeMember("GetLifetimeService", BindingFlags.InvokeMethod, null, m_oThis, aobjArgs);
			return objRet;
		}

		public virtual object InitializeLifetimeService()
		{
			Type t = m_oThis.GetType();
			Object []aobjArgs = new Object[0];
			object objRet = t.InvokeMember("InitializeLifetimeService", BindingFlags.InvokeMethod, null, m_oThis, aobjArgs);
			return objRet;
		}

		public virtual ObjRef CreateObjRef(Type requestedType)
		{
			Type t = m_oThis.GetType();
			Object []aobjArgs = new Object[]{requestedType};
			object objRet = t.InvokeMember("CreateObjRef", BindingFlags.InvokeMethod, null, m_oThis, aobjArgs);
			return (ObjRef)objRet;
		}

		/// <summary>
		/// Hides object.ToString, so string formatting through an object reference does not reach
		/// the wrapped object.
		/// </summary>
		public virtual string ToString()
		{
			Type t = m_oThis.GetType();
			Object []aobjArgs = new Object[0];
			object objRet = t.InvokeMember("ToString", BindingFlags.InvokeMethod, null, m_oThis, aobjArgs);
			return (string)objRet;
		}

		public virtual bool Equals(object obj)
		{
			Type t = m_oThis.GetType();
			Object []aobjArgs = new Object[]{obj is AcadFileDependencies ? ((AcadFileDependencies)obj).MirilixInteropHandle : obj};
			object objRet = t.InvokeMember("Equals", BindingFlags.InvokeMethod, null, m_oThis, aobjArgs);
			return (bool)objRet;
		}

		/// <summary>
		/// Hides rather than overrides object.GetHashCode, so hash-based collections do not use
		/// this value.
		/// </summary>
		public virtual int GetHashCode()
		{
			Type t = m_oThis.GetType();
			Object []aobjArgs = new Object[0];
			object objRet = t.InvokeMember("GetHashCode", BindingFlags.InvokeMethod, null, m_oThis, aobjArgs);
			return (int)objRet;
		}

		public virtual Type GetType()
		{
			Type t = m_oThis.GetType();
			Object []aobjArgs = new Object[0];
			object objRet = t.InvokeMember("GetType", BindingFlags.InvokeMethod, null, m_oThis, aobjArgs);
			return (Type)objRet;
		}
	}
}
