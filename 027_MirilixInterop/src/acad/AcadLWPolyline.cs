namespace Mirilix.Interop.acad
{
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.Remoting;
    using System.Reflection;
    using System.Globalization;


    /// <summary>
    /// COM component's coclass wrapper interface [ GUID: F191B69E-7593-4141-A8E9-2F197459B2FD ]
    /// </summary>
    /// <remarks>
    /// You should never need to call this Coclass interface directly. It is expected
    /// that this interface might be used in some internal .NET wrapper code used by classes
    /// within this interop wrapper library.
    /// </remarks>
    [GuidAttribute("F191B69E-7593-4141-A8E9-2F197459B2FD")]
    [ComSourceInterfaces(typeof(Mirilix.Interop.acad.IAcadObjectEvents))]
    public class AcadLWPolyline : InteropMirilixBase, IAcadLWPolyline, Mirilix.Interop.acad.IAcadObjectEvents_Event
    {
        /// <summary>
        /// Internal instance of the wrapped acad object. This is the object being wrapped.
        /// </summary>
        private object m_oThis = null;

        /// <summary>
        /// Internal store of the ConnectionPoint Event wrapper for this particular class type
        /// </summary>
        private IAcadObjectEvents_EventProvider m_oEventProvider = null;

        /// <summary>
        /// Internal access to the ConnectionPoint EventProvider wrapper object for this class.
        /// </summary>
        /// <remarks>
        /// You should never have to access this object directly unless you are debugging
        /// some low-level interop problem.
        /// </remarks>
        public IAcadObjectEvents_EventProvider EventProvider
        {
            get
            {
                // The provider is created on first access only. It binds to whatever m_oThis holds
                // at that moment, and assigning MirilixInteropHandle afterwards does not rebind
                // an existing provider.
                if (m_oEventProvider == null)
                {
                    // First access builds the provider around the wrapped object, not around this
                    // wrapper. Connection-point events then come from the underlying object
                    // itself.
                    m_oEventProvider = new IAcadObjectEvents_EventProvider(m_oThis);
                }
                
                return m_oEventProvider;
            }
        }
        
        
        /// <summary>
        /// Event triggered when the object is modified.
        /// </summary>
        public event Mirilix.Interop.acad.IAcadObjectEvents_ModifiedEventHandler Modified
        {
            add
            {
                // Subscribing through EventProvider, not the field, makes sure the provider exists
                // before the first handler is attached.
                EventProvider.Modified += value;
            }
            remove
            {
                // Removal goes through the same lazily created provider. Removing a handler before
                // any was added still creates the provider.
                EventProvider.Modified -= value;
            }
        }


        /// <summary>
        /// Allows for explicit conversion of a Mirilix ObjectWrapper to a AcadLWPolyline 
        /// </summary>
        /// <remarks>
        /// You should never have to call this method directly. It is provided as a public
        /// method only because it is required for some weird COM wrapper issue.
        /// </remarks>
        /// <param name="obj">ObjectWrapper to convert</param>
        /// <returns>AcadLWPolyline</returns>
        public static explicit operator AcadLWPolyline(ObjectWrapper obj)
        {
            // Wraps whatever obj.Value holds in a new wrapper. A null ObjectWrapper throws
            // NullReferenceException before any wrapper is built.
            return new AcadLWPolyline(obj.Value);
        }


        /// <summary>
        /// Allows for implicit testing of Mirilix ActiveX Wrapper Class equivalence.
        /// </summary>
        /// <remarks>
        /// You should never have to call this method directly. It is provided as a public
        /// method only because it is required for some weird COM wrapper issue.
        /// </remarks>
        /// <param name="a">AcadLWPolyline to compare</param>
        /// <param name="b">AcadLWPolyline to compare to</param>
        /// <returns>True if the pointers are the same</returns>
        public static bool operator ==(AcadLWPolyline a, AcadLWPolyline b)
        {
            // This also covers the case where both sides are null, which count as equal.
            if (object.ReferenceEquals(a, b))
                return true;

            // The casts to object make these plain reference checks. Comparing the typed operands
            // with == would call this operator again and recurse without end.
            if ((object)a == null || (object)b == null)
                return false;

            // Two different wrapper instances compare equal when they wrap the same underlying
            // object. For example, two AcadLWPolyline objects built from one handle give true
            // here, while ReferenceEquals on the wrappers gives false.
            return (a.MirilixInteropHandle == b.MirilixInteropHandle);
        }


        /// <summary>
        /// Allows for implicit testing of Mirilix ActiveX Wrapper Class difference.
        /// </summary>
        /// <remarks>
        /// You should never have to call this method directly. It is provided as a public
        /// method only because it is required for some weird COM wrapper issue.
        /// </remarks>
        /// <param name="a">AcadLWPolyline to compare</param>
        /// <param name="b">AcadLWPolyline to compare to</param>
        /// <returns>True if the pointers are different</returns>
        public static bool operator !=(AcadLWPolyline a, AcadLWPolyline b)
        {
            // Defined as the exact negation of ==, so the null and same-handle rules carry over
            // unchanged.
            return !(a == b);
        }


        /// <summary>
        /// Constructor wrapping an existing acad object
        /// </summary>
        /// <remarks>
        /// This constructor creates a .NET wrapper class around an acad object that
        /// has already been created.
        /// You should never need to call this constructor.
        /// </remarks>
        /// <param name="acadObjectHandle">acad object to wrap</param>
        public AcadLWPolyline(object acadObjectHandle) : base (acadObjectHandle)
        {
            // Holds the same handle that was passed to the base class. A null handle is accepted
            // here, but every later member call then fails with NullReferenceException at
            // m_oThis.GetType().
            m_oThis = (object)acadObjectHandle;
        }
        
        #region PROPERTIES

        /// <summary>
        /// Wrapper of the "Handle" property
        /// </summary>
        public virtual System.String Handle
        {        
            get
            {
                Type oType = m_oThis.GetType();
                // Every member follows this pattern. It gets the runtime type of the wrapped
                // object and calls the member by name through reflection, so a misspelled name
                // only fails at run time, with MissingMethodException or a similar error.
                object oHandle = oType.InvokeMember("Handle", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (System.String)oHandle;
            }    
        }

        /// <summary>
        /// Wrapper of the "ObjectName" property
        /// </summary>
        public virtual System.String ObjectName
        {        
            get
            {
                Type oType = m_oThis.GetType();
                object oObjectName = oType.InvokeMember("ObjectName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (System.String)oObjectName;
            }    
        }

        /// <summary>
        /// Wrapper of the "ObjectID" property
        /// </summary>
        public virtual System.Int64 ObjectID
        {        
            get
            {
                Type oType = m_oThis.GetType();
                object oObjectID = oType.InvokeMember("ObjectID", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                // This is an unboxing cast, so the result must be a boxed Int64 exactly. A boxed
                // Int32 would throw InvalidCastException even though the value would fit.
                return (System.Int64)oObjectID;
            }
        }

        /// <summary>
        /// Wrapper of the "Application" property
        /// </summary>
        public virtual object Application
        {        
            get
            {
                Type oType = m_oThis.GetType();
                object oApplication = oType.InvokeMember("Application", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return oApplication;
            }    
        }

        /// <summary>
        /// Wrapper of the "Database" property
        /// </summary>
        public virtual Mirilix.Interop.acad.AcadDatabase Database
        {        
            get
            {
                Type oType = m_oThis.GetType();
                object oDatabase = oType.InvokeMember("Database", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                // A new wrapper is built on every read, so two reads return different wrapper
                // instances around the returned object.
                return new AcadDatabase(oDatabase);
            }    
        }

        /// <summary>
        /// Wrapper of the "HasExtensionDictionary" property
        /// </summary>
        public virtual System.Boolean HasExtensionDictionary
        {        
            get
            {
                Type oType = m_oThis.GetType();
                object oHasExtensionDictionary = oType.InvokeMember("HasExtensionDictionary", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (System.Boolean)oHasExtensionDictionary;
            }    
        }

        /// <summary>
        /// Wrapper of the "OwnerID" property
        /// </summary>
        public virtual System.Int64 OwnerID
        {        
            get
            {
                Type oType = m_oThis.GetType();
                object oOwnerID = oType.InvokeMember("OwnerID", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (System.Int64)oOwnerID;
            }
        }

        /// <summary>
        /// Wrapper of the "Document" property
        /// </summary>
        public virtual object Document
        {        
            get
            {
                Type oType = m_oThis.GetType();
                object oDocument = oType.InvokeMember("Document", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return oDocument;
            }    
        }

        /// <summary>
        /// Wrapper of the "TrueColor" property
        /// </summary>
        public virtual Mirilix.Interop.acad.AcadAcCmColor TrueColor
        {        
            get
            {
                Type oType = m_oThis.GetType();
                object oTrueColor = oType.InvokeMember("TrueColor", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return new AcadAcCmColor(oTrueColor);
            }    
            set
            {
              Type oType = m_oThis.GetType();
              // The raw wrapped object is passed, not the wrapper, because the late-bound setter
              // receives the COM-side color object. A null value throws NullReferenceException
              // before the call is made.
              oType.InvokeMember("TrueColor", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {value.MirilixInteropHandle});
            }
        }

        /// <summary>
        /// Wrapper of the "Layer" property
        /// </summary>
        public virtual System.String Layer
        {        
            get
            {
                Type oType = m_oThis.GetType();
                object oLayer = oType.InvokeMember("Layer", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (System.String)oLayer;
            }    
            set
            {
              Type oType = m_oThis.GetType();
              oType.InvokeMember("Layer", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {value});
            }
        }

        /// <summary>
        /// Wrapper of the "Linetype" property
        /// </summary>
        public virtual System.String Linetype
        {        
            get
            {
                Type oType = m_oThis.GetType();
                object oLinetype = oType.InvokeMember("Linetype", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (System.String)oLinetype;
            }    
            set
            {
              Type oType = m_oThis.GetType();
              oType.InvokeMember("Linetype", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {value});
            }
        }

        /// <summary>
        /// Wrapper of the "LinetypeScale" property
        /// </summary>
        public virtual System.Double LinetypeScale
        {        
            get
            {
                Type oType = m_oThis.GetType();
                object oLinetypeScale = oType.InvokeMember("LinetypeScale", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (System.Double)oLinetypeScale;
            }    
            set
            {
              Type oType = m_oThis.GetType();
              oType.InvokeMember("LinetypeScale", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {value});
            }
        }

        /// <summary>
        /// Wrapper of the "Visible" property
        /// </summary>
        public virtual System.Boolean Visible
        {        
            get
            {
                Type oType = m_oThis.GetType();
                object oVisible = oType.InvokeMember("Visible", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (System.Boolean)oVisible;
            }    
            set
            {
              Type oType = m_oThis.GetType();
              oType.InvokeMember("Visible", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {value});
            }
        }

        /// <summary>
        /// Wrapper of the "PlotStyleName" property
        /// </summary>
        public virtual System.String PlotStyleName
        {        
            get
            {
                Type oType = m_oThis.GetType();
                object oPlotStyleName = oType.InvokeMember("PlotStyleName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (System.String)oPlotStyleName;
            }    
            set
            {
              Type oType = m_oThis.GetType();
              oType.InvokeMember("PlotStyleName", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {value});
            }
        }

        /// <summary>
        /// Wrapper of the "Lineweight" property
        /// </summary>
        public virtual Mirilix.Interop.acad.ACAD_LWEIGHT Lineweight
        {        
            get
            {
                Type oType = m_oThis.GetType();
                object oLineweight = oType.InvokeMember("Lineweight", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (Mirilix.Interop.acad.ACAD_LWEIGHT)oLineweight;
            }    
            set
            {
              Type oType = m_oThis.GetType();
              oType.InvokeMember("Lineweight", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {value});
            }
        }

        /// <summary>
        /// Wrapper of the "EntityTransparency" property
        /// </summary>
        public virtual System.String EntityTransparency
        {        
            get
            {
                Type oType = m_oThis.GetType();
                object oEntityTransparency = oType.InvokeMember("EntityTransparency", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (System.String)oEntityTransparency;
            }    
            set
            {
              Type oType = m_oThis.GetType();
              oType.InvokeMember("EntityTransparency", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {value});
            }
        }

        /// <summary>
        /// Wrapper of the "Hyperlinks" property
        /// </summary>
        public virtual Mirilix.Interop.acad.AcadHyperlinks Hyperlinks
        {        
            get
            {
                Type oType = m_oThis.GetType();
                object oHyperlinks = oType.InvokeMember("Hyperlinks", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                // A new collection wrapper is built on each read. Keep one reference if the same
                // wrapper instance is needed across calls.
                return new AcadHyperlinks(oHyperlinks);
            }    
        }

        /// <summary>
        /// Wrapper of the "Material" property
        /// </summary>
        public virtual System.String Material
        {        
            get
            {
                Type oType = m_oThis.GetType();
                object oMaterial = oType.InvokeMember("Material", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (System.String)oMaterial;
            }    
            set
            {
              Type oType = m_oThis.GetType();
              oType.InvokeMember("Material", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {value});
            }
        }

        /// <summary>
        /// Wrapper of the "EntityName" property
        /// </summary>
        public virtual System.String EntityName
        {        
            get
            {
                Type oType = m_oThis.GetType();
                object oEntityName = oType.InvokeMember("EntityName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (System.String)oEntityName;
            }    
        }

        /// <summary>
        /// Wrapper of the "EntityType" property
        /// </summary>
        public virtual System.Int32 EntityType
        {        
            get
            {
                Type oType = m_oThis.GetType();
                object oEntityType = oType.InvokeMember("EntityType", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (System.Int32)oEntityType;
            }
        }

        /// <summary>
        /// Wrapper of the "color" property
        /// </summary>
        public virtual Mirilix.Interop.acad.ACAD_COLOR color
        {        
            get
            {
                Type oType = m_oThis.GetType();
                object oColor = oType.InvokeMember("color", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (Mirilix.Interop.acad.ACAD_COLOR)oColor;
            }    
            set
            {
              Type oType = m_oThis.GetType();
              oType.InvokeMember("color", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {value});
            }
        }

        /// <summary>
        /// Wrapper of the "Coordinates" property
        /// </summary>
        public virtual object Coordinates
        {        
            get
            {
                Type oType = m_oThis.GetType();
                object oCoordinates = oType.InvokeMember("Coordinates", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return oCoordinates;
            }    
            set
            {
              Type oType = m_oThis.GetType();
              // The value is passed through as given, with no conversion or validation. Its shape
              // has to be whatever the wrapped object's setter accepts.
              oType.InvokeMember("Coordinates", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {value});
            }
        }

        /// <summary>
        /// Wrapper of the "Normal" property
        /// </summary>
        public virtual object Normal
        {        
            get
            {
                Type oType = m_oThis.GetType();
                object oNormal = oType.InvokeMember("Normal", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return oNormal;
            }    
            set
            {
              Type oType = m_oThis.GetType();
              oType.InvokeMember("Normal", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {value});
            }
        }

        /// <summary>
        /// Wrapper of the "Thickness" property
        /// </summary>
        public virtual System.Double Thickness
        {        
            get
            {
                Type oType = m_oThis.GetType();
                object oThickness = oType.InvokeMember("Thickness", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (System.Double)oThickness;
            }    
            set
            {
              Type oType = m_oThis.GetType();
              oType.InvokeMember("Thickness", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {value});
            }
        }

        /// <summary>
        /// Wrapper of the "ConstantWidth" property
        /// </summary>
        public virtual System.Double ConstantWidth
        {        
            get
            {
                Type oType = m_oThis.GetType();
                object oConstantWidth = oType.InvokeMember("ConstantWidth", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (System.Double)oConstantWidth;
            }    
            set
            {
              Type oType = m_oThis.GetType();
              oType.InvokeMember("ConstantWidth", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {value});
            }
        }

        /// <summary>
        /// Wrapper of the "Elevation" property
        /// </summary>
        public virtual System.Double Elevation
        {        
            get
            {
                Type oType = m_oThis.GetType();
                object oElevation = oType.InvokeMember("Elevation", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (System.Double)oElevation;
            }    
            set
            {
              Type oType = m_oThis.GetType();
              oType.InvokeMember("Elevation", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {value});
            }
        }

        /// <summary>
        /// Wrapper of the "Area" property
        /// </summary>
        public virtual System.Double Area
        {        
            get
            {
                Type oType = m_oThis.GetType();
                object oArea = oType.InvokeMember("Area", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (System.Double)oArea;
            }
        }

        /// <summary>
        /// Wrapper of the "Coordinate" property
        /// </summary>
        public virtual object Coordinate
        {        
            get
            {
                Type oType = m_oThis.GetType();
                object oCoordinate = oType.InvokeMember("Coordinate", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return oCoordinate;
            }    
            set
            {
              Type oType = m_oThis.GetType();
              oType.InvokeMember("Coordinate", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {value});
            }
        }

        /// <summary>
        /// Wrapper of the "Coordinate" property for the vertex at Index
        /// </summary>
        object IAcadLWPolyline.this[int Index]
        {
            get
            {
                Type oType = m_oThis.GetType();
                return oType.InvokeMember("Coordinate", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new object[] {Index});
            }
            set
            {
              Type oType = m_oThis.GetType();
              oType.InvokeMember("Coordinate", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {Index, value});
            }
        }

        /// <summary>
        /// Wrapper of the "Closed" property
        /// </summary>
        public virtual System.Boolean Closed
        {        
            get
            {
                Type oType = m_oThis.GetType();
                object oClosed = oType.InvokeMember("Closed", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (System.Boolean)oClosed;
            }    
            set
            {
              Type oType = m_oThis.GetType();
              oType.InvokeMember("Closed", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {value});
            }
        }

        /// <summary>
        /// Wrapper of the "LinetypeGeneration" property
        /// </summary>
        public virtual System.Boolean LinetypeGeneration
        {        
            get
            {
                Type oType = m_oThis.GetType();
                object oLinetypeGeneration = oType.InvokeMember("LinetypeGeneration", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (System.Boolean)oLinetypeGeneration;
            }    
            set
            {
              Type oType = m_oThis.GetType();
              oType.InvokeMember("LinetypeGeneration", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {value});
            }
        }

        /// <summary>
        /// Wrapper of the "Length" property
        /// </summary>
        public virtual System.Double Length
        {        
            get
            {
                Type oType = m_oThis.GetType();
                object oLength = oType.InvokeMember("Length", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (System.Double)oLength;
            }
        }
        /// <summary>
        /// Wrapper of the "MirilixInteropHandle" property
        /// </summary>
        /// <remarks>
        /// This is not really a property on the wrapped object, but is manually added to all
        /// .NET Interop wrapper classes to facilitate some internal functionality.
        /// 
        /// This will always return the underlying wrapped object to the user.
        /// </remarks>
        public virtual object MirilixInteropHandle
        {
            get
            {
                return m_oThis;
            }
            set
            {
                // Replaces the wrapped object for every later property and method call. The event
                // provider is not rebuilt, and it keeps the object it was created with.
                m_oThis = value;
            }
        }
        #endregion

        #region METHODS

        /// <summary>
        /// Wrapper of the "Offset(double Distance)" method.
        /// </summary>
        public virtual object Offset (double Distance)
        {
            Type oType = m_oThis.GetType();
            // Every argument array is rebuilt on each call, so nothing is shared between calls.
            object[] aobjParams = new object[]{Distance};
            // The result is returned untyped and is not wrapped in any class from this library.
            object oResult = oType.InvokeMember("Offset", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, aobjParams);
            return oResult;
        }
        

        /// <summary>
        /// Wrapper of the "GetXData(string AppName, out object XDataType, out object XDataValue)" method.
        /// </summary>
        public virtual void GetXData (string AppName, out object XDataType, out object XDataValue)
        {
            // Out parameters must be assigned before they can be placed in the argument array. The
            // nulls are placeholders that the by-reference call overwrites.
            XDataType = null;
            XDataValue = null;
            Type oType = m_oThis.GetType();
            object[] aobjParams = new object[]{AppName, XDataType, XDataValue};
            // Marks which argument slots are passed by reference. Only slots 1 and 2 (XDataType
            // and XDataValue) are flagged, so the late-bound call can write results back into
            // aobjParams, while AppName in slot 0 goes by value. Without these flags the results
            // would not come back and both out values would stay null.
            ParameterModifier oModifiers = new ParameterModifier(3);
            oModifiers[1] = true;
            oModifiers[2] = true;
            ParameterModifier[] aoModifiers = new ParameterModifier[1] { oModifiers };
            // CurrentCulture is given to the default binder for any argument conversion. Passing
            // null for named parameters means the arguments are matched by position only.
            oType.InvokeMember("GetXData", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, aobjParams, aoModifiers, System.Globalization.CultureInfo.CurrentCulture, null);
            // The results are read back out of the argument array, not from the locals. The locals
            // were only copied into the array as placeholders. Slot indexes must match the array
            // built above: 0 is AppName, 1 is XDataType and 2 is XDataValue.
            XDataType = aobjParams[(int)1];
            XDataValue = aobjParams[(int)2];
        }

        /// <summary>
        /// Wrapper of the "SetXData(object XDataType, object XDataValue)" method.
        /// </summary>
        public virtual void SetXData (object XDataType, object XDataValue)
        {
            Type oType = m_oThis.GetType();
            object[] aobjParams = new object[]{XDataType, XDataValue};
            // Both arrays are passed by value. Any length matching between type codes and values
            // is left to the wrapped object.
            oType.InvokeMember("SetXData", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, aobjParams);
        }





        /// <summary>
        /// Wrapper of the "Delete()" method.
        /// </summary>
        public virtual void Delete ()
        {
            Type oType = m_oThis.GetType();
            object[] aobjParams = new object[]{};
            // Delete and Erase are separate late-bound calls by name. This wrapper does not treat
            // one as an alias for the other.
            oType.InvokeMember("Delete", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, aobjParams);
        }
        

        /// <summary>
        /// Wrapper of the "GetExtensionDictionary()" method.
        /// </summary>
        public virtual AcadDictionary GetExtensionDictionary ()
        {
            Type oType = m_oThis.GetType();
            object[] aobjParams = new object[]{};
            object oResult = oType.InvokeMember("GetExtensionDictionary", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, aobjParams);
            // A new AcadDictionary wrapper is built around whatever the call returns, on every
            // call.
            return new AcadDictionary(oResult);
        }

        /// <summary>
        /// Wrapper of the "Erase()" method.
        /// </summary>
        public virtual void Erase ()
        {
            Type oType = m_oThis.GetType();
            object[] aobjParams = new object[]{};
            oType.InvokeMember("Erase", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, aobjParams);
        }
        

        /// <summary>
        /// Wrapper of the "ArrayPolar(int NumberOfObjects, double AngleToFill, object CenterPoint)" method.
        /// </summary>
        public virtual object ArrayPolar (int NumberOfObjects, double AngleToFill, object CenterPoint)
        {
            Type oType = m_oThis.GetType();
            object[] aobjParams = new object[]{NumberOfObjects, AngleToFill, CenterPoint};
            object oResult = oType.InvokeMember("ArrayPolar", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, aobjParams);
            return oResult;
        }
        

        /// <summary>
        /// Wrapper of the "ArrayRectangular(int NumberOfRows, int NumberOfColumns, int NumberOfLevels, double DistBetweenRows, double DistBetweenCols, double DistBetweenLevels)" method.
        /// </summary>
        public virtual object ArrayRectangular (int NumberOfRows, int NumberOfColumns, int NumberOfLevels, double DistBetweenRows, double DistBetweenCols, double DistBetweenLevels)
        {
            Type oType = m_oThis.GetType();
            object[] aobjParams = new object[]{NumberOfRows, NumberOfColumns, NumberOfLevels, DistBetweenRows, DistBetweenCols, DistBetweenLevels};
            object oResult = oType.InvokeMember("ArrayRectangular", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, aobjParams);
            return oResult;
        }
        

        /// <summary>
        /// Wrapper of the "Highlight(bool HighlightFlag)" method.
        /// </summary>
        public virtual void Highlight (bool HighlightFlag)
        {
            Type oType = m_oThis.GetType();
            object[] aobjParams = new object[]{HighlightFlag};
            oType.InvokeMember("Highlight", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, aobjParams);
        }
        

        /// <summary>
        /// Wrapper of the "Copy()" method.
        /// </summary>
        public virtual object Copy ()
        {
            Type oType = m_oThis.GetType();
            object[] aobjParams = new object[]{};
            object oResult = oType.InvokeMember("Copy", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, aobjParams);
            return oResult;
        }
        

        /// <summary>
        /// Wrapper of the "Move(object FromPoint, object ToPoint)" method.
        /// </summary>
        public virtual void Move (object FromPoint, object ToPoint)
        {
            Type oType = m_oThis.GetType();
            object[] aobjParams = new object[]{FromPoint, ToPoint};
            oType.InvokeMember("Move", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, aobjParams);
        }
        

        /// <summary>
        /// Wrapper of the "Rotate(object BasePoint, double RotationAngle)" method.
        /// </summary>
        public virtual void Rotate (object BasePoint, double RotationAngle)
        {
            Type oType = m_oThis.GetType();
            object[] aobjParams = new object[]{BasePoint, RotationAngle};
            oType.InvokeMember("Rotate", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, aobjParams);
        }
        

        /// <summary>
        /// Wrapper of the "Rotate3D(object Point1, object Point2, double RotationAngle)" method.
        /// </summary>
        public virtual void Rotate3D (object Point1, object Point2, double RotationAngle)
        {
            Type oType = m_oThis.GetType();
            object[] aobjParams = new object[]{Point1, Point2, RotationAngle};
            oType.InvokeMember("Rotate3D", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, aobjParams);
        }
        

        /// <summary>
        /// Wrapper of the "Mirror(object Point1, object Point2)" method.
        /// </summary>
        public virtual object Mirror (object Point1, object Point2)
        {
            Type oType = m_oThis.GetType();
            object[] aobjParams = new object[]{Point1, Point2};
            object oResult = oType.InvokeMember("Mirror", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, aobjParams);
            return oResult;
        }
        

        /// <summary>
        /// Wrapper of the "Mirror3D(object Point1, object Point2, object point3)" method.
        /// </summary>
        public virtual object Mirror3D (object Point1, object Point2, object point3)
        {
            Type oType = m_oThis.GetType();
            object[] aobjParams = new object[]{Point1, Point2, point3};
            object oResult = oType.InvokeMember("Mirror3D", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, aobjParams);
            return oResult;
        }
        

        /// <summary>
        /// Wrapper of the "ScaleEntity(object BasePoint, double ScaleFactor)" method.
        /// </summary>
        public virtual void ScaleEntity (object BasePoint, double ScaleFactor)
        {
            Type oType = m_oThis.GetType();
            object[] aobjParams = new object[]{BasePoint, ScaleFactor};
            oType.InvokeMember("ScaleEntity", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, aobjParams);
        }
        

        /// <summary>
        /// Wrapper of the "TransformBy(object TransformationMatrix)" method.
        /// </summary>
        public virtual void TransformBy (object TransformationMatrix)
        {
            Type oType = m_oThis.GetType();
            object[] aobjParams = new object[]{TransformationMatrix};
            oType.InvokeMember("TransformBy", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, aobjParams);
        }

        /// <summary>
        /// Wrapper of the "Update()" method.
        /// </summary>
        public virtual void Update ()
        {
            Type oType = m_oThis.GetType();
            object[] aobjParams = new object[]{};
            oType.InvokeMember("Update", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, aobjParams);
        }
        

        /// <summary>
        /// Wrapper of the "GetBoundingBox(out object MinPoint, out object MaxPoint)" method.
        /// </summary>
        public virtual void GetBoundingBox (out object MinPoint, out object MaxPoint)
        {
            // Placeholders only. Out parameters need a value before they can go into the argument
            // array.
            MinPoint = null;
            MaxPoint = null;
            Type oType = m_oThis.GetType();
            object[] aobjParams = new object[]{MinPoint, MaxPoint};
            // Both slots are flagged by reference because MinPoint and MaxPoint are pure outputs.
            // Nothing is passed by value to GetBoundingBox.
            ParameterModifier oModifiers = new ParameterModifier(2);
            oModifiers[0] = true;
            oModifiers[1] = true;
            ParameterModifier[] aoModifiers = new ParameterModifier[1] { oModifiers };
            // Same by-reference call pattern as GetXData. The modifiers array has one entry
            // covering all arguments of this single call.
            oType.InvokeMember("GetBoundingBox", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, aobjParams, aoModifiers, System.Globalization.CultureInfo.CurrentCulture, null);
            // Read back from the argument array, which the call filled in. Each point comes back
            // as an untyped object, and no conversion or null check is done here.
            MinPoint = aobjParams[(int)0];
            MaxPoint = aobjParams[(int)1];
        }
        

        /// <summary>
        /// Wrapper of the "IntersectWith(object IntersectObject, AcExtendOption option)" method.
        /// </summary>
        public virtual object IntersectWith (object IntersectObject, Mirilix.Interop.acad.AcExtendOption option)
        {
            Type oType = m_oThis.GetType();
            object[] aobjParams = new object[]{IntersectObject, option};
            object oResult = oType.InvokeMember("IntersectWith", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, aobjParams);
            return oResult;
        }
        

        /// <summary>
        /// Wrapper of the "AddVertex(int Index, object vertex)" method.
        /// </summary>
        public virtual void AddVertex (int Index, object vertex)
        {
            Type oType = m_oThis.GetType();
            object[] aobjParams = new object[]{Index, vertex};
            // Index and vertex are forwarded as given. Any range checking is left to the wrapped
            // object.
            oType.InvokeMember("AddVertex", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, aobjParams);
        }
        

        /// <summary>
        /// Wrapper of the "Explode()" method.
        /// </summary>
        public virtual object Explode ()
        {
            Type oType = m_oThis.GetType();
            object[] aobjParams = new object[]{};
            object oResult = oType.InvokeMember("Explode", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, aobjParams);
            return oResult;
        }
        

        /// <summary>
        /// Wrapper of the "GetBulge(int Index)" method.
        /// </summary>
        public virtual System.Double GetBulge (int Index)
        {
            Type oType = m_oThis.GetType();
            object[] aobjParams = new object[]{Index};
            object oResult = oType.InvokeMember("GetBulge", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, aobjParams);
            // Unboxing cast. GetBulge must return a boxed double for this index, or
            // InvalidCastException is thrown.
            return (System.Double)oResult;
        }
        

        /// <summary>
        /// Wrapper of the "SetBulge(int Index, double bulge)" method.
        /// </summary>
        public virtual void SetBulge (int Index, double bulge)
        {
            Type oType = m_oThis.GetType();
            object[] aobjParams = new object[]{Index, bulge};
            oType.InvokeMember("SetBulge", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, aobjParams);
        }
        

        /// <summary>
        /// Wrapper of the "GetWidth(int Index, out double StartWidth, out double EndWidth)" method.
        /// </summary>
        public virtual void GetWidth (int Index, out double StartWidth, out double EndWidth)
        {
            // The zeros are placeholders so the out parameters can be copied into the argument
            // array. The real widths come back through slots 1 and 2 after the call.
            StartWidth = 0;
            EndWidth = 0;
            Type oType = m_oThis.GetType();
            object[] aobjParams = new object[]{Index, StartWidth, EndWidth};
            // Slot 0 (Index) goes by value. Slots 1 and 2 are flagged by reference so StartWidth
            // and EndWidth are written back into aobjParams.
            ParameterModifier oModifiers = new ParameterModifier(3);
            oModifiers[1] = true;
            oModifiers[2] = true;
            ParameterModifier[] aoModifiers = new ParameterModifier[1] { oModifiers };
            oType.InvokeMember("GetWidth", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, aobjParams, aoModifiers, System.Globalization.CultureInfo.CurrentCulture, null);
            // These are unboxing casts, so they succeed only if the returned slot holds a boxed
            // double. A null or a value of any other boxed type throws InvalidCastException or
            // NullReferenceException here, after the call has already run.
            StartWidth = (System.Double)aobjParams[(int)1];
            EndWidth = (System.Double)aobjParams[(int)2];
        }
        

        /// <summary>
        /// Wrapper of the "SetWidth(int Index, double StartWidth, double EndWidth)" method.
        /// </summary>
        public virtual void SetWidth (int Index, double StartWidth, double EndWidth)
        {
            Type oType = m_oThis.GetType();
            object[] aobjParams = new object[]{Index, StartWidth, EndWidth};
            oType.InvokeMember("SetWidth", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, aobjParams);
        }


        /// <summary>
        /// Wrapper of the "ToString()" method.
        /// </summary>
        public new virtual System.String ToString ()
        {
            // Hides rather than overrides Object.ToString. String formatting and concatenation
            // through an object reference use the base implementation, not this forwarding call.
            Type oType = m_oThis.GetType();
            object[] aobjParams = new object[]{};
            object oResult = oType.InvokeMember("ToString", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, aobjParams);
            return (System.String)oResult;
        }
        

        /// <summary>
        /// Wrapper of the "GetLifetimeService()" method.
        /// </summary>
        public virtual object GetLifetimeService ()
        {
            Type oType = m_oThis.GetType();
            object[] aobjParams = new object[]{};
            // Forwarded to the wrapped object by name through late binding, like every other
            // method here. Nothing about lifetime is handled in this wrapper.
            object oResult = oType.InvokeMember("GetLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, aobjParams);
            return oResult;
        }
        

        /// <summary>
        /// Wrapper of the "InitializeLifetimeService()" method.
        /// </summary>
        public virtual object InitializeLifetimeService ()
        {
            Type oType = m_oThis.GetType();
            object[] aobjParams = new object[]{};
            object oResult = oType.InvokeMember("InitializeLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, aobjParams);
            return oResult;
        }
        

        /// <summary>
        /// Wrapper of the "CreateObjRef(Type requestedType)" method.
        /// </summary>
        public virtual System.Runtime.Remoting.ObjRef CreateObjRef (System.Type requestedType)
        {
            Type oType = m_oThis.GetType();
            object[] aobjParams = new object[]{requestedType};
            // The result is cast to ObjRef. A null result passes through as null, and a result of
            // any other type throws InvalidCastException.
            object oResult = oType.InvokeMember("CreateObjRef", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, aobjParams);
            return (System.Runtime.Remoting.ObjRef)oResult;
        }
        

        /// <summary>
        /// Wrapper of the "Equals(object obj)" method.
        /// </summary>
        public new virtual System.Boolean Equals (object obj)
        {
            // Declared with new, so it hides Object.Equals rather than overriding it. Code that
            // calls Equals through an object reference, including hash-based collections, uses the
            // base implementation and not this forwarding one.
            Type oType = m_oThis.GetType();
            object[] aobjParams = new object[]{obj is AcadLWPolyline ? ((AcadLWPolyline)obj).MirilixInteropHandle : obj};
            // Another wrapper is replaced by its MirilixInteropHandle before the argument is
            // passed.
            object oResult = oType.InvokeMember("Equals", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, aobjParams);
            return (System.Boolean)oResult;
        }
        

        /// <summary>
        /// Wrapper of the "GetHashCode()" method.
        /// </summary>
        public new virtual System.Int32 GetHashCode ()
        {
            // Hides rather than overrides Object.GetHashCode, so dictionaries and hash sets keyed
            // on this wrapper do not call it.
            Type oType = m_oThis.GetType();
            object[] aobjParams = new object[]{};
            object oResult = oType.InvokeMember("GetHashCode", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, aobjParams);
            return (System.Int32)oResult;
        }


        /// <summary>
        /// Wrapper of the "GetType()" method.
        /// </summary>
        public new virtual System.Type GetType ()
        {
            // This calls System.Object.GetType on the wrapped object, not the hiding method below,
            // because m_oThis is typed as object. The same holds for every m_oThis.GetType() call
            // in this class.
            Type oType = m_oThis.GetType();
            object[] aobjParams = new object[]{};
            // Asks the wrapped object for its own type by late-bound name, then unboxes it. A
            // non-Type result throws InvalidCastException.
            object oResult = oType.InvokeMember("GetType", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, aobjParams);
            return (Type)oResult;
        }
        #endregion    
    }
}
