namespace Mirilix.Interop.acad {
    using System;
    using System.Runtime.InteropServices;
    using System.Reflection;
    
        
    /// <summary>
    /// Summary description for AcadMLeader.
    /// <para>MSDN Microsoft AutoCAD Type Library AcadMLeader Class documentation</para>
    /// </summary>
    [Guid("4865A5DA-AC09-441D-8174-8EE4432558B2")]
    [ComSourceInterfaces(typeof(IAcadObjectEvents))]
    public class AcadMLeader : InteropMirilixBase, IAcadMLeader, IAcadEntity, IAcadObject, IAcadObjectEvents_Event {
    
        /// <summary>The Object that this object wraps.</summary>
        private object m_oThis;
        
        /// <summary>The EventProvider instance for th IAcadObjectEvents events.</summary>
        private IAcadObjectEvents_EventProvider m_oEventProvider;
    
        /// <summary>Initialize a new AcadMLeader.</summary>
        /// <param name='acadObjectHandle'>The existing wrapped object to reference.</param>
        public AcadMLeader(object acadObjectHandle) :
                base(acadObjectHandle) {
            // The same handle also goes to the base constructor, but every member below reads
            // m_oThis and nothing in the base. So this field alone decides which live object a
            // call reaches. A null handle is accepted here, and the first member call then throws
            // NullReferenceException at m_oThis.GetType().
            this.m_oThis = acadObjectHandle;
        }
    
        /// <summary>Get the EventProvider for the IAcadObjectEvents events.</summary>
        public IAcadObjectEvents_EventProvider EventProvider {
            get {
                // The provider is built on first use and then kept for the life of the wrapper. It
                // is constructed from whatever m_oThis holds at that moment. If
                // MirilixInteropHandle is assigned later, the provider is not rebuilt.
                if ((m_oEventProvider == null)) {
                    m_oEventProvider = new IAcadObjectEvents_EventProvider(m_oThis);
                }
                return m_oEventProvider;
            }
        }
        
        /// <summary>Occurs when the wrapped object is modified.</summary>
        public event IAcadObjectEvents_ModifiedEventHandler Modified {
            add {
                // Subscribing goes through the EventProvider property, so the first handler added
                // is what creates the provider. A wrapper that never gets a handler never builds
                // one.
                EventProvider.Modified += value;
            }
            remove {
                // Removal also goes through the property, so removing a handler on a wrapper that
                // never had one still creates a provider first.
                EventProvider.Modified -= value;
            }
        }
        
        /// <summary>Promotes the Handle property of the object to the .Net world.</summary>
        public virtual string Handle {
            get {
                // This class declares its own GetType further down, but m_oThis is typed object,
                // so this is Object.GetType on the live object. For a COM object, InvokeMember on
                // that type dispatches by name at run time. A misspelt member name still compiles
                // and only fails when the line runs. Every member of this class follows the same
                // pattern.
                Type thisType = this.m_oThis.GetType();

                // A null argument array means the property read takes no parameters, and a null
                // binder selects the default binder. Any error raised by the live object comes out
                // of this call as an exception. It is not a return value.
                object ret = thisType.InvokeMember("Handle", BindingFlags.GetProperty, null, m_oThis, null);
                // A plain reference cast. A null result comes back as null, and a result of any
                // other type throws InvalidCastException.
                return ((string)(ret));
            }
        }
        
        /// <summary>Promotes the ObjectName property of the object to the .Net world.</summary>
        public virtual string ObjectName {
            get {
                Type thisType = this.m_oThis.GetType();

                object ret = thisType.InvokeMember("ObjectName", BindingFlags.GetProperty, null, m_oThis, null);
                return ((string)(ret));
            }
        }
        
        /// <summary>Promotes the ObjectID property of the object to the .Net world.</summary>
        public virtual long ObjectID {
            get {
                Type thisType = this.m_oThis.GetType();

                object ret = thisType.InvokeMember("ObjectID", BindingFlags.GetProperty, null, m_oThis, null);
                // Unboxing must match the boxed type exactly. A boxed long succeeds, but a boxed
                // int throws InvalidCastException even though every int fits in a long. A null
                // result throws NullReferenceException. OwnerID below follows the same rule.
                return ((long)(ret));
            }
        }
        
        /// <summary>Promotes the Application property of the object to the .Net world.</summary>
        public virtual object Application {
            get {
                Type thisType = this.m_oThis.GetType();

                object ret = thisType.InvokeMember("Application", BindingFlags.GetProperty, null, m_oThis, null);
                // Returned without a wrapper, unlike Database and TrueColor, so callers get the
                // raw late-bound object. Document below is handled the same way.
                return (ret);
            }
        }
        
        /// <summary>Promotes the Database property of the object to the .Net world.</summary>
        public virtual AcadDatabase Database {
            get {
                Type thisType = this.m_oThis.GetType();

                object ret = thisType.InvokeMember("Database", BindingFlags.GetProperty, null, m_oThis, null);
                // A new AcadDatabase is built on every read, so two reads give two distinct
                // wrapper instances around whatever the live object returned.
                return new AcadDatabase(ret);
            }
        }
        
        /// <summary>Promotes the HasExtensionDictionary property of the object to the .Net world.</summary>
        public virtual bool HasExtensionDictionary {
            get {
                Type thisType = this.m_oThis.GetType();

                object ret = thisType.InvokeMember("HasExtensionDictionary", BindingFlags.GetProperty, null, m_oThis, null);
                // A bool result must come back boxed as bool. A null result throws
                // NullReferenceException instead of reading as false.
                return ((bool)(ret));
            }
        }
        
        /// <summary>Promotes the OwnerID property of the object to the .Net world.</summary>
        public virtual long OwnerID {
            get {
                Type thisType = this.m_oThis.GetType();

                object ret = thisType.InvokeMember("OwnerID", BindingFlags.GetProperty, null, m_oThis, null);
                return ((long)(ret));
            }
        }
        
        /// <summary>Promotes the Document property of the object to the .Net world.</summary>
        public virtual object Document {
            get {
                Type thisType = this.m_oThis.GetType();

                object ret = thisType.InvokeMember("Document", BindingFlags.GetProperty, null, m_oThis, null);
                return (ret);
            }
        }
        
        /// <summary>Promotes the TrueColor property of the object to the .Net world.</summary>
        public virtual AcadAcCmColor TrueColor {
            get {
                Type thisType = this.m_oThis.GetType();

                object ret = thisType.InvokeMember("TrueColor", BindingFlags.GetProperty, null, m_oThis, null);
                // As with Database, each read builds a fresh color wrapper, so the returned
                // instance is never the one last passed to the setter.
                return new AcadAcCmColor(ret);
            }
            set {
                Type thisType = this.m_oThis.GetType();

                object[] plist = new object[1];
                // The raw handle inside the wrapper is passed on, not the wrapper itself. A null
                // value throws NullReferenceException here, before anything reaches the live
                // object.
                plist[0] = value.MirilixInteropHandle;

                // A property set takes the new value as the single element of the argument array.
                // BindingFlags.SetProperty tells InvokeMember to assign it rather than read it.
                thisType.InvokeMember("TrueColor", BindingFlags.SetProperty, null, m_oThis, plist);

            }
        }
        
        /// <summary>Promotes the Layer property of the object to the .Net world.</summary>
        public virtual string Layer {
            get {
                Type thisType = this.m_oThis.GetType();

                object ret = thisType.InvokeMember("Layer", BindingFlags.GetProperty, null, m_oThis, null);
                return ((string)(ret));
            }
            set {
                Type thisType = this.m_oThis.GetType();

                object[] plist = new object[1];
                // The string is forwarded unchanged. Null, empty or unknown names are not checked
                // here, so any rejection comes from the live object as an exception out of
                // InvokeMember.
                plist[0] = value;

                thisType.InvokeMember("Layer", BindingFlags.SetProperty, null, m_oThis, plist);

            }
        }
        
        /// <summary>Promotes the Linetype property of the object to the .Net world.</summary>
        public virtual string Linetype {
            get {
                Type thisType = this.m_oThis.GetType();

                object ret = thisType.InvokeMember("Linetype", BindingFlags.GetProperty, null, m_oThis, null);
                return ((string)(ret));
            }
            set {
                Type thisType = this.m_oThis.GetType();

                object[] plist = new object[1];
                plist[0] = value;

                thisType.InvokeMember("Linetype", BindingFlags.SetProperty, null, m_oThis, plist);

            }
        }
        
        /// <summary>Promotes the LinetypeScale property of the object to the .Net world.</summary>
        public virtual double LinetypeScale {
            get {
                Type thisType = this.m_oThis.GetType();

                object ret = thisType.InvokeMember("LinetypeScale", BindingFlags.GetProperty, null, m_oThis, null);
                return ((double)(ret));
            }
            set {
                Type thisType = this.m_oThis.GetType();

                object[] plist = new object[1];
                // The double is boxed into the argument array as it stands. No range check is made
                // here, so zero, negative or NaN values reach the live object unfiltered.
                plist[0] = value;

                thisType.InvokeMember("LinetypeScale", BindingFlags.SetProperty, null, m_oThis, plist);

            }
        }
        
        /// <summary>Promotes the Visible property of the object to the .Net world.</summary>
        public virtual bool Visible {
            get {
                Type thisType = this.m_oThis.GetType();

                object ret = thisType.InvokeMember("Visible", BindingFlags.GetProperty, null, m_oThis, null);
                return ((bool)(ret));
            }
            set {
                Type thisType = this.m_oThis.GetType();

                object[] plist = new object[1];
                plist[0] = value;

                thisType.InvokeMember("Visible", BindingFlags.SetProperty, null, m_oThis, plist);

            }
        }
        
        /// <summary>Promotes the PlotStyleName property of the object to the .Net world.</summary>
        public virtual string PlotStyleName {
            get {
                Type thisType = this.m_oThis.GetType();

                object ret = thisType.InvokeMember("PlotStyleName", BindingFlags.GetProperty, null, m_oThis, null);
                return ((string)(ret));
            }
            set {
                Type thisType = this.m_oThis.GetType();

                object[] plist = new object[1];
                plist[0] = value;

                thisType.InvokeMember("PlotStyleName", BindingFlags.SetProperty, null, m_oThis, plist);

            }
        }
        
        /// <summary>Promotes the Lineweight property of the object to the .Net world.</summary>
        public virtual ACAD_LWEIGHT Lineweight {
            get {
                Type thisType = this.m_oThis.GetType();

                object ret = thisType.InvokeMember("Lineweight", BindingFlags.GetProperty, null, m_oThis, null);
                // Unboxing to an enum succeeds when the boxed value is of the enum's underlying
                // type. A number that matches no declared member still comes back as that enum and
                // does not fail. Every enum-typed getter in this class behaves the same way.
                return ((ACAD_LWEIGHT)(ret));
            }
            set {
                Type thisType = this.m_oThis.GetType();

                object[] plist = new object[1];
                plist[0] = value;

                thisType.InvokeMember("Lineweight", BindingFlags.SetProperty, null, m_oThis, plist);

            }
        }
        
        /// <summary>Promotes the EntityTransparency property of the object to the .Net world.</summary>
        public virtual string EntityTransparency {
            get {
                Type thisType = this.m_oThis.GetType();

                object ret = thisType.InvokeMember("EntityTransparency", BindingFlags.GetProperty, null, m_oThis, null);
                return ((string)(ret));
            }
            set {
                Type thisType = this.m_oThis.GetType();

                object[] plist = new object[1];
                plist[0] = value;

                thisType.InvokeMember("EntityTransparency", BindingFlags.SetProperty, null, m_oThis, plist);

            }
        }
        
        /// <summary>Promotes the Hyperlinks property of the object to the .Net world.</summary>
        public virtual AcadHyperlinks Hyperlinks {
            get {
                Type thisType = this.m_oThis.GetType();

                object ret = thisType.InvokeMember("Hyperlinks", BindingFlags.GetProperty, null, m_oThis, null);
                return new AcadHyperlinks(ret);
            }
        }
        
        /// <summary>Promotes the Material property of the object to the .Net world.</summary>
        public virtual string Material {
            get {
                Type thisType = this.m_oThis.GetType();

                object ret = thisType.InvokeMember("Material", BindingFlags.GetProperty, null, m_oThis, null);
                return ((string)(ret));
            }
            set {
                Type thisType = this.m_oThis.GetType();

                object[] plist = new object[1];
                plist[0] = value;

                thisType.InvokeMember("Material", BindingFlags.SetProperty, null, m_oThis, plist);

            }
        }
        
        /// <summary>Promotes the EntityName property of the object to the .Net world.</summary>
        public virtual string EntityName {
            get {
                Type thisType = this.m_oThis.GetType();

                object ret = thisType.InvokeMember("EntityName", BindingFlags.GetProperty, null, m_oThis, null);
                return ((string)(ret));
            }
        }
        
        /// <summary>Promotes the EntityType property of the object to the .Net world.</summary>
        public virtual int EntityType {
            get {
                Type thisType = this.m_oThis.GetType();

                object ret = thisType.InvokeMember("EntityType", BindingFlags.GetProperty, null, m_oThis, null);
                // Same exact-type unboxing rule as ObjectID: the live object has to return a boxed
                // int.
                return ((int)(ret));
            }
        }
        
        /// <summary>Promotes the color property of the object to the .Net world.</summary>
        public virtual ACAD_COLOR color {
            get {
                Type thisType = this.m_oThis.GetType();

                object ret = thisType.InvokeMember("color", BindingFlags.GetProperty, null, m_oThis, null);
                return ((ACAD_COLOR)(ret));
            }
            set {
                Type thisType = this.m_oThis.GetType();

                object[] plist = new object[1];
                plist[0] = value;

                thisType.InvokeMember("color", BindingFlags.SetProperty, null, m_oThis, plist);

            }
        }
        
        /// <summary>Promotes the ScaleFactor property of the object to the .Net world.</summary>
        public virtual double ScaleFactor {
            get {
                Type thisType = this.m_oThis.GetType();

                // Inside ScaleEntity further down, a parameter of the same name hides this
                // property.
                object ret = thisType.InvokeMember("ScaleFactor", BindingFlags.GetProperty, null, m_oThis, null);
                return ((double)(ret));
            }
            set {
                Type thisType = this.m_oThis.GetType();

                object[] plist = new object[1];
                plist[0] = value;

                thisType.InvokeMember("ScaleFactor", BindingFlags.SetProperty, null, m_oThis, plist);

            }
        }
        
        /// <summary>Promotes the LeaderType property of the object to the .Net world.</summary>
        public virtual AcMLeaderType LeaderType {
            get {
                Type thisType = this.m_oThis.GetType();

                object ret = thisType.InvokeMember("LeaderType", BindingFlags.GetProperty, null, m_oThis, null);
                return ((AcMLeaderType)(ret));
            }
            set {
                Type thisType = this.m_oThis.GetType();

                object[] plist = new object[1];
                plist[0] = value;

                thisType.InvokeMember("LeaderType", BindingFlags.SetProperty, null, m_oThis, plist);

            }
        }
        
        /// <summary>Promotes the LeaderLineColor property of the object to the .Net world.</summary>
        public virtual AcadAcCmColor LeaderLineColor {
            get {
                Type thisType = this.m_oThis.GetType();

                object ret = thisType.InvokeMember("LeaderLineColor", BindingFlags.GetProperty, null, m_oThis, null);
                return new AcadAcCmColor(ret);
            }
            set {
                Type thisType = this.m_oThis.GetType();

                object[] plist = new object[1];
                // Same unwrapping as the TrueColor setter. A null color throws
                // NullReferenceException before the call.
                plist[0] = value.MirilixInteropHandle;

                thisType.InvokeMember("LeaderLineColor", BindingFlags.SetProperty, null, m_oThis, plist);

            }
        }
        
        /// <summary>Promotes the LeaderLinetype property of the object to the .Net world.</summary>
        public virtual string LeaderLinetype {
            get {
                Type thisType = this.m_oThis.GetType();

                object ret = thisType.InvokeMember("LeaderLinetype", BindingFlags.GetProperty, null, m_oThis, null);
                return ((string)(ret));
            }
            set {
                Type thisType = this.m_oThis.GetType();

                object[] plist = new object[1];
                plist[0] = value;

                thisType.InvokeMember("LeaderLinetype", BindingFlags.SetProperty, null, m_oThis, plist);

            }
        }
        
        /// <summary>Promotes the LeaderLineWeight property of the object to the .Net world.</summary>
        public virtual ACAD_LWEIGHT LeaderLineWeight {
            get {
                Type thisType = this.m_oThis.GetType();

                object ret = thisType.InvokeMember("LeaderLineWeight", BindingFlags.GetProperty, null, m_oThis, null);
                return ((ACAD_LWEIGHT)(ret));
            }
            set {
                Type thisType = this.m_oThis.GetType();

                object[] plist = new object[1];
                plist[0] = value;

                thisType.InvokeMember("LeaderLineWeight", BindingFlags.SetProperty, null, m_oThis, plist);

            }
        }
        
        /// <summary>Promotes the ArrowheadType property of the object to the .Net world.</summary>
        public virtual AcDimArrowheadType ArrowheadType {
            get {
                Type thisType = this.m_oThis.GetType();

                object ret = thisType.InvokeMember("ArrowheadType", BindingFlags.GetProperty, null, m_oThis, null);
                return ((AcDimArrowheadType)(ret));
            }
            set {
                Type thisType = this.m_oThis.GetType();

                object[] plist = new object[1];
                plist[0] = value;

                thisType.InvokeMember("ArrowheadType", BindingFlags.SetProperty, null, m_oThis, plist);

            }
        }
        
        /// <summary>Promotes the ArrowheadSize property of the object to the .Net world.</summary>
        public virtual double ArrowheadSize {
            get {
                Type thisType = this.m_oThis.GetType();

                object ret = thisType.InvokeMember("ArrowheadSize", BindingFlags.GetProperty, null, m_oThis, null);
                return ((double)(ret));
            }
            set {
                Type thisType = this.m_oThis.GetType();

                object[] plist = new object[1];
                plist[0] = value;

                thisType.InvokeMember("ArrowheadSize", BindingFlags.SetProperty, null, m_oThis, plist);

            }
        }
        
        /// <summary>Promotes the DogLegged property of the object to the .Net world.</summary>
        public virtual bool DogLegged {
            get {
                Type thisType = this.m_oThis.GetType();

                object ret = thisType.InvokeMember("DogLegged", BindingFlags.GetProperty, null, m_oThis, null);
                return ((bool)(ret));
            }
            set {
                Type thisType = this.m_oThis.GetType();

                object[] plist = new object[1];
                plist[0] = value;

                thisType.InvokeMember("DogLegged", BindingFlags.SetProperty, null, m_oThis, plist);

            }
        }
        
        /// <summary>Promotes the DoglegLength property of the object to the .Net world.</summary>
        public virtual double DoglegLength {
            get {
                Type thisType = this.m_oThis.GetType();

                object ret = thisType.InvokeMember("DoglegLength", BindingFlags.GetProperty, null, m_oThis, null);
                return ((double)(ret));
            }
            set {
                Type thisType = this.m_oThis.GetType();

                object[] plist = new object[1];
                plist[0] = value;

                thisType.InvokeMember("DoglegLength", BindingFlags.SetProperty, null, m_oThis, plist);

            }
        }
        
        /// <summary>Promotes the ContentBlockName property of the object to the .Net world.</summary>
        public virtual string ContentBlockName {
            get {
                Type thisType = this.m_oThis.GetType();

                object ret = thisType.InvokeMember("ContentBlockName", BindingFlags.GetProperty, null, m_oThis, null);
                return ((string)(ret));
            }
            set {
                Type thisType = this.m_oThis.GetType();

                object[] plist = new object[1];
                plist[0] = value;

                thisType.InvokeMember("ContentBlockName", BindingFlags.SetProperty, null, m_oThis, plist);

            }
        }
        
        /// <summary>Promotes the BlockConnectionType property of the object to the .Net world.</summary>
        public virtual AcBlockConnectionType BlockConnectionType {
            get {
                Type thisType = this.m_oThis.GetType();

                object ret = thisType.InvokeMember("BlockConnectionType", BindingFlags.GetProperty, null, m_oThis, null);
                return ((AcBlockConnectionType)(ret));
            }
            set {
                Type thisType = this.m_oThis.GetType();

                object[] plist = new object[1];
                plist[0] = value;

                thisType.InvokeMember("BlockConnectionType", BindingFlags.SetProperty, null, m_oThis, plist);

            }
        }
        
        /// <summary>Promotes the BlockScale property of the object to the .Net world.</summary>
        public virtual double BlockScale {
            get {
                Type thisType = this.m_oThis.GetType();

                object ret = thisType.InvokeMember("BlockScale", BindingFlags.GetProperty, null, m_oThis, null);
                return ((double)(ret));
            }
            set {
                Type thisType = this.m_oThis.GetType();

                object[] plist = new object[1];
                plist[0] = value;

                thisType.InvokeMember("BlockScale", BindingFlags.SetProperty, null, m_oThis, plist);

            }
        }
        
        /// <summary>Promotes the TextString property of the object to the .Net world.</summary>
        public virtual string TextString {
            get {
                Type thisType = this.m_oThis.GetType();

                object ret = thisType.InvokeMember("TextString", BindingFlags.GetProperty, null, m_oThis, null);
                return ((string)(ret));
            }
            set {
                Type thisType = this.m_oThis.GetType();

                object[] plist = new object[1];
                plist[0] = value;

                thisType.InvokeMember("TextString", BindingFlags.SetProperty, null, m_oThis, plist);

            }
        }
        
        /// <summary>Promotes the TextStyleName property of the object to the .Net world.</summary>
        public virtual string TextStyleName {
            get {
                Type thisType = this.m_oThis.GetType();

                object ret = thisType.InvokeMember("TextStyleName", BindingFlags.GetProperty, null, m_oThis, null);
                return ((string)(ret));
            }
            set {
                Type thisType = this.m_oThis.GetType();

                object[] plist = new object[1];
                plist[0] = value;

                thisType.InvokeMember("TextStyleName", BindingFlags.SetProperty, null, m_oThis, plist);

            }
        }
        
        /// <summary>Promotes the TextJustify property of the object to the .Net world.</summary>
        public virtual AcAttachmentPoint TextJustify {
            get {
                Type thisType = this.m_oThis.GetType();

                object ret = thisType.InvokeMember("TextJustify", BindingFlags.GetProperty, null, m_oThis, null);
                return ((AcAttachmentPoint)(ret));
            }
            set {
                Type thisType = this.m_oThis.GetType();

                object[] plist = new object[1];
                plist[0] = value;

                thisType.InvokeMember("TextJustify", BindingFlags.SetProperty, null, m_oThis, plist);

            }
        }
        
        /// <summary>Promotes the TextDirection property of the object to the .Net world.</summary>
        public virtual AcDrawingDirection TextDirection {
            get {
                Type thisType = this.m_oThis.GetType();

                object ret = thisType.InvokeMember("TextDirection", BindingFlags.GetProperty, null, m_oThis, null);
                return ((AcDrawingDirection)(ret));
            }
            set {
                Type thisType = this.m_oThis.GetType();

                object[] plist = new object[1];
                plist[0] = value;

                thisType.InvokeMember("TextDirection", BindingFlags.SetProperty, null, m_oThis, plist);

            }
        }
        
        /// <summary>Promotes the TextWidth property of the object to the .Net world.</summary>
        public virtual double TextWidth {
            get {
                Type thisType = this.m_oThis.GetType();

                object ret = thisType.InvokeMember("TextWidth", BindingFlags.GetProperty, null, m_oThis, null);
                return ((double)(ret));
            }
            set {
                Type thisType = this.m_oThis.GetType();

                object[] plist = new object[1];
                plist[0] = value;

                thisType.InvokeMember("TextWidth", BindingFlags.SetProperty, null, m_oThis, plist);

            }
        }
        
        /// <summary>Promotes the TextHeight property of the object to the .Net world.</summary>
        public virtual double TextHeight {
            get {
                Type thisType = this.m_oThis.GetType();

                object ret = thisType.InvokeMember("TextHeight", BindingFlags.GetProperty, null, m_oThis, null);
                return ((double)(ret));
            }
            set {
                Type thisType = this.m_oThis.GetType();

                object[] plist = new object[1];
                plist[0] = value;

                thisType.InvokeMember("TextHeight", BindingFlags.SetProperty, null, m_oThis, plist);

            }
        }
        
        /// <summary>Promotes the TextRotation property of the object to the .Net world.</summary>
        public virtual double TextRotation {
            get {
                Type thisType = this.m_oThis.GetType();

                object ret = thisType.InvokeMember("TextRotation", BindingFlags.GetProperty, null, m_oThis, null);
                return ((double)(ret));
            }
            set {
                Type thisType = this.m_oThis.GetType();

                object[] plist = new object[1];
                plist[0] = value;

                thisType.InvokeMember("TextRotation", BindingFlags.SetProperty, null, m_oThis, plist);

            }
        }
        
        /// <summary>Promotes the TextLineSpacingFactor property of the object to the .Net world.</summary>
        public virtual double TextLineSpacingFactor {
            get {
                Type thisType = this.m_oThis.GetType();

                object ret = thisType.InvokeMember("TextLineSpacingFactor", BindingFlags.GetProperty, null, m_oThis, null);
                return ((double)(ret));
            }
            set {
                Type thisType = this.m_oThis.GetType();

                object[] plist = new object[1];
                plist[0] = value;

                thisType.InvokeMember("TextLineSpacingFactor", BindingFlags.SetProperty, null, m_oThis, plist);

            }
        }
        
        /// <summary>Promotes the TextLineSpacingDistance property of the object to the .Net world.</summary>
        public virtual double TextLineSpacingDistance {
            get {
                Type thisType = this.m_oThis.GetType();

                object ret = thisType.InvokeMember("TextLineSpacingDistance", BindingFlags.GetProperty, null, m_oThis, null);
                return ((double)(ret));
            }
            set {
                Type thisType = this.m_oThis.GetType();

                object[] plist = new object[1];
                plist[0] = value;

                thisType.InvokeMember("TextLineSpacingDistance", BindingFlags.SetProperty, null, m_oThis, plist);

            }
        }
        
        /// <summary>Promotes the TextLineSpacingStyle property of the object to the .Net world.</summary>
        public virtual AcLineSpacingStyle TextLineSpacingStyle {
            get {
                Type thisType = this.m_oThis.GetType();

                object ret = thisType.InvokeMember("TextLineSpacingStyle", BindingFlags.GetProperty, null, m_oThis, null);
                return ((AcLineSpacingStyle)(ret));
            }
            set {
                Type thisType = this.m_oThis.GetType();

                object[] plist = new object[1];
                plist[0] = value;

                thisType.InvokeMember("TextLineSpacingStyle", BindingFlags.SetProperty, null, m_oThis, plist);

            }
        }
        
        /// <summary>Promotes the TextBackgroundFill property of the object to the .Net world.</summary>
        public virtual bool TextBackgroundFill {
            get {
                Type thisType = this.m_oThis.GetType();

                object ret = thisType.InvokeMember("TextBackgroundFill", BindingFlags.GetProperty, null, m_oThis, null);
                return ((bool)(ret));
            }
            set {
                Type thisType = this.m_oThis.GetType();

                object[] plist = new object[1];
                plist[0] = value;

                thisType.InvokeMember("TextBackgroundFill", BindingFlags.SetProperty, null, m_oThis, plist);

            }
        }
        
        /// <summary>Promotes the TextAttachmentDirection property of the object to the .Net world.</summary>
        public virtual AcTextAttachmentDirection TextAttachmentDirection {
            get {
                Type thisType = this.m_oThis.GetType();

                object ret = thisType.InvokeMember("TextAttachmentDirection", BindingFlags.GetProperty, null, m_oThis, null);
                return ((AcTextAttachmentDirection)(ret));
            }
            set {
                Type thisType = this.m_oThis.GetType();

                object[] plist = new object[1];
                plist[0] = value;

                thisType.InvokeMember("TextAttachmentDirection", BindingFlags.SetProperty, null, m_oThis, plist);

            }
        }
        
        /// <summary>Promotes the TextLeftAttachmentType property of the object to the .Net world.</summary>
        public virtual AcTextAttachmentType TextLeftAttachmentType {
            get {
                Type thisType = this.m_oThis.GetType();

                object ret = thisType.InvokeMember("TextLeftAttachmentType", BindingFlags.GetProperty, null, m_oThis, null);
                return ((AcTextAttachmentType)(ret));
            }
            set {
                Type thisType = this.m_oThis.GetType();

                object[] plist = new object[1];
                plist[0] = value;

                thisType.InvokeMember("TextLeftAttachmentType", BindingFlags.SetProperty, null, m_oThis, plist);

            }
        }
        
        /// <summary>Promotes the TextRightAttachmentType property of the object to the .Net world.</summary>
        public virtual AcTextAttachmentType TextRightAttachmentType {
            get {
                Type thisType = this.m_oThis.GetType();

                object ret = thisType.InvokeMember("TextRightAttachmentType", BindingFlags.GetProperty, null, m_oThis, null);
                return ((AcTextAttachmentType)(ret));
            }
            set {
                Type thisType = this.m_oThis.GetType();

                object[] plist = new object[1];
                plist[0] = value;

                thisType.InvokeMember("TextRightAttachmentType", BindingFlags.SetProperty, null, m_oThis, plist);

            }
        }
        
        /// <summary>Promotes the TextTopAttachmentType property of the object to the .Net world.</summary>
        public virtual AcVerticalTextAttachmentType TextTopAttachmentType {
            get {
                Type thisType = this.m_oThis.GetType();

                object ret = thisType.InvokeMember("TextTopAttachmentType", BindingFlags.GetProperty, null, m_oThis, null);
                return ((AcVerticalTextAttachmentType)(ret));
            }
            set {
                Type thisType = this.m_oThis.GetType();

                object[] plist = new object[1];
                plist[0] = value;

                thisType.InvokeMember("TextTopAttachmentType", BindingFlags.SetProperty, null, m_oThis, plist);

            }
        }
        
        /// <summary>Promotes the TextBottomAttachmentType property of the object to the .Net world.</summary>
        public virtual AcVerticalTextAttachmentType TextBottomAttachmentType {
            get {
                Type thisType = this.m_oThis.GetType();

                object ret = thisType.InvokeMember("TextBottomAttachmentType", BindingFlags.GetProperty, null, m_oThis, null);
                return ((AcVerticalTextAttachmentType)(ret));
            }
            set {
                Type thisType = this.m_oThis.GetType();

                object[] plist = new object[1];
                plist[0] = value;

                thisType.InvokeMember("TextBottomAttachmentType", BindingFlags.SetProperty, null, m_oThis, plist);

            }
        }
        
        /// <summary>Promotes the LandingGap property of the object to the .Net world.</summary>
        public virtual double LandingGap {
            get {
                Type thisType = this.m_oThis.GetType();

                object ret = thisType.InvokeMember("LandingGap", BindingFlags.GetProperty, null, m_oThis, null);
                return ((double)(ret));
            }
            set {
                Type thisType = this.m_oThis.GetType();

                object[] plist = new object[1];
                plist[0] = value;

                thisType.InvokeMember("LandingGap", BindingFlags.SetProperty, null, m_oThis, plist);

            }
        }
        
        /// <summary>Promotes the ArrowheadBlock property of the object to the .Net world.</summary>
        public virtual string ArrowheadBlock {
            get {
                Type thisType = this.m_oThis.GetType();

                object ret = thisType.InvokeMember("ArrowheadBlock", BindingFlags.GetProperty, null, m_oThis, null);
                return ((string)(ret));
            }
            set {
                Type thisType = this.m_oThis.GetType();

                object[] plist = new object[1];
                plist[0] = value;

                thisType.InvokeMember("ArrowheadBlock", BindingFlags.SetProperty, null, m_oThis, plist);

            }
        }
        
        /// <summary>Promotes the ContentBlockType property of the object to the .Net world.</summary>
        public virtual AcPredefBlockType ContentBlockType {
            get {
                Type thisType = this.m_oThis.GetType();

                object ret = thisType.InvokeMember("ContentBlockType", BindingFlags.GetProperty, null, m_oThis, null);
                return ((AcPredefBlockType)(ret));
            }
            set {
                Type thisType = this.m_oThis.GetType();

                object[] plist = new object[1];
                plist[0] = value;

                thisType.InvokeMember("ContentBlockType", BindingFlags.SetProperty, null, m_oThis, plist);

            }
        }
        
        /// <summary>Promotes the LeaderCount property of the object to the .Net world.</summary>
        public virtual int LeaderCount {
            get {
                Type thisType = this.m_oThis.GetType();

                object ret = thisType.InvokeMember("LeaderCount", BindingFlags.GetProperty, null, m_oThis, null);
                // Read-only. The leader-index methods below take zero-based indexes, so a count of
                // 3 makes 0, 1 and 2 the valid values.
                return ((int)(ret));
            }
        }
        
        /// <summary>Promotes the ContentType property of the object to the .Net world.</summary>
        public virtual AcMLeaderContentType ContentType {
            get {
                Type thisType = this.m_oThis.GetType();

                object ret = thisType.InvokeMember("ContentType", BindingFlags.GetProperty, null, m_oThis, null);
                return ((AcMLeaderContentType)(ret));
            }
            set {
                Type thisType = this.m_oThis.GetType();

                object[] plist = new object[1];
                plist[0] = value;

                thisType.InvokeMember("ContentType", BindingFlags.SetProperty, null, m_oThis, plist);

            }
        }
        
        /// <summary>Promotes the TextFrameDisplay property of the object to the .Net world.</summary>
        public virtual bool TextFrameDisplay {
            get {
                Type thisType = this.m_oThis.GetType();

                object ret = thisType.InvokeMember("TextFrameDisplay", BindingFlags.GetProperty, null, m_oThis, null);
                return ((bool)(ret));
            }
            set {
                Type thisType = this.m_oThis.GetType();

                object[] plist = new object[1];
                plist[0] = value;

                thisType.InvokeMember("TextFrameDisplay", BindingFlags.SetProperty, null, m_oThis, plist);

            }
        }
        
        /// <summary>Promotes the StyleName property of the object to the .Net world.</summary>
        public virtual string StyleName {
            get {
                Type thisType = this.m_oThis.GetType();

                object ret = thisType.InvokeMember("StyleName", BindingFlags.GetProperty, null, m_oThis, null);
                return ((string)(ret));
            }
            set {
                Type thisType = this.m_oThis.GetType();

                object[] plist = new object[1];
                plist[0] = value;

                thisType.InvokeMember("StyleName", BindingFlags.SetProperty, null, m_oThis, plist);

            }
        }
        
        /// <summary>Use to talk directly to the managed object by using Microsoft late binding.</summary>
        public virtual object MirilixInteropHandle {
            get {
                // Hands out the raw live object. Calls made on it directly bypass this wrapper and
                // its event forwarding.
                return m_oThis;
            }

            set {
                // Replacing the handle redirects every later call in this class to the new object.
                // It does not pass the new handle to the base, and it does not rebuild an event
                // provider that already exists. Null is accepted, and later calls then throw
                // NullReferenceException.
                m_oThis = value;
            }
        }
        
        /// <summary>
        /// Promotes the expression "GetDoglegDirection(ByVal leaderIndex As Integer)" from native COM to .NET.
        /// <para>MSDN Acadmleader.GetDoglegDirection Method documentation:</para>
        /// <para>Gets the normalized vector defined by dogleg direction.</para>
        /// </summary>
        /// <param name='leaderIndex'> (Integer)
        /// <para>Index to the leader whose dogleg direction must be returned.</para>
        /// </param>
        public virtual object GetDoglegDirection(int leaderIndex) {
            Type thisType = this.m_oThis.GetType();

            object[] plist = new object[1];
            // leaderIndex is forwarded without a range check. The direction comes back as the raw
            // result, neither wrapped nor converted.
            plist[0] = leaderIndex;

            return thisType.InvokeMember("GetDoglegDirection", BindingFlags.InvokeMethod, null, m_oThis, plist);
        }
        
        /// <summary>
        /// Promotes the expression "SetDoglegDirection(ByVal leaderIndex As Integer, ByRef dirVec As Double())" from native COM to .NET.
        /// <para>MSDN Acadmleader.SetDoglegDirection Method documentation:</para>
        /// <para>Sets the normalized vector defined by specified dogleg direction.</para>
        /// </summary>
        /// <param name='leaderIndex'> (Integer)
        /// <para>Index to the leader whose dogleg direction must be set.</para>
        /// </param>
        /// <param name='dirVec'> (Double())
        /// <para>New dogleg direction for the specified leader.</para>
        /// </param>
        public virtual void SetDoglegDirection(int leaderIndex, object dirVec) {
            Type thisType = this.m_oThis.GetType();

            object[] plist = new object[2];
            plist[0] = leaderIndex;
            // The COM signature takes dirVec ByRef, but no ParameterModifier is set here. So the
            // vector is passed by value, and anything the live object writes into it is not copied
            // back to the caller.
            plist[1] = dirVec;

            thisType.InvokeMember("SetDoglegDirection", BindingFlags.InvokeMethod, null, m_oThis, plist);

        }
        
        /// <summary>
        /// Promotes the expression "GetBlockAttributeValue(ByVal attdefId As Long ) As String" from native COM to .NET.
        /// <para>MSDN Acadmleader.GetBlockAttributeValue Method documentation:</para>
        /// <para>Returns the attribute's value in the MLeader object's attribute set, based on the attribute definition ID.</para>
        /// </summary>
        /// <param name='attdefId'> (Long)
        /// <para>ID of the attribute definition whose value is to be returned. The attribute definition ID is the ObjectID of the AcadAttributeReference object for which its value is to be returned from the MLeader object.</para>
        /// </param>
        public virtual string GetBlockAttributeValue(long attdefId) {
            Type thisType = this.m_oThis.GetType();

            object[] plist = new object[1];
            plist[0] = attdefId;

            // A null result reads as null. Any non-string result throws InvalidCastException.
            return ((string)(thisType.InvokeMember("GetBlockAttributeValue", BindingFlags.InvokeMethod, null, m_oThis, plist)));
        }
        
        /// <summary>
        /// Promotes the expression "SetBlockAttributeValue(ByVal attdefId As Long, ByVal value As String)" from native COM to .NET.
        /// <para>MSDN Acadmleader.SetBlockAttributeValue Method documentation:</para>
        /// <para>Sets the attribute's value in the multileader block content attribute set.</para>
        /// </summary>
        /// <param name='attdefId'> (Long)
        /// <para>ID of the attribute definition whose value is to be set. The attribute definition ID is the ObjectID of the AcadAttributeReference object for which its value is to be set from the MLeader object</para>
        /// </param>
        /// <param name='Value'> (String)
        /// <para>Attribute value to be set.</para>
        /// </param>
        public virtual void SetBlockAttributeValue(long attdefId, string Value) {
            Type thisType = this.m_oThis.GetType();

            object[] plist = new object[2];
            // attdefId is a long, the same type the ObjectID property returns. An ID read from
            // there can be passed straight in.
            plist[0] = attdefId;
            plist[1] = Value;

            thisType.InvokeMember("SetBlockAttributeValue", BindingFlags.InvokeMethod, null, m_oThis, plist);

        }
        
        /// <summary>
        /// Promotes the expression "AddLeader() As Integer" from native COM to .NET.
        /// <para>MSDN Acadmleader.AddLeader Method documentation:</para>
        /// <para>Adds a new leader to multileader object.</para>
        /// </summary>
        public virtual int AddLeader() {
            Type thisType = this.m_oThis.GetType();

            // An empty argument array here plays the same role as the null array on property
            // reads: the method takes no arguments.
            object[] plist = new object[0];

            // The result must be a boxed int. Any other boxed type throws InvalidCastException on
            // the unbox.
            return ((int)(thisType.InvokeMember("AddLeader", BindingFlags.InvokeMethod, null, m_oThis, plist)));
        }
        
        /// <summary>
        /// Promotes the expression "RemoveLeader(ByVal leaderIndex As Integer)" from native COM to .NET.
        /// <para>MSDN Acadmleader.RemoveLeader Method documentation:</para>
        /// <para>Deletes a leader from a multileader object.</para>
        /// </summary>
        /// <param name='leaderIndex'> (Integer)
        /// <para>Zero-based index of the leader to remove.</para>
        /// </param>
        public virtual void RemoveLeader(int leaderIndex) {
            Type thisType = this.m_oThis.GetType();

            object[] plist = new object[1];
            // Not range-checked here. An index outside 0 to LeaderCount - 1 is left to the live
            // object to reject.
            plist[0] = leaderIndex;

            thisType.InvokeMember("RemoveLeader", BindingFlags.InvokeMethod, null, m_oThis, plist);

        }
        
        /// <summary>
        /// Promotes the expression "AddLeaderLine(ByVal leaderIndex As Integer, ByVal pointArray As Variant) As Integer" from native COM to .NET.
        /// <para>MSDN Acadmleader.AddLeaderLine Method documentation:</para>
        /// <para>Adds a new leader line to an existing leader in the multileader entity.</para>
        /// </summary>
        /// <param name='leaderIndex'> (Integer)
        /// <para>Zero-based index of the leader to add.</para>
        /// </param>
        /// <param name='pointArray'> (Variant)
        /// <para>List of vertices. At least 2 and a maximum of 3. Each vertex has three components that reference the X, Y, and Z absolute WCS coordinates.</para>
        /// </param>
        public virtual int AddLeaderLine(int leaderIndex, object pointArray) {
            Type thisType = this.m_oThis.GetType();

            object[] plist = new object[2];
            plist[0] = leaderIndex;
            // Each vertex takes three values, so the allowed two or three vertices mean 6 or 9
            // values in all. For example, (0,0,0) to (10,5,0) is 0,0,0,10,5,0.
            plist[1] = pointArray;

            return ((int)(thisType.InvokeMember("AddLeaderLine", BindingFlags.InvokeMethod, null, m_oThis, plist)));
        }
        
        /// <summary>
        /// Promotes the expression "AddLeaderLineEx(ByVal pointArray As Variant) As Integer" from native COM to .NET.
        /// <para>MSDN Acadmleader.AddLeaderLineEx Method documentation:</para>
        /// <para>Adds a new multileader line without creating a leader.</para>
        /// </summary>
        /// <param name='pointArray'> (Variant)
        /// <para>List of vertices. At least 2 and a maximum of 3. Each vertex has three components that reference the X, Y, and Z absolute WCS coordinates.</para>
        /// </param>
        public virtual int AddLeaderLineEx(object pointArray) {
            Type thisType = this.m_oThis.GetType();

            object[] plist = new object[1];
            plist[0] = pointArray;

            // Same vertex rule as AddLeaderLine, 6 or 9 values, but no leader index is given.
            return ((int)(thisType.InvokeMember("AddLeaderLineEx", BindingFlags.InvokeMethod, null, m_oThis, plist)));
        }
        
        /// <summary>
        /// Promotes the expression "RemoveLeaderLine(ByVal leaderLineIndex As Integer)" from native COM to .NET.
        /// <para>MSDN Acadmleader.RemoveLeaderLine Method documentation:</para>
        /// <para>Deletes a leader line from a multileader object.</para>
        /// </summary>
        /// <param name='leaderLineIndex'> (Integer)
        /// <para>Track order index corresponding to the leader line to remove.</para>
        /// </param>
        public virtual void RemoveLeaderLine(int leaderLineIndex) {
            Type thisType = this.m_oThis.GetType();

            object[] plist = new object[1];
            plist[0] = leaderLineIndex;

            // This is the absolute leader line index described on GetLeaderLineVertices, not a
            // position within one leader.
            thisType.InvokeMember("RemoveLeaderLine", BindingFlags.InvokeMethod, null, m_oThis, plist);

        }
        
        /// <summary>
        /// Promotes the expression "SetLeaderLineVertices(ByVal leaderLineIndex As Integer, ByVal pointArray As Variant)" from native COM to .NET.
        /// <para>MSDN Acadmleader.SetLeaderLineVertices Method documentation:</para>
        /// <para>Sets the vertices for a given leader line.</para>
        /// </summary>
        /// <param name='leaderLineIndex'> (Integer)
        /// <para>Index into the leader line array.</para>
        /// </param>
        /// <param name='pointArray'> (Variant)
        /// <para>List of the new vertices. Each vertex has three components that reference the X, Y, and Z absolute WCS coordinates.</para>
        /// </param>
        public virtual void SetLeaderLineVertices(int leaderLineIndex, object pointArray) {
            Type thisType = this.m_oThis.GetType();

            object[] plist = new object[2];
            plist[0] = leaderLineIndex;
            // Three values per vertex, so a line of n vertices needs 3n values. Nothing here
            // checks that the count divides by three.
            plist[1] = pointArray;

            thisType.InvokeMember("SetLeaderLineVertices", BindingFlags.InvokeMethod, null, m_oThis, plist);

        }
        
        /// <summary>
        /// Promotes the expression "GetLeaderLineVertices(ByVal leaderLineIndex As Integer ) As Variant" from native COM to .NET.
        /// <para>MSDN Acadmleader.GetLeaderLineVertices Method documentation:</para>
        /// <para>Gets the leader line vertices.</para>
        /// </summary>
        /// <param name='leaderLineIndex'> (Integer)
        /// <para>Zero-based index of the leader line. For example, the 1st call to add a leader line at leaderindex 0, subsequent calls will return indexes of 1,2,3 regardless if its the first leaderline or contains multiple leader lines.</para>
        /// </param>
        public virtual object GetLeaderLineVertices(int leaderLineIndex) {
            Type thisType = this.m_oThis.GetType();

            object[] plist = new object[1];
            plist[0] = leaderLineIndex;

            // The vertices come back raw. GetVertexCount gives the number of vertices, with three
            // coordinates per vertex, so a count of 3 means 9 values.
            return thisType.InvokeMember("GetLeaderLineVertices", BindingFlags.InvokeMethod, null, m_oThis, plist);
        }
        
        /// <summary>
        /// Promotes the expression "GetLeaderIndex(ByVal leaderLineIndex As Integer) As Integer" from native COM to .NET.
        /// <para>MSDN Acadmleader.GetLeaderIndex Method documentation:</para>
        /// <para>Given an absolute leader line index, returns the leader to which this leader line belongs.</para>
        /// </summary>
        /// <param name='leaderLineIndex'> (Integer)
        /// <para>Zero-based index of the leader line. For example, the 1st call to add a leader line at leaderindex 0, subsequent calls will return indexes of 1,2,3 regardless if its the first leaderline or contains multiple leader lines.</para>
        /// </param>
        public virtual int GetLeaderIndex(int leaderLineIndex) {
            Type thisType = this.m_oThis.GetType();

            object[] plist = new object[1];
            plist[0] = leaderLineIndex;

            return ((int)(thisType.InvokeMember("GetLeaderIndex", BindingFlags.InvokeMethod, null, m_oThis, plist)));
        }
        
        /// <summary>
        /// Promotes the expression "GetLeaderLineIndexes(ByVal leaderIndex As Integer ) As Variant" from native COM to .NET.
        /// <para>MSDN Acadmleader.GetLeaderLineIndexes Method documentation:</para>
        /// <para>Returns a list of indexes for the leader lines.</para>
        /// </summary>
        /// <param name='leaderIndex'> (Integer)
        /// <para>Zero-based index to the leader line.</para>
        /// </param>
        public virtual object GetLeaderLineIndexes(int leaderIndex) {
            Type thisType = this.m_oThis.GetType();

            object[] plist = new object[1];
            plist[0] = leaderIndex;

            // Returned raw. The values in it are absolute line indexes, the kind
            // GetLeaderLineVertices, GetVertexCount and RemoveLeaderLine take.
            return thisType.InvokeMember("GetLeaderLineIndexes", BindingFlags.InvokeMethod, null, m_oThis, plist);
        }
        
        /// <summary>
        /// Promotes the expression "GetVertexCount(ByVal leaderLineIndex As Integer) As Integer" from native COM to .NET.
        /// <para>MSDN Acadmleader.GetVertexCount Method documentation:</para>
        /// <para>Gets the number of vertices in the leader line.</para>
        /// </summary>
        /// <param name='leaderLineIndex'> (Integer)
        /// <para>Zero-based index into the leader line.</para>
        /// </param>
        public virtual int GetVertexCount(int leaderLineIndex) {
            Type thisType = this.m_oThis.GetType();

            object[] plist = new object[1];
            plist[0] = leaderLineIndex;

            return ((int)(thisType.InvokeMember("GetVertexCount", BindingFlags.InvokeMethod, null, m_oThis, plist)));
        }
        
        /// <summary>
        /// Promotes the expression "GetXData(ByVal AppName As String, ByRef XDataType As Variant, ByRef XDataValue As Variant)" from native COM to .NET.
        /// <para>MSDN Acadmleader.GetXData Method documentation:</para>
        /// <para>Retrieves the extended data (XData) attached to an entity.</para>
        /// </summary>
        /// <param name='AppName'> (String)
        /// <para>Application name for the registered extended data.</para>
        /// </param>
        /// <param name='XDataType'> (Object)
        /// <para>Buffer in which the group codes for the extended data are returned.</para>
        /// </param>
        /// <param name='XDataValue'> (Object)
        /// <para>Buffer in which the XData is returned.</para>
        /// </param>
        public virtual void GetXData(string AppName, out object XDataType, out object XDataValue) {
            // Out parameters must be definitely assigned before they can be read into plist, so
            // both start as null.
            XDataType = null;
            XDataValue = null;
            Type thisType = this.m_oThis.GetType();

            object[] plist = new object[3];
            // AppName sits at position 0 and is not flagged below, so it is passed by value.
            plist[0] = AppName;
            plist[1] = XDataType;
            plist[2] = XDataValue;

            ParameterModifier[] modifiers;
            ParameterModifier modifier = new ParameterModifier(3);
            // Flagging positions 1 and 2 as by-ref is what lets the live object write its results
            // back into plist. Without these two lines both outputs stay null. The modifier's
            // length of 3 must equal the argument count.
            modifier[1] = true;
            modifier[2] = true;
            modifiers = new ParameterModifier[1];
            modifiers[0] = modifier;

            // The overload that takes modifiers also needs a culture and named-parameter list.
            // CurrentCulture is passed, and null means no named parameters.
            thisType.InvokeMember("GetXData", BindingFlags.InvokeMethod, null, m_oThis, plist, modifiers, System.Globalization.CultureInfo.CurrentCulture, null);

            // The results are read from the array, not from the out variables. InvokeMember only
            // updates plist, and the assignments above left the out parameters null.
            XDataType = ((object)(plist[1]));
            XDataValue = ((object)(plist[2]));
        }
        
        /// <summary>
        /// Promotes the expression "SetXData(ByVal XDataType As Variant, ByVal XDataValue As Variant)" from native COM to .NET.
        /// <para>MSDN Acadmleader.SetXData Method documentation:</para>
        /// <para>Creates or modifies extended data (XData) attached to an entity.</para>
        /// </summary>
        /// <param name='XDataType'> (Object)
        /// <para>Buffer in which the group codes for the extended data are returned.</para>
        /// </param>
        /// <param name='XDataValue'> (Object)
        /// <para>Buffer containing XData values.</para>
        /// </param>
        public virtual void SetXData(object XDataType, object XDataValue) {
            Type thisType = this.m_oThis.GetType();

            object[] plist = new object[2];
            plist[0] = XDataType;
            plist[1] = XDataValue;

            thisType.InvokeMember("SetXData", BindingFlags.InvokeMethod, null, m_oThis, plist);

        }
        
        /// <summary>
        /// Promotes the expression "Delete()" from native COM to .NET.
        /// <para>MSDN Acadmleader.Delete Method documentation:</para>
        /// <para>Marks the entity for erasure from the drawing database.</para>
        /// </summary>
        public virtual void Delete() {
            Type thisType = this.m_oThis.GetType();

            object[] plist = new object[0];

            // This wrapper keeps its handle after the call. Nothing here marks it as deleted or
            // stops later calls from being forwarded. Erase below behaves the same way.
            thisType.InvokeMember("Delete", BindingFlags.InvokeMethod, null, m_oThis, plist);

        }
        
        /// <summary>
        /// Promotes the expression "GetExtensionDictionary() As AcadDictionary" from native COM to .NET.
        /// <para>MSDN Acadmleader.GetExtensionDictionary Method documentation:</para>
        /// <para>Gets the dictionary containing programmer-defined data for this object.</para>
        /// </summary>
        public virtual AcadDictionary GetExtensionDictionary() {
            Type thisType = this.m_oThis.GetType();

            object[] plist = new object[0];

            object ret = thisType.InvokeMember("GetExtensionDictionary", BindingFlags.InvokeMethod, null, m_oThis, plist);
            // A new AcadDictionary wrapper is built on every call.
            return new AcadDictionary(ret);

        }
        
        /// <summary>
        /// Promotes the expression "Erase()" from native COM to .NET.
        /// <para>MSDN Acadmleader.Erase Method documentation:</para>
        /// <para>Erases this object.</para>
        /// </summary>
        public virtual void Erase() {
            Type thisType = this.m_oThis.GetType();

            object[] plist = new object[0];

            thisType.InvokeMember("Erase", BindingFlags.InvokeMethod, null, m_oThis, plist);

        }
        
        /// <summary>
        /// Promotes the expression "ArrayPolar(ByVal NumberOfObjects As Integer, ByVal AngleToFill As Double, ByVal CenterPoint As Variant ) As Variant" from native COM to .NET.
        /// <para>MSDN Acadmleader.ArrayPolar Method documentation:</para>
        /// <para>Creates a polar array of this Object.</para>
        /// </summary>
        /// <param name='NumberOfObjects'> (Integer)
        /// <para>Desired number of Objects.</para>
        /// </param>
        /// <param name='AngleToFill'> (Double)
        /// <para>Desired angle.</para>
        /// </param>
        /// <param name='CenterPoint'> (Variant)
        /// <para>Center point coordinates.</para>
        /// </param>
        public virtual object ArrayPolar(int NumberOfObjects, double AngleToFill, object CenterPoint) {
            Type thisType = this.m_oThis.GetType();

            object[] plist = new object[3];
            plist[0] = NumberOfObjects;
            plist[1] = AngleToFill;
            plist[2] = CenterPoint;

            // The new objects come back raw as the object's result, not wrapped in AcadMLeader.
            // ArrayRectangular below does the same.
            return thisType.InvokeMember("ArrayPolar", BindingFlags.InvokeMethod, null, m_oThis, plist);
        }
        
        /// <summary>
        /// Promotes the expression "ArrayRectangular(ByVal NumberOfRows As Integer, ByVal NumberOfColumns As Integer, ByVal NumberOfLevels As Integer, ByVal DistBetweenRows As Double, ByVal DistBetweenCols As Double, ByVal DistBetweenLevels As Double ) As Variant" from native COM to .NET.
        /// <para>MSDN Acadmleader.ArrayRectangular Method documentation:</para>
        /// <para>Creates a three-dimensional rectangular array of objects.</para>
        /// </summary>
        /// <param name='NumberOfRows'> (Integer)
        /// <para>Desired number of rows.</para>
        /// </param>
        /// <param name='NumberOfColumns'> (Integer)
        /// <para>Desired number of columns.</para>
        /// </param>
        /// <param name='NumberOfLevels'> (Integer)
        /// <para>Desired number of levels.</para>
        /// </param>
        /// <param name='DistBetweenRows'> (Double)
        /// <para>Distance between each row.</para>
        /// </param>
        /// <param name='DistBetweenCols'> (Double)
        /// <para>Distance between each column.</para>
        /// </param>
        /// <param name='DistBetweenLevels'> (Double)
        /// <para>Distance between each level.</para>
        /// </param>
        public virtual object ArrayRectangular(int NumberOfRows, int NumberOfColumns, int NumberOfLevels, double DistBetweenRows, double DistBetweenCols, double DistBetweenLevels) {
            Type thisType = this.m_oThis.GetType();

            object[] plist = new object[6];
            plist[0] = NumberOfRows;
            plist[1] = NumberOfColumns;
            plist[2] = NumberOfLevels;
            plist[3] = DistBetweenRows;
            plist[4] = DistBetweenCols;
            plist[5] = DistBetweenLevels;

            return thisType.InvokeMember("ArrayRectangular", BindingFlags.InvokeMethod, null, m_oThis, plist);
        }
        
        /// <summary>
        /// Promotes the expression "Highlight(ByVal HighlightFlag As Boolean)" from native COM to .NET.
        /// <para>MSDN Acadmleader.Highlight Method documentation:</para>
        /// <para>Highlights or removes highlighting on this object.</para>
        /// </summary>
        /// <param name='HighlightFlag'> (Boolean)
        /// <para>Boolean value which shows 'True' to highlight or 'False' to remove highlighting.</para>
        /// </param>
        public virtual void Highlight(bool HighlightFlag) {
            Type thisType = this.m_oThis.GetType();

            object[] plist = new object[1];
            plist[0] = HighlightFlag;

            thisType.InvokeMember("Highlight", BindingFlags.InvokeMethod, null, m_oThis, plist);

        }
        
        /// <summary>
        /// Promotes the expression "Copy() As Variant" from native COM to .NET.
        /// <para>MSDN Acadmleader.Copy Method documentation:</para>
        /// <para>Creates a copy of this entity.</para>
        /// </summary>
        public virtual object Copy() {
            Type thisType = this.m_oThis.GetType();

            object[] plist = new object[0];

            // The copy comes back raw. To reach it through the members here, pass it to the
            // AcadMLeader constructor.
            return thisType.InvokeMember("Copy", BindingFlags.InvokeMethod, null, m_oThis, plist);
        }
        
        /// <summary>
        /// Promotes the expression "Move(ByVal FromPoint As Variant, ByVal ToPoint As Variant)" from native COM to .NET.
        /// <para>MSDN Acadmleader.Move Method documentation:</para>
        /// <para>Moves this entity from the first point to the second point.</para>
        /// </summary>
        /// <param name='FromPoint'> (Variant)
        /// <para>Moves from point.</para>
        /// </param>
        /// <param name='ToPoint'> (Variant)
        /// <para>Moves to point.</para>
        /// </param>
        public virtual void Move(object FromPoint, object ToPoint) {
            Type thisType = this.m_oThis.GetType();

            object[] plist = new object[2];
            plist[0] = FromPoint;
            plist[1] = ToPoint;

            // Both points are forwarded unchanged. Nothing here checks their shape or length.
            thisType.InvokeMember("Move", BindingFlags.InvokeMethod, null, m_oThis, plist);

        }
        
        /// <summary>
        /// Promotes the expression "Rotate(ByVal BasePoint As Variant, ByVal RotationAngle As Double)" from native COM to .NET.
        /// <para>MSDN Acadmleader.Rotate Method documentation:</para>
        /// <para>Rotates the object around the base point for the specified rotation angle.</para>
        /// </summary>
        /// <param name='BasePoint'> (Variant)
        /// <para>Object rotation base point.</para>
        /// </param>
        /// <param name='RotationAngle'> (Double)
        /// <para>Object rotation angle.</para>
        /// </param>
        public virtual void Rotate(object BasePoint, double RotationAngle) {
            Type thisType = this.m_oThis.GetType();

            object[] plist = new object[2];
            plist[0] = BasePoint;
            plist[1] = RotationAngle;

            thisType.InvokeMember("Rotate", BindingFlags.InvokeMethod, null, m_oThis, plist);

        }
        
        /// <summary>
        /// Promotes the expression "Rotate3D(ByVal Point1 As Variant, ByVal Point2 As Variant, ByVal RotationAngle As Double)" from native COM to .NET.
        /// <para>MSDN Acadmleader.Rotate3D Method documentation:</para>
        /// <para>Rotates an object in 3D space.</para>
        /// </summary>
        /// <param name='Point1'> (Variant)
        /// <para>First point on the 3D axis.</para>
        /// </param>
        /// <param name='Point2'> (Variant)
        /// <para>Second point on the 3D axis.</para>
        /// </param>
        /// <param name='RotationAngle'> (Double)
        /// <para>Object rotation angle.</para>
        /// </param>
        public virtual void Rotate3D(object Point1, object Point2, double RotationAngle) {
            Type thisType = this.m_oThis.GetType();

            object[] plist = new object[3];
            plist[0] = Point1;
            plist[1] = Point2;
            plist[2] = RotationAngle;

            thisType.InvokeMember("Rotate3D", BindingFlags.InvokeMethod, null, m_oThis, plist);

        }
        
        /// <summary>
        /// Promotes the expression "Mirror(ByVal Point1 As Variant, ByVal Point2 As Variant) As Variant" from native COM to .NET.
        /// <para>MSDN Acadmleader.Mirror Method documentation:</para>
        /// <para>Mirror the 2D object and returns the result as a new entity.</para>
        /// </summary>
        /// <param name='Point1'> (Variant)
        /// <para>First point of the mirror axis.</para>
        /// </param>
        /// <param name='Point2'> (Variant)
        /// <para>Second point of the mirror axis.</para>
        /// </param>
        public virtual object Mirror(object Point1, object Point2) {
            Type thisType = this.m_oThis.GetType();

            object[] plist = new object[2];
            plist[0] = Point1;
            plist[1] = Point2;

            // The mirrored entity comes back raw. This wrapper still points at the original
            // object.
            return thisType.InvokeMember("Mirror", BindingFlags.InvokeMethod, null, m_oThis, plist);
        }
        
        /// <summary>
        /// Promotes the expression "Mirror3D(ByVal Point1 As Variant, ByVal Point2 As Variant, ByVal point3 As Variant) As Variant" from native COM to .NET.
        /// <para>MSDN Acadmleader.Mirror3D Method documentation:</para>
        /// <para>Mirrors an object in 3D space.</para>
        /// </summary>
        /// <param name='Point1'> (Variant)
        /// <para>First point of the mirror plane.</para>
        /// </param>
        /// <param name='Point2'> (Variant)
        /// <para>Second point of the mirror plane.</para>
        /// </param>
        /// <param name='point3'> (Variant)
        /// <para>Third point of the mirror plane.</para>
        /// </param>
        public virtual object Mirror3D(object Point1, object Point2, object point3) {
            Type thisType = this.m_oThis.GetType();

            object[] plist = new object[3];
            plist[0] = Point1;
            plist[1] = Point2;
            plist[2] = point3;

            return thisType.InvokeMember("Mirror3D", BindingFlags.InvokeMethod, null, m_oThis, plist);
        }
        
        /// <summary>
        /// Promotes the expression "ScaleEntity(ByVal BasePoint As Variant, ByVal ScaleFactor As Double)" from native COM to .NET.
        /// <para>MSDN Acadmleader.ScaleEntity Method documentation:</para>
        /// <para>Scales an object uniformly in the X, Y, and Z directions.</para>
        /// </summary>
        /// <param name='BasePoint'> (Variant)
        /// <para>Object resize base point.</para>
        /// </param>
        /// <param name='ScaleFactor'> (Double)
        /// <para>Scaling factor. Must be greater than 0.</para>
        /// </param>
        public virtual void ScaleEntity(object BasePoint, double ScaleFactor) {
            Type thisType = this.m_oThis.GetType();

            object[] plist = new object[2];
            plist[0] = BasePoint;
            // Here ScaleFactor names the parameter, which hides the property inside this method.
            // This line passes the argument and never reads or writes the property. The
            // greater-than-zero requirement is not checked here.
            plist[1] = ScaleFactor;

            thisType.InvokeMember("ScaleEntity", BindingFlags.InvokeMethod, null, m_oThis, plist);

        }
        
        /// <summary>
        /// Promotes the expression "TransformBy(ByVal TransformationMatrix As Variant)" from native COM to .NET.
        /// <para>MSDN Acadmleader.TransformBy Method documentation:</para>
        /// <para>Rotates, reflects, scales, and translates an object.</para>
        /// </summary>
        /// <param name='TransformationMatrix'> (Variant)
        /// <para>A 4 by 4 transformation matrix in a safe array.</para>
        /// </param>
        public virtual void TransformBy(object TransformationMatrix) {
            Type thisType = this.m_oThis.GetType();

            object[] plist = new object[1];
            // A 4 by 4 matrix holds 16 values. Nothing here checks the count before forwarding.
            plist[0] = TransformationMatrix;

            thisType.InvokeMember("TransformBy", BindingFlags.InvokeMethod, null, m_oThis, plist);

        }
        
        /// <summary>
        /// Promotes the expression "Update()" from native COM to .NET.
        /// <para>MSDN Acadmleader.Update Method documentation:</para>
        /// <para>Updates this object.</para>
        /// </summary>
        public virtual void Update() {
            Type thisType = this.m_oThis.GetType();

            object[] plist = new object[0];

            thisType.InvokeMember("Update", BindingFlags.InvokeMethod, null, m_oThis, plist);

        }
        
        /// <summary>
        /// Promotes the expression "GetBoundingBox(ByRef MinPoint As Variant, ByRef MaxPoint As Variant)" from native COM to .NET.
        /// <para>MSDN Acadmleader.GetBoundingBox Method documentation:</para>
        /// <para>Gets the smallest coordinate points necessary to contain the specified object.</para>
        /// </summary>
        /// <param name='MinPoint'> (Variant)
        /// <para>Lowest set of coordinate points that the entity occupies.</para>
        /// </param>
        /// <param name='MaxPoint'> (Variant)
        /// <para>Highest set of coordinate points that the entity occupies.</para>
        /// </param>
        public virtual void GetBoundingBox(out object MinPoint, out object MaxPoint) {
            MinPoint = null;
            MaxPoint = null;
            Type thisType = this.m_oThis.GetType();

            object[] plist = new object[2];
            // Both out variables were set to null above so they can be read into the array. Their
            // values are only placeholders for the by-ref slots.
            plist[0] = MinPoint;
            plist[1] = MaxPoint;

            ParameterModifier[] modifiers;
            ParameterModifier modifier = new ParameterModifier(2);
            // Both outputs sit at positions 0 and 1, so both are flagged, and the modifier length
            // of 2 matches the argument count. Unflagged, they would come back null.
            modifier[0] = true;
            modifier[1] = true;
            modifiers = new ParameterModifier[1];
            modifiers[0] = modifier;

            thisType.InvokeMember("GetBoundingBox", BindingFlags.InvokeMethod, null, m_oThis, plist, modifiers, System.Globalization.CultureInfo.CurrentCulture, null);

            // As in GetXData, the results are read back from plist after the call, not from the
            // out variables.
            MinPoint = ((object)(plist[0]));
            MaxPoint = ((object)(plist[1]));
        }
        
        /// <summary>
        /// Promotes the expression "IntersectWith(ByVal IntersectObject As AcadEntity, ByVal option As AcExtendOption ) As Variant" from native COM to .NET.
        /// <para>MSDN Acadmleader.IntersectWith Method documentation:</para>
        /// <para>Returns an array of points that are shared by this object and the other object passed as a parameter.</para>
        /// </summary>
        /// <param name='IntersectObject'> (Object)
        /// <para>Intersected Object.</para>
        /// </param>
        /// <param name='option'> (AcExtendOption)
        /// <para>Value determines where to look for intersection points.</para>
        /// </param>
        public virtual object IntersectWith(object IntersectObject, AcExtendOption option) {
            Type thisType = this.m_oThis.GetType();

            object[] plist = new object[2];
            plist[0] = IntersectObject;
            plist[1] = option;

            // IntersectObject is forwarded as given and is not unwrapped, unlike the color
            // setters. The result comes back raw.
            return thisType.InvokeMember("IntersectWith", BindingFlags.InvokeMethod, null, m_oThis, plist);
        }
        
        /// <summary>
        /// Promotes the expression "ToString() As String" from native COM to .NET.
        /// </summary>
        public virtual string ToString() {
            // Declared without override, so this hides the inherited ToString. A call through a
            // base-typed reference, including string formatting and concatenation, reaches the
            // inherited version, not this forwarding one.
            Type thisType = this.m_oThis.GetType();

            object[] plist = new object[0];

            return ((string)(thisType.InvokeMember("ToString", BindingFlags.InvokeMethod, null, m_oThis, plist)));
        }
        
        /// <summary>
        /// Promotes the expression "GetLifetimeService() As Object" from native COM to .NET.
        /// </summary>
        public virtual object GetLifetimeService() {
            Type thisType = this.m_oThis.GetType();

            object[] plist = new object[0];

            // Forwarded by name to the live object. It concerns that object's lifetime, not this
            // wrapper's. InitializeLifetimeService below works the same way.
            return thisType.InvokeMember("GetLifetimeService", BindingFlags.InvokeMethod, null, m_oThis, plist);
        }
        
        /// <summary>
        /// Promotes the expression "InitializeLifetimeService() As Object" from native COM to .NET.
        /// </summary>
        public virtual object InitializeLifetimeService() {
            Type thisType = this.m_oThis.GetType();

            object[] plist = new object[0];

            return thisType.InvokeMember("InitializeLifetimeService", BindingFlags.InvokeMethod, null, m_oThis, plist);
        }
        
        /// <summary>
        /// Promotes the expression "CreateObjRef(ByVal requestedType As Type) As ObjRef" from native COM to .NET.
        /// </summary>
        public virtual System.Runtime.Remoting.ObjRef CreateObjRef(Type requestedType) {
            Type thisType = this.m_oThis.GetType();

            object[] plist = new object[1];
            plist[0] = requestedType;

            // The result is cast to ObjRef, so anything else the live object returns throws
            // InvalidCastException.
            return ((System.Runtime.Remoting.ObjRef)(thisType.InvokeMember("CreateObjRef", BindingFlags.InvokeMethod, null, m_oThis, plist)));
        }
        
        /// <summary>
        /// Promotes the expression "Equals(ByVal obj As Object) As Boolean" from native COM to .NET.
        /// </summary>
        public virtual bool Equals(object obj) {
            Type thisType = this.m_oThis.GetType();

            object[] plist = new object[1];
            plist[0] = obj is AcadMLeader ? ((AcadMLeader)obj).MirilixInteropHandle : obj;

            // This hides the inherited Equals rather than overriding it. Collections and the static
            // object.Equals reach the inherited method instead. Another wrapper is replaced by the
            // handle it holds before obj is forwarded.
            return ((bool)(thisType.InvokeMember("Equals", BindingFlags.InvokeMethod, null, m_oThis, plist)));
        }
        
        /// <summary>
        /// Promotes the expression "GetHashCode() As Integer" from native COM to .NET.
        /// </summary>
        public virtual int GetHashCode() {
            Type thisType = this.m_oThis.GetType();

            object[] plist = new object[0];

            // This also hides the inherited method, so hash-based collections use the inherited
            // GetHashCode, not the live object's value.
            return ((int)(thisType.InvokeMember("GetHashCode", BindingFlags.InvokeMethod, null, m_oThis, plist)));
        }
        
        /// <summary>
        /// Promotes the expression "GetType() As Type" from native COM to .NET.
        /// </summary>
        public virtual Type GetType() {
            Type thisType = this.m_oThis.GetType();

            object[] plist = new object[0];

            // Only calls through a reference typed as AcadMLeader or a subclass reach this method.
            // The m_oThis.GetType() calls in this class always use Object.GetType, because m_oThis
            // is typed object.
            return ((Type)(thisType.InvokeMember("GetType", BindingFlags.InvokeMethod, null, m_oThis, plist)));
        }
        public static explicit operator AcadMLeader(ObjectWrapper obj)
        {
            // obj.Value is wrapped as it stands, without checking that it is a multileader. A null
            // obj throws NullReferenceException.
            return new AcadMLeader(obj.Value);
        }
        public static bool operator ==(AcadMLeader a, AcadMLeader b)
        {
            // This covers the same wrapper passed twice and both sides being null.
            if (object.ReferenceEquals(a, b)==true) return true;
            // Casting to object keeps these null checks from calling this operator again, which
            // would recurse.
            if ((object)a == null || (object) b ==null) return false;
            // The handles are typed object, so == compares references. Two wrappers around the
            // same handle instance compare equal here without the live object being asked, unlike
            // Equals above.
            return a.MirilixInteropHandle == b.MirilixInteropHandle;
        }
        public static bool operator !=(AcadMLeader a, AcadMLeader b)
        {
            // C# requires != to be declared alongside ==. Defining it as the negation keeps the
            // two from ever disagreeing.
            return (!(a==b));
        }

    }

}
