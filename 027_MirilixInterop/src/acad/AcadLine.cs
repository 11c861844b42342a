/*
 * Wraps a single object and exposes its line-entity properties and methods as typed C# members,
 * each forwarded by name through late binding. Every member reads m_oThis at call time, gets its
 * runtime type and calls InvokeMember with the member name and an object array of arguments. It
 * then casts the result, or wraps it in a new AcadDatabase, AcadAcCmColor, AcadHyperlinks or
 * AcadDictionary. m_oThis is set by the constructor, by the ObjectWrapper cast or by the
 * MirilixInteropHandle setter. The Modified event goes to an event provider created on first use.
 * The == operator compares wrapped handles, while Equals, GetHashCode, ToString and GetType are
 * forwarded to the wrapped object.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Reflection;

namespace Mirilix.Interop.acad {
    /// <summary>
    /// COM Class AcadLine implementing IAcadLine, IAcadEntity, IAcadObject, IAcadObjectEvents_Event
    /// </summary>
    /// <guid>FAF0242F-F14E-415C-AE6E-FFC7D2B160ED</guid>
    [Guid("FAF0242F-F14E-415C-AE6E-FFC7D2B160ED")]
    [ComSourceInterfaces(typeof(Mirilix.Interop.acad.IAcadObjectEvents))]
    public class AcadLine : InteropMirilixBase, IAcadLine, IAcadEntity, IAcadObject, IAcadObjectEvents_Event {
        // Local member to hold the underlying COM object
        private object m_oThis;
        // Local object used for event binding, created on demand
        private Mirilix.Interop.acad.IAcadObjectEvents_EventProvider m_oEventProvider;

        /// <summary>
        /// Event binder object for Mirilix.Interop.acad.IAcadObjectEvents_EventProvider events
        /// </summary>
        public IAcadObjectEvents_EventProvider EventProvider {
            get {
                // Only this null check decides creation, and nothing in this class sets
                // m_oEventProvider back to null, so once built the provider stays for the life of
                // the wrapper.
                if (m_oEventProvider == null) {
                    // The provider is created once, on first access, from the object held at that
                    // moment. Replacing MirilixInteropHandle later does not rebind it, so events
                    // keep coming from the earlier object.
                    m_oEventProvider = new IAcadObjectEvents_EventProvider(m_oThis);
                }
                // Later reads return the same instance, so a handler added through Modified and
                // removed later reaches the same provider and its handler list.
                return m_oEventProvider;
            }
        }

        // Forward event Modified to the event provider
        public event Mirilix.Interop.acad.IAcadObjectEvents_ModifiedEventHandler Modified {
            // Subscribing is what usually triggers the lazy creation in EventProvider. The handler
            // list lives in the provider, not in this class.
            add { this.EventProvider.Modified += value; }
            // The getter runs before the removal, so removing a handler when none was ever added
            // still creates a provider. How an unknown handler is treated is left to the
            // provider's event.
            remove { this.EventProvider.Modified -= value; }
        }

        /// <summary>
        /// AcadLine Explicit cast from ObjectWrapper to AcadLine
        /// </summary>
        /// <param name="obj">ObjectWrapper instance</param>
        /// <returns>Mirilix.Interop.acad.AcadLine created from the wrapped object</returns>
        public static explicit operator AcadLine (ObjectWrapper obj) {
            // Each cast builds a fresh wrapper around obj.Value, so two casts of the same
            // ObjectWrapper give distinct instances. The == operator still treats them as equal
            // because their handles match. A null obj throws NullReferenceException when Value is
            // read.
            return new Mirilix.Interop.acad.AcadLine (obj.Value);
        }
        
        /// <summary>
        /// Overloaded implementation of AcadLine operator == (a, b)
        /// </summary>
        /// <param name="a">AcadLine instance</param>
        /// <param name="b">AcadLine instance</param>
        /// <returns>True if AcadLine.MirilixInteropHandle's are same</returns>
        public static bool operator == (AcadLine a, AcadLine b) {
            // Handles the same instance and the case where both sides are null. For example, two
            // null AcadLine variables return true here without reaching the handle comparison.
            if (System.Object.ReferenceEquals (a, b)) {
                return true;
            }
            // The casts to object make these null tests use reference comparison instead of
            // calling this operator again, which would recurse without end. If exactly one side is
            // null, the result is false.
            if (((object)a == null) || ((object)b == null)) {
                return false;
            }
            // MirilixInteropHandle is typed object, so this is a reference comparison of the
            // wrapped objects. Two wrappers built separately around the same object compare equal,
            // and wrappers around different objects never do.
            return a.MirilixInteropHandle == b.MirilixInteropHandle;
        }
        
        /// <summary>
        /// Overloaded implementation of AcadLine operator != (a,b)
        /// </summary>
        /// <param name="a">AcadLine instance</param>
        /// <param name="b">AcadLine instance</param>
        /// <returns>True if AcadLine.MirilixInteropHandle's are not same</returns>
        public static bool operator != (AcadLine a, AcadLine b) {
            // Defined as the negation of ==, so the two operators always give opposite answers,
            // including the null cases.
            return !(a == b);
        }
        
        /// <summary>
        /// AcadLine Constructor
        /// </summary>
        /// <param name="acadObjectHandle">An object which represents the unmanaged object</param>
        public AcadLine(object acadObjectHandle) : base (acadObjectHandle) {
            // The handle is not checked for null. With a null handle every forwarded member fails
            // with NullReferenceException at m_oThis.GetType(). The same object is also passed to
            // the base constructor.
            this.m_oThis = acadObjectHandle;
        }
        
        /// <summary>
        /// Interop wrapper for Mirilix.Interop.acad.AcadLine.Handle
        /// </summary>
        public virtual string Handle { 
            get {
                // Every forwarded member follows this pattern: take the runtime type of the object
                // held at call time, then call InvokeMember with the member name as a string. The
                // name is resolved only at run time, so a misspelled or absent member shows up as
                // an exception from InvokeMember, not as a compile error.
                System.Type type1 = this.m_oThis.GetType();
                Object ret = type1.InvokeMember("Handle", BindingFlags.GetProperty, null, m_oThis,                                  null);
                // A cast to string lets a null result through as null, while a result of any other
                // type throws InvalidCastException.
                return ((string )(ret));
            }
        }
        
        /// <summary>
        /// Interop wrapper for Mirilix.Interop.acad.AcadLine.ObjectName
        /// </summary>
        public virtual string ObjectName { 
            get {
                System.Type type2 = this.m_oThis.GetType();
                Object ret = type2.InvokeMember("ObjectName", BindingFlags.GetProperty, null, m_oThis,                                  null);
                return ((string )(ret));
            }
        }
        
        /// <summary>
        /// Interop wrapper for Mirilix.Interop.acad.AcadLine.ObjectID
        /// </summary>
        public virtual long ObjectID { 
            get {
                System.Type type3 = this.m_oThis.GetType();
                Object ret = type3.InvokeMember("ObjectID", BindingFlags.GetProperty, null, m_oThis,                                  null);
                // Unboxing to long succeeds only when the returned value is a boxed Int64. A boxed
                // Int32 throws InvalidCastException, and a null result throws
                // NullReferenceException.
                return ((long )(ret));
            }
        }
        
        /// <summary>
        /// Interop wrapper for Mirilix.Interop.acad.AcadLine.Application
        /// </summary>
        public virtual object Application { 
            get {
                System.Type type4 = this.m_oThis.GetType();
                Object ret = type4.InvokeMember("Application", BindingFlags.GetProperty, null, m_oThis,                                  null);
                // The result is returned untyped, with no wrapper built around it, unlike
                // Database.
                return ((object )(ret));
            }
        }
        
        /// <summary>
        /// Interop wrapper for Mirilix.Interop.acad.AcadLine.Database
        /// </summary>
        public virtual AcadDatabase Database { 
            get {
                System.Type type5 = this.m_oThis.GetType();
                Object ret = type5.InvokeMember("Database", BindingFlags.GetProperty, null, m_oThis,                                  null);
                // A new AcadDatabase wrapper is built on every read, even when the call returned
                // null. Two reads therefore give distinct wrapper instances.
                return new Mirilix.Interop.acad.AcadDatabase(ret);
            }
        }
        
        /// <summary>
        /// Interop wrapper for Mirilix.Interop.acad.AcadLine.HasExtensionDictionary
        /// </summary>
        public virtual bool HasExtensionDictionary { 
            get {
                System.Type type6 = this.m_oThis.GetType();
                Object ret = type6.InvokeMember("HasExtensionDictionary", BindingFlags.GetProperty, null,                                  m_oThis, null);
                // Unboxing to bool requires a boxed Boolean. A null result throws
                // NullReferenceException instead of reading as false.
                return ((bool )(ret));
            }
        }
        
        /// <summary>
        /// Interop wrapper for Mirilix.Interop.acad.AcadLine.OwnerID
        /// </summary>
        public virtual long OwnerID { 
            get {
                System.Type type7 = this.m_oThis.GetType();
                Object ret = type7.InvokeMember("OwnerID", BindingFlags.GetProperty, null, m_oThis,                                  null);
                // Follows the same unboxing rule as ObjectID: only an exact boxed Int64 converts.
                return ((long )(ret));
            }
        }
        
        /// <summary>
        /// Interop wrapper for Mirilix.Interop.acad.AcadLine.Document
        /// </summary>
        public virtual object Document { 
            get {
                System.Type type8 = this.m_oThis.GetType();
                Object ret = type8.InvokeMember("Document", BindingFlags.GetProperty, null, m_oThis,                                  null);
                return ((object )(ret));
            }
        }
        
        /// <summary>
        /// Interop wrapper for Mirilix.Interop.acad.AcadLine.TrueColor
        /// </summary>
        public virtual AcadAcCmColor TrueColor { 
            get {
                System.Type type9 = this.m_oThis.GetType();
                Object ret = type9.InvokeMember("TrueColor", BindingFlags.GetProperty, null, m_oThis,                                  null);
                // A new AcadAcCmColor wrapper is created for each read around whatever the wrapped
                // object returned.
                return new Mirilix.Interop.acad.AcadAcCmColor(ret);
            }
            set {
                System.Type type10 = this.m_oThis.GetType();
                // The setter passes value.MirilixInteropHandle, so the wrapped object receives the
                // inner object rather than the C# wrapper. A null value throws
                // NullReferenceException before InvokeMember is reached.
                type10.InvokeMember("TrueColor", BindingFlags.SetProperty, null, m_oThis, new object[] {
                                        value.MirilixInteropHandle});
            }
        }
        
        /// <summary>
        /// Interop wrapper for Mirilix.Interop.acad.AcadLine.Layer
        /// </summary>
        public virtual string Layer { 
            get {
                System.Type type11 = this.m_oThis.GetType();
                Object ret = type11.InvokeMember("Layer", BindingFlags.GetProperty, null, m_oThis, null);
                return ((string )(ret));
            }
            set {
                System.Type type12 = this.m_oThis.GetType();
                // SetProperty takes the new value as the single element of the argument array. The
                // string is passed as given, including null.
                type12.InvokeMember("Layer", BindingFlags.SetProperty, null, m_oThis, new object[] {
                                        value});
            }
        }
        
        /// <summary>
        /// Interop wrapper for Mirilix.Interop.acad.AcadLine.Linetype
        /// </summary>
        public virtual string Linetype { 
            get {
                System.Type type13 = this.m_oThis.GetType();
                Object ret = type13.InvokeMember("Linetype", BindingFlags.GetProperty, null, m_oThis,                                  null);
                return ((string )(ret));
            }
            set {
                System.Type type14 = this.m_oThis.GetType();
                type14.InvokeMember("Linetype", BindingFlags.SetProperty, null, m_oThis, new object[] {
                                        value});
            }
        }
        
        /// <summary>
        /// Interop wrapper for Mirilix.Interop.acad.AcadLine.LinetypeScale
        /// </summary>
        public virtual double LinetypeScale { 
            get {
                System.Type type15 = this.m_oThis.GetType();
                Object ret = type15.InvokeMember("LinetypeScale", BindingFlags.GetProperty, null,                                  m_oThis, null);
                return ((double )(ret));
            }
            set {
                System.Type type16 = this.m_oThis.GetType();
                // The double is boxed into the argument array. How the wrapped object treats zero
                // or negative scales is decided there, not here.
                type16.InvokeMember("LinetypeScale", BindingFlags.SetProperty, null, m_oThis, new object[] {
                                        value});
            }
        }
        
        /// <summary>
        /// Interop wrapper for Mirilix.Interop.acad.AcadLine.Visible
        /// </summary>
        public virtual bool Visible { 
            get {
                System.Type type17 = this.m_oThis.GetType();
                Object ret = type17.InvokeMember("Visible", BindingFlags.GetProperty, null, m_oThis,                                  null);
                return ((bool )(ret));
            }
            set {
                System.Type type18 = this.m_oThis.GetType();
                type18.InvokeMember("Visible", BindingFlags.SetProperty, null, m_oThis, new object[] {
                                        value});
            }
        }
        
        /// <summary>
        /// Interop wrapper for Mirilix.Interop.acad.AcadLine.PlotStyleName
        /// </summary>
        public virtual string PlotStyleName { 
            get {
                System.Type type19 = this.m_oThis.GetType();
                Object ret = type19.InvokeMember("PlotStyleName", BindingFlags.GetProperty, null, m_oThis,                                  null);
                return ((string )(ret));
            }
            set {
                System.Type type20 = this.m_oThis.GetType();
                type20.InvokeMember("PlotStyleName", BindingFlags.SetProperty, null, m_oThis, new object[] {
                                        value});
            }
        }
        
        /// <summary>
        /// Interop wrapper for Mirilix.Interop.acad.AcadLine.Lineweight
        /// </summary>
        public virtual ACAD_LWEIGHT Lineweight { 
            get {
                System.Type type21 = this.m_oThis.GetType();
                Object ret = type21.InvokeMember("Lineweight", BindingFlags.GetProperty, null, m_oThis,                                  null);
                // Unboxing to an enum succeeds only when the boxed result is this enum or exactly
                // its underlying integer type. Any other type, or null, throws.
                return ((ACAD_LWEIGHT )(ret));
            }
            set {
                System.Type type22 = this.m_oThis.GetType();
                // The enum value is boxed as the enum type itself. Any conversion to the form the
                // wrapped object expects is left to InvokeMember and the wrapped object.
                type22.InvokeMember("Lineweight", BindingFlags.SetProperty, null, m_oThis, new object[] {
                                        value});
            }
        }
        
        /// <summary>
        /// Interop wrapper for Mirilix.Interop.acad.AcadLine.EntityTransparency
        /// </summary>
        public virtual string EntityTransparency { 
            get {
                System.Type type23 = this.m_oThis.GetType();
                Object ret = type23.InvokeMember("EntityTransparency", BindingFlags.GetProperty, null,                                  m_oThis, null);
                return ((string )(ret));
            }
            set {
                System.Type type24 = this.m_oThis.GetType();
                // The value is forwarded as the single SetProperty argument without any check on
                // its format.
                type24.InvokeMember("EntityTransparency", BindingFlags.SetProperty, null, m_oThis,                                  new object[] {
                                        value});
            }
        }
        
        /// <summary>
        /// Interop wrapper for Mirilix.Interop.acad.AcadLine.Hyperlinks
        /// </summary>
        public virtual AcadHyperlinks Hyperlinks { 
            get {
                System.Type type25 = this.m_oThis.GetType();
                Object ret = type25.InvokeMember("Hyperlinks", BindingFlags.GetProperty, null, m_oThis,                                  null);
                // Like Database, this builds a new wrapper per read around the returned collection
                // object.
                return new Mirilix.Interop.acad.AcadHyperlinks(ret);
            }
        }
        
        /// <summary>
        /// Interop wrapper for Mirilix.Interop.acad.AcadLine.Material
        /// </summary>
        public virtual string Material { 
            get {
                System.Type type26 = this.m_oThis.GetType();
                Object ret = type26.InvokeMember("Material", BindingFlags.GetProperty, null, m_oThis,                                  null);
                return ((string )(ret));
            }
            set {
                System.Type type27 = this.m_oThis.GetType();
                type27.InvokeMember("Material", BindingFlags.SetProperty, null, m_oThis, new object[] {
                                        value});
            }
        }
        
        /// <summary>
        /// Interop wrapper for Mirilix.Interop.acad.AcadLine.EntityName
        /// </summary>
        public virtual string EntityName { 
            get {
                System.Type type28 = this.m_oThis.GetType();
                Object ret = type28.InvokeMember("EntityName", BindingFlags.GetProperty, null, m_oThis,                                  null);
                return ((string )(ret));
            }
        }
        
        /// <summary>
        /// Interop wrapper for Mirilix.Interop.acad.AcadLine.EntityType
        /// </summary>
        public virtual int EntityType { 
            get {
                System.Type type29 = this.m_oThis.GetType();
                Object ret = type29.InvokeMember("EntityType", BindingFlags.GetProperty, null, m_oThis,                                  null);
                // Unboxing to int requires a boxed Int32. The meaning of the number is not
                // interpreted here.
                return ((int )(ret));
            }
        }
        
        /// <summary>
        /// Interop wrapper for Mirilix.Interop.acad.AcadLine.color
        /// </summary>
        public virtual ACAD_COLOR color { 
            get {
                System.Type type30 = this.m_oThis.GetType();
                Object ret = type30.InvokeMember("color", BindingFlags.GetProperty, null, m_oThis, null);
                return ((ACAD_COLOR )(ret));
            }
            set {
                System.Type type31 = this.m_oThis.GetType();
                type31.InvokeMember("color", BindingFlags.SetProperty, null, m_oThis, new object[] {
                                        value});
            }
        }
        
        /// <summary>
        /// Interop wrapper for Mirilix.Interop.acad.AcadLine.StartPoint
        /// </summary>
        public virtual object StartPoint { 
            get {
                System.Type type32 = this.m_oThis.GetType();
                // Point values pass through untouched in both directions, so callers must read and
                // build them in the shape the wrapped object uses.
                Object ret = type32.InvokeMember("StartPoint", BindingFlags.GetProperty, null, m_oThis,                                  null);
                return ((object )(ret));
            }
            set {
                System.Type type33 = this.m_oThis.GetType();
                // The value is forwarded as given. Nothing here checks its type or length before
                // the wrapped object receives it.
                type33.InvokeMember("StartPoint", BindingFlags.SetProperty, null, m_oThis, new object[] {
                                        value});
            }
        }
        
        /// <summary>
        /// Interop wrapper for Mirilix.Interop.acad.AcadLine.EndPoint
        /// </summary>
        public virtual object EndPoint { 
            get {
                System.Type type34 = this.m_oThis.GetType();
                Object ret = type34.InvokeMember("EndPoint", BindingFlags.GetProperty, null, m_oThis,                                  null);
                return ((object )(ret));
            }
            set {
                System.Type type35 = this.m_oThis.GetType();
                type35.InvokeMember("EndPoint", BindingFlags.SetProperty, null, m_oThis, new object[] {
                                        value});
            }
        }
        
        /// <summary>
        /// Interop wrapper for Mirilix.Interop.acad.AcadLine.Normal
        /// </summary>
        public virtual object Normal { 
            get {
                System.Type type36 = this.m_oThis.GetType();
                Object ret = type36.InvokeMember("Normal", BindingFlags.GetProperty, null, m_oThis,                                  null);
                return ((object )(ret));
            }
            set {
                System.Type type37 = this.m_oThis.GetType();
                type37.InvokeMember("Normal", BindingFlags.SetProperty, null, m_oThis, new object[] {
                                        value});
            }
        }
        
        /// <summary>
        /// Interop wrapper for Mirilix.Interop.acad.AcadLine.Thickness
        /// </summary>
        public virtual double Thickness { 
            get {
                System.Type type38 = this.m_oThis.GetType();
                Object ret = type38.InvokeMember("Thickness", BindingFlags.GetProperty, null, m_oThis,                                  null);
                return ((double )(ret));
            }
            set {
                System.Type type39 = this.m_oThis.GetType();
                type39.InvokeMember("Thickness", BindingFlags.SetProperty, null, m_oThis, new object[] {
                                        value});
            }
        }
        
        /// <summary>
        /// Interop wrapper for Mirilix.Interop.acad.AcadLine.Delta
        /// </summary>
        public virtual object Delta { 
            get {
                System.Type type40 = this.m_oThis.GetType();
                Object ret = type40.InvokeMember("Delta", BindingFlags.GetProperty, null, m_oThis, null);
                // The wrapper defines only a getter, so this value cannot be assigned through it.
                return ((object )(ret));
            }
        }
        
        /// <summary>
        /// Interop wrapper for Mirilix.Interop.acad.AcadLine.Length
        /// </summary>
        public virtual double Length { 
            get {
                System.Type type41 = this.m_oThis.GetType();
                Object ret = type41.InvokeMember("Length", BindingFlags.GetProperty, null, m_oThis,                                  null);
                // Like Delta and Angle, this value can only be read through the wrapper. To change
                // it, change StartPoint or EndPoint instead.
                return ((double )(ret));
            }
        }
        
        /// <summary>
        /// Interop wrapper for Mirilix.Interop.acad.AcadLine.Angle
        /// </summary>
        public virtual double Angle { 
            get {
                System.Type type42 = this.m_oThis.GetType();
                Object ret = type42.InvokeMember("Angle", BindingFlags.GetProperty, null, m_oThis,                                  null);
                return ((double )(ret));
            }
        }
        
        /// <summary>
        /// Underlying COM object wrapped by Mirilix.Interop.acad.AcadLine
        /// </summary>
        public virtual object MirilixInteropHandle {
            get { 
                // Returns whatever m_oThis holds now. The == operator and Equals read the handle
                // through this property.
                return m_oThis;
            }
            set {
                // Replacing the handle redirects every later forwarded call and changes how ==
                // compares this wrapper.
                m_oThis = value;
            }
        }
        
        /// <summary>
        /// Interop wrapper for Mirilix.Interop.acad.AcadLine.GetXData
        /// </summary>
        public virtual void GetXData(string AppName, out object XDataType, out object XDataValue) { 
            // Both out parameters must be assigned before the method can return. These nulls also
            // become the starting contents of slots 1 and 2 of Params.
            XDataType = null;
            XDataValue = null;
            System.Type type43 = this.m_oThis.GetType();
            object[] Params = new object[3];
            Params[0] = AppName;
            Params[1] = XDataType;
            Params[2] = XDataValue;
            // The ParameterModifier marks slots 1 and 2 as by-reference, so the wrapped object can
            // write results into them. Slot 0, the application name, stays by value.
            ParameterModifier pmodifier = new ParameterModifier(3);
            pmodifier[1] = true;
            pmodifier[2] = true;
            ParameterModifier[] pmodifiers = new ParameterModifier[1];
            pmodifiers[0] = pmodifier;
            // This overload of InvokeMember is needed because it is the one that accepts the
            // modifiers. A null binder selects the default binder, and the last null means no
            // named parameters.
            type43.InvokeMember("GetXData", BindingFlags.InvokeMethod, null, m_oThis, Params,                                  pmodifiers, System.Globalization.CultureInfo.CurrentCulture, null);
            // Results are copied out of the array after the call. For GetXData("APP", ...), Params
            // starts as {"APP", null, null}, and whatever the wrapped object wrote into slots 1
            // and 2 becomes XDataType and XDataValue. Without these reads, both outputs would stay
            // null.
            XDataType = Params[1];
            XDataValue = Params[2];
        }
        
        /// <summary>
        /// Interop wrapper for Mirilix.Interop.acad.AcadLine.SetXData
        /// </summary>
        public virtual void SetXData(object XDataType, object XDataValue) { 
            System.Type type44 = this.m_oThis.GetType();
            object[] Params = new object[2];
            Params[0] = XDataType;
            Params[1] = XDataValue;
            // No parameter modifiers are given, so both values are passed by value only, and the
            // method keeps no result from the call.
            type44.InvokeMember("SetXData", BindingFlags.InvokeMethod, null, m_oThis, Params);
        }
        
        /// <summary>
        /// Interop wrapper for Mirilix.Interop.acad.AcadLine.Delete
        /// </summary>
        public virtual void Delete() { 
            System.Type type45 = this.m_oThis.GetType();
            object[] Params = new object[0];
            // An empty argument array is passed, so the call resolves to a member with no
            // parameters.
            type45.InvokeMember("Delete", BindingFlags.InvokeMethod, null, m_oThis, Params);
        }
        
        /// <summary>
        /// Interop wrapper for Mirilix.Interop.acad.AcadLine.GetExtensionDictionary
        /// </summary>
        public virtual AcadDictionary GetExtensionDictionary() { 
            System.Type type46 = this.m_oThis.GetType();
            object[] Params = new object[0];
            Object ret = type46.InvokeMember("GetExtensionDictionary", BindingFlags.InvokeMethod, null,                                  m_oThis, Params);
            // The result is wrapped in a new AcadDictionary, even when it is null.
            return new Mirilix.Interop.acad.AcadDictionary(ret);
        }
        
        /// <summary>
        /// Interop wrapper for Mirilix.Interop.acad.AcadLine.Erase
        /// </summary>
        public virtual void Erase() { 
            System.Type type47 = this.m_oThis.GetType();
            object[] Params = new object[0];
            type47.InvokeMember("Erase", BindingFlags.InvokeMethod, null, m_oThis, Params);
        }
        
        /// <summary>
        /// Interop wrapper for Mirilix.Interop.acad.AcadLine.ArrayPolar
        /// </summary>
        public virtual object ArrayPolar(int NumberOfObjects, double AngleToFill, object CenterPoint) { 
            System.Type type48 = this.m_oThis.GetType();
            object[] Params = new object[3];
            Params[0] = NumberOfObjects;
            Params[1] = AngleToFill;
            Params[2] = CenterPoint;
            // InvokeMember binds arguments by position, so the array order must match the wrapped
            // member's parameter order.
            Object ret = type48.InvokeMember("ArrayPolar", BindingFlags.InvokeMethod, null, m_oThis,                                  Params);
            return ((object )(ret));
        }
        
        /// <summary>
        /// Interop wrapper for Mirilix.Interop.acad.AcadLine.ArrayRectangular
        /// </summary>
        public virtual object ArrayRectangular(int NumberOfRows, int NumberOfColumns, int NumberOfLevels,                 double DistBetweenRows, double DistBetweenCols, double DistBetweenLevels) { 
            System.Type type49 = this.m_oThis.GetType();
            object[] Params = new object[6];
            Params[0] = NumberOfRows;
            Params[1] = NumberOfColumns;
            Params[2] = NumberOfLevels;
            Params[3] = DistBetweenRows;
            Params[4] = DistBetweenCols;
            Params[5] = DistBetweenLevels;
            // For example, ArrayRectangular(2, 3, 1, 10.0, 5.0, 0.0) sends Params {2, 3, 1, 10.0,
            // 5.0, 0.0}. Swapping two slots would swap, for instance, rows and columns. The result
            // is returned untyped.
            Object ret = type49.InvokeMember("ArrayRectangular", BindingFlags.InvokeMethod, null,                                  m_oThis, Params);
            return ((object )(ret));
        }
        
        /// <summary>
        /// Interop wrapper for Mirilix.Interop.acad.AcadLine.Highlight
        /// </summary>
        public virtual void Highlight(bool HighlightFlag) { 
            System.Type type50 = this.m_oThis.GetType();
            object[] Params = new object[1];
            Params[0] = HighlightFlag;
            // The bool is boxed and passed as the only argument.
            type50.InvokeMember("Highlight", BindingFlags.InvokeMethod, null, m_oThis, Params);
        }
        
        /// <summary>
        /// Interop wrapper for Mirilix.Interop.acad.AcadLine.Copy
        /// </summary>
        public virtual object Copy() { 
            System.Type type51 = this.m_oThis.GetType();
            object[] Params = new object[0];
            Object ret = type51.InvokeMember("Copy", BindingFlags.InvokeMethod, null, m_oThis, Params);
            // The copy comes back untyped, not wrapped. To use AcadLine members on it, wrap it
            // with new AcadLine(result).
            return ((object )(ret));
        }
        
        /// <summary>
        /// Interop wrapper for Mirilix.Interop.acad.AcadLine.Move
        /// </summary>
        public virtual void Move(object FromPoint, object ToPoint) { 
            System.Type type52 = this.m_oThis.GetType();
            object[] Params = new object[2];
            Params[0] = FromPoint;
            Params[1] = ToPoint;
            // Both points are forwarded unconverted, in from-then-to order.
            type52.InvokeMember("Move", BindingFlags.InvokeMethod, null, m_oThis, Params);
        }
        
        /// <summary>
        /// Interop wrapper for Mirilix.Interop.acad.AcadLine.Rotate
        /// </summary>
        public virtual void Rotate(object BasePoint, double RotationAngle) { 
            System.Type type53 = this.m_oThis.GetType();
            object[] Params = new object[2];
            Params[0] = BasePoint;
            Params[1] = RotationAngle;
            // Slot 0 holds the base point and slot 1 holds the angle. The angle is passed as
            // given, with no unit conversion.
            type53.InvokeMember("Rotate", BindingFlags.InvokeMethod, null, m_oThis, Params);
        }
        
        /// <summary>
        /// Interop wrapper for Mirilix.Interop.acad.AcadLine.Rotate3D
        /// </summary>
        public virtual void Rotate3D(object Point1, object Point2, double RotationAngle) { 
            System.Type type54 = this.m_oThis.GetType();
            object[] Params = new object[3];
            Params[0] = Point1;
            Params[1] = Point2;
            Params[2] = RotationAngle;
            // Arguments keep the declared order: two points, then the angle.
            type54.InvokeMember("Rotate3D", BindingFlags.InvokeMethod, null, m_oThis, Params);
        }
        
        /// <summary>
        /// Interop wrapper for Mirilix.Interop.acad.AcadLine.Mirror
        /// </summary>
        public virtual object Mirror(object Point1, object Point2) { 
            System.Type type55 = this.m_oThis.GetType();
            object[] Params = new object[2];
            Params[0] = Point1;
            Params[1] = Point2;
            Object ret = type55.InvokeMember("Mirror", BindingFlags.InvokeMethod, null, m_oThis, Params);
            // The result of the mirror operation is returned untyped, with no wrapper built around
            // it.
            return ((object )(ret));
        }
        
        /// <summary>
        /// Interop wrapper for Mirilix.Interop.acad.AcadLine.Mirror3D
        /// </summary>
        public virtual object Mirror3D(object Point1, object Point2, object point3) { 
            System.Type type56 = this.m_oThis.GetType();
            object[] Params = new object[3];
            Params[0] = Point1;
            Params[1] = Point2;
            Params[2] = point3;
            // Like Mirror, this forwards its three points in order and hands back the raw result.
            Object ret = type56.InvokeMember("Mirror3D", BindingFlags.InvokeMethod, null, m_oThis, Params);
            return ((object )(ret));
        }
        
        /// <summary>
        /// Interop wrapper for Mirilix.Interop.acad.AcadLine.ScaleEntity
        /// </summary>
        public virtual void ScaleEntity(object BasePoint, double ScaleFactor) { 
            System.Type type57 = this.m_oThis.GetType();
            object[] Params = new object[2];
            Params[0] = BasePoint;
            Params[1] = ScaleFactor;
            // The scale factor is passed unchanged. A zero or negative factor is handled, or
            // rejected, by the wrapped object.
            type57.InvokeMember("ScaleEntity", BindingFlags.InvokeMethod, null, m_oThis, Params);
        }
        
        /// <summary>
        /// Interop wrapper for Mirilix.Interop.acad.AcadLine.TransformBy
        /// </summary>
        public virtual void TransformBy(object TransformationMatrix) { 
            System.Type type58 = this.m_oThis.GetType();
            object[] Params = new object[1];
            Params[0] = TransformationMatrix;
            // The matrix object is forwarded as given, with no check on its shape.
            type58.InvokeMember("TransformBy", BindingFlags.InvokeMethod, null, m_oThis, Params);
        }
        
        /// <summary>
        /// Interop wrapper for Mirilix.Interop.acad.AcadLine.Update
        /// </summary>
        public virtual void Update() { 
            System.Type type59 = this.m_oThis.GetType();
            object[] Params = new object[0];
            // No arguments and no result; only the call by name is made.
            type59.InvokeMember("Update", BindingFlags.InvokeMethod, null, m_oThis, Params);
        }
        
        /// <summary>
        /// Interop wrapper for Mirilix.Interop.acad.AcadLine.GetBoundingBox
        /// </summary>
        public virtual void GetBoundingBox(out object MinPoint, out object MaxPoint) { 
            MinPoint = null;
            MaxPoint = null;
            System.Type type60 = this.m_oThis.GetType();
            object[] Params = new object[2];
            Params[0] = MinPoint;
            Params[1] = MaxPoint;
            // Both slots are marked by-reference because both are outputs, unlike GetXData, where
            // slot 0 is an input.
            ParameterModifier pmodifier = new ParameterModifier(2);
            pmodifier[0] = true;
            pmodifier[1] = true;
            ParameterModifier[] pmodifiers = new ParameterModifier[1];
            pmodifiers[0] = pmodifier;
            type60.InvokeMember("GetBoundingBox", BindingFlags.InvokeMethod, null, m_oThis, Params,                                  pmodifiers, System.Globalization.CultureInfo.CurrentCulture, null);
            // Slot 0 is copied to MinPoint and slot 1 to MaxPoint, matching the order set up
            // above.
            MinPoint = Params[0];
            MaxPoint = Params[1];
        }
        
        /// <summary>
        /// Interop wrapper for Mirilix.Interop.acad.AcadLine.IntersectWith
        /// </summary>
        public virtual object IntersectWith(object IntersectObject, AcExtendOption option) { 
            System.Type type61 = this.m_oThis.GetType();
            object[] Params = new object[2];
            Params[0] = IntersectObject;
            Params[1] = option;
            // The enum option is boxed as its own type, and the intersection result is returned
            // untyped.
            Object ret = type61.InvokeMember("IntersectWith", BindingFlags.InvokeMethod, null,                                  m_oThis, Params);
            return ((object )(ret));
        }
        
        /// <summary>
        /// Interop wrapper for Mirilix.Interop.acad.AcadLine.Offset
        /// </summary>
        public virtual object Offset(double Distance) { 
            System.Type type62 = this.m_oThis.GetType();
            object[] Params = new object[1];
            Params[0] = Distance;
            // The distance is forwarded unchanged, and the raw result is returned untyped.
            Object ret = type62.InvokeMember("Offset", BindingFlags.InvokeMethod, null, m_oThis,                                  Params);
            return ((object )(ret));
        }
        
        /// <summary>
        /// Interop wrapper for Mirilix.Interop.acad.AcadLine.ToString
        /// </summary>
        public virtual string ToString() { 
            // This declaration hides Object.ToString instead of overriding it. A call through a
            // reference typed object or InteropMirilixBase runs the inherited method, not this
            // forwarded one.
            System.Type type63 = this.m_oThis.GetType();
            object[] Params = new object[0];
            Object ret = type63.InvokeMember("ToString", BindingFlags.InvokeMethod, null, m_oThis,                                  Params);
            return ((string )(ret));
        }
        
        /// <summary>
        /// Interop wrapper for Mirilix.Interop.acad.AcadLine.GetLifetimeService
        /// </summary>
        public virtual object GetLifetimeService() { 
            System.Type type64 = this.m_oThis.GetType();
            object[] Params = new object[0];
            // This and InitializeLifetimeService forward the call by name to the wrapped object
            // and return its result untyped.
            Object ret = type64.InvokeMember("GetLifetimeService", BindingFlags.InvokeMethod, null,                                  m_oThis, Params);
            return ((object )(ret));
        }
        
        /// <summary>
        /// Interop wrapper for Mirilix.Interop.acad.AcadLine.InitializeLifetimeService
        /// </summary>
        public virtual object InitializeLifetimeService() { 
            System.Type type65 = this.m_oThis.GetType();
            object[] Params = new object[0];
            Object ret = type65.InvokeMember("InitializeLifetimeService", BindingFlags.InvokeMethod,                                  null, m_oThis, Params);
            return ((object )(ret));
        }
        
        /// <summary>
        /// Interop wrapper for Mirilix.Interop.acad.AcadLine.CreateObjRef
        /// </summary>
        public virtual System.Runtime.Remoting.ObjRef CreateObjRef(System.Type requestedType) { 
            System.Type type66 = this.m_oThis.GetType();
            object[] Params = new object[1];
            Params[0] = requestedType;
            Object ret = type66.InvokeMember("CreateObjRef", BindingFlags.InvokeMethod, null, m_oThis,                                  Params);
            // The cast succeeds only when the wrapped object returns an ObjRef or null. Any other
            // type throws InvalidCastException.
            return ((System.Runtime.Remoting.ObjRef )(ret));
        }
        
        /// <summary>
        /// Interop wrapper for Mirilix.Interop.acad.AcadLine.Equals
        /// </summary>
        public virtual bool Equals(object obj) { 
            // This hides Object.Equals rather than overriding it and forwards obj to the wrapped
            // object, another wrapper replaced by its handle. It is separate from the == operator,
            // which compares handles.
            System.Type type67 = this.m_oThis.GetType();
            object[] Params = new object[1];
            // Only an AcadLine argument is unwrapped to its handle. Another wrapper type is passed
            // as the wrapper itself. For example, Equals(otherLine) sends otherLine's handle,
            // while Equals(someDatabaseWrapper) sends the AcadDatabase instance.
            Params[0] = obj is AcadLine ? ((AcadLine)obj).MirilixInteropHandle : obj;
            Object ret = type67.InvokeMember("Equals", BindingFlags.InvokeMethod, null, m_oThis, Params);
            // The result must come back as a boxed Boolean. Null or another type throws.
            return ((bool )(ret));
        }
        
        /// <summary>
        /// Interop wrapper for Mirilix.Interop.acad.AcadLine.GetHashCode
        /// </summary>
        public virtual int GetHashCode() { 
            // Like Equals, this hides the inherited member. The hash comes from the wrapped
            // object's own GetHashCode, reached by name, and only when the call is made through an
            // AcadLine-typed reference.
            System.Type type68 = this.m_oThis.GetType();
            object[] Params = new object[0];
            Object ret = type68.InvokeMember("GetHashCode", BindingFlags.InvokeMethod, null, m_oThis,                                  Params);
            return ((int )(ret));
        }
        
        /// <summary>
        /// Interop wrapper for Mirilix.Interop.acad.AcadLine.GetType
        /// </summary>
        public virtual System.Type GetType() { 
            // m_oThis is typed object, so this call binds to Object.GetType and not to this
            // member. The outer call to this member instead asks the wrapped object for a member
            // named GetType.
            System.Type type69 = this.m_oThis.GetType();
            object[] Params = new object[0];
            Object ret = type69.InvokeMember("GetType", BindingFlags.InvokeMethod, null, m_oThis,                                  Params);
            // The cast accepts only a System.Type result or null. Any other returned value throws
            // InvalidCastException.
            return ((System.Type )(ret));
        }
    }
}
