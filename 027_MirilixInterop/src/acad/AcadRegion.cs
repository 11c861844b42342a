/*
 * Wraps a region object held as a plain object reference and forwards each property and method to
 * it by name through Type.InvokeMember, so nothing binds to the target's type at compile time.
 * Every member reads the current handle in m_oThis, calls the member of the same name on that
 * handle's runtime type, then casts, unboxes or wraps the result. Point-like and array values
 * travel as object in both directions without conversion. Reassigning MirilixInteropHandle
 * redirects all later calls, while an event provider already built stays bound to the handle it
 * was given. Results that are themselves application objects come back in new wrapper instances on
 * every read.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
namespace Mirilix.Interop.acad
{
	/// <summary>
	/// The event interface named here is the one whose Modified event this class exposes through
	/// the lazily built provider below.
	/// </summary>
	[ComSourceInterfacesAttribute( typeof(IAcadObjectEvents) )]
	[Guid("FD9BB9B5-147F-4522-9A1E-FF74C6CF19EB")]
	public class AcadRegion : InteropMirilixBase, IAcadRegion
	{
		/// <summary>
		/// The wrapped target, set by the constructor and by the MirilixInteropHandle setter. Every
		/// forwarding member dereferences it at call time, so a null handle throws
		/// NullReferenceException at that member's first GetType call.
		/// </summary>
		private System.Object m_oThis;
		/// <summary>
		/// Stays null until EventProvider is first read, so a wrapper that never touches Modified
		/// never builds a provider.
		/// </summary>
		private IAcadObjectEvents_EventProvider m_oEventProvider;
		/// <summary>
		/// Created on first access from whatever m_oThis holds at that moment. Assigning
		/// MirilixInteropHandle later does not rebind an existing provider.
		/// </summary>
		public IAcadObjectEvents_EventProvider EventProvider
		{
			get
			{
				if (m_oEventProvider == null) {m_oEventProvider = new IAcadObjectEvents_EventProvider(m_oThis);}
				return m_oEventProvider;
			}
		}
		public event IAcadObjectEvents_ModifiedEventHandler Modified
		{
			// Both accessors go through EventProvider, so the first add creates the provider; a
			// remove before any add also creates one, bound to whatever m_oThis holds then.
			add{EventProvider.Modified += value;}
			remove{EventProvider.Modified -= value;}
		}
		/// <summary>
		/// Builds a fresh wrapper around obj.Value on every cast; a null obj throws
		/// NullReferenceException. Two casts of the same ObjectWrapper give distinct wrappers that
		/// are still equal under == because they share the handle.
		/// </summary>
		public static explicit operator AcadRegion(ObjectWrapper obj){return new AcadRegion(obj.Value);}
		public static bool operator==(AcadRegion a, AcadRegion b)
		{
			if (System.Object.ReferenceEquals(a,b)) { return true;}
			// The casts to object keep these null tests from re-entering this operator. Example: a
			// set and b null gives false here; both null already returned true through
			// ReferenceEquals above.
			if (((object) a == null) || ((object) b == null)) { return false;}
			// MirilixInteropHandle is typed System.Object, so == here is reference equality. Two
			// wrappers are equal only when they hold the same runtime object reference.
			return a.MirilixInteropHandle == b.MirilixInteropHandle;
		}
		/// <summary>
		/// Defined as the negation of == so the two operators agree in every case, including nulls.
		/// </summary>
		public static bool operator!=(AcadRegion a, AcadRegion b){ return !(a == b);}
		/// <summary>
		/// Hands the handle to the base class and keeps its own copy in m_oThis. No null check
		/// happens here, so a null handle fails only when a member is first used.
		/// </summary>
		public AcadRegion(System.Object acadObjectHandle) : base(acadObjectHandle) {m_oThis = acadObjectHandle;}
		public virtual System.String Handle
		{
			get
			{
				// Each getter follows this pattern: take the held object's runtime type, ask it to
				// read the property of the same name, then convert. The String cast lets a null
				// result through as null.
				System.Type acadObject = m_oThis.GetType();
				System.Object retVal = acadObject.InvokeMember("Handle", BindingFlags.GetProperty, null, m_oThis, null);
				return (System.String)(retVal);
			}
		}
		public virtual System.String ObjectName
		{
			get
			{
				System.Type acadObject = m_oThis.GetType();
				System.Object retVal = acadObject.InvokeMember("ObjectName", BindingFlags.GetProperty, null, m_oThis, null);
				return (System.String)(retVal);
			}
		}
		public virtual System.Int64 ObjectID
		{
			get
			{
				System.Type acadObject = m_oThis.GetType();
				System.Object retVal = acadObject.InvokeMember("ObjectID", BindingFlags.GetProperty, null, m_oThis, null);
				// Unboxing needs the returned value to be a boxed Int64 exactly; a boxed Int32
				// throws InvalidCastException and a null result throws NullReferenceException.
				// OwnerID below follows the same rule.
				return (System.Int64)(retVal);
			}
		}
		public virtual System.Object Application
		{
			get
			{
				System.Type acadObject = m_oThis.GetType();
				System.Object retVal = acadObject.InvokeMember("Application", BindingFlags.GetProperty, null, m_oThis, null);
				return (System.Object)(retVal);
			}
		}
		public virtual AcadDatabase Database
		{
			get
			{
				System.Type acadObject = m_oThis.GetType();
				System.Object retVal = acadObject.InvokeMember("Database", BindingFlags.GetProperty, null, m_oThis, null);
				// A new AcadDatabase is built around the returned object on each read, so two
				// reads give different wrapper instances even when the returned object is the
				// same.
				return new AcadDatabase((System.Object)retVal);
			}
		}
		public virtual System.Boolean HasExtensionDictionary
		{
			get
			{
				System.Type acadObject = m_oThis.GetType();
				System.Object retVal = acadObject.InvokeMember("HasExtensionDictionary", BindingFlags.GetProperty, null, m_oThis, null);
				// As with the Int64 getters, the value must come back as a boxed Boolean; any
				// other boxed type fails the unbox. Visible below follows the same rule.
				return (System.Boolean)(retVal);
			}
		}
		public virtual System.Int64 OwnerID
		{
			get
			{
				System.Type acadObject = m_oThis.GetType();
				System.Object retVal = acadObject.InvokeMember("OwnerID", BindingFlags.GetProperty, null, m_oThis, null);
				return (System.Int64)(retVal);
			}
		}
		public virtual System.Object Document
		{
			get
			{
				System.Type acadObject = m_oThis.GetType();
				System.Object retVal = acadObject.InvokeMember("Document", BindingFlags.GetProperty, null, m_oThis, null);
				return (System.Object)(retVal);
			}
		}
		public virtual AcadAcCmColor TrueColor
		{
			get
			{
				System.Type acadObject = m_oThis.GetType();
				System.Object retVal = acadObject.InvokeMember("TrueColor", BindingFlags.GetProperty, null, m_oThis, null);
				// A new AcadAcCmColor wrapper on each read; the setter below takes such a wrapper
				// back and sends only its handle.
				return new AcadAcCmColor((System.Object)retVal);
			}
			// A null value throws NullReferenceException while reading MirilixInteropHandle,
			// before any call reaches the application.
			set
			{
				System.Type acadObject = m_oThis.GetType();
				// The wrapper is unwrapped so the target receives the held color object rather
				// than the AcadAcCmColor instance.
				acadObject.InvokeMember("TrueColor", BindingFlags.SetProperty, null, m_oThis, new object[]{value.MirilixInteropHandle});
			}
		}
		public virtual System.String Layer
		{
			get
			{
				System.Type acadObject = m_oThis.GetType();
				System.Object retVal = acadObject.InvokeMember("Layer", BindingFlags.GetProperty, null, m_oThis, null);
				return (System.String)(retVal);
			}
			set
			{
				System.Type acadObject = m_oThis.GetType();
				// Setters pack the value into a one-element argument array and pass it on
				// unchanged. No checks run on this side, so any rejection of the value surfaces as
				// an exception from InvokeMember.
				acadObject.InvokeMember("Layer", BindingFlags.SetProperty, null, m_oThis, new object[]{value});
			}
		}
		public virtual System.String Linetype
		{
			get
			{
				System.Type acadObject = m_oThis.GetType();
				System.Object retVal = acadObject.InvokeMember("Linetype", BindingFlags.GetProperty, null, m_oThis, null);
				return (System.String)(retVal);
			}
			set
			{
				System.Type acadObject = m_oThis.GetType();
				acadObject.InvokeMember("Linetype", BindingFlags.SetProperty, null, m_oThis, new object[]{value});
			}
		}
		public virtual System.Double LinetypeScale
		{
			get
			{
				System.Type acadObject = m_oThis.GetType();
				System.Object retVal = acadObject.InvokeMember("LinetypeScale", BindingFlags.GetProperty, null, m_oThis, null);
				// Double getters unbox the same way: the box must hold a Double, so a value that
				// comes back as an integer type throws InvalidCastException.
				return (System.Double)(retVal);
			}
			set
			{
				System.Type acadObject = m_oThis.GetType();
				acadObject.InvokeMember("LinetypeScale", BindingFlags.SetProperty, null, m_oThis, new object[]{value});
			}
		}
		public virtual System.Boolean Visible
		{
			get
			{
				System.Type acadObject = m_oThis.GetType();
				System.Object retVal = acadObject.InvokeMember("Visible", BindingFlags.GetProperty, null, m_oThis, null);
				return (System.Boolean)(retVal);
			}
			set
			{
				System.Type acadObject = m_oThis.GetType();
				acadObject.InvokeMember("Visible", BindingFlags.SetProperty, null, m_oThis, new object[]{value});
			}
		}
		public virtual System.String PlotStyleName
		{
			get
			{
				System.Type acadObject = m_oThis.GetType();
				System.Object retVal = acadObject.InvokeMember("PlotStyleName", BindingFlags.GetProperty, null, m_oThis, null);
				return (System.String)(retVal);
			}
			set
			{
				System.Type acadObject = m_oThis.GetType();
				acadObject.InvokeMember("PlotStyleName", BindingFlags.SetProperty, null, m_oThis, new object[]{value});
			}
		}
		public virtual Mirilix.Interop.acad.ACAD_LWEIGHT Lineweight
		{
			get
			{
				System.Type acadObject = m_oThis.GetType();
				System.Object retVal = acadObject.InvokeMember("Lineweight", BindingFlags.GetProperty, null, m_oThis, null);
				// The unbox succeeds when the returned box holds ACAD_LWEIGHT or its underlying
				// integer type; any other numeric type throws InvalidCastException. The color
				// getter below has the same requirement for ACAD_COLOR.
				return (Mirilix.Interop.acad.ACAD_LWEIGHT)(retVal);
			}
			set
			{
				System.Type acadObject = m_oThis.GetType();
				// The enum is boxed as ACAD_LWEIGHT itself before the call, not converted to a
				// plain integer.
				acadObject.InvokeMember("Lineweight", BindingFlags.SetProperty, null, m_oThis, new object[]{value});
			}
		}
		public virtual System.String EntityTransparency
		{
			get
			{
				System.Type acadObject = m_oThis.GetType();
				System.Object retVal = acadObject.InvokeMember("EntityTransparency", BindingFlags.GetProperty, null, m_oThis, null);
				return (System.String)(retVal);
			}
			set
			{
				System.Type acadObject = m_oThis.GetType();
				acadObject.InvokeMember("EntityTransparency", BindingFlags.SetProperty, null, m_oThis, new object[]{value});
			}
		}
		public virtual AcadHyperlinks Hyperlinks
		{
			get
			{
				System.Type acadObject = m_oThis.GetType();
				System.Object retVal = acadObject.InvokeMember("Hyperlinks", BindingFlags.GetProperty, null, m_oThis, null);
				// Wrapped anew on each read, like Database above.
				return new AcadHyperlinks((System.Object)retVal);
			}
		}
		public virtual System.String Material
		{
			get
			{
				System.Type acadObject = m_oThis.GetType();
				System.Object retVal = acadObject.InvokeMember("Material", BindingFlags.GetProperty, null, m_oThis, null);
				return (System.String)(retVal);
			}
			set
			{
				System.Type acadObject = m_oThis.GetType();
				acadObject.InvokeMember("Material", BindingFlags.SetProperty, null, m_oThis, new object[]{value});
			}
		}
		public virtual System.String EntityName
		{
			get
			{
				System.Type acadObject = m_oThis.GetType();
				System.Object retVal = acadObject.InvokeMember("EntityName", BindingFlags.GetProperty, null, m_oThis, null);
				return (System.String)(retVal);
			}
		}
		public virtual System.Int32 EntityType
		{
			get
			{
				System.Type acadObject = m_oThis.GetType();
				System.Object retVal = acadObject.InvokeMember("EntityType", BindingFlags.GetProperty, null, m_oThis, null);
				// A boxed Int32 is required here; other integer widths fail the unbox.
				return (System.Int32)(retVal);
			}
		}
		public virtual Mirilix.Interop.acad.ACAD_COLOR color
		{
			get
			{
				System.Type acadObject = m_oThis.GetType();
				System.Object retVal = acadObject.InvokeMember("color", BindingFlags.GetProperty, null, m_oThis, null);
				return (Mirilix.Interop.acad.ACAD_COLOR)(retVal);
			}
			set
			{
				System.Type acadObject = m_oThis.GetType();
				acadObject.InvokeMember("color", BindingFlags.SetProperty, null, m_oThis, new object[]{value});
			}
		}
		public virtual System.Double Area
		{
			get
			{
				System.Type acadObject = m_oThis.GetType();
				System.Object retVal = acadObject.InvokeMember("Area", BindingFlags.GetProperty, null, m_oThis, null);
				return (System.Double)(retVal);
			}
		}
		public virtual System.Object Centroid
		{
			get
			{
				System.Type acadObject = m_oThis.GetType();
				System.Object retVal = acadObject.InvokeMember("Centroid", BindingFlags.GetProperty, null, m_oThis, null);
				// Point-like results such as this one are returned as the raw object from the
				// call, with no conversion or wrapping; callers cast them as needed. Normal,
				// MomentOfInertia, PrincipalDirections, PrincipalMoments and RadiiOfGyration
				// behave the same way.
				return (System.Object)(retVal);
			}
		}
		public virtual System.Object MomentOfInertia
		{
			get
			{
				System.Type acadObject = m_oThis.GetType();
				System.Object retVal = acadObject.InvokeMember("MomentOfInertia", BindingFlags.GetProperty, null, m_oThis, null);
				return (System.Object)(retVal);
			}
		}
		public virtual System.Object Normal
		{
			get
			{
				System.Type acadObject = m_oThis.GetType();
				System.Object retVal = acadObject.InvokeMember("Normal", BindingFlags.GetProperty, null, m_oThis, null);
				return (System.Object)(retVal);
			}
		}
		public virtual System.Double Perimeter
		{
			get
			{
				System.Type acadObject = m_oThis.GetType();
				System.Object retVal = acadObject.InvokeMember("Perimeter", BindingFlags.GetProperty, null, m_oThis, null);
				return (System.Double)(retVal);
			}
		}
		public virtual System.Object PrincipalDirections
		{
			get
			{
				System.Type acadObject = m_oThis.GetType();
				System.Object retVal = acadObject.InvokeMember("PrincipalDirections", BindingFlags.GetProperty, null, m_oThis, null);
				return (System.Object)(retVal);
			}
		}
		public virtual System.Object PrincipalMoments
		{
			get
			{
				System.Type acadObject = m_oThis.GetType();
				System.Object retVal = acadObject.InvokeMember("PrincipalMoments", BindingFlags.GetProperty, null, m_oThis, null);
				return (System.Object)(retVal);
			}
		}
		public virtual System.Double ProductOfInertia
		{
			get
			{
				System.Type acadObject = m_oThis.GetType();
				System.Object retVal = acadObject.InvokeMember("ProductOfInertia", BindingFlags.GetProperty, null, m_oThis, null);
				return (System.Double)(retVal);
			}
		}
		public virtual System.Object RadiiOfGyration
		{
			get
			{
				System.Type acadObject = m_oThis.GetType();
				System.Object retVal = acadObject.InvokeMember("RadiiOfGyration", BindingFlags.GetProperty, null, m_oThis, null);
				return (System.Object)(retVal);
			}
		}
		/// <summary>
		/// The setter accepts null, after which every forwarding member throws
		/// NullReferenceException at its GetType call.
		/// </summary>
		public virtual System.Object MirilixInteropHandle {get{return  m_oThis;}
			set{m_oThis = value;}
		}
		public virtual void GetXData(System.String AppName, out System.Object XDataType, out System.Object XDataValue)
		{
			// Out parameters have to be assigned before they can be placed in the array; null is
			// what the call receives in both by-reference slots.
			XDataType = null;
			XDataValue = null;
			System.Type acadObject = m_oThis.GetType();
			object[] parameters = new object[]{AppName, XDataType, XDataValue};
			// Three slots match the three arguments. Slots 1 and 2 are marked by-reference so
			// values the call writes there land back in parameters, while AppName in slot 0 stays
			// by-value.
			ParameterModifier modifiers = new ParameterModifier( 3 );
			modifiers[1] = true;
			modifiers[2] = true;
			ParameterModifier[] aModifiers = new ParameterModifier[]{modifiers};
			acadObject.InvokeMember("GetXData", BindingFlags.InvokeMethod, null, m_oThis, parameters, aModifiers, System.Globalization.CultureInfo.CurrentCulture, null);
			// Results are read from the array, not from the locals, because the call updates only
			// the array entries.
			XDataType = parameters[1];
			XDataValue = parameters[2];
		}
		public virtual void SetXData(System.Object XDataType, System.Object XDataValue)
		{
			System.Type acadObject = m_oThis.GetType();
			object[] parameters = new object[]{XDataType, XDataValue};
			// Both arguments go through exactly as given, so their shapes must already match what
			// the target expects; nothing is unwrapped or converted here.
			acadObject.InvokeMember("SetXData", BindingFlags.InvokeMethod, null, m_oThis, parameters);
		}
		public virtual void Delete()
		{
			System.Type acadObject = m_oThis.GetType();
			object[] parameters = new object[]{};
			// An empty argument array selects the parameterless member; Erase, Update, Copy and
			// Explode below do the same.
			acadObject.InvokeMember("Delete", BindingFlags.InvokeMethod, null, m_oThis, parameters);
		}
		public virtual AcadDictionary GetExtensionDictionary()
		{
			System.Type acadObject = m_oThis.GetType();
			object[] parameters = new object[]{};
			System.Object retVal = acadObject.InvokeMember("GetExtensionDictionary", BindingFlags.InvokeMethod, null, m_oThis, parameters);
			// The returned dictionary object is wrapped in a new AcadDictionary on each call.
			return new AcadDictionary((System.Object)retVal);
		}
		public virtual void Erase()
		{
			System.Type acadObject = m_oThis.GetType();
			object[] parameters = new object[]{};
			acadObject.InvokeMember("Erase", BindingFlags.InvokeMethod, null, m_oThis, parameters);
		}
		public virtual System.Object ArrayPolar(System.Int32 NumberOfObjects, System.Double AngleToFill, System.Object CenterPoint)
		{
			System.Type acadObject = m_oThis.GetType();
			object[] parameters = new object[]{NumberOfObjects, AngleToFill, CenterPoint};
			// The raw result object is returned as it comes back, without wrapping in any interop
			// class; Copy, Mirror, Mirror3D, IntersectWith and Explode do the same.
			System.Object retVal = acadObject.InvokeMember("ArrayPolar", BindingFlags.InvokeMethod, null, m_oThis, parameters);
			return ((System.Object)(retVal));
		}
		public virtual System.Object ArrayRectangular(System.Int32 NumberOfRows, System.Int32 NumberOfColumns, System.Int32 NumberOfLevels, System.Double DistBetweenRows, System.Double DistBetweenCols, System.Double DistBetweenLevels)
		{
			System.Type acadObject = m_oThis.GetType();
			// Arguments are matched by position: rows, columns, levels, then the three spacings.
			// Swapping two entries here would swap their meaning at the target without any error.
			object[] parameters = new object[]{NumberOfRows, NumberOfColumns, NumberOfLevels, DistBetweenRows, DistBetweenCols, DistBetweenLevels};
			System.Object retVal = acadObject.InvokeMember("ArrayRectangular", BindingFlags.InvokeMethod, null, m_oThis, parameters);
			return ((System.Object)(retVal));
		}
		public virtual void Highlight(System.Boolean HighlightFlag)
		{
			System.Type acadObject = m_oThis.GetType();
			object[] parameters = new object[]{HighlightFlag};
			acadObject.InvokeMember("Highlight", BindingFlags.InvokeMethod, null, m_oThis, parameters);
		}
		public virtual System.Object Copy()
		{
			System.Type acadObject = m_oThis.GetType();
			object[] parameters = new object[]{};
			System.Object retVal = acadObject.InvokeMember("Copy", BindingFlags.InvokeMethod, null, m_oThis, parameters);
			return ((System.Object)(retVal));
		}
		public virtual void Move(System.Object FromPoint, System.Object ToPoint)
		{
			System.Type acadObject = m_oThis.GetType();
			object[] parameters = new object[]{FromPoint, ToPoint};
			// Both points travel as object with no conversion, so the caller supplies them already
			// in the form the target accepts.
			acadObject.InvokeMember("Move", BindingFlags.InvokeMethod, null, m_oThis, parameters);
		}
		public virtual void Rotate(System.Object BasePoint, System.Double RotationAngle)
		{
			System.Type acadObject = m_oThis.GetType();
			object[] parameters = new object[]{BasePoint, RotationAngle};
			acadObject.InvokeMember("Rotate", BindingFlags.InvokeMethod, null, m_oThis, parameters);
		}
		public virtual void Rotate3D(System.Object Point1, System.Object Point2, System.Double RotationAngle)
		{
			System.Type acadObject = m_oThis.GetType();
			object[] parameters = new object[]{Point1, Point2, RotationAngle};
			acadObject.InvokeMember("Rotate3D", BindingFlags.InvokeMethod, null, m_oThis, parameters);
		}
		public virtual System.Object Mirror(System.Object Point1, System.Object Point2)
		{
			System.Type acadObject = m_oThis.GetType();
			object[] parameters = new object[]{Point1, Point2};
			System.Object retVal = acadObject.InvokeMember("Mirror", BindingFlags.InvokeMethod, null, m_oThis, parameters);
			return ((System.Object)(retVal));
		}
		public virtual System.Object Mirror3D(System.Object Point1, System.Object Point2, System.Object point3)
		{
			System.Type acadObject = m_oThis.GetType();
			object[] parameters = new object[]{Point1, Point2, point3};
			System.Object retVal = acadObject.InvokeMember("Mirror3D", BindingFlags.InvokeMethod, null, m_oThis, parameters);
			return ((System.Object)(retVal));
		}
		public virtual void ScaleEntity(System.Object BasePoint, System.Double ScaleFactor)
		{
			System.Type acadObject = m_oThis.GetType();
			object[] parameters = new object[]{BasePoint, ScaleFactor};
			acadObject.InvokeMember("ScaleEntity", BindingFlags.InvokeMethod, null, m_oThis, parameters);
		}
		public virtual void TransformBy(System.Object TransformationMatrix)
		{
			System.Type acadObject = m_oThis.GetType();
			object[] parameters = new object[]{TransformationMatrix};
			acadObject.InvokeMember("TransformBy", BindingFlags.InvokeMethod, null, m_oThis, parameters);
		}
		public virtual void Update()
		{
			System.Type acadObject = m_oThis.GetType();
			object[] parameters = new object[]{};
			acadObject.InvokeMember("Update", BindingFlags.InvokeMethod, null, m_oThis, parameters);
		}
		public virtual void GetBoundingBox(out System.Object MinPoint, out System.Object MaxPoint)
		{
			MinPoint = null;
			MaxPoint = null;
			System.Type acadObject = m_oThis.GetType();
			object[] parameters = new object[]{MinPoint, MaxPoint};
			// Both slots are by-reference here, unlike GetXData where slot 0 stays by-value; after
			// the call MinPoint and MaxPoint are read back from slots 0 and 1.
			ParameterModifier modifiers = new ParameterModifier( 2 );
			modifiers[0] = true;
			modifiers[1] = true;
			ParameterModifier[] aModifiers = new ParameterModifier[]{modifiers};
			acadObject.InvokeMember("GetBoundingBox", BindingFlags.InvokeMethod, null, m_oThis, parameters, aModifiers, System.Globalization.CultureInfo.CurrentCulture, null);
			MinPoint = parameters[0];
			MaxPoint = parameters[1];
		}
		public virtual System.Object IntersectWith(System.Object IntersectObject, AcExtendOption option)
		{
			System.Type acadObject = m_oThis.GetType();
			// IntersectObject is passed unchanged; unlike Boolean below, an AcadRegion argument
			// would reach the call as the wrapper instance, not its handle.
			object[] parameters = new object[]{IntersectObject, option};
			System.Object retVal = acadObject.InvokeMember("IntersectWith", BindingFlags.InvokeMethod, null, m_oThis, parameters);
			return ((System.Object)(retVal));
		}
		/// <summary>
		/// The AcadRegion argument is placed in the parameters array as its MirilixInteropHandle,
		/// not the wrapper instance itself.
		/// </summary>
		public virtual void Boolean(AcBooleanType Operation, AcadRegion Object)
		{
			System.Type acadObject = m_oThis.GetType();
			// A null Object throws NullReferenceException while its handle is read, before the
			// call is made.
			object[] parameters = new object[]{Operation, Object.MirilixInteropHandle};
			acadObject.InvokeMember("Boolean", BindingFlags.InvokeMethod, null, m_oThis, parameters);
		}
		public virtual System.Object Explode()
		{
			System.Type acadObject = m_oThis.GetType();
			object[] parameters = new object[]{};
			System.Object retVal = acadObject.InvokeMember("Explode", BindingFlags.InvokeMethod, null, m_oThis, parameters);
			return ((System.Object)(retVal));
		}
		public virtual System.String ToString()
		{
			System.Type acadObject = m_oThis.GetType();
			object[] parameters = new object[]{};
			// The text comes from the held object's own ToString, not from anything in this
			// wrapper.
			System.Object retVal = acadObject.InvokeMember("ToString", BindingFlags.InvokeMethod, null, m_oThis, parameters);
			return ((System.String)(retVal));
		}
		public virtual System.Object GetLifetimeService()
		{
			System.Type acadObject = m_oThis.GetType();
			object[] parameters = new object[]{};
			System.Object retVal = acadObject.InvokeMember("GetLifetimeService", BindingFlags.InvokeMethod, null, m_oThis, parameters);
			return ((System.Object)(retVal));
		}
		public virtual System.Object InitializeLifetimeService()
		{
			System.Type acadObject = m_oThis.GetType();
			object[] parameters = new object[]{};
			System.Object retVal = acadObject.InvokeMember("InitializeLifetimeService", BindingFlags.InvokeMethod, null, m_oThis, parameters);
			return ((System.Object)(retVal));
		}
		public virtual System.Runtime.Remoting.ObjRef CreateObjRef(System.Type requestedType)
		{
			System.Type acadObject = m_oThis.GetType();
			object[] parameters = new object[]{requestedType};
			System.Object retVal = acadObject.InvokeMember("CreateObjRef", BindingFlags.InvokeMethod, null, m_oThis, parameters);
			// The cast lets a null result through as null; any other type that is not ObjRef
			// throws InvalidCastException.
			return ((System.Runtime.Remoting.ObjRef)(retVal));
		}
		public virtual System.Boolean Equals(System.Object obj)
		{
			System.Type acadObject = m_oThis.GetType();
			// An AcadRegion argument is unwrapped to its handle so the held object compares
			// against another held object; any other argument, including null, goes through
			// unchanged. Example: two wrappers over the same handle make the held object compare
			// with itself.
			object[] parameters = new object[]{obj is AcadRegion ? ((AcadRegion)obj).MirilixInteropHandle : obj};
			System.Object retVal = acadObject.InvokeMember("Equals", BindingFlags.InvokeMethod, null, m_oThis, parameters);
			return ((System.Boolean)(retVal));
		}
		public virtual System.Int32 GetHashCode()
		{
			System.Type acadObject = m_oThis.GetType();
			object[] parameters = new object[]{};
			// The hash comes from the held object, so wrappers that share a handle report the same
			// value; the result must come back as a boxed Int32.
			System.Object retVal = acadObject.InvokeMember("GetHashCode", BindingFlags.InvokeMethod, null, m_oThis, parameters);
			return ((System.Int32)(retVal));
		}
		public virtual System.Type GetType()
		{
			// m_oThis is typed object, so m_oThis.GetType() here and in every member resolves to
			// the held object's runtime type, not to the GetType declared by this class.
			System.Type acadObject = m_oThis.GetType();
			object[] parameters = new object[]{};
			// The result is whatever the held object's GetType returns, cast to System.Type.
			System.Object retVal = acadObject.InvokeMember("GetType", BindingFlags.InvokeMethod, null, m_oThis, parameters);
			return ((System.Type)(retVal));
		}
	}
}
