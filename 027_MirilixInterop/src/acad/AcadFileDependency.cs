using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Remoting;
namespace Mirilix.Interop.acad
{
	// Sample: 
	// Mirilix.Interop.ObjectWrapper objWrap = ... // object wrapper around acad object
	// Mirilix.Interop.acad.AcadFileDependency acadFileDependencyObj = (Mirilix.Interop.acad.AcadFileDependency)objWrap;
	[Guid("CD865713-70D6-4E15-BB7B-9B99AD9DEB85")]
	public class AcadFileDependency : InteropMirilixBase, IAcadFileDependency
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
		//		C#:	AcadFileDependency AcadFileDependencyObj = (AcadFileDependency)objWrap;
		//		VB:	Dim AcadFileDependencyObj As AcadFileDependency = CType(objWrap, AcadFileDependency)

		public static explicit operator AcadFileDependency(ObjectWrapper obj)
		{
			// The wrapper holds obj.Value itself, so a null ObjectWrapper throws here and a null
			// Value only fails on the first member call.
			return new AcadFileDependency(obj.Value);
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
		public static bool operator == (AcadFileDependency a, AcadFileDependency b)
		{
			// Check if both args reference the same object (this also covers reference types).
			if (Object.ReferenceEquals(a, b))	
			{
				// Two null references also land here, so null == null is true.
				return true;
			}
			else 
			{
				// If one is null, but not both, return false. 
				if ((((object)a) == null) || (((object)b) == null))
				{
					// Casting to object keeps this check from calling the overloaded == again and
					// recursing.
					return false;
				}
				else 
				{
					// Compare the underlying AutoMation object "this" pointers. 
					return ((AcadFileDependency)a).MirilixInteropHandle == ((AcadFileDependency)b).MirilixInteropHandle;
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
		public static bool operator != (AcadFileDependency a, AcadFileDependency b)
		{
			// Defined through == so both operators always agree, including the null cases.
			return !(a == b);
		}

        /////////////////////////////////////////////////////////////////
        // Constructor. Takes an object reference and initializes the private m_oThis object.


		public AcadFileDependency(object acadObjectHandle):base(acadObjectHandle)
		{
			// The base class gets the same handle, but every member of this class reads only this
			// field, so replacing MirilixInteropHandle later changes what these calls reach.
			m_oThis = acadObjectHandle;
		}

		

		public virtual string FullFileName
		{
			get
			{
				// GetType is called on the stored handle, not on this wrapper, so the override
				// further down is not involved; a null handle throws here.
				Type t = m_oThis.GetType();
				object objRet = t.InvokeMember("FullFileName", BindingFlags.GetProperty, null, m_oThis, null);
				// The cast assumes the automation object returns a string; any other boxed type
				// throws InvalidCastException.
				return (string)objRet;
			}
		}

		public virtual string FileName
		{
			get
			{
				Type t = m_oThis.GetType();
				object objRet = t.InvokeMember("FileName", BindingFlags.GetProperty, null, m_oThis, null);
				return (string)objRet;
			}
		}

		public virtual string FoundPath
		{
			get
			{
				Type t = m_oThis.GetType();
				object objRet = t.InvokeMember("FoundPath", BindingFlags.GetProperty, null, m_oThis, null);
				return (string)objRet;
			}
		}

		public virtual string FingerprintGuid
		{
			get
			{
				Type t = m_oThis.GetType();
				object objRet = t.InvokeMember("FingerprintGuid", BindingFlags.GetProperty, null, m_oThis, null);
				return (string)objRet;
			}
		}

		public virtual string VersionGuid
		{
			get
			{
				Type t = m_oThis.GetType();
				object objRet = t.InvokeMember("VersionGuid", BindingFlags.GetProperty, null, m_oThis, null);
				return (string)objRet;
			}
		}

		public virtual string Feature
		{
			get
			{
				Type t = m_oThis.GetType();
				object objRet = t.InvokeMember("Feature", BindingFlags.GetProperty, null, m_oThis, null);
				return (string)objRet;
			}
		}

		public virtual bool IsModified
		{
			get
			{
				Type t = m_oThis.GetType();
				object objRet = t.InvokeMember("IsModified", BindingFlags.GetProperty, null, m_oThis, null);
				// Unboxing needs an exact bool; a boxed value of another type throws rather than
				// converting.
				return (bool)objRet;
			}
		}

		public virtual bool AffectsGraphics
		{
			get
			{
				Type t = m_oThis.GetType();
				object objRet = t.InvokeMember("AffectsGraphics", BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)objRet;
			}
		}

		public virtual int Index
		{
			get
			{
				Type t = m_oThis.GetType();
				object objRet = t.InvokeMember("Index", BindingFlags.GetProperty, null, m_oThis, null);
				// Unboxing needs exactly an int; a boxed short or long from the automation side
				// throws InvalidCastException.
				return (int)objRet;
			}
		}

		public virtual int TimeStamp
		{
			get
			{
				Type t = m_oThis.GetType();
				object objRet = t.InvokeMember("TimeStamp", BindingFlags.GetProperty, null, m_oThis, null);
				return (int)objRet;
			}
		}

		public virtual int FileSize
		{
			get
			{
				Type t = m_oThis.GetType();
				object objRet = t.InvokeMember("FileSize", BindingFlags.GetProperty, null, m_oThis, null);
				return (int)objRet;
			}
		}

		public virtual int ReferenceCount
		{
			get
			{
				Type t = m_oThis.GetType();
				object objRet = t.InvokeMember("ReferenceCount", BindingFlags.GetProperty, null, m_oThis, null);
				return (int)objRet;
			}
		}

        /////////////////////////////////////////////////////////////////
        // Gets or sets this object.
		public virtual object MirilixInteropHandle
		{
			get 
			{
				// Equality between wrappers compares this value, so two wrappers are equal when
				// they hold the same handle reference.
				return m_oThis;
			}
			set
			{
				// Setting this retargets every later property and method call on this wrapper.
				m_oThis = value;
			}
		}

		/////////////////////////////////////////////////////////////////
		// Interface Methods

		public virtual object GetLifetimeService()
		{
			Type t = m_oThis.GetType();
			Object []aobjArgs = new Object[0];
			// An empty argument array, rather than null, is passed for a call that takes no
			// parameters.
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
			// The requested type is forwarded unchanged as the only argument to the wrapped
			// object's CreateObjRef.
			object objRet = t.InvokeMember("CreateObjRef", BindingFlags.InvokeMethod, null, m_oThis, aobjArgs);
			return (ObjRef)objRet;
		}

		/// <summary>
		/// This declaration hides object.ToString instead of overriding it, so a call through an
		/// object reference still runs the base implementation.
		/// </summary>
		public virtual string ToString()
		{
			Type t = m_oThis.GetType();
			Object []aobjArgs = new Object[0];
			object objRet = t.InvokeMember("ToString", BindingFlags.InvokeMethod, null, m_oThis, aobjArgs);
			return (string)objRet;
		}

		/// <summary>
		/// This Equals forwards to the wrapped object and is separate from the == operator, which
		/// compares handles.
		/// </summary>
		public virtual bool Equals(object obj)
		{
			Type t = m_oThis.GetType();
			Object []aobjArgs = new Object[]{obj is AcadFileDependency ? ((AcadFileDependency)obj).MirilixInteropHandle : obj};
			object objRet = t.InvokeMember("Equals", BindingFlags.InvokeMethod, null, m_oThis, aobjArgs);
			return (bool)objRet;
		}

		/// <summary>
		/// Like ToString, this hides rather than overrides, so hashing through object or a
		/// collection does not reach it.
		/// </summary>
		public virtual int GetHashCode()
		{
			Type t = m_oThis.GetType();
			Object []aobjArgs = new Object[0];
			object objRet = t.InvokeMember("GetHashCode", BindingFlags.InvokeMethod, null, m_oThis, aobjArgs);
			return (int)objRet;
		}

		/// <summary>
		/// Returns the runtime type reported by the wrapped object, not typeof(AcadFileDependency).
		/// </summary>
		public virtual Type GetType()
		{
			Type t = m_oThis.GetType();
			Object []aobjArgs = new Object[0];
			object objRet = t.InvokeMember("GetType", BindingFlags.InvokeMethod, null, m_oThis, aobjArgs);
			return (Type)objRet;
		}
	}
}
