/*
 * Wraps a single object handle and forwards every property read, property write and method call to
 * it by name through reflection (Type.InvokeMember), so no compile-time binding to the target's
 * type is needed. The handle is kept in m_oThis; each member asks that object for its runtime
 * type, invokes the member with a positional argument array, and casts or wraps the result. Scalar
 * results are unboxed to the declared type, and some object results are wrapped in other wrapper
 * classes such as AcadDatabase, AcadAcCmColor, AcadHyperlinks and AcadDictionary, while the rest
 * are returned raw. Equality between wrappers compares handles, and the Modified event is routed
 * through an event provider built on first use.
 */
using System;
using System.Runtime.InteropServices;

namespace Mirilix.Interop.acad
{
	/// <summary>
	/// Represents a tolerance object.
	/// </summary>
	[Guid("8BD77948-2B22-4508-A5D0-9BDF25D6B320")]
	[ComSourceInterfaces(typeof(IAcadObjectEvents))]
	public class AcadTolerance:InteropMirilixBase, IAcadTolerance, IAcadEntity, IAcadObject, IAcadObjectEvents_Event
	{
		#region Class Members
		/// <summary>
		/// The wrapped target. Every forwarded member starts with m_oThis.GetType(), so a null
		/// handle makes each of them throw NullReferenceException before anything is invoked.
		/// </summary>
		private object m_oThis;
		/// <summary>
		/// Stays null until EventProvider is first read, which includes the first add or remove on
		/// Modified.
		/// </summary>
		private IAcadObjectEvents_EventProvider m_oEventProvider;
		public IAcadObjectEvents_EventProvider EventProvider 
		{
			get 
			{
				// Built on first access and then kept. It stays bound to the handle held at that
				// moment, even if MirilixInteropHandle is assigned later.
				if( m_oEventProvider == null) 
					m_oEventProvider = new IAcadObjectEvents_EventProvider(m_oThis);
				return m_oEventProvider;
			}
		}
		#endregion

		#region Constructors

		/// <summary>
		/// Builds a new wrapper on every conversion. Two conversions of the same ObjectWrapper are
		/// different wrapper instances, but they compare equal under == because that operator
		/// compares handles.
		/// </summary>
		public static explicit operator AcadTolerance(ObjectWrapper obj)
		{
			return new AcadTolerance(obj.Value);
		}

		/// <summary>
		/// Both null returns true through ReferenceEquals; exactly one null returns false. The
		/// casts to object make those null tests use reference equality instead of calling this
		/// operator again, which would recurse.
		/// </summary>
		public static bool operator ==(AcadTolerance a, AcadTolerance b)
		{
			if (object.ReferenceEquals(a, b))
				return true;
			if (((object)a == null) || ((object)b == null))
				return false;
			// MirilixInteropHandle is typed object, so this == is a reference comparison. Two
			// separate wrappers around one object compare equal; wrappers around different objects
			// never do.
			return a.MirilixInteropHandle == b.MirilixInteropHandle;
		}

		/// <summary>
		/// Defined as the negation of ==, so the same null rules apply: null != null is false, and
		/// a wrapper != null is true.
		/// </summary>
		public static bool operator !=(AcadTolerance a, AcadTolerance b)
		{
			return !(a == b);
		}

		/// <summary>
		/// The handle goes both to the base constructor and to m_oThis. No null check is made here,
		/// so a null handle only fails later, on the first forwarded member.
		/// </summary>
		public AcadTolerance(object acadObjectHandle):base(acadObjectHandle)
		{
			m_oThis = acadObjectHandle;
		}

		#endregion

		#region Interface Implementations

		#region IAcadObject Implementation

		/// <summary>
		/// Getter pattern used throughout: take the handle's runtime type, call InvokeMember with
		/// GetProperty and an empty argument array, and cast the boxed result. When the handle is a
		/// COM object, the lookup by name is late-bound at run time, so a misspelt or missing
		/// member only fails when the call is made.
		/// </summary>
		public virtual string Handle
		{
			get
			{
				Type oType = m_oThis.GetType();
				object oResult = oType.InvokeMember("Handle", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis, 
					new object[0] );
				// A null result casts to a null string. A result of any other type throws
				// InvalidCastException.
				return (string) oResult;
			}
		}
		public virtual string ObjectName
		{
			get
			{
				Type oType = m_oThis.GetType();
				object oResult = oType.InvokeMember("ObjectName", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis, 
					new object[0] );
				return (string) oResult;
			}
		}
		/// <summary>
		/// Unboxing needs the boxed value to be exactly a long. A boxed int here would throw
		/// InvalidCastException rather than widen.
		/// </summary>
		public virtual long ObjectID
		{
			get
			{
				Type oType = m_oThis.GetType();
				object oResult = oType.InvokeMember("ObjectID", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis, 
					new object[0] );
				return (long) oResult;
			}
		}
		/// <summary>
		/// Returned as the raw result, not wrapped, unlike Database below.
		/// </summary>
		public virtual Object Application
		{
			get
			{
				Type oType = m_oThis.GetType();
				object oResult = oType.InvokeMember("Application", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis, 
					new object[0] );
				return oResult;
			}
		}

		/// <summary>
		/// Each read wraps the result in a new AcadDatabase. The result is not checked for null, so
		/// a null result still yields a wrapper, and that wrapper fails on its first forwarded
		/// call.
		/// </summary>
		public virtual AcadDatabase Database
		{
			get
			{
				Type oType = m_oThis.GetType();
				object oResult = oType.InvokeMember("Database", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis, 
					new object[0] );
				return new AcadDatabase(oResult);
			}
		}
		public virtual bool HasExtensionDictionary
		{
			get
			{
				Type oType = m_oThis.GetType();
				object oResult = oType.InvokeMember("HasExtensionDictionary", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis, 
					new object[0] );
				return (bool) oResult;
			}
		}
		public virtual long OwnerID
		{
			get
			{
				Type oType = m_oThis.GetType();
				object oResult = oType.InvokeMember("OwnerID", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis, 
					new object[0] );
				return (long) oResult;
			}
		}

		public virtual Object Document
		{
			get
			{
				Type oType = m_oThis.GetType();
				object oResult = oType.InvokeMember("Document", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis, 
					new object[0] );
				return oResult;
			}
		}

		/// <summary>
		/// The setter sends value.MirilixInteropHandle, the inner object, rather than the wrapper
		/// itself, so a null value throws before any call is made. The getter returns a new
		/// AcadAcCmColor on each read, so compare two reads with == rather than by reference.
		/// </summary>
		public virtual AcadAcCmColor TrueColor
		{
			set
			{
				Type oType = m_oThis.GetType();
				oType.InvokeMember("TrueColor", 
					System.Reflection.BindingFlags.SetProperty,
					null, 
					m_oThis, 
					new object[1]{value.MirilixInteropHandle} );
			}
			get
			{
				Type oType = m_oThis.GetType();
				object oResult = oType.InvokeMember("TrueColor", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis, 
					new object[0] );
				return new AcadAcCmColor(oResult);
			}
		}
		public virtual string Layer
		{
			// Scalar setters send the value as the single element of the argument array, boxed as
			// it stands.
			set
			{
				Type oType = m_oThis.GetType();
				oType.InvokeMember("Layer", 
					System.Reflection.BindingFlags.SetProperty,
					null, 
					m_oThis, 
					new object[1]{value});
			}
			get
			{
				Type oType = m_oThis.GetType();
				object oResult = oType.InvokeMember("Layer", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis, 
					new object[0] );
				return (string) oResult;
			}
		}
		public virtual string Linetype
		{
			set
			{
				Type oType = m_oThis.GetType();
				oType.InvokeMember("Linetype", 
					System.Reflection.BindingFlags.SetProperty,
					null, 
					m_oThis, 
					new object[1]{value});
			}
			get
			{
				Type oType = m_oThis.GetType();
				object oResult = oType.InvokeMember("Linetype", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis, 
					new object[0] );
				return (string) oResult;
			}
		}
		public virtual double LinetypeScale
		{
			set
			{
				Type oType = m_oThis.GetType();
				oType.InvokeMember("LinetypeScale", 
					System.Reflection.BindingFlags.SetProperty,
					null, 
					m_oThis, 
					new object[1]{value});
			}
			get
			{
				Type oType = m_oThis.GetType();
				object oResult = oType.InvokeMember("LinetypeScale", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis, 
					new object[0] );
				return (double) oResult;
			}
		}
		public virtual bool Visible
		{
			set
			{
				Type oType = m_oThis.GetType();
				oType.InvokeMember("Visible", 
					System.Reflection.BindingFlags.SetProperty,
					null, 
					m_oThis, 
					new object[1]{value});
			}
			get
			{
				Type oType = m_oThis.GetType();
				object oResult = oType.InvokeMember("Visible", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis, 
					new object[0] );
				return (bool) oResult;
			}
		}
		public virtual string PlotStyleName
		{
			set
			{
				Type oType = m_oThis.GetType();
				oType.InvokeMember("PlotStyleName", 
					System.Reflection.BindingFlags.SetProperty,
					null, 
					m_oThis, 
					new object[1]{value});
			}
			get
			{
				Type oType = m_oThis.GetType();
				object oResult = oType.InvokeMember("PlotStyleName", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis, 
					new object[0] );
				return (string) oResult;
			}
		}
		/// <summary>
		/// Unboxing to an enum succeeds when the boxed value is either that enum or its underlying
		/// integral type. Any other type throws InvalidCastException.
		/// </summary>
		public virtual ACAD_LWEIGHT Lineweight
		{
			set
			{
				Type oType = m_oThis.GetType();
				oType.InvokeMember("Lineweight", 
					System.Reflection.BindingFlags.SetProperty,
					null, 
					m_oThis, 
					new object[1]{value});
			}
			get
			{
				Type oType = m_oThis.GetType();
				object oResult = oType.InvokeMember("Lineweight", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis, 
					new object[0] );
				return (ACAD_LWEIGHT) oResult;
			}
		}
		public virtual string EntityTransparency
		{
			set
			{
				Type oType = m_oThis.GetType();
				oType.InvokeMember("EntityTransparency", 
					System.Reflection.BindingFlags.SetProperty,
					null, 
					m_oThis, 
					new object[1]{value});
			}
			get
			{
				Type oType = m_oThis.GetType();
				object oResult = oType.InvokeMember("EntityTransparency", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis, 
					new object[0] );
				return (string) oResult;
			}
		}
		public virtual AcadHyperlinks Hyperlinks
		{
			get
			{
				Type oType = m_oThis.GetType();
				object oResult = oType.InvokeMember("Hyperlinks", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis, 
					new object[0] );
				return new AcadHyperlinks(oResult);
			}
		}
		public virtual string Material
		{
			set
			{
				Type oType = m_oThis.GetType();
				oType.InvokeMember("Material", 
					System.Reflection.BindingFlags.SetProperty,
					null, 
					m_oThis, 
					new object[1]{value});
			}
			get
			{
				Type oType = m_oThis.GetType();
				object oResult = oType.InvokeMember("Material", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis, 
					new object[0] );
				return (string) oResult;
			}
		}

		/// <summary>
		/// XDataType and XDataValue are set to null first because C# forbids reading an out
		/// parameter before it is assigned, and both are read to fill objArgs.
		/// </summary>
		public virtual void GetXData(string AppName, out object XDataType, out object XDataValue)
		{
			XDataType = null;
			XDataValue = null;
			Type oType = m_oThis.GetType();
			object[] objArgs = new object[]{AppName,XDataType,XDataValue};
			// The modifier length matches the three arguments. Marking slots 1 and 2 asks the
			// binder to pass those two by reference, so a COM target can write its results into
			// them; slot 0, AppName, goes by value.
			System.Reflection.ParameterModifier oMods = new System.Reflection.ParameterModifier(3);
			oMods[1] = true;
			oMods[2] = true;
			System.Reflection.ParameterModifier[] arrMods = new System.Reflection.ParameterModifier[]{oMods};
			oType.InvokeMember("GetXData", 
				System.Reflection.BindingFlags.InvokeMethod,
				null, 
				m_oThis,
				objArgs, 
				arrMods,
				System.Globalization.CultureInfo.CurrentCulture,
				null);
			// The call writes its outputs into the objArgs slots, not into the out parameters.
			// Without these reads both outs would stay null.
			XDataType = objArgs[1];
			XDataValue = objArgs[2];

		}

		public virtual string EntityName
		{
			get
			{
				Type oType = m_oThis.GetType();
				object oResult = oType.InvokeMember("EntityName", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis, 
					new object[0] );
				return (string) oResult;
			}
		}
		public virtual int EntityType
		{
			get
			{
				Type oType = m_oThis.GetType();
				object oResult = oType.InvokeMember("EntityType", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis, 
					new object[0] );
				return (int) oResult;
			}
		}
		/// <summary>
		/// The lowercase name "color" is sent exactly as written, separate from TrueColor above.
		/// </summary>
		public virtual ACAD_COLOR color
		{
			set
			{
				Type oType = m_oThis.GetType();
				oType.InvokeMember("color", 
					System.Reflection.BindingFlags.SetProperty,
					null, 
					m_oThis, 
					new object[1]{value});
			}
			get
			{
				Type oType = m_oThis.GetType();
				object oResult = oType.InvokeMember("color", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis, 
					new object[0] );
				return (ACAD_COLOR) oResult;
			}
		}

		/// <summary>
		/// Both arguments are forwarded untouched, without the unwrapping that TrueColor does. A
		/// wrapper passed here would reach the target as the wrapper object itself.
		/// </summary>
		public virtual void SetXData(object XDataType, object XDataValue)
		{
			Type oType = m_oThis.GetType();
			oType.InvokeMember("SetXData", 
				System.Reflection.BindingFlags.InvokeMethod,
				null, 
				m_oThis, 
				new object[2]{ XDataType, XDataValue});

		}
		/// <summary>
		/// The wrapper keeps its handle after this call, and later members still forward to it.
		/// </summary>
		public virtual void Delete()
		{
			Type oType = m_oThis.GetType();
			oType.InvokeMember("Delete", 
				System.Reflection.BindingFlags.InvokeMethod,
				null, 
				m_oThis, 
				new object[0] );

		}
		public virtual AcadDictionary GetExtensionDictionary()
		{
			Type oType = m_oThis.GetType();
			object oResult = oType.InvokeMember("GetExtensionDictionary", 
				System.Reflection.BindingFlags.InvokeMethod,
				null, 
				m_oThis, 
				new object[0] );
			// A new AcadDictionary is built around whatever comes back, including null.
			return new AcadDictionary(oResult);
		}
		#endregion

		#region IAcadEntity Implementation
		public virtual void Erase()
		{
			Type oType = m_oThis.GetType();
			oType.InvokeMember("Erase", 
				System.Reflection.BindingFlags.InvokeMethod, 
				null, 
				m_oThis, 
				new object[0] );
		}
		/// <summary>
		/// The result is returned raw rather than wrapped. A caller that needs a wrapper must build
		/// one from it, for example with the public constructor.
		/// </summary>
		public virtual object ArrayPolar(int NumberOfObjects, double AngleToFill, object CenterPoint)
		{
			Type oType = m_oThis.GetType();
			object oResult = oType.InvokeMember("ArrayPolar", 
				System.Reflection.BindingFlags.InvokeMethod, 
				null, 
				m_oThis, 
				new object[3]{ NumberOfObjects,AngleToFill, CenterPoint} );
			return oResult;
		}
		/// <summary>
		/// Arguments are matched by position, so the order here (rows, columns, levels, then the
		/// three distances) must stay as the target expects.
		/// </summary>
		public virtual object ArrayRectangular(int NumberOfRows, int NumberOfColumns, int NumberOfLevels, double DistBetweenRows, double DistBetweenCols, double DistBetweenLevels)
		{
			Type oType = m_oThis.GetType();
			object oResult = oType.InvokeMember("ArrayRectangular", 
				System.Reflection.BindingFlags.InvokeMethod, 
				null, 
				m_oThis, 
				new object[6]{ NumberOfRows,NumberOfColumns, NumberOfLevels, DistBetweenRows, DistBetweenCols, DistBetweenLevels} );
			return oResult;

		}
		public virtual void Highlight(bool HighlightFlag)
		{
			Type oType = m_oThis.GetType();
			oType.InvokeMember("Highlight", 
				System.Reflection.BindingFlags.InvokeMethod, 
				null, 
				m_oThis, 
				new object[1]{ HighlightFlag} );

		}
		/// <summary>
		/// Returns the raw result; new AcadTolerance(result) gives a wrapper for it.
		/// </summary>
		public virtual object Copy()
		{
			Type oType = m_oThis.GetType();
			object oResult = oType.InvokeMember("Copy", 
				System.Reflection.BindingFlags.InvokeMethod, 
				null, 
				m_oThis, 
				new object[0] );
			return oResult;
		}
		public virtual void Move(object FromPoint, object ToPoint)
		{
			Type oType = m_oThis.GetType();
			oType.InvokeMember("Move", 
				System.Reflection.BindingFlags.InvokeMethod, 
				null, 
				m_oThis, 
				new object[2]{ FromPoint, ToPoint} );

		}
		public virtual void Rotate(object BasePoint, double RotationAngle)
		{
			Type oType = m_oThis.GetType();
			oType.InvokeMember("Rotate", 
				System.Reflection.BindingFlags.InvokeMethod, 
				null, 
				m_oThis, 
				new object[2]{ BasePoint, RotationAngle} );

		}
		public virtual void Rotate3D(object Point1, object Point2, double RotationAngle)
		{
			Type oType = m_oThis.GetType();
			oType.InvokeMember("Rotate3D", 
				System.Reflection.BindingFlags.InvokeMethod, 
				null, 
				m_oThis, 
				new object[3]{ Point1, Point2, RotationAngle} );

		}
		public virtual object Mirror(object Point1, object Point2)
		{
			Type oType = m_oThis.GetType();
			object oResult = oType.InvokeMember("Mirror", 
				System.Reflection.BindingFlags.InvokeMethod, 
				null, 
				m_oThis, 
				new object[2]{ Point1, Point2} );
			return oResult;
		}
		public virtual object Mirror3D(object Point1, object Point2, object point3)
		{
			Type oType = m_oThis.GetType();
			object oResult = oType.InvokeMember("Mirror3D", 
				System.Reflection.BindingFlags.InvokeMethod, 
				null, 
				m_oThis, 
				new object[3]{ Point1, Point2, point3} );
			return oResult;
		}
		/// <summary>
		/// Point and vector properties pass values through as object in both directions, with no
		/// conversion or wrapping.
		/// </summary>
		public virtual object DirectionVector
		{
			set
			{
				Type oType = m_oThis.GetType();
				oType.InvokeMember("DirectionVector", 
					System.Reflection.BindingFlags.SetProperty,
					null, 
					m_oThis, 
					new object[1]{value});
			}
			get
			{
				Type oType = m_oThis.GetType();
				object oResult = oType.InvokeMember("DirectionVector", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis, 
					new object[0] );
				return oResult;
			}
		}
		public virtual object InsertionPoint
		{
			set
			{
				Type oType = m_oThis.GetType();
				oType.InvokeMember("InsertionPoint", 
					System.Reflection.BindingFlags.SetProperty,
					null, 
					m_oThis, 
					new object[1]{value});
			}
			get
			{
				Type oType = m_oThis.GetType();
				object oResult = oType.InvokeMember("InsertionPoint", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis, 
					new object[0] );
				return oResult;
			}
		}
		public virtual object Normal
		{
			set
			{
				Type oType = m_oThis.GetType();
				oType.InvokeMember("Normal", 
					System.Reflection.BindingFlags.SetProperty,
					null, 
					m_oThis, 
					new object[1]{value});
			}
			get
			{
				Type oType = m_oThis.GetType();
				object oResult = oType.InvokeMember("Normal", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis, 
					new object[0] );
				return oResult;
			}
		}

		public virtual void ScaleEntity(object BasePoint, double ScaleFactor)
		{
			Type oType = m_oThis.GetType();
			oType.InvokeMember("ScaleEntity", 
				System.Reflection.BindingFlags.InvokeMethod,
				null, 
				m_oThis, 
				new object[2]{BasePoint,ScaleFactor} );

		}
		public virtual void TransformBy(object TransformationMatrix)
		{
			Type oType = m_oThis.GetType();
			oType.InvokeMember("TransformBy", 
				System.Reflection.BindingFlags.InvokeMethod,
				null, 
				m_oThis, 
				new object[1]{TransformationMatrix} );

		}
		public virtual void Update()
		{
			Type oType = m_oThis.GetType();
			oType.InvokeMember("Update", 
				System.Reflection.BindingFlags.InvokeMethod,
				null, 
				m_oThis, 
				new object[0] );

		}
		/// <summary>
		/// The same by-reference pattern as GetXData. The modifier length of 2 must equal the
		/// argument count, and both slots are marked because both are outputs.
		/// </summary>
		public virtual void GetBoundingBox(out object MinPoint, out object MaxPoint)
		{
			MinPoint = null;
			MaxPoint = null;
			Type oType = m_oThis.GetType();
			object[] objArgs = new object[]{MinPoint,MaxPoint};
			System.Reflection.ParameterModifier oMods = new System.Reflection.ParameterModifier(2);
			oMods[0] = true;
			oMods[1] = true;
			System.Reflection.ParameterModifier[] arrMods = new System.Reflection.ParameterModifier[]{oMods};
			oType.InvokeMember("GetBoundingBox", 
				System.Reflection.BindingFlags.InvokeMethod,
				null, 
				m_oThis,
				objArgs, 
				arrMods,
				System.Globalization.CultureInfo.CurrentCulture,
				null);
			// The results are read back from the argument array; MinPoint and MaxPoint themselves
			// are not changed by the call.
			MinPoint = objArgs[0];
			MaxPoint = objArgs[1];

		}
		/// <summary>
		/// The option enum is boxed as it stands. The raw result is returned without being wrapped.
		/// </summary>
		public virtual object IntersectWith(object IntersectObject, AcExtendOption option)
		{
			Type oType = m_oThis.GetType();
			object oResult = oType.InvokeMember("IntersectWith", 
				System.Reflection.BindingFlags.InvokeMethod, 
				null, 
				m_oThis, 
				new object[2]{ IntersectObject, option} );
			return oResult;
		}
		public virtual string StyleName
		{
			set
			{
				Type oType = m_oThis.GetType();
				oType.InvokeMember("StyleName", 
					System.Reflection.BindingFlags.SetProperty,
					null, 
					m_oThis, 
					new object[1]{value});
			}
			get
			{
				Type oType = m_oThis.GetType();
				object oResult = oType.InvokeMember("StyleName", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis, 
					new object[0] );
				return (string) oResult;
			}
		}
		public virtual ACAD_COLOR TextColor
		{
			set
			{
				Type oType = m_oThis.GetType();
				oType.InvokeMember("TextColor", 
					System.Reflection.BindingFlags.SetProperty,
					null, 
					m_oThis, 
					new object[1]{value});
			}
			get
			{
				Type oType = m_oThis.GetType();
				object oResult = oType.InvokeMember("TextColor", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis, 
					new object[0] );
				return (ACAD_COLOR) oResult;
			}
		}
		public virtual string TextString
		{
			set
			{
				Type oType = m_oThis.GetType();
				oType.InvokeMember("TextString", 
					System.Reflection.BindingFlags.SetProperty,
					null, 
					m_oThis, 
					new object[1]{value});
			}
			get
			{
				Type oType = m_oThis.GetType();
				object oResult = oType.InvokeMember("TextString", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis, 
					new object[0] );
				return (string) oResult;
			}
		}
		public virtual string TextStyle
		{
			set
			{
				Type oType = m_oThis.GetType();
				oType.InvokeMember("TextStyle", 
					System.Reflection.BindingFlags.SetProperty,
					null, 
					m_oThis, 
					new object[1]{value});
			}
			get
			{
				Type oType = m_oThis.GetType();
				object oResult = oType.InvokeMember("TextStyle", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis, 
					new object[0] );
				return (string) oResult;
			}
		}
		public virtual double TextHeight
		{
			set
			{
				Type oType = m_oThis.GetType();
				oType.InvokeMember("TextHeight", 
					System.Reflection.BindingFlags.SetProperty,
					null, 
					m_oThis, 
					new object[1]{value});
			}
			get
			{
				Type oType = m_oThis.GetType();
				object oResult = oType.InvokeMember("TextHeight", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis, 
					new object[0] );
				return (double) oResult;
			}
		}
		public virtual double ScaleFactor
		{
			set
			{
				Type oType = m_oThis.GetType();
				oType.InvokeMember("ScaleFactor", 
					System.Reflection.BindingFlags.SetProperty,
					null, 
					m_oThis, 
					new object[1]{value});
			}
			get
			{
				Type oType = m_oThis.GetType();
				object oResult = oType.InvokeMember("ScaleFactor", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis, 
					new object[0] );
				return (double) oResult;
			}
		}
		public virtual ACAD_COLOR DimensionLineColor
		{
			set
			{
				Type oType = m_oThis.GetType();
				oType.InvokeMember("DimensionLineColor", 
					System.Reflection.BindingFlags.SetProperty,
					null, 
					m_oThis, 
					new object[1]{value});
			}
			get
			{
				Type oType = m_oThis.GetType();
				object oResult = oType.InvokeMember("DimensionLineColor", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis, 
					new object[0] );
				return (ACAD_COLOR) oResult;
			}
		}
		/// <summary>
		/// The setter changes only m_oThis. Later forwarded calls and == use the new object, but
		/// the value given to the base constructor and an event provider already built keep the old
		/// one.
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

		#endregion

		#region IAcadObject Members


		/// <summary>
		/// Forwarded by name to the handle, not served by this wrapper itself. It fails if the
		/// handle's type has no such method.
		/// </summary>
		public virtual object GetLifetimeService()
		{
			Type oType = m_oThis.GetType();
			object oResult = oType.InvokeMember("GetLifetimeService", 
				System.Reflection.BindingFlags.InvokeMethod, 
				null, 
				m_oThis, 
				new object[0] );
			return oResult;

		}

		public virtual object InitializeLifetimeService()
		{
			Type oType = m_oThis.GetType();
			object oResult = oType.InvokeMember("InitializeLifetimeService", 
				System.Reflection.BindingFlags.InvokeMethod, 
				null, 
				m_oThis, 
				new object[0] );
			return oResult;

		}
		/// <summary>
		/// Passes the Type object itself as the argument and casts the result to ObjRef; a result
		/// of another type throws InvalidCastException.
		/// </summary>
		public virtual System.Runtime.Remoting.ObjRef CreateObjRef(System.Type requestedType)
		{
			Type oType = m_oThis.GetType();
			object oResult = oType.InvokeMember("CreateObjRef", 
				System.Reflection.BindingFlags.InvokeMethod, 
				null, 
				m_oThis, 
				new object[1]{requestedType} );
			return (System.Runtime.Remoting.ObjRef) oResult;

		}
		/// <summary>
		/// Declared virtual without override, so it hides object.Equals. Callers holding an
		/// object-typed reference reach object.Equals instead; only calls typed as AcadTolerance
		/// land here and forward obj, another wrapper replaced by its handle.
		/// </summary>
		public virtual bool Equals(object obj)
		{
			Type oType = m_oThis.GetType();
			object oResult = oType.InvokeMember("Equals", 
				System.Reflection.BindingFlags.InvokeMethod, 
				null, 
				m_oThis, 
				new object[1]{obj is AcadTolerance ? ((AcadTolerance)obj).MirilixInteropHandle : obj} );
			return (bool) oResult;

		}
		/// <summary>
		/// Hides object.GetHashCode instead of overriding it. Dictionary and HashSet reach
		/// object.GetHashCode through the default comparer, so they key wrappers by wrapper
		/// reference, not by handle, and this method is never used by them.
		/// </summary>
		public virtual int GetHashCode()
		{
			Type oType = m_oThis.GetType();
			object oResult = oType.InvokeMember("GetHashCode", 
				System.Reflection.BindingFlags.InvokeMethod, 
				null, 
				m_oThis, 
				new object[0] );
			return (int) oResult;

		}
		/// <summary>
		/// Hides the non-virtual object.GetType. The m_oThis.GetType() calls in this class are on
		/// an object-typed field, so they use object.GetType and never recurse into this method.
		/// Calls through an AcadTolerance-typed reference get the result of invoking GetType on the
		/// handle; calls through object get typeof(AcadTolerance).
		/// </summary>
		public virtual Type GetType()
		{
			Type oType = m_oThis.GetType();
			object oResult = oType.InvokeMember("GetType", 
				System.Reflection.BindingFlags.InvokeMethod, 
				null, 
				m_oThis, 
				new object [0] );
			return (Type) oResult;

		}
		/// <summary>
		/// Also hides object.ToString. String formatting and concatenation call the object version,
		/// which returns this class's full type name rather than the handle's text.
		/// </summary>
		public virtual string ToString()
		{
			Type oType = m_oThis.GetType();
			object oResult = oType.InvokeMember("ToString", 
				System.Reflection.BindingFlags.InvokeMethod, 
				null, 
				m_oThis, 
				new object[0] );
			return (string) oResult;
		}
		#endregion

		#region IAcadObjectEvents_Event Members

		/// <summary>
		/// Subscribing or unsubscribing goes through EventProvider, so the first add or remove
		/// builds the provider from the handle held at that moment.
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

		#endregion
		#endregion
	}
}
