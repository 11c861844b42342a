/*
 * Wraps a late-bound profiles object from the host application and forwards its properties and
 * methods to it by name through Type.InvokeMember, so no compile-time interface of the target is
 * needed. The constructor stores the raw handle in m_oThis, and each forwarding member looks up
 * that handle's runtime type again on every call; nothing is cached. Profile calls such as copy,
 * rename, import, export, reset and delete pass their strings straight through. GetAllProfileNames
 * returns its result through a by-ref argument array. The == operator compares handles by
 * reference, while Equals asks the wrapped object itself.
 */
namespace Mirilix.Interop.acad
{
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.Remoting;

    [Guid("CBC1112B-C780-4BE3-9F08-3C144FDEA37F")]
    public class AcadPreferencesProfiles : Mirilix.Interop.acad.InteropMirilixBase, IAcadPreferencesProfiles
    {
        /// <summary>
        /// Target of every forwarded call; when it is null, each forwarding member throws
        /// NullReferenceException at GetType().
        /// </summary>
        private object m_oThis;

        /// <summary>
        /// Each read wraps the reply in a new AcadApplication, so two reads give different wrapper
        /// instances that are still equal under ==.
        /// </summary>
        public virtual AcadApplication Application { get => 
            new AcadApplication(this.m_oThis.GetType().InvokeMember("Application", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            }

        public virtual string ActiveProfile { get => 
            ((string) this.m_oThis.GetType().InvokeMember("ActiveProfile", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            set => 
                this.m_oThis.GetType().InvokeMember("ActiveProfile", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value });
        }

        public virtual object MirilixInteropHandle
        {
            get => 
                this.m_oThis;
            set => 
                this.m_oThis = value;
        }

        /// <summary>
        /// The handle is kept here as well as passed to the base, because every forwarding member
        /// reads m_oThis.
        /// </summary>
        public AcadPreferencesProfiles(object acadObjectHandle) : base(acadObjectHandle)
        {
            this.m_oThis = acadObjectHandle;
        }

        public static explicit operator Mirilix.Interop.acad.AcadPreferencesProfiles(ObjectWrapper obj) => 
            new Mirilix.Interop.acad.AcadPreferencesProfiles(obj.Value);

        /// <summary>
        /// ReferenceEquals covers both the same instance and both sides null; after that a single
        /// null side gives false. Otherwise == on object compares references, so two wrappers built
        /// from one handle are equal.
        /// </summary>
        public static bool operator ==(Mirilix.Interop.acad.AcadPreferencesProfiles a, Mirilix.Interop.acad.AcadPreferencesProfiles b)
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

        public static bool operator !=(Mirilix.Interop.acad.AcadPreferencesProfiles a, Mirilix.Interop.acad.AcadPreferencesProfiles b) => 
            !(a == b);

        public virtual ObjRef CreateObjRef(Type requestedType) => 
            ((ObjRef) this.m_oThis.GetType().InvokeMember("CreateObjRef", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] { requestedType }));

        public virtual void CopyProfile(string oldProfileName, string newProfileName)
        {
            this.m_oThis.GetType().InvokeMember("CopyProfile", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] { oldProfileName, newProfileName });
        }

        public virtual void DeleteProfile(string ProfileName)
        {
            this.m_oThis.GetType().InvokeMember("DeleteProfile", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] { ProfileName });
        }

        public virtual void ExportProfile(string ProfileName, string RegFile)
        {
            this.m_oThis.GetType().InvokeMember("ExportProfile", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] { ProfileName, RegFile });
        }

        public virtual void GetAllProfileNames(out object pNames)
        {
            // An out parameter must be assigned before it can be read into the argument array,
            // hence the null.
            pNames = null;
            object[] args = new object[] { pNames };
            // Flagging index 0 of a one-slot modifier marks the single argument as by-ref, so the
            // late-bound call can write the names back into args[0].
            System.Reflection.ParameterModifier[] modifiers = new System.Reflection.ParameterModifier[] { new System.Reflection.ParameterModifier(1) };
            modifiers[0][0] = true;
            this.m_oThis.GetType().InvokeMember("GetAllProfileNames", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, args, modifiers, System.Globalization.CultureInfo.CurrentCulture, null);
            // The names come back in the array slot, not in the local, so they must be copied out
            // after the call.
            pNames = args[0];
        }

        /// <summary>
        /// A wrapper argument is unwrapped so the target compares against a raw handle; other
        /// arguments, null included, pass unchanged. Unboxing the reply to bool throws when it is
        /// null or not a bool.
        /// </summary>
        public virtual bool Equals(object obj) => 
            ((bool) this.m_oThis.GetType().InvokeMember("Equals", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] { obj is AcadPreferencesProfiles ? ((AcadPreferencesProfiles)obj).MirilixInteropHandle : obj }));

        public virtual int GetHashCode() => 
            ((int) this.m_oThis.GetType().InvokeMember("GetHashCode", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[0]));

        public virtual object GetLifetimeService() => 
            this.m_oThis.GetType().InvokeMember("GetLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[0]);

        /// <summary>
        /// m_oThis is typed object, so m_oThis.GetType() is System.Object.GetType and does not
        /// recurse into this member.
        /// </summary>
        public virtual Type GetType() => 
            ((Type) this.m_oThis.GetType().InvokeMember("GetType", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[0]));

        public virtual object InitializeLifetimeService() => 
            this.m_oThis.GetType().InvokeMember("InitializeLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[0]);

        public virtual void ImportProfile(string ProfileName, string RegFile, bool IncludePathInfo)
        {
            this.m_oThis.GetType().InvokeMember("ImportProfile", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] { ProfileName, RegFile, IncludePathInfo });
        }

        public virtual void RenameProfile(string origProfileName, string newProfileName)
        {
            this.m_oThis.GetType().InvokeMember("RenameProfile", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] { origProfileName, newProfileName });
        }

        public virtual void ResetProfile(string Profile)
        {
            this.m_oThis.GetType().InvokeMember("ResetProfile", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] { Profile });
        }

        public virtual string ToString() => 
            ((string) this.m_oThis.GetType().InvokeMember("ToString", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[0]));
    }
}
