/*
 * Wraps one late-bound object handle and exposes section-settings properties and methods that are
 * forwarded to it by name through Type.InvokeMember. The handle is kept in m_oThis, which the
 * constructor fills and MirilixInteropHandle can replace, and nearly every member reads it at call
 * time. Results that are objects in their own right come back inside fresh wrappers such as
 * AcadDatabase or AcadDictionary, and scalar results are cast or unboxed. The Modified event goes
 * through a provider that is created on first use, and == compares wrappers by the handle they
 * hold.
 */
namespace Mirilix.Interop.acad
{
    [System.Runtime.InteropServices.Guid("905B42B9-EECD-4EBE-98D2-E89D771C3AEB")]
    [System.Runtime.InteropServices.ComSourceInterfaces(typeof(Mirilix.Interop.acad.IAcadObjectEvents))]
    public class AcadSectionSettings : Mirilix.Interop.acad.InteropMirilixBase, Mirilix.Interop.acad.IAcadSectionSettings, Mirilix.Interop.acad.IAcadObject, Mirilix.Interop.acad.IAcadObjectEvents_Event
    {
        /// <summary>
        /// Target of every reflective call below; if it is null, each forwarding member throws a
        /// NullReferenceException at its GetType call.
        /// </summary>
        private object m_oThis;

        #region IAcadSectionSettings pEvents Implementation

        /// <summary>
        /// Stays null until EventProvider is first read, so a wrapper that never subscribes never
        /// creates a provider.
        /// </summary>
        private global::Mirilix.Interop.acad.IAcadObjectEvents_EventProvider m_oEventProvider;

        public global::Mirilix.Interop.acad.IAcadObjectEvents_EventProvider EventProvider
        {
            get
            {
                if (m_oEventProvider == null)
                {
                    // The provider binds to the handle held at its first use. Assigning
                    // MirilixInteropHandle afterwards does not move existing subscriptions to the
                    // new object.
                    m_oEventProvider = new global::Mirilix.Interop.acad.IAcadObjectEvents_EventProvider(m_oThis);
                }
                return m_oEventProvider;
            }
        }

        /// <summary>
        /// Adding or removing a handler reads EventProvider, so the first subscription is what
        /// creates the provider and binds it to the current handle.
        /// </summary>
        public event global::Mirilix.Interop.acad.IAcadObjectEvents_ModifiedEventHandler Modified
        {
            add
            {
                this.EventProvider.Modified += value;
            }
            remove
            {
                this.EventProvider.Modified -= value;
            }
        }

        #endregion

        /// <summary>
        /// Builds a new wrapper on each cast without checking what obj.Value holds; a wrong kind of
        /// object fails only when a member is later invoked on it.
        /// </summary>
        public static explicit operator AcadSectionSettings(global::Mirilix.Interop.acad.ObjectWrapper obj)
        {
            return new AcadSectionSettings(obj.Value);
        }

        /// <summary>
        /// Reference equality first settles the case where both are null; if only one is null the
        /// result is false. Otherwise the handles are compared as object, which is a reference
        /// comparison, so two distinct wrappers cast from the same handle are equal.
        /// </summary>
        public static bool operator ==(AcadSectionSettings a, AcadSectionSettings b)
        {
            if (object.ReferenceEquals(a, b)) return true;
            if (((object)a == null) || ((object)b == null)) return false;

            return a.MirilixInteropHandle == b.MirilixInteropHandle;
        }

        public static bool operator !=(AcadSectionSettings a, AcadSectionSettings b)
        {
            return !(a == b);
        }

        /// <summary>
        /// The handle goes to the base constructor and is also kept locally; no null check is done
        /// here.
        /// </summary>
        public AcadSectionSettings(object acadObjectHandle) : base(acadObjectHandle)
        {
            m_oThis = acadObjectHandle;
        }

        #region IAcadSectionSettings Members

        /// <summary>
        /// The member name is resolved when the getter runs, so a missing member fails only then,
        /// with the exception InvokeMember raises; a null result casts to a null string.
        /// </summary>
        public virtual string Handle
        {
            get
            {
                System.Type thisType = m_oThis.GetType();
                object arg;

                arg = thisType.InvokeMember("Handle", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);

                return (string)arg;
            }
        }
        public virtual string ObjectName
        {
            get
            {
                System.Type thisType = m_oThis.GetType();
                object arg;

                arg = thisType.InvokeMember("ObjectName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);

                return (string)arg;
            }
        }
        /// <summary>
        /// The cast is an unbox, so it succeeds only if the call returns a boxed long; a boxed int,
        /// for example, throws InvalidCastException.
        /// </summary>
        public virtual long ObjectID
        {
            get
            {
                System.Type thisType = m_oThis.GetType();
                object arg;

                arg = thisType.InvokeMember("ObjectID", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);

                return (long)arg;
            }
        }
        /// <summary>
        /// Returned as the raw object, unlike Database, which comes back wrapped.
        /// </summary>
        public virtual object Application
        {
            get
            {
                System.Type thisType = m_oThis.GetType();
                object arg;

                arg = thisType.InvokeMember("Application", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);

                return arg;
            }
        }
        /// <summary>
        /// A new AcadDatabase wrapper is made on every read, even when the call returns null.
        /// </summary>
        public virtual global::Mirilix.Interop.acad.AcadDatabase Database
        {
            get
            {
                System.Type thisType = m_oThis.GetType();
                object arg;

                arg = thisType.InvokeMember("Database", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);

                return new global::Mirilix.Interop.acad.AcadDatabase(arg);
            }
        }
        /// <summary>
        /// Unboxes the result, so a null or non-bool return throws.
        /// </summary>
        public virtual bool HasExtensionDictionary
        {
            get
            {
                System.Type thisType = m_oThis.GetType();
                object arg;

                arg = thisType.InvokeMember("HasExtensionDictionary", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);

                return (bool)arg;
            }
        }
        /// <summary>
        /// Same unboxing rule as ObjectID: only a boxed long is accepted.
        /// </summary>
        public virtual long OwnerID
        {
            get
            {
                System.Type thisType = m_oThis.GetType();
                object arg;

                arg = thisType.InvokeMember("OwnerID", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);

                return (long)arg;
            }
        }
        /// <summary>
        /// Like Application, the result is passed through unwrapped.
        /// </summary>
        public virtual object Document
        {
            get
            {
                System.Type thisType = m_oThis.GetType();
                object arg;

                arg = thisType.InvokeMember("Document", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);

                return arg;
            }
        }
        public virtual global::Mirilix.Interop.acad.AcSectionType CurrentSectionType
        {
            get
            {
                System.Type thisType = m_oThis.GetType();
                object arg;

                arg = thisType.InvokeMember("CurrentSectionType", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);

                return (global::Mirilix.Interop.acad.AcSectionType)arg;
            }
            // The value is boxed into a one-element argument array and handed to the wrapped
            // object's setter.
            set
            {
                System.Type thisType = m_oThis.GetType();
                thisType.InvokeMember("CurrentSectionType", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {value});

            }
        }

        /// <summary>
        /// The two outputs come back through the argument array: the ParameterModifier marks slots
        /// 1 and 2 as by-reference, the call writes into those slots, and the method copies them
        /// out afterwards. For example, {AppName, null, null} ends up holding the type and value
        /// data in slots 1 and 2.
        /// </summary>
        public virtual void GetXData(string AppName, out object XDataType, out object XDataValue)
        {
            // The out parameters must be assigned before they can be placed in argArray; null is
            // the starting value sent for both.
            XDataType = null;
            XDataValue = null;
            System.Type thisType = m_oThis.GetType();
            object[] argArray = new object[] {AppName, XDataType, XDataValue};
            System.Reflection.ParameterModifier parameterModifier = new System.Reflection.ParameterModifier(3);
            parameterModifier[1] = true;
            parameterModifier[2] = true;
            System.Reflection.ParameterModifier[] parameterModifierArray = new System.Reflection.ParameterModifier[] {parameterModifier};

            thisType.InvokeMember("GetXData", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argArray, parameterModifierArray, System.Globalization.CultureInfo.CurrentCulture, null);
            // Read from the array rather than the locals, because the invocation updates the array
            // slots, not the variables.
            XDataType = argArray[1];
            XDataValue = argArray[2];

        }

        /// <summary>
        /// Both arguments are passed by value, in this order, with no conversion.
        /// </summary>
        public virtual void SetXData(object XDataType, object XDataValue)
        {
            System.Type thisType = m_oThis.GetType();
            object[] argArray = new object[] {XDataType, XDataValue};
            thisType.InvokeMember("SetXData", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argArray);

        }

        /// <summary>
        /// Replacing the handle redirects every later reflective call and changes what == compares.
        /// </summary>
        public virtual object MirilixInteropHandle
        {
            get
            {
                return m_oThis;
            }
            set
            {
                m_oThis = value;
            }
        }

        public virtual void Delete()
        {
            System.Type thisType = m_oThis.GetType();
            object[] argArray = new object[] {};
            thisType.InvokeMember("Delete", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argArray);

        }

        /// <summary>
        /// The result is always wrapped in a new AcadDictionary, even when the call returns null.
        /// </summary>
        public virtual global::Mirilix.Interop.acad.AcadDictionary GetExtensionDictionary()
        {
            System.Type thisType = m_oThis.GetType();
            object[] argArray = new object[] {};
            object oRetVal;
            oRetVal = thisType.InvokeMember("GetExtensionDictionary", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argArray);

            return new global::Mirilix.Interop.acad.AcadDictionary(oRetVal);

        }

        public virtual void Erase()
        {
            System.Type thisType = m_oThis.GetType();
            object[] argArray = new object[] {};
            thisType.InvokeMember("Erase", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argArray);

        }

        /// <summary>
        /// The section type is boxed and passed as the only argument; the returned object is
        /// wrapped in a new AcadSectionTypeSettings and handed out as the interface type.
        /// </summary>
        public virtual global::Mirilix.Interop.acad.IAcadSectionTypeSettings GetSectionTypeSettings(global::Mirilix.Interop.acad.AcSectionType secType)
        {
            System.Type thisType = m_oThis.GetType();
            object[] argArray = new object[] {secType};
            object oRetVal;
            oRetVal = thisType.InvokeMember("GetSectionTypeSettings", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argArray);

            return new global::Mirilix.Interop.acad.AcadSectionTypeSettings(oRetVal);

        }

        #endregion
        #region Object Members

        /// <summary>
        /// Returns the wrapped object's text rather than any text describing the wrapper.
        /// </summary>
        public virtual string ToString()
        {
            System.Type thisType = m_oThis.GetType();
            object[] argArray = new object[] {};
            object oRetVal;
            oRetVal = thisType.InvokeMember("ToString", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argArray);

            return (string)oRetVal;
        }

        /// <summary>
        /// Forwarded to the wrapped object, so the result belongs to it and not to the wrapper.
        /// </summary>
        public virtual object GetLifetimeService()
        {
            System.Type thisType = m_oThis.GetType();
            object[] argArray = new object[] {};
            object oRetVal;
            oRetVal = thisType.InvokeMember("GetLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argArray);

            return oRetVal;
        }

        public virtual object InitializeLifetimeService()
        {
            System.Type thisType = m_oThis.GetType();
            object[] argArray = new object[] {};
            object oRetVal;
            oRetVal = thisType.InvokeMember("InitializeLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argArray);

            return oRetVal;
        }

        /// <summary>
        /// requestedType is passed on unchanged, and the result is cast to ObjRef, so a non-ObjRef
        /// return throws.
        /// </summary>
        public virtual System.Runtime.Remoting.ObjRef CreateObjRef(System.Type requestedType)
        {
            System.Type thisType = m_oThis.GetType();
            object[] argArray = new object[] {requestedType};
            object oRetVal;
            oRetVal = thisType.InvokeMember("CreateObjRef", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argArray);

            return (System.Runtime.Remoting.ObjRef)oRetVal;
        }

        /// <summary>
        /// Forwards obj to the wrapped object, another wrapper replaced by its handle. It does not
        /// use the handle comparison that == performs.
        /// </summary>
        public virtual bool Equals(object obj)
        {
            System.Type thisType = m_oThis.GetType();
            object[] argArray = new object[] {obj is AcadSectionSettings ? ((AcadSectionSettings)obj).MirilixInteropHandle : obj};
            object oRetVal;
            oRetVal = thisType.InvokeMember("Equals", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argArray);

            return (bool)oRetVal;
        }

        /// <summary>
        /// Taken from the wrapped object, so wrappers that hold the same handle give the same hash.
        /// </summary>
        public virtual int GetHashCode()
        {
            System.Type thisType = m_oThis.GetType();
            object[] argArray = new object[] {};
            object oRetVal;
            oRetVal = thisType.InvokeMember("GetHashCode", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argArray);

            return (int)oRetVal;
        }

        /// <summary>
        /// Inside this class, m_oThis.GetType() calls the wrapped object's own method, not this
        /// one, so a call through an AcadSectionSettings reference returns the wrapped object's
        /// type.
        /// </summary>
        public virtual System.Type GetType()
        {
            System.Type thisType = m_oThis.GetType();
            object[] argArray = new object[] {};
            object oRetVal;
            oRetVal = thisType.InvokeMember("GetType", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argArray);

            return (System.Type)oRetVal;
        }

        #endregion
    }
}
