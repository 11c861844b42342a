/*
 * Maps the system-level switches of a late-bound preferences object onto bool properties and
 * forwards each get and set by name to the wrapped handle through Type.InvokeMember. Each access
 * repeats the lookup on the handle's runtime type, so a handle swapped through
 * MirilixInteropHandle takes effect on the very next call. Getters unbox the reply to bool, and
 * setters send one boxed argument. Comparison uses two rules: == checks that both wrappers hold
 * the same handle, while Equals and GetHashCode come from the wrapped object.
 */
namespace Mirilix.Interop.acad
{
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.Remoting;

    [Guid("759C8892-796F-427C-92A8-E1039C20DCB1")]
    public class AcadPreferencesSystem : Mirilix.Interop.acad.InteropMirilixBase, IAcadPreferencesSystem
    {
        /// <summary>
        /// Assigned only in the constructor and in the MirilixInteropHandle setter.
        /// </summary>
        private object m_oThis;

        /// <summary>
        /// A fresh AcadApplication wraps the reply on each read; compare results with == rather
        /// than ReferenceEquals.
        /// </summary>
        public virtual AcadApplication Application { get => 
            new AcadApplication(this.m_oThis.GetType().InvokeMember("Application", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            }

        /// <summary>
        /// Unboxing to bool throws when the target replies with null or a non-bool value.
        /// </summary>
        public virtual bool BeepOnError { get => 
            ((bool) this.m_oThis.GetType().InvokeMember("BeepOnError", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            // The value travels as a one-element argument array, and any error from the target
            // surfaces from InvokeMember.
            set => 
                this.m_oThis.GetType().InvokeMember("BeepOnError", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value });
        }

        /// <summary>
        /// Reading gives the raw handle, which == compares and Equals unwraps. Writing redirects
        /// the wrapper without creating a new one.
        /// </summary>
        public virtual object MirilixInteropHandle
        {
            get => 
                this.m_oThis;
            set => 
                this.m_oThis = value;
        }

        public virtual bool DisplayOLEScale { get => 
            ((bool) this.m_oThis.GetType().InvokeMember("DisplayOLEScale", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            set => 
                this.m_oThis.GetType().InvokeMember("DisplayOLEScale", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value });
        }

        public virtual bool EnableStartupDialog { get => 
            ((bool) this.m_oThis.GetType().InvokeMember("EnableStartupDialog", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            set => 
                this.m_oThis.GetType().InvokeMember("EnableStartupDialog", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value });
        }

        public virtual bool LoadAcadLspInAllDocuments { get => 
            ((bool) this.m_oThis.GetType().InvokeMember("LoadAcadLspInAllDocuments", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            set => 
                this.m_oThis.GetType().InvokeMember("LoadAcadLspInAllDocuments", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value });
        }

        public virtual bool ShowWarningMessages { get => 
            ((bool) this.m_oThis.GetType().InvokeMember("ShowWarningMessages", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            set => 
                this.m_oThis.GetType().InvokeMember("ShowWarningMessages", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value });
        }

        public virtual bool SingleDocumentMode { get => 
            ((bool) this.m_oThis.GetType().InvokeMember("SingleDocumentMode", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            set => 
                this.m_oThis.GetType().InvokeMember("SingleDocumentMode", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value });
        }

        public virtual bool StoreSQLIndex { get => 
            ((bool) this.m_oThis.GetType().InvokeMember("StoreSQLIndex", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            set => 
                this.m_oThis.GetType().InvokeMember("StoreSQLIndex", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value });
        }

        public virtual bool TablesReadOnly { get => 
            ((bool) this.m_oThis.GetType().InvokeMember("TablesReadOnly", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            set => 
                this.m_oThis.GetType().InvokeMember("TablesReadOnly", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value });
        }

        /// <summary>
        /// Keeps the handle in m_oThis, which every forwarding member reads first.
        /// </summary>
        public AcadPreferencesSystem(object acadObjectHandle) : base(acadObjectHandle)
        {
            this.m_oThis = acadObjectHandle;
        }

        /// <summary>
        /// Each conversion builds a new wrapper around the wrapper's Value.
        /// </summary>
        public static explicit operator Mirilix.Interop.acad.AcadPreferencesSystem(ObjectWrapper obj) => 
            new Mirilix.Interop.acad.AcadPreferencesSystem(obj.Value);

        /// <summary>
        /// The first check returns true for one instance or for two nulls. After that a single null
        /// gives false, and the rest is reference identity of the two handles.
        /// </summary>
        public static bool operator ==(Mirilix.Interop.acad.AcadPreferencesSystem a, Mirilix.Interop.acad.AcadPreferencesSystem b)
        {
            if (ReferenceEquals(a, b))
            {
                return true;
            }
            if (((object) a == null) || ((object) b == null))
            {
                return false;
            }
            return (a.MirilixInteropHandle == b.MirilixInteropHandle);
        }

        public static bool operator !=(Mirilix.Interop.acad.AcadPreferencesSystem a, Mirilix.Interop.acad.AcadPreferencesSystem b) => 
            !(a == b);

        public virtual ObjRef CreateObjRef(Type requestedType) => 
            ((ObjRef) this.m_oThis.GetType().InvokeMember("CreateObjRef", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] { requestedType }));

        /// <summary>
        /// The pattern match unwraps a wrapper argument to its handle so the target sees a raw
        /// object; other arguments go through untouched.
        /// </summary>
        public virtual bool Equals(object obj) => 
            ((bool) this.m_oThis.GetType().InvokeMember("Equals", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] { (obj is Mirilix.Interop.acad.AcadPreferencesSystem other) ? other.MirilixInteropHandle : obj }));

        /// <summary>
        /// The hash comes from the wrapped object, matching Equals, which also asks the target.
        /// </summary>
        public virtual int GetHashCode() => 
            ((int) this.m_oThis.GetType().InvokeMember("GetHashCode", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[0]));

        public virtual object GetLifetimeService() => 
            this.m_oThis.GetType().InvokeMember("GetLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[0]);

        /// <summary>
        /// m_oThis is typed object, so its GetType() call binds to System.Object.GetType and does
        /// not loop back into this member.
        /// </summary>
        public virtual Type GetType() => 
            ((Type) this.m_oThis.GetType().InvokeMember("GetType", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[0]));

        public virtual object InitializeLifetimeService() => 
            this.m_oThis.GetType().InvokeMember("InitializeLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[0]);

        /// <summary>
        /// The reply is cast to string, so a null reply is returned as null.
        /// </summary>
        public virtual string ToString() => 
            ((string) this.m_oThis.GetType().InvokeMember("ToString", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[0]));
    }
}
