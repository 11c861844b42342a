/*
 * Wraps a late-bound PDF underlay entity handle and forwards each property read, property write
 * and method call to it by name through Type.InvokeMember on the handle's runtime type, which for
 * a COM object goes through IDispatch. Results come back as plain objects: they are unboxed or
 * cast to the declared type, wrapped in a new wrapper class, or returned unchanged. Every member
 * reads m_oThis at call time, so changing MirilixInteropHandle retargets later calls. The Modified
 * event is routed through a lazily built event provider instead of the dispatch path. The == and
 * != operators compare wrappers by the handle they hold.
 */
namespace Mirilix.Interop.acad
{
	using System;
	using System.Runtime.InteropServices;
	using System.Reflection;
	using System.Globalization;
	
	/// <summary>
	/// The Guid attribute fixes the class identifier COM clients see, and ComSourceInterfaces
	/// declares IAcadObjectEvents as the event interface this class raises to COM subscribers.
	/// </summary>
	[GuidAttribute("959E3F93-4319-4A5C-BCFE-E13F236ABE0F")]
	[ComSourceInterfacesAttribute(typeof(IAcadObjectEvents))]
	public class AcadPdfUnderlay : InteropMirilixBase, IAcadUnderlay, IAcadEntity, IAcadObject, IAcadObjectEvents_Event
	{
		/// <summary>
		/// The handle every member dispatches against; it is set by the constructor and by the
		/// MirilixInteropHandle setter, and if it is null each forwarding member throws
		/// NullReferenceException at its first GetType call.
		/// </summary>
		private object m_oThis;
		
		/// <summary>
		/// Stays null until EventProvider is first read, so a wrapper that never has Modified
		/// subscribed never builds a provider.
		/// </summary>
		private IAcadObjectEvents_EventProvider m_oEventProvider;
		
		public IAcadObjectEvents_EventProvider EventProvider
		{
			get
			{
				// The provider is built on first use from the handle held at that moment. Setting
				// MirilixInteropHandle later does not rebind it, so events keep coming from the
				// first object.
				if ((m_oEventProvider == null))
				{
					m_oEventProvider = new IAcadObjectEvents_EventProvider(m_oThis);
				}
				return m_oEventProvider;
			}
		}
		
		/// <summary>
		/// Subscribing or unsubscribing reads EventProvider, so the first add builds the provider
		/// from the current handle; remove on a never-subscribed wrapper also builds one before
		/// removing.
		/// </summary>
		public event IAcadObjectEvents_ModifiedEventHandler Modified {
			add {
				EventProvider.Modified+=value;
			}
			remove {
				EventProvider.Modified-=value;
			}
		}
		
		/// <summary>
		/// Builds a new wrapper around whatever obj.Value returns; a null obj throws
		/// NullReferenceException here, before any handle is stored.
		/// </summary>
		public static explicit operator AcadPdfUnderlay(ObjectWrapper obj)
		{
			return new AcadPdfUnderlay(obj.Value);
		}
		
		/// <summary>
		/// Equality is by held handle, not by wrapper instance, so two separate wrappers built over
		/// the same handle compare equal.
		/// </summary>
		public static bool operator ==(AcadPdfUnderlay a, AcadPdfUnderlay b)
		{
			if (object.ReferenceEquals(a, b))
			{
				return true;
			}
			// The casts to object keep these null tests from calling this operator again, which
			// would recurse without end.
			if (((object)a == null) || ((object)b == null))
			{
				return false;
			}
			// MirilixInteropHandle is typed object, so this == is a reference comparison of the
			// two handles; two different handle objects are unequal even if they stand for the
			// same entity.
			return (a.MirilixInteropHandle == b.MirilixInteropHandle);
		}
		
		/// <summary>
		/// Defined as the exact negation of ==, so both nulls give false and one null gives true.
		/// </summary>
		public static bool operator !=(AcadPdfUnderlay a, AcadPdfUnderlay b)
		{
			return !(a == b);
		}
		
		/// <summary>
		/// The same handle goes to the base class and into m_oThis; nothing here checks it for null
		/// or for its type.
		/// </summary>
		public AcadPdfUnderlay(object acadObjectHandle) : 
				base(acadObjectHandle)
		{
			m_oThis = acadObjectHandle;
		}
		
		public virtual string Handle
		{
			get
			{
				// Each member repeats this pattern: it takes the handle's runtime type and calls
				// InvokeMember with the member name as a string, so a misspelled or absent member
				// fails only when called, as an exception from InvokeMember.
				System.Type type = m_oThis.GetType();
				object result = type.InvokeMember("Handle", BindingFlags.GetProperty, null, m_oThis, null);
				// A cast to string passes a null result through as null; a non-string result
				// throws InvalidCastException.
				return ((string)(result));
			}
		}
		
		public virtual string ObjectName
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object result = type.InvokeMember("ObjectName", BindingFlags.GetProperty, null, m_oThis, null);
				return ((string)(result));
			}
		}
		
		public virtual System.Int64 ObjectID
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object result = type.InvokeMember("ObjectID", BindingFlags.GetProperty, null, m_oThis, null);
				// Unboxing needs the exact boxed type: a result boxed as Int32, say 42, would
				// throw InvalidCastException here even though 42 fits in Int64, and a null result
				// throws NullReferenceException.
				return ((System.Int64)(result));
			}
		}
		
		public virtual object Application
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object result = type.InvokeMember("Application", BindingFlags.GetProperty, null, m_oThis, null);
				// Returned unwrapped, so callers get the raw handle of the application object and
				// must wrap it themselves if they need typed access.
				return result;
			}
		}
		
		public virtual AcadDatabase Database
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object result = type.InvokeMember("Database", BindingFlags.GetProperty, null, m_oThis, null);
				// A new AcadDatabase is made on every read, so two reads give two distinct wrapper
				// objects even when the underlying database is the same.
				return new AcadDatabase(result);
			}
		}
		
		public virtual bool HasExtensionDictionary
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object result = type.InvokeMember("HasExtensionDictionary", BindingFlags.GetProperty, null, m_oThis, null);
				// Like the other value-type getters, a null or differently typed result makes this
				// unboxing throw.
				return ((bool)(result));
			}
		}
		
		public virtual System.Int64 OwnerID
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object result = type.InvokeMember("OwnerID", BindingFlags.GetProperty, null, m_oThis, null);
				return ((System.Int64)(result));
			}
		}
		
		public virtual object Document
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object result = type.InvokeMember("Document", BindingFlags.GetProperty, null, m_oThis, null);
				return result;
			}
		}
		
		public virtual AcadAcCmColor TrueColor
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object result = type.InvokeMember("TrueColor", BindingFlags.GetProperty, null, m_oThis, null);
				// Each read wraps the returned color in a new AcadAcCmColor; changes made through
				// that wrapper act on the color object returned, not on this entity, until it is
				// assigned back through the setter.
				return new AcadAcCmColor(result);
			}
			set
			{
				System.Type type = m_oThis.GetType();
				// The wrapper is unwrapped to its handle before forwarding, so a null value throws
				// NullReferenceException before the target is reached.
				type.InvokeMember("TrueColor", BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value.MirilixInteropHandle});
			}
		}
		
		public virtual string Layer
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object result = type.InvokeMember("Layer", BindingFlags.GetProperty, null, m_oThis, null);
				return ((string)(result));
			}
			set
			{
				System.Type type = m_oThis.GetType();
				// The string is passed unchanged; whether a name that is null, empty or not
				// defined is accepted is decided by the target, which signals refusal by throwing.
				type.InvokeMember("Layer", BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
			}
		}
		
		public virtual string Linetype
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object result = type.InvokeMember("Linetype", BindingFlags.GetProperty, null, m_oThis, null);
				return ((string)(result));
			}
			set
			{
				System.Type type = m_oThis.GetType();
				type.InvokeMember("Linetype", BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
			}
		}
		
		public virtual double LinetypeScale
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object result = type.InvokeMember("LinetypeScale", BindingFlags.GetProperty, null, m_oThis, null);
				// A boxed float or int result would throw on this unboxing, since only a boxed
				// double unboxes to double.
				return ((double)(result));
			}
			set
			{
				System.Type type = m_oThis.GetType();
				type.InvokeMember("LinetypeScale", BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
			}
		}
		
		public virtual bool Visible
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object result = type.InvokeMember("Visible", BindingFlags.GetProperty, null, m_oThis, null);
				return ((bool)(result));
			}
			set
			{
				System.Type type = m_oThis.GetType();
				type.InvokeMember("Visible", BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
			}
		}
		
		public virtual string PlotStyleName
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object result = type.InvokeMember("PlotStyleName", BindingFlags.GetProperty, null, m_oThis, null);
				return ((string)(result));
			}
			set
			{
				System.Type type = m_oThis.GetType();
				type.InvokeMember("PlotStyleName", BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
			}
		}
		
		public virtual ACAD_LWEIGHT Lineweight
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object result = type.InvokeMember("Lineweight", BindingFlags.GetProperty, null, m_oThis, null);
				// Unboxing to an enum works when the boxed value is that enum or its exact
				// underlying integral type; any other boxed type throws InvalidCastException.
				return ((ACAD_LWEIGHT)(result));
			}
			set
			{
				System.Type type = m_oThis.GetType();
				type.InvokeMember("Lineweight", BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
			}
		}
		
		public virtual string EntityTransparency
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object result = type.InvokeMember("EntityTransparency", BindingFlags.GetProperty, null, m_oThis, null);
				return ((string)(result));
			}
			set
			{
				System.Type type = m_oThis.GetType();
				type.InvokeMember("EntityTransparency", BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
			}
		}
		
		public virtual AcadHyperlinks Hyperlinks
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object result = type.InvokeMember("Hyperlinks", BindingFlags.GetProperty, null, m_oThis, null);
				// Wrapped fresh on each read, in the same way as Database.
				return new AcadHyperlinks(result);
			}
		}
		
		public virtual string Material
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object result = type.InvokeMember("Material", BindingFlags.GetProperty, null, m_oThis, null);
				return ((string)(result));
			}
			set
			{
				System.Type type = m_oThis.GetType();
				type.InvokeMember("Material", BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
			}
		}
		
		public virtual string EntityName
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object result = type.InvokeMember("EntityName", BindingFlags.GetProperty, null, m_oThis, null);
				return ((string)(result));
			}
		}
		
		public virtual int EntityType
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object result = type.InvokeMember("EntityType", BindingFlags.GetProperty, null, m_oThis, null);
				// Returned as a plain int with no mapping to an enum.
				return ((int)(result));
			}
		}
		
		public virtual ACAD_COLOR color
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object result = type.InvokeMember("color", BindingFlags.GetProperty, null, m_oThis, null);
				return ((ACAD_COLOR)(result));
			}
			set
			{
				System.Type type = m_oThis.GetType();
				// The enum value is boxed as the enum type itself and sent in that form.
				type.InvokeMember("color", BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
			}
		}
		
		public virtual int Contrast
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object result = type.InvokeMember("Contrast", BindingFlags.GetProperty, null, m_oThis, null);
				return ((int)(result));
			}
			set
			{
				System.Type type = m_oThis.GetType();
				// No range check is made here; any int is forwarded, and any rejection comes back
				// from the target as an exception.
				type.InvokeMember("Contrast", BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
			}
		}
		
		public virtual int Fade
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object result = type.InvokeMember("Fade", BindingFlags.GetProperty, null, m_oThis, null);
				return ((int)(result));
			}
			set
			{
				System.Type type = m_oThis.GetType();
				type.InvokeMember("Fade", BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
			}
		}
		
		public virtual object Position
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object result = type.InvokeMember("Position", BindingFlags.GetProperty, null, m_oThis, null);
				// Returned as the raw object the target supplies, with no conversion to a point
				// type.
				return result;
			}
			set
			{
				System.Type type = m_oThis.GetType();
				// The value is forwarded as given, so the caller must supply the form the target
				// accepts for a point.
				type.InvokeMember("Position", BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
			}
		}
		
		public virtual double Rotation
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object result = type.InvokeMember("Rotation", BindingFlags.GetProperty, null, m_oThis, null);
				return ((double)(result));
			}
			set
			{
				System.Type type = m_oThis.GetType();
				// Any double, including NaN or infinity, is forwarded without checks.
				type.InvokeMember("Rotation", BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
			}
		}
		
		public virtual double Width
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object result = type.InvokeMember("Width", BindingFlags.GetProperty, null, m_oThis, null);
				return ((double)(result));
			}
			set
			{
				System.Type type = m_oThis.GetType();
				type.InvokeMember("Width", BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
			}
		}
		
		public virtual double Height
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object result = type.InvokeMember("Height", BindingFlags.GetProperty, null, m_oThis, null);
				return ((double)(result));
			}
			set
			{
				System.Type type = m_oThis.GetType();
				type.InvokeMember("Height", BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
			}
		}
		
		public virtual string UnderlayName
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object result = type.InvokeMember("UnderlayName", BindingFlags.GetProperty, null, m_oThis, null);
				return ((string)(result));
			}
			set
			{
				System.Type type = m_oThis.GetType();
				type.InvokeMember("UnderlayName", BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
			}
		}
		
		public virtual string ItemName
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object result = type.InvokeMember("ItemName", BindingFlags.GetProperty, null, m_oThis, null);
				return ((string)(result));
			}
			set
			{
				System.Type type = m_oThis.GetType();
				type.InvokeMember("ItemName", BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
			}
		}
		
		public virtual bool Monochrome
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object result = type.InvokeMember("Monochrome", BindingFlags.GetProperty, null, m_oThis, null);
				return ((bool)(result));
			}
			set
			{
				System.Type type = m_oThis.GetType();
				type.InvokeMember("Monochrome", BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
			}
		}
		
		public virtual bool AdjustForBackground
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object result = type.InvokeMember("AdjustForBackground", BindingFlags.GetProperty, null, m_oThis, null);
				return ((bool)(result));
			}
			set
			{
				System.Type type = m_oThis.GetType();
				type.InvokeMember("AdjustForBackground", BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
			}
		}
		
		public virtual double ScaleFactor
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object result = type.InvokeMember("ScaleFactor", BindingFlags.GetProperty, null, m_oThis, null);
				return ((double)(result));
			}
			set
			{
				System.Type type = m_oThis.GetType();
				type.InvokeMember("ScaleFactor", BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
			}
		}
		
		public virtual string File
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object result = type.InvokeMember("File", BindingFlags.GetProperty, null, m_oThis, null);
				return ((string)(result));
			}
			set
			{
				System.Type type = m_oThis.GetType();
				// Only the path string is sent; this wrapper does nothing to check that the file
				// exists.
				type.InvokeMember("File", BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
			}
		}
		
		public virtual bool UnderlayVisibility
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object result = type.InvokeMember("UnderlayVisibility", BindingFlags.GetProperty, null, m_oThis, null);
				return ((bool)(result));
			}
			set
			{
				System.Type type = m_oThis.GetType();
				type.InvokeMember("UnderlayVisibility", BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
			}
		}
		
		public virtual bool ClippingEnabled
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object result = type.InvokeMember("ClippingEnabled", BindingFlags.GetProperty, null, m_oThis, null);
				return ((bool)(result));
			}
			set
			{
				System.Type type = m_oThis.GetType();
				type.InvokeMember("ClippingEnabled", BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
			}
		}
		
		public virtual AcUnderlayLayerOverrideType UnderlayLayerOverrideApplied
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object result = type.InvokeMember("UnderlayLayerOverrideApplied", BindingFlags.GetProperty, null, m_oThis, null);
				// Unboxed to the enum under the same exact-type rule as Lineweight.
				return ((AcUnderlayLayerOverrideType)(result));
			}
			set
			{
				System.Type type = m_oThis.GetType();
				type.InvokeMember("UnderlayLayerOverrideApplied", BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
			}
		}
		
		public virtual object MirilixInteropHandle
		{
			get
			{
				// Returns the same object the members dispatch against, which is what == compares
				// and what TrueColor's setter sends for a color wrapper.
				return this.m_oThis;
			}
			set
			{
				// Replacing the handle redirects every later property and method call; a null here
				// makes each forwarding member throw NullReferenceException.
				m_oThis = value;
			}
		}
		
		public virtual void ClipBoundary(object boundry)
		{
			System.Type type = m_oThis.GetType();
			object[] args = new object[1];
			args[0] = boundry;
			// The boundary is passed in the exact form given, with no conversion.
			type.InvokeMember("ClipBoundary", BindingFlags.InvokeMethod, null, m_oThis, args);
		}
		
		public virtual void GetXData(string AppName, out object XDataType, out object XDataValue)
		{
			// The out parameters must be assigned before return, and setting them to null first
			// also gives the args array null slots to be written back into.
			XDataType = null;
			XDataValue = null;
			System.Type type = m_oThis.GetType();
			object[] args = new object[3];
			args[0] = AppName;
			args[1] = XDataType;
			args[2] = XDataValue;
			// Marking slots 1 and 2 as by-reference makes the COM call pass them by reference, so
			// the target can write results back into the args array; slot 0, the application name,
			// stays by value.
			System.Reflection.ParameterModifier paramModifier = new System.Reflection.ParameterModifier(3);
			paramModifier[1] = true;
			paramModifier[2] = true;
			System.Reflection.ParameterModifier[] paramModifiers = new System.Reflection.ParameterModifier[1];
			paramModifiers[0] = paramModifier;
			// This overload is the one that accepts parameter modifiers; the binder is null, so
			// the default binder is used, with the current culture.
			type.InvokeMember("GetXData", BindingFlags.InvokeMethod, null, m_oThis, args, paramModifiers, System.Globalization.CultureInfo.CurrentCulture, null);
			// The outputs are read from the args array after the call, because that is where
			// by-reference results land; if the target writes nothing they stay null.
			XDataType = args[1];
			XDataValue = args[2];
		}
		
		public virtual void SetXData(object XDataType, object XDataValue)
		{
			System.Type type = m_oThis.GetType();
			object[] args = new object[2];
			args[0] = XDataType;
			args[1] = XDataValue;
			// Both values are forwarded unchanged, so matching their lengths and element types is
			// left to the caller and to the target.
			type.InvokeMember("SetXData", BindingFlags.InvokeMethod, null, m_oThis, args);
		}
		
		public virtual void Delete()
		{
			System.Type type = m_oThis.GetType();
			object[] args = new object[0];
			// The wrapper keeps its handle after this call, so later member calls still go to the
			// same handle.
			type.InvokeMember("Delete", BindingFlags.InvokeMethod, null, m_oThis, args);
		}
		
		public virtual AcadDictionary GetExtensionDictionary()
		{
			System.Type type = m_oThis.GetType();
			object[] args = new object[0];
			object result = type.InvokeMember("GetExtensionDictionary", BindingFlags.InvokeMethod, null, m_oThis, args);
			// The returned object is wrapped in a new AcadDictionary on each call.
			return new AcadDictionary(result);
		}
		
		public virtual void Erase()
		{
			System.Type type = m_oThis.GetType();
			object[] args = new object[0];
			// As with Delete, m_oThis is left unchanged after the call.
			type.InvokeMember("Erase", BindingFlags.InvokeMethod, null, m_oThis, args);
		}
		
		public virtual object ArrayPolar(int NumberOfObjects, double AngleToFill, object CenterPoint)
		{
			System.Type type = m_oThis.GetType();
			object[] args = new object[3];
			// The int and double arguments are boxed into the object array in the order the target
			// member expects.
			args[0] = NumberOfObjects;
			args[1] = AngleToFill;
			args[2] = CenterPoint;
			// The result is returned raw and not wrapped, so callers handle whatever collection
			// form the target returns.
			object result = type.InvokeMember("ArrayPolar", BindingFlags.InvokeMethod, null, m_oThis, args);
			return result;
		}
		
		public virtual object ArrayRectangular(int NumberOfRows, int NumberOfColumns, int NumberOfLevels, double DistBetweenRows, double DistBetweenCols, double DistBetweenLevels)
		{
			System.Type type = m_oThis.GetType();
			object[] args = new object[6];
			args[0] = NumberOfRows;
			args[1] = NumberOfColumns;
			args[2] = NumberOfLevels;
			args[3] = DistBetweenRows;
			args[4] = DistBetweenCols;
			args[5] = DistBetweenLevels;
			// Six arguments are sent in fixed order: rows, columns, levels, then the three
			// spacings in that same order.
			object result = type.InvokeMember("ArrayRectangular", BindingFlags.InvokeMethod, null, m_oThis, args);
			return result;
		}
		
		public virtual void Highlight(bool HighlightFlag)
		{
			System.Type type = m_oThis.GetType();
			object[] args = new object[1];
			args[0] = HighlightFlag;
			// The bool is boxed and forwarded; true and false are both sent through the same call.
			type.InvokeMember("Highlight", BindingFlags.InvokeMethod, null, m_oThis, args);
		}
		
		public virtual object Copy()
		{
			System.Type type = m_oThis.GetType();
			object[] args = new object[0];
			// The copy comes back as a raw handle, not an AcadPdfUnderlay; wrap it with the
			// constructor to use it through this class.
			object result = type.InvokeMember("Copy", BindingFlags.InvokeMethod, null, m_oThis, args);
			return result;
		}
		
		public virtual void Move(object FromPoint, object ToPoint)
		{
			System.Type type = m_oThis.GetType();
			object[] args = new object[2];
			args[0] = FromPoint;
			args[1] = ToPoint;
			// Both points are sent by value in the order from, to.
			type.InvokeMember("Move", BindingFlags.InvokeMethod, null, m_oThis, args);
		}
		
		public virtual void Rotate(object BasePoint, double RotationAngle)
		{
			System.Type type = m_oThis.GetType();
			object[] args = new object[2];
			args[0] = BasePoint;
			args[1] = RotationAngle;
			type.InvokeMember("Rotate", BindingFlags.InvokeMethod, null, m_oThis, args);
		}
		
		public virtual void Rotate3D(object Point1, object Point2, double RotationAngle)
		{
			System.Type type = m_oThis.GetType();
			object[] args = new object[3];
			args[0] = Point1;
			args[1] = Point2;
			args[2] = RotationAngle;
			// The two points and the angle are sent in that order, unchanged.
			type.InvokeMember("Rotate3D", BindingFlags.InvokeMethod, null, m_oThis, args);
		}
		
		public virtual object Mirror(object Point1, object Point2)
		{
			System.Type type = m_oThis.GetType();
			object[] args = new object[2];
			args[0] = Point1;
			args[1] = Point2;
			// Like Copy, any new object comes back as a raw handle.
			object result = type.InvokeMember("Mirror", BindingFlags.InvokeMethod, null, m_oThis, args);
			return result;
		}
		
		public virtual object Mirror3D(object Point1, object Point2, object point3)
		{
			System.Type type = m_oThis.GetType();
			object[] args = new object[3];
			args[0] = Point1;
			args[1] = Point2;
			args[2] = point3;
			object result = type.InvokeMember("Mirror3D", BindingFlags.InvokeMethod, null, m_oThis, args);
			return result;
		}
		
		public virtual void ScaleEntity(object BasePoint, double ScaleFactor)
		{
			System.Type type = m_oThis.GetType();
			object[] args = new object[2];
			args[0] = BasePoint;
			args[1] = ScaleFactor;
			// The parameter named ScaleFactor hides the property of the same name inside this
			// method, so this line sends the argument, not the entity's current ScaleFactor.
			type.InvokeMember("ScaleEntity", BindingFlags.InvokeMethod, null, m_oThis, args);
		}
		
		public virtual void TransformBy(object TransformationMatrix)
		{
			System.Type type = m_oThis.GetType();
			object[] args = new object[1];
			args[0] = TransformationMatrix;
			// The matrix is sent in whatever form the caller gives.
			type.InvokeMember("TransformBy", BindingFlags.InvokeMethod, null, m_oThis, args);
		}
		
		public virtual void Update()
		{
			System.Type type = m_oThis.GetType();
			object[] args = new object[0];
			// Takes no arguments; an empty array is sent rather than null.
			type.InvokeMember("Update", BindingFlags.InvokeMethod, null, m_oThis, args);
		}
		
		public virtual void GetBoundingBox(out object MinPoint, out object MaxPoint)
		{
			// Same by-reference scheme as GetXData, here on both arguments.
			MinPoint = null;
			MaxPoint = null;
			System.Type type = m_oThis.GetType();
			object[] args = new object[2];
			args[0] = MinPoint;
			args[1] = MaxPoint;
			// Modifier indexes match positions in args, so here they are 0 and 1, while in
			// GetXData they are 1 and 2 because slot 0 there is an input.
			System.Reflection.ParameterModifier paramModifier = new System.Reflection.ParameterModifier(2);
			paramModifier[0] = true;
			paramModifier[1] = true;
			System.Reflection.ParameterModifier[] paramModifiers = new System.Reflection.ParameterModifier[1];
			paramModifiers[0] = paramModifier;
			type.InvokeMember("GetBoundingBox", BindingFlags.InvokeMethod, null, m_oThis, args, paramModifiers, System.Globalization.CultureInfo.CurrentCulture, null);
			// Results are copied out of the args array after the call.
			MinPoint = args[0];
			MaxPoint = args[1];
		}
		
		/// <summary>
		/// The other entity is passed as given. To intersect with another wrapper, its
		/// MirilixInteropHandle is needed, not the wrapper itself.
		/// </summary>
		public virtual object IntersectWith(object IntersectObject, AcExtendOption option)
		{
			System.Type type = m_oThis.GetType();
			object[] args = new object[2];
			args[0] = IntersectObject;
			// The enum option is boxed as its own type and sent second.
			args[1] = option;
			object result = type.InvokeMember("IntersectWith", BindingFlags.InvokeMethod, null, m_oThis, args);
			return result;
		}
		
		/// <summary>
		/// Declared virtual without override, so it hides Object.ToString; a call through a
		/// reference typed as a base class or as object does not reach this method.
		/// </summary>
		public virtual string ToString()
		{
			System.Type type = m_oThis.GetType();
			object[] args = new object[0];
			object result = type.InvokeMember("ToString", BindingFlags.InvokeMethod, null, m_oThis, args);
			return ((string)(result));
		}
		
		public virtual object GetLifetimeService()
		{
			System.Type type = m_oThis.GetType();
			object[] args = new object[0];
			// Forwards by name to the handle and returns the result unchanged.
			object result = type.InvokeMember("GetLifetimeService", BindingFlags.InvokeMethod, null, m_oThis, args);
			return result;
		}
		
		public virtual object InitializeLifetimeService()
		{
			System.Type type = m_oThis.GetType();
			object[] args = new object[0];
			object result = type.InvokeMember("InitializeLifetimeService", BindingFlags.InvokeMethod, null, m_oThis, args);
			return result;
		}
		
		public virtual System.Runtime.Remoting.ObjRef CreateObjRef(System.Type requestedType)
		{
			System.Type type = m_oThis.GetType();
			object[] args = new object[1];
			args[0] = requestedType;
			object result = type.InvokeMember("CreateObjRef", BindingFlags.InvokeMethod, null, m_oThis, args);
			// A null result casts to null; any object that is not an ObjRef throws
			// InvalidCastException.
			return ((System.Runtime.Remoting.ObjRef)(result));
		}
		
		/// <summary>
		/// This hides Object.Equals rather than overriding it, and another wrapper is replaced by
		/// its handle before obj is forwarded. It is separate from operator ==, which compares
		/// handles.
		/// </summary>
		public virtual bool Equals(object obj)
		{
			System.Type type = m_oThis.GetType();
			object[] args = new object[1];
			args[0] = obj is AcadPdfUnderlay ? ((AcadPdfUnderlay)obj).MirilixInteropHandle : obj;
			object result = type.InvokeMember("Equals", BindingFlags.InvokeMethod, null, m_oThis, args);
			// The bool result is unboxed, so a null or non-bool reply throws.
			return ((bool)(result));
		}
		
		public virtual int GetHashCode()
		{
			System.Type type = m_oThis.GetType();
			object[] args = new object[0];
			// Wrappers equal under == hold the same handle, so they forward to the same object and
			// get the same hash.
			object result = type.InvokeMember("GetHashCode", BindingFlags.InvokeMethod, null, m_oThis, args);
			return ((int)(result));
		}
		
		/// <summary>
		/// This hides Object.GetType, so on a variable typed AcadPdfUnderlay it returns whatever
		/// type the handle reports, not typeof(AcadPdfUnderlay).
		/// </summary>
		public virtual System.Type GetType()
		{
			// m_oThis is typed object, so this call is Object.GetType on the handle and not this
			// method, which keeps it from recursing.
			System.Type type = m_oThis.GetType();
			object[] args = new object[0];
			object result = type.InvokeMember("GetType", BindingFlags.InvokeMethod, null, m_oThis, args);
			return ((System.Type)(result));
		}
	}
}
