/*
 * Wraps a text style object that is held only as a plain object. It forwards each property read,
 * property write and method call to that object by name through Type.InvokeMember, so no
 * compile-time reference to the object's type is needed. The handle is kept in m_oThis and read
 * again on every call, so replacing it through MirilixInteropHandle redirects later calls. Results
 * come back as object and are unboxed or cast to the declared type, or wrapped in a new
 * AcadDatabase or AcadDictionary. Modified subscriptions go through an event provider that is
 * built lazily from the handle, and the equality operators compare handles by reference.
 */
using Mirilix.Interop;
using Mirilix.Interop.acad;
using Mirilix.Interop.acad;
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
	[System.Runtime.InteropServices.Guid("1830928F-7ADD-44DC-A2B0-59FD2919BAA9")]
	[System.Runtime.InteropServices.ComSourceInterfaces(typeof(IAcadObjectEvents))]
	public class AcadTextStyle : InteropMirilixBase, IAcadTextStyle, IAcadObject, IAcadObjectEvents_Event {
		/// <summary>
		/// Target of every forwarded call. Each member first calls GetType on it, so a null handle
		/// makes any such member throw NullReferenceException.
		/// </summary>
		private object m_oThis;
		private IAcadObjectEvents_EventProvider m_oEventProvider;

		/// <summary>
		/// Built on first read from the handle held at that moment. Replacing MirilixInteropHandle
		/// later does not rebuild it, so events stay tied to the earlier object.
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
			// Both accessors go through the EventProvider property, so the first add, or even a
			// remove, creates the provider from the handle held at that moment.
			add
			{
				EventProvider.Modified += value;
			}
			remove
			{
				EventProvider.Modified -= value;
			}
		}
		public static explicit operator AcadTextStyle(ObjectWrapper obj){
			// Builds a new wrapper around obj.Value each time, so two casts of one wrapper give
			// distinct instances that still compare equal under ==.
			return new AcadTextStyle(obj.Value);
		}
		public static bool operator == (AcadTextStyle a, AcadTextStyle b){
			if(object.ReferenceEquals(a, b))return true;
			if((object)a == null || (object)b == null)return false;
			// MirilixInteropHandle is typed object, so this is reference identity, not a call to
			// Equals. Two wrappers built from one handle are equal, two nulls give true through
			// ReferenceEquals, and exactly one null gives false.
			return a.MirilixInteropHandle == b.MirilixInteropHandle;
		}
		public static bool operator !=(AcadTextStyle a, AcadTextStyle b){
			return !(a == b);
		}
		/// <summary>
		/// The same handle is also handed to the base constructor. Later changes through
		/// MirilixInteropHandle update only m_oThis here.
		/// </summary>
		public AcadTextStyle(object acadObjectHandle)
			: base(acadObjectHandle) {
			m_oThis = acadObjectHandle;
		}
		public virtual string Handle{
			get{
				// The type is looked up again on every read and not cached, so a handle swapped
				// through MirilixInteropHandle takes effect at once.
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
				// Unboxing needs a boxed Int64 exactly. A boxed Int32 from the target would throw
				// InvalidCastException here.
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
				// Each read wraps the returned object in a new AcadDatabase, so two reads give two
				// wrapper instances.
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
		public virtual string BigFontFile{
			get{
				Type o = m_oThis.GetType();
				object ret = o.InvokeMember("BigFontFile", BindingFlags.GetProperty, null, m_oThis, null);
				return (string)ret;
			}
			set{
				Type o = m_oThis.GetType();
				// The new value travels as the single element of the argument array, and the
				// call's return value is ignored.
				object ret = o.InvokeMember("BigFontFile", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		public virtual string fontFile{
			get{
				Type o = m_oThis.GetType();
				object ret = o.InvokeMember("fontFile", BindingFlags.GetProperty, null, m_oThis, null);
				return (string)ret;
			}
			set{
				Type o = m_oThis.GetType();
				object ret = o.InvokeMember("fontFile", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		public virtual double Height{
			get{
				Type o = m_oThis.GetType();
				object ret = o.InvokeMember("Height", BindingFlags.GetProperty, null, m_oThis, null);
				return (double)ret;
			}
			set{
				Type o = m_oThis.GetType();
				object ret = o.InvokeMember("Height", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		public virtual double LastHeight{
			get{
				Type o = m_oThis.GetType();
				object ret = o.InvokeMember("LastHeight", BindingFlags.GetProperty, null, m_oThis, null);
				return (double)ret;
			}
			set{
				Type o = m_oThis.GetType();
				object ret = o.InvokeMember("LastHeight", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		public virtual string Name{
			get{
				Type o = m_oThis.GetType();
				object ret = o.InvokeMember("Name", BindingFlags.GetProperty, null, m_oThis, null);
				return (string)ret;
			}
		}
		public virtual double ObliqueAngle{
			get{
				Type o = m_oThis.GetType();
				object ret = o.InvokeMember("ObliqueAngle", BindingFlags.GetProperty, null, m_oThis, null);
				return (double)ret;
			}
			set{
				Type o = m_oThis.GetType();
				object ret = o.InvokeMember("ObliqueAngle", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		public virtual Int32 TextGenerationFlag{
			get{
				Type o = m_oThis.GetType();
				object ret = o.InvokeMember("TextGenerationFlag", BindingFlags.GetProperty, null, m_oThis, null);
				return (Int32)ret;
			}
			set{
				Type o = m_oThis.GetType();
				object ret = o.InvokeMember("TextGenerationFlag", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		public virtual double Width{
			get{
				Type o = m_oThis.GetType();
				object ret = o.InvokeMember("Width", BindingFlags.GetProperty, null, m_oThis, null);
				return (double)ret;
			}
			set{
				Type o = m_oThis.GetType();
				object ret = o.InvokeMember("Width", BindingFlags.SetProperty, null, m_oThis, new object[] {value});
			}
		}
		/// <summary>
		/// Setting this changes only the target used by later forwarded calls. The base class and
		/// an event provider that already exists keep the object they were given.
		/// </summary>
		public virtual object MirilixInteropHandle{
			get{return m_oThis;}
			set{m_oThis = value;}
		}
		public virtual void GetXData(string AppName, out object XDataType, out object XDataValue){
			// The out parameters must be assigned before they can be placed in the argument array.
			// These nulls are only placeholders for the call to overwrite.
			XDataType = null;
			XDataValue = null;
			Type o = m_oThis.GetType();
			object[] parameters = new object[] {AppName, XDataType, XDataValue};
			// Flags positions 1 and 2 as by-reference, so the late-bound call can write its
			// outputs back into the parameters array. Position 0, the application name, stays
			// by-value.
			ParameterModifier m = new ParameterModifier(3);
			m[1] = true;
			m[2] = true;
			ParameterModifier[] mods = new ParameterModifier[]{m};
			o.InvokeMember("GetXData", BindingFlags.InvokeMethod, null, m_oThis, parameters, mods, CultureInfo.CurrentCulture, null);
			// The outputs are read from the array after the call, not from the locals, because
			// InvokeMember writes by-reference results into the array slots.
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
			return new AcadDictionary(ret);
		}
		public virtual void Erase(){
			Type o = m_oThis.GetType();
			object[] parameters = new object[] {};
			o.InvokeMember("Erase", BindingFlags.InvokeMethod, null, m_oThis, parameters);
		}	
		public virtual void GetFont(out string TypeFace, out bool Bold, out bool Italic, out Int32 Charset, out Int32 PitchAndFamily){
			// The placeholder values only satisfy the out rule and fill the array. All five slots
			// are marked by-reference below and are replaced by the call.
			TypeFace = string.Empty;
			Bold = false;
			Italic = false;
			Charset = 0;
			PitchAndFamily = 0;
			Type o = m_oThis.GetType();
			object[] parameters = new object[] {TypeFace, Bold, Italic, Charset, PitchAndFamily};
			ParameterModifier m = new ParameterModifier(5);
			m[0] = true;
			m[1] = true;
			m[2] = true;
			m[3] = true;
			m[4] = true;
			ParameterModifier[] mods = new ParameterModifier[]{m};
			o.InvokeMember("GetFont", BindingFlags.InvokeMethod, null, m_oThis, parameters, mods, CultureInfo.CurrentCulture, null);
			// Each slot is unboxed to its exact declared type. If the target returns, for example,
			// a boxed Int16 for Charset, the cast throws InvalidCastException.
			TypeFace = (string)parameters[0];
			Bold = (bool)parameters[1];
			Italic = (bool)parameters[2];
			Charset = (Int32)parameters[3];
			PitchAndFamily = (Int32)parameters[4];
		}	
		public virtual void SetFont(string TypeFace, bool Bold, bool Italic, Int32 Charset, Int32 PitchAndFamily){
			Type o = m_oThis.GetType();
			object[] parameters = new object[] {TypeFace, Bold, Italic, Charset, PitchAndFamily};
			o.InvokeMember("SetFont", BindingFlags.InvokeMethod, null, m_oThis, parameters);
		}	
		/// <summary>
		/// Declared virtual without override, so it hides object.ToString. A call through an
		/// object-typed reference runs the inherited method, not this forwarding one.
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
			// When obj is another wrapper, its handle is passed instead, so the target compares
			// against the underlying object. Any other argument is passed unchanged.
			object[] parameters = new object[] {obj is AcadTextStyle ? ((AcadTextStyle)obj).MirilixInteropHandle : obj};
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
			// The handle is typed object, so this first GetType is the runtime's own method. The
			// reflected call then asks the target for its type by name.
			Type o = m_oThis.GetType();
			object[] parameters = new object[] {};
			object ret = o.InvokeMember("GetType", BindingFlags.InvokeMethod, null, m_oThis, parameters);
			return (Type)ret;
		}
	}
}
