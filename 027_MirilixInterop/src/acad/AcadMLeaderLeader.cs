/*
 * Wraps a late-bound object handle and forwards each property read, property write and method call
 * to it by reflection, through Type.InvokeMember on the handle's runtime type. The constructor
 * stores the handle in m_oThis, and the forwarding members read it at call time, so assigning
 * MirilixInteropHandle redirects later calls. Results that are themselves wrapped objects, such as
 * colors and hyperlinks, come back as new wrapper instances, and wrapper arguments are unwrapped
 * to their handles before being passed on. Modified subscriptions go through a lazily created
 * event provider. The == operator compares handles, while Equals, GetHashCode and ToString are
 * answered by the wrapped object.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Mirilix.Interop.acad
{
    /// <summary>
    /// The Guid identifies the class to COM, and ComSourceInterfaces names IAcadObjectEvents as the
    /// event interface it raises.
    /// </summary>
    [Guid("5AF8892E-1D2A-45A0-9C04-C446AED5DD18")]
    [ComSourceInterfaces(typeof(IAcadObjectEvents))]
    public class AcadMLeaderLeader : InteropMirilixBase, IAcadMLeaderLeader, IAcadSubEntity, IAcadObjectEvents_Event
    {
		/// <summary>
		/// Each forwarding member dereferences this handle, so a null handle makes them throw
		/// NullReferenceException at the GetType call.
		/// </summary>
		private object m_oThis = null;
		private IAcadObjectEvents_EventProvider m_oEventProvider = null;
        public IAcadObjectEvents_EventProvider EventProvider {
			get
			{
				// The provider is built once, from the handle held at first access. Setting
				// MirilixInteropHandle later does not rebind it, so Modified handlers stay
				// attached to the earlier object.
				if (m_oEventProvider == null)
					m_oEventProvider = new IAcadObjectEvents_EventProvider(m_oThis);
				return m_oEventProvider;
			}
		}
 		/// <summary>
 		/// Handlers live in the provider, not in this class, so the first add or remove creates the
 		/// provider from whatever handle is held at that moment.
 		/// </summary>
 		public event IAcadObjectEvents_ModifiedEventHandler Modified
		{
			add { EventProvider.Modified += value; }
			remove { EventProvider.Modified -= value; }
		}
		/// <summary>
		/// Builds a fresh wrapper around obj.Value; a null obj throws NullReferenceException when
		/// Value is read.
		/// </summary>
		public static explicit operator AcadMLeaderLeader(ObjectWrapper obj)
		{
			return new AcadMLeaderLeader(obj.Value);
		}

		/// <summary>
		/// Equality means the same instance, both null, or handles that are the same reference. For
		/// example, two distinct wrappers built from one handle compare equal here.
		/// </summary>
		public static bool operator == (AcadMLeaderLeader a, AcadMLeaderLeader b)
		{
			if (Object.ReferenceEquals(a, b))
			   return true;

			// The casts to object keep these null checks from calling this operator again and
			// recursing.
			if (((object)a == null) || ((object)b == null))
				return false;

			return a.MirilixInteropHandle == b.MirilixInteropHandle;
		}


		public static bool operator != (AcadMLeaderLeader a, AcadMLeaderLeader b)
		{
			return ! (a == b);
		}

		/// <summary>
		/// The base class also receives the handle, and this class keeps its own copy for
		/// forwarding.
		/// </summary>
		public AcadMLeaderLeader(object acadObjectHandle) : base(acadObjectHandle)
		{
			m_oThis = acadObjectHandle;
		}

		public virtual String ObjectName
		{
			get
			{
				Type ObjectType = m_oThis.GetType();

				// GetProperty with an empty argument array reads the named property. The direct
				// cast leaves a null result as null and throws InvalidCastException for a
				// non-string result.
				Object retObj = ObjectType.InvokeMember("ObjectName", BindingFlags.GetProperty, null, m_oThis, new Object[]{});

				return (string)retObj;
			}
		}

		public virtual AcadAcCmColor color
		{
			get
			{
				Type ObjectType = m_oThis.GetType();

				Object retObj = ObjectType.InvokeMember("color", BindingFlags.GetProperty, null, m_oThis, new Object[]{});

				// Each read wraps the returned object in a new AcadAcCmColor, so two reads give
				// different wrapper instances.
				return new AcadAcCmColor(retObj);
			}

			set
			{
				Type ObjectType = m_oThis.GetType();

				// The setter passes the color wrapper's handle rather than the wrapper itself; a
				// null value throws before the call is made.
				Object retObj = ObjectType.InvokeMember("color",	BindingFlags.SetProperty, null,	m_oThis, new Object[]{value.MirilixInteropHandle});
			}
		}

		public virtual String Layer
		{
			get
			{
				Type ObjectType = m_oThis.GetType();

				Object retObj = ObjectType.InvokeMember("Layer", BindingFlags.GetProperty, null, m_oThis, new Object[]{});

				return (string)retObj;
			}
		}

		public virtual String Linetype
		{
			get
			{
				Type ObjectType = m_oThis.GetType();

				Object retObj = ObjectType.InvokeMember("Linetype", BindingFlags.GetProperty, null, m_oThis, new Object[]{});

				return (string)retObj;
			}
		}

		public virtual double LinetypeScale
		{
			get
			{
				Type ObjectType = m_oThis.GetType();

				Object retObj = ObjectType.InvokeMember("LinetypeScale", BindingFlags.GetProperty, null, m_oThis, new Object[]{});

				// Unboxing to double succeeds only when the boxed result is exactly a double. A
				// boxed float or int throws InvalidCastException.
				return (double)retObj;
			}
		}

		public virtual String PlotStyleName
		{
			get
			{
				Type ObjectType = m_oThis.GetType();

				Object retObj = ObjectType.InvokeMember("PlotStyleName", BindingFlags.GetProperty, null, m_oThis, new Object[]{});

				return (string)retObj;
			}
		}

		public virtual ACAD_LWEIGHT Lineweight
		{
			get
			{
				Type ObjectType = m_oThis.GetType();

				Object retObj = ObjectType.InvokeMember("Lineweight", BindingFlags.GetProperty, null, m_oThis, new Object[]{});

				// The unboxing cast succeeds when the boxed value is this enum or its underlying
				// integer type.
				return (ACAD_LWEIGHT)retObj;
			}
		}

		public virtual AcadHyperlinks Hyperlinks
		{
			get
			{
				Type ObjectType = m_oThis.GetType();

				Object retObj = ObjectType.InvokeMember("Hyperlinks", BindingFlags.GetProperty, null, m_oThis, new Object[]{});

				return new AcadHyperlinks(retObj);
			}
		}

		public virtual AcMLeaderType LeaderType
		{
			get
			{
				Type ObjectType = m_oThis.GetType();

				Object retObj = ObjectType.InvokeMember("LeaderType", BindingFlags.GetProperty, null, m_oThis, new Object[]{});

				return (AcMLeaderType)retObj;
			}

			set
			{
				Type ObjectType = m_oThis.GetType();

				// The enum value is passed boxed, as it is, to the wrapped object's setter.
				Object retObj = ObjectType.InvokeMember("LeaderType",	BindingFlags.SetProperty, null,	m_oThis, new Object[]{value});
			}
		}

		public virtual AcadAcCmColor LeaderLineColor
		{
			get
			{
				Type ObjectType = m_oThis.GetType();

				Object retObj = ObjectType.InvokeMember("LeaderLineColor", BindingFlags.GetProperty, null, m_oThis, new Object[]{});

				return new AcadAcCmColor(retObj);
			}

			set
			{
				Type ObjectType = m_oThis.GetType();

				Object retObj = ObjectType.InvokeMember("LeaderLineColor",	BindingFlags.SetProperty, null,	m_oThis, new Object[]{value.MirilixInteropHandle});
			}
		}

		public virtual String LeaderLinetype
		{
			get
			{
				Type ObjectType = m_oThis.GetType();

				Object retObj = ObjectType.InvokeMember("LeaderLinetype", BindingFlags.GetProperty, null, m_oThis, new Object[]{});

				return (string)retObj;
			}

			set
			{
				Type ObjectType = m_oThis.GetType();

				Object retObj = ObjectType.InvokeMember("LeaderLinetype",	BindingFlags.SetProperty, null,	m_oThis, new Object[]{value});
			}
		}

		public virtual ACAD_LWEIGHT LeaderLineWeight
		{
			get
			{
				Type ObjectType = m_oThis.GetType();

				Object retObj = ObjectType.InvokeMember("LeaderLineWeight", BindingFlags.GetProperty, null, m_oThis, new Object[]{});

				return (ACAD_LWEIGHT)retObj;
			}

			set
			{
				Type ObjectType = m_oThis.GetType();

				Object retObj = ObjectType.InvokeMember("LeaderLineWeight",	BindingFlags.SetProperty, null,	m_oThis, new Object[]{value});
			}
		}

		public virtual AcDimArrowheadType ArrowheadType
		{
			get
			{
				Type ObjectType = m_oThis.GetType();

				Object retObj = ObjectType.InvokeMember("ArrowheadType", BindingFlags.GetProperty, null, m_oThis, new Object[]{});

				return (AcDimArrowheadType)retObj;
			}

			set
			{
				Type ObjectType = m_oThis.GetType();

				Object retObj = ObjectType.InvokeMember("ArrowheadType",	BindingFlags.SetProperty, null,	m_oThis, new Object[]{value});
			}
		}

		public virtual double ArrowheadSize
		{
			get
			{
				Type ObjectType = m_oThis.GetType();

				Object retObj = ObjectType.InvokeMember("ArrowheadSize", BindingFlags.GetProperty, null, m_oThis, new Object[]{});

				return (double)retObj;
			}

			set
			{
				Type ObjectType = m_oThis.GetType();

				Object retObj = ObjectType.InvokeMember("ArrowheadSize",	BindingFlags.SetProperty, null,	m_oThis, new Object[]{value});
			}
		}

		public virtual String ArrowheadBlock
		{
			get
			{
				Type ObjectType = m_oThis.GetType();

				Object retObj = ObjectType.InvokeMember("ArrowheadBlock", BindingFlags.GetProperty, null, m_oThis, new Object[]{});

				return (string)retObj;
			}

			set
			{
				Type ObjectType = m_oThis.GetType();

				Object retObj = ObjectType.InvokeMember("ArrowheadBlock",	BindingFlags.SetProperty, null,	m_oThis, new Object[]{value});
			}
		}

		/// <summary>
		/// Assigning the handle retargets all later forwarded calls and the == comparison.
		/// </summary>
		public virtual Object  MirilixInteropHandle
		{
			get { return m_oThis; }
			set { m_oThis = value; }
		}

		/// <summary>
		/// Invokes the wrapped object's OnModified method by name and discards any return value.
		/// </summary>
		public virtual void OnModified()
		{
			Type ObjectType = m_oThis.GetType();

			Object retObj = ObjectType.InvokeMember("OnModified", BindingFlags.InvokeMethod, null, m_oThis, new Object[]{});
		}

		/// <summary>
		/// The text comes from the wrapped object's ToString, not from this wrapper.
		/// </summary>
		public virtual String ToString()
		{
			Type ObjectType = m_oThis.GetType();

			Object retObj = ObjectType.InvokeMember("ToString", BindingFlags.InvokeMethod, null, m_oThis, new Object[]{});

			return (string)retObj;
		}

		public virtual Object GetLifetimeService()
		{
			Type ObjectType = m_oThis.GetType();

			Object retObj = ObjectType.InvokeMember("GetLifetimeService", BindingFlags.InvokeMethod, null, m_oThis, new Object[]{});

			return retObj;
		}

		public virtual Object InitializeLifetimeService()
		{
			Type ObjectType = m_oThis.GetType();

			Object retObj = ObjectType.InvokeMember("InitializeLifetimeService", BindingFlags.InvokeMethod, null, m_oThis, new Object[]{});

			return retObj;
		}

		public virtual System.Runtime.Remoting.ObjRef CreateObjRef(Type requestedType)
		{
			Type ObjectType = m_oThis.GetType();

			// requestedType is passed through unchanged, and the result is cast to ObjRef.
			Object retObj = ObjectType.InvokeMember("CreateObjRef", BindingFlags.InvokeMethod, null, m_oThis, new Object[]{requestedType});

			return (System.Runtime.Remoting.ObjRef)retObj;
		}

		public virtual bool Equals(Object obj)
		{
			Type ObjectType = m_oThis.GetType();

			// When obj is another wrapper, its handle is passed instead, so the two wrapped
			// objects are compared with each other. For example, a.Equals(b) runs
			// handleA.Equals(handleB); any other obj goes through unchanged.
			Object retObj = ObjectType.InvokeMember("Equals", BindingFlags.InvokeMethod, null, m_oThis, new Object[]{obj is AcadMLeaderLeader ? ((AcadMLeaderLeader)obj).MirilixInteropHandle : obj});

			return (bool)retObj;
		}

		public virtual int GetHashCode()
		{
			Type ObjectType = m_oThis.GetType();

			// The hash comes from the wrapped object, which keeps it consistent with Equals above
			// but not necessarily with the == operator.
			Object retObj = ObjectType.InvokeMember("GetHashCode", BindingFlags.InvokeMethod, null, m_oThis, new Object[]{});

			return (int)retObj;
		}

		public virtual Type GetType()
		{
			Type ObjectType = m_oThis.GetType();

			// The first line calls GetType on the handle itself. The reflected call then returns
			// the wrapped object's type rather than AcadMLeaderLeader.
			Object retObj = ObjectType.InvokeMember("GetType", BindingFlags.InvokeMethod, null, m_oThis, new Object[]{});

			return (Type)retObj;
		}
	};
}
