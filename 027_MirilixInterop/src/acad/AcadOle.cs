#pragma warning disable 1591

namespace Mirilix.Interop.acad
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Every member below reaches the drawing object through late-bound reflection on the held
    /// handle. Member names are matched only at run time, so a misspelled name still compiles and
    /// fails only when that member is called.
    /// </summary>
    [Guid("6633016F-B3BF-482C-9E9B-5C9B40FF03D0")]
    [ComSourceInterfaces(typeof(Mirilix.Interop.acad.IAcadObjectEvents))]
    public class AcadOle : Mirilix.Interop.acad.InteropMirilixBase, IAcadOle, IAcadEntity, IAcadObject, IAcadObjectEvents_Event
    {
        
        /// <summary>
        /// This is the wrapped automation object that every member uses. The constructor and the
        /// MirilixInteropHandle setter assign it. While it is null, every member throws
        /// NullReferenceException at its first GetType call.
        /// </summary>
        private object m_oThis;
        
        /// <summary>
        /// This stays null until EventProvider is first read, so a wrapper that never touches
        /// Modified never creates a provider.
        /// </summary>
        private Mirilix.Interop.acad.IAcadObjectEvents_EventProvider m_oEventProvider;
        
        public Mirilix.Interop.acad.IAcadObjectEvents_EventProvider EventProvider
        {
            get
            {
                // The provider is built once, from the handle held at that moment, and then
                // reused. Later assignments to MirilixInteropHandle do not rebuild it.
                if ((this.m_oEventProvider == null))
                {
                    this.m_oEventProvider = new Mirilix.Interop.acad.IAcadObjectEvents_EventProvider(this.m_oThis);
                }
                return this.m_oEventProvider;
            }
        }
        
        /// <summary>Triggered during the ObjectModified event.</summary>
        public event Mirilix.Interop.acad.IAcadObjectEvents_ModifiedEventHandler Modified
        {
            add
            {
                // Add and remove both go through the same cached provider, so a handler is removed
                // from the provider it was added to. A remove made before any add still creates
                // the provider.
                this.EventProvider.Modified += value;
            }
            remove
            {
                this.EventProvider.Modified -= value;
            }
        }
        
        /// <summary>
        /// This wraps obj.Value directly. A null obj throws NullReferenceException, and a null
        /// Value yields a wrapper whose members all throw.
        /// </summary>
        public static explicit operator AcadOle(ObjectWrapper obj)
        {
            return new AcadOle(obj.Value);
        }
        
        public static bool operator ==(AcadOle a, AcadOle b)
        {
            // This covers both sides being null, as well as the same wrapper instance on both
            // sides.
            if (object.ReferenceEquals(a, b))
            {
                return true;
            }
            // The casts to object keep these null tests from calling this operator again, which
            // would recurse without end.
            if ((((object)a != null) 
                        && ((object)b != null)))
            {
                // This compares the held handles with object ==, which is reference equality. Two
                // separate wrappers built around the same handle are equal; wrappers holding
                // different handle references are not.
                return (a.MirilixInteropHandle == b.MirilixInteropHandle);
            }
            // Reached only when exactly one side is null.
            return false;
        }
        
        public static bool operator !=(AcadOle a, AcadOle b)
        {
            // Defined through == so the two operators can never disagree.
            return !(a == b);
        }
        
        /// <summary>
        /// The handle is passed to the base and also kept in m_oThis, which is the copy every
        /// member below reads.
        /// </summary>
        public AcadOle(object acadObjectHandle) : 
                base(acadObjectHandle)
        {
            this.m_oThis = acadObjectHandle;
        }
        
        /// <summary>Returns a unique identifier for this object.</summary>
        /// <remarks><para>Returns a unique identifier for this object. The Handle for an entity persists between sessions of AutoCAD.</para>
        /// </remarks>
        public virtual string Handle
        {
            get
            {
                // m_oThis is typed object, so this calls System.Object.GetType on the wrapped
                // object, not the GetType declared in this class. InvokeMember then dispatches the
                // property by name.
                System.Type typ = m_oThis.GetType();
                return ((string)(typ.InvokeMember("Handle", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null)));
            }
        }
        
        /// <summary>Read-only property that returns the name of the object.</summary>
        /// <remarks><para>Read-only property that returns the name of the object.</para>
        /// </remarks>
        public virtual string ObjectName
        {
            get
            {
                System.Type typ = m_oThis.GetType();
                return ((string)(typ.InvokeMember("ObjectName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null)));
            }
        }
        
        /// <summary>Returns an object’s ID.</summary>
        /// <remarks><para>Returns an object’s ID.</para>
        /// </remarks>
        public virtual long ObjectID
        {
            get
            {
                System.Type typ = m_oThis.GetType();
                // This is an unboxing cast. It succeeds only when the call returns a boxed long; a
                // boxed int or any other numeric type throws InvalidCastException.
                return ((long)(typ.InvokeMember("ObjectID", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null)));
            }
        }
        
        /// <summary>Returns the Application object that underlies the object. The Application object represents the running instance of the Autodesk AutoCAD application.</summary>
        /// <remarks><para>Returns the Application object that underlies the object. The Application object represents the running instance of the Autodesk AutoCAD application.</para>
        /// </remarks>
        public virtual object Application
        {
            get
            {
                System.Type typ = m_oThis.GetType();
                return typ.InvokeMember("Application", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
            }
        }
        
        /// <summary>Returns the Database object that underlies the object if AutoCAD is the container application.</summary>
        /// <remarks><para>Returns the Database object that underlies the object if AutoCAD is the container application.</para>
        /// </remarks>
        public virtual AcadDatabase Database
        {
            get
            {
                System.Type typ = m_oThis.GetType();
                // Each read builds a new AcadDatabase around the returned object, so two reads
                // give two distinct wrapper instances.
                object obj = typ.InvokeMember("Database", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return new Mirilix.Interop.acad.AcadDatabase(obj);
            }
        }
        
        /// <summary>Determines whether the object has an extension dictionary.</summary>
        /// <remarks><para>Determines whether the object has an extension dictionary.</para>
        /// </remarks>
        public virtual bool HasExtensionDictionary
        {
            get
            {
                System.Type typ = m_oThis.GetType();
                // The unboxing cast needs a boxed bool; any other returned type throws
                // InvalidCastException.
                return ((bool)(typ.InvokeMember("HasExtensionDictionary", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null)));
            }
        }
        
        /// <summary>Returns the ID of the object’s owner block.</summary>
        /// <remarks><para>Returns the ID of the object’s owner block.</para>
        /// </remarks>
        public virtual long OwnerID
        {
            get
            {
                System.Type typ = m_oThis.GetType();
                return ((long)(typ.InvokeMember("OwnerID", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null)));
            }
        }
        
        /// <summary>Returns the Document object that underlies the object if AutoCAD is the container application.</summary>
        /// <remarks><para>Returns the Document object that underlies the object if AutoCAD is the container application.</para>
        /// </remarks>
        public virtual object Document
        {
            get
            {
                System.Type typ = m_oThis.GetType();
                return typ.InvokeMember("Document", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
            }
        }
        
        /// <summary>Returns or sets an entity’s color (AcCmColor).</summary>
        /// <remarks><para>Returns or sets an entity’s color (AcCmColor).</para>
        /// </remarks>
        public virtual Mirilix.Interop.acad.AcadAcCmColor TrueColor
        {
            get
            {
                System.Type typ = m_oThis.GetType();
                object obj = typ.InvokeMember("TrueColor", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return new Mirilix.Interop.acad.AcadAcCmColor(obj);
            }
            set
            {
                System.Type typ = m_oThis.GetType();
                // Only the inner handle of the color wrapper is sent to the host. A null value
                // throws NullReferenceException before the call is made.
                typ.InvokeMember("TrueColor", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value.MirilixInteropHandle});
            }
        }
        
        /// <summary>Returns or sets the layer of the object.</summary>
        /// <remarks><para>Returns or sets the layer of the object.</para>
        /// </remarks>
        public virtual string Layer
        {
            get
            {
                System.Type typ = m_oThis.GetType();
                return ((string)(typ.InvokeMember("Layer", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null)));
            }
            set
            {
                System.Type typ = m_oThis.GetType();
                typ.InvokeMember("Layer", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        /// <summary>Returns or sets the linetype of the object.</summary>
        /// <remarks><para>Returns or sets the linetype of the object.</para>
        /// </remarks>
        public virtual string Linetype
        {
            get
            {
                System.Type typ = m_oThis.GetType();
                return ((string)(typ.InvokeMember("Linetype", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null)));
            }
            set
            {
                System.Type typ = m_oThis.GetType();
                typ.InvokeMember("Linetype", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        /// <summary>Returns or sets the linetype scale for this object.</summary>
        /// <remarks><para>Returns or sets the linetype scale for this object.</para>
        /// </remarks>
        public virtual double LinetypeScale
        {
            get
            {
                System.Type typ = m_oThis.GetType();
                return ((double)(typ.InvokeMember("LinetypeScale", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null)));
            }
            set
            {
                System.Type typ = m_oThis.GetType();
                typ.InvokeMember("LinetypeScale", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        /// <summary>Determines whether an object is not displayed in editors with the concept of invisibility.</summary>
        /// <remarks><para>Determines whether an object is not displayed in editors with the concept of invisibility.</para>
        /// </remarks>
        public virtual bool Visible
        {
            get
            {
                System.Type typ = m_oThis.GetType();
                return ((bool)(typ.InvokeMember("Visible", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null)));
            }
            set
            {
                System.Type typ = m_oThis.GetType();
                typ.InvokeMember("Visible", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        /// <summary>Returns or sets the plot style name for the specified object.</summary>
        /// <remarks><para>Returns or sets the plot style name for the specified object.</para>
        /// </remarks>
        public virtual string PlotStyleName
        {
            get
            {
                System.Type typ = m_oThis.GetType();
                return ((string)(typ.InvokeMember("PlotStyleName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null)));
            }
            set
            {
                System.Type typ = m_oThis.GetType();
                typ.InvokeMember("PlotStyleName", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        /// <summary>Determines the lineweight of the specified object.</summary>
        /// <remarks><para>Determines the lineweight of the specified object.</para>
        /// </remarks>
        public virtual Mirilix.Interop.acad.ACAD_LWEIGHT Lineweight
        {
            get
            {
                System.Type typ = m_oThis.GetType();
                // Unboxing to an enum accepts a boxed value of that enum or of its underlying
                // type. Any other type throws InvalidCastException.
                return ((Mirilix.Interop.acad.ACAD_LWEIGHT)(typ.InvokeMember("Lineweight", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null)));
            }
            set
            {
                System.Type typ = m_oThis.GetType();
                typ.InvokeMember("Lineweight", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        /// <summary>Specifies the transparency of a specified object.</summary>
        /// <remarks><para>Specifies the transparency of a specified object.</para>
        /// </remarks>
        public virtual string EntityTransparency
        {
            get
            {
                System.Type typ = m_oThis.GetType();
                return ((string)(typ.InvokeMember("EntityTransparency", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null)));
            }
            set
            {
                System.Type typ = m_oThis.GetType();
                typ.InvokeMember("EntityTransparency", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        /// <summary>Returns or sets an AcadHyperlinks collection object, which represents a collection of Hyperlink objects associated with a database object .</summary>
        /// <remarks><para>Returns or sets an AcadHyperlinks collection object, which represents a collection of Hyperlink objects associated with a database object .</para>
        /// </remarks>
        public virtual Mirilix.Interop.acad.AcadHyperlinks Hyperlinks
        {
            get
            {
                System.Type typ = m_oThis.GetType();
                object obj = typ.InvokeMember("Hyperlinks", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                // A new AcadHyperlinks wrapper is built on every read, so it is not the same
                // instance across reads.
                return new Mirilix.Interop.acad.AcadHyperlinks(obj);
            }
        }
        
        /// <summary>Returns or sets the name of the material for this object.</summary>
        /// <remarks><para>Returns or sets the name of the material for this object.</para>
        /// </remarks>
        public virtual string Material
        {
            get
            {
                System.Type typ = m_oThis.GetType();
                return ((string)(typ.InvokeMember("Material", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null)));
            }
            set
            {
                System.Type typ = m_oThis.GetType();
                typ.InvokeMember("Material", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        /// <summary>Returns the AutoCAD entity name of an AutoCAD object.</summary>
        /// <remarks><para>Returns the AutoCAD entity name of an AutoCAD object.</para><para>In V17 or more, the entity name for three-dimensional-solid is expressed as "AcDbModelerGeometry".</para>
        /// </remarks>
        public virtual string EntityName
        {
            get
            {
                System.Type typ = m_oThis.GetType();
                return ((string)(typ.InvokeMember("EntityName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null)));
            }
        }
        
        /// <summary>Returns an object's entity type. Entity type indicates whether an object is 2D or 3D.</summary>
        /// <remarks><para>Returns an object's entity type. Entity type indicates whether an object is 2D or 3D.</para>
        /// </remarks>
        public virtual int EntityType
        {
            get
            {
                System.Type typ = m_oThis.GetType();
                // The unboxing cast needs a boxed int. A boxed short or long throws
                // InvalidCastException.
                return ((int)(typ.InvokeMember("EntityType", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null)));
            }
        }
        
        /// <summary>Returns or sets an entity's color (acad_color).</summary>
        /// <remarks><para>Returns or sets an entity's color (acad_color).</para>
        /// </remarks>
        public virtual Mirilix.Interop.acad.ACAD_COLOR color
        {
            get
            {
                System.Type typ = m_oThis.GetType();
                return ((Mirilix.Interop.acad.ACAD_COLOR)(typ.InvokeMember("color", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null)));
            }
            set
            {
                System.Type typ = m_oThis.GetType();
                typ.InvokeMember("color", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        /// <summary>Returns or sets the insertion point of the OLE entity.</summary>
        /// <remarks><para>Returns or sets the insertion point of the OLE entity.</para>
        /// </remarks>
        public virtual object InsertionPoint
        {
            get
            {
                System.Type typ = m_oThis.GetType();
                // The point comes back exactly as the host returns it, with no conversion. The
                // setter likewise passes the caller's object through unchanged.
                return typ.InvokeMember("InsertionPoint", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
            }
            set
            {
                System.Type typ = m_oThis.GetType();
                typ.InvokeMember("InsertionPoint", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        /// <summary>Returns or sets the object Rotation.</summary>
        /// <remarks><para>Returns or sets the object Rotation.</para>
        /// </remarks>
        public virtual double Rotation
        {
            get
            {
                System.Type typ = m_oThis.GetType();
                return ((double)(typ.InvokeMember("Rotation", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null)));
            }
            set
            {
                System.Type typ = m_oThis.GetType();
                typ.InvokeMember("Rotation", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        /// <summary>Returns or sets the object Width.</summary>
        /// <remarks><para>Returns or sets the object Width.</para>
        /// </remarks>
        public virtual double Width
        {
            get
            {
                System.Type typ = m_oThis.GetType();
                return ((double)(typ.InvokeMember("Width", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null)));
            }
            set
            {
                System.Type typ = m_oThis.GetType();
                typ.InvokeMember("Width", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        /// <summary>Returns or sets the object Height.</summary>
        /// <remarks><para>Returns or sets the object Height.</para>
        /// </remarks>
        public virtual double Height
        {
            get
            {
                System.Type typ = m_oThis.GetType();
                return ((double)(typ.InvokeMember("Height", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null)));
            }
            set
            {
                System.Type typ = m_oThis.GetType();
                typ.InvokeMember("Height", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        /// <summary>Returns or sets the horizontal scale of the OLE entity.</summary>
        /// <remarks><para>Returns or sets the horizontal scale of the OLE entity.</para>
        /// </remarks>
        public virtual double ScaleWidth
        {
            get
            {
                System.Type typ = m_oThis.GetType();
                return ((double)(typ.InvokeMember("ScaleWidth", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null)));
            }
            set
            {
                System.Type typ = m_oThis.GetType();
                typ.InvokeMember("ScaleWidth", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        /// <summary>Returns or sets the vertical scale of the OLE entity.</summary>
        /// <remarks><para>Returns or sets the vertical scale of the OLE entity.</para>
        /// </remarks>
        public virtual double ScaleHeight
        {
            get
            {
                System.Type typ = m_oThis.GetType();
                return ((double)(typ.InvokeMember("ScaleHeight", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null)));
            }
            set
            {
                System.Type typ = m_oThis.GetType();
                typ.InvokeMember("ScaleHeight", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        /// <summary>Returns or sets whether the OLE entity retains its aspect ratio during grip editing.</summary>
        /// <remarks><para>Returns or sets whether the OLE entity retains its aspect ratio during grip editing.</para>
        /// </remarks>
        public virtual bool LockAspectRatio
        {
            get
            {
                System.Type typ = m_oThis.GetType();
                return ((bool)(typ.InvokeMember("LockAspectRatio", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null)));
            }
            set
            {
                System.Type typ = m_oThis.GetType();
                typ.InvokeMember("LockAspectRatio", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        /// <summary>Returns or sets how the OLE object is stored with the drawing.</summary>
        /// <remarks><para>Returns or sets how the OLE object is stored with the drawing.</para>
        /// </remarks>
        public virtual Mirilix.Interop.acad.AcOleType OleItemType
        {
            get
            {
                System.Type typ = m_oThis.GetType();
                // The unboxing cast accepts the enum or its underlying type, the same rule as
                // Lineweight.
                return ((Mirilix.Interop.acad.AcOleType)(typ.InvokeMember("OleItemType", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null)));
            }
            set
            {
                System.Type typ = m_oThis.GetType();
                typ.InvokeMember("OleItemType", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        /// <summary>Allows the user to specify the quality of the OLE object when plotted.</summary>
        /// <remarks><para>Allows the user to specify the quality of the OLE object when plotted.</para>
        /// </remarks>
        public virtual Mirilix.Interop.acad.AcOlePlotQuality OlePlotQuality
        {
            get
            {
                System.Type typ = m_oThis.GetType();
                return ((Mirilix.Interop.acad.AcOlePlotQuality)(typ.InvokeMember("OlePlotQuality", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null)));
            }
            set
            {
                System.Type typ = m_oThis.GetType();
                typ.InvokeMember("OlePlotQuality", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        /// <summary>Returns the application command with which the OLE object was created.</summary>
        /// <remarks><para>Returns the application command with which the OLE object was created.</para>
        /// </remarks>
        public virtual string OleSourceApp
        {
            get
            {
                System.Type typ = m_oThis.GetType();
                return ((string)(typ.InvokeMember("OleSourceApp", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null)));
            }
            set
            {
                System.Type typ = m_oThis.GetType();
                typ.InvokeMember("OleSourceApp", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                            value});
            }
        }
        
        /// <summary>Returns the inner COM object.</summary>
        /// <remarks><para>Returns the inner COM object.</para>
        /// </remarks>
        public virtual object MirilixInteropHandle
        {
            get
            {
                return m_oThis;
            }
            set
            {
                // This replaces the handle that every member and the == operator use. An event
                // provider that already exists keeps the handle it was built with.
                m_oThis = value;
            }
        }
        
        /// <summary>Returns typed list containing extended object data.</summary>
        /// <param name="AppName">Specifies the registered application for which extended data (xdata) is to be retrieved.</param>
        /// <param name="XDataType">On return, contains the typed list of data values.</param>
        /// <param name="XDataValue">On return, contains the typed list of variant data values.</param>
        /// <remarks><para>Returns typed list containing extended object data.</para>
        /// </remarks>
        public virtual void GetXData(string AppName, out object XDataType, out object XDataValue)
        {
            // Out parameters must be assigned before return. These nulls also fill the
            // by-reference slots sent to the host.
            XDataType = null;
            XDataValue = null;
            System.Type typ = m_oThis.GetType();
            object[] Parameters = new System.Object[3];
            Parameters[0] = AppName;
            Parameters[1] = XDataType;
            Parameters[2] = XDataValue;
            // Marks slots 1 and 2 as by-reference so the host's writes are copied back into
            // Parameters. Slot 0, AppName, stays by value. Without these flags, both outputs would
            // come back as the nulls that were sent.
            System.Reflection.ParameterModifier parmodTemp = new System.Reflection.ParameterModifier(3);
            parmodTemp[1] = true;
            parmodTemp[2] = true;
            System.Reflection.ParameterModifier[] parmodifiersTemp = new System.Reflection.ParameterModifier[1];
            parmodifiersTemp[0] = parmodTemp;
            // The long overload is used because it is the one that accepts the ParameterModifier
            // array. A null binder selects the default binder.
            typ.InvokeMember("GetXData", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, Parameters, parmodifiersTemp, System.Globalization.CultureInfo.CurrentCulture, null);
            // The results are read from the array after the call, since only the array slots
            // receive the host's values.
            XDataType = Parameters[1];
            XDataValue = Parameters[2];
        }
        
        /// <summary>Stores extended typed data for the object.</summary>
        /// <param name="XDataType">Specifies the typed list of data values.</param>
        /// <param name="XDataValue">Specifies the typed list of variant values.</param>
        /// <remarks><para>Stores extended typed data for the object.</para>
        /// </remarks>
        public virtual void SetXData(object XDataType, object XDataValue)
        {
            System.Type typ = m_oThis.GetType();
            object[] Parameters = new System.Object[2];
            Parameters[0] = XDataType;
            Parameters[1] = XDataValue;
            // Both arguments are passed by value, with no by-reference flags, so nothing is read
            // back from Parameters.
            typ.InvokeMember("SetXData", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, Parameters);
        }
        
        /// <summary>Deletes the AcadEntity object.</summary>
        /// <remarks><para>Deletes the AcadEntity object.</para>
        /// </remarks>
        public virtual void Delete()
        {
            System.Type typ = m_oThis.GetType();
            object[] Parameters = new System.Object[0];
            typ.InvokeMember("Delete", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, Parameters);
        }
        
        /// <summary>Returns an AcadDictionary object that refers to the entity's extension dictionary.</summary>
        /// <remarks><para>Returns an AcadDictionary object that refers to the entity's extension dictionary. If the object doesn't already have an extension dictionary, this method creates one.</para>
        /// </remarks>
        public virtual Mirilix.Interop.acad.AcadDictionary GetExtensionDictionary()
        {
            System.Type typ = m_oThis.GetType();
            object[] Parameters = new System.Object[0];
            object Result;
            // Going by the remarks above, this call can create a dictionary when none exists.
            // HasExtensionDictionary is the read-only way to test for one. A new AcadDictionary
            // wrapper is built on each call.
            Result = typ.InvokeMember("GetExtensionDictionary", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, Parameters);
            return new Mirilix.Interop.acad.AcadDictionary(Result);
        }
        
        /// <summary>Removes the object from the database.</summary>
        /// <remarks><para>Removes the object from the database.</para>
        /// </remarks>
        public virtual void Erase()
        {
            System.Type typ = m_oThis.GetType();
            object[] Parameters = new System.Object[0];
            typ.InvokeMember("Erase", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, Parameters);
        }
        
        /// <summary>Creates a polar array of an object.</summary>
        /// <param name="NumberOfObjects">Specifies the number of objects in an array.</param>
        /// <param name="AngleToFill">Specifies the angle, in radians, formed by the array as it is being created.</param>
        /// <param name="CenterPoint">Specifies the reference point for the center of an array.</param>
        /// <remarks><para>Creates a polar array of an object.</para>
        /// </remarks>
        public virtual object ArrayPolar(int NumberOfObjects, double AngleToFill, object CenterPoint)
        {
            System.Type typ = m_oThis.GetType();
            object[] Parameters = new System.Object[3];
            Parameters[0] = NumberOfObjects;
            Parameters[1] = AngleToFill;
            Parameters[2] = CenterPoint;
            object Result;
            // The new objects come back as the host returns them, not wrapped in this library's
            // classes.
            Result = typ.InvokeMember("ArrayPolar", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, Parameters);
            return Result;
        }
        
        /// <summary>Creates a rectangular array of an object.</summary>
        /// <param name="NumberOfRows">Specifies the number of rows in an array.</param>
        /// <param name="NumberOfColumns">Specifies the number of columns in an array.</param>
        /// <param name="NumberOfLevels">Specifies the number of levels in a 3D array.</param>
        /// <param name="DistBetweenRows">Specifies the distance between rows in an array.</param>
        /// <param name="DistBetweenCols">Specifies the distance between columns in an array.</param>
        /// <param name="DistBetweenLevels">Specifies the distance between levels in a 3D array.</param>
        /// <remarks><para>Creates a rectangular array of an object.</para>
        /// </remarks>
        public virtual object ArrayRectangular(int NumberOfRows, int NumberOfColumns, int NumberOfLevels, double DistBetweenRows, double DistBetweenCols, double DistBetweenLevels)
        {
            System.Type typ = m_oThis.GetType();
            object[] Parameters = new System.Object[6];
            Parameters[0] = NumberOfRows;
            Parameters[1] = NumberOfColumns;
            Parameters[2] = NumberOfLevels;
            Parameters[3] = DistBetweenRows;
            Parameters[4] = DistBetweenCols;
            Parameters[5] = DistBetweenLevels;
            object Result;
            // As with ArrayPolar, the result is returned raw, and callers wrap what they need.
            Result = typ.InvokeMember("ArrayRectangular", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, Parameters);
            return Result;
        }
        
        /// <summary>Highlights or removes the highlight of an object.</summary>
        /// <param name="HighlightFlag">Specifies whether to highlight the object (True) or remove the highlighting (False).</param>
        /// <remarks><para>Highlights or removes the highlight of an object.</para>
        /// </remarks>
        public virtual void Highlight(bool HighlightFlag)
        {
            System.Type typ = m_oThis.GetType();
            object[] Parameters = new System.Object[1];
            Parameters[0] = HighlightFlag;
            typ.InvokeMember("Highlight", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, Parameters);
        }
        
        /// <summary>Returns a copy of an AcadEntity object.</summary>
        /// <remarks><para>Returns a copy of an AcadEntity object.</para>
        /// </remarks>
        public virtual object Copy()
        {
            System.Type typ = m_oThis.GetType();
            object[] Parameters = new System.Object[0];
            object Result;
            // The copy is returned as the raw host object. Wrap it, for instance with new
            // AcadOle(result), to reach these members on it.
            Result = typ.InvokeMember("Copy", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, Parameters);
            return Result;
        }
        
        /// <summary>Moves an AcadEntity object from one 3D point to another 3D point in the WCS.</summary>
        /// <param name="FromPoint">Specifies the 3D point from which the object is to be moved.</param>
        /// <param name="ToPoint">Specifies the 3D point to which the object is to be moved.</param>
        /// <remarks><para>Moves an AcadEntity object from one 3D point to another 3D point in the WCS.</para>
        /// </remarks>
        public virtual void Move(object FromPoint, object ToPoint)
        {
            System.Type typ = m_oThis.GetType();
            object[] Parameters = new System.Object[2];
            Parameters[0] = FromPoint;
            Parameters[1] = ToPoint;
            typ.InvokeMember("Move", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, Parameters);
        }
        
        /// <summary>Rotates an AcadEntity by a specified angle.</summary>
        /// <param name="BasePoint">Specifies the point in WCS that is the base point for the rotation.</param>
        /// <param name="RotationAngle">Specifies the rotation angle in radians.</param>
        /// <remarks><para>Rotates an AcadEntity by a specified angle.</para>
        /// </remarks>
        public virtual void Rotate(object BasePoint, double RotationAngle)
        {
            System.Type typ = m_oThis.GetType();
            object[] Parameters = new System.Object[2];
            Parameters[0] = BasePoint;
            Parameters[1] = RotationAngle;
            typ.InvokeMember("Rotate", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, Parameters);
        }
        
        /// <summary>Rotates an AcadEntity by a specified angle in 3D space.</summary>
        /// <param name="Point1">Specifies the first point of the axis of rotation in WCS.</param>
        /// <param name="Point2">Specifies the second point of the axis of rotation in WCS.</param>
        /// <param name="RotationAngle">Specifies the rotation angle in radians.</param>
        /// <remarks><para>Rotates an AcadEntity by a specified angle in 3D space.</para>
        /// </remarks>
        public virtual void Rotate3D(object Point1, object Point2, double RotationAngle)
        {
            System.Type typ = m_oThis.GetType();
            object[] Parameters = new System.Object[3];
            Parameters[0] = Point1;
            Parameters[1] = Point2;
            Parameters[2] = RotationAngle;
            typ.InvokeMember("Rotate3D", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, Parameters);
        }
        
        /// <summary>Creates a mirror image of an AcadEntity object.</summary>
        /// <param name="Point1">Specifies the first point of the axis of rotation in WCS.</param>
        /// <param name="Point2">Specifies the second point of the axis of rotation in WCS.</param>
        /// <remarks><para>Creates a mirror image of an AcadEntity object.</para>
        /// </remarks>
        public virtual object Mirror(object Point1, object Point2)
        {
            System.Type typ = m_oThis.GetType();
            object[] Parameters = new System.Object[2];
            Parameters[0] = Point1;
            Parameters[1] = Point2;
            object Result;
            // The mirrored object is returned raw, just as Copy returns its result.
            Result = typ.InvokeMember("Mirror", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, Parameters);
            return Result;
        }
        
        /// <summary>Creates a mirror image of an AcadEntity object about an arbitrary mirror plane.</summary>
        /// <param name="Point1">Specifies the first point of the axis of reflection in WCS.</param>
        /// <param name="Point2">Specifies the second point of the axis of reflection in WCS.</param>
        /// <param name="point3">Specifies the third point on the plane of reflection in WCS.</param>
        /// <remarks><para>Creates a mirror image of an AcadEntity object about an arbitrary mirror plane.</para>
        /// </remarks>
        public virtual object Mirror3D(object Point1, object Point2, object point3)
        {
            System.Type typ = m_oThis.GetType();
            object[] Parameters = new System.Object[3];
            Parameters[0] = Point1;
            Parameters[1] = Point2;
            Parameters[2] = point3;
            object Result;
            // The result is returned raw, as with Mirror.
            Result = typ.InvokeMember("Mirror3D", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, Parameters);
            return Result;
        }
        
        /// <summary>Scales an AcadEntity object.</summary>
        /// <param name="BasePoint">Specifies the 3D point in WCS from which the scaling is to take place.</param>
        /// <param name="ScaleFactor">Specifies the scale factor to apply to the object in the X, Y, and Z directions (must be greater than zero).</param>
        /// <remarks><para>Scales an AcadEntity object.</para>
        /// </remarks>
        public virtual void ScaleEntity(object BasePoint, double ScaleFactor)
        {
            System.Type typ = m_oThis.GetType();
            object[] Parameters = new System.Object[2];
            Parameters[0] = BasePoint;
            Parameters[1] = ScaleFactor;
            typ.InvokeMember("ScaleEntity", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, Parameters);
        }
        
        /// <summary>Resizes an AcadEntity by a specified transformation matrix.</summary>
        /// <param name="TransformationMatrix">Specifies a 4x4 array that describes the transformation matrix (in WCS) applied to the entity, for instance, to scale or rotate the entity.</param>
        /// <remarks><para>Resizes an AcadEntity by a specified transformation matrix.</para>
        /// </remarks>
        public virtual void TransformBy(object TransformationMatrix)
        {
            System.Type typ = m_oThis.GetType();
            object[] Parameters = new System.Object[1];
            Parameters[0] = TransformationMatrix;
            typ.InvokeMember("TransformBy", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, Parameters);
        }
        
        /// <summary>Updates the drawing display for an AcadEntity object.</summary>
        /// <remarks><para>Updates the drawing display for an AcadEntity object.</para>
        /// </remarks>
        public virtual void Update()
        {
            System.Type typ = m_oThis.GetType();
            object[] Parameters = new System.Object[0];
            typ.InvokeMember("Update", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, Parameters);
        }
        
        /// <summary>Gets the rectangular AcadEntity boundary.</summary>
        /// <param name="MinPoint">Contains the smallest corner of the entity’s bounding box.</param>
        /// <param name="MaxPoint">Contains the largest corner of the entity’s bounding box.</param>
        /// <remarks><para>Gets the rectangular AcadEntity boundary.</para>
        /// </remarks>
        public virtual void GetBoundingBox(out object MinPoint, out object MaxPoint)
        {
            MinPoint = null;
            MaxPoint = null;
            System.Type typ = m_oThis.GetType();
            object[] Parameters = new System.Object[2];
            Parameters[0] = MinPoint;
            Parameters[1] = MaxPoint;
            // Both slots are by reference here, unlike GetXData, where the first argument is an
            // input passed by value.
            System.Reflection.ParameterModifier parmodTemp = new System.Reflection.ParameterModifier(2);
            parmodTemp[0] = true;
            parmodTemp[1] = true;
            System.Reflection.ParameterModifier[] parmodifiersTemp = new System.Reflection.ParameterModifier[1];
            parmodifiersTemp[0] = parmodTemp;
            typ.InvokeMember("GetBoundingBox", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, Parameters, parmodifiersTemp, System.Globalization.CultureInfo.CurrentCulture, null);
            // Read back from the array after the call, for the same reason as in GetXData.
            MinPoint = Parameters[0];
            MaxPoint = Parameters[1];
        }
        
        /// <summary>Gets the points where the object intersects another object.</summary>
        /// <param name="IntersectObject">Specifies the object to intersect with this object.</param>
        /// <param name="option">Specifies whether to extend one or both objects when computing the intersection.</param>
        /// <remarks><para>Gets the points where the object intersects another object.</para>
        /// </remarks>
        public virtual object IntersectWith(object IntersectObject, Mirilix.Interop.acad.AcExtendOption option)
        {
            System.Type typ = m_oThis.GetType();
            object[] Parameters = new System.Object[2];
            Parameters[0] = IntersectObject;
            Parameters[1] = option;
            object Result;
            // The intersection result comes back as the host returns it. The option enum is passed
            // as a boxed value.
            Result = typ.InvokeMember("IntersectWith", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, Parameters);
            return Result;
        }
        
        /// <summary>Converts to String.</summary>
        /// <remarks><para>Converts to String.</para>
        /// </remarks>
        public virtual string ToString()
        {
            // This is declared without override, so it hides Object.ToString. String formatting
            // and calls through an object reference run the inherited version, not this forwarding
            // one.
            System.Type typ = m_oThis.GetType();
            object[] Parameters = new System.Object[0];
            object Result;
            Result = typ.InvokeMember("ToString", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, Parameters);
            return ((string)(Result));
        }
        
        /// <summary>
        /// Forwarded by name to the wrapped object, and the result is returned unconverted.
        /// </summary>
        public virtual object GetLifetimeService()
        {
            System.Type typ = m_oThis.GetType();
            object[] Parameters = new System.Object[0];
            object Result;
            Result = typ.InvokeMember("GetLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, Parameters);
            return Result;
        }
        
        /// <summary>
        /// Forwarded by name to the wrapped object, and the result is returned unconverted.
        /// </summary>
        public virtual object InitializeLifetimeService()
        {
            System.Type typ = m_oThis.GetType();
            object[] Parameters = new System.Object[0];
            object Result;
            Result = typ.InvokeMember("InitializeLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, Parameters);
            return Result;
        }
        
        /// <summary>
        /// The result is cast to ObjRef, so any other returned type throws InvalidCastException.
        /// </summary>
        public virtual System.Runtime.Remoting.ObjRef CreateObjRef(System.Type requestedType)
        {
            System.Type typ = m_oThis.GetType();
            object[] Parameters = new System.Object[1];
            Parameters[0] = requestedType;
            object Result;
            Result = typ.InvokeMember("CreateObjRef", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, Parameters);
            return ((System.Runtime.Remoting.ObjRef)(Result));
        }
        
        /// <summary>
        /// This hides the inherited Equals, so collections and calls through an object reference
        /// keep reference equality on the wrapper. This version asks the wrapped object. A second
        /// AcadOle passed here is replaced by the handle it holds.
        /// </summary>
        public virtual bool Equals(object obj)
        {
            System.Type typ = m_oThis.GetType();
            object[] Parameters = new System.Object[1];
            Parameters[0] = obj is AcadOle ? ((AcadOle)obj).MirilixInteropHandle : obj;
            object Result;
            Result = typ.InvokeMember("Equals", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, Parameters);
            return ((bool)(Result));
        }
        
        /// <summary>
        /// This also hides the inherited member, so hash-based collections use the wrapper's
        /// inherited hash, not this forwarded one.
        /// </summary>
        public virtual int GetHashCode()
        {
            System.Type typ = m_oThis.GetType();
            object[] Parameters = new System.Object[0];
            object Result;
            Result = typ.InvokeMember("GetHashCode", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, Parameters);
            return ((int)(Result));
        }
        
        /// <summary>
        /// This returns whatever the wrapped object reports for GetType. The m_oThis.GetType calls
        /// elsewhere in this class are unaffected, because they bind to System.Object.GetType on an
        /// object-typed field.
        /// </summary>
        public virtual System.Type GetType()
        {
            System.Type typ = m_oThis.GetType();
            object[] Parameters = new System.Object[0];
            object Result;
            Result = typ.InvokeMember("GetType", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, Parameters);
            return ((System.Type)(Result));
        }
    }
}
