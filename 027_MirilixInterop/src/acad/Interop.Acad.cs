/*
 * Wraps a late-bound surface object from the acad interop layer and forwards most of its
 * properties and methods to it by name through Type.InvokeMember, so the wrapped type needs no
 * compile-time reference. The constructor stores the handle in m_oThis. Each forwarding member
 * looks up m_oThis's runtime type, invokes the member with the same name, and then casts, unboxes
 * or wraps the result in AcadDatabase, AcadAcCmColor, AcadHyperlinks or AcadDictionary. Arguments
 * go in an object array in the target's parameter order, and out values are read back from that
 * array after the call. Events go through a lazily built IAcadObjectEvents_EventProvider, and ==
 * compares wrapped handles.
 */
using System;
using System.Runtime.InteropServices;

namespace Mirilix.Interop.acad
{
/// <summary>
/// The Guid gives the class its COM identity, and ComSourceInterfaces names IAcadObjectEvents as
/// the event interface that COM clients can sink on instances of this class.
/// </summary>
[Guid("E3FED59C-85E2-4AE7-B477-D7BCC01F7963"), ComSourceInterfaces(typeof(IAcadObjectEvents))]
public class AcadSurface : InteropMirilixBase, IAcadSurface, IAcadEntity, IAcadObject, IAcadObjectEvents_Event
{
	/// <summary>
	/// The wrapped object that every call goes to. It can be replaced through the
	/// MirilixInteropHandle setter.
	/// </summary>
	private object m_oThis;
	/// <summary>
	/// Stays null until the EventProvider getter first runs, and only that getter assigns it.
	/// </summary>
	private IAcadObjectEvents_EventProvider m_oEventProvider;
	
	/// <summary>
	/// Created on first access from whatever m_oThis holds at that moment. A later change to
	/// MirilixInteropHandle does not rebind an existing provider, so its events keep coming from
	/// the earlier object.
	/// </summary>
	public IAcadObjectEvents_EventProvider EventProvider
	{
		get
		{
			// Adding or removing a Modified handler reads EventProvider, so even a removal that
			// comes before any addition creates the provider.
			if (m_oEventProvider == null)
			{
				m_oEventProvider = new IAcadObjectEvents_EventProvider(m_oThis);
			}
			return m_oEventProvider;
		}
	}
	
	/// <summary>
	/// Handlers are kept by the provider, not by this class, so subscribers follow the provider's
	/// lifetime and its bound object.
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
	/// Each conversion builds a new AcadSurface around obj.Value, so two conversions give distinct
	/// instances; == still treats them as equal when the values are the same reference.
	/// </summary>
	public static explicit operator AcadSurface(ObjectWrapper obj)
	{
		return new AcadSurface(obj.Value);
	}
	
	/// <summary>
	/// MirilixInteropHandle is typed object, so the final comparison is reference equality of the
	/// wrapped objects. Two wrappers around the same runtime object compare equal. The (object)
	/// casts below keep the null checks from calling this operator again.
	/// </summary>
	public static bool operator == (AcadSurface  a, AcadSurface  b)
	{
		// if both are null, or both are same instance, return true.
		if (System.Object.ReferenceEquals(a, b))
		{
			return true;
		}
		
		// if one is null, but not both, return false.
		if (((object) a == null) || ((object) b == null))
		{
			return false;
		}
		
		// Return true if the fields match:
		return a.MirilixInteropHandle == b.MirilixInteropHandle;
	}
	
	/// <summary>
	/// Defined as the negation of ==, so two null references are not unequal, and a null and a
	/// non-null reference are.
	/// </summary>
	public static bool operator != (AcadSurface a, AcadSurface b)
	{
		return !(a == b);
	}
	
	/// <summary>
	/// The handle is not checked for null. Every forwarding member starts with m_oThis.GetType(),
	/// so with a null handle each of those calls throws NullReferenceException, while construction
	/// itself still succeeds.
	/// </summary>
	public AcadSurface(object acadObjectHandle)
		: base(acadObjectHandle)
	{
		m_oThis = acadObjectHandle;
	}
	
	public virtual string Handle
	{
		get
		{
			// m_oThis is typed object, so this call is Object.GetType and not the GetType declared
			// at the end of this class; it yields the runtime type that InvokeMember resolves the
			// name against.
			Type type = m_oThis.GetType();
			object result = type.InvokeMember("Handle", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
			// A null result casts to a null string, and a result of any other type throws
			// InvalidCastException.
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
			// Unboxing needs the exact boxed type: a boxed long gives its value, but a boxed int,
			// for example 42, throws InvalidCastException instead of widening to 42L.
			return (long)result;
		}
	}

	public virtual object Application
	{
		get
		{
			Type type = m_oThis.GetType();
			object result = type.InvokeMember("Application", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
			// Returned as the raw object with no wrapper, unlike Database below, so callers get
			// the underlying object directly.
			return  result;
		}
	}

	public virtual AcadDatabase Database
	{
		get
		{
			Type type = m_oThis.GetType();
			object result = type.InvokeMember("Database", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
			// Each read builds a new AcadDatabase, and a null result still produces a wrapper, one
			// that holds null.
			return new AcadDatabase(result);
		}
	}

	public virtual bool HasExtensionDictionary
	{
		get
		{
			Type type = m_oThis.GetType();
			object result = type.InvokeMember("HasExtensionDictionary", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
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
			return  result;
		}
	}

	public virtual AcadAcCmColor TrueColor
	{
		get
		{
			Type type = m_oThis.GetType();
			object result = type.InvokeMember("TrueColor", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
			// A fresh AcadAcCmColor is made on every read, so changing that wrapper's handle does
			// not change this entity; assign through the setter to apply a color.
			return new AcadAcCmColor(result);
		}
		set
		{
			Type type = m_oThis.GetType();
			// The setter unwraps the color to its MirilixInteropHandle before passing it on, so
			// the getter's wrap and the setter's unwrap make a round trip; a null value throws
			// NullReferenceException here, before any call is made.
			object result = type.InvokeMember("TrueColor", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {value.MirilixInteropHandle});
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
			// The string is passed as is, and the invoke result is discarded because a property
			// set returns nothing useful.
			object result = type.InvokeMember("Layer", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {value});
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
			object result = type.InvokeMember("Linetype", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {value});
		}
	}

	public virtual double LinetypeScale
	{
		get
		{
			Type type = m_oThis.GetType();
			object result = type.InvokeMember("LinetypeScale", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
			// As with the long properties, this unboxing needs a boxed double; a boxed float or
			// int would throw InvalidCastException.
			return (double)result;
		}
		set
		{
			Type type = m_oThis.GetType();
			object result = type.InvokeMember("LinetypeScale", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {value});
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
			object result = type.InvokeMember("Visible", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {value});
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
			object result = type.InvokeMember("PlotStyleName", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {value});
		}
	}

	public virtual ACAD_LWEIGHT Lineweight
	{
		get
		{
			Type type = m_oThis.GetType();
			object result = type.InvokeMember("Lineweight", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
			// Unboxing to an enum succeeds when the boxed value is the enum itself or its
			// underlying integral type, so a plain boxed integer from the target is accepted.
			return (ACAD_LWEIGHT)result;
		}
		set
		{
			Type type = m_oThis.GetType();
			object result = type.InvokeMember("Lineweight", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {value});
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
			object result = type.InvokeMember("EntityTransparency", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {value});
		}
	}

	public virtual AcadHyperlinks Hyperlinks
	{
		get
		{
			Type type = m_oThis.GetType();
			object result = type.InvokeMember("Hyperlinks", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
			// Wrapped like Database: a new AcadHyperlinks on each read, even when the result is
			// null.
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
			object result = type.InvokeMember("Material", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {value});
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
			return (int)result;
		}
	}

	public virtual ACAD_COLOR color
	{
		get
		{
			Type type = m_oThis.GetType();
			// The name is sent with the same lowercase spelling as the property, and InvokeMember
			// looks it up by that string.
			object result = type.InvokeMember("color", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
			return (ACAD_COLOR)result;
		}
		set
		{
			Type type = m_oThis.GetType();
			object result = type.InvokeMember("color", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {value});
		}
	}

	public virtual string SurfaceType
	{
		get
		{
			Type type = m_oThis.GetType();
			object result = type.InvokeMember("SurfaceType", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
			return (string)result;
		}
	}

	public virtual int UIsolineDensity
	{
		get
		{
			Type type = m_oThis.GetType();
			object result = type.InvokeMember("UIsolineDensity", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
			// The density comes back as a plain int with no range check here; any limits are the
			// wrapped object's to enforce.
			return (int)result;
		}
		set
		{
			Type type = m_oThis.GetType();
			object result = type.InvokeMember("UIsolineDensity", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {value});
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
			object result = type.InvokeMember("VIsolineDensity", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {value});
		}
	}

	public virtual AcWireframeType WireframeType
	{
		get
		{
			Type type = m_oThis.GetType();
			object result = type.InvokeMember("WireframeType", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
			// Cast to AcWireframeType under the same enum unboxing rule as Lineweight.
			return (AcWireframeType)result;
		}
		set
		{
			Type type = m_oThis.GetType();
			object result = type.InvokeMember("WireframeType", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {value});
		}
	}

	public virtual int MaintainAssociativity
	{
		get
		{
			Type type = m_oThis.GetType();
			object result = type.InvokeMember("MaintainAssociativity", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
			return (int)result;
		}
		set
		{
			Type type = m_oThis.GetType();
			object result = type.InvokeMember("MaintainAssociativity", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {value});
		}
	}

	public virtual bool ShowAssociativity
	{
		get
		{
			Type type = m_oThis.GetType();
			object result = type.InvokeMember("ShowAssociativity", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
			return (bool)result;
		}
		set
		{
			Type type = m_oThis.GetType();
			object result = type.InvokeMember("ShowAssociativity", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {value});
		}
	}

	public virtual object EdgeExtensionDistances
	{
		get
		{
			Type type = m_oThis.GetType();
			object result = type.InvokeMember("EdgeExtensionDistances", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
			// Passed through untouched in both directions, so the caller must supply and expect
			// whatever array or variant shape the wrapped object uses.
			return  result;
		}
		set
		{
			Type type = m_oThis.GetType();
			object result = type.InvokeMember("EdgeExtensionDistances", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {value});
		}
	}

	public virtual object SurfTrimAssociativity
	{
		get
		{
			Type type = m_oThis.GetType();
			object result = type.InvokeMember("SurfTrimAssociativity", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
			return  result;
		}
		set
		{
			Type type = m_oThis.GetType();
			object result = type.InvokeMember("SurfTrimAssociativity", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {value});
		}
	}

	
	/// <summary>
	/// This is the handle that every forwarding member reads and that == compares. Setting it
	/// redirects all later calls and changes equality results. It does not update the value given
	/// to the base constructor.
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
	
	public virtual void GetXData(string AppName, out object XDataType, out object XDataValue)
	{
		// The out parameters are set to null first because C# needs them assigned before they can
		// go into the argument array.
		XDataType = null;
		XDataValue = null;
		
		Type type = m_oThis.GetType();
		// Position 0 carries AppName in; positions 1 and 2 are slots for the outputs.
		object[] args = new object[3]{AppName, XDataType, XDataValue};
		System.Reflection.ParameterModifier byref = new System.Reflection.ParameterModifier(3);
		// Marking positions 1 and 2 as by-reference lets the late-bound call write its outputs
		// back into args; AppName at position 0 stays by value.
		byref[1] = true;
		byref[2] = true;
		System.Reflection.ParameterModifier[] byrefModifiers = new System.Reflection.ParameterModifier[]{byref};
		// This overload takes the modifier array. It holds a single ParameterModifier spanning all
		// three arguments. Named parameters are null, so binding is purely positional.
		type.InvokeMember("GetXData", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args, byrefModifiers, System.Globalization.CultureInfo.CurrentCulture, null);
		// The outputs are read back from args after the call, because the locals passed in were
		// copied into the array, not bound to it.
		XDataType = args[1];
		XDataValue = args[2];
	}

	public virtual void SetXData(object XDataType, object XDataValue)
	{
		Type type = m_oThis.GetType();
		object[] args;
		args = new object[2]{XDataType,XDataValue};
		// Both values go in unchanged and unchecked; their shapes must match what the wrapped
		// object's SetXData accepts.
		type.InvokeMember("SetXData", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
	}

	public virtual void Delete()
	{
		Type type = m_oThis.GetType();
		object[] args;
		args = new object[0]{};
		// The wrapper keeps its handle after this call, so later calls on this instance still go
		// to the same underlying object.
		type.InvokeMember("Delete", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
	}

	public virtual AcadDictionary GetExtensionDictionary()
	{
		Type type = m_oThis.GetType();
		object[] args;
		args = new object[0]{};
		object result;
		result = type.InvokeMember("GetExtensionDictionary", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
		return new AcadDictionary(result);
	}

	public virtual void Erase()
	{
		Type type = m_oThis.GetType();
		object[] args;
		args = new object[0]{};
		type.InvokeMember("Erase", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
	}

	public virtual object ArrayPolar(int NumberOfObjects, double AngleToFill, object CenterPoint)
	{
		Type type = m_oThis.GetType();
		object[] args;
		args = new object[3]{NumberOfObjects,AngleToFill,CenterPoint};
		object result;
		// Arguments must stay in the target's order, count, angle, then center, because binding is
		// positional; the result is returned raw rather than wrapped.
		result = type.InvokeMember("ArrayPolar", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
		return  result;
	}

	public virtual object ArrayRectangular(int NumberOfRows, int NumberOfColumns, int NumberOfLevels, double DistBetweenRows, double DistBetweenCols, double DistBetweenLevels)
	{
		Type type = m_oThis.GetType();
		object[] args;
		// Six arguments in order: three counts (rows, columns, levels), then the three spacings in
		// the same order.
		args = new object[6]{NumberOfRows,NumberOfColumns,NumberOfLevels,DistBetweenRows,DistBetweenCols,DistBetweenLevels};
		object result;
		result = type.InvokeMember("ArrayRectangular", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
		return  result;
	}

	public virtual void Highlight(bool HighlightFlag)
	{
		Type type = m_oThis.GetType();
		object[] args;
		args = new object[1]{HighlightFlag};
		type.InvokeMember("Highlight", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
	}

	public virtual object Copy()
	{
		Type type = m_oThis.GetType();
		object[] args;
		args = new object[0]{};
		object result;
		// The copy comes back as a raw object; wrapping it means passing it to the AcadSurface
		// constructor.
		result = type.InvokeMember("Copy", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
		return  result;
	}

	public virtual void Move(object FromPoint, object ToPoint)
	{
		Type type = m_oThis.GetType();
		object[] args;
		args = new object[2]{FromPoint,ToPoint};
		type.InvokeMember("Move", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
	}

	public virtual void Rotate(object BasePoint, double RotationAngle)
	{
		Type type = m_oThis.GetType();
		object[] args;
		args = new object[2]{BasePoint,RotationAngle};
		type.InvokeMember("Rotate", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
	}

	public virtual void Rotate3D(object Point1, object Point2, double RotationAngle)
	{
		Type type = m_oThis.GetType();
		object[] args;
		args = new object[3]{Point1,Point2,RotationAngle};
		type.InvokeMember("Rotate3D", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
	}

	/// <summary>
	/// Returns whatever object the target creates, unwrapped; Mirror3D below works the same way
	/// with three points.
	/// </summary>
	public virtual object Mirror(object Point1, object Point2)
	{
		Type type = m_oThis.GetType();
		object[] args;
		args = new object[2]{Point1,Point2};
		object result;
		result = type.InvokeMember("Mirror", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
		return  result;
	}

	public virtual object Mirror3D(object Point1, object Point2, object point3)
	{
		Type type = m_oThis.GetType();
		object[] args;
		args = new object[3]{Point1,Point2,point3};
		object result;
		result = type.InvokeMember("Mirror3D", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
		return  result;
	}

	public virtual void ScaleEntity(object BasePoint, double ScaleFactor)
	{
		Type type = m_oThis.GetType();
		object[] args;
		args = new object[2]{BasePoint,ScaleFactor};
		// Any exception the wrapped object raises is not caught here and reaches the caller
		// through InvokeMember.
		type.InvokeMember("ScaleEntity", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
	}

	public virtual void TransformBy(object TransformationMatrix)
	{
		Type type = m_oThis.GetType();
		object[] args;
		args = new object[1]{TransformationMatrix};
		type.InvokeMember("TransformBy", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
	}

	public virtual void Update()
	{
		Type type = m_oThis.GetType();
		object[] args;
		args = new object[0]{};
		type.InvokeMember("Update", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
	}

	public virtual void GetBoundingBox(out object MinPoint, out object MaxPoint)
	{
		MinPoint = null;
		MaxPoint = null;
		
		Type type = m_oThis.GetType();
		// Both slots start as null and are both flagged by-reference, unlike GetXData, where the
		// first argument is an input.
		object[] args = new object[2]{MinPoint, MaxPoint};
		System.Reflection.ParameterModifier byref = new System.Reflection.ParameterModifier(2);
		byref[0] = true;
		byref[1] = true;
		System.Reflection.ParameterModifier[] byrefModifiers = new System.Reflection.ParameterModifier[]{byref};
		type.InvokeMember("GetBoundingBox", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args, byrefModifiers, System.Globalization.CultureInfo.CurrentCulture, null);
		// The corner points are taken from args after the call, in the same order they were
		// passed.
		MinPoint = args[0];
		MaxPoint = args[1];
	}

	public virtual object IntersectWith(object IntersectObject, AcExtendOption option)
	{
		Type type = m_oThis.GetType();
		object[] args;
		// The option enum is boxed as AcExtendOption into the argument array; the result is
		// returned raw.
		args = new object[2]{IntersectObject,option};
		object result;
		result = type.InvokeMember("IntersectWith", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
		return  result;
	}
	/// <summary>
	/// Declared virtual rather than override, so it hides Object.ToString. Only a call through a
	/// reference typed as AcadSurface, or as a subclass, reaches this forwarding version.
	/// </summary>
	public virtual string ToString()
	{
		Type type = m_oThis.GetType();
		object[] args;
		args = new object[0]{};
		object result;
		result = type.InvokeMember("ToString", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
		return (string)result;
	}

	public virtual object GetLifetimeService()
	{
		Type type = m_oThis.GetType();
		object[] args;
		args = new object[0]{};
		object result;
		result = type.InvokeMember("GetLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
		return  result;
	}

	public virtual object InitializeLifetimeService()
	{
		Type type = m_oThis.GetType();
		object[] args;
		args = new object[0]{};
		object result;
		result = type.InvokeMember("InitializeLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
		return  result;
	}

	/// <summary>
	/// The result is cast to ObjRef, so a null result gives null and a result of another type
	/// throws InvalidCastException.
	/// </summary>
	public virtual System.Runtime.Remoting.ObjRef CreateObjRef(Type requestedType)
	{
		Type type = m_oThis.GetType();
		object[] args;
		args = new object[1]{requestedType};
		object result;
		result = type.InvokeMember("CreateObjRef", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
		return (System.Runtime.Remoting.ObjRef)result;
	}

	/// <summary>
	/// Also hides the Object method, so collections and object-typed calls do not use it. An
	/// AcadSurface argument is unwrapped to its handle first, so the wrapped object compares itself
	/// with the other wrapped object. Unlike ==, the result comes from the wrapped object's own
	/// Equals rather than reference equality.
	/// </summary>
	public virtual bool Equals(object obj)
	{
		Type type = m_oThis.GetType();
		object[] args;
		args = new object[1]{obj is AcadSurface ? ((AcadSurface)obj).MirilixInteropHandle : obj};
		object result;
		result = type.InvokeMember("Equals", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
		return (bool)result;
	}

	/// <summary>
	/// Forwarded like Equals and likewise hiding the Object method, so hash-based collections keyed
	/// by AcadSurface use Object.GetHashCode unless they go through this type directly.
	/// </summary>
	public virtual int GetHashCode()
	{
		Type type = m_oThis.GetType();
		object[] args;
		args = new object[0]{};
		object result;
		result = type.InvokeMember("GetHashCode", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
		return (int)result;
	}

	/// <summary>
	/// Returns the Type that the wrapped object's own GetType reports; the m_oThis.GetType() calls
	/// in this class are typed on object and never reach this method.
	/// </summary>
	public virtual Type GetType()
	{
		Type type = m_oThis.GetType();
		object[] args;
		args = new object[0]{};
		object result;
		result = type.InvokeMember("GetType", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
		return (Type)result;
	}

}//AcadSurface

} //namespace Mirilix.Interop.acad
