/*
 * Wraps a live layout object and forwards every property get, property set and method call to it
 * by name through Type.InvokeMember, so the wrapped object is reached only by late binding. Each
 * member reads m_oThis at call time, so replacing it through MirilixInteropHandle redirects all
 * later calls, while an event provider that already exists stays on the object it was built from.
 * Results come back cast to the declared type, returned as a raw object, or wrapped in a fresh
 * AcadDatabase, AcadBlock or AcadDictionary. Methods with out parameters pass placeholders in an
 * argument array, mark them by-ref with a ParameterModifier and read the written values back from
 * that array. Equality has two paths: the operators compare held handles by reference, while
 * Equals and GetHashCode ask the live object itself.
 */
namespace Mirilix.Interop.acad {
    using System.Runtime.InteropServices;    
    
    
    /// <summary>
    /// Implements the layout, plot configuration and object interfaces on one wrapper, and exposes
    /// the Modified event through IAcadObjectEvents_Event; ComSourceInterfaces names
    /// IAcadObjectEvents as the source interface for that event.
    /// </summary>
    [ComSourceInterfaces(typeof(IAcadObjectEvents))]
    [GuidAttribute("CD4D07B0-8979-4D31-9A70-8591660A6526")]
    public class AcadLayout : InteropMirilixBase, IAcadLayout, IAcadPlotConfiguration, IAcadObject, IAcadObjectEvents_Event {
        
        /// <summary>
        /// The live object that all members forward to. The constructor sets it, and
        /// MirilixInteropHandle can replace it.
        /// </summary>
        private object m_oThis;
        
        /// <summary>
        /// Stays null until EventProvider is first read, directly or by adding or removing a
        /// Modified handler; after that the same provider serves every subscriber.
        /// </summary>
        private IAcadObjectEvents_EventProvider m_oEventProvider;

        public IAcadObjectEvents_EventProvider EventProvider {
            get {
                // The provider is built from the m_oThis held at first access and is then kept.
                // Setting MirilixInteropHandle later does not rebind events that are already
                // wired.
                if ((this.m_oEventProvider == null)) {
                    this.m_oEventProvider = new IAcadObjectEvents_EventProvider(m_oThis);
                }
                return this.m_oEventProvider;
            }
        }

        /// <summary>
        /// Both accessors go through EventProvider, so even a first remove builds the provider from
        /// the current m_oThis before passing the handler on.
        /// </summary>
        public event IAcadObjectEvents_ModifiedEventHandler Modified {
            add {
                this.EventProvider.Modified += value;
            }
            remove {
                this.EventProvider.Modified -= value;
            }
        }

        /// <summary>
        /// Wraps obj.Value with no check: a null obj throws NullReferenceException here, and a null
        /// Value is handed to the constructor unchanged, after which every member fails at its
        /// first m_oThis.GetType() call.
        /// </summary>
        public static explicit operator AcadLayout(ObjectWrapper obj) {
            return new AcadLayout(obj.Value);
        }
        
        /// <summary>
        /// Order matters: ReferenceEquals first settles the both-null and same-wrapper cases, so
        /// the null test that follows only ever sees exactly one null side. The last step compares
        /// two object-typed values with ==, which is reference equality: new AcadLayout(h) == new
        /// AcadLayout(h) is true for the same h, but wrappers around two distinct objects are
        /// unequal even if the live objects' own Equals would call them equal.
        /// </summary>
        public static bool operator ==(AcadLayout a, AcadLayout b) {
            if (object.ReferenceEquals(a, b)) {
                return true;
            }
            if ((((object)a == null) 
                        || ((object)b == null))) {
                return false;
            }
            return (a.MirilixInteropHandle == b.MirilixInteropHandle);
        }
        
        /// <summary>
        /// Parses as (a == b) != true, so it is the plain negation of the operator above with the
        /// same null handling: null != null is false, and a wrapper != null is true.
        /// </summary>
        public static bool operator !=(AcadLayout a, AcadLayout b) {
            return (a == b != true);
        }

        /// <summary>
        /// The same handle goes to the base constructor and into m_oThis; the members of this class
        /// read only m_oThis.
        /// </summary>
        public AcadLayout(object acadObjectHandle) : 
                base(acadObjectHandle) {
            this.m_oThis = acadObjectHandle;
        }
        
        /// <summary>
        /// Every getter follows this shape: take the runtime type of m_oThis at call time, read the
        /// property by name with GetProperty, then cast the result. A string cast lets a null
        /// result through unchanged, and any failure inside the live property surfaces from
        /// InvokeMember as an exception.
        /// </summary>
        public virtual string Handle {
            get {
                System.Type type = m_oThis.GetType();
                object retVal = type.InvokeMember("Handle", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((string)(retVal));
            }
        }
        
        public virtual string ObjectName {
            get {
                System.Type type = m_oThis.GetType();
                object retVal = type.InvokeMember("ObjectName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((string)(retVal));
            }
        }
        
        /// <summary>
        /// The cast unboxes, so it succeeds only when the live side returns a boxed long; a boxed
        /// int or any other numeric type throws InvalidCastException instead of widening.
        /// </summary>
        public virtual long ObjectID {
            get {
                System.Type type = m_oThis.GetType();
                object retVal = type.InvokeMember("ObjectID", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((long)(retVal));
            }
        }
        
        /// <summary>
        /// Returned as the raw object with no wrapper, unlike Database and Block.
        /// </summary>
        public virtual object Application {
            get {
                System.Type type = m_oThis.GetType();
                object retVal = type.InvokeMember("Application", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return retVal;
            }
        }
        
        /// <summary>
        /// Each read builds a new AcadDatabase around the returned object, so two reads give two
        /// distinct wrappers; they compare == only if the live side returned the same object both
        /// times.
        /// </summary>
        public virtual AcadDatabase Database {
            get {
                System.Type type = m_oThis.GetType();
                object retVal = type.InvokeMember("Database", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return new AcadDatabase(retVal);
            }
        }
        
        /// <summary>
        /// The bool cast unboxes and throws if the result is null or is not a boxed bool; the other
        /// bool getters below share this rule.
        /// </summary>
        public virtual bool HasExtensionDictionary {
            get {
                System.Type type = m_oThis.GetType();
                object retVal = type.InvokeMember("HasExtensionDictionary", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((bool)(retVal));
            }
        }
        
        /// <summary>
        /// Same unboxing rule as ObjectID: anything but a boxed long throws.
        /// </summary>
        public virtual long OwnerID {
            get {
                System.Type type = m_oThis.GetType();
                object retVal = type.InvokeMember("OwnerID", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((long)(retVal));
            }
        }
        
        /// <summary>
        /// Like Application, handed back unwrapped as a plain object.
        /// </summary>
        public virtual object Document {
            get {
                System.Type type = m_oThis.GetType();
                object retVal = type.InvokeMember("Document", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return retVal;
            }
        }
        
        public virtual string Name {
            get {
                System.Type type = m_oThis.GetType();
                object retVal = type.InvokeMember("Name", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((string)(retVal));
            }
            // Setters pass value in a one-element array through SetProperty and read nothing back,
            // so any adjustment the live object makes to the stored value shows only on the next
            // get.
            set {
                System.Type type = m_oThis.GetType();
                 type.InvokeMember("Name", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        public virtual string ConfigName {
            get {
                System.Type type = m_oThis.GetType();
                object retVal = type.InvokeMember("ConfigName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((string)(retVal));
            }
            set {
                System.Type type = m_oThis.GetType();
                 type.InvokeMember("ConfigName", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        public virtual string CanonicalMediaName {
            get {
                System.Type type = m_oThis.GetType();
                object retVal = type.InvokeMember("CanonicalMediaName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((string)(retVal));
            }
            set {
                System.Type type = m_oThis.GetType();
                 type.InvokeMember("CanonicalMediaName", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        /// <summary>
        /// The cast unboxes into the enum, which the runtime allows for a boxed value of this enum
        /// or of its underlying integer type; a number outside the named members passes through
        /// unchecked. The setter sends the value boxed as the enum type.
        /// </summary>
        public virtual AcPlotPaperUnits PaperUnits {
            get {
                System.Type type = m_oThis.GetType();
                object retVal = type.InvokeMember("PaperUnits", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((AcPlotPaperUnits)(retVal));
            }
            set {
                System.Type type = m_oThis.GetType();
                 type.InvokeMember("PaperUnits", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        public virtual bool PlotViewportBorders {
            get {
                System.Type type = m_oThis.GetType();
                object retVal = type.InvokeMember("PlotViewportBorders", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((bool)(retVal));
            }
            set {
                System.Type type = m_oThis.GetType();
                 type.InvokeMember("PlotViewportBorders", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        public virtual bool ShowPlotStyles {
            get {
                System.Type type = m_oThis.GetType();
                object retVal = type.InvokeMember("ShowPlotStyles", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((bool)(retVal));
            }
            set {
                System.Type type = m_oThis.GetType();
                 type.InvokeMember("ShowPlotStyles", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        /// <summary>
        /// Same unboxing rule as PaperUnits, for the rotation enum.
        /// </summary>
        public virtual AcPlotRotation PlotRotation {
            get {
                System.Type type = m_oThis.GetType();
                object retVal = type.InvokeMember("PlotRotation", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((AcPlotRotation)(retVal));
            }
            set {
                System.Type type = m_oThis.GetType();
                 type.InvokeMember("PlotRotation", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        public virtual bool CenterPlot {
            get {
                System.Type type = m_oThis.GetType();
                object retVal = type.InvokeMember("CenterPlot", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((bool)(retVal));
            }
            set {
                System.Type type = m_oThis.GetType();
                 type.InvokeMember("CenterPlot", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        public virtual bool PlotHidden {
            get {
                System.Type type = m_oThis.GetType();
                object retVal = type.InvokeMember("PlotHidden", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((bool)(retVal));
            }
            set {
                System.Type type = m_oThis.GetType();
                 type.InvokeMember("PlotHidden", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        /// <summary>
        /// Same enum unboxing rule as PaperUnits.
        /// </summary>
        public virtual AcPlotType PlotType {
            get {
                System.Type type = m_oThis.GetType();
                object retVal = type.InvokeMember("PlotType", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((AcPlotType)(retVal));
            }
            set {
                System.Type type = m_oThis.GetType();
                 type.InvokeMember("PlotType", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        /// <summary>
        /// A string in both directions; a null set is passed across as null.
        /// </summary>
        public virtual string ViewToPlot {
            get {
                System.Type type = m_oThis.GetType();
                object retVal = type.InvokeMember("ViewToPlot", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((string)(retVal));
            }
            set {
                System.Type type = m_oThis.GetType();
                 type.InvokeMember("ViewToPlot", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        public virtual bool UseStandardScale {
            get {
                System.Type type = m_oThis.GetType();
                object retVal = type.InvokeMember("UseStandardScale", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((bool)(retVal));
            }
            set {
                System.Type type = m_oThis.GetType();
                 type.InvokeMember("UseStandardScale", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        /// <summary>
        /// Same enum unboxing rule as PaperUnits.
        /// </summary>
        public virtual AcPlotScale StandardScale {
            get {
                System.Type type = m_oThis.GetType();
                object retVal = type.InvokeMember("StandardScale", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((AcPlotScale)(retVal));
            }
            set {
                System.Type type = m_oThis.GetType();
                 type.InvokeMember("StandardScale", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        public virtual bool ScaleLineweights {
            get {
                System.Type type = m_oThis.GetType();
                object retVal = type.InvokeMember("ScaleLineweights", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((bool)(retVal));
            }
            set {
                System.Type type = m_oThis.GetType();
                 type.InvokeMember("ScaleLineweights", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        public virtual bool PlotWithLineweights {
            get {
                System.Type type = m_oThis.GetType();
                object retVal = type.InvokeMember("PlotWithLineweights", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((bool)(retVal));
            }
            set {
                System.Type type = m_oThis.GetType();
                 type.InvokeMember("PlotWithLineweights", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        public virtual bool PlotViewportsFirst {
            get {
                System.Type type = m_oThis.GetType();
                object retVal = type.InvokeMember("PlotViewportsFirst", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((bool)(retVal));
            }
            set {
                System.Type type = m_oThis.GetType();
                 type.InvokeMember("PlotViewportsFirst", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        public virtual string StyleSheet {
            get {
                System.Type type = m_oThis.GetType();
                object retVal = type.InvokeMember("StyleSheet", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((string)(retVal));
            }
            set {
                System.Type type = m_oThis.GetType();
                 type.InvokeMember("StyleSheet", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        /// <summary>
        /// Get and set both pass the value through as a plain object with no conversion, so callers
        /// see and must supply whatever shape the live object uses for the origin.
        /// </summary>
        public virtual object PlotOrigin {
            get {
                System.Type type = m_oThis.GetType();
                object retVal = type.InvokeMember("PlotOrigin", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return retVal;
            }
            set {
                System.Type type = m_oThis.GetType();
                 type.InvokeMember("PlotOrigin", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        public virtual bool PlotWithPlotStyles {
            get {
                System.Type type = m_oThis.GetType();
                object retVal = type.InvokeMember("PlotWithPlotStyles", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((bool)(retVal));
            }
            set {
                System.Type type = m_oThis.GetType();
                 type.InvokeMember("PlotWithPlotStyles", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        /// <summary>
        /// Read-only here: the live property is only read, and the bool cast throws on a null or
        /// non-bool result.
        /// </summary>
        public virtual bool ModelType {
            get {
                System.Type type = m_oThis.GetType();
                object retVal = type.InvokeMember("ModelType", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((bool)(retVal));
            }
        }
        
        /// <summary>
        /// A new AcadBlock wraps each result, so repeated reads never return the same wrapper
        /// instance.
        /// </summary>
        public virtual AcadBlock Block {
            get {
                System.Type type = m_oThis.GetType();
                object retVal = type.InvokeMember("Block", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return new AcadBlock(retVal);
            }
        }
        
        /// <summary>
        /// Unboxes to int, so a boxed value of any other numeric type throws InvalidCastException.
        /// </summary>
        public virtual int TabOrder {
            get {
                System.Type type = m_oThis.GetType();
                object retVal = type.InvokeMember("TabOrder", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((int)(retVal));
            }
            set {
                System.Type type = m_oThis.GetType();
                 type.InvokeMember("TabOrder", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        /// <summary>
        /// Reading returns the exact object that members forward to. Setting it changes only
        /// m_oThis: later property and method calls go to the new object and the equality operators
        /// use it, but an EventProvider already built stays on the old one, and nothing here
        /// updates the base class.
        /// </summary>
        public virtual object MirilixInteropHandle {
            get {
                return this.m_oThis;
            }
            set {
                this.m_oThis = value;
            }
        }
        
        /// <summary>
        /// Method calls follow this shape: arguments go into an object array in the live method's
        /// parameter order and InvokeMethod calls by name; a null Name is passed on as null.
        /// </summary>
        public virtual string GetLocaleMediaName(string Name) {
            System.Type type = m_oThis.GetType();
            object[] args;
            object retVal;
            args = new object[] {
                    Name};
            retVal = type.InvokeMember("GetLocaleMediaName", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
            return ((string)(retVal));
        }
        
        /// <summary>
        /// Out parameters must be definitely assigned before they go into args, hence the null
        /// placeholders. The ParameterModifier marks positions 1 and 2 as by-ref and leaves AppName
        /// at position 0 by value, so the late-bound call can write its results back into args; the
        /// results are then read from args, never from the locals, which the call does not touch.
        /// </summary>
        public virtual void GetXData(string AppName, out object XDataType, out object XDataValue) {
            XDataType = null;
            XDataValue = null;
            System.Type type = m_oThis.GetType();
            object[] args;
            System.Reflection.ParameterModifier paramMod;
            System.Reflection.ParameterModifier[] paramMods;
            args = new object[] {
                    AppName,
                    XDataType,
                    XDataValue};
            // Its length must match args, here 3 slots; paramMods carries one modifier because
            // there is one argument list.
            paramMod = new System.Reflection.ParameterModifier(3);
            paramMod[1] = true;
            paramMod[2] = true;
            paramMods = new System.Reflection.ParameterModifier[1];
            paramMods[0] = paramMod;
            type.InvokeMember(
                "GetXData", 
                System.Reflection.BindingFlags.InvokeMethod, 
                null, 
                m_oThis, 
                args, 
                paramMods, 
                System.Globalization.CultureInfo.CurrentCulture, 
                null);
            XDataType = ((object)(args[1]));
            XDataValue = ((object)(args[2]));
        }
        
        /// <summary>
        /// Both values go across as given with no by-ref marking, so nothing is read back after the
        /// call.
        /// </summary>
        public virtual void SetXData(object XDataType, object XDataValue) {
            System.Type type = m_oThis.GetType();
            object[] args;
            args = new object[] {
                    XDataType,
                    XDataValue};
            type.InvokeMember("SetXData", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
        }
        
        /// <summary>
        /// Delete and Erase both forward by name and leave this wrapper unchanged: m_oThis still
        /// points at the same object afterwards, and later calls keep going to it.
        /// </summary>
        public virtual void Delete() {
            System.Type type = m_oThis.GetType();
            object[] args;
            args = new object[0];
            type.InvokeMember("Delete", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
        }
        
        /// <summary>
        /// Builds a new AcadDictionary around whatever comes back, so each call returns a fresh
        /// wrapper rather than reusing one.
        /// </summary>
        public virtual AcadDictionary GetExtensionDictionary() {
            System.Type type = m_oThis.GetType();
            object[] args;
            object retVal;
            args = new object[0];
            retVal = type.InvokeMember("GetExtensionDictionary", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
            return new AcadDictionary(retVal);
        }
        
        public virtual void Erase() {
            System.Type type = m_oThis.GetType();
            object[] args;
            args = new object[0];
            type.InvokeMember("Erase", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
        }
        
        /// <summary>
        /// The zeros box as doubles, so each slot starts with the type the closing unboxing casts
        /// expect. Both positions are marked by-ref. If the call writes back anything other than a
        /// boxed double, those casts throw InvalidCastException; for example, written values 1 and
        /// 100 give Numerator 1.0 and Denominator 100.0, a ratio of 1/100.
        /// </summary>
        public virtual void GetCustomScale(out double Numerator, out double Denominator) {
            Numerator = 0;
            Denominator = 0;
            System.Type type = m_oThis.GetType();
            object[] args;
            System.Reflection.ParameterModifier paramMod;
            System.Reflection.ParameterModifier[] paramMods;
            args = new object[] {
                    Numerator,
                    Denominator};
            paramMod = new System.Reflection.ParameterModifier(2);
            paramMod[0] = true;
            paramMod[1] = true;
            paramMods = new System.Reflection.ParameterModifier[1];
            paramMods[0] = paramMod;
            type.InvokeMember(
                "GetCustomScale", 
                System.Reflection.BindingFlags.InvokeMethod, 
                null, 
                m_oThis, 
                args, 
                paramMods, 
                System.Globalization.CultureInfo.CurrentCulture, 
                null);
            Numerator = ((double)(args[0]));
            Denominator = ((double)(args[1]));
        }
        
        /// <summary>
        /// The two values are boxed as doubles and passed by value; a zero Denominator is passed on
        /// as is.
        /// </summary>
        public virtual void SetCustomScale(double Numerator, double Denominator) {
            System.Type type = m_oThis.GetType();
            object[] args;
            args = new object[] {
                    Numerator,
                    Denominator};
            type.InvokeMember("SetCustomScale", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
        }
        
        /// <summary>
        /// Same by-ref pattern as GetCustomScale, but the slots start as null and the results come
        /// back as plain objects, so no cast here can fail.
        /// </summary>
        public virtual void GetPaperMargins(out object LowerLeft, out object UpperRight) {
            LowerLeft = null;
            UpperRight = null;
            System.Type type = m_oThis.GetType();
            object[] args;
            System.Reflection.ParameterModifier paramMod;
            System.Reflection.ParameterModifier[] paramMods;
            args = new object[] {
                    LowerLeft,
                    UpperRight};
            paramMod = new System.Reflection.ParameterModifier(2);
            paramMod[0] = true;
            paramMod[1] = true;
            paramMods = new System.Reflection.ParameterModifier[1];
            paramMods[0] = paramMod;
            type.InvokeMember(
                "GetPaperMargins", 
                System.Reflection.BindingFlags.InvokeMethod, 
                null, 
                m_oThis, 
                args, 
                paramMods, 
                System.Globalization.CultureInfo.CurrentCulture, 
                null);
            LowerLeft = ((object)(args[0]));
            UpperRight = ((object)(args[1]));
        }
        
        /// <summary>
        /// Same by-ref pattern and double unboxing as GetCustomScale; the values are returned in
        /// whatever units the live object reports, with no conversion here.
        /// </summary>
        public virtual void GetPaperSize(out double Width, out double Height) {
            Width = 0;
            Height = 0;
            System.Type type = m_oThis.GetType();
            object[] args;
            System.Reflection.ParameterModifier paramMod;
            System.Reflection.ParameterModifier[] paramMods;
            args = new object[] {
                    Width,
                    Height};
            paramMod = new System.Reflection.ParameterModifier(2);
            paramMod[0] = true;
            paramMod[1] = true;
            paramMods = new System.Reflection.ParameterModifier[1];
            paramMods[0] = paramMod;
            type.InvokeMember(
                "GetPaperSize", 
                System.Reflection.BindingFlags.InvokeMethod, 
                null, 
                m_oThis, 
                args, 
                paramMods, 
                System.Globalization.CultureInfo.CurrentCulture, 
                null);
            Width = ((double)(args[0]));
            Height = ((double)(args[1]));
        }
        
        /// <summary>
        /// Same by-ref pattern as GetPaperMargins; both corners come back as plain objects with no
        /// conversion.
        /// </summary>
        public virtual void GetWindowToPlot(out object LowerLeft, out object UpperRight) {
            LowerLeft = null;
            UpperRight = null;
            System.Type type = m_oThis.GetType();
            object[] args;
            System.Reflection.ParameterModifier paramMod;
            System.Reflection.ParameterModifier[] paramMods;
            args = new object[] {
                    LowerLeft,
                    UpperRight};
            paramMod = new System.Reflection.ParameterModifier(2);
            paramMod[0] = true;
            paramMod[1] = true;
            paramMods = new System.Reflection.ParameterModifier[1];
            paramMods[0] = paramMod;
            type.InvokeMember(
                "GetWindowToPlot", 
                System.Reflection.BindingFlags.InvokeMethod, 
                null, 
                m_oThis, 
                args, 
                paramMods, 
                System.Globalization.CultureInfo.CurrentCulture, 
                null);
            LowerLeft = ((object)(args[0]));
            UpperRight = ((object)(args[1]));
        }
        
        /// <summary>
        /// Both corners go across as given, in the same object form that GetWindowToPlot returns.
        /// </summary>
        public virtual void SetWindowToPlot(object LowerLeft, object UpperRight) {
            System.Type type = m_oThis.GetType();
            object[] args;
            args = new object[] {
                    LowerLeft,
                    UpperRight};
            type.InvokeMember("SetWindowToPlot", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
        }
        
        /// <summary>
        /// The argument is placed in args as the handle the wrapper holds.
        /// </summary>
        public virtual void CopyFrom(AcadPlotConfiguration pPlotConfig) {
            // A null wrapper becomes a null argument rather than a NullReferenceException, and the
            // cast to object makes that test a pure reference check that no == operator on
            // AcadPlotConfiguration can intercept.
            System.Type type = m_oThis.GetType();
            object[] args;
            args = new object[] {
                    (object)pPlotConfig == null ? null : pPlotConfig.MirilixInteropHandle};
            type.InvokeMember("CopyFrom", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
        }
        
        /// <summary>
        /// The names come back as the raw object with no conversion to a string array; callers must
        /// cast or enumerate it themselves.
        /// </summary>
        public virtual object GetCanonicalMediaNames() {
            System.Type type = m_oThis.GetType();
            object[] args;
            object retVal;
            args = new object[0];
            retVal = type.InvokeMember("GetCanonicalMediaNames", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
            return retVal;
        }
        
        /// <summary>
        /// Same as GetCanonicalMediaNames: the raw result is returned unconverted.
        /// </summary>
        public virtual object GetPlotDeviceNames() {
            System.Type type = m_oThis.GetType();
            object[] args;
            object retVal;
            args = new object[0];
            retVal = type.InvokeMember("GetPlotDeviceNames", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
            return retVal;
        }
        
        /// <summary>
        /// Same as GetCanonicalMediaNames: the raw result is returned unconverted.
        /// </summary>
        public virtual object GetPlotStyleTableNames() {
            System.Type type = m_oThis.GetType();
            object[] args;
            object retVal;
            args = new object[0];
            retVal = type.InvokeMember("GetPlotStyleTableNames", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
            return retVal;
        }
        
        public virtual void RefreshPlotDeviceInfo() {
            System.Type type = m_oThis.GetType();
            object[] args;
            args = new object[0];
            type.InvokeMember("RefreshPlotDeviceInfo", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
        }
        
        /// <summary>
        /// Forwards to the live object's own ToString by name. Because it is declared virtual
        /// rather than override, it hides Object.ToString: a call through an object-typed reference
        /// uses the inherited version, not this one.
        /// </summary>
        public virtual string ToString() {
            System.Type type = m_oThis.GetType();
            object[] args;
            object retVal;
            args = new object[0];
            retVal = type.InvokeMember("ToString", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
            return ((string)(retVal));
        }
        
        /// <summary>
        /// The result is whatever the live object's method of this name returns, unconverted; the
        /// same holds for InitializeLifetimeService below.
        /// </summary>
        public virtual object GetLifetimeService() {
            System.Type type = m_oThis.GetType();
            object[] args;
            object retVal;
            args = new object[0];
            retVal = type.InvokeMember("GetLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
            return retVal;
        }
        
        public virtual object InitializeLifetimeService() {
            System.Type type = m_oThis.GetType();
            object[] args;
            object retVal;
            args = new object[0];
            retVal = type.InvokeMember("InitializeLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
            return retVal;
        }
        
        /// <summary>
        /// The cast throws if the live result is not an ObjRef; a null result passes through as
        /// null.
        /// </summary>
        public virtual System.Runtime.Remoting.ObjRef CreateObjRef(System.Type requestedType) {
            System.Type type = m_oThis.GetType();
            object[] args;
            object retVal;
            args = new object[] {
                    requestedType};
            retVal = type.InvokeMember("CreateObjRef", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
            return ((System.Runtime.Remoting.ObjRef)(retVal));
        }
        
        /// <summary>
        /// An AcadLayout argument is unwrapped to its handle, so the live object compares itself
        /// with the other live object; any other argument, including other wrapper types, goes
        /// across unchanged. Unlike ==, the answer comes from the live object, and the bool cast
        /// throws if it returns null or a non-bool.
        /// </summary>
        public virtual bool Equals(object obj) {
            System.Type type = m_oThis.GetType();
            object[] args;
            object retVal;
            args = new object[] {
                    obj is AcadLayout ? ((AcadLayout)obj).MirilixInteropHandle : obj};
            retVal = type.InvokeMember("Equals", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
            return ((bool)(retVal));
        }
        
        /// <summary>
        /// Taken from the live object, so it follows the Equals above rather than the reference
        /// comparison used by ==. Declared virtual rather than override, so callers holding an
        /// object-typed reference, such as collections using the default comparer, get the
        /// inherited GetHashCode instead.
        /// </summary>
        public virtual int GetHashCode() {
            System.Type type = m_oThis.GetType();
            object[] args;
            object retVal;
            args = new object[0];
            retVal = type.InvokeMember("GetHashCode", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
            return ((int)(retVal));
        }
        
        /// <summary>
        /// Hides Object.GetType with new. The members above call GetType on m_oThis, not on this,
        /// so they still get the live object's runtime type; this method instead returns the Type
        /// reported by the live object's own GetType, invoked by name.
        /// </summary>
        public virtual new System.Type GetType() {
            System.Type type = m_oThis.GetType();
            object[] args;
            object retVal;
            args = new object[0];
            retVal = type.InvokeMember("GetType", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
            return ((System.Type)(retVal));
        }
    }
}
