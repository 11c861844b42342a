using System;
using System.Runtime.InteropServices;
using System.Reflection;

namespace Mirilix.Interop.acad
{
    #region Context ID's
    //8D12A15C-0373-4ADF-A96F-F7C591873E6E
#if REPEATS_ACAD_9 // this interface is declared in full (ComImport, type-library Guid) in Mirilix.Interop.acad.IAcadSplineToSweptSurface.cs; built there once
    [System.Runtime.InteropServices.Guid("8D12A15C-0373-4ADF-A96F-F7C591873E6E")]
    public interface IAcadSubEntity
    {
        /// <summary>
        /// Each member mirrors a native property or method of the same name, and only color can be
        /// set.
        /// </summary>
        string ObjectName { get; }
        AcadAcCmColor color { get; set; }
        string Layer { get; }
        string Linetype { get; }
        double LinetypeScale { get; }
        string PlotStyleName { get; }
        ACAD_LWEIGHT Lineweight { get; }
        AcadHyperlinks Hyperlinks { get; }
        void OnModified();
    }
#endif
    //EE76E4F5-116C-4A4E-A629-B4FFE25E69BD
    [System.Runtime.InteropServices.Guid("EE76E4F5-116C-4A4E-A629-B4FFE25E69BD")]
    public class AcadSubEntity : InteropMirilixBase, IAcadSubEntity
    {
        /// <summary>
        /// Wraps one native sub-entity and forwards each member to it by name at run time. A null
        /// obj throws NullReferenceException when Value is read.
        /// </summary>
        public static explicit operator AcadSubEntity(ObjectWrapper obj)
        {
            return new AcadSubEntity(obj.Value);
        }

        public static bool operator ==(AcadSubEntity a, AcadSubEntity b)
        {
            // Two references to the same wrapper, including both null, are equal. If exactly one
            // is null the result is false, so no handle is ever read from a null wrapper.
            if (!object.ReferenceEquals(a, b))
            {
                // The casts to object keep these null tests from calling this operator again
                // through !=, which would recurse without end.
                if (((object)a != null) && ((object)b != null))
                {
                    // Handles are typed object, so this is a reference test. It is true only when
                    // both wrappers hold the very same native object, not two objects the native
                    // side would call equal.
                    return (a.MirilixInteropHandle == b.MirilixInteropHandle);
                }
                else return false;
            }
            else return true;
        }
        public static bool operator !=(AcadSubEntity a, AcadSubEntity b)
        {
            return !(a == b);
        }
        
        
        private object m_oThis;
        /// <summary>
        /// The handle is kept here as well as passed to the base, and every late-bound call below
        /// goes to this copy. Nothing here rejects a null handle; member calls would then throw
        /// NullReferenceException at GetType.
        /// </summary>
        public AcadSubEntity(object acadObjectHandle) : base(acadObjectHandle) {m_oThis=acadObjectHandle;}
        public virtual string ObjectName {
            get { 
				// When the handle is a COM object, GetType yields the generic runtime wrapper type
				// and InvokeMember dispatches by name through IDispatch. A misspelled or absent
				// member fails only when the call runs.
				System.Type t = m_oThis.GetType();
                object ret= t.InvokeMember("ObjectName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new object[] { });
                // The (string) cast accepts a null return but throws InvalidCastException for any
                // non-string value.
                return (string) ret;
			} 
		}
        public virtual AcadAcCmColor color {
            get { 
				System.Type t = m_oThis.GetType();
                object ret= t.InvokeMember("color", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new object[] { });
                // Each read builds a new wrapper around the returned native object, so two reads
                // give two distinct wrapper instances.
                return new AcadAcCmColor (ret);
			} 
			set {
				System.Type t = m_oThis.GetType();
				// The raw handle inside the colour wrapper is what gets passed. A null value
				// throws NullReferenceException before any native call is made.
				t.InvokeMember("color", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value.MirilixInteropHandle});
			}
		}
        public virtual string Layer {
            get { 
				System.Type t = m_oThis.GetType();
                object ret= t.InvokeMember("Layer", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new object[] { });
                return (string) ret;
			} 
		}
        public virtual string Linetype {
            get { 
				System.Type t = m_oThis.GetType();
                object ret= t.InvokeMember("Linetype", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new object[] { });
                return (string) ret;
			} 
		}
        public virtual double LinetypeScale {
            get { 
				System.Type t = m_oThis.GetType();
                object ret= t.InvokeMember("LinetypeScale", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new object[] { });
                // Unboxing needs exactly a boxed double. A boxed float or int coming back from the
                // native side throws InvalidCastException.
                return (double) ret;
			} 
		}
        public virtual string PlotStyleName {
            get { 
				System.Type t = m_oThis.GetType();
                object ret= t.InvokeMember("PlotStyleName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new object[] { });
                return (string) ret;
			} 
		}
        public virtual ACAD_LWEIGHT Lineweight {
            get { 
				System.Type t = m_oThis.GetType();
                object ret= t.InvokeMember("Lineweight", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new object[] { });
                // Unboxing to the enum works only for a boxed value of the enum itself or of its
                // underlying integer type. Anything else throws InvalidCastException.
                return (ACAD_LWEIGHT) ret;
			} 
		}
        public virtual AcadHyperlinks Hyperlinks {
            get { 
				System.Type t = m_oThis.GetType();
                object ret= t.InvokeMember("Hyperlinks", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new object[] { });
                // A new wrapper is built on every read, the same as for color.
                return new AcadHyperlinks (ret);
			} 
		}
		public virtual object MirilixInteropHandle 
		{	
			// Setting this retargets every later call and changes what == compares for this
			// wrapper.
			get {return m_oThis;}	set{m_oThis = value;}
		}
        public virtual void OnModified() {
			System.Type t = m_oThis.GetType();
			t.InvokeMember("OnModified", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[] { });
		}
        public virtual string ToString() {
			System.Type t = m_oThis.GetType();
			// The text comes from the native object's ToString, not from this wrapper.
			object ret = t.InvokeMember("ToString", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[] { });
			return (string) ret;
		}
        public virtual object GetLifetimeService() {
			System.Type t = m_oThis.GetType();
			// Forwarded by name, and the result is returned uncast.
			object ret = t.InvokeMember("GetLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[] { });
			return ret;
		}
        public virtual object InitializeLifetimeService() {
			System.Type t = m_oThis.GetType();
			object ret = t.InvokeMember("InitializeLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[] { });
			return ret;
		}
        public virtual System.Runtime.Remoting.ObjRef CreateObjRef(System.Type requestedType) {
			System.Type t = m_oThis.GetType();
			// requestedType is handed to the native object unchanged, and the result must be an
			// ObjRef or the cast throws.
			object ret = t.InvokeMember("CreateObjRef", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[] { requestedType});
			return (System.Runtime.Remoting.ObjRef) ret;
		}
        public virtual bool Equals(object obj) {
			System.Type t = m_oThis.GetType();
			// Another wrapper is replaced by the handle it holds before the argument reaches the
			// native object, and the answer comes from the native side rather than from the
			// reference test used by ==.
			object ret = t.InvokeMember("Equals", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[] { obj is AcadSubEntity ? ((AcadSubEntity)obj).MirilixInteropHandle : obj});
			return (bool) ret;
		}
        public virtual int GetHashCode() {
			System.Type t = m_oThis.GetType();
			// The hash is whatever the native object returns for GetHashCode invoked by name.
			object ret = t.InvokeMember("GetHashCode", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[] { });
			return (int) ret;
		}
        public virtual System.Type GetType() {
			System.Type t = m_oThis.GetType();
			// Reports the type the native object returns from its own GetType member invoked by
			// name, not this wrapper's type.
			object ret = t.InvokeMember("GetType", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[] { });
			return (System.Type) ret;
		}
    }
    #endregion

    #region Context ID's
    //E1AB8D4E-4EC9-4D1E-B4F9-13EEC5098487
#if REPEATS_ACAD_9 // this interface is declared in full (ComImport, type-library Guid) in Mirilix.Interop.acad.IAcadSplineToSweptSurface.cs; built there once
    [System.Runtime.InteropServices.Guid("E1AB8D4E-4EC9-4D1E-B4F9-13EEC5098487")]
    public interface IAcadSubEntSolidFace
    {
        /// <summary>
        /// The same members as IAcadSubEntity plus Material, which is settable along with color.
        /// </summary>
        string ObjectName { get; } //READ ONLY
        AcadAcCmColor color { get; set; }
        string Layer { get; } //READ ONLY
        string Linetype { get; } //READ ONLY
        double LinetypeScale { get; } //READ ONLY
        string PlotStyleName { get; } //READ ONLY
        ACAD_LWEIGHT Lineweight { get; } //READ ONLY
        AcadHyperlinks Hyperlinks { get; } //READ ONLY
        string Material { get; set; }
        void OnModified();
    }
#endif
    //E1AB8D4E-4EC9-4D1E-B4F9-13EEC5098487
    [System.Runtime.InteropServices.Guid("E1AB8D4E-4EC9-4D1E-B4F9-13EEC5098487")]
    public class AcadSubEntSolidFace : InteropMirilixBase, IAcadSubEntSolidFace, IAcadSubEntity
    {
        /// <summary>
        /// The same forwarding wrapper as AcadSubEntity with Material added. One set of public
        /// members satisfies both this interface and IAcadSubEntity.
        /// </summary>
        public static explicit operator AcadSubEntSolidFace(ObjectWrapper obj)
        {
            return new AcadSubEntSolidFace(obj.Value);
        }

        public static bool operator ==(AcadSubEntSolidFace a, AcadSubEntSolidFace b)
        {
            if (!object.ReferenceEquals(a, b))
            {
                if (((object)a != null) && ((object)b != null))
                {
                    // The same reference test as AcadSubEntity: equal only when both wrappers hold
                    // the same native object.
                    return (a.MirilixInteropHandle == b.MirilixInteropHandle);
                }
                else return false;
            }
            else return true;
        }
        public static bool operator !=(AcadSubEntSolidFace a, AcadSubEntSolidFace b)
        {
            return !(a == b);
        }
        
        
        private object m_oThis;
        /// <summary>
        /// The handle is kept in this class's own field, and a null handle fails only at the first
        /// member call.
        /// </summary>
        public AcadSubEntSolidFace(object acadObjectHandle) : base(acadObjectHandle) {m_oThis=acadObjectHandle;}
        public virtual string ObjectName {
            get { 
				System.Type t = m_oThis.GetType();
                object ret= t.InvokeMember("ObjectName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new object[] { });
                return (string) ret;
			} 
		}
        public virtual AcadAcCmColor color {
            get { 
				System.Type t = m_oThis.GetType();
                object ret= t.InvokeMember("color", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new object[] { });
                return new AcadAcCmColor (ret);
			} 
			set {
				System.Type t = m_oThis.GetType();
				// The colour handle is passed as in AcadSubEntity, and a null value throws before
				// the call.
				t.InvokeMember("color", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value.MirilixInteropHandle});
			}
		}
        public virtual string Layer {
            get { 
				System.Type t = m_oThis.GetType();
                object ret= t.InvokeMember("Layer", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new object[] { });
                return (string) ret;
			} 
		}
        public virtual string Linetype {
            get { 
				System.Type t = m_oThis.GetType();
                object ret= t.InvokeMember("Linetype", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new object[] { });
                return (string) ret;
			} 
		}
        public virtual double LinetypeScale {
            get { 
				System.Type t = m_oThis.GetType();
                object ret= t.InvokeMember("LinetypeScale", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new object[] { });
                // Throws InvalidCastException unless the native side returns a boxed double.
                return (double) ret;
			} 
		}
        public virtual string PlotStyleName {
            get { 
				System.Type t = m_oThis.GetType();
                object ret= t.InvokeMember("PlotStyleName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new object[] { });
                return (string) ret;
			} 
		}
        public virtual ACAD_LWEIGHT Lineweight {
            get { 
				System.Type t = m_oThis.GetType();
                object ret= t.InvokeMember("Lineweight", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new object[] { });
                return (ACAD_LWEIGHT) ret;
			} 
		}
        public virtual AcadHyperlinks Hyperlinks {
            get { 
				System.Type t = m_oThis.GetType();
                object ret= t.InvokeMember("Hyperlinks", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new object[] { });
                return new AcadHyperlinks (ret);
			} 
		}
        public virtual string Material {
            get { 
				System.Type t = m_oThis.GetType();
                object ret= t.InvokeMember("Material", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new object[] { });
                return (string) ret;
			} 
			set {
				System.Type t = m_oThis.GetType();
				// The string goes over unchanged, and a null value is passed on as null rather
				// than rejected here.
				t.InvokeMember("Material", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value});
			}
		}
		public virtual object MirilixInteropHandle 
		{	
			// Changing the handle redirects all later calls and what == compares.
			get {return m_oThis;}	set{m_oThis = value;}
		}
        public virtual void OnModified() {
			System.Type t = m_oThis.GetType();
			t.InvokeMember("OnModified", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[] { });
		}
        public virtual string ToString() {
			System.Type t = m_oThis.GetType();
			object ret = t.InvokeMember("ToString", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[] { });
			return (string) ret;
		}
        public virtual object GetLifetimeService() {
			System.Type t = m_oThis.GetType();
			object ret = t.InvokeMember("GetLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[] { });
			return ret;
		}
        public virtual object InitializeLifetimeService() {
			System.Type t = m_oThis.GetType();
			object ret = t.InvokeMember("InitializeLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[] { });
			return ret;
		}
        public virtual System.Runtime.Remoting.ObjRef CreateObjRef(System.Type requestedType) {
			System.Type t = m_oThis.GetType();
			object ret = t.InvokeMember("CreateObjRef", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[] { requestedType});
			return (System.Runtime.Remoting.ObjRef) ret;
		}
        public virtual bool Equals(object obj) {
			System.Type t = m_oThis.GetType();
			object ret = t.InvokeMember("Equals", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[] { obj is AcadSubEntSolidFace ? ((AcadSubEntSolidFace)obj).MirilixInteropHandle : obj});
			return (bool) ret;
		}
        public virtual int GetHashCode() {
			System.Type t = m_oThis.GetType();
			object ret = t.InvokeMember("GetHashCode", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[] { });
			return (int) ret;
		}
        public virtual System.Type GetType() {
			System.Type t = m_oThis.GetType();
			object ret = t.InvokeMember("GetType", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[] { });
			return (System.Type) ret;
		}
    }
    #endregion

    #region Context ID's
    //F89008FD-424A-41C5-AB1B-36B09DEF1143
#if REPEATS_ACAD_9 // this interface is declared in full (ComImport, type-library Guid) in Mirilix.Interop.acad.IAcadSplineToSweptSurface.cs; built there once
    [System.Runtime.InteropServices.Guid("F89008FD-424A-41C5-AB1B-36B09DEF1143")]
    public interface IAcadSubEntSolidEdge
    {
        /// <summary>
        /// The same members as IAcadSubEntity, with no Material.
        /// </summary>
        string ObjectName { get; } //READ ONLY
        AcadAcCmColor color { get; set; }
        string Layer { get; } //READ ONLY
        string Linetype { get; } //READ ONLY
        double LinetypeScale { get; } //READ ONLY
        string PlotStyleName { get; } //READ ONLY
        ACAD_LWEIGHT Lineweight { get; } //READ ONLY
        AcadHyperlinks Hyperlinks { get; } //READ ONLY
        void OnModified();
    }
#endif
    //F89008FD-424A-41C5-AB1B-36B09DEF1143
    [System.Runtime.InteropServices.Guid("F89008FD-424A-41C5-AB1B-36B09DEF1143")]
    public class AcadSubEntSolidEdge : InteropMirilixBase, IAcadSubEntSolidEdge, IAcadSubEntity
    {
        /// <summary>
        /// The same forwarding wrapper as AcadSubEntity. A null obj throws NullReferenceException
        /// when Value is read.
        /// </summary>
        public static explicit operator AcadSubEntSolidEdge(ObjectWrapper obj)
        {
            return new AcadSubEntSolidEdge(obj.Value);
        }

        public static bool operator ==(AcadSubEntSolidEdge a, AcadSubEntSolidEdge b)
        {
            if (!object.ReferenceEquals(a, b))
            {
                if (((object)a != null) && ((object)b != null))
                {
                    // Equal only when both wrappers hold the same native object reference.
                    return (a.MirilixInteropHandle == b.MirilixInteropHandle);
                }
                else return false;
            }
            else return true;
        }
        public static bool operator !=(AcadSubEntSolidEdge a, AcadSubEntSolidEdge b)
        {
            return !(a == b);
        }
        
        
        private object m_oThis;
        public AcadSubEntSolidEdge(object acadObjectHandle) : base(acadObjectHandle) {m_oThis=acadObjectHandle;}
        public virtual string ObjectName {
            get { 
				System.Type t = m_oThis.GetType();
                object ret= t.InvokeMember("ObjectName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new object[] { });
                return (string) ret;
			} 
		}
        public virtual AcadAcCmColor color {
            get { 
				System.Type t = m_oThis.GetType();
                object ret= t.InvokeMember("color", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new object[] { });
                return new AcadAcCmColor (ret);
			} 
			set {
				System.Type t = m_oThis.GetType();
				// Passes the colour wrapper's handle, and a null value throws before the call.
				t.InvokeMember("color", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value.MirilixInteropHandle});
			}
		}
        public virtual string Layer {
            get { 
				System.Type t = m_oThis.GetType();
                object ret= t.InvokeMember("Layer", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new object[] { });
                return (string) ret;
			} 
		}
        public virtual string Linetype {
            get { 
				System.Type t = m_oThis.GetType();
                object ret= t.InvokeMember("Linetype", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new object[] { });
                return (string) ret;
			} 
		}
        public virtual double LinetypeScale {
            get { 
				System.Type t = m_oThis.GetType();
                object ret= t.InvokeMember("LinetypeScale", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new object[] { });
                // Throws InvalidCastException unless the native side returns a boxed double.
                return (double) ret;
			} 
		}
        public virtual string PlotStyleName {
            get { 
				System.Type t = m_oThis.GetType();
                object ret= t.InvokeMember("PlotStyleName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new object[] { });
                return (string) ret;
			} 
		}
        public virtual ACAD_LWEIGHT Lineweight {
            get { 
				System.Type t = m_oThis.GetType();
                object ret= t.InvokeMember("Lineweight", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new object[] { });
                return (ACAD_LWEIGHT) ret;
			} 
		}
        public virtual AcadHyperlinks Hyperlinks {
            get { 
				System.Type t = m_oThis.GetType();
                object ret= t.InvokeMember("Hyperlinks", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new object[] { });
                return new AcadHyperlinks (ret);
			} 
		}
		public virtual object MirilixInteropHandle 
		{	
			// Changing the handle redirects all later calls and what == compares.
			get {return m_oThis;}	set{m_oThis = value;}
		}
        public virtual void OnModified() {
			System.Type t = m_oThis.GetType();
			t.InvokeMember("OnModified", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[] { });
		}
        public virtual string ToString() {
			System.Type t = m_oThis.GetType();
			object ret = t.InvokeMember("ToString", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[] { });
			return (string) ret;
		}
        public virtual object GetLifetimeService() {
			System.Type t = m_oThis.GetType();
			object ret = t.InvokeMember("GetLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[] { });
			return ret;
		}
        public virtual object InitializeLifetimeService() {
			System.Type t = m_oThis.GetType();
			object ret = t.InvokeMember("InitializeLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[] { });
			return ret;
		}
        public virtual System.Runtime.Remoting.ObjRef CreateObjRef(System.Type requestedType) {
			System.Type t = m_oThis.GetType();
			object ret = t.InvokeMember("CreateObjRef", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[] { requestedType});
			return (System.Runtime.Remoting.ObjRef) ret;
		}
        public virtual bool Equals(object obj) {
			System.Type t = m_oThis.GetType();
			object ret = t.InvokeMember("Equals", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[] { obj is AcadSubEntSolidEdge ? ((AcadSubEntSolidEdge)obj).MirilixInteropHandle : obj});
			return (bool) ret;
		}
        public virtual int GetHashCode() {
			System.Type t = m_oThis.GetType();
			object ret = t.InvokeMember("GetHashCode", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[] { });
			return (int) ret;
		}
        public virtual System.Type GetType() {
			System.Type t = m_oThis.GetType();
			object ret = t.InvokeMember("GetType", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[] { });
			return (System.Type) ret;
		}
    }
    #endregion

    #region Context ID's
    //DD5E8531-612A-4FAC-9708-16A2B46A3C13
#if REPEATS_ACAD_9 // this interface is declared in full (ComImport, type-library Guid) in Mirilix.Interop.acad.IAcadSplineToSweptSurface.cs; built there once
    [System.Runtime.InteropServices.Guid("DD5E8531-612A-4FAC-9708-16A2B46A3C13")]
    public interface IAcadSubEntSolidVertex
    {
        /// <summary>
        /// The same members as IAcadSubEntity, with no Material.
        /// </summary>
        string ObjectName { get; } //READ ONLY
        AcadAcCmColor color { get; set; }
        string Layer { get; } //READ ONLY
        string Linetype { get; } //READ ONLY
        double LinetypeScale { get; } //READ ONLY
        string PlotStyleName { get; } //READ ONLY
        ACAD_LWEIGHT Lineweight { get; } //READ ONLY
        AcadHyperlinks Hyperlinks { get; } //READ ONLY
        void OnModified();
    }
#endif
    //DD5E8531-612A-4FAC-9708-16A2B46A3C13
    [System.Runtime.InteropServices.Guid("DD5E8531-612A-4FAC-9708-16A2B46A3C13")]
    public class AcadSubEntSolidVertex : InteropMirilixBase, IAcadSubEntSolidVertex, IAcadSubEntity
    {
        /// <summary>
        /// The same forwarding wrapper as AcadSubEntity. A null obj throws NullReferenceException
        /// when Value is read.
        /// </summary>
        public static explicit operator AcadSubEntSolidVertex(ObjectWrapper obj)
        {
            return new AcadSubEntSolidVertex(obj.Value);
        }

        public static bool operator ==(AcadSubEntSolidVertex a, AcadSubEntSolidVertex b)
        {
            if (!object.ReferenceEquals(a, b))
            {
                if (((object)a != null) && ((object)b != null))
                {
                    // Equal only when both wrappers hold the same native object reference.
                    return (a.MirilixInteropHandle == b.MirilixInteropHandle);
                }
                else return false;
            }
            else return true;
        }
        public static bool operator !=(AcadSubEntSolidVertex a, AcadSubEntSolidVertex b)
        {
            return !(a == b);
        }
        
        
        private object m_oThis;
        public AcadSubEntSolidVertex(object acadObjectHandle) : base(acadObjectHandle) {m_oThis=acadObjectHandle;}
        public virtual string ObjectName {
            get { 
				System.Type t = m_oThis.GetType();
                object ret= t.InvokeMember("ObjectName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new object[] { });
                return (string) ret;
			} 
		}
        public virtual AcadAcCmColor color {
            get { 
				System.Type t = m_oThis.GetType();
                object ret= t.InvokeMember("color", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new object[] { });
                return new AcadAcCmColor (ret);
			} 
			set {
				System.Type t = m_oThis.GetType();
				// Passes the colour wrapper's handle, and a null value throws before the call.
				t.InvokeMember("color", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value.MirilixInteropHandle});
			}
		}
        public virtual string Layer {
            get { 
				System.Type t = m_oThis.GetType();
                object ret= t.InvokeMember("Layer", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new object[] { });
                return (string) ret;
			} 
		}
        public virtual string Linetype {
            get { 
				System.Type t = m_oThis.GetType();
                object ret= t.InvokeMember("Linetype", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new object[] { });
                return (string) ret;
			} 
		}
        public virtual double LinetypeScale {
            get { 
				System.Type t = m_oThis.GetType();
                object ret= t.InvokeMember("LinetypeScale", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new object[] { });
                // Throws InvalidCastException unless the native side returns a boxed double.
                return (double) ret;
			} 
		}
        public virtual string PlotStyleName {
            get { 
				System.Type t = m_oThis.GetType();
                object ret= t.InvokeMember("PlotStyleName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new object[] { });
                return (string) ret;
			} 
		}
        public virtual ACAD_LWEIGHT Lineweight {
            get { 
				System.Type t = m_oThis.GetType();
                object ret= t.InvokeMember("Lineweight", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new object[] { });
                return (ACAD_LWEIGHT) ret;
			} 
		}
        public virtual AcadHyperlinks Hyperlinks {
            get { 
				System.Type t = m_oThis.GetType();
                object ret= t.InvokeMember("Hyperlinks", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new object[] { });
                return new AcadHyperlinks (ret);
			} 
		}
		public virtual object MirilixInteropHandle 
		{	
			// Changing the handle redirects all later calls and what == compares.
			get {return m_oThis;}	set{m_oThis = value;}
		}
        public virtual void OnModified() {
			System.Type t = m_oThis.GetType();
			t.InvokeMember("OnModified", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[] { });
		}
        public virtual string ToString() {
			System.Type t = m_oThis.GetType();
			object ret = t.InvokeMember("ToString", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[] { });
			return (string) ret;
		}
        public virtual object GetLifetimeService() {
			System.Type t = m_oThis.GetType();
			object ret = t.InvokeMember("GetLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[] { });
			return ret;
		}
        public virtual object InitializeLifetimeService() {
			System.Type t = m_oThis.GetType();
			object ret = t.InvokeMember("InitializeLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[] { });
			return ret;
		}
        public virtual System.Runtime.Remoting.ObjRef CreateObjRef(System.Type requestedType) {
			System.Type t = m_oThis.GetType();
			object ret = t.InvokeMember("CreateObjRef", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[] { requestedType});
			return (System.Runtime.Remoting.ObjRef) ret;
		}
        public virtual bool Equals(object obj) {
			System.Type t = m_oThis.GetType();
			object ret = t.InvokeMember("Equals", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[] { obj is AcadSubEntSolidVertex ? ((AcadSubEntSolidVertex)obj).MirilixInteropHandle : obj});
			return (bool) ret;
		}
        public virtual int GetHashCode() {
			System.Type t = m_oThis.GetType();
			object ret = t.InvokeMember("GetHashCode", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[] { });
			return (int) ret;
		}
        public virtual System.Type GetType() {
			System.Type t = m_oThis.GetType();
			object ret = t.InvokeMember("GetType", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[] { });
			return (System.Type) ret;
		}
    }
    #endregion
}
