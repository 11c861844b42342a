/*
 * Wraps an arc object held only as a plain object reference and reaches its properties and methods
 * by late binding. Each member takes the runtime type of the held reference, calls
 * Type.InvokeMember with the member's name, and then either casts the returned object to the
 * declared type, wraps it in another wrapper class, or passes it back untouched. The only shared
 * state is m_oThis, which the constructor sets and MirilixInteropHandle reads or replaces, so
 * every call goes to whatever reference is held at that moment. Events are forwarded to a provider
 * that is created lazily from that reference. Equality between two wrappers compares the held
 * references, not the wrapper instances.
 */
using System.Runtime.InteropServices;
using System.Security.Permissions;

namespace Mirilix.Interop.acad
{
	/// <summary>
	/// The fixed GUID gives the class a stable identity when it is exposed to COM, and
	/// ComSourceInterfaces names IAcadObjectEvents as the outgoing interface that COM clients can
	/// sink.
	/// </summary>
	[Guid("C614C73D-2F7E-4aff-9BAC-EF1CFEFD8D06")]
	[ComSourceInterfaces(typeof(IAcadObjectEvents))]
	public class AcadArc : InteropMirilixBase, IAcadArc, IAcadEntity, IAcadObject, IAcadObjectEvents_Event
	{
		/// <summary>
		/// The reference that every property and method dispatches to. Nothing here checks it for
		/// null, so a null handle makes the first member call throw NullReferenceException at
		/// GetType().
		/// </summary>
		private object m_oThis;

		/// <summary>
		/// Cached provider that stays null until EventProvider is first read.
		/// </summary>
		private IAcadObjectEvents_EventProvider m_oEventProvider;

		public IAcadObjectEvents_EventProvider EventProvider
		{
			get
			{
				// The provider is built on first use and bound to the handle held at that moment.
				// Assigning MirilixInteropHandle later does not rebind a provider that already
				// exists.
				if (m_oEventProvider == null)
				{
					m_oEventProvider = new IAcadObjectEvents_EventProvider(m_oThis);
				}
				return m_oEventProvider;
			}
		}

		/// <summary>
		/// Both add and remove go through EventProvider, so the first subscription or
		/// unsubscription creates the provider from the handle held at that moment.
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
		/// Wraps obj.Value without checking what kind of object it is, so a value of the wrong kind
		/// only shows up when a member is invoked and the late-bound lookup cannot find the name. A
		/// null obj throws NullReferenceException here.
		/// </summary>
		public static explicit operator AcadArc(ObjectWrapper obj)
		{
			return new AcadArc(obj.Value);
		}

		/// <summary>
		/// Two wrappers are equal when they are the same instance or hold the same handle. For
		/// example, two AcadArc objects built separately from one handle compare equal, while a
		/// null on only one side gives false.
		/// </summary>
		public static bool operator ==(AcadArc a, AcadArc b)
		{
			if (object.ReferenceEquals(a, b))
			{
				return true;
			}
			// The casts to object make these null tests plain reference checks instead of calls
			// back into this operator, which would recurse without end.
			if ((object)a == null || (object)b == null)
			{
				return false;
			}
			// Both handles are typed object, so this compares references to the wrapped objects
			// and does not call their Equals.
			return a.MirilixInteropHandle == b.MirilixInteropHandle;
		}

		/// <summary>
		/// Defined as the negation of == so that the two operators can never disagree.
		/// </summary>
		public static bool operator !=(AcadArc a, AcadArc b)
		{
			return !(a == b);
		}

		/// <summary>
		/// The handle is stored both in the base class and in m_oThis. m_oThis is the field that
		/// every member here reads, and it is the one the MirilixInteropHandle setter below
		/// replaces.
		/// </summary>
		public AcadArc(object acadObjectHandle)
			: base(acadObjectHandle)
		{
			m_oThis = acadObjectHandle;
		}

		public virtual string Handle
		{
			get
			{
				// InvokeMember resolves the name at run time, so a misspelled member name compiles
				// and fails only when it is called. A null result passes through the string cast
				// as null, and a non-string result throws InvalidCastException.
				System.Type type = m_oThis.GetType();
				object result = type.InvokeMember("Handle", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (string)result;
			}
		}

		public virtual string ObjectName
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object result = type.InvokeMember("ObjectName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (string)result;
			}
		}

		/// <summary>
		/// Unboxing to long needs the boxed value to be exactly a long. A boxed int, for example,
		/// throws InvalidCastException instead of widening.
		/// </summary>
		public virtual long ObjectID
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object result = type.InvokeMember("ObjectID", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (long)result;
			}
		}

		/// <summary>
		/// Returned as the raw object, unlike Database, which comes back wrapped.
		/// </summary>
		public virtual object Application
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object result = type.InvokeMember("Application", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return result;
			}
		}

		/// <summary>
		/// Each read builds a new AcadDatabase around the returned reference, so two reads give two
		/// distinct wrapper instances that == treats as equal only if the target returned the same
		/// reference both times.
		/// </summary>
		public virtual AcadDatabase Database
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object nativeObject = type.InvokeMember("Database", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return new AcadDatabase(nativeObject);
			}
		}

		public virtual bool HasExtensionDictionary
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object result = type.InvokeMember("HasExtensionDictionary", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)result;
			}
		}

		public virtual long OwnerID
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object result = type.InvokeMember("OwnerID", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (long)result;
			}
		}

		public virtual object Document
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object result = type.InvokeMember("Document", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return result;
			}
		}

		public virtual AcadAcCmColor TrueColor
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object nativeObject = type.InvokeMember("TrueColor", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				// Like Database, each read produces a new wrapper around the returned color
				// object.
				return new AcadAcCmColor(nativeObject);
			}
			set
			{
				System.Type type = m_oThis.GetType();
				// The setter passes the wrapper's handle rather than the wrapper itself, so the
				// target receives its own kind of object. A null value throws
				// NullReferenceException here before any call is made.
				type.InvokeMember("TrueColor", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[1] { value.MirilixInteropHandle });
			}
		}

		public virtual string Layer
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object result = type.InvokeMember("Layer", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (string)result;
			}
			set
			{
				System.Type type = m_oThis.GetType();
				// The string goes to the target as given; no check is made here that the named
				// layer exists.
				type.InvokeMember("Layer", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[1] { value });
			}
		}

		public virtual string Linetype
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object result = type.InvokeMember("Linetype", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (string)result;
			}
			set
			{
				System.Type type = m_oThis.GetType();
				type.InvokeMember("Linetype", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[1] { value });
			}
		}

		public virtual double LinetypeScale
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object result = type.InvokeMember("LinetypeScale", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (double)result;
			}
			set
			{
				System.Type type = m_oThis.GetType();
				// The double is boxed into the argument array, and the target decides whether the
				// value is in range.
				type.InvokeMember("LinetypeScale", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[1] { value });
			}
		}

		public virtual bool Visible
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object result = type.InvokeMember("Visible", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)result;
			}
			set
			{
				System.Type type = m_oThis.GetType();
				type.InvokeMember("Visible", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[1] { value });
			}
		}

		public virtual string PlotStyleName
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object result = type.InvokeMember("PlotStyleName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (string)result;
			}
			set
			{
				System.Type type = m_oThis.GetType();
				type.InvokeMember("PlotStyleName", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[1] { value });
			}
		}

		/// <summary>
		/// Unboxing into the enum needs the boxed value to be that enum or exactly its underlying
		/// integer type; any other boxed type throws InvalidCastException.
		/// </summary>
		public virtual ACAD_LWEIGHT Lineweight
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object result = type.InvokeMember("Lineweight", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (ACAD_LWEIGHT)result;
			}
			set
			{
				System.Type type = m_oThis.GetType();
				type.InvokeMember("Lineweight", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[1] { value });
			}
		}

		public virtual string EntityTransparency
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object result = type.InvokeMember("EntityTransparency", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (string)result;
			}
			set
			{
				System.Type type = m_oThis.GetType();
				type.InvokeMember("EntityTransparency", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[1] { value });
			}
		}

		public virtual AcadHyperlinks Hyperlinks
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object nativeObject = type.InvokeMember("Hyperlinks", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return new AcadHyperlinks(nativeObject);
			}
		}

		public virtual string Material
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object result = type.InvokeMember("Material", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (string)result;
			}
			set
			{
				System.Type type = m_oThis.GetType();
				type.InvokeMember("Material", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[1] { value });
			}
		}

		public virtual string EntityName
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object result = type.InvokeMember("EntityName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (string)result;
			}
		}

		public virtual int EntityType
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object result = type.InvokeMember("EntityType", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (int)result;
			}
		}

		public virtual ACAD_COLOR color
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object result = type.InvokeMember("color", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (ACAD_COLOR)result;
			}
			set
			{
				System.Type type = m_oThis.GetType();
				type.InvokeMember("color", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[1] { value });
			}
		}

		/// <summary>
		/// Read-only here. The point comes back as whatever object the target returns, with no
		/// conversion to a .NET point type.
		/// </summary>
		public virtual object StartPoint
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object result = type.InvokeMember("StartPoint", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return result;
			}
		}

		public virtual object Center
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object result = type.InvokeMember("Center", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return result;
			}
			// The value is forwarded unchanged, so the caller must supply the point in the form
			// the target accepts.
			set
			{
				System.Type type = m_oThis.GetType();
				type.InvokeMember("Center", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[1] { value });
			}
		}

		public virtual object EndPoint
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object result = type.InvokeMember("EndPoint", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return result;
			}
		}

		public virtual double Radius
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object result = type.InvokeMember("Radius", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (double)result;
			}
			set
			{
				System.Type type = m_oThis.GetType();
				// The radius is forwarded as a boxed double, and the target decides how to handle
				// zero or negative values.
				type.InvokeMember("Radius", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[1] { value });
			}
		}

		public virtual double StartAngle
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object result = type.InvokeMember("StartAngle", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (double)result;
			}
			set
			{
				System.Type type = m_oThis.GetType();
				type.InvokeMember("StartAngle", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[1] { value });
			}
		}

		public virtual double EndAngle
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object result = type.InvokeMember("EndAngle", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (double)result;
			}
			set
			{
				System.Type type = m_oThis.GetType();
				type.InvokeMember("EndAngle", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[1] { value });
			}
		}

		/// <summary>
		/// Read-only: it can only be changed through StartAngle and EndAngle.
		/// </summary>
		public virtual double TotalAngle
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object result = type.InvokeMember("TotalAngle", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (double)result;
			}
		}

		public virtual double ArcLength
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object result = type.InvokeMember("ArcLength", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (double)result;
			}
		}

		public virtual double Thickness
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object result = type.InvokeMember("Thickness", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (double)result;
			}
			set
			{
				System.Type type = m_oThis.GetType();
				type.InvokeMember("Thickness", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[1] { value });
			}
		}

		public virtual double Area
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object result = type.InvokeMember("Area", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (double)result;
			}
		}

		public virtual object Normal
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object result = type.InvokeMember("Normal", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return result;
			}
			set
			{
				System.Type type = m_oThis.GetType();
				type.InvokeMember("Normal", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[1] { value });
			}
		}

		/// <summary>
		/// Replacing the handle redirects every later property and method call, because each of
		/// them reads m_oThis afresh.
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
		/// The offset result is returned exactly as received, without being wrapped.
		/// </summary>
		public virtual object Offset(double Distance)
		{
			System.Type type = m_oThis.GetType();
			object[] args;
			object result = type.InvokeMember("Offset", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args = new object[1] { Distance });
			return result;
		}

		/// <summary>
		/// The out parameters are set to null first because C# requires them to be assigned before
		/// use, and those nulls are what fill the argument slots.
		/// </summary>
		public virtual void GetXData(string AppName, out object XDataType, out object XDataValue)
		{
			XDataType = null;
			XDataValue = null;
			System.Type type = m_oThis.GetType();
			object[] args;
			System.Reflection.ParameterModifier[] modifiers;
			// The modifier marks positions 1 and 2 as by-reference, so the invoked method can
			// write into args[1] and args[2], while AppName at position 0 goes by value.
			type.InvokeMember("GetXData", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args = new object[3] { AppName, XDataType, XDataValue }, modifiers = new System.Reflection.ParameterModifier[1]
			{
				new System.Reflection.ParameterModifier(3)
				{
					[1] = true,
					[2] = true
				}
			}, System.Globalization.CultureInfo.CurrentCulture, null);
			// The outputs are read back from the array and not from the out variables, because
			// InvokeMember writes its results only into the array slots.
			XDataType = args[1];
			XDataValue = args[2];
		}

		public virtual void SetXData(object XDataType, object XDataValue)
		{
			System.Type type = m_oThis.GetType();
			object[] args;
			// Both arguments are passed by value, so neither is updated after the call.
			type.InvokeMember("SetXData", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args = new object[2] { XDataType, XDataValue });
		}

		public virtual void Delete()
		{
			System.Type type = m_oThis.GetType();
			object[] args;
			// An empty argument array means the target is called with no parameters; Erase below
			// follows the same pattern.
			type.InvokeMember("Delete", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args = new object[0]);
		}

		public virtual AcadDictionary GetExtensionDictionary()
		{
			System.Type type = m_oThis.GetType();
			object nativeObject;
			object[] args;
			nativeObject = type.InvokeMember("GetExtensionDictionary", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args = new object[0]);
			// Each call wraps the returned dictionary in a new AcadDictionary.
			return new AcadDictionary(nativeObject);
		}

		public virtual void Erase()
		{
			System.Type type = m_oThis.GetType();
			object[] args;
			type.InvokeMember("Erase", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args = new object[0]);
		}

		public virtual object ArrayPolar(int NumberOfObjects, double AngleToFill, object CenterPoint)
		{
			System.Type type = m_oThis.GetType();
			object[] args;
			// The arguments are boxed as int, double and the caller's point object, in the order
			// the target's parameters expect, and the result is returned untouched.
			object result = type.InvokeMember("ArrayPolar", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args = new object[3] { NumberOfObjects, AngleToFill, CenterPoint });
			return result;
		}

		public virtual object ArrayRectangular(int NumberOfRows, int NumberOfColumns, int NumberOfLevels, double DistBetweenRows, double DistBetweenCols, double DistBetweenLevels)
		{
			System.Type type = m_oThis.GetType();
			object[] args;
			// The six arguments go in row, column and level order, with the three counts first and
			// the three spacings after. Swapping two values of the same type still compiles but
			// changes the layout that is produced.
			object result = type.InvokeMember("ArrayRectangular", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args = new object[6] { NumberOfRows, NumberOfColumns, NumberOfLevels, DistBetweenRows, DistBetweenCols, DistBetweenLevels });
			return result;
		}

		public virtual void Highlight(bool HighlightFlag)
		{
			System.Type type = m_oThis.GetType();
			object[] args;
			type.InvokeMember("Highlight", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args = new object[1] { HighlightFlag });
		}

		public virtual object Copy()
		{
			System.Type type = m_oThis.GetType();
			object result;
			object[] args;
			// The copy comes back as a raw object, not wrapped. Pass it to the AcadArc constructor
			// to use these members on it.
			result = type.InvokeMember("Copy", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args = new object[0]);
			return result;
		}

		public virtual void Move(object FromPoint, object ToPoint)
		{
			System.Type type = m_oThis.GetType();
			object[] args;
			type.InvokeMember("Move", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args = new object[2] { FromPoint, ToPoint });
		}

		public virtual void Rotate(object BasePoint, double RotationAngle)
		{
			System.Type type = m_oThis.GetType();
			object[] args;
			type.InvokeMember("Rotate", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args = new object[2] { BasePoint, RotationAngle });
		}

		public virtual void Rotate3D(object Point1, object Point2, double RotationAngle)
		{
			System.Type type = m_oThis.GetType();
			object[] args;
			type.InvokeMember("Rotate3D", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args = new object[3] { Point1, Point2, RotationAngle });
		}

		public virtual object Mirror(object Point1, object Point2)
		{
			System.Type type = m_oThis.GetType();
			object[] args;
			// The mirrored object is returned raw, as with Copy; Mirror3D behaves the same way
			// with three points.
			object result = type.InvokeMember("Mirror", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args = new object[2] { Point1, Point2 });
			return result;
		}

		public virtual object Mirror3D(object Point1, object Point2, object point3)
		{
			System.Type type = m_oThis.GetType();
			object[] args;
			object result = type.InvokeMember("Mirror3D", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args = new object[3] { Point1, Point2, point3 });
			return result;
		}

		public virtual void ScaleEntity(object BasePoint, double ScaleFactor)
		{
			System.Type type = m_oThis.GetType();
			object[] args;
			// The base point and factor go straight to the target; a scale factor of zero is not
			// filtered out here.
			type.InvokeMember("ScaleEntity", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args = new object[2] { BasePoint, ScaleFactor });
		}

		public virtual void TransformBy(object TransformationMatrix)
		{
			System.Type type = m_oThis.GetType();
			object[] args;
			type.InvokeMember("TransformBy", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args = new object[1] { TransformationMatrix });
		}

		public virtual void Update()
		{
			System.Type type = m_oThis.GetType();
			object[] args;
			type.InvokeMember("Update", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args = new object[0]);
		}

		public virtual void GetBoundingBox(out object MinPoint, out object MaxPoint)
		{
			// This uses the same out-parameter pattern as GetXData, except that both slots are
			// by-reference.
			MinPoint = null;
			MaxPoint = null;
			System.Type type = m_oThis.GetType();
			object[] args;
			System.Reflection.ParameterModifier[] modifiers;
			// Both slots are marked by-reference, so MinPoint and MaxPoint come back through
			// args[0] and args[1] once the call returns.
			type.InvokeMember("GetBoundingBox", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args = new object[2] { MinPoint, MaxPoint }, modifiers = new System.Reflection.ParameterModifier[1]
			{
				new System.Reflection.ParameterModifier(2)
				{
					[0] = true,
					[1] = true
				}
			}, System.Globalization.CultureInfo.CurrentCulture, null);
			MinPoint = args[0];
			MaxPoint = args[1];
		}

		public virtual object IntersectWith(object IntersectObject, AcExtendOption option)
		{
			System.Type type = m_oThis.GetType();
			object[] args;
			// IntersectObject is forwarded exactly as given, and the result comes back
			// unconverted.
			object result = type.InvokeMember("IntersectWith", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args = new object[2] { IntersectObject, option });
			return result;
		}

		public virtual string ToString()
		{
			System.Type type = m_oThis.GetType();
			// Forwards to the target's ToString by name, so the text comes from the wrapped object
			// rather than from this wrapper.
			object result = type.InvokeMember("ToString", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[0]);
			return (string)result;
		}

		public virtual object GetLifetimeService()
		{
			System.Type type = m_oThis.GetType();
			// This and the two methods below forward to the target by name; the results are
			// returned unchanged except for the ObjRef cast.
			object result = type.InvokeMember("GetLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[0]);
			return result;
		}

		public virtual object InitializeLifetimeService()
		{
			System.Type type = m_oThis.GetType();
			object result = type.InvokeMember("InitializeLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[0]);
			return result;
		}

		public virtual System.Runtime.Remoting.ObjRef CreateObjRef(System.Type requestedType)
		{
			System.Type type = m_oThis.GetType();
			object result;
			object[] args;
			result = type.InvokeMember("CreateObjRef", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args = new object[1] { requestedType });
			// The cast throws InvalidCastException if the target returns anything other than an
			// ObjRef.
			return (System.Runtime.Remoting.ObjRef)result;
		}

		public virtual new bool Equals(object obj)
		{
			System.Type type = m_oThis.GetType();
			object result;
			object[] args;
			// When obj is an AcadArc, its handle is sent in place of the wrapper so the target
			// compares against an object of its own kind. Any other value, including null, is
			// passed unchanged.
			result = type.InvokeMember("Equals", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args = new object[1] { obj is AcadArc ? ((AcadArc)obj).MirilixInteropHandle : obj });
			return (bool)result;
		}

		public virtual int GetHashCode()
		{
			System.Type type = m_oThis.GetType();
			// The hash comes from the wrapped object, so wrappers around one handle hash alike, in
			// line with ==.
			object result = type.InvokeMember("GetHashCode", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[0]);
			return (int)result;
		}

		public virtual new System.Type GetType()
		{
			// Here m_oThis.GetType() is the held object's own GetType, so the method returns the
			// type that the target reports and not AcadArc.
			System.Type type = m_oThis.GetType();
			return (System.Type)type.InvokeMember("GetType", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[0]);
		}
	}
}
