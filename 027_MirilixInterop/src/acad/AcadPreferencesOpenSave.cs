/*
 * Exposes the open-and-save preferences of a late-bound object as typed C# members. The
 * constructor stores the handle it is given. Every property get or set and every forwarded method
 * looks up that handle's runtime type and calls Type.InvokeMember with the member's name, so
 * nothing is cached and each access reaches the target. Getters turn the returned object into the
 * declared type with a cast, and Application wraps its result in a new AcadApplication. Operators
 * == and != are decided locally by comparing stored handles, while Equals, GetHashCode, ToString
 * and GetType are passed on to the target.
 */
using System;

namespace Mirilix.Interop.acad
{
    /// <summary>
    /// The GUID attribute gives this class a fixed identity for COM interop, separate from the
    /// handle it wraps, whose members are found by name only at call time.
    /// </summary>
    [System.Runtime.InteropServices.GuidAttribute("DC580E36-67A2-406B-9867-80BE4C2FDC8A")]
    public class AcadPreferencesOpenSave : InteropMirilixBase, IAcadPreferencesOpenSave
    {
        /// <summary>
        /// This is the object every member is forwarded to. Each call reads it afresh, so replacing
        /// it through MirilixInteropHandle redirects all later calls at once. If it is null, every
        /// forwarded member throws NullReferenceException at its GetType call.
        /// </summary>
        private object m_oThis;
        public static explicit operator AcadPreferencesOpenSave(ObjectWrapper obj)
        {
            // Builds a new wrapper around obj.Value each time, so two conversions give two
            // distinct wrappers. They still compare equal under == when Value returns the same
            // reference both times.
            return new AcadPreferencesOpenSave(obj.Value);
        }

        public static bool operator ==(AcadPreferencesOpenSave a, AcadPreferencesOpenSave b)
        {
            // Handles the same wrapper on both sides, and the case where both are null, before
            // either side is dereferenced.
            if (ReferenceEquals(a, b))
            {
                return true;
            }
            // The casts to object keep these null tests from calling this operator again and
            // recursing.
            if (((object)a == null) || ((object)b == null))
            {
                return false;
            }
            // Both handles are typed object, so this is reference equality on the stored handles.
            // For example, new AcadPreferencesOpenSave(h) == new AcadPreferencesOpenSave(h) is
            // true, while wrappers over two different handle objects give false even if the target
            // would call them equal.
            return a.MirilixInteropHandle == b.MirilixInteropHandle;
        }


        public static bool operator !=(AcadPreferencesOpenSave a, AcadPreferencesOpenSave b)
        {
            return !(a == b);
        }

        /// <summary>
        /// The handle goes to the base constructor and into m_oThis; later assignments through
        /// MirilixInteropHandle change only m_oThis. Nothing is checked here, so a null handle is
        /// accepted and fails only on the first forwarded call.
        /// </summary>
        public AcadPreferencesOpenSave(object acadObjectHandle) : base(acadObjectHandle)
        {
            this.m_oThis = acadObjectHandle;
        }

        public virtual AcadApplication Application
        {
            get
            {
                object[] aobjArgs;
                object objResult;
                var accadPreferencesOpenSaveType = this.m_oThis.GetType();
                aobjArgs = new object[] { };
                // GetProperty with an empty argument array reads the named property on the target.
                // Any exception from the lookup or from the target propagates, because none is
                // caught in this class.
                objResult = accadPreferencesOpenSaveType.InvokeMember("Application", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, aobjArgs);
                // Every read yields a distinct AcadApplication wrapper, so compare results with
                // ==, which looks at their handles, rather than by wrapper reference.
                return new AcadApplication(objResult);
            }
        }

        public virtual bool SavePreviewThumbnail
        {
            get
            {
                object[] aobjArgs;
                object objResult;
                var accadPreferencesOpenSaveType = this.m_oThis.GetType();
                aobjArgs = new object[] { };
                objResult = accadPreferencesOpenSaveType.InvokeMember("SavePreviewThumbnail", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, aobjArgs);
                // This is an unboxing cast: the target must return a boxed bool, otherwise
                // InvalidCastException is thrown, and a null result throws NullReferenceException.
                return (bool)objResult;
            }

            set
            {
                object[] aobjArgs;
                var accadPreferencesOpenSaveType = this.m_oThis.GetType();
                // The new value travels as the only element of the SetProperty argument array.
                // Nothing is validated here, so any range or format check is left to the target.
                aobjArgs = new object[] { value };
                accadPreferencesOpenSaveType.InvokeMember("SavePreviewThumbnail", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, aobjArgs);
            }
        }

        public virtual int IncrementalSavePercent
        {
            get
            {
                object[] aobjArgs;
                object objResult;
                var accadPreferencesOpenSaveType = this.m_oThis.GetType();
                aobjArgs = new object[] { };
                objResult = accadPreferencesOpenSaveType.InvokeMember("IncrementalSavePercent", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, aobjArgs);
                // Unboxing to int needs a boxed Int32 exactly. A boxed short or long from the
                // target throws InvalidCastException instead of being converted.
                return (int)objResult;
            }

            set
            {
                object[] aobjArgs;
                var accadPreferencesOpenSaveType = this.m_oThis.GetType();
                aobjArgs = new object[] { value };
                accadPreferencesOpenSaveType.InvokeMember("IncrementalSavePercent", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, aobjArgs);
            }
        }

        public virtual int AutoSaveInterval
        {
            get
            {
                object[] aobjArgs;
                object objResult;
                var accadPreferencesOpenSaveType = this.m_oThis.GetType();
                aobjArgs = new object[] { };
                objResult = accadPreferencesOpenSaveType.InvokeMember("AutoSaveInterval", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, aobjArgs);
                return (int)objResult;
            }

            set
            {
                object[] aobjArgs;
                var accadPreferencesOpenSaveType = this.m_oThis.GetType();
                aobjArgs = new object[] { value };
                // Whatever limits apply to this interval are enforced by the target, not here; an
                // out-of-range int is sent unchanged.
                accadPreferencesOpenSaveType.InvokeMember("AutoSaveInterval", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, aobjArgs);
            }
        }

        public virtual bool CreateBackup
        {
            get
            {
                object[] aobjArgs;
                object objResult;
                var accadPreferencesOpenSaveType = this.m_oThis.GetType();
                aobjArgs = new object[] { };
                objResult = accadPreferencesOpenSaveType.InvokeMember("CreateBackup", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, aobjArgs);
                return (bool)objResult;
            }

            set
            {
                object[] aobjArgs;
                var accadPreferencesOpenSaveType = this.m_oThis.GetType();
                aobjArgs = new object[] { value };
                accadPreferencesOpenSaveType.InvokeMember("CreateBackup", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, aobjArgs);
            }
        }

        public virtual bool FullCRCValidation
        {
            get
            {
                object[] aobjArgs;
                object objResult;
                var accadPreferencesOpenSaveType = this.m_oThis.GetType();
                aobjArgs = new object[] { };
                objResult = accadPreferencesOpenSaveType.InvokeMember("FullCRCValidation", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, aobjArgs);
                return (bool)objResult;
            }

            set
            {
                object[] aobjArgs;
                var accadPreferencesOpenSaveType = this.m_oThis.GetType();
                aobjArgs = new object[] { value };
                accadPreferencesOpenSaveType.InvokeMember("FullCRCValidation", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, aobjArgs);
            }
        }

        public virtual bool LogFileOn
        {
            get
            {
                object[] aobjArgs;
                object objResult;
                var accadPreferencesOpenSaveType = this.m_oThis.GetType();
                aobjArgs = new object[] { };
                objResult = accadPreferencesOpenSaveType.InvokeMember("LogFileOn", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, aobjArgs);
                return (bool)objResult;
            }

            set
            {
                object[] aobjArgs;
                var accadPreferencesOpenSaveType = this.m_oThis.GetType();
                aobjArgs = new object[] { value };
                accadPreferencesOpenSaveType.InvokeMember("LogFileOn", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, aobjArgs);
            }
        }

        public virtual string TempFileExtension
        {
            get
            {
                object[] aobjArgs;
                object objResult;
                var accadPreferencesOpenSaveType = this.m_oThis.GetType();
                aobjArgs = new object[] { };
                objResult = accadPreferencesOpenSaveType.InvokeMember("TempFileExtension", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, aobjArgs);
                // This is a reference cast, so a null result comes back as null instead of
                // throwing, while a non-string result throws InvalidCastException.
                return (string)objResult;
            }

            set
            {
                object[] aobjArgs;
                var accadPreferencesOpenSaveType = this.m_oThis.GetType();
                aobjArgs = new object[] { value };
                // A null value is passed through to the target unchanged.
                accadPreferencesOpenSaveType.InvokeMember("TempFileExtension", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, aobjArgs);
            }
        }

        public virtual AcXRefDemandLoad XrefDemandLoad
        {
            get
            {
                object[] aobjArgs;
                object objResult;
                var accadPreferencesOpenSaveType = this.m_oThis.GetType();
                aobjArgs = new object[] { };
                objResult = accadPreferencesOpenSaveType.InvokeMember("XrefDemandLoad", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, aobjArgs);
                // Unboxing into an enum succeeds when the boxed result is that enum or an integer
                // of its exact underlying type. The number is not checked against the defined
                // members, so an unlisted value comes back as an undefined enum value.
                return (AcXRefDemandLoad)objResult;
            }

            set
            {
                object[] aobjArgs;
                var accadPreferencesOpenSaveType = this.m_oThis.GetType();
                aobjArgs = new object[] { value };
                // The argument is boxed as the enum type itself, not as its underlying integer, so
                // the target receives the enum's boxed form.
                accadPreferencesOpenSaveType.InvokeMember("XrefDemandLoad", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, aobjArgs);
            }
        }

        public virtual AcARXDemandLoad DemandLoadARXApp
        {
            get
            {
                object[] aobjArgs;
                object objResult;
                var accadPreferencesOpenSaveType = this.m_oThis.GetType();
                aobjArgs = new object[] { };
                objResult = accadPreferencesOpenSaveType.InvokeMember("DemandLoadARXApp", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, aobjArgs);
                return (AcARXDemandLoad)objResult;
            }

            set
            {
                object[] aobjArgs;
                var accadPreferencesOpenSaveType = this.m_oThis.GetType();
                aobjArgs = new object[] { value };
                accadPreferencesOpenSaveType.InvokeMember("DemandLoadARXApp", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, aobjArgs);
            }
        }

        public virtual AcProxyImage ProxyImage
        {
            get
            {
                object[] aobjArgs;
                object objResult;
                var accadPreferencesOpenSaveType = this.m_oThis.GetType();
                aobjArgs = new object[] { };
                objResult = accadPreferencesOpenSaveType.InvokeMember("ProxyImage", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, aobjArgs);
                return (AcProxyImage)objResult;
            }

            set
            {
                object[] aobjArgs;
                var accadPreferencesOpenSaveType = this.m_oThis.GetType();
                aobjArgs = new object[] { value };
                accadPreferencesOpenSaveType.InvokeMember("ProxyImage", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, aobjArgs);
            }
        }

        public virtual bool ShowProxyDialogBox
        {
            get
            {
                object[] aobjArgs;
                object objResult;
                var accadPreferencesOpenSaveType = this.m_oThis.GetType();
                aobjArgs = new object[] { };
                objResult = accadPreferencesOpenSaveType.InvokeMember("ShowProxyDialogBox", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, aobjArgs);
                return (bool)objResult;
            }

            set
            {
                object[] aobjArgs;
                var accadPreferencesOpenSaveType = this.m_oThis.GetType();
                aobjArgs = new object[] { value };
                accadPreferencesOpenSaveType.InvokeMember("ShowProxyDialogBox", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, aobjArgs);
            }
        }

        public virtual bool AutoAudit
        {
            get
            {
                object[] aobjArgs;
                object objResult;
                var accadPreferencesOpenSaveType = this.m_oThis.GetType();
                aobjArgs = new object[] { };
                objResult = accadPreferencesOpenSaveType.InvokeMember("AutoAudit", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, aobjArgs);
                return (bool)objResult;
            }

            set
            {
                object[] aobjArgs;
                var accadPreferencesOpenSaveType = this.m_oThis.GetType();
                aobjArgs = new object[] { value };
                accadPreferencesOpenSaveType.InvokeMember("AutoAudit", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, aobjArgs);
            }
        }

        public virtual AcSaveAsType SaveAsType
        {
            get
            {
                object[] aobjArgs;
                object objResult;
                var accadPreferencesOpenSaveType = this.m_oThis.GetType();
                aobjArgs = new object[] { };
                objResult = accadPreferencesOpenSaveType.InvokeMember("SaveAsType", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, aobjArgs);
                return (AcSaveAsType)objResult;
            }

            set
            {
                object[] aobjArgs;
                var accadPreferencesOpenSaveType = this.m_oThis.GetType();
                aobjArgs = new object[] { value };
                accadPreferencesOpenSaveType.InvokeMember("SaveAsType", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, aobjArgs);
            }
        }

        /// <summary>
        /// This property is read-only because only a getter exists, so the count cannot be changed
        /// through this wrapper.
        /// </summary>
        public virtual int MRUNumber
        {
            get
            {
                object[] aobjArgs;
                object objResult;
                var accadPreferencesOpenSaveType = this.m_oThis.GetType();
                aobjArgs = new object[] { };
                objResult = accadPreferencesOpenSaveType.InvokeMember("MRUNumber", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, aobjArgs);
                return (int)objResult;
            }
        }

        /// <summary>
        /// Setting this re-targets the wrapper: every later forwarded call and every == comparison
        /// uses the new handle. The value handed to the base constructor is not touched by this
        /// setter.
        /// </summary>
        public virtual object MirilixInteropHandle
        {
            get
            {
                return this.m_oThis;
            }

            set
            {
                this.m_oThis = value;
            }
        }

        /// <summary>
        /// Returns the target's own ToString text rather than a description of the wrapper; a null
        /// result stays null.
        /// </summary>
        public virtual string ToString()
        {
            object[] objParms;
            object objResult;
            var accadPreferencesOpenSaveType = this.m_oThis.GetType();
            objParms = new object[] { };
            objResult = accadPreferencesOpenSaveType.InvokeMember("ToString", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, objParms);
            return (string)objResult;
        }

        /// <summary>
        /// Forwarded by name; the target's result is returned as a raw object with no wrapping or
        /// conversion.
        /// </summary>
        public virtual object GetLifetimeService()
        {
            object[] objParms;
            object objResult;
            var accadPreferencesOpenSaveType = this.m_oThis.GetType();
            objParms = new object[] { };
            objResult = accadPreferencesOpenSaveType.InvokeMember("GetLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, objParms);
            return objResult;
        }

        public virtual object InitializeLifetimeService()
        {
            object[] objParms;
            object objResult;
            var accadPreferencesOpenSaveType = this.m_oThis.GetType();
            objParms = new object[] { };
            objResult = accadPreferencesOpenSaveType.InvokeMember("InitializeLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, objParms);
            return objResult;
        }

        /// <summary>
        /// requestedType is passed on unchanged. The result is cast to ObjRef, so null stays null
        /// and any other type throws InvalidCastException.
        /// </summary>
        public virtual System.Runtime.Remoting.ObjRef CreateObjRef(Type requestedType)
        {
            object[] objParms;
            object objResult;
            var accadPreferencesOpenSaveType = this.m_oThis.GetType();
            objParms = new object[] { requestedType };
            objResult = accadPreferencesOpenSaveType.InvokeMember("CreateObjRef", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, objParms);
            return (System.Runtime.Remoting.ObjRef)objResult;
        }

        /// <summary>
        /// Another wrapper is replaced by the handle it holds before obj is handed to the
        /// application. Operator == compares handles locally without calling out.
        /// </summary>
        public virtual bool Equals(object obj)
        {
            object[] objParms;
            object objResult;
            var accadPreferencesOpenSaveType = this.m_oThis.GetType();
            // Only an AcadPreferencesOpenSave is unwrapped. Null or a wrapper of any other class
            // goes to the target as it is.
            objParms = new object[] { obj is AcadPreferencesOpenSave ? ((AcadPreferencesOpenSave)obj).MirilixInteropHandle : obj };
            objResult = accadPreferencesOpenSaveType.InvokeMember("Equals", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, objParms);
            return (bool)objResult;
        }

        public virtual int GetHashCode()
        {
            object[] objParms;
            object objResult;
            var accadPreferencesOpenSaveType = this.m_oThis.GetType();
            objParms = new object[] { };
            // The hash is computed by the target object, not locally from the wrapper or from the
            // handle reference.
            objResult = accadPreferencesOpenSaveType.InvokeMember("GetHashCode", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, objParms);
            return (int)objResult;
        }

        public virtual Type GetType()
        {
            object[] objParms;
            object objResult;
            // m_oThis.GetType() here is the handle's ordinary runtime type, used only to find the
            // member. The Type returned is whatever the target's own GetType reports.
            var accadPreferencesOpenSaveType = this.m_oThis.GetType();
            objParms = new object[] { };
            objResult = accadPreferencesOpenSaveType.InvokeMember("GetType", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, objParms);
            return (Type)objResult;
        }
    }
}
