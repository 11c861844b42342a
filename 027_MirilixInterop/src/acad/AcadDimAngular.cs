/*
 * Wraps one object handle and forwards a fixed set of named properties and methods to it, each by
 * name through Type.InvokeMember on the handle's runtime type. Nothing is cached: every read,
 * write or call goes to whatever object the handle holds at that moment. Results come back as
 * object and are cast, unboxed, or wrapped in another wrapper class (Database, TrueColor,
 * Hyperlinks, GetExtensionDictionary) before being returned. Methods with out parameters flag
 * their argument slots by-ref with a ParameterModifier and copy the slots back after the call. The
 * equality operators compare held handles, and the Modified event reaches its handlers through an
 * event provider that is built on first use and bound to the handle.
 */
using System;
using System.Runtime.InteropServices;
using System.Reflection;

namespace Mirilix.Interop.acad
{
	/// <summary>
	/// ComSourceInterfaces names IAcadObjectEvents as the outgoing event interface this class
	/// exposes to COM clients, and Guid fixes the class identifier COM sees; changing either
	/// changes how COM clients find and connect to the class.
	/// </summary>
	[ComSourceInterfaces(typeof(IAcadObjectEvents))]
	[Guid("B20A3B2D-9661-4204-8CF5-644C82CDF7C1")]
	public class AcadDimAngular :
		InteropMirilixBase, 
		IAcadDimAngular,
		IAcadObjectEvents_Event
	{
		/// <summary>
		/// Declared as object so that a handle of any type can be stored. The concrete type is
		/// never kept here; each member asks the handle for it with GetType at the moment of the
		/// call.
		/// </summary>
		private object m_oThis;

		/// <summary>
		/// Stays null until EventProvider is first read. That first read happens on the first add
		/// or remove of a Modified handler, so a wrapper that never has handlers attached never
		/// builds a provider.
		/// </summary>
		private Mirilix.Interop.acad.IAcadObjectEvents_EventProvider m_oEventProvider;
		public Mirilix.Interop.acad.IAcadObjectEvents_EventProvider EventProvider
		{
			get
			{
				// The provider is created once and then kept. If MirilixInteropHandle is replaced
				// afterwards, the provider stays bound to the earlier object, and its events keep
				// coming from that object.
				if (m_oEventProvider == null)
				{
					m_oEventProvider = new Mirilix.Interop.acad.IAcadObjectEvents_EventProvider(m_oThis);
				}
				return m_oEventProvider;
			}
		}

		/// <summary>
		/// Both accessors go through EventProvider, so even a remove that comes before any add
		/// builds the provider. Handler bookkeeping lives in the provider, not in this class, which
		/// keeps no list of its own.
		/// </summary>
		public event Mirilix.Interop.acad.IAcadObjectEvents_ModifiedEventHandler Modified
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
		/// Reads obj.Value and wraps it in a new instance on every cast. A null obj throws
		/// NullReferenceException on the Value read, before the constructor runs. A null Value is
		/// accepted, and the failure then appears only at the first forwarding call.
		/// </summary>
		public static explicit operator AcadDimAngular(ObjectWrapper obj)
		{
			return new AcadDimAngular(obj.Value);
		}

		/// <summary>
		/// ReferenceEquals handles two cases at once: the same instance on both sides, and null on
		/// both sides. For example, with a and b both null, this returns true without touching any
		/// handle.
		/// </summary>
		public static bool operator ==(AcadDimAngular a, AcadDimAngular b)
		{
			if (object.ReferenceEquals(a ,b))
			{
				return true;
			}
			// The casts to object turn these into plain reference checks. Written as a != null,
			// they would call this class's != operator, which calls == again and recurses without
			// end. If a is null and b is not, the test fails and control falls through to false.
			if (((object)a != null) && ((object)b != null))
			{
				// MirilixInteropHandle is typed object, so == here compares references. Example:
				// two wrappers built with new AcadDimAngular(h) from the same h are equal, even
				// though they are distinct wrapper instances.
				return a.MirilixInteropHandle == b.MirilixInteropHandle;
			}
			// Reached only when exactly one side is null, so a null wrapper never equals a
			// non-null wrapper, even one whose handle is null.
			return false;
		}

		/// <summary>
		/// Defined as the negation of ==, so the two operators always agree for every pair of
		/// arguments, nulls included.
		/// </summary>
		public static bool operator !=(AcadDimAngular a, AcadDimAngular b)
		{
			return !(a == b);
		}

		/// <summary>
		/// The handle goes to the base constructor and is also kept in m_oThis. No null check is
		/// made: a null handle is stored as it is, and the failure surfaces only at the first
		/// member call, as a NullReferenceException from m_oThis.GetType().
		/// </summary>
		public AcadDimAngular(object acadObjectHandle)
			: base(acadObjectHandle)
		{
			// Every member of this class invokes through this field. The MirilixInteropHandle
			// setter replaces it, which retargets all of them.
			m_oThis = acadObjectHandle; 
		}

		#region IAcadDimAngular Members
		public virtual string Handle
		{
			get
			{
				// The runtime type is looked up on every call, so a handle replaced through
				// MirilixInteropHandle takes effect on the next access. The member name is a
				// plain string: a misspelt or missing name fails only when the member is actually
				// invoked.
				System.Type invokeType = m_oThis.GetType();
				object invokeResult = invokeType.InvokeMember("Handle", BindingFlags.GetProperty, null, m_oThis, null);
				// The cast accepts a null result and returns null. Any result that is neither a
				// string nor null throws InvalidCastException here, after the target call has
				// already run.
				return (string)invokeResult;
			}
		}

		public virtual string ObjectName
		{
			get
			{
				System.Type invokeType = m_oThis.GetType();
				// As in every getter here, no arguments go with the call, and GetProperty tells
				// the binder to read a property rather than call a method of the same name.
				object invokeResult = invokeType.InvokeMember("ObjectName", BindingFlags.GetProperty, null, m_oThis, null);
				return (string)invokeResult;
			}
		}

		public virtual long ObjectID
		{
			get
			{
				System.Type invokeType = m_oThis.GetType();
				object invokeResult = invokeType.InvokeMember("ObjectID", BindingFlags.GetProperty, null, m_oThis, null);
				// Unboxing needs the boxed result to be exactly a long. A boxed value of any other
				// numeric type throws InvalidCastException rather than converting, and a null
				// result throws NullReferenceException.
				return (long)invokeResult;
			}
		}

		public virtual object Application
		{
			get
			{
				System.Type invokeType = m_oThis.GetType();
				object invokeResult = invokeType.InvokeMember("Application", BindingFlags.GetProperty, null, m_oThis, null);
				// Returned as the raw object the target produced, with no wrapper, unlike Database
				// just below. Callers get the bare object and must work with it directly.
				return (object)invokeResult;
			}
		}

		public virtual Mirilix.Interop.acad.AcadDatabase Database
		{
			get
			{
				System.Type invokeType = m_oThis.GetType();
				object invokeResult = invokeType.InvokeMember("Database", BindingFlags.GetProperty, null, m_oThis, null);
				// Each read builds a new AcadDatabase around the returned object, so two reads
				// give two distinct wrapper instances. The result is not checked for null before
				// it is wrapped.
				return new Mirilix.Interop.acad.AcadDatabase(invokeResult);
			}
		}

		public virtual bool HasExtensionDictionary
		{
			get
			{
				System.Type invokeType = m_oThis.GetType();
				object invokeResult = invokeType.InvokeMember("HasExtensionDictionary", BindingFlags.GetProperty, null, m_oThis, null);
				// A null result throws NullReferenceException on the bool unbox. It does not read
				// as false.
				return (bool)invokeResult;
			}
		}

		public virtual long OwnerID
		{
			get
			{
				System.Type invokeType = m_oThis.GetType();
				object invokeResult = invokeType.InvokeMember("OwnerID", BindingFlags.GetProperty, null, m_oThis, null);
				// Uses the same exact-long unboxing rule as ObjectID.
				return (long)invokeResult;
			}
		}

		public virtual object Document
		{
			get
			{
				System.Type invokeType = m_oThis.GetType();
				object invokeResult = invokeType.InvokeMember("Document", BindingFlags.GetProperty, null, m_oThis, null);
				// Returned raw, like Application, with no wrapping.
				return (object)invokeResult;
			}
		}

		public virtual Mirilix.Interop.acad.AcadAcCmColor TrueColor
		{
			get
			{
				System.Type invokeType = m_oThis.GetType();
				object invokeResult = invokeType.InvokeMember("TrueColor", BindingFlags.GetProperty, null, m_oThis, null);
				// Wrapped fresh on every read, in the same way as Database.
				return new Mirilix.Interop.acad.AcadAcCmColor(invokeResult);
			}
			set
			{
				System.Type invokeType = m_oThis.GetType();
				// The setter sends the argument's MirilixInteropHandle, not the wrapper object, so
				// the target receives the raw handle. A null value throws NullReferenceException
				// while the array is built, before any call is made.
				invokeType.InvokeMember("TrueColor", BindingFlags.SetProperty, null, m_oThis, new object[] 
				{
					value.MirilixInteropHandle
				});
			}
		}

		public virtual string Layer
		{
			get
			{
				System.Type invokeType = m_oThis.GetType();
				object invokeResult = invokeType.InvokeMember("Layer", BindingFlags.GetProperty, null, m_oThis, null);
				return (string)invokeResult;
			}
			set
			{
				System.Type invokeType = m_oThis.GetType();
				// Setters send the value unchanged as the only element of the argument array. A
				// null string is passed through as null and is not rejected here.
				invokeType.InvokeMember("Layer", BindingFlags.SetProperty, null, m_oThis, new object[] 
				{
					value
				});
			}
		}

		public virtual string Linetype
		{
			get
			{
				System.Type invokeType = m_oThis.GetType();
				object invokeResult = invokeType.InvokeMember("Linetype", BindingFlags.GetProperty, null, m_oThis, null);
				return (string)invokeResult;
			}
			set
			{
				System.Type invokeType = m_oThis.GetType();
				invokeType.InvokeMember("Linetype", BindingFlags.SetProperty, null, m_oThis, new object[] 
				{
					value
				});
			}
		}

		public virtual double LinetypeScale
		{
			get
			{
				System.Type invokeType = m_oThis.GetType();
				object invokeResult = invokeType.InvokeMember("LinetypeScale", BindingFlags.GetProperty, null, m_oThis, null);
				// Doubles come back exactly as the target reports them. Neither accessor checks
				// the range, so a zero or negative scale goes straight to the target.
				return (double)invokeResult;
			}
			set
			{
				System.Type invokeType = m_oThis.GetType();
				invokeType.InvokeMember("LinetypeScale", BindingFlags.SetProperty, null, m_oThis, new object[] 
				{
					value
				});
			}
		}

		public virtual bool Visible
		{
			get
			{
				System.Type invokeType = m_oThis.GetType();
				// Getter and setter each make one independent call, so reading the value back
				// right after a write always asks the target again.
				object invokeResult = invokeType.InvokeMember("Visible", BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)invokeResult;
			}
			set
			{
				System.Type invokeType = m_oThis.GetType();
				invokeType.InvokeMember("Visible", BindingFlags.SetProperty, null, m_oThis, new object[] 
				{
					value
				});
			}
		}

		public virtual string PlotStyleName
		{
			get
			{
				System.Type invokeType = m_oThis.GetType();
				object invokeResult = invokeType.InvokeMember("PlotStyleName", BindingFlags.GetProperty, null, m_oThis, null);
				return (string)invokeResult;
			}
			set
			{
				System.Type invokeType = m_oThis.GetType();
				invokeType.InvokeMember("PlotStyleName", BindingFlags.SetProperty, null, m_oThis, new object[] 
				{
					value
				});
			}
		}

		public virtual Mirilix.Interop.acad.ACAD_LWEIGHT Lineweight
		{
			get
			{
				System.Type invokeType = m_oThis.GetType();
				object invokeResult = invokeType.InvokeMember("Lineweight", BindingFlags.GetProperty, null, m_oThis, null);
				// Unboxing to an enum succeeds when the boxed value is that enum or its underlying
				// integral type. The number is not checked against the enum's defined members, so
				// an undefined value comes through as an unnamed enum value.
				return (Mirilix.Interop.acad.ACAD_LWEIGHT)invokeResult;
			}
			set
			{
				System.Type invokeType = m_oThis.GetType();
				// The enum value is boxed as its enum type when placed in the array. Any
				// conversion the target needs is left to the binder.
				invokeType.InvokeMember("Lineweight", BindingFlags.SetProperty, null, m_oThis, new object[] 
				{
					value
				});
			}
		}

		public virtual string EntityTransparency
		{
			get
			{
				System.Type invokeType = m_oThis.GetType();
				object invokeResult = invokeType.InvokeMember("EntityTransparency", BindingFlags.GetProperty, null, m_oThis, null);
				return (string)invokeResult;
			}
			set
			{
				System.Type invokeType = m_oThis.GetType();
				invokeType.InvokeMember("EntityTransparency", BindingFlags.SetProperty, null, m_oThis, new object[] 
				{
					value
				});
			}
		}

		public virtual Mirilix.Interop.acad.AcadHyperlinks Hyperlinks
		{
			get
			{
				System.Type invokeType = m_oThis.GetType();
				object invokeResult = invokeType.InvokeMember("Hyperlinks", BindingFlags.GetProperty, null, m_oThis, null);
				// A new AcadHyperlinks wrapper is built on each read, so wrappers from separate
				// reads are distinct instances.
				return new Mirilix.Interop.acad.AcadHyperlinks(invokeResult);
			}
		}

		public virtual string Material
		{
			get
			{
				System.Type invokeType = m_oThis.GetType();
				object invokeResult = invokeType.InvokeMember("Material", BindingFlags.GetProperty, null, m_oThis, null);
				return (string)invokeResult;
			}
			set
			{
				System.Type invokeType = m_oThis.GetType();
				invokeType.InvokeMember("Material", BindingFlags.SetProperty, null, m_oThis, new object[] 
				{
					value
				});
			}
		}

		public virtual string EntityName
		{
			get
			{
				System.Type invokeType = m_oThis.GetType();
				object invokeResult = invokeType.InvokeMember("EntityName", BindingFlags.GetProperty, null, m_oThis, null);
				// The property is read-only here: there is no setter, so assigning to it does not
				// compile.
				return (string)invokeResult;
			}
		}

		public virtual int EntityType
		{
			get
			{
				System.Type invokeType = m_oThis.GetType();
				object invokeResult = invokeType.InvokeMember("EntityType", BindingFlags.GetProperty, null, m_oThis, null);
				// Returned as a plain int, not an enum, so this wrapper attaches no meaning to the
				// number.
				return (int)invokeResult;
			}
		}

		public virtual Mirilix.Interop.acad.ACAD_COLOR color
		{
			get
			{
				System.Type invokeType = m_oThis.GetType();
				// The name is sent as the lowercase string color. No BindingFlags.IgnoreCase is
				// given, so for a managed target the lookup is case-sensitive and must match this
				// spelling exactly.
				object invokeResult = invokeType.InvokeMember("color", BindingFlags.GetProperty, null, m_oThis, null);
				return (Mirilix.Interop.acad.ACAD_COLOR)invokeResult;
			}
			set
			{
				System.Type invokeType = m_oThis.GetType();
				invokeType.InvokeMember("color", BindingFlags.SetProperty, null, m_oThis, new object[] 
				{
					value
				});
			}
		}

		public virtual object Normal
		{
			get
			{
				System.Type invokeType = m_oThis.GetType();
				object invokeResult = invokeType.InvokeMember("Normal", BindingFlags.GetProperty, null, m_oThis, null);
				// Returned as object with no conversion, so the caller receives whatever structure
				// the target returns.
				return (object)invokeResult;
			}
			set
			{
				System.Type invokeType = m_oThis.GetType();
				// No check or copy is made; the object the caller passes goes to the target as it
				// is.
				invokeType.InvokeMember("Normal", BindingFlags.SetProperty, null, m_oThis, new object[] 
				{
					value
				});
			}
		}

		public virtual double Rotation
		{
			get
			{
				System.Type invokeType = m_oThis.GetType();
				object invokeResult = invokeType.InvokeMember("Rotation", BindingFlags.GetProperty, null, m_oThis, null);
				// Uses the same exact-type rule as the other double getters. A boxed float or int
				// result throws InvalidCastException instead of widening.
				return (double)invokeResult;
			}
			set
			{
				System.Type invokeType = m_oThis.GetType();
				invokeType.InvokeMember("Rotation", BindingFlags.SetProperty, null, m_oThis, new object[] 
				{
					value
				});
			}
		}

		public virtual object TextPosition
		{
			get
			{
				System.Type invokeType = m_oThis.GetType();
				object invokeResult = invokeType.InvokeMember("TextPosition", BindingFlags.GetProperty, null, m_oThis, null);
				return (object)invokeResult;
			}
			set
			{
				System.Type invokeType = m_oThis.GetType();
				// As with Normal, the position object is forwarded untouched, and any validation
				// happens in the target.
				invokeType.InvokeMember("TextPosition", BindingFlags.SetProperty, null, m_oThis, new object[] 
				{
					value
				});
			}
		}

		public virtual double TextRotation
		{
			get
			{
				System.Type invokeType = m_oThis.GetType();
				object invokeResult = invokeType.InvokeMember("TextRotation", BindingFlags.GetProperty, null, m_oThis, null);
				return (double)invokeResult;
			}
			set
			{
				System.Type invokeType = m_oThis.GetType();
				invokeType.InvokeMember("TextRotation", BindingFlags.SetProperty, null, m_oThis, new object[] 
				{
					value
				});
			}
		}

		public virtual string TextOverride
		{
			get
			{
				System.Type invokeType = m_oThis.GetType();
				object invokeResult = invokeType.InvokeMember("TextOverride", BindingFlags.GetProperty, null, m_oThis, null);
				return (string)invokeResult;
			}
			set
			{
				System.Type invokeType = m_oThis.GetType();
				// Strings of any length, including empty ones, are forwarded without trimming or
				// checking.
				invokeType.InvokeMember("TextOverride", BindingFlags.SetProperty, null, m_oThis, new object[] 
				{
					value
				});
			}
		}

		public virtual string StyleName
		{
			get
			{
				System.Type invokeType = m_oThis.GetType();
				object invokeResult = invokeType.InvokeMember("StyleName", BindingFlags.GetProperty, null, m_oThis, null);
				return (string)invokeResult;
			}
			set
			{
				System.Type invokeType = m_oThis.GetType();
				// Each property setter performs a single SetProperty call with no read-back, so
				// the wrapper cannot tell whether the target kept the value.
				invokeType.InvokeMember("StyleName", BindingFlags.SetProperty, null, m_oThis, new object[] 
				{
					value
				});
			}
		}

		public virtual Mirilix.Interop.acad.ACAD_COLOR TextColor
		{
			get
			{
				System.Type invokeType = m_oThis.GetType();
				object invokeResult = invokeType.InvokeMember("TextColor", BindingFlags.GetProperty, null, m_oThis, null);
				return (Mirilix.Interop.acad.ACAD_COLOR)invokeResult;
			}
			set
			{
				System.Type invokeType = m_oThis.GetType();
				// Uses the same ACAD_COLOR enum as color. The two are separate properties, so
				// setting one sends no call for the other.
				invokeType.InvokeMember("TextColor", BindingFlags.SetProperty, null, m_oThis, new object[] 
				{
					value
				});
			}
		}

		public virtual string DecimalSeparator
		{
			get
			{
				System.Type invokeType = m_oThis.GetType();
				object invokeResult = invokeType.InvokeMember("DecimalSeparator", BindingFlags.GetProperty, null, m_oThis, null);
				return (string)invokeResult;
			}
			set
			{
				System.Type invokeType = m_oThis.GetType();
				// The separator string is passed as given, and nothing here limits it to one
				// character.
				invokeType.InvokeMember("DecimalSeparator", BindingFlags.SetProperty, null, m_oThis, new object[] 
				{
					value
				});
			}
		}

		public virtual double TextGap
		{
			get
			{
				System.Type invokeType = m_oThis.GetType();
				object invokeResult = invokeType.InvokeMember("TextGap", BindingFlags.GetProperty, null, m_oThis, null);
				return (double)invokeResult;
			}
			set
			{
				System.Type invokeType = m_oThis.GetType();
				invokeType.InvokeMember("TextGap", BindingFlags.SetProperty, null, m_oThis, new object[] 
				{
					value
				});
			}
		}

		public virtual string TextPrefix
		{
			get
			{
				System.Type invokeType = m_oThis.GetType();
				object invokeResult = invokeType.InvokeMember("TextPrefix", BindingFlags.GetProperty, null, m_oThis, null);
				return (string)invokeResult;
			}
			set
			{
				System.Type invokeType = m_oThis.GetType();
				invokeType.InvokeMember("TextPrefix", BindingFlags.SetProperty, null, m_oThis, new object[] 
				{
					value
				});
			}
		}

		public virtual string TextSuffix
		{
			get
			{
				System.Type invokeType = m_oThis.GetType();
				object invokeResult = invokeType.InvokeMember("TextSuffix", BindingFlags.GetProperty, null, m_oThis, null);
				return (string)invokeResult;
			}
			set
			{
				System.Type invokeType = m_oThis.GetType();
				invokeType.InvokeMember("TextSuffix", BindingFlags.SetProperty, null, m_oThis, new object[] 
				{
					value
				});
			}
		}

		public virtual double ScaleFactor
		{
			get
			{
				System.Type invokeType = m_oThis.GetType();
				object invokeResult = invokeType.InvokeMember("ScaleFactor", BindingFlags.GetProperty, null, m_oThis, null);
				return (double)invokeResult;
			}
			set
			{
				System.Type invokeType = m_oThis.GetType();
				// This is the property's setter. Inside ScaleEntity further down, the same name
				// refers to that method's parameter instead.
				invokeType.InvokeMember("ScaleFactor", BindingFlags.SetProperty, null, m_oThis, new object[] 
				{
					value
				});
			}
		}

		public virtual Mirilix.Interop.acad.AcDimVerticalJustification VerticalTextPosition
		{
			get
			{
				System.Type invokeType = m_oThis.GetType();
				object invokeResult = invokeType.InvokeMember("VerticalTextPosition", BindingFlags.GetProperty, null, m_oThis, null);
				// The unbox follows the same enum rule as Lineweight: an integral value the enum
				// does not name still comes through.
				return (Mirilix.Interop.acad.AcDimVerticalJustification)invokeResult;
			}
			set
			{
				System.Type invokeType = m_oThis.GetType();
				invokeType.InvokeMember("VerticalTextPosition", BindingFlags.SetProperty, null, m_oThis, new object[] 
				{
					value
				});
			}
		}

		public virtual Mirilix.Interop.acad.AcDimPrecision TolerancePrecision
		{
			get
			{
				System.Type invokeType = m_oThis.GetType();
				object invokeResult = invokeType.InvokeMember("TolerancePrecision", BindingFlags.GetProperty, null, m_oThis, null);
				// TolerancePrecision and TextPrecision share the AcDimPrecision type but are
				// separate members, forwarded independently.
				return (Mirilix.Interop.acad.AcDimPrecision)invokeResult;
			}
			set
			{
				System.Type invokeType = m_oThis.GetType();
				invokeType.InvokeMember("TolerancePrecision", BindingFlags.SetProperty, null, m_oThis, new object[] 
				{
					value
				});
			}
		}

		public virtual double ToleranceHeightScale
		{
			get
			{
				System.Type invokeType = m_oThis.GetType();
				object invokeResult = invokeType.InvokeMember("ToleranceHeightScale", BindingFlags.GetProperty, null, m_oThis, null);
				return (double)invokeResult;
			}
			set
			{
				System.Type invokeType = m_oThis.GetType();
				invokeType.InvokeMember("ToleranceHeightScale", BindingFlags.SetProperty, null, m_oThis, new object[] 
				{
					value
				});
			}
		}

		public virtual double ToleranceLowerLimit
		{
			get
			{
				System.Type invokeType = m_oThis.GetType();
				object invokeResult = invokeType.InvokeMember("ToleranceLowerLimit", BindingFlags.GetProperty, null, m_oThis, null);
				return (double)invokeResult;
			}
			set
			{
				System.Type invokeType = m_oThis.GetType();
				// The lower and upper tolerance limits are separate properties, each forwarded on
				// its own. Nothing here keeps lower below upper, so any pair of values, set in
				// either order, is passed straight through.
				invokeType.InvokeMember("ToleranceLowerLimit", BindingFlags.SetProperty, null, m_oThis, new object[] 
				{
					value
				});
			}
		}

		public virtual Mirilix.Interop.acad.AcDimTextMovement TextMovement
		{
			get
			{
				System.Type invokeType = m_oThis.GetType();
				object invokeResult = invokeType.InvokeMember("TextMovement", BindingFlags.GetProperty, null, m_oThis, null);
				return (Mirilix.Interop.acad.AcDimTextMovement)invokeResult;
			}
			set
			{
				System.Type invokeType = m_oThis.GetType();
				invokeType.InvokeMember("TextMovement", BindingFlags.SetProperty, null, m_oThis, new object[] 
				{
					value
				});
			}
		}

		public virtual Mirilix.Interop.acad.AcDimToleranceMethod ToleranceDisplay
		{
			get
			{
				System.Type invokeType = m_oThis.GetType();
				object invokeResult = invokeType.InvokeMember("ToleranceDisplay", BindingFlags.GetProperty, null, m_oThis, null);
				return (Mirilix.Interop.acad.AcDimToleranceMethod)invokeResult;
			}
			set
			{
				System.Type invokeType = m_oThis.GetType();
				invokeType.InvokeMember("ToleranceDisplay", BindingFlags.SetProperty, null, m_oThis, new object[] 
				{
					value
				});
			}
		}

		public virtual Mirilix.Interop.acad.AcDimToleranceJustify ToleranceJustification
		{
			get
			{
				System.Type invokeType = m_oThis.GetType();
				object invokeResult = invokeType.InvokeMember("ToleranceJustification", BindingFlags.GetProperty, null, m_oThis, null);
				return (Mirilix.Interop.acad.AcDimToleranceJustify)invokeResult;
			}
			set
			{
				System.Type invokeType = m_oThis.GetType();
				invokeType.InvokeMember("ToleranceJustification", BindingFlags.SetProperty, null, m_oThis, new object[] 
				{
					value
				});
			}
		}

		public virtual double ToleranceUpperLimit
		{
			get
			{
				System.Type invokeType = m_oThis.GetType();
				object invokeResult = invokeType.InvokeMember("ToleranceUpperLimit", BindingFlags.GetProperty, null, m_oThis, null);
				return (double)invokeResult;
			}
			set
			{
				System.Type invokeType = m_oThis.GetType();
				// This setter stands alone, like the lower limit's: one call per assignment, with
				// no cross-check against the other limit.
				invokeType.InvokeMember("ToleranceUpperLimit", BindingFlags.SetProperty, null, m_oThis, new object[] 
				{
					value
				});
			}
		}

		public virtual string TextStyle
		{
			get
			{
				System.Type invokeType = m_oThis.GetType();
				object invokeResult = invokeType.InvokeMember("TextStyle", BindingFlags.GetProperty, null, m_oThis, null);
				return (string)invokeResult;
			}
			set
			{
				System.Type invokeType = m_oThis.GetType();
				invokeType.InvokeMember("TextStyle", BindingFlags.SetProperty, null, m_oThis, new object[] 
				{
					value
				});
			}
		}

		public virtual double TextHeight
		{
			get
			{
				System.Type invokeType = m_oThis.GetType();
				object invokeResult = invokeType.InvokeMember("TextHeight", BindingFlags.GetProperty, null, m_oThis, null);
				return (double)invokeResult;
			}
			set
			{
				System.Type invokeType = m_oThis.GetType();
				invokeType.InvokeMember("TextHeight", BindingFlags.SetProperty, null, m_oThis, new object[] 
				{
					value
				});
			}
		}

		public virtual bool SuppressLeadingZeros
		{
			get
			{
				System.Type invokeType = m_oThis.GetType();
				object invokeResult = invokeType.InvokeMember("SuppressLeadingZeros", BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)invokeResult;
			}
			set
			{
				System.Type invokeType = m_oThis.GetType();
				// The four zero-suppression flags, leading and trailing for text and for
				// tolerance, are independent booleans. Each assignment sends exactly one call.
				invokeType.InvokeMember("SuppressLeadingZeros", BindingFlags.SetProperty, null, m_oThis, new object[] 
				{
					value
				});
			}
		}

		public virtual bool SuppressTrailingZeros
		{
			get
			{
				System.Type invokeType = m_oThis.GetType();
				object invokeResult = invokeType.InvokeMember("SuppressTrailingZeros", BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)invokeResult;
			}
			set
			{
				System.Type invokeType = m_oThis.GetType();
				invokeType.InvokeMember("SuppressTrailingZeros", BindingFlags.SetProperty, null, m_oThis, new object[] 
				{
					value
				});
			}
		}

		public virtual bool ToleranceSuppressLeadingZeros
		{
			get
			{
				System.Type invokeType = m_oThis.GetType();
				object invokeResult = invokeType.InvokeMember("ToleranceSuppressLeadingZeros", BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)invokeResult;
			}
			set
			{
				System.Type invokeType = m_oThis.GetType();
				invokeType.InvokeMember("ToleranceSuppressLeadingZeros", BindingFlags.SetProperty, null, m_oThis, new object[] 
				{
					value
				});
			}
		}

		public virtual bool ToleranceSuppressTrailingZeros
		{
			get
			{
				System.Type invokeType = m_oThis.GetType();
				object invokeResult = invokeType.InvokeMember("ToleranceSuppressTrailingZeros", BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)invokeResult;
			}
			set
			{
				System.Type invokeType = m_oThis.GetType();
				invokeType.InvokeMember("ToleranceSuppressTrailingZeros", BindingFlags.SetProperty, null, m_oThis, new object[] 
				{
					value
				});
			}
		}

		public virtual bool TextFill
		{
			get
			{
				System.Type invokeType = m_oThis.GetType();
				object invokeResult = invokeType.InvokeMember("TextFill", BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)invokeResult;
			}
			set
			{
				System.Type invokeType = m_oThis.GetType();
				// TextFill and TextFillColor are forwarded independently, and this wrapper makes
				// no link between setting one and the other.
				invokeType.InvokeMember("TextFill", BindingFlags.SetProperty, null, m_oThis, new object[] 
				{
					value
				});
			}
		}

		public virtual Mirilix.Interop.acad.ACAD_COLOR TextFillColor
		{
			get
			{
				System.Type invokeType = m_oThis.GetType();
				object invokeResult = invokeType.InvokeMember("TextFillColor", BindingFlags.GetProperty, null, m_oThis, null);
				return (Mirilix.Interop.acad.ACAD_COLOR)invokeResult;
			}
			set
			{
				System.Type invokeType = m_oThis.GetType();
				invokeType.InvokeMember("TextFillColor", BindingFlags.SetProperty, null, m_oThis, new object[] 
				{
					value
				});
			}
		}

		public virtual bool DimTxtDirection
		{
			get
			{
				System.Type invokeType = m_oThis.GetType();
				object invokeResult = invokeType.InvokeMember("DimTxtDirection", BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)invokeResult;
			}
			set
			{
				System.Type invokeType = m_oThis.GetType();
				invokeType.InvokeMember("DimTxtDirection", BindingFlags.SetProperty, null, m_oThis, new object[] 
				{
					value
				});
			}
		}

		public virtual object ExtLine1StartPoint
		{
			get
			{
				System.Type invokeType = m_oThis.GetType();
				object invokeResult = invokeType.InvokeMember("ExtLine1StartPoint", BindingFlags.GetProperty, null, m_oThis, null);
				return (object)invokeResult;
			}
			set
			{
				System.Type invokeType = m_oThis.GetType();
				// The four extension-line point properties are separate members. Updating several
				// points sends several calls, in the order they are written.
				invokeType.InvokeMember("ExtLine1StartPoint", BindingFlags.SetProperty, null, m_oThis, new object[] 
				{
					value
				});
			}
		}

		public virtual object ExtLine1EndPoint
		{
			get
			{
				System.Type invokeType = m_oThis.GetType();
				object invokeResult = invokeType.InvokeMember("ExtLine1EndPoint", BindingFlags.GetProperty, null, m_oThis, null);
				return (object)invokeResult;
			}
			set
			{
				System.Type invokeType = m_oThis.GetType();
				invokeType.InvokeMember("ExtLine1EndPoint", BindingFlags.SetProperty, null, m_oThis, new object[] 
				{
					value
				});
			}
		}

		public virtual object ExtLine2StartPoint
		{
			get
			{
				System.Type invokeType = m_oThis.GetType();
				object invokeResult = invokeType.InvokeMember("ExtLine2StartPoint", BindingFlags.GetProperty, null, m_oThis, null);
				return (object)invokeResult;
			}
			set
			{
				System.Type invokeType = m_oThis.GetType();
				invokeType.InvokeMember("ExtLine2StartPoint", BindingFlags.SetProperty, null, m_oThis, new object[] 
				{
					value
				});
			}
		}

		public virtual object ExtLine2EndPoint
		{
			get
			{
				System.Type invokeType = m_oThis.GetType();
				object invokeResult = invokeType.InvokeMember("ExtLine2EndPoint", BindingFlags.GetProperty, null, m_oThis, null);
				return (object)invokeResult;
			}
			set
			{
				System.Type invokeType = m_oThis.GetType();
				invokeType.InvokeMember("ExtLine2EndPoint", BindingFlags.SetProperty, null, m_oThis, new object[] 
				{
					value
				});
			}
		}

		public virtual Mirilix.Interop.acad.AcAngleUnits AngleFormat
		{
			get
			{
				System.Type invokeType = m_oThis.GetType();
				object invokeResult = invokeType.InvokeMember("AngleFormat", BindingFlags.GetProperty, null, m_oThis, null);
				return (Mirilix.Interop.acad.AcAngleUnits)invokeResult;
			}
			set
			{
				System.Type invokeType = m_oThis.GetType();
				// The enum is boxed and sent as it is; the numeric value is not checked against
				// the enum's defined members.
				invokeType.InvokeMember("AngleFormat", BindingFlags.SetProperty, null, m_oThis, new object[] 
				{
					value
				});
			}
		}

		public virtual Mirilix.Interop.acad.ACAD_COLOR DimensionLineColor
		{
			get
			{
				System.Type invokeType = m_oThis.GetType();
				object invokeResult = invokeType.InvokeMember("DimensionLineColor", BindingFlags.GetProperty, null, m_oThis, null);
				return (Mirilix.Interop.acad.ACAD_COLOR)invokeResult;
			}
			set
			{
				System.Type invokeType = m_oThis.GetType();
				invokeType.InvokeMember("DimensionLineColor", BindingFlags.SetProperty, null, m_oThis, new object[] 
				{
					value
				});
			}
		}

		public virtual Mirilix.Interop.acad.ACAD_COLOR ExtensionLineColor
		{
			get
			{
				System.Type invokeType = m_oThis.GetType();
				object invokeResult = invokeType.InvokeMember("ExtensionLineColor", BindingFlags.GetProperty, null, m_oThis, null);
				return (Mirilix.Interop.acad.ACAD_COLOR)invokeResult;
			}
			set
			{
				System.Type invokeType = m_oThis.GetType();
				invokeType.InvokeMember("ExtensionLineColor", BindingFlags.SetProperty, null, m_oThis, new object[] 
				{
					value
				});
			}
		}

		public virtual double ExtensionLineExtend
		{
			get
			{
				System.Type invokeType = m_oThis.GetType();
				object invokeResult = invokeType.InvokeMember("ExtensionLineExtend", BindingFlags.GetProperty, null, m_oThis, null);
				return (double)invokeResult;
			}
			set
			{
				System.Type invokeType = m_oThis.GetType();
				invokeType.InvokeMember("ExtensionLineExtend", BindingFlags.SetProperty, null, m_oThis, new object[] 
				{
					value
				});
			}
		}

		public virtual Mirilix.Interop.acad.AcDimFit Fit
		{
			get
			{
				System.Type invokeType = m_oThis.GetType();
				object invokeResult = invokeType.InvokeMember("Fit", BindingFlags.GetProperty, null, m_oThis, null);
				return (Mirilix.Interop.acad.AcDimFit)invokeResult;
			}
			set
			{
				System.Type invokeType = m_oThis.GetType();
				// Uses the same enum pattern as the other setters: the boxed AcDimFit value is
				// sent without validation.
				invokeType.InvokeMember("Fit", BindingFlags.SetProperty, null, m_oThis, new object[] 
				{
					value
				});
			}
		}

		public virtual Mirilix.Interop.acad.AcDimHorizontalJustification HorizontalTextPosition
		{
			get
			{
				System.Type invokeType = m_oThis.GetType();
				object invokeResult = invokeType.InvokeMember("HorizontalTextPosition", BindingFlags.GetProperty, null, m_oThis, null);
				return (Mirilix.Interop.acad.AcDimHorizontalJustification)invokeResult;
			}
			set
			{
				System.Type invokeType = m_oThis.GetType();
				invokeType.InvokeMember("HorizontalTextPosition", BindingFlags.SetProperty, null, m_oThis, new object[] 
				{
					value
				});
			}
		}

		public virtual Mirilix.Interop.acad.ACAD_LWEIGHT ExtensionLineWeight
		{
			get
			{
				System.Type invokeType = m_oThis.GetType();
				object invokeResult = invokeType.InvokeMember("ExtensionLineWeight", BindingFlags.GetProperty, null, m_oThis, null);
				return (Mirilix.Interop.acad.ACAD_LWEIGHT)invokeResult;
			}
			set
			{
				System.Type invokeType = m_oThis.GetType();
				invokeType.InvokeMember("ExtensionLineWeight", BindingFlags.SetProperty, null, m_oThis, new object[] 
				{
					value
				});
			}
		}

		public virtual bool DimLine1Suppress
		{
			get
			{
				System.Type invokeType = m_oThis.GetType();
				object invokeResult = invokeType.InvokeMember("DimLine1Suppress", BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)invokeResult;
			}
			set
			{
				System.Type invokeType = m_oThis.GetType();
				// The dimension-line and extension-line suppress flags are four independent
				// booleans, each forwarded on its own call.
				invokeType.InvokeMember("DimLine1Suppress", BindingFlags.SetProperty, null, m_oThis, new object[] 
				{
					value
				});
			}
		}

		public virtual bool DimLine2Suppress
		{
			get
			{
				System.Type invokeType = m_oThis.GetType();
				object invokeResult = invokeType.InvokeMember("DimLine2Suppress", BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)invokeResult;
			}
			set
			{
				System.Type invokeType = m_oThis.GetType();
				invokeType.InvokeMember("DimLine2Suppress", BindingFlags.SetProperty, null, m_oThis, new object[] 
				{
					value
				});
			}
		}

		public virtual bool ExtLine1Suppress
		{
			get
			{
				System.Type invokeType = m_oThis.GetType();
				object invokeResult = invokeType.InvokeMember("ExtLine1Suppress", BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)invokeResult;
			}
			set
			{
				System.Type invokeType = m_oThis.GetType();
				invokeType.InvokeMember("ExtLine1Suppress", BindingFlags.SetProperty, null, m_oThis, new object[] 
				{
					value
				});
			}
		}

		public virtual bool ExtLine2Suppress
		{
			get
			{
				System.Type invokeType = m_oThis.GetType();
				object invokeResult = invokeType.InvokeMember("ExtLine2Suppress", BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)invokeResult;
			}
			set
			{
				System.Type invokeType = m_oThis.GetType();
				invokeType.InvokeMember("ExtLine2Suppress", BindingFlags.SetProperty, null, m_oThis, new object[] 
				{
					value
				});
			}
		}

		public virtual bool DimLineInside
		{
			get
			{
				System.Type invokeType = m_oThis.GetType();
				object invokeResult = invokeType.InvokeMember("DimLineInside", BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)invokeResult;
			}
			set
			{
				System.Type invokeType = m_oThis.GetType();
				invokeType.InvokeMember("DimLineInside", BindingFlags.SetProperty, null, m_oThis, new object[] 
				{
					value
				});
			}
		}

		public virtual bool TextInsideAlign
		{
			get
			{
				System.Type invokeType = m_oThis.GetType();
				object invokeResult = invokeType.InvokeMember("TextInsideAlign", BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)invokeResult;
			}
			set
			{
				System.Type invokeType = m_oThis.GetType();
				invokeType.InvokeMember("TextInsideAlign", BindingFlags.SetProperty, null, m_oThis, new object[] 
				{
					value
				});
			}
		}

		public virtual bool TextInside
		{
			get
			{
				System.Type invokeType = m_oThis.GetType();
				object invokeResult = invokeType.InvokeMember("TextInside", BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)invokeResult;
			}
			set
			{
				System.Type invokeType = m_oThis.GetType();
				// TextInside, TextInsideAlign, TextOutsideAlign and ForceLineInside are separate
				// members. Any interaction among them is decided by the target, not here.
				invokeType.InvokeMember("TextInside", BindingFlags.SetProperty, null, m_oThis, new object[] 
				{
					value
				});
			}
		}

		public virtual bool ForceLineInside
		{
			get
			{
				System.Type invokeType = m_oThis.GetType();
				object invokeResult = invokeType.InvokeMember("ForceLineInside", BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)invokeResult;
			}
			set
			{
				System.Type invokeType = m_oThis.GetType();
				invokeType.InvokeMember("ForceLineInside", BindingFlags.SetProperty, null, m_oThis, new object[] 
				{
					value
				});
			}
		}

		public virtual bool TextOutsideAlign
		{
			get
			{
				System.Type invokeType = m_oThis.GetType();
				object invokeResult = invokeType.InvokeMember("TextOutsideAlign", BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)invokeResult;
			}
			set
			{
				System.Type invokeType = m_oThis.GetType();
				invokeType.InvokeMember("TextOutsideAlign", BindingFlags.SetProperty, null, m_oThis, new object[] 
				{
					value
				});
			}
		}

		public virtual Mirilix.Interop.acad.AcDimPrecision TextPrecision
		{
			get
			{
				System.Type invokeType = m_oThis.GetType();
				object invokeResult = invokeType.InvokeMember("TextPrecision", BindingFlags.GetProperty, null, m_oThis, null);
				return (Mirilix.Interop.acad.AcDimPrecision)invokeResult;
			}
			set
			{
				System.Type invokeType = m_oThis.GetType();
				invokeType.InvokeMember("TextPrecision", BindingFlags.SetProperty, null, m_oThis, new object[] 
				{
					value
				});
			}
		}

		public virtual double ExtensionLineOffset
		{
			get
			{
				System.Type invokeType = m_oThis.GetType();
				object invokeResult = invokeType.InvokeMember("ExtensionLineOffset", BindingFlags.GetProperty, null, m_oThis, null);
				return (double)invokeResult;
			}
			set
			{
				System.Type invokeType = m_oThis.GetType();
				invokeType.InvokeMember("ExtensionLineOffset", BindingFlags.SetProperty, null, m_oThis, new object[] 
				{
					value
				});
			}
		}

		public virtual Mirilix.Interop.acad.ACAD_LWEIGHT DimensionLineWeight
		{
			get
			{
				System.Type invokeType = m_oThis.GetType();
				object invokeResult = invokeType.InvokeMember("DimensionLineWeight", BindingFlags.GetProperty, null, m_oThis, null);
				return (Mirilix.Interop.acad.ACAD_LWEIGHT)invokeResult;
			}
			set
			{
				System.Type invokeType = m_oThis.GetType();
				invokeType.InvokeMember("DimensionLineWeight", BindingFlags.SetProperty, null, m_oThis, new object[] 
				{
					value
				});
			}
		}

		public virtual double ArrowheadSize
		{
			get
			{
				System.Type invokeType = m_oThis.GetType();
				object invokeResult = invokeType.InvokeMember("ArrowheadSize", BindingFlags.GetProperty, null, m_oThis, null);
				return (double)invokeResult;
			}
			set
			{
				System.Type invokeType = m_oThis.GetType();
				// Forwards the double unchanged; zero or negative sizes are not filtered.
				invokeType.InvokeMember("ArrowheadSize", BindingFlags.SetProperty, null, m_oThis, new object[] 
				{
					value
				});
			}
		}

		public virtual Mirilix.Interop.acad.AcDimArrowheadType Arrowhead1Type
		{
			get
			{
				System.Type invokeType = m_oThis.GetType();
				object invokeResult = invokeType.InvokeMember("Arrowhead1Type", BindingFlags.GetProperty, null, m_oThis, null);
				return (Mirilix.Interop.acad.AcDimArrowheadType)invokeResult;
			}
			set
			{
				System.Type invokeType = m_oThis.GetType();
				invokeType.InvokeMember("Arrowhead1Type", BindingFlags.SetProperty, null, m_oThis, new object[] 
				{
					value
				});
			}
		}

		public virtual Mirilix.Interop.acad.AcDimArrowheadType Arrowhead2Type
		{
			get
			{
				System.Type invokeType = m_oThis.GetType();
				object invokeResult = invokeType.InvokeMember("Arrowhead2Type", BindingFlags.GetProperty, null, m_oThis, null);
				return (Mirilix.Interop.acad.AcDimArrowheadType)invokeResult;
			}
			set
			{
				System.Type invokeType = m_oThis.GetType();
				invokeType.InvokeMember("Arrowhead2Type", BindingFlags.SetProperty, null, m_oThis, new object[] 
				{
					value
				});
			}
		}

		public virtual double Measurement
		{
			get
			{
				System.Type invokeType = m_oThis.GetType();
				object invokeResult = invokeType.InvokeMember("Measurement", BindingFlags.GetProperty, null, m_oThis, null);
				// Read-only here like Handle, so assignment does not compile. The result must
				// unbox exactly as a double.
				return (double)invokeResult;
			}
		}

		public virtual string Arrowhead1Block
		{
			get
			{
				System.Type invokeType = m_oThis.GetType();
				object invokeResult = invokeType.InvokeMember("Arrowhead1Block", BindingFlags.GetProperty, null, m_oThis, null);
				return (string)invokeResult;
			}
			set
			{
				System.Type invokeType = m_oThis.GetType();
				// The block name string is forwarded as given, and this wrapper does not check
				// that it names anything.
				invokeType.InvokeMember("Arrowhead1Block", BindingFlags.SetProperty, null, m_oThis, new object[] 
				{
					value
				});
			}
		}

		public virtual string Arrowhead2Block
		{
			get
			{
				System.Type invokeType = m_oThis.GetType();
				object invokeResult = invokeType.InvokeMember("Arrowhead2Block", BindingFlags.GetProperty, null, m_oThis, null);
				return (string)invokeResult;
			}
			set
			{
				System.Type invokeType = m_oThis.GetType();
				invokeType.InvokeMember("Arrowhead2Block", BindingFlags.SetProperty, null, m_oThis, new object[] 
				{
					value
				});
			}
		}

		public virtual string DimensionLinetype
		{
			get
			{
				System.Type invokeType = m_oThis.GetType();
				object invokeResult = invokeType.InvokeMember("DimensionLinetype", BindingFlags.GetProperty, null, m_oThis, null);
				return (string)invokeResult;
			}
			set
			{
				System.Type invokeType = m_oThis.GetType();
				invokeType.InvokeMember("DimensionLinetype", BindingFlags.SetProperty, null, m_oThis, new object[] 
				{
					value
				});
			}
		}

		public virtual string ExtLine1Linetype
		{
			get
			{
				System.Type invokeType = m_oThis.GetType();
				object invokeResult = invokeType.InvokeMember("ExtLine1Linetype", BindingFlags.GetProperty, null, m_oThis, null);
				return (string)invokeResult;
			}
			set
			{
				System.Type invokeType = m_oThis.GetType();
				// Each extension-line linetype is set separately from DimensionLinetype; one
				// assignment sends one call.
				invokeType.InvokeMember("ExtLine1Linetype", BindingFlags.SetProperty, null, m_oThis, new object[] 
				{
					value
				});
			}
		}

		public virtual string ExtLine2Linetype
		{
			get
			{
				System.Type invokeType = m_oThis.GetType();
				object invokeResult = invokeType.InvokeMember("ExtLine2Linetype", BindingFlags.GetProperty, null, m_oThis, null);
				return (string)invokeResult;
			}
			set
			{
				System.Type invokeType = m_oThis.GetType();
				invokeType.InvokeMember("ExtLine2Linetype", BindingFlags.SetProperty, null, m_oThis, new object[] 
				{
					value
				});
			}
		}

		public virtual bool ExtLineFixedLenSuppress
		{
			get
			{
				System.Type invokeType = m_oThis.GetType();
				object invokeResult = invokeType.InvokeMember("ExtLineFixedLenSuppress", BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)invokeResult;
			}
			set
			{
				System.Type invokeType = m_oThis.GetType();
				invokeType.InvokeMember("ExtLineFixedLenSuppress", BindingFlags.SetProperty, null, m_oThis, new object[] 
				{
					value
				});
			}
		}

		public virtual double ExtLineFixedLen
		{
			get
			{
				System.Type invokeType = m_oThis.GetType();
				object invokeResult = invokeType.InvokeMember("ExtLineFixedLen", BindingFlags.GetProperty, null, m_oThis, null);
				return (double)invokeResult;
			}
			set
			{
				System.Type invokeType = m_oThis.GetType();
				// ExtLineFixedLen and ExtLineFixedLenSuppress are forwarded independently, and
				// setting the length does not change the flag.
				invokeType.InvokeMember("ExtLineFixedLen", BindingFlags.SetProperty, null, m_oThis, new object[] 
				{
					value
				});
			}
		}

		public virtual bool DimConstrForm
		{
			get
			{
				System.Type invokeType = m_oThis.GetType();
				object invokeResult = invokeType.InvokeMember("DimConstrForm", BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)invokeResult;
			}
			set
			{
				System.Type invokeType = m_oThis.GetType();
				invokeType.InvokeMember("DimConstrForm", BindingFlags.SetProperty, null, m_oThis, new object[] 
				{
					value
				});
			}
		}

		public virtual bool DimConstrReference
		{
			get
			{
				System.Type invokeType = m_oThis.GetType();
				object invokeResult = invokeType.InvokeMember("DimConstrReference", BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)invokeResult;
			}
			set
			{
				System.Type invokeType = m_oThis.GetType();
				invokeType.InvokeMember("DimConstrReference", BindingFlags.SetProperty, null, m_oThis, new object[] 
				{
					value
				});
			}
		}

		public virtual string DimConstrName
		{
			get
			{
				System.Type invokeType = m_oThis.GetType();
				object invokeResult = invokeType.InvokeMember("DimConstrName", BindingFlags.GetProperty, null, m_oThis, null);
				return (string)invokeResult;
			}
			set
			{
				System.Type invokeType = m_oThis.GetType();
				// The constraint string properties (name, expression, value, description) are all
				// plain pass-through strings, each with its own call.
				invokeType.InvokeMember("DimConstrName", BindingFlags.SetProperty, null, m_oThis, new object[] 
				{
					value
				});
			}
		}

		public virtual string DimConstrExpression
		{
			get
			{
				System.Type invokeType = m_oThis.GetType();
				object invokeResult = invokeType.InvokeMember("DimConstrExpression", BindingFlags.GetProperty, null, m_oThis, null);
				return (string)invokeResult;
			}
			set
			{
				System.Type invokeType = m_oThis.GetType();
				invokeType.InvokeMember("DimConstrExpression", BindingFlags.SetProperty, null, m_oThis, new object[] 
				{
					value
				});
			}
		}

		public virtual string DimConstrValue
		{
			get
			{
				System.Type invokeType = m_oThis.GetType();
				object invokeResult = invokeType.InvokeMember("DimConstrValue", BindingFlags.GetProperty, null, m_oThis, null);
				return (string)invokeResult;
			}
			set
			{
				System.Type invokeType = m_oThis.GetType();
				invokeType.InvokeMember("DimConstrValue", BindingFlags.SetProperty, null, m_oThis, new object[] 
				{
					value
				});
			}
		}

		public virtual string DimConstrDesc
		{
			get
			{
				System.Type invokeType = m_oThis.GetType();
				object invokeResult = invokeType.InvokeMember("DimConstrDesc", BindingFlags.GetProperty, null, m_oThis, null);
				return (string)invokeResult;
			}
			set
			{
				System.Type invokeType = m_oThis.GetType();
				invokeType.InvokeMember("DimConstrDesc", BindingFlags.SetProperty, null, m_oThis, new object[] 
				{
					value
				});
			}
		}

		public virtual void GetXData(string AppName, out object XDataType, out object XDataValue)
		{
			// Out parameters must be assigned before they are read into the array below. Null also
			// seeds the two slots that the target fills in.
			XDataType = null;
			XDataValue = null;
			System.Type invokeType = m_oThis.GetType();
			object[] invokeParams = new object[] 
			{
				AppName,
				XDataType,
				XDataValue
			};
			// One ParameterModifier covers all three arguments. Index 0, AppName, stays by-value,
			// while indices 1 and 2 are flagged by-ref, so a late-bound COM target can write its
			// results back into invokeParams.
			ParameterModifier parameterModifier = new ParameterModifier(3);
			parameterModifier[1] = true;
			parameterModifier[2] = true;
			ParameterModifier[] parameterModifiers = new ParameterModifier[] 
			{
				parameterModifier
			};
			// This overload also takes a culture, CurrentCulture here, and null named parameters,
			// so the arguments bind purely by position.
			invokeType.InvokeMember("GetXData", BindingFlags.InvokeMethod, null, m_oThis, invokeParams, parameterModifiers, System.Globalization.CultureInfo.CurrentCulture, null);
			// Results are read from the array slots after the call rather than from the locals,
			// because the call writes into the array. A slot the target leaves alone comes back as
			// null.
			XDataType = invokeParams[1];
			XDataValue = invokeParams[2];
		}

		public virtual void SetXData(object XDataType, object XDataValue)
		{
			System.Type invokeType = m_oThis.GetType();
			object[] invokeParams = new object[] 
			{
				XDataType,
				XDataValue
			};
			// No modifiers are given: both arguments go by value and nothing is read back from the
			// array.
			invokeType.InvokeMember("SetXData", BindingFlags.InvokeMethod, null, m_oThis, invokeParams);
		}

		public virtual object MirilixInteropHandle
		{
			get
			{
				// Returns the live field itself, so the value seen here is the same object every
				// forwarding member calls into.
				return m_oThis;
			}
			set
			{
				// Accepts any value, null included. After null is assigned, each forwarding member
				// throws NullReferenceException at m_oThis.GetType(), while == still compares the
				// null handle.
				m_oThis = value;
			}
		}

		#endregion

		#region IAcadEntity Members

		public virtual void Delete()
		{
			System.Type invokeType = m_oThis.GetType();
			// A parameterless call uses an empty argument array. The wrapper keeps its handle
			// afterwards, so later calls still go to the same object.
			object[] invokeParams = new object[0];
			invokeType.InvokeMember("Delete", BindingFlags.InvokeMethod, null, m_oThis, invokeParams);
		}

		public virtual Mirilix.Interop.acad.AcadDictionary GetExtensionDictionary()
		{
			System.Type invokeType = m_oThis.GetType();
			object[] invokeParams = new object[0];
			object invokeResult = invokeType.InvokeMember("GetExtensionDictionary", BindingFlags.InvokeMethod, null, m_oThis, invokeParams);
			// The result is wrapped in a new AcadDictionary on every call, with no null check.
			return new Mirilix.Interop.acad.AcadDictionary(invokeResult);
		}

		public virtual void Erase()
		{
			System.Type invokeType = m_oThis.GetType();
			object[] invokeParams = new object[0];
			// Forwarded exactly like Delete: same empty argument array, and the handle is kept
			// afterwards.
			invokeType.InvokeMember("Erase", BindingFlags.InvokeMethod, null, m_oThis, invokeParams);
		}

		public virtual object ArrayPolar(int NumberOfObjects, double AngleToFill, object CenterPoint)
		{
			System.Type invokeType = m_oThis.GetType();
			object[] invokeParams = new object[]
			{
				NumberOfObjects, 
				AngleToFill, 
				CenterPoint
			};
			// Arguments bind by their position in the array. The result is returned raw, not
			// wrapped.
			object invokeResult = invokeType.InvokeMember("ArrayPolar", BindingFlags.InvokeMethod, null, m_oThis, invokeParams);
			return invokeResult;
		}

		public virtual object ArrayRectangular(int NumberOfRows, int NumberOfColumns, int NumberOfLevels, double DistBetweenRows, double DistBetweenCols, double DistBetweenLevels)
		{
			System.Type invokeType = m_oThis.GetType();
			object[] invokeParams = new object[]
			{
				NumberOfRows, 
				NumberOfColumns, 
				NumberOfLevels, 
				DistBetweenRows, 
				DistBetweenCols, 
				DistBetweenLevels
			};
			// Six positional arguments in this order: rows, columns, levels, then the three
			// distances in the same sequence. Nothing binds by name, so reordering the array would
			// swap their meanings.
			object invokeResult = invokeType.InvokeMember("ArrayRectangular", BindingFlags.InvokeMethod, null, m_oThis, invokeParams);
			return invokeResult;
		}

		public virtual void Highlight(bool HighlightFlag)
		{
			System.Type invokeType = m_oThis.GetType();
			object[] invokeParams = new object[]
			{
				HighlightFlag
			};
			// The bool is boxed and sent, and nothing is returned.
			invokeType.InvokeMember("Highlight", BindingFlags.InvokeMethod, null, m_oThis, invokeParams);
		}

		public virtual object Copy()
		{
			System.Type invokeType = m_oThis.GetType();
			object[] invokeParams = new object[0];
			// Returned raw; this class does not wrap the result in an AcadDimAngular or any other
			// wrapper.
			object invokeResult = invokeType.InvokeMember("Copy", BindingFlags.InvokeMethod, null, m_oThis, invokeParams);
			return invokeResult;
		}

		public virtual void Move(object FromPoint, object ToPoint)
		{
			System.Type invokeType = m_oThis.GetType();
			object[] invokeParams = new object[]
			{
				FromPoint, 
				ToPoint
			};
			// Both point objects are forwarded as given, in from-then-to order.
			invokeType.InvokeMember("Move", BindingFlags.InvokeMethod, null, m_oThis, invokeParams);
		}

		public virtual void Rotate(object BasePoint, double RotationAngle)
		{
			System.Type invokeType = m_oThis.GetType();
			object[] invokeParams = new object[]
			{
				BasePoint, 
				RotationAngle
			};
			// The base point comes first, then the angle as a boxed double.
			invokeType.InvokeMember("Rotate", BindingFlags.InvokeMethod, null, m_oThis, invokeParams);
		}

		public virtual void Rotate3D(object Point1, object Point2, double RotationAngle)
		{
			System.Type invokeType = m_oThis.GetType();
			object[] invokeParams = new object[]
			{
				Point1, 
				Point2,
				RotationAngle
			};
			// The two points come first, then the angle, in the same order as the parameters.
			invokeType.InvokeMember("Rotate3D", BindingFlags.InvokeMethod, null, m_oThis, invokeParams);
		}

		public virtual object Mirror(object Point1, object Point2)
		{
			System.Type invokeType = m_oThis.GetType();
			object[] invokeParams = new object[]
			{
				Point1, 
				Point2
			};
			// Returned raw, as with Copy.
			object invokeResult = invokeType.InvokeMember("Mirror", BindingFlags.InvokeMethod, null, m_oThis, invokeParams);
			return invokeResult;
		}

		public virtual object Mirror3D(object Point1, object Point2, object point3)
		{
			System.Type invokeType = m_oThis.GetType();
			object[] invokeParams = new object[]
			{
				Point1, 
				Point2, 
				point3
			};
			// The three points are passed positionally, and the result is returned unwrapped.
			object invokeResult = invokeType.InvokeMember("Mirror3D", BindingFlags.InvokeMethod, null, m_oThis, invokeParams);
			return invokeResult;
		}

		public virtual void ScaleEntity(object BasePoint, double ScaleFactor)
		{
			System.Type invokeType = m_oThis.GetType();
			object[] invokeParams = new object[]
			{
				BasePoint, 
				ScaleFactor
			};
			// Inside this method, the name ScaleFactor refers to the double parameter, which hides
			// the ScaleFactor property. The call sends the parameter and never reads the property.
			invokeType.InvokeMember("ScaleEntity", BindingFlags.InvokeMethod, null, m_oThis, invokeParams);
		}

		public virtual void TransformBy(object TransformationMatrix)
		{
			System.Type invokeType = m_oThis.GetType();
			object[] invokeParams = new object[]
			{
				TransformationMatrix
			};
			// The matrix object is forwarded unchanged, with no shape or size check.
			invokeType.InvokeMember("TransformBy", BindingFlags.InvokeMethod, null, m_oThis, invokeParams);
		}

		public virtual void Update()
		{
			System.Type invokeType = m_oThis.GetType();
			object[] invokeParams = new object[0];
			// Another empty-array call with no result, forwarded like Delete.
			invokeType.InvokeMember("Update", BindingFlags.InvokeMethod, null, m_oThis, invokeParams);
		}

		public virtual void GetBoundingBox(out object MinPoint, out object MaxPoint)
		{
			// Follows the same pattern as GetXData, but both slots are by-ref and start at index
			// 0, because there is no leading by-value argument.
			MinPoint = null;
			MaxPoint = null;
			System.Type invokeType = m_oThis.GetType();
			object[] invokeParams = new object[] 
			{
				MinPoint, 
				MaxPoint
			};
			ParameterModifier parameterModifier = new ParameterModifier(2);
			parameterModifier[0] = true;
			parameterModifier[1] = true;
			ParameterModifier[] parameterModifiers = new ParameterModifier[] 
			{
				parameterModifier
			};
			// Both slots are flagged by-ref, so a COM target can fill them in before they are
			// copied out below.
			invokeType.InvokeMember("GetBoundingBox", BindingFlags.InvokeMethod, null, m_oThis, invokeParams, parameterModifiers, System.Globalization.CultureInfo.CurrentCulture, null);
			MinPoint = invokeParams[0];
			MaxPoint = invokeParams[1];
		}

		public virtual object IntersectWith(object IntersectObject, Mirilix.Interop.acad.AcExtendOption option)
		{
			System.Type invokeType = m_oThis.GetType();
			object[] invokeParams = new object[]
			{
				IntersectObject, 
				option
			};
			// IntersectObject is passed as given, with no unwrapping, unlike the TrueColor setter;
			// option is boxed as its enum type.
			object invokeResult = invokeType.InvokeMember("IntersectWith", BindingFlags.InvokeMethod, null, m_oThis, invokeParams);
			return invokeResult;
		}
		#endregion
		#region IAcadObject Members

		public virtual string ToString()
		{
			System.Type invokeType = m_oThis.GetType();
			object[] invokeParams = new object[0];
			object invokeResult = invokeType.InvokeMember("ToString", BindingFlags.InvokeMethod, null, m_oThis, invokeParams);
			// Declared virtual without override, so it hides object.ToString rather than replacing
			// it. Calls through an object reference, such as string interpolation or
			// Console.WriteLine(object), run the inherited version; only calls typed as
			// AcadDimAngular reach this forwarding one.
			return (string)invokeResult;
		}

		public virtual object GetLifetimeService()
		{
			System.Type invokeType = m_oThis.GetType();
			object[] invokeParams = new object[0];
			// Forwarded by name, with the result returned raw.
			object invokeResult = invokeType.InvokeMember("GetLifetimeService", BindingFlags.InvokeMethod, null, m_oThis, invokeParams);
			return invokeResult;
		}

		public virtual object InitializeLifetimeService()
		{
			System.Type invokeType = m_oThis.GetType();
			object[] invokeParams = new object[0];
			// Follows the same pattern as GetLifetimeService.
			object invokeResult = invokeType.InvokeMember("InitializeLifetimeService", BindingFlags.InvokeMethod, null, m_oThis, invokeParams);
			return invokeResult;
		}

		public virtual System.Runtime.Remoting.ObjRef CreateObjRef(System.Type requestedType)
		{
			System.Type invokeType = m_oThis.GetType();
			object[] invokeParams = new object[]
			{
				requestedType
			};
			object invokeResult = invokeType.InvokeMember("CreateObjRef", BindingFlags.InvokeMethod, null, m_oThis, invokeParams);
			// The cast lets null through, but a result of any other type throws
			// InvalidCastException.
			return (System.Runtime.Remoting.ObjRef)invokeResult;
		}

		public virtual bool Equals(object obj)
		{
			// Like ToString, this hides object.Equals, so code that calls Equals through an object
			// reference, including collections using the default comparer on object, gets the
			// inherited behaviour.
			System.Type invokeType = m_oThis.GetType();
			object[] invokeParams = new object[]
			{
				obj is AcadDimAngular ? ((AcadDimAngular)obj).MirilixInteropHandle : obj
			};
			// Another wrapper is replaced by the handle it holds before the argument is forwarded.
			object invokeResult = invokeType.InvokeMember("Equals", BindingFlags.InvokeMethod, null, m_oThis, invokeParams);
			return (bool)invokeResult;
		}

		public virtual int GetHashCode()
		{
			// Hides object.GetHashCode in the same way, so hashing through an object reference
			// uses the inherited hash, not this forwarded one.
			System.Type invokeType = m_oThis.GetType();
			object[] invokeParams = new object[0];
			// The hash code comes from the wrapped object. Unlike ==, it does not involve
			// MirilixInteropHandle.
			object invokeResult = invokeType.InvokeMember("GetHashCode", BindingFlags.InvokeMethod, null, m_oThis, invokeParams);
			return (int)invokeResult;
		}

		public virtual System.Type GetType()
		{
			// Here m_oThis.GetType() is the handle's own GetType, not this method, because it is
			// called on the field. Since object.GetType is not virtual, this declaration hides it:
			// wrapper.GetType() yields whatever the handle's GetType returns, while
			// ((object)wrapper).GetType() yields AcadDimAngular.
			System.Type invokeType = m_oThis.GetType();
			object[] invokeParams = new object[0];
			object invokeResult = invokeType.InvokeMember("GetType", BindingFlags.InvokeMethod, null, m_oThis, invokeParams);
			return (System.Type)invokeResult;
		}

		#endregion
	}
}
