/*
 * Wraps one late-bound object and forwards each property read, property write and method call to
 * it by name through reflection's InvokeMember, so callers get typed members without binding to it
 * at compile time. The wrapped object lives in m_oThis: the constructor sets it,
 * MirilixInteropHandle can replace it, and every forwarding member reads it at call time. Results
 * that are themselves objects come back either wrapped in a new wrapper (Database, TrueColor,
 * Hyperlinks, GetExtensionDictionary) or as raw objects. Out parameters are returned through
 * ParameterModifier by-ref marks. The == operator compares held handles, while Equals and
 * GetHashCode defer to the wrapped object.
 */
namespace Mirilix.Interop.acad
{
	using System;
	using System.Reflection;
	using System.Globalization;
	using System.Runtime.InteropServices;
	using System.Runtime.Remoting;

	[Guid("F540952D-D226-4C73-99B5-C44CA8230E23")]
	[ComSourceInterfaces(typeof(IAcadObjectEvents))]
	public class AcadSolid : InteropMirilixBase, IAcadSolid
	{
		/// <summary>
		/// The wrapped object that every member forwards to; replacing it through
		/// MirilixInteropHandle redirects all later calls but not the event provider once that
		/// exists.
		/// </summary>
		private object m_oThis;
		/// <summary>
		/// Stays null until the EventProvider getter first runs, so a wrapper whose events are
		/// never used never builds one.
		/// </summary>
		private IAcadObjectEvents_EventProvider m_oEventProvider;

		public IAcadObjectEvents_EventProvider EventProvider
		{
			get
			{
				// The provider is built once, on first use, from the object held at that moment.
				// Setting MirilixInteropHandle afterwards does not rebind it, so events keep
				// coming from the earlier object.
				if (m_oEventProvider == null) {
					m_oEventProvider = new IAcadObjectEvents_EventProvider(this.m_oThis);
				}
				return this.m_oEventProvider;
			}
		}

		/// <summary>
		/// Handlers are attached to and detached from the provider, not stored here, so removing a
		/// handler needs the same provider that the add went to.
		/// </summary>
		public event IAcadObjectEvents_ModifiedEventHandler Modified
		{
			add
			{
				this.EventProvider.Modified += value;
			}
			remove
			{
				this.EventProvider.Modified -= value;
			}
		}

		/// <summary>
		/// Unwraps the generic wrapper's Value into a fresh AcadSolid; nothing checks that the
		/// value really is a solid, so a wrong object only fails later, when a forwarded member is
		/// missing on it.
		/// </summary>
		public static explicit operator AcadSolid(ObjectWrapper obj)
		{
			return new AcadSolid(obj.Value);
		}

		/// <summary>
		/// Compares wrappers by the handle they hold, so two separate wrappers built from the same
		/// object are equal.
		/// </summary>
		public static bool operator ==(AcadSolid a, AcadSolid b)
		{
			// Also covers both sides being null: ReferenceEquals(null, null) is true, so null ==
			// null yields true.
			if (ReferenceEquals(a, b)) {
				return true;
			}
			// The casts to object keep these null checks from calling this operator again and
			// recursing; with exactly one side null the result is false.
			if ((((object)a != null) && ((object)b != null))) {
				// Both handles are typed object, so == here is reference identity of the wrapped
				// objects, not a value comparison.
				return (a.MirilixInteropHandle == b.MirilixInteropHandle);
			}
			return false;
		}

		public static bool operator !=(AcadSolid a, AcadSolid b)
		{
			return !(a == b);
		}

		/// <summary>
		/// The handle goes both to the base class and into m_oThis; only m_oThis is read by the
		/// members below.
		/// </summary>
		public AcadSolid(object acadObjectHandle)
			: 
			base(acadObjectHandle)
		{
			this.m_oThis = acadObjectHandle;
		}

		/// <summary>
		/// Every getter follows this pattern: look up the runtime type of the wrapped object, call
		/// InvokeMember with GetProperty and the member name as a string, then cast the result. A
		/// misspelled name fails only at run time.
		/// </summary>
		public virtual string Handle
		{
			get
			{
				System.Type type = this.m_oThis.GetType();
				object prop  = type.InvokeMember("Handle", BindingFlags.GetProperty, null, this.m_oThis, null);
				return ((string)(prop));
			}
		}

		public virtual string ObjectName
		{
			get
			{
				System.Type type = this.m_oThis.GetType();
				object prop  = type.InvokeMember("ObjectName", BindingFlags.GetProperty, null, this.m_oThis, null);
				return ((string)(prop));
			}
		}

		public virtual long ObjectID
		{
			get
			{
				System.Type type = this.m_oThis.GetType();
				object prop  = type.InvokeMember("ObjectID", BindingFlags.GetProperty, null, this.m_oThis, null);
				// Unboxing needs the exact boxed type, so this cast throws InvalidCastException if
				// the call returns a boxed int rather than a boxed long; it does not widen.
				return ((long)(prop));
			}
		}

		public virtual object Application
		{
			get
			{
				System.Type type = this.m_oThis.GetType();
				object prop  = type.InvokeMember("Application", BindingFlags.GetProperty, null, this.m_oThis, null);
				return ((object)(prop));
			}
		}

		public virtual AcadDatabase Database
		{
			get
			{
				System.Type type = this.m_oThis.GetType();
				object prop  = type.InvokeMember("Database", BindingFlags.GetProperty, null, this.m_oThis, null);
				// Each read builds a new AcadDatabase around the returned object, so two reads
				// give two distinct wrapper instances.
				return ((AcadDatabase)(new AcadDatabase(prop)));
			}
		}

		public virtual bool HasExtensionDictionary
		{
			get
			{
				System.Type type = this.m_oThis.GetType();
				object prop  = type.InvokeMember("HasExtensionDictionary", BindingFlags.GetProperty, null, this.m_oThis, null);
				return ((bool)(prop));
			}
		}

		public virtual long OwnerID
		{
			get
			{
				System.Type type = this.m_oThis.GetType();
				object prop  = type.InvokeMember("OwnerID", BindingFlags.GetProperty, null, this.m_oThis, null);
				return ((long)(prop));
			}
		}

		public virtual object Document
		{
			get
			{
				System.Type type = this.m_oThis.GetType();
				object prop  = type.InvokeMember("Document", BindingFlags.GetProperty, null, this.m_oThis, null);
				return ((object)(prop));
			}
		}

		public virtual AcadAcCmColor TrueColor
		{
			get
			{
				System.Type type = this.m_oThis.GetType();
				object prop  = type.InvokeMember("TrueColor", BindingFlags.GetProperty, null, this.m_oThis, null);
				// As with Database, a new wrapper is made on each read; changing it affects the
				// wrapped color only if the setter below is called or the wrapper forwards its
				// changes.
				return ((AcadAcCmColor)(new AcadAcCmColor(prop)));
			}
			set
			{
				System.Type type = this.m_oThis.GetType();
				// The setter unwraps the incoming wrapper to its handle before forwarding, so a
				// null value throws NullReferenceException here before any call is made.
				type.InvokeMember("TrueColor", BindingFlags.SetProperty, null, this.m_oThis, new object[] { value.MirilixInteropHandle});
			}
		}

		public virtual string Layer
		{
			get
			{
				System.Type type = this.m_oThis.GetType();
				object prop  = type.InvokeMember("Layer", BindingFlags.GetProperty, null, this.m_oThis, null);
				return ((string)(prop));
			}
			set
			{
				System.Type type = this.m_oThis.GetType();
				type.InvokeMember("Layer", BindingFlags.SetProperty, null, this.m_oThis, new object[] { value});
			}
		}

		public virtual string Linetype
		{
			get
			{
				System.Type type = this.m_oThis.GetType();
				object prop  = type.InvokeMember("Linetype", BindingFlags.GetProperty, null, this.m_oThis, null);
				return ((string)(prop));
			}
			set
			{
				System.Type type = this.m_oThis.GetType();
				type.InvokeMember("Linetype", BindingFlags.SetProperty, null, this.m_oThis, new object[] { value});
			}
		}

		public virtual double LinetypeScale
		{
			get
			{
				System.Type type = this.m_oThis.GetType();
				object prop  = type.InvokeMember("LinetypeScale", BindingFlags.GetProperty, null, this.m_oThis, null);
				return ((double)(prop));
			}
			set
			{
				System.Type type = this.m_oThis.GetType();
				type.InvokeMember("LinetypeScale", BindingFlags.SetProperty, null, this.m_oThis, new object[] { value});
			}
		}

		public virtual bool Visible
		{
			get
			{
				System.Type type = this.m_oThis.GetType();
				object prop  = type.InvokeMember("Visible", BindingFlags.GetProperty, null, this.m_oThis, null);
				return ((bool)(prop));
			}
			set
			{
				System.Type type = this.m_oThis.GetType();
				type.InvokeMember("Visible", BindingFlags.SetProperty, null, this.m_oThis, new object[] { value});
			}
		}

		public virtual string PlotStyleName
		{
			get
			{
				System.Type type = this.m_oThis.GetType();
				object prop  = type.InvokeMember("PlotStyleName", BindingFlags.GetProperty, null, this.m_oThis, null);
				return ((string)(prop));
			}
			set
			{
				System.Type type = this.m_oThis.GetType();
				type.InvokeMember("PlotStyleName", BindingFlags.SetProperty, null, this.m_oThis, new object[] { value});
			}
		}

		public virtual ACAD_LWEIGHT Lineweight
		{
			get
			{
				System.Type type = this.m_oThis.GetType();
				object prop  = type.InvokeMember("Lineweight", BindingFlags.GetProperty, null, this.m_oThis, null);
				// The boxed result is unboxed straight into the enum; this works when the box
				// holds the enum or its underlying integral type, and throws otherwise.
				return ((ACAD_LWEIGHT)(prop));
			}
			set
			{
				System.Type type = this.m_oThis.GetType();
				type.InvokeMember("Lineweight", BindingFlags.SetProperty, null, this.m_oThis, new object[] { value});
			}
		}

		public virtual string EntityTransparency
		{
			get
			{
				System.Type type = this.m_oThis.GetType();
				object prop  = type.InvokeMember("EntityTransparency", BindingFlags.GetProperty, null, this.m_oThis, null);
				return ((string)(prop));
			}
			set
			{
				System.Type type = this.m_oThis.GetType();
				type.InvokeMember("EntityTransparency", BindingFlags.SetProperty, null, this.m_oThis, new object[] { value});
			}
		}

		public virtual AcadHyperlinks Hyperlinks
		{
			get
			{
				System.Type type = this.m_oThis.GetType();
				object prop  = type.InvokeMember("Hyperlinks", BindingFlags.GetProperty, null, this.m_oThis, null);
				return ((AcadHyperlinks)(new AcadHyperlinks(prop)));
			}
		}

		public virtual string Material
		{
			get
			{
				System.Type type = this.m_oThis.GetType();
				object prop  = type.InvokeMember("Material", BindingFlags.GetProperty, null, this.m_oThis, null);
				return ((string)(prop));
			}
			set
			{
				System.Type type = this.m_oThis.GetType();
				type.InvokeMember("Material", BindingFlags.SetProperty, null, this.m_oThis, new object[] { value});
			}
		}

		public virtual string EntityName
		{
			get
			{
				System.Type type = this.m_oThis.GetType();
				object prop  = type.InvokeMember("EntityName", BindingFlags.GetProperty, null, this.m_oThis, null);
				return ((string)(prop));
			}
		}

		public virtual int EntityType
		{
			get
			{
				System.Type type = this.m_oThis.GetType();
				object prop  = type.InvokeMember("EntityType", BindingFlags.GetProperty, null, this.m_oThis, null);
				return ((int)(prop));
			}
		}

		public virtual ACAD_COLOR color
		{
			get
			{
				System.Type type = this.m_oThis.GetType();
				// The lower-case member name is passed as written; whether the wrapped object
				// answers to it depends on how its late-bound lookup treats case.
				object prop  = type.InvokeMember("color", BindingFlags.GetProperty, null, this.m_oThis, null);
				return ((ACAD_COLOR)(prop));
			}
			set
			{
				System.Type type = this.m_oThis.GetType();
				type.InvokeMember("color", BindingFlags.SetProperty, null, this.m_oThis, new object[] { value});
			}
		}

		public virtual object Coordinates
		{
			get
			{
				System.Type type = this.m_oThis.GetType();
				object prop  = type.InvokeMember("Coordinates", BindingFlags.GetProperty, null, this.m_oThis, null);
				return ((object)(prop));
			}
			set
			{
				System.Type type = this.m_oThis.GetType();
				type.InvokeMember("Coordinates", BindingFlags.SetProperty, null, this.m_oThis, new object[] { value});
			}
		}

		public virtual object Normal
		{
			get
			{
				System.Type type = this.m_oThis.GetType();
				object prop  = type.InvokeMember("Normal", BindingFlags.GetProperty, null, this.m_oThis, null);
				return ((object)(prop));
			}
			set
			{
				System.Type type = this.m_oThis.GetType();
				type.InvokeMember("Normal", BindingFlags.SetProperty, null, this.m_oThis, new object[] { value});
			}
		}

		public virtual double Thickness
		{
			get
			{
				System.Type type = this.m_oThis.GetType();
				object prop  = type.InvokeMember("Thickness", BindingFlags.GetProperty, null, this.m_oThis, null);
				return ((double)(prop));
			}
			set
			{
				System.Type type = this.m_oThis.GetType();
				type.InvokeMember("Thickness", BindingFlags.SetProperty, null, this.m_oThis, new object[] { value});
			}
		}

		/// <summary>
		/// Without an index this reads or writes the whole Coordinate member; the get_Coordinate
		/// and set_Coordinate methods below reach single entries of the same member.
		/// </summary>
		public virtual object Coordinate
		{
			get
			{
				System.Type type = this.m_oThis.GetType();
				object prop  = type.InvokeMember("Coordinate", BindingFlags.GetProperty, null, this.m_oThis, null);
				return ((object)(prop));
			}
			set
			{
				System.Type type = this.m_oThis.GetType();
				type.InvokeMember("Coordinate", BindingFlags.SetProperty, null, this.m_oThis, new object[] { value});
			}
		}

		public virtual object get_Coordinate(int Index)
		{
			System.Type type = this.m_oThis.GetType();
			// The index goes in as the only argument of the property get, for example
			// get_Coordinate(2) forwards Coordinate with arguments {2}.
			return type.InvokeMember("Coordinate", BindingFlags.GetProperty, null, this.m_oThis, new object[] { Index});
		}

		public virtual void set_Coordinate(int Index, object pVal)
		{
			System.Type type = this.m_oThis.GetType();
			// Argument order matters: the index comes first and the new value last, matching how
			// an indexed property set takes its arguments.
			type.InvokeMember("Coordinate", BindingFlags.SetProperty, null, this.m_oThis, new object[] { Index, pVal});
		}

		/// <summary>
		/// Exposes and replaces the wrapped object directly. The == operator, Equals and the
		/// TrueColor setter read this to unwrap wrappers.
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
			// An out parameter must be assigned before it is read, so both start as null and serve
			// as placeholders in the argument array.
			XDataType = null;
			XDataValue = null;
			System.Type type = this.m_oThis.GetType();
			object[] paramList = new object[] { AppName, XDataType, XDataValue};
			// One modifier covering all three arguments, with positions 1 and 2 marked by-ref so
			// the callee can write its results back into paramList; position 0 (AppName) stays by
			// value.
			ParameterModifier[] paramModifier = new ParameterModifier[] { new ParameterModifier(3)};
			paramModifier[0][1] = true;
			paramModifier[0][2] = true;
			type.InvokeMember("GetXData", BindingFlags.InvokeMethod, null, this.m_oThis, paramList, paramModifier, CultureInfo.CurrentCulture, null);
			// The results are read back from the array, not from the locals: for GetXData("X") the
			// array starts as {"X", null, null}, and after the call indices 1 and 2 hold the type
			// and value data.
			XDataType = ((object)(paramList[1]));
			XDataValue = ((object)(paramList[2]));
		}

		public virtual void SetXData(object XDataType, object XDataValue)
		{
			System.Type type = this.m_oThis.GetType();
			object[] paramList = new object[] { XDataType, XDataValue};
			// Both arguments are forwarded by value as given; no by-ref marks are set because
			// nothing is read back.
			type.InvokeMember("SetXData", BindingFlags.InvokeMethod, null, this.m_oThis, paramList);
		}

		public virtual void Delete()
		{
			System.Type type = this.m_oThis.GetType();
			object[] paramList = new object[] { };
			type.InvokeMember("Delete", BindingFlags.InvokeMethod, null, this.m_oThis, paramList);
		}

		public virtual AcadDictionary GetExtensionDictionary()
		{
			System.Type type = this.m_oThis.GetType();
			object[] paramList = new object[] { };
			// The returned object is always wrapped, even if the call returns null, in which case
			// the new AcadDictionary holds a null handle.
			object result = type.InvokeMember("GetExtensionDictionary", BindingFlags.InvokeMethod, null, this.m_oThis, paramList);
			return new AcadDictionary(result);
		}

		public virtual void Erase()
		{
			System.Type type = this.m_oThis.GetType();
			object[] paramList = new object[] { };
			type.InvokeMember("Erase", BindingFlags.InvokeMethod, null, this.m_oThis, paramList);
		}

		public virtual object ArrayPolar(int NumberOfObjects, double AngleToFill, object CenterPoint)
		{
			System.Type type = this.m_oThis.GetType();
			object[] paramList = new object[] { NumberOfObjects, AngleToFill, CenterPoint};
			// The result is handed back unwrapped, so callers must wrap or cast the returned
			// objects themselves.
			object result = type.InvokeMember("ArrayPolar", BindingFlags.InvokeMethod, null, this.m_oThis, paramList);
			return ((object)(result));
		}

		public virtual object ArrayRectangular(int NumberOfRows, int NumberOfColumns, int NumberOfLevels, double DistBetweenRows, double DistBetweenCols, double DistBetweenLevels)
		{
			System.Type type = this.m_oThis.GetType();
			object[] paramList = new object[] { NumberOfRows, NumberOfColumns, NumberOfLevels, DistBetweenRows, DistBetweenCols, DistBetweenLevels};
			object result = type.InvokeMember("ArrayRectangular", BindingFlags.InvokeMethod, null, this.m_oThis, paramList);
			return ((object)(result));
		}

		public virtual void Highlight(bool HighlightFlag)
		{
			System.Type type = this.m_oThis.GetType();
			object[] paramList = new object[] { HighlightFlag};
			type.InvokeMember("Highlight", BindingFlags.InvokeMethod, null, this.m_oThis, paramList);
		}

		public virtual object Copy()
		{
			System.Type type = this.m_oThis.GetType();
			object[] paramList = new object[] { };
			// The copy comes back as a raw object rather than a new AcadSolid; wrap it through the
			// constructor to use the typed members.
			object result = type.InvokeMember("Copy", BindingFlags.InvokeMethod, null, this.m_oThis, paramList);
			return ((object)(result));
		}

		public virtual void Move(object FromPoint, object ToPoint)
		{
			System.Type type = this.m_oThis.GetType();
			object[] paramList = new object[] { FromPoint, ToPoint};
			type.InvokeMember("Move", BindingFlags.InvokeMethod, null, this.m_oThis, paramList);
		}

		public virtual void Rotate(object BasePoint, double RotationAngle)
		{
			System.Type type = this.m_oThis.GetType();
			object[] paramList = new object[] { BasePoint, RotationAngle};
			type.InvokeMember("Rotate", BindingFlags.InvokeMethod, null, this.m_oThis, paramList);
		}

		public virtual void Rotate3D(object Point1, object Point2, double RotationAngle)
		{
			System.Type type = this.m_oThis.GetType();
			object[] paramList = new object[] { Point1, Point2, RotationAngle};
			type.InvokeMember("Rotate3D", BindingFlags.InvokeMethod, null, this.m_oThis, paramList);
		}

		public virtual object Mirror(object Point1, object Point2)
		{
			System.Type type = this.m_oThis.GetType();
			object[] paramList = new object[] { Point1, Point2};
			object result = type.InvokeMember("Mirror", BindingFlags.InvokeMethod, null, this.m_oThis, paramList);
			return ((object)(result));
		}

		public virtual object Mirror3D(object Point1, object Point2, object point3)
		{
			System.Type type = this.m_oThis.GetType();
			object[] paramList = new object[] { Point1, Point2, point3};
			object result = type.InvokeMember("Mirror3D", BindingFlags.InvokeMethod, null, this.m_oThis, paramList);
			return ((object)(result));
		}

		public virtual void ScaleEntity(object BasePoint, double ScaleFactor)
		{
			System.Type type = this.m_oThis.GetType();
			object[] paramList = new object[] { BasePoint, ScaleFactor};
			type.InvokeMember("ScaleEntity", BindingFlags.InvokeMethod, null, this.m_oThis, paramList);
		}

		public virtual void TransformBy(object TransformationMatrix)
		{
			System.Type type = this.m_oThis.GetType();
			object[] paramList = new object[] { TransformationMatrix};
			type.InvokeMember("TransformBy", BindingFlags.InvokeMethod, null, this.m_oThis, paramList);
		}

		public virtual void Update()
		{
			System.Type type = this.m_oThis.GetType();
			object[] paramList = new object[] { };
			type.InvokeMember("Update", BindingFlags.InvokeMethod, null, this.m_oThis, paramList);
		}

		public virtual void GetBoundingBox(out object MinPoint, out object MaxPoint)
		{
			MinPoint = null;
			MaxPoint = null;
			System.Type type = this.m_oThis.GetType();
			// Both slots start as null placeholders; the modifiers below mark positions 0 and 1
			// by-ref so the callee can fill them.
			object[] paramList = new object[] { MinPoint, MaxPoint};
			ParameterModifier[] paramModifier = new ParameterModifier[] { new ParameterModifier(2)};
			paramModifier[0][0] = true;
			paramModifier[0][1] = true;
			type.InvokeMember("GetBoundingBox", BindingFlags.InvokeMethod, null, this.m_oThis, paramList, paramModifier, CultureInfo.CurrentCulture, null);
			// Reading the array after the call gives the corners written by the callee; the locals
			// assigned above are left unchanged by the call itself.
			MinPoint = ((object)(paramList[0]));
			MaxPoint = ((object)(paramList[1]));
		}

		public virtual object IntersectWith(object IntersectObject, AcExtendOption option)
		{
			System.Type type = this.m_oThis.GetType();
			object[] paramList = new object[] { IntersectObject, option};
			// The other object is passed as given, so callers hand over the wrapped handle, not an
			// AcadSolid wrapper, unless the callee accepts the wrapper.
			object result = type.InvokeMember("IntersectWith", BindingFlags.InvokeMethod, null, this.m_oThis, paramList);
			return ((object)(result));
		}

		public virtual string ToString()
		{
			System.Type type = this.m_oThis.GetType();
			object[] paramList = new object[] { };
			// Forwards by name to the wrapped object's own ToString and casts the result, so the
			// text comes from the wrapped object, not from this wrapper.
			object result = type.InvokeMember("ToString", BindingFlags.InvokeMethod, null, this.m_oThis, paramList);
			return ((string)(result));
		}

		public virtual object GetLifetimeService()
		{
			System.Type type = this.m_oThis.GetType();
			object[] paramList = new object[] { };
			// Lifetime and remoting calls are forwarded by name like any other method; their
			// results are returned unwrapped.
			object result = type.InvokeMember("GetLifetimeService", BindingFlags.InvokeMethod, null, this.m_oThis, paramList);
			return ((object)(result));
		}

		public virtual object InitializeLifetimeService()
		{
			System.Type type = this.m_oThis.GetType();
			object[] paramList = new object[] { };
			object result = type.InvokeMember("InitializeLifetimeService", BindingFlags.InvokeMethod, null, this.m_oThis, paramList);
			return ((object)(result));
		}

		public virtual ObjRef CreateObjRef(System.Type requestedType)
		{
			System.Type type = this.m_oThis.GetType();
			object[] paramList = new object[] { requestedType};
			object result = type.InvokeMember("CreateObjRef", BindingFlags.InvokeMethod, null, this.m_oThis, paramList);
			// The cast throws if the forwarded call returns something other than an ObjRef.
			return ((ObjRef)(result));
		}

		/// <summary>
		/// This does not use the handle comparison of operator ==; it asks the wrapped object
		/// itself, with another wrapper replaced by the handle it holds.
		/// </summary>
		public virtual bool Equals(object obj)
		{
			System.Type type = this.m_oThis.GetType();
			// An AcadSolid argument is swapped for the handle it holds; any other argument, null
			// included, is passed through unchanged.
			object[] paramList = new object[] { obj is AcadSolid ? ((AcadSolid)obj).MirilixInteropHandle : obj};
			object result = type.InvokeMember("Equals", BindingFlags.InvokeMethod, null, this.m_oThis, paramList);
			return ((bool)(result));
		}

		public virtual int GetHashCode()
		{
			System.Type type = this.m_oThis.GetType();
			object[] paramList = new object[] { };
			// Hashing is left to the wrapped object, which fits Equals above but not the
			// handle-reference comparison used by operator ==.
			object result = type.InvokeMember("GetHashCode", BindingFlags.InvokeMethod, null, this.m_oThis, paramList);
			return ((int)(result));
		}

		public virtual System.Type GetType()
		{
			// m_oThis is typed object, so this line uses the runtime type of the wrapped object;
			// the call below then asks that object for its own type by name.
			System.Type type = this.m_oThis.GetType();
			object[] paramList = new object[] { };
			object result = type.InvokeMember("GetType", BindingFlags.InvokeMethod, null, this.m_oThis, paramList);
			return ((System.Type)(result));
		}
	}
}
