/*
 * Wraps an application automation object behind a typed surface: each property, method and event
 * is forwarded by name through reflection's InvokeMember to one wrapped handle. Results are either
 * cast to primitive types or wrapped in new companion wrapper objects. The handle comes in through
 * the constructor, which the explicit conversion from ObjectWrapper also reaches, and can be
 * replaced later through MirilixInteropHandle. Event subscriptions go to a separate event
 * provider, built lazily on first use from the handle held at that moment. The == operator
 * compares handles by reference, while Equals, GetHashCode, ToString and GetType are themselves
 * forwarded to the wrapped object.
 */
using System;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Reflection;
namespace Mirilix.Interop.acad
{
	/// <summary>
	/// The attributes expose the class to COM with a fixed GUID, the hidden and creatable
	/// type-library flags, and _DAcadApplicationEvents as its event source interface; the event
	/// members below implement _DAcadApplicationEvents_Event to match it.
	/// </summary>
	[Guid("169B5B8E-E315-41C7-9574-66FC7E530D10")]
	[TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FCanCreate)]
	[ComSourceInterfaces(typeof(_DAcadApplicationEvents))]
	public class AcadApplicationMinorVersion2 : InteropMirilixBase, IAcadApplication, _DAcadApplicationEvents_Event
	{
		/// <summary>
		/// The wrapped automation object. The constructor and MirilixInteropHandle set it, and
		/// every member dispatches through it.
		/// </summary>
		private object m_oThis;

		/// <summary>
		/// EventProvider creates this on first use and nothing resets it, so it stays tied to the
		/// handle held at that time.
		/// </summary>
		private _DAcadApplicationEvents_EventProvider m_oEventProvider;

		public _DAcadApplicationEvents_EventProvider EventProvider
		{
			get
			{
				// Lazy creation means the first add or remove on any event builds the provider,
				// even a remove when nothing was ever subscribed.
				if (m_oEventProvider == null)
				{
					m_oEventProvider = new _DAcadApplicationEvents_EventProvider(m_oThis);
				}
				return m_oEventProvider;
			}
		}

		public virtual bool Visible
		{
			get
			{
				// Every getter follows this pattern: take the runtime type of the handle, ask it
				// for the named property, then cast the result. The unboxing cast needs the value
				// to come back boxed as exactly that type; any other type throws
				// InvalidCastException, and a null result throws NullReferenceException.
				Type type = m_oThis.GetType();
				object result = type.InvokeMember("Visible", BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)result;
			}
			set
			{
				Type type = m_oThis.GetType();
				// Setters pass the value as a one-element argument array; value types are boxed
				// into it.
				type.InvokeMember("Visible", BindingFlags.SetProperty, null, m_oThis, new object[1] { value });
			}
		}

		public virtual string Name
		{
			get
			{
				Type type = m_oThis.GetType();
				object result = type.InvokeMember("Name", BindingFlags.GetProperty, null, m_oThis, null);
				return (string)result;
			}
		}

		public virtual string Caption
		{
			get
			{
				Type type = m_oThis.GetType();
				object result = type.InvokeMember("Caption", BindingFlags.GetProperty, null, m_oThis, null);
				return (string)result;
			}
		}

		public virtual AcadApplication Application
		{
			get
			{
				Type type = m_oThis.GetType();
				object result = type.InvokeMember("Application", BindingFlags.GetProperty, null, m_oThis, null);
				// Each read builds a new AcadApplication wrapper around the returned object, so
				// two reads give two distinct wrapper instances.
				return new AcadApplication(result);
			}
		}

		public virtual AcadDocument ActiveDocument
		{
			get
			{
				Type type = m_oThis.GetType();
				object result = type.InvokeMember("ActiveDocument", BindingFlags.GetProperty, null, m_oThis, null);
				return new AcadDocument(result);
			}
			set
			{
				Type type = m_oThis.GetType();
				// The wrapper is unwrapped to its handle, so the application receives the raw
				// object and not the wrapper; a null value throws NullReferenceException here
				// before any call is made.
				type.InvokeMember("ActiveDocument", BindingFlags.SetProperty, null, m_oThis, new object[1] { value.MirilixInteropHandle });
			}
		}

		public virtual string FullName
		{
			get
			{
				Type type = m_oThis.GetType();
				object result = type.InvokeMember("FullName", BindingFlags.GetProperty, null, m_oThis, null);
				return (string)result;
			}
		}

		public virtual int Height
		{
			get
			{
				Type type = m_oThis.GetType();
				object result = type.InvokeMember("Height", BindingFlags.GetProperty, null, m_oThis, null);
				return (int)result;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("Height", BindingFlags.SetProperty, null, m_oThis, new object[1] { value });
			}
		}

		public virtual int WindowLeft
		{
			get
			{
				Type type = m_oThis.GetType();
				object result = type.InvokeMember("WindowLeft", BindingFlags.GetProperty, null, m_oThis, null);
				return (int)result;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("WindowLeft", BindingFlags.SetProperty, null, m_oThis, new object[1] { value });
			}
		}

		public virtual string Path
		{
			get
			{
				Type type = m_oThis.GetType();
				object result = type.InvokeMember("Path", BindingFlags.GetProperty, null, m_oThis, null);
				return (string)result;
			}
		}

		public virtual int LocaleId
		{
			get
			{
				Type type = m_oThis.GetType();
				object result = type.InvokeMember("LocaleId", BindingFlags.GetProperty, null, m_oThis, null);
				return (int)result;
			}
		}

		public virtual int WindowTop
		{
			get
			{
				Type type = m_oThis.GetType();
				object result = type.InvokeMember("WindowTop", BindingFlags.GetProperty, null, m_oThis, null);
				return (int)result;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("WindowTop", BindingFlags.SetProperty, null, m_oThis, new object[1] { value });
			}
		}

		public virtual string Version
		{
			get
			{
				Type type = m_oThis.GetType();
				object result = type.InvokeMember("Version", BindingFlags.GetProperty, null, m_oThis, null);
				return (string)result;
			}
		}

		public virtual int Width
		{
			get
			{
				Type type = m_oThis.GetType();
				object result = type.InvokeMember("Width", BindingFlags.GetProperty, null, m_oThis, null);
				return (int)result;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("Width", BindingFlags.SetProperty, null, m_oThis, new object[1] { value });
			}
		}

		public virtual AcadPreferences Preferences
		{
			get
			{
				Type type = m_oThis.GetType();
				object result = type.InvokeMember("Preferences", BindingFlags.GetProperty, null, m_oThis, null);
				return new AcadPreferences(result);
			}
		}

		public virtual bool StatusId
		{
			get
			{
				Type type = m_oThis.GetType();
				object result = type.InvokeMember("StatusId", BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)result;
			}
		}

		public virtual object VBE
		{
			get
			{
				Type type = m_oThis.GetType();
				object result = type.InvokeMember("VBE", BindingFlags.GetProperty, null, m_oThis, null);
				// Unlike the other object-valued properties, VBE is returned as the raw object
				// with no wrapper around it.
				return result;
			}
		}

		public virtual AcadMenuGroups MenuGroups
		{
			get
			{
				Type type = m_oThis.GetType();
				object result = type.InvokeMember("MenuGroups", BindingFlags.GetProperty, null, m_oThis, null);
				return new AcadMenuGroups(result);
			}
		}

		public virtual AcadMenuBar MenuBar
		{
			get
			{
				Type type = m_oThis.GetType();
				object result = type.InvokeMember("MenuBar", BindingFlags.GetProperty, null, m_oThis, null);
				return new AcadMenuBar(result);
			}
		}

		public virtual AcadDocuments Documents
		{
			get
			{
				Type type = m_oThis.GetType();
				object result = type.InvokeMember("Documents", BindingFlags.GetProperty, null, m_oThis, null);
				return new AcadDocuments(result);
			}
		}

		public virtual AcWindowState WindowState
		{
			get
			{
				Type type = m_oThis.GetType();
				object result = type.InvokeMember("WindowState", BindingFlags.GetProperty, null, m_oThis, null);
				// Unboxing straight to the enum succeeds when the result is boxed as the enum or
				// as a value of its underlying type.
				return (AcWindowState)result;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("WindowState", BindingFlags.SetProperty, null, m_oThis, new object[1] { value });
			}
		}

		public virtual long HWND
		{
			get
			{
				Type type = m_oThis.GetType();
				object result = type.InvokeMember("HWND", BindingFlags.GetProperty, null, m_oThis, null);
				// A boxed int cannot be unboxed directly to long, so in a 32-bit process, where
				// the code expects a boxed int, the value is first unboxed to int and then reboxed
				// as long. For example, a boxed int 65540 becomes a boxed long 65540 and then
				// unboxes cleanly. In a 64-bit process the result is unboxed to long as is.
				if (IntPtr.Size == 4)
				{
					result = (long)(int)result;
				}
				return (long)result;
			}
		}

		/// <summary>
		/// Setting this changes the object that every later call dispatches to, but an event
		/// provider that already exists is not rebuilt.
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

		public event _DAcadApplicationEvents_SysVarChangedEventHandler SysVarChanged
		{
			add
			{
				// Every event's add and remove goes through EventProvider, so all the events share
				// one provider, and the first subscription to any of them creates it.
				EventProvider.SysVarChanged += value;
			}
			remove
			{
				// Removing also goes through EventProvider, so it creates the provider if no
				// subscription has happened yet.
				EventProvider.SysVarChanged -= value;
			}
		}

		public event _DAcadApplicationEvents_NewDrawingEventHandler NewDrawing
		{
			add
			{
				EventProvider.NewDrawing += value;
			}
			remove
			{
				EventProvider.NewDrawing -= value;
			}
		}

		public event _DAcadApplicationEvents_AppActivateEventHandler AppActivate
		{
			add
			{
				EventProvider.AppActivate += value;
			}
			remove
			{
				EventProvider.AppActivate -= value;
			}
		}

		public event _DAcadApplicationEvents_AppDeactivateEventHandler AppDeactivate
		{
			add
			{
				EventProvider.AppDeactivate += value;
			}
			remove
			{
				EventProvider.AppDeactivate -= value;
			}
		}

		public event _DAcadApplicationEvents_WindowMovedOrResizedEventHandler WindowMovedOrResized
		{
			add
			{
				EventProvider.WindowMovedOrResized += value;
			}
			remove
			{
				EventProvider.WindowMovedOrResized -= value;
			}
		}

		public event _DAcadApplicationEvents_BeginModalEventHandler BeginModal
		{
			add
			{
				EventProvider.BeginModal += value;
			}
			remove
			{
				EventProvider.BeginModal -= value;
			}
		}

		public event _DAcadApplicationEvents_EndModalEventHandler EndModal
		{
			add
			{
				EventProvider.EndModal += value;
			}
			remove
			{
				EventProvider.EndModal -= value;
			}
		}

		public event _DAcadApplicationEvents_BeginQuitEventHandler BeginQuit
		{
			add
			{
				EventProvider.BeginQuit += value;
			}
			remove
			{
				EventProvider.BeginQuit -= value;
			}
		}

		public event _DAcadApplicationEvents_BeginFileDropEventHandler BeginFileDrop
		{
			add
			{
				EventProvider.BeginFileDrop += value;
			}
			remove
			{
				EventProvider.BeginFileDrop -= value;
			}
		}

		public event _DAcadApplicationEvents_ARXLoadedEventHandler ARXLoaded
		{
			add
			{
				EventProvider.ARXLoaded += value;
			}
			remove
			{
				EventProvider.ARXLoaded -= value;
			}
		}

		public event _DAcadApplicationEvents_ARXUnloadedEventHandler ARXUnloaded
		{
			add
			{
				EventProvider.ARXUnloaded += value;
			}
			remove
			{
				EventProvider.ARXUnloaded -= value;
			}
		}

		public event _DAcadApplicationEvents_BeginPlotEventHandler BeginPlot
		{
			add
			{
				EventProvider.BeginPlot += value;
			}
			remove
			{
				EventProvider.BeginPlot -= value;
			}
		}

		public event _DAcadApplicationEvents_EndPlotEventHandler EndPlot
		{
			add
			{
				EventProvider.EndPlot += value;
			}
			remove
			{
				EventProvider.EndPlot -= value;
			}
		}

		public event _DAcadApplicationEvents_BeginSaveEventHandler BeginSave
		{
			add
			{
				EventProvider.BeginSave += value;
			}
			remove
			{
				EventProvider.BeginSave -= value;
			}
		}

		public event _DAcadApplicationEvents_EndSaveEventHandler EndSave
		{
			add
			{
				EventProvider.EndSave += value;
			}
			remove
			{
				EventProvider.EndSave -= value;
			}
		}

		public event _DAcadApplicationEvents_BeginOpenEventHandler BeginOpen
		{
			add
			{
				EventProvider.BeginOpen += value;
			}
			remove
			{
				EventProvider.BeginOpen -= value;
			}
		}

		public event _DAcadApplicationEvents_EndOpenEventHandler EndOpen
		{
			add
			{
				EventProvider.EndOpen += value;
			}
			remove
			{
				EventProvider.EndOpen -= value;
			}
		}

		public event _DAcadApplicationEvents_BeginCommandEventHandler BeginCommand
		{
			add
			{
				EventProvider.BeginCommand += value;
			}
			remove
			{
				EventProvider.BeginCommand -= value;
			}
		}

		public event _DAcadApplicationEvents_EndCommandEventHandler EndCommand
		{
			add
			{
				EventProvider.EndCommand += value;
			}
			remove
			{
				EventProvider.EndCommand -= value;
			}
		}

		public event _DAcadApplicationEvents_BeginLispEventHandler BeginLisp
		{
			add
			{
				EventProvider.BeginLisp += value;
			}
			remove
			{
				EventProvider.BeginLisp -= value;
			}
		}

		public event _DAcadApplicationEvents_EndLispEventHandler EndLisp
		{
			add
			{
				EventProvider.EndLisp += value;
			}
			remove
			{
				EventProvider.EndLisp -= value;
			}
		}

		public event _DAcadApplicationEvents_LispCancelledEventHandler LispCancelled
		{
			add
			{
				EventProvider.LispCancelled += value;
			}
			remove
			{
				EventProvider.LispCancelled -= value;
			}
		}

		public event _DAcadApplicationEvents_WindowChangedEventHandler WindowChanged
		{
			add
			{
				EventProvider.WindowChanged += value;
			}
			remove
			{
				EventProvider.WindowChanged -= value;
			}
		}

		public static explicit operator AcadApplicationMinorVersion2(ObjectWrapper obj)
		{
			// Reads obj.Value and wraps it in a new instance; a null ObjectWrapper throws
			// NullReferenceException.
			return new AcadApplicationMinorVersion2(obj.Value);
		}

		public static bool operator ==(AcadApplicationMinorVersion2 a, AcadApplicationMinorVersion2 b)
		{
			// Casting to object forces a reference comparison instead of recursing into this
			// operator; it catches the same instance and also the case where both sides are null.
			if ((object)a == b)
			{
				return true;
			}
			// At this point exactly one side is null, so the pair is unequal.
			if ((object)a == null || (object)b == null)
			{
				return false;
			}
			// Both handles are typed object, so == here compares references: two wrappers are
			// equal only when they hold the very same handle object, not merely handles the
			// application would report as equal.
			return a.MirilixInteropHandle == b.MirilixInteropHandle;
		}

		public static bool operator !=(AcadApplicationMinorVersion2 a, AcadApplicationMinorVersion2 b)
		{
			// Defined as the negation of == so the two operators always agree.
			return !(a == b);
		}

		public AcadApplicationMinorVersion2(object acadObjectHandle)
			: base(acadObjectHandle)
		{
			// The same handle goes to the base constructor and to m_oThis; the
			// MirilixInteropHandle setter later changes only m_oThis.
			m_oThis = acadObjectHandle;
		}

		public virtual object ListArx()
		{
			Type type = m_oThis.GetType();
			// Methods without arguments pass an empty array rather than null.
			object[] pArgs = new object[0];
			// The result is returned as the raw object, with no wrapper and no cast.
			object result = type.InvokeMember("ListArx", BindingFlags.InvokeMethod, null, m_oThis, pArgs);
			return result;
		}

		public virtual void LoadArx(string Name)
		{
			Type type = m_oThis.GetType();
			object[] pArgs = new object[1] { Name };
			// The name is forwarded as given with no checks on it.
			type.InvokeMember("LoadArx", BindingFlags.InvokeMethod, null, m_oThis, pArgs);
		}

		public virtual object GetInterfaceObject(string ProgID)
		{
			Type type = m_oThis.GetType();
			object[] pArgs = new object[1] { ProgID };
			object result = type.InvokeMember("GetInterfaceObject", BindingFlags.InvokeMethod, null, m_oThis, pArgs);
			return result;
		}

		public virtual void UnloadArx(string Name)
		{
			Type type = m_oThis.GetType();
			object[] pArgs = new object[1] { Name };
			type.InvokeMember("UnloadArx", BindingFlags.InvokeMethod, null, m_oThis, pArgs);
		}

		public virtual void Update()
		{
			Type type = m_oThis.GetType();
			object[] pArgs = new object[0];
			type.InvokeMember("Update", BindingFlags.InvokeMethod, null, m_oThis, pArgs);
		}

		public virtual void Quit()
		{
			Type type = m_oThis.GetType();
			object[] pArgs = new object[0];
			type.InvokeMember("Quit", BindingFlags.InvokeMethod, null, m_oThis, pArgs);
		}

		public virtual void Zoom(int Type, ref object vParams)
		{
			Type type = m_oThis.GetType();
			// vParams is copied into the argument array, so the application sees its current value
			// on the way in.
			object[] pArgs = new object[2] { Type, vParams };
			// One modifier covers both arguments; setting index 1 marks only the second argument
			// as passed by reference, so the called method can write back to it.
			ParameterModifier[] pModifiers = new ParameterModifier[1]
			{
				new ParameterModifier(2)
			};
			pModifiers[0][1] = true;
			// This InvokeMember overload is used because it is the one that accepts parameter
			// modifiers; it also takes the current culture for argument conversion.
			type.InvokeMember("Zoom", BindingFlags.InvokeMethod, null, m_oThis, pArgs, pModifiers, CultureInfo.CurrentCulture, null);
			// The possibly changed value is read back from the array into the ref parameter;
			// without this line the caller would never see the update.
			vParams = pArgs[1];
		}

		public virtual void LoadDVB(string Name)
		{
			Type type = m_oThis.GetType();
			object[] pArgs = new object[1] { Name };
			type.InvokeMember("LoadDVB", BindingFlags.InvokeMethod, null, m_oThis, pArgs);
		}

		public virtual void UnloadDVB(string Name)
		{
			Type type = m_oThis.GetType();
			object[] pArgs = new object[1] { Name };
			type.InvokeMember("UnloadDVB", BindingFlags.InvokeMethod, null, m_oThis, pArgs);
		}

		public virtual void Eval(string Expression)
		{
			Type type = m_oThis.GetType();
			object[] pArgs = new object[1] { Expression };
			// The expression goes as a single string argument, and whatever InvokeMember returns
			// is ignored.
			type.InvokeMember("Eval", BindingFlags.InvokeMethod, null, m_oThis, pArgs);
		}

		public virtual void RunMacro(string MacroPath)
		{
			Type type = m_oThis.GetType();
			object[] pArgs = new object[1] { MacroPath };
			type.InvokeMember("RunMacro", BindingFlags.InvokeMethod, null, m_oThis, pArgs);
		}

		public virtual void ZoomExtents()
		{
			Type type = m_oThis.GetType();
			object[] pArgs = new object[0];
			type.InvokeMember("ZoomExtents", BindingFlags.InvokeMethod, null, m_oThis, pArgs);
		}

		public virtual void ZoomAll()
		{
			Type type = m_oThis.GetType();
			object[] pArgs = new object[0];
			type.InvokeMember("ZoomAll", BindingFlags.InvokeMethod, null, m_oThis, pArgs);
		}

		public virtual void ZoomCenter(object Center, double Magnify)
		{
			Type type = m_oThis.GetType();
			object[] pArgs = new object[2] { Center, Magnify };
			// Center is passed through as given with no conversion; Magnify is boxed as a double.
			type.InvokeMember("ZoomCenter", BindingFlags.InvokeMethod, null, m_oThis, pArgs);
		}

		public virtual void ZoomScaled(double scale, AcZoomScaleType ScaleType)
		{
			Type type = m_oThis.GetType();
			object[] pArgs = new object[2] { scale, ScaleType };
			// ScaleType is boxed as its enum value in the argument array.
			type.InvokeMember("ZoomScaled", BindingFlags.InvokeMethod, null, m_oThis, pArgs);
		}

		public virtual void ZoomWindow(object LowerLeft, object UpperRight)
		{
			Type type = m_oThis.GetType();
			object[] pArgs = new object[2] { LowerLeft, UpperRight };
			type.InvokeMember("ZoomWindow", BindingFlags.InvokeMethod, null, m_oThis, pArgs);
		}

		public virtual void ZoomPickWindow()
		{
			Type type = m_oThis.GetType();
			object[] pArgs = new object[0];
			type.InvokeMember("ZoomPickWindow", BindingFlags.InvokeMethod, null, m_oThis, pArgs);
		}

		public virtual AcadState GetAcadState()
		{
			Type type = m_oThis.GetType();
			object[] pArgs = new object[0];
			object result = type.InvokeMember("GetAcadState", BindingFlags.InvokeMethod, null, m_oThis, pArgs);
			// Each call wraps the returned state object in a new AcadState.
			return new AcadState(result);
		}

		public virtual void ZoomPrevious()
		{
			Type type = m_oThis.GetType();
			object[] pArgs = new object[0];
			type.InvokeMember("ZoomPrevious", BindingFlags.InvokeMethod, null, m_oThis, pArgs);
		}

		public virtual string ToString()
		{
			Type type = m_oThis.GetType();
			object[] pArgs = new object[0];
			// The text comes from the wrapped object's own ToString, reached by name, not from
			// this wrapper.
			object result = type.InvokeMember("ToString", BindingFlags.InvokeMethod, null, m_oThis, pArgs);
			return (string)result;
		}

		public virtual object GetLifetimeService()
		{
			Type type = m_oThis.GetType();
			object[] pArgs = new object[0];
			object result = type.InvokeMember("GetLifetimeService", BindingFlags.InvokeMethod, null, m_oThis, pArgs);
			return result;
		}

		public virtual object InitializeLifetimeService()
		{
			Type type = m_oThis.GetType();
			object[] pArgs = new object[0];
			object result = type.InvokeMember("InitializeLifetimeService", BindingFlags.InvokeMethod, null, m_oThis, pArgs);
			return result;
		}

		public virtual System.Runtime.Remoting.ObjRef CreateObjRef(Type requestedType)
		{
			Type type = m_oThis.GetType();
			object[] pArgs = new object[1] { requestedType };
			object result = type.InvokeMember("CreateObjRef", BindingFlags.InvokeMethod, null, m_oThis, pArgs);
			// A reference cast, so a null result passes through as null, and any other type throws
			// InvalidCastException.
			return (System.Runtime.Remoting.ObjRef)result;
		}

		public virtual bool Equals(object obj)
		{
			Type type = m_oThis.GetType();
			// Another wrapper passed as obj is replaced by the handle it holds before it goes to
			// the application.
			object[] pArgs = new object[1] { obj is AcadApplicationMinorVersion2 ? ((AcadApplicationMinorVersion2)obj).MirilixInteropHandle : obj };
			object result = type.InvokeMember("Equals", BindingFlags.InvokeMethod, null, m_oThis, pArgs);
			// The answer is whatever the wrapped object's Equals reports, which can differ from
			// the == operator above, since that one only compares handle references.
			return (bool)result;
		}

		public virtual int GetHashCode()
		{
			Type type = m_oThis.GetType();
			object[] pArgs = new object[0];
			object result = type.InvokeMember("GetHashCode", BindingFlags.InvokeMethod, null, m_oThis, pArgs);
			// The hash comes from the wrapped object, so wrappers around the same handle produce
			// the same hash.
			return (int)result;
		}

		public virtual Type GetType()
		{
			// m_oThis is typed object, so this call is Object.GetType on the handle and not the
			// GetType declared here; the forwarding methods in this class therefore do not recurse
			// into themselves.
			Type type = m_oThis.GetType();
			object[] pArgs = new object[0];
			// Callers of this wrapper's GetType receive the Type the wrapped object reports for
			// itself, not the wrapper's own type.
			object result = type.InvokeMember("GetType", BindingFlags.InvokeMethod, null, m_oThis, pArgs);
			return (Type)result;
		}
	}
}
