/*
 * Wraps a late-bound application object and its state object so callers get typed properties,
 * methods and events without compile-time interop types. Each wrapper keeps the raw handle in
 * m_oThis and forwards every member by name through Type.InvokeMember: arguments are boxed into an
 * object array, and results are unboxed, cast or re-wrapped. Members that return another program
 * object build a fresh wrapper around the returned handle on every call, so wrappers pass raw
 * handles to each other rather than sharing instances. AcadApplication events go through an event
 * provider that is built lazily and bound to the handle held when it is created. The == operators
 * compare wrapped handles by reference, while Equals, GetHashCode, ToString and GetType are
 * forwarded to the wrapped object.
 */
#pragma warning disable 1591

namespace Mirilix.Interop.acad
{
    using System;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.ComponentModel;

    
    /// <summary>
    /// Exposes the application's event interface as a COM event source and marks the type in
    /// type-library terms as a creatable application object. The shown constructor only stores a
    /// handle obtained elsewhere. Every member begins with m_oThis.GetType(), so a null handle
    /// throws NullReferenceException at the first call.
    /// </summary>
    [ComSourceInterfaces(typeof(Mirilix.Interop.acad._DAcadApplicationEvents))]
    [Guid("8b4929f8-076f-4aec-afee-8928747b7ae3")]
    [TypeLibType(TypeLibTypeFlags.FAppObject | TypeLibTypeFlags.FCanCreate | TypeLibTypeFlags.FPreDeclId)]
    public class AcadApplication : InteropMirilixBase, IAcadApplication, _DAcadApplicationEvents_Event
    {
        /// <summary>
        /// Every property, method and event on this wrapper late-binds to this object. Only the
        /// MirilixInteropHandle setter replaces it, and the base class receives the same handle at
        /// construction.
        /// </summary>
        private object m_oThis;
        /// <summary>
        /// Stays null until EventProvider is first read. That happens on the first add or remove of
        /// any event below, including a remove when nothing was ever subscribed.
        /// </summary>
        private _DAcadApplicationEvents_EventProvider m_oEventProvider = null;

        /// <summary>
        /// The provider binds to the handle held at the moment it is first built. Replacing
        /// MirilixInteropHandle later does not move existing or future subscriptions to the new
        /// object.
        /// </summary>
        public _DAcadApplicationEvents_EventProvider EventProvider
        {
            get
            {
                // The provider is created once and then reused, so every event accessor in this
                // class shares one provider instance for the lifetime of this wrapper.
                if (m_oEventProvider == null)
                {
                    m_oEventProvider =
                        new _DAcadApplicationEvents_EventProvider(this.m_oThis);
                }
                return m_oEventProvider;
            }
        }
/// <summary>
/// SysVarChanged event provider
/// </summary>
public event _DAcadApplicationEvents_SysVarChangedEventHandler SysVarChanged        {
            // Each add and remove in this block passes the handler to the same-named event on the
            // shared provider; this wrapper keeps no handler list of its own. Providers are per
            // wrapper: a second AcadApplication around the same handle has its own provider, so a
            // handler added through one wrapper cannot be removed through the other.
            add
            {
                EventProvider.SysVarChanged += value;
            }
            remove
            {
                // Removing a handler that was never added is passed to the provider as well;
                // whatever the provider does with it decides the outcome, because nothing is
                // checked here.
                EventProvider.SysVarChanged -= value;
            }
        }
/// <summary>
/// NewDrawing event provider
/// </summary>
public event _DAcadApplicationEvents_NewDrawingEventHandler NewDrawing        {
            add
            {
                EventProvider.NewDrawing += value;
            }
            remove
            {
                EventProvider.NewDrawing -= value;
            }
        }
/// <summary>
/// AppActivate event provider
/// </summary>
public event _DAcadApplicationEvents_AppActivateEventHandler AppActivate        {
            add
            {
                EventProvider.AppActivate += value;
            }
            remove
            {
                EventProvider.AppActivate -= value;
            }
        }
/// <summary>
/// AppDeactivate event provider
/// </summary>
public event _DAcadApplicationEvents_AppDeactivateEventHandler AppDeactivate        {
            add
            {
                EventProvider.AppDeactivate += value;
            }
            remove
            {
                EventProvider.AppDeactivate -= value;
            }
        }
/// <summary>
/// WindowMovedOrResized event provider
/// </summary>
public event _DAcadApplicationEvents_WindowMovedOrResizedEventHandler WindowMovedOrResized        {
            add
            {
                EventProvider.WindowMovedOrResized += value;
            }
            remove
            {
                EventProvider.WindowMovedOrResized -= value;
            }
        }
/// <summary>
/// BeginModal event provider
/// </summary>
public event _DAcadApplicationEvents_BeginModalEventHandler BeginModal        {
            add
            {
                EventProvider.BeginModal += value;
            }
            remove
            {
                EventProvider.BeginModal -= value;
            }
        }
/// <summary>
/// EndModal event provider
/// </summary>
public event _DAcadApplicationEvents_EndModalEventHandler EndModal        {
            add
            {
                EventProvider.EndModal += value;
            }
            remove
            {
                EventProvider.EndModal -= value;
            }
        }
/// <summary>
/// BeginQuit event provider
/// </summary>
public event _DAcadApplicationEvents_BeginQuitEventHandler BeginQuit        {
            add
            {
                EventProvider.BeginQuit += value;
            }
            remove
            {
                EventProvider.BeginQuit -= value;
            }
        }
/// <summary>
/// BeginFileDrop event provider
/// </summary>
public event _DAcadApplicationEvents_BeginFileDropEventHandler BeginFileDrop        {
            add
            {
                EventProvider.BeginFileDrop += value;
            }
            remove
            {
                EventProvider.BeginFileDrop -= value;
            }
        }
/// <summary>
/// ARXLoaded event provider
/// </summary>
public event _DAcadApplicationEvents_ARXLoadedEventHandler ARXLoaded        {
            add
            {
                EventProvider.ARXLoaded += value;
            }
            remove
            {
                EventProvider.ARXLoaded -= value;
            }
        }
/// <summary>
/// ARXUnloaded event provider
/// </summary>
public event _DAcadApplicationEvents_ARXUnloadedEventHandler ARXUnloaded        {
            add
            {
                EventProvider.ARXUnloaded += value;
            }
            remove
            {
                EventProvider.ARXUnloaded -= value;
            }
        }
/// <summary>
/// BeginPlot event provider
/// </summary>
public event _DAcadApplicationEvents_BeginPlotEventHandler BeginPlot        {
            add
            {
                EventProvider.BeginPlot += value;
            }
            remove
            {
                EventProvider.BeginPlot -= value;
            }
        }
/// <summary>
/// EndPlot event provider
/// </summary>
public event _DAcadApplicationEvents_EndPlotEventHandler EndPlot        {
            add
            {
                EventProvider.EndPlot += value;
            }
            remove
            {
                EventProvider.EndPlot -= value;
            }
        }
/// <summary>
/// BeginSave event provider
/// </summary>
public event _DAcadApplicationEvents_BeginSaveEventHandler BeginSave        {
            add
            {
                EventProvider.BeginSave += value;
            }
            remove
            {
                EventProvider.BeginSave -= value;
            }
        }
/// <summary>
/// EndSave event provider
/// </summary>
public event _DAcadApplicationEvents_EndSaveEventHandler EndSave        {
            add
            {
                EventProvider.EndSave += value;
            }
            remove
            {
                EventProvider.EndSave -= value;
            }
        }
/// <summary>
/// BeginOpen event provider
/// </summary>
public event _DAcadApplicationEvents_BeginOpenEventHandler BeginOpen        {
            add
            {
                EventProvider.BeginOpen += value;
            }
            remove
            {
                EventProvider.BeginOpen -= value;
            }
        }
/// <summary>
/// EndOpen event provider
/// </summary>
public event _DAcadApplicationEvents_EndOpenEventHandler EndOpen        {
            add
            {
                EventProvider.EndOpen += value;
            }
            remove
            {
                EventProvider.EndOpen -= value;
            }
        }
/// <summary>
/// BeginCommand event provider
/// </summary>
public event _DAcadApplicationEvents_BeginCommandEventHandler BeginCommand        {
            add
            {
                EventProvider.BeginCommand += value;
            }
            remove
            {
                EventProvider.BeginCommand -= value;
            }
        }
/// <summary>
/// EndCommand event provider
/// </summary>
public event _DAcadApplicationEvents_EndCommandEventHandler EndCommand        {
            add
            {
                EventProvider.EndCommand += value;
            }
            remove
            {
                EventProvider.EndCommand -= value;
            }
        }
/// <summary>
/// BeginLisp event provider
/// </summary>
public event _DAcadApplicationEvents_BeginLispEventHandler BeginLisp        {
            add
            {
                EventProvider.BeginLisp += value;
            }
            remove
            {
                EventProvider.BeginLisp -= value;
            }
        }
/// <summary>
/// EndLisp event provider
/// </summary>
public event _DAcadApplicationEvents_EndLispEventHandler EndLisp        {
            add
            {
                EventProvider.EndLisp += value;
            }
            remove
            {
                EventProvider.EndLisp -= value;
            }
        }
/// <summary>
/// LispCancelled event provider
/// </summary>
public event _DAcadApplicationEvents_LispCancelledEventHandler LispCancelled        {
            add
            {
                EventProvider.LispCancelled += value;
            }
            remove
            {
                EventProvider.LispCancelled -= value;
            }
        }
/// <summary>
/// WindowChanged event provider
/// </summary>
public event _DAcadApplicationEvents_WindowChangedEventHandler WindowChanged        {
            add
            {
                EventProvider.WindowChanged += value;
            }
            remove
            {
                EventProvider.WindowChanged -= value;
            }
        }

        /// <summary>
        /// The handle is not checked. A null one is accepted here and fails only at the first
        /// member call. Getters in this file pass whatever InvokeMember returned straight to
        /// wrapper constructors like this one, so a member that returns null yields a wrapper that
        /// fails the same way.
        /// </summary>
        public AcadApplication(object acadObjectHandle) : base(acadObjectHandle)
        {
            this.m_oThis = acadObjectHandle;
        }

        /// <summary>
        /// Casts the specified MirilixInteropHandle from an AutoCAD COM interface to an Mirilix interface.
        /// </summary>
        /// <param name="obj">Mirilix object to cast</param>
        /// <returns>Cast object</returns>
        public static explicit operator AcadApplication(ObjectWrapper obj)
        {
            // Unwraps the ObjectWrapper's Value and builds a new wrapper around it. A null obj
            // throws NullReferenceException before any wrapper exists, and nothing checks what
            // kind of object Value really holds.
            return new AcadApplication(obj.Value);
        }
        public static bool operator ==(AcadApplication a, AcadApplication b)
        {
            // Covers the same wrapper on both sides and the case where both are null references;
            // the next test would otherwise report two nulls as unequal.
            if (object.ReferenceEquals(a, b))
            {
                return true;
            }
            // The casts to object make these null tests use reference comparison instead of
            // calling this operator again, which would recurse without end.
            if (((object)a == null) || ((object)b == null))
            {
                return false;
            }
            // MirilixInteropHandle is typed object, so this is reference equality on the wrapped
            // objects and makes no call into the program.
            return a.MirilixInteropHandle == b.MirilixInteropHandle;
        }
        public static bool operator !=(AcadApplication a, AcadApplication b)
        {
            // Defined through == so the two operators always give opposite answers for the same
            // pair.
            return !(a == b);
        }
        public virtual bool Visible
        {
            get
            {
                // Every getter follows this pattern: take the runtime type of the handle, invoke
                // the named property with an empty argument array, then unbox or wrap the result.
                // m_oThis is typed object, so GetType here is object.GetType, not the wrapper's
                // own GetType further down. Reflection wraps an exception thrown by the invoked
                // member in a TargetInvocationException carrying the original error.
                System.Type acadType =
                    this.m_oThis.GetType();
                object[] args = new object[] { };
                object result = acadType.InvokeMember(
                    "Visible",
                    BindingFlags.GetProperty,
                    null, this.m_oThis, args);
                // Unboxing needs the exact boxed type. A result that is not a boxed bool throws
                // InvalidCastException, and a null result throws NullReferenceException.
                return (bool)result;

            }
            
            // Whatever the attribute declares, the late-bound call below receives the value boxed
            // inside a one-element object array.
            [param: MarshalAs(UnmanagedType.IDispatch)] 
            set
            {
                System.Type acadType =
                    this.m_oThis.GetType();
                // Setters pass the new value as the only argument of a SetProperty call and
                // discard whatever InvokeMember returns.
                acadType.InvokeMember(
                    "Visible",
                    BindingFlags.SetProperty,
                    null, this.m_oThis, new object[] {value});
            }
        }
        public virtual string Name
        {
            get
            {
                System.Type acadType =
                    this.m_oThis.GetType();
                object[] args = new object[] { };
                object result = acadType.InvokeMember(
                    "Name",
                    BindingFlags.GetProperty,
                    null, this.m_oThis, args);
                // A cast to string is a reference conversion, so a null result comes back as null
                // instead of throwing, unlike the value-type getters in this class.
                return (string)result;

            }
            
        }
        public virtual string Caption
        {
            get
            {
                System.Type acadType =
                    this.m_oThis.GetType();
                object[] args = new object[] { };
                object result = acadType.InvokeMember(
                    "Caption",
                    BindingFlags.GetProperty,
                    null, this.m_oThis, args);
                return (string)result;

            }
            
        }
        public virtual AcadApplication Application
        {
            get
            {
                System.Type acadType =
                    this.m_oThis.GetType();
                object[] args = new object[] { };
                object result = acadType.InvokeMember(
                    "Application",
                    BindingFlags.GetProperty,
                    null, this.m_oThis, args);
                // A new AcadApplication wraps the returned handle on every read, so two reads give
                // distinct wrappers. Compare them with ==, which checks the wrapped handles, not
                // with ReferenceEquals. The new wrapper also gets its own event provider, separate
                // from this one's.
                return new AcadApplication(result);

            }
            
        }
        /// <summary>
        /// Returns the active document.
        /// </summary>
        public virtual AcadDocument ActiveDocument
        {
            get
            {
                System.Type acadType =
                    this.m_oThis.GetType();
                object[] args = new object[] { };
                object result = acadType.InvokeMember(
                    "ActiveDocument",
                    BindingFlags.GetProperty,
                    null, this.m_oThis, args);
                // Like Application, this builds a fresh AcadDocument around whatever handle comes
                // back, with no null check.
                return new AcadDocument(result);

            }
            
            [param: MarshalAs(UnmanagedType.IDispatch)] 
            set
            {
                System.Type acadType =
                    this.m_oThis.GetType();
                // The raw handle of the AcadDocument is sent rather than the wrapper itself. A
                // null value throws NullReferenceException here, before any late-bound call is
                // made.
                acadType.InvokeMember(
                    "ActiveDocument",
                    BindingFlags.SetProperty,
                    null, this.m_oThis, new object[] {value.MirilixInteropHandle});
            }
        }
        /// <summary>
        /// Returns a string value specifying the executable name and path.
        /// </summary>
        public virtual string FullName
        {
            get
            {
                System.Type acadType =
                    this.m_oThis.GetType();
                object[] args = new object[] { };
                object result = acadType.InvokeMember(
                    "FullName",
                    BindingFlags.GetProperty,
                    null, this.m_oThis, args);
                return (string)result;

            }
            
        }
        /// <summary>
        /// Defines the height of the AutoCAD drawing window.
        /// </summary>
        public virtual int Height
        {
            get
            {
                System.Type acadType =
                    this.m_oThis.GetType();
                object[] args = new object[] { };
                object result = acadType.InvokeMember(
                    "Height",
                    BindingFlags.GetProperty,
                    null, this.m_oThis, args);
                // The cast to int is an unboxing, so the result must be a boxed 32-bit int. A
                // boxed short or long would throw InvalidCastException rather than convert.
                return (int)result;

            }
            
            [param: MarshalAs(UnmanagedType.I4)] 
            set
            {
                System.Type acadType =
                    this.m_oThis.GetType();
                acadType.InvokeMember(
                    "Height",
                    BindingFlags.SetProperty,
                    null, this.m_oThis, new object[] {value});
            }
        }
        /// <summary>
        /// Defines the left edge of the AutoCAD drawing window.
        /// </summary>
        public virtual int WindowLeft
        {
            get
            {
                System.Type acadType =
                    this.m_oThis.GetType();
                object[] args = new object[] { };
                object result = acadType.InvokeMember(
                    "WindowLeft",
                    BindingFlags.GetProperty,
                    null, this.m_oThis, args);
                return (int)result;

            }
            
            [param: MarshalAs(UnmanagedType.I4)] 
            set
            {
                System.Type acadType =
                    this.m_oThis.GetType();
                acadType.InvokeMember(
                    "WindowLeft",
                    BindingFlags.SetProperty,
                    null, this.m_oThis, new object[] {value});
            }
        }
        /// <summary>
        /// Returns a string value specifying the executable path.
        /// </summary>
        public virtual string Path
        {
            get
            {
                System.Type acadType =
                    this.m_oThis.GetType();
                object[] args = new object[] { };
                object result = acadType.InvokeMember(
                    "Path",
                    BindingFlags.GetProperty,
                    null, this.m_oThis, args);
                return (string)result;

            }
            
        }
        /// <summary>
        /// Returns the locale identifier.
        /// </summary>
        public virtual int LocaleId
        {
            get
            {
                System.Type acadType =
                    this.m_oThis.GetType();
                object[] args = new object[] { };
                object result = acadType.InvokeMember(
                    "LocaleId",
                    BindingFlags.GetProperty,
                    null, this.m_oThis, args);
                return (int)result;

            }
            
        }
        /// <summary>
        /// Defines the top edge of the AutoCAD drawing window.
        /// </summary>
        public virtual int WindowTop
        {
            get
            {
                System.Type acadType =
                    this.m_oThis.GetType();
                object[] args = new object[] { };
                object result = acadType.InvokeMember(
                    "WindowTop",
                    BindingFlags.GetProperty,
                    null, this.m_oThis, args);
                return (int)result;

            }
            
            [param: MarshalAs(UnmanagedType.I4)] 
            set
            {
                System.Type acadType =
                    this.m_oThis.GetType();
                acadType.InvokeMember(
                    "WindowTop",
                    BindingFlags.SetProperty,
                    null, this.m_oThis, new object[] {value});
            }
        }
        /// <summary>
        /// Returns a string value specifying the executable version.
        /// </summary>
        public virtual string Version
        {
            get
            {
                System.Type acadType =
                    this.m_oThis.GetType();
                object[] args = new object[] { };
                object result = acadType.InvokeMember(
                    "Version",
                    BindingFlags.GetProperty,
                    null, this.m_oThis, args);
                return (string)result;

            }
            
        }
        /// <summary>
        /// Defines the width of the AutoCAD drawing window.
        /// </summary>
        public virtual int Width
        {
            get
            {
                System.Type acadType =
                    this.m_oThis.GetType();
                object[] args = new object[] { };
                object result = acadType.InvokeMember(
                    "Width",
                    BindingFlags.GetProperty,
                    null, this.m_oThis, args);
                return (int)result;

            }
            
            [param: MarshalAs(UnmanagedType.I4)] 
            set
            {
                System.Type acadType =
                    this.m_oThis.GetType();
                acadType.InvokeMember(
                    "Width",
                    BindingFlags.SetProperty,
                    null, this.m_oThis, new object[] {value});
            }
        }
        /// <summary>
        /// Gets the Preferences object.
        /// </summary>
        public virtual AcadPreferences Preferences
        {
            get
            {
                System.Type acadType =
                    this.m_oThis.GetType();
                object[] args = new object[] { };
                object result = acadType.InvokeMember(
                    "Preferences",
                    BindingFlags.GetProperty,
                    null, this.m_oThis, args);
                // Same fresh-wrapper pattern as ActiveDocument: one late-bound call and one new
                // wrapper for each read.
                return new AcadPreferences(result);

            }
            
        }
        /// <summary>
        /// Returns the current execution state of AutoCAD.
        /// </summary>
        public virtual bool StatusId
        {
            get
            {
                System.Type acadType =
                    this.m_oThis.GetType();
                object[] args = new object[] { };
                object result = acadType.InvokeMember(
                    "StatusId",
                    BindingFlags.GetProperty,
                    null, this.m_oThis, args);
                return (bool)result;

            }
            
        }
        /// <summary>
        /// Gets the Visual Basic Editor.
        /// </summary>
        public virtual object VBE
        {
            get
            {
                System.Type acadType =
                    this.m_oThis.GetType();
                object[] args = new object[] { };
                object result = acadType.InvokeMember(
                    "VBE",
                    BindingFlags.GetProperty,
                    null, this.m_oThis, args);
                // Returned as the raw object with no wrapper, so callers late-bind on it
                // themselves, and == on two results compares object references directly.
                return result;

            }
            
        }
        /// <summary>
        /// Gets the MenuGroups collection.
        /// </summary>
        public virtual AcadMenuGroups MenuGroups
        {
            get
            {
                System.Type acadType =
                    this.m_oThis.GetType();
                object[] args = new object[] { };
                object result = acadType.InvokeMember(
                    "MenuGroups",
                    BindingFlags.GetProperty,
                    null, this.m_oThis, args);
                return new AcadMenuGroups(result);

            }
            
        }
        /// <summary>
        /// Gets the MenuBar collection.
        /// </summary>
        public virtual AcadMenuBar MenuBar
        {
            get
            {
                System.Type acadType =
                    this.m_oThis.GetType();
                object[] args = new object[] { };
                object result = acadType.InvokeMember(
                    "MenuBar",
                    BindingFlags.GetProperty,
                    null, this.m_oThis, args);
                return new AcadMenuBar(result);

            }
            
        }
        /// <summary>
        /// Returns the collection of opened documents.
        /// </summary>
        public virtual AcadDocuments Documents
        {
            get
            {
                System.Type acadType =
                    this.m_oThis.GetType();
                object[] args = new object[] { };
                object result = acadType.InvokeMember(
                    "Documents",
                    BindingFlags.GetProperty,
                    null, this.m_oThis, args);
                // Each read makes a late-bound call and allocates another wrapper. A caller that
                // uses the collection repeatedly can keep the result in a local to do this once.
                return new AcadDocuments(result);

            }
            
        }
        /// <summary>
        /// Defines the window state of the AutoCAD application.
        /// </summary>
        public virtual AcWindowState WindowState
        {
            get
            {
                System.Type acadType =
                    this.m_oThis.GetType();
                object[] args = new object[] { };
                object result = acadType.InvokeMember(
                    "WindowState",
                    BindingFlags.GetProperty,
                    null, this.m_oThis, args);
                // Unboxing into the enum works only when the boxed value has the enum's underlying
                // type; any other boxed type throws InvalidCastException. Nothing checks that the
                // number is a defined AcWindowState member.
                return (AcWindowState)result;

            }
            
            [param: MarshalAs(UnmanagedType.I4)] 
            set
            {
                System.Type acadType =
                    this.m_oThis.GetType();
                // The enum value is boxed as AcWindowState and handed to the late-bound call
                // without first being converted to a number.
                acadType.InvokeMember(
                    "WindowState",
                    BindingFlags.SetProperty,
                    null, this.m_oThis, new object[] {value});
            }
        }
        /// <summary>
        /// Returns a long value specifying the window handle.
        /// </summary>
        public virtual long HWND
        {
            get
            {
                System.Type acadType =
                    this.m_oThis.GetType();
                object[] args = new object[] { };
                object result = acadType.InvokeMember(
                    "HWND",
                    BindingFlags.GetProperty,
                    null, this.m_oThis, args);
                // A window handle is pointer-sized. In a 32-bit process (IntPtr.Size 4) the code
                // expects a boxed int, and unboxing a boxed int straight to long throws. So it is
                // unboxed as int first and then widened. Example: a boxed int 0x000A0B2C becomes
                // the long 658220, and a negative int such as -2 stays -2 after sign extension.
                if (System.IntPtr.Size == 4)
                {
                    result = (long)(int)result;
                }
                // In a 64-bit process the result is unboxed directly, so there it must be a boxed
                // long.
                return (long)result;

            }
            
        }

        /// <summary>
        /// Gives the raw handle to code that must pass this object, not the wrapper, back into a
        /// late-bound call, as Equals and the == operator do.
        /// </summary>
        public virtual object MirilixInteropHandle
        {
            get
            {
                return m_oThis;
            }
            set
            {
                // Replaces only this field, with no null check. Assigning null makes every later
                // member call throw NullReferenceException at m_oThis.GetType().
                m_oThis = value;
            }
        }
        /// <summary>
        /// Lists the ARX files that are currently loaded.
        /// </summary>
        public virtual object ListArx()
        {
            // Methods use InvokeMethod instead of GetProperty but the same handle-type lookup.
            // This one returns the raw result, neither wrapped nor cast.
            System.Type acadType =
                this.m_oThis.GetType();
            object[] args = new object[] { };
            object result = acadType.InvokeMember(
                "ListArx",
                BindingFlags.InvokeMethod,
                null, this.m_oThis, args);
            return result;
        }
        /// <summary>
        /// Loads an ARX application (exe app or vla/dll app).
        /// </summary>
        public virtual void LoadArx(string Name)
        {
            System.Type acadType =
                this.m_oThis.GetType();
            // The name goes into the argument array unchanged, so a null Name is passed on as null
            // for the invoked method to accept or reject.
            object[] args = new object[] {
                Name
            };
            acadType.InvokeMember(
                "LoadArx",
                BindingFlags.InvokeMethod,
                null, this.m_oThis, args);
        }
        /// <summary>
        /// Returns an Object that represents an instance of an ARX class.
        /// </summary>
        /// <param name="ProgID">The versioned ProgID of the interface</param>
        public virtual object GetInterfaceObject(string ProgID)
        {
            System.Type acadType =
                this.m_oThis.GetType();
            object[] args = new object[] {
                ProgID
            };
            // Whatever object the call creates is returned raw; no wrapper is applied, so the
            // caller late-binds on it directly.
            object result = acadType.InvokeMember(
                "GetInterfaceObject",
                BindingFlags.InvokeMethod,
                null, this.m_oThis, args);
            return result;
        }
        /// <summary>
        /// Unloads an ARX application (exe app or vla/dll app).
        /// </summary>
        public virtual void UnloadArx(string Name)
        {
            System.Type acadType =
                this.m_oThis.GetType();
            object[] args = new object[] {
                Name
            };
            acadType.InvokeMember(
                "UnloadArx",
                BindingFlags.InvokeMethod,
                null, this.m_oThis, args);
        }
        /// <summary>
        /// Forces process messages to be processed. Any time the status bar, toolbar or window is updated, a call to Update must be made for the update to take effect.
        /// </summary>
        public virtual void Update()
        {
            // Takes no arguments, and any return value is discarded. Like every member here, the
            // call completes on the calling thread before this method returns.
            System.Type acadType =
                this.m_oThis.GetType();
            object[] args = new object[] { };
            acadType.InvokeMember(
                "Update",
                BindingFlags.InvokeMethod,
                null, this.m_oThis, args);
        }
        /// <summary>
        /// Exits the AutoCAD application and unloads the VBA environment.
        /// </summary>
        public virtual void Quit()
        {
            System.Type acadType =
                this.m_oThis.GetType();
            object[] args = new object[] { };
            acadType.InvokeMember(
                "Quit",
                BindingFlags.InvokeMethod,
                null, this.m_oThis, args);
        }
        /// <summary>
        /// Zooms the display in the current viewport.
        /// </summary>
        /// <param name="Type">Zoom command param values</param>
/// <param name="vParams">Additional parameters, depends on the            command invoked with the Type param</param>
        public virtual void Zoom(int Type, ref object vParams)
        {
            System.Type acadType =
                this.m_oThis.GetType();
            object[] args = new object[] {
                Type,
                vParams
            };
            // Zoom takes vParams by reference. A ParameterModifier sized for both arguments, with
            // only index 1 set, tells the binder to pass the second argument by reference, so the
            // invoked method can write a new value into it.
            ParameterModifier modifiers =
                new ParameterModifier(2);
            modifiers[1] = true;
            ParameterModifier[] modifierArray =
                new ParameterModifier[1];
            modifierArray[0] = modifiers;
            // This longer overload is used because the short InvokeMember form accepts no
            // modifiers. Binder and named parameters stay null, and the current culture is
            // supplied for any conversion the binder performs.
            acadType.InvokeMember(
                "Zoom",
                BindingFlags.InvokeMethod,
                null, this.m_oThis, args,
                modifierArray,
                System.Globalization.CultureInfo.CurrentCulture,
                null);
            // The updated value is read back from the args array slot, which the call writes into,
            // not from vParams. Example: if the invoked method replaces slot 1, the caller's
            // variable receives that new object; if not, it gets back what it passed in.
            vParams = ((object)(args[1]));
        }
        /// <summary>
        /// Loads the specified DVB file.
        /// </summary>
        public virtual void LoadDVB(string Name)
        {
            System.Type acadType =
                this.m_oThis.GetType();
            object[] args = new object[] {
                Name
            };
            acadType.InvokeMember(
                "LoadDVB",
                BindingFlags.InvokeMethod,
                null, this.m_oThis, args);
        }
        /// <summary>
        /// Unloads the specified DVB file.
        /// </summary>
        public virtual void UnloadDVB(string Name)
        {
            System.Type acadType =
                this.m_oThis.GetType();
            object[] args = new object[] {
                Name
            };
            acadType.InvokeMember(
                "UnloadDVB",
                BindingFlags.InvokeMethod,
                null, this.m_oThis, args);
        }
        /// <summary>
        /// Evaluates the specified expression.
        /// </summary>
        public virtual void Eval(string Expression)
        {
            System.Type acadType =
                this.m_oThis.GetType();
            // The expression string is forwarded unchanged. Any value the late-bound call returns
            // is discarded, because the InvokeMember result is not kept.
            object[] args = new object[] {
                Expression
            };
            acadType.InvokeMember(
                "Eval",
                BindingFlags.InvokeMethod,
                null, this.m_oThis, args);
        }
        /// <summary>
        /// Runs the specified AutoCAD macro.
        /// </summary>
        public virtual void RunMacro(string MacroPath)
        {
            System.Type acadType =
                this.m_oThis.GetType();
            object[] args = new object[] {
                MacroPath
            };
            acadType.InvokeMember(
                "RunMacro",
                BindingFlags.InvokeMethod,
                null, this.m_oThis, args);
        }
        /// <summary>
        /// Zooms to display the drawing extents in the current viewport.
        /// </summary>
        public virtual void ZoomExtents()
        {
            System.Type acadType =
                this.m_oThis.GetType();
            object[] args = new object[] { };
            acadType.InvokeMember(
                "ZoomExtents",
                BindingFlags.InvokeMethod,
                null, this.m_oThis, args);
        }
        /// <summary>
        /// Zooms to display the whole extents of the current drawing, including any objects that may be beyond the current ZoomExtents.
        /// </summary>
        public virtual void ZoomAll()
        {
            System.Type acadType =
                this.m_oThis.GetType();
            object[] args = new object[] { };
            acadType.InvokeMember(
                "ZoomAll",
                BindingFlags.InvokeMethod,
                null, this.m_oThis, args);
        }
        /// <summary>
        /// Zooms to display the specified center point and magnification
        /// </summary>
        public virtual void ZoomCenter(object Center, double Magnify)
        {
            System.Type acadType =
                this.m_oThis.GetType();
            // Center is forwarded exactly as the caller built it, with no conversion, and Magnify
            // is boxed as a double.
            object[] args = new object[] {
                Center,
                Magnify
            };
            acadType.InvokeMember(
                "ZoomCenter",
                BindingFlags.InvokeMethod,
                null, this.m_oThis, args);
        }
        /// <summary>
        /// Zooms to display the drawing at the specified magnification
        /// </summary>
        /// <param name="scale">Magnification used to zoom the display.</param>
        public virtual void ZoomScaled(double scale, AcZoomScaleType ScaleType)
        {
            System.Type acadType =
                this.m_oThis.GetType();
            // ScaleType is boxed as the AcZoomScaleType enum itself, not converted to an int,
            // before the call.
            object[] args = new object[] {
                scale,
                ScaleType
            };
            acadType.InvokeMember(
                "ZoomScaled",
                BindingFlags.InvokeMethod,
                null, this.m_oThis, args);
        }
        /// <summary>
        /// Zooms to display the area of the drawing specified by two points.
        /// </summary>
        public virtual void ZoomWindow(object LowerLeft, object UpperRight)
        {
            System.Type acadType =
                this.m_oThis.GetType();
            // Both corner arguments are forwarded untouched, in lower-left then upper-right order,
            // matching the parameter order of the invoked method.
            object[] args = new object[] {
                LowerLeft,
                UpperRight
            };
            acadType.InvokeMember(
                "ZoomWindow",
                BindingFlags.InvokeMethod,
                null, this.m_oThis, args);
        }
        /// <summary>
        /// Zooms into the area defined by two screen points
        /// </summary>
        public virtual void ZoomPickWindow()
        {
            System.Type acadType =
                this.m_oThis.GetType();
            object[] args = new object[] { };
            acadType.InvokeMember(
                "ZoomPickWindow",
                BindingFlags.InvokeMethod,
                null, this.m_oThis, args);
        }
        /// <summary>
        /// Gets the AcadState object.
        /// </summary>
        public virtual AcadState GetAcadState()
        {
            System.Type acadType =
                this.m_oThis.GetType();
            object[] args = new object[] { };
            object result = acadType.InvokeMember(
                "GetAcadState",
                BindingFlags.InvokeMethod,
                null, this.m_oThis, args);
            // Each call invokes the method again and wraps the handle it returns in a new
            // AcadState.
            return new AcadState(result);
        }
        /// <summary>
        /// Zooms to display the previous view.
        /// </summary>
        public virtual void ZoomPrevious()
        {
            System.Type acadType =
                this.m_oThis.GetType();
            object[] args = new object[] { };
            acadType.InvokeMember(
                "ZoomPrevious",
                BindingFlags.InvokeMethod,
                null, this.m_oThis, args);
        }
        /// <summary>
        /// Declared virtual with the same signatures as object's members, these forwarding methods
        /// hide rather than override them. A call through a reference typed object, such as string
        /// formatting or a collection, uses object's own implementation. Only calls through an
        /// AcadApplication-typed reference reach these.
        /// </summary>
        public virtual string ToString()
        {
            System.Type acadType =
                this.m_oThis.GetType();
            object[] args = new object[] {
            };
            object result = acadType.InvokeMember(
                "ToString",
                BindingFlags.InvokeMethod,
                null, this.m_oThis, args);
            return ((string)(result));
        }
        /// <summary>
        /// Forwarded to the wrapped object by name, and the raw result is returned. Nothing checks
        /// that the object has such a member, so a failure comes back as an exception from
        /// InvokeMember.
        /// </summary>
        public virtual object GetLifetimeService()
        {
            System.Type acadType =
                this.m_oThis.GetType();
            object[] args = new object[] {
            };
            object result = acadType.InvokeMember(
                "GetLifetimeService",
                BindingFlags.InvokeMethod,
                null, this.m_oThis, args);
            return result;
        }
        public virtual object InitializeLifetimeService()
        {
            System.Type acadType =
                this.m_oThis.GetType();
            object[] args = new object[] {
            };
            object result = acadType.InvokeMember(
                "InitializeLifetimeService",
                BindingFlags.InvokeMethod,
                null, this.m_oThis, args);
            return result;
        }
        /// <summary>
        /// The requested type is passed through and the result is cast to ObjRef. A null result
        /// stays null, and any other type throws InvalidCastException.
        /// </summary>
        public virtual System.Runtime.Remoting.ObjRef CreateObjRef(System.Type requestedType)
        {
            System.Type acadType =
                this.m_oThis.GetType();
            object[] args = new object[] {
                requestedType
            };
            object result = acadType.InvokeMember(
                "CreateObjRef",
                BindingFlags.InvokeMethod,
                null, this.m_oThis, args);
            return ((System.Runtime.Remoting.ObjRef)(result));
        }
        public virtual bool Equals(object obj)
        {
            System.Type acadType =
                this.m_oThis.GetType();
            // An AcadApplication argument is unwrapped to its handle, so the wrapped object
            // compares against the raw object, not the wrapper. Any other argument, including
            // null, goes through unchanged. Example: Equals(otherWrapper) sends otherWrapper's
            // handle, so two wrappers around one handle can compare equal.
            object[] args = new object[] {
                obj is AcadApplication ? ((AcadApplication)obj).MirilixInteropHandle : obj
            };
            object result = acadType.InvokeMember(
                "Equals",
                BindingFlags.InvokeMethod,
                null, this.m_oThis, args);
            // Unlike ==, which compares handle references without calling out, this asks the
            // wrapped object, so the answer is whatever its own Equals reports, unboxed as bool.
            return ((bool)(result));
        }
        /// <summary>
        /// Forwarded like Equals, so the hash comes from the wrapped object. Because this hides
        /// object.GetHashCode, a Dictionary or HashSet keyed by AcadApplication still uses the
        /// wrapper's own reference-based hash and equality.
        /// </summary>
        public virtual int GetHashCode()
        {
            System.Type acadType =
                this.m_oThis.GetType();
            object[] args = new object[] {
            };
            object result = acadType.InvokeMember(
                "GetHashCode",
                BindingFlags.InvokeMethod,
                null, this.m_oThis, args);
            return ((int)(result));
        }
        /// <summary>
        /// Hides object.GetType only for calls through this type. The lookups above call GetType on
        /// m_oThis, which is typed object, so they are unaffected. This method asks the wrapped
        /// object for a member named GetType and casts the result to Type.
        /// </summary>
        public virtual System.Type GetType()
        {
            System.Type acadType =
                this.m_oThis.GetType();
            object[] args = new object[] {
            };
            object result = acadType.InvokeMember(
                "GetType",
                BindingFlags.InvokeMethod,
                null, this.m_oThis, args);
            return ((System.Type)(result));
        }
    }
        /// <summary>
        /// Wraps a state object, the kind GetAcadState returns, with the same late-binding pattern
        /// as AcadApplication but without events.
        /// </summary>
        [Guid("c181a4f9-e04b-43bb-a503-9465d560e56d")]
    public class AcadState: InteropMirilixBase, IAcadState
    {
        /// <summary>
        /// The handle every member of this wrapper late-binds to. Only the constructor and the
        /// MirilixInteropHandle setter assign it.
        /// </summary>
        private object m_oThis;

        /// <summary>
        /// As with AcadApplication, the handle is not checked: a null one fails at the first member
        /// call, at m_oThis.GetType().
        /// </summary>
        public AcadState(object acadObjectHandle) : base(acadObjectHandle)
        {
            this.m_oThis = acadObjectHandle;
        }

        /// <summary>
        /// Casts the specified MirilixInteropHandle from an AutoCAD COM interface to an Mirilix interface.
        /// </summary>
        /// <param name="obj">Mirilix object to cast</param>
        /// <returns>Cast object</returns>
        public static explicit operator AcadState(ObjectWrapper obj)
        {
            // Same unwrapping as the AcadApplication cast. A null obj throws
            // NullReferenceException, and the kind of Value is not checked.
            return new AcadState(obj.Value);
        }
        public static bool operator ==(AcadState a, AcadState b)
        {
            if (object.ReferenceEquals(a, b))
            {
                return true;
            }
            if (((object)a == null) || ((object)b == null))
            {
                return false;
            }
            // Reference comparison of the two handles, which are typed object, so no call reaches
            // the program. Two states from separate GetAcadState calls compare equal only if the
            // same handle object came back.
            return a.MirilixInteropHandle == b.MirilixInteropHandle;
        }
        public static bool operator !=(AcadState a, AcadState b)
        {
            return !(a == b);
        }
        /// <summary>
        /// Returns the calling AcadApplication object.
        /// </summary>
        public virtual AcadApplication Application
        {
            get
            {
                System.Type acadType =
                    this.m_oThis.GetType();
                object[] args = new object[] { };
                object result = acadType.InvokeMember(
                    "Application",
                    BindingFlags.GetProperty,
                    null, this.m_oThis, args);
                // A new AcadApplication is built on each read. It shares no event provider with
                // other wrappers around the same handle.
                return new AcadApplication(result);

            }
            
        }
        /// <summary>
        /// Gets a value indicating whether the cursor is in quiet mode. (True if AutoCAD is not displaying a dialog box, entering a command, or processing a script or menu macro.)
        /// </summary>
        public virtual bool IsQuiescent
        {
            get
            {
                System.Type acadType =
                    this.m_oThis.GetType();
                object[] args = new object[] { };
                // Nothing is cached: each access makes a new late-bound call, so the value
                // reflects the moment of that call.
                object result = acadType.InvokeMember(
                    "IsQuiescent",
                    BindingFlags.GetProperty,
                    null, this.m_oThis, args);
                return (bool)result;

            }
            
        }

        /// <summary>
        /// Same raw-handle accessor as on AcadApplication; Equals and == on this type read it from
        /// the other operand.
        /// </summary>
        public virtual object MirilixInteropHandle
        {
            get
            {
                return m_oThis;
            }
            set
            {
                // Setting null makes every later member call throw NullReferenceException at
                // m_oThis.GetType().
                m_oThis = value;
            }
        }
        /// <summary>
        /// These forwarders hide object's members the same way as on AcadApplication, so only calls
        /// through an AcadState-typed reference run them.
        /// </summary>
        public virtual string ToString()
        {
            System.Type acadType =
                this.m_oThis.GetType();
            object[] args = new object[] {
            };
            object result = acadType.InvokeMember(
                "ToString",
                BindingFlags.InvokeMethod,
                null, this.m_oThis, args);
            return ((string)(result));
        }
        public virtual object GetLifetimeService()
        {
            System.Type acadType =
                this.m_oThis.GetType();
            object[] args = new object[] {
            };
            object result = acadType.InvokeMember(
                "GetLifetimeService",
                BindingFlags.InvokeMethod,
                null, this.m_oThis, args);
            return result;
        }
        public virtual object InitializeLifetimeService()
        {
            System.Type acadType =
                this.m_oThis.GetType();
            object[] args = new object[] {
            };
            object result = acadType.InvokeMember(
                "InitializeLifetimeService",
                BindingFlags.InvokeMethod,
                null, this.m_oThis, args);
            return result;
        }
        public virtual System.Runtime.Remoting.ObjRef CreateObjRef(System.Type requestedType)
        {
            System.Type acadType =
                this.m_oThis.GetType();
            object[] args = new object[] {
                requestedType
            };
            object result = acadType.InvokeMember(
                "CreateObjRef",
                BindingFlags.InvokeMethod,
                null, this.m_oThis, args);
            return ((System.Runtime.Remoting.ObjRef)(result));
        }
        public virtual bool Equals(object obj)
        {
            System.Type acadType =
                this.m_oThis.GetType();
            // An AcadState argument is unwrapped to its handle before the wrapped object's Equals
            // runs. Other arguments, including null, pass through unchanged.
            object[] args = new object[] {
                obj is AcadState ? ((AcadState)obj).MirilixInteropHandle : obj
            };
            object result = acadType.InvokeMember(
                "Equals",
                BindingFlags.InvokeMethod,
                null, this.m_oThis, args);
            // Unboxing as bool throws if the wrapped call returns anything other than a boxed
            // bool.
            return ((bool)(result));
        }
        public virtual int GetHashCode()
        {
            System.Type acadType =
                this.m_oThis.GetType();
            object[] args = new object[] {
            };
            object result = acadType.InvokeMember(
                "GetHashCode",
                BindingFlags.InvokeMethod,
                null, this.m_oThis, args);
            // The cast to int is an unboxing, so the wrapped GetHashCode must return a boxed
            // 32-bit int.
            return ((int)(result));
        }
        public virtual System.Type GetType()
        {
            System.Type acadType =
                this.m_oThis.GetType();
            object[] args = new object[] {
            };
            object result = acadType.InvokeMember(
                "GetType",
                BindingFlags.InvokeMethod,
                null, this.m_oThis, args);
            // Cast to Type: a null result passes through as null, and any other type throws
            // InvalidCastException.
            return ((System.Type)(result));
        }
    }
}
#pragma warning restore 1591
