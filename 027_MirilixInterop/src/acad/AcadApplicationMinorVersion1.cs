/*
 * Wraps a late-bound application object held in m_oThis and exposes its properties, methods and
 * events as typed .NET members. Apart from MirilixInteropHandle and EventProvider, each property
 * and method calls InvokeMember by name on the wrapped object's runtime type and passes arguments
 * in an object array. Results come back by cast for strings, numbers and enums, inside new wrapper
 * instances for object results, or as raw objects. All events forward to one lazily created event
 * provider, bound to whatever handle m_oThis held when it was first needed. The == operator
 * compares handles by reference, while Equals, GetHashCode, ToString and GetType are forwarded to
 * the wrapped object.
 */
namespace Mirilix.Interop.acad
{
  using System;
  using System.Runtime.InteropServices;
  using System.Runtime.InteropServices.ComTypes;
  
  [TypeLibType(((short)(18)))]
  [Guid("AA46BA8A-9825-40FD-8493-0BA3C4D5CEB5")]
  [ComSourceInterfaces(typeof(_DAcadApplicationEvents))]
  public class AcadApplicationMinorVersion1 : InteropMirilixBase, IAcadApplication, _DAcadApplicationEvents_Event
  {
    /// <summary>
    /// Every late-bound call targets this object. The constructor sets it, and MirilixInteropHandle
    /// can replace it. If it is null, each forwarding member throws NullReferenceException at
    /// m_oThis.GetType().
    /// </summary>
    private object m_oThis;
    /// <summary>
    /// Stays null until the first event add or remove reaches EventProvider.
    /// </summary>
    private _DAcadApplicationEvents_EventProvider m_oEventProvider = null;
    
    /// <summary>
    /// One provider serves every event accessor below. Reading this property creates the provider
    /// when it is missing, so any access counts as creation.
    /// </summary>
    public _DAcadApplicationEvents_EventProvider EventProvider
    {
      get
      {
        // Created once, from whatever m_oThis holds at that moment. Later reads return the same
        // provider, even after MirilixInteropHandle has been set to another object.
        if (m_oEventProvider == null)
        {
          m_oEventProvider = new _DAcadApplicationEvents_EventProvider(m_oThis);
        }
        return m_oEventProvider;
      }
    }
    
    /// <summary>
    /// This accessor and every event accessor below only forward to the event of the same name on
    /// EventProvider. The first add or remove on any of them therefore creates the provider, and a
    /// removal with no earlier subscription creates it too.
    /// </summary>
    public event _DAcadApplicationEvents_SysVarChangedEventHandler SysVarChanged
    {
      add
      {
        EventProvider.SysVarChanged += value;
      }
      remove
      {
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

    /// <summary>
    /// Wraps obj.Value in a new instance, and a null obj throws NullReferenceException when Value
    /// is read. Two casts from the same wrapper give distinct instances that still compare equal
    /// with ==, because == compares handles.
    /// </summary>
    public static explicit operator AcadApplicationMinorVersion1(ObjectWrapper obj)
    {
      return new AcadApplicationMinorVersion1(obj.Value);
    }

    public static bool operator ==(AcadApplicationMinorVersion1 a, AcadApplicationMinorVersion1 b)
    {
      // Covers the same instance and also both sides being null, which counts as equal.
      if (ReferenceEquals(a, b)) return true;
      // The casts to object keep these null checks from calling this operator recursively.
      if (((object) a == null) || ((object) b == null)) return false;
      // Both handles are typed object, so this is a reference comparison. Two wrappers around the
      // same object are equal, while two distinct objects that the wrapped side would call equal
      // are not; Equals covers that case.
      return (a.MirilixInteropHandle == b.MirilixInteropHandle);
    }

    public static bool operator !=(AcadApplicationMinorVersion1 a, AcadApplicationMinorVersion1 b)
    {
      // Defined through == so the two operators can never disagree.
      return !(a == b);
    }

    /// <summary>
    /// The base class gets the same handle, but this class keeps its own copy in m_oThis, and every
    /// member here reads only that copy.
    /// </summary>
    public AcadApplicationMinorVersion1(object acadObjectHandle) : base(acadObjectHandle)
    {
      m_oThis = acadObjectHandle;
    }

    public virtual bool Visible
    {
      get
      {
        // m_oThis is typed object, so this calls System.Object.GetType on the wrapped object, not
        // the GetType declared at the end of this class. GetProperty then reads the property by
        // name at run time, and every member below follows the same pattern.
        System.Type oType = m_oThis.GetType();
        object value = oType.InvokeMember(
                      "Visible",
                      System.Reflection.BindingFlags.GetProperty,
                      null,
                      m_oThis,
                      null);
        // This is an unboxing cast, so a result not boxed as bool throws InvalidCastException.
        return (bool) value;
      }
      set
      {
        System.Type oType = m_oThis.GetType();
        // SetProperty sends the new value as the only element of the argument array, and any
        // result is discarded.
        oType.InvokeMember(
                      "Visible",
                      System.Reflection.BindingFlags.SetProperty,
                      null,
                      m_oThis,
                      new object[] { value });
      }
    }

    public virtual string Name
    {
      get
      {
        System.Type oType = m_oThis.GetType();
        object value = oType.InvokeMember(
                      "Name",
                      System.Reflection.BindingFlags.GetProperty,
                      null,
                      m_oThis,
                      null);
        // Casting a null result to string yields null rather than throwing.
        return (string) value;
      }
    }

    public virtual string Caption
    {
      get
      {
        System.Type oType = m_oThis.GetType();
        object value = oType.InvokeMember(
                      "Caption",
                      System.Reflection.BindingFlags.GetProperty,
                      null,
                      m_oThis,
                      null);
        return (string) value;
      }
    }

    public virtual AcadApplication Application
    {
      get
      {
        System.Type oType = m_oThis.GetType();
        object value = oType.InvokeMember(
                      "Application",
                      System.Reflection.BindingFlags.GetProperty,
                      null,
                      m_oThis,
                      null);
        // Each read builds a new wrapper around the returned object, so repeated reads give
        // different wrapper instances for the same underlying object.
        return new AcadApplication(value);
      }
    }

    public virtual AcadDocument ActiveDocument
    {
      get
      {
        System.Type oType = m_oThis.GetType();
        object value = oType.InvokeMember(
                      "ActiveDocument",
                      System.Reflection.BindingFlags.GetProperty,
                      null,
                      m_oThis,
                      null);
        return new AcadDocument(value);
      }
      set
      {
        System.Type oType = m_oThis.GetType();
        // The wrapper is unwrapped to its handle before being passed. A null value throws
        // NullReferenceException here before any call reaches the wrapped object.
        oType.InvokeMember(
                      "ActiveDocument",
                      System.Reflection.BindingFlags.SetProperty,
                      null,
                      m_oThis,
                      new object[] { value.MirilixInteropHandle });
      }
    }

    public virtual string FullName
    {
      get
      {
        System.Type oType = m_oThis.GetType();
        object value = oType.InvokeMember(
                      "FullName",
                      System.Reflection.BindingFlags.GetProperty,
                      null,
                      m_oThis,
                      null);
        return (string) value;
      }
    }

    public virtual int Height
    {
      get
      {
        System.Type oType = m_oThis.GetType();
        object value = oType.InvokeMember(
                      "Height",
                      System.Reflection.BindingFlags.GetProperty,
                      null,
                      m_oThis,
                      null);
        // This unboxes as int, so a result boxed as any other numeric type throws
        // InvalidCastException.
        return (int) value;
      }
      set
      {
        System.Type oType = m_oThis.GetType();
        // The int is boxed into the argument array unchanged, with no range check on this side.
        oType.InvokeMember(
                      "Height",
                      System.Reflection.BindingFlags.SetProperty,
                      null,
                      m_oThis,
                      new object[] { value });
      }
    }

    public virtual int WindowLeft
    {
      get
      {
        System.Type oType = m_oThis.GetType();
        object value = oType.InvokeMember(
                      "WindowLeft",
                      System.Reflection.BindingFlags.GetProperty,
                      null,
                      m_oThis,
                      null);
        return (int) value;
      }
      set
      {
        System.Type oType = m_oThis.GetType();
        oType.InvokeMember(
                      "WindowLeft",
                      System.Reflection.BindingFlags.SetProperty,
                      null,
                      m_oThis,
                      new object[] { value });
      }
    }

    public virtual string Path
    {
      get
      {
        System.Type oType = m_oThis.GetType();
        object value = oType.InvokeMember(
                      "Path",
                      System.Reflection.BindingFlags.GetProperty,
                      null,
                      m_oThis,
                      null);
        // As with Name, a null result comes back as a null string.
        return (string) value;
      }
    }

    public virtual int LocaleId
    {
      get
      {
        System.Type oType = m_oThis.GetType();
        object value = oType.InvokeMember(
                      "LocaleId",
                      System.Reflection.BindingFlags.GetProperty,
                      null,
                      m_oThis,
                      null);
        return (int) value;
      }
    }

    public virtual int WindowTop
    {
      get
      {
        System.Type oType = m_oThis.GetType();
        object value = oType.InvokeMember(
                      "WindowTop",
                      System.Reflection.BindingFlags.GetProperty,
                      null,
                      m_oThis,
                      null);
        return (int) value;
      }
      set
      {
        System.Type oType = m_oThis.GetType();
        oType.InvokeMember(
                      "WindowTop",
                      System.Reflection.BindingFlags.SetProperty,
                      null,
                      m_oThis,
                      new object[] { value });
      }
    }

    public virtual string Version
    {
      get
      {
        System.Type oType = m_oThis.GetType();
        object value = oType.InvokeMember(
                      "Version",
                      System.Reflection.BindingFlags.GetProperty,
                      null,
                      m_oThis,
                      null);
        return (string) value;
      }
    }

    public virtual int Width
    {
      get
      {
        System.Type oType = m_oThis.GetType();
        object value = oType.InvokeMember(
                      "Width",
                      System.Reflection.BindingFlags.GetProperty,
                      null,
                      m_oThis,
                      null);
        return (int) value;
      }
      set
      {
        System.Type oType = m_oThis.GetType();
        oType.InvokeMember(
                      "Width",
                      System.Reflection.BindingFlags.SetProperty,
                      null,
                      m_oThis,
                      new object[] { value });
      }
    }

    public virtual AcadPreferences Preferences
    {
      get
      {
        System.Type oType = m_oThis.GetType();
        object value = oType.InvokeMember(
                      "Preferences",
                      System.Reflection.BindingFlags.GetProperty,
                      null,
                      m_oThis,
                      null);
        // Each read returns a fresh wrapper, so hold on to the result if it is used more than
        // once.
        return new AcadPreferences(value);
      }
    }

    public virtual bool StatusId
    {
      get
      {
        System.Type oType = m_oThis.GetType();
        object value = oType.InvokeMember(
                      "StatusId",
                      System.Reflection.BindingFlags.GetProperty,
                      null,
                      m_oThis,
                      null);
        // A null result throws NullReferenceException on this unbox, and a result boxed as a
        // non-bool type throws InvalidCastException.
        return (bool) value;
      }
    }

    public virtual object VBE
    {
      get
      {
        System.Type oType = m_oThis.GetType();
        object value = oType.InvokeMember(
                      "VBE",
                      System.Reflection.BindingFlags.GetProperty,
                      null,
                      m_oThis,
                      null);
        // Comes back as the raw object with no wrapper, so callers must work with it by late
        // binding or casting themselves.
        return value;
      }
    }

    public virtual AcadMenuGroups MenuGroups
    {
      get
      {
        System.Type oType = m_oThis.GetType();
        object value = oType.InvokeMember(
                      "MenuGroups",
                      System.Reflection.BindingFlags.GetProperty,
                      null,
                      m_oThis,
                      null);
        return new AcadMenuGroups(value);
      }
    }

    public virtual AcadMenuBar MenuBar
    {
      get
      {
        System.Type oType = m_oThis.GetType();
        object value = oType.InvokeMember(
                      "MenuBar",
                      System.Reflection.BindingFlags.GetProperty,
                      null,
                      m_oThis,
                      null);
        return new AcadMenuBar(value);
      }
    }

    public virtual AcadDocuments Documents
    {
      get
      {
        System.Type oType = m_oThis.GetType();
        object value = oType.InvokeMember(
                      "Documents",
                      System.Reflection.BindingFlags.GetProperty,
                      null,
                      m_oThis,
                      null);
        // Each read wraps the returned collection in a new instance.
        return new AcadDocuments(value);
      }
    }

    public virtual AcWindowState WindowState
    {
      get
      {
        System.Type oType = m_oThis.GetType();
        object value = oType.InvokeMember(
                      "WindowState",
                      System.Reflection.BindingFlags.GetProperty,
                      null,
                      m_oThis,
                      null);
        // Unboxing to the enum works only when the boxed value is this enum or its exact
        // underlying type.
        return (AcWindowState) value;
      }
      set
      {
        System.Type oType = m_oThis.GetType();
        // The enum value is boxed into the array as it is.
        oType.InvokeMember(
                      "WindowState",
                      System.Reflection.BindingFlags.SetProperty,
                      null,
                      m_oThis,
                      new object[] { value });
      }
    }

    public virtual long HWND
    {
      get
      {
        System.Type oType = m_oThis.GetType();
        object value = oType.InvokeMember(
                      "HWND",
                      System.Reflection.BindingFlags.GetProperty,
                      null,
                      m_oThis,
                      null);
        // A boxed value can only be unboxed to its exact type. On a 32-bit process (IntPtr.Size ==
        // 4) the result is expected as a boxed int, so it is unboxed as int and widened; for
        // example, a boxed int 4660 becomes a boxed long 4660 before the final cast.
        if ((System.IntPtr.Size == 4))
        {
          value = ((long) ((int) (value)));
        }
        // On 64-bit the result must already be boxed as long, otherwise this cast throws
        // InvalidCastException.
        return ((long)(value));
      }
    }

    public virtual object MirilixInteropHandle
    {
      get
      {
        return m_oThis;
      }
      set
      {
        // Replacing the handle redirects all later late-bound calls and changes what == compares.
        // It does not rebind an event provider that already exists, and it does not change the
        // handle given to the base constructor.
        m_oThis = value;
      }
    }

    public virtual object ListArx()
    {
      System.Type oType = m_oThis.GetType();
      // A parameterless method gets an empty argument array, and whatever the call returns is
      // passed back as a raw object.
      object value = oType.InvokeMember(
                      "ListArx",
                      System.Reflection.BindingFlags.InvokeMethod,
                      null,
                      m_oThis,
                      new object[] {});
      return value;
    }

    public virtual void LoadArx(string Name)
    {
      System.Type oType = m_oThis.GetType();
      // Name is sent as given, with no null or empty check on this side.
      object[] aoArgs = new object[] {Name};
      oType.InvokeMember(
                      "LoadArx",
                      System.Reflection.BindingFlags.InvokeMethod,
                      null,
                      m_oThis,
                      aoArgs);
    }

    public virtual object GetInterfaceObject(string ProgID)
    {
      System.Type oType = m_oThis.GetType();
      object[] aoArgs = new object[] {ProgID};
      // ProgID is passed through, and the resulting object is returned unwrapped.
      object value = oType.InvokeMember(
                      "GetInterfaceObject",
                      System.Reflection.BindingFlags.InvokeMethod,
                      null,
                      m_oThis,
                      aoArgs);
      return value;
    }

    public virtual void UnloadArx(string Name)
    {
      System.Type oType = m_oThis.GetType();
      object[] aoArgs = new object[] {Name};
      // Any value the call returns is discarded.
      oType.InvokeMember(
                      "UnloadArx",
                      System.Reflection.BindingFlags.InvokeMethod,
                      null,
                      m_oThis,
                      aoArgs);
    }

    public virtual void Update()
    {
      System.Type oType = m_oThis.GetType();
      // Nothing is returned or checked after the call.
      oType.InvokeMember(
                      "Update",
                      System.Reflection.BindingFlags.InvokeMethod,
                      null,
                      m_oThis,
                      new object[] {});
    }

    public virtual void Quit()
    {
      System.Type oType = m_oThis.GetType();
      // After this call, later members still target the same handle; nothing here clears m_oThis.
      oType.InvokeMember(
                      "Quit",
                      System.Reflection.BindingFlags.InvokeMethod,
                      null,
                      m_oThis,
                      new object[] {});
    }

    public virtual void Zoom(
                        int Type,
                        ref object vParams)
    {
      System.Type oType = m_oThis.GetType();
      // vParams is copied into the array, so the call acts on the array element and not on the
      // caller's variable.
      object[] aoArgs = new object[] {Type, vParams};
      // The modifier covers both arguments. Setting index 1 marks vParams as by-reference, so the
      // late-bound call can write a new value back into aoArgs[1], while Type stays by-value.
      System.Reflection.ParameterModifier oModifier = new System.Reflection.ParameterModifier(2);
      oModifier[1] = true;
      System.Reflection.ParameterModifier[] aoModifiers = new System.Reflection.ParameterModifier[] {oModifier};
      oType.InvokeMember(
                      "Zoom",
                      System.Reflection.BindingFlags.InvokeMethod,
                      null,
                      m_oThis,
                      aoArgs,
                      aoModifiers,
                      System.Globalization.CultureInfo.CurrentCulture,
                      null);
      // Copies the possibly changed element back to the caller. Without this step, any value the
      // call wrote would stay in the local array and be lost.
      vParams = aoArgs[1];
    }

    public virtual void LoadDVB(string Name)
    {
      System.Type oType = m_oThis.GetType();
      // The name is forwarded unchanged, and any result is discarded.
      object[] aoArgs = new object[] {Name};
      oType.InvokeMember(
                      "LoadDVB",
                      System.Reflection.BindingFlags.InvokeMethod,
                      null,
                      m_oThis,
                      aoArgs);
    }

    public virtual void UnloadDVB(string Name)
    {
      System.Type oType = m_oThis.GetType();
      object[] aoArgs = new object[] {Name};
      oType.InvokeMember(
                      "UnloadDVB",
                      System.Reflection.BindingFlags.InvokeMethod,
                      null,
                      m_oThis,
                      aoArgs);
    }

    public virtual void Eval(string Expression)
    {
      System.Type oType = m_oThis.GetType();
      // The expression is sent as a single string, and any value the call returns is dropped.
      object[] aoArgs = new object[] {Expression};
      oType.InvokeMember(
                      "Eval",
                      System.Reflection.BindingFlags.InvokeMethod,
                      null,
                      m_oThis,
                      aoArgs);
    }

    public virtual void RunMacro(string MacroPath)
    {
      System.Type oType = m_oThis.GetType();
      // MacroPath is forwarded unchanged, with no check on this side.
      object[] aoArgs = new object[] {MacroPath};
      oType.InvokeMember(
                      "RunMacro",
                      System.Reflection.BindingFlags.InvokeMethod,
                      null,
                      m_oThis,
                      aoArgs);
    }

    public virtual void ZoomExtents()
    {
      System.Type oType = m_oThis.GetType();
      // The call has no arguments and no result.
      oType.InvokeMember(
                      "ZoomExtents",
                      System.Reflection.BindingFlags.InvokeMethod,
                      null,
                      m_oThis,
                      new object[] {});
    }

    public virtual void ZoomAll()
    {
      System.Type oType = m_oThis.GetType();
      oType.InvokeMember(
                      "ZoomAll",
                      System.Reflection.BindingFlags.InvokeMethod,
                      null,
                      m_oThis,
                      new object[] {});
    }

    public virtual void ZoomCenter(
                        object Center,
                        double Magnify)
    {
      System.Type oType = m_oThis.GetType();
      // Center is passed as whatever object the caller supplies, and Magnify is boxed as a double.
      object[] aoArgs = new object[] {Center, Magnify};
      oType.InvokeMember(
                      "ZoomCenter",
                      System.Reflection.BindingFlags.InvokeMethod,
                      null,
                      m_oThis,
                      aoArgs);
    }

    public virtual void ZoomScaled(
                        double scale,
                        AcZoomScaleType ScaleType)
    {
      System.Type oType = m_oThis.GetType();
      // The scale is boxed as a double and the enum is boxed as itself, in the order the wrapped
      // method receives them.
      object[] aoArgs = new object[] {scale, ScaleType};
      oType.InvokeMember(
                      "ZoomScaled",
                      System.Reflection.BindingFlags.InvokeMethod,
                      null,
                      m_oThis,
                      aoArgs);
    }

    public virtual void ZoomWindow(
                        object LowerLeft,
                        object UpperRight)
    {
      System.Type oType = m_oThis.GetType();
      // Both corner objects are passed through without conversion.
      object[] aoArgs = new object[] {LowerLeft, UpperRight};
      oType.InvokeMember(
                      "ZoomWindow",
                      System.Reflection.BindingFlags.InvokeMethod,
                      null,
                      m_oThis,
                      aoArgs);
    }

    public virtual void ZoomPickWindow()
    {
      System.Type oType = m_oThis.GetType();
      oType.InvokeMember(
                      "ZoomPickWindow",
                      System.Reflection.BindingFlags.InvokeMethod,
                      null,
                      m_oThis,
                      new object[] {});
    }

    public virtual AcadState GetAcadState()
    {
      System.Type oType = m_oThis.GetType();
      object value = oType.InvokeMember(
                      "GetAcadState",
                      System.Reflection.BindingFlags.InvokeMethod,
                      null,
                      m_oThis,
                      new object[] {});
      
      // The state object is wrapped in a new AcadState on every call.
      return new AcadState(value);
    }

    public virtual void ZoomPrevious()
    {
      System.Type oType = m_oThis.GetType();
      oType.InvokeMember(
                      "ZoomPrevious",
                      System.Reflection.BindingFlags.InvokeMethod,
                      null,
                      m_oThis,
                      new object[] {});
    }

    public virtual string ToString()
    {
      System.Type oType = m_oThis.GetType();
      // Invokes the wrapped object's own ToString by name. A null result comes back as null, and a
      // non-string result throws InvalidCastException.
      object value = oType.InvokeMember(
                      "ToString",
                      System.Reflection.BindingFlags.InvokeMethod,
                      null,
                      m_oThis,
                      new object[] {});
      return (string) value;
    }

    public virtual object GetLifetimeService()
    {
      System.Type oType = m_oThis.GetType();
      // The lifetime object is returned raw.
      object value = oType.InvokeMember(
                      "GetLifetimeService",
                      System.Reflection.BindingFlags.InvokeMethod,
                      null,
                      m_oThis,
                      new object[] {});
      return value;
    }

    public virtual object InitializeLifetimeService()
    {
      System.Type oType = m_oThis.GetType();
      object value = oType.InvokeMember(
                      "InitializeLifetimeService",
                      System.Reflection.BindingFlags.InvokeMethod,
                      null,
                      m_oThis,
                      new object[] {});
      return value;
    }

    public virtual System.Runtime.Remoting.ObjRef CreateObjRef(System.Type requestedType)
    {
      System.Type oType = m_oThis.GetType();
      // requestedType is passed as the only argument, and the result must be an ObjRef or the cast
      // throws.
      object[] aoArgs = new object[] {requestedType};
      object value = oType.InvokeMember(
                      "CreateObjRef",
                      System.Reflection.BindingFlags.InvokeMethod,
                      null,
                      m_oThis,
                      aoArgs);
      return (System.Runtime.Remoting.ObjRef) value;
    }

    public virtual bool Equals(object obj)
    {
      System.Type oType = m_oThis.GetType();
      // If obj is this wrapper type, it is unwrapped so that the wrapped object compares against
      // another underlying object. Anything else, including null, is passed unchanged.
      object[] aoArgs = new object[] {obj is AcadApplicationMinorVersion1 ? ((AcadApplicationMinorVersion1)obj).MirilixInteropHandle : obj};
      object value = oType.InvokeMember(
                      "Equals",
                      System.Reflection.BindingFlags.InvokeMethod,
                      null,
                      m_oThis,
                      aoArgs);
      return (bool) value;
    }

    public virtual int GetHashCode()
    {
      System.Type oType = m_oThis.GetType();
      // The hash comes from the wrapped object, so wrappers around the same handle give the same
      // value.
      object value = oType.InvokeMember(
                      "GetHashCode",
                      System.Reflection.BindingFlags.InvokeMethod,
                      null,
                      m_oThis,
                      new object[] {});
      return (int) value;
    }

    public virtual System.Type GetType()
    {
      System.Type oType = m_oThis.GetType();
      // Returns the Type that the wrapped object reports from its own GetType member, not this
      // wrapper's type. The line above still uses Object.GetType to find where to invoke.
      object value = oType.InvokeMember(
                      "GetType",
                      System.Reflection.BindingFlags.InvokeMethod,
                      null,
                      m_oThis,
                      new object[] {});
      return (System.Type) value;
    }
  }
}
