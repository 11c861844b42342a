/*
 * Wraps an application object held as an untyped handle and exposes its properties, methods and
 * events through late-bound reflection calls made by name. Every property and method takes the
 * runtime type of the stored handle, calls Type.InvokeMember with the member name and an argument
 * array, and then casts the result or wraps it in a new wrapper. Events are not bound here
 * directly: each add or remove is handed to one lazily created event provider built from the
 * handle. The handle comes from the constructor or the explicit conversion from ObjectWrapper and
 * can be replaced through MirilixInteropHandle, after which later calls go to the new object. The
 * equality operators compare wrappers by the reference identity of their handles, while Equals and
 * GetHashCode ask the wrapped object itself.
 */
namespace Mirilix.Interop.acad
{
    using System;
    using System.Reflection;
    using System.Globalization;
    using System.Runtime.Remoting;
    using System.Runtime.InteropServices;
    using Mirilix.Interop;
    
    
    /// <summary>
    /// Declares _DAcadApplicationEvents as the COM source interface and gives the type a fixed
    /// GUID; the add and remove accessors below still route every subscription through
    /// EventProvider.
    /// </summary>
    [System.Runtime.InteropServices.ComSourceInterfacesAttribute(typeof(_DAcadApplicationEvents))]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(18)))]
    [System.Runtime.InteropServices.GuidAttribute("AF18D91C-A699-4578-ADC6-972F3BA007F0")]
    public class AcadApplicationMinorVersion3 : InteropMirilixBase, Mirilix.Interop.acad.IAcadApplication, _DAcadApplicationEvents_Event
    {
        /// <summary>
        /// The late-bound target of every call in this class, also returned by
        /// MirilixInteropHandle. If it is null, every member throws NullReferenceException at its
        /// GetType call before any reflection happens.
        /// </summary>
        private object m_oThis;
        /// <summary>
        /// Stays null until EventProvider is first read; once set, this class never clears or
        /// replaces it.
        /// </summary>
        private _DAcadApplicationEvents_EventProvider m_oEventProvider;
        /// <summary>
        /// All event accessors go through this property rather than the field, so the provider
        /// exists before any += or -= reaches it; it is public, so callers can also subscribe on
        /// the provider directly.
        /// </summary>
        public _DAcadApplicationEvents_EventProvider EventProvider
        {
            get
            {
                if ((this.m_oEventProvider == null))
                {
                    // The provider is created on the first add or remove of any handler and is
                    // bound to the handle held at that moment. Replacing MirilixInteropHandle
                    // afterwards does not move existing subscriptions to the new object.
                    this.m_oEventProvider = new _DAcadApplicationEvents_EventProvider(this.m_oThis);
                }
                // Later reads return the same provider instance, so handlers added through
                // different events all live on one object.
                return m_oEventProvider;
            }
        }
        /// <summary>
        /// Like every event below, SysVarChanged keeps no handler list of its own: add and remove
        /// pass the delegate straight to the provider's event of the same name, so handler storage
        /// and removal rules are the provider's.
        /// </summary>
        public event _DAcadApplicationEvents_SysVarChangedEventHandler SysVarChanged
        {
            add
            {
                this.EventProvider.SysVarChanged += value;
            }
            remove
            {
                this.EventProvider.SysVarChanged -= value;
            }
        }
        
        public event _DAcadApplicationEvents_NewDrawingEventHandler NewDrawing
        {
            add
            {
                this.EventProvider.NewDrawing += value;
            }
            remove
            {
                this.EventProvider.NewDrawing -= value;
            }
        }
        
        public event _DAcadApplicationEvents_AppActivateEventHandler AppActivate
        {
            add
            {
                this.EventProvider.AppActivate += value;
            }
            remove
            {
                this.EventProvider.AppActivate -= value;
            }
        }
        
        public event _DAcadApplicationEvents_AppDeactivateEventHandler AppDeactivate
        {
            add
            {
                this.EventProvider.AppDeactivate += value;
            }
            remove
            {
                this.EventProvider.AppDeactivate -= value;
            }
        }
        
        public event _DAcadApplicationEvents_WindowMovedOrResizedEventHandler WindowMovedOrResized
        {
            add
            {
                this.EventProvider.WindowMovedOrResized += value;
            }
            remove
            {
                this.EventProvider.WindowMovedOrResized -= value;
            }
        }
        
        public event _DAcadApplicationEvents_BeginModalEventHandler BeginModal
        {
            add
            {
                this.EventProvider.BeginModal += value;
            }
            remove
            {
                this.EventProvider.BeginModal -= value;
            }
        }
        
        public event _DAcadApplicationEvents_EndModalEventHandler EndModal
        {
            add
            {
                this.EventProvider.EndModal += value;
            }
            remove
            {
                this.EventProvider.EndModal -= value;
            }
        }
        
        public event _DAcadApplicationEvents_BeginQuitEventHandler BeginQuit
        {
            add
            {
                this.EventProvider.BeginQuit += value;
            }
            remove
            {
                this.EventProvider.BeginQuit -= value;
            }
        }
        
        public event _DAcadApplicationEvents_BeginFileDropEventHandler BeginFileDrop
        {
            add
            {
                this.EventProvider.BeginFileDrop += value;
            }
            remove
            {
                this.EventProvider.BeginFileDrop -= value;
            }
        }
        
        public event _DAcadApplicationEvents_ARXLoadedEventHandler ARXLoaded
        {
            add
            {
                this.EventProvider.ARXLoaded += value;
            }
            remove
            {
                this.EventProvider.ARXLoaded -= value;
            }
        }
        
        public event _DAcadApplicationEvents_ARXUnloadedEventHandler ARXUnloaded
        {
            add
            {
                this.EventProvider.ARXUnloaded += value;
            }
            remove
            {
                this.EventProvider.ARXUnloaded -= value;
            }
        }
        
        public event _DAcadApplicationEvents_BeginPlotEventHandler BeginPlot
        {
            add
            {
                this.EventProvider.BeginPlot += value;
            }
            remove
            {
                this.EventProvider.BeginPlot -= value;
            }
        }
        
        public event _DAcadApplicationEvents_EndPlotEventHandler EndPlot
        {
            add
            {
                this.EventProvider.EndPlot += value;
            }
            remove
            {
                this.EventProvider.EndPlot -= value;
            }
        }
        
        public event _DAcadApplicationEvents_BeginSaveEventHandler BeginSave
        {
            add
            {
                this.EventProvider.BeginSave += value;
            }
            remove
            {
                this.EventProvider.BeginSave -= value;
            }
        }
        
        public event _DAcadApplicationEvents_EndSaveEventHandler EndSave
        {
            add
            {
                this.EventProvider.EndSave += value;
            }
            remove
            {
                this.EventProvider.EndSave -= value;
            }
        }
        
        public event _DAcadApplicationEvents_BeginOpenEventHandler BeginOpen
        {
            add
            {
                this.EventProvider.BeginOpen += value;
            }
            remove
            {
                this.EventProvider.BeginOpen -= value;
            }
        }
        
        public event _DAcadApplicationEvents_EndOpenEventHandler EndOpen
        {
            add
            {
                this.EventProvider.EndOpen += value;
            }
            remove
            {
                this.EventProvider.EndOpen -= value;
            }
        }
        
        public event _DAcadApplicationEvents_BeginCommandEventHandler BeginCommand
        {
            add
            {
                this.EventProvider.BeginCommand += value;
            }
            remove
            {
                this.EventProvider.BeginCommand -= value;
            }
        }
        
        public event _DAcadApplicationEvents_EndCommandEventHandler EndCommand
        {
            add
            {
                this.EventProvider.EndCommand += value;
            }
            remove
            {
                this.EventProvider.EndCommand -= value;
            }
        }
        
        public event _DAcadApplicationEvents_BeginLispEventHandler BeginLisp
        {
            add
            {
                this.EventProvider.BeginLisp += value;
            }
            remove
            {
                this.EventProvider.BeginLisp -= value;
            }
        }
        
        public event _DAcadApplicationEvents_EndLispEventHandler EndLisp
        {
            add
            {
                this.EventProvider.EndLisp += value;
            }
            remove
            {
                this.EventProvider.EndLisp -= value;
            }
        }
        
        public event _DAcadApplicationEvents_LispCancelledEventHandler LispCancelled
        {
            add
            {
                this.EventProvider.LispCancelled += value;
            }
            remove
            {
                this.EventProvider.LispCancelled -= value;
            }
        }
        
        public event _DAcadApplicationEvents_WindowChangedEventHandler WindowChanged
        {
            add
            {
                this.EventProvider.WindowChanged += value;
            }
            remove
            {
                this.EventProvider.WindowChanged -= value;
            }
        }
        
        /// <summary>Conversion operator from ObjectWrapper to AcadApplicationMinorVersion3. </summary>
        public static explicit operator AcadApplicationMinorVersion3(ObjectWrapper obj)
        {
            // Builds a new wrapper around obj.Value on every conversion, so two conversions of the
            // same ObjectWrapper give distinct instances that == still treats as equal because
            // their handles are the same reference; a null obj throws NullReferenceException when
            // Value is read.
            return new AcadApplicationMinorVersion3(obj.Value);
        }
        
        /// <summary>Compares two AcadApplicationMinorVersion3 instances for reference equality. </summary>
        public static bool operator ==(AcadApplicationMinorVersion3 a, AcadApplicationMinorVersion3 b)
        {
            // Handles the same-instance and both-null cases first: a == a and null == null both
            // return true without reading any handle.
            if (object.ReferenceEquals(a, b))
            {
                return true;
            }
            // Only one side is null here, and reading MirilixInteropHandle from it would throw
            // NullReferenceException.
            if ((((object)a == null) 
                        || ((object)b == null)))
            {
                return false;
            }
            // Both handles are typed object, so == here is reference identity of the wrapped
            // objects, not a call to their Equals; two separate wrappers built around one handle
            // compare equal.
            return (a.MirilixInteropHandle == b.MirilixInteropHandle);
        }
        
        /// <summary>Compares two AcadApplicationMinorVersion3 instances for reference inequality. </summary>
        public static bool operator !=(AcadApplicationMinorVersion3 a, AcadApplicationMinorVersion3 b)
        {
            // Defined through == so the two operators cannot disagree, including on the null
            // cases.
            return !(a == b);
        }
        
        /// <summary>
        /// Passes the handle to the base class and also keeps it locally, because every member
        /// shown here reads m_oThis. No null check is made, so a null handle only fails later, on
        /// first use.
        /// </summary>
        public AcadApplicationMinorVersion3(object acadObjectHandle) : 
                base(acadObjectHandle)
        {
            m_oThis = acadObjectHandle;
        }
        
        public virtual bool Visible
        {
            get
            {
                // Each member repeats this pattern: the runtime type of the current handle is
                // fetched on every call and InvokeMember looks the member up by name, so a
                // misspelled or missing member surfaces only at run time as an exception from
                // InvokeMember.
                System.Type oType = m_oThis.GetType();
                object Visible_Value = oType.InvokeMember("Visible", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                // This is an unboxing cast, not a conversion: if the target returns anything but a
                // boxed bool, it throws InvalidCastException.
                return ((bool)(Visible_Value));
            }
            set
            {
                System.Type oType = this.m_oThis.GetType();
                object[] Visible_Value = new object[1];
                // Setters pass the new value as the single element of the argument array;
                // SetProperty with one argument assigns that element to the named property.
                Visible_Value[0] = value;
                oType.InvokeMember("Visible", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, Visible_Value);
            }
        }
        
        public virtual string Name
        {
            get
            {
                System.Type oType = this.m_oThis.GetType();
                object name_Value = oType.InvokeMember("Name", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
                // A null result stays null through this cast; any non-string result throws
                // InvalidCastException.
                return ((string)(name_Value));
            }
        }
        
        public virtual string Caption
        {
            get
            {
                System.Type oType = this.m_oThis.GetType();
                object caption_Value = oType.InvokeMember("Caption", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
                return ((string)(caption_Value));
            }
        }
        
        public virtual Mirilix.Interop.acad.AcadApplication Application
        {
            get
            {
                System.Type oType = this.m_oThis.GetType();
                object application_Value = oType.InvokeMember("Application", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
                // Returns a new wrapper on every read, so ReferenceEquals between two reads is
                // false while == compares their handles.
                return new Mirilix.Interop.acad.AcadApplication(application_Value);
            }
        }
        
        public virtual Mirilix.Interop.acad.AcadDocument ActiveDocument
        {
            get
            {
                System.Type oType = this.m_oThis.GetType();
                object activeDocument_Value = oType.InvokeMember("ActiveDocument", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
                // The document handle is not cached: each read asks the application again and
                // wraps whatever it returns at that moment.
                return new Mirilix.Interop.acad.AcadDocument(activeDocument_Value);
            }
            set
            {
                System.Type oType = this.m_oThis.GetType();
                object[] activeDocument_Value = new object[1];
                // Unwraps the wrapper to its handle so the target receives the underlying object,
                // not this library's wrapper; a null value throws NullReferenceException here
                // before InvokeMember runs.
                activeDocument_Value[0] = value.MirilixInteropHandle;
                oType.InvokeMember("ActiveDocument", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, activeDocument_Value);
            }
        }
        
        public virtual string FullName
        {
            get
            {
                System.Type oType = this.m_oThis.GetType();
                object fullName_Value = oType.InvokeMember("FullName", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
                return ((string)(fullName_Value));
            }
        }
        
        public virtual int Height
        {
            get
            {
                System.Type oType = this.m_oThis.GetType();
                object height_Value = oType.InvokeMember("Height", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
                // Same unboxing rule as Visible: the result must be a boxed int, so a boxed short
                // or long throws InvalidCastException instead of being converted.
                return ((int)(height_Value));
            }
            set
            {
                System.Type oType = this.m_oThis.GetType();
                object[] height_Value = new object[1];
                height_Value[0] = value;
                oType.InvokeMember("Height", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, height_Value);
            }
        }
        
        public virtual int WindowLeft
        {
            get
            {
                System.Type oType = this.m_oThis.GetType();
                object windowLeft_Value = oType.InvokeMember("WindowLeft", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
                return ((int)(windowLeft_Value));
            }
            set
            {
                System.Type oType = this.m_oThis.GetType();
                object[] windowLeft_Value = new object[1];
                windowLeft_Value[0] = value;
                // Window position setters send the int boxed in the argument array; no range check
                // is made here, so any limits are the target's.
                oType.InvokeMember("WindowLeft", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, windowLeft_Value);
            }
        }
        
        public virtual string Path
        {
            get
            {
                System.Type oType = this.m_oThis.GetType();
                object path_Value = oType.InvokeMember("Path", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
                return ((string)(path_Value));
            }
        }
        
        public virtual int LocaleId
        {
            get
            {
                System.Type oType = this.m_oThis.GetType();
                object localeId_Value = oType.InvokeMember("LocaleId", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
                // Returned as an int by unboxing, so the target must report a boxed int.
                return ((int)(localeId_Value));
            }
        }
        
        public virtual int WindowTop
        {
            get
            {
                System.Type oType = this.m_oThis.GetType();
                object windowTop_Value = oType.InvokeMember("WindowTop", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
                return ((int)(windowTop_Value));
            }
            set
            {
                System.Type oType = this.m_oThis.GetType();
                object[] windowTop_Value = new object[1];
                windowTop_Value[0] = value;
                oType.InvokeMember("WindowTop", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, windowTop_Value);
            }
        }
        
        public virtual string Version
        {
            get
            {
                System.Type oType = this.m_oThis.GetType();
                object version_Value = oType.InvokeMember("Version", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
                return ((string)(version_Value));
            }
        }
        
        public virtual int Width
        {
            get
            {
                System.Type oType = this.m_oThis.GetType();
                object width_Value = oType.InvokeMember("Width", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
                return ((int)(width_Value));
            }
            set
            {
                System.Type oType = this.m_oThis.GetType();
                object[] width_Value = new object[1];
                width_Value[0] = value;
                oType.InvokeMember("Width", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, width_Value);
            }
        }
        
        public virtual Mirilix.Interop.acad.AcadPreferences Preferences
        {
            get
            {
                System.Type oType = this.m_oThis.GetType();
                object preferences_Value = oType.InvokeMember("Preferences", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
                return new Mirilix.Interop.acad.AcadPreferences(preferences_Value);
            }
        }
        
        public virtual bool StatusId
        {
            get
            {
                System.Type oType = this.m_oThis.GetType();
                object statusId_Value = oType.InvokeMember("StatusId", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
                // Typed as bool and unboxed like Visible, so the target must return a boxed bool
                // for this member.
                return ((bool)(statusId_Value));
            }
        }
        
        public virtual object VBE
        {
            get
            {
                System.Type oType = this.m_oThis.GetType();
                object vbe_Value = oType.InvokeMember("VBE", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
                // Returned untouched with no wrapper, so callers receive the raw object and must
                // late-bind on it themselves.
                return vbe_Value;
            }
        }
        
        public virtual Mirilix.Interop.acad.AcadMenuGroups MenuGroups
        {
            get
            {
                System.Type oType = this.m_oThis.GetType();
                object menuGroups_Value = oType.InvokeMember("MenuGroups", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
                return new Mirilix.Interop.acad.AcadMenuGroups(menuGroups_Value);
            }
        }
        
        public virtual Mirilix.Interop.acad.AcadMenuBar MenuBar
        {
            get
            {
                System.Type oType = this.m_oThis.GetType();
                object menuBar_Value = oType.InvokeMember("MenuBar", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
                return new Mirilix.Interop.acad.AcadMenuBar(menuBar_Value);
            }
        }
        
        public virtual Mirilix.Interop.acad.AcadDocuments Documents
        {
            get
            {
                System.Type oType = this.m_oThis.GetType();
                object documents_Value = oType.InvokeMember("Documents", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
                // Rewrapped on each read like the other object properties; a wrapper already
                // returned keeps the collection handle obtained at that moment even if this
                // wrapper's handle is later replaced.
                return new Mirilix.Interop.acad.AcadDocuments(documents_Value);
            }
        }
        
        public virtual Mirilix.Interop.acad.AcWindowState WindowState
        {
            get
            {
                System.Type oType = this.m_oThis.GetType();
                object windowState_Value = oType.InvokeMember("WindowState", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
                // Cast to the enum by unboxing: a boxed value of the enum type, or of its
                // underlying integer type, unboxes, but a boxed value of any other integral type
                // throws InvalidCastException.
                return ((Mirilix.Interop.acad.AcWindowState)(windowState_Value));
            }
            set
            {
                System.Type oType = this.m_oThis.GetType();
                object[] windowState_Value = new object[1];
                windowState_Value[0] = value;
                oType.InvokeMember("WindowState", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, windowState_Value);
            }
        }
        
        public virtual long HWND
        {
            get
            {
                System.Type oType = this.m_oThis.GetType();
                object HWND_Value = oType.InvokeMember("HWND", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
                // The code treats the value as a boxed int when IntPtr.Size is 4 and as a boxed
                // long otherwise. A boxed int cannot be unboxed straight to long, so on 32 bits it
                // is first unboxed to int and then widened: a boxed int 4660 becomes 4660L, and a
                // boxed -2 becomes -2L with its sign kept.
                if ((System.IntPtr.Size == 4))
                {
                    HWND_Value = ((long)((int)(HWND_Value)));
                }
                // On 64 bits this is a direct unbox, which throws InvalidCastException if the
                // value is not a boxed long.
                return ((long)(HWND_Value));
            }
        }
        
        /// <summary>
        /// Getter and setter touch only m_oThis; replacing the handle redirects every later
        /// property and method call, and == then compares against the new handle.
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
        
        public virtual object ListArx()
        {
            System.Type oType = this.m_oThis.GetType();
            object[] oParams = new object[0];
            // Returned as the raw late-bound result with no cast or wrapper, so its shape is
            // whatever the target returns.
            object vRetVal = oType.InvokeMember("ListArx", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, oParams);
            return vRetVal;
        }
        
        public virtual void LoadArx(string Name)
        {
            System.Type oType = this.m_oThis.GetType();
            object[] oParams = new object[1];
            // The name is placed in the argument array unchecked, so null or an empty string
            // reaches the target as is.
            oParams[0] = Name;
            oType.InvokeMember("LoadArx", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, oParams);
        }
        
        public virtual object GetInterfaceObject(string ProgID)
        {
            System.Type oType = this.m_oThis.GetType();
            object[] oParams = new object[1];
            oParams[0] = ProgID;
            // Unlike the typed properties above, the returned object is passed back unwrapped.
            object vRetVal = oType.InvokeMember("GetInterfaceObject", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, oParams);
            return vRetVal;
        }
        
        public virtual void UnloadArx(string Name)
        {
            System.Type oType = this.m_oThis.GetType();
            object[] oParams = new object[1];
            oParams[0] = Name;
            oType.InvokeMember("UnloadArx", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, oParams);
        }
        
        public virtual void Update()
        {
            System.Type oType = this.m_oThis.GetType();
            object[] oParams = new object[0];
            oType.InvokeMember("Update", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, oParams);
        }
        
        public virtual void Quit()
        {
            System.Type oType = this.m_oThis.GetType();
            object[] oParams = new object[0];
            // The handle kept in m_oThis is not cleared after this call, so later members still
            // send their calls to it.
            oType.InvokeMember("Quit", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, oParams);
        }
        
        public virtual void Zoom(int Type, ref object vParams)
        {
            System.Type oType = this.m_oThis.GetType();
            object[] oParams = new object[2];
            oParams[0] = Type;
            oParams[1] = vParams;
            // The modifier marks argument index 1 as by-reference so InvokeMember may write a new
            // value back into oParams[1]; index 0 stays by value.
            System.Reflection.ParameterModifier oParamsModifiers = new System.Reflection.ParameterModifier(2);
            oParamsModifiers[1] = true;
            System.Reflection.ParameterModifier[] oParamsModifiersList = new System.Reflection.ParameterModifier[1];
            oParamsModifiersList[0] = oParamsModifiers;
            // This longer overload is used because the short InvokeMember overload takes no
            // parameter modifiers; the current culture is passed as the binding culture.
            oType.InvokeMember("Zoom", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, oParams, oParamsModifiersList, System.Globalization.CultureInfo.CurrentCulture, null);
            // Copied back only after the call. If the target does not write the by-reference slot,
            // vParams keeps the value the caller passed in.
            vParams = oParams[1];
        }
        
        public virtual void LoadDVB(string Name)
        {
            System.Type oType = this.m_oThis.GetType();
            object[] oParams = new object[1];
            oParams[0] = Name;
            oType.InvokeMember("LoadDVB", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, oParams);
        }
        
        public virtual void UnloadDVB(string Name)
        {
            System.Type oType = this.m_oThis.GetType();
            object[] oParams = new object[1];
            oParams[0] = Name;
            oType.InvokeMember("UnloadDVB", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, oParams);
        }
        
        public virtual void Eval(string Expression)
        {
            System.Type oType = this.m_oThis.GetType();
            object[] oParams = new object[1];
            oParams[0] = Expression;
            // Any return value from the target is discarded, and failures surface only as
            // exceptions raised by InvokeMember.
            oType.InvokeMember("Eval", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, oParams);
        }
        
        public virtual void RunMacro(string MacroPath)
        {
            System.Type oType = this.m_oThis.GetType();
            object[] oParams = new object[1];
            oParams[0] = MacroPath;
            // The macro path goes through unchanged, like the other single-string forwards above.
            oType.InvokeMember("RunMacro", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, oParams);
        }
        
        public virtual void ZoomExtents()
        {
            System.Type oType = this.m_oThis.GetType();
            object[] oParams = new object[0];
            oType.InvokeMember("ZoomExtents", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, oParams);
        }
        
        public virtual void ZoomAll()
        {
            System.Type oType = this.m_oThis.GetType();
            object[] oParams = new object[0];
            oType.InvokeMember("ZoomAll", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, oParams);
        }
        
        public virtual void ZoomCenter(object Center, double Magnify)
        {
            System.Type oType = this.m_oThis.GetType();
            object[] oParams = new object[2];
            // Center is passed as an untyped object, so its shape is checked only by the target at
            // call time; Magnify is boxed as a double.
            oParams[0] = Center;
            oParams[1] = Magnify;
            oType.InvokeMember("ZoomCenter", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, oParams);
        }
        
        public virtual void ZoomScaled(double scale, Mirilix.Interop.acad.AcZoomScaleType ScaleType)
        {
            System.Type oType = this.m_oThis.GetType();
            object[] oParams = new object[2];
            oParams[0] = scale;
            // The array order is the positional order of the late-bound call: scale first, then
            // ScaleType boxed as its enum value.
            oParams[1] = ScaleType;
            oType.InvokeMember("ZoomScaled", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, oParams);
        }
        
        public virtual void ZoomWindow(object LowerLeft, object UpperRight)
        {
            System.Type oType = this.m_oThis.GetType();
            object[] oParams = new object[2];
            // LowerLeft and UpperRight go through untouched, at positions 0 and 1 in that order.
            oParams[0] = LowerLeft;
            oParams[1] = UpperRight;
            oType.InvokeMember("ZoomWindow", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, oParams);
        }
        
        public virtual void ZoomPickWindow()
        {
            System.Type oType = this.m_oThis.GetType();
            object[] oParams = new object[0];
            oType.InvokeMember("ZoomPickWindow", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, oParams);
        }
        
        public virtual Mirilix.Interop.acad.AcadState GetAcadState()
        {
            System.Type oType = this.m_oThis.GetType();
            object[] oParams = new object[0];
            object retVal_Value = oType.InvokeMember("GetAcadState", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, oParams);
            // The returned handle is wrapped in a new AcadState on each call, as with the object
            // properties.
            return new Mirilix.Interop.acad.AcadState(retVal_Value);
        }
        
        public virtual void ZoomPrevious()
        {
            System.Type oType = this.m_oThis.GetType();
            object[] oParams = new object[0];
            oType.InvokeMember("ZoomPrevious", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, oParams);
        }
        
        public virtual string ToString()
        {
            System.Type oType = this.m_oThis.GetType();
            object[] oParams = new object[0];
            object vRetVal = oType.InvokeMember("ToString", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, oParams);
            // Returns the wrapped object's own ToString result; a null result stays null and a
            // non-string result throws InvalidCastException.
            return ((string)(vRetVal));
        }
        
        public virtual object GetLifetimeService()
        {
            System.Type oType = this.m_oThis.GetType();
            object[] oParams = new object[0];
            object vRetVal = oType.InvokeMember("GetLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, oParams);
            // The lifetime-service calls are forwarded by name to the wrapped object, and the
            // result is returned as is, with no cast.
            return vRetVal;
        }
        
        public virtual object InitializeLifetimeService()
        {
            System.Type oType = this.m_oThis.GetType();
            object[] oParams = new object[0];
            object vRetVal = oType.InvokeMember("InitializeLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, oParams);
            return vRetVal;
        }
        
        public virtual System.Runtime.Remoting.ObjRef CreateObjRef(System.Type requestedType)
        {
            System.Type oType = this.m_oThis.GetType();
            object[] oParams = new object[1];
            oParams[0] = requestedType;
            object vRetVal = oType.InvokeMember("CreateObjRef", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, oParams);
            // The cast throws InvalidCastException if the target returns something other than an
            // ObjRef; null passes through.
            return ((System.Runtime.Remoting.ObjRef)(vRetVal));
        }
        
        public virtual bool Equals(object obj)
        {
            System.Type oType = this.m_oThis.GetType();
            object[] oParams = new object[1];
            // A wrapper of this class is unwrapped to its handle so the target compares object
            // with object; any other argument, including null or another wrapper type, is passed
            // unchanged.
            oParams[0] = obj is AcadApplicationMinorVersion3 ? ((AcadApplicationMinorVersion3)obj).MirilixInteropHandle : obj;
            object vRetVal = oType.InvokeMember("Equals", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, oParams);
            // Unlike ==, which tests handle identity, the result here is decided by the wrapped
            // object's Equals, and it must come back as a boxed bool.
            return ((bool)(vRetVal));
        }
        
        public virtual int GetHashCode()
        {
            System.Type oType = this.m_oThis.GetType();
            object[] oParams = new object[0];
            // Forwards to the wrapped object, so the hash follows that object's Equals rather than
            // the identity of this wrapper.
            object vRetVal = oType.InvokeMember("GetHashCode", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, oParams);
            return ((int)(vRetVal));
        }
        
        public virtual System.Type GetType()
        {
            System.Type oType = this.m_oThis.GetType();
            object[] oParams = new object[0];
            // Returns the Type reported by the wrapped object's own GetType, not this wrapper's
            // class; the lookup type on the line above comes from the handle as in every other
            // member.
            object vRetVal = oType.InvokeMember("GetType", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, oParams);
            return ((System.Type)(vRetVal));
        }
    }
}
