/*
 * Wraps a raw object, held in m_oThis, behind the extruded-surface, surface, entity and object
 * interfaces, and forwards its properties and methods by name through Type.InvokeMember on the
 * handle's runtime type. Getters cast the returned object to the declared type. Database,
 * TrueColor, Hyperlinks and GetExtensionDictionary instead wrap the result in a new wrapper.
 * Setters and methods put their values into an argument array, and GetXData and GetBoundingBox
 * mark slots as by-reference to read outputs back. The Modified event goes through a provider
 * created lazily from the handle current at first use, so the handle should be set before any
 * member or event is used.
 */
using System;
using System.Runtime.InteropServices;

namespace Mirilix.Interop.acad
{
	/// <summary>
	/// The fixed Guid gives the class a stable COM identity, and ComSourceInterfaces names
	/// IAcadObjectEvents as the event interface it exposes to COM clients.
	/// </summary>
	[Guid("FAD3A1C3-5FCB-4BE6-AA91-A843AE5CC3F6")]
	[ComSourceInterfaces(typeof(IAcadObjectEvents))]
	public class AcadExtrudedSurface : InteropMirilixBase, IAcadExtrudedSurface, IAcadSurface, IAcadEntity, IAcadObject, IAcadObjectEvents_Event
	{
		/// <summary>
		/// The raw object that every call is dispatched to. It is set by the constructor and can be
		/// replaced through MirilixInteropHandle. Members use it without a null check, so any call
		/// throws NullReferenceException while it is null.
		/// </summary>
		private object m_oThis;

		/// <summary>
		/// Stays null until EventProvider is first read, directly or through the Modified
		/// accessors, and is kept from then on.
		/// </summary>
		private IAcadObjectEvents_EventProvider m_oEventProvider;

		/// <summary>
		/// Builds the provider from m_oThis on the first read and returns that same instance on
		/// later reads. It is not rebuilt when MirilixInteropHandle changes afterwards.
		/// </summary>
		public IAcadObjectEvents_EventProvider EventProvider
		{
			get
			{
				if (m_oEventProvider == null)
				{
					// If m_oThis is still null at this point, the provider is constructed with
					// null.
					m_oEventProvider = new IAcadObjectEvents_EventProvider(m_oThis);
				}
				return m_oEventProvider;
			}
		}

		/// <summary>
		/// Both accessors go through EventProvider, so the first add or remove creates the
		/// provider. Handlers are passed through as given, with no filtering or null check here.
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
		/// Builds a fresh wrapper over obj.Value on each cast. Two casts of one ObjectWrapper give
		/// distinct instances that still compare equal under ==, because == compares handles.
		/// </summary>
		public static explicit operator AcadExtrudedSurface(ObjectWrapper obj)
		{
			return new AcadExtrudedSurface(obj.Value);
		}

		/// <summary>
		/// Two wrappers are equal when they hold the same underlying object. Because
		/// MirilixInteropHandle is typed object, this is a reference comparison. Reference
		/// identity is checked first, so two nulls give true and exactly one null gives false. Two
		/// separate wrappers around one handle compare equal.
		/// </summary>
		public static bool operator ==(AcadExtrudedSurface a, AcadExtrudedSurface b)
		{
			if (object.ReferenceEquals(a, b))
			{
				return true;
			}
			// Casting to object makes these null tests plain reference checks. Writing a != null
			// would call this class's != operator, which calls == again and would recurse without
			// end.
			if ((object)a != null && (object)b != null)
			{
				// Both sides are typed object, so boxed values compare by reference. For example,
				// two wrappers each built from a separately boxed 5 compare unequal.
				return a.MirilixInteropHandle == b.MirilixInteropHandle;
			}
			return false;
		}

		/// <summary>
		/// Defined as the negation of ==, so it follows the same null rules: null != null is false.
		/// </summary>
		public static bool operator !=(AcadExtrudedSurface a, AcadExtrudedSurface b)
		{
			return !(a == b);
		}

		/// <summary>
		/// Stores the same handle in m_oThis that it passes to the base constructor. Members in
		/// this class read only m_oThis.
		/// </summary>
		public AcadExtrudedSurface(object acadObjectHandle)
			: base(acadObjectHandle)
		{
			m_oThis = acadObjectHandle;
		}

		/// <summary>
		/// Every read-only property follows this shape: ask the handle's runtime type for the named
		/// property, then cast the result. A string cast lets a null result through as null.
		/// </summary>
		public virtual string Handle
		{
			get
			{
				// m_oThis is typed object, so this calls Object.GetType on the handle, not the
				// GetType method this class declares further down.
				Type type = m_oThis.GetType();
				// Failures surface as exceptions from InvokeMember. An exception thrown inside a
				// managed target arrives wrapped in TargetInvocationException.
				object result = type.InvokeMember("Handle", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (string)result;
			}
		}

		public virtual string ObjectName
		{
			get
			{
				Type type = m_oThis.GetType();
				object result = type.InvokeMember("ObjectName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (string)result;
			}
		}

		public virtual long ObjectID
		{
			get
			{
				Type type = m_oThis.GetType();
				object result = type.InvokeMember("ObjectID", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				// Unboxing needs a boxed long exactly. A boxed int throws InvalidCastException,
				// and a null result throws NullReferenceException.
				return (long)result;
			}
		}

		/// <summary>
		/// Returned raw, not wrapped, unlike Database below.
		/// </summary>
		public virtual object Application
		{
			get
			{
				Type type = m_oThis.GetType();
				object result = type.InvokeMember("Application", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return result;
			}
		}

		public virtual AcadDatabase Database
		{
			get
			{
				Type type = m_oThis.GetType();
				object result = type.InvokeMember("Database", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				// A new AcadDatabase is built on every read, with no null check on result and no
				// caching between reads.
				return new AcadDatabase(result);
			}
		}

		public virtual bool HasExtensionDictionary
		{
			get
			{
				Type type = m_oThis.GetType();
				object result = type.InvokeMember("HasExtensionDictionary", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				// The result must be a boxed bool; null or any other type throws on unboxing.
				return (bool)result;
			}
		}

		public virtual long OwnerID
		{
			get
			{
				Type type = m_oThis.GetType();
				object result = type.InvokeMember("OwnerID", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (long)result;
			}
		}

		public virtual object Document
		{
			get
			{
				Type type = m_oThis.GetType();
				object result = type.InvokeMember("Document", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				// Returned raw like Application; callers get the untyped object.
				return result;
			}
		}

		public virtual AcadAcCmColor TrueColor
		{
			get
			{
				Type type = m_oThis.GetType();
				object result = type.InvokeMember("TrueColor", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				// Each read makes a new AcadAcCmColor around the returned object.
				return new AcadAcCmColor(result);
			}
			set
			{
				Type type = m_oThis.GetType();
				Type type2 = type;
				string name = "TrueColor";
				System.Reflection.BindingFlags invokeAttr = System.Reflection.BindingFlags.SetProperty;
				object target = m_oThis;
				// The setter sends the color's handle, not the wrapper. A null value throws
				// NullReferenceException here, before anything reaches the target.
				object[] args = new object[1] { value.MirilixInteropHandle };
				type2.InvokeMember(name, invokeAttr, null, target, args);
			}
		}

		public virtual string Layer
		{
			get
			{
				Type type = m_oThis.GetType();
				object result = type.InvokeMember("Layer", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (string)result;
			}
			set
			{
				Type type = m_oThis.GetType();
				// type2, name, invokeAttr and target are plain aliases. The call equals the
				// one-line InvokeMember form that the getters use.
				Type type2 = type;
				string name = "Layer";
				System.Reflection.BindingFlags invokeAttr = System.Reflection.BindingFlags.SetProperty;
				object target = m_oThis;
				// The new value is sent as given, including null.
				object[] args = new object[1] { value };
				type2.InvokeMember(name, invokeAttr, null, target, args);
			}
		}

		public virtual string Linetype
		{
			get
			{
				Type type = m_oThis.GetType();
				object result = type.InvokeMember("Linetype", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (string)result;
			}
			set
			{
				Type type = m_oThis.GetType();
				Type type2 = type;
				string name = "Linetype";
				System.Reflection.BindingFlags invokeAttr = System.Reflection.BindingFlags.SetProperty;
				object target = m_oThis;
				object[] args = new object[1] { value };
				type2.InvokeMember(name, invokeAttr, null, target, args);
			}
		}

		public virtual double LinetypeScale
		{
			get
			{
				Type type = m_oThis.GetType();
				object result = type.InvokeMember("LinetypeScale", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (double)result;
			}
			set
			{
				Type type = m_oThis.GetType();
				Type type2 = type;
				string name = "LinetypeScale";
				System.Reflection.BindingFlags invokeAttr = System.Reflection.BindingFlags.SetProperty;
				object target = m_oThis;
				// The double is boxed into the single argument slot. Any conversion the target
				// needs is left to the binder.
				object[] args = new object[1] { value };
				type2.InvokeMember(name, invokeAttr, null, target, args);
			}
		}

		public virtual bool Visible
		{
			get
			{
				Type type = m_oThis.GetType();
				object result = type.InvokeMember("Visible", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)result;
			}
			set
			{
				Type type = m_oThis.GetType();
				Type type2 = type;
				string name = "Visible";
				System.Reflection.BindingFlags invokeAttr = System.Reflection.BindingFlags.SetProperty;
				object target = m_oThis;
				object[] args = new object[1] { value };
				type2.InvokeMember(name, invokeAttr, null, target, args);
			}
		}

		public virtual string PlotStyleName
		{
			get
			{
				Type type = m_oThis.GetType();
				object result = type.InvokeMember("PlotStyleName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (string)result;
			}
			set
			{
				Type type = m_oThis.GetType();
				Type type2 = type;
				string name = "PlotStyleName";
				System.Reflection.BindingFlags invokeAttr = System.Reflection.BindingFlags.SetProperty;
				object target = m_oThis;
				object[] args = new object[1] { value };
				type2.InvokeMember(name, invokeAttr, null, target, args);
			}
		}

		public virtual ACAD_LWEIGHT Lineweight
		{
			get
			{
				Type type = m_oThis.GetType();
				object result = type.InvokeMember("Lineweight", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				// Unboxing to an enum accepts a boxed value of that enum or of its underlying
				// integer type. A value boxed as any other type throws InvalidCastException.
				return (ACAD_LWEIGHT)result;
			}
			set
			{
				Type type = m_oThis.GetType();
				Type type2 = type;
				string name = "Lineweight";
				System.Reflection.BindingFlags invokeAttr = System.Reflection.BindingFlags.SetProperty;
				object target = m_oThis;
				// The value is sent boxed as the enum type, not as a bare integer.
				object[] args = new object[1] { value };
				type2.InvokeMember(name, invokeAttr, null, target, args);
			}
		}

		public virtual string EntityTransparency
		{
			get
			{
				Type type = m_oThis.GetType();
				object result = type.InvokeMember("EntityTransparency", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (string)result;
			}
			set
			{
				Type type = m_oThis.GetType();
				Type type2 = type;
				string name = "EntityTransparency";
				System.Reflection.BindingFlags invokeAttr = System.Reflection.BindingFlags.SetProperty;
				object target = m_oThis;
				object[] args = new object[1] { value };
				type2.InvokeMember(name, invokeAttr, null, target, args);
			}
		}

		public virtual AcadHyperlinks Hyperlinks
		{
			get
			{
				Type type = m_oThis.GetType();
				object result = type.InvokeMember("Hyperlinks", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				// A new AcadHyperlinks wrapper is made on each read, with no null check on result.
				return new AcadHyperlinks(result);
			}
		}

		public virtual string Material
		{
			get
			{
				Type type = m_oThis.GetType();
				object result = type.InvokeMember("Material", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (string)result;
			}
			set
			{
				Type type = m_oThis.GetType();
				Type type2 = type;
				string name = "Material";
				System.Reflection.BindingFlags invokeAttr = System.Reflection.BindingFlags.SetProperty;
				object target = m_oThis;
				object[] args = new object[1] { value };
				type2.InvokeMember(name, invokeAttr, null, target, args);
			}
		}

		public virtual string EntityName
		{
			get
			{
				Type type = m_oThis.GetType();
				object result = type.InvokeMember("EntityName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (string)result;
			}
		}

		public virtual int EntityType
		{
			get
			{
				Type type = m_oThis.GetType();
				object result = type.InvokeMember("EntityType", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				// The result must be a boxed int, so a long or short returned by the target throws
				// on unboxing.
				return (int)result;
			}
		}

		public virtual ACAD_COLOR color
		{
			get
			{
				Type type = m_oThis.GetType();
				// No IgnoreCase flag is passed, so for a managed target the lowercase name must
				// match the member's casing exactly.
				object result = type.InvokeMember("color", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (ACAD_COLOR)result;
			}
			set
			{
				Type type = m_oThis.GetType();
				Type type2 = type;
				string name = "color";
				System.Reflection.BindingFlags invokeAttr = System.Reflection.BindingFlags.SetProperty;
				object target = m_oThis;
				object[] args = new object[1] { value };
				type2.InvokeMember(name, invokeAttr, null, target, args);
			}
		}

		public virtual string SurfaceType
		{
			get
			{
				Type type = m_oThis.GetType();
				object result = type.InvokeMember("SurfaceType", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				// Read-only, with no setter.
				return (string)result;
			}
		}

		public virtual int UIsolineDensity
		{
			get
			{
				Type type = m_oThis.GetType();
				object result = type.InvokeMember("UIsolineDensity", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (int)result;
			}
			set
			{
				Type type = m_oThis.GetType();
				Type type2 = type;
				string name = "UIsolineDensity";
				System.Reflection.BindingFlags invokeAttr = System.Reflection.BindingFlags.SetProperty;
				object target = m_oThis;
				// Any int, including zero or a negative number, is forwarded unchanged; any limits
				// belong to the target.
				object[] args = new object[1] { value };
				type2.InvokeMember(name, invokeAttr, null, target, args);
			}
		}

		public virtual int VIsolineDensity
		{
			get
			{
				Type type = m_oThis.GetType();
				object result = type.InvokeMember("VIsolineDensity", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (int)result;
			}
			set
			{
				Type type = m_oThis.GetType();
				Type type2 = type;
				string name = "VIsolineDensity";
				System.Reflection.BindingFlags invokeAttr = System.Reflection.BindingFlags.SetProperty;
				object target = m_oThis;
				object[] args = new object[1] { value };
				type2.InvokeMember(name, invokeAttr, null, target, args);
			}
		}

		public virtual AcWireframeType WireframeType
		{
			get
			{
				Type type = m_oThis.GetType();
				object result = type.InvokeMember("WireframeType", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				// Unboxing follows the same enum rule as Lineweight.
				return (AcWireframeType)result;
			}
			set
			{
				Type type = m_oThis.GetType();
				Type type2 = type;
				string name = "WireframeType";
				System.Reflection.BindingFlags invokeAttr = System.Reflection.BindingFlags.SetProperty;
				object target = m_oThis;
				object[] args = new object[1] { value };
				type2.InvokeMember(name, invokeAttr, null, target, args);
			}
		}

		public virtual int MaintainAssociativity
		{
			get
			{
				Type type = m_oThis.GetType();
				object result = type.InvokeMember("MaintainAssociativity", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				// Typed int rather than bool, so the value is forwarded and read back as an
				// integer with no mapping.
				return (int)result;
			}
			set
			{
				Type type = m_oThis.GetType();
				Type type2 = type;
				string name = "MaintainAssociativity";
				System.Reflection.BindingFlags invokeAttr = System.Reflection.BindingFlags.SetProperty;
				object target = m_oThis;
				object[] args = new object[1] { value };
				type2.InvokeMember(name, invokeAttr, null, target, args);
			}
		}

		public virtual bool ShowAssociativity
		{
			get
			{
				Type type = m_oThis.GetType();
				object result = type.InvokeMember("ShowAssociativity", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				// Unlike MaintainAssociativity just above, this one is typed bool.
				return (bool)result;
			}
			set
			{
				Type type = m_oThis.GetType();
				Type type2 = type;
				string name = "ShowAssociativity";
				System.Reflection.BindingFlags invokeAttr = System.Reflection.BindingFlags.SetProperty;
				object target = m_oThis;
				object[] args = new object[1] { value };
				type2.InvokeMember(name, invokeAttr, null, target, args);
			}
		}

		public virtual object EdgeExtensionDistances
		{
			get
			{
				Type type = m_oThis.GetType();
				object result = type.InvokeMember("EdgeExtensionDistances", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				// Passed through as object in both directions with no conversion, so arrays or
				// other values reach the caller exactly as the target returns them.
				return result;
			}
			set
			{
				Type type = m_oThis.GetType();
				Type type2 = type;
				string name = "EdgeExtensionDistances";
				System.Reflection.BindingFlags invokeAttr = System.Reflection.BindingFlags.SetProperty;
				object target = m_oThis;
				// The caller's object is sent as is; its shape is whatever the target accepts.
				object[] args = new object[1] { value };
				type2.InvokeMember(name, invokeAttr, null, target, args);
			}
		}

		public virtual object SurfTrimAssociativity
		{
			get
			{
				Type type = m_oThis.GetType();
				// Returned raw as object, the same as EdgeExtensionDistances.
				object result = type.InvokeMember("SurfTrimAssociativity", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return result;
			}
			set
			{
				Type type = m_oThis.GetType();
				Type type2 = type;
				string name = "SurfTrimAssociativity";
				System.Reflection.BindingFlags invokeAttr = System.Reflection.BindingFlags.SetProperty;
				object target = m_oThis;
				object[] args = new object[1] { value };
				type2.InvokeMember(name, invokeAttr, null, target, args);
			}
		}

		public virtual double Height
		{
			get
			{
				Type type = m_oThis.GetType();
				object result = type.InvokeMember("Height", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (double)result;
			}
			set
			{
				Type type = m_oThis.GetType();
				Type type2 = type;
				string name = "Height";
				System.Reflection.BindingFlags invokeAttr = System.Reflection.BindingFlags.SetProperty;
				object target = m_oThis;
				// Any double, including NaN or a negative value, is forwarded unchanged.
				object[] args = new object[1] { value };
				type2.InvokeMember(name, invokeAttr, null, target, args);
			}
		}

		public virtual double TaperAngle
		{
			get
			{
				Type type = m_oThis.GetType();
				object result = type.InvokeMember("TaperAngle", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (double)result;
			}
			set
			{
				Type type = m_oThis.GetType();
				Type type2 = type;
				string name = "TaperAngle";
				System.Reflection.BindingFlags invokeAttr = System.Reflection.BindingFlags.SetProperty;
				object target = m_oThis;
				// No unit or range conversion happens here; the angle goes to the target as given.
				object[] args = new object[1] { value };
				type2.InvokeMember(name, invokeAttr, null, target, args);
			}
		}

		public virtual object Direction
		{
			get
			{
				Type type = m_oThis.GetType();
				// Read-only and returned raw; there is no setter for the direction.
				object result = type.InvokeMember("Direction", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return result;
			}
		}

		/// <summary>
		/// The setter swaps the target of every later forwarded call, with no check. An
		/// EventProvider that already exists is not updated.
		/// </summary>
		public virtual object MirilixInteropHandle
		{
			get
			{
				return m_oThis;
			}
			set
			{
				m_oThis = value;
			}
		}

		/// <summary>
		/// Sends AppName with two empty slots, lets the target fill them by reference, and then
		/// copies them out. A slot the target leaves unwritten comes back null.
		/// </summary>
		public virtual void GetXData(string AppName, out object XDataType, out object XDataValue)
		{
			// Out parameters must be assigned before they are read into args. The nulls also
			// become the starting content of the two output slots.
			XDataType = null;
			XDataValue = null;
			Type type = m_oThis.GetType();
			Type type2 = type;
			string name = "GetXData";
			System.Reflection.BindingFlags invokeAttr = System.Reflection.BindingFlags.InvokeMethod;
			System.Reflection.Binder binder = null;
			object target = m_oThis;
			object[] args = new object[3] { AppName, XDataType, XDataValue };
			// Marks slots 1 and 2 as by-reference so the wrapped method's outputs are written back
			// into args. Slot 0, AppName, stays by value. Without these marks the values read after
			// the call would still be null.
			System.Reflection.ParameterModifier parameterModifier = new System.Reflection.ParameterModifier(3);
			parameterModifier[1] = true;
			parameterModifier[2] = true;
			System.Reflection.ParameterModifier[] modifiers = new System.Reflection.ParameterModifier[1] { parameterModifier };
			// The current culture is passed to the binder for any argument conversion, so
			// conversions can follow the calling thread's culture.
			System.Globalization.CultureInfo cultureInfo = System.Globalization.CultureInfo.CurrentCulture;
			string[] namedParameters = null;
			// The eight-argument overload is used because it is the one that takes modifiers; the
			// shorter form used elsewhere cannot mark by-reference slots.
			type2.InvokeMember(name, invokeAttr, binder, target, args, modifiers, cultureInfo, namedParameters);
			// InvokeMember writes by-reference results back into args, so index 1 now holds the
			// type data and index 2 the value data.
			XDataType = args[1];
			XDataValue = args[2];
		}

		/// <summary>
		/// Both objects are sent unchanged, in the order type then value.
		/// </summary>
		public virtual void SetXData(object XDataType, object XDataValue)
		{
			Type type = m_oThis.GetType();
			Type type2 = type;
			string name = "SetXData";
			System.Reflection.BindingFlags invokeAttr = System.Reflection.BindingFlags.InvokeMethod;
			object target = m_oThis;
			object[] args = new object[2] { XDataType, XDataValue };
			type2.InvokeMember(name, invokeAttr, null, target, args);
		}

		/// <summary>
		/// The wrapper keeps its handle after this call, so later calls still go to the same
		/// object.
		/// </summary>
		public virtual void Delete()
		{
			Type type = m_oThis.GetType();
			Type type2 = type;
			string name = "Delete";
			System.Reflection.BindingFlags invokeAttr = System.Reflection.BindingFlags.InvokeMethod;
			object target = m_oThis;
			object[] args = new object[0];
			type2.InvokeMember(name, invokeAttr, null, target, args);
		}

		/// <summary>
		/// The returned object is wrapped in a new AcadDictionary without a null check.
		/// </summary>
		public virtual AcadDictionary GetExtensionDictionary()
		{
			Type type = m_oThis.GetType();
			Type type2 = type;
			string name = "GetExtensionDictionary";
			System.Reflection.BindingFlags invokeAttr = System.Reflection.BindingFlags.InvokeMethod;
			object target = m_oThis;
			object[] args = new object[0];
			object result = type2.InvokeMember(name, invokeAttr, null, target, args);
			return new AcadDictionary(result);
		}

		/// <summary>
		/// Forwarded with an empty argument array; m_oThis is left as it is.
		/// </summary>
		public virtual void Erase()
		{
			Type type = m_oThis.GetType();
			Type type2 = type;
			string name = "Erase";
			System.Reflection.BindingFlags invokeAttr = System.Reflection.BindingFlags.InvokeMethod;
			object target = m_oThis;
			object[] args = new object[0];
			type2.InvokeMember(name, invokeAttr, null, target, args);
		}

		/// <summary>
		/// NumberOfObjects and AngleToFill are boxed as int and double, while CenterPoint goes as
		/// given. The result is returned raw, not wrapped.
		/// </summary>
		public virtual object ArrayPolar(int NumberOfObjects, double AngleToFill, object CenterPoint)
		{
			Type type = m_oThis.GetType();
			Type type2 = type;
			string name = "ArrayPolar";
			System.Reflection.BindingFlags invokeAttr = System.Reflection.BindingFlags.InvokeMethod;
			object target = m_oThis;
			object[] args = new object[3] { NumberOfObjects, AngleToFill, CenterPoint };
			object result = type2.InvokeMember(name, invokeAttr, null, target, args);
			return result;
		}

		/// <summary>
		/// The binder matches by position, so the six slots must stay in this order: row, column
		/// and level counts, then the three spacings. A reorder would swap counts and distances.
		/// </summary>
		public virtual object ArrayRectangular(int NumberOfRows, int NumberOfColumns, int NumberOfLevels, double DistBetweenRows, double DistBetweenCols, double DistBetweenLevels)
		{
			Type type = m_oThis.GetType();
			Type type2 = type;
			string name = "ArrayRectangular";
			System.Reflection.BindingFlags invokeAttr = System.Reflection.BindingFlags.InvokeMethod;
			object target = m_oThis;
			object[] args = new object[6] { NumberOfRows, NumberOfColumns, NumberOfLevels, DistBetweenRows, DistBetweenCols, DistBetweenLevels };
			object result = type2.InvokeMember(name, invokeAttr, null, target, args);
			return result;
		}

		/// <summary>
		/// The flag is boxed as a bool into the single slot.
		/// </summary>
		public virtual void Highlight(bool HighlightFlag)
		{
			Type type = m_oThis.GetType();
			Type type2 = type;
			string name = "Highlight";
			System.Reflection.BindingFlags invokeAttr = System.Reflection.BindingFlags.InvokeMethod;
			object target = m_oThis;
			object[] args = new object[1] { HighlightFlag };
			type2.InvokeMember(name, invokeAttr, null, target, args);
		}

		/// <summary>
		/// The copy comes back raw; a caller needing a wrapper builds one from it.
		/// </summary>
		public virtual object Copy()
		{
			Type type = m_oThis.GetType();
			Type type2 = type;
			string name = "Copy";
			System.Reflection.BindingFlags invokeAttr = System.Reflection.BindingFlags.InvokeMethod;
			object target = m_oThis;
			object[] args = new object[0];
			object result = type2.InvokeMember(name, invokeAttr, null, target, args);
			return result;
		}

		/// <summary>
		/// Both points are passed as objects with no conversion or validation here.
		/// </summary>
		public virtual void Move(object FromPoint, object ToPoint)
		{
			Type type = m_oThis.GetType();
			Type type2 = type;
			string name = "Move";
			System.Reflection.BindingFlags invokeAttr = System.Reflection.BindingFlags.InvokeMethod;
			object target = m_oThis;
			object[] args = new object[2] { FromPoint, ToPoint };
			type2.InvokeMember(name, invokeAttr, null, target, args);
		}

		/// <summary>
		/// The angle is forwarded as given, with no unit conversion.
		/// </summary>
		public virtual void Rotate(object BasePoint, double RotationAngle)
		{
			Type type = m_oThis.GetType();
			Type type2 = type;
			string name = "Rotate";
			System.Reflection.BindingFlags invokeAttr = System.Reflection.BindingFlags.InvokeMethod;
			object target = m_oThis;
			object[] args = new object[2] { BasePoint, RotationAngle };
			type2.InvokeMember(name, invokeAttr, null, target, args);
		}

		/// <summary>
		/// The two points go first and the angle third, matching the signature's order.
		/// </summary>
		public virtual void Rotate3D(object Point1, object Point2, double RotationAngle)
		{
			Type type = m_oThis.GetType();
			Type type2 = type;
			string name = "Rotate3D";
			System.Reflection.BindingFlags invokeAttr = System.Reflection.BindingFlags.InvokeMethod;
			object target = m_oThis;
			object[] args = new object[3] { Point1, Point2, RotationAngle };
			type2.InvokeMember(name, invokeAttr, null, target, args);
		}

		/// <summary>
		/// Returned raw, like Copy.
		/// </summary>
		public virtual object Mirror(object Point1, object Point2)
		{
			Type type = m_oThis.GetType();
			Type type2 = type;
			string name = "Mirror";
			System.Reflection.BindingFlags invokeAttr = System.Reflection.BindingFlags.InvokeMethod;
			object target = m_oThis;
			object[] args = new object[2] { Point1, Point2 };
			object result = type2.InvokeMember(name, invokeAttr, null, target, args);
			return result;
		}

		/// <summary>
		/// The three points fill slots 0 to 2 in signature order, and the result is returned raw.
		/// </summary>
		public virtual object Mirror3D(object Point1, object Point2, object point3)
		{
			Type type = m_oThis.GetType();
			Type type2 = type;
			string name = "Mirror3D";
			System.Reflection.BindingFlags invokeAttr = System.Reflection.BindingFlags.InvokeMethod;
			object target = m_oThis;
			object[] args = new object[3] { Point1, Point2, point3 };
			object result = type2.InvokeMember(name, invokeAttr, null, target, args);
			return result;
		}

		/// <summary>
		/// The scale factor is forwarded unchanged, including zero or a negative value.
		/// </summary>
		public virtual void ScaleEntity(object BasePoint, double ScaleFactor)
		{
			Type type = m_oThis.GetType();
			Type type2 = type;
			string name = "ScaleEntity";
			System.Reflection.BindingFlags invokeAttr = System.Reflection.BindingFlags.InvokeMethod;
			object target = m_oThis;
			object[] args = new object[2] { BasePoint, ScaleFactor };
			type2.InvokeMember(name, invokeAttr, null, target, args);
		}

		/// <summary>
		/// The matrix object goes to the target exactly as supplied.
		/// </summary>
		public virtual void TransformBy(object TransformationMatrix)
		{
			Type type = m_oThis.GetType();
			Type type2 = type;
			string name = "TransformBy";
			System.Reflection.BindingFlags invokeAttr = System.Reflection.BindingFlags.InvokeMethod;
			object target = m_oThis;
			object[] args = new object[1] { TransformationMatrix };
			type2.InvokeMember(name, invokeAttr, null, target, args);
		}

		/// <summary>
		/// Takes no arguments, so it sends an empty array.
		/// </summary>
		public virtual void Update()
		{
			Type type = m_oThis.GetType();
			Type type2 = type;
			string name = "Update";
			System.Reflection.BindingFlags invokeAttr = System.Reflection.BindingFlags.InvokeMethod;
			object target = m_oThis;
			object[] args = new object[0];
			type2.InvokeMember(name, invokeAttr, null, target, args);
		}

		/// <summary>
		/// Uses the same by-reference pattern as GetXData, but both slots are outputs, so both are
		/// marked.
		/// </summary>
		public virtual void GetBoundingBox(out object MinPoint, out object MaxPoint)
		{
			MinPoint = null;
			MaxPoint = null;
			Type type = m_oThis.GetType();
			Type type2 = type;
			string name = "GetBoundingBox";
			System.Reflection.BindingFlags invokeAttr = System.Reflection.BindingFlags.InvokeMethod;
			System.Reflection.Binder binder = null;
			object target = m_oThis;
			object[] args = new object[2] { MinPoint, MaxPoint };
			// The modifier's size matches args, two entries here, one per slot.
			System.Reflection.ParameterModifier parameterModifier = new System.Reflection.ParameterModifier(2);
			parameterModifier[0] = true;
			parameterModifier[1] = true;
			System.Reflection.ParameterModifier[] modifiers = new System.Reflection.ParameterModifier[1] { parameterModifier };
			System.Globalization.CultureInfo cultureInfo = System.Globalization.CultureInfo.CurrentCulture;
			string[] namedParameters = null;
			type2.InvokeMember(name, invokeAttr, binder, target, args, modifiers, cultureInfo, namedParameters);
			// After the call, args[0] holds the minimum corner and args[1] the maximum.
			MinPoint = args[0];
			MaxPoint = args[1];
		}

		/// <summary>
		/// IntersectObject is not unwrapped, unlike the argument to Equals, so a wrapper passed
		/// here reaches the target as the wrapper itself.
		/// </summary>
		public virtual object IntersectWith(object IntersectObject, AcExtendOption option)
		{
			Type type = m_oThis.GetType();
			Type type2 = type;
			string name = "IntersectWith";
			System.Reflection.BindingFlags invokeAttr = System.Reflection.BindingFlags.InvokeMethod;
			object target = m_oThis;
			object[] args = new object[2] { IntersectObject, option };
			object result = type2.InvokeMember(name, invokeAttr, null, target, args);
			return result;
		}

		/// <summary>
		/// Declared virtual without override, this hides Object.ToString rather than replacing it.
		/// Calls through a reference typed AcadExtrudedSurface come here, but calls through object,
		/// including string formatting, use the inherited version.
		/// </summary>
		public virtual string ToString()
		{
			Type type = m_oThis.GetType();
			Type type2 = type;
			string name = "ToString";
			System.Reflection.BindingFlags invokeAttr = System.Reflection.BindingFlags.InvokeMethod;
			object target = m_oThis;
			object[] args = new object[0];
			object result = type2.InvokeMember(name, invokeAttr, null, target, args);
			return (string)result;
		}

		/// <summary>
		/// Forwarded by name like any other method, and the result is returned raw.
		/// </summary>
		public virtual object GetLifetimeService()
		{
			Type type = m_oThis.GetType();
			Type type2 = type;
			string name = "GetLifetimeService";
			System.Reflection.BindingFlags invokeAttr = System.Reflection.BindingFlags.InvokeMethod;
			object target = m_oThis;
			object[] args = new object[0];
			object result = type2.InvokeMember(name, invokeAttr, null, target, args);
			return result;
		}

		/// <summary>
		/// Forwarded by name with no arguments; the target's return value passes through untouched.
		/// </summary>
		public virtual object InitializeLifetimeService()
		{
			Type type = m_oThis.GetType();
			Type type2 = type;
			string name = "InitializeLifetimeService";
			System.Reflection.BindingFlags invokeAttr = System.Reflection.BindingFlags.InvokeMethod;
			object target = m_oThis;
			object[] args = new object[0];
			object result = type2.InvokeMember(name, invokeAttr, null, target, args);
			return result;
		}

		/// <summary>
		/// requestedType is sent as is. A result that is not an ObjRef throws InvalidCastException
		/// at the cast.
		/// </summary>
		public virtual System.Runtime.Remoting.ObjRef CreateObjRef(Type requestedType)
		{
			Type type = m_oThis.GetType();
			Type type2 = type;
			string name = "CreateObjRef";
			System.Reflection.BindingFlags invokeAttr = System.Reflection.BindingFlags.InvokeMethod;
			object target = m_oThis;
			object[] args = new object[1] { requestedType };
			object result = type2.InvokeMember(name, invokeAttr, null, target, args);
			return (System.Runtime.Remoting.ObjRef)result;
		}

		/// <summary>
		/// Unlike ==, which compares handles locally, this asks the wrapped object. Another wrapper
		/// is replaced by the handle it holds before the argument is passed. The hiding rule
		/// described for ToString applies here too.
		/// </summary>
		public virtual bool Equals(object obj)
		{
			Type type = m_oThis.GetType();
			Type type2 = type;
			string name = "Equals";
			System.Reflection.BindingFlags invokeAttr = System.Reflection.BindingFlags.InvokeMethod;
			object target = m_oThis;
			// Only an AcadExtrudedSurface argument is unwrapped. A null obj fails the is test and
			// is sent as null, and wrappers of other types are sent as themselves.
			object[] args = new object[1] { obj is AcadExtrudedSurface ? ((AcadExtrudedSurface)obj).MirilixInteropHandle : obj };
			object result = type2.InvokeMember(name, invokeAttr, null, target, args);
			return (bool)result;
		}

		/// <summary>
		/// Hides Object.GetHashCode the way ToString hides Object.ToString, so hash-based
		/// collections, which call the inherited method, never see this value. It also draws on a
		/// different source than ==, which compares handles locally.
		/// </summary>
		public virtual int GetHashCode()
		{
			Type type = m_oThis.GetType();
			Type type2 = type;
			string name = "GetHashCode";
			System.Reflection.BindingFlags invokeAttr = System.Reflection.BindingFlags.InvokeMethod;
			object target = m_oThis;
			object[] args = new object[0];
			object result = type2.InvokeMember(name, invokeAttr, null, target, args);
			return (int)result;
		}

		/// <summary>
		/// Returns the Type that the wrapped object reports from its own GetType, not the wrapper's
		/// type. Code that holds the wrapper as object still gets the wrapper's type from
		/// Object.GetType.
		/// </summary>
		public virtual Type GetType()
		{
			// m_oThis is typed object, so this binds to Object.GetType and does not recurse into
			// this method.
			Type type = m_oThis.GetType();
			Type type2 = type;
			string name = "GetType";
			System.Reflection.BindingFlags invokeAttr = System.Reflection.BindingFlags.InvokeMethod;
			object target = m_oThis;
			object[] args = new object[0];
			object result = type2.InvokeMember(name, invokeAttr, null, target, args);
			// A null result casts to null; any non-Type result throws InvalidCastException.
			return (Type)result;
		}
	}
}
