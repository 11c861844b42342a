/*
 * Wraps an object supplied at construction and forwards each property read, property write and
 * method call to it by name through Type.InvokeMember, so this side needs no compile-time
 * reference to the wrapped type. The wrapped object is held in m_oThis, which every forwarding
 * member reads, which MirilixInteropHandle exposes and can replace, and which the event provider
 * captures when it is first created. Getters that return a wrapper type build a new wrapper around
 * the returned object on every call, and the TrueColor setter unwraps its argument's handle before
 * forwarding it. The == and != operators compare the wrapped handles by reference, while Equals
 * and GetHashCode are answered by the wrapped object itself. The two methods with out parameters
 * mark by-reference positions and read their results back from the argument array after the call.
 */
namespace Mirilix.Interop.acad {



/// <summary>
/// ComSourceInterfaces names IAcadObjectEvents as the outgoing event interface that COM clients
/// see, and the Guid attribute fixes the class identifier COM uses for this type, so changing
/// either changes what registered clients bind to.
/// </summary>
[System.Runtime.InteropServices.ComSourceInterfaces(typeof(IAcadObjectEvents))]
[System.Runtime.InteropServices.Guid("0772D8BC-8999-435F-9BED-785B4539CFF2")]
public class AcadComparedReference : InteropMirilixBase, IAcadComparedReference, IAcadExternalReference, IAcadBlockReference, IAcadEntity, IAcadObject, IAcadObjectEvents_Event
{
    /// <summary>
    /// This is the wrapped object that every forwarding member calls into. The constructor sets it,
    /// and MirilixInteropHandle can replace it. If it is null, each forwarding member throws
    /// NullReferenceException at its GetType call before anything is forwarded.
    /// </summary>
    private object m_oThis;

    /// <summary>
    /// EventProvider creates this lazily and then reuses it, so every Modified subscription and
    /// removal goes through one shared provider instance.
    /// </summary>
    private IAcadObjectEvents_EventProvider m_oEventProvider;
    
    public IAcadObjectEvents_EventProvider EventProvider
    {
        get
        {
            // The provider is built once, from the object wrapped at first access. Setting
            // MirilixInteropHandle afterwards does not rebind it; it keeps the object it was
            // built with.
            if (m_oEventProvider == null)
            {
                m_oEventProvider = new IAcadObjectEvents_EventProvider(this.m_oThis);
            }
            return m_oEventProvider;
        }
    }

    #region Events

    /// <summary>
    /// Occurs when the entity is changed.
    /// </summary>
    public event IAcadObjectEvents_ModifiedEventHandler Modified
    {
        // The first subscription is what causes EventProvider to build the provider, so a wrapper
        // that never receives a handler never creates one.
        add
        {
            this.EventProvider.Modified += value;
        }
        // Removal goes through the same cached provider. If no handler was ever added, this still
        // creates a provider just to remove from it.
        remove
        {
            this.EventProvider.Modified -= value;
        }
    }

    #endregion

    #region Explicit Casts

    /// <summary>
    /// Each cast builds a new wrapper around obj.Value, so two casts of the same wrapper give
    /// distinct instances. Compare them with ==, which looks at the handles, rather than with
    /// ReferenceEquals.
    /// </summary>
    public static explicit operator AcadComparedReference(ObjectWrapper obj)
    { 
        return new AcadComparedReference(obj.Value);
    }

    /// <summary>
    /// Equality is decided in three steps. The same instance, or both operands null, counts as
    /// equal. Exactly one null counts as unequal. Otherwise the MirilixInteropHandle values are
    /// compared. Both handles are typed object, so that last == is a reference comparison: two
    /// wrappers built from the same object X are equal, while wrappers around two distinct objects
    /// are unequal even if those objects would report Equals as true.
    /// </summary>
    public static bool operator ==(AcadComparedReference a, AcadComparedReference b)
    {
        if (object.ReferenceEquals(a, b))
        {
            return true;
        }
        
        // The casts to object force a plain reference test against null. Writing a == null here
        // would call this operator again and recurse without end.
        if (((object)a == null) || ((object)b == null))
        {
            return false;
        }
        
        return a.MirilixInteropHandle == b.MirilixInteropHandle;
    }

    /// <summary>
    /// This is defined as the negation of ==, so the two operators agree for every input, including
    /// one or both operands null.
    /// </summary>
    public static bool operator !=(AcadComparedReference a, AcadComparedReference b)
    {
        return !(a == b);
    } 
    #endregion

    /// <summary>
    /// The object goes to the base class, and this class also keeps its own reference in m_oThis,
    /// which is the field all forwarding members here read.
    /// </summary>
    public AcadComparedReference(object acadObjectHandle)
        : base(acadObjectHandle) 
    {
        this.m_oThis = acadObjectHandle;
    }

    #region Interop Forward Methods 

    #region Interop Forward Properties

    /// <summary>
    /// Each forwarding property follows one pattern: take the runtime type of the wrapped object,
    /// invoke the named member with GetProperty and an empty argument array, then cast the boxed
    /// result. A string cast yields null when the wrapped side returns null. The value-type casts
    /// further down throw NullReferenceException on a null result and InvalidCastException when the
    /// box holds another type.
    /// </summary>
    public virtual string Handle
    {
        get
        {
            System.Type type = this.m_oThis.GetType();
            // The member name is resolved only at run time, so a name the wrapped object does not
            // expose surfaces as an exception from InvokeMember when this getter runs, not at
            // compile time.
            object value = type.InvokeMember("Handle", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {});
            return ((string)(value));
        }
    }

    public virtual string ObjectName
    {
        get
        {
            System.Type type = this.m_oThis.GetType();
            object value = type.InvokeMember("ObjectName", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {});
            return ((string)(value));
        }
    }

    /// <summary>
    /// Unboxing to long requires the returned box to hold exactly a long. A boxed int or other
    /// numeric type throws InvalidCastException here rather than widening.
    /// </summary>
    public virtual long ObjectID
    {
        get
        {
            System.Type type = this.m_oThis.GetType();
            object value = type.InvokeMember("ObjectID", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {});
            return ((long)(value));
        }
    }

    /// <summary>
    /// The result is returned as the raw object, with no wrapper around it.
    /// </summary>
    public virtual object Application
    {
        get
        {
            System.Type type = this.m_oThis.GetType();
            object value = type.InvokeMember("Application", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {});
            return value;
        }
    }

    /// <summary>
    /// Each read wraps the returned object in a new AcadDatabase, so two reads give two separate
    /// wrapper instances around whatever the wrapped side returned.
    /// </summary>
    public virtual AcadDatabase Database
    {
        get
        {
            System.Type type = this.m_oThis.GetType();
            object value = type.InvokeMember("Database", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {});
            return new AcadDatabase(value);
        }
    }

    public virtual bool HasExtensionDictionary
    {
        get
        {
            System.Type type = this.m_oThis.GetType();
            object value = type.InvokeMember("HasExtensionDictionary", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {});
            return ((bool)(value));
        }
    }

    /// <summary>
    /// The same exact-long unboxing rule as ObjectID applies here.
    /// </summary>
    public virtual long OwnerID
    {
        get
        {
            System.Type type = this.m_oThis.GetType();
            object value = type.InvokeMember("OwnerID", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {});
            return ((long)(value));
        }
    }

    /// <summary>
    /// Like Application, this returns the raw object without a wrapper.
    /// </summary>
    public virtual object Document
    {
        get
        {
            System.Type type = this.m_oThis.GetType();
            object value = type.InvokeMember("Document", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {});
            return value;
        }
    }

    /// <summary>
    /// Each read builds a fresh AcadAcCmColor around the returned object.
    /// </summary>
    public virtual AcadAcCmColor TrueColor
    {
        get
        {
            System.Type type = this.m_oThis.GetType();
            object value = type.InvokeMember("TrueColor", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {});
            return new AcadAcCmColor(value);
        }
        // The setter unwraps the argument to its MirilixInteropHandle before forwarding, so the
        // wrapped side receives the inner object rather than the wrapper. Passing null throws
        // NullReferenceException here, before any call is made.
        set
        {
            System.Type type = this.m_oThis.GetType();
            type.InvokeMember("TrueColor", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {value.MirilixInteropHandle});
        }
    }

    public virtual string Layer
    {
        get
        {
            System.Type type = this.m_oThis.GetType();
            object value = type.InvokeMember("Layer", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {});
            return ((string)(value));
        }
        // Plain setters pass the value as the single element of the argument array with
        // SetProperty. It goes across as given, with no conversion or validation on this side.
        set
        {
            System.Type type = this.m_oThis.GetType();
            type.InvokeMember("Layer", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {value});
        }
    }

    public virtual string Linetype
    {
        get
        {
            System.Type type = this.m_oThis.GetType();
            object value = type.InvokeMember("Linetype", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {});
            return ((string)(value));
        }
        set
        {
            System.Type type = this.m_oThis.GetType();
            type.InvokeMember("Linetype", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {value});
        }
    }

    public virtual double LinetypeScale
    {
        get
        {
            System.Type type = this.m_oThis.GetType();
            object value = type.InvokeMember("LinetypeScale", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {});
            return ((double)(value));
        }
        set
        {
            System.Type type = this.m_oThis.GetType();
            type.InvokeMember("LinetypeScale", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {value});
        }
    }

    public virtual bool Visible
    {
        get
        {
            System.Type type = this.m_oThis.GetType();
            object value = type.InvokeMember("Visible", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {});
            return ((bool)(value));
        }
        set
        {
            System.Type type = this.m_oThis.GetType();
            type.InvokeMember("Visible", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {value});
        }
    }

    public virtual string PlotStyleName
    {
        get
        {
            System.Type type = this.m_oThis.GetType();
            object value = type.InvokeMember("PlotStyleName", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {});
            return ((string)(value));
        }
        set
        {
            System.Type type = this.m_oThis.GetType();
            type.InvokeMember("PlotStyleName", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {value});
        }
    }

    /// <summary>
    /// The getter unboxes to the ACAD_LWEIGHT enum, which succeeds only when the box holds that
    /// enum or its underlying integer type. The setter forwards the enum value boxed as it is.
    /// </summary>
    public virtual ACAD_LWEIGHT Lineweight
    {
        get
        {
            System.Type type = this.m_oThis.GetType();
            object value = type.InvokeMember("Lineweight", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {});
            return ((ACAD_LWEIGHT)(value));
        }
        set
        {
            System.Type type = this.m_oThis.GetType();
            type.InvokeMember("Lineweight", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {value});
        }
    }

    public virtual string EntityTransparency
    {
        get
        {
            System.Type type = this.m_oThis.GetType();
            object value = type.InvokeMember("EntityTransparency", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {});
            return ((string)(value));
        }
        set
        {
            System.Type type = this.m_oThis.GetType();
            type.InvokeMember("EntityTransparency", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {value});
        }
    }

    /// <summary>
    /// This property is read-only here, and each read wraps the result in a new AcadHyperlinks.
    /// </summary>
    public virtual AcadHyperlinks Hyperlinks
    {
        get
        {
            System.Type type = this.m_oThis.GetType();
            object value = type.InvokeMember("Hyperlinks", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {});
            return new AcadHyperlinks(value);
        }
    }

    public virtual string Material
    {
        get
        {
            System.Type type = this.m_oThis.GetType();
            object value = type.InvokeMember("Material", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {});
            return ((string)(value));
        }
        set
        {
            System.Type type = this.m_oThis.GetType();
            type.InvokeMember("Material", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {value});
        }
    }

    public virtual string EntityName
    {
        get
        {
            System.Type type = this.m_oThis.GetType();
            object value = type.InvokeMember("EntityName", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {});
            return ((string)(value));
        }
    }

    /// <summary>
    /// The result must be boxed as exactly int, or the unboxing cast throws.
    /// </summary>
    public virtual int EntityType
    {
        get
        {
            System.Type type = this.m_oThis.GetType();
            object value = type.InvokeMember("EntityType", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {});
            return ((int)(value));
        }
    }

    /// <summary>
    /// The same enum unboxing rule as Lineweight applies, this time with ACAD_COLOR. The member
    /// name forwarded is the lowercase string shown.
    /// </summary>
    public virtual ACAD_COLOR color
    {
        get
        {
            System.Type type = this.m_oThis.GetType();
            object value = type.InvokeMember("color", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {});
            return ((ACAD_COLOR)(value));
        }
        set
        {
            System.Type type = this.m_oThis.GetType();
            type.InvokeMember("color", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {value});
        }
    }

    /// <summary>
    /// Points are passed and returned as plain object without conversion, so the caller supplies
    /// and receives whatever representation the wrapped object uses.
    /// </summary>
    public virtual object InsertionPoint
    {
        get
        {
            System.Type type = this.m_oThis.GetType();
            object value = type.InvokeMember("InsertionPoint", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {});
            return value;
        }
        set
        {
            System.Type type = this.m_oThis.GetType();
            type.InvokeMember("InsertionPoint", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {value});
        }
    }

    public virtual string Name
    {
        get
        {
            System.Type type = this.m_oThis.GetType();
            object value = type.InvokeMember("Name", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {});
            return ((string)(value));
        }
        set
        {
            System.Type type = this.m_oThis.GetType();
            type.InvokeMember("Name", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {value});
        }
    }

    /// <summary>
    /// Like InsertionPoint, the value crosses in both directions untouched.
    /// </summary>
    public virtual object Normal
    {
        get
        {
            System.Type type = this.m_oThis.GetType();
            object value = type.InvokeMember("Normal", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {});
            return value;
        }
        set
        {
            System.Type type = this.m_oThis.GetType();
            type.InvokeMember("Normal", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {value});
        }
    }

    public virtual double Rotation
    {
        get
        {
            System.Type type = this.m_oThis.GetType();
            object value = type.InvokeMember("Rotation", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {});
            return ((double)(value));
        }
        set
        {
            System.Type type = this.m_oThis.GetType();
            type.InvokeMember("Rotation", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {value});
        }
    }

    /// <summary>
    /// The three scale factors are forwarded independently, so setting one does not change the
    /// others on this side.
    /// </summary>
    public virtual double XScaleFactor
    {
        get
        {
            System.Type type = this.m_oThis.GetType();
            object value = type.InvokeMember("XScaleFactor", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {});
            return ((double)(value));
        }
        set
        {
            System.Type type = this.m_oThis.GetType();
            type.InvokeMember("XScaleFactor", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {value});
        }
    }

    public virtual double YScaleFactor
    {
        get
        {
            System.Type type = this.m_oThis.GetType();
            object value = type.InvokeMember("YScaleFactor", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {});
            return ((double)(value));
        }
        set
        {
            System.Type type = this.m_oThis.GetType();
            type.InvokeMember("YScaleFactor", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {value});
        }
    }

    public virtual double ZScaleFactor
    {
        get
        {
            System.Type type = this.m_oThis.GetType();
            object value = type.InvokeMember("ZScaleFactor", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {});
            return ((double)(value));
        }
        set
        {
            System.Type type = this.m_oThis.GetType();
            type.InvokeMember("ZScaleFactor", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {value});
        }
    }

    public virtual bool HasAttributes
    {
        get
        {
            System.Type type = this.m_oThis.GetType();
            object value = type.InvokeMember("HasAttributes", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {});
            return ((bool)(value));
        }
    }

    public virtual string EffectiveName
    {
        get
        {
            System.Type type = this.m_oThis.GetType();
            object value = type.InvokeMember("EffectiveName", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {});
            return ((string)(value));
        }
    }

    public virtual bool IsDynamicBlock
    {
        get
        {
            System.Type type = this.m_oThis.GetType();
            object value = type.InvokeMember("IsDynamicBlock", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {});
            return ((bool)(value));
        }
    }

    /// <summary>
    /// The effective scale factors follow the same independent get/set forwarding as the plain X, Y
    /// and Z factors above.
    /// </summary>
    public virtual double XEffectiveScaleFactor
    {
        get
        {
            System.Type type = this.m_oThis.GetType();
            object value = type.InvokeMember("XEffectiveScaleFactor", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {});
            return ((double)(value));
        }
        set
        {
            System.Type type = this.m_oThis.GetType();
            type.InvokeMember("XEffectiveScaleFactor", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {value});
        }
    }

    public virtual double YEffectiveScaleFactor
    {
        get
        {
            System.Type type = this.m_oThis.GetType();
            object value = type.InvokeMember("YEffectiveScaleFactor", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {});
            return ((double)(value));
        }
        set
        {
            System.Type type = this.m_oThis.GetType();
            type.InvokeMember("YEffectiveScaleFactor", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {value});
        }
    }

    public virtual double ZEffectiveScaleFactor
    {
        get
        {
            System.Type type = this.m_oThis.GetType();
            object value = type.InvokeMember("ZEffectiveScaleFactor", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {});
            return ((double)(value));
        }
        set
        {
            System.Type type = this.m_oThis.GetType();
            type.InvokeMember("ZEffectiveScaleFactor", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {value});
        }
    }

    /// <summary>
    /// This wrapper exposes it as read-only and casts the result to string.
    /// </summary>
    public virtual string InsUnits
    {
        get
        {
            System.Type type = this.m_oThis.GetType();
            object value = type.InvokeMember("InsUnits", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {});
            return ((string)(value));
        }
    }

    public virtual double InsUnitsFactor
    {
        get
        {
            System.Type type = this.m_oThis.GetType();
            object value = type.InvokeMember("InsUnitsFactor", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {});
            return ((double)(value));
        }
    }

    /// <summary>
    /// The setter forwards the string unchanged, and any check on it happens only on the wrapped
    /// side.
    /// </summary>
    public virtual string Path
    {
        get
        {
            System.Type type = this.m_oThis.GetType();
            object value = type.InvokeMember("Path", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {});
            return ((string)(value));
        }
        set
        {
            System.Type type = this.m_oThis.GetType();
            type.InvokeMember("Path", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {value});
        }
    }

    public virtual bool LayerPropertyOverrides
    {
        get
        {
            System.Type type = this.m_oThis.GetType();
            object value = type.InvokeMember("LayerPropertyOverrides", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {});
            return ((bool)(value));
        }
    }

    /// <summary>
    /// Reading this returns the same reference every forwarded call uses. Assigning it switches all
    /// later forwarded calls, and the == comparison, to the new object.
    /// </summary>
    public virtual object MirilixInteropHandle
    {
        get { return this.m_oThis; }
        set { this.m_oThis = value; }
    }

    #endregion


    #region Interop Forward Functions    
    /// <summary>
    /// Methods forward with InvokeMethod and pass their arguments in declared order. Results come
    /// back as raw objects except where a wrapper type is built explicitly.
    /// </summary>
    public virtual object Explode()
    {
        System.Type type = this.m_oThis.GetType();
        object value = type.InvokeMember("Explode", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] {});
        return value;
    }

    public virtual object GetAttributes()
    {
        System.Type type = this.m_oThis.GetType();
        object value = type.InvokeMember("GetAttributes", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] {});
        return value;
    }

    public virtual object GetConstantAttributes()
    {
        System.Type type = this.m_oThis.GetType();
        object value = type.InvokeMember("GetConstantAttributes", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] {});
        return value;
    }

    public virtual object GetDynamicBlockProperties()
    {
        System.Type type = this.m_oThis.GetType();
        object value = type.InvokeMember("GetDynamicBlockProperties", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] {});
        return value;
    }

    /// <summary>
    /// Void forwards still receive the InvokeMember result in value, then discard it.
    /// </summary>
    public virtual void ResetBlock()
    {
        System.Type type = this.m_oThis.GetType();
        object value = type.InvokeMember("ResetBlock", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] {});
    }

    public virtual void ConvertToAnonymousBlock()
    {
        System.Type type = this.m_oThis.GetType();
        object value = type.InvokeMember("ConvertToAnonymousBlock", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] {});
    }

    /// <summary>
    /// The new block name is forwarded unchecked as the only argument.
    /// </summary>
    public virtual void ConvertToStaticBlock(string newBlockName)
    {
        System.Type type = this.m_oThis.GetType();
        object value = type.InvokeMember("ConvertToStaticBlock", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] {newBlockName});
    }

    /// <summary>
    /// Two results come back through by-reference arguments. The out parameters are set to null
    /// first because C# forbids reading an out parameter before assigning it, and their values are
    /// needed to fill the argument array. The ParameterModifier marks positions 1 and 2 as
    /// by-reference and leaves position 0, AppName, as input only.
    /// </summary>
    public virtual void GetXData(string AppName, out object XDataType, out object XDataValue)
    {
        XDataType = null;
        XDataValue = null;
        System.Type type = this.m_oThis.GetType();
        object[] args = new object[3] {(object)AppName, XDataType, XDataValue};
        System.Reflection.ParameterModifier modifier = new System.Reflection.ParameterModifier(3);
        modifier[1] = true;
        modifier[2] = true;
        System.Reflection.ParameterModifier[] modifierArray = new System.Reflection.ParameterModifier[1] {modifier};
        // InvokeMember writes by-reference results back into args. The outputs must therefore be
        // read from args[1] and args[2] after the call, because the parameters still hold null
        // until then. CurrentCulture is the culture handed to the binder for any argument
        // conversion.
        object value = type.InvokeMember("GetXData", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, args, modifierArray, System.Globalization.CultureInfo.CurrentCulture, null);
        XDataType = (object)args[1];
        XDataValue = (object)args[2];
    }

    /// <summary>
    /// This takes no application name, and the two values are forwarded as given in type-then-value
    /// order.
    /// </summary>
    public virtual void SetXData(object XDataType, object XDataValue)
    {
        System.Type type = this.m_oThis.GetType();
        object value = type.InvokeMember("SetXData", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] {XDataType, XDataValue});
    }

    /// <summary>
    /// After this call, the wrapper keeps its m_oThis reference, so later calls still go to the
    /// same object.
    /// </summary>
    public virtual void Delete()
    {
        System.Type type = this.m_oThis.GetType();
        object value = type.InvokeMember("Delete", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] {});
    }

    /// <summary>
    /// Each call builds a fresh AcadDictionary around whatever the wrapped side returned.
    /// </summary>
    public virtual AcadDictionary GetExtensionDictionary()
    {
        System.Type type = this.m_oThis.GetType();
        object value = type.InvokeMember("GetExtensionDictionary", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] {});
        return new AcadDictionary(value);
    }

    public virtual void Erase()
    {
        System.Type type = this.m_oThis.GetType();
        object value = type.InvokeMember("Erase", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] {});
    }

    /// <summary>
    /// The count, angle and center are boxed in declared order, and the result is handed back raw,
    /// without a wrapper.
    /// </summary>
    public virtual object ArrayPolar(int NumberOfObjects, double AngleToFill, object CenterPoint)
    {
        System.Type type = this.m_oThis.GetType();
        object value = type.InvokeMember("ArrayPolar", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] {NumberOfObjects, AngleToFill, CenterPoint});
        return value;
    }

    /// <summary>
    /// Matching is by position, so the order is rows, columns, levels, then the three spacings in
    /// the same order. Swapping two parameters here would swap them on the wrapped side with no
    /// error.
    /// </summary>
    public virtual object ArrayRectangular(int NumberOfRows, int NumberOfColumns, int NumberOfLevels, double DistBetweenRows, double DistBetweenCols, double DistBetweenLevels)
    {
        System.Type type = this.m_oThis.GetType();
        object value = type.InvokeMember("ArrayRectangular", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] {NumberOfRows, NumberOfColumns, NumberOfLevels, DistBetweenRows, DistBetweenCols, DistBetweenLevels});
        return value;
    }

    public virtual void Highlight(bool HighlightFlag)
    {
        System.Type type = this.m_oThis.GetType();
        object value = type.InvokeMember("Highlight", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] {HighlightFlag});
    }

    /// <summary>
    /// The copy comes back unwrapped. To use it through this class, pass it to the constructor.
    /// </summary>
    public virtual object Copy()
    {
        System.Type type = this.m_oThis.GetType();
        object value = type.InvokeMember("Copy", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] {});
        return value;
    }

    /// <summary>
    /// Both points are forwarded as raw objects in from-then-to order.
    /// </summary>
    public virtual void Move(object FromPoint, object ToPoint)
    {
        System.Type type = this.m_oThis.GetType();
        object value = type.InvokeMember("Move", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] {FromPoint, ToPoint});
    }

    /// <summary>
    /// The base point and angle go across unchanged. Any unit interpretation of the angle belongs
    /// to the wrapped side.
    /// </summary>
    public virtual void Rotate(object BasePoint, double RotationAngle)
    {
        System.Type type = this.m_oThis.GetType();
        object value = type.InvokeMember("Rotate", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] {BasePoint, RotationAngle});
    }

    public virtual void Rotate3D(object Point1, object Point2, double RotationAngle)
    {
        System.Type type = this.m_oThis.GetType();
        object value = type.InvokeMember("Rotate3D", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] {Point1, Point2, RotationAngle});
    }

    public virtual object Mirror(object Point1, object Point2)
    {
        System.Type type = this.m_oThis.GetType();
        object value = type.InvokeMember("Mirror", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] {Point1, Point2});
        return value;
    }

    public virtual object Mirror3D(object Point1, object Point2, object point3)
    {
        System.Type type = this.m_oThis.GetType();
        object value = type.InvokeMember("Mirror3D", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] {Point1, Point2, point3});
        return value;
    }

    public virtual void ScaleEntity(object BasePoint, double ScaleFactor)
    {
        System.Type type = this.m_oThis.GetType();
        object value = type.InvokeMember("ScaleEntity", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] {BasePoint, ScaleFactor});
    }

    public virtual void TransformBy(object TransformationMatrix)
    {
        System.Type type = this.m_oThis.GetType();
        object value = type.InvokeMember("TransformBy", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] {TransformationMatrix});
    }

    public virtual void Update()
    {
        System.Type type = this.m_oThis.GetType();
        object value = type.InvokeMember("Update", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] {});
    }

    /// <summary>
    /// This uses the same by-reference pattern as GetXData, but both positions are outputs. Both
    /// modifier slots are therefore true, and both results are read back from args after the call.
    /// </summary>
    public virtual void GetBoundingBox(out object MinPoint, out object MaxPoint)
    {
        MinPoint = null;
        MaxPoint = null;
        System.Type type = this.m_oThis.GetType();
        object[] args = new object[2] {MinPoint, MaxPoint};
        System.Reflection.ParameterModifier modifier = new System.Reflection.ParameterModifier(2);
        modifier[0] = true;
        modifier[1] = true;
        System.Reflection.ParameterModifier[] modifierArray = new System.Reflection.ParameterModifier[1] {modifier};
        object value = type.InvokeMember("GetBoundingBox", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, args, modifierArray, System.Globalization.CultureInfo.CurrentCulture, null);
        MinPoint = (object)args[0];
        MaxPoint = (object)args[1];
    }

    /// <summary>
    /// The other object is passed exactly as given, not unwrapped. If an AcadComparedReference is
    /// passed, the wrapper itself is sent rather than its handle.
    /// </summary>
    public virtual object IntersectWith(object IntersectObject, AcExtendOption option)
    {
        System.Type type = this.m_oThis.GetType();
        object value = type.InvokeMember("IntersectWith", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] {IntersectObject, option});
        return value;
    }

    /// <summary>
    /// The text comes from the wrapped object's own ToString, so it describes the wrapped object,
    /// not this wrapper.
    /// </summary>
    public virtual string ToString()
    {
        System.Type type = this.m_oThis.GetType();
        object value = type.InvokeMember("ToString", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] {});
        return ((string)(value));
    }

    public virtual object GetLifetimeService()
    {
        System.Type type = this.m_oThis.GetType();
        object value = type.InvokeMember("GetLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] {});
        return value;
    }

    public virtual object InitializeLifetimeService()
    {
        System.Type type = this.m_oThis.GetType();
        object value = type.InvokeMember("InitializeLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] {});
        return value;
    }

    /// <summary>
    /// The cast to ObjRef throws InvalidCastException if anything else comes back, while a null
    /// result passes through as null.
    /// </summary>
    public virtual System.Runtime.Remoting.ObjRef CreateObjRef(System.Type requestedType)
    {
        System.Type type = this.m_oThis.GetType();
        object value = type.InvokeMember("CreateObjRef", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] {requestedType});
        return ((System.Runtime.Remoting.ObjRef)(value));
    }

    /// <summary>
    /// An AcadComparedReference argument is unwrapped to its handle, and the wrapped object's
    /// Equals is asked. Two wrappers therefore compare by what the wrapped object reports, which
    /// can differ from ==, the reference test on handles. Any other argument, including null, is
    /// passed through unchanged.
    /// </summary>
    public virtual bool Equals(object obj)
    {
        System.Type type = this.m_oThis.GetType();
        object value = type.InvokeMember("Equals", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] {obj is AcadComparedReference ? ((AcadComparedReference)obj).MirilixInteropHandle : obj});
        return ((bool)(value));
    }

    /// <summary>
    /// The hash code comes from the wrapped object, so it pairs with the Equals above rather than
    /// with the == operator.
    /// </summary>
    public virtual int GetHashCode()
    {
        System.Type type = this.m_oThis.GetType();
        object value = type.InvokeMember("GetHashCode", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] {});
        return ((int)(value));
    }

    /// <summary>
    /// This asks the wrapped object for GetType by name and casts the returned value to Type,
    /// rather than reporting this wrapper's own class.
    /// </summary>
    public virtual System.Type GetType()
    {
        System.Type type = this.m_oThis.GetType();
        object value = type.InvokeMember("GetType", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] {});
        return ((System.Type)(value));
    }
    #endregion 

    #endregion
    }
}
