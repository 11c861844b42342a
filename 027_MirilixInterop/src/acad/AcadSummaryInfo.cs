/*
 * Wraps a late-bound object that holds a drawing's summary information; the string properties and
 * the custom key/value entries are all reached by name through Type.InvokeMember on the object in
 * m_oThis. Plain properties and the Set, Add and Remove methods pass their arguments by value.
 * GetCustomByIndex and GetCustomByKey instead seed output slots, mark them by-ref with a
 * ParameterModifier and read them back from the argument array after the call. m_oThis is read at
 * call time, so replacing it through MirilixInteropHandle redirects every later call, and ==
 * compares handles by reference while Equals defers to the wrapped object.
 */
#pragma warning disable 1591

namespace Mirilix.Interop.acad
{
		/// <summary>
		/// Gives this class its own fixed GUID, distinct from the preferences wrapper, as its
		/// identity for COM interop.
		/// </summary>
		[System.Runtime.InteropServices.Guid("2820B3F1-7E73-4475-954D-AE64B1B8E04C")]
	public class AcadSummaryInfo:
			InteropMirilixBase, 
			IAcadSummaryInfo
	{

		/// <summary>
		/// This is the target of every forwarded call, and a null value makes any member throw at
		/// its first GetType call.
		/// </summary>
		private object m_oThis;

		public static explicit operator AcadSummaryInfo(ObjectWrapper obj)
		{
			return new AcadSummaryInfo(obj.Value);
		}

		/// <summary>
		/// Identical or both-null references are equal and a single null is not; otherwise the
		/// handles are compared by reference, not by the wrapped Equals.
		/// </summary>
		public static bool operator==(AcadSummaryInfo a, AcadSummaryInfo b)
		{
			if (object.ReferenceEquals(a, b))
				return true;
			if ((object) a == null || (object) b == null)
				return false;
			return a.MirilixInteropHandle == b.MirilixInteropHandle;
		}

		public static bool operator!=(AcadSummaryInfo a, AcadSummaryInfo b)
		{
			return !(a == b);
		}

		/// <summary>
		/// The handle goes both to the base and to m_oThis. The MirilixInteropHandle setter later
		/// replaces only m_oThis.
		/// </summary>
		public AcadSummaryInfo(object acadObjectHandle):
			base(acadObjectHandle)
		{
			m_oThis = acadObjectHandle;
		}
		
		/// <summary>
		/// Each string property reads with GetProperty and casts the result, and a reference cast
		/// lets null through as null, whereas a non-string result throws.
		/// </summary>
		public virtual System.String Author
		{
			get
			{
				var thisType = m_oThis.GetType();
				object result = thisType.InvokeMember(
					"Author",
					System.Reflection.BindingFlags.GetProperty,
					null,
					m_oThis,
					null);
				return ((System.String)result);
			}
			set
			{
				// Writes pass the string, null included, unchanged in a one-element array, and the
				// wrapped object decides what to accept.
				var thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"Author",
					System.Reflection.BindingFlags.SetProperty,
					null,
					m_oThis,
					new object[] { value});
					}
		}
		
		public virtual System.String Comments
		{
			get
			{
				var thisType = m_oThis.GetType();
				object result = thisType.InvokeMember(
					"Comments",
					System.Reflection.BindingFlags.GetProperty,
					null,
					m_oThis,
					null);
				return ((System.String)result);
			}
			set
			{
				var thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"Comments",
					System.Reflection.BindingFlags.SetProperty,
					null,
					m_oThis,
					new object[] { value});
					}
		}
		
		public virtual System.String HyperlinkBase
		{
			get
			{
				var thisType = m_oThis.GetType();
				object result = thisType.InvokeMember(
					"HyperlinkBase",
					System.Reflection.BindingFlags.GetProperty,
					null,
					m_oThis,
					null);
				return ((System.String)result);
			}
			set
			{
				var thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"HyperlinkBase",
					System.Reflection.BindingFlags.SetProperty,
					null,
					m_oThis,
					new object[] { value});
					}
		}
		
		public virtual System.String Keywords
		{
			get
			{
				var thisType = m_oThis.GetType();
				object result = thisType.InvokeMember(
					"Keywords",
					System.Reflection.BindingFlags.GetProperty,
					null,
					m_oThis,
					null);
				return ((System.String)result);
			}
			set
			{
				var thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"Keywords",
					System.Reflection.BindingFlags.SetProperty,
					null,
					m_oThis,
					new object[] { value});
					}
		}
		
		public virtual System.String LastSavedBy
		{
			get
			{
				var thisType = m_oThis.GetType();
				object result = thisType.InvokeMember(
					"LastSavedBy",
					System.Reflection.BindingFlags.GetProperty,
					null,
					m_oThis,
					null);
				return ((System.String)result);
			}
			set
			{
				var thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"LastSavedBy",
					System.Reflection.BindingFlags.SetProperty,
					null,
					m_oThis,
					new object[] { value});
					}
		}
		
		public virtual System.String RevisionNumber
		{
			get
			{
				var thisType = m_oThis.GetType();
				object result = thisType.InvokeMember(
					"RevisionNumber",
					System.Reflection.BindingFlags.GetProperty,
					null,
					m_oThis,
					null);
				return ((System.String)result);
			}
			set
			{
				var thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"RevisionNumber",
					System.Reflection.BindingFlags.SetProperty,
					null,
					m_oThis,
					new object[] { value});
					}
		}
		
		public virtual System.String Subject
		{
			get
			{
				var thisType = m_oThis.GetType();
				object result = thisType.InvokeMember(
					"Subject",
					System.Reflection.BindingFlags.GetProperty,
					null,
					m_oThis,
					null);
				return ((System.String)result);
			}
			set
			{
				var thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"Subject",
					System.Reflection.BindingFlags.SetProperty,
					null,
					m_oThis,
					new object[] { value});
					}
		}
		
		public virtual System.String Title
		{
			get
			{
				var thisType = m_oThis.GetType();
				object result = thisType.InvokeMember(
					"Title",
					System.Reflection.BindingFlags.GetProperty,
					null,
					m_oThis,
					null);
				return ((System.String)result);
			}
			set
			{
				var thisType = m_oThis.GetType();
				thisType.InvokeMember(
					"Title",
					System.Reflection.BindingFlags.SetProperty,
					null,
					m_oThis,
					new object[] { value});
					}
		}
		
		/// <summary>
		/// Swapping the handle retargets every later call on this wrapper and its == result, but
		/// not the handle kept by the base class.
		/// </summary>
		public virtual object MirilixInteropHandle
		{
			get{return m_oThis;}
			set{m_oThis =  value;}
		}
		
		/// <summary>
		/// Returns the count of custom entries reported by the wrapped object, unboxed as Int32, so
		/// a result of any other boxed type throws.
		/// </summary>
		public virtual System.Int32 NumCustomInfo()
		{
			var thisType = m_oThis.GetType();
			object[] parameters = new object[0];

			object result = thisType.InvokeMember(
				"NumCustomInfo",
				System.Reflection.BindingFlags.InvokeMethod,
				null,
				m_oThis,
				parameters);
			return ((System.Int32)result);
		}
		
		public virtual void GetCustomByIndex(
			            System.Int32 Index,
			out System.String pKey,
			out System.String pValue)
		{

			// Out parameters must be assigned before the method returns, and these values also
			// seed the argument slots, so if the call never writes back, the caller receives them
			// unchanged.
			pKey = string.Empty;
			pValue = string.Empty;
			var thisType = m_oThis.GetType();
			object[] arguments = new object[3];
			arguments[0] = Index;
			arguments[1] = pKey;
			arguments[2] = pValue;
			// Marks slots 1 and 2 as by-reference while slot 0, the index, stays by value; for a
			// COM object this lets the late-bound call write the key and value back into
			// arguments.
			var pModifiers = new System.Reflection.ParameterModifier(3);
			pModifiers[1] = true;
			pModifiers[2] = true;
			System.Reflection.ParameterModifier[] modifiers = 
				{pModifiers};

			// This overload takes the modifiers, the current culture for argument conversion and
			// no named parameters, and an exception from the call propagates before any read-back.
			thisType.InvokeMember(
					"GetCustomByIndex",
					System.Reflection.BindingFlags.InvokeMethod,
					null,
					m_oThis,
					arguments,
					modifiers,
					System.Globalization.CultureInfo.CurrentCulture,
					null);
			// Values come back only through the argument array, so the out parameters are copied
			// from it after the call; a written-back null passes the cast as null, and a
			// non-string throws.
			pKey = ((System.String) arguments[1]);
			pValue = ((System.String) arguments[2]);
			return;
		}
		
		public virtual void GetCustomByKey(
			System.String key,
			out System.String pValue)
		{

			// Seeded for the same reasons as in GetCustomByIndex: definite assignment, and a
			// fallback if nothing is written back.
			pValue = string.Empty;
			var thisType = m_oThis.GetType();
			object[] arguments = new object[2];
			arguments[0] = key;
			arguments[1] = pValue;
			// Two slots, with only slot 1 by-reference: the key goes in by value and the value
			// comes out.
			var pModifiers = new System.Reflection.ParameterModifier(2);
			pModifiers[1] = true;
			System.Reflection.ParameterModifier[] modifiers = 
				{pModifiers};

			thisType.InvokeMember(
					"GetCustomByKey",
					System.Reflection.BindingFlags.InvokeMethod,
					null,
					m_oThis,
					arguments,
					modifiers,
					System.Globalization.CultureInfo.CurrentCulture,
					null);
			// Read back from the array after the call, because the callee only ever sees the array
			// slot and not the out parameter itself.
			pValue = ((System.String) arguments[1]);
			return;
		}
		
		/// <summary>
		/// Passes index, key and value by value with no modifiers, and the wrapper checks neither
		/// the index range nor the strings.
		/// </summary>
		public virtual void SetCustomByIndex(
			System.Int32 Index,
			System.String key,
			System.String Value)
		{
			var thisType = m_oThis.GetType();
			object[] parameters = new object[3];
			parameters[0] = Index;
			parameters[1] = key;
			parameters[2] = Value;

			thisType.InvokeMember(
				"SetCustomByIndex",
				System.Reflection.BindingFlags.InvokeMethod,
				null,
				m_oThis,
				parameters);
		}
		
		/// <summary>
		/// SetCustomByKey, AddCustomInfo and both Remove methods share one shape: fill an argument
		/// array in the callee's parameter order, invoke by name and discard any result.
		/// </summary>
		public virtual void SetCustomByKey(
			System.String key,
			System.String Value)
		{
			var thisType = m_oThis.GetType();
			object[] parameters = new object[2];
			parameters[0] = key;
			parameters[1] = Value;

			thisType.InvokeMember(
				"SetCustomByKey",
				System.Reflection.BindingFlags.InvokeMethod,
				null,
				m_oThis,
				parameters);
		}
		
		/// <summary>
		/// Argument order is key then value, as in SetCustomByKey, and what happens on a duplicate
		/// key is decided by the wrapped object.
		/// </summary>
		public virtual void AddCustomInfo(
			System.String key,
			System.String Value)
		{
			var thisType = m_oThis.GetType();
			object[] parameters = new object[2];
			parameters[0] = key;
			parameters[1] = Value;

			thisType.InvokeMember(
				"AddCustomInfo",
				System.Reflection.BindingFlags.InvokeMethod,
				null,
				m_oThis,
				parameters);
		}
		
		/// <summary>
		/// The index is boxed as Int32 and passed by value, and the removal itself is done by the
		/// wrapped object.
		/// </summary>
		public virtual void RemoveCustomByIndex(
			System.Int32 Index)
		{
			var thisType = m_oThis.GetType();
			object[] parameters = new object[1];
			parameters[0] = Index;

			thisType.InvokeMember(
				"RemoveCustomByIndex",
				System.Reflection.BindingFlags.InvokeMethod,
				null,
				m_oThis,
				parameters);
		}
		
		public virtual void RemoveCustomByKey(
			System.String key)
		{
			var thisType = m_oThis.GetType();
			object[] parameters = new object[1];
			parameters[0] = key;

			thisType.InvokeMember(
				"RemoveCustomByKey",
				System.Reflection.BindingFlags.InvokeMethod,
				null,
				m_oThis,
				parameters);
		}
		
		/// <summary>
		/// Hides object.ToString rather than overriding it, so only calls made through this class's
		/// type reach the wrapped object.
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
		
		/// <summary>
		/// Remoting members are forwarded by name; the requested type goes through as given, and
		/// the result is cast to ObjRef.
		/// </summary>
		public virtual System.Runtime.Remoting.ObjRef CreateObjRef(
			System.Type requestedType)
		{
			var thisType = m_oThis.GetType();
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
			// Unwraps an AcadSummaryInfo argument to its handle before asking the wrapped object,
			// so the comparison is handle to handle, and other arguments pass as given.
			parameters[0] = obj is AcadSummaryInfo ? ((AcadSummaryInfo)obj).MirilixInteropHandle : obj;

			object result = thisType.InvokeMember(
				"Equals",
				System.Reflection.BindingFlags.InvokeMethod,
				null,
				m_oThis,
				parameters);
			return ((System.Boolean)result);
		}
		
		/// <summary>
		/// Returns the wrapped object's hash, but it hides object.GetHashCode, so hash-based
		/// collections holding the wrapper as object use the inherited reference hash instead.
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
		/// Returns the wrapped object's runtime type when called through this class's type, while
		/// an object-typed reference still gets the wrapper's type.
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
