/*
 * Exposes the properties and methods of one late-bound handle object by forwarding each member by
 * name through reflection's InvokeMember on m_oThis, then casting or wrapping what comes back.
 * Getters pass no arguments and cast the boxed result to the declared type, and setters pass the
 * new value as a one-element array. Wrapper-typed members are wrapped on the way out, as in
 * Database, TrueColor and GetExtensionDictionary. They are unwrapped to MirilixInteropHandle on
 * the way in, as in the TrueColor setter and Equals. Equality between wrappers is by identity of
 * the handle object, and events come from a provider created on first use.
 */
using System;

namespace Mirilix.Interop.acad
{
	/// <summary>
	/// main object containing all members and methods affecting looks of items associated with this layer
	/// </summary>
	[System.Runtime.InteropServices.ComSourceInterfaces(typeof(IAcadObjectEvents))]
	[System.Runtime.InteropServices.Guid("1E31CE43-12BA-4BE7-9394-6EBDCA1AADFC")]
	public class AcadLayer : InteropMirilixBase, IAcadLayer, IAcadObject, IAcadObjectEvents_Event
	{
		/// <summary>
		/// This is the target of every late-bound call in this class. It is replaced through
		/// MirilixInteropHandle.
		/// </summary>
		private object m_oThis;

		//events
		private IAcadObjectEvents_EventProvider m_oEventProvider;
		/// <summary>
		/// Created on the first read, which includes the first add or remove on Modified, and bound
		/// to the handle held at that moment; setting MirilixInteropHandle later does not move
		/// event delivery to the new handle.
		/// </summary>
		public IAcadObjectEvents_EventProvider EventProvider {
			get {
				if ((m_oEventProvider == null))
					m_oEventProvider = new IAcadObjectEvents_EventProvider(m_oThis);
				return m_oEventProvider;
			}
		}

		/// <summary>
		/// Subscribing and unsubscribing both delegate to the provider, so this class keeps no
		/// handler list of its own.
		/// </summary>
		public event IAcadObjectEvents_ModifiedEventHandler Modified {
			add {this.EventProvider.Modified += value; }
			remove {this.EventProvider.Modified -= value; }
		}

		/// <summary>
		/// Each conversion yields a new wrapper around obj.Value; use == to compare it with other
		/// wrappers of that same Value.
		/// </summary>
		public static explicit operator AcadLayer(ObjectWrapper obj)
		{
			return new AcadLayer(obj.Value);
		}
		
		/// <summary>
		/// Wrappers are equal when they hold the very same handle object, because the final
		/// comparison has object-typed operands and so compares references. Example: a = new
		/// AcadLayer(h) and b = new AcadLayer(h) give true, while wrappers over two separate handle
		/// objects give false.
		/// </summary>
		public static bool operator ==(AcadLayer a, AcadLayer b)
		{
			if (object.ReferenceEquals(a, b))
			{
				return true;
			}
			
			// Casting to object keeps these tests from re-entering this operator; ReferenceEquals
			// above has already caught the case where both sides are null.
			if (((object)a == null) || ((object)b == null))
			{
				return false;
			}
			
			return a.MirilixInteropHandle == b.MirilixInteropHandle;
		}
		
		public static bool operator !=(AcadLayer a, AcadLayer b)
		{
			return !(a == b);
		}
		
		/// <summary>
		/// Creates and returns a new, auto-initialized instance of this class.
		/// </summary>
		public AcadLayer(object acadObjectHandle) : base(acadObjectHandle)
		{
			// The same handle goes to the base constructor and to m_oThis; the
			// MirilixInteropHandle setter in this class changes only m_oThis.
			m_oThis = acadObjectHandle;
		}

		public virtual string Handle {
			// Getters forward with a null argument list. A string cast of a null result gives
			// null, but the long, bool and enum casts in this class throw unless the result is
			// boxed as exactly that type, or, for an enum, as the enum or its underlying type.
			get { return (string)m_oThis.GetType().InvokeMember("Handle", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null); }
		}
		
		public virtual string ObjectName {
			get { return (string)m_oThis.GetType().InvokeMember("ObjectName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null); }
		}
		
		public virtual long ObjectID {
			get { return (long)m_oThis.GetType().InvokeMember("ObjectID", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null); }
		}
		
		public virtual object Application {
			get { return m_oThis.GetType().InvokeMember("Application", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null); }
		}
		
		public virtual AcadDatabase Database {
			// Each read wraps the returned object in a new AcadDatabase; two reads give distinct
			// wrappers that are equal under == only if the returned objects are the same
			// reference.
			get { object r = m_oThis.GetType().InvokeMember("Database", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return new AcadDatabase(r);
			}
		}
		
		public virtual bool HasExtensionDictionary {
			get { return (bool)m_oThis.GetType().InvokeMember("HasExtensionDictionary", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null); }
		}
		
		public virtual long OwnerID {
			get { return (long)m_oThis.GetType().InvokeMember("OwnerID", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null); }
		}
		
		public virtual object Document {
			get { return m_oThis.GetType().InvokeMember("Document", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null); }
		}
		
		public virtual AcColor color {
			// The result is unboxed to AcColor, so the handle must return that enum or a value
			// boxed as its underlying type; the setter passes the enum value boxed as is.
			get { return (AcColor)m_oThis.GetType().InvokeMember("color", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null); }
			set { m_oThis.GetType().InvokeMember("color", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value }); }
		}
		
		public virtual AcadAcCmColor TrueColor {
			// The getter wraps whatever comes back in a new AcadAcCmColor. The setter sends the
			// wrapper's handle rather than the wrapper itself, so a null value throws
			// NullReferenceException before any call is made.
			get { object r = m_oThis.GetType().InvokeMember("TrueColor", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return new AcadAcCmColor(r);
			}
			set { m_oThis.GetType().InvokeMember("TrueColor", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value.MirilixInteropHandle }); }
		}
		
		public virtual bool Freeze {
			get { return (bool)m_oThis.GetType().InvokeMember("Freeze", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null); }
			// Setters wrap the value in a one-element array, which the binder treats as the single
			// argument of a property set.
			set { m_oThis.GetType().InvokeMember("Freeze", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value }); }
		}
		
		public virtual bool LayerOn {
			get { return (bool)m_oThis.GetType().InvokeMember("LayerOn", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null); }
			set { m_oThis.GetType().InvokeMember("LayerOn", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value }); }
		}
		
		public virtual string Linetype {
			get { return (string)m_oThis.GetType().InvokeMember("Linetype", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null); }
			set { m_oThis.GetType().InvokeMember("Linetype", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value }); }
		}
		
		public virtual bool Lock {
			get { return (bool)m_oThis.GetType().InvokeMember("Lock", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null); }
			set { m_oThis.GetType().InvokeMember("Lock", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value }); }
		}
		
		public virtual string Name {
			get { return (string)m_oThis.GetType().InvokeMember("Name", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null); }
			set { m_oThis.GetType().InvokeMember("Name", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value }); }
		}
		
		public virtual bool Plottable {
			get { return (bool)m_oThis.GetType().InvokeMember("Plottable", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null); }
			set { m_oThis.GetType().InvokeMember("Plottable", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value }); }
		}
		
		public virtual bool ViewportDefault {
			get { return (bool)m_oThis.GetType().InvokeMember("ViewportDefault", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null); }
			set { m_oThis.GetType().InvokeMember("ViewportDefault", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value }); }
		}
		
		public virtual string PlotStyleName {
			get { return (string)m_oThis.GetType().InvokeMember("PlotStyleName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null); }
			set { m_oThis.GetType().InvokeMember("PlotStyleName", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value }); }
		}
		
		public virtual ACAD_LWEIGHT Lineweight {
			// The same unboxing rule as color applies: the returned object must be boxed as
			// ACAD_LWEIGHT or its underlying type.
			get { return (ACAD_LWEIGHT)m_oThis.GetType().InvokeMember("Lineweight", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null); }
			set { m_oThis.GetType().InvokeMember("Lineweight", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value }); }
		}
		
		public virtual string Description {
			get { return (string)m_oThis.GetType().InvokeMember("Description", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null); }
			set { m_oThis.GetType().InvokeMember("Description", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value }); }
		}
		
		public virtual bool Used {
			get { return (bool)m_oThis.GetType().InvokeMember("Used", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null); }
		}
		
		public virtual string Material {
			get { return (string)m_oThis.GetType().InvokeMember("Material", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null); }
			set { m_oThis.GetType().InvokeMember("Material", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value }); }
		}

		/// <summary>
		/// This is the object used for all calls to Mirilix's Interop Assembly.
		/// </summary>
		public virtual  object MirilixInteropHandle {
			// Every member reads m_oThis at call time, so a new handle takes effect on the next
			// forwarded call; only an already created event provider keeps the old one.
			set { m_oThis = value; }
			get { return m_oThis; }
		}

		public virtual void GetXData(string AppName, out object XDataType, out object XDataValue)
		{
			// Out parameters must be assigned before use, so they start as null placeholders in
			// slots 1 and 2 of outParams, behind AppName in slot 0.
			XDataType = null;
			XDataValue = null;
			object[] outParams = new object[] {
				AppName,
				XDataType,
				XDataValue
			};
			// A single modifier spans all three arguments; marking slots 1 and 2 asks the binder
			// to pass them by reference so the callee can write its results back into outParams.
			System.Reflection.ParameterModifier[] Parameters = new System.Reflection.ParameterModifier[] {new System.Reflection.ParameterModifier(3)};
			Parameters[0][1] = true;
			Parameters[0][2] = true;
			m_oThis.GetType().InvokeMember("GetXData", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, outParams, Parameters, System.Globalization.CultureInfo.CurrentCulture, null);

			// The results are read from the array, because the binder writes the by-reference
			// values there and not into the out parameters.
			XDataType = outParams[1];
			XDataValue = outParams[2];
		}
		
		public virtual void SetXData(object XDataType, object XDataValue)
		{
			// Both values are forwarded unchanged, in the order type then value.
			object[] parameters = new object[] {
				XDataType,
				XDataValue
			};
			m_oThis.GetType().InvokeMember("SetXData", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, parameters);

		}
		
		public virtual void Delete()
		{
			// The empty array means a call with no arguments, the same as the null lists used by
			// the getters.
			object[] parameters = new object[] {
			};
			m_oThis.GetType().InvokeMember("Delete", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, parameters);

		}
		
		public virtual AcadDictionary GetExtensionDictionary()
		{
			object[] parameters = new object[] {
			};
			// A new AcadDictionary is built on every call around whatever object the handle
			// returns.
			object r = m_oThis.GetType().InvokeMember("GetExtensionDictionary", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, parameters);
			return new AcadDictionary(r);
		}
		
		public virtual void Erase()
		{
			object[] parameters = new object[] {
			};
			m_oThis.GetType().InvokeMember("Erase", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, parameters);

		}
		
		
		/// <summary>
		/// Declared virtual without override, so it hides the inherited ToString. Only calls
		/// through an AcadLayer-typed reference reach this forwarding version, while calls through
		/// object or a base type, string formatting included, use the inherited one.
		/// </summary>
		public virtual string ToString()
		{
			return (string)m_oThis.GetType().InvokeMember("ToString", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, null);
		}
		

		public virtual object GetLifetimeService()
		{
			// The lifetime and remoting calls are forwarded by name to the handle; only
			// CreateObjRef casts its result.
			return m_oThis.GetType().InvokeMember("GetLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, null);
		}
		
		public virtual object InitializeLifetimeService()
		{
			return m_oThis.GetType().InvokeMember("InitializeLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, null);
		}
		
		public virtual System.Runtime.Remoting.ObjRef CreateObjRef(System.Type requestedType)
		{
			return (System.Runtime.Remoting.ObjRef)m_oThis.GetType().InvokeMember("CreateObjRef", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[] { requestedType });
		}
		
		public virtual bool Equals(object obj)
		{
			// An AcadLayer argument is unwrapped to its handle first, so the handle's own Equals
			// compares handle with handle; any other argument, null included, is passed as is.
			// Like ToString, this method hides the inherited Equals rather than overriding it.
			return (bool)m_oThis.GetType().InvokeMember("Equals", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[] { obj is AcadLayer ? ((AcadLayer)obj).MirilixInteropHandle : obj });
		}
		
		public virtual int GetHashCode()
		{
			// This hides rather than overrides the inherited method, so hash-based collections,
			// which call through object, use the inherited hash and not this forwarded one.
			return (int)m_oThis.GetType().InvokeMember("GetHashCode", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, null);
		}
		
		public virtual System.Type GetType()
		{
			// The m_oThis.GetType() calls used throughout this class resolve on the handle's
			// runtime type, so this hiding method does not affect them.
			return (System.Type)m_oThis.GetType().InvokeMember("GetType", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, null);
		}
	}
}
