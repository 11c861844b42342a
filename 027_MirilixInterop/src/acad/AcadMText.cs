/*
 * Wraps an untyped object handle behind the IAcadMText, IAcadEntity and IAcadObject members,
 * forwarding each property read, property write and method call by name through Type.InvokeMember
 * on the handle's runtime type. The handle in m_oThis is the one piece of state every member
 * reads. The constructor or the explicit ObjectWrapper conversion sets it, and
 * MirilixInteropHandle can replace it, after which every later call goes to the new object.
 * Results come back cast to the declared type, wrapped in another Acad wrapper class, or as a raw
 * object. Methods with out parameters use a ParameterModifier so that values written by the callee
 * can be read back from the argument array.
 */
namespace Mirilix.Interop.acad
{
	using System;
	using System.Runtime.InteropServices;
	/// <summary>
	/// The Guid gives the class a fixed COM identity, and ComSourceInterfaces names
	/// IAcadObjectEvents as the event interface it exposes to COM clients.
	/// </summary>
	[Guid("0A9A05BA-C08E-4FF6-88F3-6D5582499B83"), ComSourceInterfaces(typeof(IAcadObjectEvents))]
	public class AcadMText : InteropMirilixBase, IAcadMText, IAcadEntity, IAcadObject, IAcadObjectEvents_Event
	{
		/// <summary>
		/// The wrapped object that all forwarding targets. Nothing checks it for null, so with a
		/// null handle every forwarding member throws NullReferenceException at m_oThis.GetType()
		/// before any call is attempted.
		/// </summary>
		private object m_oThis;
		/// <summary>
		/// Stays null until EventProvider is first read, so an instance that never has event
		/// handlers attached never creates a provider.
		/// </summary>
		private IAcadObjectEvents_EventProvider m_oEventProvider;
		/// <summary>
		/// Both accessors of Modified go through this property, so one provider instance holds
		/// every subscription made through this wrapper. It is public, so callers can also attach
		/// handlers to the provider directly.
		/// </summary>
		public IAcadObjectEvents_EventProvider EventProvider
		{
			get
			{
				// The provider is created lazily on the first subscribe or unsubscribe. It is
				// bound to whatever m_oThis holds at that moment, so replacing
				// MirilixInteropHandle afterwards does not move existing event hookups.
				if ((m_oEventProvider == null))
				{
					m_oEventProvider = new IAcadObjectEvents_EventProvider(this.m_oThis);
				}
				return m_oEventProvider;
			}
		}
		/// <summary>
		/// The delegate list lives in the provider, not in this class. Removing a handler that was
		/// never added still forces the provider to be created.
		/// </summary>
		public event IAcadObjectEvents_ModifiedEventHandler Modified
		{
			add
			{
				this.EventProvider.Modified += value;
			}
			remove
			{
				this.EventProvider.Modified -= value;
			}
		}
		/// <summary>
		/// Wraps obj.Value in a fresh AcadMText. No check is made here that Value supports the
		/// members this class forwards, and a null obj throws NullReferenceException on the Value
		/// access.
		/// </summary>
		public static explicit operator AcadMText(ObjectWrapper obj)
		{
			return new AcadMText(obj.Value);
		}
		/// <summary>
		/// Returns true when both sides are the same instance or both are null, because
		/// ReferenceEquals(null, null) is true. With one side null it returns false at the inner
		/// fallthrough. For example, a == null with a non-null a reaches the inner if, fails its
		/// test, and returns false.
		/// </summary>
		public static bool operator==(AcadMText a, AcadMText b)
		{
			if ((object.ReferenceEquals(a, b) == false))
			{
				// The casts to System.Object make these != tests plain reference checks, so they
				// do not call this overloaded operator recursively.
				if (((System.Object)a != null) && ((System.Object)b != null))
				{
					// MirilixInteropHandle is typed object, so this == compares references to the
					// wrapped objects. Two wrappers around the same underlying object are equal.
					// Neither the Handle string nor any other property is consulted.
					return (a.MirilixInteropHandle == b.MirilixInteropHandle);
				}
				// Reached only when exactly one of the two references is null.
				return false;
			}
			return true;
		}
		public static bool operator!=(AcadMText a, AcadMText b)
		{
			// Parsed as (a == b) == false, so the result is always the negation of the == operator
			// above, including the null cases.
			return (a == b == false);
		}
		/// <summary>
		/// The same handle goes to InteropMirilixBase and into m_oThis. Every member here reads
		/// only m_oThis, so the MirilixInteropHandle setter, which writes only m_oThis, is what
		/// changes the forwarding target.
		/// </summary>
		public AcadMText(object acadObjectHandle) : 
				base(acadObjectHandle)
		{
			m_oThis = acadObjectHandle;
		}
		/// <summary>
		/// Every property getter here follows the same steps: take the handle's runtime type, call
		/// InvokeMember with GetProperty and no arguments, then cast or wrap the result.
		/// InvokeMember throws if the named member cannot be bound on the handle.
		/// </summary>
		public virtual string Handle
		{
			get
			{
				System.Type oType = m_oThis.GetType();
				// The null argument list means the property is read with no index arguments.
				object oReturn = oType.InvokeMember("Handle", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				return ((string)(oReturn));
			}
		}
		public virtual string ObjectName
		{
			get
			{
				System.Type oType = m_oThis.GetType();
				object oReturn = oType.InvokeMember("ObjectName", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				return ((string)(oReturn));
			}
		}
		/// <summary>
		/// The (long) cast is an unboxing, so it succeeds only when the boxed result is exactly a
		/// long. A boxed int, for example, throws InvalidCastException here rather than widening.
		/// </summary>
		public virtual long ObjectID
		{
			get
			{
				System.Type oType = m_oThis.GetType();
				object oReturn = oType.InvokeMember("ObjectID", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				return ((long)(oReturn));
			}
		}
		/// <summary>
		/// Returned as a raw object, unlike Database below, which is wrapped; callers must wrap or
		/// cast it themselves.
		/// </summary>
		public virtual object Application
		{
			get
			{
				System.Type oType = m_oThis.GetType();
				object oReturn = oType.InvokeMember("Application", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				return oReturn;
			}
		}
		public virtual AcadDatabase Database
		{
			get
			{
				System.Type oType = m_oThis.GetType();
				object oReturn = oType.InvokeMember("Database", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				// Each read creates a new AcadDatabase wrapper around the returned object, so two
				// reads give two distinct wrapper instances even when the underlying object is the
				// same.
				return new AcadDatabase(oReturn);
			}
		}
		public virtual bool HasExtensionDictionary
		{
			get
			{
				System.Type oType = m_oThis.GetType();
				object oReturn = oType.InvokeMember("HasExtensionDictionary", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				// Unboxing to bool, so the callee must return a boxed bool; any other boxed type
				// throws InvalidCastException.
				return ((bool)(oReturn));
			}
		}
		public virtual long OwnerID
		{
			get
			{
				System.Type oType = m_oThis.GetType();
				object oReturn = oType.InvokeMember("OwnerID", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				return ((long)(oReturn));
			}
		}
		public virtual object Document
		{
			get
			{
				System.Type oType = m_oThis.GetType();
				object oReturn = oType.InvokeMember("Document", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				return oReturn;
			}
		}
		public virtual AcadAcCmColor TrueColor
		{
			get
			{
				System.Type oType = m_oThis.GetType();
				object oReturn = oType.InvokeMember("TrueColor", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				// Each read creates a fresh AcadAcCmColor wrapper around whatever object the
				// callee returns.
				return new AcadAcCmColor(oReturn);
			}
			set
			{
				System.Type oType = m_oThis.GetType();
				object _oBackingProperty;
				// The setter passes the color wrapper's handle, not the wrapper itself, to the
				// callee. A null value throws NullReferenceException at this line before
				// SetProperty is attempted.
				_oBackingProperty = value.MirilixInteropHandle;
				oType.InvokeMember("TrueColor", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {
							_oBackingProperty});
			}
		}
		public virtual string Layer
		{
			get
			{
				System.Type oType = m_oThis.GetType();
				object oReturn = oType.InvokeMember("Layer", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				return ((string)(oReturn));
			}
			set
			{
				// Every setter here wraps its single value in a one-element argument array for
				// SetProperty. Value types are boxed at the assignment, and reference values,
				// including null, are passed unchanged.
				System.Type oType = m_oThis.GetType();
				object _oBackingProperty;
				_oBackingProperty = value;
				oType.InvokeMember("Layer", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {
							_oBackingProperty});
			}
		}
		public virtual string Linetype
		{
			get
			{
				System.Type oType = m_oThis.GetType();
				object oReturn = oType.InvokeMember("Linetype", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				return ((string)(oReturn));
			}
			set
			{
				System.Type oType = m_oThis.GetType();
				object _oBackingProperty;
				_oBackingProperty = value;
				oType.InvokeMember("Linetype", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {
							_oBackingProperty});
			}
		}
		public virtual double LinetypeScale
		{
			get
			{
				System.Type oType = m_oThis.GetType();
				object oReturn = oType.InvokeMember("LinetypeScale", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				return ((double)(oReturn));
			}
			set
			{
				System.Type oType = m_oThis.GetType();
				object _oBackingProperty;
				// The double is boxed as a double, so the callee receives exactly the value given,
				// with no range check on this side.
				_oBackingProperty = value;
				oType.InvokeMember("LinetypeScale", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {
							_oBackingProperty});
			}
		}
		public virtual bool Visible
		{
			get
			{
				System.Type oType = m_oThis.GetType();
				object oReturn = oType.InvokeMember("Visible", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				return ((bool)(oReturn));
			}
			set
			{
				System.Type oType = m_oThis.GetType();
				object _oBackingProperty;
				_oBackingProperty = value;
				oType.InvokeMember("Visible", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {
							_oBackingProperty});
			}
		}
		public virtual string PlotStyleName
		{
			get
			{
				System.Type oType = m_oThis.GetType();
				object oReturn = oType.InvokeMember("PlotStyleName", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				return ((string)(oReturn));
			}
			set
			{
				System.Type oType = m_oThis.GetType();
				object _oBackingProperty;
				_oBackingProperty = value;
				oType.InvokeMember("PlotStyleName", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {
							_oBackingProperty});
			}
		}
		public virtual ACAD_LWEIGHT Lineweight
		{
			get
			{
				System.Type oType = m_oThis.GetType();
				object oReturn = oType.InvokeMember("Lineweight", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				// Unboxing to an enum succeeds when the boxed value is the enum itself or its
				// underlying integer type. No check is made that the number is one of the defined
				// ACAD_LWEIGHT members.
				return ((ACAD_LWEIGHT)(oReturn));
			}
			set
			{
				System.Type oType = m_oThis.GetType();
				object _oBackingProperty;
				// The boxed value keeps its ACAD_LWEIGHT type rather than being converted to an
				// integer first.
				_oBackingProperty = value;
				oType.InvokeMember("Lineweight", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {
							_oBackingProperty});
			}
		}
		public virtual string EntityTransparency
		{
			get
			{
				System.Type oType = m_oThis.GetType();
				object oReturn = oType.InvokeMember("EntityTransparency", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				return ((string)(oReturn));
			}
			set
			{
				System.Type oType = m_oThis.GetType();
				object _oBackingProperty;
				_oBackingProperty = value;
				oType.InvokeMember("EntityTransparency", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {
							_oBackingProperty});
			}
		}
		public virtual AcadHyperlinks Hyperlinks
		{
			get
			{
				System.Type oType = m_oThis.GetType();
				object oReturn = oType.InvokeMember("Hyperlinks", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				// As with Database, each read returns a new AcadHyperlinks wrapper.
				return new AcadHyperlinks(oReturn);
			}
		}
		public virtual string Material
		{
			get
			{
				System.Type oType = m_oThis.GetType();
				object oReturn = oType.InvokeMember("Material", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				return ((string)(oReturn));
			}
			set
			{
				System.Type oType = m_oThis.GetType();
				object _oBackingProperty;
				_oBackingProperty = value;
				oType.InvokeMember("Material", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {
							_oBackingProperty});
			}
		}
		public virtual string EntityName
		{
			get
			{
				System.Type oType = m_oThis.GetType();
				object oReturn = oType.InvokeMember("EntityName", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				return ((string)(oReturn));
			}
		}
		public virtual int EntityType
		{
			get
			{
				System.Type oType = m_oThis.GetType();
				object oReturn = oType.InvokeMember("EntityType", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				// Unboxing to int, so the callee must return a boxed int.
				return ((int)(oReturn));
			}
		}
		public virtual ACAD_COLOR color
		{
			get
			{
				System.Type oType = m_oThis.GetType();
				// The member name passed is the lower-case "color", matching this property's own
				// name.
				object oReturn = oType.InvokeMember("color", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				return ((ACAD_COLOR)(oReturn));
			}
			set
			{
				System.Type oType = m_oThis.GetType();
				object _oBackingProperty;
				_oBackingProperty = value;
				oType.InvokeMember("color", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {
							_oBackingProperty});
			}
		}
		public virtual string TextString
		{
			get
			{
				// The text is returned exactly as the callee gives it, with no parsing or trimming
				// on this side.
				System.Type oType = m_oThis.GetType();
				object oReturn = oType.InvokeMember("TextString", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				return ((string)(oReturn));
			}
			set
			{
				System.Type oType = m_oThis.GetType();
				object _oBackingProperty;
				_oBackingProperty = value;
				oType.InvokeMember("TextString", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {
							_oBackingProperty});
			}
		}
		public virtual string StyleName
		{
			get
			{
				System.Type oType = m_oThis.GetType();
				object oReturn = oType.InvokeMember("StyleName", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				return ((string)(oReturn));
			}
			set
			{
				System.Type oType = m_oThis.GetType();
				object _oBackingProperty;
				_oBackingProperty = value;
				oType.InvokeMember("StyleName", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {
							_oBackingProperty});
			}
		}
		public virtual AcAttachmentPoint AttachmentPoint
		{
			get
			{
				System.Type oType = m_oThis.GetType();
				object oReturn = oType.InvokeMember("AttachmentPoint", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				return ((AcAttachmentPoint)(oReturn));
			}
			set
			{
				System.Type oType = m_oThis.GetType();
				object _oBackingProperty;
				_oBackingProperty = value;
				oType.InvokeMember("AttachmentPoint", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {
							_oBackingProperty});
			}
		}
		public virtual AcDrawingDirection DrawingDirection
		{
			get
			{
				System.Type oType = m_oThis.GetType();
				object oReturn = oType.InvokeMember("DrawingDirection", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				return ((AcDrawingDirection)(oReturn));
			}
			set
			{
				System.Type oType = m_oThis.GetType();
				object _oBackingProperty;
				_oBackingProperty = value;
				oType.InvokeMember("DrawingDirection", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {
							_oBackingProperty});
			}
		}
		public virtual double Width
		{
			get
			{
				System.Type oType = m_oThis.GetType();
				object oReturn = oType.InvokeMember("Width", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				return ((double)(oReturn));
			}
			set
			{
				System.Type oType = m_oThis.GetType();
				object _oBackingProperty;
				_oBackingProperty = value;
				oType.InvokeMember("Width", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {
							_oBackingProperty});
			}
		}
		public virtual double Height
		{
			get
			{
				System.Type oType = m_oThis.GetType();
				object oReturn = oType.InvokeMember("Height", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				return ((double)(oReturn));
			}
			set
			{
				System.Type oType = m_oThis.GetType();
				object _oBackingProperty;
				_oBackingProperty = value;
				oType.InvokeMember("Height", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {
							_oBackingProperty});
			}
		}
		public virtual double Rotation
		{
			get
			{
				System.Type oType = m_oThis.GetType();
				object oReturn = oType.InvokeMember("Rotation", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				return ((double)(oReturn));
			}
			set
			{
				System.Type oType = m_oThis.GetType();
				object _oBackingProperty;
				_oBackingProperty = value;
				oType.InvokeMember("Rotation", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {
							_oBackingProperty});
			}
		}
		/// <summary>
		/// The point is passed through untyped in both directions, so whatever array or variant
		/// shape the callee uses is neither checked nor converted here. Normal below works the same
		/// way.
		/// </summary>
		public virtual object InsertionPoint
		{
			get
			{
				System.Type oType = m_oThis.GetType();
				object oReturn = oType.InvokeMember("InsertionPoint", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				return oReturn;
			}
			set
			{
				System.Type oType = m_oThis.GetType();
				object _oBackingProperty;
				_oBackingProperty = value;
				oType.InvokeMember("InsertionPoint", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {
							_oBackingProperty});
			}
		}
		public virtual object Normal
		{
			get
			{
				System.Type oType = m_oThis.GetType();
				object oReturn = oType.InvokeMember("Normal", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				return oReturn;
			}
			set
			{
				System.Type oType = m_oThis.GetType();
				object _oBackingProperty;
				_oBackingProperty = value;
				oType.InvokeMember("Normal", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {
							_oBackingProperty});
			}
		}
		public virtual double LineSpacingFactor
		{
			get
			{
				System.Type oType = m_oThis.GetType();
				object oReturn = oType.InvokeMember("LineSpacingFactor", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				return ((double)(oReturn));
			}
			set
			{
				System.Type oType = m_oThis.GetType();
				object _oBackingProperty;
				_oBackingProperty = value;
				oType.InvokeMember("LineSpacingFactor", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {
							_oBackingProperty});
			}
		}
		/// <summary>
		/// The enum is cast on read and boxed as the enum on write, as Lineweight does.
		/// </summary>
		public virtual AcLineSpacingStyle LineSpacingStyle
		{
			get
			{
				System.Type oType = m_oThis.GetType();
				object oReturn = oType.InvokeMember("LineSpacingStyle", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				return ((AcLineSpacingStyle)(oReturn));
			}
			set
			{
				System.Type oType = m_oThis.GetType();
				object _oBackingProperty;
				_oBackingProperty = value;
				oType.InvokeMember("LineSpacingStyle", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {
							_oBackingProperty});
			}
		}
		public virtual double LineSpacingDistance
		{
			get
			{
				System.Type oType = m_oThis.GetType();
				object oReturn = oType.InvokeMember("LineSpacingDistance", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				return ((double)(oReturn));
			}
			set
			{
				System.Type oType = m_oThis.GetType();
				object _oBackingProperty;
				_oBackingProperty = value;
				oType.InvokeMember("LineSpacingDistance", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {
							_oBackingProperty});
			}
		}
		public virtual bool BackgroundFill
		{
			get
			{
				System.Type oType = m_oThis.GetType();
				object oReturn = oType.InvokeMember("BackgroundFill", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				return ((bool)(oReturn));
			}
			set
			{
				System.Type oType = m_oThis.GetType();
				object _oBackingProperty;
				_oBackingProperty = value;
				oType.InvokeMember("BackgroundFill", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {
							_oBackingProperty});
			}
		}
		/// <summary>
		/// The raw handle. The == operator compares this value, and every forwarding member reads
		/// the field behind it. Assigning null leaves the wrapper in place, but every later
		/// forwarded call throws.
		/// </summary>
		public virtual object MirilixInteropHandle
		{
			get
			{
				return this.m_oThis;
			}
			set
			{
				this.m_oThis = value;
			}
		}
		/// <summary>
		/// Methods with no parameters pass an empty argument array together with InvokeMethod, and
		/// the result is cast like the property getters.
		/// </summary>
		public virtual string FieldCode()
		{
			System.Type oType = m_oThis.GetType();
			object[] aoParameters = new object[0];
			object oReturn = oType.InvokeMember("FieldCode", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, aoParameters);
			return ((string)(oReturn));
		}
		/// <summary>
		/// AppName goes in by value at index 0. The two out values occupy indexes 1 and 2 of the
		/// argument array and are copied back from that array after the call.
		/// </summary>
		public virtual void GetXData(string AppName, out object XDataType, out object XDataValue)
		{
			// The out parameters must be assigned before they can be read into the argument array
			// below, so both start as null.
			XDataType = null;
			XDataValue = null;
			System.Type oType = m_oThis.GetType();
			object[] aoParameters = new object[] {
					AppName,
					XDataType,
					XDataValue};
			System.Reflection.ParameterModifier[] aoParameterModifiers = new System.Reflection.ParameterModifier[] {
					new System.Reflection.ParameterModifier(3)};
			// Marks indexes 1 and 2, XDataType and XDataValue, as by-reference for the binder.
			// Index 0, AppName, stays by-value. The modifier length of 3 matches the argument
			// count.
			aoParameterModifiers[0][(int)(1)] = true;
			aoParameterModifiers[0][(int)(2)] = true;
			oType.InvokeMember("GetXData", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, aoParameters, aoParameterModifiers, System.Globalization.CultureInfo.CurrentCulture, null);
			// The results are read from the array slots and not from the locals, because
			// InvokeMember writes by-reference results back into the argument array.
			XDataType = aoParameters[1];
			XDataValue = aoParameters[2];
		}
		/// <summary>
		/// Both arguments are forwarded exactly as given, with no conversion or length check.
		/// </summary>
		public virtual void SetXData(object XDataType, object XDataValue)
		{
			System.Type oType = m_oThis.GetType();
			object[] aoParameters = new object[] {
					XDataType,
					XDataValue};
			oType.InvokeMember("SetXData", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, aoParameters);
		}
		/// <summary>
		/// The wrapper keeps its handle after Delete or Erase. Any further call is still forwarded
		/// to that object, and its outcome depends on the wrapped object.
		/// </summary>
		public virtual void Delete()
		{
			System.Type oType = m_oThis.GetType();
			object[] aoParameters = new object[0];
			oType.InvokeMember("Delete", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, aoParameters);
		}
		public virtual AcadDictionary GetExtensionDictionary()
		{
			System.Type oType = m_oThis.GetType();
			object[] aoParameters = new object[0];
			object oReturn = oType.InvokeMember("GetExtensionDictionary", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, aoParameters);
			// Wraps the returned object in a new AcadDictionary each call.
			return new AcadDictionary(oReturn);
		}
		public virtual void Erase()
		{
			System.Type oType = m_oThis.GetType();
			object[] aoParameters = new object[0];
			oType.InvokeMember("Erase", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, aoParameters);
		}
		/// <summary>
		/// Arguments are boxed in the order listed, and binding is by position, so this order must
		/// match the callee's parameter order. The result comes back as a raw object.
		/// </summary>
		public virtual object ArrayPolar(int NumberOfObjects, double AngleToFill, object CenterPoint)
		{
			System.Type oType = m_oThis.GetType();
			object[] aoParameters = new object[] {
					NumberOfObjects,
					AngleToFill,
					CenterPoint};
			object oReturn = oType.InvokeMember("ArrayPolar", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, aoParameters);
			return oReturn;
		}
		/// <summary>
		/// Six positional arguments: three int counts for rows, columns and levels, then three
		/// double distances in the same order.
		/// </summary>
		public virtual object ArrayRectangular(int NumberOfRows, int NumberOfColumns, int NumberOfLevels, double DistBetweenRows, double DistBetweenCols, double DistBetweenLevels)
		{
			System.Type oType = m_oThis.GetType();
			object[] aoParameters = new object[] {
					NumberOfRows,
					NumberOfColumns,
					NumberOfLevels,
					DistBetweenRows,
					DistBetweenCols,
					DistBetweenLevels};
			object oReturn = oType.InvokeMember("ArrayRectangular", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, aoParameters);
			return oReturn;
		}
		public virtual void Highlight(bool HighlightFlag)
		{
			System.Type oType = m_oThis.GetType();
			object[] aoParameters = new object[] {
					HighlightFlag};
			oType.InvokeMember("Highlight", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, aoParameters);
		}
		/// <summary>
		/// The copy comes back as a raw object, not an AcadMText. Passing it to the AcadMText
		/// constructor gives typed access to it.
		/// </summary>
		public virtual object Copy()
		{
			System.Type oType = m_oThis.GetType();
			object[] aoParameters = new object[0];
			object oReturn = oType.InvokeMember("Copy", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, aoParameters);
			return oReturn;
		}
		/// <summary>
		/// Both points are forwarded as given, and nothing is returned.
		/// </summary>
		public virtual void Move(object FromPoint, object ToPoint)
		{
			System.Type oType = m_oThis.GetType();
			object[] aoParameters = new object[] {
					FromPoint,
					ToPoint};
			oType.InvokeMember("Move", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, aoParameters);
		}
		/// <summary>
		/// The angle is boxed as a double and passed straight through; any unit interpretation
		/// happens in the callee.
		/// </summary>
		public virtual void Rotate(object BasePoint, double RotationAngle)
		{
			System.Type oType = m_oThis.GetType();
			object[] aoParameters = new object[] {
					BasePoint,
					RotationAngle};
			oType.InvokeMember("Rotate", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, aoParameters);
		}
		public virtual void Rotate3D(object Point1, object Point2, double RotationAngle)
		{
			System.Type oType = m_oThis.GetType();
			object[] aoParameters = new object[] {
					Point1,
					Point2,
					RotationAngle};
			oType.InvokeMember("Rotate3D", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, aoParameters);
		}
		/// <summary>
		/// Returns the callee's result as a raw object, unwrapped. Mirror3D below does the same
		/// with three points.
		/// </summary>
		public virtual object Mirror(object Point1, object Point2)
		{
			System.Type oType = m_oThis.GetType();
			object[] aoParameters = new object[] {
					Point1,
					Point2};
			object oReturn = oType.InvokeMember("Mirror", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, aoParameters);
			return oReturn;
		}
		public virtual object Mirror3D(object Point1, object Point2, object point3)
		{
			System.Type oType = m_oThis.GetType();
			object[] aoParameters = new object[] {
					Point1,
					Point2,
					point3};
			object oReturn = oType.InvokeMember("Mirror3D", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, aoParameters);
			return oReturn;
		}
		/// <summary>
		/// BasePoint is passed untyped and ScaleFactor boxed as a double, with no check for zero or
		/// a negative value on this side.
		/// </summary>
		public virtual void ScaleEntity(object BasePoint, double ScaleFactor)
		{
			System.Type oType = m_oThis.GetType();
			object[] aoParameters = new object[] {
					BasePoint,
					ScaleFactor};
			oType.InvokeMember("ScaleEntity", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, aoParameters);
		}
		/// <summary>
		/// The matrix is passed untyped, so its shape is not checked here.
		/// </summary>
		public virtual void TransformBy(object TransformationMatrix)
		{
			System.Type oType = m_oThis.GetType();
			object[] aoParameters = new object[] {
					TransformationMatrix};
			oType.InvokeMember("TransformBy", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, aoParameters);
		}
		public virtual void Update()
		{
			System.Type oType = m_oThis.GetType();
			object[] aoParameters = new object[0];
			oType.InvokeMember("Update", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, aoParameters);
		}
		/// <summary>
		/// Works like GetXData, but both arguments are outputs, so the modifier has length 2 and
		/// marks indexes 0 and 1.
		/// </summary>
		public virtual void GetBoundingBox(out object MinPoint, out object MaxPoint)
		{
			MinPoint = null;
			MaxPoint = null;
			System.Type oType = m_oThis.GetType();
			object[] aoParameters = new object[] {
					MinPoint,
					MaxPoint};
			System.Reflection.ParameterModifier[] aoParameterModifiers = new System.Reflection.ParameterModifier[] {
					new System.Reflection.ParameterModifier(2)};
			aoParameterModifiers[0][(int)(0)] = true;
			aoParameterModifiers[0][(int)(1)] = true;
			oType.InvokeMember("GetBoundingBox", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, aoParameters, aoParameterModifiers, System.Globalization.CultureInfo.CurrentCulture, null);
			// Copied back from the argument array, where the by-reference results are written.
			MinPoint = aoParameters[0];
			MaxPoint = aoParameters[1];
		}
		/// <summary>
		/// The option argument is boxed as the AcExtendOption enum, and the result returns as a raw
		/// object.
		/// </summary>
		public virtual object IntersectWith(object IntersectObject, AcExtendOption option)
		{
			System.Type oType = m_oThis.GetType();
			object[] aoParameters = new object[] {
					IntersectObject,
					option};
			// IntersectObject is forwarded as given. When the other entity is wrapped, pass its
			// MirilixInteropHandle, as the TrueColor setter does, and not the wrapper itself.
			object oReturn = oType.InvokeMember("IntersectWith", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, aoParameters);
			return oReturn;
		}
		/// <summary>
		/// Forwards to the wrapped object's ToString. Only calls made through an AcadMText-typed
		/// reference reach this method; code that holds the wrapper as object, such as string
		/// formatting, gets the inherited ToString instead.
		/// </summary>
		public virtual string ToString()
		{
			System.Type oType = m_oThis.GetType();
			object[] aoParameters = new object[0];
			object oReturn = oType.InvokeMember("ToString", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, aoParameters);
			return ((string)(oReturn));
		}
		/// <summary>
		/// Forwarded by name to the wrapped object and returned raw. InitializeLifetimeService
		/// below works the same way.
		/// </summary>
		public virtual object GetLifetimeService()
		{
			System.Type oType = m_oThis.GetType();
			object[] aoParameters = new object[0];
			object oReturn = oType.InvokeMember("GetLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, aoParameters);
			return oReturn;
		}
		public virtual object InitializeLifetimeService()
		{
			System.Type oType = m_oThis.GetType();
			object[] aoParameters = new object[0];
			object oReturn = oType.InvokeMember("InitializeLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, aoParameters);
			return oReturn;
		}
		public virtual System.Runtime.Remoting.ObjRef CreateObjRef(System.Type requestedType)
		{
			System.Type oType = m_oThis.GetType();
			object[] aoParameters = new object[] {
					requestedType};
			object oReturn = oType.InvokeMember("CreateObjRef", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, aoParameters);
			// The result is cast to ObjRef, so any other non-null return type throws
			// InvalidCastException.
			return ((System.Runtime.Remoting.ObjRef)(oReturn));
		}
		/// <summary>
		/// Like ToString, this hides Object.Equals and forwards obj, another wrapper replaced by
		/// its handle. The == operator above does not use it.
		/// </summary>
		public virtual bool Equals(object obj)
		{
			System.Type oType = m_oThis.GetType();
			object[] aoParameters = new object[] {
					obj is AcadMText ? ((AcadMText)obj).MirilixInteropHandle : obj};
			object oReturn = oType.InvokeMember("Equals", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, aoParameters);
			return ((bool)(oReturn));
		}
		/// <summary>
		/// Like Equals above, this is reached only through an AcadMText-typed reference. Hash-based
		/// collections call the inherited GetHashCode, so they do not see this forwarded value.
		/// </summary>
		public virtual int GetHashCode()
		{
			System.Type oType = m_oThis.GetType();
			object[] aoParameters = new object[0];
			object oReturn = oType.InvokeMember("GetHashCode", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, aoParameters);
			return ((int)(oReturn));
		}
		public virtual System.Type GetType()
		{
			// This GetType call is made on m_oThis, typed object, so it binds to Object.GetType
			// and does not recurse into this method.
			System.Type oType = m_oThis.GetType();
			object[] aoParameters = new object[0];
			object oReturn = oType.InvokeMember("GetType", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, aoParameters);
			// Returns whatever the wrapped object's GetType member yields through InvokeMember,
			// cast to System.Type.
			return ((System.Type)(oReturn));
		}
	}
}
