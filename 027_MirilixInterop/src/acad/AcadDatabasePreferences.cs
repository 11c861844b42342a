/*
 * Wraps a late-bound object and exposes its drawing-preference settings as typed properties, each
 * read or write passing the member name through Type.InvokeMember on the wrapped instance. The
 * wrapped instance lives in m_oThis, set by the constructor and replaceable through
 * MirilixInteropHandle. Every property and method reads it at call time, so a replaced handle
 * redirects all later calls. Results come back as object and are cast to the declared type, so a
 * mismatch surfaces as a cast exception in the wrapper. Equality works at two levels: the ==
 * operator compares handles by reference, while Equals asks the wrapped object.
 */
#pragma warning disable 1591

namespace Mirilix.Interop.acad
{
		/// <summary>
		/// The fixed GUID gives the class a stable identity for COM interop, and any change to the
		/// string changes that identity.
		/// </summary>
		[System.Runtime.InteropServices.Guid("F9341EFE-0063-4541-80CB-9D9D068C4798")]
	public class AcadDatabasePreferences:
			InteropMirilixBase, 
			IAcadDatabasePreferences
	{

		/// <summary>
		/// This is the object every member forwards to, and it is never checked for null, so a null
		/// handle makes the first GetType call in any member throw NullReferenceException.
		/// </summary>
		private object m_oThis;

		/// <summary>
		/// Builds a new wrapper around the ObjectWrapper's Value rather than reusing one, so two
		/// conversions give distinct instances that still compare == when Value returns the same
		/// reference both times.
		/// </summary>
		public static explicit operator AcadDatabasePreferences(ObjectWrapper obj)
		{
			return new AcadDatabasePreferences(obj.Value);
		}

		/// <summary>
		/// Checks reference identity first, so the same instance or two nulls are equal; then
		/// exactly one null is unequal; and only after that are the wrapped handles compared.
		/// </summary>
		public static bool operator==(AcadDatabasePreferences a, AcadDatabasePreferences b)
		{
			if (object.ReferenceEquals(a, b))
				return true;
			if ((object) a == null || (object) b == null)
				return false;
			// Both handles are typed object, so == here is a reference comparison and not the
			// wrapped type's Equals: two wrappers built from one handle are equal, while wrappers
			// around two distinct objects that the wrapped Equals would match are not.
			return a.MirilixInteropHandle == b.MirilixInteropHandle;
		}

		/// <summary>
		/// Defined as the negation of ==, so it follows the same null and handle rules.
		/// </summary>
		public static bool operator!=(AcadDatabasePreferences a, AcadDatabasePreferences b)
		{
			return !(a == b);
		}

		/// <summary>
		/// The handle goes both to the base and to m_oThis. The MirilixInteropHandle setter later
		/// replaces only m_oThis.
		/// </summary>
		public AcadDatabasePreferences(object acadObjectHandle):
			base(acadObjectHandle)
		{
			m_oThis = acadObjectHandle;
		}
		
		/// <summary>
		/// Read-only: the getter forwards to the wrapped object's Application property and returns
		/// the result untyped, without wrapping it.
		/// </summary>
		public virtual object Application
		{
			get
			{
				// The runtime type of the wrapped object, not this wrapper, supplies the member
				// lookup; for a COM object the name is resolved by late binding when the call
				// runs, so a misspelled name fails only at run time.
				var thisType = m_oThis.GetType();
				// A GetProperty binding with no arguments reads the property, and a member the
				// wrapped object lacks makes InvokeMember throw instead of returning null.
				object result = thisType.InvokeMember(
					"Application",
					System.Reflection.BindingFlags.GetProperty,
					null,
					m_oThis,
					null);
				return (object)(result);
			}
		}
		
		public virtual System.Boolean SolidFill
		{
			get
			{
				var thisType = m_oThis.GetType();
				object result = thisType.InvokeMember(
					"SolidFill",
					System.Reflection.BindingFlags.GetProperty,
					null,
					m_oThis,
					null);
				// Unboxing demands a boxed bool, so a null result or a value of another type
				// throws instead of converting.
				return ((System.Boolean)result);
			}
			set
			{
				var thisType = m_oThis.GetType();
				// The setter wraps value in a one-element array for a SetProperty binding and
				// discards whatever InvokeMember returns.
				thisType.InvokeMember(
					"SolidFill",
					System.Reflection.BindingFlags.SetProperty,
					null,
					m_oThis,
					new object[] { value});
					}
		}
		
		public virtual System.Boolean XRefEdit
		{
			get
			{
				var thisType = m_oThis.GetType();
				object result = thisType.InvokeMember(
					"XRefEdit",
					System.Reflection.BindingFlags.GetProperty,
					null,
					m_oThis,
					null);
				return ((System.Boolean)result);
			}
			set
			{
				var thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"XRefEdit",
					System.Reflection.BindingFlags.SetProperty,
					null,
					m_oThis,
					new object[] { value});
					}
		}
		
		public virtual System.Boolean XRefLayerVisibility
		{
			get
			{
				var thisType = m_oThis.GetType();
				object result = thisType.InvokeMember(
					"XRefLayerVisibility",
					System.Reflection.BindingFlags.GetProperty,
					null,
					m_oThis,
					null);
				return ((System.Boolean)result);
			}
			set
			{
				var thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"XRefLayerVisibility",
					System.Reflection.BindingFlags.SetProperty,
					null,
					m_oThis,
					new object[] { value});
					}
		}
		
		public virtual System.Boolean OLELaunch
		{
			get
			{
				var thisType = m_oThis.GetType();
				object result = thisType.InvokeMember(
					"OLELaunch",
					System.Reflection.BindingFlags.GetProperty,
					null,
					m_oThis,
					null);
				return ((System.Boolean)result);
			}
			set
			{
				var thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"OLELaunch",
					System.Reflection.BindingFlags.SetProperty,
					null,
					m_oThis,
					new object[] { value});
					}
		}
		
		public virtual System.Boolean AllowLongSymbolNames
		{
			get
			{
				var thisType = m_oThis.GetType();
				object result = thisType.InvokeMember(
					"AllowLongSymbolNames",
					System.Reflection.BindingFlags.GetProperty,
					null,
					m_oThis,
					null);
				return ((System.Boolean)result);
			}
			set
			{
				var thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"AllowLongSymbolNames",
					System.Reflection.BindingFlags.SetProperty,
					null,
					m_oThis,
					new object[] { value});
					}
		}
		
		public virtual System.Boolean ObjectSortBySelection
		{
			get
			{
				var thisType = m_oThis.GetType();
				object result = thisType.InvokeMember(
					"ObjectSortBySelection",
					System.Reflection.BindingFlags.GetProperty,
					null,
					m_oThis,
					null);
				return ((System.Boolean)result);
			}
			set
			{
				var thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"ObjectSortBySelection",
					System.Reflection.BindingFlags.SetProperty,
					null,
					m_oThis,
					new object[] { value});
					}
		}
		
		public virtual System.Boolean ObjectSortBySnap
		{
			get
			{
				var thisType = m_oThis.GetType();
				object result = thisType.InvokeMember(
					"ObjectSortBySnap",
					System.Reflection.BindingFlags.GetProperty,
					null,
					m_oThis,
					null);
				return ((System.Boolean)result);
			}
			set
			{
				var thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"ObjectSortBySnap",
					System.Reflection.BindingFlags.SetProperty,
					null,
					m_oThis,
					new object[] { value});
					}
		}
		
		public virtual System.Boolean ObjectSortByRedraws
		{
			get
			{
				var thisType = m_oThis.GetType();
				object result = thisType.InvokeMember(
					"ObjectSortByRedraws",
					System.Reflection.BindingFlags.GetProperty,
					null,
					m_oThis,
					null);
				return ((System.Boolean)result);
			}
			set
			{
				var thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"ObjectSortByRedraws",
					System.Reflection.BindingFlags.SetProperty,
					null,
					m_oThis,
					new object[] { value});
					}
		}
		
		public virtual System.Boolean ObjectSortByRegens
		{
			get
			{
				var thisType = m_oThis.GetType();
				object result = thisType.InvokeMember(
					"ObjectSortByRegens",
					System.Reflection.BindingFlags.GetProperty,
					null,
					m_oThis,
					null);
				return ((System.Boolean)result);
			}
			set
			{
				var thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"ObjectSortByRegens",
					System.Reflection.BindingFlags.SetProperty,
					null,
					m_oThis,
					new object[] { value});
					}
		}
		
		public virtual System.Boolean ObjectSortByPlotting
		{
			get
			{
				var thisType = m_oThis.GetType();
				object result = thisType.InvokeMember(
					"ObjectSortByPlotting",
					System.Reflection.BindingFlags.GetProperty,
					null,
					m_oThis,
					null);
				return ((System.Boolean)result);
			}
			set
			{
				var thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"ObjectSortByPlotting",
					System.Reflection.BindingFlags.SetProperty,
					null,
					m_oThis,
					new object[] { value});
					}
		}
		
		public virtual System.Boolean ObjectSortByPSOutput
		{
			get
			{
				var thisType = m_oThis.GetType();
				object result = thisType.InvokeMember(
					"ObjectSortByPSOutput",
					System.Reflection.BindingFlags.GetProperty,
					null,
					m_oThis,
					null);
				return ((System.Boolean)result);
			}
			set
			{
				var thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"ObjectSortByPSOutput",
					System.Reflection.BindingFlags.SetProperty,
					null,
					m_oThis,
					new object[] { value});
					}
		}
		
		/// <summary>
		/// Unboxed as Int32, so the wrapped property must hand back a boxed int; a boxed short or
		/// long would throw rather than widen.
		/// </summary>
		public virtual System.Int32 ContourLinesPerSurface
		{
			get
			{
				var thisType = m_oThis.GetType();
				object result = thisType.InvokeMember(
					"ContourLinesPerSurface",
					System.Reflection.BindingFlags.GetProperty,
					null,
					m_oThis,
					null);
				return ((System.Int32)result);
			}
			set
			{
				var thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"ContourLinesPerSurface",
					System.Reflection.BindingFlags.SetProperty,
					null,
					m_oThis,
					new object[] { value});
					}
		}
		
		public virtual System.Boolean DisplaySilhouette
		{
			get
			{
				var thisType = m_oThis.GetType();
				object result = thisType.InvokeMember(
					"DisplaySilhouette",
					System.Reflection.BindingFlags.GetProperty,
					null,
					m_oThis,
					null);
				return ((System.Boolean)result);
			}
			set
			{
				var thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"DisplaySilhouette",
					System.Reflection.BindingFlags.SetProperty,
					null,
					m_oThis,
					new object[] { value});
					}
		}
		
		public virtual System.Int32 MaxActiveViewports
		{
			get
			{
				var thisType = m_oThis.GetType();
				object result = thisType.InvokeMember(
					"MaxActiveViewports",
					System.Reflection.BindingFlags.GetProperty,
					null,
					m_oThis,
					null);
				return ((System.Int32)result);
			}
			set
			{
				var thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"MaxActiveViewports",
					System.Reflection.BindingFlags.SetProperty,
					null,
					m_oThis,
					new object[] { value});
					}
		}
		
		/// <summary>
		/// The same rule holds for double: a boxed float or int from the wrapped property throws on
		/// unboxing.
		/// </summary>
		public virtual System.Double RenderSmoothness
		{
			get
			{
				var thisType = m_oThis.GetType();
				object result = thisType.InvokeMember(
					"RenderSmoothness",
					System.Reflection.BindingFlags.GetProperty,
					null,
					m_oThis,
					null);
				return ((System.Double)result);
			}
			set
			{
				var thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"RenderSmoothness",
					System.Reflection.BindingFlags.SetProperty,
					null,
					m_oThis,
					new object[] { value});
					}
		}
		
		public virtual System.Int32 SegmentPerPolyline
		{
			get
			{
				var thisType = m_oThis.GetType();
				object result = thisType.InvokeMember(
					"SegmentPerPolyline",
					System.Reflection.BindingFlags.GetProperty,
					null,
					m_oThis,
					null);
				return ((System.Int32)result);
			}
			set
			{
				var thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"SegmentPerPolyline",
					System.Reflection.BindingFlags.SetProperty,
					null,
					m_oThis,
					new object[] { value});
					}
		}
		
		public virtual System.Boolean TextFrameDisplay
		{
			get
			{
				var thisType = m_oThis.GetType();
				object result = thisType.InvokeMember(
					"TextFrameDisplay",
					System.Reflection.BindingFlags.GetProperty,
					null,
					m_oThis,
					null);
				return ((System.Boolean)result);
			}
			set
			{
				var thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"TextFrameDisplay",
					System.Reflection.BindingFlags.SetProperty,
					null,
					m_oThis,
					new object[] { value});
					}
		}
		
		public virtual AcLineWeight Lineweight
		{
			get
			{
				var thisType = m_oThis.GetType();
				object result = thisType.InvokeMember(
					"Lineweight",
					System.Reflection.BindingFlags.GetProperty,
					null,
					m_oThis,
					null);
				// The boxed result is cast to AcLineWeight, and the setter passes the enum value
				// itself, boxed, in the argument array.
				return ((AcLineWeight)result);
			}
			set
			{
				var thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"Lineweight",
					System.Reflection.BindingFlags.SetProperty,
					null,
					m_oThis,
					new object[] { value});
					}
		}
		
		public virtual System.Boolean LineWeightDisplay
		{
			get
			{
				var thisType = m_oThis.GetType();
				object result = thisType.InvokeMember(
					"LineWeightDisplay",
					System.Reflection.BindingFlags.GetProperty,
					null,
					m_oThis,
					null);
				return ((System.Boolean)result);
			}
			set
			{
				var thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"LineWeightDisplay",
					System.Reflection.BindingFlags.SetProperty,
					null,
					m_oThis,
					new object[] { value});
					}
		}
		
		/// <summary>
		/// Reads and replaces the wrapped object directly; replacing it retargets every property,
		/// method and == comparison of this wrapper, while the base class keeps the handle it got
		/// in the constructor.
		/// </summary>
		public virtual object MirilixInteropHandle
		{
			get{return m_oThis;}
			set{m_oThis =  value;}
		}
		
		/// <summary>
		/// Declared virtual without override, so it hides object.ToString: calls through an
		/// object-typed reference still use the inherited version, and only calls through this
		/// class's type reach the wrapped object's ToString.
		/// </summary>
		public virtual System.String ToString()
		{
			var thisType = m_oThis.GetType();
			object[] parameters = new object[0];

			object result = thisType.InvokeMember(
				"ToString",
				System.Reflection.BindingFlags.InvokeMethod,
				null,
				m_oThis,
				parameters);
			return ((System.String)result);
		}
		
		/// <summary>
		/// Forwards the remoting lifetime query to the wrapped object by name and returns its
		/// result untyped; it works only if the wrapped type exposes a member of that name.
		/// </summary>
		public virtual object GetLifetimeService()
		{
			var thisType = m_oThis.GetType();
			object[] parameters = new object[0];

			object result = thisType.InvokeMember(
				"GetLifetimeService",
				System.Reflection.BindingFlags.InvokeMethod,
				null,
				m_oThis,
				parameters);
			return (object)(result);
		}
		
		/// <summary>
		/// Forwards InitializeLifetimeService in the same way, and the wrapper adds no lifetime
		/// handling of its own.
		/// </summary>
		public virtual object InitializeLifetimeService()
		{
			var thisType = m_oThis.GetType();
			object[] parameters = new object[0];

			object result = thisType.InvokeMember(
				"InitializeLifetimeService",
				System.Reflection.BindingFlags.InvokeMethod,
				null,
				m_oThis,
				parameters);
			return (object)(result);
		}
		
		public virtual System.Runtime.Remoting.ObjRef CreateObjRef(
			System.Type requestedType)
		{
			var thisType = m_oThis.GetType();
			// The requested type is passed through unchanged as the only argument, and the result
			// is cast to ObjRef, so a null return gives null and any other type throws.
			object[] parameters = new object[1];
			parameters[0] = requestedType;

			object result = thisType.InvokeMember(
				"CreateObjRef",
				System.Reflection.BindingFlags.InvokeMethod,
				null,
				m_oThis,
				parameters);
			return ((System.Runtime.Remoting.ObjRef)result);
		}
		
		public virtual System.Boolean Equals(
			System.Object obj)
		{
			var thisType = m_oThis.GetType();
			object[] parameters = new object[1];
			// A wrapper argument is unwrapped to its handle, so the wrapped object compares
			// against its peer rather than against this wrapper; any other argument, including
			// null, is passed as given.
			parameters[0] = obj is AcadDatabasePreferences ? ((AcadDatabasePreferences)obj).MirilixInteropHandle : obj;

			object result = thisType.InvokeMember(
				"Equals",
				System.Reflection.BindingFlags.InvokeMethod,
				null,
				m_oThis,
				parameters);
			return ((System.Boolean)result);
		}
		
		/// <summary>
		/// Hides object.GetHashCode as ToString does and returns the wrapped object's hash, unboxed
		/// as Int32; it is not tied to ==, which compares handles by reference.
		/// </summary>
		public virtual System.Int32 GetHashCode()
		{
			var thisType = m_oThis.GetType();
			object[] parameters = new object[0];

			object result = thisType.InvokeMember(
				"GetHashCode",
				System.Reflection.BindingFlags.InvokeMethod,
				null,
				m_oThis,
				parameters);
			return ((System.Int32)result);
		}
		
		/// <summary>
		/// Returns the wrapped object's own GetType result cast to Type, so callers using this
		/// class's type see the wrapped runtime type, while an object-typed reference still gets
		/// the wrapper's type.
		/// </summary>
		public virtual System.Type GetType()
		{
			var thisType = m_oThis.GetType();
			object[] parameters = new object[0];

			object result = thisType.InvokeMember(
				"GetType",
				System.Reflection.BindingFlags.InvokeMethod,
				null,
				m_oThis,
				parameters);
			return ((System.Type)result);
		}
	}
}
#pragma warning restore 1591
