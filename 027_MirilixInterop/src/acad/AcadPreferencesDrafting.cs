/*
 * Wraps a late-bound drafting-preferences object, held as an untyped handle, and exposes its snap,
 * tracking and alignment settings as typed properties. Each accessor resolves its member by name
 * through Type.InvokeMember on the handle's runtime type at call time, casting results and boxing
 * new values, so the wrapper keeps no copy of any setting. The handle set by the constructor or by
 * the ObjectWrapper conversion can be swapped through MirilixInteropHandle. Equality and the
 * object-style methods at the end also work from that same handle.
 */
namespace Mirilix.Interop.acad
{
    [System.Runtime.InteropServices.GuidAttribute("715B87C5-3BC1-42A0-8E7E-F2DDDA8408BA")]
    public class AcadPreferencesDrafting : Mirilix.Interop.acad.InteropMirilixBase, Mirilix.Interop.acad.IAcadPreferencesDrafting
    {
        /// <summary>
        /// Read by every forwarding member at call time. A null value makes those members throw
        /// NullReferenceException at GetType.
        /// </summary>
        private object m_oThis;

        public static explicit operator AcadPreferencesDrafting (Mirilix.Interop.acad.ObjectWrapper obj)
        {
            return new AcadPreferencesDrafting (obj.Value);
        }
        
        /// <summary>
        /// Both-null and same-instance cases return true at the first test, and the object casts
        /// below keep the null checks from calling this operator again. For example, new
        /// AcadPreferencesDrafting(h) == new AcadPreferencesDrafting(h) passes neither early test
        /// and returns true because both hold h.
        /// </summary>
        public static bool operator == (AcadPreferencesDrafting a, AcadPreferencesDrafting b)
        {
            if (System.Object.ReferenceEquals(a, b))
            {
                return true;
            }
            
            if (((object) a == null) || ((object) b == null))
            {
                return false;
            }
            
            // MirilixInteropHandle is typed object, so this == is reference equality. Two
            // wrappers are equal only when they hold the very same handle reference, not merely
            // equal values.
            return a.MirilixInteropHandle == b.MirilixInteropHandle;
        }
        
        public static bool operator != (AcadPreferencesDrafting a, AcadPreferencesDrafting b)
        {
            return !(a == b);
        }
        
        /// <summary>
        /// Nothing is validated. The handle goes to the base constructor and into m_oThis, and only
        /// m_oThis is used by this class's members.
        /// </summary>
        public AcadPreferencesDrafting(object acadObjectHandle) : 
                base(acadObjectHandle)
        {
            this.m_oThis = acadObjectHandle;
        }
        
        public virtual Mirilix.Interop.acad.AcadApplication Application
        {
            get
            {
                System.Type type1 = this.m_oThis.GetType();
                object object1 = type1.InvokeMember("Application", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
                // A new AcadApplication is built on every read, so the results of two reads are
                // distinct objects even when they wrap the same underlying one.
                return new AcadApplication(object1);
            }
        }
        
        /// <summary>
        /// In this setting and every one below, the getter reads the named member and casts the
        /// result, and the setter sends the value as the single element of an argument array. A
        /// misspelt name fails only at run time, with an exception derived from
        /// MissingMemberException.
        /// </summary>
        public virtual bool AutoSnapMarker
        {
            get
            {
                System.Type type1 = this.m_oThis.GetType();
                object object1 = type1.InvokeMember("AutoSnapMarker", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
                return ((bool)(object1));
            }
            set
            {
                System.Type type1 = this.m_oThis.GetType();
                type1.InvokeMember("AutoSnapMarker", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {
                            value});
            }
        }
        
        public virtual bool AutoSnapMagnet
        {
            get
            {
                System.Type type1 = this.m_oThis.GetType();
                object object1 = type1.InvokeMember("AutoSnapMagnet", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
                return ((bool)(object1));
            }
            set
            {
                System.Type type1 = this.m_oThis.GetType();
                type1.InvokeMember("AutoSnapMagnet", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {
                            value});
            }
        }
        
        public virtual bool AutoSnapTooltip
        {
            get
            {
                System.Type type1 = this.m_oThis.GetType();
                object object1 = type1.InvokeMember("AutoSnapTooltip", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
                return ((bool)(object1));
            }
            set
            {
                System.Type type1 = this.m_oThis.GetType();
                type1.InvokeMember("AutoSnapTooltip", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {
                            value});
            }
        }
        
        public virtual bool AutoSnapAperture
        {
            get
            {
                System.Type type1 = this.m_oThis.GetType();
                object object1 = type1.InvokeMember("AutoSnapAperture", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
                return ((bool)(object1));
            }
            set
            {
                System.Type type1 = this.m_oThis.GetType();
                type1.InvokeMember("AutoSnapAperture", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {
                            value});
            }
        }
        
        /// <summary>
        /// The size is passed through as an int with no range check here. A returned value that is
        /// not a boxed int throws InvalidCastException.
        /// </summary>
        public virtual int AutoSnapApertureSize
        {
            get
            {
                System.Type type1 = this.m_oThis.GetType();
                object object1 = type1.InvokeMember("AutoSnapApertureSize", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
                return ((int)(object1));
            }
            set
            {
                System.Type type1 = this.m_oThis.GetType();
                type1.InvokeMember("AutoSnapApertureSize", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {
                            value});
            }
        }
        
        public virtual Mirilix.Interop.acad.AcColor AutoSnapMarkerColor
        {
            get
            {
                System.Type type1 = this.m_oThis.GetType();
                object object1 = type1.InvokeMember("AutoSnapMarkerColor", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
                // The returned object is cast straight to AcColor with no conversion step, so a
                // value that cast cannot accept throws InvalidCastException.
                return ((Mirilix.Interop.acad.AcColor)(object1));
            }
            set
            {
                System.Type type1 = this.m_oThis.GetType();
                type1.InvokeMember("AutoSnapMarkerColor", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {
                            value});
            }
        }
        
        public virtual int AutoSnapMarkerSize
        {
            get
            {
                System.Type type1 = this.m_oThis.GetType();
                object object1 = type1.InvokeMember("AutoSnapMarkerSize", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
                return ((int)(object1));
            }
            set
            {
                System.Type type1 = this.m_oThis.GetType();
                type1.InvokeMember("AutoSnapMarkerSize", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {
                            value});
            }
        }
        
        public virtual bool PolarTrackingVector
        {
            get
            {
                System.Type type1 = this.m_oThis.GetType();
                object object1 = type1.InvokeMember("PolarTrackingVector", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
                return ((bool)(object1));
            }
            set
            {
                System.Type type1 = this.m_oThis.GetType();
                type1.InvokeMember("PolarTrackingVector", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {
                            value});
            }
        }
        
        public virtual bool FullScreenTrackingVector
        {
            get
            {
                System.Type type1 = this.m_oThis.GetType();
                object object1 = type1.InvokeMember("FullScreenTrackingVector", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
                return ((bool)(object1));
            }
            set
            {
                System.Type type1 = this.m_oThis.GetType();
                type1.InvokeMember("FullScreenTrackingVector", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {
                            value});
            }
        }
        
        public virtual bool AutoTrackTooltip
        {
            get
            {
                System.Type type1 = this.m_oThis.GetType();
                object object1 = type1.InvokeMember("AutoTrackTooltip", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
                return ((bool)(object1));
            }
            set
            {
                System.Type type1 = this.m_oThis.GetType();
                type1.InvokeMember("AutoTrackTooltip", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {
                            value});
            }
        }
        
        public virtual Mirilix.Interop.acad.AcAlignmentPointAcquisition AlignmentPointAcquisition
        {
            get
            {
                System.Type type1 = this.m_oThis.GetType();
                object object1 = type1.InvokeMember("AlignmentPointAcquisition", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
                // The same direct cast applies to AcAlignmentPointAcquisition, and the setter
                // sends the value as given, with no check here.
                return ((Mirilix.Interop.acad.AcAlignmentPointAcquisition)(object1));
            }
            set
            {
                System.Type type1 = this.m_oThis.GetType();
                type1.InvokeMember("AlignmentPointAcquisition", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {
                            value});
            }
        }
        
        public virtual object MirilixInteropHandle
        {
            get
            {
                return this.m_oThis;
            }
            set
            {
                // Swapping the handle redirects all later calls, including ==, Equals and
                // GetHashCode, to the new object.
                this.m_oThis = value;
            }
        }
        
        /// <summary>
        /// These methods are declared virtual without override, so they hide the inherited members
        /// rather than overriding them. Only calls made through this class's type reach the
        /// forwarding versions.
        /// </summary>
        public virtual string ToString()
        {
            // m_oThis is typed object, so this is object's GetType and never the hiding method at
            // the end of the class.
            System.Type type1 = this.m_oThis.GetType();
            object[] object1 = new object[0];
            object object2 = type1.InvokeMember("ToString", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, object1);
            return ((string)(object2));
        }
        
        /// <summary>
        /// Lifetime and ObjRef calls succeed only when the handle's type has public methods with
        /// these names; otherwise InvokeMember throws.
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
        
        public virtual System.Runtime.Remoting.ObjRef CreateObjRef(System.Type requestedType)
        {
            System.Type type1 = this.m_oThis.GetType();
            object[] object1 = new object[1];
            object1[0] = requestedType;
            object object2 = type1.InvokeMember("CreateObjRef", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, object1);
            return ((System.Runtime.Remoting.ObjRef)(object2));
        }
        
        /// <summary>
        /// The argument is unwrapped to its handle when it is of this wrapper type. So
        /// w.Equals(other) and w.Equals(other.MirilixInteropHandle) both run the handle's Equals
        /// with the same argument.
        /// </summary>
        public virtual bool Equals(object obj)
        {
            System.Type type1 = this.m_oThis.GetType();
            object[] object1 = new object[1];
            object1[0] = obj is AcadPreferencesDrafting ? ((AcadPreferencesDrafting)obj).MirilixInteropHandle : obj;
            object object2 = type1.InvokeMember("Equals", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, object1);
            return ((bool)(object2));
        }
        
        /// <summary>
        /// Taking the hash from the handle keeps it consistent with Equals, which also defers to
        /// the handle.
        /// </summary>
        public virtual int GetHashCode()
        {
            System.Type type1 = this.m_oThis.GetType();
            object[] object1 = new object[0];
            object object2 = type1.InvokeMember("GetHashCode", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, object1);
            return ((int)(object2));
        }
        
        /// <summary>
        /// Reports the handle's type, not AcadPreferencesDrafting. Calling GetType through an
        /// object reference gives the wrapper's own type instead.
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
