/*
 * Wraps a late-bound viewport object and exposes it through typed properties and methods. Each
 * member gets the held object's runtime type and calls InvokeMember with a member name string.
 * Scalar results are unboxed with casts. Results that have a wrapper type (database, color,
 * hyperlinks, views, dictionary) are wrapped anew on every call, and wrapper arguments are
 * unwrapped to their handles before they are passed on. The handle lives in m_oThis; it is set by
 * the constructor, can be swapped through MirilixInteropHandle and is read afresh on each call,
 * while the event provider binds to it once. Out parameters travel through a by-ref
 * ParameterModifier and are read back from the argument array after the call.
 */
namespace Mirilix.Interop.acad
{
  using System;
  using System.Reflection;
  using System.Runtime.InteropServices;

  /// <summary>
  /// ComSourceInterfaces names IAcadObjectEvents as the interface whose events this class raises to
  /// COM clients, and the fixed Guid gives the class a stable COM class identity.
  /// </summary>
  [ComSourceInterfaces(typeof(IAcadObjectEvents))]
  [Guid("F7550EB8-29C3-498F-A0FE-F41F6652C879")]
  public class AcadPViewport : InteropMirilixBase, IAcadPViewport, IAcadEntity, IAcadObject, IAcadObjectEvents_Event
  {
    /// <summary>
    /// This is the object that every forwarding property and method calls through. If it is null,
    /// each of them throws NullReferenceException at its GetType call before anything is invoked.
    /// </summary>
    object m_oThis;
    /// <summary>
    /// Stays null until EventProvider is first read, which happens the first time a Modified
    /// handler is added or removed.
    /// </summary>
    private IAcadObjectEvents_EventProvider m_oEventProvider;

    /// <summary>
    /// Backs the Modified event and can also be read directly. Both routes share the single
    /// provider instance cached in m_oEventProvider.
    /// </summary>
    public IAcadObjectEvents_EventProvider EventProvider
    {
        get
        {
            // The provider is created on first use and bound to the handle held at that moment.
            // Replacing MirilixInteropHandle later does not rebind it, so events keep coming from
            // the earlier object.
            if (m_oEventProvider == null)
            {
              m_oEventProvider = new IAcadObjectEvents_EventProvider(m_oThis);
            }

            return m_oEventProvider;
        }
    }

    /// <summary>
    /// Handlers are not stored in this class; they go straight to the provider. So the first add or
    /// remove is what creates the provider and binds it to whatever handle m_oThis holds at that
    /// moment.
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
    /// Wraps obj.Value without checking what it is. An object that lacks the viewport members is
    /// only noticed when a later InvokeMember call cannot resolve the requested name and throws at
    /// run time.
    /// </summary>
    public static explicit operator AcadPViewport(ObjectWrapper obj)
    {
      return new AcadPViewport(obj.Value);
    }

    /// <summary>
    /// Two wrappers are equal when they hold the same handle reference. For example, new
    /// AcadPViewport(h) == new AcadPViewport(h) is true, even though the two wrappers are distinct
    /// objects.
    /// </summary>
    public static bool operator == (AcadPViewport a, AcadPViewport b)
    {
      // Handles two cases: the same wrapper on both sides, and null on both sides. So null == null
      // is true without reading any handle.
      if (ReferenceEquals(a, b))
      {
        return true;
      }

      // The casts to object keep this check from calling this operator again and recursing. If
      // exactly one side is null, the result is false.
      if (((object) a == null) || ((object) b == null))
      {
        return false;
      }

      // Both handles are typed object, so this is a reference comparison and not a call to the
      // handles' Equals. Distinct handle references compare unequal here even if their own Equals
      // would return true.
      return a.MirilixInteropHandle == b.MirilixInteropHandle;
    }

    public static bool operator != (AcadPViewport a, AcadPViewport b)
    {
      // Written as the negation of == so that the two operators always agree, including when one
      // or both sides are null.
      return !(a == b);
    }

    /// <summary>
    /// The base constructor receives the same handle. This class also keeps its own reference in
    /// m_oThis, which is what every member below reads.
    /// </summary>
    public AcadPViewport(object acadObjectHandle) : base(acadObjectHandle) 
    {
        m_oThis = acadObjectHandle;
    }

#region IAcadPViewport Members

    /// <summary>
    /// Every property below follows one pattern: read m_oThis's runtime type, call InvokeMember
    /// with GetProperty or SetProperty and a literal name, then cast or wrap the result. The
    /// string, not the C# property name, decides which member is reached.
    /// </summary>
    public virtual string Handle { get 
	{
	   Type type = m_oThis.GetType();
	   // Passing null for the argument array means no index arguments are sent with the property
	   // read.
	   object val = type.InvokeMember("Handle", BindingFlags.GetProperty, null, m_oThis, null);
	   // A null result casts to a null string without error. A non-string result throws
	   // InvalidCastException here.
	   return (string)val;
      	}}

    public virtual string ObjectName { get 
	{
	   Type type = m_oThis.GetType();
	   object val = type.InvokeMember("ObjectName", BindingFlags.GetProperty, null, m_oThis, null);
	   return (string)val;
      	}}

    /// <summary>
    /// The unboxing cast below succeeds only if the returned box holds a long exactly. A boxed int
    /// of 42 would throw InvalidCastException instead of widening to 42L; the same rule applies to
    /// OwnerID and LabelBlockId.
    /// </summary>
    public virtual long ObjectID { get 
	{
	   Type type = m_oThis.GetType();
	   object val = type.InvokeMember("ObjectID", BindingFlags.GetProperty, null, m_oThis, null);
	   return (long)val;
      	}}

    /// <summary>
    /// Returned exactly as received, with no wrapper. The same holds for Document and for the
    /// point-valued properties further down.
    /// </summary>
    public virtual object Application { get 
	{
	   Type type = m_oThis.GetType();
	   object val = type.InvokeMember("Application", BindingFlags.GetProperty, null, m_oThis, null);
	   return (object)val;
      	}}

    public virtual AcadDatabase Database { get 
	{
	   Type type = m_oThis.GetType();
	   object val = type.InvokeMember("Database", BindingFlags.GetProperty, null, m_oThis, null);
	   // Each read builds a new AcadDatabase around the returned object, so two reads give two
	   // different wrapper instances. Use == to compare them, because it looks at the handles.
	   return new AcadDatabase(val);
      	}}

    /// <summary>
    /// The cast to bool requires a boxed bool. A null result throws NullReferenceException when it
    /// is unboxed.
    /// </summary>
    public virtual bool HasExtensionDictionary { get 
	{
	   Type type = m_oThis.GetType();
	   object val = type.InvokeMember("HasExtensionDictionary", BindingFlags.GetProperty, null, m_oThis, null);
	   return (bool)val;
      	}}

    public virtual long OwnerID { get 
	{
	   Type type = m_oThis.GetType();
	   object val = type.InvokeMember("OwnerID", BindingFlags.GetProperty, null, m_oThis, null);
	   return (long)val;
      	}}

    public virtual object Document { get 
	{
	   Type type = m_oThis.GetType();
	   object val = type.InvokeMember("Document", BindingFlags.GetProperty, null, m_oThis, null);
	   return (object)val;
      	}}

    public virtual AcadAcCmColor TrueColor { get 
	{
	   Type type = m_oThis.GetType();
	   object val = type.InvokeMember("TrueColor", BindingFlags.GetProperty, null, m_oThis, null);
	   // A new AcadAcCmColor is created for every read. Changes made through it reach the handle
	   // it wraps, not a copy held here.
	   return new AcadAcCmColor(val);
      	} 
	set
	{
	   Type type = m_oThis.GetType();
	   // The setter unwraps the color to its handle before the call. A null value throws
	   // NullReferenceException at this line, so nothing is sent to the held object.
	   type.InvokeMember("TrueColor", BindingFlags.SetProperty, null, m_oThis, new object [] { value.MirilixInteropHandle });
	}}

    public virtual string Layer { get 
	{
	   Type type = m_oThis.GetType();
	   object val = type.InvokeMember("Layer", BindingFlags.GetProperty, null, m_oThis, null);
	   return (string)val;
      	} 
	set
	{
	   Type type = m_oThis.GetType();
	   // Strings are passed through unchanged. Checking and rejecting names is left entirely to
	   // the held object.
	   type.InvokeMember("Layer", BindingFlags.SetProperty, null, m_oThis, new object [] { value });
	}}

    public virtual string Linetype { get 
	{
	   Type type = m_oThis.GetType();
	   object val = type.InvokeMember("Linetype", BindingFlags.GetProperty, null, m_oThis, null);
	   return (string)val;
      	} 
	set
	{
	   Type type = m_oThis.GetType();
	   type.InvokeMember("Linetype", BindingFlags.SetProperty, null, m_oThis, new object [] { value });
	}}

    public virtual double LinetypeScale { get 
	{
	   Type type = m_oThis.GetType();
	   object val = type.InvokeMember("LinetypeScale", BindingFlags.GetProperty, null, m_oThis, null);
	   return (double)val;
      	} 
	set
	{
	   Type type = m_oThis.GetType();
	   type.InvokeMember("LinetypeScale", BindingFlags.SetProperty, null, m_oThis, new object [] { value });
	}}

    public virtual bool Visible { get 
	{
	   Type type = m_oThis.GetType();
	   object val = type.InvokeMember("Visible", BindingFlags.GetProperty, null, m_oThis, null);
	   return (bool)val;
      	} 
	set
	{
	   Type type = m_oThis.GetType();
	   type.InvokeMember("Visible", BindingFlags.SetProperty, null, m_oThis, new object [] { value });
	}}

    public virtual string PlotStyleName { get 
	{
	   Type type = m_oThis.GetType();
	   object val = type.InvokeMember("PlotStyleName", BindingFlags.GetProperty, null, m_oThis, null);
	   return (string)val;
      	} 
	set
	{
	   Type type = m_oThis.GetType();
	   type.InvokeMember("PlotStyleName", BindingFlags.SetProperty, null, m_oThis, new object [] { value });
	}}

    /// <summary>
    /// The enum is boxed in both directions. The getter's cast expects a box that the runtime
    /// accepts as ACAD_LWEIGHT.
    /// </summary>
    public virtual ACAD_LWEIGHT Lineweight { get 
	{
	   Type type = m_oThis.GetType();
	   object val = type.InvokeMember("Lineweight", BindingFlags.GetProperty, null, m_oThis, null);
	   return (ACAD_LWEIGHT)val;
      	} 
	set
	{
	   Type type = m_oThis.GetType();
	   type.InvokeMember("Lineweight", BindingFlags.SetProperty, null, m_oThis, new object [] { value });
	}}

    public virtual string EntityTransparency { get 
	{
	   Type type = m_oThis.GetType();
	   object val = type.InvokeMember("EntityTransparency", BindingFlags.GetProperty, null, m_oThis, null);
	   return (string)val;
      	} 
	set
	{
	   Type type = m_oThis.GetType();
	   type.InvokeMember("EntityTransparency", BindingFlags.SetProperty, null, m_oThis, new object [] { value });
	}}

    /// <summary>
    /// Like Database, this wraps the returned collection anew on every read.
    /// </summary>
    public virtual AcadHyperlinks Hyperlinks { get 
	{
	   Type type = m_oThis.GetType();
	   object val = type.InvokeMember("Hyperlinks", BindingFlags.GetProperty, null, m_oThis, null);
	   return new AcadHyperlinks(val);
      	}}

    public virtual string Material { get 
	{
	   Type type = m_oThis.GetType();
	   object val = type.InvokeMember("Material", BindingFlags.GetProperty, null, m_oThis, null);
	   return (string)val;
      	} 
	set
	{
	   Type type = m_oThis.GetType();
	   type.InvokeMember("Material", BindingFlags.SetProperty, null, m_oThis, new object [] { value });
	}}

    public virtual string EntityName { get 
	{
	   Type type = m_oThis.GetType();
	   object val = type.InvokeMember("EntityName", BindingFlags.GetProperty, null, m_oThis, null);
	   return (string)val;
      	}}

    public virtual int EntityType { get 
	{
	   Type type = m_oThis.GetType();
	   object val = type.InvokeMember("EntityType", BindingFlags.GetProperty, null, m_oThis, null);
	   return (int)val;
      	}}

    /// <summary>
    /// The member name here is the lower-case string "color". Lookup uses this string exactly as
    /// written, independent of the other properties.
    /// </summary>
    public virtual ACAD_COLOR color { get 
	{
	   Type type = m_oThis.GetType();
	   object val = type.InvokeMember("color", BindingFlags.GetProperty, null, m_oThis, null);
	   return (ACAD_COLOR)val;
      	} 
	set
	{
	   Type type = m_oThis.GetType();
	   type.InvokeMember("color", BindingFlags.SetProperty, null, m_oThis, new object [] { value });
	}}

    /// <summary>
    /// Points move as untyped objects in both directions. No array shape or element type is checked
    /// or converted here.
    /// </summary>
    public virtual object Center { get 
	{
	   Type type = m_oThis.GetType();
	   object val = type.InvokeMember("Center", BindingFlags.GetProperty, null, m_oThis, null);
	   return (object)val;
      	} 
	set
	{
	   Type type = m_oThis.GetType();
	   type.InvokeMember("Center", BindingFlags.SetProperty, null, m_oThis, new object [] { value });
	}}

    public virtual object Direction { get 
	{
	   Type type = m_oThis.GetType();
	   object val = type.InvokeMember("Direction", BindingFlags.GetProperty, null, m_oThis, null);
	   return (object)val;
      	} 
	set
	{
	   Type type = m_oThis.GetType();
	   type.InvokeMember("Direction", BindingFlags.SetProperty, null, m_oThis, new object [] { value });
	}}

    public virtual bool GridOn { get 
	{
	   Type type = m_oThis.GetType();
	   object val = type.InvokeMember("GridOn", BindingFlags.GetProperty, null, m_oThis, null);
	   return (bool)val;
      	} 
	set
	{
	   Type type = m_oThis.GetType();
	   type.InvokeMember("GridOn", BindingFlags.SetProperty, null, m_oThis, new object [] { value });
	}}

    /// <summary>
    /// The Height and Width setters pass doubles through unchanged. Any range checking happens only
    /// in the held object.
    /// </summary>
    public virtual double Height { get 
	{
	   Type type = m_oThis.GetType();
	   object val = type.InvokeMember("Height", BindingFlags.GetProperty, null, m_oThis, null);
	   return (double)val;
      	} 
	set
	{
	   Type type = m_oThis.GetType();
	   type.InvokeMember("Height", BindingFlags.SetProperty, null, m_oThis, new object [] { value });
	}}

    public virtual double Width { get 
	{
	   Type type = m_oThis.GetType();
	   object val = type.InvokeMember("Width", BindingFlags.GetProperty, null, m_oThis, null);
	   return (double)val;
      	} 
	set
	{
	   Type type = m_oThis.GetType();
	   type.InvokeMember("Width", BindingFlags.SetProperty, null, m_oThis, new object [] { value });
	}}

    public virtual bool ViewportOn { get 
	{
	   Type type = m_oThis.GetType();
	   object val = type.InvokeMember("ViewportOn", BindingFlags.GetProperty, null, m_oThis, null);
	   return (bool)val;
      	} 
	set
	{
	   Type type = m_oThis.GetType();
	   type.InvokeMember("ViewportOn", BindingFlags.SetProperty, null, m_oThis, new object [] { value });
	}}

    /// <summary>
    /// Read-only here: only a getter is defined, so Clipped cannot be set through this wrapper.
    /// </summary>
    public virtual bool Clipped { get 
	{
	   Type type = m_oThis.GetType();
	   object val = type.InvokeMember("Clipped", BindingFlags.GetProperty, null, m_oThis, null);
	   return (bool)val;
      	}}

    public virtual bool DisplayLocked { get 
	{
	   Type type = m_oThis.GetType();
	   object val = type.InvokeMember("DisplayLocked", BindingFlags.GetProperty, null, m_oThis, null);
	   return (bool)val;
      	} 
	set
	{
	   Type type = m_oThis.GetType();
	   type.InvokeMember("DisplayLocked", BindingFlags.SetProperty, null, m_oThis, new object [] { value });
	}}

    /// <summary>
    /// This property and StandardScale2 below are forwarded separately by name. This one is cast to
    /// the AcViewportScale enum, while StandardScale2 is cast to int.
    /// </summary>
    public virtual AcViewportScale StandardScale { get 
	{
	   Type type = m_oThis.GetType();
	   object val = type.InvokeMember("StandardScale", BindingFlags.GetProperty, null, m_oThis, null);
	   return (AcViewportScale)val;
      	} 
	set
	{
	   Type type = m_oThis.GetType();
	   type.InvokeMember("StandardScale", BindingFlags.SetProperty, null, m_oThis, new object [] { value });
	}}

    /// <summary>
    /// The scale is forwarded as a raw double. Nothing here converts between it and StandardScale.
    /// </summary>
    public virtual double CustomScale { get 
	{
	   Type type = m_oThis.GetType();
	   object val = type.InvokeMember("CustomScale", BindingFlags.GetProperty, null, m_oThis, null);
	   return (double)val;
      	} 
	set
	{
	   Type type = m_oThis.GetType();
	   type.InvokeMember("CustomScale", BindingFlags.SetProperty, null, m_oThis, new object [] { value });
	}}

    public virtual string StyleSheet { get 
	{
	   Type type = m_oThis.GetType();
	   object val = type.InvokeMember("StyleSheet", BindingFlags.GetProperty, null, m_oThis, null);
	   return (string)val;
      	} 
	set
	{
	   Type type = m_oThis.GetType();
	   type.InvokeMember("StyleSheet", BindingFlags.SetProperty, null, m_oThis, new object [] { value });
	}}

    public virtual bool UCSPerViewport { get 
	{
	   Type type = m_oThis.GetType();
	   object val = type.InvokeMember("UCSPerViewport", BindingFlags.GetProperty, null, m_oThis, null);
	   return (bool)val;
      	} 
	set
	{
	   Type type = m_oThis.GetType();
	   type.InvokeMember("UCSPerViewport", BindingFlags.SetProperty, null, m_oThis, new object [] { value });
	}}

    /// <summary>
    /// Same untyped point handling as Center. Whatever object the held object returns is handed
    /// back as is.
    /// </summary>
    public virtual object SnapBasePoint { get 
	{
	   Type type = m_oThis.GetType();
	   object val = type.InvokeMember("SnapBasePoint", BindingFlags.GetProperty, null, m_oThis, null);
	   return (object)val;
      	} 
	set
	{
	   Type type = m_oThis.GetType();
	   type.InvokeMember("SnapBasePoint", BindingFlags.SetProperty, null, m_oThis, new object [] { value });
	}}

    public virtual bool SnapOn { get 
	{
	   Type type = m_oThis.GetType();
	   object val = type.InvokeMember("SnapOn", BindingFlags.GetProperty, null, m_oThis, null);
	   return (bool)val;
      	} 
	set
	{
	   Type type = m_oThis.GetType();
	   type.InvokeMember("SnapOn", BindingFlags.SetProperty, null, m_oThis, new object [] { value });
	}}

    public virtual double SnapRotationAngle { get 
	{
	   Type type = m_oThis.GetType();
	   object val = type.InvokeMember("SnapRotationAngle", BindingFlags.GetProperty, null, m_oThis, null);
	   return (double)val;
      	} 
	set
	{
	   Type type = m_oThis.GetType();
	   type.InvokeMember("SnapRotationAngle", BindingFlags.SetProperty, null, m_oThis, new object [] { value });
	}}

    public virtual bool UCSIconOn { get 
	{
	   Type type = m_oThis.GetType();
	   object val = type.InvokeMember("UCSIconOn", BindingFlags.GetProperty, null, m_oThis, null);
	   return (bool)val;
      	} 
	set
	{
	   Type type = m_oThis.GetType();
	   type.InvokeMember("UCSIconOn", BindingFlags.SetProperty, null, m_oThis, new object [] { value });
	}}

    public virtual bool UCSIconAtOrigin { get 
	{
	   Type type = m_oThis.GetType();
	   object val = type.InvokeMember("UCSIconAtOrigin", BindingFlags.GetProperty, null, m_oThis, null);
	   return (bool)val;
      	} 
	set
	{
	   Type type = m_oThis.GetType();
	   type.InvokeMember("UCSIconAtOrigin", BindingFlags.SetProperty, null, m_oThis, new object [] { value });
	}}

    public virtual double TwistAngle { get 
	{
	   Type type = m_oThis.GetType();
	   object val = type.InvokeMember("TwistAngle", BindingFlags.GetProperty, null, m_oThis, null);
	   return (double)val;
      	} 
	set
	{
	   Type type = m_oThis.GetType();
	   type.InvokeMember("TwistAngle", BindingFlags.SetProperty, null, m_oThis, new object [] { value });
	}}

    public virtual double LensLength { get 
	{
	   Type type = m_oThis.GetType();
	   object val = type.InvokeMember("LensLength", BindingFlags.GetProperty, null, m_oThis, null);
	   return (double)val;
      	} 
	set
	{
	   Type type = m_oThis.GetType();
	   type.InvokeMember("LensLength", BindingFlags.SetProperty, null, m_oThis, new object [] { value });
	}}

    public virtual bool RemoveHiddenLines { get 
	{
	   Type type = m_oThis.GetType();
	   object val = type.InvokeMember("RemoveHiddenLines", BindingFlags.GetProperty, null, m_oThis, null);
	   return (bool)val;
      	} 
	set
	{
	   Type type = m_oThis.GetType();
	   type.InvokeMember("RemoveHiddenLines", BindingFlags.SetProperty, null, m_oThis, new object [] { value });
	}}

    public virtual object Target { get 
	{
	   Type type = m_oThis.GetType();
	   object val = type.InvokeMember("Target", BindingFlags.GetProperty, null, m_oThis, null);
	   return (object)val;
      	} 
	set
	{
	   Type type = m_oThis.GetType();
	   type.InvokeMember("Target", BindingFlags.SetProperty, null, m_oThis, new object [] { value });
	}}

    public virtual int ArcSmoothness { get 
	{
	   Type type = m_oThis.GetType();
	   object val = type.InvokeMember("ArcSmoothness", BindingFlags.GetProperty, null, m_oThis, null);
	   return (int)val;
      	} 
	set
	{
	   Type type = m_oThis.GetType();
	   type.InvokeMember("ArcSmoothness", BindingFlags.SetProperty, null, m_oThis, new object [] { value });
	}}

    public virtual int VisualStyle { get 
	{
	   Type type = m_oThis.GetType();
	   object val = type.InvokeMember("VisualStyle", BindingFlags.GetProperty, null, m_oThis, null);
	   return (int)val;
      	} 
	set
	{
	   Type type = m_oThis.GetType();
	   type.InvokeMember("VisualStyle", BindingFlags.SetProperty, null, m_oThis, new object [] { value });
	}}

    public virtual int ShadePlot { get 
	{
	   Type type = m_oThis.GetType();
	   object val = type.InvokeMember("ShadePlot", BindingFlags.GetProperty, null, m_oThis, null);
	   return (int)val;
      	} 
	set
	{
	   Type type = m_oThis.GetType();
	   type.InvokeMember("ShadePlot", BindingFlags.SetProperty, null, m_oThis, new object [] { value });
	}}

    /// <summary>
    /// The getter wraps the returned view in a new AcadView.
    /// </summary>
    public virtual AcadView ModelView { get 
	{
	   Type type = m_oThis.GetType();
	   object val = type.InvokeMember("ModelView", BindingFlags.GetProperty, null, m_oThis, null);
	   return new AcadView(val);
      	} 
	set
	{
	   Type type = m_oThis.GetType();
	   // The setter unwraps the view to its handle. A null value throws NullReferenceException
	   // before the call is made; the same is true of SheetView.
	   type.InvokeMember("ModelView", BindingFlags.SetProperty, null, m_oThis, new object [] { value.MirilixInteropHandle });
	}}

    public virtual AcadView SheetView { get 
	{
	   Type type = m_oThis.GetType();
	   object val = type.InvokeMember("SheetView", BindingFlags.GetProperty, null, m_oThis, null);
	   return new AcadView(val);
      	} 
	set
	{
	   Type type = m_oThis.GetType();
	   type.InvokeMember("SheetView", BindingFlags.SetProperty, null, m_oThis, new object [] { value.MirilixInteropHandle });
	}}

    public virtual long LabelBlockId { get 
	{
	   Type type = m_oThis.GetType();
	   object val = type.InvokeMember("LabelBlockId", BindingFlags.GetProperty, null, m_oThis, null);
	   return (long)val;
      	} 
	set
	{
	   Type type = m_oThis.GetType();
	   type.InvokeMember("LabelBlockId", BindingFlags.SetProperty, null, m_oThis, new object [] { value });
	}}

    /// <summary>
    /// Read-only flag, forwarded by name like the other getters.
    /// </summary>
    public virtual bool HasSheetView { get 
	{
	   Type type = m_oThis.GetType();
	   object val = type.InvokeMember("HasSheetView", BindingFlags.GetProperty, null, m_oThis, null);
	   return (bool)val;
      	}}

    /// <summary>
    /// Returned as a plain int, while StandardScale returns the enum. Both are separate members on
    /// the held object.
    /// </summary>
    public virtual int StandardScale2 { get 
	{
	   Type type = m_oThis.GetType();
	   object val = type.InvokeMember("StandardScale2", BindingFlags.GetProperty, null, m_oThis, null);
	   return (int)val;
      	} 
	set
	{
	   Type type = m_oThis.GetType();
	   type.InvokeMember("StandardScale2", BindingFlags.SetProperty, null, m_oThis, new object [] { value });
	}}

    public virtual bool LayerPropertyOverrides { get 
	{
	   Type type = m_oThis.GetType();
	   object val = type.InvokeMember("LayerPropertyOverrides", BindingFlags.GetProperty, null, m_oThis, null);
	   return (bool)val;
      	}}

    /// <summary>
    /// Setting this retargets every forwarding member, because each one reads m_oThis when it is
    /// called. It is also what == and Equals compare. A subclass that overrides this getter changes
    /// what those comparisons see but not where members forward, since members read the field
    /// directly.
    /// </summary>
    public virtual object MirilixInteropHandle
    {
        get { return this.m_oThis; }
        set { this.m_oThis = value; }
    }

    /// <summary>
    /// Reflection cannot bind C# out variables directly. Instead the values go into an object
    /// array, the by-ref flags mark both slots, and the results are read back from the array after
    /// the call.
    /// </summary>
    public virtual void GetGridSpacing(out double XSpacing, out double YSpacing)
    {
	   // Both out parameters must be definitely assigned before they can be copied into the array,
	   // so they start at 0.0.
	   XSpacing = default(double);
	   YSpacing = default(double);
	   Type type = m_oThis.GetType();
	   // The array holds boxed copies of the locals. The call writes into these array slots, not
	   // into XSpacing or YSpacing.
	   object [] paramList = new object [] { XSpacing, YSpacing };
	   // A ParameterModifier has one flag per argument, and its size must match the argument
	   // count, which is two here. Both flags are true because both slots carry results back.
	   ParameterModifier paramByRef = new ParameterModifier(2); 
	   paramByRef[0] = true;
	   paramByRef[1] = true;
	   ParameterModifier [] modifiers = new ParameterModifier [] { paramByRef };
	   // This overload is needed to pass the modifiers. The default binder is used (null), with
	   // the current culture and no named parameters.
	   type.InvokeMember("GetGridSpacing", BindingFlags.InvokeMethod, null, m_oThis, paramList, modifiers, System.Globalization.CultureInfo.CurrentCulture, null);
	   // Copies the results out of the array. Without these two lines the out parameters would
	   // stay 0.0. Each cast expects a boxed double.
	   XSpacing = (double)paramList[0];
	   YSpacing = (double)paramList[1];
    }
    /// <summary>
    /// No modifiers are used: both values go by value, in X then Y order.
    /// </summary>
    public virtual void SetGridSpacing(double XSpacing, double YSpacing)
    {
	   Type type = m_oThis.GetType();
	   object [] paramList = new object [] { XSpacing, YSpacing };
	   type.InvokeMember("SetGridSpacing", BindingFlags.InvokeMethod, null, m_oThis, paramList);
    }
    /// <summary>
    /// Same by-ref pattern as GetGridSpacing, applied to the snap spacing.
    /// </summary>
    public virtual void GetSnapSpacing(out double XSpacing, out double YSpacing)
    {
	   XSpacing = default(double);
	   YSpacing = default(double);
	   Type type = m_oThis.GetType();
	   object [] paramList = new object [] { XSpacing, YSpacing };
	   ParameterModifier paramByRef = new ParameterModifier(2); 
	   paramByRef[0] = true;
	   paramByRef[1] = true;
	   ParameterModifier [] modifiers = new ParameterModifier [] { paramByRef };
	   type.InvokeMember("GetSnapSpacing", BindingFlags.InvokeMethod, null, m_oThis, paramList, modifiers, System.Globalization.CultureInfo.CurrentCulture, null);
	   XSpacing = (double)paramList[0];
	   YSpacing = (double)paramList[1];
    }
    /// <summary>
    /// Forwarded by value, in the same X then Y order as SetGridSpacing.
    /// </summary>
    public virtual void SetSnapSpacing(double XSpacing, double YSpacing)
    {
	   Type type = m_oThis.GetType();
	   object [] paramList = new object [] { XSpacing, YSpacing };
	   type.InvokeMember("SetSnapSpacing", BindingFlags.InvokeMethod, null, m_oThis, paramList);
    }
    public virtual void Display(bool bStatus)
    {
	   Type type = m_oThis.GetType();
	   object [] paramList = new object [] { bStatus };
	   type.InvokeMember("Display", BindingFlags.InvokeMethod, null, m_oThis, paramList);
    }
    /// <summary>
    /// An empty argument array invokes the member with no arguments.
    /// </summary>
    public virtual void SyncModelView()
    {
	   Type type = m_oThis.GetType();
	   object [] paramList = new object [] {  };
	   type.InvokeMember("SyncModelView", BindingFlags.InvokeMethod, null, m_oThis, paramList);
    }

#endregion
#region IAcadEntity Members

    /// <summary>
    /// The argument array has three slots, but only slots 1 and 2 are flagged by-ref. AppName at
    /// slot 0 goes by value, so the results are read from indices 1 and 2 and not from 0 and 1.
    /// </summary>
    public virtual void GetXData(string AppName, out object XDataType, out object XDataValue)
    {
	   XDataType = default(object);
	   XDataValue = default(object);
	   Type type = m_oThis.GetType();
	   object [] paramList = new object [] { AppName, XDataType, XDataValue };
	   ParameterModifier paramByRef = new ParameterModifier(3); 
	   paramByRef[1] = true;
	   paramByRef[2] = true;
	   ParameterModifier [] modifiers = new ParameterModifier [] { paramByRef };
	   type.InvokeMember("GetXData", BindingFlags.InvokeMethod, null, m_oThis, paramList, modifiers, System.Globalization.CultureInfo.CurrentCulture, null);
	   // The results are passed through as objects without any casting. Their shape is whatever
	   // the held object wrote back.
	   XDataType = (object)paramList[1];
	   XDataValue = (object)paramList[2];
    }
    /// <summary>
    /// The two objects are forwarded as given. Matching their lengths or types is left to the held
    /// object.
    /// </summary>
    public virtual void SetXData(object XDataType, object XDataValue)
    {
	   Type type = m_oThis.GetType();
	   object [] paramList = new object [] { XDataType, XDataValue };
	   type.InvokeMember("SetXData", BindingFlags.InvokeMethod, null, m_oThis, paramList);
    }
    /// <summary>
    /// After Delete or Erase the wrapper still holds the same handle. Nothing here clears m_oThis
    /// or stops later calls from being sent.
    /// </summary>
    public virtual void Delete()
    {
	   Type type = m_oThis.GetType();
	   object [] paramList = new object [] {  };
	   type.InvokeMember("Delete", BindingFlags.InvokeMethod, null, m_oThis, paramList);
    }
    /// <summary>
    /// Wraps the returned dictionary in a new AcadDictionary on every call.
    /// </summary>
    public virtual AcadDictionary GetExtensionDictionary()
    {
	   Type type = m_oThis.GetType();
	   object [] paramList = new object [] {  };
	   object ret_val = type.InvokeMember("GetExtensionDictionary", BindingFlags.InvokeMethod, null, m_oThis, paramList);
	   return new AcadDictionary(ret_val);
    }
    public virtual void Erase()
    {
	   Type type = m_oThis.GetType();
	   object [] paramList = new object [] {  };
	   type.InvokeMember("Erase", BindingFlags.InvokeMethod, null, m_oThis, paramList);
    }
    /// <summary>
    /// Returns the held object's result without wrapping. Callers who want typed access to the
    /// resulting entities must wrap them themselves.
    /// </summary>
    public virtual object ArrayPolar(int NumberOfObjects, double AngleToFill, object CenterPoint)
    {
	   Type type = m_oThis.GetType();
	   object [] paramList = new object [] { NumberOfObjects, AngleToFill, CenterPoint };
	   object ret_val = type.InvokeMember("ArrayPolar", BindingFlags.InvokeMethod, null, m_oThis, paramList);
	   return ret_val;
    }
    /// <summary>
    /// The six arguments are forwarded in declaration order: rows, columns, levels, then the three
    /// distances. Swapping any two changes which member parameter receives them.
    /// </summary>
    public virtual object ArrayRectangular(int NumberOfRows, int NumberOfColumns, int NumberOfLevels, double DistBetweenRows, double DistBetweenCols, double DistBetweenLevels)
    {
	   Type type = m_oThis.GetType();
	   object [] paramList = new object [] { NumberOfRows, NumberOfColumns, NumberOfLevels, DistBetweenRows, DistBetweenCols, DistBetweenLevels };
	   object ret_val = type.InvokeMember("ArrayRectangular", BindingFlags.InvokeMethod, null, m_oThis, paramList);
	   return ret_val;
    }
    public virtual void Highlight(bool HighlightFlag)
    {
	   Type type = m_oThis.GetType();
	   object [] paramList = new object [] { HighlightFlag };
	   type.InvokeMember("Highlight", BindingFlags.InvokeMethod, null, m_oThis, paramList);
    }
    /// <summary>
    /// The copy comes back as a raw object, not as an AcadPViewport. Wrap it with the constructor
    /// or the explicit ObjectWrapper conversion to use it through this class.
    /// </summary>
    public virtual object Copy()
    {
	   Type type = m_oThis.GetType();
	   object [] paramList = new object [] {  };
	   object ret_val = type.InvokeMember("Copy", BindingFlags.InvokeMethod, null, m_oThis, paramList);
	   return ret_val;
    }
    public virtual void Move(object FromPoint, object ToPoint)
    {
	   Type type = m_oThis.GetType();
	   object [] paramList = new object [] { FromPoint, ToPoint };
	   type.InvokeMember("Move", BindingFlags.InvokeMethod, null, m_oThis, paramList);
    }
    public virtual void Rotate(object BasePoint, double RotationAngle)
    {
	   Type type = m_oThis.GetType();
	   object [] paramList = new object [] { BasePoint, RotationAngle };
	   type.InvokeMember("Rotate", BindingFlags.InvokeMethod, null, m_oThis, paramList);
    }
    public virtual void Rotate3D(object Point1, object Point2, double RotationAngle)
    {
	   Type type = m_oThis.GetType();
	   object [] paramList = new object [] { Point1, Point2, RotationAngle };
	   type.InvokeMember("Rotate3D", BindingFlags.InvokeMethod, null, m_oThis, paramList);
    }
    /// <summary>
    /// Like Copy, the mirrored result is returned unwrapped. Mirror3D below does the same.
    /// </summary>
    public virtual object Mirror(object Point1, object Point2)
    {
	   Type type = m_oThis.GetType();
	   object [] paramList = new object [] { Point1, Point2 };
	   object ret_val = type.InvokeMember("Mirror", BindingFlags.InvokeMethod, null, m_oThis, paramList);
	   return ret_val;
    }
    public virtual object Mirror3D(object Point1, object Point2, object point3)
    {
	   Type type = m_oThis.GetType();
	   object [] paramList = new object [] { Point1, Point2, point3 };
	   object ret_val = type.InvokeMember("Mirror3D", BindingFlags.InvokeMethod, null, m_oThis, paramList);
	   return ret_val;
    }
    public virtual void ScaleEntity(object BasePoint, double ScaleFactor)
    {
	   Type type = m_oThis.GetType();
	   object [] paramList = new object [] { BasePoint, ScaleFactor };
	   type.InvokeMember("ScaleEntity", BindingFlags.InvokeMethod, null, m_oThis, paramList);
    }
    /// <summary>
    /// The matrix is forwarded as an untyped object. Its dimensions are not checked here.
    /// </summary>
    public virtual void TransformBy(object TransformationMatrix)
    {
	   Type type = m_oThis.GetType();
	   object [] paramList = new object [] { TransformationMatrix };
	   type.InvokeMember("TransformBy", BindingFlags.InvokeMethod, null, m_oThis, paramList);
    }
    public virtual void Update()
    {
	   Type type = m_oThis.GetType();
	   object [] paramList = new object [] {  };
	   type.InvokeMember("Update", BindingFlags.InvokeMethod, null, m_oThis, paramList);
    }
    /// <summary>
    /// Same by-ref pattern as GetGridSpacing, with both slots flagged. The two corner points are
    /// read back from indices 0 and 1 as plain objects.
    /// </summary>
    public virtual void GetBoundingBox(out object MinPoint, out object MaxPoint)
    {
	   MinPoint = default(object);
	   MaxPoint = default(object);
	   Type type = m_oThis.GetType();
	   object [] paramList = new object [] { MinPoint, MaxPoint };
	   ParameterModifier paramByRef = new ParameterModifier(2); 
	   paramByRef[0] = true;
	   paramByRef[1] = true;
	   ParameterModifier [] modifiers = new ParameterModifier [] { paramByRef };
	   type.InvokeMember("GetBoundingBox", BindingFlags.InvokeMethod, null, m_oThis, paramList, modifiers, System.Globalization.CultureInfo.CurrentCulture, null);
	   MinPoint = (object)paramList[0];
	   MaxPoint = (object)paramList[1];
    }
    /// <summary>
    /// The enum option is boxed into the array together with the other object. The result is
    /// returned raw.
    /// </summary>
    public virtual object IntersectWith(object IntersectObject, AcExtendOption option)
    {
	   Type type = m_oThis.GetType();
	   object [] paramList = new object [] { IntersectObject, option };
	   object ret_val = type.InvokeMember("IntersectWith", BindingFlags.InvokeMethod, null, m_oThis, paramList);
	   return ret_val;
    }

#endregion
#region Object Members

    /// <summary>
    /// Forwards to the held object's own ToString and casts the result to string.
    /// </summary>
    public virtual string ToString()
    {
	   Type type = m_oThis.GetType();
	   object [] paramList = new object [] {  };
	   object ret_val = type.InvokeMember("ToString", BindingFlags.InvokeMethod, null, m_oThis, paramList);
	   return (string)ret_val;
    }
    /// <summary>
    /// These lifetime and remoting members are forwarded by name like everything else, so they act
    /// on the held object and not on this wrapper.
    /// </summary>
    public virtual object GetLifetimeService()
    {
	   Type type = m_oThis.GetType();
	   object [] paramList = new object [] {  };
	   object ret_val = type.InvokeMember("GetLifetimeService", BindingFlags.InvokeMethod, null, m_oThis, paramList);
	   return ret_val;
    }
    public virtual object InitializeLifetimeService()
    {
	   Type type = m_oThis.GetType();
	   object [] paramList = new object [] {  };
	   object ret_val = type.InvokeMember("InitializeLifetimeService", BindingFlags.InvokeMethod, null, m_oThis, paramList);
	   return ret_val;
    }
    public virtual System.Runtime.Remoting.ObjRef CreateObjRef(System.Type requestedType)
    {
	   Type type = m_oThis.GetType();
	   object [] paramList = new object [] { requestedType };
	   object ret_val = type.InvokeMember("CreateObjRef", BindingFlags.InvokeMethod, null, m_oThis, paramList);
	   // The result must actually be an ObjRef, or this cast throws InvalidCastException.
	   return (System.Runtime.Remoting.ObjRef)ret_val;
    }
    /// <summary>
    /// Equality is decided by the held object's Equals, not by this wrapper's fields.
    /// </summary>
    public virtual bool Equals(object obj)
    {
	   Type type = m_oThis.GetType();
	   // An AcadPViewport argument is first unwrapped to its handle, so the comparison is between
	   // handles. For example, if a and b wrap the same handle h, a.Equals(b) becomes h.Equals(h).
	   // Any other argument, including null, is passed unchanged.
	   object [] paramList = new object [] { obj is AcadPViewport ? ((AcadPViewport)obj).MirilixInteropHandle : obj };
	   object ret_val = type.InvokeMember("Equals", BindingFlags.InvokeMethod, null, m_oThis, paramList);
	   return (bool)ret_val;
    }
    /// <summary>
    /// The hash comes from the held object. Two wrappers of one handle therefore report the same
    /// value.
    /// </summary>
    public virtual int GetHashCode()
    {
	   Type type = m_oThis.GetType();
	   object [] paramList = new object [] {  };
	   object ret_val = type.InvokeMember("GetHashCode", BindingFlags.InvokeMethod, null, m_oThis, paramList);
	   return (int)ret_val;
    }
    /// <summary>
    /// Returns the runtime type of the held object, not AcadPViewport, because the call is
    /// forwarded to the handle.
    /// </summary>
    public virtual Type GetType()
    {
	   // m_oThis is typed object, so this line reaches System.Object.GetType on the handle and not
	   // the method being defined here.
	   Type type = m_oThis.GetType();
	   object [] paramList = new object [] {  };
	   object ret_val = type.InvokeMember("GetType", BindingFlags.InvokeMethod, null, m_oThis, paramList);
	   return (Type)ret_val;
    }

#endregion
  }
}
