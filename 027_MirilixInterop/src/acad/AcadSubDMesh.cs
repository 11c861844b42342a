/*
 * Wraps one late-bound object held in m_oThis and forwards each property and method to it by name
 * through Type.InvokeMember, so nothing is bound at compile time and a missing or mistyped member
 * throws only when it is called. Getters convert the boxed result to the declared CLR type or wrap
 * it in another wrapper class such as AcadDatabase, and the TrueColor setter passes the wrapper's
 * MirilixInteropHandle rather than the wrapper. Every forwarding member reads m_oThis afresh on
 * each call, and MirilixInteropHandle can replace it at any time. The Modified event is routed
 * through an event provider built on first use, and == compares wrappers by the reference identity
 * of their handles.
 */
using System;
using System.Runtime.InteropServices;
using System.Reflection;

namespace Mirilix.Interop.acad
{
	/// <summary>
	/// Mirilix Interop AcadSubDMesh wrapper, inheriting from InteropMirilixBase
	/// </summary>
	[Guid("7A5EAD52-B82A-4B68-94FB-09362FB29D23")]
	[ComSourceInterfaces(typeof(IAcadObjectEvents))]
	public class AcadSubDMesh : InteropMirilixBase, IAcadSubDMesh, IAcadEntity, IAcadObject, IAcadObjectEvents_Event
	{
		//Event Declaration 
		#pragma warning disable 67

		public event IAcadObjectEvents_ModifiedEventHandler Modified
		{
			// Subscribing goes through EventProvider, so the first add builds the provider around
			// the current m_oThis; a remove on a wrapper with no provider yet also builds one.
			add { EventProvider.Modified += value; }
			remove { EventProvider.Modified -= value; }
		}

		/// <summary>
		/// For explicit cast from generic ObjectWrapper to typed object
		/// </summary>
		public static explicit operator AcadSubDMesh(ObjectWrapper obj)
		{
			// Each cast builds a fresh wrapper around obj.Value, so two casts give distinct
			// instances that == still treats as equal when obj.Value returns the same reference
			// both times.
			return new AcadSubDMesh(obj.Value);
		}

		public static bool operator == (AcadSubDMesh a, AcadSubDMesh b)
		{
			// Covers the same instance and the case where both operands are null, so null == null
			// is true without reading either handle.
			if (ReferenceEquals(a, b))
				return true;

			// Exactly one null side gives false here; without this check the handle read below
			// would throw NullReferenceException.
			if (a is null || b is null)
				return false;

			// Both operands are typed object, so this is reference equality on the wrapped
			// handles: two wrappers around one instance are equal, while two different handles are
			// unequal even if their own Equals would call them equal.
			return a.MirilixInteropHandle == b.MirilixInteropHandle;
		}

		/// <summary>
		/// Defined through == so both operators share the same null and handle rules.
		/// </summary>
		public static bool operator != (AcadSubDMesh a, AcadSubDMesh b) => !(a == b);

		/// <summary>
		/// The wrapped object that every member forwards to; set by the constructor and by the
		/// MirilixInteropHandle setter.
		/// </summary>
		object m_oThis;

		/// <summary>
		/// Constructor, involves a cast from object
		/// </summary>
		public AcadSubDMesh(object acadObjectHandle) : base(acadObjectHandle)
		{
			// A null handle passes this line, but every later forwarding member then throws
			// NullReferenceException at m_oThis.GetType().
			m_oThis = acadObjectHandle;
		}

		/// <summary>
		/// Stays null until EventProvider is first read, so a wrapper whose events are never
		/// touched builds no provider.
		/// </summary>
		IAcadObjectEvents_EventProvider m_oEventProvider;

		public IAcadObjectEvents_EventProvider EventProvider
		{
			// The provider is built lazily from m_oThis as it is at first access. Replacing
			// MirilixInteropHandle afterwards does not move existing subscriptions to the new
			// object.
			get
			{
				if (m_oEventProvider == null)
					m_oEventProvider = new IAcadObjectEvents_EventProvider(m_oThis);

				return m_oEventProvider;
			}
		}

		public virtual string Handle
		{
			get
			{
				// Each getter follows this pattern: take the runtime type of the wrapped object,
				// request the property by name, and convert the boxed result; a string cast lets a
				// null result through as null.
				Type thisType = m_oThis.GetType();
				Object ret = thisType.InvokeMember("Handle", BindingFlags.GetProperty, null, m_oThis, null);
				return (string)ret;
			
			}
		}

		public virtual string ObjectName
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object ret = thisType.InvokeMember("ObjectName", BindingFlags.GetProperty, null, m_oThis, null);
				return (string)ret;
			
			}
		}

		public virtual long ObjectID
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object ret = thisType.InvokeMember("ObjectID", BindingFlags.GetProperty, null, m_oThis, null);
				// Unboxing to long needs the result to be a boxed long exactly; a boxed int throws
				// InvalidCastException and a null throws NullReferenceException.
				return (long)ret;
			
			}
		}

		public virtual object Application
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object ret = thisType.InvokeMember("Application", BindingFlags.GetProperty, null, m_oThis, null);
				// Returned as the raw object with no wrapper, unlike Database below.
				return ret;
			
			}
		}

		public virtual AcadDatabase Database
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object ret = thisType.InvokeMember("Database", BindingFlags.GetProperty, null, m_oThis, null);
				// The result is wrapped in a new AcadDatabase on every read, so two reads yield
				// two distinct wrapper instances.
				return new AcadDatabase(ret);
			
			}
		}

		public virtual bool HasExtensionDictionary
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object ret = thisType.InvokeMember("HasExtensionDictionary", BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)ret;
			
			}
		}

		public virtual long OwnerID
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object ret = thisType.InvokeMember("OwnerID", BindingFlags.GetProperty, null, m_oThis, null);
				return (long)ret;
			
			}
		}

		public virtual object Document
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object ret = thisType.InvokeMember("Document", BindingFlags.GetProperty, null, m_oThis, null);
				return ret;
			
			}
		}

		public virtual AcadAcCmColor TrueColor
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object ret = thisType.InvokeMember("TrueColor", BindingFlags.GetProperty, null, m_oThis, null);
				// Each read wraps the returned color in a new AcadAcCmColor.
				return new AcadAcCmColor(ret);

			}
			set
			{
				Type thisType = m_oThis.GetType();
				// The setter unwraps value to its MirilixInteropHandle so the target receives the
				// wrapped color object, not the wrapper; a null value throws before the call is
				// made.
				Object ret = thisType.InvokeMember("TrueColor", BindingFlags.SetProperty, null, m_oThis, new Object[] {value.MirilixInteropHandle});
			}
		}

		public virtual string Layer
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object ret = thisType.InvokeMember("Layer", BindingFlags.GetProperty, null, m_oThis, null);
				return (string)ret;
			
			}
			set
			{
				Type thisType = m_oThis.GetType();
				// Setters pass the new value as the single element of the argument array, which
				// InvokeMember treats as the value to assign.
				Object ret = thisType.InvokeMember("Layer", BindingFlags.SetProperty, null, m_oThis, new Object[] {value});
			}
		}

		public virtual string Linetype
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object ret = thisType.InvokeMember("Linetype", BindingFlags.GetProperty, null, m_oThis, null);
				return (string)ret;
			
			}
			set
			{
				Type thisType = m_oThis.GetType();
				Object ret = thisType.InvokeMember("Linetype", BindingFlags.SetProperty, null, m_oThis, new Object[] {value});
			}
		}

		public virtual double LinetypeScale
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object ret = thisType.InvokeMember("LinetypeScale", BindingFlags.GetProperty, null, m_oThis, null);
				return (double)ret;
			
			}
			set
			{
				Type thisType = m_oThis.GetType();
				// The double is forwarded as given; this wrapper applies no range check, so limits
				// are whatever the target enforces.
				Object ret = thisType.InvokeMember("LinetypeScale", BindingFlags.SetProperty, null, m_oThis, new Object[] {value});
			}
		}

		public virtual bool Visible
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object ret = thisType.InvokeMember("Visible", BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)ret;
			
			}
			set
			{
				Type thisType = m_oThis.GetType();
				Object ret = thisType.InvokeMember("Visible", BindingFlags.SetProperty, null, m_oThis, new Object[] {value});
			}
		}

		public virtual string PlotStyleName
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object ret = thisType.InvokeMember("PlotStyleName", BindingFlags.GetProperty, null, m_oThis, null);
				return (string)ret;
			
			}
			set
			{
				Type thisType = m_oThis.GetType();
				Object ret = thisType.InvokeMember("PlotStyleName", BindingFlags.SetProperty, null, m_oThis, new Object[] {value});
			}
		}

		public virtual ACAD_LWEIGHT Lineweight
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object ret = thisType.InvokeMember("Lineweight", BindingFlags.GetProperty, null, m_oThis, null);
				// The boxed result is unboxed straight to the enum, which the runtime allows when
				// the box holds that enum or its underlying integral type.
				return (ACAD_LWEIGHT)ret;
			
			}
			set
			{
				Type thisType = m_oThis.GetType();
				Object ret = thisType.InvokeMember("Lineweight", BindingFlags.SetProperty, null, m_oThis, new Object[] {value});
			}
		}

		public virtual string EntityTransparency
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object ret = thisType.InvokeMember("EntityTransparency", BindingFlags.GetProperty, null, m_oThis, null);
				return (string)ret;
			
			}
			set
			{
				Type thisType = m_oThis.GetType();
				Object ret = thisType.InvokeMember("EntityTransparency", BindingFlags.SetProperty, null, m_oThis, new Object[] {value});
			}
		}

		public virtual AcadHyperlinks Hyperlinks
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object ret = thisType.InvokeMember("Hyperlinks", BindingFlags.GetProperty, null, m_oThis, null);
				// Wrapped in a new AcadHyperlinks on every read.
				return new AcadHyperlinks(ret);
			
			}
		}

		public virtual string Material
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object ret = thisType.InvokeMember("Material", BindingFlags.GetProperty, null, m_oThis, null);
				return (string)ret;
			
			}
			set
			{
				Type thisType = m_oThis.GetType();
				Object ret = thisType.InvokeMember("Material", BindingFlags.SetProperty, null, m_oThis, new Object[] {value});
			}
		}

		public virtual string EntityName
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object ret = thisType.InvokeMember("EntityName", BindingFlags.GetProperty, null, m_oThis, null);
				return (string)ret;
			
			}
		}

		public virtual Int32 EntityType
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object ret = thisType.InvokeMember("EntityType", BindingFlags.GetProperty, null, m_oThis, null);
				return (Int32)ret;
			
			}
		}

		public virtual ACAD_COLOR color
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object ret = thisType.InvokeMember("color", BindingFlags.GetProperty, null, m_oThis, null);
				// Same unboxing rule as Lineweight: the box must hold ACAD_COLOR or its underlying
				// integral type.
				return (ACAD_COLOR)ret;
			
			}
			set
			{
				Type thisType = m_oThis.GetType();
				Object ret = thisType.InvokeMember("color", BindingFlags.SetProperty, null, m_oThis, new Object[] {value});
			}
		}

		public virtual Int32 Smoothness
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object ret = thisType.InvokeMember("Smoothness", BindingFlags.GetProperty, null, m_oThis, null);
				return (Int32)ret;
			
			}
			set
			{
				Type thisType = m_oThis.GetType();
				// The integer is forwarded unchanged; which smoothness levels are accepted is
				// decided by the target.
				Object ret = thisType.InvokeMember("Smoothness", BindingFlags.SetProperty, null, m_oThis, new Object[] {value});
			}
		}

		public virtual object Coordinates
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object ret = thisType.InvokeMember("Coordinates", BindingFlags.GetProperty, null, m_oThis, null);
				// Passed through unconverted, so the caller receives whatever array or value
				// object the target returns.
				return ret;
			
			}
			set
			{
				Type thisType = m_oThis.GetType();
				Object ret = thisType.InvokeMember("Coordinates", BindingFlags.SetProperty, null, m_oThis, new Object[] {value});
			}
		}

		public virtual object Coordinate
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object ret = thisType.InvokeMember("Coordinate", BindingFlags.GetProperty, null, m_oThis, null);
				// Reads Coordinate with no index argument; get_Coordinate below is the indexed
				// form.
				return ret;
			
			}
			set
			{
				Type thisType = m_oThis.GetType();
				Object ret = thisType.InvokeMember("Coordinate", BindingFlags.SetProperty, null, m_oThis, new Object[] {value});
			}
		}

		public virtual object get_Coordinate(int Index)
		{
			// The index goes in as the sole argument of a property get, which InvokeMember treats
			// as an indexed property read.
			return m_oThis.GetType().InvokeMember("Coordinate", BindingFlags.GetProperty, null, m_oThis, new Object[] {Index});
		}

		public virtual void set_Coordinate(int Index, object pVal)
		{
			// For an indexed set the array holds the index first and the new value last, the order
			// InvokeMember expects for SetProperty.
			m_oThis.GetType().InvokeMember("Coordinate", BindingFlags.SetProperty, null, m_oThis, new Object[] {Index, pVal});
		}

		public virtual Int32 VertexCount
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object ret = thisType.InvokeMember("VertexCount", BindingFlags.GetProperty, null, m_oThis, null);
				return (Int32)ret;
			
			}
		}

		public virtual Int32 FaceCount
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object ret = thisType.InvokeMember("FaceCount", BindingFlags.GetProperty, null, m_oThis, null);
				return (Int32)ret;
			
			}
		}

		public virtual object MirilixInteropHandle
		{
			// Reads return the current m_oThis, so this is the object the next forwarded call will
			// reach.
			get { return m_oThis; }
			// Setting this redirects every later forwarded call and changes the outcome of ==,
			// since both read m_oThis at call time.
			set { m_oThis = value; }
		}



		public virtual void GetXData(string AppName, out object XDataType, out object XDataValue)
		{
			// C# requires the out parameters to be assigned before they are read into the argument
			// array below, so they start as null.
			XDataType = null;
			XDataValue = null;
			Type thisType = m_oThis.GetType();
			object[] Ox = new Object[3];
			Ox[0] = AppName;
			Ox[1] = XDataType;
			Ox[2] = XDataValue;

			// Marks positions 1 and 2 as by-reference so the late binder passes them as ref
			// arguments and writes the callee's results back into Ox; position 0, the application
			// name, stays by value.
			ParameterModifier pm = new ParameterModifier(3);
			pm[1] = true;
			pm[2] = true;
			ParameterModifier[] ParameterModifiers = { pm };
			thisType.InvokeMember("GetXData", BindingFlags.InvokeMethod, null, m_oThis, Ox, ParameterModifiers, System.Globalization.CultureInfo.CurrentCulture, null);
			// The results are read back from the array after the call, because InvokeMember
			// updates the array elements and not the original variables.
			XDataType = Ox[1];
			XDataValue = Ox[2];
		}

		public virtual void SetXData(object XDataType, object XDataValue)
		{
			Type thisType = m_oThis.GetType();
			object[] Ox = new Object[2];
			Ox[0] = XDataType;
			Ox[1] = XDataValue;
			// Both arguments go by value in the given order, so nothing is written back.
			thisType.InvokeMember("SetXData", BindingFlags.InvokeMethod, null, m_oThis, Ox);
		}

		public virtual void Delete()
		{
			Type thisType = m_oThis.GetType();
			object[] Ox = new Object[0];
			// An empty argument array selects the parameterless member.
			thisType.InvokeMember("Delete", BindingFlags.InvokeMethod, null, m_oThis, Ox);
		}

		public virtual AcadDictionary GetExtensionDictionary()
		{
			Type thisType = m_oThis.GetType();
			object[] Ox = new Object[0];
			object ret = thisType.InvokeMember("GetExtensionDictionary", BindingFlags.InvokeMethod, null, m_oThis, Ox);
			// The returned dictionary is wrapped in a new AcadDictionary.
			return new AcadDictionary(ret);
		}

		public virtual void Erase()
		{
			Type thisType = m_oThis.GetType();
			object[] Ox = new Object[0];
			thisType.InvokeMember("Erase", BindingFlags.InvokeMethod, null, m_oThis, Ox);
		}

		public virtual object ArrayPolar(Int32 NumberOfObjects, double AngleToFill, object CenterPoint)
		{
			Type thisType = m_oThis.GetType();
			object[] Ox = new Object[3];
			// Arguments are boxed into the array in parameter order; the result comes back as a
			// plain object with no wrapper.
			Ox[0] = NumberOfObjects;
			Ox[1] = AngleToFill;
			Ox[2] = CenterPoint;
			object ret = thisType.InvokeMember("ArrayPolar", BindingFlags.InvokeMethod, null, m_oThis, Ox);
			return ret;
		}

		public virtual object ArrayRectangular(Int32 NumberOfRows, Int32 NumberOfColumns, Int32 NumberOfLevels, double DistBetweenRows, double DistBetweenCols, double DistBetweenLevels)
		{
			Type thisType = m_oThis.GetType();
			object[] Ox = new Object[6];
			// InvokeMember matches arguments by position, so reordering these six lines would swap
			// rows, columns, levels and their spacings at the target.
			Ox[0] = NumberOfRows;
			Ox[1] = NumberOfColumns;
			Ox[2] = NumberOfLevels;
			Ox[3] = DistBetweenRows;
			Ox[4] = DistBetweenCols;
			Ox[5] = DistBetweenLevels;
			object ret = thisType.InvokeMember("ArrayRectangular", BindingFlags.InvokeMethod, null, m_oThis, Ox);
			return ret;
		}

		public virtual void Highlight(bool HighlightFlag)
		{
			Type thisType = m_oThis.GetType();
			object[] Ox = new Object[1];
			Ox[0] = HighlightFlag;
			thisType.InvokeMember("Highlight", BindingFlags.InvokeMethod, null, m_oThis, Ox);
		}

		public virtual object Copy()
		{
			Type thisType = m_oThis.GetType();
			object[] Ox = new Object[0];
			// The copy comes back as the raw object; to use it through this class, construct a new
			// AcadSubDMesh around it.
			object ret = thisType.InvokeMember("Copy", BindingFlags.InvokeMethod, null, m_oThis, Ox);
			return ret;
		}

		public virtual void Move(object FromPoint, object ToPoint)
		{
			Type thisType = m_oThis.GetType();
			object[] Ox = new Object[2];
			Ox[0] = FromPoint;
			Ox[1] = ToPoint;
			thisType.InvokeMember("Move", BindingFlags.InvokeMethod, null, m_oThis, Ox);
		}

		public virtual void Rotate(object BasePoint, double RotationAngle)
		{
			Type thisType = m_oThis.GetType();
			object[] Ox = new Object[2];
			Ox[0] = BasePoint;
			Ox[1] = RotationAngle;
			// The angle is forwarded unchanged, in whatever unit the target expects.
			thisType.InvokeMember("Rotate", BindingFlags.InvokeMethod, null, m_oThis, Ox);
		}

		public virtual void Rotate3D(object Point1, object Point2, double RotationAngle)
		{
			Type thisType = m_oThis.GetType();
			object[] Ox = new Object[3];
			Ox[0] = Point1;
			Ox[1] = Point2;
			Ox[2] = RotationAngle;
			// The two points and the angle keep their parameter order because matching is
			// positional.
			thisType.InvokeMember("Rotate3D", BindingFlags.InvokeMethod, null, m_oThis, Ox);
		}

		public virtual object Mirror(object Point1, object Point2)
		{
			Type thisType = m_oThis.GetType();
			object[] Ox = new Object[2];
			Ox[0] = Point1;
			Ox[1] = Point2;
			object ret = thisType.InvokeMember("Mirror", BindingFlags.InvokeMethod, null, m_oThis, Ox);
			return ret;
		}

		public virtual object Mirror3D(object Point1, object Point2, object point3)
		{
			Type thisType = m_oThis.GetType();
			object[] Ox = new Object[3];
			Ox[0] = Point1;
			Ox[1] = Point2;
			Ox[2] = point3;
			object ret = thisType.InvokeMember("Mirror3D", BindingFlags.InvokeMethod, null, m_oThis, Ox);
			return ret;
		}

		public virtual void ScaleEntity(object BasePoint, double ScaleFactor)
		{
			Type thisType = m_oThis.GetType();
			object[] Ox = new Object[2];
			Ox[0] = BasePoint;
			Ox[1] = ScaleFactor;
			// The factor is forwarded unchanged; this wrapper does not check it.
			thisType.InvokeMember("ScaleEntity", BindingFlags.InvokeMethod, null, m_oThis, Ox);
		}

		public virtual void TransformBy(object TransformationMatrix)
		{
			Type thisType = m_oThis.GetType();
			object[] Ox = new Object[1];
			Ox[0] = TransformationMatrix;
			thisType.InvokeMember("TransformBy", BindingFlags.InvokeMethod, null, m_oThis, Ox);
		}

		public virtual void Update()
		{
			Type thisType = m_oThis.GetType();
			object[] Ox = new Object[0];
			thisType.InvokeMember("Update", BindingFlags.InvokeMethod, null, m_oThis, Ox);
		}

		public virtual void GetBoundingBox(out object MinPoint, out object MaxPoint)
		{
			MinPoint = null;
			MaxPoint = null;
			Type thisType = m_oThis.GetType();
			object[] Ox = new Object[2];
			Ox[0] = MinPoint;
			Ox[1] = MaxPoint;

			// Both positions are by-reference here, so the target writes the two points back into
			// Ox[0] and Ox[1].
			ParameterModifier pm = new ParameterModifier(2);
			pm[0] = true;
			pm[1] = true;
			ParameterModifier[] ParameterModifiers = { pm };
			thisType.InvokeMember("GetBoundingBox", BindingFlags.InvokeMethod, null, m_oThis, Ox, ParameterModifiers, System.Globalization.CultureInfo.CurrentCulture, null);
			// Read from the array after the call for the same reason as in GetXData.
			MinPoint = Ox[0];
			MaxPoint = Ox[1];
		}

		public virtual object IntersectWith(object IntersectObject, AcExtendOption option)
		{
			Type thisType = m_oThis.GetType();
			object[] Ox = new Object[2];
			Ox[0] = IntersectObject;
			Ox[1] = option;
			// The option is boxed as the enum and sent after the object to intersect; the result
			// is returned as the raw object.
			object ret = thisType.InvokeMember("IntersectWith", BindingFlags.InvokeMethod, null, m_oThis, Ox);
			return ret;
		}



		/// <summary>
		/// Declared without override, so this hides object.ToString: it runs for calls through an
		/// AcadSubDMesh-typed reference, while calls through an object reference, such as string
		/// formatting, use the inherited member.
		/// </summary>
		public virtual string ToString()
		{
			Type thisType = m_oThis.GetType();
			object[] Ox = new Object[0];
			object ret = thisType.InvokeMember("ToString", BindingFlags.InvokeMethod, null, m_oThis, Ox);
			return (string)ret;
		}

		/// <summary>
		/// Forwards to the wrapped object's lifetime-service method by name and returns its result
		/// unconverted.
		/// </summary>
		public virtual object GetLifetimeService()
		{
			Type thisType = m_oThis.GetType();
			object[] Ox = new Object[0];
			object ret = thisType.InvokeMember("GetLifetimeService", BindingFlags.InvokeMethod, null, m_oThis, Ox);
			return ret;
		}

		public virtual object InitializeLifetimeService()
		{
			Type thisType = m_oThis.GetType();
			object[] Ox = new Object[0];
			object ret = thisType.InvokeMember("InitializeLifetimeService", BindingFlags.InvokeMethod, null, m_oThis, Ox);
			return ret;
		}

		public virtual System.Runtime.Remoting.ObjRef CreateObjRef(System.Type requestedType)
		{
			Type thisType = m_oThis.GetType();
			object[] Ox = new Object[1];
			Ox[0] = requestedType;
			object ret = thisType.InvokeMember("CreateObjRef", BindingFlags.InvokeMethod, null, m_oThis, Ox);
			// The cast needs the result to be an ObjRef or null; any other type throws
			// InvalidCastException.
			return (System.Runtime.Remoting.ObjRef)ret;
		}

		/// <summary>
		/// Another wrapper is replaced by the handle it holds before the argument is forwarded.
		/// </summary>
		public virtual bool Equals(object obj)
		{
			Type thisType = m_oThis.GetType();
			object[] Ox = new Object[1];
			Ox[0] = obj is AcadSubDMesh ? ((AcadSubDMesh)obj).MirilixInteropHandle : obj;
			object ret = thisType.InvokeMember("Equals", BindingFlags.InvokeMethod, null, m_oThis, Ox);
			// The answer comes from the target's own Equals and can differ from ==, which only
			// checks handle identity.
			return (bool)ret;
		}

		/// <summary>
		/// The hash comes from the wrapped object, not from MirilixInteropHandle identity as used
		/// by ==.
		/// </summary>
		public virtual Int32 GetHashCode()
		{
			Type thisType = m_oThis.GetType();
			object[] Ox = new Object[0];
			// This hides object.GetHashCode as well, so hash-based collections, which call through
			// object, use the inherited member rather than this one.
			object ret = thisType.InvokeMember("GetHashCode", BindingFlags.InvokeMethod, null, m_oThis, Ox);
			return (Int32)ret;
		}

		public virtual System.Type GetType()
		{
			// m_oThis is typed object, so this call reaches System.Object.GetType rather than the
			// method declared here, which keeps the method from calling itself.
			Type thisType = m_oThis.GetType();
			object[] Ox = new Object[0];
			object ret = thisType.InvokeMember("GetType", BindingFlags.InvokeMethod, null, m_oThis, Ox);
			return (System.Type)ret;
		}

	}
}
