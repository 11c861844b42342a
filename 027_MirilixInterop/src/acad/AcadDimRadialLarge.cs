/*
 * Wraps one object and forwards every property read, property write and method call to it by name,
 * through Type.InvokeMember on that object's runtime type, so no compile-time interface of the
 * wrapped object is needed. The field m_oThis is the shared state: each member reads it when
 * called, and MirilixInteropHandle can replace it. Event subscriptions go through an
 * IAcadObjectEvents_EventProvider that is built lazily and reused. Results are unboxed to the
 * declared type, wrapped in another wrapper class, or handed back as raw objects. Out parameters
 * are recovered from the argument array after slots are marked by-reference.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Globalization;

namespace Mirilix.Interop.acad
{
	/// <summary>
	/// Type that represents the COM CoClass 'AcadDimRadialLarge'
	/// Exposes default interface 'IAcadDimRadialLarge' and callback events interface 'IAcadObjectEvents'
	/// </summary>
	[Guid("6A3CCEE5-4E37-46E6-BDFD-4B60D5319819")]
	[ComSourceInterfacesAttribute(typeof(IAcadObjectEvents))]
	public class AcadDimRadialLarge
		: InteropMirilixBase, IAcadDimRadialLarge, IAcadDimension, IAcadEntity, IAcadObject, IAcadObjectEvents_Event
	{
		/// <summary>
		/// The wrapped COM object
		/// </summary>
		private Object m_oThis;

		/// <summary>
		/// Cached event source for event IAcadObjectEvents
		/// </summary>
		private IAcadObjectEvents_EventProvider m_oEventProvider;

		/// <summary>
		/// This COM object's strongly typed callback interface
		/// </summary>
		public IAcadObjectEvents_EventProvider EventProvider
		{
			// The provider is built on first use and then reused, so the add and remove accessors
			// of Modified both reach the same provider instance. Without the cache, each += and
			// each -= would go to a separate, newly built provider object.
			get
			{
				// A null field is the only trigger for construction. Nothing in this class ever
				// sets the field back to null, so at most one provider is created for each wrapper
				// by this check.
				if (m_oEventProvider == null)
				{
					// The provider binds to m_oThis as it is at this moment. Setting
					// MirilixInteropHandle afterwards does not rebuild it.
					m_oEventProvider = new IAcadObjectEvents_EventProvider(m_oThis);
				}
				return m_oEventProvider;
			}
		}
		#region IAcadObjectEvents Event Wiring

		#region modified (IAcadObjectEvents)

		/// <summary>
		/// The custom add and remove accessors keep no delegate list in this class; handlers are
		/// stored by the provider. The first += therefore builds the provider through the
		/// EventProvider getter.
		/// </summary>
		public event IAcadObjectEvents_ModifiedEventHandler Modified
		{
			add
			{
				EventProvider.Modified += value;
			}
			remove
			{
				// Removal goes through the same getter, so a -= with no earlier += still builds a
				// provider bound to the current handle before the handler is removed from it.
				EventProvider.Modified -= value;
			}
		}
		#endregion modified (IAcadObjectEvents)

		#endregion IAcadObjectEvents Event Wiring

		#region Explicit casting operator

		/// <summary>
		/// Explicit casting between 'ObjectWrapper' and 'AcadDimRadialLarge'
		/// </summary>
		/// <param name="obj">Instance of type 'ObjectWrapper'</param>
		/// <returns>The wrapped 'AcadDimRadialLarge' type</returns>
		public static explicit operator AcadDimRadialLarge(ObjectWrapper obj)
		{
			// Reads the wrapper's Value and passes it to the public constructor, so the result is
			// a new AcadDimRadialLarge around that same underlying object. If obj is a null
			// reference, the Value read throws before any wrapper is built. The operator is
			// explicit, so callers must write the cast, as in (AcadDimRadialLarge)someWrapper.
			return new AcadDimRadialLarge((object)obj.Value);
		}
		#endregion

		#region Class comparison operator

			/// <summary>
		/// Compares the wrapped COM object to another AcadDimRadialLarge instance
		/// </summary>
		/// <param name="a">Left hand side operand</param>
		/// <param name="b">Right hand side operand</param>
		/// <returns>True if the wrapped objects are the same COM object, false otherwise</returns>
		public static bool operator ==(AcadDimRadialLarge a, AcadDimRadialLarge b)
		{
			// Reference identity of the two wrappers settles the answer first. This also makes
			// null == null return true without reading either handle.
			if (object.ReferenceEquals(a, b))
				return true;

			// Casting to object forces the built-in reference comparison. Writing a == null on the
			// typed operands would call this same operator again and recurse without end.
			if ((object)a == null || (object)b == null)
				return false;

			// MirilixInteropHandle is typed object, so this == compares references and does not
			// call Equals. Two separate wrappers built around one object compare equal. Wrappers
			// whose handles are distinct objects compare unequal, even if the by-name Equals
			// further down would report those objects as equal.
			return a.MirilixInteropHandle == b.MirilixInteropHandle;
		}

		/// <summary>
		/// Compares the wrapped COM object to another AcadDimRadialLarge instance
		/// </summary>
		/// <param name="a">Left hand side operand</param>
		/// <param name="b">Right hand side operand</param>
		/// <returns>False if the wrapped objects are the same COM object, true otherwise</returns>
		public static bool operator !=(AcadDimRadialLarge a, AcadDimRadialLarge b)
		{
			// Defined as the negation of ==, so the two operators always agree. For example, with
			// a null left operand and a non-null right operand, == returns false at the null check
			// and != returns true.
			return !(a == b);
		}
		#endregion

		//
		// This type wraps the 'AcadDimRadialLarge' COM Object, which implements the 'IAcadDimRadialLarge' interface
		// and additionally exposes callback events through the 'IAcadObjectEvents' interface.
		//

		#region Constructor

		/// <summary>
		/// Wraps an instance of the COM type 'AcadDimRadialLarge'
		/// </summary>
		/// <param name="acadObjectHandle">The COM object to wrap</param>
		public AcadDimRadialLarge(object acadObjectHandle) : base(acadObjectHandle)
		{
			// The same reference goes to the base constructor and to m_oThis, and every member of
			// this class reads m_oThis. There is no null check, so a null handle is accepted here
			// and fails only later, when a member calls m_oThis.GetType() and throws
			// NullReferenceException.
			m_oThis = acadObjectHandle;
		}

		#endregion

		#region IAcadObject Interface

		#region Handle (IAcadObject)

		/// <summary>
		/// Read-only, because only a get accessor exists. Like every member below, it asks for the
		/// runtime type of m_oThis on each call, so a handle replaced through MirilixInteropHandle
		/// is used on the very next read.
		/// </summary>
		public virtual string Handle
		{
			get
			{
				// Calling GetType on the wrapped instance is where late binding starts.
				// InvokeMember on that type with GetProperty looks up 'Handle' by name at run
				// time, so a missing member shows up as an exception thrown by InvokeMember, not
				// as a compile error.
				Type thisType = m_oThis.GetType();
				// A null binder selects the default binder. A null args value means the property
				// is read without index arguments.
				Object result = thisType.InvokeMember(
					"Handle",
					BindingFlags.GetProperty,
					null,
					m_oThis,
					null
				);
				// The string cast is a reference conversion. A null result stays null, and a
				// result that is not a string throws InvalidCastException.
				return (string)result;
			}
		}
		#endregion Handle (IAcadObject)

		#region ObjectName (IAcadObject)

		/// <summary>
		/// Read-only and fetched the same way as Handle. The wrapper caches nothing, so two reads
		/// make two separate by-name calls and can return different values if the object changed in
		/// between.
		/// </summary>
		public virtual string ObjectName
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object result = thisType.InvokeMember(
					"ObjectName",
					BindingFlags.GetProperty,
					null,
					m_oThis,
					null
				);
				return (string)result;
			}
		}
		#endregion ObjectName (IAcadObject)

		#region ObjectID (IAcadObject)

		/// <summary>
		/// Read-only. The value is requested fresh on every access and is not stored in the
		/// wrapper.
		/// </summary>
		public virtual long ObjectID
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object result = thisType.InvokeMember(
					"ObjectID",
					BindingFlags.GetProperty,
					null,
					m_oThis,
					null
				);
				// (long)result is an unbox, not a numeric conversion. It succeeds only when the
				// value is boxed as exactly System.Int64. A boxed Int32 such as 42 throws
				// InvalidCastException instead of giving 42L, and a null result throws
				// NullReferenceException.
				return (long)result;
			}
		}
		#endregion ObjectID (IAcadObject)

		#region Application (IAcadObject)

		/// <summary>
		/// Returned as a raw object with no wrapper, unlike Database and Hyperlinks. Callers that
		/// need typed access must wrap or cast the result themselves.
		/// </summary>
		public virtual Object Application
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object result = thisType.InvokeMember(
					"Application",
					BindingFlags.GetProperty,
					null,
					m_oThis,
					null
				);
				return result;
			}
		}
		#endregion Application (IAcadObject)

		#region Database (IAcadObject)

		/// <summary>
		/// Read-only. Unlike Application and Document, the result is wrapped before it is returned.
		/// </summary>
		public virtual AcadDatabase Database
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object result = thisType.InvokeMember(
					"Database",
					BindingFlags.GetProperty,
					null,
					m_oThis,
					null
				);
				// A new AcadDatabase is built around the returned value on every read, so two
				// reads give two distinct wrapper instances. Whether those compare equal depends
				// on AcadDatabase's own equality, not on this class.
				return new AcadDatabase(result);
			}
		}
		#endregion Database (IAcadObject)

		#region HasExtensionDictionary (IAcadObject)

		/// <summary>
		/// Read-only flag. It can be checked before calling GetExtensionDictionary further down;
		/// this class does not require that order.
		/// </summary>
		public virtual bool HasExtensionDictionary
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object result = thisType.InvokeMember(
					"HasExtensionDictionary",
					BindingFlags.GetProperty,
					null,
					m_oThis,
					null
				);
				// (bool) unboxes, so the value must be boxed as System.Boolean. A null return
				// throws NullReferenceException.
				return (bool)result;
			}
		}
		#endregion HasExtensionDictionary (IAcadObject)

		#region OwnerID (IAcadObject)

		public virtual long OwnerID
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object result = thisType.InvokeMember(
					"OwnerID",
					BindingFlags.GetProperty,
					null,
					m_oThis,
					null
				);
				// Same unbox rule as ObjectID: only a boxed System.Int64 is accepted, and any
				// other numeric box throws InvalidCastException.
				return (long)result;
			}
		}
		#endregion OwnerID (IAcadObject)

		#region Document (IAcadObject)

		/// <summary>
		/// Passed back raw, with no wrapper and no cast. A null result reaches the caller as null.
		/// </summary>
		public virtual Object Document
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object result = thisType.InvokeMember(
					"Document",
					BindingFlags.GetProperty,
					null,
					m_oThis,
					null
				);
				return result;
			}
		}
		#endregion Document (IAcadObject)

		#region TrueColor (IAcadObject)

		/// <summary>
		/// The only property in this class whose getter and setter both move a wrapper type across
		/// the call: it wraps on the way out and unwraps on the way in.
		/// </summary>
		public virtual AcadAcCmColor TrueColor
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object result = thisType.InvokeMember(
					"TrueColor",
					BindingFlags.GetProperty,
					null,
					m_oThis,
					null
				);
				// Each read builds a new AcadAcCmColor around the returned value, so a change made
				// to one instance is not seen through a wrapper obtained by an earlier read unless
				// both share the same underlying object.
				return new AcadAcCmColor(result);
			}
			set
			{
				Type thisType = m_oThis.GetType();
				// The setter passes value.MirilixInteropHandle, not the wrapper, so the receiving
				// side gets the underlying object. A null value throws NullReferenceException
				// while the argument array is being built, before InvokeMember runs.
				thisType.InvokeMember(
					"TrueColor",
					BindingFlags.SetProperty,
					null,
					m_oThis,
					new Object[] { value.MirilixInteropHandle }
				);
			}
		}
		#endregion TrueColor (IAcadObject)

		#region Layer (IAcadObject)

		/// <summary>
		/// Read/write string pair. The setter places the value in a one-element object array
		/// because InvokeMember with SetProperty takes the new value as the last element of args.
		/// </summary>
		public virtual string Layer
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object result = thisType.InvokeMember(
					"Layer",
					BindingFlags.GetProperty,
					null,
					m_oThis,
					null
				);
				return (string)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				// The value is forwarded as given, including null. Whether it is accepted is
				// decided entirely by the wrapped object.
				thisType.InvokeMember(
					"Layer",
					BindingFlags.SetProperty,
					null,
					m_oThis,
					new Object[] { value }
				);
			}
		}
		#endregion Layer (IAcadObject)

		#region Linetype (IAcadObject)

		/// <summary>
		/// The wrapper does no validation. Any string, valid or not, goes straight to the remote
		/// setter, and a rejection comes back as an exception from InvokeMember.
		/// </summary>
		public virtual string Linetype
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object result = thisType.InvokeMember(
					"Linetype",
					BindingFlags.GetProperty,
					null,
					m_oThis,
					null
				);
				return (string)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"Linetype",
					BindingFlags.SetProperty,
					null,
					m_oThis,
					new Object[] { value }
				);
			}
		}
		#endregion Linetype (IAcadObject)

		#region LinetypeScale (IAcadObject)

		/// <summary>
		/// The double is boxed into the argument array on write, and unboxed with (double) on read.
		/// </summary>
		public virtual double LinetypeScale
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object result = thisType.InvokeMember(
					"LinetypeScale",
					BindingFlags.GetProperty,
					null,
					m_oThis,
					null
				);
				// This unbox requires a boxed System.Double. A boxed float or int from the other
				// side throws InvalidCastException rather than being widened.
				return (double)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"LinetypeScale",
					BindingFlags.SetProperty,
					null,
					m_oThis,
					new Object[] { value }
				);
			}
		}
		#endregion LinetypeScale (IAcadObject)

		#region Visible (IAcadObject)

		/// <summary>
		/// Read/write flag. Each get and each set is its own by-name call, so toggling the flag is
		/// two round trips that another caller could interleave with.
		/// </summary>
		public virtual bool Visible
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object result = thisType.InvokeMember(
					"Visible",
					BindingFlags.GetProperty,
					null,
					m_oThis,
					null
				);
				// A null return, or a box that does not hold a System.Boolean, throws during the
				// unbox.
				return (bool)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"Visible",
					BindingFlags.SetProperty,
					null,
					m_oThis,
					new Object[] { value }
				);
			}
		}
		#endregion Visible (IAcadObject)

		#region PlotStyleName (IAcadObject)

		/// <summary>
		/// Read/write string forwarded unchanged in both directions, with no caching in the
		/// wrapper.
		/// </summary>
		public virtual string PlotStyleName
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object result = thisType.InvokeMember(
					"PlotStyleName",
					BindingFlags.GetProperty,
					null,
					m_oThis,
					null
				);
				return (string)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"PlotStyleName",
					BindingFlags.SetProperty,
					null,
					m_oThis,
					new Object[] { value }
				);
			}
		}
		#endregion PlotStyleName (IAcadObject)

		#region Lineweight (IAcadObject)

		/// <summary>
		/// The first enum-typed property in this class. The same boxing rules hold for every
		/// enum-typed member below.
		/// </summary>
		public virtual ACAD_LWEIGHT Lineweight
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object result = thisType.InvokeMember(
					"Lineweight",
					BindingFlags.GetProperty,
					null,
					m_oThis,
					null
				);
				// Casting a box to an enum unboxes it. This is allowed when the box holds the enum
				// itself or its underlying integer type. No range check is made, so an integer
				// with no named member still comes back as an ACAD_LWEIGHT value.
				return (ACAD_LWEIGHT)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				// The enum is boxed as ACAD_LWEIGHT, not as its integer. Any conversion to the
				// receiver's expected type is left to the binder and to the receiving side.
				thisType.InvokeMember(
					"Lineweight",
					BindingFlags.SetProperty,
					null,
					m_oThis,
					new Object[] { value }
				);
			}
		}
		#endregion Lineweight (IAcadObject)

		#region EntityTransparency (IAcadObject)

		/// <summary>
		/// Typed as string even though the name suggests a numeric setting. The wrapper converts
		/// nothing, so the text is passed to the remote property exactly as the caller gives it.
		/// </summary>
		public virtual string EntityTransparency
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object result = thisType.InvokeMember(
					"EntityTransparency",
					BindingFlags.GetProperty,
					null,
					m_oThis,
					null
				);
				return (string)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"EntityTransparency",
					BindingFlags.SetProperty,
					null,
					m_oThis,
					new Object[] { value }
				);
			}
		}
		#endregion EntityTransparency (IAcadObject)

		#region Hyperlinks (IAcadObject)

		/// <summary>
		/// Read-only property that returns a wrapper.
		/// </summary>
		public virtual AcadHyperlinks Hyperlinks
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object result = thisType.InvokeMember(
					"Hyperlinks",
					BindingFlags.GetProperty,
					null,
					m_oThis,
					null
				);
				// A new AcadHyperlinks is built around each result. Holding one from an earlier
				// read is therefore separate from any later read.
				return new AcadHyperlinks(result);
			}
		}
		#endregion Hyperlinks (IAcadObject)

		#region Material (IAcadObject)

		/// <summary>
		/// Read/write string. Reads and writes each reach m_oThis as it is at call time.
		/// </summary>
		public virtual string Material
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object result = thisType.InvokeMember(
					"Material",
					BindingFlags.GetProperty,
					null,
					m_oThis,
					null
				);
				return (string)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"Material",
					BindingFlags.SetProperty,
					null,
					m_oThis,
					new Object[] { value }
				);
			}
		}
		#endregion Material (IAcadObject)

		#endregion (IAcadObject) Interface

		#region IAcadEntity Interface

		#region EntityName (IAcadEntity)

		/// <summary>
		/// Read-only string, obtained by a single by-name property get on every access.
		/// </summary>
		public virtual string EntityName
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object result = thisType.InvokeMember(
					"EntityName",
					BindingFlags.GetProperty,
					null,
					m_oThis,
					null
				);
				return (string)result;
			}
		}
		#endregion EntityName (IAcadEntity)

		#region EntityType (IAcadEntity)

		/// <summary>
		/// Read-only. The (int) unbox at the end requires a boxed System.Int32.
		/// </summary>
		public virtual int EntityType
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object result = thisType.InvokeMember(
					"EntityType",
					BindingFlags.GetProperty,
					null,
					m_oThis,
					null
				);
				// A boxed Int16 or Int64 throws InvalidCastException here instead of being
				// converted.
				return (int)result;
			}
		}
		#endregion EntityType (IAcadEntity)

		#region color (IAcadEntity)

		/// <summary>
		/// The lookup uses the string passed to InvokeMember, not the C# name. Renaming this
		/// property does not change what is called, and that string must keep matching the target
		/// member's name.
		/// </summary>
		public virtual ACAD_COLOR color
		{
			get
			{
				Type thisType = m_oThis.GetType();
				// The string matches the lower-case name of the property exactly. Nothing in this
				// member adds BindingFlags.IgnoreCase.
				Object result = thisType.InvokeMember(
					"color",
					BindingFlags.GetProperty,
					null,
					m_oThis,
					null
				);
				return (ACAD_COLOR)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"color",
					BindingFlags.SetProperty,
					null,
					m_oThis,
					new Object[] { value }
				);
			}
		}
		#endregion color (IAcadEntity)

		#region Normal (IAcadEntity)

		/// <summary>
		/// Passed through as object in both directions. The wrapper does not check the shape of the
		/// value, so whatever the caller supplies, for example a double array, reaches the remote
		/// setter as given.
		/// </summary>
		public virtual Object Normal
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object result = thisType.InvokeMember(
					"Normal",
					BindingFlags.GetProperty,
					null,
					m_oThis,
					null
				);
				// The returned object is not wrapped or converted, so its element type and length
				// are whatever the remote side produced.
				return result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"Normal",
					BindingFlags.SetProperty,
					null,
					m_oThis,
					new Object[] { value }
				);
			}
		}
		#endregion Normal (IAcadEntity)

		#endregion (IAcadEntity) Interface

		#region IAcadDimension Interface

		#region Rotation (IAcadDimension)

		/// <summary>
		/// Read/write double. No unit conversion or normalisation happens in the wrapper; any
		/// value, negative or beyond a full turn, is forwarded unchanged.
		/// </summary>
		public virtual double Rotation
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object result = thisType.InvokeMember(
					"Rotation",
					BindingFlags.GetProperty,
					null,
					m_oThis,
					null
				);
				return (double)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"Rotation",
					BindingFlags.SetProperty,
					null,
					m_oThis,
					new Object[] { value }
				);
			}
		}
		#endregion Rotation (IAcadDimension)

		#region TextPosition (IAcadDimension)

		/// <summary>
		/// Point-like values travel as plain object here, as with Normal. A setter given null
		/// forwards null in the one-element array.
		/// </summary>
		public virtual Object TextPosition
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object result = thisType.InvokeMember(
					"TextPosition",
					BindingFlags.GetProperty,
					null,
					m_oThis,
					null
				);
				// The raw result is returned. Callers must cast it to the array or point type they
				// expect.
				return result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"TextPosition",
					BindingFlags.SetProperty,
					null,
					m_oThis,
					new Object[] { value }
				);
			}
		}
		#endregion TextPosition (IAcadDimension)

		#region TextRotation (IAcadDimension)

		/// <summary>
		/// Separate from Rotation. The wrapper does not link the two, and setting one makes no call
		/// for the other.
		/// </summary>
		public virtual double TextRotation
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object result = thisType.InvokeMember(
					"TextRotation",
					BindingFlags.GetProperty,
					null,
					m_oThis,
					null
				);
				return (double)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"TextRotation",
					BindingFlags.SetProperty,
					null,
					m_oThis,
					new Object[] { value }
				);
			}
		}
		#endregion TextRotation (IAcadDimension)

		#region TextOverride (IAcadDimension)

		/// <summary>
		/// Read/write string. An empty string and null are both forwarded as they are, and the
		/// wrapper gives neither a meaning of its own.
		/// </summary>
		public virtual string TextOverride
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object result = thisType.InvokeMember(
					"TextOverride",
					BindingFlags.GetProperty,
					null,
					m_oThis,
					null
				);
				// A non-string result throws InvalidCastException; a null result is returned as
				// null.
				return (string)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"TextOverride",
					BindingFlags.SetProperty,
					null,
					m_oThis,
					new Object[] { value }
				);
			}
		}
		#endregion TextOverride (IAcadDimension)

		#region StyleName (IAcadDimension)

		/// <summary>
		/// A style is chosen by name here. The wrapper does not check that the named style exists.
		/// </summary>
		public virtual string StyleName
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object result = thisType.InvokeMember(
					"StyleName",
					BindingFlags.GetProperty,
					null,
					m_oThis,
					null
				);
				return (string)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"StyleName",
					BindingFlags.SetProperty,
					null,
					m_oThis,
					new Object[] { value }
				);
			}
		}
		#endregion StyleName (IAcadDimension)

		#region TextColor (IAcadDimension)

		/// <summary>
		/// Same enum unbox and box rules as Lineweight, applied to ACAD_COLOR.
		/// </summary>
		public virtual ACAD_COLOR TextColor
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object result = thisType.InvokeMember(
					"TextColor",
					BindingFlags.GetProperty,
					null,
					m_oThis,
					null
				);
				// A box holding the underlying integer unboxes to ACAD_COLOR even if no enum
				// member has that number.
				return (ACAD_COLOR)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"TextColor",
					BindingFlags.SetProperty,
					null,
					m_oThis,
					new Object[] { value }
				);
			}
		}
		#endregion TextColor (IAcadDimension)

		#region DecimalSeparator (IAcadDimension)

		/// <summary>
		/// Forwarded as a string, so a multi-character or empty value is passed on unchanged; only
		/// the receiver decides whether it is accepted.
		/// </summary>
		public virtual string DecimalSeparator
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object result = thisType.InvokeMember(
					"DecimalSeparator",
					BindingFlags.GetProperty,
					null,
					m_oThis,
					null
				);
				return (string)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"DecimalSeparator",
					BindingFlags.SetProperty,
					null,
					m_oThis,
					new Object[] { value }
				);
			}
		}
		#endregion DecimalSeparator (IAcadDimension)

		#region TextGap (IAcadDimension)

		/// <summary>
		/// Read/write double, using the same exact-Double unbox on read as the other double
		/// properties.
		/// </summary>
		public virtual double TextGap
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object result = thisType.InvokeMember(
					"TextGap",
					BindingFlags.GetProperty,
					null,
					m_oThis,
					null
				);
				return (double)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"TextGap",
					BindingFlags.SetProperty,
					null,
					m_oThis,
					new Object[] { value }
				);
			}
		}
		#endregion TextGap (IAcadDimension)

		#region TextPrefix (IAcadDimension)

		/// <summary>
		/// Prefix and suffix are two independent properties. Setting both takes two calls, and the
		/// object can be observed between them with only the first applied.
		/// </summary>
		public virtual string TextPrefix
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object result = thisType.InvokeMember(
					"TextPrefix",
					BindingFlags.GetProperty,
					null,
					m_oThis,
					null
				);
				return (string)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"TextPrefix",
					BindingFlags.SetProperty,
					null,
					m_oThis,
					new Object[] { value }
				);
			}
		}
		#endregion TextPrefix (IAcadDimension)

		#region TextSuffix (IAcadDimension)

		/// <summary>
		/// Counterpart of TextPrefix, with the same by-name set mechanism and no coupling between
		/// the two writes.
		/// </summary>
		public virtual string TextSuffix
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object result = thisType.InvokeMember(
					"TextSuffix",
					BindingFlags.GetProperty,
					null,
					m_oThis,
					null
				);
				return (string)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"TextSuffix",
					BindingFlags.SetProperty,
					null,
					m_oThis,
					new Object[] { value }
				);
			}
		}
		#endregion TextSuffix (IAcadDimension)

		#region ScaleFactor (IAcadDimension)

		/// <summary>
		/// The property name here is also used as a parameter name in ScaleEntity further down.
		/// Inside that method the parameter hides this property, so that method never reads this
		/// value.
		/// </summary>
		public virtual double ScaleFactor
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object result = thisType.InvokeMember(
					"ScaleFactor",
					BindingFlags.GetProperty,
					null,
					m_oThis,
					null
				);
				return (double)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"ScaleFactor",
					BindingFlags.SetProperty,
					null,
					m_oThis,
					new Object[] { value }
				);
			}
		}
		#endregion ScaleFactor (IAcadDimension)

		#region VerticalTextPosition (IAcadDimension)

		/// <summary>
		/// Enum property, using the same unbox-on-read and enum-box-on-write pattern as Lineweight.
		/// </summary>
		public virtual AcDimVerticalJustification VerticalTextPosition
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object result = thisType.InvokeMember(
					"VerticalTextPosition",
					BindingFlags.GetProperty,
					null,
					m_oThis,
					null
				);
				return (AcDimVerticalJustification)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"VerticalTextPosition",
					BindingFlags.SetProperty,
					null,
					m_oThis,
					new Object[] { value }
				);
			}
		}
		#endregion VerticalTextPosition (IAcadDimension)

		#region TolerancePrecision (IAcadDimension)

		/// <summary>
		/// AcDimPrecision is shared by four properties in this class: this one, AltUnitsPrecision,
		/// AltTolerancePrecision and PrimaryUnitsPrecision. Each is a separate remote property, set
		/// independently.
		/// </summary>
		public virtual AcDimPrecision TolerancePrecision
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object result = thisType.InvokeMember(
					"TolerancePrecision",
					BindingFlags.GetProperty,
					null,
					m_oThis,
					null
				);
				return (AcDimPrecision)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"TolerancePrecision",
					BindingFlags.SetProperty,
					null,
					m_oThis,
					new Object[] { value }
				);
			}
		}
		#endregion TolerancePrecision (IAcadDimension)

		#region ToleranceHeightScale (IAcadDimension)

		/// <summary>
		/// Read/write double, forwarded with no range check by the wrapper.
		/// </summary>
		public virtual double ToleranceHeightScale
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object result = thisType.InvokeMember(
					"ToleranceHeightScale",
					BindingFlags.GetProperty,
					null,
					m_oThis,
					null
				);
				return (double)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"ToleranceHeightScale",
					BindingFlags.SetProperty,
					null,
					m_oThis,
					new Object[] { value }
				);
			}
		}
		#endregion ToleranceHeightScale (IAcadDimension)

		#region ToleranceLowerLimit (IAcadDimension)

		/// <summary>
		/// Lower and upper tolerance limits are separate properties. The wrapper enforces no
		/// ordering between them, so for example 0.5 lower and 0.1 upper are both forwarded if the
		/// receiver accepts them.
		/// </summary>
		public virtual double ToleranceLowerLimit
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object result = thisType.InvokeMember(
					"ToleranceLowerLimit",
					BindingFlags.GetProperty,
					null,
					m_oThis,
					null
				);
				return (double)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"ToleranceLowerLimit",
					BindingFlags.SetProperty,
					null,
					m_oThis,
					new Object[] { value }
				);
			}
		}
		#endregion ToleranceLowerLimit (IAcadDimension)

		#region TextMovement (IAcadDimension)

		/// <summary>
		/// Enum property. Its value is boxed as AcDimTextMovement on write.
		/// </summary>
		public virtual AcDimTextMovement TextMovement
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object result = thisType.InvokeMember(
					"TextMovement",
					BindingFlags.GetProperty,
					null,
					m_oThis,
					null
				);
				return (AcDimTextMovement)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"TextMovement",
					BindingFlags.SetProperty,
					null,
					m_oThis,
					new Object[] { value }
				);
			}
		}
		#endregion TextMovement (IAcadDimension)

		#region ToleranceDisplay (IAcadDimension)

		/// <summary>
		/// Enum property. Whether the tolerance limits above have any visible effect is decided by
		/// the receiver, not by this wrapper.
		/// </summary>
		public virtual AcDimToleranceMethod ToleranceDisplay
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object result = thisType.InvokeMember(
					"ToleranceDisplay",
					BindingFlags.GetProperty,
					null,
					m_oThis,
					null
				);
				return (AcDimToleranceMethod)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"ToleranceDisplay",
					BindingFlags.SetProperty,
					null,
					m_oThis,
					new Object[] { value }
				);
			}
		}
		#endregion ToleranceDisplay (IAcadDimension)

		#region ToleranceJustification (IAcadDimension)

		/// <summary>
		/// Enum property with the standard unbox and box handling.
		/// </summary>
		public virtual AcDimToleranceJustify ToleranceJustification
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object result = thisType.InvokeMember(
					"ToleranceJustification",
					BindingFlags.GetProperty,
					null,
					m_oThis,
					null
				);
				return (AcDimToleranceJustify)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"ToleranceJustification",
					BindingFlags.SetProperty,
					null,
					m_oThis,
					new Object[] { value }
				);
			}
		}
		#endregion ToleranceJustification (IAcadDimension)

		#region ToleranceUpperLimit (IAcadDimension)

		/// <summary>
		/// The upper-limit half of the pair described at ToleranceLowerLimit. Each half is written
		/// by its own call.
		/// </summary>
		public virtual double ToleranceUpperLimit
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object result = thisType.InvokeMember(
					"ToleranceUpperLimit",
					BindingFlags.GetProperty,
					null,
					m_oThis,
					null
				);
				return (double)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"ToleranceUpperLimit",
					BindingFlags.SetProperty,
					null,
					m_oThis,
					new Object[] { value }
				);
			}
		}
		#endregion ToleranceUpperLimit (IAcadDimension)

		#region TextStyle (IAcadDimension)

		/// <summary>
		/// Style chosen by name string, forwarded unchecked, like StyleName.
		/// </summary>
		public virtual string TextStyle
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object result = thisType.InvokeMember(
					"TextStyle",
					BindingFlags.GetProperty,
					null,
					m_oThis,
					null
				);
				return (string)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"TextStyle",
					BindingFlags.SetProperty,
					null,
					m_oThis,
					new Object[] { value }
				);
			}
		}
		#endregion TextStyle (IAcadDimension)

		#region TextHeight (IAcadDimension)

		/// <summary>
		/// Read/write double. A zero or negative height is passed to the receiver, which alone
		/// decides whether it is valid.
		/// </summary>
		public virtual double TextHeight
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object result = thisType.InvokeMember(
					"TextHeight",
					BindingFlags.GetProperty,
					null,
					m_oThis,
					null
				);
				return (double)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"TextHeight",
					BindingFlags.SetProperty,
					null,
					m_oThis,
					new Object[] { value }
				);
			}
		}
		#endregion TextHeight (IAcadDimension)

		#region SuppressLeadingZeros (IAcadDimension)

		/// <summary>
		/// The zero-suppression flags from here on are each their own bool property with its own
		/// get and set call. None of them is derived from another in this class.
		/// </summary>
		public virtual bool SuppressLeadingZeros
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object result = thisType.InvokeMember(
					"SuppressLeadingZeros",
					BindingFlags.GetProperty,
					null,
					m_oThis,
					null
				);
				return (bool)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"SuppressLeadingZeros",
					BindingFlags.SetProperty,
					null,
					m_oThis,
					new Object[] { value }
				);
			}
		}
		#endregion SuppressLeadingZeros (IAcadDimension)

		#region SuppressTrailingZeros (IAcadDimension)

		/// <summary>
		/// Independent of SuppressLeadingZeros. Setting both flags takes two separate calls in
		/// whatever order the caller chooses.
		/// </summary>
		public virtual bool SuppressTrailingZeros
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object result = thisType.InvokeMember(
					"SuppressTrailingZeros",
					BindingFlags.GetProperty,
					null,
					m_oThis,
					null
				);
				return (bool)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"SuppressTrailingZeros",
					BindingFlags.SetProperty,
					null,
					m_oThis,
					new Object[] { value }
				);
			}
		}
		#endregion SuppressTrailingZeros (IAcadDimension)

		#region ToleranceSuppressLeadingZeros (IAcadDimension)

		/// <summary>
		/// Tolerance variant of the leading-zero flag, read and written separately from the main
		/// one.
		/// </summary>
		public virtual bool ToleranceSuppressLeadingZeros
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object result = thisType.InvokeMember(
					"ToleranceSuppressLeadingZeros",
					BindingFlags.GetProperty,
					null,
					m_oThis,
					null
				);
				return (bool)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"ToleranceSuppressLeadingZeros",
					BindingFlags.SetProperty,
					null,
					m_oThis,
					new Object[] { value }
				);
			}
		}
		#endregion ToleranceSuppressLeadingZeros (IAcadDimension)

		#region ToleranceSuppressTrailingZeros (IAcadDimension)

		/// <summary>
		/// Tolerance variant of the trailing-zero flag, with the same unbox rule on read.
		/// </summary>
		public virtual bool ToleranceSuppressTrailingZeros
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object result = thisType.InvokeMember(
					"ToleranceSuppressTrailingZeros",
					BindingFlags.GetProperty,
					null,
					m_oThis,
					null
				);
				return (bool)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"ToleranceSuppressTrailingZeros",
					BindingFlags.SetProperty,
					null,
					m_oThis,
					new Object[] { value }
				);
			}
		}
		#endregion ToleranceSuppressTrailingZeros (IAcadDimension)

		#region TextFill (IAcadDimension)

		/// <summary>
		/// Bool flag. TextFillColor below is a separate property, and setting it does not switch
		/// this flag on.
		/// </summary>
		public virtual bool TextFill
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object result = thisType.InvokeMember(
					"TextFill",
					BindingFlags.GetProperty,
					null,
					m_oThis,
					null
				);
				return (bool)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"TextFill",
					BindingFlags.SetProperty,
					null,
					m_oThis,
					new Object[] { value }
				);
			}
		}
		#endregion TextFill (IAcadDimension)

		#region TextFillColor (IAcadDimension)

		/// <summary>
		/// Enum colour property, independent of TextFill, using the same ACAD_COLOR unbox rule as
		/// TextColor.
		/// </summary>
		public virtual ACAD_COLOR TextFillColor
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object result = thisType.InvokeMember(
					"TextFillColor",
					BindingFlags.GetProperty,
					null,
					m_oThis,
					null
				);
				return (ACAD_COLOR)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"TextFillColor",
					BindingFlags.SetProperty,
					null,
					m_oThis,
					new Object[] { value }
				);
			}
		}
		#endregion TextFillColor (IAcadDimension)

		#region DimTxtDirection (IAcadDimension)

		/// <summary>
		/// Typed as bool, although the name suggests a direction. The wrapper sends and returns a
		/// plain Boolean.
		/// </summary>
		public virtual bool DimTxtDirection
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object result = thisType.InvokeMember(
					"DimTxtDirection",
					BindingFlags.GetProperty,
					null,
					m_oThis,
					null
				);
				return (bool)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"DimTxtDirection",
					BindingFlags.SetProperty,
					null,
					m_oThis,
					new Object[] { value }
				);
			}
		}
		#endregion DimTxtDirection (IAcadDimension)

		#region AltUnits (IAcadDimension)

		/// <summary>
		/// Master flag for the Alt* properties below. The wrapper does not check it before
		/// forwarding any Alt* read or write.
		/// </summary>
		public virtual bool AltUnits
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object result = thisType.InvokeMember(
					"AltUnits",
					BindingFlags.GetProperty,
					null,
					m_oThis,
					null
				);
				return (bool)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"AltUnits",
					BindingFlags.SetProperty,
					null,
					m_oThis,
					new Object[] { value }
				);
			}
		}
		#endregion AltUnits (IAcadDimension)

		#region AltUnitsPrecision (IAcadDimension)

		/// <summary>
		/// Precision for the alternate units, separate from PrimaryUnitsPrecision.
		/// </summary>
		public virtual AcDimPrecision AltUnitsPrecision
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object result = thisType.InvokeMember(
					"AltUnitsPrecision",
					BindingFlags.GetProperty,
					null,
					m_oThis,
					null
				);
				return (AcDimPrecision)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"AltUnitsPrecision",
					BindingFlags.SetProperty,
					null,
					m_oThis,
					new Object[] { value }
				);
			}
		}
		#endregion AltUnitsPrecision (IAcadDimension)

		#region AltUnitsScale (IAcadDimension)

		/// <summary>
		/// Read/write double, forwarded unchanged. A zero or negative factor is left to the
		/// receiver to accept or reject.
		/// </summary>
		public virtual double AltUnitsScale
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object result = thisType.InvokeMember(
					"AltUnitsScale",
					BindingFlags.GetProperty,
					null,
					m_oThis,
					null
				);
				return (double)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"AltUnitsScale",
					BindingFlags.SetProperty,
					null,
					m_oThis,
					new Object[] { value }
				);
			}
		}
		#endregion AltUnitsScale (IAcadDimension)

		#region AltRoundDistance (IAcadDimension)

		/// <summary>
		/// Read/write double, independent of RoundDistance for the primary units.
		/// </summary>
		public virtual double AltRoundDistance
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object result = thisType.InvokeMember(
					"AltRoundDistance",
					BindingFlags.GetProperty,
					null,
					m_oThis,
					null
				);
				return (double)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"AltRoundDistance",
					BindingFlags.SetProperty,
					null,
					m_oThis,
					new Object[] { value }
				);
			}
		}
		#endregion AltRoundDistance (IAcadDimension)

		#region AltTolerancePrecision (IAcadDimension)

		/// <summary>
		/// Precision for alternate tolerance values, separate from both TolerancePrecision and
		/// AltUnitsPrecision.
		/// </summary>
		public virtual AcDimPrecision AltTolerancePrecision
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object result = thisType.InvokeMember(
					"AltTolerancePrecision",
					BindingFlags.GetProperty,
					null,
					m_oThis,
					null
				);
				return (AcDimPrecision)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"AltTolerancePrecision",
					BindingFlags.SetProperty,
					null,
					m_oThis,
					new Object[] { value }
				);
			}
		}
		#endregion AltTolerancePrecision (IAcadDimension)

		#region AltUnitsFormat (IAcadDimension)

		/// <summary>
		/// Uses AcDimUnits, while UnitsFormat further down uses AcDimLUnits. The two properties
		/// take different enum types, so a value of one cannot be assigned to the other without a
		/// cast.
		/// </summary>
		public virtual AcDimUnits AltUnitsFormat
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object result = thisType.InvokeMember(
					"AltUnitsFormat",
					BindingFlags.GetProperty,
					null,
					m_oThis,
					null
				);
				return (AcDimUnits)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"AltUnitsFormat",
					BindingFlags.SetProperty,
					null,
					m_oThis,
					new Object[] { value }
				);
			}
		}
		#endregion AltUnitsFormat (IAcadDimension)

		#region AltTextPrefix (IAcadDimension)

		/// <summary>
		/// Alternate-unit counterpart of TextPrefix, written by its own call.
		/// </summary>
		public virtual string AltTextPrefix
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object result = thisType.InvokeMember(
					"AltTextPrefix",
					BindingFlags.GetProperty,
					null,
					m_oThis,
					null
				);
				return (string)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"AltTextPrefix",
					BindingFlags.SetProperty,
					null,
					m_oThis,
					new Object[] { value }
				);
			}
		}
		#endregion AltTextPrefix (IAcadDimension)

		#region AltTextSuffix (IAcadDimension)

		/// <summary>
		/// Alternate-unit counterpart of TextSuffix, with no coupling to AltTextPrefix.
		/// </summary>
		public virtual string AltTextSuffix
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object result = thisType.InvokeMember(
					"AltTextSuffix",
					BindingFlags.GetProperty,
					null,
					m_oThis,
					null
				);
				return (string)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"AltTextSuffix",
					BindingFlags.SetProperty,
					null,
					m_oThis,
					new Object[] { value }
				);
			}
		}
		#endregion AltTextSuffix (IAcadDimension)

		#region CenterType (IAcadDimension)

		/// <summary>
		/// Enum property, boxed as AcDimCenterType on write.
		/// </summary>
		public virtual AcDimCenterType CenterType
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object result = thisType.InvokeMember(
					"CenterType",
					BindingFlags.GetProperty,
					null,
					m_oThis,
					null
				);
				return (AcDimCenterType)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"CenterType",
					BindingFlags.SetProperty,
					null,
					m_oThis,
					new Object[] { value }
				);
			}
		}
		#endregion CenterType (IAcadDimension)

		#region CenterMarkSize (IAcadDimension)

		/// <summary>
		/// Read/write double, forwarded without any sign or range check.
		/// </summary>
		public virtual double CenterMarkSize
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object result = thisType.InvokeMember(
					"CenterMarkSize",
					BindingFlags.GetProperty,
					null,
					m_oThis,
					null
				);
				return (double)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"CenterMarkSize",
					BindingFlags.SetProperty,
					null,
					m_oThis,
					new Object[] { value }
				);
			}
		}
		#endregion CenterMarkSize (IAcadDimension)

		#region DimensionLineColor (IAcadDimension)

		/// <summary>
		/// ACAD_COLOR property, with the same unbox rule as the other colour properties.
		/// </summary>
		public virtual ACAD_COLOR DimensionLineColor
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object result = thisType.InvokeMember(
					"DimensionLineColor",
					BindingFlags.GetProperty,
					null,
					m_oThis,
					null
				);
				return (ACAD_COLOR)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"DimensionLineColor",
					BindingFlags.SetProperty,
					null,
					m_oThis,
					new Object[] { value }
				);
			}
		}
		#endregion DimensionLineColor (IAcadDimension)

		#region PrimaryUnitsPrecision (IAcadDimension)

		/// <summary>
		/// Precision for the primary units, one of the four AcDimPrecision properties in this
		/// class.
		/// </summary>
		public virtual AcDimPrecision PrimaryUnitsPrecision
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object result = thisType.InvokeMember(
					"PrimaryUnitsPrecision",
					BindingFlags.GetProperty,
					null,
					m_oThis,
					null
				);
				return (AcDimPrecision)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"PrimaryUnitsPrecision",
					BindingFlags.SetProperty,
					null,
					m_oThis,
					new Object[] { value }
				);
			}
		}
		#endregion PrimaryUnitsPrecision (IAcadDimension)

		#region FractionFormat (IAcadDimension)

		/// <summary>
		/// Enum property. Its value is boxed as AcDimFractionType on write.
		/// </summary>
		public virtual AcDimFractionType FractionFormat
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object result = thisType.InvokeMember(
					"FractionFormat",
					BindingFlags.GetProperty,
					null,
					m_oThis,
					null
				);
				return (AcDimFractionType)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"FractionFormat",
					BindingFlags.SetProperty,
					null,
					m_oThis,
					new Object[] { value }
				);
			}
		}
		#endregion FractionFormat (IAcadDimension)

		#region Fit (IAcadDimension)

		/// <summary>
		/// Enum property, handled with the same unbox and box rules.
		/// </summary>
		public virtual AcDimFit Fit
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object result = thisType.InvokeMember(
					"Fit",
					BindingFlags.GetProperty,
					null,
					m_oThis,
					null
				);
				return (AcDimFit)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"Fit",
					BindingFlags.SetProperty,
					null,
					m_oThis,
					new Object[] { value }
				);
			}
		}
		#endregion Fit (IAcadDimension)

		#region LinearScaleFactor (IAcadDimension)

		/// <summary>
		/// Read/write double. This is a separate property from ScaleFactor and from the ScaleEntity
		/// method, and none of the three calls another.
		/// </summary>
		public virtual double LinearScaleFactor
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object result = thisType.InvokeMember(
					"LinearScaleFactor",
					BindingFlags.GetProperty,
					null,
					m_oThis,
					null
				);
				return (double)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"LinearScaleFactor",
					BindingFlags.SetProperty,
					null,
					m_oThis,
					new Object[] { value }
				);
			}
		}
		#endregion LinearScaleFactor (IAcadDimension)

		#region UnitsFormat (IAcadDimension)

		/// <summary>
		/// Typed AcDimLUnits; see AltUnitsFormat for the difference in enum type.
		/// </summary>
		public virtual AcDimLUnits UnitsFormat
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object result = thisType.InvokeMember(
					"UnitsFormat",
					BindingFlags.GetProperty,
					null,
					m_oThis,
					null
				);
				return (AcDimLUnits)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"UnitsFormat",
					BindingFlags.SetProperty,
					null,
					m_oThis,
					new Object[] { value }
				);
			}
		}
		#endregion UnitsFormat (IAcadDimension)

		#region RoundDistance (IAcadDimension)

		/// <summary>
		/// Primary-unit rounding value, written independently of AltRoundDistance.
		/// </summary>
		public virtual double RoundDistance
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object result = thisType.InvokeMember(
					"RoundDistance",
					BindingFlags.GetProperty,
					null,
					m_oThis,
					null
				);
				return (double)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"RoundDistance",
					BindingFlags.SetProperty,
					null,
					m_oThis,
					new Object[] { value }
				);
			}
		}
		#endregion RoundDistance (IAcadDimension)

		#region DimLineSuppress (IAcadDimension)

		/// <summary>
		/// Bool flag, using the same exact-Boolean unbox on read.
		/// </summary>
		public virtual bool DimLineSuppress
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object result = thisType.InvokeMember(
					"DimLineSuppress",
					BindingFlags.GetProperty,
					null,
					m_oThis,
					null
				);
				return (bool)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"DimLineSuppress",
					BindingFlags.SetProperty,
					null,
					m_oThis,
					new Object[] { value }
				);
			}
		}
		#endregion DimLineSuppress (IAcadDimension)

		#region TextInsideAlign (IAcadDimension)

		/// <summary>
		/// The four placement flags from here to TextOutsideAlign are independent bool properties.
		/// Setting several of them takes one call each.
		/// </summary>
		public virtual bool TextInsideAlign
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object result = thisType.InvokeMember(
					"TextInsideAlign",
					BindingFlags.GetProperty,
					null,
					m_oThis,
					null
				);
				return (bool)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"TextInsideAlign",
					BindingFlags.SetProperty,
					null,
					m_oThis,
					new Object[] { value }
				);
			}
		}
		#endregion TextInsideAlign (IAcadDimension)

		#region TextInside (IAcadDimension)

		/// <summary>
		/// Forwarded as a plain Boolean, with no coupling to ForceLineInside.
		/// </summary>
		public virtual bool TextInside
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object result = thisType.InvokeMember(
					"TextInside",
					BindingFlags.GetProperty,
					null,
					m_oThis,
					null
				);
				return (bool)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"TextInside",
					BindingFlags.SetProperty,
					null,
					m_oThis,
					new Object[] { value }
				);
			}
		}
		#endregion TextInside (IAcadDimension)

		#region ForceLineInside (IAcadDimension)

		/// <summary>
		/// Independent bool flag. The wrapper does not check it against TextInside.
		/// </summary>
		public virtual bool ForceLineInside
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object result = thisType.InvokeMember(
					"ForceLineInside",
					BindingFlags.GetProperty,
					null,
					m_oThis,
					null
				);
				return (bool)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"ForceLineInside",
					BindingFlags.SetProperty,
					null,
					m_oThis,
					new Object[] { value }
				);
			}
		}
		#endregion ForceLineInside (IAcadDimension)

		#region TextOutsideAlign (IAcadDimension)

		/// <summary>
		/// Last of the placement flags, handled like the others.
		/// </summary>
		public virtual bool TextOutsideAlign
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object result = thisType.InvokeMember(
					"TextOutsideAlign",
					BindingFlags.GetProperty,
					null,
					m_oThis,
					null
				);
				return (bool)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"TextOutsideAlign",
					BindingFlags.SetProperty,
					null,
					m_oThis,
					new Object[] { value }
				);
			}
		}
		#endregion TextOutsideAlign (IAcadDimension)

		#region AltSuppressLeadingZeros (IAcadDimension)

		/// <summary>
		/// The eight Alt*Suppress* flags from here on follow the same pattern. Each one reads and
		/// writes its own remote property regardless of AltUnits.
		/// </summary>
		public virtual bool AltSuppressLeadingZeros
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object result = thisType.InvokeMember(
					"AltSuppressLeadingZeros",
					BindingFlags.GetProperty,
					null,
					m_oThis,
					null
				);
				return (bool)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"AltSuppressLeadingZeros",
					BindingFlags.SetProperty,
					null,
					m_oThis,
					new Object[] { value }
				);
			}
		}
		#endregion AltSuppressLeadingZeros (IAcadDimension)

		#region AltSuppressTrailingZeros (IAcadDimension)

		public virtual bool AltSuppressTrailingZeros
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object result = thisType.InvokeMember(
					"AltSuppressTrailingZeros",
					BindingFlags.GetProperty,
					null,
					m_oThis,
					null
				);
				return (bool)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"AltSuppressTrailingZeros",
					BindingFlags.SetProperty,
					null,
					m_oThis,
					new Object[] { value }
				);
			}
		}
		#endregion AltSuppressTrailingZeros (IAcadDimension)

		#region AltSuppressZeroFeet (IAcadDimension)

		public virtual bool AltSuppressZeroFeet
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object result = thisType.InvokeMember(
					"AltSuppressZeroFeet",
					BindingFlags.GetProperty,
					null,
					m_oThis,
					null
				);
				return (bool)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"AltSuppressZeroFeet",
					BindingFlags.SetProperty,
					null,
					m_oThis,
					new Object[] { value }
				);
			}
		}
		#endregion AltSuppressZeroFeet (IAcadDimension)

		#region AltSuppressZeroInches (IAcadDimension)

		public virtual bool AltSuppressZeroInches
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object result = thisType.InvokeMember(
					"AltSuppressZeroInches",
					BindingFlags.GetProperty,
					null,
					m_oThis,
					null
				);
				return (bool)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"AltSuppressZeroInches",
					BindingFlags.SetProperty,
					null,
					m_oThis,
					new Object[] { value }
				);
			}
		}
		#endregion AltSuppressZeroInches (IAcadDimension)

		#region AltToleranceSuppressLeadingZeros (IAcadDimension)

		/// <summary>
		/// Tolerance variants for the alternate units. Each is a separate remote property reached
		/// by its own string.
		/// </summary>
		public virtual bool AltToleranceSuppressLeadingZeros
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object result = thisType.InvokeMember(
					"AltToleranceSuppressLeadingZeros",
					BindingFlags.GetProperty,
					null,
					m_oThis,
					null
				);
				return (bool)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"AltToleranceSuppressLeadingZeros",
					BindingFlags.SetProperty,
					null,
					m_oThis,
					new Object[] { value }
				);
			}
		}
		#endregion AltToleranceSuppressLeadingZeros (IAcadDimension)

		#region AltToleranceSuppressTrailingZeros (IAcadDimension)

		public virtual bool AltToleranceSuppressTrailingZeros
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object result = thisType.InvokeMember(
					"AltToleranceSuppressTrailingZeros",
					BindingFlags.GetProperty,
					null,
					m_oThis,
					null
				);
				return (bool)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"AltToleranceSuppressTrailingZeros",
					BindingFlags.SetProperty,
					null,
					m_oThis,
					new Object[] { value }
				);
			}
		}
		#endregion AltToleranceSuppressTrailingZeros (IAcadDimension)

		#region AltToleranceSuppressZeroFeet (IAcadDimension)

		public virtual bool AltToleranceSuppressZeroFeet
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object result = thisType.InvokeMember(
					"AltToleranceSuppressZeroFeet",
					BindingFlags.GetProperty,
					null,
					m_oThis,
					null
				);
				return (bool)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"AltToleranceSuppressZeroFeet",
					BindingFlags.SetProperty,
					null,
					m_oThis,
					new Object[] { value }
				);
			}
		}
		#endregion AltToleranceSuppressZeroFeet (IAcadDimension)

		#region AltToleranceSuppressZeroInches (IAcadDimension)

		public virtual bool AltToleranceSuppressZeroInches
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object result = thisType.InvokeMember(
					"AltToleranceSuppressZeroInches",
					BindingFlags.GetProperty,
					null,
					m_oThis,
					null
				);
				return (bool)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"AltToleranceSuppressZeroInches",
					BindingFlags.SetProperty,
					null,
					m_oThis,
					new Object[] { value }
				);
			}
		}
		#endregion AltToleranceSuppressZeroInches (IAcadDimension)

		#region SuppressZeroFeet (IAcadDimension)

		/// <summary>
		/// Primary-unit feet and inch suppression, separate from the Alt* variants above.
		/// </summary>
		public virtual bool SuppressZeroFeet
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object result = thisType.InvokeMember(
					"SuppressZeroFeet",
					BindingFlags.GetProperty,
					null,
					m_oThis,
					null
				);
				return (bool)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"SuppressZeroFeet",
					BindingFlags.SetProperty,
					null,
					m_oThis,
					new Object[] { value }
				);
			}
		}
		#endregion SuppressZeroFeet (IAcadDimension)

		#region SuppressZeroInches (IAcadDimension)

		public virtual bool SuppressZeroInches
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object result = thisType.InvokeMember(
					"SuppressZeroInches",
					BindingFlags.GetProperty,
					null,
					m_oThis,
					null
				);
				return (bool)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"SuppressZeroInches",
					BindingFlags.SetProperty,
					null,
					m_oThis,
					new Object[] { value }
				);
			}
		}
		#endregion SuppressZeroInches (IAcadDimension)

		#region ToleranceSuppressZeroFeet (IAcadDimension)

		/// <summary>
		/// Tolerance variants of the feet and inch flags, read and written one call at a time.
		/// </summary>
		public virtual bool ToleranceSuppressZeroFeet
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object result = thisType.InvokeMember(
					"ToleranceSuppressZeroFeet",
					BindingFlags.GetProperty,
					null,
					m_oThis,
					null
				);
				return (bool)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"ToleranceSuppressZeroFeet",
					BindingFlags.SetProperty,
					null,
					m_oThis,
					new Object[] { value }
				);
			}
		}
		#endregion ToleranceSuppressZeroFeet (IAcadDimension)

		#region ToleranceSuppressZeroInches (IAcadDimension)

		public virtual bool ToleranceSuppressZeroInches
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object result = thisType.InvokeMember(
					"ToleranceSuppressZeroInches",
					BindingFlags.GetProperty,
					null,
					m_oThis,
					null
				);
				return (bool)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"ToleranceSuppressZeroInches",
					BindingFlags.SetProperty,
					null,
					m_oThis,
					new Object[] { value }
				);
			}
		}
		#endregion ToleranceSuppressZeroInches (IAcadDimension)

		#region DimensionLineWeight (IAcadDimension)

		/// <summary>
		/// Uses the same ACAD_LWEIGHT enum as Lineweight but reaches a different remote property,
		/// so setting one does not change the other.
		/// </summary>
		public virtual ACAD_LWEIGHT DimensionLineWeight
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object result = thisType.InvokeMember(
					"DimensionLineWeight",
					BindingFlags.GetProperty,
					null,
					m_oThis,
					null
				);
				return (ACAD_LWEIGHT)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"DimensionLineWeight",
					BindingFlags.SetProperty,
					null,
					m_oThis,
					new Object[] { value }
				);
			}
		}
		#endregion DimensionLineWeight (IAcadDimension)

		#region ArrowheadSize (IAcadDimension)

		/// <summary>
		/// Read/write double, with no range check in the wrapper.
		/// </summary>
		public virtual double ArrowheadSize
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object result = thisType.InvokeMember(
					"ArrowheadSize",
					BindingFlags.GetProperty,
					null,
					m_oThis,
					null
				);
				return (double)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"ArrowheadSize",
					BindingFlags.SetProperty,
					null,
					m_oThis,
					new Object[] { value }
				);
			}
		}
		#endregion ArrowheadSize (IAcadDimension)

		#region ArrowheadType (IAcadDimension)

		/// <summary>
		/// Enum property. ArrowheadBlock further down is a separate string property, and setting
		/// either one makes no call for the other.
		/// </summary>
		public virtual AcDimArrowheadType ArrowheadType
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object result = thisType.InvokeMember(
					"ArrowheadType",
					BindingFlags.GetProperty,
					null,
					m_oThis,
					null
				);
				return (AcDimArrowheadType)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"ArrowheadType",
					BindingFlags.SetProperty,
					null,
					m_oThis,
					new Object[] { value }
				);
			}
		}
		#endregion ArrowheadType (IAcadDimension)

		#region Measurement (IAcadDimension)

		/// <summary>
		/// Read-only, with no setter. The value is requested each time and never stored.
		/// </summary>
		public virtual double Measurement
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object result = thisType.InvokeMember(
					"Measurement",
					BindingFlags.GetProperty,
					null,
					m_oThis,
					null
				);
				// Unboxed as an exact System.Double. A null result throws NullReferenceException.
				return (double)result;
			}
		}
		#endregion Measurement (IAcadDimension)

		#region ArrowheadBlock (IAcadDimension)

		/// <summary>
		/// Block chosen by name string, forwarded unchecked. The wrapper does not update
		/// ArrowheadType when this is set.
		/// </summary>
		public virtual string ArrowheadBlock
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object result = thisType.InvokeMember(
					"ArrowheadBlock",
					BindingFlags.GetProperty,
					null,
					m_oThis,
					null
				);
				return (string)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"ArrowheadBlock",
					BindingFlags.SetProperty,
					null,
					m_oThis,
					new Object[] { value }
				);
			}
		}
		#endregion ArrowheadBlock (IAcadDimension)

		#region OverrideCenter (IAcadDimension)

		/// <summary>
		/// Point-like object passed through raw in both directions, like Center and ChordPoint.
		/// </summary>
		public virtual Object OverrideCenter
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object result = thisType.InvokeMember(
					"OverrideCenter",
					BindingFlags.GetProperty,
					null,
					m_oThis,
					null
				);
				return result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"OverrideCenter",
					BindingFlags.SetProperty,
					null,
					m_oThis,
					new Object[] { value }
				);
			}
		}
		#endregion OverrideCenter (IAcadDimension)

		#region JogLocation (IAcadDimension)

		/// <summary>
		/// Raw object property. The wrapper neither converts nor checks the value.
		/// </summary>
		public virtual Object JogLocation
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object result = thisType.InvokeMember(
					"JogLocation",
					BindingFlags.GetProperty,
					null,
					m_oThis,
					null
				);
				return result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"JogLocation",
					BindingFlags.SetProperty,
					null,
					m_oThis,
					new Object[] { value }
				);
			}
		}
		#endregion JogLocation (IAcadDimension)

		#region JogAngle (IAcadDimension)

		/// <summary>
		/// Read/write double, forwarded unchanged.
		/// </summary>
		public virtual double JogAngle
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object result = thisType.InvokeMember(
					"JogAngle",
					BindingFlags.GetProperty,
					null,
					m_oThis,
					null
				);
				return (double)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"JogAngle",
					BindingFlags.SetProperty,
					null,
					m_oThis,
					new Object[] { value }
				);
			}
		}
		#endregion JogAngle (IAcadDimension)

		#region Center (IAcadDimension)

		/// <summary>
		/// Raw object. Callers supply and receive whatever array or point form the receiver uses.
		/// </summary>
		public virtual Object Center
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object result = thisType.InvokeMember(
					"Center",
					BindingFlags.GetProperty,
					null,
					m_oThis,
					null
				);
				return result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"Center",
					BindingFlags.SetProperty,
					null,
					m_oThis,
					new Object[] { value }
				);
			}
		}
		#endregion Center (IAcadDimension)

		#region ChordPoint (IAcadDimension)

		/// <summary>
		/// Same raw pass-through as Center. Center and ChordPoint are written by separate calls, so
		/// a caller changing both makes two round trips.
		/// </summary>
		public virtual Object ChordPoint
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object result = thisType.InvokeMember(
					"ChordPoint",
					BindingFlags.GetProperty,
					null,
					m_oThis,
					null
				);
				return result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"ChordPoint",
					BindingFlags.SetProperty,
					null,
					m_oThis,
					new Object[] { value }
				);
			}
		}
		#endregion ChordPoint (IAcadDimension)

		#region DimensionLinetype (IAcadDimension)

		/// <summary>
		/// String property reached by its own name, separate from the entity-level Linetype.
		/// </summary>
		public virtual string DimensionLinetype
		{
			get
			{
				Type thisType = m_oThis.GetType();
				Object result = thisType.InvokeMember(
					"DimensionLinetype",
					BindingFlags.GetProperty,
					null,
					m_oThis,
					null
				);
				return (string)result;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"DimensionLinetype",
					BindingFlags.SetProperty,
					null,
					m_oThis,
					new Object[] { value }
				);
			}
		}
		#endregion DimensionLinetype (IAcadDimension)

		#endregion (IAcadDimension) Interface


		#region InteropMirilixBase Interface

		#region MirilixInteropHandle


		/// <summary>
		/// The getter returns, and the setter replaces, the one reference that every by-name member
		/// uses. The == operator compares this value, so replacing it also changes equality results
		/// for this wrapper.
		/// </summary>
		public virtual object MirilixInteropHandle
		{
			get 
			{
				// The stored reference itself is returned, with no wrapping, so callers can pass
				// it to other wrappers' setters, as the TrueColor setter does with its argument.
				return m_oThis;
			}
			set
			{
				// Only m_oThis is reassigned here. Every property and method uses the new handle
				// from its next call onward. Assigning null makes later members throw
				// NullReferenceException at m_oThis.GetType().
				m_oThis = value;
			}
		}
		#endregion MirilixInteropHandle
		
	#endregion InteropMirilixBase Interface

	#region IAcadMethods Interface

		#region GetXData
		/// <summary>
		/// Retrieves extended data information for this object.
		/// </summary>
		/// <param name="AppName">The name of the program. The data used in retrieval is the data that the program specified in AppName has assigned to the object.</param>
		/// <param name="XDataType">Variable that is populated with the data codes that indicate the types of extended data retrieved.</param>
		/// <param name="XDataValue">Variable that is populated with the extended data for this object based on the XDataType argument.</param>
		public virtual void GetXData(string AppName, out Object XDataType, out Object XDataValue)
		{
			// Out parameters must be definitely assigned before they are read into the argument
			// array, so both start as null. The receiver fills them through the by-reference
			// slots.
			XDataType = null;
			XDataValue = null;
			Type thisType = m_oThis.GetType();
			// Slot 0 carries AppName by value, and slots 1 and 2 carry the two outputs. For
			// example, for AppName "X" the array starts as {"X", null, null}.
			Object[] parameters = new Object[3];
			parameters[0] = AppName;
			parameters[1] = XDataType;
			parameters[2] = XDataValue;
			// One ParameterModifier covers all three arguments. Only indices 1 and 2 are flagged,
			// so the receiver gets the name by value and the two outputs by reference.
			ParameterModifier byRefModifier = new ParameterModifier(3);
			byRefModifier[1] = true;
			byRefModifier[2] = true;
			// InvokeMember expects an array of modifiers; a single entry describes the one call
			// signature being bound.
			ParameterModifier[] paramModifiers = new ParameterModifier[1];
			paramModifiers[0] = byRefModifier;
			// This overload is needed because the five-argument form used elsewhere cannot carry
			// parameter modifiers. The culture argument is passed along and the trailing null
			// means no named parameters.
			thisType.InvokeMember(
				"GetXData",
				BindingFlags.InvokeMethod,
				null,
				m_oThis,
				parameters,
				paramModifiers,
				CultureInfo.CurrentCulture,
				null
			);
			// After the call the array holds whatever the receiver wrote back into the
			// by-reference slots. Copying slots 1 and 2 into the out parameters is the only way
			// those values reach the caller. If nothing was written, both stay null.
			XDataType = ((Object)(parameters[1]));
			XDataValue = ((Object)(parameters[2]));
		}
		#endregion GetXData

		#region SetXData
		/// <summary>
		/// Sets extended data information for this object.
		/// </summary>
		/// <param name="XDataType">Data type codes for the values in the XDataValue argument.</param>
		/// <param name="XDataValue">Data values matching the XDataType argument.</param>
		public virtual void SetXData(Object XDataType, Object XDataValue)
		{
			// Both arguments are passed by value. No modifiers are needed because nothing is read
			// back from the array after the call.
			Type thisType = m_oThis.GetType();
			Object[] parameters = new Object[2];
			parameters[0] = XDataType;
			parameters[1] = XDataValue;
			thisType.InvokeMember(
				"SetXData",
				BindingFlags.InvokeMethod,
				null,
				m_oThis,
				parameters
			);
		}
		#endregion SetXData

		#region Delete
		/// <summary>
		/// Deletes the object.
		/// </summary>

		public virtual void Delete()
		{
			// Forwards a parameterless method call. The wrapper keeps m_oThis afterwards, so later
			// calls still go to the same object, and their outcome is up to that object.
			Type thisType = m_oThis.GetType();
			// An empty array and null both mean no arguments to InvokeMember; the methods here use
			// the empty array consistently.
			Object[] parameters = new Object[0];
			thisType.InvokeMember(
				"Delete",
				BindingFlags.InvokeMethod,
				null,
				m_oThis,
				parameters
			);
		}
		#endregion Delete

		#region GetExtensionDictionary
		/// <summary>
		/// Returns the extension dictionary of the object.
		/// </summary>
		/// <returns>The ExtensionDictionary of the object.</returns>
		public virtual AcadDictionary GetExtensionDictionary()
		{
			// Called by name with no arguments. The result is wrapped whatever it is, including
			// null.
			Type thisType = m_oThis.GetType();
			Object[] parameters = new Object[0];
			Object returnItem = thisType.InvokeMember(
				"GetExtensionDictionary",
				BindingFlags.InvokeMethod,
				null,
				m_oThis,
				parameters
			);
			// A new AcadDictionary is built on each call, with no check on HasExtensionDictionary,
			// so the wrapper itself never short-circuits this call.
			return new AcadDictionary(returnItem);
		}
		#endregion GetExtensionDictionary

		#region Erase
		/// <summary>
		/// Erases the specified object from its associated database.
		/// </summary>

		public virtual void Erase()
		{
			// Parameterless call, separate from Delete. This class does not link the two; each one
			// forwards its own method name.
			Type thisType = m_oThis.GetType();
			Object[] parameters = new Object[0];
			thisType.InvokeMember(
				"Erase",
				BindingFlags.InvokeMethod,
				null,
				m_oThis,
				parameters
			);
		}
		#endregion Erase

		#region ArrayPolar
		/// <summary>
		/// Returns an array of copied objects in a polar pattern.
		/// </summary>
		/// <param name="NumberOfObjects">Number of objects in the array. This number includes the original object.</param>
		/// <param name="AngleToFill">Angle in radians that the arrayed objects occupy.</param>
		/// <param name="CenterPoint">Array base point in World Coordinate System (WCS) coordinates.</param>
		/// <returns>An array of objects.</returns>
		public virtual Object ArrayPolar(int NumberOfObjects, double AngleToFill, Object CenterPoint)
		{
			// The count is boxed as Int32 and the angle as Double. CenterPoint goes through
			// unchanged as object.
			Type thisType = m_oThis.GetType();
			Object[] parameters = new Object[3];
			// Arguments bind by position, so the array order must match the receiver's parameter
			// order. Slot 0 is the count, slot 1 the angle, slot 2 the point.
			parameters[0] = NumberOfObjects;
			parameters[1] = AngleToFill;
			parameters[2] = CenterPoint;
			// The result is returned raw, so callers must cast it to the array type they expect.
			Object returnItem = thisType.InvokeMember(
				"ArrayPolar",
				BindingFlags.InvokeMethod,
				null,
				m_oThis,
				parameters
			);
			return returnItem;
		}
		#endregion ArrayPolar

		#region ArrayRectangular
		/// <summary>
		/// Returns an array of copied objects in a rectangular pattern.
		/// </summary>
		/// <param name="NumberOfRows">Number of rows of objects in the array.</param>
		/// <param name="NumberOfColumns">Number of columns of objects in the array.</param>
		/// <param name="NumberOfLevels">Number of levels of objects in the array.</param>
		/// <param name="DistBetweenRows">Distance between each item in a row.</param>
		/// <param name="DistBetweenCols">Distance between each item in a column.</param>
		/// <param name="DistBetweenLevels">Distance between each item in a level.</param>
		/// <returns>An array of objects.</returns>
		public virtual Object ArrayRectangular(int NumberOfRows, int NumberOfColumns, int NumberOfLevels, double DistBetweenRows, double DistBetweenCols, double DistBetweenLevels)
		{
			// Six positional arguments: three counts boxed as Int32, then three distances boxed as
			// Double.
			Type thisType = m_oThis.GetType();
			Object[] parameters = new Object[6];
			// Order is significant. For example, the call (2, 3, 1, 10.0, 5.0, 0.0) fills slots 0
			// to 5 in exactly that order, and swapping two distances here would silently change
			// which spacing goes with which count.
			parameters[0] = NumberOfRows;
			parameters[1] = NumberOfColumns;
			parameters[2] = NumberOfLevels;
			parameters[3] = DistBetweenRows;
			parameters[4] = DistBetweenCols;
			parameters[5] = DistBetweenLevels;
			Object returnItem = thisType.InvokeMember(
				"ArrayRectangular",
				BindingFlags.InvokeMethod,
				null,
				m_oThis,
				parameters
			);
			return returnItem;
		}
		#endregion ArrayRectangular

		#region Highlight
		/// <summary>
		/// Highlights or removes highlighting from an object.
		/// </summary>
		/// <param name="HighlightFlag">Variable that specifies whether to highlight the object. TRUE highlights the object and FALSE removes highlighting.</param>
		public virtual void Highlight(bool HighlightFlag)
		{
			// The flag is boxed as Boolean in a single-slot array. True and false each make one
			// forwarded call.
			Type thisType = m_oThis.GetType();
			Object[] parameters = new Object[1];
			parameters[0] = HighlightFlag;
			thisType.InvokeMember(
				"Highlight",
				BindingFlags.InvokeMethod,
				null,
				m_oThis,
				parameters
			);
		}
		#endregion Highlight

		#region Copy
		/// <summary>
		/// Creates a copy of the object.
		/// </summary>
		/// <returns>A copy of the object.</returns>
		public virtual Object Copy()
		{
			// The result is returned as a raw object, not as an AcadDimRadialLarge. To use this
			// class's typed members on the copy, the result can be passed to the public
			// constructor.
			Type thisType = m_oThis.GetType();
			Object[] parameters = new Object[0];
			Object returnItem = thisType.InvokeMember(
				"Copy",
				BindingFlags.InvokeMethod,
				null,
				m_oThis,
				parameters
			);
			// A null result is returned as null. No wrapper is built here.
			return returnItem;
		}
		#endregion Copy

		#region Move
		/// <summary>
		/// Moves an object a specified distance.
		/// </summary>
		/// <param name="FromPoint">Point being moved, a list of three reals.</param>
		/// <param name="ToPoint">Displacement of the point being moved; a list of three reals.</param>
		public virtual void Move(Object FromPoint, Object ToPoint)
		{
			// Both points are forwarded as given, in the order FromPoint then ToPoint. Swapping
			// them reverses the displacement passed to the receiver.
			Type thisType = m_oThis.GetType();
			Object[] parameters = new Object[2];
			parameters[0] = FromPoint;
			parameters[1] = ToPoint;
			thisType.InvokeMember(
				"Move",
				BindingFlags.InvokeMethod,
				null,
				m_oThis,
				parameters
			);
		}
		#endregion Move

		#region Rotate
		/// <summary>
		/// Rotates an object around an axis.
		/// </summary>
		/// <param name="BasePoint">2D or 3D point around which the object rotates.</param>
		/// <param name="RotationAngle">Angle of rotation in radians.</param>
		public virtual void Rotate(Object BasePoint, double RotationAngle)
		{
			// The base point goes in slot 0 and the angle, boxed as Double, in slot 1. The wrapper
			// applies no unit conversion.
			Type thisType = m_oThis.GetType();
			Object[] parameters = new Object[2];
			parameters[0] = BasePoint;
			parameters[1] = RotationAngle;
			thisType.InvokeMember(
				"Rotate",
				BindingFlags.InvokeMethod,
				null,
				m_oThis,
				parameters
			);
		}
		#endregion Rotate

		#region Rotate3D
		/// <summary>
		/// Rotates an object in XY or in 3D.
		/// </summary>
		/// <param name="Point1">First point of the axis of rotation.</param>
		/// <param name="Point2">Second point of the axis of rotation.</param>
		/// <param name="RotationAngle">Angle of rotation in radians.</param>
		public virtual void Rotate3D(Object Point1, Object Point2, double RotationAngle)
		{
			// Three positional arguments: two axis points, then the angle boxed as Double.
			Type thisType = m_oThis.GetType();
			Object[] parameters = new Object[3];
			parameters[0] = Point1;
			parameters[1] = Point2;
			parameters[2] = RotationAngle;
			thisType.InvokeMember(
				"Rotate3D",
				BindingFlags.InvokeMethod,
				null,
				m_oThis,
				parameters
			);
		}
		#endregion Rotate3D

		#region Mirror
		/// <summary>
		/// Creates a symmetrical mirror image of an object across the plane of a 2D mirror line.
		/// </summary>
		/// <param name="Point1">The first point on the mirroring line.</param>
		/// <param name="Point2">The second point on the mirroring line.</param>
		/// <returns>The mirrored object.</returns>
		public virtual Object Mirror(Object Point1, Object Point2)
		{
			// Returns the receiver's result raw, in the same way as Copy.
			Type thisType = m_oThis.GetType();
			Object[] parameters = new Object[2];
			parameters[0] = Point1;
			parameters[1] = Point2;
			Object returnItem = thisType.InvokeMember(
				"Mirror",
				BindingFlags.InvokeMethod,
				null,
				m_oThis,
				parameters
			);
			return returnItem;
		}
		#endregion Mirror

		#region Mirror3D
		/// <summary>
		/// Creates a mirror image of an object across a 3D plane.
		/// </summary>
		/// <param name="Point1">The first point that defines the 3D mirroring plane.</param>
		/// <param name="Point2">The second point that defines the 3D mirroring plane.</param>
		/// <param name="point3">The third point that defines the 3D mirroring plane.</param>
		/// <returns>The mirrored object.</returns>
		public virtual Object Mirror3D(Object Point1, Object Point2, Object point3)
		{
			// The third parameter is spelled in lower case, but binding is by array position, so
			// only the slot order matters.
			Type thisType = m_oThis.GetType();
			Object[] parameters = new Object[3];
			parameters[0] = Point1;
			parameters[1] = Point2;
			// Slot 2 carries point3. All three points pass through as raw objects.
			parameters[2] = point3;
			Object returnItem = thisType.InvokeMember(
				"Mirror3D",
				BindingFlags.InvokeMethod,
				null,
				m_oThis,
				parameters
			);
			return returnItem;
		}
		#endregion Mirror3D

		#region ScaleEntity
		/// <summary>
		/// Enlarges or reduces an object proportionally in the X, Y, and Z directions.
		/// </summary>
		/// <param name="BasePoint">Point used in the scaling. The scaling is relative to this point.</param>
		/// <param name="ScaleFactor">Scaling factor. Values between 0 and 1 shrink; values greater than 1 enlarge the object proportionally.</param>
		public virtual void ScaleEntity(Object BasePoint, double ScaleFactor)
		{
			// Inside this method the parameter ScaleFactor hides the ScaleFactor property, so slot
			// 1 gets the caller's argument and the property is not read.
			Type thisType = m_oThis.GetType();
			Object[] parameters = new Object[2];
			parameters[0] = BasePoint;
			// Boxed as Double. For example, 0.5 and 2.0 are both forwarded unchanged; the wrapper
			// does not check the range.
			parameters[1] = ScaleFactor;
			thisType.InvokeMember(
				"ScaleEntity",
				BindingFlags.InvokeMethod,
				null,
				m_oThis,
				parameters
			);
		}
		#endregion ScaleEntity

		#region TransformBy
		/// <summary>
		/// Moves, scales, or rotates an object based on transformation matrix.
		/// </summary>
		/// <param name="TransformationMatrix">Four-by-four array used to transform the object.</param>
		public virtual void TransformBy(Object TransformationMatrix)
		{
			// The matrix is passed as a single raw object. Its shape is checked only by the
			// receiver.
			Type thisType = m_oThis.GetType();
			Object[] parameters = new Object[1];
			parameters[0] = TransformationMatrix;
			thisType.InvokeMember(
				"TransformBy",
				BindingFlags.InvokeMethod,
				null,
				m_oThis,
				parameters
			);
		}
		#endregion TransformBy

		#region Update
		/// <summary>
		/// Updates an object in the graphics area.
		/// </summary>

		public virtual void Update()
		{
			// Parameterless forward with no result. It has no effect on the wrapper's state.
			Type thisType = m_oThis.GetType();
			Object[] parameters = new Object[0];
			thisType.InvokeMember(
				"Update",
				BindingFlags.InvokeMethod,
				null,
				m_oThis,
				parameters
			);
		}
		#endregion Update

		#region GetBoundingBox
		/// <summary>
		/// Returns the diagonal points that define the bounding box (rectangle) for an object.
		/// </summary>
		/// <param name="MinPoint">Two- or three-element points specifying the lower-left corner of the box.</param>
		/// <param name="MaxPoint">Two- or three-element points specifying the upper-right corner of the box.</param>
		public virtual void GetBoundingBox(out Object MinPoint, out Object MaxPoint)
		{
			// As in GetXData, both out parameters are assigned first so they can be copied into
			// the array.
			MinPoint = null;
			MaxPoint = null;
			Type thisType = m_oThis.GetType();
			Object[] parameters = new Object[2];
			parameters[0] = MinPoint;
			parameters[1] = MaxPoint;
			// Here both slots are outputs, so both indices 0 and 1 are flagged by-reference; there
			// is no input argument.
			ParameterModifier byRefModifier = new ParameterModifier(2);
			byRefModifier[0] = true;
			byRefModifier[1] = true;
			ParameterModifier[] paramModifiers = new ParameterModifier[1];
			paramModifiers[0] = byRefModifier;
			thisType.InvokeMember(
				"GetBoundingBox",
				BindingFlags.InvokeMethod,
				null,
				m_oThis,
				parameters,
				paramModifiers,
				CultureInfo.CurrentCulture,
				null
			);
			// The corners reach the caller only through these copies from the array after the
			// call. If the receiver wrote nothing, both stay null.
			MinPoint = ((Object)(parameters[0]));
			MaxPoint = ((Object)(parameters[1]));
		}
		#endregion GetBoundingBox

		#region IntersectWith
		/// <summary>
		/// Returns any intersection points between two objects.
		/// </summary>
		/// <param name="IntersectObject">Object that intersects the first object.</param>
		/// <param name="option">Method used to determine if a point of intersection exists. See AcExtendOption.</param>
		/// <returns>An array of points.</returns>
		public virtual Object IntersectWith(Object IntersectObject, AcExtendOption option)
		{
			// The other object is passed raw and is not unwrapped. If the caller passes another
			// wrapper instead of its handle, the wrapper object itself is what the receiver gets.
			Type thisType = m_oThis.GetType();
			Object[] parameters = new Object[2];
			parameters[0] = IntersectObject;
			// The option is boxed as AcExtendOption, leaving any conversion to its integer value
			// to the binder.
			parameters[1] = option;
			Object returnItem = thisType.InvokeMember(
				"IntersectWith",
				BindingFlags.InvokeMethod,
				null,
				m_oThis,
				parameters
			);
			return returnItem;
		}
		#endregion IntersectWith

		#region ToString (IAcadMethods)

		/// <summary>
		/// Declared virtual without override, so it hides the inherited ToString. Calls through an
		/// AcadDimRadialLarge-typed reference reach this by-name forward, while calls through an
		/// object reference, as in string interpolation, use the inherited method.
		/// </summary>
		public virtual string ToString()
		{
			Type thisType = m_oThis.GetType();
			Object[] parameters = new Object[0];
			Object returnItem = thisType.InvokeMember(
				"ToString",
				BindingFlags.InvokeMethod,
				null,
				m_oThis,
				parameters
			);
			return ((string)(returnItem));
		}
		#endregion ToString (IAcadMethods)

		#region GetLifetimeService (IAcadMethods)

		/// <summary>
		/// Forwards by name and returns the result raw, with no cast.
		/// </summary>
		public virtual Object GetLifetimeService()
		{
			Type thisType = m_oThis.GetType();
			Object[] parameters = new Object[0];
			Object returnItem = thisType.InvokeMember(
				"GetLifetimeService",
				BindingFlags.InvokeMethod,
				null,
				m_oThis,
				parameters
			);
			return returnItem;
		}
		#endregion GetLifetimeService (IAcadMethods)

		#region InitializeLifetimeService (IAcadMethods)

		/// <summary>
		/// Same pattern as GetLifetimeService: a parameterless call whose raw result is returned.
		/// </summary>
		public virtual Object InitializeLifetimeService()
		{
			Type thisType = m_oThis.GetType();
			Object[] parameters = new Object[0];
			Object returnItem = thisType.InvokeMember(
				"InitializeLifetimeService",
				BindingFlags.InvokeMethod,
				null,
				m_oThis,
				parameters
			);
			return returnItem;
		}
		#endregion InitializeLifetimeService (IAcadMethods)

		#region CreateObjRef (IAcadMethods)

		/// <summary>
		/// The requested type goes in slot 0 by value. The result is cast to ObjRef on the way out.
		/// </summary>
		public virtual System.Runtime.Remoting.ObjRef CreateObjRef(Type requestedType)
		{
			Type thisType = m_oThis.GetType();
			Object[] parameters = new Object[1];
			parameters[0] = requestedType;
			Object returnItem = thisType.InvokeMember(
				"CreateObjRef",
				BindingFlags.InvokeMethod,
				null,
				m_oThis,
				parameters
			);
			// A null result passes the reference cast as null. A result of any other type throws
			// InvalidCastException.
			return ((System.Runtime.Remoting.ObjRef)(returnItem));
		}
		#endregion CreateObjRef (IAcadMethods)

		#region Equals (IAcadMethods)

		/// <summary>
		/// Declared virtual without override, so it hides the inherited Equals. Collections and
		/// other code that call through object do not reach this method; they use the inherited
		/// Equals instead.
		/// </summary>
		public virtual bool Equals(Object obj)
		{
			Type thisType = m_oThis.GetType();
			Object[] parameters = new Object[1];
			// A wrapper argument is unwrapped to its handle so the receiver compares against the
			// underlying object. Any other argument, including null or a wrapper of a different
			// class, is passed as given.
			parameters[0] = obj is AcadDimRadialLarge ? ((AcadDimRadialLarge)obj).MirilixInteropHandle : obj;
			Object returnItem = thisType.InvokeMember(
				"Equals",
				BindingFlags.InvokeMethod,
				null,
				m_oThis,
				parameters
			);
			// The unbox requires a boxed Boolean, and a null result throws NullReferenceException.
			return ((bool)(returnItem));
		}
		#endregion Equals (IAcadMethods)

		#region GetHashCode (IAcadMethods)

		/// <summary>
		/// Hides the inherited GetHashCode in the same way as Equals. Hash-based collections
		/// therefore use the inherited version, not this forward.
		/// </summary>
		public virtual int GetHashCode()
		{
			Type thisType = m_oThis.GetType();
			Object[] parameters = new Object[0];
			Object returnItem = thisType.InvokeMember(
				"GetHashCode",
				BindingFlags.InvokeMethod,
				null,
				m_oThis,
				parameters
			);
			return ((int)(returnItem));
		}
		#endregion GetHashCode (IAcadMethods)

		#region GetType (IAcadMethods)

		/// <summary>
		/// Hides object.GetType for calls made through an AcadDimRadialLarge reference. The body is
		/// not recursive, because m_oThis is typed object and its GetType call binds to
		/// System.Object's method.
		/// </summary>
		public virtual Type GetType()
		{
			// The runtime type obtained here is used only to run the by-name 'GetType' call. That
			// call's result is what gets returned.
			Type thisType = m_oThis.GetType();
			Object[] parameters = new Object[0];
			Object returnItem = thisType.InvokeMember(
				"GetType",
				BindingFlags.InvokeMethod,
				null,
				m_oThis,
				parameters
			);
			return ((Type)(returnItem));
		}
		#endregion GetType (IAcadMethods)

	#endregion IAcadMethods Interface
	}
}
