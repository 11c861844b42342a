/*
 * Exposes the members of IAcadRevolvedSurface and the other interfaces it lists by forwarding each
 * property read, property write and method call, by name, to a raw object handle through
 * late-bound reflection (Type.InvokeMember on the handle's runtime type). The handle lives in
 * m_oThis. It is set by the constructor or by the explicit conversion from ObjectWrapper, and it
 * can be replaced through MirilixInteropHandle. Results that have wrapper types of their own, such
 * as database, color, hyperlinks and dictionary, are rewrapped in new instances. Points, arrays
 * and other results come back as raw objects. The Modified event is forwarded to an event provider
 * that is created on first use and bound to the handle.
 */
namespace Mirilix.Interop.acad
{
using System;
using System.Runtime.InteropServices;

	/// <summary>
	/// The fixed Guid gives the class a stable COM identity. ComSourceInterfaces names
	/// IAcadObjectEvents as the event interface COM clients can connect to, and the Modified event
	/// below uses that interface's handler type.
	/// </summary>
	[Guid("4C5D7C96-A595-4F13-889A-EB5E50F54C3B")]
	[ComSourceInterfaces(typeof(IAcadObjectEvents))]
	public class AcadRevolvedSurface : InteropMirilixBase, IAcadRevolvedSurface, IAcadSurface, IAcadEntity, IAcadObject, IAcadObjectEvents_Event
	{

	/// <summary>
	/// The raw object that every late-bound call below targets. Only MirilixInteropHandle replaces
	/// it after construction.
	/// </summary>
	private object m_oThis;
	/// <summary>
	/// Stays null until EventProvider is first read. Adding or removing a Modified handler counts
	/// as such a read, so constructing a wrapper by itself creates no provider.
	/// </summary>
	private IAcadObjectEvents_EventProvider m_oEventProvider;

		/// <summary>
		/// Created on first use from the handle held at that moment. A later assignment to
		/// MirilixInteropHandle does not rebind an existing provider, which keeps sourcing events
		/// from the earlier object.
		/// </summary>
		public IAcadObjectEvents_EventProvider EventProvider
		{
			get
			{
				if(m_oEventProvider == null)
				{
					m_oEventProvider = new IAcadObjectEvents_EventProvider(m_oThis);
				}
				return m_oEventProvider;
			}
		}


	    /// <summary>
	    /// Both accessors go through EventProvider, so the first subscription creates the provider
	    /// and binds it to whatever handle m_oThis holds at that moment. Removing a handler before
	    /// any subscription still creates a provider.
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
		/// Takes obj.Value as the handle without checking what it is. A value of another kind is
		/// accepted here and fails only when a member is first invoked on it. A null obj throws
		/// NullReferenceException at obj.Value. Each conversion makes a new wrapper, and two
		/// conversions compare equal under == when obj.Value returned the same reference both
		/// times.
		/// </summary>
		public static explicit operator Mirilix.Interop.acad.AcadRevolvedSurface(ObjectWrapper obj)
		{
			Mirilix.Interop.acad.AcadRevolvedSurface ret = new Mirilix.Interop.acad.AcadRevolvedSurface(obj.Value);
			return  ret;
		}

		/// <summary>
		/// Two wrappers are equal when both are null, when they are the same wrapper, or when their
		/// MirilixInteropHandle values are the same reference. The handle is typed object, so ==
		/// on it compares references, not contents.
		/// </summary>
		public static bool operator ==(AcadRevolvedSurface a,AcadRevolvedSurface b)
		{
			// If both are null, or both are same instance, return true.
			if (System.Object.ReferenceEquals(a, b))
			{
				return true;
			}

			// If one is null, but not both, return false.
			if (((object)a == null) || ((object)b == null))
			{
				return false;
			}

			// Return true if the fields match:
			return a.MirilixInteropHandle == b.MirilixInteropHandle;
		}
		/// <summary>
		/// Defined as the negation of ==, so the pair cannot disagree, including in the null cases
		/// handled there.
		/// </summary>
		public static bool operator !=(AcadRevolvedSurface a,AcadRevolvedSurface b)
		{
			return !(a == b);
		}


/// <summary>
/// The handle goes to the base constructor and is also kept in m_oThis, which every forwarding
/// member here uses. There is no null check. A null handle is accepted, and the first forwarding
/// member then throws NullReferenceException at m_oThis.GetType().
/// </summary>
public AcadRevolvedSurface(object acadObjectHandle) : base(acadObjectHandle)
{
	m_oThis = acadObjectHandle;
}	
		
#region IAcadRevolvedSurface Members

		/// <summary>
		/// Every property and method below follows one pattern: take the runtime type of m_oThis,
		/// call InvokeMember with the member name as a string, then cast or wrap the result.
		/// Nothing is cached, so each read is a fresh call on the wrapped object. Renaming a C#
		/// member does not change the string that is looked up.
		/// </summary>
		public virtual System.String Handle
		{

		get
			{
				System.Type classType = m_oThis.GetType();
object retVal = classType.InvokeMember("Handle", 
System.Reflection.BindingFlags.GetProperty,
null,
m_oThis,
null);
				// This is a direct reference cast. A null result yields a null string, and a
				// result of any other type throws InvalidCastException here.
				return (System.String)retVal;
			}
		}

		public virtual System.String ObjectName
		{

		get
			{
				System.Type classType = m_oThis.GetType();
object retVal = classType.InvokeMember("ObjectName", 
System.Reflection.BindingFlags.GetProperty,
null,
m_oThis,
null);
				return (System.String)retVal;
			}
		}

		public virtual System.Int64 ObjectID
		{

		get
			{
				System.Type classType = m_oThis.GetType();
object retVal = classType.InvokeMember("ObjectID", 
System.Reflection.BindingFlags.GetProperty,
null,
m_oThis,
null);
				// Unboxing needs the exact boxed type. A boxed Int64 converts, but a boxed Int32
				// such as 5 throws InvalidCastException instead of widening to 5L. A null result
				// throws NullReferenceException.
				return (System.Int64)retVal;
			}
		}

		public virtual System.Object Application
		{

		get
			{
				System.Type classType = m_oThis.GetType();
object retVal = classType.InvokeMember("Application", 
System.Reflection.BindingFlags.GetProperty,
null,
m_oThis,
null);
				// The result is returned raw, not wrapped, so callers get the underlying object
				// exactly as it came back.
				return (System.Object)retVal;
			}
		}

		public virtual AcadDatabase Database
		{

		get
			{
				System.Type classType = m_oThis.GetType();
object retVal = classType.InvokeMember("Database", 
System.Reflection.BindingFlags.GetProperty,
null,
m_oThis,
null);
				// A new AcadDatabase is built on every read, so two reads give two different
				// wrappers. They compare equal under == only when both reads returned the same
				// underlying reference.
				return new AcadDatabase(retVal);
			}
		}

		public virtual System.Boolean HasExtensionDictionary
		{

		get
			{
				System.Type classType = m_oThis.GetType();
object retVal = classType.InvokeMember("HasExtensionDictionary", 
System.Reflection.BindingFlags.GetProperty,
null,
m_oThis,
null);
				// As with the Int64 getters, the boxed result must be a Boolean, and a null result
				// throws NullReferenceException.
				return (System.Boolean)retVal;
			}
		}

		public virtual System.Int64 OwnerID
		{

		get
			{
				System.Type classType = m_oThis.GetType();
object retVal = classType.InvokeMember("OwnerID", 
System.Reflection.BindingFlags.GetProperty,
null,
m_oThis,
null);
				return (System.Int64)retVal;
			}
		}

		public virtual System.Object Document
		{

		get
			{
				System.Type classType = m_oThis.GetType();
object retVal = classType.InvokeMember("Document", 
System.Reflection.BindingFlags.GetProperty,
null,
m_oThis,
null);
				return (System.Object)retVal;
			}
		}

		public virtual AcadAcCmColor TrueColor
		{

		get
			{
				System.Type classType = m_oThis.GetType();
object retVal = classType.InvokeMember("TrueColor", 
System.Reflection.BindingFlags.GetProperty,
null,
m_oThis,
null);
				return new AcadAcCmColor(retVal);
			}

		set
			{
				System.Type classType = m_oThis.GetType();
// The setter passes the wrapper's handle, not the wrapper itself, so the wrapped object receives a
// value of its own kind. A null value throws NullReferenceException before any call is made.
classType.InvokeMember("TrueColor",
System.Reflection.BindingFlags.SetProperty,
null,
m_oThis,
new object[]{value.MirilixInteropHandle});
			}
		}

		public virtual System.String Layer
		{

		get
			{
				System.Type classType = m_oThis.GetType();
object retVal = classType.InvokeMember("Layer", 
System.Reflection.BindingFlags.GetProperty,
null,
m_oThis,
null);
				return (System.String)retVal;
			}

		set
			{
				System.Type classType = m_oThis.GetType();
// Setters pass the value as the single element of the argument array. The string is forwarded as
// is, including null.
classType.InvokeMember("Layer",
System.Reflection.BindingFlags.SetProperty,
null,
m_oThis,
new object[]{value});
			}
		}

		public virtual System.String Linetype
		{

		get
			{
				System.Type classType = m_oThis.GetType();
object retVal = classType.InvokeMember("Linetype", 
System.Reflection.BindingFlags.GetProperty,
null,
m_oThis,
null);
				return (System.String)retVal;
			}

		set
			{
				System.Type classType = m_oThis.GetType();
classType.InvokeMember("Linetype",
System.Reflection.BindingFlags.SetProperty,
null,
m_oThis,
new object[]{value});
			}
		}

		public virtual System.Double LinetypeScale
		{

		get
			{
				System.Type classType = m_oThis.GetType();
object retVal = classType.InvokeMember("LinetypeScale", 
System.Reflection.BindingFlags.GetProperty,
null,
m_oThis,
null);
				// Requires a boxed Double. A boxed Single or a boxed integer throws
				// InvalidCastException instead of converting.
				return (System.Double)retVal;
			}

		set
			{
				System.Type classType = m_oThis.GetType();
classType.InvokeMember("LinetypeScale",
System.Reflection.BindingFlags.SetProperty,
null,
m_oThis,
new object[]{value});
			}
		}

		public virtual System.Boolean Visible
		{

		get
			{
				System.Type classType = m_oThis.GetType();
object retVal = classType.InvokeMember("Visible", 
System.Reflection.BindingFlags.GetProperty,
null,
m_oThis,
null);
				return (System.Boolean)retVal;
			}

		set
			{
				System.Type classType = m_oThis.GetType();
classType.InvokeMember("Visible",
System.Reflection.BindingFlags.SetProperty,
null,
m_oThis,
new object[]{value});
			}
		}

		public virtual System.String PlotStyleName
		{

		get
			{
				System.Type classType = m_oThis.GetType();
object retVal = classType.InvokeMember("PlotStyleName", 
System.Reflection.BindingFlags.GetProperty,
null,
m_oThis,
null);
				return (System.String)retVal;
			}

		set
			{
				System.Type classType = m_oThis.GetType();
classType.InvokeMember("PlotStyleName",
System.Reflection.BindingFlags.SetProperty,
null,
m_oThis,
new object[]{value});
			}
		}

		public virtual ACAD_LWEIGHT Lineweight
		{

		get
			{
				System.Type classType = m_oThis.GetType();
object retVal = classType.InvokeMember("Lineweight", 
System.Reflection.BindingFlags.GetProperty,
null,
m_oThis,
null);
				// The boxed result is unboxed to ACAD_LWEIGHT. This succeeds when the value was
				// boxed either as that enum or as its underlying integer type.
				return (ACAD_LWEIGHT)retVal;
			}

		set
			{
				System.Type classType = m_oThis.GetType();
// The enum value is boxed as ACAD_LWEIGHT itself, not converted to an integer, before the call.
classType.InvokeMember("Lineweight",
System.Reflection.BindingFlags.SetProperty,
null,
m_oThis,
new object[]{value});
			}
		}

		public virtual System.String EntityTransparency
		{

		get
			{
				System.Type classType = m_oThis.GetType();
object retVal = classType.InvokeMember("EntityTransparency", 
System.Reflection.BindingFlags.GetProperty,
null,
m_oThis,
null);
				return (System.String)retVal;
			}

		set
			{
				System.Type classType = m_oThis.GetType();
classType.InvokeMember("EntityTransparency",
System.Reflection.BindingFlags.SetProperty,
null,
m_oThis,
new object[]{value});
			}
		}

		public virtual AcadHyperlinks Hyperlinks
		{

		get
			{
				System.Type classType = m_oThis.GetType();
object retVal = classType.InvokeMember("Hyperlinks", 
System.Reflection.BindingFlags.GetProperty,
null,
m_oThis,
null);
				// Wrapped fresh on each read, the same way as Database and TrueColor.
				return new AcadHyperlinks(retVal);
			}
		}

		public virtual System.String Material
		{

		get
			{
				System.Type classType = m_oThis.GetType();
object retVal = classType.InvokeMember("Material", 
System.Reflection.BindingFlags.GetProperty,
null,
m_oThis,
null);
				return (System.String)retVal;
			}

		set
			{
				System.Type classType = m_oThis.GetType();
classType.InvokeMember("Material",
System.Reflection.BindingFlags.SetProperty,
null,
m_oThis,
new object[]{value});
			}
		}

		public virtual System.String EntityName
		{

		get
			{
				System.Type classType = m_oThis.GetType();
object retVal = classType.InvokeMember("EntityName", 
System.Reflection.BindingFlags.GetProperty,
null,
m_oThis,
null);
				return (System.String)retVal;
			}
		}

		public virtual System.Int32 EntityType
		{

		get
			{
				System.Type classType = m_oThis.GetType();
object retVal = classType.InvokeMember("EntityType", 
System.Reflection.BindingFlags.GetProperty,
null,
m_oThis,
null);
				return (System.Int32)retVal;
			}
		}

		public virtual ACAD_COLOR color
		{

		get
			{
				System.Type classType = m_oThis.GetType();
// The string "color" is the name looked up at run time, and it is kept separate from the C#
// property name even though the two match here.
object retVal = classType.InvokeMember("color", 
System.Reflection.BindingFlags.GetProperty,
null,
m_oThis,
null);
				return (ACAD_COLOR)retVal;
			}

		set
			{
				System.Type classType = m_oThis.GetType();
classType.InvokeMember("color",
System.Reflection.BindingFlags.SetProperty,
null,
m_oThis,
new object[]{value});
			}
		}

		public virtual System.String SurfaceType
		{

		get
			{
				System.Type classType = m_oThis.GetType();
object retVal = classType.InvokeMember("SurfaceType", 
System.Reflection.BindingFlags.GetProperty,
null,
m_oThis,
null);
				return (System.String)retVal;
			}
		}

		public virtual System.Int32 UIsolineDensity
		{

		get
			{
				System.Type classType = m_oThis.GetType();
object retVal = classType.InvokeMember("UIsolineDensity", 
System.Reflection.BindingFlags.GetProperty,
null,
m_oThis,
null);
				return (System.Int32)retVal;
			}

		set
			{
				System.Type classType = m_oThis.GetType();
classType.InvokeMember("UIsolineDensity",
System.Reflection.BindingFlags.SetProperty,
null,
m_oThis,
new object[]{value});
			}
		}

		public virtual System.Int32 VIsolineDensity
		{

		get
			{
				System.Type classType = m_oThis.GetType();
object retVal = classType.InvokeMember("VIsolineDensity", 
System.Reflection.BindingFlags.GetProperty,
null,
m_oThis,
null);
				return (System.Int32)retVal;
			}

		set
			{
				System.Type classType = m_oThis.GetType();
classType.InvokeMember("VIsolineDensity",
System.Reflection.BindingFlags.SetProperty,
null,
m_oThis,
new object[]{value});
			}
		}

		public virtual AcWireframeType WireframeType
		{

		get
			{
				System.Type classType = m_oThis.GetType();
object retVal = classType.InvokeMember("WireframeType", 
System.Reflection.BindingFlags.GetProperty,
null,
m_oThis,
null);
				return (AcWireframeType)retVal;
			}

		set
			{
				System.Type classType = m_oThis.GetType();
classType.InvokeMember("WireframeType",
System.Reflection.BindingFlags.SetProperty,
null,
m_oThis,
new object[]{value});
			}
		}

		public virtual System.Int32 MaintainAssociativity
		{

		get
			{
				System.Type classType = m_oThis.GetType();
object retVal = classType.InvokeMember("MaintainAssociativity", 
System.Reflection.BindingFlags.GetProperty,
null,
m_oThis,
null);
				return (System.Int32)retVal;
			}

		set
			{
				System.Type classType = m_oThis.GetType();
classType.InvokeMember("MaintainAssociativity",
System.Reflection.BindingFlags.SetProperty,
null,
m_oThis,
new object[]{value});
			}
		}

		public virtual System.Boolean ShowAssociativity
		{

		get
			{
				System.Type classType = m_oThis.GetType();
object retVal = classType.InvokeMember("ShowAssociativity", 
System.Reflection.BindingFlags.GetProperty,
null,
m_oThis,
null);
				return (System.Boolean)retVal;
			}

		set
			{
				System.Type classType = m_oThis.GetType();
classType.InvokeMember("ShowAssociativity",
System.Reflection.BindingFlags.SetProperty,
null,
m_oThis,
new object[]{value});
			}
		}

		/// <summary>
		/// The value passes through untyped in both directions. The getter returns whatever object
		/// came back, the setter forwards any object, and this class does no checking of its shape.
		/// </summary>
		public virtual System.Object EdgeExtensionDistances
		{

		get
			{
				System.Type classType = m_oThis.GetType();
object retVal = classType.InvokeMember("EdgeExtensionDistances", 
System.Reflection.BindingFlags.GetProperty,
null,
m_oThis,
null);
				return (System.Object)retVal;
			}

		set
			{
				System.Type classType = m_oThis.GetType();
classType.InvokeMember("EdgeExtensionDistances",
System.Reflection.BindingFlags.SetProperty,
null,
m_oThis,
new object[]{value});
			}
		}

		public virtual System.Object SurfTrimAssociativity
		{

		get
			{
				System.Type classType = m_oThis.GetType();
object retVal = classType.InvokeMember("SurfTrimAssociativity", 
System.Reflection.BindingFlags.GetProperty,
null,
m_oThis,
null);
				return (System.Object)retVal;
			}

		set
			{
				System.Type classType = m_oThis.GetType();
classType.InvokeMember("SurfTrimAssociativity",
System.Reflection.BindingFlags.SetProperty,
null,
m_oThis,
new object[]{value});
			}
		}

		public virtual System.Double RevolutionAngle
		{

		get
			{
				System.Type classType = m_oThis.GetType();
object retVal = classType.InvokeMember("RevolutionAngle", 
System.Reflection.BindingFlags.GetProperty,
null,
m_oThis,
null);
				// The Double passes through both ways without conversion. No unit change or range
				// check happens here, so a value such as 7.0 is forwarded as 7.0.
				return (System.Double)retVal;
			}

		set
			{
				System.Type classType = m_oThis.GetType();
classType.InvokeMember("RevolutionAngle",
System.Reflection.BindingFlags.SetProperty,
null,
m_oThis,
new object[]{value});
			}
		}

		/// <summary>
		/// This property is read-write as a raw object. AxisDirection below has only a getter, so
		/// the direction cannot be set through this class.
		/// </summary>
		public virtual System.Object AxisPosition
		{

		get
			{
				System.Type classType = m_oThis.GetType();
object retVal = classType.InvokeMember("AxisPosition", 
System.Reflection.BindingFlags.GetProperty,
null,
m_oThis,
null);
				return (System.Object)retVal;
			}

		set
			{
				System.Type classType = m_oThis.GetType();
classType.InvokeMember("AxisPosition",
System.Reflection.BindingFlags.SetProperty,
null,
m_oThis,
new object[]{value});
			}
		}

		public virtual System.Object AxisDirection
		{

		get
			{
				System.Type classType = m_oThis.GetType();
object retVal = classType.InvokeMember("AxisDirection", 
System.Reflection.BindingFlags.GetProperty,
null,
m_oThis,
null);
				return (System.Object)retVal;
			}
		}

		/// <summary>
		/// Returns the same reference held in m_oThis. The == operator and Equals use this
		/// reference to compare wrappers.
		/// </summary>
		public virtual System.Object MirilixInteropHandle
		{
			get
			{
				return m_oThis;
			}
			// No null or type check is made. A null value makes each later forwarding call throw
			// NullReferenceException at m_oThis.GetType(). The value passed to the base
			// constructor is not updated here.
			set
			{
				m_oThis = value;
			}
		}


		/// <summary>
		/// Gets its two results through by-reference arguments. The late-bound call writes into
		/// paramsArray, and the out parameters are copied from that array afterward.
		/// </summary>
		public virtual void GetXData(System.String AppName, out System.Object XDataType, out System.Object XDataValue)
		{
			// The out parameters must be assigned before they can be placed in paramsArray, so
			// both start as null. These nulls are what the call receives in those slots.
			XDataType = null;
			XDataValue = null;

			System.Type classType = m_oThis.GetType();
object[] paramsArray =
{
AppName,
XDataType, 
XDataValue
};
// One modifier covers all three arguments. Positions 1 and 2 are flagged by-reference, and
// position 0, AppName, is passed by value. The modifier array holds a single entry because there
// is one argument list.
System.Reflection.ParameterModifier pm=new System.Reflection.ParameterModifier(3);
pm[1]=true;
pm[2]=true;
System.Reflection.ParameterModifier[] pmarray=new System.Reflection.ParameterModifier[1];
pmarray[0]=pm;
// The longer InvokeMember overload is needed to pass the modifiers. The null binder selects the
// default binder, and the current culture is used for any argument coercion.
classType.InvokeMember("GetXData",
System.Reflection.BindingFlags.InvokeMethod,
null,
m_oThis,
paramsArray,
pmarray,
System.Globalization.CultureInfo.CurrentCulture,
null);
// Reads back the same indexes that were flagged above. If the call leaves a slot untouched, the
// caller gets the null placed there at the start.
XDataType= paramsArray[1];
XDataValue= paramsArray[2];
		}

		/// <summary>
		/// Unlike GetXData, both arguments go by value with no modifiers, so nothing is written
		/// back to the caller.
		/// </summary>
		public virtual void SetXData(System.Object XDataType, System.Object XDataValue)
		{
			System.Type classType = m_oThis.GetType();
object[] paramsArray =
{
XDataType, 
XDataValue
};
classType.InvokeMember("SetXData",
System.Reflection.BindingFlags.InvokeMethod,
null,
m_oThis,
paramsArray);

		}

		/// <summary>
		/// Only forwards the call. The wrapper keeps its handle afterward, so later member calls
		/// still target the same object.
		/// </summary>
		public virtual void Delete()
		{
			System.Type classType = m_oThis.GetType();
object[] paramsArray =
{
};
classType.InvokeMember("Delete",
System.Reflection.BindingFlags.InvokeMethod,
null,
m_oThis,
paramsArray);

		}

		/// <summary>
		/// The result is wrapped in a new AcadDictionary even when the call returns null, because
		/// no check is made on it.
		/// </summary>
		public virtual AcadDictionary GetExtensionDictionary()
		{
			System.Type classType = m_oThis.GetType();
object[] paramsArray =
{
};
object retval=classType.InvokeMember("GetExtensionDictionary",
System.Reflection.BindingFlags.InvokeMethod,
null,
m_oThis,
paramsArray);

			return new AcadDictionary(retval);
		}

		/// <summary>
		/// Same shape as Delete: no arguments, no result, and no change to m_oThis.
		/// </summary>
		public virtual void Erase()
		{
			System.Type classType = m_oThis.GetType();
object[] paramsArray =
{
};
classType.InvokeMember("Erase",
System.Reflection.BindingFlags.InvokeMethod,
null,
m_oThis,
paramsArray);

		}

		/// <summary>
		/// Arguments are boxed in declaration order, which has to match the wrapped method's
		/// parameters because late binding matches them by position. The result comes back raw, not
		/// as an AcadRevolvedSurface.
		/// </summary>
		public virtual System.Object ArrayPolar(System.Int32 NumberOfObjects, System.Double AngleToFill, System.Object CenterPoint)
		{
			System.Type classType = m_oThis.GetType();
object[] paramsArray =
{
NumberOfObjects, 
AngleToFill, 
CenterPoint
};
object retval=classType.InvokeMember("ArrayPolar",
System.Reflection.BindingFlags.InvokeMethod,
null,
m_oThis,
paramsArray);

			return retval;
		}

		/// <summary>
		/// The three counts are boxed as Int32 and the three distances as Double. Reordering these
		/// entries would send counts where distances are expected, since the call matches arguments
		/// by position.
		/// </summary>
		public virtual System.Object ArrayRectangular(System.Int32 NumberOfRows, System.Int32 NumberOfColumns, System.Int32 NumberOfLevels, System.Double DistBetweenRows, System.Double DistBetweenCols, System.Double DistBetweenLevels)
		{
			System.Type classType = m_oThis.GetType();
object[] paramsArray =
{
NumberOfRows, 
NumberOfColumns, 
NumberOfLevels, 
DistBetweenRows, 
DistBetweenCols, 
DistBetweenLevels
};
object retval=classType.InvokeMember("ArrayRectangular",
System.Reflection.BindingFlags.InvokeMethod,
null,
m_oThis,
paramsArray);

			return retval;
		}

		public virtual void Highlight(System.Boolean HighlightFlag)
		{
			System.Type classType = m_oThis.GetType();
object[] paramsArray =
{
HighlightFlag
};
classType.InvokeMember("Highlight",
System.Reflection.BindingFlags.InvokeMethod,
null,
m_oThis,
paramsArray);

		}

		/// <summary>
		/// Returns the raw result. To use it through this class's members, wrap it with the
		/// constructor or convert it through ObjectWrapper.
		/// </summary>
		public virtual System.Object Copy()
		{
			System.Type classType = m_oThis.GetType();
object[] paramsArray =
{
};
object retval=classType.InvokeMember("Copy",
System.Reflection.BindingFlags.InvokeMethod,
null,
m_oThis,
paramsArray);

			return retval;
		}

		public virtual void Move(System.Object FromPoint, System.Object ToPoint)
		{
			System.Type classType = m_oThis.GetType();
object[] paramsArray =
{
FromPoint, 
ToPoint
};
classType.InvokeMember("Move",
System.Reflection.BindingFlags.InvokeMethod,
null,
m_oThis,
paramsArray);

		}

		public virtual void Rotate(System.Object BasePoint, System.Double RotationAngle)
		{
			System.Type classType = m_oThis.GetType();
object[] paramsArray =
{
BasePoint, 
RotationAngle
};
classType.InvokeMember("Rotate",
System.Reflection.BindingFlags.InvokeMethod,
null,
m_oThis,
paramsArray);

		}

		public virtual void Rotate3D(System.Object Point1, System.Object Point2, System.Double RotationAngle)
		{
			System.Type classType = m_oThis.GetType();
object[] paramsArray =
{
Point1, 
Point2, 
RotationAngle
};
classType.InvokeMember("Rotate3D",
System.Reflection.BindingFlags.InvokeMethod,
null,
m_oThis,
paramsArray);

		}

		public virtual System.Object Mirror(System.Object Point1, System.Object Point2)
		{
			System.Type classType = m_oThis.GetType();
object[] paramsArray =
{
Point1, 
Point2
};
object retval=classType.InvokeMember("Mirror",
System.Reflection.BindingFlags.InvokeMethod,
null,
m_oThis,
paramsArray);

			return retval;
		}

		public virtual System.Object Mirror3D(System.Object Point1, System.Object Point2, System.Object point3)
		{
			System.Type classType = m_oThis.GetType();
object[] paramsArray =
{
Point1, 
Point2, 
point3
};
object retval=classType.InvokeMember("Mirror3D",
System.Reflection.BindingFlags.InvokeMethod,
null,
m_oThis,
paramsArray);

			return retval;
		}

		public virtual void ScaleEntity(System.Object BasePoint, System.Double ScaleFactor)
		{
			System.Type classType = m_oThis.GetType();
object[] paramsArray =
{
BasePoint, 
ScaleFactor
};
classType.InvokeMember("ScaleEntity",
System.Reflection.BindingFlags.InvokeMethod,
null,
m_oThis,
paramsArray);

		}

		/// <summary>
		/// The matrix is passed as an untyped object, and this class does not check its dimensions.
		/// </summary>
		public virtual void TransformBy(System.Object TransformationMatrix)
		{
			System.Type classType = m_oThis.GetType();
object[] paramsArray =
{
TransformationMatrix
};
classType.InvokeMember("TransformBy",
System.Reflection.BindingFlags.InvokeMethod,
null,
m_oThis,
paramsArray);

		}

		public virtual void Update()
		{
			System.Type classType = m_oThis.GetType();
object[] paramsArray =
{
};
classType.InvokeMember("Update",
System.Reflection.BindingFlags.InvokeMethod,
null,
m_oThis,
paramsArray);

		}

		/// <summary>
		/// Follows the same by-reference pattern as GetXData, but both arguments are outputs, so
		/// indexes 0 and 1 are flagged and then copied back.
		/// </summary>
		public virtual void GetBoundingBox(out System.Object MinPoint, out System.Object MaxPoint)
		{
			MinPoint = null;
			MaxPoint = null;

			System.Type classType = m_oThis.GetType();
object[] paramsArray =
{
MinPoint, 
MaxPoint
};
System.Reflection.ParameterModifier pm=new System.Reflection.ParameterModifier(2);
pm[0]=true;
pm[1]=true;
System.Reflection.ParameterModifier[] pmarray=new System.Reflection.ParameterModifier[1];
pmarray[0]=pm;
classType.InvokeMember("GetBoundingBox",
System.Reflection.BindingFlags.InvokeMethod,
null,
m_oThis,
paramsArray,
pmarray,
System.Globalization.CultureInfo.CurrentCulture,
null);
MinPoint= paramsArray[0];
MaxPoint= paramsArray[1];
		}

		/// <summary>
		/// The option is boxed as the AcExtendOption enum, and the intersection result is returned
		/// raw.
		/// </summary>
		public virtual System.Object IntersectWith(System.Object IntersectObject, AcExtendOption option)
		{
			System.Type classType = m_oThis.GetType();
object[] paramsArray =
{
IntersectObject, 
option
};
object retval=classType.InvokeMember("IntersectWith",
System.Reflection.BindingFlags.InvokeMethod,
null,
m_oThis,
paramsArray);

			return retval;
		}

		/// <summary>
		/// Declared virtual without override, so it hides the inherited ToString instead of
		/// overriding it. Code that holds this instance through a base or object reference does not
		/// reach this method.
		/// </summary>
		public virtual System.String ToString()
		{
			System.Type classType = m_oThis.GetType();
object[] paramsArray =
{
};
object retval=classType.InvokeMember("ToString",
System.Reflection.BindingFlags.InvokeMethod,
null,
m_oThis,
paramsArray);

			return (System.String)retval;
		}

		/// <summary>
		/// Forwarded by name to the wrapped object like any other member, and the returned value is
		/// not interpreted here.
		/// </summary>
		public virtual System.Object GetLifetimeService()
		{
			System.Type classType = m_oThis.GetType();
object[] paramsArray =
{
};
object retval=classType.InvokeMember("GetLifetimeService",
System.Reflection.BindingFlags.InvokeMethod,
null,
m_oThis,
paramsArray);

			return retval;
		}

		public virtual System.Object InitializeLifetimeService()
		{
			System.Type classType = m_oThis.GetType();
object[] paramsArray =
{
};
object retval=classType.InvokeMember("InitializeLifetimeService",
System.Reflection.BindingFlags.InvokeMethod,
null,
m_oThis,
paramsArray);

			return retval;
		}

		/// <summary>
		/// The type argument is passed as is and the result is cast to ObjRef. A result of any
		/// other type throws InvalidCastException.
		/// </summary>
		public virtual System.Runtime.Remoting.ObjRef CreateObjRef(System.Type requestedType)
		{
			System.Type classType = m_oThis.GetType();
object[] paramsArray =
{
requestedType
};
object retval=classType.InvokeMember("CreateObjRef",
System.Reflection.BindingFlags.InvokeMethod,
null,
m_oThis,
paramsArray);

			return (System.Runtime.Remoting.ObjRef)retval;
		}

		/// <summary>
		/// Another AcadRevolvedSurface passed as obj is replaced by the handle it holds before it
		/// goes to the wrapped object's Equals.
		/// </summary>
		public virtual System.Boolean Equals(System.Object obj)
		{
			// The result comes from the wrapped object's own Equals, so it can differ from ==,
			// which compares handle references only. A null result throws NullReferenceException
			// at the Boolean unboxing.
			System.Type classType = m_oThis.GetType();
object[] paramsArray =
{
obj is AcadRevolvedSurface ? ((AcadRevolvedSurface)obj).MirilixInteropHandle : obj
};
object retval=classType.InvokeMember("Equals",
System.Reflection.BindingFlags.InvokeMethod,
null,
m_oThis,
paramsArray);

			return (System.Boolean)retval;
		}

		/// <summary>
		/// The hash comes from the wrapped object. This method and Equals hide the inherited ones
		/// instead of overriding them, so hash-based collections keyed by the wrapper use the
		/// inherited versions.
		/// </summary>
		public virtual System.Int32 GetHashCode()
		{
			System.Type classType = m_oThis.GetType();
object[] paramsArray =
{
};
object retval=classType.InvokeMember("GetHashCode",
System.Reflection.BindingFlags.InvokeMethod,
null,
m_oThis,
paramsArray);

			return (System.Int32)retval;
		}

		/// <summary>
		/// The m_oThis.GetType() call on the next line is the inherited, non-virtual object.GetType
		/// on the handle, not this method. The value returned is whatever the wrapped object's own
		/// GetType yields through the late-bound call.
		/// </summary>
		public virtual System.Type GetType()
		{
			System.Type classType = m_oThis.GetType();
object[] paramsArray =
{
};
object retval=classType.InvokeMember("GetType",
System.Reflection.BindingFlags.InvokeMethod,
null,
m_oThis,
paramsArray);

			return (System.Type)retval;
		}


#endregion

#region IAcadObjectEvents_Event Members

#endregion
	}
}
