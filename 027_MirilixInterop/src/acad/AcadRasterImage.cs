namespace Mirilix.Interop.acad {
    using System;
    
    
    /// <summary>
    /// Late-bound wrapper around a raster image object in a drawing. Each member calls the member
    /// of the same name on the wrapped object by reflection and converts the result to the declared
    /// type, either by cast or by building a new wrapper. ComSourceInterfaces exposes Modified as a
    /// COM event source for IAcadObjectEvents.
    /// </summary>
    [System.Runtime.InteropServices.Guid("DA96617B-1C7C-40D2-81E0-9A9AA20E02B0")]
    [System.Runtime.InteropServices.ComSourceInterfaces(typeof(IAcadObjectEvents))]
public class AcadRasterImage : InteropMirilixBase,
            Mirilix.Interop.acad.IAcadRasterImage, Mirilix.Interop.acad.IAcadEntity, Mirilix.Interop.acad.IAcadObject, Mirilix.Interop.acad.IAcadObjectEvents_Event
    {

                /// <summary>
                /// This is the drawing object that every member forwards to. The base class
                /// receives the same object in the constructor.
                /// </summary>
                object m_oThis;
      IAcadObjectEvents_EventProvider m_oEventProvider;

        /// <summary>
        /// The provider is created on first use from the object held at that moment. A later change
        /// to MirilixInteropHandle does not reach an existing provider, so its Modified notices
        /// keep coming from the first object.
        /// </summary>
        public IAcadObjectEvents_EventProvider EventProvider {
            get {
                if (m_oEventProvider==null)
                    m_oEventProvider = new IAcadObjectEvents_EventProvider(m_oThis);
                return m_oEventProvider;
            }
        }

        /// <summary>
        /// Both adding and removing a handler go through EventProvider, so even a removal on a
        /// fresh wrapper creates the provider.
        /// </summary>
        public event       IAcadObjectEvents_ModifiedEventHandler       Modified {
            add {
                EventProvider.Modified +=value;
            }
            remove {
                EventProvider.Modified -=value;
            }
        }




        /// <summary>
        /// obj.Value is wrapped without any check. A null obj throws NullReferenceException here,
        /// and a null Value gives a wrapper whose forwarded calls all throw.
        /// </summary>
        public static explicit operator AcadRasterImage( ObjectWrapper obj)
        {
            return new AcadRasterImage(obj.Value);
        }

        /// <summary>
        /// Two wrappers are equal when they hold the same drawing object. The handles are compared
        /// as object, so this is reference equality, not a call into the drawing object. Two nulls
        /// are equal; null and a wrapper are not.
        /// </summary>
        public static bool operator == ( AcadRasterImage  a, AcadRasterImage  b)
        {
            if (System.Object.ReferenceEquals(a , b) )
                return true;

            // The casts to object keep these null checks from calling this operator again and
            // recursing.
            if ((object) a==null ||  (object) b==null)
                return false;

            return a.MirilixInteropHandle == b.MirilixInteropHandle;
        }
        
        public static bool operator != ( AcadRasterImage  a, AcadRasterImage  b)
        {
            return !(a == b);
        }

        /// <summary>
        /// The handle is not checked. A null is accepted and only fails on the first forwarded
        /// call.
        /// </summary>
        public AcadRasterImage(object acadObjectHandle)
            : base(acadObjectHandle)
        {
            m_oThis= acadObjectHandle;
        }

        #region Interface: Mirilix.Interop.acad.IAcadRasterImage 
        
        /// <summary>
        /// Return the handle for the ObjectID for this object. (Read-only)
        /// </summary>
        public virtual System.String Handle {
            get {
                // Every member looks its name up on the runtime type of the wrapped object at call
                // time. A missing or misspelled name therefore fails only when called, with an
                // exception from InvokeMember, and never at compile time. A null m_oThis makes
                // this line throw NullReferenceException.
                Type  type = m_oThis.GetType();
                object val = type.InvokeMember("Handle", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                // A null result casts to null. Any non-string result throws InvalidCastException.
                return       (System.String)val;
            }
        }
        
        /// <summary>
        /// The type of this object as a string. (Read-only)
        /// </summary>
        public virtual System.String ObjectName {
            get {
                Type  type = m_oThis.GetType();
                object val = type.InvokeMember("ObjectName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return       (System.String)val;
            }
        }
        
        /// <summary>
        /// Object identifier. (Read-only)
        /// </summary>
        public virtual System.Int64 ObjectID {
            get {
                Type  type = m_oThis.GetType();
                object val = type.InvokeMember("ObjectID", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                // Unboxing needs a boxed Int64 exactly. A boxed Int32 from the drawing object
                // throws InvalidCastException rather than widening.
                return       (System.Int64)val;
            }
        }
        
        /// <summary>
        /// The application that created this object. (Read-only)
        /// </summary>
        public virtual System.Object Application {
            get {
                Type  type = m_oThis.GetType();
                object val = type.InvokeMember("Application", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return       val;
            }
        }
        
        /// <summary>
        /// Database that contains the object. (Read-only)
        /// </summary>
        public virtual Mirilix.Interop.acad.AcadDatabase Database {
            get {
                Type  type = m_oThis.GetType();
                object val = type.InvokeMember("Database", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                // A new wrapper is built on every read, so two reads give two distinct
                // AcadDatabase instances around whatever object the drawing returned.
                return     new Mirilix.Interop.acad.AcadDatabase   (val);
            }
        }
        
        /// <summary>
        /// Returns TRUE if the object has an associated extension dictionary. (Read-only)
        /// </summary>
        public virtual System.Boolean HasExtensionDictionary {
            get {
                Type  type = m_oThis.GetType();
                object val = type.InvokeMember("HasExtensionDictionary", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                // Unboxing needs a boxed Boolean. Any other type throws InvalidCastException.
                return       (System.Boolean)val;
            }
        }
        
        /// <summary>
        /// Retrieves the object id of the owner declared in the dwg file. (Read-only)
        /// </summary>
        public virtual System.Int64 OwnerID {
            get {
                Type  type = m_oThis.GetType();
                object val = type.InvokeMember("OwnerID", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return       (System.Int64)val;
            }
        }
        
        /// <summary>
        /// Document that contains this object. (Read-only)
        /// </summary>
        public virtual System.Object Document {
            get {
                Type  type = m_oThis.GetType();
                object val = type.InvokeMember("Document", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return       val;
            }
        }
        
        /// <summary>
        /// Color of this object.
        /// </summary>
        public virtual Mirilix.Interop.acad.AcadAcCmColor TrueColor {
            get {
                Type  type = m_oThis.GetType();
                object val = type.InvokeMember("TrueColor", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return     new Mirilix.Interop.acad.AcadAcCmColor   (val);
            }
            set {
                Type  type = m_oThis.GetType();

                // The setter sends the wrapped color object, not the AcadAcCmColor wrapper. A null
                // value throws NullReferenceException here before any call is made.
                type.InvokeMember("TrueColor", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value.MirilixInteropHandle });
            }
        }
        
        /// <summary>
        /// Layer associated with the object.
        /// </summary>
        public virtual System.String Layer {
            get {
                Type  type = m_oThis.GetType();
                object val = type.InvokeMember("Layer", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return       (System.String)val;
            }
            set {
                Type  type = m_oThis.GetType();

                type.InvokeMember("Layer", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }
        
        /// <summary>
        /// Linetype for the specified object.
        /// </summary>
        public virtual System.String Linetype {
            get {
                Type  type = m_oThis.GetType();
                object val = type.InvokeMember("Linetype", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return       (System.String)val;
            }
            set {
                Type  type = m_oThis.GetType();

                type.InvokeMember("Linetype", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }
        
        /// <summary>
        /// Linetype scale for the specified object.
        /// </summary>
        public virtual System.Double LinetypeScale {
            get {
                Type  type = m_oThis.GetType();
                object val = type.InvokeMember("LinetypeScale", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return       (System.Double)val;
            }
            set {
                Type  type = m_oThis.GetType();

                type.InvokeMember("LinetypeScale", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }
        
        /// <summary>
        /// Specifies whether the object is displayed.
        /// </summary>
        public virtual System.Boolean Visible {
            get {
                Type  type = m_oThis.GetType();
                object val = type.InvokeMember("Visible", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return       (System.Boolean)val;
            }
            set {
                Type  type = m_oThis.GetType();

                type.InvokeMember("Visible", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }
        
        /// <summary>
        /// Plot style name.
        /// </summary>
        public virtual System.String PlotStyleName {
            get {
                Type  type = m_oThis.GetType();
                object val = type.InvokeMember("PlotStyleName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return       (System.String)val;
            }
            set {
                Type  type = m_oThis.GetType();

                type.InvokeMember("PlotStyleName", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }
        
        /// <summary>
        /// Lineweight for the specified object.
        /// </summary>
        public virtual Mirilix.Interop.acad.ACAD_LWEIGHT Lineweight {
            get {
                Type  type = m_oThis.GetType();
                object val = type.InvokeMember("Lineweight", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                // The cast succeeds only when the boxed value is this enum or its underlying
                // integer type. Any other boxed type throws InvalidCastException.
                return       (Mirilix.Interop.acad.ACAD_LWEIGHT)val;
            }
            set {
                Type  type = m_oThis.GetType();

                type.InvokeMember("Lineweight", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }
        
        /// <summary>
        /// Transparency information for the object.
        /// </summary>
        public virtual System.String EntityTransparency {
            get {
                Type  type = m_oThis.GetType();
                object val = type.InvokeMember("EntityTransparency", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return       (System.String)val;
            }
            set {
                Type  type = m_oThis.GetType();

                type.InvokeMember("EntityTransparency", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }
        
        /// <summary>
        /// Collection of hyperlinks in the drawing object.
        /// </summary>
        public virtual Mirilix.Interop.acad.AcadHyperlinks Hyperlinks {
            get {
                Type  type = m_oThis.GetType();
                object val = type.InvokeMember("Hyperlinks", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                // Like Database, this builds a fresh AcadHyperlinks around the returned object on
                // each read.
                return     new Mirilix.Interop.acad.AcadHyperlinks   (val);
            }
        }
        
        /// <summary>
        /// The material assigned to this object.
        /// </summary>
        public virtual System.String Material {
            get {
                Type  type = m_oThis.GetType();
                object val = type.InvokeMember("Material", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return       (System.String)val;
            }
            set {
                Type  type = m_oThis.GetType();

                type.InvokeMember("Material", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }
        
        /// <summary>
        /// Returns a string denoting the specific entity of an object. (Read-only)
        /// </summary>
        public virtual System.String EntityName {
            get {
                Type  type = m_oThis.GetType();
                object val = type.InvokeMember("EntityName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return       (System.String)val;
            }
        }
        
        /// <summary>
        /// Entity type of this drawing object. (Read-only)
        /// </summary>
        public virtual System.Int32 EntityType {
            get {
                Type  type = m_oThis.GetType();
                object val = type.InvokeMember("EntityType", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return       (System.Int32)val;
            }
        }
        
        /// <summary>
        /// Color of the drawing object.
        /// </summary>
        public virtual Mirilix.Interop.acad.ACAD_COLOR color {
            get {
                Type  type = m_oThis.GetType();
                object val = type.InvokeMember("color", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return       (Mirilix.Interop.acad.ACAD_COLOR)val;
            }
            set {
                Type  type = m_oThis.GetType();

                type.InvokeMember("color", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }
        
        /// <summary>
        /// The brightness of the image object
        /// </summary>
        public virtual System.Int32 Brightness {
            get {
                Type  type = m_oThis.GetType();
                object val = type.InvokeMember("Brightness", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return       (System.Int32)val;
            }
            set {
                Type  type = m_oThis.GetType();

                // No range check happens here; the drawing object decides which values it accepts.
                // The same holds for Contrast and Fade.
                type.InvokeMember("Brightness", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }
        
        /// <summary>
        /// The contrast of the image object
        /// </summary>
        public virtual System.Int32 Contrast {
            get {
                Type  type = m_oThis.GetType();
                object val = type.InvokeMember("Contrast", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return       (System.Int32)val;
            }
            set {
                Type  type = m_oThis.GetType();

                type.InvokeMember("Contrast", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }
        
        /// <summary>
        /// The fade of the image object
        /// </summary>
        public virtual System.Int32 Fade {
            get {
                Type  type = m_oThis.GetType();
                object val = type.InvokeMember("Fade", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return       (System.Int32)val;
            }
            set {
                Type  type = m_oThis.GetType();

                type.InvokeMember("Fade", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }
        
        /// <summary>
        /// insertion point of the image
        /// </summary>
        public virtual System.Object Origin {
            // The insertion point is returned as the raw object the drawing gives back, with no
            // conversion.
            get {
                Type  type = m_oThis.GetType();
                object val = type.InvokeMember("Origin", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return       val;
            }
            // The value goes across unchanged. Its shape is whatever the drawing object accepts.
            set {
                Type  type = m_oThis.GetType();

                type.InvokeMember("Origin", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }
        
        /// <summary>
        /// angle the image is rotated in
        /// </summary>
        public virtual System.Double Rotation {
            get {
                Type  type = m_oThis.GetType();
                object val = type.InvokeMember("Rotation", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return       (System.Double)val;
            }
            set {
                Type  type = m_oThis.GetType();

                type.InvokeMember("Rotation", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }
        
        /// <summary>
        /// Scale factor on the width, 1.0 = full image
        /// </summary>
        public virtual System.Double ImageWidth {
            get {
                Type  type = m_oThis.GetType();
                object val = type.InvokeMember("ImageWidth", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return       (System.Double)val;
            }
            set {
                Type  type = m_oThis.GetType();

                type.InvokeMember("ImageWidth", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }
        
        /// <summary>
        /// Scale factor on the height, 1.0 = full image
        /// </summary>
        public virtual System.Double ImageHeight {
            get {
                Type  type = m_oThis.GetType();
                object val = type.InvokeMember("ImageHeight", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return       (System.Double)val;
            }
            set {
                Type  type = m_oThis.GetType();

                type.InvokeMember("ImageHeight", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }
        
        /// <summary>
        /// display name of image
        /// </summary>
        public virtual System.String Name {
            get {
                Type  type = m_oThis.GetType();
                object val = type.InvokeMember("Name", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return       (System.String)val;
            }
            set {
                Type  type = m_oThis.GetType();

                type.InvokeMember("Name", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }
        
        /// <summary>
        /// path to image file
        /// </summary>
        public virtual System.String ImageFile {
            get {
                Type  type = m_oThis.GetType();
                object val = type.InvokeMember("ImageFile", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return       (System.String)val;
            }
            set {
                Type  type = m_oThis.GetType();

                type.InvokeMember("ImageFile", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }
        
        /// <summary>
        /// Show or hide the image
        /// </summary>
        public virtual System.Boolean ImageVisibility {
            get {
                Type  type = m_oThis.GetType();
                object val = type.InvokeMember("ImageVisibility", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return       (System.Boolean)val;
            }
            set {
                Type  type = m_oThis.GetType();

                type.InvokeMember("ImageVisibility", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }
        
        /// <summary>
        /// Turn the clipping boundary on or off
        /// </summary>
        public virtual System.Boolean ClippingEnabled {
            get {
                Type  type = m_oThis.GetType();
                object val = type.InvokeMember("ClippingEnabled", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return       (System.Boolean)val;
            }
            set {
                Type  type = m_oThis.GetType();

                type.InvokeMember("ClippingEnabled", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }
        
        /// <summary>
        /// Turn transparency on or off
        /// </summary>
        public virtual System.Boolean transparency {
            get {
                Type  type = m_oThis.GetType();
                object val = type.InvokeMember("transparency", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return       (System.Boolean)val;
            }
            set {
                Type  type = m_oThis.GetType();

                type.InvokeMember("transparency", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }
        
        /// <summary>
        /// get the height in drawing units of the image (Read-only)
        /// </summary>
        public virtual System.Double Height {
            get {
                Type  type = m_oThis.GetType();
                object val = type.InvokeMember("Height", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return       (System.Double)val;
            }
        }
        
        /// <summary>
        /// get the width in drawing units of the image (Read-only)
        /// </summary>
        public virtual System.Double Width {
            get {
                Type  type = m_oThis.GetType();
                object val = type.InvokeMember("Width", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return       (System.Double)val;
            }
        }
        
        /// <summary>
        /// turn shown rotation by ANGLE reference on or off
        /// </summary>
        public virtual System.Boolean ShowRotation {
            get {
                Type  type = m_oThis.GetType();
                object val = type.InvokeMember("ShowRotation", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return       (System.Boolean)val;
            }
            set {
                Type  type = m_oThis.GetType();

                type.InvokeMember("ShowRotation", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }
        
        /// <summary>
        /// set a new scale for the reference image
        /// </summary>
        public virtual System.Double ScaleFactor {
            get {
                Type  type = m_oThis.GetType();
                object val = type.InvokeMember("ScaleFactor", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return       (System.Double)val;
            }
            set {
                Type  type = m_oThis.GetType();

                type.InvokeMember("ScaleFactor", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }
        
        /// <summary>
        /// The wrapped drawing object.
        /// </summary>
        public virtual System.Object MirilixInteropHandle {
            get {
                return m_oThis;
            }
            // Replacing the handle redirects every later forwarded call and changes what ==
            // compares. It does not rebind an EventProvider that already exists. Setting null
            // makes every later forwarded call throw.
            set {
                m_oThis = value;
            }
        }

        /// <summary>
        /// Sets clipping boundary for the raster image. This method replaces
        /// previously defined clipping boundary, if any.
        /// </summary>                
        /// <param name="boundry" type="object">
        /// <para>
        /// The vertices of the clipping boundary in the world coordinate system (double[]
        /// with X1, Y1, X2, Y2 ... coordinates in WCS).
        /// </para>
        /// </param>
        public virtual void ClipBoundary(object boundry) {
            // The boundary goes across unchanged, with no check on its shape. As the parameter doc
            // states, it is a flat double array of X,Y pairs in WCS. For example, a 10 by 5
            // rectangle at the origin is the eight values 0,0, 10,0, 10,5, 0,5.
            Type  type = m_oThis.GetType();

            type.InvokeMember("ClipBoundary", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[] {
                boundry});
        }
        /// <summary>
        /// Gets extended data of the specified type linked to this drawing
        /// object.
        /// </summary>                
        /// <param name="AppName" type="System.String">
        /// <para>
        /// The registered application name assigned to this extended data.
        /// </para>
        /// </param>
        /// <param name="XDataType" type="object">
        /// <para>
        /// The linked extended data type. This argument
        /// is filled with the dxf group codes of the extended data on return.
        /// </para>
        /// </param>
        /// <param name="XDataValue" type="object">
        /// <para>
        /// The extended data value. This
        /// argument is filled with the extended data values on return.
        /// </para>
        /// </param>
        public virtual void GetXData(string AppName, out object XDataType, out object XDataValue) {
            // C# requires out parameters to be assigned before they are read into args below. Null
            // is the value sent across, and it is what the caller gets if the call leaves the
            // slots as they were.
            XDataType = null;
            XDataValue = null;
            Type  type = m_oThis.GetType();
            object[] args;
            System.Reflection.ParameterModifier pm;
            System.Reflection.ParameterModifier[] parms;

            args = new object[] {
                AppName,
                XDataType,
                XDataValue};
            // The modifier covers all three arguments and marks the second and third as
            // by-reference. That lets the late-bound call write the extended data codes and values
            // back into the args array. Without it they would go across by value and nothing would
            // come back.
            pm = new System.Reflection.ParameterModifier(3);
            pm[1] = true;
            pm[2] = true;
            parms = new System.Reflection.ParameterModifier[1];
            parms[0] = pm;

            // CurrentCulture governs any conversion the binder applies to the arguments. A failure
            // inside the drawing object surfaces here as an exception from InvokeMember, and the
            // out parameters are then never copied from args.
            type.InvokeMember("GetXData", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args, parms, System.Globalization.CultureInfo.CurrentCulture,null);
            // The results are read from the args array, not from the out parameters. The call
            // replaces the array slots, and the caller only sees those values through these two
            // copies.
            XDataType = args[1];
            XDataValue = args[2];
        }
        /// <summary>
        /// Sets extended data to this drawing object.
        /// </summary>                
        /// <param name="XDataType" type="object">
        /// <para>
        /// The type of the extended data to be linked to this object.
        /// </para>
        /// </param>
        /// <param name="XDataValue" type="object">
        /// <para>
        /// The extended data value.
        /// </para>
        /// </param>
        public virtual void SetXData(object XDataType, object XDataValue) {
            Type  type = m_oThis.GetType();

            type.InvokeMember("SetXData", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[] {
                XDataType,
                XDataValue});
        }
        /// <summary>
        /// Deletes this drawing object.
        /// </summary>                
        public virtual void Delete() {
            // The wrapper keeps its handle afterwards. Nothing here marks it as deleted, so later
            // calls still go to the same object.
            Type  type = m_oThis.GetType();

            type.InvokeMember("Delete", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[] {
                });
        }
        /// <summary>
        /// Get the extension dictionary of the object.
        /// </summary>                
        /// <returns type="Mirilix.Interop.acad.AcadDictionary">
        /// <para>
        /// The extension dictionary for the object.
        /// </para> </returns>
        public virtual Mirilix.Interop.acad.AcadDictionary GetExtensionDictionary() {
            Type  type = m_oThis.GetType();

            object val = type.InvokeMember("GetExtensionDictionary", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[] {
                });
            // Each call wraps the returned dictionary object in a new AcadDictionary.
            return new Mirilix.Interop.acad.AcadDictionary   (val);
        }
        /// <summary>
        /// Removes a drawing object from the database.
        /// </summary>                
        public virtual void Erase() {
            // As with Delete, the handle stays in place after the call.
            Type  type = m_oThis.GetType();

            type.InvokeMember("Erase", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[] {
                });
        }
        /// <summary>
        /// Copies the drawing object and distributes the copies into a circular array
        /// around the specified center point.
        /// </summary>                
        /// <param name="NumberOfObjects" type="System.Int32">
        /// <para>
        /// The number of drawing objects to be created by rotating the selected object
        /// into a circular array.
        /// </para>
        /// </param>
        /// <param name="AngleToFill" type="System.Double">
        /// <para>
        /// The angle from the first instance of the selected object
        /// in the array to the last, in radians.
        /// </para>
        /// </param>
        /// <param name="CenterPoint" type="object">
        /// <para>
        /// The center point of the array.
        /// </para> </param>
        /// <returns type="System.Object">
        /// <para>
        /// The created copies of the object.
        /// </para> </returns>
        public virtual object ArrayPolar(int NumberOfObjects, double AngleToFill, object CenterPoint) {
            Type  type = m_oThis.GetType();

            // AngleToFill is in radians, so a half turn is Math.PI, about 3.14159. The copies come
            // back as the raw object from the drawing, not wrapped.
            object val = type.InvokeMember("ArrayPolar", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[] {
                NumberOfObjects,
                AngleToFill,
                CenterPoint});
            return val;
        }
        /// <summary>
        /// Copies the drawing object and distributes the copies into a rectangular array.
        /// </summary>                
        /// <param name="NumberOfRows" type="System.Int32">
        /// <para>
        /// The number of rows of drawing objects to be created
        /// in the resulting rectangular array.
        /// </para>
        /// </param>
        /// <param name="NumberOfColumns" type="System.Int32">
        /// <para>
        /// The number of columns of drawing objects to be created
        /// in the resulting rectangular array.
        /// </para>
        /// </param>
        /// <param name="NumberOfLevels" type="System.Int32">
        /// <para>
        /// The number of tiers of drawing objects to be created
        /// in the resulting rectangular array.
        /// </para>
        /// </param>
        /// <param name="DistBetweenRows" type="System.Double">
        /// <para>
        /// The distance between rows.
        /// </para>
        /// </param>
        /// <param name="DistBetweenCols" type="System.Double">
        /// <para>
        /// The distance between columns.
        /// </para>
        /// </param>
        /// <param name="DistBetweenLevels" type="System.Double">
        /// <para>
        /// The distance between tiers.
        /// </para>
        /// </param>
        /// <returns type="System.Object">
        /// <para>
        /// The created copies of the object.
        /// </para> </returns>
        public virtual object ArrayRectangular(int NumberOfRows, int NumberOfColumns, int NumberOfLevels, double DistBetweenRows, double DistBetweenCols, double DistBetweenLevels) {
            Type  type = m_oThis.GetType();

            // Rows, columns and levels multiply. With 3 rows, 4 columns and 1 level the grid has 3
            // by 4 = 12 positions.
            object val = type.InvokeMember("ArrayRectangular", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[] {
                NumberOfRows,
                NumberOfColumns,
                NumberOfLevels,
                DistBetweenRows,
                DistBetweenCols,
                DistBetweenLevels});
            return val;
        }
        /// <summary>
        /// Highlights or unhighlights the drawing object.
        /// </summary>                
        /// <param name="HighlightFlag" type="System.Boolean">
        /// <para>
        /// True highlights the specified object. False removes highlighting from the
        /// specified object.
        /// </para>
        /// </param>
        public virtual void Highlight(bool HighlightFlag) {
            Type  type = m_oThis.GetType();

            type.InvokeMember("Highlight", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[] {
                HighlightFlag});
        }
        /// <summary>
        /// Creates an exact copy of an object.
        /// </summary>                
        /// <returns type="System.Object">
        /// <para>
        /// A clone of the object is provided.
        /// </para> </returns>
        public virtual object Copy() {
            Type  type = m_oThis.GetType();

            // The copy comes back as the raw object from the drawing, not wrapped.
            object val = type.InvokeMember("Copy", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[] {
                });
            return val;
        }
        /// <summary>
        /// Relocates an object from one location to another.
        /// </summary>                
        /// <param name="FromPoint" type="object">
        /// <para>
        /// The base point of the move. </para> </param>
        /// <param name="ToPoint" type="object">
        /// <para>
        /// The second point of the move. </para> </param>
        public virtual void Move(object FromPoint, object ToPoint) {
            Type  type = m_oThis.GetType();

            // Only the difference between the points sets the shift. Moving from (1,1,0) to
            // (4,5,0) shifts the image by (3,4,0).
            type.InvokeMember("Move", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[] {
                FromPoint,
                ToPoint});
        }
        /// <summary>
        /// Rotates a drawing object about a base point.
        /// </summary>                
        /// <param name="BasePoint" type="object">
        /// <para>
        /// The base point. </para> </param>
        /// <param name="RotationAngle" type="System.Double">
        /// <para>
        /// The rotation angle. This is measured in radians.
        /// </para>
        /// </param>
        public virtual void Rotate(object BasePoint, double RotationAngle) {
            Type  type = m_oThis.GetType();

            // RotationAngle is in radians. A quarter turn of 90 degrees is Math.PI / 2, about
            // 1.5708.
            type.InvokeMember("Rotate", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[] {
                BasePoint,
                RotationAngle});
        }
        /// <summary>
        /// Performs a 3D axis rotation on a drawing object.
        /// </summary>                
        /// <param name="Point1" type="object">
        /// <para>
        /// One point defining the axis of rotation. </para>
        /// </param>
        /// <param name="Point2" type="object">
        /// <para>
        /// A second point on the rotation axis. </para> </param>
        /// <param name="RotationAngle" type="System.Double">
        /// <para>
        /// The angle of rotation given. This is measured in radians around an axis
        /// defined by Point1 and Point2.
        /// </para>
        /// </param>
        public virtual void Rotate3D(object Point1, object Point2, double RotationAngle) {
            Type  type = m_oThis.GetType();

            // The angle is in radians about the axis from Point1 to Point2.
            type.InvokeMember("Rotate3D", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[] {
                Point1,
                Point2,
                RotationAngle});
        }
        /// <summary>
        /// Creates a mirror image of the selected object.
        /// </summary>                
        /// <param name="Point1" type="object">
        /// <para>
        /// The start point of the reflection line. </para> </param>
        /// <param name="Point2" type="object">
        /// <para>
        /// The end point of the reflection line. </para> </param>
        /// <returns type="System.Object">
        /// <para>
        /// The reflected object is returned.
        /// </para> </returns>
        public virtual object Mirror(object Point1, object Point2) {
            Type  type = m_oThis.GetType();

            // The reflected object is returned raw, not wrapped.
            object val = type.InvokeMember("Mirror", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[] {
                Point1,
                Point2});
            return val;
        }
        /// <summary>
        /// Creates a mirror reflection of the selected object about a 3D plane. The
        /// plane is defined by three points.
        /// </summary>                
        /// <param name="Point1" type="object">
        /// <para>
        /// The first point on the mirror plane.
        /// </para>
        /// </param>
        /// <param name="Point2" type="object">
        /// <para>
        /// The second point on the mirror plane.
        /// </para>
        /// </param>
        /// <param name="point3" type="object">
        /// <para>
        /// The third point on the mirror plane.
        /// </para>
        /// </param>
        /// <returns type="System.Object">
        /// <para>
        /// The reflected object.
        /// </para> </returns>
        public virtual object Mirror3D(object Point1, object Point2, object point3) {
            Type  type = m_oThis.GetType();

            object val = type.InvokeMember("Mirror3D", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[] {
                Point1,
                Point2,
                point3});
            return val;
        }
        /// <summary>
        /// Applies a uniform scale factor to the drawing object.
        /// </summary>                
        /// <param name="BasePoint" type="object">
        /// <para>
        /// The base point from which the scaling is performed. </para> </param>
        /// <param name="ScaleFactor" type="System.Double">
        /// <para>
        /// The scale factor. A scale factor greater than 1 enlarges the object. A value
        /// between 0 and 1 reduces the size of the object.
        /// </para>
        /// </param>
        public virtual void ScaleEntity(object BasePoint, double ScaleFactor) {
            Type  type = m_oThis.GetType();

            // The scale is uniform about BasePoint. A factor of 2 doubles every distance from
            // BasePoint, and 0.5 halves it.
            type.InvokeMember("ScaleEntity", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[] {
                BasePoint,
                ScaleFactor});
        }
        /// <summary>
        /// Moves, scales, or rotates an object using a transformation matrix.
        /// </summary>                
        /// <param name="TransformationMatrix" type="object">
        /// <para>
        /// A transformation matrix that describes the move, scale, or rotation transformation,
        /// or a combination of the three.
        /// </para>
        /// </param>
        public virtual void TransformBy(object TransformationMatrix) {
            Type  type = m_oThis.GetType();

            type.InvokeMember("TransformBy", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[] {
                TransformationMatrix});
        }
        /// <summary>
        /// Updates the specified drawing object.
        /// </summary>                
        public virtual void Update() {
            Type  type = m_oThis.GetType();

            type.InvokeMember("Update", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[] {
                });
        }
        /// <summary>
        /// Returns the boundary box that completely encloses
        /// the drawing object.
        /// </summary>                
        /// <param name="MinPoint" type="object">
        /// <para>
        /// The lower-left-front corner of the box.
        /// </para>
        /// </param>
        /// <param name="MaxPoint" type="object">
        /// <para>
        /// The top-right-back corner of the box.
        /// </para>
        /// </param>
        public virtual void GetBoundingBox(out object MinPoint, out object MaxPoint) {
            // Required before the out parameters are read into args. Null is what is sent and what
            // stays if a slot is not written.
            MinPoint = null;
            MaxPoint = null;
            Type  type = m_oThis.GetType();
            object[] args;
            System.Reflection.ParameterModifier pm;
            System.Reflection.ParameterModifier[] parms;

            args = new object[] {
                MinPoint,
                MaxPoint};
            // Both arguments are marked by-reference, so the drawing object can fill args with the
            // two corner points. Dropping either flag loses that corner.
            pm = new System.Reflection.ParameterModifier(2);
            pm[0] = true;
            pm[1] = true;
            parms = new System.Reflection.ParameterModifier[1];
            parms[0] = pm;

            // The same late-bound pattern as GetXData. An error raised by the drawing object
            // becomes an exception here, and MinPoint and MaxPoint are not taken from args.
            type.InvokeMember("GetBoundingBox", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args, parms, System.Globalization.CultureInfo.CurrentCulture,null);
            // The corners come back as whatever the drawing object stored in the array slots. They
            // are handed on raw, without conversion to a point type.
            MinPoint = args[0];
            MaxPoint = args[1];
        }
        /// <summary>
        /// Returns the intersection points between objects.
        /// </summary>                
        /// <param name="IntersectObject" type="System.Object">
        /// <para>
        /// An object that intersects with this object.
        /// </para>
        /// </param>
        /// <param name="option" type="Mirilix.Interop.acad.AcExtendOption">
        /// <para>
        /// Specifies how the edges of the object are to be treated.
        /// </para>
        /// </param>
        /// <returns type="System.Object">
        /// <para>
        /// The coordinates of any intersections between the two objects.
        /// </para> </returns>
        public virtual object IntersectWith(object IntersectObject, Mirilix.Interop.acad.AcExtendOption option) {
            Type  type = m_oThis.GetType();

            // IntersectObject is sent as given and not unwrapped. The intersection coordinates
            // come back as the raw object the drawing returns.
            object val = type.InvokeMember("IntersectWith", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[] {
                IntersectObject,
                option});
            return val;
        }
        #endregion

        #region Interface: System.Object 
        
        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>                
        /// <returns type="System.String">
        /// </returns>
        public virtual string ToString() {
            Type  type = m_oThis.GetType();

            object val = type.InvokeMember("ToString", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[] {
                });
            // A null result casts to null; a non-string result throws InvalidCastException.
            return       (System.String)val;
        }
        /// <summary>
        /// Retrieves the current lifetime service object that controls the lifetime policy for this instance.
        /// </summary>                
        /// <returns type="System.Object">
        /// </returns>
        public virtual object GetLifetimeService() {
            Type  type = m_oThis.GetType();

            object val = type.InvokeMember("GetLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[] {
                });
            return val;
        }
        /// <summary>
        /// Obtains a lifetime service object to control the lifetime policy for this instance.
        /// </summary>                
        /// <returns type="System.Object">
        /// </returns>
        public virtual object InitializeLifetimeService() {
            Type  type = m_oThis.GetType();

            object val = type.InvokeMember("InitializeLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[] {
                });
            return val;
        }
        /// <summary>
        /// Creates an object that contains all the relevant information required to generate a proxy
        /// used to communicate with a remote object.
        /// </summary>                
        /// <param name="requestedType" type="System.Type">
        /// </param>
        /// <returns type="System.Runtime.Remoting.ObjRef">
        /// </returns>
        public virtual System.Runtime.Remoting.ObjRef CreateObjRef(System.Type requestedType) {
            Type  type = m_oThis.GetType();

            object val = type.InvokeMember("CreateObjRef", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[] {
                requestedType});
            // The result must be an ObjRef or null; any other type makes the cast throw.
            return       (System.Runtime.Remoting.ObjRef)val;
        }
        /// <summary>
        /// Determines whether the specified Object is equal to the current Object.
        /// </summary>                
        /// <param name="obj" type="System.Object">
        /// </param>
        /// <returns type="System.Boolean">
        /// </returns>
        public virtual bool Equals(object obj) {
            // Another wrapper is replaced by the handle it holds before obj goes to the drawing
            // object.
            Type  type = m_oThis.GetType();

            object val = type.InvokeMember("Equals", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[] {
                obj is AcadRasterImage ? ((AcadRasterImage)obj).MirilixInteropHandle : obj});
            return       (System.Boolean)val;
        }
        /// <summary>
        /// Serves as a hash function for a particular type, suitable for
        /// use in hashing algorithms and data structures like a hash table.
        /// </summary>                
        /// <returns type="System.Int32">
        /// </returns>
        public virtual int GetHashCode() {
            Type  type = m_oThis.GetType();

            object val = type.InvokeMember("GetHashCode", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[] {
                });
            // The hash comes from the drawing object's own member. Unboxing needs a boxed Int32.
            return       (System.Int32)val;
        }
        /// <summary>
        /// Gets the Type of the current instance.
        /// </summary>                
        /// <returns type="System.Type">
        /// </returns>
        public virtual System.Type GetType() {
            // m_oThis is typed as object, so this calls System.Object.GetType on the wrapped
            // object rather than this method, and does not recurse. The Type returned is the
            // result of the drawing object's own member of that name, looked up at call time.
            Type  type = m_oThis.GetType();

            object val = type.InvokeMember("GetType", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[] {
                });
            return       (System.Type)val;
        }
        #endregion
    }

}
