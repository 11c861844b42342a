/*
 * Wraps a late-bound object held in m_oThis and forwards its properties and methods to it by name
 * through Type.InvokeMember, so nothing here binds to the target's type at compile time. Getters
 * either cast or unbox the returned object to the declared type, or pass it to a new wrapper such
 * as AcadDatabase. Setters and methods pack their arguments, in declared order, into an object
 * array. The Modified event is relayed through an event provider that is built on first use. The
 * == operator compares two wrappers by the reference identity of their handles, and replacing
 * MirilixInteropHandle redirects all later forwarded calls to the new object.
 */
namespace Mirilix.Interop.acad;
using System;
using System.Reflection;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

/// <summary>
/// An instance holds no entity data of its own: the members named after the target's properties and
/// methods read or change the object in m_oThis at the moment they are called. ComSourceInterfaces
/// names IAcadObjectEvents as the event interface this class exposes to COM clients.
/// </summary>
[Guid("B032B582-F042-4DDC-B904-8F8B250F65B5"), ComSourceInterfaces(typeof(IAcadObjectEvents))]
public class AcadDgnUnderlay : InteropMirilixBase, IAcadUnderlay, IAcadEntity, IAcadObject, IAcadObjectEvents_Event {
    /// <summary>
    /// Target of every InvokeMember call in this class and the value returned by
    /// MirilixInteropHandle. It is set by the constructor and by that property's setter. If it is
    /// null, any forwarding member throws NullReferenceException at m_oThis.GetType(), before
    /// anything reaches the target.
    /// </summary>
    private object m_oThis;
    /// <summary>
    /// Stays null until EventProvider is first read, and is then reused for every later add and
    /// remove of Modified handlers.
    /// </summary>
    private IAcadObjectEvents_EventProvider m_oEventProvider;
    public IAcadObjectEvents_EventProvider EventProvider {
        get {
            // Lazy creation means an instance whose Modified event is never touched never builds a
            // provider.
            if (m_oEventProvider == null) {
                // The provider binds to whatever m_oThis holds at first access. Later assignments
                // to MirilixInteropHandle do not rebind it, so events keep coming from the
                // original object.
                m_oEventProvider = new IAcadObjectEvents_EventProvider(m_oThis);
            }
            return  m_oEventProvider;
        }
    }
    /// <summary>
    /// Both accessors go through EventProvider, so even removing a handler from a fresh instance
    /// builds the provider first. Handlers are stored by the provider, not by this class, so
    /// subscription state lives there.
    /// </summary>
    public event IAcadObjectEvents_ModifiedEventHandler Modified {
        add {
            EventProvider.Modified += value;
        }
        remove {
            EventProvider.Modified -= value;
        }
    }
    /// <summary>
    /// Builds a fresh wrapper around obj.Value on every cast. Two casts of the same ObjectWrapper
    /// therefore give different instances, which == still treats as equal because their handles are
    /// the same reference. A null obj throws NullReferenceException when Value is read.
    /// </summary>
    public static explicit operator AcadDgnUnderlay(ObjectWrapper obj) {
        return  new AcadDgnUnderlay(obj.Value);
    }
    public static bool operator ==(AcadDgnUnderlay a, AcadDgnUnderlay b) {
        bool ReturnValue;
        // ReturnValue is true when the two arguments are different references. Identical
        // references, including two nulls, take the early return and compare equal.
        ReturnValue = object.ReferenceEquals(a, b) == false;
        if (ReturnValue == false) {
            return  true;
        }
        // Reached only for distinct references. If exactly one side is null the result is false;
        // for example a = null, b = some wrapper gives false here.
        ReturnValue = ((object)a) != null && ((object)b) != null;
        if (ReturnValue == false) {
            return  false;
        }
        // Both handles are typed object, so this is a reference comparison of the wrapped objects,
        // not a call to Equals. Two wrappers built from one handle compare equal; wrappers around
        // two distinct handle objects compare unequal.
        return  a.MirilixInteropHandle == b.MirilixInteropHandle;
    }
    public static bool operator !=(AcadDgnUnderlay a, AcadDgnUnderlay b) {
        // Defined as the negation of ==, so two nulls give false and a null against a wrapper
        // gives true.
        return !(a == b);
    }
    /// <summary>
    /// The base class receives the same handle. This class keeps its own copy, which
    /// MirilixInteropHandle reads and replaces.
    /// </summary>
    public AcadDgnUnderlay(object acadObjectHandle)
        : base(acadObjectHandle) {
        m_oThis = acadObjectHandle;
    }
    /// <summary>
    /// Getters share one pattern: they read the runtime type of m_oThis on every call, ask
    /// InvokeMember for the named property with no arguments, and convert the result. Because the
    /// member name is a string literal, renaming the C# property does not change which target
    /// property is read. Because the type is read on every call, a handle swapped through
    /// MirilixInteropHandle is picked up on the next access.
    /// </summary>
    public virtual string Handle {
        get {
            Type ObjectType;
            object ReturnValue;
            // m_oThis is typed object, so this calls System.Object.GetType on the wrapped object,
            // not the GetType declared further down in this class.
            ObjectType = m_oThis.GetType();
            ReturnValue = ObjectType.InvokeMember("Handle", BindingFlags.GetProperty, null, m_oThis, null);
            // A reference cast: a null result comes back as null, and a result that is not a
            // string throws InvalidCastException.
            return (string)ReturnValue;
        }
    }
    public virtual string ObjectName {
        get {
            Type ObjectType;
            object ReturnValue;
            ObjectType = m_oThis.GetType();
            ReturnValue = ObjectType.InvokeMember("ObjectName", BindingFlags.GetProperty, null, m_oThis, null);
            return (string)ReturnValue;
        }
    }
    /// <summary>
    /// Unboxing to long needs a boxed long exactly, and an unbox does not widen. If the target
    /// returns a boxed int 42, the cast throws InvalidCastException; a boxed 42L returns 42.
    /// </summary>
    public virtual long ObjectID {
        get {
            Type ObjectType;
            object ReturnValue;
            ObjectType = m_oThis.GetType();
            ReturnValue = ObjectType.InvokeMember("ObjectID", BindingFlags.GetProperty, null, m_oThis, null);
            return (long)ReturnValue;
        }
    }
    /// <summary>
    /// Returned as the raw object, with no wrapper, unlike Database below. Callers must use late
    /// binding or wrap it themselves.
    /// </summary>
    public virtual object Application {
        get {
            Type ObjectType;
            object ReturnValue;
            ObjectType = m_oThis.GetType();
            ReturnValue = ObjectType.InvokeMember("Application", BindingFlags.GetProperty, null, m_oThis, null);
            return ReturnValue;
        }
    }
    /// <summary>
    /// Whatever the target returns is handed to a new AcadDatabase on every read, so two reads give
    /// two distinct wrapper instances around the returned objects.
    /// </summary>
    public virtual AcadDatabase Database {
        get {
            Type ObjectType;
            object ReturnValue;
            ObjectType = m_oThis.GetType();
            ReturnValue = ObjectType.InvokeMember("Database", BindingFlags.GetProperty, null, m_oThis, null);
            return new AcadDatabase(ReturnValue);
        }
    }
    /// <summary>
    /// Unboxing to bool needs a boxed bool. The target's answer is not cached; each read makes a
    /// fresh call.
    /// </summary>
    public virtual bool HasExtensionDictionary {
        get {
            Type ObjectType;
            object ReturnValue;
            ObjectType = m_oThis.GetType();
            ReturnValue = ObjectType.InvokeMember("HasExtensionDictionary", BindingFlags.GetProperty, null, m_oThis, null);
            return (bool)ReturnValue;
        }
    }
    public virtual long OwnerID {
        get {
            Type ObjectType;
            object ReturnValue;
            ObjectType = m_oThis.GetType();
            ReturnValue = ObjectType.InvokeMember("OwnerID", BindingFlags.GetProperty, null, m_oThis, null);
            return (long)ReturnValue;
        }
    }
    public virtual object Document {
        get {
            Type ObjectType;
            object ReturnValue;
            ObjectType = m_oThis.GetType();
            ReturnValue = ObjectType.InvokeMember("Document", BindingFlags.GetProperty, null, m_oThis, null);
            return ReturnValue;
        }
    }
    /// <summary>
    /// Like Database, each read produces a new AcadAcCmColor, so changes to a previously read
    /// colour wrapper reach the target only if that wrapper forwards them itself.
    /// </summary>
    public virtual AcadAcCmColor TrueColor {
        get {
            Type ObjectType;
            object ReturnValue;
            ObjectType = m_oThis.GetType();
            ReturnValue = ObjectType.InvokeMember("TrueColor", BindingFlags.GetProperty, null, m_oThis, null);
            return new AcadAcCmColor(ReturnValue);
        }
        set {
            Type ObjectType;
            object[] AC_parameters;
            ObjectType = m_oThis.GetType();
            AC_parameters = new object[1];
            // The target receives the raw handle, not the wrapper. A null value throws
            // NullReferenceException here, before InvokeMember is reached.
            AC_parameters[0] = value.MirilixInteropHandle;
            ObjectType.InvokeMember("TrueColor", BindingFlags.SetProperty, null, m_oThis, AC_parameters);
        }
    }
    public virtual string Layer {
        get {
            Type ObjectType;
            object ReturnValue;
            ObjectType = m_oThis.GetType();
            ReturnValue = ObjectType.InvokeMember("Layer", BindingFlags.GetProperty, null, m_oThis, null);
            return (string)ReturnValue;
        }
        // Setters share one pattern: the value goes into a one-element argument array and is sent
        // with BindingFlags.SetProperty. No validation happens here; a null or empty string is
        // sent unchanged, and the target decides whether to accept it.
        set {
            Type ObjectType;
            object[] AC_parameters;
            ObjectType = m_oThis.GetType();
            AC_parameters = new object[1];
            AC_parameters[0] = value;
            ObjectType.InvokeMember("Layer", BindingFlags.SetProperty, null, m_oThis, AC_parameters);
        }
    }
    public virtual string Linetype {
        get {
            Type ObjectType;
            object ReturnValue;
            ObjectType = m_oThis.GetType();
            ReturnValue = ObjectType.InvokeMember("Linetype", BindingFlags.GetProperty, null, m_oThis, null);
            return (string)ReturnValue;
        }
        set {
            Type ObjectType;
            object[] AC_parameters;
            ObjectType = m_oThis.GetType();
            AC_parameters = new object[1];
            AC_parameters[0] = value;
            ObjectType.InvokeMember("Linetype", BindingFlags.SetProperty, null, m_oThis, AC_parameters);
        }
    }
    /// <summary>
    /// The getter unboxes to double exactly, so a target that returns a boxed float or int would
    /// throw InvalidCastException. The setter sends the value boxed as double.
    /// </summary>
    public virtual double LinetypeScale {
        get {
            Type ObjectType;
            object ReturnValue;
            ObjectType = m_oThis.GetType();
            ReturnValue = ObjectType.InvokeMember("LinetypeScale", BindingFlags.GetProperty, null, m_oThis, null);
            return (double)ReturnValue;
        }
        set {
            Type ObjectType;
            object[] AC_parameters;
            ObjectType = m_oThis.GetType();
            AC_parameters = new object[1];
            AC_parameters[0] = value;
            ObjectType.InvokeMember("LinetypeScale", BindingFlags.SetProperty, null, m_oThis, AC_parameters);
        }
    }
    public virtual bool Visible {
        get {
            Type ObjectType;
            object ReturnValue;
            ObjectType = m_oThis.GetType();
            ReturnValue = ObjectType.InvokeMember("Visible", BindingFlags.GetProperty, null, m_oThis, null);
            return (bool)ReturnValue;
        }
        set {
            Type ObjectType;
            object[] AC_parameters;
            ObjectType = m_oThis.GetType();
            AC_parameters = new object[1];
            AC_parameters[0] = value;
            ObjectType.InvokeMember("Visible", BindingFlags.SetProperty, null, m_oThis, AC_parameters);
        }
    }
    public virtual string PlotStyleName {
        get {
            Type ObjectType;
            object ReturnValue;
            ObjectType = m_oThis.GetType();
            ReturnValue = ObjectType.InvokeMember("PlotStyleName", BindingFlags.GetProperty, null, m_oThis, null);
            return (string)ReturnValue;
        }
        set {
            Type ObjectType;
            object[] AC_parameters;
            ObjectType = m_oThis.GetType();
            AC_parameters = new object[1];
            AC_parameters[0] = value;
            ObjectType.InvokeMember("PlotStyleName", BindingFlags.SetProperty, null, m_oThis, AC_parameters);
        }
    }
    /// <summary>
    /// Unboxing to an enum accepts a boxed value of that enum or of its underlying integral type;
    /// any other boxed type throws InvalidCastException.
    /// </summary>
    public virtual ACAD_LWEIGHT Lineweight {
        get {
            Type ObjectType;
            object ReturnValue;
            ObjectType = m_oThis.GetType();
            ReturnValue = ObjectType.InvokeMember("Lineweight", BindingFlags.GetProperty, null, m_oThis, null);
            return (ACAD_LWEIGHT)ReturnValue;
        }
        set {
            Type ObjectType;
            object[] AC_parameters;
            ObjectType = m_oThis.GetType();
            AC_parameters = new object[1];
            AC_parameters[0] = value;
            ObjectType.InvokeMember("Lineweight", BindingFlags.SetProperty, null, m_oThis, AC_parameters);
        }
    }
    public virtual string EntityTransparency {
        get {
            Type ObjectType;
            object ReturnValue;
            ObjectType = m_oThis.GetType();
            ReturnValue = ObjectType.InvokeMember("EntityTransparency", BindingFlags.GetProperty, null, m_oThis, null);
            return (string)ReturnValue;
        }
        set {
            Type ObjectType;
            object[] AC_parameters;
            ObjectType = m_oThis.GetType();
            AC_parameters = new object[1];
            AC_parameters[0] = value;
            ObjectType.InvokeMember("EntityTransparency", BindingFlags.SetProperty, null, m_oThis, AC_parameters);
        }
    }
    /// <summary>
    /// A new AcadHyperlinks wraps the returned collection on every read.
    /// </summary>
    public virtual AcadHyperlinks Hyperlinks {
        get {
            Type ObjectType;
            object ReturnValue;
            ObjectType = m_oThis.GetType();
            ReturnValue = ObjectType.InvokeMember("Hyperlinks", BindingFlags.GetProperty, null, m_oThis, null);
            return new AcadHyperlinks(ReturnValue);
        }
    }
    public virtual string Material {
        get {
            Type ObjectType;
            object ReturnValue;
            ObjectType = m_oThis.GetType();
            ReturnValue = ObjectType.InvokeMember("Material", BindingFlags.GetProperty, null, m_oThis, null);
            return (string)ReturnValue;
        }
        set {
            Type ObjectType;
            object[] AC_parameters;
            ObjectType = m_oThis.GetType();
            AC_parameters = new object[1];
            AC_parameters[0] = value;
            ObjectType.InvokeMember("Material", BindingFlags.SetProperty, null, m_oThis, AC_parameters);
        }
    }
    /// <summary>
    /// Read-only here: with no setter, assigning EntityName does not compile, whatever the target
    /// allows.
    /// </summary>
    public virtual string EntityName {
        get {
            Type ObjectType;
            object ReturnValue;
            ObjectType = m_oThis.GetType();
            ReturnValue = ObjectType.InvokeMember("EntityName", BindingFlags.GetProperty, null, m_oThis, null);
            return (string)ReturnValue;
        }
    }
    /// <summary>
    /// Unboxed as int exactly, so a boxed short or long from the target throws
    /// InvalidCastException.
    /// </summary>
    public virtual int EntityType {
        get {
            Type ObjectType;
            object ReturnValue;
            ObjectType = m_oThis.GetType();
            ReturnValue = ObjectType.InvokeMember("EntityType", BindingFlags.GetProperty, null, m_oThis, null);
            return (int)ReturnValue;
        }
    }
    /// <summary>
    /// The lowercase name is what is sent to the target, because the string literal, not the C#
    /// property name, picks the member.
    /// </summary>
    public virtual ACAD_COLOR color {
        get {
            Type ObjectType;
            object ReturnValue;
            ObjectType = m_oThis.GetType();
            ReturnValue = ObjectType.InvokeMember("color", BindingFlags.GetProperty, null, m_oThis, null);
            return (ACAD_COLOR)ReturnValue;
        }
        set {
            Type ObjectType;
            object[] AC_parameters;
            ObjectType = m_oThis.GetType();
            AC_parameters = new object[1];
            AC_parameters[0] = value;
            ObjectType.InvokeMember("color", BindingFlags.SetProperty, null, m_oThis, AC_parameters);
        }
    }
    /// <summary>
    /// No range check here; any int is sent as-is, and whether it is accepted is decided by the
    /// target. The same holds for Fade below.
    /// </summary>
    public virtual int Contrast {
        get {
            Type ObjectType;
            object ReturnValue;
            ObjectType = m_oThis.GetType();
            ReturnValue = ObjectType.InvokeMember("Contrast", BindingFlags.GetProperty, null, m_oThis, null);
            return (int)ReturnValue;
        }
        set {
            Type ObjectType;
            object[] AC_parameters;
            ObjectType = m_oThis.GetType();
            AC_parameters = new object[1];
            AC_parameters[0] = value;
            ObjectType.InvokeMember("Contrast", BindingFlags.SetProperty, null, m_oThis, AC_parameters);
        }
    }
    public virtual int Fade {
        get {
            Type ObjectType;
            object ReturnValue;
            ObjectType = m_oThis.GetType();
            ReturnValue = ObjectType.InvokeMember("Fade", BindingFlags.GetProperty, null, m_oThis, null);
            return (int)ReturnValue;
        }
        set {
            Type ObjectType;
            object[] AC_parameters;
            ObjectType = m_oThis.GetType();
            AC_parameters = new object[1];
            AC_parameters[0] = value;
            ObjectType.InvokeMember("Fade", BindingFlags.SetProperty, null, m_oThis, AC_parameters);
        }
    }
    /// <summary>
    /// Passed through untouched in both directions. The caller must supply, and will receive,
    /// whatever point representation the target uses, since nothing here converts it.
    /// </summary>
    public virtual object Position {
        get {
            Type ObjectType;
            object ReturnValue;
            ObjectType = m_oThis.GetType();
            ReturnValue = ObjectType.InvokeMember("Position", BindingFlags.GetProperty, null, m_oThis, null);
            return ReturnValue;
        }
        set {
            Type ObjectType;
            object[] AC_parameters;
            ObjectType = m_oThis.GetType();
            AC_parameters = new object[1];
            AC_parameters[0] = value;
            ObjectType.InvokeMember("Position", BindingFlags.SetProperty, null, m_oThis, AC_parameters);
        }
    }
    public virtual double Rotation {
        get {
            Type ObjectType;
            object ReturnValue;
            ObjectType = m_oThis.GetType();
            ReturnValue = ObjectType.InvokeMember("Rotation", BindingFlags.GetProperty, null, m_oThis, null);
            return (double)ReturnValue;
        }
        set {
            Type ObjectType;
            object[] AC_parameters;
            ObjectType = m_oThis.GetType();
            AC_parameters = new object[1];
            AC_parameters[0] = value;
            ObjectType.InvokeMember("Rotation", BindingFlags.SetProperty, null, m_oThis, AC_parameters);
        }
    }
    /// <summary>
    /// Width and Height are forwarded independently. Setting one sends a single SetProperty call
    /// and does not adjust the other.
    /// </summary>
    public virtual double Width {
        get {
            Type ObjectType;
            object ReturnValue;
            ObjectType = m_oThis.GetType();
            ReturnValue = ObjectType.InvokeMember("Width", BindingFlags.GetProperty, null, m_oThis, null);
            return (double)ReturnValue;
        }
        set {
            Type ObjectType;
            object[] AC_parameters;
            ObjectType = m_oThis.GetType();
            AC_parameters = new object[1];
            AC_parameters[0] = value;
            ObjectType.InvokeMember("Width", BindingFlags.SetProperty, null, m_oThis, AC_parameters);
        }
    }
    public virtual double Height {
        get {
            Type ObjectType;
            object ReturnValue;
            ObjectType = m_oThis.GetType();
            ReturnValue = ObjectType.InvokeMember("Height", BindingFlags.GetProperty, null, m_oThis, null);
            return (double)ReturnValue;
        }
        set {
            Type ObjectType;
            object[] AC_parameters;
            ObjectType = m_oThis.GetType();
            AC_parameters = new object[1];
            AC_parameters[0] = value;
            ObjectType.InvokeMember("Height", BindingFlags.SetProperty, null, m_oThis, AC_parameters);
        }
    }
    /// <summary>
    /// UnderlayName and ItemName are separate target properties with their own calls, even though
    /// both carry a string name.
    /// </summary>
    public virtual string UnderlayName {
        get {
            Type ObjectType;
            object ReturnValue;
            ObjectType = m_oThis.GetType();
            ReturnValue = ObjectType.InvokeMember("UnderlayName", BindingFlags.GetProperty, null, m_oThis, null);
            return (string)ReturnValue;
        }
        set {
            Type ObjectType;
            object[] AC_parameters;
            ObjectType = m_oThis.GetType();
            AC_parameters = new object[1];
            AC_parameters[0] = value;
            ObjectType.InvokeMember("UnderlayName", BindingFlags.SetProperty, null, m_oThis, AC_parameters);
        }
    }
    public virtual string ItemName {
        get {
            Type ObjectType;
            object ReturnValue;
            ObjectType = m_oThis.GetType();
            ReturnValue = ObjectType.InvokeMember("ItemName", BindingFlags.GetProperty, null, m_oThis, null);
            return (string)ReturnValue;
        }
        set {
            Type ObjectType;
            object[] AC_parameters;
            ObjectType = m_oThis.GetType();
            AC_parameters = new object[1];
            AC_parameters[0] = value;
            ObjectType.InvokeMember("ItemName", BindingFlags.SetProperty, null, m_oThis, AC_parameters);
        }
    }
    public virtual bool Monochrome {
        get {
            Type ObjectType;
            object ReturnValue;
            ObjectType = m_oThis.GetType();
            ReturnValue = ObjectType.InvokeMember("Monochrome", BindingFlags.GetProperty, null, m_oThis, null);
            return (bool)ReturnValue;
        }
        set {
            Type ObjectType;
            object[] AC_parameters;
            ObjectType = m_oThis.GetType();
            AC_parameters = new object[1];
            AC_parameters[0] = value;
            ObjectType.InvokeMember("Monochrome", BindingFlags.SetProperty, null, m_oThis, AC_parameters);
        }
    }
    public virtual bool AdjustForBackground {
        get {
            Type ObjectType;
            object ReturnValue;
            ObjectType = m_oThis.GetType();
            ReturnValue = ObjectType.InvokeMember("AdjustForBackground", BindingFlags.GetProperty, null, m_oThis, null);
            return (bool)ReturnValue;
        }
        set {
            Type ObjectType;
            object[] AC_parameters;
            ObjectType = m_oThis.GetType();
            AC_parameters = new object[1];
            AC_parameters[0] = value;
            ObjectType.InvokeMember("AdjustForBackground", BindingFlags.SetProperty, null, m_oThis, AC_parameters);
        }
    }
    /// <summary>
    /// Separate from the ScaleFactor parameter of ScaleEntity. Inside that method the parameter
    /// name shadows this property.
    /// </summary>
    public virtual double ScaleFactor {
        get {
            Type ObjectType;
            object ReturnValue;
            ObjectType = m_oThis.GetType();
            ReturnValue = ObjectType.InvokeMember("ScaleFactor", BindingFlags.GetProperty, null, m_oThis, null);
            return (double)ReturnValue;
        }
        set {
            Type ObjectType;
            object[] AC_parameters;
            ObjectType = m_oThis.GetType();
            AC_parameters = new object[1];
            AC_parameters[0] = value;
            ObjectType.InvokeMember("ScaleFactor", BindingFlags.SetProperty, null, m_oThis, AC_parameters);
        }
    }
    /// <summary>
    /// The path string goes to the target unchanged, with no normalisation or existence check in
    /// this class.
    /// </summary>
    public virtual string File {
        get {
            Type ObjectType;
            object ReturnValue;
            ObjectType = m_oThis.GetType();
            ReturnValue = ObjectType.InvokeMember("File", BindingFlags.GetProperty, null, m_oThis, null);
            return (string)ReturnValue;
        }
        set {
            Type ObjectType;
            object[] AC_parameters;
            ObjectType = m_oThis.GetType();
            AC_parameters = new object[1];
            AC_parameters[0] = value;
            ObjectType.InvokeMember("File", BindingFlags.SetProperty, null, m_oThis, AC_parameters);
        }
    }
    public virtual bool UnderlayVisibility {
        get {
            Type ObjectType;
            object ReturnValue;
            ObjectType = m_oThis.GetType();
            ReturnValue = ObjectType.InvokeMember("UnderlayVisibility", BindingFlags.GetProperty, null, m_oThis, null);
            return (bool)ReturnValue;
        }
        set {
            Type ObjectType;
            object[] AC_parameters;
            ObjectType = m_oThis.GetType();
            AC_parameters = new object[1];
            AC_parameters[0] = value;
            ObjectType.InvokeMember("UnderlayVisibility", BindingFlags.SetProperty, null, m_oThis, AC_parameters);
        }
    }
    public virtual bool ClippingEnabled {
        get {
            Type ObjectType;
            object ReturnValue;
            ObjectType = m_oThis.GetType();
            ReturnValue = ObjectType.InvokeMember("ClippingEnabled", BindingFlags.GetProperty, null, m_oThis, null);
            return (bool)ReturnValue;
        }
        set {
            Type ObjectType;
            object[] AC_parameters;
            ObjectType = m_oThis.GetType();
            AC_parameters = new object[1];
            AC_parameters[0] = value;
            ObjectType.InvokeMember("ClippingEnabled", BindingFlags.SetProperty, null, m_oThis, AC_parameters);
        }
    }
    /// <summary>
    /// Reads use the same enum unboxing rule as Lineweight; writes send the enum value boxed.
    /// </summary>
    public virtual AcUnderlayLayerOverrideType UnderlayLayerOverrideApplied {
        get {
            Type ObjectType;
            object ReturnValue;
            ObjectType = m_oThis.GetType();
            ReturnValue = ObjectType.InvokeMember("UnderlayLayerOverrideApplied", BindingFlags.GetProperty, null, m_oThis, null);
            return (AcUnderlayLayerOverrideType)ReturnValue;
        }
        set {
            Type ObjectType;
            object[] AC_parameters;
            ObjectType = m_oThis.GetType();
            AC_parameters = new object[1];
            AC_parameters[0] = value;
            ObjectType.InvokeMember("UnderlayLayerOverrideApplied", BindingFlags.SetProperty, null, m_oThis, AC_parameters);
        }
    }
    /// <summary>
    /// After the setter runs, every forwarded member and every == comparison use the new object.
    /// Equals also unwraps other AcadDgnUnderlay arguments through this property, so their current
    /// handle is what gets compared.
    /// </summary>
    public virtual object MirilixInteropHandle {
        get {
            return m_oThis;
        }
        set {
            m_oThis = value;
        }
    }
    /// <summary>
    /// The boundary object is sent unchanged in a one-element array. Its format is whatever the
    /// target expects, since nothing here builds or checks it.
    /// </summary>
    public virtual void ClipBoundary(object boundry) {
        Type ObjectType;
        object[] VBUtils_ParamArray;
        ObjectType = m_oThis.GetType();
        VBUtils_ParamArray = new object[1];
        VBUtils_ParamArray[0] = boundry;
        ObjectType.InvokeMember("ClipBoundary", BindingFlags.InvokeMethod, null, m_oThis, VBUtils_ParamArray);
    }
    public virtual void GetXData(string AppName, out object XDataType, out object XDataValue) {
        // The out parameters must be assigned before they can be read into the argument array two
        // lines below; without these assignments the method does not compile.
        XDataType = null;
        XDataValue = null;
        Type ObjectType;
        object[] VBUtils_ParamArray;
        ParameterModifier[] VBUtils_ParamModifiers;
        ObjectType = m_oThis.GetType();
        VBUtils_ParamArray = new object[3];
        VBUtils_ParamArray[0] = AppName;
        VBUtils_ParamArray[1] = XDataType;
        VBUtils_ParamArray[2] = XDataValue;
        // One ParameterModifier covers all three arguments. Positions 1 and 2 are flagged
        // by-reference so the target can fill them; position 0, AppName, stays by-value.
        VBUtils_ParamModifiers = new ParameterModifier[1];
        VBUtils_ParamModifiers[0] = new ParameterModifier(3);
        VBUtils_ParamModifiers[0][1] = true;
        VBUtils_ParamModifiers[0][2] = true;
        // This overload is needed because the shorter one used elsewhere takes no
        // ParameterModifier, so it could not mark the by-reference slots.
        ObjectType.InvokeMember("GetXData", BindingFlags.InvokeMethod, null, m_oThis, VBUtils_ParamArray, VBUtils_ParamModifiers, System.Globalization.CultureInfo.CurrentCulture, null);
        // The results come from the argument array, where the by-reference slots are written back
        // after the call, not from the local out variables set to null above.
        XDataType = VBUtils_ParamArray[1];
        XDataValue = VBUtils_ParamArray[2];
    }
    /// <summary>
    /// Both arrays are forwarded as given, in the order type then value. Nothing here checks that
    /// they have matching lengths.
    /// </summary>
    public virtual void SetXData(object XDataType, object XDataValue) {
        Type ObjectType;
        object[] VBUtils_ParamArray;
        ObjectType = m_oThis.GetType();
        VBUtils_ParamArray = new object[2];
        VBUtils_ParamArray[0] = XDataType;
        VBUtils_ParamArray[1] = XDataValue;
        ObjectType.InvokeMember("SetXData", BindingFlags.InvokeMethod, null, m_oThis, VBUtils_ParamArray);
    }
    /// <summary>
    /// Delete and Erase both send a no-argument call. m_oThis is kept afterwards, so later calls on
    /// this wrapper still go to the same object.
    /// </summary>
    public virtual void Delete() {
        Type ObjectType;
        object[] VBUtils_ParamArray;
        ObjectType = m_oThis.GetType();
        VBUtils_ParamArray = new object[0];
        ObjectType.InvokeMember("Delete", BindingFlags.InvokeMethod, null, m_oThis, VBUtils_ParamArray);
    }
    /// <summary>
    /// The result is wrapped in a new AcadDictionary on each call.
    /// </summary>
    public virtual AcadDictionary GetExtensionDictionary() {
        Type ObjectType;
        object[] VBUtils_ParamArray;
        object ReturnValue;
        ObjectType = m_oThis.GetType();
        VBUtils_ParamArray = new object[0];
        ReturnValue = ObjectType.InvokeMember("GetExtensionDictionary", BindingFlags.InvokeMethod, null, m_oThis, VBUtils_ParamArray);
        return new AcadDictionary(ReturnValue);
    }
    public virtual void Erase() {
        Type ObjectType;
        object[] VBUtils_ParamArray;
        ObjectType = m_oThis.GetType();
        VBUtils_ParamArray = new object[0];
        ObjectType.InvokeMember("Erase", BindingFlags.InvokeMethod, null, m_oThis, VBUtils_ParamArray);
    }
    /// <summary>
    /// The arguments are boxed in declared order, and that order must match the target's parameter
    /// list. The result comes back as a raw object, not as wrappers.
    /// </summary>
    public virtual object ArrayPolar(int NumberOfObjects, double AngleToFill, object CenterPoint) {
        Type ObjectType;
        object[] VBUtils_ParamArray;
        object ReturnValue;
        ObjectType = m_oThis.GetType();
        VBUtils_ParamArray = new object[3];
        VBUtils_ParamArray[0] = NumberOfObjects;
        VBUtils_ParamArray[1] = AngleToFill;
        VBUtils_ParamArray[2] = CenterPoint;
        ReturnValue = ObjectType.InvokeMember("ArrayPolar", BindingFlags.InvokeMethod, null, m_oThis, VBUtils_ParamArray);
        return ReturnValue;
    }
    /// <summary>
    /// The array positions follow the parameters one to one. For example, (3, 2, 1, 10.0, 5.0, 0.0)
    /// sends three rows and two columns; swapping entries 0 and 1 would send two rows and three
    /// columns.
    /// </summary>
    public virtual object ArrayRectangular(int NumberOfRows, int NumberOfColumns, int NumberOfLevels, double DistBetweenRows, double DistBetweenCols, double DistBetweenLevels) {
        Type ObjectType;
        object[] VBUtils_ParamArray;
        object ReturnValue;
        ObjectType = m_oThis.GetType();
        VBUtils_ParamArray = new object[6];
        VBUtils_ParamArray[0] = NumberOfRows;
        VBUtils_ParamArray[1] = NumberOfColumns;
        VBUtils_ParamArray[2] = NumberOfLevels;
        VBUtils_ParamArray[3] = DistBetweenRows;
        VBUtils_ParamArray[4] = DistBetweenCols;
        VBUtils_ParamArray[5] = DistBetweenLevels;
        ReturnValue = ObjectType.InvokeMember("ArrayRectangular", BindingFlags.InvokeMethod, null, m_oThis, VBUtils_ParamArray);
        return ReturnValue;
    }
    /// <summary>
    /// The flag is boxed as bool; the target decides what true and false do.
    /// </summary>
    public virtual void Highlight(bool HighlightFlag) {
        Type ObjectType;
        object[] VBUtils_ParamArray;
        ObjectType = m_oThis.GetType();
        VBUtils_ParamArray = new object[1];
        VBUtils_ParamArray[0] = HighlightFlag;
        ObjectType.InvokeMember("Highlight", BindingFlags.InvokeMethod, null, m_oThis, VBUtils_ParamArray);
    }
    /// <summary>
    /// Returns whatever the target returns, unwrapped. To work with the copy through this API, pass
    /// it to the AcadDgnUnderlay constructor.
    /// </summary>
    public virtual object Copy() {
        Type ObjectType;
        object[] VBUtils_ParamArray;
        object ReturnValue;
        ObjectType = m_oThis.GetType();
        VBUtils_ParamArray = new object[0];
        ReturnValue = ObjectType.InvokeMember("Copy", BindingFlags.InvokeMethod, null, m_oThis, VBUtils_ParamArray);
        return ReturnValue;
    }
    /// <summary>
    /// Both points are forwarded unchanged, in the order from then to.
    /// </summary>
    public virtual void Move(object FromPoint, object ToPoint) {
        Type ObjectType;
        object[] VBUtils_ParamArray;
        ObjectType = m_oThis.GetType();
        VBUtils_ParamArray = new object[2];
        VBUtils_ParamArray[0] = FromPoint;
        VBUtils_ParamArray[1] = ToPoint;
        ObjectType.InvokeMember("Move", BindingFlags.InvokeMethod, null, m_oThis, VBUtils_ParamArray);
    }
    /// <summary>
    /// The angle is sent as a boxed double, with no unit conversion here.
    /// </summary>
    public virtual void Rotate(object BasePoint, double RotationAngle) {
        Type ObjectType;
        object[] VBUtils_ParamArray;
        ObjectType = m_oThis.GetType();
        VBUtils_ParamArray = new object[2];
        VBUtils_ParamArray[0] = BasePoint;
        VBUtils_ParamArray[1] = RotationAngle;
        ObjectType.InvokeMember("Rotate", BindingFlags.InvokeMethod, null, m_oThis, VBUtils_ParamArray);
    }
    /// <summary>
    /// The two points come first, then the angle, matching the array order below.
    /// </summary>
    public virtual void Rotate3D(object Point1, object Point2, double RotationAngle) {
        Type ObjectType;
        object[] VBUtils_ParamArray;
        ObjectType = m_oThis.GetType();
        VBUtils_ParamArray = new object[3];
        VBUtils_ParamArray[0] = Point1;
        VBUtils_ParamArray[1] = Point2;
        VBUtils_ParamArray[2] = RotationAngle;
        ObjectType.InvokeMember("Rotate3D", BindingFlags.InvokeMethod, null, m_oThis, VBUtils_ParamArray);
    }
    /// <summary>
    /// The returned object is passed back unwrapped, as in Copy.
    /// </summary>
    public virtual object Mirror(object Point1, object Point2) {
        Type ObjectType;
        object[] VBUtils_ParamArray;
        object ReturnValue;
        ObjectType = m_oThis.GetType();
        VBUtils_ParamArray = new object[2];
        VBUtils_ParamArray[0] = Point1;
        VBUtils_ParamArray[1] = Point2;
        ReturnValue = ObjectType.InvokeMember("Mirror", BindingFlags.InvokeMethod, null, m_oThis, VBUtils_ParamArray);
        return ReturnValue;
    }
    public virtual object Mirror3D(object Point1, object Point2, object point3) {
        Type ObjectType;
        object[] VBUtils_ParamArray;
        object ReturnValue;
        ObjectType = m_oThis.GetType();
        VBUtils_ParamArray = new object[3];
        VBUtils_ParamArray[0] = Point1;
        VBUtils_ParamArray[1] = Point2;
        VBUtils_ParamArray[2] = point3;
        ReturnValue = ObjectType.InvokeMember("Mirror3D", BindingFlags.InvokeMethod, null, m_oThis, VBUtils_ParamArray);
        return ReturnValue;
    }
    /// <summary>
    /// Inside this method ScaleFactor means the parameter, so it is the argument, not the property,
    /// that is sent.
    /// </summary>
    public virtual void ScaleEntity(object BasePoint, double ScaleFactor) {
        Type ObjectType;
        object[] VBUtils_ParamArray;
        ObjectType = m_oThis.GetType();
        VBUtils_ParamArray = new object[2];
        VBUtils_ParamArray[0] = BasePoint;
        VBUtils_ParamArray[1] = ScaleFactor;
        ObjectType.InvokeMember("ScaleEntity", BindingFlags.InvokeMethod, null, m_oThis, VBUtils_ParamArray);
    }
    /// <summary>
    /// The matrix object is forwarded unchanged; its shape and contents are checked, if at all, by
    /// the target.
    /// </summary>
    public virtual void TransformBy(object TransformationMatrix) {
        Type ObjectType;
        object[] VBUtils_ParamArray;
        ObjectType = m_oThis.GetType();
        VBUtils_ParamArray = new object[1];
        VBUtils_ParamArray[0] = TransformationMatrix;
        ObjectType.InvokeMember("TransformBy", BindingFlags.InvokeMethod, null, m_oThis, VBUtils_ParamArray);
    }
    /// <summary>
    /// A no-argument call. It uses an empty argument array, not null, which is the same pattern as
    /// Delete and Erase.
    /// </summary>
    public virtual void Update() {
        Type ObjectType;
        object[] VBUtils_ParamArray;
        ObjectType = m_oThis.GetType();
        VBUtils_ParamArray = new object[0];
        ObjectType.InvokeMember("Update", BindingFlags.InvokeMethod, null, m_oThis, VBUtils_ParamArray);
    }
    /// <summary>
    /// Mirrors GetXData, except that both argument slots are flagged by-reference, and both points
    /// are read back from the array after the call.
    /// </summary>
    public virtual void GetBoundingBox(out object MinPoint, out object MaxPoint) {
        MinPoint = null;
        MaxPoint = null;
        Type ObjectType;
        object[] VBUtils_ParamArray;
        ParameterModifier[] VBUtils_ParamModifiers;
        ObjectType = m_oThis.GetType();
        VBUtils_ParamArray = new object[2];
        VBUtils_ParamArray[0] = MinPoint;
        VBUtils_ParamArray[1] = MaxPoint;
        VBUtils_ParamModifiers = new ParameterModifier[1];
        VBUtils_ParamModifiers[0] = new ParameterModifier(2);
        VBUtils_ParamModifiers[0][0] = true;
        VBUtils_ParamModifiers[0][1] = true;
        ObjectType.InvokeMember("GetBoundingBox", BindingFlags.InvokeMethod, null, m_oThis, VBUtils_ParamArray, VBUtils_ParamModifiers, System.Globalization.CultureInfo.CurrentCulture, null);
        MinPoint = VBUtils_ParamArray[0];
        MaxPoint = VBUtils_ParamArray[1];
    }
    /// <summary>
    /// The other object is passed exactly as received. If you hold a wrapper, pass its
    /// MirilixInteropHandle instead.
    /// </summary>
    public virtual object IntersectWith(object IntersectObject, AcExtendOption option) {
        Type ObjectType;
        object[] VBUtils_ParamArray;
        object ReturnValue;
        ObjectType = m_oThis.GetType();
        VBUtils_ParamArray = new object[2];
        VBUtils_ParamArray[0] = IntersectObject;
        VBUtils_ParamArray[1] = option;
        ReturnValue = ObjectType.InvokeMember("IntersectWith", BindingFlags.InvokeMethod, null, m_oThis, VBUtils_ParamArray);
        return ReturnValue;
    }
    /// <summary>
    /// Forwarded by name, so the text comes from the target's ToString, not from anything in this
    /// wrapper. A non-string result throws InvalidCastException.
    /// </summary>
    public virtual string ToString() {
        Type ObjectType;
        object[] VBUtils_ParamArray;
        object ReturnValue;
        ObjectType = m_oThis.GetType();
        VBUtils_ParamArray = new object[0];
        ReturnValue = ObjectType.InvokeMember("ToString", BindingFlags.InvokeMethod, null, m_oThis, VBUtils_ParamArray);
        return (string)ReturnValue;
    }
    /// <summary>
    /// Forwarded by name to the target, as is InitializeLifetimeService below; the result is
    /// returned unwrapped.
    /// </summary>
    public virtual object GetLifetimeService() {
        Type ObjectType;
        object[] VBUtils_ParamArray;
        object ReturnValue;
        ObjectType = m_oThis.GetType();
        VBUtils_ParamArray = new object[0];
        ReturnValue = ObjectType.InvokeMember("GetLifetimeService", BindingFlags.InvokeMethod, null, m_oThis, VBUtils_ParamArray);
        return ReturnValue;
    }
    public virtual object InitializeLifetimeService() {
        Type ObjectType;
        object[] VBUtils_ParamArray;
        object ReturnValue;
        ObjectType = m_oThis.GetType();
        VBUtils_ParamArray = new object[0];
        ReturnValue = ObjectType.InvokeMember("InitializeLifetimeService", BindingFlags.InvokeMethod, null, m_oThis, VBUtils_ParamArray);
        return ReturnValue;
    }
    /// <summary>
    /// The requested type is sent as-is, and a null result passes through the reference cast as
    /// null.
    /// </summary>
    public virtual System.Runtime.Remoting.ObjRef CreateObjRef(Type requestedType) {
        Type ObjectType;
        object[] VBUtils_ParamArray;
        object ReturnValue;
        ObjectType = m_oThis.GetType();
        VBUtils_ParamArray = new object[1];
        VBUtils_ParamArray[0] = requestedType;
        ReturnValue = ObjectType.InvokeMember("CreateObjRef", BindingFlags.InvokeMethod, null, m_oThis, VBUtils_ParamArray);
        return (System.Runtime.Remoting.ObjRef)ReturnValue;
    }
    /// <summary>
    /// The answer is the target's own Equals, not handle identity as in ==.
    /// </summary>
    public virtual bool Equals(object obj) {
        Type ObjectType;
        object[] VBUtils_ParamArray;
        object ReturnValue;
        ObjectType = m_oThis.GetType();
        VBUtils_ParamArray = new object[1];
        // An AcadDgnUnderlay argument is replaced by its current handle before forwarding. For
        // example, x.Equals(y), where y wraps handle H, asks x's target whether it equals H. Any
        // other argument, including other wrapper types, is sent as-is.
        VBUtils_ParamArray[0] = obj is AcadDgnUnderlay ? ((AcadDgnUnderlay)obj).MirilixInteropHandle : obj;
        ReturnValue = ObjectType.InvokeMember("Equals", BindingFlags.InvokeMethod, null, m_oThis, VBUtils_ParamArray);
        return (bool)ReturnValue;
    }
    /// <summary>
    /// Forwarded by name, and the result is unboxed to int exactly.
    /// </summary>
    public virtual int GetHashCode() {
        Type ObjectType;
        object[] VBUtils_ParamArray;
        object ReturnValue;
        ObjectType = m_oThis.GetType();
        VBUtils_ParamArray = new object[0];
        ReturnValue = ObjectType.InvokeMember("GetHashCode", BindingFlags.InvokeMethod, null, m_oThis, VBUtils_ParamArray);
        return (int)ReturnValue;
    }
    /// <summary>
    /// The local call on m_oThis below is System.Object.GetType on the field, so it does not
    /// recurse into this method. The Type returned is the result of the forwarded GetType call, not
    /// m_oThis.GetType() itself.
    /// </summary>
    public virtual Type GetType() {
        Type ObjectType;
        object[] VBUtils_ParamArray;
        object ReturnValue;
        ObjectType = m_oThis.GetType();
        VBUtils_ParamArray = new object[0];
        ReturnValue = ObjectType.InvokeMember("GetType", BindingFlags.InvokeMethod, null, m_oThis, VBUtils_ParamArray);
        return (Type)ReturnValue;
    }
}
