/*
 * Wraps one late-bound object handle and presents it through the dimension, entity and object
 * interfaces the class implements. Property reads and writes and method calls are forwarded by
 * name with Type.InvokeMember on the handle's runtime type. The handle given to the constructor is
 * kept in m_oThis, the only state the forwarding members share, and MirilixInteropHandle can read
 * or replace it. Getters unbox the returned value to the declared type or, for a few members, wrap
 * it in a fresh wrapper object; setters pass values through and unwrap the one wrapper-typed
 * argument. Out parameters come back through by-ref slots marked with ParameterModifier, and the
 * Modified event is routed through a lazily built provider over the same handle.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Mirilix.Interop.acad
{
	/// <summary>
	/// ComSourceInterfaces names IAcadObjectEvents as the event interface this class exposes to COM
	/// clients. Guid fixes the class identifier COM sees, so COM registration is tied to this exact
	/// value.
	/// </summary>
	[ComSourceInterfaces(typeof(IAcadObjectEvents))]
	[Guid("9c041f1c-56fc-40fe-82b3-f7d6da78175d")]
	public class AcadDimArcLength : InteropMirilixBase, IAcadDimArcLength, IAcadDimension, IAcadEntity, IAcadObject, IAcadObjectEvents_Event
	{
		/// <summary>
		/// The wrapped object that every forwarding member reflects on. It is set by the
		/// constructor and by the MirilixInteropHandle setter, and nothing here checks it for null,
		/// so a null handle makes the first m_oThis.GetType() call throw NullReferenceException.
		/// </summary>
		private object m_oThis;

		/// <summary>
		/// Created on the first read of EventProvider and reused afterwards, so every Modified
		/// subscription and removal goes to the same provider instance.
		/// </summary>
		private IAcadObjectEvents_EventProvider m_oEventProvider;

		/// <summary>
		/// Backs the Modified event. Reading this property is what creates the provider, so a
		/// wrapper that never has a handler attached never builds one.
		/// </summary>
		public IAcadObjectEvents_EventProvider EventProvider
		{
			get
			{
				// The provider is built once, on first use, from the handle current at that
				// moment. Reassigning MirilixInteropHandle later does not rebind it, so events
				// keep coming from the earlier object.
				if (m_oEventProvider == null)
				{
					m_oEventProvider = new IAcadObjectEvents_EventProvider(m_oThis);
				}
				return m_oEventProvider;
			}
		}

		/// <summary>
		/// Handlers are stored by the provider, not here. A remove also goes through EventProvider,
		/// so even a removal creates the provider if none exists yet.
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
		/// Each cast builds a new wrapper around obj.Value. Two casts of the same ObjectWrapper
		/// therefore give different instances, which still compare equal under == because they hold
		/// the same handle reference.
		/// </summary>
		public static explicit operator AcadDimArcLength(ObjectWrapper obj)
		{
			return new AcadDimArcLength(obj.Value);
		}

		/// <summary>
		/// Two wrappers are equal when they are the same instance or hold the same handle
		/// reference. Example: w1 = new AcadDimArcLength(h) and w2 = new AcadDimArcLength(h) give
		/// w1 == w2 true, while wrappers over two distinct handle objects give false even if the
		/// target would call them equal.
		/// </summary>
		public static bool operator ==(AcadDimArcLength a, AcadDimArcLength b)
		{
			// Handles both the same-instance case and the both-null case, so null == null is true
			// without touching any handle.
			if (object.ReferenceEquals(a, b))
			{
				return true;
			}
			// The casts to object force a reference comparison with null; comparing the typed
			// values would call this operator again and recurse without end.
			if ((object)a == null || (object)b == null)
			{
				return false;
			}
			// MirilixInteropHandle is typed object, so this == is reference equality on the
			// handles, not a call into the target's Equals. It reads through the virtual property,
			// so a subclass that overrides the property changes what is compared.
			return a.MirilixInteropHandle == b.MirilixInteropHandle;
		}

		/// <summary>
		/// Defined as the negation of ==, so the two operators never disagree.
		/// </summary>
		public static bool operator !=(AcadDimArcLength a, AcadDimArcLength b)
		{
			return !(a == b);
		}

		/// <summary>
		/// The same handle goes to the base class and to m_oThis. Later changes through
		/// MirilixInteropHandle update only m_oThis.
		/// </summary>
		public AcadDimArcLength(object acadObjectHandle)
			: base(acadObjectHandle)
		{
			m_oThis = acadObjectHandle;
		}

		/// <summary>
		/// Read-only. The returned value is cast to string: a null result comes back as null, and
		/// any non-string result throws InvalidCastException.
		/// </summary>
		public virtual string Handle
		{
			get
			{
				// m_oThis is typed object, so this call resolves to System.Object.GetType and
				// returns the handle's runtime type. It never reaches the GetType method declared
				// at the end of this class, and the same holds in every member below.
				Type type = m_oThis.GetType();
				// GetProperty with a null binder and null arguments asks for a parameterless
				// property read by name. A name the target lacks fails only at call time, and
				// exceptions thrown inside a managed target arrive wrapped in
				// TargetInvocationException.
				object obj = type.InvokeMember("Handle", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (string)obj;
			}
		}

		public virtual string ObjectName
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("ObjectName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (string)obj;
			}
		}

		/// <summary>
		/// The unbox cast needs the box to hold a long exactly. A boxed 42L unboxes to 42, while a
		/// boxed int 42 throws InvalidCastException, because unboxing does no numeric widening.
		/// </summary>
		public virtual long ObjectID
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("ObjectID", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (long)obj;
			}
		}

		/// <summary>
		/// Returned as the raw object with no wrapper. Callers must wrap it or late-bind it
		/// themselves.
		/// </summary>
		public virtual object Application
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("Application", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return obj;
			}
		}

		/// <summary>
		/// Each read issues a fresh property call and builds a new AcadDatabase around the result.
		/// Repeated reads therefore return distinct wrapper instances, so keep one if the same
		/// wrapper is needed.
		/// </summary>
		public virtual AcadDatabase Database
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("Database", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return new AcadDatabase(obj);
			}
		}

		/// <summary>
		/// Nothing in this class reads this flag. Checking it before calling GetExtensionDictionary
		/// is up to the caller.
		/// </summary>
		public virtual bool HasExtensionDictionary
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("HasExtensionDictionary", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)obj;
			}
		}

		/// <summary>
		/// Unboxed as long, with the same exact-type rule as ObjectID.
		/// </summary>
		public virtual long OwnerID
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("OwnerID", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (long)obj;
			}
		}

		/// <summary>
		/// Like Application, this value is returned unwrapped, as the target gave it.
		/// </summary>
		public virtual object Document
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("Document", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return obj;
			}
		}

		/// <summary>
		/// The getter wraps the result in a new AcadAcCmColor on each read. The setter is the only
		/// setter here that unwraps its argument instead of passing it as is.
		/// </summary>
		public virtual AcadAcCmColor TrueColor
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("TrueColor", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return new AcadAcCmColor(obj);
			}
			set
			{
				Type type = m_oThis.GetType();
				// Sends value.MirilixInteropHandle, the underlying object, so the target receives
				// its own kind of object rather than the managed wrapper.
				type.InvokeMember("TrueColor", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value.MirilixInteropHandle
				});
			}
		}

		/// <summary>
		/// String setters like this one pass the value through unchanged, null included. Which
		/// names are accepted is up to the target, and a rejection surfaces as an exception from
		/// InvokeMember.
		/// </summary>
		public virtual string Layer
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("Layer", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (string)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("Layer", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		public virtual string Linetype
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("Linetype", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (string)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("Linetype", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// The setter boxes the double into the argument array, and the getter expects a boxed
		/// double back. For example, a returned 0.5 reads as 0.5, while a boxed float or int would
		/// throw on unboxing.
		/// </summary>
		public virtual double LinetypeScale
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("LinetypeScale", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (double)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("LinetypeScale", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// The bool travels boxed in both directions, and the getter requires a boxed bool, not an
		/// integer flag.
		/// </summary>
		public virtual bool Visible
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("Visible", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("Visible", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		public virtual string PlotStyleName
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("PlotStyleName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (string)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("PlotStyleName", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// Enum-typed getters unbox straight to the enum. This works when the box holds the enum or
		/// its underlying integer type, and an integer that matches no named member still comes
		/// back as that numeric enum value.
		/// </summary>
		public virtual ACAD_LWEIGHT Lineweight
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("Lineweight", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (ACAD_LWEIGHT)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				// The enum is sent boxed as the enum type itself, not converted to its integer
				// value first.
				type.InvokeMember("Lineweight", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// A string in both directions, so the value is whatever text the target returns or
		/// accepts; nothing here parses or range-checks it.
		/// </summary>
		public virtual string EntityTransparency
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("EntityTransparency", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (string)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("EntityTransparency", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// Read-only. Each read wraps the returned object in a new AcadHyperlinks.
		/// </summary>
		public virtual AcadHyperlinks Hyperlinks
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("Hyperlinks", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return new AcadHyperlinks(obj);
			}
		}

		public virtual string Material
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("Material", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (string)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("Material", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// Read-only, cast to string like Handle and ObjectName.
		/// </summary>
		public virtual string EntityName
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("EntityName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (string)obj;
			}
		}

		/// <summary>
		/// Unboxed to int, so the box must hold an Int32 exactly; a boxed short or long throws
		/// InvalidCastException.
		/// </summary>
		public virtual int EntityType
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("EntityType", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (int)obj;
			}
		}

		/// <summary>
		/// The lowercase name is forwarded exactly as written, and the flags do not include
		/// IgnoreCase. Whether it matches therefore depends on how the target resolves member
		/// names.
		/// </summary>
		public virtual ACAD_COLOR color
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("color", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (ACAD_COLOR)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("color", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// Object-typed geometry values like this one are passed and returned without conversion.
		/// The caller supplies, and receives, whatever form the target uses.
		/// </summary>
		public virtual object Normal
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("Normal", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("Normal", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// Read and written as a double. No unit conversion or range check happens here, so the
		/// value reaches the target exactly as given.
		/// </summary>
		public virtual double Rotation
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("Rotation", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (double)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("Rotation", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// As with Normal, the point is an opaque object passed straight through in both
		/// directions.
		/// </summary>
		public virtual object TextPosition
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("TextPosition", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("TextPosition", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// A separate target property from Rotation; writing one does not touch the other here.
		/// </summary>
		public virtual double TextRotation
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("TextRotation", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (double)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("TextRotation", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// The wrapper keeps no copy of any property. A read right after a write reflects whatever
		/// the target stored, not the value passed in.
		/// </summary>
		public virtual string TextOverride
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("TextOverride", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (string)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("TextOverride", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// Forwarded independently of TextStyle further down; this class does not link the two
		/// names.
		/// </summary>
		public virtual string StyleName
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("StyleName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (string)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("StyleName", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// Unboxed to ACAD_COLOR under the same rule as the other enum getters: the box must hold
		/// the enum or its underlying type.
		/// </summary>
		public virtual ACAD_COLOR TextColor
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("TextColor", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (ACAD_COLOR)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("TextColor", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// A string of any length, empty included, is passed on as given; the target decides what
		/// it accepts.
		/// </summary>
		public virtual string DecimalSeparator
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("DecimalSeparator", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (string)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("DecimalSeparator", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// A plain double pass-through, with no sign or range check in the wrapper.
		/// </summary>
		public virtual double TextGap
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("TextGap", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (double)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("TextGap", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// Prefix and suffix are set by separate calls, and this wrapper does no combining of
		/// either with the measurement.
		/// </summary>
		public virtual string TextPrefix
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("TextPrefix", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (string)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("TextPrefix", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		public virtual string TextSuffix
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("TextSuffix", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (string)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("TextSuffix", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// A property named ScaleFactor, separate from the ScaleFactor parameter of ScaleEntity
		/// below, which hides it inside that method.
		/// </summary>
		public virtual double ScaleFactor
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("ScaleFactor", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (double)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("ScaleFactor", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// Enum pass-through; the setter sends the enum boxed as its own type.
		/// </summary>
		public virtual AcDimVerticalJustification VerticalTextPosition
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("VerticalTextPosition", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (AcDimVerticalJustification)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("VerticalTextPosition", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// Shares the AcDimPrecision type with PrimaryUnitsPrecision and the two Alt precisions,
		/// but each is a separate target property.
		/// </summary>
		public virtual AcDimPrecision TolerancePrecision
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("TolerancePrecision", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (AcDimPrecision)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("TolerancePrecision", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// Double pass-through, read and written without scaling.
		/// </summary>
		public virtual double ToleranceHeightScale
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("ToleranceHeightScale", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (double)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("ToleranceHeightScale", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// The lower and upper limits are forwarded in separate calls. Nothing here requires lower
		/// to be no greater than upper, or fixes the order in which the two are written.
		/// </summary>
		public virtual double ToleranceLowerLimit
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("ToleranceLowerLimit", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (double)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("ToleranceLowerLimit", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// Enum pass-through under the shared unboxing rule.
		/// </summary>
		public virtual AcDimTextMovement TextMovement
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("TextMovement", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (AcDimTextMovement)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("TextMovement", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// Enum pass-through. Tolerance values set elsewhere are not changed by writing this one.
		/// </summary>
		public virtual AcDimToleranceMethod ToleranceDisplay
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("ToleranceDisplay", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (AcDimToleranceMethod)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("ToleranceDisplay", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// Enum pass-through; the getter unboxes to AcDimToleranceJustify.
		/// </summary>
		public virtual AcDimToleranceJustify ToleranceJustification
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("ToleranceJustification", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (AcDimToleranceJustify)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("ToleranceJustification", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// The counterpart of ToleranceLowerLimit, written in its own round trip.
		/// </summary>
		public virtual double ToleranceUpperLimit
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("ToleranceUpperLimit", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (double)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("ToleranceUpperLimit", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// A separate name from StyleName above, forwarded on its own.
		/// </summary>
		public virtual string TextStyle
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("TextStyle", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (string)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("TextStyle", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// Double pass-through; the wrapper does not check it against any other size property.
		/// </summary>
		public virtual double TextHeight
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("TextHeight", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (double)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("TextHeight", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// Each zero-suppression flag is its own named property, so setting several means one
		/// InvokeMember round trip per flag.
		/// </summary>
		public virtual bool SuppressLeadingZeros
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("SuppressLeadingZeros", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("SuppressLeadingZeros", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// Independent of SuppressLeadingZeros; both can be set at once.
		/// </summary>
		public virtual bool SuppressTrailingZeros
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("SuppressTrailingZeros", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("SuppressTrailingZeros", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// Applies the same bool pass-through as the primary flags, under a separate tolerance
		/// name.
		/// </summary>
		public virtual bool ToleranceSuppressLeadingZeros
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("ToleranceSuppressLeadingZeros", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("ToleranceSuppressLeadingZeros", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// The trailing-zero counterpart of ToleranceSuppressLeadingZeros.
		/// </summary>
		public virtual bool ToleranceSuppressTrailingZeros
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("ToleranceSuppressTrailingZeros", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("ToleranceSuppressTrailingZeros", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// Bool pass-through. TextFillColor is written separately and is not implied by this flag.
		/// </summary>
		public virtual bool TextFill
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("TextFill", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("TextFill", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// This class does not set TextFill when a fill color is written; the two properties are
		/// independent here.
		/// </summary>
		public virtual ACAD_COLOR TextFillColor
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("TextFillColor", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (ACAD_COLOR)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("TextFillColor", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// Bool pass-through under the target's own name.
		/// </summary>
		public virtual bool DimTxtDirection
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("DimTxtDirection", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("DimTxtDirection", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// The Alt members that follow are forwarded independently of this flag; writing them does
		/// not switch AltUnits on.
		/// </summary>
		public virtual bool AltUnits
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("AltUnits", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("AltUnits", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// Unboxed to AcDimPrecision, like the primary precision properties.
		/// </summary>
		public virtual AcDimPrecision AltUnitsPrecision
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("AltUnitsPrecision", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (AcDimPrecision)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("AltUnitsPrecision", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// Double pass-through with no zero check; a value of 0 is sent as given.
		/// </summary>
		public virtual double AltUnitsScale
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("AltUnitsScale", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (double)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("AltUnitsScale", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// The alternate counterpart of RoundDistance, forwarded under its own name.
		/// </summary>
		public virtual double AltRoundDistance
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("AltRoundDistance", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (double)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("AltRoundDistance", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// Enum pass-through for the alternate tolerance precision.
		/// </summary>
		public virtual AcDimPrecision AltTolerancePrecision
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("AltTolerancePrecision", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (AcDimPrecision)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("AltTolerancePrecision", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// Uses AcDimUnits, while UnitsFormat uses AcDimLUnits, so a value read from one cannot be
		/// assigned to the other without an explicit cast.
		/// </summary>
		public virtual AcDimUnits AltUnitsFormat
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("AltUnitsFormat", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (AcDimUnits)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("AltUnitsFormat", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// String pass-through. Like TextPrefix, it is not combined with anything here.
		/// </summary>
		public virtual string AltTextPrefix
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("AltTextPrefix", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (string)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("AltTextPrefix", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// The suffix counterpart of AltTextPrefix.
		/// </summary>
		public virtual string AltTextSuffix
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("AltTextSuffix", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (string)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("AltTextSuffix", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// Enum color pass-through. It is separate from TrueColor, which uses a wrapper object
		/// instead.
		/// </summary>
		public virtual ACAD_COLOR DimensionLineColor
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("DimensionLineColor", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (ACAD_COLOR)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("DimensionLineColor", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// Enum color pass-through for the extension lines.
		/// </summary>
		public virtual ACAD_COLOR ExtensionLineColor
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("ExtensionLineColor", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (ACAD_COLOR)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("ExtensionLineColor", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// Enum pass-through under the shared unboxing rule.
		/// </summary>
		public virtual AcDimPrecision PrimaryUnitsPrecision
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("PrimaryUnitsPrecision", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (AcDimPrecision)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("PrimaryUnitsPrecision", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// Double pass-through.
		/// </summary>
		public virtual double DimensionLineExtend
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("DimensionLineExtend", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (double)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("DimensionLineExtend", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// Double pass-through, independent of ExtensionLineOffset.
		/// </summary>
		public virtual double ExtensionLineExtend
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("ExtensionLineExtend", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (double)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("ExtensionLineExtend", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// Enum pass-through; the getter unboxes to AcDimFit.
		/// </summary>
		public virtual AcDimFit Fit
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("Fit", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (AcDimFit)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("Fit", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// Enum pass-through; the getter unboxes to AcDimFractionType.
		/// </summary>
		public virtual AcDimFractionType FractionFormat
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("FractionFormat", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (AcDimFractionType)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("FractionFormat", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// The horizontal counterpart of VerticalTextPosition, using its own enum type.
		/// </summary>
		public virtual AcDimHorizontalJustification HorizontalTextPosition
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("HorizontalTextPosition", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (AcDimHorizontalJustification)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("HorizontalTextPosition", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// Double pass-through, distinct from ScaleFactor and AltUnitsScale.
		/// </summary>
		public virtual double LinearScaleFactor
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("LinearScaleFactor", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (double)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("LinearScaleFactor", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// Unboxes to AcDimLUnits; see AltUnitsFormat for the difference in enum type.
		/// </summary>
		public virtual AcDimLUnits UnitsFormat
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("UnitsFormat", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (AcDimLUnits)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("UnitsFormat", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// Unboxed to ACAD_LWEIGHT, like Lineweight and DimensionLineWeight.
		/// </summary>
		public virtual ACAD_LWEIGHT ExtensionLineWeight
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("ExtensionLineWeight", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (ACAD_LWEIGHT)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("ExtensionLineWeight", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// Double pass-through with no rounding applied in the wrapper itself.
		/// </summary>
		public virtual double RoundDistance
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("RoundDistance", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (double)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("RoundDistance", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// The 1 and 2 suffixes name two distinct target properties. The wrapper maps each one to
		/// one and never swaps them.
		/// </summary>
		public virtual bool DimLine1Suppress
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("DimLine1Suppress", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("DimLine1Suppress", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// Second-line counterpart of DimLine1Suppress.
		/// </summary>
		public virtual bool DimLine2Suppress
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("DimLine2Suppress", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("DimLine2Suppress", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// Same pattern for the first extension line.
		/// </summary>
		public virtual bool ExtLine1Suppress
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("ExtLine1Suppress", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("ExtLine1Suppress", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// Second-extension-line counterpart of ExtLine1Suppress.
		/// </summary>
		public virtual bool ExtLine2Suppress
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("ExtLine2Suppress", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("ExtLine2Suppress", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// Bool pass-through.
		/// </summary>
		public virtual bool DimLineInside
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("DimLineInside", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("DimLineInside", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// Bool pass-through, independent of TextOutsideAlign.
		/// </summary>
		public virtual bool TextInsideAlign
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("TextInsideAlign", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("TextInsideAlign", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// Bool pass-through.
		/// </summary>
		public virtual bool TextInside
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("TextInside", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("TextInside", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// Bool pass-through; the wrapper does not relate it to DimLineInside.
		/// </summary>
		public virtual bool ForceLineInside
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("ForceLineInside", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("ForceLineInside", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// Outside counterpart of TextInsideAlign.
		/// </summary>
		public virtual bool TextOutsideAlign
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("TextOutsideAlign", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("TextOutsideAlign", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// Double pass-through.
		/// </summary>
		public virtual double ExtensionLineOffset
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("ExtensionLineOffset", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (double)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("ExtensionLineOffset", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// Alternate-unit zero flags mirror the primary ones one for one, each with its own round
		/// trip.
		/// </summary>
		public virtual bool AltSuppressLeadingZeros
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("AltSuppressLeadingZeros", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("AltSuppressLeadingZeros", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// Trailing counterpart of AltSuppressLeadingZeros.
		/// </summary>
		public virtual bool AltSuppressTrailingZeros
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("AltSuppressTrailingZeros", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("AltSuppressTrailingZeros", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// Bool pass-through for the alternate feet flag.
		/// </summary>
		public virtual bool AltSuppressZeroFeet
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("AltSuppressZeroFeet", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("AltSuppressZeroFeet", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// Bool pass-through for the alternate inches flag.
		/// </summary>
		public virtual bool AltSuppressZeroInches
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("AltSuppressZeroInches", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("AltSuppressZeroInches", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// Alternate tolerance flags again form a separate set from both the primary and the
		/// alternate value flags.
		/// </summary>
		public virtual bool AltToleranceSuppressLeadingZeros
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("AltToleranceSuppressLeadingZeros", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("AltToleranceSuppressLeadingZeros", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// Trailing counterpart of the alternate tolerance leading-zero flag.
		/// </summary>
		public virtual bool AltToleranceSuppressTrailingZeros
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("AltToleranceSuppressTrailingZeros", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("AltToleranceSuppressTrailingZeros", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// Bool pass-through.
		/// </summary>
		public virtual bool AltToleranceSuppressZeroFeet
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("AltToleranceSuppressZeroFeet", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("AltToleranceSuppressZeroFeet", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// Bool pass-through.
		/// </summary>
		public virtual bool AltToleranceSuppressZeroInches
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("AltToleranceSuppressZeroInches", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("AltToleranceSuppressZeroInches", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// Primary feet flag, separate from the Alt and Tolerance variants.
		/// </summary>
		public virtual bool SuppressZeroFeet
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("SuppressZeroFeet", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("SuppressZeroFeet", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// Primary inches flag.
		/// </summary>
		public virtual bool SuppressZeroInches
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("SuppressZeroInches", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("SuppressZeroInches", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// Tolerance feet flag.
		/// </summary>
		public virtual bool ToleranceSuppressZeroFeet
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("ToleranceSuppressZeroFeet", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("ToleranceSuppressZeroFeet", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// Tolerance inches flag.
		/// </summary>
		public virtual bool ToleranceSuppressZeroInches
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("ToleranceSuppressZeroInches", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("ToleranceSuppressZeroInches", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// Weight for the dimension line, separate from ExtensionLineWeight.
		/// </summary>
		public virtual ACAD_LWEIGHT DimensionLineWeight
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("DimensionLineWeight", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (ACAD_LWEIGHT)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("DimensionLineWeight", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// Double pass-through.
		/// </summary>
		public virtual double ArrowheadSize
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("ArrowheadSize", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (double)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("ArrowheadSize", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// The type and the block of one arrowhead are separate properties, and this class does not
		/// set one when the other changes.
		/// </summary>
		public virtual AcDimArrowheadType Arrowhead1Type
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("Arrowhead1Type", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (AcDimArrowheadType)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("Arrowhead1Type", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// Second-arrowhead counterpart of Arrowhead1Type.
		/// </summary>
		public virtual AcDimArrowheadType Arrowhead2Type
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("Arrowhead2Type", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (AcDimArrowheadType)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("Arrowhead2Type", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// Read-only, with no setter, so the value changes only through the target. Each read asks
		/// the target again rather than caching.
		/// </summary>
		public virtual double Measurement
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("Measurement", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (double)obj;
			}
		}

		/// <summary>
		/// String pass-through naming the first arrowhead's block.
		/// </summary>
		public virtual string Arrowhead1Block
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("Arrowhead1Block", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (string)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("Arrowhead1Block", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// Second-arrowhead counterpart of Arrowhead1Block.
		/// </summary>
		public virtual string Arrowhead2Block
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("Arrowhead2Block", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (string)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("Arrowhead2Block", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// Opaque point passed through in both directions, like TextPosition.
		/// </summary>
		public virtual object ArcPoint
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("ArcPoint", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("ArcPoint", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// Opaque point for the first extension line.
		/// </summary>
		public virtual object ExtLine1Point
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("ExtLine1Point", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("ExtLine1Point", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// Opaque point for the second extension line.
		/// </summary>
		public virtual object ExtLine2Point
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("ExtLine2Point", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("ExtLine2Point", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// Inside ArrayPolar the parameter named CenterPoint hides this property, so the value sent
		/// there is the caller's argument, not this property.
		/// </summary>
		public virtual object CenterPoint
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("CenterPoint", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("CenterPoint", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// Opaque point pass-through. Nothing here ties it to HasLeader.
		/// </summary>
		public virtual object Leader1Point
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("Leader1Point", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("Leader1Point", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// Second leader point, forwarded separately from the first.
		/// </summary>
		public virtual object Leader2Point
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("Leader2Point", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("Leader2Point", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// Bool pass-through.
		/// </summary>
		public virtual bool IsPartial
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("IsPartial", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("IsPartial", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// Start and end are written in separate calls, so between the two writes the target holds
		/// one new and one old value.
		/// </summary>
		public virtual double ArcStartParam
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("ArcStartParam", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (double)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("ArcStartParam", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// End counterpart of ArcStartParam.
		/// </summary>
		public virtual double ArcEndParam
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("ArcEndParam", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (double)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("ArcEndParam", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// Bool pass-through, independent of the leader point properties.
		/// </summary>
		public virtual bool HasLeader
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("HasLeader", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("HasLeader", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// Enum pass-through; the getter unboxes to AcDimArcLengthSymbol.
		/// </summary>
		public virtual AcDimArcLengthSymbol SymbolPosition
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("SymbolPosition", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (AcDimArcLengthSymbol)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("SymbolPosition", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// String pass-through naming a linetype, separate from the entity's own Linetype.
		/// </summary>
		public virtual string DimensionLinetype
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("DimensionLinetype", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (string)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("DimensionLinetype", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// Same pattern for the first extension line.
		/// </summary>
		public virtual string ExtLine1Linetype
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("ExtLine1Linetype", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (string)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("ExtLine1Linetype", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// Same pattern for the second extension line.
		/// </summary>
		public virtual string ExtLine2Linetype
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("ExtLine2Linetype", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (string)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("ExtLine2Linetype", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// Bool pass-through. ExtLineFixedLen is written in its own call.
		/// </summary>
		public virtual bool ExtLineFixedLenSuppress
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("ExtLineFixedLenSuppress", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("ExtLineFixedLenSuppress", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// Double pass-through, forwarded whatever the suppress flag holds.
		/// </summary>
		public virtual double ExtLineFixedLen
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("ExtLineFixedLen", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (double)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("ExtLineFixedLen", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// String pass-through.
		/// </summary>
		public virtual string SubUnitsSuffix
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("SubUnitsSuffix", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (string)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("SubUnitsSuffix", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// Double pass-through with no zero check.
		/// </summary>
		public virtual double SubUnitsFactor
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("SubUnitsFactor", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (double)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("SubUnitsFactor", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// The alternate counterpart of SubUnitsSuffix.
		/// </summary>
		public virtual string AltSubUnitsSuffix
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("AltSubUnitsSuffix", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (string)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("AltSubUnitsSuffix", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// The alternate counterpart of SubUnitsFactor.
		/// </summary>
		public virtual double AltSubUnitsFactor
		{
			get
			{
				Type type = m_oThis.GetType();
				object obj = type.InvokeMember("AltSubUnitsFactor", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (double)obj;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("AltSubUnitsFactor", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]
				{
					value
				});
			}
		}

		/// <summary>
		/// Reading returns the same reference the wrapper holds, which is what == compares. Setting
		/// it redirects every later forwarded call to the new object, while the base class keeps
		/// the handle it received in the constructor.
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
		/// The out parameters must be assigned before use, so they are set to null, and those nulls
		/// fill slots 1 and 2 of the argument array. After the call the array holds {AppName,
		/// types, values}, and the last two entries are copied out; reading them before the call
		/// would only give the nulls.
		/// </summary>
		public virtual void GetXData(string AppName, out object XDataType, out object XDataValue)
		{
			XDataType = null;
			XDataValue = null;
			Type type = m_oThis.GetType();
			object[] array = new object[]
			{
				AppName,
				XDataType,
				XDataValue
			};
			// The modifier length must match the argument count, three here. Slots 1 and 2 are
			// marked by-ref, and slot 0, AppName, stays by value.
			System.Reflection.ParameterModifier modifier = new System.Reflection.ParameterModifier(3);
			modifier[1] = true;
			modifier[2] = true;
			System.Reflection.ParameterModifier[] modifiers = new System.Reflection.ParameterModifier[]
			{
				modifier
			};
			// This overload accepts the modifiers. The culture affects only conversions the binder
			// makes, and the final null means no named parameters, so arguments bind by position.
			type.InvokeMember("GetXData", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, array, modifiers, System.Globalization.CultureInfo.CurrentCulture, null);
			// InvokeMember writes by-ref results back into the array it was given, which is why
			// the array is kept in a local rather than built inline.
			XDataType = array[1];
			XDataValue = array[2];
		}

		/// <summary>
		/// The two values are sent by position, type first and value second. Nothing here checks
		/// that they correspond to each other.
		/// </summary>
		public virtual void SetXData(object XDataType, object XDataValue)
		{
			Type type = m_oThis.GetType();
			type.InvokeMember("SetXData", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[]
			{
				XDataType,
				XDataValue
			});
		}

		/// <summary>
		/// The wrapper keeps its handle after this call; nothing is cleared or disposed here.
		/// </summary>
		public virtual void Delete()
		{
			Type type = m_oThis.GetType();
			type.InvokeMember("Delete", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[0]);
		}

		/// <summary>
		/// Each call wraps the result in a new AcadDictionary.
		/// </summary>
		public virtual AcadDictionary GetExtensionDictionary()
		{
			Type type = m_oThis.GetType();
			object obj = type.InvokeMember("GetExtensionDictionary", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[0]);
			return new AcadDictionary(obj);
		}

		/// <summary>
		/// A parameterless forward under a separate name from Delete, with the handle likewise kept
		/// afterwards.
		/// </summary>
		public virtual void Erase()
		{
			Type type = m_oThis.GetType();
			type.InvokeMember("Erase", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[0]);
		}

		/// <summary>
		/// Arguments are boxed in the order count, angle, center. For example, ArrayPolar(4, 360.0,
		/// pt) sends {4, 360.0, pt}, and the result comes back raw, without wrapping any of its
		/// elements.
		/// </summary>
		public virtual object ArrayPolar(int NumberOfObjects, double AngleToFill, object CenterPoint)
		{
			Type type = m_oThis.GetType();
			object[] args = new object[]
			{
				NumberOfObjects,
				AngleToFill,
				CenterPoint
			};
			return type.InvokeMember("ArrayPolar", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
		}

		/// <summary>
		/// Binding is positional, so the six values must stay in this order: rows, columns, levels,
		/// then the row, column and level distances. Swapping two ints or two doubles would still
		/// bind and send the wrong values.
		/// </summary>
		public virtual object ArrayRectangular(int NumberOfRows, int NumberOfColumns, int NumberOfLevels, double DistBetweenRows, double DistBetweenCols, double DistBetweenLevels)
		{
			Type type = m_oThis.GetType();
			object[] args = new object[]
			{
				NumberOfRows,
				NumberOfColumns,
				NumberOfLevels,
				DistBetweenRows,
				DistBetweenCols,
				DistBetweenLevels
			};
			return type.InvokeMember("ArrayRectangular", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
		}

		/// <summary>
		/// The flag is sent boxed as a bool.
		/// </summary>
		public virtual void Highlight(bool HighlightFlag)
		{
			Type type = m_oThis.GetType();
			type.InvokeMember("Highlight", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[]
			{
				HighlightFlag
			});
		}

		/// <summary>
		/// Returns the target's result unwrapped. To use it through this class, pass it to the
		/// constructor, for example new AcadDimArcLength(dim.Copy()).
		/// </summary>
		public virtual object Copy()
		{
			Type type = m_oThis.GetType();
			return type.InvokeMember("Copy", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[0]);
		}

		/// <summary>
		/// Both points are opaque objects sent in from-then-to order.
		/// </summary>
		public virtual void Move(object FromPoint, object ToPoint)
		{
			Type type = m_oThis.GetType();
			type.InvokeMember("Move", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[]
			{
				FromPoint,
				ToPoint
			});
		}

		/// <summary>
		/// The base point and angle are sent by position; no unit conversion happens here.
		/// </summary>
		public virtual void Rotate(object BasePoint, double RotationAngle)
		{
			Type type = m_oThis.GetType();
			type.InvokeMember("Rotate", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[]
			{
				BasePoint,
				RotationAngle
			});
		}

		/// <summary>
		/// The two axis points come first and the angle last, bound by position.
		/// </summary>
		public virtual void Rotate3D(object Point1, object Point2, double RotationAngle)
		{
			Type type = m_oThis.GetType();
			type.InvokeMember("Rotate3D", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[]
			{
				Point1,
				Point2,
				RotationAngle
			});
		}

		/// <summary>
		/// Returns the mirrored result raw, without wrapping it.
		/// </summary>
		public virtual object Mirror(object Point1, object Point2)
		{
			Type type = m_oThis.GetType();
			return type.InvokeMember("Mirror", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[]
			{
				Point1,
				Point2
			});
		}

		/// <summary>
		/// The three plane points are sent in order and the result is returned raw.
		/// </summary>
		public virtual object Mirror3D(object Point1, object Point2, object point3)
		{
			Type type = m_oThis.GetType();
			return type.InvokeMember("Mirror3D", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[]
			{
				Point1,
				Point2,
				point3
			});
		}

		/// <summary>
		/// Inside this method ScaleFactor names the parameter, which hides the ScaleFactor
		/// property. The value sent is the caller's argument, not the dimension's own scale factor.
		/// </summary>
		public virtual void ScaleEntity(object BasePoint, double ScaleFactor)
		{
			Type type = m_oThis.GetType();
			type.InvokeMember("ScaleEntity", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[]
			{
				BasePoint,
				ScaleFactor
			});
		}

		/// <summary>
		/// The matrix is passed as an opaque object in whatever form the caller built.
		/// </summary>
		public virtual void TransformBy(object TransformationMatrix)
		{
			Type type = m_oThis.GetType();
			type.InvokeMember("TransformBy", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[]
			{
				TransformationMatrix
			});
		}

		/// <summary>
		/// A parameterless forward, like Delete and Erase.
		/// </summary>
		public virtual void Update()
		{
			Type type = m_oThis.GetType();
			type.InvokeMember("Update", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[0]);
		}

		/// <summary>
		/// Both slots are by-ref here, so ParameterModifier(2) marks positions 0 and 1. After the
		/// call, array[0] and array[1] hold the min and max points the target wrote, and they are
		/// copied to the out parameters.
		/// </summary>
		public virtual void GetBoundingBox(out object MinPoint, out object MaxPoint)
		{
			MinPoint = null;
			MaxPoint = null;
			Type type = m_oThis.GetType();
			object[] array = new object[]
			{
				MinPoint,
				MaxPoint
			};
			System.Reflection.ParameterModifier modifier = new System.Reflection.ParameterModifier(2);
			modifier[0] = true;
			modifier[1] = true;
			System.Reflection.ParameterModifier[] modifiers = new System.Reflection.ParameterModifier[]
			{
				modifier
			};
			type.InvokeMember("GetBoundingBox", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, array, modifiers, System.Globalization.CultureInfo.CurrentCulture, null);
			MinPoint = array[0];
			MaxPoint = array[1];
		}

		/// <summary>
		/// The enum option is sent boxed after the other object, and the intersection result is
		/// returned raw.
		/// </summary>
		public virtual object IntersectWith(object IntersectObject, AcExtendOption option)
		{
			Type type = m_oThis.GetType();
			object[] args = new object[]
			{
				IntersectObject,
				option
			};
			return type.InvokeMember("IntersectWith", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
		}

		/// <summary>
		/// Forwards to the target's own ToString by reflection and casts the result to string.
		/// </summary>
		public virtual string ToString()
		{
			Type type = m_oThis.GetType();
			object obj = type.InvokeMember("ToString", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[0]);
			return (string)obj;
		}

		/// <summary>
		/// Forwarded to the target, with the result returned as the raw object.
		/// </summary>
		public virtual object GetLifetimeService()
		{
			Type type = m_oThis.GetType();
			return type.InvokeMember("GetLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[0]);
		}

		/// <summary>
		/// Forwarded to the target, like GetLifetimeService.
		/// </summary>
		public virtual object InitializeLifetimeService()
		{
			Type type = m_oThis.GetType();
			return type.InvokeMember("InitializeLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[0]);
		}

		/// <summary>
		/// The requested Type is sent as the single argument, and the result is cast to ObjRef,
		/// throwing InvalidCastException if the target returns anything else.
		/// </summary>
		public virtual System.Runtime.Remoting.ObjRef CreateObjRef(Type requestedType)
		{
			Type type = m_oThis.GetType();
			object result = type.InvokeMember("CreateObjRef", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[]
			{
				requestedType
			});
			return (System.Runtime.Remoting.ObjRef)result;
		}

		/// <summary>
		/// If obj is another wrapper of this class, its handle is sent instead, so the target
		/// compares against a native object; any other value, null included, is sent as is. This
		/// asks the target, whereas == compares handle references, so the two can give different
		/// answers.
		/// </summary>
		public virtual bool Equals(object obj)
		{
			Type type = m_oThis.GetType();
			object result = type.InvokeMember("Equals", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[]
			{
				obj is AcadDimArcLength ? ((AcadDimArcLength)obj).MirilixInteropHandle : obj
			});
			return (bool)result;
		}

		/// <summary>
		/// The target computes the hash. == does not use it, and it matches Equals only as far as
		/// the target keeps its own pair consistent.
		/// </summary>
		public virtual int GetHashCode()
		{
			Type type = m_oThis.GetType();
			object result = type.InvokeMember("GetHashCode", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[0]);
			return (int)result;
		}

		/// <summary>
		/// Asks the target for its own GetType by reflection and returns that Type, cast from the
		/// raw result.
		/// </summary>
		public virtual Type GetType()
		{
			Type type = m_oThis.GetType();
			object result = type.InvokeMember("GetType", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[0]);
			return (Type)result;
		}
	}
}
