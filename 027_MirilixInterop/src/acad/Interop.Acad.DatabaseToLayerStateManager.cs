/*
 * Wraps three late-bound objects (a drawing database, a set of security parameters and a layer
 * state manager) in typed classes whose properties and methods forward to the held object by name
 * through Type.InvokeMember. Each wrapper keeps the object it was built with in m_oThis and hands
 * it to each forwarded get, set and method call. Reads of collection-like members return a fresh
 * wrapper around whatever object comes back, while plain values are unboxed or cast straight from
 * the boxed result. The equality operators compare held objects by reference, and Equals unwraps a
 * wrapper argument before forwarding it, so comparisons always reach the held objects rather than
 * the wrappers.
 */
namespace Mirilix.Interop.acad
{
    using System;
    using System.Runtime.InteropServices;
    
    	#pragma warning disable 1591
	
	
	/// <summary>
	/// AcadDatabase forwards each property and method to the object in m_oThis by name. Members
	/// that return a collection or manager wrap the result in the matching typed class; members
	/// that return plain values unbox or pass on the result. Inside each member, m_oThis.GetType()
	/// binds to System.Object.GetType because m_oThis is typed object, so it yields the runtime
	/// type of the held object and not the result of this class's own GetType method below.
	/// </summary>
	[TypeLibType(((short)(2)))]
	[Guid("C151302D-9E05-4645-BCA8-91BB6C2217C6")]
	public class AcadDatabase : InteropMirilixBase, IAcadDatabase
	{
	    /// <summary>
	    /// The held object that every forwarding member talks to; the constructor sets it, and
	    /// MirilixInteropHandle can replace it, after which all later calls go to the new object.
	    /// </summary>
	    private object m_oThis;
	    /// <summary>
	    /// Builds a wrapper around obj.Value. A null obj throws NullReferenceException as soon as
	    /// Value is read, while a null Value only fails later, on the first forwarded call.
	    /// </summary>
	    public static explicit operator AcadDatabase(ObjectWrapper obj) { return new AcadDatabase(obj.Value); }
	    /// <summary>
	    /// Two null references are equal through ReferenceEquals, and exactly one null is unequal;
	    /// otherwise the held objects are compared with object ==, that is, by reference. For
	    /// example, two AcadDatabase instances built on the same object are equal although the
	    /// wrappers differ, while wrappers around two distinct objects are unequal whatever those
	    /// objects contain.
	    /// </summary>
	    public static bool operator == (AcadDatabase a, AcadDatabase b) { if (Object.ReferenceEquals(a, b)) return true; if (((object)a == null) || ((object)b == null)) return false; return a.MirilixInteropHandle == b.MirilixInteropHandle; }
	    /// <summary>
	    /// Defined as the negation of ==, so the two operators always agree.
	    /// </summary>
	    public static bool operator != (AcadDatabase a, AcadDatabase b) { return !(a == b); }
	    /// <summary>
	    /// No null check is made here, so a null handle surfaces as NullReferenceException at the
	    /// first m_oThis.GetType() in any member.
	    /// </summary>
	    public AcadDatabase(object acadObjectHandle) : base(acadObjectHandle) { m_oThis = acadObjectHandle; }
	    /// <summary>
	    /// Each read makes a new late-bound call and a new AcadModelSpace, so two reads give
	    /// different wrapper instances; compare them with == (held-object comparison) rather than
	    /// ReferenceEquals.
	    /// </summary>
	    public virtual AcadModelSpace ModelSpace
	    {
	        get 
	        {
	            System.Type type = m_oThis.GetType();
			    // GetProperty with a null argument array reads the named property with no index. A
			    // misspelled or absent member name fails only at run time, not at compile time,
			    // because the name is just a string.
			    object resultObject = type.InvokeMember("ModelSpace", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);	
	            // The raw result is wrapped without a check; a null result still yields a wrapper,
	            // and that wrapper's first forwarded call throws.
	            return new AcadModelSpace(resultObject);
	        }
	    }
	    public virtual AcadPaperSpace PaperSpace
	    {
	        get 
	        {
	            System.Type type = m_oThis.GetType();
			    object resultObject = type.InvokeMember("PaperSpace", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);	
	            return new AcadPaperSpace(resultObject);
	        }
	    }
	    public virtual AcadBlocks Blocks
	    {
	        get 
	        {
	            System.Type type = m_oThis.GetType();
			    object resultObject = type.InvokeMember("Blocks", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);	
	            return new AcadBlocks(resultObject);
	        }
	    }
	    /// <summary>
	    /// Same read-and-wrap pattern as ModelSpace: one late-bound read, then a new typed wrapper
	    /// on every access.
	    /// </summary>
	    public virtual AcadGroups Groups
	    {
	        get 
	        {
	            System.Type type = m_oThis.GetType();
			    object resultObject = type.InvokeMember("Groups", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);	
	            return new AcadGroups(resultObject);
	        }
	    }
	    public virtual AcadDimStyles DimStyles
	    {
	        get 
	        {
	            System.Type type = m_oThis.GetType();
			    object resultObject = type.InvokeMember("DimStyles", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);	
	            return new AcadDimStyles(resultObject);
	        }
	    }
	    public virtual AcadLayers Layers
	    {
	        get 
	        {
	            System.Type type = m_oThis.GetType();
			    object resultObject = type.InvokeMember("Layers", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);	
	            return new AcadLayers(resultObject);
	        }
	    }
	    /// <summary>
	    /// The name passed to InvokeMember is "Linetypes", spelled exactly as the held object
	    /// exposes it, while the property type uses different casing; lookup is by this string.
	    /// </summary>
	    public virtual AcadLineTypes Linetypes
	    {
	        get 
	        {
	            System.Type type = m_oThis.GetType();
			    object resultObject = type.InvokeMember("Linetypes", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);	
	            return new AcadLineTypes(resultObject);
	        }
	    }
	    public virtual AcadDictionaries Dictionaries
	    {
	        get 
	        {
	            System.Type type = m_oThis.GetType();
			    object resultObject = type.InvokeMember("Dictionaries", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);	
	            return new AcadDictionaries(resultObject);
	        }
	    }
	    public virtual AcadRegisteredApplications RegisteredApplications
	    {
	        get 
	        {
	            System.Type type = m_oThis.GetType();
			    object resultObject = type.InvokeMember("RegisteredApplications", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);	
	            return new AcadRegisteredApplications(resultObject);
	        }
	    }
	    public virtual AcadTextStyles TextStyles
	    {
	        get 
	        {
	            System.Type type = m_oThis.GetType();
			    object resultObject = type.InvokeMember("TextStyles", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);	
	            return new AcadTextStyles(resultObject);
	        }
	    }
	    public virtual AcadUCSs UserCoordinateSystems
	    {
	        get 
	        {
	            System.Type type = m_oThis.GetType();
			    object resultObject = type.InvokeMember("UserCoordinateSystems", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);	
	            return new AcadUCSs(resultObject);
	        }
	    }
	    public virtual AcadViews Views
	    {
	        get 
	        {
	            System.Type type = m_oThis.GetType();
			    object resultObject = type.InvokeMember("Views", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);	
	            return new AcadViews(resultObject);
	        }
	    }
	    public virtual AcadViewports Viewports
	    {
	        get 
	        {
	            System.Type type = m_oThis.GetType();
			    object resultObject = type.InvokeMember("Viewports", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);	
	            return new AcadViewports(resultObject);
	        }
	    }
	    /// <summary>
	    /// The getter and setter each make their own late-bound call; nothing is cached, so a read
	    /// after a write returns whatever the held object now reports.
	    /// </summary>
	    public virtual double ElevationModelSpace
	    {
	        get 
	        {
	            System.Type type = m_oThis.GetType();
			    object resultObject = type.InvokeMember("ElevationModelSpace", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);	
	            // (double) is an unboxing conversion, so the call must return exactly a boxed
	            // double. A null result throws NullReferenceException, and a boxed float or int
	            // throws InvalidCastException rather than being widened.
	            return (double)resultObject;
	        }
	        set 
	        {
	            System.Type type = m_oThis.GetType();
			    // The value is boxed into a one-element argument array, the form SetProperty uses
			    // for a property with no index.
			    type.InvokeMember("ElevationModelSpace", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });		
	        }
	    }
	    public virtual double ElevationPaperSpace
	    {
	        get 
	        {
	            System.Type type = m_oThis.GetType();
			    object resultObject = type.InvokeMember("ElevationPaperSpace", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);	
	            return (double)resultObject;
	        }
	        set 
	        {
	            System.Type type = m_oThis.GetType();
			    type.InvokeMember("ElevationPaperSpace", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });		
	        }
	    }
	    /// <summary>
	    /// Limits passes the raw object through in both directions with no conversion, so the
	    /// caller must supply and interpret whatever shape the held object uses.
	    /// </summary>
	    public virtual object Limits
	    {
	        get 
	        {
	            System.Type type = m_oThis.GetType();
			    object resultObject = type.InvokeMember("Limits", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);	
	            return resultObject;
	        }
	        set 
	        {
	            System.Type type = m_oThis.GetType();
			    type.InvokeMember("Limits", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });		
	        }
	    }
	    /// <summary>
	    /// Same read-and-wrap pattern; the returned AcadLayouts is a new wrapper on every access.
	    /// </summary>
	    public virtual AcadLayouts Layouts
	    {
	        get 
	        {
	            System.Type type = m_oThis.GetType();
			    object resultObject = type.InvokeMember("Layouts", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);	
	            return new AcadLayouts(resultObject);
	        }
	    }
	    public virtual AcadPlotConfigurations PlotConfigurations
	    {
	        get 
	        {
	            System.Type type = m_oThis.GetType();
			    object resultObject = type.InvokeMember("PlotConfigurations", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);	
	            return new AcadPlotConfigurations(resultObject);
	        }
	    }
	    /// <summary>
	    /// Same read-and-wrap pattern; this wrapper keeps no reference to the returned preferences
	    /// object between reads.
	    /// </summary>
	    public virtual AcadDatabasePreferences Preferences
	    {
	        get 
	        {
	            System.Type type = m_oThis.GetType();
			    object resultObject = type.InvokeMember("Preferences", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);	
	            return new AcadDatabasePreferences(resultObject);
	        }
	    }
	    public virtual AcadSummaryInfo SummaryInfo
	    {
	        get 
	        {
	            System.Type type = m_oThis.GetType();
			    object resultObject = type.InvokeMember("SummaryInfo", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);	
	            return new AcadSummaryInfo(resultObject);
	        }
	    }
	    public virtual AcadSectionManager SectionManager
	    {
	        get 
	        {
	            System.Type type = m_oThis.GetType();
			    object resultObject = type.InvokeMember("SectionManager", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);	
	            return new AcadSectionManager(resultObject);
	        }
	    }
	    public virtual AcadMaterials Materials
	    {
	        get 
	        {
	            System.Type type = m_oThis.GetType();
			    object resultObject = type.InvokeMember("Materials", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);	
	            return new AcadMaterials(resultObject);
	        }
	    }
	    /// <summary>
	    /// MirilixInteropHandle is read by == and Equals on both sides. Setting it retargets every
	    /// later forwarded call on this wrapper.
	    /// </summary>
	    public virtual object MirilixInteropHandle { get { return m_oThis; } set {m_oThis=value; } }
	    /// <summary>
	    /// Forwards a three-argument copy request and returns the call's result unconverted.
	    /// IdPairs is in-out: whatever value the held object writes into the third argument is
	    /// handed back to the caller.
	    /// </summary>
	    public virtual object CopyObjects(object Objects, object Owner, ref object IdPairs)
	    {
			    System.Type type = m_oThis.GetType();
			    object[] args = {
			    	Objects, 
			    	Owner, 
			    	IdPairs
			    };
			    // A ParameterModifier with three slots, only the third marked true, tells
			    // InvokeMember to pass that argument by reference to the COM callee, so the callee
			    // can write a new value into args[2]. Without it, the callee's update would not
			    // reach the array.
			    System.Reflection.ParameterModifier pmod = new System.Reflection.ParameterModifier(3);
			    pmod[2] = true;
			    System.Reflection.ParameterModifier[] mods = {pmod};
			    // The longer InvokeMember overload is needed only to supply the modifiers; the
			    // binder and named parameters stay null and the current culture is passed along.
			    var resultObject = type.InvokeMember("CopyObjects", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args, mods, System.Globalization.CultureInfo.CurrentCulture, null);	
			    // Copies the possibly updated third slot back into the ref parameter. The first
			    // two slots are not read back, so any change the callee makes to Objects or Owner
			    // is not returned.
			    IdPairs = args[2];
			    return resultObject;
	    }
	    /// <summary>
	    /// Returns the raw object found for the handle string without wrapping it, so the caller
	    /// must choose the wrapper type.
	    /// </summary>
	    public virtual object HandleToObject(String Handle)
	    {
			    System.Type type = m_oThis.GetType();
			    object[] args = {
			    	Handle
			    };
			    var resultObject = type.InvokeMember("HandleToObject", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);	
			    return resultObject;
	    }
	    /// <summary>
	    /// The Int64 id is boxed as a long in the argument array, and the result comes back raw and
	    /// unwrapped.
	    /// </summary>
	    public virtual object ObjectIdToObject(Int64 ObjectID)
	    {
			    System.Type type = m_oThis.GetType();
			    object[] args = {
			    	ObjectID
			    };
			    var resultObject = type.InvokeMember("ObjectIdToObject", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);	
			    return resultObject;
	    }
	    /// <summary>
	    /// Asks the held object for its string form. (String) is a reference cast: a null result
	    /// returns null and a non-string result throws InvalidCastException.
	    /// </summary>
	    public virtual String ToString()
	    {
			    System.Type type = m_oThis.GetType();
			    object[] args = {
			    };
			    var resultObject = type.InvokeMember("ToString", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);	
			    return (String)resultObject;
	    }
	    /// <summary>
	    /// Forwarded with an empty argument array; the result is returned as given, without
	    /// wrapping or casting.
	    /// </summary>
	    public virtual object GetLifetimeService()
	    {
			    System.Type type = m_oThis.GetType();
			    object[] args = {
			    };
			    var resultObject = type.InvokeMember("GetLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);	
			    return resultObject;
	    }
	    public virtual object InitializeLifetimeService()
	    {
			    System.Type type = m_oThis.GetType();
			    object[] args = {
			    };
			    var resultObject = type.InvokeMember("InitializeLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);	
			    return resultObject;
	    }
	    /// <summary>
	    /// The Type is passed through unchanged. The cast to ObjRef lets a null result come back as
	    /// null, while any other type throws InvalidCastException.
	    /// </summary>
	    public virtual System.Runtime.Remoting.ObjRef CreateObjRef(System.Type requestedType)
	    {
			    System.Type type = m_oThis.GetType();
			    object[] args = {
			    	requestedType
			    };
			    var resultObject = type.InvokeMember("CreateObjRef", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);	
			    return (System.Runtime.Remoting.ObjRef)resultObject;
	    }
	    /// <summary>
	    /// An AcadDatabase argument is unwrapped to its held object, so the comparison happens
	    /// between held objects. For example, a.Equals(b) for two wrappers sends b's held object,
	    /// and the answer is whatever a's held object says about it. Any other argument, including
	    /// null, goes through unchanged.
	    /// </summary>
	    public virtual bool Equals(object obj)
	    {
			    System.Type type = m_oThis.GetType();
			    object[] args = {
			    	obj is AcadDatabase ? ((AcadDatabase)obj).MirilixInteropHandle : obj
			    };
			    var resultObject = type.InvokeMember("Equals", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);	
			    // (bool) unboxes, so a null result from the call throws NullReferenceException.
			    return (bool)resultObject;
	    }
	    /// <summary>
	    /// Forwarded to the held object, so wrappers around the same object report the same hash,
	    /// consistent with == comparing held objects. The (int) unboxing throws if the call returns
	    /// null.
	    /// </summary>
	    public virtual int GetHashCode()
	    {
			    System.Type type = m_oThis.GetType();
			    object[] args = {
			    };
			    var resultObject = type.InvokeMember("GetHashCode", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);	
			    return (int)resultObject;
	    }
	    /// <summary>
	    /// Returns the type that the held object's own GetType reports, obtained through a
	    /// late-bound call rather than directly.
	    /// </summary>
	    public virtual Type GetType()
	    {
			    System.Type type = m_oThis.GetType();
			    object[] args = {
			    };
			    var resultObject = type.InvokeMember("GetType", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);	
			    return (System.Type)resultObject;
	    }
	}
	
	/// <summary>
	/// AcadSecurityParams forwards a set of read-write int and string properties, plus the same
	/// object-level methods as AcadDatabase, to the held object. String reads use a reference cast,
	/// so a null result stays null, while int reads unbox and throw on null.
	/// </summary>
	[TypeLibType(((short)(2)))]
	[Guid("8A64F84B-739B-4342-B855-879517F7D230")]
	public class AcadSecurityParams : InteropMirilixBase, IAcadSecurityParams
	{
	    /// <summary>
	    /// The only field; each property read or write goes to this object, and the wrapper stores
	    /// none of the values itself.
	    /// </summary>
	    private object m_oThis;
	    /// <summary>
	    /// Same conversion as AcadDatabase's: a null obj throws at once, while a null Value only
	    /// fails on the first forwarded call.
	    /// </summary>
	    public static explicit operator AcadSecurityParams(ObjectWrapper obj) { return new AcadSecurityParams(obj.Value); }
	    /// <summary>
	    /// The held objects are compared by reference, with null handled first; two distinct
	    /// wrappers over one object compare equal.
	    /// </summary>
	    public static bool operator == (AcadSecurityParams a, AcadSecurityParams b) { if (Object.ReferenceEquals(a, b)) return true; if (((object)a == null) || ((object)b == null)) return false; return a.MirilixInteropHandle == b.MirilixInteropHandle; }
	    public static bool operator != (AcadSecurityParams a, AcadSecurityParams b) { return !(a == b); }
	    public AcadSecurityParams(object acadObjectHandle) : base(acadObjectHandle) { m_oThis = acadObjectHandle; }
	    /// <summary>
	    /// The int passes through unchanged in both directions. No range is checked here, so the
	    /// accepted values are whatever the held object accepts, and a rejected value surfaces as
	    /// an exception from InvokeMember.
	    /// </summary>
	    public virtual int Action
	    {
	        get 
	        {
	            System.Type type = m_oThis.GetType();
			    object resultObject = type.InvokeMember("Action", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);	
	            return (int)resultObject;
	        }
	        set 
	        {
	            System.Type type = m_oThis.GetType();
			    type.InvokeMember("Action", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });		
	        }
	    }
	    /// <summary>
	    /// Reads and writes hand the string straight to the held object; this wrapper never stores
	    /// it.
	    /// </summary>
	    public virtual string Password
	    {
	        get 
	        {
	            System.Type type = m_oThis.GetType();
			    object resultObject = type.InvokeMember("Password", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);	
	            return (string)resultObject;
	        }
	        set 
	        {
	            System.Type type = m_oThis.GetType();
			    type.InvokeMember("Password", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });		
	        }
	    }
	    public virtual int ProviderType
	    {
	        get 
	        {
	            System.Type type = m_oThis.GetType();
			    object resultObject = type.InvokeMember("ProviderType", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);	
	            return (int)resultObject;
	        }
	        set 
	        {
	            System.Type type = m_oThis.GetType();
			    type.InvokeMember("ProviderType", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });		
	        }
	    }
	    public virtual string ProviderName
	    {
	        get 
	        {
	            System.Type type = m_oThis.GetType();
			    object resultObject = type.InvokeMember("ProviderName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);	
	            return (string)resultObject;
	        }
	        set 
	        {
	            System.Type type = m_oThis.GetType();
			    type.InvokeMember("ProviderName", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });		
	        }
	    }
	    /// <summary>
	    /// Like Action, this int and the KeyLength below are forwarded unchecked; any validation
	    /// happens in the held object.
	    /// </summary>
	    public virtual int Algorithm
	    {
	        get 
	        {
	            System.Type type = m_oThis.GetType();
			    object resultObject = type.InvokeMember("Algorithm", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);	
	            return (int)resultObject;
	        }
	        set 
	        {
	            System.Type type = m_oThis.GetType();
			    type.InvokeMember("Algorithm", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });		
	        }
	    }
	    public virtual int KeyLength
	    {
	        get 
	        {
	            System.Type type = m_oThis.GetType();
			    object resultObject = type.InvokeMember("KeyLength", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);	
	            return (int)resultObject;
	        }
	        set 
	        {
	            System.Type type = m_oThis.GetType();
			    type.InvokeMember("KeyLength", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });		
	        }
	    }
	    public virtual string Subject
	    {
	        get 
	        {
	            System.Type type = m_oThis.GetType();
			    object resultObject = type.InvokeMember("Subject", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);	
	            return (string)resultObject;
	        }
	        set 
	        {
	            System.Type type = m_oThis.GetType();
			    type.InvokeMember("Subject", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });		
	        }
	    }
	    public virtual string Issuer
	    {
	        get 
	        {
	            System.Type type = m_oThis.GetType();
			    object resultObject = type.InvokeMember("Issuer", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);	
	            return (string)resultObject;
	        }
	        set 
	        {
	            System.Type type = m_oThis.GetType();
			    type.InvokeMember("Issuer", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });		
	        }
	    }
	    public virtual string SerialNumber
	    {
	        get 
	        {
	            System.Type type = m_oThis.GetType();
			    object resultObject = type.InvokeMember("SerialNumber", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);	
	            return (string)resultObject;
	        }
	        set 
	        {
	            System.Type type = m_oThis.GetType();
			    type.InvokeMember("SerialNumber", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });		
	        }
	    }
	    public virtual string Comment
	    {
	        get 
	        {
	            System.Type type = m_oThis.GetType();
			    object resultObject = type.InvokeMember("Comment", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);	
	            return (string)resultObject;
	        }
	        set 
	        {
	            System.Type type = m_oThis.GetType();
			    type.InvokeMember("Comment", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });		
	        }
	    }
	    public virtual string TimeServer
	    {
	        get 
	        {
	            System.Type type = m_oThis.GetType();
			    object resultObject = type.InvokeMember("TimeServer", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);	
	            return (string)resultObject;
	        }
	        set 
	        {
	            System.Type type = m_oThis.GetType();
			    type.InvokeMember("TimeServer", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });		
	        }
	    }
	    /// <summary>
	    /// Replacing the handle affects every later property access on this wrapper, including the
	    /// values already set through the old object, which stay with that old object.
	    /// </summary>
	    public virtual object MirilixInteropHandle { get { return m_oThis; } set {m_oThis=value; } }
	    public virtual string ToString()
	    {
			    System.Type type = m_oThis.GetType();
			    object[] args = {
			    };
			    var resultObject = type.InvokeMember("ToString", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);	
			    return (String)resultObject;
	    }
	    public virtual object GetLifetimeService()
	    {
			    System.Type type = m_oThis.GetType();
			    object[] args = {
			    };
			    var resultObject = type.InvokeMember("GetLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);	
			    return resultObject;
	    }
	    public virtual object InitializeLifetimeService()
	    {
			    System.Type type = m_oThis.GetType();
			    object[] args = {
			    };
			    var resultObject = type.InvokeMember("InitializeLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);	
			    return resultObject;
	    }
	    public virtual System.Runtime.Remoting.ObjRef CreateObjRef(System.Type requestedType)
	    {
			    System.Type type = m_oThis.GetType();
			    object[] args = {
			    	requestedType
			    };
			    var resultObject = type.InvokeMember("CreateObjRef", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);	
			    return (System.Runtime.Remoting.ObjRef)resultObject;
	    }
	    /// <summary>
	    /// Unwraps an AcadSecurityParams argument to its held object before forwarding, so two
	    /// wrappers around the same object compare through that object's own Equals.
	    /// </summary>
	    public virtual bool Equals(object obj)
	    {
			    System.Type type = m_oThis.GetType();
			    object[] args = {
			    	obj is AcadSecurityParams ? ((AcadSecurityParams)obj).MirilixInteropHandle : obj
			    };
			    var resultObject = type.InvokeMember("Equals", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);	
			    return (bool)resultObject;
	    }
	    public virtual int GetHashCode()
	    {
			    System.Type type = m_oThis.GetType();
			    object[] args = {
			    };
			    var resultObject = type.InvokeMember("GetHashCode", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);	
			    return (int)resultObject;
	    }
	    public virtual Type GetType()
	    {
			    System.Type type = m_oThis.GetType();
			    object[] args = {
			    };
			    var resultObject = type.InvokeMember("GetType", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);	
			    return (System.Type)resultObject;
	    }
	}
	
	/// <summary>
	/// AcadLayerStateManager forwards a mask property and named operations on stored layer states
	/// to the held object. Every operation is a void late-bound call, so the only outcome the
	/// caller sees is an exception raised by the held object.
	/// </summary>
	[Guid("BCB968EE-5A0B-4972-929F-57CE8E45CCF1")]
	[TypeLibType(((short)(2)))]
	public class AcadLayerStateManager : InteropMirilixBase, IAcadLayerStateManager
	{
	    private object m_oThis;
	    public static explicit operator AcadLayerStateManager(ObjectWrapper obj) { return new AcadLayerStateManager(obj.Value); }
	    public static bool operator == (AcadLayerStateManager a, AcadLayerStateManager b) { if (Object.ReferenceEquals(a, b)) return true; if (((object)a == null) || ((object)b == null)) return false; return a.MirilixInteropHandle == b.MirilixInteropHandle; }
	    public static bool operator != (AcadLayerStateManager a, AcadLayerStateManager b) { return !(a == b); }
	    public AcadLayerStateManager(object acadObjectHandle) : base(acadObjectHandle) { m_oThis = acadObjectHandle; }
	    /// <summary>
	    /// (AcLayerStateMask) unboxes the result, so the returned value must be boxed as this enum
	    /// or its underlying integral type; a null result throws.
	    /// </summary>
	    public virtual AcLayerStateMask Mask
	    {
	        get 
	        {
	            System.Type type = m_oThis.GetType();
			    object resultObject = type.InvokeMember("Mask", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);	
	            return (AcLayerStateMask)resultObject;
	        }
	        set 
	        {
	            System.Type type = m_oThis.GetType();
			    // The setter boxes the enum value into a one-element array, in the same way as
			    // other property sets.
			    type.InvokeMember("Mask", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });		
	        }
	    }
	    public virtual object MirilixInteropHandle { get { return m_oThis; } set {m_oThis=value; } }
	    /// <summary>
	    /// Forwards the given argument in a one-element array and discards any return value.
	    /// </summary>
	    public virtual void SetDatabase(AcadDatabase iHostDb)
	    {
			    System.Type type = m_oThis.GetType();
			    object[] args = {
			    	iHostDb
			    };
			    type.InvokeMember("SetDatabase", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);	
	    }
	    /// <summary>
	    /// The name and mask are sent in this order, and InvokeMember binds them by position;
	    /// swapping them would bind the wrong values.
	    /// </summary>
	    public virtual void Save(String bsName, AcLayerStateMask eMask)
	    {
			    System.Type type = m_oThis.GetType();
			    object[] args = {
			    	bsName, 
			    	eMask
			    };
			    type.InvokeMember("Save", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);	
	    }
	    /// <summary>
	    /// Sends only the name; which aspects get restored is decided by the held object.
	    /// </summary>
	    public virtual void Restore(String bsName)
	    {
			    System.Type type = m_oThis.GetType();
			    object[] args = {
			    	bsName
			    };
			    type.InvokeMember("Restore", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);	
	    }
	    /// <summary>
	    /// Sends only the name; a missing name surfaces only as whatever exception the held object
	    /// raises.
	    /// </summary>
	    public virtual void Delete(String bsName)
	    {
			    System.Type type = m_oThis.GetType();
			    object[] args = {
			    	bsName
			    };
			    type.InvokeMember("Delete", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);	
	    }
	    /// <summary>
	    /// The old name goes first and the new name second; position, not parameter name, decides
	    /// which is which.
	    /// </summary>
	    public virtual void Rename(String bsName, String bsNewName)
	    {
			    System.Type type = m_oThis.GetType();
			    object[] args = {
			    	bsName, 
			    	bsNewName
			    };
			    type.InvokeMember("Rename", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);	
	    }
	    /// <summary>
	    /// Forwards only the file name; nothing is returned to say which states were read.
	    /// </summary>
	    public virtual void Import(String bsFilename)
	    {
			    System.Type type = m_oThis.GetType();
			    object[] args = {
			    	bsFilename
			    };
			    type.InvokeMember("Import", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);	
	    }
	    /// <summary>
	    /// The state name comes first and the file name second, the reverse of what the parameter
	    /// roles might suggest; order is positional.
	    /// </summary>
	    public virtual void Export(String bsName, String bsFilename)
	    {
			    System.Type type = m_oThis.GetType();
			    object[] args = {
			    	bsName, 
			    	bsFilename
			    };
			    type.InvokeMember("Export", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);	
	    }
	    /// <summary>
	    /// Same reference cast as the other ToString members: null stays null, and a non-string
	    /// result throws.
	    /// </summary>
	    public virtual String ToString()
	    {
			    System.Type type = m_oThis.GetType();
			    object[] args = {
			    };
			    var resultObject = type.InvokeMember("ToString", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);	
			    return (String)resultObject;
	    }
	    public virtual object GetLifetimeService()
	    {
			    System.Type type = m_oThis.GetType();
			    object[] args = {
			    };
			    var resultObject = type.InvokeMember("GetLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);	
			    return resultObject;
	    }
	    public virtual object InitializeLifetimeService()
	    {
			    System.Type type = m_oThis.GetType();
			    object[] args = {
			    };
			    var resultObject = type.InvokeMember("InitializeLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);	
			    return resultObject;
	    }
	    /// <summary>
	    /// Passes the requested Type through and casts the result to ObjRef; a null result comes
	    /// back as null.
	    /// </summary>
	    public virtual System.Runtime.Remoting.ObjRef CreateObjRef(System.Type requestedType)
	    {
			    System.Type type = m_oThis.GetType();
			    object[] args = {
			    	requestedType
			    };
			    var resultObject = type.InvokeMember("CreateObjRef", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);	
			    return (System.Runtime.Remoting.ObjRef)resultObject;
	    }
	    /// <summary>
	    /// Unwraps an AcadLayerStateManager argument to its held object; other arguments go through
	    /// as given, and the (bool) unboxing throws on a null result.
	    /// </summary>
	    public virtual bool Equals(object obj)
	    {
			    System.Type type = m_oThis.GetType();
			    object[] args = {
			    	obj is AcadLayerStateManager ? ((AcadLayerStateManager)obj).MirilixInteropHandle : obj
			    };
			    var resultObject = type.InvokeMember("Equals", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);	
			    return (bool)resultObject;
	    }
	    /// <summary>
	    /// The hash comes from the held object, matching == and Equals, which also look only at
	    /// held objects.
	    /// </summary>
	    public virtual int GetHashCode()
	    {
			    System.Type type = m_oThis.GetType();
			    object[] args = {
			    };
			    var resultObject = type.InvokeMember("GetHashCode", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);	
			    return (int)resultObject;
	    }
	    /// <summary>
	    /// Reports the held object's type by a late-bound call; inside this class,
	    /// m_oThis.GetType() still binds to System.Object.GetType on the held object, not to this
	    /// method.
	    /// </summary>
	    public virtual Type GetType()
	    {
			    System.Type type = m_oThis.GetType();
			    object[] args = {
			    };
			    var resultObject = type.InvokeMember("GetType", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);	
			    return (System.Type)resultObject;
	    }
	}
	
			#pragma warning restore 1591
    
}
