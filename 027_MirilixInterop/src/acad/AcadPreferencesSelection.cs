/*
 * Exposes the grip and pick settings of a late-bound preferences object as typed properties, with
 * each read and write sent to the wrapped handle by name through Type.InvokeMember. Getters fetch
 * the value and cast it to the declared type. Setters send the new value as a one-element argument
 * array. No value is cached or checked locally, so each read shows the host's current state and
 * any range check is left to the target. The handle enters through the constructor and can be
 * swapped through MirilixInteropHandle, which redirects all later calls.
 */
namespace Mirilix.Interop.acad
{
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.Remoting;

    [Guid("46762221-9693-4CC5-8C58-B9A7FF499776")]
    public class AcadPreferencesSelection : Mirilix.Interop.acad.InteropMirilixBase, IAcadPreferencesSelection
    {
        /// <summary>
        /// Every forwarding member dereferences this field first, so it must be non-null before any
        /// property is used.
        /// </summary>
        private object m_oThis;

        public virtual AcadApplication Application { get => 
            new AcadApplication(this.m_oThis.GetType().InvokeMember("Application", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            }

        /// <summary>
        /// The setter replaces only m_oThis; every later forwarded call goes to the new object.
        /// </summary>
        public virtual object MirilixInteropHandle
        {
            get => 
                this.m_oThis;
            set => 
                this.m_oThis = value;
        }

        /// <summary>
        /// The reply is unboxed to bool, so a null or non-bool value throws instead of reading as
        /// false.
        /// </summary>
        public virtual bool DisplayGrips { get => 
            ((bool) this.m_oThis.GetType().InvokeMember("DisplayGrips", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            set => 
                this.m_oThis.GetType().InvokeMember("DisplayGrips", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value });
        }

        public virtual bool DisplayGripsWithinBlocks { get => 
            ((bool) this.m_oThis.GetType().InvokeMember("DisplayGripsWithinBlocks", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            set => 
                this.m_oThis.GetType().InvokeMember("DisplayGripsWithinBlocks", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value });
        }

        /// <summary>
        /// The reply is cast straight to AcColor; no conversion is attempted in between.
        /// </summary>
        public virtual AcColor GripColorSelected { get => 
            ((AcColor) this.m_oThis.GetType().InvokeMember("GripColorSelected", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            // The color value is boxed and sent as the single setter argument.
            set => 
                this.m_oThis.GetType().InvokeMember("GripColorSelected", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value });
        }

        public virtual AcColor GripColorUnselected { get => 
            ((AcColor) this.m_oThis.GetType().InvokeMember("GripColorUnselected", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            set => 
                this.m_oThis.GetType().InvokeMember("GripColorUnselected", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value });
        }

        /// <summary>
        /// The int is boxed as is. No bound is applied here, so 0 or a negative size reaches the
        /// target unchanged, and any rejection comes from the late-bound call.
        /// </summary>
        public virtual int GripSize { get => 
            ((int) this.m_oThis.GetType().InvokeMember("GripSize", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            set => 
                this.m_oThis.GetType().InvokeMember("GripSize", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value });
        }

        public virtual bool PickAdd { get => 
            ((bool) this.m_oThis.GetType().InvokeMember("PickAdd", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            set => 
                this.m_oThis.GetType().InvokeMember("PickAdd", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value });
        }

        public virtual bool PickAuto { get => 
            ((bool) this.m_oThis.GetType().InvokeMember("PickAuto", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            set => 
                this.m_oThis.GetType().InvokeMember("PickAuto", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value });
        }

        /// <summary>
        /// Same unchecked int forwarding as GripSize.
        /// </summary>
        public virtual int PickBoxSize { get => 
            ((int) this.m_oThis.GetType().InvokeMember("PickBoxSize", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            set => 
                this.m_oThis.GetType().InvokeMember("PickBoxSize", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value });
        }

        public virtual bool PickDrag { get => 
            ((bool) this.m_oThis.GetType().InvokeMember("PickDrag", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            set => 
                this.m_oThis.GetType().InvokeMember("PickDrag", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value });
        }

        public virtual bool PickFirst { get => 
            ((bool) this.m_oThis.GetType().InvokeMember("PickFirst", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            set => 
                this.m_oThis.GetType().InvokeMember("PickFirst", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value });
        }

        public virtual bool PickGroup { get => 
            ((bool) this.m_oThis.GetType().InvokeMember("PickGroup", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null));
            set => 
                this.m_oThis.GetType().InvokeMember("PickGroup", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value });
        }

        /// <summary>
        /// The handle is stored for the forwarding members as well as passed to the base.
        /// </summary>
        public AcadPreferencesSelection(object acadObjectHandle) : base(acadObjectHandle)
        {
            this.m_oThis = acadObjectHandle;
        }

        /// <summary>
        /// Uses the wrapper's Value as the handle and builds a new instance on each conversion, not
        /// a cached one.
        /// </summary>
        public static explicit operator Mirilix.Interop.acad.AcadPreferencesSelection(ObjectWrapper obj) => 
            new Mirilix.Interop.acad.AcadPreferencesSelection(obj.Value);

        /// <summary>
        /// Null-safe identity check on the handles: the same instance or two nulls give true, and
        /// one null gives false. Otherwise == on object compares references, so equality means both
        /// wrappers hold the very same handle object.
        /// </summary>
        public static bool operator ==(Mirilix.Interop.acad.AcadPreferencesSelection a, Mirilix.Interop.acad.AcadPreferencesSelection b)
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

        /// <summary>
        /// Defined through == so the two operators cannot disagree.
        /// </summary>
        public static bool operator !=(Mirilix.Interop.acad.AcadPreferencesSelection a, Mirilix.Interop.acad.AcadPreferencesSelection b) => 
            !(a == b);

        /// <summary>
        /// The requested type is passed through unchanged, and the reply is cast to ObjRef.
        /// </summary>
        public virtual ObjRef CreateObjRef(Type requestedType) => 
            ((ObjRef) this.m_oThis.GetType().InvokeMember("CreateObjRef", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] { requestedType }));

        /// <summary>
        /// A wrapper argument is replaced by its handle before the call, so the target compares raw
        /// objects. Anything else, null included, goes through as given.
        /// </summary>
        public virtual bool Equals(object obj) => 
            ((bool) this.m_oThis.GetType().InvokeMember("Equals", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] { obj is AcadPreferencesSelection ? ((AcadPreferencesSelection)obj).MirilixInteropHandle : obj }));

        public virtual int GetHashCode() => 
            ((int) this.m_oThis.GetType().InvokeMember("GetHashCode", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[0]));

        public virtual object GetLifetimeService() => 
            this.m_oThis.GetType().InvokeMember("GetLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[0]);

        /// <summary>
        /// Resolves through System.Object.GetType on the field, then asks the wrapped object for
        /// its own type by name.
        /// </summary>
        public virtual Type GetType() => 
            ((Type) this.m_oThis.GetType().InvokeMember("GetType", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[0]));

        public virtual object InitializeLifetimeService() => 
            this.m_oThis.GetType().InvokeMember("InitializeLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[0]);

        /// <summary>
        /// A null reply survives the string cast and comes back as null.
        /// </summary>
        public virtual string ToString() => 
            ((string) this.m_oThis.GetType().InvokeMember("ToString", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[0]));
    }
}
