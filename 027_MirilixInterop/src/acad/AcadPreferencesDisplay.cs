/*
 * Wraps a late-bound display-preferences object, held as an untyped handle, and exposes each of
 * its settings as a typed C# property. Every getter and setter looks the member up by name at run
 * time with Type.InvokeMember on the handle's runtime type, then casts the result or boxes the new
 * value. Nothing is cached, so each read returns the handle's current state. The handle comes from
 * the constructor or from the explicit conversion from ObjectWrapper, and it can be swapped
 * through MirilixInteropHandle, after which every member acts on the new object. The equality
 * operators compare wrappers by handle, and the object-style methods at the end forward by name to
 * the handle in the same way.
 */
namespace Mirilix.Interop.acad
{
    /// <summary>
    /// Supplies an explicit GUID for COM interop instead of one generated from the type's name.
    /// </summary>
    [System.Runtime.InteropServices.GuidAttribute("54CFD161-1607-45C6-A00C-5A8C09310218")]
    public class AcadPreferencesDisplay : Mirilix.Interop.acad.InteropMirilixBase, Mirilix.Interop.acad.IAcadPreferencesDisplay
    {
        /// <summary>
        /// The wrapped object, read by every member below at call time, so replacing it through
        /// MirilixInteropHandle redirects them all. If it is null, each member that forwards to it
        /// throws NullReferenceException at the GetType call, before any reflection happens.
        /// </summary>
        private object m_oThis;

        /// <summary>
        /// Builds a fresh wrapper around the ObjectWrapper's value. Two conversions of one
        /// ObjectWrapper therefore give distinct wrapper objects, which == still treats as equal
        /// when Value returns the same reference both times.
        /// </summary>
        public static explicit operator AcadPreferencesDisplay (Mirilix.Interop.acad.ObjectWrapper obj)
        {
            return new AcadPreferencesDisplay (obj.Value);
        }
        
        /// <summary>
        /// ReferenceEquals catches the same wrapper on both sides and also the case where both are
        /// null, which therefore compare equal.
        /// </summary>
        public static bool operator == (AcadPreferencesDisplay a, AcadPreferencesDisplay b)
        {
            if (System.Object.ReferenceEquals(a, b))
            {
                return true;
            }
            
            // Casting to object makes these null tests use reference comparison rather than
            // calling this operator again, which would recurse without end. Exactly one side is
            // null at this point, so the result is false.
            if (((object) a == null) || ((object) b == null))
            {
                return false;
            }
            
            // MirilixInteropHandle is typed object, so this comparison is reference equality on
            // the handles. Two wrappers around the same handle reference are equal even when the
            // wrappers themselves are distinct objects.
            return a.MirilixInteropHandle == b.MirilixInteropHandle;
        }
        
        /// <summary>
        /// Defined as the negation of == so the two operators can never disagree.
        /// </summary>
        public static bool operator != (AcadPreferencesDisplay a, AcadPreferencesDisplay b)
        {
            return !(a == b);
        }
        
        /// <summary>
        /// The handle is passed to the base constructor and also kept in m_oThis, and the members
        /// of this class use only m_oThis. No null check is made here, so a null handle surfaces
        /// later, at the first forwarded call.
        /// </summary>
        public AcadPreferencesDisplay(object acadObjectHandle) : 
                base(acadObjectHandle)
        {
            this.m_oThis = acadObjectHandle;
        }
        
        /// <summary>
        /// No setter is declared, so the application object cannot be replaced through this
        /// wrapper.
        /// </summary>
        public virtual Mirilix.Interop.acad.AcadApplication Application
        {
            get
            {
                System.Type type1 = this.m_oThis.GetType();
                object object1 = type1.InvokeMember("Application", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
                // Each read builds a new AcadApplication around whatever the handle returned, so
                // repeated reads give distinct wrapper objects even when the underlying object is
                // the same.
                return new AcadApplication(object1);
            }
        }
        
        /// <summary>
        /// Every property from here on follows one pattern. The getter asks the handle's runtime
        /// type to read the member with this exact name and casts the boxed result, and the setter
        /// packs the value into a one-element argument array for a SetProperty call. The string
        /// must match a member of the handle: a missing name raises an exception derived from
        /// MissingMemberException, and an error inside the member reaches the caller wrapped in
        /// TargetInvocationException.
        /// </summary>
        public virtual bool LayoutDisplayMargins
        {
            get
            {
                System.Type type1 = this.m_oThis.GetType();
                object object1 = type1.InvokeMember("LayoutDisplayMargins", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
                // The cast unboxes, so the handle must return a boxed bool; anything else throws
                // InvalidCastException.
                return ((bool)(object1));
            }
            set
            {
                System.Type type1 = this.m_oThis.GetType();
                // For example, setting this to true calls InvokeMember("LayoutDisplayMargins",
                // SetProperty, null, handle, new object[] { true }), with the bool boxed into the
                // array.
                type1.InvokeMember("LayoutDisplayMargins", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {
                            value});
            }
        }
        
        public virtual bool LayoutDisplayPaper
        {
            get
            {
                System.Type type1 = this.m_oThis.GetType();
                object object1 = type1.InvokeMember("LayoutDisplayPaper", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
                return ((bool)(object1));
            }
            set
            {
                System.Type type1 = this.m_oThis.GetType();
                type1.InvokeMember("LayoutDisplayPaper", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {
                            value});
            }
        }
        
        public virtual bool LayoutDisplayPaperShadow
        {
            get
            {
                System.Type type1 = this.m_oThis.GetType();
                object object1 = type1.InvokeMember("LayoutDisplayPaperShadow", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
                return ((bool)(object1));
            }
            set
            {
                System.Type type1 = this.m_oThis.GetType();
                type1.InvokeMember("LayoutDisplayPaperShadow", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {
                            value});
            }
        }
        
        public virtual bool LayoutShowPlotSetup
        {
            get
            {
                System.Type type1 = this.m_oThis.GetType();
                object object1 = type1.InvokeMember("LayoutShowPlotSetup", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
                return ((bool)(object1));
            }
            set
            {
                System.Type type1 = this.m_oThis.GetType();
                type1.InvokeMember("LayoutShowPlotSetup", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {
                            value});
            }
        }
        
        public virtual bool LayoutCreateViewport
        {
            get
            {
                System.Type type1 = this.m_oThis.GetType();
                object object1 = type1.InvokeMember("LayoutCreateViewport", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
                return ((bool)(object1));
            }
            set
            {
                System.Type type1 = this.m_oThis.GetType();
                type1.InvokeMember("LayoutCreateViewport", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {
                            value});
            }
        }
        
        public virtual bool DisplayScrollBars
        {
            get
            {
                System.Type type1 = this.m_oThis.GetType();
                object object1 = type1.InvokeMember("DisplayScrollBars", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
                return ((bool)(object1));
            }
            set
            {
                System.Type type1 = this.m_oThis.GetType();
                type1.InvokeMember("DisplayScrollBars", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {
                            value});
            }
        }
        
        public virtual bool DisplayScreenMenu
        {
            get
            {
                System.Type type1 = this.m_oThis.GetType();
                object object1 = type1.InvokeMember("DisplayScreenMenu", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
                return ((bool)(object1));
            }
            set
            {
                System.Type type1 = this.m_oThis.GetType();
                type1.InvokeMember("DisplayScreenMenu", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {
                            value});
            }
        }
        
        /// <summary>
        /// Integer settings pass through unchanged in both directions. No range is checked here, so
        /// any limits are for the handle to enforce when the setter runs.
        /// </summary>
        public virtual int CursorSize
        {
            get
            {
                System.Type type1 = this.m_oThis.GetType();
                object object1 = type1.InvokeMember("CursorSize", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
                // Unboxing to int needs a boxed int. A boxed short or double, for instance, throws
                // InvalidCastException rather than being converted.
                return ((int)(object1));
            }
            set
            {
                System.Type type1 = this.m_oThis.GetType();
                type1.InvokeMember("CursorSize", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {
                            value});
            }
        }
        
        public virtual int DockedVisibleLines
        {
            get
            {
                System.Type type1 = this.m_oThis.GetType();
                object object1 = type1.InvokeMember("DockedVisibleLines", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
                return ((int)(object1));
            }
            set
            {
                System.Type type1 = this.m_oThis.GetType();
                type1.InvokeMember("DockedVisibleLines", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {
                            value});
            }
        }
        
        public virtual bool ShowRasterImage
        {
            get
            {
                System.Type type1 = this.m_oThis.GetType();
                object object1 = type1.InvokeMember("ShowRasterImage", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
                return ((bool)(object1));
            }
            set
            {
                System.Type type1 = this.m_oThis.GetType();
                type1.InvokeMember("ShowRasterImage", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {
                            value});
            }
        }
        
        /// <summary>
        /// The color properties carry a uint whose layout is defined by the handle. This wrapper
        /// neither splits nor checks the number; it only boxes and unboxes it.
        /// </summary>
        public virtual uint GraphicsWinModelBackgrndColor
        {
            get
            {
                System.Type type1 = this.m_oThis.GetType();
                object object1 = type1.InvokeMember("GraphicsWinModelBackgrndColor", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
                return ((uint)(object1));
            }
            set
            {
                System.Type type1 = this.m_oThis.GetType();
                type1.InvokeMember("GraphicsWinModelBackgrndColor", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {
                            value});
            }
        }
        
        public virtual uint ModelCrosshairColor
        {
            get
            {
                System.Type type1 = this.m_oThis.GetType();
                object object1 = type1.InvokeMember("ModelCrosshairColor", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
                return ((uint)(object1));
            }
            set
            {
                System.Type type1 = this.m_oThis.GetType();
                type1.InvokeMember("ModelCrosshairColor", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {
                            value});
            }
        }
        
        public virtual uint GraphicsWinLayoutBackgrndColor
        {
            get
            {
                System.Type type1 = this.m_oThis.GetType();
                object object1 = type1.InvokeMember("GraphicsWinLayoutBackgrndColor", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
                return ((uint)(object1));
            }
            set
            {
                System.Type type1 = this.m_oThis.GetType();
                type1.InvokeMember("GraphicsWinLayoutBackgrndColor", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {
                            value});
            }
        }
        
        public virtual uint TextWinBackgrndColor
        {
            get
            {
                System.Type type1 = this.m_oThis.GetType();
                object object1 = type1.InvokeMember("TextWinBackgrndColor", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
                return ((uint)(object1));
            }
            set
            {
                System.Type type1 = this.m_oThis.GetType();
                type1.InvokeMember("TextWinBackgrndColor", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {
                            value});
            }
        }
        
        public virtual uint TextWinTextColor
        {
            get
            {
                System.Type type1 = this.m_oThis.GetType();
                object object1 = type1.InvokeMember("TextWinTextColor", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
                return ((uint)(object1));
            }
            set
            {
                System.Type type1 = this.m_oThis.GetType();
                type1.InvokeMember("TextWinTextColor", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {
                            value});
            }
        }
        
        public virtual uint LayoutCrosshairColor
        {
            get
            {
                System.Type type1 = this.m_oThis.GetType();
                object object1 = type1.InvokeMember("LayoutCrosshairColor", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
                return ((uint)(object1));
            }
            set
            {
                System.Type type1 = this.m_oThis.GetType();
                type1.InvokeMember("LayoutCrosshairColor", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {
                            value});
            }
        }
        
        public virtual uint AutoTrackingVecColor
        {
            get
            {
                System.Type type1 = this.m_oThis.GetType();
                object object1 = type1.InvokeMember("AutoTrackingVecColor", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
                return ((uint)(object1));
            }
            set
            {
                System.Type type1 = this.m_oThis.GetType();
                type1.InvokeMember("AutoTrackingVecColor", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {
                            value});
            }
        }
        
        /// <summary>
        /// A null string passes through in both directions: the getter's cast leaves null as null,
        /// and the setter sends null inside the argument array.
        /// </summary>
        public virtual string TextFont
        {
            get
            {
                System.Type type1 = this.m_oThis.GetType();
                object object1 = type1.InvokeMember("TextFont", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
                return ((string)(object1));
            }
            set
            {
                System.Type type1 = this.m_oThis.GetType();
                type1.InvokeMember("TextFont", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {
                            value});
            }
        }
        
        /// <summary>
        /// The setter sends the enum value boxed as given. The getter casts whatever comes back
        /// straight to AcTextFontStyle, with no check that it matches a named member.
        /// </summary>
        public virtual Mirilix.Interop.acad.AcTextFontStyle TextFontStyle
        {
            get
            {
                System.Type type1 = this.m_oThis.GetType();
                object object1 = type1.InvokeMember("TextFontStyle", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
                return ((Mirilix.Interop.acad.AcTextFontStyle)(object1));
            }
            set
            {
                System.Type type1 = this.m_oThis.GetType();
                type1.InvokeMember("TextFontStyle", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {
                            value});
            }
        }
        
        public virtual int TextFontSize
        {
            get
            {
                System.Type type1 = this.m_oThis.GetType();
                object object1 = type1.InvokeMember("TextFontSize", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
                return ((int)(object1));
            }
            set
            {
                System.Type type1 = this.m_oThis.GetType();
                type1.InvokeMember("TextFontSize", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {
                            value});
            }
        }
        
        public virtual int HistoryLines
        {
            get
            {
                System.Type type1 = this.m_oThis.GetType();
                object object1 = type1.InvokeMember("HistoryLines", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
                return ((int)(object1));
            }
            set
            {
                System.Type type1 = this.m_oThis.GetType();
                type1.InvokeMember("HistoryLines", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {
                            value});
            }
        }
        
        public virtual bool MaxAutoCADWindow
        {
            get
            {
                System.Type type1 = this.m_oThis.GetType();
                object object1 = type1.InvokeMember("MaxAutoCADWindow", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
                return ((bool)(object1));
            }
            set
            {
                System.Type type1 = this.m_oThis.GetType();
                type1.InvokeMember("MaxAutoCADWindow", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {
                            value});
            }
        }
        
        public virtual bool DisplayLayoutTabs
        {
            get
            {
                System.Type type1 = this.m_oThis.GetType();
                object object1 = type1.InvokeMember("DisplayLayoutTabs", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
                return ((bool)(object1));
            }
            set
            {
                System.Type type1 = this.m_oThis.GetType();
                type1.InvokeMember("DisplayLayoutTabs", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {
                            value});
            }
        }
        
        public virtual bool ImageFrameHighlight
        {
            get
            {
                System.Type type1 = this.m_oThis.GetType();
                object object1 = type1.InvokeMember("ImageFrameHighlight", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
                return ((bool)(object1));
            }
            set
            {
                System.Type type1 = this.m_oThis.GetType();
                type1.InvokeMember("ImageFrameHighlight", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {
                            value});
            }
        }
        
        public virtual bool TrueColorImages
        {
            get
            {
                System.Type type1 = this.m_oThis.GetType();
                object object1 = type1.InvokeMember("TrueColorImages", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
                return ((bool)(object1));
            }
            set
            {
                System.Type type1 = this.m_oThis.GetType();
                type1.InvokeMember("TrueColorImages", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {
                            value});
            }
        }
        
        public virtual int XRefFadeIntensity
        {
            get
            {
                System.Type type1 = this.m_oThis.GetType();
                object object1 = type1.InvokeMember("XRefFadeIntensity", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
                return ((int)(object1));
            }
            set
            {
                System.Type type1 = this.m_oThis.GetType();
                type1.InvokeMember("XRefFadeIntensity", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {
                            value});
            }
        }
        
        /// <summary>
        /// The raw object behind this wrapper, exposed so that callers and the equality operators
        /// can reach it directly.
        /// </summary>
        public virtual object MirilixInteropHandle
        {
            get
            {
                return this.m_oThis;
            }
            set
            {
                // Replacing the handle retargets every later property and method call on this
                // wrapper. Only this field changes; nothing is passed to the base class.
                this.m_oThis = value;
            }
        }
        
        /// <summary>
        /// These methods are declared virtual without override, so they hide the inherited members
        /// rather than overriding them. A call through a variable of this class's type runs the
        /// forwarding version, while a call through object or a base type runs the inherited one.
        /// Each forwards by name with an argument array sized to its parameters, which is empty
        /// here.
        /// </summary>
        public virtual string ToString()
        {
            // m_oThis is typed object, so this GetType is object's own method, not the one
            // declared at the end of the class, and the call cannot recurse.
            System.Type type1 = this.m_oThis.GetType();
            object[] object1 = new object[0];
            object object2 = type1.InvokeMember("ToString", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, object1);
            return ((string)(object2));
        }
        
        /// <summary>
        /// The lifetime-service and ObjRef methods are forwarded the same way. They succeed only
        /// when the handle's type has public methods with these names; otherwise InvokeMember
        /// throws.
        /// </summary>
        public virtual object GetLifetimeService()
        {
            System.Type type1 = this.m_oThis.GetType();
            object[] object1 = new object[0];
            object object2 = type1.InvokeMember("GetLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, object1);
            return object2;
        }
        
        public virtual object InitializeLifetimeService()
        {
            System.Type type1 = this.m_oThis.GetType();
            object[] object1 = new object[0];
            object object2 = type1.InvokeMember("InitializeLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, object1);
            return object2;
        }
        
        /// <summary>
        /// requestedType is passed as the only argument. The result is cast to ObjRef, so a null
        /// return stays null and a result of any other type throws InvalidCastException.
        /// </summary>
        public virtual System.Runtime.Remoting.ObjRef CreateObjRef(System.Type requestedType)
        {
            System.Type type1 = this.m_oThis.GetType();
            object[] object1 = new object[1];
            object1[0] = requestedType;
            object object2 = type1.InvokeMember("CreateObjRef", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, object1);
            return ((System.Runtime.Remoting.ObjRef)(object2));
        }
        
        /// <summary>
        /// Unwraps a wrapper argument to its handle, then lets the handle's own Equals decide. For
        /// example, with wrappers w1 and w2 around handles h1 and h2, w1.Equals(w2) runs
        /// h1.Equals(h2), and w1.Equals(h1) runs h1.Equals(h1).
        /// </summary>
        public virtual bool Equals(object obj)
        {
            System.Type type1 = this.m_oThis.GetType();
            object[] object1 = new object[1];
            // A null argument fails the is test and is forwarded as null. Any other non-wrapper
            // value is forwarded as it is, so a raw handle can be compared directly.
            object1[0] = obj is AcadPreferencesDisplay ? ((AcadPreferencesDisplay)obj).MirilixInteropHandle : obj;
            object object2 = type1.InvokeMember("Equals", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, object1);
            return ((bool)(object2));
        }
        
        /// <summary>
        /// The hash comes from the handle, which keeps it in step with Equals above, since the
        /// handle decides both.
        /// </summary>
        public virtual int GetHashCode()
        {
            System.Type type1 = this.m_oThis.GetType();
            object[] object1 = new object[0];
            object object2 = type1.InvokeMember("GetHashCode", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, object1);
            return ((int)(object2));
        }
        
        /// <summary>
        /// Returns the type reported by the handle's own GetType, not this wrapper's type. To get
        /// the wrapper's type, call GetType through an object reference, which reaches the
        /// inherited method.
        /// </summary>
        public virtual System.Type GetType()
        {
            System.Type type1 = this.m_oThis.GetType();
            object[] object1 = new object[0];
            object object2 = type1.InvokeMember("GetType", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, object1);
            return ((System.Type)(object2));
        }
    }
    
}
