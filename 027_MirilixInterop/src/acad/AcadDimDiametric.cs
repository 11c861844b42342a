/*
 * Gives typed access to one late-bound object by forwarding almost every property read, property
 * write and method call, by member name, through Type.InvokeMember on a stored handle. Results
 * arrive as object and are cast or unboxed to the declared type, wrapped in a fresh wrapper class
 * for the database, color, hyperlink and dictionary results, or returned raw. The handle field is
 * the state all forwarders share, and it can be swapped at any time, while the Modified event runs
 * through a provider cached on first use. The == operator compares handle references, whereas
 * Equals, GetHashCode, ToString and GetType forward to the handle.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Globalization;

namespace Mirilix.Interop.acad
{
	/// <summary>
	/// The ComSourceInterfaces attribute advertises IAcadObjectEvents as the event interface COM
	/// clients can sink on this class, and the Guid attribute fixes its class identifier instead of
	/// leaving one to be generated.
	/// </summary>
	[ComSourceInterfaces(typeof(IAcadObjectEvents))]
	[Guid("28A350DB-367B-4E0F-BAAE-6C8F33D9867F")]
	public class AcadDimDiametric : InteropMirilixBase, IAcadDimDiametric, IAcadDimension, IAcadEntity, IAcadObject, IAcadObjectEvents_Event 
	{
		/// <summary>
		/// Every member forwards to this live object. It is replaced only through the
		/// MirilixInteropHandle setter. Nothing checks it for null, so a null handle makes each
		/// member throw at GetType.
		/// </summary>
		private Object m_oThis;

		/// <summary>
		/// Stays null until EventProvider is first read, and no member of this class resets it
		/// afterwards.
		/// </summary>
		private IAcadObjectEvents_EventProvider m_oEventProvider;
		/// <summary>
		/// Public, so outside code reaches the same cached provider that Modified uses; merely
		/// reading it, without subscribing, already fixes which handle the provider is bound to.
		/// </summary>
		public IAcadObjectEvents_EventProvider EventProvider
		{
			get
			{
				// The provider is built once, from whatever m_oThis holds at first access, and
				// reused afterwards. A later change to MirilixInteropHandle does not rebuild it.
				if (m_oEventProvider == null)
				{
					m_oEventProvider = new IAcadObjectEvents_EventProvider(m_oThis);
				}
				return m_oEventProvider;
			}
		}

		/// <summary>
		/// Both accessors go through EventProvider, so the first add or remove is what creates the
		/// provider, and handlers attach to the handle current at that moment. A different wrapper
		/// over the same handle has a provider of its own, so removing a handler there does not
		/// detach it here.
		/// </summary>
		public event IAcadObjectEvents_ModifiedEventHandler Modified
		{
			add { this.EventProvider.Modified += value; }
			remove { this.EventProvider.Modified -= value; }
		}

		/// <summary>
		/// Each cast builds a new wrapper around obj.Value, so casting twice gives two distinct
		/// instances; they still satisfy == whenever Value hands back the same reference both
		/// times.
		/// </summary>
		public static explicit operator AcadDimDiametric(ObjectWrapper obj)
		{
			return new AcadDimDiametric(obj.Value);
		}

		/// <summary>
		/// Equality is about handles, not wrappers. The same wrapper, or two nulls, gives true;
		/// exactly one null gives false. Otherwise both handles are compared as object, which is a
		/// reference check: new AcadDimDiametric(h) == new AcadDimDiametric(h) is true, but two
		/// distinct handle objects are unequal even if the target would treat them as the same
		/// thing.
		/// </summary>
		public static Boolean operator==(AcadDimDiametric a, AcadDimDiametric b)
		{
			if(Object.ReferenceEquals(a,b))
				return true;

			// Casting to object forces a reference test; writing a == null here would call this
			// operator again and recurse without end.
			if(((object)a == null) || ((object)b == null))
				return false;

			// MirilixInteropHandle is virtual, so a subclass that overrides it also changes what
			// counts as equal here.
			return a.MirilixInteropHandle == b.MirilixInteropHandle;
		}

		/// <summary>
		/// Exact negation of ==, so the null rules carry over: one null side yields true and two
		/// null sides yield false.
		/// </summary>
		public static Boolean operator!=(AcadDimDiametric a, AcadDimDiametric b)
		{
			return !(a == b);
		}

		/// <summary>
		/// Accepts any object without checking it; whether it really exposes the members invoked
		/// later is discovered only when one of them is used, as an exception from InvokeMember.
		/// The same handle is handed to the base class and kept in m_oThis, and only m_oThis is
		/// changed by the MirilixInteropHandle setter.
		/// </summary>
		public AcadDimDiametric(object acadObjectHandle)
			: base(acadObjectHandle) 
		{
			m_oThis = acadObjectHandle;
		}

		/// <summary>
		/// Template for each read-only forwarder: take the handle's runtime type, request the
		/// property by its exact name with BindingFlags.GetProperty and the default binder, then
		/// cast the boxed result. A missing member or an error raised by the target surfaces as an
		/// exception instead of a default value.
		/// </summary>
		public virtual string Handle
		{
			get
			{
				// m_oThis is typed Object, so this GetType is System.Object's and not the hiding
				// GetType declared further down in this class, which keeps the forwarders from
				// calling back into it.
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("Handle", BindingFlags.GetProperty, null, m_oThis, null);
				// Casting null to string yields null without error; any result that is not a
				// string throws InvalidCastException.
				return (string)retVal;
			}
		}
		public virtual string ObjectName
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("ObjectName", BindingFlags.GetProperty, null, m_oThis, null);
				return (string)retVal;
			}
		}
		/// <summary>
		/// The (long) cast is an unboxing conversion and succeeds only when the result is a boxed
		/// Int64; a boxed Int32 holding 42 throws InvalidCastException rather than widening to 42L.
		/// </summary>
		public virtual Int64 ObjectID
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("ObjectID", BindingFlags.GetProperty, null, m_oThis, null);
				return (long)retVal;
			}
		}
		/// <summary>
		/// Handed back exactly as the target produced it, without any wrapper, so callers must
		/// treat it late-bound or wrap it themselves.
		/// </summary>
		public virtual object Application
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("Application", BindingFlags.GetProperty, null, m_oThis, null);
				return retVal;
			}
		}
		/// <summary>
		/// Every read builds a new AcadDatabase around the returned object, so two reads give two
		/// separate wrapper instances even when the target returned the same object both times.
		/// </summary>
		public virtual AcadDatabase Database
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("Database", BindingFlags.GetProperty, null, m_oThis, null);
				return new AcadDatabase(retVal);
			}
		}
		/// <summary>
		/// GetExtensionDictionary below does not consult this flag first; the two are separate
		/// forwarders, and any rule tying them together is left to the target.
		/// </summary>
		public virtual Boolean HasExtensionDictionary
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("HasExtensionDictionary", BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)retVal;
			}
		}
		public virtual Int64 OwnerID
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("OwnerID", BindingFlags.GetProperty, null, m_oThis, null);
				// Same unboxing rule as ObjectID: only a boxed Int64 is accepted.
				return (long)retVal;
			}
		}
		/// <summary>
		/// Like Application, returned raw and unwrapped; a null from the target comes back as null.
		/// </summary>
		public virtual object Document
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("Document", BindingFlags.GetProperty, null, m_oThis, null);
				return retVal;
			}
		}
		/// <summary>
		/// Unlike most properties here, values cross in both directions as wrappers: the getter
		/// wraps the target's result in a new AcadAcCmColor.
		/// </summary>
		public virtual AcadAcCmColor TrueColor
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("TrueColor", BindingFlags.GetProperty, null, m_oThis, null);
				return new AcadAcCmColor(retVal);
			}
			set
			{
				Type reflectionType = m_oThis.GetType();
				// The setter unwraps the argument to its MirilixInteropHandle so the target
				// receives the bare object, not the wrapper; a null value throws
				// NullReferenceException here before the target is reached.
				object retVal = reflectionType.InvokeMember("TrueColor", BindingFlags.SetProperty, null, m_oThis, new object[] {value.MirilixInteropHandle});
			}
		}
		/// <summary>
		/// Template for each read-write forwarder: the setter packs the value into a one-element
		/// array and invokes the property with BindingFlags.SetProperty. Nothing is validated on
		/// this side, so names, ranges and formats are left entirely to the target to accept or
		/// reject.
		/// </summary>
		public virtual string Layer
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("Layer", BindingFlags.GetProperty, null, m_oThis, null);
				return (string)retVal;
			}
			set
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("Layer", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		public virtual string Linetype
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("Linetype", BindingFlags.GetProperty, null, m_oThis, null);
				return (string)retVal;
			}
			set
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("Linetype", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		/// <summary>
		/// The double goes in boxed and must come back as a boxed Double; a target returning a
		/// boxed Single or Int32 makes the getter throw InvalidCastException.
		/// </summary>
		public virtual Double LinetypeScale
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("LinetypeScale", BindingFlags.GetProperty, null, m_oThis, null);
				return (double)retVal;
			}
			set
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("LinetypeScale", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		/// <summary>
		/// The (bool) cast accepts only a boxed Boolean; a boxed integer such as 0 or 1 is not
		/// converted and throws InvalidCastException.
		/// </summary>
		public virtual Boolean Visible
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("Visible", BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)retVal;
			}
			set
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("Visible", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		public virtual string PlotStyleName
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("PlotStyleName", BindingFlags.GetProperty, null, m_oThis, null);
				return (string)retVal;
			}
			set
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("PlotStyleName", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		/// <summary>
		/// Unboxing to an enum succeeds when the boxed value is that enum or a number of its
		/// underlying integer type, and no check is made that the number names a defined member, so
		/// an unlisted value passes through as-is.
		/// </summary>
		public virtual ACAD_LWEIGHT Lineweight
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("Lineweight", BindingFlags.GetProperty, null, m_oThis, null);
				return (ACAD_LWEIGHT)retVal;
			}
			set
			{
				Type reflectionType = m_oThis.GetType();
				// The argument array holds the boxed enum value itself rather than a plain
				// integer; any conversion is left to the binder and the target.
				object retVal = reflectionType.InvokeMember("Lineweight", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		/// <summary>
		/// Carried as a string both ways, so a numeric setting has to be sent in whatever text form
		/// the target accepts; no conversion is done here.
		/// </summary>
		public virtual string EntityTransparency
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("EntityTransparency", BindingFlags.GetProperty, null, m_oThis, null);
				return (string)retVal;
			}
			set
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("EntityTransparency", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		/// <summary>
		/// Wrapped anew on every read, like Database, so results from separate reads are separate
		/// wrapper objects.
		/// </summary>
		public virtual AcadHyperlinks Hyperlinks
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("Hyperlinks", BindingFlags.GetProperty, null, m_oThis, null);
				return new AcadHyperlinks(retVal);
			}
		}
		public virtual string Material
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("Material", BindingFlags.GetProperty, null, m_oThis, null);
				return (string)retVal;
			}
			set
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("Material", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		public virtual string EntityName
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("EntityName", BindingFlags.GetProperty, null, m_oThis, null);
				return (string)retVal;
			}
		}
		/// <summary>
		/// The (int) cast requires exactly a boxed Int32; a boxed Int16 or Int64 holding the same
		/// number throws rather than converting.
		/// </summary>
		public virtual Int32 EntityType
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("EntityType", BindingFlags.GetProperty, null, m_oThis, null);
				return (int)retVal;
			}
		}
		/// <summary>
		/// The lowercase member name is forwarded exactly as spelled in the string; the C# property
		/// name and that string are independent, so renaming the property leaves the invoked member
		/// unchanged while editing the string changes it.
		/// </summary>
		public virtual ACAD_COLOR color
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("color", BindingFlags.GetProperty, null, m_oThis, null);
				return (ACAD_COLOR)retVal;
			}
			set
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("color", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		/// <summary>
		/// Passed through untyped in both directions; whatever shape the target uses for this value
		/// is neither checked nor converted here.
		/// </summary>
		public virtual object Normal
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("Normal", BindingFlags.GetProperty, null, m_oThis, null);
				return retVal;
			}
			set
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("Normal", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		/// <summary>
		/// A stored property forwarded by name, separate from the Rotate method further down, which
		/// sends a base point and an angle to a different member.
		/// </summary>
		public virtual Double Rotation
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("Rotation", BindingFlags.GetProperty, null, m_oThis, null);
				return (double)retVal;
			}
			set
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("Rotation", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		/// <summary>
		/// Like Normal, untyped both ways; the caller must supply and interpret the target's own
		/// format.
		/// </summary>
		public virtual object TextPosition
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("TextPosition", BindingFlags.GetProperty, null, m_oThis, null);
				return retVal;
			}
			set
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("TextPosition", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		public virtual Double TextRotation
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("TextRotation", BindingFlags.GetProperty, null, m_oThis, null);
				return (double)retVal;
			}
			set
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("TextRotation", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		public virtual string TextOverride
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("TextOverride", BindingFlags.GetProperty, null, m_oThis, null);
				return (string)retVal;
			}
			set
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("TextOverride", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		public virtual string StyleName
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("StyleName", BindingFlags.GetProperty, null, m_oThis, null);
				return (string)retVal;
			}
			set
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("StyleName", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		/// <summary>
		/// Shares the ACAD_COLOR unboxing rule of color: the enum or its underlying integer is
		/// accepted, anything else throws InvalidCastException.
		/// </summary>
		public virtual ACAD_COLOR TextColor
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("TextColor", BindingFlags.GetProperty, null, m_oThis, null);
				return (ACAD_COLOR)retVal;
			}
			set
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("TextColor", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		/// <summary>
		/// Any string, empty or several characters long, is forwarded unchanged; no length or
		/// character rule is enforced on this side.
		/// </summary>
		public virtual string DecimalSeparator
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("DecimalSeparator", BindingFlags.GetProperty, null, m_oThis, null);
				return (string)retVal;
			}
			set
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("DecimalSeparator", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		public virtual Double TextGap
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("TextGap", BindingFlags.GetProperty, null, m_oThis, null);
				return (double)retVal;
			}
			set
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("TextGap", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		public virtual string TextPrefix
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("TextPrefix", BindingFlags.GetProperty, null, m_oThis, null);
				return (string)retVal;
			}
			set
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("TextPrefix", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		public virtual string TextSuffix
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("TextSuffix", BindingFlags.GetProperty, null, m_oThis, null);
				return (string)retVal;
			}
			set
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("TextSuffix", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		/// <summary>
		/// This property is distinct from the ScaleFactor parameter of ScaleEntity; inside that
		/// method the parameter shadows this property.
		/// </summary>
		public virtual Double ScaleFactor
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("ScaleFactor", BindingFlags.GetProperty, null, m_oThis, null);
				return (double)retVal;
			}
			set
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("ScaleFactor", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		public virtual AcDimVerticalJustification VerticalTextPosition
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("VerticalTextPosition", BindingFlags.GetProperty, null, m_oThis, null);
				return (AcDimVerticalJustification)retVal;
			}
			set
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("VerticalTextPosition", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		public virtual AcDimPrecision TolerancePrecision
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("TolerancePrecision", BindingFlags.GetProperty, null, m_oThis, null);
				return (AcDimPrecision)retVal;
			}
			set
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("TolerancePrecision", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		public virtual Double ToleranceHeightScale
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("ToleranceHeightScale", BindingFlags.GetProperty, null, m_oThis, null);
				return (double)retVal;
			}
			set
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("ToleranceHeightScale", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		/// <summary>
		/// No relationship is kept between this and ToleranceUpperLimit: setting a lower limit of
		/// 0.5 and an upper limit of 0.1 sends both values unchanged, and any reconciling is up to
		/// the target.
		/// </summary>
		public virtual Double ToleranceLowerLimit
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("ToleranceLowerLimit", BindingFlags.GetProperty, null, m_oThis, null);
				return (double)retVal;
			}
			set
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("ToleranceLowerLimit", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		public virtual AcDimTextMovement TextMovement
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("TextMovement", BindingFlags.GetProperty, null, m_oThis, null);
				return (AcDimTextMovement)retVal;
			}
			set
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("TextMovement", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		public virtual AcDimToleranceMethod ToleranceDisplay
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("ToleranceDisplay", BindingFlags.GetProperty, null, m_oThis, null);
				return (AcDimToleranceMethod)retVal;
			}
			set
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("ToleranceDisplay", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		public virtual AcDimToleranceJustify ToleranceJustification
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("ToleranceJustification", BindingFlags.GetProperty, null, m_oThis, null);
				return (AcDimToleranceJustify)retVal;
			}
			set
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("ToleranceJustification", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		public virtual Double ToleranceUpperLimit
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("ToleranceUpperLimit", BindingFlags.GetProperty, null, m_oThis, null);
				return (double)retVal;
			}
			set
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("ToleranceUpperLimit", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		public virtual string TextStyle
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("TextStyle", BindingFlags.GetProperty, null, m_oThis, null);
				return (string)retVal;
			}
			set
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("TextStyle", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		public virtual Double TextHeight
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("TextHeight", BindingFlags.GetProperty, null, m_oThis, null);
				return (double)retVal;
			}
			set
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("TextHeight", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		public virtual Boolean SuppressLeadingZeros
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("SuppressLeadingZeros", BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)retVal;
			}
			set
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("SuppressLeadingZeros", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		public virtual Boolean SuppressTrailingZeros
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("SuppressTrailingZeros", BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)retVal;
			}
			set
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("SuppressTrailingZeros", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		public virtual Boolean ToleranceSuppressLeadingZeros
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("ToleranceSuppressLeadingZeros", BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)retVal;
			}
			set
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("ToleranceSuppressLeadingZeros", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		public virtual Boolean ToleranceSuppressTrailingZeros
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("ToleranceSuppressTrailingZeros", BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)retVal;
			}
			set
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("ToleranceSuppressTrailingZeros", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		/// <summary>
		/// TextFill and TextFillColor are set through separate calls; assigning TextFillColor does
		/// not turn TextFill on, as nothing links them on this side.
		/// </summary>
		public virtual Boolean TextFill
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("TextFill", BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)retVal;
			}
			set
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("TextFill", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		public virtual ACAD_COLOR TextFillColor
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("TextFillColor", BindingFlags.GetProperty, null, m_oThis, null);
				return (ACAD_COLOR)retVal;
			}
			set
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("TextFillColor", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		public virtual Boolean DimTxtDirection
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("DimTxtDirection", BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)retVal;
			}
			set
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("DimTxtDirection", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		/// <summary>
		/// Write-only: with no getter, reading LeaderLength through this class does not compile,
		/// and any read has to go to the target directly through MirilixInteropHandle.
		/// </summary>
		public virtual Double LeaderLength
		{
			set
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("LeaderLength", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		/// <summary>
		/// The Alt-prefixed forwarders reach members separate from their unprefixed counterparts:
		/// setting AltUnitsPrecision sends only the name AltUnitsPrecision and leaves
		/// PrimaryUnitsPrecision untouched on this side.
		/// </summary>
		public virtual Boolean AltUnits
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("AltUnits", BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)retVal;
			}
			set
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("AltUnits", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		public virtual AcDimPrecision AltUnitsPrecision
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("AltUnitsPrecision", BindingFlags.GetProperty, null, m_oThis, null);
				return (AcDimPrecision)retVal;
			}
			set
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("AltUnitsPrecision", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		public virtual Double AltUnitsScale
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("AltUnitsScale", BindingFlags.GetProperty, null, m_oThis, null);
				return (double)retVal;
			}
			set
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("AltUnitsScale", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		public virtual Double AltRoundDistance
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("AltRoundDistance", BindingFlags.GetProperty, null, m_oThis, null);
				return (double)retVal;
			}
			set
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("AltRoundDistance", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		public virtual AcDimPrecision AltTolerancePrecision
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("AltTolerancePrecision", BindingFlags.GetProperty, null, m_oThis, null);
				return (AcDimPrecision)retVal;
			}
			set
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("AltTolerancePrecision", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		public virtual AcDimUnits AltUnitsFormat
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("AltUnitsFormat", BindingFlags.GetProperty, null, m_oThis, null);
				return (AcDimUnits)retVal;
			}
			set
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("AltUnitsFormat", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		public virtual string AltTextPrefix
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("AltTextPrefix", BindingFlags.GetProperty, null, m_oThis, null);
				return (string)retVal;
			}
			set
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("AltTextPrefix", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		public virtual string AltTextSuffix
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("AltTextSuffix", BindingFlags.GetProperty, null, m_oThis, null);
				return (string)retVal;
			}
			set
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("AltTextSuffix", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		public virtual ACAD_COLOR DimensionLineColor
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("DimensionLineColor", BindingFlags.GetProperty, null, m_oThis, null);
				return (ACAD_COLOR)retVal;
			}
			set
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("DimensionLineColor", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		/// <summary>
		/// Shares the AcDimPrecision enum with TolerancePrecision, AltUnitsPrecision and
		/// AltTolerancePrecision, but each forwards to its own member, so one value is never copied
		/// to the others here.
		/// </summary>
		public virtual AcDimPrecision PrimaryUnitsPrecision
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("PrimaryUnitsPrecision", BindingFlags.GetProperty, null, m_oThis, null);
				return (AcDimPrecision)retVal;
			}
			set
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("PrimaryUnitsPrecision", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		public virtual AcDimFractionType FractionFormat
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("FractionFormat", BindingFlags.GetProperty, null, m_oThis, null);
				return (AcDimFractionType)retVal;
			}
			set
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("FractionFormat", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		public virtual AcDimFit Fit
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("Fit", BindingFlags.GetProperty, null, m_oThis, null);
				return (AcDimFit)retVal;
			}
			set
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("Fit", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		/// <summary>
		/// Forwards to a member separate from ScaleFactor; this class keeps no relation between the
		/// two doubles.
		/// </summary>
		public virtual Double LinearScaleFactor
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("LinearScaleFactor", BindingFlags.GetProperty, null, m_oThis, null);
				return (double)retVal;
			}
			set
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("LinearScaleFactor", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		public virtual AcDimLUnits UnitsFormat
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("UnitsFormat", BindingFlags.GetProperty, null, m_oThis, null);
				return (AcDimLUnits)retVal;
			}
			set
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("UnitsFormat", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		public virtual Double RoundDistance
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("RoundDistance", BindingFlags.GetProperty, null, m_oThis, null);
				return (double)retVal;
			}
			set
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("RoundDistance", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		/// <summary>
		/// DimLine1Suppress and DimLine2Suppress are independent forwarders; setting one sends
		/// nothing for the other.
		/// </summary>
		public virtual Boolean DimLine1Suppress
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("DimLine1Suppress", BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)retVal;
			}
			set
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("DimLine1Suppress", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		public virtual Boolean DimLine2Suppress
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("DimLine2Suppress", BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)retVal;
			}
			set
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("DimLine2Suppress", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		public virtual Boolean TextInsideAlign
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("TextInsideAlign", BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)retVal;
			}
			set
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("TextInsideAlign", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		public virtual Boolean TextInside
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("TextInside", BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)retVal;
			}
			set
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("TextInside", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		public virtual Boolean ForceLineInside
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("ForceLineInside", BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)retVal;
			}
			set
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("ForceLineInside", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		public virtual Boolean TextOutsideAlign
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("TextOutsideAlign", BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)retVal;
			}
			set
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("TextOutsideAlign", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		/// <summary>
		/// Center settings are forwarded one member at a time; changing CenterType sends no
		/// accompanying CenterMarkSize, so any coupling between them is left to the target.
		/// </summary>
		public virtual AcDimCenterType CenterType
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("CenterType", BindingFlags.GetProperty, null, m_oThis, null);
				return (AcDimCenterType)retVal;
			}
			set
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("CenterType", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		public virtual Double CenterMarkSize
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("CenterMarkSize", BindingFlags.GetProperty, null, m_oThis, null);
				return (double)retVal;
			}
			set
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("CenterMarkSize", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		public virtual Boolean AltSuppressLeadingZeros
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("AltSuppressLeadingZeros", BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)retVal;
			}
			set
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("AltSuppressLeadingZeros", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		public virtual Boolean AltSuppressTrailingZeros
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("AltSuppressTrailingZeros", BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)retVal;
			}
			set
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("AltSuppressTrailingZeros", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		public virtual Boolean AltSuppressZeroFeet
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("AltSuppressZeroFeet", BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)retVal;
			}
			set
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("AltSuppressZeroFeet", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		public virtual Boolean AltSuppressZeroInches
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("AltSuppressZeroInches", BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)retVal;
			}
			set
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("AltSuppressZeroInches", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		public virtual Boolean AltToleranceSuppressLeadingZeros
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("AltToleranceSuppressLeadingZeros", BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)retVal;
			}
			set
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("AltToleranceSuppressLeadingZeros", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		public virtual Boolean AltToleranceSuppressTrailingZeros
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("AltToleranceSuppressTrailingZeros", BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)retVal;
			}
			set
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("AltToleranceSuppressTrailingZeros", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		public virtual Boolean AltToleranceSuppressZeroFeet
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("AltToleranceSuppressZeroFeet", BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)retVal;
			}
			set
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("AltToleranceSuppressZeroFeet", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		public virtual Boolean AltToleranceSuppressZeroInches
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("AltToleranceSuppressZeroInches", BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)retVal;
			}
			set
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("AltToleranceSuppressZeroInches", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		/// <summary>
		/// The feet and inches suppression flags come in four families, plain, Alt, Tolerance and
		/// AltTolerance, each forwarding to its own member name; none of them is kept in step with
		/// another here.
		/// </summary>
		public virtual Boolean SuppressZeroFeet
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("SuppressZeroFeet", BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)retVal;
			}
			set
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("SuppressZeroFeet", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		public virtual Boolean SuppressZeroInches
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("SuppressZeroInches", BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)retVal;
			}
			set
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("SuppressZeroInches", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		public virtual Boolean ToleranceSuppressZeroFeet
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("ToleranceSuppressZeroFeet", BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)retVal;
			}
			set
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("ToleranceSuppressZeroFeet", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		public virtual Boolean ToleranceSuppressZeroInches
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("ToleranceSuppressZeroInches", BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)retVal;
			}
			set
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("ToleranceSuppressZeroInches", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		/// <summary>
		/// Uses the same ACAD_LWEIGHT unboxing rule as Lineweight but reaches a separate member, so
		/// setting one leaves the other unchanged on this side.
		/// </summary>
		public virtual ACAD_LWEIGHT DimensionLineWeight
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("DimensionLineWeight", BindingFlags.GetProperty, null, m_oThis, null);
				return (ACAD_LWEIGHT)retVal;
			}
			set
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("DimensionLineWeight", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		public virtual Double ArrowheadSize
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("ArrowheadSize", BindingFlags.GetProperty, null, m_oThis, null);
				return (double)retVal;
			}
			set
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("ArrowheadSize", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		/// <summary>
		/// Arrowhead1Type and Arrowhead1Block are separate forwarders, and so are the pair for the
		/// second arrowhead; each assignment is sent on its own and nothing keeps type and block
		/// name consistent here.
		/// </summary>
		public virtual AcDimArrowheadType Arrowhead1Type
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("Arrowhead1Type", BindingFlags.GetProperty, null, m_oThis, null);
				return (AcDimArrowheadType)retVal;
			}
			set
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("Arrowhead1Type", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		public virtual AcDimArrowheadType Arrowhead2Type
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("Arrowhead2Type", BindingFlags.GetProperty, null, m_oThis, null);
				return (AcDimArrowheadType)retVal;
			}
			set
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("Arrowhead2Type", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		/// <summary>
		/// Read-only here: there is no setter, so assigning Measurement through this class does not
		/// compile.
		/// </summary>
		public virtual Double Measurement
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("Measurement", BindingFlags.GetProperty, null, m_oThis, null);
				return (double)retVal;
			}
		}
		public virtual string Arrowhead1Block
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("Arrowhead1Block", BindingFlags.GetProperty, null, m_oThis, null);
				return (string)retVal;
			}
			set
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("Arrowhead1Block", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		public virtual string Arrowhead2Block
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("Arrowhead2Block", BindingFlags.GetProperty, null, m_oThis, null);
				return (string)retVal;
			}
			set
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("Arrowhead2Block", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		/// <summary>
		/// Separate from the entity-level Linetype property above; each sends its own member name.
		/// </summary>
		public virtual string DimensionLinetype
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("DimensionLinetype", BindingFlags.GetProperty, null, m_oThis, null);
				return (string)retVal;
			}
			set
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("DimensionLinetype", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		/// <summary>
		/// The DimConstr group forwards plain booleans and strings one at a time; the order in
		/// which a caller sets them is the order the target receives them, with nothing batched or
		/// deferred here.
		/// </summary>
		public virtual Boolean DimConstrForm
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("DimConstrForm", BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)retVal;
			}
			set
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("DimConstrForm", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		public virtual Boolean DimConstrReference
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("DimConstrReference", BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)retVal;
			}
			set
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("DimConstrReference", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		public virtual string DimConstrName
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("DimConstrName", BindingFlags.GetProperty, null, m_oThis, null);
				return (string)retVal;
			}
			set
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("DimConstrName", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		public virtual string DimConstrExpression
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("DimConstrExpression", BindingFlags.GetProperty, null, m_oThis, null);
				return (string)retVal;
			}
			set
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("DimConstrExpression", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		/// <summary>
		/// Typed as string in both directions, so a numeric-looking value such as "12.5" is sent as
		/// text with no parsing or culture formatting on this side.
		/// </summary>
		public virtual string DimConstrValue
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("DimConstrValue", BindingFlags.GetProperty, null, m_oThis, null);
				return (string)retVal;
			}
			set
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("DimConstrValue", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		public virtual string DimConstrDesc
		{
			get
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("DimConstrDesc", BindingFlags.GetProperty, null, m_oThis, null);
				return (string)retVal;
			}
			set
			{
				Type reflectionType = m_oThis.GetType();
				object retVal = reflectionType.InvokeMember("DimConstrDesc", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		/// <summary>
		/// Returns or replaces the raw handle, and == and Equals read it to unwrap wrappers.
		/// Because == compares through this property, assigning a new handle immediately changes
		/// which other wrappers this one is equal to.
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
		/// Both out parameters are set to null first because C# requires them assigned on every
		/// path, and those nulls also seed the argument array that the call fills in.
		/// </summary>
		public virtual void GetXData(string AppName,out object XDataType,out object XDataValue)
		{
			XDataType = null;
			XDataValue = null;
			Type reflectionType = m_oThis.GetType();
			object[] InvokeParams = new object[] { AppName,XDataType,XDataValue };
			// The modifier has one slot per argument; slots 1 and 2 mark XDataType and XDataValue
			// as by-reference, while slot 0 leaves AppName by value.
			ParameterModifier pm = new ParameterModifier(3);
			pm[1] = true;
			pm[2] = true;
			ParameterModifier[] pms = new ParameterModifier[] { pm };
			// This longer InvokeMember overload is needed because only it takes parameter
			// modifiers; CurrentCulture is handed to the binder for argument conversion, and the
			// final null means no named parameters.
			reflectionType.InvokeMember("GetXData",BindingFlags.InvokeMethod,null,m_oThis,InvokeParams,pms,CultureInfo.CurrentCulture,null);
			// The outputs come back in InvokeParams, not in the locals that were copied into it,
			// so they are read from the same indexes flagged in pm; moving an argument would
			// return the wrong slot.
			XDataType = InvokeParams[1];
			XDataValue = InvokeParams[2];
		}
		/// <summary>
		/// Both values are forwarded as given; nothing here checks their shapes against each other.
		/// </summary>
		public virtual void SetXData(object XDataType,object XDataValue)
		{
			Type reflectionType = m_oThis.GetType();
			object[] InvokeParams = new object[] { XDataType,XDataValue };
			reflectionType.InvokeMember("SetXData",BindingFlags.InvokeMethod,null,m_oThis,InvokeParams);
		}
		/// <summary>
		/// An empty argument array invokes the target's parameterless member. m_oThis is not
		/// cleared afterwards, so later calls on this wrapper still go to the same target object in
		/// whatever state Delete left it.
		/// </summary>
		public virtual void Delete()
		{
			Type reflectionType = m_oThis.GetType();
			object[] InvokeParams = new object[] { };
			reflectionType.InvokeMember("Delete",BindingFlags.InvokeMethod,null,m_oThis,InvokeParams);
		}
		/// <summary>
		/// The caller gets a new AcadDictionary even when the target returned null, unless that
		/// constructor rejects it, so a null check on the result alone does not reveal a missing
		/// dictionary.
		/// </summary>
		public virtual AcadDictionary GetExtensionDictionary()
		{
			Type reflectionType = m_oThis.GetType();
			object[] InvokeParams = new object[] { };
			object retVal = reflectionType.InvokeMember("GetExtensionDictionary",BindingFlags.InvokeMethod,null,m_oThis,InvokeParams);
			return new AcadDictionary(retVal);
		}
		/// <summary>
		/// Forwards to a different member name than Delete; this class adds nothing that relates or
		/// orders the two calls.
		/// </summary>
		public virtual void Erase()
		{
			Type reflectionType = m_oThis.GetType();
			object[] InvokeParams = new object[] { };
			reflectionType.InvokeMember("Erase",BindingFlags.InvokeMethod,null,m_oThis,InvokeParams);
		}
		/// <summary>
		/// The count and angle are boxed in declared order, and the result is returned raw rather
		/// than as AcadDimDiametric wrappers, so callers wrap whatever it holds themselves.
		/// </summary>
		public virtual object ArrayPolar(Int32 NumberOfObjects,double AngleToFill,object CenterPoint)
		{
			Type reflectionType = m_oThis.GetType();
			object[] InvokeParams = new object[] { NumberOfObjects,AngleToFill,CenterPoint };
			object retVal = reflectionType.InvokeMember("ArrayPolar",BindingFlags.InvokeMethod,null,m_oThis,InvokeParams);
			return retVal;
		}
		/// <summary>
		/// InvokeMember binds by position, so this array order is the contract: swapping the first
		/// two entries would turn 2 rows by 3 columns into 3 rows by 2 columns without any error,
		/// since both are Int32.
		/// </summary>
		public virtual object ArrayRectangular(Int32 NumberOfRows,Int32 NumberOfColumns,Int32 NumberOfLevels,double DistBetweenRows,double DistBetweenCols,double DistBetweenLevels)
		{
			Type reflectionType = m_oThis.GetType();
			object[] InvokeParams = new object[] { NumberOfRows,NumberOfColumns,NumberOfLevels,DistBetweenRows,DistBetweenCols,DistBetweenLevels };
			object retVal = reflectionType.InvokeMember("ArrayRectangular",BindingFlags.InvokeMethod,null,m_oThis,InvokeParams);
			return retVal;
		}
		/// <summary>
		/// The flag is boxed and forwarded; calling with true and then false sends two separate
		/// invocations, and this wrapper keeps no record of the current highlight state.
		/// </summary>
		public virtual void Highlight(Boolean HighlightFlag)
		{
			Type reflectionType = m_oThis.GetType();
			object[] InvokeParams = new object[] { HighlightFlag };
			reflectionType.InvokeMember("Highlight",BindingFlags.InvokeMethod,null,m_oThis,InvokeParams);
		}
		/// <summary>
		/// The copy comes back raw; wrapping it with new AcadDimDiametric(result) gives a wrapper
		/// that compares unequal by == unless the target handed back this same handle.
		/// </summary>
		public virtual object Copy()
		{
			Type reflectionType = m_oThis.GetType();
			object[] InvokeParams = new object[] { };
			object retVal = reflectionType.InvokeMember("Copy",BindingFlags.InvokeMethod,null,m_oThis,InvokeParams);
			return retVal;
		}
		/// <summary>
		/// Both points are forwarded untyped in the order From then To; reversing them reverses the
		/// arguments the target receives.
		/// </summary>
		public virtual void Move(object FromPoint,object ToPoint)
		{
			Type reflectionType = m_oThis.GetType();
			object[] InvokeParams = new object[] { FromPoint,ToPoint };
			reflectionType.InvokeMember("Move",BindingFlags.InvokeMethod,null,m_oThis,InvokeParams);
		}
		/// <summary>
		/// The angle is passed straight through as a double; no unit conversion or normalisation
		/// happens here, so a value such as 7.0 reaches the target unchanged.
		/// </summary>
		public virtual void Rotate(object BasePoint,double RotationAngle)
		{
			Type reflectionType = m_oThis.GetType();
			object[] InvokeParams = new object[] { BasePoint,RotationAngle };
			reflectionType.InvokeMember("Rotate",BindingFlags.InvokeMethod,null,m_oThis,InvokeParams);
		}
		/// <summary>
		/// The two axis points are forwarded in the order given, so swapping Point1 and Point2
		/// hands the target the reverse order with no check here.
		/// </summary>
		public virtual void Rotate3D(object Point1,object Point2,double RotationAngle)
		{
			Type reflectionType = m_oThis.GetType();
			object[] InvokeParams = new object[] { Point1,Point2,RotationAngle };
			reflectionType.InvokeMember("Rotate3D",BindingFlags.InvokeMethod,null,m_oThis,InvokeParams);
		}
		/// <summary>
		/// The target's result is returned raw, and Mirror3D below does the same with a third
		/// point.
		/// </summary>
		public virtual object Mirror(object Point1,object Point2)
		{
			Type reflectionType = m_oThis.GetType();
			object[] InvokeParams = new object[] { Point1,Point2 };
			object retVal = reflectionType.InvokeMember("Mirror",BindingFlags.InvokeMethod,null,m_oThis,InvokeParams);
			return retVal;
		}
		/// <summary>
		/// The lowercase point3 parameter is forwarded positionally like the others, so its name
		/// has no effect on binding.
		/// </summary>
		public virtual object Mirror3D(object Point1,object Point2,object point3)
		{
			Type reflectionType = m_oThis.GetType();
			object[] InvokeParams = new object[] { Point1,Point2,point3 };
			object retVal = reflectionType.InvokeMember("Mirror3D",BindingFlags.InvokeMethod,null,m_oThis,InvokeParams);
			return retVal;
		}
		public virtual void ScaleEntity(object BasePoint,double ScaleFactor)
		{
			Type reflectionType = m_oThis.GetType();
			// Here ScaleFactor is the method parameter, which shadows the ScaleFactor property, so
			// the argument value and not the property's current value is what gets sent.
			object[] InvokeParams = new object[] { BasePoint,ScaleFactor };
			reflectionType.InvokeMember("ScaleEntity",BindingFlags.InvokeMethod,null,m_oThis,InvokeParams);
		}
		/// <summary>
		/// The matrix argument is forwarded untyped; its dimensions and element type are not
		/// checked on this side.
		/// </summary>
		public virtual void TransformBy(object TransformationMatrix)
		{
			Type reflectionType = m_oThis.GetType();
			object[] InvokeParams = new object[] { TransformationMatrix };
			reflectionType.InvokeMember("TransformBy",BindingFlags.InvokeMethod,null,m_oThis,InvokeParams);
		}
		/// <summary>
		/// Only forwards the call; none of the setters in this class invoke it, so whether and when
		/// to call it after a batch of assignments is up to the caller.
		/// </summary>
		public virtual void Update()
		{
			Type reflectionType = m_oThis.GetType();
			object[] InvokeParams = new object[] { };
			reflectionType.InvokeMember("Update",BindingFlags.InvokeMethod,null,m_oThis,InvokeParams);
		}
		/// <summary>
		/// Follows the same by-reference pattern as GetXData, except that both slots are outputs,
		/// and the modifier is sized 2 to match the two-element argument array.
		/// </summary>
		public virtual void GetBoundingBox(out object MinPoint,out object MaxPoint)
		{
			MinPoint = null;
			MaxPoint = null;
			Type reflectionType = m_oThis.GetType();
			object[] InvokeParams = new object[] { MinPoint,MaxPoint };
			ParameterModifier pm = new ParameterModifier(2);
			pm[0] = true;
			pm[1] = true;
			ParameterModifier[] pms = new ParameterModifier[] { pm };
			reflectionType.InvokeMember("GetBoundingBox",BindingFlags.InvokeMethod,null,m_oThis,InvokeParams,pms,CultureInfo.CurrentCulture,null);
			// The bounds are read back from the array slots the target filled, not from the
			// locals, which still hold the nulls copied in above.
			MinPoint = InvokeParams[0];
			MaxPoint = InvokeParams[1];
		}
		/// <summary>
		/// The extend option goes in as a boxed enum; the intersection result is returned raw for
		/// the caller to interpret.
		/// </summary>
		public virtual object IntersectWith(object IntersectObject,AcExtendOption option)
		{
			Type reflectionType = m_oThis.GetType();
			object[] InvokeParams = new object[] { IntersectObject,option };
			object retVal = reflectionType.InvokeMember("IntersectWith",BindingFlags.InvokeMethod,null,m_oThis,InvokeParams);
			return retVal;
		}
		/// <summary>
		/// Declared virtual without override, so it hides the inherited ToString: only callers
		/// whose static type is AcadDimDiametric reach this forwarder, while string formatting,
		/// Console.WriteLine(object) and other object-typed callers get the inherited text.
		/// </summary>
		public virtual string ToString()
		{
			Type reflectionType = m_oThis.GetType();
			object[] InvokeParams = new object[] { };
			object retVal = reflectionType.InvokeMember("ToString",BindingFlags.InvokeMethod,null,m_oThis,InvokeParams);
			return (string)retVal;
		}
		/// <summary>
		/// Forwarded by name like everything else; if the handle's type has no member of this name,
		/// InvokeMember throws instead of falling back to an inherited implementation on the
		/// wrapper.
		/// </summary>
		public virtual object GetLifetimeService()
		{
			Type reflectionType = m_oThis.GetType();
			object[] InvokeParams = new object[] { };
			object retVal = reflectionType.InvokeMember("GetLifetimeService",BindingFlags.InvokeMethod,null,m_oThis,InvokeParams);
			return retVal;
		}
		/// <summary>
		/// Forwarded and returned raw, with the same missing-member behavior as GetLifetimeService.
		/// </summary>
		public virtual object InitializeLifetimeService()
		{
			Type reflectionType = m_oThis.GetType();
			object[] InvokeParams = new object[] { };
			object retVal = reflectionType.InvokeMember("InitializeLifetimeService",BindingFlags.InvokeMethod,null,m_oThis,InvokeParams);
			return retVal;
		}
		/// <summary>
		/// The requested Type is forwarded as the argument; the cast lets a null result through as
		/// null and throws InvalidCastException for anything that is not an ObjRef.
		/// </summary>
		public virtual System.Runtime.Remoting.ObjRef CreateObjRef(Type requestedType)
		{
			Type reflectionType = m_oThis.GetType();
			object[] InvokeParams = new object[] { requestedType };
			object retVal = reflectionType.InvokeMember("CreateObjRef",BindingFlags.InvokeMethod,null,m_oThis,InvokeParams);
			return (System.Runtime.Remoting.ObjRef)retVal;
		}
		/// <summary>
		/// This hides Object.Equals in the same way, so collections and object-typed callers do not
		/// reach it. Another wrapper is replaced by the handle it holds before the argument is
		/// forwarded. It is unrelated to ==, which compares handles in this class.
		/// </summary>
		public virtual Boolean Equals(object obj)
		{
			Type reflectionType = m_oThis.GetType();
			// Only AcadDimDiametric instances, including subclasses, are unwrapped; any other
			// wrapper class, such as an AcadDatabase, crosses as the wrapper object itself. So for
			// w1 and w2 both wrapping h, w1.Equals(w2) asks the target whether h equals h.
			object[] InvokeParams = new object[] { obj is AcadDimDiametric ? ((AcadDimDiametric)obj).MirilixInteropHandle : obj };
			object retVal = reflectionType.InvokeMember("Equals",BindingFlags.InvokeMethod,null,m_oThis,InvokeParams);
			// A non-Boolean result throws InvalidCastException on the unboxing cast.
			return (bool)retVal;
		}
		/// <summary>
		/// Hides the inherited GetHashCode in the same way, so Dictionary and HashSet keep using
		/// the inherited hash and never see the target's value through this method.
		/// </summary>
		public virtual Int32 GetHashCode()
		{
			Type reflectionType = m_oThis.GetType();
			object[] InvokeParams = new object[] { };
			object retVal = reflectionType.InvokeMember("GetHashCode",BindingFlags.InvokeMethod,null,m_oThis,InvokeParams);
			return (int)retVal;
		}
		/// <summary>
		/// Hides Object.GetType only for callers whose static type is AcadDimDiametric:
		/// wrapper.GetType() reports the handle's type as the target answers it, while
		/// ((object)wrapper).GetType() still reports the wrapper class, because Object.GetType is
		/// not virtual.
		/// </summary>
		public virtual Type GetType()
		{
			Type reflectionType = m_oThis.GetType();
			object[] InvokeParams = new object[] { };
			object retVal = reflectionType.InvokeMember("GetType",BindingFlags.InvokeMethod,null,m_oThis,InvokeParams);
			return (Type)retVal;
		}
	}
}
