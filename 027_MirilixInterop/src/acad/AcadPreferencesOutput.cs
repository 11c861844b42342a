/*
 * Exposes the output and plotting preferences of a late-bound object as typed C# members. The
 * handle passed to the constructor is stored, and each property accessor or forwarded method gets
 * that handle's runtime type and calls Type.InvokeMember by name with GetProperty, SetProperty or
 * InvokeMethod. Results are cast straight to the declared return type, except Application, which
 * is wrapped in a new AcadApplication. Operators == and != compare stored handle references
 * without calling the target, while Equals, GetHashCode, ToString and GetType make calls to it.
 */
using System;

namespace Mirilix.Interop.acad
{
    /// <summary>
    /// This fixed GUID identifies the wrapper class for COM interop; it says nothing about the
    /// handle, whose members are resolved by name at each call.
    /// </summary>
    [System.Runtime.InteropServices.GuidAttribute("26D940FA-984E-471F-B993-887BC6018D6D")]
    public class AcadPreferencesOutput : InteropMirilixBase, IAcadPreferencesOutput
    {
        /// <summary>
        /// This is the target of every forwarded call, read afresh on each use. Reassigning it
        /// through MirilixInteropHandle redirects all later calls, and a null value makes each
        /// forwarded member throw NullReferenceException when it asks for the handle's type.
        /// </summary>
        private object m_oThis;
        public static explicit operator AcadPreferencesOutput(ObjectWrapper obj)
        {
            // Each conversion allocates a new wrapper around obj.Value. Two results from the same
            // source are different objects, but == treats them as equal when Value yields the same
            // reference.
            return new AcadPreferencesOutput(obj.Value);
        }

        public static bool operator ==(AcadPreferencesOutput a, AcadPreferencesOutput b)
        {
            // Returns true for the same instance or for two nulls, before any member is read.
            if (ReferenceEquals(a, b))
            {
                return true;
            }
            // Casting to object makes these plain null checks instead of recursive calls to this
            // operator.
            if (((object)a == null) || ((object)b == null))
            {
                return false;
            }
            // MirilixInteropHandle is typed object, so == here compares the two handle references.
            // For example, two wrappers built from the same handle h give true, while wrappers
            // over separate handle objects give false.
            return a.MirilixInteropHandle == b.MirilixInteropHandle;
        }


        public static bool operator !=(AcadPreferencesOutput a, AcadPreferencesOutput b)
        {
            return !(a == b);
        }

        /// <summary>
        /// The handle is passed to the base constructor and also kept in m_oThis. It is not
        /// checked, so null is accepted here and only fails on the first forwarded call.
        /// </summary>
        public AcadPreferencesOutput(object acadObjectHandle) : base(acadObjectHandle)
        {
            this.m_oThis = acadObjectHandle;
        }

        public virtual AcadApplication Application
        {
            get
            {
                object[] aobjArgs;
                object objResult;
                var accadPreferencesOutputType = this.m_oThis.GetType();
                aobjArgs = new object[] { };
                // GetProperty with no arguments reads the named property. Any failure from the
                // lookup or from the target surfaces as an exception, since nothing here catches
                // it.
                objResult = accadPreferencesOutputType.InvokeMember("Application", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, aobjArgs);
                // Each read wraps the result in a new AcadApplication, so two reads give distinct
                // wrappers that compare equal under == only when the target returned the same
                // object.
                return new AcadApplication(objResult);
            }
        }

        public virtual string DefaultOutputDevice
        {
            get
            {
                object[] aobjArgs;
                object objResult;
                var accadPreferencesOutputType = this.m_oThis.GetType();
                aobjArgs = new object[] { };
                objResult = accadPreferencesOutputType.InvokeMember("DefaultOutputDevice", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, aobjArgs);
                // This reference cast leaves a null result as null and throws InvalidCastException
                // for any non-string value.
                return (string)objResult;
            }
            set
            {
                object[] aobjArgs;
                var accadPreferencesOutputType = this.m_oThis.GetType();
                aobjArgs = new object[] { value };
                // The value is sent as the single SetProperty argument. A null string goes through
                // unchanged, and no check is made here on whether the device name exists.
                accadPreferencesOutputType.InvokeMember("DefaultOutputDevice", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, aobjArgs);
            }
        }

        public virtual AcPrinterSpoolAlert PrinterSpoolAlert
        {
            get
            {
                object[] aobjArgs;
                object objResult;
                var accadPreferencesOutputType = this.m_oThis.GetType();
                aobjArgs = new object[] { };
                objResult = accadPreferencesOutputType.InvokeMember("PrinterSpoolAlert", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, aobjArgs);
                // Unboxing to the enum works for a boxed value of the enum or of its exact
                // underlying integer type. Values outside the defined members are returned without
                // any check.
                return (Mirilix.Interop.acad.AcPrinterSpoolAlert)objResult;
            }

            set
            {
                object[] aobjArgs;
                var accadPreferencesOutputType = this.m_oThis.GetType();
                aobjArgs = new object[] { value };
                accadPreferencesOutputType.InvokeMember("PrinterSpoolAlert", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, aobjArgs);
            }
        }

        public virtual bool PrinterPaperSizeAlert
        {
            get
            {
                object[] aobjArgs;
                object objResult;
                var accadPreferencesOutputType = this.m_oThis.GetType();
                aobjArgs = new object[] { };
                objResult = accadPreferencesOutputType.InvokeMember("PrinterPaperSizeAlert", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, aobjArgs);
                // This unboxing cast requires a boxed bool; any other type throws
                // InvalidCastException and a null result throws NullReferenceException.
                return (bool)objResult;
            }

            set
            {
                object[] aobjArgs;
                var accadPreferencesOutputType = this.m_oThis.GetType();
                aobjArgs = new object[] { value };
                // The bool is boxed into the argument array; whether the change takes effect is
                // decided entirely by the target.
                accadPreferencesOutputType.InvokeMember("PrinterPaperSizeAlert", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, aobjArgs);
            }
        }

        public virtual bool PlotLegacy
        {
            get
            {
                object[] aobjArgs;
                object objResult;
                var accadPreferencesOutputType = this.m_oThis.GetType();
                aobjArgs = new object[] { };
                objResult = accadPreferencesOutputType.InvokeMember("PlotLegacy", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, aobjArgs);
                return (bool)objResult;
            }

            set
            {
                object[] aobjArgs;
                var accadPreferencesOutputType = this.m_oThis.GetType();
                aobjArgs = new object[] { value };
                accadPreferencesOutputType.InvokeMember("PlotLegacy", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, aobjArgs);
            }
        }

        public virtual AcOleQuality OLEQuality
        {
            get
            {
                object[] aobjArgs;
                object objResult;
                var accadPreferencesOutputType = this.m_oThis.GetType();
                aobjArgs = new object[] { };
                objResult = accadPreferencesOutputType.InvokeMember("OLEQuality", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, aobjArgs);
                // The same unboxing rule applies here: the boxed result must be this enum or its
                // exact underlying integer, otherwise InvalidCastException.
                return (AcOleQuality)objResult;
            }

            set
            {
                object[] aobjArgs;
                var accadPreferencesOutputType = this.m_oThis.GetType();
                aobjArgs = new object[] { value };
                // The enum is boxed as its own type rather than as a plain integer before it is
                // handed to SetProperty.
                accadPreferencesOutputType.InvokeMember("OLEQuality", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, aobjArgs);
            }
        }

        public virtual bool UseLastPlotSettings
        {
            get
            {
                object[] aobjArgs;
                object objResult;
                var accadPreferencesOutputType = this.m_oThis.GetType();
                aobjArgs = new object[] { };
                objResult = accadPreferencesOutputType.InvokeMember("UseLastPlotSettings", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, aobjArgs);
                return (bool)objResult;
            }

            set
            {
                object[] aobjArgs;
                var accadPreferencesOutputType = this.m_oThis.GetType();
                aobjArgs = new object[] { value };
                accadPreferencesOutputType.InvokeMember("UseLastPlotSettings", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, aobjArgs);
            }
        }

        public virtual AcPlotPolicy PlotPolicy
        {
            get
            {
                object[] aobjArgs;
                object objResult;
                var accadPreferencesOutputType = this.m_oThis.GetType();
                aobjArgs = new object[] { };
                objResult = accadPreferencesOutputType.InvokeMember("PlotPolicy", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, aobjArgs);
                // Undefined numeric values from the target pass through this cast unchanged, so
                // code switching on the result should allow for them.
                return (AcPlotPolicy)objResult;
            }

            set
            {
                object[] aobjArgs;
                var accadPreferencesOutputType = this.m_oThis.GetType();
                aobjArgs = new object[] { value };
                accadPreferencesOutputType.InvokeMember("PlotPolicy", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, aobjArgs);
            }
        }

        public virtual string DefaultPlotStyleTable
        {
            get
            {
                object[] aobjArgs;
                object objResult;
                var accadPreferencesOutputType = this.m_oThis.GetType();
                aobjArgs = new object[] { };
                objResult = accadPreferencesOutputType.InvokeMember("DefaultPlotStyleTable", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, aobjArgs);
                return (string)objResult;
            }

            set
            {
                object[] aobjArgs;
                var accadPreferencesOutputType = this.m_oThis.GetType();
                aobjArgs = new object[] { value };
                // The table name is forwarded as given; an empty or unknown name is left for the
                // target to accept or reject.
                accadPreferencesOutputType.InvokeMember("DefaultPlotStyleTable", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, aobjArgs);
            }
        }

        public virtual string DefaultPlotStyleForObjects
        {
            get
            {
                object[] aobjArgs;
                object objResult;
                var accadPreferencesOutputType = this.m_oThis.GetType();
                aobjArgs = new object[] { };
                objResult = accadPreferencesOutputType.InvokeMember("DefaultPlotStyleForObjects", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, aobjArgs);
                return (string)objResult;
            }

            set
            {
                object[] aobjArgs;
                var accadPreferencesOutputType = this.m_oThis.GetType();
                aobjArgs = new object[] { value };
                accadPreferencesOutputType.InvokeMember("DefaultPlotStyleForObjects", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, aobjArgs);
            }
        }

        public virtual string DefaultPlotStyleForLayer
        {
            get
            {
                object[] aobjArgs;
                object objResult;
                var accadPreferencesOutputType = this.m_oThis.GetType();
                aobjArgs = new object[] { };
                objResult = accadPreferencesOutputType.InvokeMember("DefaultPlotStyleForLayer", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, aobjArgs);
                return (string)objResult;
            }

            set
            {
                object[] aobjArgs;
                var accadPreferencesOutputType = this.m_oThis.GetType();
                aobjArgs = new object[] { value };
                accadPreferencesOutputType.InvokeMember("DefaultPlotStyleForLayer", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, aobjArgs);
            }
        }

        public virtual bool ContinuousPlotLog
        {
            get
            {
                object[] aobjArgs;
                object objResult;
                var accadPreferencesOutputType = this.m_oThis.GetType();
                aobjArgs = new object[] { };
                objResult = accadPreferencesOutputType.InvokeMember("ContinuousPlotLog", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, aobjArgs);
                return (bool)objResult;
            }

            set
            {
                object[] aobjArgs;
                var accadPreferencesOutputType = this.m_oThis.GetType();
                aobjArgs = new object[] { value };
                accadPreferencesOutputType.InvokeMember("ContinuousPlotLog", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, aobjArgs);
            }
        }

        public virtual bool AutomaticPlotLog
        {
            get
            {
                object[] aobjArgs;
                object objResult;
                var accadPreferencesOutputType = this.m_oThis.GetType();
                aobjArgs = new object[] { };
                objResult = accadPreferencesOutputType.InvokeMember("AutomaticPlotLog", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, aobjArgs);
                return (bool)objResult;
            }

            set
            {
                object[] aobjArgs;
                var accadPreferencesOutputType = this.m_oThis.GetType();
                aobjArgs = new object[] { value };
                accadPreferencesOutputType.InvokeMember("AutomaticPlotLog", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, aobjArgs);
            }
        }

        public virtual string DefaultPlotToFilePath
        {
            get
            {
                object[] aobjArgs;
                object objResult;
                var accadPreferencesOutputType = this.m_oThis.GetType();
                aobjArgs = new object[] { };
                objResult = accadPreferencesOutputType.InvokeMember("DefaultPlotToFilePath", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, aobjArgs);
                return (string)objResult;
            }

            set
            {
                object[] aobjArgs;
                var accadPreferencesOutputType = this.m_oThis.GetType();
                aobjArgs = new object[] { value };
                // The path string is passed through unchanged; no check is made here on whether it
                // is a valid path.
                accadPreferencesOutputType.InvokeMember("DefaultPlotToFilePath", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, aobjArgs);
            }
        }


        /// <summary>
        /// Setting this swaps the handle used by every later forwarded call and by == and !=. The
        /// value that went to the base constructor is not changed by this setter.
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
        /// Returns the target's ToString result, not text about the wrapper; a null result stays
        /// null.
        /// </summary>
        public virtual string ToString()
        {
            object[] objParms;
            object objResult;
            var accadPreferencesOutputType = this.m_oThis.GetType();
            objParms = new object[] { };
            objResult = accadPreferencesOutputType.InvokeMember("ToString", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, objParms);
            return (string)objResult;
        }

        /// <summary>
        /// Forwarded by name; the result is returned exactly as the target gives it, without
        /// wrapping.
        /// </summary>
        public virtual object GetLifetimeService()
        {
            object[] objParms;
            object objResult;
            var accadPreferencesOutputType = this.m_oThis.GetType();
            objParms = new object[] { };
            objResult = accadPreferencesOutputType.InvokeMember("GetLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, objParms);
            return objResult;
        }

        public virtual object InitializeLifetimeService()
        {
            object[] objParms;
            object objResult;
            var accadPreferencesOutputType = this.m_oThis.GetType();
            objParms = new object[] { };
            objResult = accadPreferencesOutputType.InvokeMember("InitializeLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, objParms);
            return objResult;
        }

        /// <summary>
        /// requestedType is forwarded as is. The cast to ObjRef returns null for a null result and
        /// throws for any other type.
        /// </summary>
        public virtual System.Runtime.Remoting.ObjRef CreateObjRef(Type requestedType)
        {
            object[] objParms;
            object objResult;
            var accadPreferencesOutputType = this.m_oThis.GetType();
            objParms = new object[] { requestedType };
            objResult = accadPreferencesOutputType.InvokeMember("CreateObjRef", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, objParms);
            return (System.Runtime.Remoting.ObjRef)objResult;
        }

        /// <summary>
        /// Another wrapper is replaced by the handle it holds before obj reaches the application.
        /// Operator == stays local and compares handles.
        /// </summary>
        public virtual bool Equals(object obj)
        {
            object[] objParms;
            object objResult;
            var accadPreferencesOutputType = this.m_oThis.GetType();
            // Only an instance of this same wrapper class is unwrapped. Other wrapper classes and
            // null reach the target unchanged.
            objParms = new object[] { obj is AcadPreferencesOutput ? ((AcadPreferencesOutput)obj).MirilixInteropHandle : obj };
            objResult = accadPreferencesOutputType.InvokeMember("Equals", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, objParms);
            return (bool)objResult;
        }

        public virtual int GetHashCode()
        {
            object[] objParms;
            object objResult;
            var accadPreferencesOutputType = this.m_oThis.GetType();
            objParms = new object[] { };
            objResult = accadPreferencesOutputType.InvokeMember("GetHashCode", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, objParms);
            // The hash is produced by the target and unboxed as int; a non-int result throws
            // InvalidCastException.
            return (int)objResult;
        }

        public virtual Type GetType()
        {
            object[] objParms;
            object objResult;
            // The local GetType on m_oThis only finds the member to call. The returned Type is the
            // one the target reports for itself.
            var accadPreferencesOutputType = this.m_oThis.GetType();
            objParms = new object[] { };
            objResult = accadPreferencesOutputType.InvokeMember("GetType", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, objParms);
            return (Type)objResult;
        }
    }
}
