/*
 * Wraps one late-bound object, held in m_oThis, behind typed 3D polyline, entity and object
 * interfaces. Every property and method looks up the member of the same name on the wrapped
 * object's runtime type with Type.InvokeMember, passes any arguments in an object array, and then
 * casts the result or returns it raw; a few results come back inside a new wrapper built around
 * the returned value. The wrapped object is set in the constructor and can be replaced through
 * MirilixInteropHandle, and every later call uses the replacement, except an event provider that
 * has already been created. The == operator compares wrapped references, while Equals,
 * GetHashCode, ToString and GetType are forwarded to the wrapped object.
 */
namespace Mirilix.Interop.acad {
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    ///Acad3DPolyline wrapper.
    ///</summary>
    [System.Runtime.InteropServices.ComSourceInterfacesAttribute(typeof(IAcadObjectEvents))]
    [System.Runtime.InteropServices.GuidAttribute("86D077B3-F930-4610-9D16-3C177A3B3A1F")]
    public class Acad3DPolyline : InteropMirilixBase, IAcad3DPolyline, IAcadEntity, IAcadObject, IAcadObjectEvents_Event {
        
        /// <summary>
        /// The object that every member call goes to. It is assigned in the constructor and
        /// replaced only through the MirilixInteropHandle setter. If it is null, each forwarding
        /// member throws NullReferenceException at its GetType call.
        /// </summary>
        private object m_oThis;

        /// <summary>
        /// Stays null until EventProvider is first read. After that the same instance serves every
        /// Modified add and remove.
        /// </summary>
        private IAcadObjectEvents_EventProvider m_oEventProvider;
        
        /// <summary>
        /// The provider is created on first access from whatever m_oThis holds at that moment. It
        /// keeps that object afterwards, so later assignments to MirilixInteropHandle do not move
        /// existing or future event subscriptions.
        /// </summary>
        public IAcadObjectEvents_EventProvider EventProvider {
            get {
                if ((m_oEventProvider == null)) {
                    m_oEventProvider = new IAcadObjectEvents_EventProvider(m_oThis);
                }
                return m_oEventProvider;
            }
        }
        
        /// <summary>
        /// Add and remove both go straight to EventProvider, so the first add creates the provider
        /// from the current m_oThis. A remove that comes before any add also creates one.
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
        /// Builds a new wrapper around obj.Value, so obj must not be null. The result is a separate
        /// wrapper instance even when another wrapper already holds the same value.
        /// </summary>
        public static explicit operator Acad3DPolyline(ObjectWrapper obj) {
            return new Acad3DPolyline(obj.Value);
        }
        
        /// <summary>
        /// A null pair reaches true through ReferenceEquals. A pair with exactly one null falls
        /// through to false.
        /// </summary>
        public static bool operator ==(Acad3DPolyline a, Acad3DPolyline b) {
            if ((object.ReferenceEquals(a, b) == true)) {
                return true;
            }
            if (((object)a != null) 
                        && ((object)b != null)) {
                // MirilixInteropHandle is typed object, so this == compares references and does
                // not call Equals. For example, two wrappers made by the explicit conversion from
                // ObjectWrapper instances with the same Value compare equal here, even though they
                // are different wrapper objects.
                return (a.MirilixInteropHandle == b.MirilixInteropHandle);
            }
            return false;
        }
        
        public static bool operator !=(Acad3DPolyline a, Acad3DPolyline b) {
            // This is the exact negation of ==, including both null cases.
            return !(a == b);
        }
        
        /// <summary>
        /// The handle goes both to the base constructor and into m_oThis. The members below read
        /// only m_oThis, so a later MirilixInteropHandle assignment changes where they forward.
        /// </summary>
        public Acad3DPolyline(object acadObjectHandle) : 
                base(acadObjectHandle) {
            m_oThis = ((object)(acadObjectHandle));
        }
        
        public virtual string Handle {
            get {
                System.Type thisType = m_oThis.GetType();
                // Each getter fetches the member by name from the wrapped object at call time,
                // with nothing cached. The string cast accepts a null result but throws if any
                // other type comes back.
                object retVal = thisType.InvokeMember("Handle", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((string)(retVal));
            }
        }
        
        public virtual string ObjectName {
            get {
                System.Type thisType = m_oThis.GetType();
                object retVal = thisType.InvokeMember("ObjectName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((string)(retVal));
            }
        }
        
        public virtual long ObjectID {
            get {
                System.Type thisType = m_oThis.GetType();
                object retVal = thisType.InvokeMember("ObjectID", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                // The cast unboxes, so the wrapped object must return a value boxed as exactly
                // long. A boxed int throws InvalidCastException instead of widening.
                return ((long)(retVal));
            }
        }
        
        public virtual object Application {
            get {
                System.Type thisType = m_oThis.GetType();
                object retVal = thisType.InvokeMember("Application", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                // Returned raw, with no wrapper, unlike Database below.
                return retVal;
            }
        }
        
        public virtual AcadDatabase Database {
            get {
                System.Type thisType = m_oThis.GetType();
                object retVal = thisType.InvokeMember("Database", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                // Each read builds a new AcadDatabase around the returned value, so repeated reads
                // give distinct wrapper instances.
                return new AcadDatabase(retVal);
            }
        }
        
        public virtual bool HasExtensionDictionary {
            get {
                System.Type thisType = m_oThis.GetType();
                object retVal = thisType.InvokeMember("HasExtensionDictionary", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((bool)(retVal));
            }
        }
        
        public virtual long OwnerID {
            get {
                System.Type thisType = m_oThis.GetType();
                object retVal = thisType.InvokeMember("OwnerID", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((long)(retVal));
            }
        }
        
        public virtual object Document {
            get {
                System.Type thisType = m_oThis.GetType();
                object retVal = thisType.InvokeMember("Document", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return retVal;
            }
        }
        
        public virtual AcadAcCmColor TrueColor {
            get {
                System.Type thisType = m_oThis.GetType();
                object retVal = thisType.InvokeMember("TrueColor", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                // Each read gives a new color wrapper.
                return new AcadAcCmColor(retVal);
            }
            set {
                System.Type thisType = m_oThis.GetType();
                // The setter passes the color's wrapped handle, not the wrapper itself, so the
                // assigned value must not be null.
                thisType.InvokeMember("TrueColor", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value.MirilixInteropHandle});
            }
        }
        
        public virtual string Layer {
            get {
                System.Type thisType = m_oThis.GetType();
                object retVal = thisType.InvokeMember("Layer", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((string)(retVal));
            }
            set {
                System.Type thisType = m_oThis.GetType();
                // Setters send the new value as the single argument of a SetProperty call on the
                // same member name. Nothing is checked here, so any rejection surfaces as an
                // exception thrown out of InvokeMember.
                thisType.InvokeMember("Layer", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        public virtual string Linetype {
            get {
                System.Type thisType = m_oThis.GetType();
                object retVal = thisType.InvokeMember("Linetype", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((string)(retVal));
            }
            set {
                System.Type thisType = m_oThis.GetType();
                thisType.InvokeMember("Linetype", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        public virtual double LinetypeScale {
            get {
                System.Type thisType = m_oThis.GetType();
                object retVal = thisType.InvokeMember("LinetypeScale", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((double)(retVal));
            }
            set {
                System.Type thisType = m_oThis.GetType();
                thisType.InvokeMember("LinetypeScale", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        public virtual bool Visible {
            get {
                System.Type thisType = m_oThis.GetType();
                object retVal = thisType.InvokeMember("Visible", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((bool)(retVal));
            }
            set {
                System.Type thisType = m_oThis.GetType();
                thisType.InvokeMember("Visible", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        public virtual string PlotStyleName {
            get {
                System.Type thisType = m_oThis.GetType();
                object retVal = thisType.InvokeMember("PlotStyleName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((string)(retVal));
            }
            set {
                System.Type thisType = m_oThis.GetType();
                thisType.InvokeMember("PlotStyleName", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        public virtual ACAD_LWEIGHT Lineweight {
            get {
                System.Type thisType = m_oThis.GetType();
                object retVal = thisType.InvokeMember("Lineweight", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                // Unboxing to an enum works only when the boxed value is that enum or its
                // underlying integral type.
                return ((ACAD_LWEIGHT)(retVal));
            }
            set {
                System.Type thisType = m_oThis.GetType();
                thisType.InvokeMember("Lineweight", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        public virtual string EntityTransparency {
            get {
                System.Type thisType = m_oThis.GetType();
                object retVal = thisType.InvokeMember("EntityTransparency", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((string)(retVal));
            }
            set {
                System.Type thisType = m_oThis.GetType();
                thisType.InvokeMember("EntityTransparency", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        public virtual AcadHyperlinks Hyperlinks {
            get {
                System.Type thisType = m_oThis.GetType();
                object retVal = thisType.InvokeMember("Hyperlinks", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                // As with Database, each read wraps the returned value in a new wrapper instance.
                return new AcadHyperlinks(retVal);
            }
        }
        
        public virtual string Material {
            get {
                System.Type thisType = m_oThis.GetType();
                object retVal = thisType.InvokeMember("Material", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((string)(retVal));
            }
            set {
                System.Type thisType = m_oThis.GetType();
                thisType.InvokeMember("Material", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        public virtual string EntityName {
            get {
                System.Type thisType = m_oThis.GetType();
                object retVal = thisType.InvokeMember("EntityName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((string)(retVal));
            }
        }
        
        public virtual int EntityType {
            get {
                System.Type thisType = m_oThis.GetType();
                object retVal = thisType.InvokeMember("EntityType", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((int)(retVal));
            }
        }
        
        public virtual ACAD_COLOR color {
            get {
                System.Type thisType = m_oThis.GetType();
                object retVal = thisType.InvokeMember("color", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((ACAD_COLOR)(retVal));
            }
            set {
                System.Type thisType = m_oThis.GetType();
                thisType.InvokeMember("color", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        public virtual object Coordinates {
            get {
                System.Type thisType = m_oThis.GetType();
                object retVal = thisType.InvokeMember("Coordinates", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                // The whole vertex list travels as one untyped object in both directions. Its
                // layout is whatever the wrapped object uses, and nothing here checks it.
                return retVal;
            }
            set {
                System.Type thisType = m_oThis.GetType();
                thisType.InvokeMember("Coordinates", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        public virtual object Coordinate {
            get {
                System.Type thisType = m_oThis.GetType();
                // This form passes no index, unlike get_Coordinate and set_Coordinate below, which
                // supply one.
                object retVal = thisType.InvokeMember("Coordinate", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return retVal;
            }
            set {
                System.Type thisType = m_oThis.GetType();
                thisType.InvokeMember("Coordinate", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        public virtual object get_Coordinate(int Index) {
            // The index goes in the argument array of a GetProperty call, which reads the member
            // as an indexed property. For example, get_Coordinate(2) sends { 2 }.
            return m_oThis.GetType().InvokeMember("Coordinate", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new object[] { Index });
        }

        public virtual void set_Coordinate(int Index, object pVal) {
            // For an indexed set the index comes first and the new value last, as { Index, pVal }.
            // Swapping them would send the value as the index.
            m_oThis.GetType().InvokeMember("Coordinate", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { Index, pVal });
        }

        public virtual Ac3DPolylineType Type {
            get {
                System.Type thisType = m_oThis.GetType();
                object retVal = thisType.InvokeMember("Type", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((Ac3DPolylineType)(retVal));
            }
            set {
                System.Type thisType = m_oThis.GetType();
                thisType.InvokeMember("Type", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        public virtual bool Closed {
            get {
                System.Type thisType = m_oThis.GetType();
                object retVal = thisType.InvokeMember("Closed", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((bool)(retVal));
            }
            set {
                System.Type thisType = m_oThis.GetType();
                thisType.InvokeMember("Closed", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        public virtual double Length {
            get {
                System.Type thisType = m_oThis.GetType();
                object retVal = thisType.InvokeMember("Length", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return ((double)(retVal));
            }
        }
        
        /// <summary>
        /// Exposes and replaces the wrapped object. An assignment redirects every later member call
        /// and changes what == compares, but a provider already created by EventProvider keeps its
        /// earlier object.
        /// </summary>
        public virtual object MirilixInteropHandle {
            get {
                return m_oThis;
            }
            set {
                m_oThis = value;
            }
        }
        
        public virtual void GetXData(string AppName, out object XDataType, out object XDataValue) {
            // Both outputs start as null so they can be placed in the argument array before the
            // call.
            XDataType = null;
            XDataValue = null;
            System.Type thisType = m_oThis.GetType();
            // AppName at index 0 is input only. Indexes 1 and 2 are the slots the call writes back
            // into.
            object[] parameters = new object[] {
                    AppName,
                    XDataType,
                    XDataValue};
            // One modifier covers all three arguments. Marking positions 1 and 2 as by-reference
            // lets the late-bound call return values through them, while position 0 stays by
            // value.
            System.Reflection.ParameterModifier parameterModifier = new System.Reflection.ParameterModifier(3);
            parameterModifier[1] = true;
            parameterModifier[2] = true;
            System.Reflection.ParameterModifier[] parameterModifiers = new System.Reflection.ParameterModifier[] {
                    parameterModifier};
            // This overload of InvokeMember is the one that accepts modifiers. The five-argument
            // overload used elsewhere cannot mark arguments as by-reference.
            thisType.InvokeMember("GetXData", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, parameters, parameterModifiers, System.Globalization.CultureInfo.CurrentCulture, null);
            // The outputs must be read back from the array after the call. The out parameters were
            // only copied into the array and do not change by themselves.
            XDataType = parameters[1];
            XDataValue = parameters[2];
        }
        
        public virtual void SetXData(object XDataType, object XDataValue) {
            System.Type thisType = m_oThis.GetType();
            object[] parameters = new object[] {
                    XDataType,
                    XDataValue};
            // Both arguments are passed by value in a single call, with no check on their contents
            // here.
            thisType.InvokeMember("SetXData", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, parameters);
        }
        
        public virtual void Delete() {
            System.Type thisType = m_oThis.GetType();
            object[] parameters = new object[0];
            // Members without parameters are called with an empty argument array.
            thisType.InvokeMember("Delete", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, parameters);
        }
        
        public virtual AcadDictionary GetExtensionDictionary() {
            System.Type thisType = m_oThis.GetType();
            object[] parameters = new object[0];
            object retVal = thisType.InvokeMember("GetExtensionDictionary", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, parameters);
            // Each call wraps the returned value in a new AcadDictionary.
            return new AcadDictionary(retVal);
        }
        
        public virtual void Erase() {
            System.Type thisType = m_oThis.GetType();
            object[] parameters = new object[0];
            thisType.InvokeMember("Erase", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, parameters);
        }
        
        public virtual object ArrayPolar(int NumberOfObjects, double AngleToFill, object CenterPoint) {
            System.Type thisType = m_oThis.GetType();
            object[] parameters = new object[] {
                    NumberOfObjects,
                    AngleToFill,
                    CenterPoint};
            // The call binds by position, so the order in the array must match the wrapped
            // method's parameter order. The result is returned raw as object.
            object retVal = thisType.InvokeMember("ArrayPolar", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, parameters);
            return retVal;
        }
        
        public virtual object ArrayRectangular(int NumberOfRows, int NumberOfColumns, int NumberOfLevels, double DistBetweenRows, double DistBetweenCols, double DistBetweenLevels) {
            System.Type thisType = m_oThis.GetType();
            object[] parameters = new object[] {
                    NumberOfRows,
                    NumberOfColumns,
                    NumberOfLevels,
                    DistBetweenRows,
                    DistBetweenCols,
                    DistBetweenLevels};
            // Six positional arguments: the row, column and level counts as int first, then the
            // three spacings as double, in that order.
            object retVal = thisType.InvokeMember("ArrayRectangular", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, parameters);
            return retVal;
        }
        
        public virtual void Highlight(bool HighlightFlag) {
            System.Type thisType = m_oThis.GetType();
            object[] parameters = new object[] {
                    HighlightFlag};
            // The flag is boxed and sent as the only argument.
            thisType.InvokeMember("Highlight", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, parameters);
        }
        
        public virtual object Copy() {
            System.Type thisType = m_oThis.GetType();
            object[] parameters = new object[0];
            // The result is returned raw, not as an Acad3DPolyline. A caller can wrap it with the
            // constructor that takes an object.
            object retVal = thisType.InvokeMember("Copy", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, parameters);
            return retVal;
        }
        
        public virtual void Move(object FromPoint, object ToPoint) {
            System.Type thisType = m_oThis.GetType();
            object[] parameters = new object[] {
                    FromPoint,
                    ToPoint};
            // Both points are untyped and passed through unchanged, source first and destination
            // second.
            thisType.InvokeMember("Move", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, parameters);
        }
        
        public virtual void Rotate(object BasePoint, double RotationAngle) {
            System.Type thisType = m_oThis.GetType();
            object[] parameters = new object[] {
                    BasePoint,
                    RotationAngle};
            thisType.InvokeMember("Rotate", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, parameters);
        }
        
        public virtual void Rotate3D(object Point1, object Point2, double RotationAngle) {
            System.Type thisType = m_oThis.GetType();
            object[] parameters = new object[] {
                    Point1,
                    Point2,
                    RotationAngle};
            thisType.InvokeMember("Rotate3D", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, parameters);
        }
        
        public virtual object Mirror(object Point1, object Point2) {
            System.Type thisType = m_oThis.GetType();
            object[] parameters = new object[] {
                    Point1,
                    Point2};
            object retVal = thisType.InvokeMember("Mirror", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, parameters);
            return retVal;
        }
        
        public virtual object Mirror3D(object Point1, object Point2, object point3) {
            System.Type thisType = m_oThis.GetType();
            object[] parameters = new object[] {
                    Point1,
                    Point2,
                    point3};
            object retVal = thisType.InvokeMember("Mirror3D", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, parameters);
            return retVal;
        }
        
        public virtual void ScaleEntity(object BasePoint, double ScaleFactor) {
            System.Type thisType = m_oThis.GetType();
            object[] parameters = new object[] {
                    BasePoint,
                    ScaleFactor};
            // The base point comes first and the factor second. The factor is not range-checked
            // here, so zero or negative values go through unchanged.
            thisType.InvokeMember("ScaleEntity", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, parameters);
        }
        
        public virtual void TransformBy(object TransformationMatrix) {
            System.Type thisType = m_oThis.GetType();
            object[] parameters = new object[] {
                    TransformationMatrix};
            thisType.InvokeMember("TransformBy", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, parameters);
        }
        
        public virtual void Update() {
            System.Type thisType = m_oThis.GetType();
            object[] parameters = new object[0];
            thisType.InvokeMember("Update", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, parameters);
        }
        
        public virtual void GetBoundingBox(out object MinPoint, out object MaxPoint) {
            MinPoint = null;
            MaxPoint = null;
            System.Type thisType = m_oThis.GetType();
            // Here both arguments are outputs.
            object[] parameters = new object[] {
                    MinPoint,
                    MaxPoint};
            // The modifier has two slots and both are marked by-reference. MinPoint lands in slot
            // 0 and MaxPoint in slot 1, and both are copied out after the call.
            System.Reflection.ParameterModifier parameterModifier = new System.Reflection.ParameterModifier(2);
            parameterModifier[0] = true;
            parameterModifier[1] = true;
            System.Reflection.ParameterModifier[] parameterModifiers = new System.Reflection.ParameterModifier[] {
                    parameterModifier};
            thisType.InvokeMember("GetBoundingBox", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, parameters, parameterModifiers, System.Globalization.CultureInfo.CurrentCulture, null);
            MinPoint = parameters[0];
            MaxPoint = parameters[1];
        }
        
        public virtual object IntersectWith(object IntersectObject, AcExtendOption option) {
            System.Type thisType = m_oThis.GetType();
            object[] parameters = new object[] {
                    IntersectObject,
                    option};
            // The other entity is passed as given, not unwrapped, and the enum option is boxed as
            // it is. The result comes back raw.
            object retVal = thisType.InvokeMember("IntersectWith", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, parameters);
            return retVal;
        }
        
        public virtual void AppendVertex(object vertex) {
            System.Type thisType = m_oThis.GetType();
            object[] parameters = new object[] {
                    vertex};
            // Appends through a single call. The vertex object's layout is not checked here.
            thisType.InvokeMember("AppendVertex", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, parameters);
        }
        
        public virtual object Explode() {
            System.Type thisType = m_oThis.GetType();
            object[] parameters = new object[0];
            // The pieces come back as one raw object, with no wrappers built around them.
            object retVal = thisType.InvokeMember("Explode", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, parameters);
            return retVal;
        }
        
        /// <summary>
        /// Declared virtual without override, so this hides object.ToString instead of replacing
        /// it. Only calls through an Acad3DPolyline-typed reference reach this forward; string
        /// formatting, or a call through object, uses the inherited version.
        /// </summary>
        public virtual string ToString() {
            System.Type thisType = m_oThis.GetType();
            object[] parameters = new object[0];
            object retVal = thisType.InvokeMember("ToString", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, parameters);
            return ((string)(retVal));
        }
        
        public virtual object GetLifetimeService() {
            System.Type thisType = m_oThis.GetType();
            object[] parameters = new object[0];
            // The lifetime and remoting members below are forwarded by name to the wrapped object
            // in the same way.
            object retVal = thisType.InvokeMember("GetLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, parameters);
            return retVal;
        }
        
        public virtual object InitializeLifetimeService() {
            System.Type thisType = m_oThis.GetType();
            object[] parameters = new object[0];
            object retVal = thisType.InvokeMember("InitializeLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, parameters);
            return retVal;
        }
        
        public virtual System.Runtime.Remoting.ObjRef CreateObjRef(System.Type requestedType) {
            System.Type thisType = m_oThis.GetType();
            object[] parameters = new object[] {
                    requestedType};
            object retVal = thisType.InvokeMember("CreateObjRef", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, parameters);
            // The result is cast to ObjRef, so a null result passes and any other type throws.
            return ((System.Runtime.Remoting.ObjRef)(retVal));
        }
        
        /// <summary>
        /// An Acad3DPolyline argument is unwrapped to its handle before forwarding, so comparing
        /// two wrappers asks the wrapped objects. Any other argument, null included, goes through
        /// unchanged. This method also hides rather than overrides, and it uses a different rule
        /// from ==, which compares references only.
        /// </summary>
        public virtual bool Equals(object obj) {
            System.Type thisType = m_oThis.GetType();
            object[] parameters = new object[] {
                    obj is Acad3DPolyline ? ((Acad3DPolyline)obj).MirilixInteropHandle : obj};
            object retVal = thisType.InvokeMember("Equals", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, parameters);
            return ((bool)(retVal));
        }
        
        /// <summary>
        /// Because this hides rather than overrides, hash-based collections call the inherited
        /// object.GetHashCode and object.Equals, not these forwards.
        /// </summary>
        public virtual int GetHashCode() {
            System.Type thisType = m_oThis.GetType();
            object[] parameters = new object[0];
            object retVal = thisType.InvokeMember("GetHashCode", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, parameters);
            return ((int)(retVal));
        }
        
        public virtual System.Type GetType() {
            // m_oThis is typed object, so m_oThis.GetType() binds to object.GetType, not to this
            // method. That is why the lookup does not recurse here.
            System.Type thisType = m_oThis.GetType();
            object[] parameters = new object[0];
            object retVal = thisType.InvokeMember("GetType", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, parameters);
            return ((System.Type)(retVal));
        }
    }
}
