/*
 * Wraps a late-bound object and forwards each property read, property write and method call to it
 * by name through Type.InvokeMember, casting results to the declared member types. The wrapped
 * object lives in m_oThis; the constructor or the MirilixInteropHandle setter sets it, and every
 * forwarding member reads it again on each call. Database and GetExtensionDictionary wrap their
 * results in new wrapper instances, while the other object-typed members hand back the raw result.
 * The Modified event goes through a provider created on first use, and the equality operators
 * compare wrapped objects by reference.
 */
namespace Mirilix.Interop.acad
{
	using System.Runtime.InteropServices;
	/// <summary>
	/// The source-interface attribute names IAcadObjectEvents as the event set this class exposes
	/// to COM clients, and the Guid gives the class a fixed COM identity.
	/// </summary>
	[ComSourceInterfaces(typeof(IAcadObjectEvents))]
	[Guid("4A02F1AB-E854-44B5-B6BD-305DCB89298C")]
	public class AcadView : InteropMirilixBase, IAcadView, IAcadObject, IAcadObjectEvents_Event
	{
		/// <summary>
		/// Every forwarding member calls GetType on this field, so while it is null each of them
		/// throws NullReferenceException.
		/// </summary>
		private object m_oThis;

		/// <summary>
		/// Stays null until the EventProvider getter first runs.
		/// </summary>
		private IAcadObjectEvents_EventProvider m_oEventProvider;

		public IAcadObjectEvents_EventProvider EventProvider
		{
			get
			{
				// The provider is created on the first subscription and is bound to the object
				// held at that moment; setting MirilixInteropHandle afterwards does not move it
				// to the new object.
				if (this.m_oEventProvider == null)
				{
					this.m_oEventProvider = new IAcadObjectEvents_EventProvider(this.m_oThis);
				}

				return this.m_oEventProvider;
			}
		}

		public event IAcadObjectEvents_ModifiedEventHandler Modified
		{
			add
			{
				this.EventProvider.Modified += value;
			}
			// Removal also goes through the EventProvider getter, so removing a handler before any
			// was added still creates the provider.
			remove
			{
				this.EventProvider.Modified -= value;
			}
		}

		/// <summary>
		/// Each cast builds a fresh wrapper around obj.Value, so two casts of the same wrapper are
		/// different instances; compare them with == rather than ReferenceEquals. A null obj throws
		/// on reading Value.
		/// </summary>
		public static explicit operator AcadView(ObjectWrapper obj)
		{
			return new AcadView(obj.Value);
		}

		/// <summary>
		/// Example: two AcadView instances built around the same object give true, and two null
		/// references give true through the first check. Wrappers around two distinct objects give
		/// false, whatever those objects would say about each other.
		/// </summary>
		public static bool operator ==(AcadView a, AcadView b)
		{
			if (object.ReferenceEquals(a, b))
			{
				return true;
			}

			if (object.ReferenceEquals(a, null) || object.ReferenceEquals(b, null))
			{
				return false;
			}

			// Both sides are typed object, so this is a reference comparison and never calls the
			// wrapped object's Equals. The forwarding Equals below asks the wrapped object
			// instead, so the two can disagree.
			return a.MirilixInteropHandle == b.MirilixInteropHandle;
		}

		public static bool operator !=(AcadView a, AcadView b)
		{
			return (!(a == b));
		}

		/// <summary>
		/// The handle is not checked here; a null handle only surfaces when a forwarding member
		/// first runs.
		/// </summary>
		public AcadView(object acadObjectHandle)
			: base(acadObjectHandle)
		{
			this.m_oThis = acadObjectHandle;
		}

		/// <summary>
		/// Like every forwarding member below, this looks up the member by name on the runtime type
		/// each time. A member missing on the wrapped object, or a failing call, surfaces as an
		/// exception from InvokeMember, and a null result cast to string comes back as null.
		/// </summary>
		public virtual string Handle
		{
			get
			{
				System.Type thisType = this.m_oThis.GetType();
				object retVal = thisType.InvokeMember("Handle", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				return ((string)(retVal));
			}
		}

		public virtual string ObjectName
		{
			get
			{
				System.Type thisType = this.m_oThis.GetType();
				object retVal = thisType.InvokeMember("ObjectName", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				return ((string)(retVal));
			}
		}

		public virtual long ObjectID
		{
			get
			{
				System.Type thisType = this.m_oThis.GetType();
				object retVal = thisType.InvokeMember("ObjectID", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				// Unboxing needs the boxed result to be exactly a long; a boxed int here throws
				// InvalidCastException instead of widening, and a null result throws
				// NullReferenceException.
				return ((long)(retVal));
			}
		}

		public virtual object Application
		{
			get
			{
				System.Type thisType = this.m_oThis.GetType();
				object retVal = thisType.InvokeMember("Application", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				// The result is handed back unwrapped, unlike Database below.
				return retVal;
			}
		}

		public virtual AcadDatabase Database
		{
			get
			{
				System.Type thisType = this.m_oThis.GetType();
				object retVal = thisType.InvokeMember("Database", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				// Every read makes a new AcadDatabase around the returned object, so repeated
				// reads yield distinct wrapper instances.
				return new AcadDatabase(retVal);
			}
		}

		public virtual bool HasExtensionDictionary
		{
			get
			{
				System.Type thisType = this.m_oThis.GetType();
				object retVal = thisType.InvokeMember("HasExtensionDictionary", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				return ((bool)(retVal));
			}
		}

		public virtual long OwnerID
		{
			get
			{
				System.Type thisType = this.m_oThis.GetType();
				object retVal = thisType.InvokeMember("OwnerID", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				return ((long)(retVal));
			}
		}

		public virtual object Document
		{
			get
			{
				System.Type thisType = this.m_oThis.GetType();
				object retVal = thisType.InvokeMember("Document", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				return retVal;
			}
		}

		public virtual object Center
		{
			get
			{
				System.Type thisType = this.m_oThis.GetType();
				object retVal = thisType.InvokeMember("Center", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				return retVal;
			}
			set
			{
				System.Type thisType = this.m_oThis.GetType();
				// The new value travels as the single element of the argument array, which
				// InvokeMember passes to the property setter.
				object[] oArgsArray = new object[1];
				oArgsArray[0] = value;
				thisType.InvokeMember("Center", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, oArgsArray);
			}
		}

		public virtual double Height
		{
			get
			{
				System.Type thisType = this.m_oThis.GetType();
				object retVal = thisType.InvokeMember("Height", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				// The same exact-type unboxing rule as ObjectID applies, here for double.
				return ((double)(retVal));
			}
			set
			{
				System.Type thisType = this.m_oThis.GetType();
				object[] oArgsArray = new object[1];
				oArgsArray[0] = value;
				thisType.InvokeMember("Height", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, oArgsArray);
			}
		}

		public virtual double Width
		{
			get
			{
				System.Type thisType = this.m_oThis.GetType();
				object retVal = thisType.InvokeMember("Width", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				return ((double)(retVal));
			}
			set
			{
				System.Type thisType = this.m_oThis.GetType();
				object[] oArgsArray = new object[1];
				oArgsArray[0] = value;
				thisType.InvokeMember("Width", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, oArgsArray);
			}
		}

		public virtual object Target
		{
			get
			{
				System.Type thisType = this.m_oThis.GetType();
				object retVal = thisType.InvokeMember("Target", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				return retVal;
			}
			set
			{
				System.Type thisType = this.m_oThis.GetType();
				object[] oArgsArray = new object[1];
				oArgsArray[0] = value;
				thisType.InvokeMember("Target", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, oArgsArray);
			}
		}

		public virtual object Direction
		{
			get
			{
				System.Type thisType = this.m_oThis.GetType();
				object retVal = thisType.InvokeMember("Direction", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				return retVal;
			}
			set
			{
				System.Type thisType = this.m_oThis.GetType();
				object[] oArgsArray = new object[1];
				oArgsArray[0] = value;
				thisType.InvokeMember("Direction", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, oArgsArray);
			}
		}

		public virtual string Name
		{
			get
			{
				System.Type thisType = this.m_oThis.GetType();
				object retVal = thisType.InvokeMember("Name", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				return ((string)(retVal));
			}
			set
			{
				System.Type thisType = this.m_oThis.GetType();
				object[] oArgsArray = new object[1];
				oArgsArray[0] = value;
				thisType.InvokeMember("Name", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, oArgsArray);
			}
		}

		public virtual string CategoryName
		{
			get
			{
				System.Type thisType = this.m_oThis.GetType();
				object retVal = thisType.InvokeMember("CategoryName", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				return ((string)(retVal));
			}
			set
			{
				System.Type thisType = this.m_oThis.GetType();
				object[] oArgsArray = new object[1];
				oArgsArray[0] = value;
				thisType.InvokeMember("CategoryName", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, oArgsArray);
			}
		}

		public virtual long LayoutId
		{
			get
			{
				System.Type thisType = this.m_oThis.GetType();
				object retVal = thisType.InvokeMember("LayoutId", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				return ((long)(retVal));
			}
			set
			{
				System.Type thisType = this.m_oThis.GetType();
				object[] oArgsArray = new object[1];
				oArgsArray[0] = value;
				// The value reaches the wrapped object boxed as a long.
				thisType.InvokeMember("LayoutId", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, oArgsArray);
			}
		}

		public virtual string LayerState
		{
			get
			{
				System.Type thisType = this.m_oThis.GetType();
				object retVal = thisType.InvokeMember("LayerState", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				return ((string)(retVal));
			}
			set
			{
				System.Type thisType = this.m_oThis.GetType();
				object[] oArgsArray = new object[1];
				oArgsArray[0] = value;
				thisType.InvokeMember("LayerState", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, oArgsArray);
			}
		}

		public virtual bool HasVpAssociation
		{
			get
			{
				System.Type thisType = this.m_oThis.GetType();
				object retVal = thisType.InvokeMember("HasVpAssociation", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				return ((bool)(retVal));
			}
			set
			{
				System.Type thisType = this.m_oThis.GetType();
				object[] oArgsArray = new object[1];
				oArgsArray[0] = value;
				thisType.InvokeMember("HasVpAssociation", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, oArgsArray);
			}
		}

		/// <summary>
		/// Replacing this redirects every forwarding member on its next call. The setter accepts
		/// null, after which those members throw NullReferenceException.
		/// </summary>
		public virtual object MirilixInteropHandle
		{
			get
			{
				return this.m_oThis;
			}
			set
			{
				this.m_oThis = value;
			}
		}

		public virtual void GetXData(string AppName, out object XDataType, out object XDataValue)
		{
			// Out parameters must be assigned before the method can read them into the argument
			// array.
			XDataType = null;
			XDataValue = null;
			System.Type thisType = this.m_oThis.GetType();
			object[] oArgsArray = new object[3];
			oArgsArray[0] = AppName;
			oArgsArray[1] = XDataType;
			oArgsArray[2] = XDataValue;
			// Length 3 matches the three arguments. Index 0 stays false, so AppName is passed by
			// value, while indexes 1 and 2 are marked by-reference so the callee can write results
			// into those array slots.
			System.Reflection.ParameterModifier pmodTemp = new System.Reflection.ParameterModifier(3);
			pmodTemp[1] = true;
			pmodTemp[2] = true;
			System.Reflection.ParameterModifier[] pmodArray = new System.Reflection.ParameterModifier[1];
			pmodArray[0] = pmodTemp;
			System.Reflection.ParameterModifier[] oMods = pmodArray;
			// This overload is needed to pass the by-reference modifiers; it uses the current
			// culture and no named parameters.
			thisType.InvokeMember("GetXData", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, oArgsArray, oMods, System.Globalization.CultureInfo.CurrentCulture, null);
			// By-reference results are written back into the array, not into the locals, so they
			// are copied out only after the call returns.
			XDataType = oArgsArray[1];
			XDataValue = oArgsArray[2];
		}

		public virtual void SetXData(object XDataType, object XDataValue)
		{
			System.Type thisType = this.m_oThis.GetType();
			object[] oArgsArray = new object[2];
			oArgsArray[0] = XDataType;
			oArgsArray[1] = XDataValue;
			// Both arguments are passed by value, in the order type then value.
			thisType.InvokeMember("SetXData", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, oArgsArray);
		}

		public virtual void Delete()
		{
			System.Type thisType = this.m_oThis.GetType();
			// A zero-length array makes the call pass no arguments; Erase and the other
			// parameterless calls below do the same.
			object[] oArgsArray = new object[0];
			thisType.InvokeMember("Delete", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, oArgsArray);
		}

		public virtual AcadDictionary GetExtensionDictionary()
		{
			System.Type thisType = this.m_oThis.GetType();
			object[] oArgsArray = new object[0];
			object retVal = thisType.InvokeMember("GetExtensionDictionary", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, oArgsArray);
			// The result is wrapped without any check, and each call yields a new AcadDictionary
			// instance.
			return new AcadDictionary(retVal);
		}

		public virtual void Erase()
		{
			System.Type thisType = this.m_oThis.GetType();
			object[] oArgsArray = new object[0];
			thisType.InvokeMember("Erase", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, oArgsArray);
		}

		/// <summary>
		/// This is declared virtual without override, so it hides object.ToString. Only calls made
		/// through an AcadView-typed reference reach this forwarding version; calls through object
		/// use object.ToString. Equals, GetHashCode and GetType below behave the same way.
		/// </summary>
		public virtual string ToString()
		{
			System.Type thisType = this.m_oThis.GetType();
			object[] oArgsArray = new object[0];
			object retVal = thisType.InvokeMember("ToString", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, oArgsArray);
			return ((string)(retVal));
		}

		public virtual object GetLifetimeService()
		{
			System.Type thisType = this.m_oThis.GetType();
			object[] oArgsArray = new object[0];
			object retVal = thisType.InvokeMember("GetLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, oArgsArray);
			// The wrapped object's lifetime-service result is returned raw, without a cast.
			return retVal;
		}

		public virtual object InitializeLifetimeService()
		{
			System.Type thisType = this.m_oThis.GetType();
			object[] oArgsArray = new object[0];
			object retVal = thisType.InvokeMember("InitializeLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, oArgsArray);
			return retVal;
		}

		public virtual System.Runtime.Remoting.ObjRef CreateObjRef(System.Type requestedType)
		{
			System.Type thisType = this.m_oThis.GetType();
			object[] oArgsArray = new object[1];
			oArgsArray[0] = requestedType;
			object retVal = thisType.InvokeMember("CreateObjRef", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, oArgsArray);
			// The result must be an ObjRef or null, or the cast throws InvalidCastException.
			return ((System.Runtime.Remoting.ObjRef)(retVal));
		}

		/// <summary>
		/// An AcadView given here is replaced by the object it holds before the argument is passed
		/// on.
		/// </summary>
		public virtual bool Equals(object obj)
		{
			System.Type thisType = this.m_oThis.GetType();
			object[] oArgsArray = new object[1];
			oArgsArray[0] = obj is AcadView ? ((AcadView)obj).MirilixInteropHandle : obj;
			// The answer is the wrapped object's own Equals result, cast from its boxed bool.
			object retVal = thisType.InvokeMember("Equals", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, oArgsArray);
			return ((bool)(retVal));
		}

		public virtual int GetHashCode()
		{
			System.Type thisType = this.m_oThis.GetType();
			object[] oArgsArray = new object[0];
			object retVal = thisType.InvokeMember("GetHashCode", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, oArgsArray);
			// Collections that hash through object.GetHashCode do not reach this method, because
			// it hides the base member instead of overriding it.
			return ((int)(retVal));
		}

		public virtual System.Type GetType()
		{
			// m_oThis is typed object, so this call binds to object.GetType and does not recurse
			// into this method.
			System.Type thisType = this.m_oThis.GetType();
			object[] oArgsArray = new object[0];
			// The value returned is whatever the wrapped object's own GetType member yields when
			// invoked by name.
			object retVal = thisType.InvokeMember("GetType", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, oArgsArray);
			return ((System.Type)(retVal));
		}
	}
}
