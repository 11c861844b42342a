/*
 * Wraps a UCS object that is held only as a plain object and forwards its members by name through
 * Type.InvokeMember. The same handle in m_oThis serves every call and can be replaced through
 * MirilixInteropHandle. Origin, XVector, YVector and GetUCSMatrix hand back whatever object the
 * target returns, without conversion, and their setters pass the caller's object straight through.
 * XData calls use ParameterModifier so that by-reference outputs are copied back from the argument
 * array. Subscribing to Modified lazily creates an event provider from the current handle.
 */
using Mirilix.Interop;
using System;
using System.Reflection;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Versioning;
using System.Security;
using System.Security.Permissions;
using Microsoft.Win32;

namespace Mirilix.Interop.acad {
	[System.Runtime.InteropServices.Guid("A49DCF2A-E89D-4E57-8424-E3A8ECDD9333")]
	[System.Runtime.InteropServices.ComSourceInterfaces(typeof(IAcadObjectEvents))]
	public class AcadUCS : InteropMirilixBase, IAcadUCS, IAcadObject, IAcadObjectEvents_Event {
		/// <summary>
		/// Read on every call and never checked for null. A wrapper built from null throws
		/// NullReferenceException from any forwarded member.
		/// </summary>
		private object m_oThis;
		private IAcadObjectEvents_EventProvider m_oEventProvider;

		/// <summary>
		/// Created on the first read and then kept. A later change to MirilixInteropHandle does not
		/// reach it, so events keep coming from the earlier object.
		/// </summary>
		public IAcadObjectEvents_EventProvider  EventProvider {
			get 
			{
				if (m_oEventProvider == null) 
				{
					m_oEventProvider = new IAcadObjectEvents_EventProvider(m_oThis);
				}
				return m_oEventProvider;
			}
		}
	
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
		public static explicit operator AcadUCS(ObjectWrapper obj){
			// Wraps obj.Value in a fresh instance, so repeated casts of one wrapper create
			// separate objects that the == operator still treats as equal.
			return new AcadUCS(obj.Value);
		}
		public static bool operator == (AcadUCS a, AcadUCS b){
			if(object.ReferenceEquals(a, b))return true;
			if((object)a == null || (object)b == null)return false;
			// Both handles are typed object, so this compares references. Two wrappers around one
			// handle are equal even though Equals on the target is never called.
			return a.MirilixInteropHandle == b.MirilixInteropHandle;
		}
		public static bool operator !=(AcadUCS a, AcadUCS b){
			return !(a == b);
		}
		/// <summary>
		/// Hands the same handle to the base constructor. Later changes through
		/// MirilixInteropHandle update only m_oThis.
		/// </summary>
		public AcadUCS(object acadObjectHandle)
			: base(acadObjectHandle) {
			m_oThis = acadObjectHandle;
		}
		public virtual string Handle{
			get{
				Type o = m_oThis.GetType();
				object ret = o.InvokeMember("Handle", BindingFlags.GetProperty, null, m_oThis, null);
				return (string)ret;
			}
		}
		public virtual string ObjectName{
			get{
				Type o = m_oThis.GetType();
				object ret = o.InvokeMember("ObjectName", BindingFlags.GetProperty, null, m_oThis, null);
				return (string)ret;
			}
		}
		public virtual Int64 ObjectID{
			get{
				Type o = m_oThis.GetType();
				object ret = o.InvokeMember("ObjectID", BindingFlags.GetProperty, null, m_oThis, null);
				// The value is unboxed straight to Int64, which succeeds only when the target
				// returns a boxed long.
				return (Int64)ret;
			}
		}
		public virtual object Application{
			get{
				Type o = m_oThis.GetType();
				object ret = o.InvokeMember("Application", BindingFlags.GetProperty, null, m_oThis, null);
				return ret;
			}
		}
		public virtual AcadDatabase Database{
			get{
				Type o = m_oThis.GetType();
				object ret = o.InvokeMember("Database", BindingFlags.GetProperty, null, m_oThis, null);
				return new AcadDatabase(ret);
			}
		}
		public virtual bool HasExtensionDictionary{
			get{
				Type o = m_oThis.GetType();
				object ret = o.InvokeMember("HasExtensionDictionary", BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)ret;
			}
		}
		public virtual Int64 OwnerID{
			get{
				Type o = m_oThis.GetType();
				object ret = o.InvokeMember("OwnerID", BindingFlags.GetProperty, null, m_oThis, null);
				return (Int64)ret;
			}
		}
		public virtual object Document{
			get{
				Type o = m_oThis.GetType();
				object ret = o.InvokeMember("Document", BindingFlags.GetProperty, null, m_oThis, null);
				return ret;
			}
		}
		public virtual string Name{
			get{
				Type o = m_oThis.GetType();
				object ret = o.InvokeMember("Name", BindingFlags.GetProperty, null, m_oThis, null);
				return (string)ret;
			}
			set{
				Type o = m_oThis.GetType();
				object ret = o.InvokeMember("Name", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		public virtual object Origin{
			get{
				Type o = m_oThis.GetType();
				// Returned exactly as the target supplies it, with no copy or conversion, so its
				// shape is whatever the target returns.
				object ret = o.InvokeMember("Origin", BindingFlags.GetProperty, null, m_oThis, null);
				return ret;
			}
			set{
				Type o = m_oThis.GetType();
				// The value is boxed into a one-element argument array for SetProperty, and
				// whatever the setter returns is discarded.
				object ret = o.InvokeMember("Origin", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		public virtual object XVector{
			get{
				Type o = m_oThis.GetType();
				object ret = o.InvokeMember("XVector", BindingFlags.GetProperty, null, m_oThis, null);
				return ret;
			}
			set{
				Type o = m_oThis.GetType();
				object ret = o.InvokeMember("XVector", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		public virtual object YVector{
			get{
				Type o = m_oThis.GetType();
				object ret = o.InvokeMember("YVector", BindingFlags.GetProperty, null, m_oThis, null);
				return ret;
			}
			set{
				Type o = m_oThis.GetType();
				object ret = o.InvokeMember("YVector", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		public virtual object MirilixInteropHandle{
			get{return m_oThis;}
			set{m_oThis = value;}
		}
		public virtual void GetXData(string AppName, out object XDataType, out object XDataValue){
			XDataType = null;
			XDataValue = null;
			Type o = m_oThis.GetType();
			object[] parameters = new object[] {AppName, XDataType, XDataValue};
			// Marks only the two output positions as by-reference. After the call, the results are
			// taken from parameters[1] and parameters[2], not from the null placeholders.
			ParameterModifier m = new ParameterModifier(3);
			m[1] = true;
			m[2] = true;
			ParameterModifier[] mods = new ParameterModifier[]{m};
			o.InvokeMember("GetXData", BindingFlags.InvokeMethod, null, m_oThis, parameters, mods, CultureInfo.CurrentCulture, null);
			XDataType = parameters[1];
			XDataValue = parameters[2];
		}	
		public virtual void SetXData(object XDataType, object XDataValue){
			Type o = m_oThis.GetType();
			object[] parameters = new object[] {XDataType, XDataValue};
			o.InvokeMember("SetXData", BindingFlags.InvokeMethod, null, m_oThis, parameters);
		}	
		public virtual void Delete(){
			Type o = m_oThis.GetType();
			object[] parameters = new object[] {};
			o.InvokeMember("Delete", BindingFlags.InvokeMethod, null, m_oThis, parameters);
		}	
		public virtual AcadDictionary GetExtensionDictionary(){
			Type o = m_oThis.GetType();
			object[] parameters = new object[] {};
			object ret = o.InvokeMember("GetExtensionDictionary", BindingFlags.InvokeMethod, null, m_oThis, parameters);
			// A new AcadDictionary wrapper is built around each result, so repeated calls return
			// distinct wrapper instances.
			return new AcadDictionary(ret);
		}
		public virtual void Erase(){
			Type o = m_oThis.GetType();
			object[] parameters = new object[] {};
			o.InvokeMember("Erase", BindingFlags.InvokeMethod, null, m_oThis, parameters);
		}	
		public virtual object GetUCSMatrix(){
			Type o = m_oThis.GetType();
			object[] parameters = new object[] {};
			// The result is not converted or wrapped and comes back as the raw object from the
			// target.
			object ret = o.InvokeMember("GetUCSMatrix", BindingFlags.InvokeMethod, null, m_oThis, parameters);
			return ret;
		}
		/// <summary>
		/// Because this uses virtual rather than override, it hides object.ToString. Only calls
		/// made through an AcadUCS-typed reference reach this forwarding version.
		/// </summary>
		public virtual string ToString(){
			Type o = m_oThis.GetType();
			object[] parameters = new object[] {};
			object ret = o.InvokeMember("ToString", BindingFlags.InvokeMethod, null, m_oThis, parameters);
			return (string)ret;
		}
		public virtual object GetLifetimeService(){
			Type o = m_oThis.GetType();
			object[] parameters = new object[] {};
			object ret = o.InvokeMember("GetLifetimeService", BindingFlags.InvokeMethod, null, m_oThis, parameters);
			return ret;
		}
		public virtual object InitializeLifetimeService(){
			Type o = m_oThis.GetType();
			object[] parameters = new object[] {};
			object ret = o.InvokeMember("InitializeLifetimeService", BindingFlags.InvokeMethod, null, m_oThis, parameters);
			return ret;
		}
		public virtual System.Runtime.Remoting.ObjRef CreateObjRef(System.Type requestedType){
			Type o = m_oThis.GetType();
			object[] parameters = new object[] {requestedType};
			object ret = o.InvokeMember("CreateObjRef", BindingFlags.InvokeMethod, null, m_oThis, parameters);
			return (System.Runtime.Remoting.ObjRef)ret;
		}
		public virtual bool Equals(object obj){
			Type o = m_oThis.GetType();
			// Unwraps another AcadUCS to its handle before forwarding, so the target's Equals sees
			// the underlying object rather than the wrapper.
			object[] parameters = new object[] {obj is AcadUCS ? ((AcadUCS)obj).MirilixInteropHandle : obj};
			object ret = o.InvokeMember("Equals", BindingFlags.InvokeMethod, null, m_oThis, parameters);
			return (bool)ret;
		}
		public virtual Int32 GetHashCode(){
			Type o = m_oThis.GetType();
			object[] parameters = new object[] {};
			object ret = o.InvokeMember("GetHashCode", BindingFlags.InvokeMethod, null, m_oThis, parameters);
			return (Int32)ret;
		}
		public virtual Type GetType(){
			// This first call is the runtime GetType of the handle, because m_oThis is typed
			// object. The reflected call then asks the target for its own answer.
			Type o = m_oThis.GetType();
			object[] parameters = new object[] {};
			object ret = o.InvokeMember("GetType", BindingFlags.InvokeMethod, null, m_oThis, parameters);
			return (Type)ret;
		}
	}
}
