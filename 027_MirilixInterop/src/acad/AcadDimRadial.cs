/*
 * Exposes a radial dimension object, held as an untyped handle, through typed C# members, and
 * forwards its property reads, property writes and method calls to that handle by name through
 * Type.InvokeMember. Results come back as object and are unboxed to primitives or enums, cast to
 * String, wrapped in new AcadDatabase, AcadAcCmColor, AcadHyperlinks or AcadDictionary instances,
 * or returned untouched when typed object. Out parameters work by marking argument slots as
 * by-reference and reading the argument array back after the call. All forwarding members share
 * the field m_oThis, which the constructor or MirilixInteropHandle sets. The Modified event goes
 * through a provider built lazily from that field, and the == operator compares the handles two
 * wrappers hold.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Reflection;


namespace Mirilix.Interop.acad
{
	/// <summary>
	/// The Guid attribute fixes the class identifier COM sees for this type. ComSourceInterfaces
	/// declares IAcadObjectEvents as the event interface this class sources to COM clients, and the
	/// Modified event below is the member that matches it. Changing either attribute changes what
	/// COM clients see.
	/// </summary>
	[System.Runtime.InteropServices.Guid("5FA953A5-CCEA-462B-9E47-1316DB19D57C"), System.Runtime.InteropServices.ComSourceInterfaces(typeof(Mirilix.Interop.acad.IAcadObjectEvents))]
	public class AcadDimRadial : InteropMirilixBase, IAcadDimRadial, IAcadDimension, IAcadEntity, IAcadObject, Mirilix.Interop.acad.IAcadObjectEvents_Event
	{
		/// <summary>
		/// The live drawing object that every member dispatches to. The constructor and the
		/// MirilixInteropHandle setter assign it, and it is never null-checked, so a null handle
		/// makes every member throw on its first GetType call.
		/// </summary>
		private object m_oThis;
		/// <summary>
		/// Stays null until EventProvider is first read, and is kept for the life of the wrapper
		/// after that. It is built from m_oThis as that field stood at that first read.
		/// </summary>
		private IAcadObjectEvents_EventProvider m_oEventProvider;
		/// <summary>
		/// Any read builds the provider if none exists, including the read made when a Modified
		/// handler is removed. Once built, the provider keeps the handle it was given, so a later
		/// assignment to MirilixInteropHandle does not move existing subscriptions to the new
		/// object.
		/// </summary>
		public Mirilix.Interop.acad.IAcadObjectEvents_EventProvider EventProvider
		{
			get
			{
				// The null test means creation happens once per wrapper. Later reads return the
				// same instance, so every handler added through Modified lands on one provider.
				if (m_oEventProvider == null)
				{
					m_oEventProvider = new IAcadObjectEvents_EventProvider(m_oThis);
				}

				return m_oEventProvider;
			}
		}

		/// <summary>
		/// This class stores no handlers of its own. Subscriptions are delegated to the provider,
		/// and the first += is the call that creates it.
		/// </summary>
		public event IAcadObjectEvents_ModifiedEventHandler Modified
		{
			add
			{
				EventProvider.Modified += value;
			}

			remove
			{
				// Removal reaches the same provider that received the add, because the cached
				// field returns one instance. A handler added on one wrapper therefore cannot be
				// removed through a different wrapper over the same handle.
				EventProvider.Modified -= value;
			}
		}

		/// <summary>
		/// Builds a fresh wrapper around obj.Value without checking what kind of object it is. A
		/// mismatched object shows up only when a member name it lacks is invoked.
		/// </summary>
		public static explicit operator AcadDimRadial (ObjectWrapper obj)
		{
			return new AcadDimRadial(obj.Value);
		}

		/// <summary>
		/// Two distinct wrapper instances are equal when they hold the same handle. For example,
		/// new AcadDimRadial(h) == new AcadDimRadial(h) is true for a single object h.
		/// </summary>
		public static bool operator == (AcadDimRadial a,AcadDimRadial b)
		{
			// Returns true when both sides are null or both are the same instance, before any
			// handle is read.
			if (object.ReferenceEquals(a, b))
				return true;
			// The casts to object make these plain reference checks instead of recursive calls
			// into this operator. If exactly one side is null the result is false, so a null never
			// equals a live wrapper.
			if (!((object)a != null && (object)b != null))
				return false;
			// Both handles are typed Object, so == here compares them by reference. A subclass
			// overriding MirilixInteropHandle changes what equality means.
			return a.MirilixInteropHandle == b.MirilixInteropHandle; 
		}
		public static bool operator != (AcadDimRadial a,AcadDimRadial b)
		{
			// Defined as the negation of ==, so the two operators cannot give conflicting answers.
			return !(a == b);
		}
		/// <summary>
		/// The handle goes both to the base constructor and into m_oThis. Every forwarding member
		/// in this class reads m_oThis, not anything the base constructor may keep.
		/// </summary>
		public AcadDimRadial(object acadObjectHandle):base(acadObjectHandle)
		{
			m_oThis = acadObjectHandle;
		}
		/// <summary>
		/// The members below all follow one pattern: take the runtime type of m_oThis, call
		/// InvokeMember with the member name as a string, then cast or wrap what comes back. A
		/// misspelled name still compiles and fails only at run time.
		/// </summary>
		public virtual String	Handle
		{
			get
			{
				Type type = m_oThis.GetType();
				Object value = type.InvokeMember("Handle", BindingFlags.GetProperty, null, m_oThis, null);
				// A String cast passes null through when the object returns null. Any other
				// non-string result throws InvalidCastException.
				return (String)value;
			}
		}
		public virtual String	ObjectName
		{
			get
			{
				Type type = m_oThis.GetType();
				Object value = type.InvokeMember("ObjectName", BindingFlags.GetProperty, null, m_oThis, null);
				return (String)value;
			}
		}
		public virtual Int64	ObjectID
		{
			get
			{
				Type type = m_oThis.GetType();
				Object value = type.InvokeMember("ObjectID", BindingFlags.GetProperty, null, m_oThis, null);
				// Unboxing needs the boxed value to be exactly Int64. A boxed Int32 is not
				// widened, so this cast throws InvalidCastException, and a null result throws
				// NullReferenceException.
				return (Int64)value;
			}
		}
		public virtual Object	Application
		{
			get
			{
				Type type = m_oThis.GetType();
				Object value = type.InvokeMember("Application", BindingFlags.GetProperty, null, m_oThis, null);
				// Returned without wrapping, so the caller gets the raw object and must do its own
				// late binding or wrap it.
				return value;
			}
		}
		public virtual AcadDatabase	Database
		{
			get
			{
				Type type = m_oThis.GetType();
				Object value = type.InvokeMember("Database", BindingFlags.GetProperty, null, m_oThis, null);
				// Each read builds a new AcadDatabase around the returned object. Nothing is
				// cached, so two reads give two separate wrapper instances.
				return new AcadDatabase(value);
			}
		}
		public virtual Boolean	HasExtensionDictionary
		{
			get
			{
				Type type = m_oThis.GetType();
				Object value = type.InvokeMember("HasExtensionDictionary", BindingFlags.GetProperty, null, m_oThis, null);
				return (Boolean)value;
			}
		}
		public virtual Int64	OwnerID
		{
			get
			{
				Type type = m_oThis.GetType();
				Object value = type.InvokeMember("OwnerID", BindingFlags.GetProperty, null, m_oThis, null);
				return (Int64)value;
			}
		}
		public virtual Object	Document
		{
			get
			{
				Type type = m_oThis.GetType();
				Object value = type.InvokeMember("Document", BindingFlags.GetProperty, null, m_oThis, null);
				return value;
			}
		}
		public virtual AcadAcCmColor	TrueColor
		{
			get
			{
				Type type = m_oThis.GetType();
				Object value = type.InvokeMember("TrueColor", BindingFlags.GetProperty, null, m_oThis, null);
				// The color is wrapped per read in the same way as Database, so each access yields
				// a new AcadAcCmColor.
				return new AcadAcCmColor(value);
			}
			set
			{
				Type type = m_oThis.GetType();
				// The setter unwraps the incoming wrapper to its MirilixInteropHandle, so the
				// object receives its own kind of value rather than the C# wrapper. A null value
				// throws NullReferenceException here, before any call is made.
				type.InvokeMember("TrueColor", BindingFlags.SetProperty, null, m_oThis, new Object[]{value.MirilixInteropHandle});
			}
		}
		public virtual String	Layer
		{
			get
			{
				Type type = m_oThis.GetType();
				Object value = type.InvokeMember("Layer", BindingFlags.GetProperty, null, m_oThis, null);
				return (String)value;
			}
			set
			{
				Type type = m_oThis.GetType();
				// The value travels as the only element of the argument array, and SetProperty
				// assigns it. If the object rejects the value, the failure surfaces as an
				// exception thrown out of InvokeMember.
				type.InvokeMember("Layer", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual String	Linetype
		{
			get
			{
				Type type = m_oThis.GetType();
				Object value = type.InvokeMember("Linetype", BindingFlags.GetProperty, null, m_oThis, null);
				return (String)value;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("Linetype", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual Double	LinetypeScale
		{
			get
			{
				Type type = m_oThis.GetType();
				Object value = type.InvokeMember("LinetypeScale", BindingFlags.GetProperty, null, m_oThis, null);
				return (Double)value;
			}
			set
			{
				Type type = m_oThis.GetType();
				// Doubles are boxed into the argument array. For example, setting LinetypeScale to
				// 2.5 sends a boxed Double 2.5.
				type.InvokeMember("LinetypeScale", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual Boolean	Visible
		{
			get
			{
				Type type = m_oThis.GetType();
				Object value = type.InvokeMember("Visible", BindingFlags.GetProperty, null, m_oThis, null);
				// Boolean unboxing requires a boxed bool. COM interop marshals a VARIANT_BOOL
				// result to System.Boolean, which this cast accepts.
				return (Boolean)value;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("Visible", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual String	PlotStyleName
		{
			get
			{
				Type type = m_oThis.GetType();
				Object value = type.InvokeMember("PlotStyleName", BindingFlags.GetProperty, null, m_oThis, null);
				return (String)value;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("PlotStyleName", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual ACAD_LWEIGHT	Lineweight
		{
			get
			{
				Type type = m_oThis.GetType();
				Object value = type.InvokeMember("Lineweight", BindingFlags.GetProperty, null, m_oThis, null);
				// The enum cast unboxes, so it succeeds only when the boxed result is this enum
				// type or exactly its underlying integer type. No range check is made, so a number
				// with no named member still comes back as an enum value.
				return (ACAD_LWEIGHT)value;
			}
			set
			{
				Type type = m_oThis.GetType();
				// An enum argument is boxed as its enum type, not as a plain integer, before it
				// goes into the argument array.
				type.InvokeMember("Lineweight", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual String	EntityTransparency
		{
			get
			{
				Type type = m_oThis.GetType();
				Object value = type.InvokeMember("EntityTransparency", BindingFlags.GetProperty, null, m_oThis, null);
				return (String)value;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("EntityTransparency", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual AcadHyperlinks	Hyperlinks
		{
			get
			{
				Type type = m_oThis.GetType();
				Object value = type.InvokeMember("Hyperlinks", BindingFlags.GetProperty, null, m_oThis, null);
				// Wrapped per read like Database, so the collection wrapper is never shared
				// between reads.
				return new AcadHyperlinks(value);
			}
		}
		public virtual String	Material
		{
			get
			{
				Type type = m_oThis.GetType();
				Object value = type.InvokeMember("Material", BindingFlags.GetProperty, null, m_oThis, null);
				return (String)value;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("Material", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual String	EntityName
		{
			get
			{
				Type type = m_oThis.GetType();
				Object value = type.InvokeMember("EntityName", BindingFlags.GetProperty, null, m_oThis, null);
				return (String)value;
			}
		}
		public virtual Int32	EntityType
		{
			get
			{
				Type type = m_oThis.GetType();
				Object value = type.InvokeMember("EntityType", BindingFlags.GetProperty, null, m_oThis, null);
				// The result must be boxed Int32 exactly, or the unbox throws.
				return (Int32)value;
			}
		}
		public virtual ACAD_COLOR	color
		{
			get
			{
				Type type = m_oThis.GetType();
				// The member name is passed in lowercase exactly as written. No IgnoreCase flag is
				// given, so any matching of case is left to the target's own lookup.
				Object value = type.InvokeMember("color", BindingFlags.GetProperty, null, m_oThis, null);
				return (ACAD_COLOR)value;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("color", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual Object	Normal
		{
			get
			{
				Type type = m_oThis.GetType();
				// Normal travels untyped in both directions. The getter returns whatever the
				// object supplies, and the setter hands the caller's object over unchanged, so no
				// shape or length is checked here.
				Object value = type.InvokeMember("Normal", BindingFlags.GetProperty, null, m_oThis, null);
				return value;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("Normal", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual Double	Rotation
		{
			get
			{
				Type type = m_oThis.GetType();
				Object value = type.InvokeMember("Rotation", BindingFlags.GetProperty, null, m_oThis, null);
				return (Double)value;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("Rotation", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual Object	TextPosition
		{
			get
			{
				Type type = m_oThis.GetType();
				Object value = type.InvokeMember("TextPosition", BindingFlags.GetProperty, null, m_oThis, null);
				// TextPosition is untyped in both directions, like Normal; whatever the object
				// returns is handed to the caller as is.
				return value;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("TextPosition", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual Double	TextRotation
		{
			get
			{
				Type type = m_oThis.GetType();
				Object value = type.InvokeMember("TextRotation", BindingFlags.GetProperty, null, m_oThis, null);
				return (Double)value;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("TextRotation", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual String	TextOverride
		{
			get
			{
				Type type = m_oThis.GetType();
				Object value = type.InvokeMember("TextOverride", BindingFlags.GetProperty, null, m_oThis, null);
				// A null result passes through the String cast. Callers must therefore allow for
				// null as well as for an empty string.
				return (String)value;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("TextOverride", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual String	StyleName
		{
			get
			{
				Type type = m_oThis.GetType();
				Object value = type.InvokeMember("StyleName", BindingFlags.GetProperty, null, m_oThis, null);
				return (String)value;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("StyleName", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual ACAD_COLOR	TextColor
		{
			get
			{
				Type type = m_oThis.GetType();
				Object value = type.InvokeMember("TextColor", BindingFlags.GetProperty, null, m_oThis, null);
				return (ACAD_COLOR)value;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("TextColor", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual String	DecimalSeparator
		{
			get
			{
				Type type = m_oThis.GetType();
				Object value = type.InvokeMember("DecimalSeparator", BindingFlags.GetProperty, null, m_oThis, null);
				return (String)value;
			}
			set
			{
				Type type = m_oThis.GetType();
				// The separator is sent as a String. Any check on its length or content happens
				// only in the object, not here.
				type.InvokeMember("DecimalSeparator", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual Double	TextGap
		{
			get
			{
				Type type = m_oThis.GetType();
				Object value = type.InvokeMember("TextGap", BindingFlags.GetProperty, null, m_oThis, null);
				return (Double)value;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("TextGap", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual String	TextPrefix
		{
			get
			{
				Type type = m_oThis.GetType();
				Object value = type.InvokeMember("TextPrefix", BindingFlags.GetProperty, null, m_oThis, null);
				return (String)value;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("TextPrefix", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual String	TextSuffix
		{
			get
			{
				Type type = m_oThis.GetType();
				Object value = type.InvokeMember("TextSuffix", BindingFlags.GetProperty, null, m_oThis, null);
				return (String)value;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("TextSuffix", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual Double	ScaleFactor
		{
			get
			{
				Type type = m_oThis.GetType();
				Object value = type.InvokeMember("ScaleFactor", BindingFlags.GetProperty, null, m_oThis, null);
				return (Double)value;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("ScaleFactor", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual AcDimVerticalJustification	VerticalTextPosition
		{
			get
			{
				Type type = m_oThis.GetType();
				Object value = type.InvokeMember("VerticalTextPosition", BindingFlags.GetProperty, null, m_oThis, null);
				// This cast follows the same unbox rule as the other enum properties: the boxed
				// result must be this enum or its exact underlying type.
				return (AcDimVerticalJustification)value;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("VerticalTextPosition", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual AcDimPrecision	TolerancePrecision
		{
			get
			{
				Type type = m_oThis.GetType();
				Object value = type.InvokeMember("TolerancePrecision", BindingFlags.GetProperty, null, m_oThis, null);
				return (AcDimPrecision)value;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("TolerancePrecision", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual Double	ToleranceHeightScale
		{
			get
			{
				Type type = m_oThis.GetType();
				Object value = type.InvokeMember("ToleranceHeightScale", BindingFlags.GetProperty, null, m_oThis, null);
				return (Double)value;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("ToleranceHeightScale", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual Double	ToleranceLowerLimit
		{
			get
			{
				Type type = m_oThis.GetType();
				Object value = type.InvokeMember("ToleranceLowerLimit", BindingFlags.GetProperty, null, m_oThis, null);
				return (Double)value;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("ToleranceLowerLimit", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual AcDimTextMovement	TextMovement
		{
			get
			{
				Type type = m_oThis.GetType();
				Object value = type.InvokeMember("TextMovement", BindingFlags.GetProperty, null, m_oThis, null);
				return (AcDimTextMovement)value;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("TextMovement", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual AcDimToleranceMethod	ToleranceDisplay
		{
			get
			{
				Type type = m_oThis.GetType();
				Object value = type.InvokeMember("ToleranceDisplay", BindingFlags.GetProperty, null, m_oThis, null);
				// The display method comes back as an AcDimToleranceMethod enum. Its setter boxes
				// the enum value unchanged.
				return (AcDimToleranceMethod)value;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("ToleranceDisplay", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual AcDimToleranceJustify	ToleranceJustification
		{
			get
			{
				Type type = m_oThis.GetType();
				Object value = type.InvokeMember("ToleranceJustification", BindingFlags.GetProperty, null, m_oThis, null);
				return (AcDimToleranceJustify)value;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("ToleranceJustification", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual Double	ToleranceUpperLimit
		{
			get
			{
				Type type = m_oThis.GetType();
				Object value = type.InvokeMember("ToleranceUpperLimit", BindingFlags.GetProperty, null, m_oThis, null);
				return (Double)value;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("ToleranceUpperLimit", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual String	TextStyle
		{
			get
			{
				Type type = m_oThis.GetType();
				Object value = type.InvokeMember("TextStyle", BindingFlags.GetProperty, null, m_oThis, null);
				return (String)value;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("TextStyle", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual Double	TextHeight
		{
			get
			{
				Type type = m_oThis.GetType();
				Object value = type.InvokeMember("TextHeight", BindingFlags.GetProperty, null, m_oThis, null);
				// The getter returns the object's current value each time; no value is cached
				// locally, so changes made elsewhere are seen on the next read.
				return (Double)value;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("TextHeight", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual Boolean	SuppressLeadingZeros
		{
			get
			{
				Type type = m_oThis.GetType();
				Object value = type.InvokeMember("SuppressLeadingZeros", BindingFlags.GetProperty, null, m_oThis, null);
				return (Boolean)value;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("SuppressLeadingZeros", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual Boolean	SuppressTrailingZeros
		{
			get
			{
				Type type = m_oThis.GetType();
				Object value = type.InvokeMember("SuppressTrailingZeros", BindingFlags.GetProperty, null, m_oThis, null);
				return (Boolean)value;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("SuppressTrailingZeros", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual Boolean	ToleranceSuppressLeadingZeros
		{
			get
			{
				Type type = m_oThis.GetType();
				Object value = type.InvokeMember("ToleranceSuppressLeadingZeros", BindingFlags.GetProperty, null, m_oThis, null);
				return (Boolean)value;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("ToleranceSuppressLeadingZeros", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual Boolean	ToleranceSuppressTrailingZeros
		{
			get
			{
				Type type = m_oThis.GetType();
				Object value = type.InvokeMember("ToleranceSuppressTrailingZeros", BindingFlags.GetProperty, null, m_oThis, null);
				return (Boolean)value;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("ToleranceSuppressTrailingZeros", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual Boolean	TextFill
		{
			get
			{
				Type type = m_oThis.GetType();
				Object value = type.InvokeMember("TextFill", BindingFlags.GetProperty, null, m_oThis, null);
				return (Boolean)value;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("TextFill", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual ACAD_COLOR	TextFillColor
		{
			get
			{
				Type type = m_oThis.GetType();
				Object value = type.InvokeMember("TextFillColor", BindingFlags.GetProperty, null, m_oThis, null);
				// The fill color is a plain ACAD_COLOR enum here, unlike TrueColor, which is
				// wrapped in AcadAcCmColor.
				return (ACAD_COLOR)value;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("TextFillColor", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual Boolean	DimTxtDirection
		{
			get
			{
				Type type = m_oThis.GetType();
				Object value = type.InvokeMember("DimTxtDirection", BindingFlags.GetProperty, null, m_oThis, null);
				return (Boolean)value;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("DimTxtDirection", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		/// <summary>
		/// Only a setter exists, so reading LeaderLength through this class does not compile. The
		/// value is sent to the object and cannot be read back here.
		/// </summary>
		public virtual Double	LeaderLength
		{
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("LeaderLength", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual Boolean	AltUnits
		{
			get
			{
				Type type = m_oThis.GetType();
				Object value = type.InvokeMember("AltUnits", BindingFlags.GetProperty, null, m_oThis, null);
				return (Boolean)value;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("AltUnits", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual AcDimPrecision	AltUnitsPrecision
		{
			get
			{
				Type type = m_oThis.GetType();
				Object value = type.InvokeMember("AltUnitsPrecision", BindingFlags.GetProperty, null, m_oThis, null);
				// The precision comes back as an AcDimPrecision enum. The same enum type is used
				// for the primary, tolerance and alternate precisions.
				return (AcDimPrecision)value;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("AltUnitsPrecision", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual Double	AltUnitsScale
		{
			get
			{
				Type type = m_oThis.GetType();
				Object value = type.InvokeMember("AltUnitsScale", BindingFlags.GetProperty, null, m_oThis, null);
				// Returned as an unboxed Double. The object must supply a boxed Double, or the
				// cast throws.
				return (Double)value;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("AltUnitsScale", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual Double	AltRoundDistance
		{
			get
			{
				Type type = m_oThis.GetType();
				Object value = type.InvokeMember("AltRoundDistance", BindingFlags.GetProperty, null, m_oThis, null);
				return (Double)value;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("AltRoundDistance", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual AcDimPrecision	AltTolerancePrecision
		{
			get
			{
				Type type = m_oThis.GetType();
				Object value = type.InvokeMember("AltTolerancePrecision", BindingFlags.GetProperty, null, m_oThis, null);
				return (AcDimPrecision)value;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("AltTolerancePrecision", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual AcDimUnits	AltUnitsFormat
		{
			get
			{
				Type type = m_oThis.GetType();
				Object value = type.InvokeMember("AltUnitsFormat", BindingFlags.GetProperty, null, m_oThis, null);
				return (AcDimUnits)value;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("AltUnitsFormat", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual String	AltTextPrefix
		{
			get
			{
				Type type = m_oThis.GetType();
				Object value = type.InvokeMember("AltTextPrefix", BindingFlags.GetProperty, null, m_oThis, null);
				return (String)value;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("AltTextPrefix", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual String	AltTextSuffix
		{
			get
			{
				Type type = m_oThis.GetType();
				Object value = type.InvokeMember("AltTextSuffix", BindingFlags.GetProperty, null, m_oThis, null);
				return (String)value;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("AltTextSuffix", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual AcDimCenterType	CenterType
		{
			get
			{
				Type type = m_oThis.GetType();
				Object value = type.InvokeMember("CenterType", BindingFlags.GetProperty, null, m_oThis, null);
				// The enum is unboxed on read and boxed as AcDimCenterType on write.
				return (AcDimCenterType)value;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("CenterType", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual Double	CenterMarkSize
		{
			get
			{
				Type type = m_oThis.GetType();
				Object value = type.InvokeMember("CenterMarkSize", BindingFlags.GetProperty, null, m_oThis, null);
				return (Double)value;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("CenterMarkSize", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual ACAD_COLOR	DimensionLineColor
		{
			get
			{
				Type type = m_oThis.GetType();
				Object value = type.InvokeMember("DimensionLineColor", BindingFlags.GetProperty, null, m_oThis, null);
				return (ACAD_COLOR)value;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("DimensionLineColor", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual AcDimPrecision	PrimaryUnitsPrecision
		{
			get
			{
				Type type = m_oThis.GetType();
				Object value = type.InvokeMember("PrimaryUnitsPrecision", BindingFlags.GetProperty, null, m_oThis, null);
				return (AcDimPrecision)value;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("PrimaryUnitsPrecision", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual AcDimFractionType	FractionFormat
		{
			get
			{
				Type type = m_oThis.GetType();
				Object value = type.InvokeMember("FractionFormat", BindingFlags.GetProperty, null, m_oThis, null);
				return (AcDimFractionType)value;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("FractionFormat", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual AcDimFit	Fit
		{
			get
			{
				Type type = m_oThis.GetType();
				Object value = type.InvokeMember("Fit", BindingFlags.GetProperty, null, m_oThis, null);
				return (AcDimFit)value;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("Fit", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual Double	LinearScaleFactor
		{
			get
			{
				Type type = m_oThis.GetType();
				Object value = type.InvokeMember("LinearScaleFactor", BindingFlags.GetProperty, null, m_oThis, null);
				return (Double)value;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("LinearScaleFactor", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual AcDimLUnits	UnitsFormat
		{
			get
			{
				Type type = m_oThis.GetType();
				Object value = type.InvokeMember("UnitsFormat", BindingFlags.GetProperty, null, m_oThis, null);
				// This property uses AcDimLUnits, whereas AltUnitsFormat uses AcDimUnits. A value
				// of one enum type cannot be assigned to the other without an explicit cast.
				return (AcDimLUnits)value;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("UnitsFormat", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual Double	RoundDistance
		{
			get
			{
				Type type = m_oThis.GetType();
				Object value = type.InvokeMember("RoundDistance", BindingFlags.GetProperty, null, m_oThis, null);
				return (Double)value;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("RoundDistance", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual Boolean	DimLineSuppress
		{
			get
			{
				Type type = m_oThis.GetType();
				Object value = type.InvokeMember("DimLineSuppress", BindingFlags.GetProperty, null, m_oThis, null);
				return (Boolean)value;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("DimLineSuppress", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual Boolean	TextInsideAlign
		{
			get
			{
				Type type = m_oThis.GetType();
				Object value = type.InvokeMember("TextInsideAlign", BindingFlags.GetProperty, null, m_oThis, null);
				return (Boolean)value;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("TextInsideAlign", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual Boolean	TextInside
		{
			get
			{
				Type type = m_oThis.GetType();
				Object value = type.InvokeMember("TextInside", BindingFlags.GetProperty, null, m_oThis, null);
				return (Boolean)value;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("TextInside", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual Boolean	ForceLineInside
		{
			get
			{
				Type type = m_oThis.GetType();
				Object value = type.InvokeMember("ForceLineInside", BindingFlags.GetProperty, null, m_oThis, null);
				return (Boolean)value;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("ForceLineInside", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual Boolean	TextOutsideAlign
		{
			get
			{
				Type type = m_oThis.GetType();
				Object value = type.InvokeMember("TextOutsideAlign", BindingFlags.GetProperty, null, m_oThis, null);
				return (Boolean)value;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("TextOutsideAlign", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual Boolean	AltSuppressLeadingZeros
		{
			get
			{
				Type type = m_oThis.GetType();
				Object value = type.InvokeMember("AltSuppressLeadingZeros", BindingFlags.GetProperty, null, m_oThis, null);
				return (Boolean)value;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("AltSuppressLeadingZeros", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual Boolean	AltSuppressTrailingZeros
		{
			get
			{
				Type type = m_oThis.GetType();
				Object value = type.InvokeMember("AltSuppressTrailingZeros", BindingFlags.GetProperty, null, m_oThis, null);
				// Each zero-suppression flag is a separate Boolean property with its own member
				// name. Setting one flag sends one call and leaves the other flags untouched.
				return (Boolean)value;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("AltSuppressTrailingZeros", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual Boolean	AltSuppressZeroFeet
		{
			get
			{
				Type type = m_oThis.GetType();
				Object value = type.InvokeMember("AltSuppressZeroFeet", BindingFlags.GetProperty, null, m_oThis, null);
				return (Boolean)value;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("AltSuppressZeroFeet", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual Boolean	AltSuppressZeroInches
		{
			get
			{
				Type type = m_oThis.GetType();
				Object value = type.InvokeMember("AltSuppressZeroInches", BindingFlags.GetProperty, null, m_oThis, null);
				return (Boolean)value;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("AltSuppressZeroInches", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual Boolean	AltToleranceSuppressLeadingZeros
		{
			get
			{
				Type type = m_oThis.GetType();
				Object value = type.InvokeMember("AltToleranceSuppressLeadingZeros", BindingFlags.GetProperty, null, m_oThis, null);
				return (Boolean)value;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("AltToleranceSuppressLeadingZeros", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual Boolean	AltToleranceSuppressTrailingZeros
		{
			get
			{
				Type type = m_oThis.GetType();
				Object value = type.InvokeMember("AltToleranceSuppressTrailingZeros", BindingFlags.GetProperty, null, m_oThis, null);
				return (Boolean)value;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("AltToleranceSuppressTrailingZeros", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual Boolean	AltToleranceSuppressZeroFeet
		{
			get
			{
				Type type = m_oThis.GetType();
				Object value = type.InvokeMember("AltToleranceSuppressZeroFeet", BindingFlags.GetProperty, null, m_oThis, null);
				return (Boolean)value;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("AltToleranceSuppressZeroFeet", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual Boolean	AltToleranceSuppressZeroInches
		{
			get
			{
				Type type = m_oThis.GetType();
				Object value = type.InvokeMember("AltToleranceSuppressZeroInches", BindingFlags.GetProperty, null, m_oThis, null);
				return (Boolean)value;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("AltToleranceSuppressZeroInches", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual Boolean	SuppressZeroFeet
		{
			get
			{
				Type type = m_oThis.GetType();
				Object value = type.InvokeMember("SuppressZeroFeet", BindingFlags.GetProperty, null, m_oThis, null);
				return (Boolean)value;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("SuppressZeroFeet", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual Boolean	SuppressZeroInches
		{
			get
			{
				Type type = m_oThis.GetType();
				Object value = type.InvokeMember("SuppressZeroInches", BindingFlags.GetProperty, null, m_oThis, null);
				return (Boolean)value;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("SuppressZeroInches", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual Boolean	ToleranceSuppressZeroFeet
		{
			get
			{
				Type type = m_oThis.GetType();
				Object value = type.InvokeMember("ToleranceSuppressZeroFeet", BindingFlags.GetProperty, null, m_oThis, null);
				return (Boolean)value;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("ToleranceSuppressZeroFeet", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual Boolean	ToleranceSuppressZeroInches
		{
			get
			{
				Type type = m_oThis.GetType();
				Object value = type.InvokeMember("ToleranceSuppressZeroInches", BindingFlags.GetProperty, null, m_oThis, null);
				return (Boolean)value;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("ToleranceSuppressZeroInches", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual ACAD_LWEIGHT	DimensionLineWeight
		{
			get
			{
				Type type = m_oThis.GetType();
				Object value = type.InvokeMember("DimensionLineWeight", BindingFlags.GetProperty, null, m_oThis, null);
				// The line weight is unboxed to ACAD_LWEIGHT, the same enum the entity-level
				// Lineweight uses.
				return (ACAD_LWEIGHT)value;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("DimensionLineWeight", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual Double	ArrowheadSize
		{
			get
			{
				Type type = m_oThis.GetType();
				Object value = type.InvokeMember("ArrowheadSize", BindingFlags.GetProperty, null, m_oThis, null);
				return (Double)value;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("ArrowheadSize", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual AcDimArrowheadType	ArrowheadType
		{
			get
			{
				Type type = m_oThis.GetType();
				Object value = type.InvokeMember("ArrowheadType", BindingFlags.GetProperty, null, m_oThis, null);
				return (AcDimArrowheadType)value;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("ArrowheadType", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual Double	Measurement
		{
			get
			{
				Type type = m_oThis.GetType();
				Object value = type.InvokeMember("Measurement", BindingFlags.GetProperty, null, m_oThis, null);
				// There is no setter, so the measured value can only be read from the object,
				// never written.
				return (Double)value;
			}
		}
		public virtual String	ArrowheadBlock
		{
			get
			{
				Type type = m_oThis.GetType();
				Object value = type.InvokeMember("ArrowheadBlock", BindingFlags.GetProperty, null, m_oThis, null);
				return (String)value;
			}
			set
			{
				Type type = m_oThis.GetType();
				// The block name is sent as a String without any check that such a block exists.
				// Validation, if any, happens in the object.
				type.InvokeMember("ArrowheadBlock", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual String	DimensionLinetype
		{
			get
			{
				Type type = m_oThis.GetType();
				Object value = type.InvokeMember("DimensionLinetype", BindingFlags.GetProperty, null, m_oThis, null);
				return (String)value;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("DimensionLinetype", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual Boolean	DimConstrForm
		{
			get
			{
				Type type = m_oThis.GetType();
				Object value = type.InvokeMember("DimConstrForm", BindingFlags.GetProperty, null, m_oThis, null);
				return (Boolean)value;
			}
			set
			{
				Type type = m_oThis.GetType();
				// Like every property here, this is re-read from the object on each access, so a
				// wrapper never holds stale state except its handle.
				type.InvokeMember("DimConstrForm", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual Boolean	DimConstrReference
		{
			get
			{
				Type type = m_oThis.GetType();
				Object value = type.InvokeMember("DimConstrReference", BindingFlags.GetProperty, null, m_oThis, null);
				return (Boolean)value;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("DimConstrReference", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual String	DimConstrName
		{
			get
			{
				Type type = m_oThis.GetType();
				Object value = type.InvokeMember("DimConstrName", BindingFlags.GetProperty, null, m_oThis, null);
				return (String)value;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("DimConstrName", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual String	DimConstrExpression
		{
			get
			{
				Type type = m_oThis.GetType();
				Object value = type.InvokeMember("DimConstrExpression", BindingFlags.GetProperty, null, m_oThis, null);
				return (String)value;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("DimConstrExpression", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual String	DimConstrValue
		{
			get
			{
				Type type = m_oThis.GetType();
				Object value = type.InvokeMember("DimConstrValue", BindingFlags.GetProperty, null, m_oThis, null);
				// The value is exchanged as a String in both directions. It is neither parsed nor
				// converted to a number.
				return (String)value;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("DimConstrValue", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual String	DimConstrDesc
		{
			get
			{
				Type type = m_oThis.GetType();
				Object value = type.InvokeMember("DimConstrDesc", BindingFlags.GetProperty, null, m_oThis, null);
				return (String)value;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("DimConstrDesc", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		/// <summary>
		/// MirilixInteropHandle reads and writes m_oThis directly, so one assignment retargets
		/// every forwarding member at once, with no null or type check. GetXData then runs one
		/// late-bound call and returns its two out values through the argument array.
		/// </summary>
		public virtual Object MirilixInteropHandle{get{return m_oThis;}set{m_oThis=value;}}		public virtual void GetXData(String AppName, out Object XDataType, out Object XDataValue)
		{
			// C# requires out parameters to be assigned before use. These nulls also seed the
			// slots copied into oArgs.
			XDataType=null;
			XDataValue=null;
			Type type = m_oThis.GetType();
			// Slot 0 carries AppName in. Slots 1 and 2 are where the object writes its results.
			object[] oArgs = new object[]{AppName, XDataType, XDataValue};
			// The modifier has three entries, one for each argument. Marking entries 1 and 2 true
			// asks the binder to pass those slots by reference, so the callee's writes land in
			// oArgs, while entry 0 stays by value.
			System.Reflection.ParameterModifier oParamModifier = new System.Reflection.ParameterModifier(3);
			oParamModifier[1]=true;
			oParamModifier[2]=true;
			// Only this InvokeMember overload accepts ParameterModifier. CurrentCulture is handed
			// to the binder for any argument conversion, and the final null means no named
			// parameters are used.
			type.InvokeMember("GetXData", BindingFlags.InvokeMethod, null, m_oThis, oArgs, new System.Reflection.ParameterModifier[]{oParamModifier}, System.Globalization.CultureInfo.CurrentCulture, null);
			// The results are read back only after the call returns. If the object leaves a slot
			// untouched, the caller receives the initial null.
			XDataType = oArgs[1];
			XDataValue = oArgs[2];
		}
		public virtual void SetXData(Object XDataType, Object XDataValue)
		{
			Type type = m_oThis.GetType();
			object[] oArgs = new object[]{XDataType, XDataValue};
			// Both arguments go by value, in the order type then value. SetXData receives them in
			// exactly this order.
			type.InvokeMember("SetXData", BindingFlags.InvokeMethod, null, m_oThis, oArgs);
		}
		public virtual void Delete()
		{
			Type type = m_oThis.GetType();
			// The wrapper keeps its handle after Delete or Erase. Any later call on it still goes
			// to the same object, and the outcome depends on that object.
			type.InvokeMember("Delete", BindingFlags.InvokeMethod, null, m_oThis, new object[]{});
		}
		public virtual AcadDictionary GetExtensionDictionary()
		{
			Type type = m_oThis.GetType();
			object result = type.InvokeMember("GetExtensionDictionary", BindingFlags.InvokeMethod, null, m_oThis, new object[]{});
			// Each call wraps the result in a new AcadDictionary.
			return new AcadDictionary(result);
		}
		public virtual void Erase()
		{
			Type type = m_oThis.GetType();
			type.InvokeMember("Erase", BindingFlags.InvokeMethod, null, m_oThis, new object[]{});
		}
		public virtual object ArrayPolar(Int32 NumberOfObjects, Double AngleToFill, Object CenterPoint)
		{
			Type type = m_oThis.GetType();
			// The count is boxed as Int32 and the angle as Double. The centre point is passed
			// through untyped.
			object[] oArgs = new object[]{NumberOfObjects, AngleToFill, CenterPoint};
			object result = type.InvokeMember("ArrayPolar", BindingFlags.InvokeMethod, null, m_oThis, oArgs);
			return result;
		}
		public virtual object ArrayRectangular(Int32 NumberOfRows, Int32 NumberOfColumns, Int32 NumberOfLevels, Double DistBetweenRows, Double DistBetweenCols, Double DistBetweenLevels)
		{
			Type type = m_oThis.GetType();
			// The six values go in a fixed order: three counts, then three distances in matching
			// order. For example, (2, 3, 1, 10.0, 5.0, 0.0) sends 2 rows, 3 columns, 1 level, then
			// the row, column and level distances.
			object[] oArgs = new object[]{NumberOfRows, NumberOfColumns, NumberOfLevels, DistBetweenRows, DistBetweenCols, DistBetweenLevels};
			object result = type.InvokeMember("ArrayRectangular", BindingFlags.InvokeMethod, null, m_oThis, oArgs);
			// The result is returned raw, without wrapping.
			return result;
		}
		public virtual void Highlight(Boolean HighlightFlag)
		{
			Type type = m_oThis.GetType();
			object[] oArgs = new object[]{HighlightFlag};
			type.InvokeMember("Highlight", BindingFlags.InvokeMethod, null, m_oThis, oArgs);
		}
		public virtual object Copy()
		{
			Type type = m_oThis.GetType();
			// Copy returns the raw result object. To use this class's members on the copy, the
			// caller must wrap it.
			object result = type.InvokeMember("Copy", BindingFlags.InvokeMethod, null, m_oThis, new object[]{});
			return result;
		}
		public virtual void Move(Object FromPoint, Object ToPoint)
		{
			Type type = m_oThis.GetType();
			object[] oArgs = new object[]{FromPoint, ToPoint};
			type.InvokeMember("Move", BindingFlags.InvokeMethod, null, m_oThis, oArgs);
		}
		public virtual void Rotate(Object BasePoint, Double RotationAngle)
		{
			Type type = m_oThis.GetType();
			object[] oArgs = new object[]{BasePoint, RotationAngle};
			type.InvokeMember("Rotate", BindingFlags.InvokeMethod, null, m_oThis, oArgs);
		}
		public virtual void Rotate3D(Object Point1, Object Point2, Double RotationAngle)
		{
			Type type = m_oThis.GetType();
			object[] oArgs = new object[]{Point1, Point2, RotationAngle};
			type.InvokeMember("Rotate3D", BindingFlags.InvokeMethod, null, m_oThis, oArgs);
		}
		public virtual object Mirror(Object Point1, Object Point2)
		{
			Type type = m_oThis.GetType();
			object[] oArgs = new object[]{Point1, Point2};
			// Mirror returns the raw result unwrapped, like Copy.
			object result = type.InvokeMember("Mirror", BindingFlags.InvokeMethod, null, m_oThis, oArgs);
			return result;
		}
		public virtual object Mirror3D(Object Point1, Object Point2, Object point3)
		{
			Type type = m_oThis.GetType();
			object[] oArgs = new object[]{Point1, Point2, point3};
			object result = type.InvokeMember("Mirror3D", BindingFlags.InvokeMethod, null, m_oThis, oArgs);
			return result;
		}
		public virtual void ScaleEntity(Object BasePoint, Double ScaleFactor)
		{
			Type type = m_oThis.GetType();
			// The parameter named ScaleFactor shadows the ScaleFactor property inside this method.
			// The boxed argument is therefore the caller's value, not the dimension's ScaleFactor.
			object[] oArgs = new object[]{BasePoint, ScaleFactor};
			type.InvokeMember("ScaleEntity", BindingFlags.InvokeMethod, null, m_oThis, oArgs);
		}
		public virtual void TransformBy(Object TransformationMatrix)
		{
			Type type = m_oThis.GetType();
			object[] oArgs = new object[]{TransformationMatrix};
			// The matrix is passed through untyped, and its shape is not checked here.
			type.InvokeMember("TransformBy", BindingFlags.InvokeMethod, null, m_oThis, oArgs);
		}
		public virtual void Update()
		{
			Type type = m_oThis.GetType();
			// Takes no arguments, so an empty array is passed rather than null.
			type.InvokeMember("Update", BindingFlags.InvokeMethod, null, m_oThis, new object[]{});
		}
		public virtual void GetBoundingBox(out Object MinPoint, out Object MaxPoint)
		{
			MinPoint=null;
			MaxPoint=null;
			Type type = m_oThis.GetType();
			object[] oArgs = new object[]{MinPoint, MaxPoint};
			// Both slots are marked by-reference here, unlike GetXData, where slot 0 is an input.
			// Both slots are outputs.
			System.Reflection.ParameterModifier oParamModifier = new System.Reflection.ParameterModifier(2);
			oParamModifier[0]=true;
			oParamModifier[1]=true;
			type.InvokeMember("GetBoundingBox", BindingFlags.InvokeMethod, null, m_oThis, oArgs, new System.Reflection.ParameterModifier[]{oParamModifier}, System.Globalization.CultureInfo.CurrentCulture, null);
			// The two points are copied out after the call. They stay null if the object does not
			// fill them.
			MinPoint = oArgs[0];
			MaxPoint = oArgs[1];
		}
		public virtual object IntersectWith(Object IntersectObject, AcExtendOption option)
		{
			Type type = m_oThis.GetType();
			object[] oArgs = new object[]{IntersectObject, option};
			// The extend option is boxed as its enum type, and the result comes back unwrapped.
			object result = type.InvokeMember("IntersectWith", BindingFlags.InvokeMethod, null, m_oThis, oArgs);
			return result;
		}
		/// <summary>
		/// The call is forwarded by name, so the text comes from the object, not from this wrapper.
		/// Because the method is declared virtual rather than override, only calls made through an
		/// AcadDimRadial-typed reference reach it; a call through an object-typed reference uses
		/// the inherited ToString.
		/// </summary>
		public virtual String ToString()
		{
			Type type = m_oThis.GetType();
			object result = type.InvokeMember("ToString", BindingFlags.InvokeMethod, null, m_oThis, new object[]{});
			return (String)result;
		}
		public virtual object GetLifetimeService()
		{
			Type type = m_oThis.GetType();
			object result = type.InvokeMember("GetLifetimeService", BindingFlags.InvokeMethod, null, m_oThis, new object[]{});
			// The result is forwarded and returned raw. It is whatever the object's own member of
			// this name yields.
			return result;
		}
		public virtual Object InitializeLifetimeService()
		{
			Type type = m_oThis.GetType();
			object result = type.InvokeMember("InitializeLifetimeService", BindingFlags.InvokeMethod, null, m_oThis, new object[]{});
			return result;
		}
		public virtual System.Runtime.Remoting.ObjRef CreateObjRef(Type requestedType)
		{
			Type type = m_oThis.GetType();
			object[] oArgs = new object[]{requestedType};
			object result = type.InvokeMember("CreateObjRef", BindingFlags.InvokeMethod, null, m_oThis, oArgs);
			// The cast passes null through. Any result that is not an ObjRef throws
			// InvalidCastException.
			return (System.Runtime.Remoting.ObjRef)result;
		}
		public virtual Boolean Equals(Object obj)
		{
			Type type = m_oThis.GetType();
			object[] oArgs = new object[]{obj is AcadDimRadial ? ((AcadDimRadial)obj).MirilixInteropHandle : obj};
			// Another AcadDimRadial passed as obj is replaced by the handle it holds before it goes
			// to the drawing object.
			object result = type.InvokeMember("Equals", BindingFlags.InvokeMethod, null, m_oThis, oArgs);
			// The result must be a boxed bool, or the unbox throws.
			return (Boolean)result;
		}
		public virtual Int32 GetHashCode()
		{
			Type type = m_oThis.GetType();
			object result = type.InvokeMember("GetHashCode", BindingFlags.InvokeMethod, null, m_oThis, new object[]{});
			// The hash comes from the object, so it follows the object's own rules, not anything
			// this wrapper defines.
			return (Int32)result;
		}
		/// <summary>
		/// Returns the Type the wrapped object reports, not AcadDimRadial. The m_oThis.GetType()
		/// calls in this class bind to System.Object.GetType, because m_oThis is typed object, so
		/// this method does not affect them.
		/// </summary>
		public virtual Type GetType()
		{
			Type type = m_oThis.GetType();
			object result = type.InvokeMember("GetType", BindingFlags.InvokeMethod, null, m_oThis, new object[]{});
			return (Type)result;
		}
	}
}
