/*
 * Wraps a late-bound viewport automation object and forwards each property and method to it by
 * name through Type.InvokeMember. The wrapped object is held in m_oThis, which the constructor
 * sets and MirilixInteropHandle can replace; every forwarded call reads it at call time. Results
 * come back as object and are either cast to a .NET type or wrapped in AcadDatabase or
 * AcadDictionary. Methods with output parameters mark those slots by reference so the callee's
 * values can be read back from the argument array. The Modified event goes through a provider that
 * is created on first use, and == compares wrappers by the identity of their held objects.
 */
namespace Mirilix.Interop.acad
{
	using System;
	using System.Reflection;
	using System.Runtime.InteropServices;
	
	/// <summary>
	/// The Guid fixes the class identity seen by COM, and ComSourceInterfaces names
	/// IAcadObjectEvents as the event interface this class exposes to COM clients.
	/// </summary>
	[Guid("B9509029-77C1-4B48-B5D2-81712F6B4554")]
	[ComSourceInterfaces(typeof(IAcadObjectEvents))]
	public class AcadViewport : InteropMirilixBase, IAcadViewport, IAcadObject, IAcadObjectEvents_Event
	{
		#region CONSTRUCTOR
		/// <summary>
		/// The object every member forwards to. Each member first calls GetType on it, so a null
		/// value makes any forwarded member throw NullReferenceException.
		/// </summary>
		private object m_oThis = null;
		/// <summary>
		/// Cached event provider, left null until the EventProvider getter first runs.
		/// </summary>
		IAcadObjectEvents_EventProvider m_oEventProvider = null; 
		public IAcadObjectEvents_EventProvider EventProvider
		{
			get
			{
				// The provider is created on the first subscription and bound to the object held
				// at that moment. Replacing MirilixInteropHandle later does not rebind an
				// existing provider.
				if (m_oEventProvider == null)
					m_oEventProvider = new IAcadObjectEvents_EventProvider(m_oThis);

				return m_oEventProvider;
			}
		}
		
		#endregion


		#region EVENT

		/// <summary>
		/// Both add and remove go through the EventProvider getter, so even a remove with no
		/// earlier add creates the provider.
		/// </summary>
		public event IAcadObjectEvents_ModifiedEventHandler Modified
		{
			add{this.EventProvider.Modified += value;}
			remove{this.EventProvider.Modified -= value;}
		}
		#endregion

		/// <summary>
		/// Each conversion builds a new wrapper, so two conversions of the same wrapper give
		/// distinct instances. Compare them with ==, which looks at the held objects, rather than
		/// by reference.
		/// </summary>
		public static explicit operator AcadViewport(ObjectWrapper obj)
		{
			return new AcadViewport(obj.Value);
		}

		#region OPERATOR
		/// <summary>
		/// Reference equality first covers the same instance and the case where both sides are
		/// null. Otherwise the held objects are compared with object ==, which is reference
		/// identity. For example, two wrappers built from the same obj.Value are equal, while
		/// wrappers over different objects are not.
		/// </summary>
		public static bool operator ==(AcadViewport a, AcadViewport b)
		{
			if (object.ReferenceEquals(a,b)) return true;
			// The casts to object stop this null test from calling the operator recursively.
			if ((object)a == null || (object)b == null) return false;
			return a.MirilixInteropHandle == b.MirilixInteropHandle;
		}
		/// <summary>
		/// Defined as the exact negation of ==, so both operators stay consistent.
		/// </summary>
		public static bool operator !=(AcadViewport a, AcadViewport b)
		{
			return !(a == b);
		}
		#endregion

		#region CONSTRUCTOR
		/// <summary>
		/// The same handle goes to the base class and to m_oThis. Only m_oThis is read by the
		/// members of this class.
		/// </summary>
		public AcadViewport(object acadObjectHandle) : base(acadObjectHandle)
		{
			m_oThis = (acadObjectHandle);
		}
		#endregion		

		#region PROERPTY
		/// <summary>
		/// Pattern shared by every getter below: take the runtime type of the held object, invoke
		/// the named property with GetProperty and no arguments, then cast. For a COM object the
		/// runtime type is the generic COM wrapper, and InvokeMember dispatches by name through
		/// IDispatch.
		/// </summary>
		public virtual string Handle
		{
			get
			{
				Type type = this.m_oThis.GetType();

				object ret_ = type.InvokeMember("Handle", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				// The cast throws InvalidCastException if the returned value is not a string; a
				// null result passes through as null.
				return (string)ret_;
			}
		}
		public virtual string ObjectName
		{
			get
			{
				Type type = this.m_oThis.GetType();

				object ret_ = type.InvokeMember("ObjectName", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				return (string)ret_;
			}
		}
		public virtual long ObjectID
		{
			get
			{
				Type type = this.m_oThis.GetType();

				object ret_ = type.InvokeMember("ObjectID", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				// Unboxing to long succeeds only when the value comes back boxed as exactly long.
				// A value boxed as int would throw InvalidCastException here.
				return (long)ret_;
			}
		}
		/// <summary>
		/// Returned untouched as object, with no wrapper around it, so callers must use late
		/// binding or cast it themselves.
		/// </summary>
		public virtual object Application
		{
			get
			{
				Type type = this.m_oThis.GetType();

				object ret_ = type.InvokeMember("Application", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				return ret_;
			}
		}
		public virtual AcadDatabase Database
		{
			get
			{
				Type type = this.m_oThis.GetType();

				object ret_ = type.InvokeMember("Database", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				// Each read builds a new AcadDatabase around the returned object, so repeated
				// reads give distinct wrapper instances.
				return new AcadDatabase(ret_);
			}
		}
		public virtual bool HasExtensionDictionary
		{
			get
			{
				Type type = this.m_oThis.GetType();

				object ret_ = type.InvokeMember("HasExtensionDictionary", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				return (bool)ret_;
			}
		}
		public virtual long OwnerID
		{
			get
			{
				Type type = this.m_oThis.GetType();

				object ret_ = type.InvokeMember("OwnerID", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				return (long)ret_;
			}
		}
		public virtual object Document
		{
			get
			{
				Type type = this.m_oThis.GetType();

				object ret_ = type.InvokeMember("Document", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				return ret_;
			}
		}
		/// <summary>
		/// Point-like values travel as plain object in both directions. The setter passes the value
		/// as the single argument, unchanged.
		/// </summary>
		public virtual object Center
		{
			get
			{
				Type type = this.m_oThis.GetType();

				object ret_ = type.InvokeMember("Center", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				return ret_;
			}
			set
			{
				Type type = this.m_oThis.GetType();
				// Pattern shared by every setter: invoke the named property with SetProperty and a
				// one-element argument array holding the new value.
				type.InvokeMember("Center", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[]{value});
			}
		}
		public virtual double Height
		{
			get
			{
				Type type = this.m_oThis.GetType();

				object ret_ = type.InvokeMember("Height", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				return (double)ret_;
			}
			set
			{
				Type type = this.m_oThis.GetType();
				type.InvokeMember("Height", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[]{value});
			}
		}
		public virtual double Width
		{
			get
			{
				Type type = this.m_oThis.GetType();

				object ret_ = type.InvokeMember("Width", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				return (double)ret_;
			}
			set
			{
				Type type = this.m_oThis.GetType();
				type.InvokeMember("Width", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[]{value});
			}
		}
		public virtual object Target
		{
			get
			{
				Type type = this.m_oThis.GetType();

				object ret_ = type.InvokeMember("Target", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				return ret_;
			}
			set
			{
				Type type = this.m_oThis.GetType();
				type.InvokeMember("Target", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[]{value});
			}
		}
		public virtual object Direction
		{
			get
			{
				Type type = this.m_oThis.GetType();

				object ret_ = type.InvokeMember("Direction", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				return ret_;
			}
			set
			{
				Type type = this.m_oThis.GetType();
				type.InvokeMember("Direction", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[]{value});
			}
		}
		public virtual string Name
		{
			get
			{
				Type type = this.m_oThis.GetType();

				object ret_ = type.InvokeMember("Name", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				return (string)ret_;
			}
			set
			{
				Type type = this.m_oThis.GetType();
				type.InvokeMember("Name", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[]{value});
			}
		}
		public virtual bool GridOn
		{
			get
			{
				Type type = this.m_oThis.GetType();

				object ret_ = type.InvokeMember("GridOn", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				return (bool)ret_;
			}
			set
			{
				Type type = this.m_oThis.GetType();
				type.InvokeMember("GridOn", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[]{value});
			}
		}
		public virtual bool OrthoOn
		{
			get
			{
				Type type = this.m_oThis.GetType();

				object ret_ = type.InvokeMember("OrthoOn", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				return (bool)ret_;
			}
			set
			{
				Type type = this.m_oThis.GetType();
				type.InvokeMember("OrthoOn", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[]{value});
			}
		}
		public virtual object SnapBasePoint
		{
			get
			{
				Type type = this.m_oThis.GetType();

				object ret_ = type.InvokeMember("SnapBasePoint", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				return ret_;
			}
			set
			{
				Type type = this.m_oThis.GetType();
				type.InvokeMember("SnapBasePoint", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[]{value});
			}
		}
		public virtual bool SnapOn
		{
			get
			{
				Type type = this.m_oThis.GetType();

				object ret_ = type.InvokeMember("SnapOn", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				return (bool)ret_;
			}
			set
			{
				Type type = this.m_oThis.GetType();
				type.InvokeMember("SnapOn", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[]{value});
			}
		}
		public virtual double SnapRotationAngle
		{
			get
			{
				Type type = this.m_oThis.GetType();

				object ret_ = type.InvokeMember("SnapRotationAngle", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				return (double)ret_;
			}
			set
			{
				Type type = this.m_oThis.GetType();
				type.InvokeMember("SnapRotationAngle", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[]{value});
			}
		}
		public virtual bool UCSIconOn
		{
			get
			{
				Type type = this.m_oThis.GetType();

				object ret_ = type.InvokeMember("UCSIconOn", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				return (bool)ret_;
			}
			set
			{
				Type type = this.m_oThis.GetType();
				type.InvokeMember("UCSIconOn", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[]{value});
			}
		}
		public virtual bool UCSIconAtOrigin
		{
			get
			{
				Type type = this.m_oThis.GetType();

				object ret_ = type.InvokeMember("UCSIconAtOrigin", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				return (bool)ret_;
			}
			set
			{
				Type type = this.m_oThis.GetType();
				type.InvokeMember("UCSIconAtOrigin", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[]{value});
			}
		}
		/// <summary>
		/// Read-only. Like UpperRightCorner below, it has a getter only, so the corner can't be
		/// assigned through this wrapper.
		/// </summary>
		public virtual object LowerLeftCorner
		{
			get
			{
				Type type = this.m_oThis.GetType();

				object ret_ = type.InvokeMember("LowerLeftCorner", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				return ret_;
			}
		}
		public virtual object UpperRightCorner
		{
			get
			{
				Type type = this.m_oThis.GetType();

				object ret_ = type.InvokeMember("UpperRightCorner", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				return ret_;
			}
		}
		public virtual int ArcSmoothness
		{
			get
			{
				Type type = this.m_oThis.GetType();

				object ret_ = type.InvokeMember("ArcSmoothness", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				// The result is unboxed to int, so it must come back boxed as exactly int.
				return (int)ret_;
			}
			set
			{
				Type type = this.m_oThis.GetType();
				type.InvokeMember("ArcSmoothness", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[]{value});
			}
		}
		/// <summary>
		/// The setter swaps the target of every later forwarded call and changes the outcome of ==.
		/// It does not affect an event provider that already exists.
		/// </summary>
		public virtual object MirilixInteropHandle
		{
			get
			{
				return m_oThis;
			}
			set
			{
				this.m_oThis = value;
			}
		}
		#endregion

	
		#region METHOD
		/// <summary>
		/// Forwards AppName and reads back two output values from a three-slot argument array.
		/// </summary>
		public virtual void GetXData(string AppName, out object XDataType, out object XDataValue)
		{
			// The out parameters must be assigned before use. The nulls also fill slots 1 and 2 of
			// the argument array.
			XDataType = null;
			XDataValue = null;

			Type type = this.m_oThis.GetType();
			object[] args = new object[]{AppName, XDataType, XDataValue};
			// Marks slots 1 and 2 as by-reference, so the late-bound call can write the callee's
			// outputs back into args. Slot 0, AppName, is passed by value.
			ParameterModifier mod = new ParameterModifier(3);
			mod[1] = true;mod[2] = true;
			ParameterModifier[] mods = new ParameterModifier[1];
			mods[0] = mod;
			// This overload is used because the plain one takes no parameter modifiers; the binder
			// argument is null and the culture is the current one.
			type.InvokeMember("GetXData", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, args, mods, System.Globalization.CultureInfo.CurrentCulture, null);
			// The outputs are read from args only after the call, because the invoke replaces the
			// array elements.
			XDataType = args[1];
			XDataValue = args[2];

		}
		public virtual void SetXData(object XDataType, object XDataValue)
		{
			Type type = this.m_oThis.GetType();
			object[] args = new object[]{XDataType, XDataValue};
			// No modifiers are given, so both arguments go by value.
			type.InvokeMember("SetXData", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, args);

		}
		public virtual void Delete()
		{
			Type type = this.m_oThis.GetType();
			object[] args = new object[]{};
			// Takes no arguments, so an empty array is passed. Erase below does the same.
			type.InvokeMember("Delete", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, args);

		}
		public virtual AcadDictionary GetExtensionDictionary()
		{
			Type type = this.m_oThis.GetType();
			object[] args = new object[]{};
			object result = type.InvokeMember("GetExtensionDictionary", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, args);
			// Each call wraps the returned object in a new AcadDictionary.
			return new AcadDictionary(result );
		}
		public virtual void Erase()
		{
			Type type = this.m_oThis.GetType();
			object[] args = new object[]{};
			type.InvokeMember("Erase", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, args);

		}
		public virtual void Split(AcViewportSplitType NumWins)
		{
			Type type = this.m_oThis.GetType();
			object[] args = new object[]{NumWins};
			// The enum value is boxed and passed to the callee as is.
			type.InvokeMember("Split", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, args);

		}
		public virtual void GetGridSpacing(out double XSpacing, out double YSpacing)
		{
			// Zero seeds the two slots as boxed doubles (0.0) so the callee gets values of the
			// expected type.
			XSpacing = 0;
			YSpacing = 0;

			Type type = this.m_oThis.GetType();
			object[] args = new object[]{XSpacing, YSpacing};
			// Both slots are marked by-reference so the callee's spacing values are written back
			// into args.
			ParameterModifier mod = new ParameterModifier(2);
			mod[0] = true;mod[1] = true;
			ParameterModifier[] mods = new ParameterModifier[1];
			mods[0] = mod;
			type.InvokeMember("GetGridSpacing", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, args, mods, System.Globalization.CultureInfo.CurrentCulture, null);
			// The values are unboxed from the array after the call. Each must come back as a
			// double, or the cast throws.
			XSpacing = (double)args[0];
			YSpacing = (double)args[1];

		}
		public virtual void SetGridSpacing(double XSpacing, double YSpacing)
		{
			Type type = this.m_oThis.GetType();
			object[] args = new object[]{XSpacing, YSpacing};
			type.InvokeMember("SetGridSpacing", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, args);

		}
		/// <summary>
		/// Same by-reference pattern as GetGridSpacing, applied to the snap spacing.
		/// </summary>
		public virtual void GetSnapSpacing(out double XSpacing, out double YSpacing)
		{
			XSpacing = 0;
			YSpacing = 0;

			Type type = this.m_oThis.GetType();
			object[] args = new object[]{XSpacing, YSpacing};
			ParameterModifier mod = new ParameterModifier(2);
			mod[0] = true;mod[1] = true;
			ParameterModifier[] mods = new ParameterModifier[1];
			mods[0] = mod;
			type.InvokeMember("GetSnapSpacing", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, args, mods, System.Globalization.CultureInfo.CurrentCulture, null);
			XSpacing = (double)args[0];
			YSpacing = (double)args[1];

		}
		public virtual void SetSnapSpacing(double XSpacing, double YSpacing)
		{
			Type type = this.m_oThis.GetType();
			object[] args = new object[]{XSpacing, YSpacing};
			type.InvokeMember("SetSnapSpacing", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, args);

		}
		/// <summary>
		/// The wrapper is unwrapped to its held object so the callee receives the raw automation
		/// object.
		/// </summary>
		public virtual void SetView(AcadView View)
		{
			Type type = this.m_oThis.GetType();
			// The cast to object avoids any user-defined equality, so a null View is passed on as
			// null.
			object[] args = new object[]{(object)View == null ? null : View.MirilixInteropHandle};
			// The argument passed is the automation object held by the AcadView wrapper.
			type.InvokeMember("SetView", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, args);

		}
		/// <summary>
		/// Forwards to the held object's own ToString, so the text comes from the wrapped object
		/// and not from this wrapper. GetHashCode and GetType below forward in the same way.
		/// </summary>
		public virtual string ToString()
		{
			Type type = this.m_oThis.GetType();
			object[] args = new object[]{};
			object result = type.InvokeMember("ToString", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, args);
			return (string)(result );
		}
		/// <summary>
		/// Forwarded by name, so the result is whatever the held object returns for this member.
		/// InitializeLifetimeService and CreateObjRef below do the same.
		/// </summary>
		public virtual object GetLifetimeService()
		{
			Type type = this.m_oThis.GetType();
			object[] args = new object[]{};
			object result = type.InvokeMember("GetLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, args);
			return result;
		}
		public virtual object InitializeLifetimeService()
		{
			Type type = this.m_oThis.GetType();
			object[] args = new object[]{};
			object result = type.InvokeMember("InitializeLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, args);
			return result;
		}
		public virtual System.Runtime.Remoting.ObjRef CreateObjRef(System.Type requestedType)
		{
			Type type = this.m_oThis.GetType();
			object[] args = new object[]{requestedType};
			object result = type.InvokeMember("CreateObjRef", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, args);
			// The cast fails if the forwarded call returns anything other than an ObjRef or null.
			return (System.Runtime.Remoting.ObjRef)(result );
		}
		/// <summary>
		/// An AcadViewport argument is unwrapped to its held object first, so the wrapped object
		/// compares itself with another raw object and not with a wrapper. Any other argument is
		/// passed on unchanged.
		/// </summary>
		public virtual bool Equals(object obj)
		{
			Type type = this.m_oThis.GetType();
			object[] args = new object[]{obj is AcadViewport ? ((AcadViewport)obj).MirilixInteropHandle : obj};
			object result = type.InvokeMember("Equals", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, args);
			return (bool)(result );
		}
		public virtual int GetHashCode()
		{
			Type type = this.m_oThis.GetType();
			object[] args = new object[]{};
			object result = type.InvokeMember("GetHashCode", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, args);
			return (int)(result );
		}
		public virtual System.Type GetType()
		{
			// m_oThis has static type object, so this line calls System.Object.GetType on the held
			// object and not this method, which avoids recursion.
			Type type = this.m_oThis.GetType();
			object[] args = new object[]{};
			object result = type.InvokeMember("GetType", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, args);
			return (System.Type)(result );
		}
		#endregion
	}
}
