/*
 * Wraps a late-bound automation object for a multileader style and forwards each property read,
 * property write and method call shown here to it by name through Type.InvokeMember. The handle
 * passed to the constructor is kept in m_oThis and read afresh on every call, so the wrapper holds
 * no copy of any property value and each access is a round trip to the underlying object. Getters
 * whose results are wrappable objects, such as colors, the database and the extension dictionary,
 * build a new wrapper around the returned handle, and the color setters unwrap their argument back
 * to its handle. Change events reach callers through a lazily built event provider, and equality
 * between wrappers compares handles by reference.
 */
using System;
using Mirilix.Interop;
namespace Mirilix.Interop.acad
{
	// ----------------------------------------
	// Wrapper class for interface IAcadMLeaderStyle
	// ----------------------------------------
	[System.Runtime.InteropServices.TypeLibType((short)2)]
	[System.Runtime.InteropServices.ComSourceInterfaces(typeof(IAcadObjectEvents))]
	[System.Runtime.InteropServices.Guid("969B7B08-18C4-4AD7-B693-CF1F0D0030C9")]
	public class AcadMLeaderStyle : InteropMirilixBase, IAcadMLeaderStyle, IAcadObject, IAcadObjectEvents_Event
	{
		/// <summary>
		/// Target of every InvokeMember call below; if it is null, each member throws
		/// NullReferenceException at m_oThis.GetType() before anything is forwarded.
		/// </summary>
		private object m_oThis;
		/// <summary>
		/// Stays null until the Modified event is first added to or removed from; the EventProvider
		/// getter fills it.
		/// </summary>
		private IAcadObjectEvents_EventProvider m_oEventProvider;
		/// <summary>
		/// Both accessors of Modified go through this property, so a handler that is added and
		/// later removed reaches the same provider instance as long as the field is not replaced.
		/// </summary>
		public IAcadObjectEvents_EventProvider EventProvider
		{
			get
			{
				// The provider is created on the first subscribe or unsubscribe. It is bound to
				// whatever handle m_oThis holds at that moment. Assigning MirilixInteropHandle
				// afterwards does not rebind it.
				if (m_oEventProvider == null)
				{
					m_oEventProvider = new IAcadObjectEvents_EventProvider(m_oThis);
				}
				return m_oEventProvider;
			}
		}
		// Event declarations
		public event Mirilix.Interop.acad.IAcadObjectEvents_ModifiedEventHandler Modified
		{
			// Handlers are held by the provider, not by this wrapper. Two wrappers over the same
			// handle each build their own provider, so a handler added through one and removed
			// through the other stays attached.
			add
			{
				EventProvider.Modified += value;
			}
			// If this is the first event access on the wrapper, a provider is created just to
			// receive the removal.
			remove
			{
				EventProvider.Modified -= value;
			}
		}
		/// <summary>
		/// Wraps obj.Value without checking what it refers to, so a handle that lacks the members
		/// used here only shows up when a member is first accessed and its InvokeMember call fails.
		/// A null obj throws NullReferenceException at obj.Value.
		/// </summary>
		public static explicit operator Mirilix.Interop.acad.AcadMLeaderStyle(Mirilix.Interop.acad.ObjectWrapper obj)
		{
			return new Mirilix.Interop.acad.AcadMLeaderStyle(obj.Value);
		}
/// <summary>
/// Equality is identity of handles, not of wrappers: two separate wrappers built over the same
/// handle object compare equal, while wrappers over different handle objects compare unequal.
/// </summary>
public static bool operator== (Mirilix.Interop.acad.AcadMLeaderStyle a, Mirilix.Interop.acad.AcadMLeaderStyle b)
{
    // Covers the same-instance and both-null cases, so null == null yields true without touching
    // any handle.
    if (object.ReferenceEquals(a, b))
        return true;

    // The casts to object make these reference tests instead of recursive calls into this
    // operator.
    if(((object)a == null) || ((object)b == null))
        return false;

    // Casting one side to object makes == a reference comparison of the two handles. With wrappers
    // w1 and w2 both built on handle h, this reads h == h and returns true. MirilixInteropHandle
    // is virtual, so a subclass that overrides it changes what is compared.
    return a.MirilixInteropHandle == (object)b.MirilixInteropHandle;
}
/// <summary>
/// Defined through == so the two operators agree in every case, nulls included.
/// </summary>
public static bool operator !=(Mirilix.Interop.acad.AcadMLeaderStyle a, Mirilix.Interop.acad.AcadMLeaderStyle b)
{
    return !(a == b);
}
		/// <summary>
		/// No check is made on acadObjectHandle; a null is accepted here and fails only when a
		/// member is first used.
		/// </summary>
		public AcadMLeaderStyle(object acadObjectHandle)
		: base (acadObjectHandle)
        {
			// Kept alongside the base copy. Assigning MirilixInteropHandle later changes only
			// this field.
			m_oThis = acadObjectHandle;
		}
		#region IAcadMLeaderStyle Members

		/// <summary>
		/// Read-only, since only a getter is declared. The result is cast straight to string, so a
		/// null result comes back as null and a non-string result throws InvalidCastException.
		/// </summary>
		public virtual string Handle
		{
			// Handle == VT_BSTR 
			get
			{
				// The type is taken from the handle's runtime type on each call. For a COM object,
				// InvokeMember on that type dispatches by name through IDispatch, so the member
				// name string is the only link to the target and a wrong name fails only at run
				// time.
				Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember
				(
					"Handle", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis,
					null
				);

                return (System.String)result;
			}
		}

		/// <summary>
		/// Same read-only string pattern as Handle, under the member name ObjectName; nothing is
		/// cached, so every read goes to the target.
		/// </summary>
		public virtual string ObjectName
		{
			// ObjectName == VT_BSTR 
			get
			{
				Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember
				(
					"ObjectName", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis,
					null
				);

                return (System.String)result;
			}
		}

		/// <summary>
		/// Read-only 64-bit getter.
		/// </summary>
		public virtual long ObjectID
		{
			get
			{
				Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember
				(
					"ObjectID", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis,
					null
				);

                // The cast unboxes, so the boxed result must be exactly Int64: a boxed Int64 of 42
                // returns 42, while a boxed Int32 of 42 throws InvalidCastException rather than
                // widening.
                return (System.Int64)result;
			}
		}

		/// <summary>
		/// Returns the raw object from the call with no wrapper, unlike Database below, so callers
		/// receive whatever InvokeMember produced.
		/// </summary>
		public virtual object Application
		{
			// Application == VT_DISPATCH Type = IAcadApplication
			get
			{
				Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember
				(
					"Application", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis,
					null
				);

				return result;
				// It is an Interface and Type was IAcadApplication. Therefore NOT return a InteropMirilixBase
			}
		}

		/// <summary>
		/// Read-only; each read is a fresh round trip to the target.
		/// </summary>
		public virtual Mirilix.Interop.acad.AcadDatabase Database
		{
			// Database == VT_DISPATCH Type = IAcadDatabase
			get
			{
				Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember
				(
					"Database", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis,
					null
				);

                // A new AcadDatabase is built on every read, so two reads give two distinct
                // wrapper instances, and a reference comparison of the results is false.
                return new Mirilix.Interop.acad.AcadDatabase(result);
			}
		}

		/// <summary>
		/// Read-only boolean; the cast unboxes, so the result must be a boxed Boolean.
		/// </summary>
		public virtual bool HasExtensionDictionary
		{
			// HasExtensionDictionary == VT_BOOL 
			get
			{
				Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember
				(
					"HasExtensionDictionary", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis,
					null
				);

                return (System.Boolean)result;
			}
		}

		/// <summary>
		/// Same unboxing rule as ObjectID: the result must be a boxed Int64.
		/// </summary>
		public virtual long OwnerID
		{
			get
			{
				Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember
				(
					"OwnerID", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis,
					null
				);

                return (System.Int64)result;
			}
		}

		/// <summary>
		/// Like Application, the result is passed through unwrapped.
		/// </summary>
		public virtual object Document
		{
			// Document == VT_DISPATCH Type = IAcadDocument
			get
			{
				Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember
				(
					"Document", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis,
					null
				);

				return result;
				// It is an Interface and Type was IAcadDocument. Therefore NOT return a InteropMirilixBase
			}
		}

		/// <summary>
		/// Read-write: the getter uses GetProperty with no arguments, and the setter uses
		/// SetProperty with a one-element argument array holding the new value.
		/// </summary>
		public virtual string Name
		{
			// Name == VT_BSTR 
			get
			{
				Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember
				(
					"Name", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis,
					null
				);

                return (System.String)result;
			}
			// The value goes into the argument array unchanged, null included; what the target
			// does with it decides the outcome.
			set
			{
				Type thisType = m_oThis.GetType();
                thisType.InvokeMember
				(
					"Name", 
					System.Reflection.BindingFlags.SetProperty, 
					null, 
					m_oThis,
					new object[]
						{
 							value
						}
				);

			}
		}

		/// <summary>
		/// Same string getter and setter pair as Name, addressed by the member name Description.
		/// </summary>
		public virtual string Description
		{
			// Description == VT_BSTR 
			get
			{
				Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember
				(
					"Description", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis,
					null
				);

                return (System.String)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
                thisType.InvokeMember
				(
					"Description", 
					System.Reflection.BindingFlags.SetProperty, 
					null, 
					m_oThis,
					new object[]
						{
 							value
						}
				);

			}
		}

		/// <summary>
		/// Int32 getter and setter; neither side interprets individual bits here.
		/// </summary>
		public virtual int BitFlags
		{
			// BitFlags == VT_I4 
			get
			{
				Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember
				(
					"BitFlags", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis,
					null
				);

                // Unboxes to Int32: a boxed 5 returns 5, and any other boxed numeric type throws
                // instead of converting.
                return (System.Int32)result;
			}
			// The int is boxed as Int32 when the array is built, so the call receives a 32-bit
			// integer.
			set
			{
				Type thisType = m_oThis.GetType();
                thisType.InvokeMember
				(
					"BitFlags", 
					System.Reflection.BindingFlags.SetProperty, 
					null, 
					m_oThis,
					new object[]
						{
                            value
						}
					);

			}
		}

		/// <summary>
		/// Enum getter and setter for AcMLeaderContentType.
		/// </summary>
		public virtual AcMLeaderContentType ContentType
		{
			// ContentType == VT_EMPTY Type = AcMLeaderContentType
            //Type = AcMLeaderContentType (AcMLeaderContentType)
			get
			{
				Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember
				(
					"ContentType", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis,
					null
				);

                // Unboxing to an enum accepts a boxed value of the enum itself or of its
                // underlying integer type, so a plain boxed integer from the call converts
                // directly, even one that matches no named member of the enum.
                return (AcMLeaderContentType)result;
			}
			// The enum is boxed as its enum type in the argument array; no range check is made
			// before the call.
			set
			{
				Type thisType = m_oThis.GetType();
                thisType.InvokeMember
				(
					"ContentType", 
					System.Reflection.BindingFlags.SetProperty, 
					null, 
					m_oThis,
					new object[]
						{
							value
						}
				);

			}
		}

		/// <summary>
		/// Same enum getter and setter pattern as ContentType, for AcDrawMLeaderOrderType.
		/// </summary>
		public virtual AcDrawMLeaderOrderType DrawMLeaderOrderType
		{
			// DrawMLeaderOrderType == VT_EMPTY Type = AcDrawMLeaderOrderType
            //Type = AcDrawMLeaderOrderType (AcDrawMLeaderOrderType)
			get
			{
				Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember
				(
					"DrawMLeaderOrderType", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis,
					null
				);

                return (AcDrawMLeaderOrderType)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
                thisType.InvokeMember
				(
					"DrawMLeaderOrderType", 
					System.Reflection.BindingFlags.SetProperty, 
					null, 
					m_oThis,
					new object[]
						{
							value
						}
				);

			}
		}

		/// <summary>
		/// Separate from DrawMLeaderOrderType: a different member name and a different enum type,
		/// AcDrawLeaderOrderType.
		/// </summary>
		public virtual AcDrawLeaderOrderType DrawLeaderOrderType
		{
			// DrawLeaderOrderType == VT_EMPTY Type = AcDrawLeaderOrderType
            //Type = AcDrawLeaderOrderType (AcDrawLeaderOrderType)
			get
			{
				Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember
				(
					"DrawLeaderOrderType", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis,
					null
				);

                return (AcDrawLeaderOrderType)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
                thisType.InvokeMember
				(
					"DrawLeaderOrderType", 
					System.Reflection.BindingFlags.SetProperty, 
					null, 
					m_oThis,
				new object[]
						{
							value
						}
				);

			}
		}

		/// <summary>
		/// Int32 getter and setter; the setter forwards any int, zero and negatives included, with
		/// no range check here.
		/// </summary>
		public virtual int MaxLeaderSegmentsPoints
		{
			// MaxLeaderSegmentsPoints == VT_I4 
			get
			{
				Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember
				(
					"MaxLeaderSegmentsPoints", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis,
					null
				);

                return (System.Int32)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
                thisType.InvokeMember
				(
					"MaxLeaderSegmentsPoints", 
					System.Reflection.BindingFlags.SetProperty, 
					null, 
					m_oThis,
					new object[]
						{
							value
						}
				);

			}
		}

		/// <summary>
		/// FirstSegmentAngleConstraint and SecondSegmentAngleConstraint share the enum type
		/// AcSegmentAngleType but are distinct members; each reads and writes only its own name.
		/// </summary>
		public virtual AcSegmentAngleType FirstSegmentAngleConstraint
		{
			// FirstSegmentAngleConstraint == VT_EMPTY Type = AcSegmentAngleType
            //Type = AcSegmentAngleType (AcSegmentAngleType)
			get
			{
				Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember
				(
					"FirstSegmentAngleConstraint", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis,
					null
				);

                return (AcSegmentAngleType)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
                thisType.InvokeMember
				(
					"FirstSegmentAngleConstraint", 
					System.Reflection.BindingFlags.SetProperty, 
					null, 
					m_oThis,
					new object[]
						{
							value
						}
				);

			}
		}

		/// <summary>
		/// Mirrors FirstSegmentAngleConstraint under its own member name.
		/// </summary>
		public virtual AcSegmentAngleType SecondSegmentAngleConstraint
		{
			// SecondSegmentAngleConstraint == VT_EMPTY Type = AcSegmentAngleType
            //Type = AcSegmentAngleType (AcSegmentAngleType)
			get
			{
				Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember
				(
					"SecondSegmentAngleConstraint", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis,
					null
				);

                return (AcSegmentAngleType)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
                thisType.InvokeMember
				(
					"SecondSegmentAngleConstraint", 
					System.Reflection.BindingFlags.SetProperty, 
					null, 
					m_oThis,
						new object[]
						{
							value
						}
				);

			}
		}

		/// <summary>
		/// Typed as AcMLeaderType; the getter unboxes to that enum by the same rule as ContentType.
		/// </summary>
		public virtual AcMLeaderType LeaderLinetype
		{
			// LeaderLinetype == VT_EMPTY Type = AcMLeaderType
            //Type = AcMLeaderType (AcMLeaderType)
			get
			{
				Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember
				(
					"LeaderLinetype", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis,
					null
				);

                return (AcMLeaderType)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
                thisType.InvokeMember
				(
					"LeaderLinetype", 
					System.Reflection.BindingFlags.SetProperty, 
					null, 
					m_oThis,
					new object[]
						{
							value
						}
				);

			}
		}

		/// <summary>
		/// Color getter and setter that hand wrappers to callers and raw handles to the target.
		/// </summary>
		public virtual Mirilix.Interop.acad.AcadAcCmColor LeaderLineColor
		{
			// LeaderLineColor == VT_EMPTY Type = AcCmColor
			//Type = AcCmColor (IAcadAcCmColor)
			get
			{
				Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember
				(
					"LeaderLineColor", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis,
					null
				);

                // Each read builds a new AcadAcCmColor around the object the call returns; nothing
                // is cached here.
                return new Mirilix.Interop.acad.AcadAcCmColor(result);
			}
			// Unwraps the color to its handle, so the raw object, not the wrapper, reaches
			// InvokeMember. A null value throws NullReferenceException before any call is made.
			set
			{
				Type thisType = m_oThis.GetType();
                thisType.InvokeMember
				(
					"LeaderLineColor", 
					System.Reflection.BindingFlags.SetProperty, 
					null, 
					m_oThis,
					new object[]
						{
 							value.MirilixInteropHandle
						}
				);

			}
		}

		/// <summary>
		/// String getter and setter; the value is forwarded as a string, with no lookup or
		/// validation here.
		/// </summary>
		public virtual string LeaderLineTypeId
		{
			// LeaderLineTypeId == VT_BSTR 
			get
			{
				Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember
				(
					"LeaderLineTypeId", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis,
					null
				);

                return (System.String)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
                thisType.InvokeMember
				(
					"LeaderLineTypeId", 
					System.Reflection.BindingFlags.SetProperty, 
					null, 
					m_oThis,
					new object[]
						{
 							value
						}
				);

			}
		}

		/// <summary>
		/// Enum getter and setter for AcLineWeight, with the same unboxing rule as ContentType.
		/// </summary>
		public virtual AcLineWeight LeaderLineWeight
		{
			// LeaderLineWeight == VT_EMPTY Type = AcLineWeight
            //Type = AcLineWeight (AcLineWeight)
			get
			{
				Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember
				(
					"LeaderLineWeight", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis,
					null
				);

                return (AcLineWeight)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
                thisType.InvokeMember
				(
					"LeaderLineWeight", 
					System.Reflection.BindingFlags.SetProperty, 
					null, 
					m_oThis,
					new object[]
						{
							value
						}
				);

			}
		}

		/// <summary>
		/// Boolean getter and setter; the setter boxes the bool into the one-element argument
		/// array.
		/// </summary>
		public virtual bool EnableLanding
		{
			// EnableLanding == VT_BOOL 
			get
			{
				Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember
				(
					"EnableLanding", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis,
					null
				);

                return (System.Boolean)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
                thisType.InvokeMember
				(
					"EnableLanding", 
					System.Reflection.BindingFlags.SetProperty, 
					null, 
					m_oThis,
					new object[]
						{
							value
						}
				);

			}
		}

		/// <summary>
		/// Double getter and setter; the setter forwards any double, NaN and negatives included,
		/// unchecked.
		/// </summary>
		public virtual double LandingGap
		{
			// LandingGap == VT_R8 
			get
			{
				Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember
				(
					"LandingGap", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis,
					null
				);

                // Unboxes to Double, so a boxed Single or integer result throws rather than
                // widening.
                return (System.Double)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
                thisType.InvokeMember
				(
					"LandingGap", 
					System.Reflection.BindingFlags.SetProperty, 
					null, 
					m_oThis,
					new object[]
						{
							value
						}
				);

			}
		}

		/// <summary>
		/// Boolean getter and setter, the same pattern as EnableLanding.
		/// </summary>
		public virtual bool EnableDogleg
		{
			// EnableDogleg == VT_BOOL 
			get
			{
				Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember
				(
					"EnableDogleg", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis,
					null
				);

                return (System.Boolean)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
                thisType.InvokeMember
				(
					"EnableDogleg", 
					System.Reflection.BindingFlags.SetProperty, 
					null, 
					m_oThis,
					new object[]
						{
							value
						}
				);

			}
		}

		/// <summary>
		/// Double getter and setter; the same unboxing rule as LandingGap applies.
		/// </summary>
		public virtual double DoglegLength
		{
			// DoglegLength == VT_R8 
			get
			{
				Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember
				(
					"DoglegLength", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis,
					null
				);

                return (System.Double)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
                thisType.InvokeMember
				(
					"DoglegLength", 
					System.Reflection.BindingFlags.SetProperty, 
					null, 
					m_oThis,
					new object[]
						{
                            value
						}
					);

			}
		}

		/// <summary>
		/// String getter and setter; the string is passed as is.
		/// </summary>
		public virtual string ArrowSymbol
		{
			// ArrowSymbol == VT_BSTR 
			get
			{
				Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember
				(
					"ArrowSymbol", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis,
					null
				);

                return (System.String)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
                thisType.InvokeMember
				(
					"ArrowSymbol", 
					System.Reflection.BindingFlags.SetProperty, 
					null, 
					m_oThis,
					new object[]
						{
							value
						}
				);

			}
		}

		/// <summary>
		/// Double getter and setter; each read is a fresh call to the target.
		/// </summary>
		public virtual double ArrowSize
		{
			// ArrowSize == VT_R8 
			get
			{
				Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember
				(
					"ArrowSize", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis,
					null
				);

                return (System.Double)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
                thisType.InvokeMember
				(
					"ArrowSize", 
					System.Reflection.BindingFlags.SetProperty, 
					null, 
					m_oThis,
					new object[]
						{
							value
						}
				);

			}
		}

		/// <summary>
		/// String getter and setter, forwarded by the member name TextStyle.
		/// </summary>
		public virtual string TextStyle
		{
			// TextStyle == VT_BSTR 
			get
			{
				Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember
				(
					"TextStyle", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis,
					null
				);

                return (System.String)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
                thisType.InvokeMember
				(
					"TextStyle", 
					System.Reflection.BindingFlags.SetProperty, 
					null, 
					m_oThis,
					new object[]
						{
 							value
						}
				);

			}
		}

		/// <summary>
		/// Enum getter and setter, unboxing to AcTextAttachmentDirection by the same rule as
		/// ContentType.
		/// </summary>
		public virtual AcTextAttachmentDirection TextAttachmentDirection
		{
			// TextAttachmentDirection == VT_EMPTY Type = ACAD_OBJECT_DBUTIL_ENUMS.AcTextAttachmentDirection
            //Type = ACAD_OBJECT_DBUTIL_ENUMS.AcTextAttachmentDirection (AcTextAttachmentDirection)
			get
			{
				Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember
				(
					"TextAttachmentDirection", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis,
					null
				);

                return (AcTextAttachmentDirection)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
                thisType.InvokeMember
				(
					"TextAttachmentDirection", 
					System.Reflection.BindingFlags.SetProperty, 
					null, 
					m_oThis,
					new object[]
						{
							value
						}
				);

			}
		}

		/// <summary>
		/// TextLeftAttachmentType and TextRightAttachmentType share AcTextAttachmentType but use
		/// distinct member names, so each forwards only its own.
		/// </summary>
		public virtual AcTextAttachmentType TextLeftAttachmentType
		{
			// TextLeftAttachmentType == VT_EMPTY Type = AcTextAttachmentType
            //Type = AcTextAttachmentType (AcTextAttachmentType)
			get
			{
				Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember
				(
					"TextLeftAttachmentType", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis,
					null
				);

                return (AcTextAttachmentType)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
                thisType.InvokeMember
				(
					"TextLeftAttachmentType", 
					System.Reflection.BindingFlags.SetProperty, 
					null, 
					m_oThis,
					new object[]
						{
							value
						}
				);

			}
		}

		/// <summary>
		/// Right-side counterpart of TextLeftAttachmentType.
		/// </summary>
		public virtual AcTextAttachmentType TextRightAttachmentType
		{
			// TextRightAttachmentType == VT_EMPTY Type = AcTextAttachmentType
            //Type = AcTextAttachmentType (AcTextAttachmentType)
			get
			{
				Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember
				(
					"TextRightAttachmentType", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis,
					null
				);

                return (AcTextAttachmentType)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
                thisType.InvokeMember
				(
					"TextRightAttachmentType", 
					System.Reflection.BindingFlags.SetProperty, 
					null, 
					m_oThis,
					new object[]
						{
							value
						}
				);

			}
		}

		/// <summary>
		/// TextTopAttachmentType and TextBottomAttachmentType use AcVerticalTextAttachmentType, a
		/// different enum from the left and right pair.
		/// </summary>
		public virtual AcVerticalTextAttachmentType TextTopAttachmentType
		{
			// TextTopAttachmentType == VT_EMPTY Type = AcVerticalTextAttachmentType
            //Type = AcVerticalTextAttachmentType (AcVerticalTextAttachmentType)
			get
			{
				Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember
				(
					"TextTopAttachmentType", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis,
					null
				);

                return (AcVerticalTextAttachmentType)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
                thisType.InvokeMember
				(
					"TextTopAttachmentType", 
					System.Reflection.BindingFlags.SetProperty, 
					null, 
					m_oThis,
					new object[]
						{
							value
						}
				);

			}
		}

		/// <summary>
		/// Bottom counterpart of TextTopAttachmentType, under its own member name.
		/// </summary>
		public virtual AcVerticalTextAttachmentType TextBottomAttachmentType
		{
			// TextBottomAttachmentType == VT_EMPTY Type = AcVerticalTextAttachmentType
            //Type = AcVerticalTextAttachmentType (AcVerticalTextAttachmentType)
			get
			{
				Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember
				(
					"TextBottomAttachmentType", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis,
					null
				);

                return (AcVerticalTextAttachmentType)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
                thisType.InvokeMember
				(
					"TextBottomAttachmentType", 
					System.Reflection.BindingFlags.SetProperty, 
					null, 
					m_oThis,
					new object[]
						{
							value
						}
				);

			}
		}

		/// <summary>
		/// Same wrap-on-read, unwrap-on-write pattern as LeaderLineColor.
		/// </summary>
		public virtual Mirilix.Interop.acad.AcadAcCmColor TextColor
		{
			// TextColor == VT_EMPTY Type = AcCmColor
			//Type = AcCmColor (IAcadAcCmColor)
			get
			{
				Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember
				(
					"TextColor", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis,
					null
				);

                return new Mirilix.Interop.acad.AcadAcCmColor(result);
			}
			// A null value throws at value.MirilixInteropHandle before the call.
			set
			{
				Type thisType = m_oThis.GetType();
                thisType.InvokeMember
				(
					"TextColor", 
					System.Reflection.BindingFlags.SetProperty, 
					null, 
					m_oThis,
					new object[]
						{
 							value.MirilixInteropHandle
						}
				);

			}
		}

		/// <summary>
		/// Double getter and setter; the value is not checked for sign or range here.
		/// </summary>
		public virtual double TextHeight
		{
			// TextHeight == VT_R8 
			get
			{
				Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember
				(
					"TextHeight", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis,
					null
				);

                return (System.Double)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
                thisType.InvokeMember
				(
					"TextHeight", 
					System.Reflection.BindingFlags.SetProperty, 
					null, 
					m_oThis,
					new object[]
						{
							value
						}
				);

			}
		}

		/// <summary>
		/// Boolean getter and setter, forwarded by name.
		/// </summary>
		public virtual bool EnableFrameText
		{
			// EnableFrameText == VT_BOOL 
			get
			{
				Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember
				(
					"EnableFrameText", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis,
					null
				);

                return (System.Boolean)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
                thisType.InvokeMember
				(
					"EnableFrameText", 
					System.Reflection.BindingFlags.SetProperty, 
					null, 
					m_oThis,
					new object[]
						{
							value
						}
				);

			}
		}

		/// <summary>
		/// Double getter and setter, with the same unboxing rule as LandingGap.
		/// </summary>
		public virtual double AlignSpace
		{
			// AlignSpace == VT_R8 
			get
			{
				Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember
				(
					"AlignSpace", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis,
					null
				);

                return (System.Double)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
                thisType.InvokeMember
				(
					"AlignSpace", 
					System.Reflection.BindingFlags.SetProperty, 
					null, 
					m_oThis,
					new object[]
						{
                            value
						}
					);

			}
		}

		/// <summary>
		/// String getter and setter; the string is forwarded with no lookup here.
		/// </summary>
		public virtual string Block
		{
			// Block == VT_BSTR 
			get
			{
				Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember
				(
					"Block", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis,
					null
				);

                return (System.String)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
                thisType.InvokeMember
				(
					"Block", 
					System.Reflection.BindingFlags.SetProperty, 
					null, 
					m_oThis,
					new object[]
						{
 							value
						}
				);

			}
		}

		/// <summary>
		/// Same color pattern as LeaderLineColor and TextColor; a new wrapper is built on each
		/// read.
		/// </summary>
		public virtual Mirilix.Interop.acad.AcadAcCmColor BlockColor
		{
			// BlockColor == VT_EMPTY Type = AcCmColor
			//Type = AcCmColor (IAcadAcCmColor)
			get
			{
				Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember
				(
					"BlockColor", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis,
					null
				);

                return new Mirilix.Interop.acad.AcadAcCmColor(result);
			}
			set
			{
				Type thisType = m_oThis.GetType();
                thisType.InvokeMember
				(
					"BlockColor", 
					System.Reflection.BindingFlags.SetProperty, 
					null, 
					m_oThis,
					new object[]
						{
 							value.MirilixInteropHandle
						}
				);

			}
		}

		/// <summary>
		/// Boolean getter and setter, forwarded by name.
		/// </summary>
		public virtual bool EnableBlockScale
		{
			// EnableBlockScale == VT_BOOL 
			get
			{
				Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember
				(
					"EnableBlockScale", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis,
					null
				);

                return (System.Boolean)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
                thisType.InvokeMember
				(
					"EnableBlockScale", 
					System.Reflection.BindingFlags.SetProperty, 
					null, 
					m_oThis,
					new object[]
						{
							value
						}
				);

			}
		}

		/// <summary>
		/// Double getter and setter; the setter forwards zero or negative values unchecked.
		/// </summary>
		public virtual double BlockScale
		{
			// BlockScale == VT_R8 
			get
			{
				Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember
				(
					"BlockScale", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis,
					null
				);

                return (System.Double)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
                thisType.InvokeMember
				(
					"BlockScale", 
					System.Reflection.BindingFlags.SetProperty, 
					null, 
					m_oThis,
					new object[]
						{
 							value
						}
				);

			}
		}

		/// <summary>
		/// Boolean getter and setter, forwarded by name.
		/// </summary>
		public virtual bool EnableBlockRotation
		{
			// EnableBlockRotation == VT_BOOL 
			get
			{
				Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember
				(
					"EnableBlockRotation", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis,
					null
				);

                return (System.Boolean)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
                thisType.InvokeMember
				(
					"EnableBlockRotation", 
					System.Reflection.BindingFlags.SetProperty, 
					null, 
					m_oThis,
					new object[]
						{
							value
						}
				);

			}
		}

		/// <summary>
		/// Double getter and setter; the value is passed as is, with no unit conversion here.
		/// </summary>
		public virtual double BlockRotation
		{
			// BlockRotation == VT_R8 
			get
			{
				Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember
				(
					"BlockRotation", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis,
					null
				);

                return (System.Double)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
                thisType.InvokeMember
				(
					"BlockRotation", 
					System.Reflection.BindingFlags.SetProperty, 
					null, 
					m_oThis,
					new object[]
						{
							value
						}
				);

			}
		}

		/// <summary>
		/// Enum getter and setter for AcBlockConnectionType, following the ContentType rule.
		/// </summary>
		public virtual AcBlockConnectionType BlockConnectionType
		{
			// BlockConnectionType == VT_EMPTY Type = AcBlockConnectionType
            //Type = AcBlockConnectionType (AcBlockConnectionType)
			get
			{
				Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember
				(
					"BlockConnectionType", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis,
					null
				);

                return (AcBlockConnectionType)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
                thisType.InvokeMember
				(
					"BlockConnectionType", 
					System.Reflection.BindingFlags.SetProperty, 
					null, 
					m_oThis,
					new object[]
						{
							value
						}
				);

			}
		}

		/// <summary>
		/// Double getter and setter; each read is a fresh call to the target.
		/// </summary>
		public virtual double ScaleFactor
		{
			// ScaleFactor == VT_R8 
			get
			{
				Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember
				(
					"ScaleFactor", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis,
					null
				);

                return (System.Double)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
                thisType.InvokeMember
				(
					"ScaleFactor", 
					System.Reflection.BindingFlags.SetProperty, 
					null, 
					m_oThis,
					new object[]
						{
							value
						}
				);

			}
		}

		/// <summary>
		/// Read-only: no setter is declared, so this wrapper can only read the value.
		/// </summary>
		public virtual bool OverwritePropChanged
		{
			// OverwritePropChanged == VT_BOOL 
			get
			{
				Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember
				(
					"OverwritePropChanged", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis,
					null
				);

                return (System.Boolean)result;
			}
		}

		/// <summary>
		/// Boolean getter and setter, forwarded by name.
		/// </summary>
		public virtual bool Annotative
		{
			// Annotative == VT_BOOL 
			get
			{
				Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember
				(
					"Annotative", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis,
					null
				);

                return (System.Boolean)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
                thisType.InvokeMember
				(
					"Annotative", 
					System.Reflection.BindingFlags.SetProperty, 
					null, 
					m_oThis,
					new object[]
						{
							value
						}
				);

			}
		}

		/// <summary>
		/// Double getter and setter, forwarded by name.
		/// </summary>
		public virtual double BreakSize
		{
			// BreakSize == VT_R8 
			get
			{
				Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember
				(
					"BreakSize", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis,
					null
				);

                return (System.Double)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
                thisType.InvokeMember
				(
					"BreakSize", 
					System.Reflection.BindingFlags.SetProperty, 
					null, 
					m_oThis,
					new object[]
						{
							value
						}
				);

			}
		}

		/// <summary>
		/// String getter and setter; the string is passed as is.
		/// </summary>
		public virtual string TextString
		{
			// TextString == VT_BSTR 
			get
			{
				Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember
				(
					"TextString", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis,
					null
				);

                return (System.String)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
                thisType.InvokeMember
				(
					"TextString", 
					System.Reflection.BindingFlags.SetProperty, 
					null, 
					m_oThis,
					new object[]
						{
 							value
						}
				);

			}
		}

		/// <summary>
		/// Enum getter and setter for AcTextAngleType, following the ContentType rule.
		/// </summary>
		public virtual AcTextAngleType TextAngleType
		{
			// TextAngleType == VT_EMPTY Type = AcTextAngleType
            //Type = AcTextAngleType (AcTextAngleType)
			get
			{
				Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember
				(
					"TextAngleType", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis,
					null
				);

                return (AcTextAngleType)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
                thisType.InvokeMember
				(
					"TextAngleType", 
					System.Reflection.BindingFlags.SetProperty, 
					null, 
					m_oThis,
					new object[]
						{
							value
						}
				);

			}
		}

		/// <summary>
		/// Enum getter and setter for AcTextAlignmentType, following the ContentType rule.
		/// </summary>
		public virtual AcTextAlignmentType TextAlignmentType
		{
			// TextAlignmentType == VT_EMPTY Type = AcTextAlignmentType
            //Type = AcTextAlignmentType (AcTextAlignmentType)
			get
			{
				Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember
				(
					"TextAlignmentType", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis,
					null
				);

                return (AcTextAlignmentType)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
                thisType.InvokeMember
				(
					"TextAlignmentType", 
					System.Reflection.BindingFlags.SetProperty, 
					null, 
					m_oThis,
					new object[]
						{
							value
						}
				);

			}
		}

		/// <summary>
		/// Exposes the raw handle so it can be handed to automation calls, as the color setters do
		/// with value.MirilixInteropHandle.
		/// </summary>
		public virtual object MirilixInteropHandle
		{
			// Returns m_oThis itself, the same object every forwarding call targets, so == between
			// wrappers compares exactly these values.
			get
			{
				return m_oThis;
			}
			// Retargets every property and method at once, since each of them reads m_oThis at
			// call time.
			set
			{
				m_oThis = value;
			}
		}
//METHODDECL_START:GetXData
public virtual void GetXData
(
System.String AppName, 
out 
object XDataType, 
out 
object XDataValue)
		{
			// Out parameters must be assigned before they are read into the argument array below;
			// null is the placeholder that the call overwrites.
			XDataType = null;
			XDataValue = null;
			// Method : Void GetXData(System.String, VT_VARIANT, VT_VARIANT)
			Type thisType = m_oThis.GetType();

			// The argument order is AppName, type, value; positions 1 and 2 are the slots that the
			// call fills in.
			object[] invokeAttr1 = {
				AppName, 
 							XDataType, 
 							XDataValue
									};
			// Three modifiers, one per argument. Marking indexes 1 and 2 true passes those
			// arguments by reference, so the call can write results back into invokeAttr1, while
			// AppName at index 0 goes by value.
			System.Reflection.ParameterModifier parmModifiers1 = new System.Reflection.ParameterModifier(3);
				parmModifiers1[1] = true;
				parmModifiers1[2] = true;
			System.Reflection.ParameterModifier[] aparmMod1 = new System.Reflection.ParameterModifier[1];
			aparmMod1[0] = parmModifiers1;
			// The binder and named-parameter arguments are null, and the current culture is passed
			// for any conversions made during the call.
			thisType.InvokeMember ("GetXData", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, invokeAttr1, aparmMod1,
				System.Globalization.CultureInfo.CurrentCulture, null);
											// The results come back through the array slots, not
											// the out variables, so they must be copied out after
											// the call; without this step both outputs would stay
											// null.
											XDataType = invokeAttr1[1];
														XDataValue = invokeAttr1[2];
		}
//METHODDECL_END:GetXData

//METHODDECL_START:SetXData
public virtual void SetXData
(
object XDataType, 
object XDataValue)
		{
			// Method : Void SetXData(VT_VARIANT, VT_VARIANT)
			Type thisType = m_oThis.GetType();

			// Both arguments go by value, and no ParameterModifier is used because nothing is read
			// back.
			object[] invokeAttr1 = {
				 							XDataType, 
 							XDataValue
									};
thisType.InvokeMember ("SetXData", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, invokeAttr1);
							}
//METHODDECL_END:SetXData

//METHODDECL_START:Delete
public virtual void Delete
()
		{
			// Method : Void Delete()
			Type thisType = m_oThis.GetType();

			// An empty argument array invokes the parameterless Delete on the handle.
			object[] invokeAttr1 = {
									};
thisType.InvokeMember ("Delete", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, invokeAttr1);
						}
//METHODDECL_END:Delete

//METHODDECL_START:GetExtensionDictionary
public virtual Mirilix.Interop.acad.AcadDictionary GetExtensionDictionary
()
		{
			// Method : Mirilix.Interop.acad.AcadDictionary GetExtensionDictionary()
			Type thisType = m_oThis.GetType();

			// No arguments are passed; the call's result is the only output.
			object[] invokeAttr1 = {
									};
			// Each call wraps the returned handle in a new AcadDictionary, so repeated calls give
			// distinct wrapper instances.
			object result = thisType.InvokeMember ("GetExtensionDictionary", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, invokeAttr1);
			return new Mirilix.Interop.acad.AcadDictionary(result);
		}
//METHODDECL_END:GetExtensionDictionary

//METHODDECL_START:Erase
public virtual void Erase
()
		{
			// Method : Void Erase()
			Type thisType = m_oThis.GetType();

			// Forwarded by name like Delete; the two are separate members on the target.
			object[] invokeAttr1 = {
									};
thisType.InvokeMember ("Erase", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, invokeAttr1);
						}
//METHODDECL_END:Erase

//METHODDECL_START:ToString
public virtual System.String ToString
()
		{
			// Method : System.String ToString()
			Type thisType = m_oThis.GetType();

			// Declared virtual rather than override, so it hides Object.ToString. A call through a
			// variable typed AcadMLeaderStyle forwards to the handle, while a call through an
			// object reference, as string formatting makes, uses the ToString inherited from the
			// base chain.
			object[] invokeAttr1 = {
									};
			object result = thisType.InvokeMember ("ToString", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, invokeAttr1);
			return (System.String)result;
		}
//METHODDECL_END:ToString

		#endregion

		#region MarshalByRefObject Members

//METHODDECL_START:GetLifetimeService
public virtual System.Object GetLifetimeService
()
		{
			// Method : System.Object GetLifetimeService()
			Type thisType = m_oThis.GetType();

			// Forwarded by name to the handle, and the result is returned unwrapped.
			object[] invokeAttr1 = {
									};
			object result = thisType.InvokeMember ("GetLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, invokeAttr1);
			return result;
		}
//METHODDECL_END:GetLifetimeService

//METHODDECL_START:InitializeLifetimeService
public virtual System.Object InitializeLifetimeService
()
		{
			// Method : System.Object InitializeLifetimeService()
			Type thisType = m_oThis.GetType();

			// Forwarded by name like GetLifetimeService, and the result is returned unwrapped.
			object[] invokeAttr1 = {
									};
			object result = thisType.InvokeMember ("InitializeLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, invokeAttr1);
			return result;
		}
//METHODDECL_END:InitializeLifetimeService

//METHODDECL_START:CreateObjRef
public virtual System.Runtime.Remoting.ObjRef CreateObjRef
(
System.Type requestedType)
		{
			// Method : System.Runtime.Remoting.ObjRef CreateObjRef(System.Type)
			Type thisType = m_oThis.GetType();

			// requestedType is the single argument; the result is cast to ObjRef, so a null result
			// returns null.
			object[] invokeAttr1 = {
				requestedType
			};
			object result = thisType.InvokeMember ("CreateObjRef", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, invokeAttr1);
			return (System.Runtime.Remoting.ObjRef)result;
		}
//METHODDECL_END:CreateObjRef

		#endregion

		#region Object Members

//METHODDECL_START:Equals
public virtual bool Equals
(
System.Object obj)
		{
			// Method : System.Boolean Equals(System.Object)
			Type thisType = m_oThis.GetType();

			// A wrapper argument is unwrapped to its handle, so the target compares handle with
			// handle; any other object, null included, is passed as is. Because the method hides
			// rather than overrides Object.Equals, collections that call Equals through object do
			// not reach this code.
			object[] invokeAttr1 = {
				obj is AcadMLeaderStyle ? ((AcadMLeaderStyle)obj).MirilixInteropHandle : obj
			};
			object result = thisType.InvokeMember ("Equals", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, invokeAttr1);
			return (System.Boolean)result;
		}
//METHODDECL_END:Equals

//METHODDECL_START:GetHashCode
public virtual int GetHashCode
()
		{
			// Method : System.Int32 GetHashCode()
			Type thisType = m_oThis.GetType();

			// Returns the handle's own hash by forwarding. Like Equals, it hides rather than
			// overrides, so hashing through an object reference uses the inherited method.
			object[] invokeAttr1 = {
									};
			object result = thisType.InvokeMember ("GetHashCode", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, invokeAttr1);
			return (System.Int32)result;
		}
//METHODDECL_END:GetHashCode

//METHODDECL_START:GetType
public virtual System.Type GetType
()
		{
			// Method : System.Type GetType()
			Type thisType = m_oThis.GetType();

			// Object.GetType is not virtual, so this method is reached only through a variable
			// typed AcadMLeaderStyle. The m_oThis.GetType() calls throughout the class use the
			// inherited method, because m_oThis is typed object.
			object[] invokeAttr1 = {
									};
			object result = thisType.InvokeMember ("GetType", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, invokeAttr1);
			return (System.Type)result;
		}
//METHODDECL_END:GetType

		#endregion

	}
}
