namespace Mirilix.Interop.acad
{
    using System;
    using System.Reflection;
    using System.Runtime.InteropServices;
    
    /// <summary>
    ///  The AcadSubDMeshFace COM class that implements IAcadSubDMeshFace
    /// </summary>
    [Guid("6473098E-B682-4316-A296-EC42AA9BCEDC")]
    [ComSourceInterfaces(typeof(IAcadObjectEvents))]
    public class AcadSubDMeshFace : InteropMirilixBase, IAcadSubDMeshFace, IAcadSubEntity, IAcadObjectEvents_Event
    {
        /// <summary>
        /// The wrapped COM object. Every member below reaches it by late binding through
        /// Type.InvokeMember, so each name string must match the COM member's name exactly.
        /// </summary>
        private object m_oThis;

        private IAcadObjectEvents_EventProvider m_oEventProvider;

        private IAcadObjectEvents_ModifiedEventHandler m_oModifiedHandlers;

      /// <summary>
      /// Event Provider of Mirilix Interop
      /// </summary>
      public IAcadObjectEvents_EventProvider EventProvider
      {
         get
         {
            // The provider is built from whatever handle is held at first access. An assignment
            // to MirilixInteropHandle drops it so that the next access builds a new one.
            if (m_oEventProvider == null)
            {
               m_oEventProvider = new IAcadObjectEvents_EventProvider( m_oThis );
            }
            return m_oEventProvider;
         }
      }

      /// <summary>
      /// Modified event of the class
      /// </summary>
      public event IAcadObjectEvents_ModifiedEventHandler Modified
      {
         add
         {
            // Subscribing goes through EventProvider, so the first add is what creates the
            // provider.
            EventProvider.Modified += value;
            m_oModifiedHandlers += value;
         }
         remove
         {
            EventProvider.Modified -= value;
            m_oModifiedHandlers -= value;
         }
      }
        /// <summary>
        /// This is required for objects to work with BbLISP
        /// </summary>
        static public explicit operator AcadSubDMeshFace(ObjectWrapper obj)
        {
           // Throws NullReferenceException when obj is null. obj.Value is wrapped without checking
           // that it implements IAcadSubDMeshFace.
           return new AcadSubDMeshFace( obj.Value );
      }

      /// <summary>
      /// equal (==) operator 
      /// </summary>
      /// <param name="a">compared object 1</param>
      /// <param name="b">compared object 2</param>
      /// <returns>true if equal otherwise false.</returns>
      static public bool operator == (AcadSubDMeshFace a, AcadSubDMeshFace b)
      {
         if (System.Object.ReferenceEquals(a, b))
         {
            return true;
         }
         // Casting to object avoids calling this operator again, which would recurse without end.
         if (((object) a == null) || ((object) b == null))
         {
            return false;
         }
         // Both handles are typed object, so this compares the wrapped COM objects by reference
         // and never calls Equals.
         return a.MirilixInteropHandle == b.MirilixInteropHandle;
      }

      /// <summary>
      /// not equal (!=) operator 
      /// </summary>
      /// <param name="a">compared object 1</param>
      /// <param name="b">compared object 2</param>
      /// <returns>true if not equal otherwise false.</returns>
      public static bool operator != (AcadSubDMeshFace a, AcadSubDMeshFace b) 
      {
         return !(a == b);
      }

      /// <summary>
      /// Constructor of the COM Class
      /// </summary>
      /// <param name="acadObjectHandle">A COM object that implements IAcadSubDMeshFace</param>
      public AcadSubDMeshFace(Object acadObjectHandle) : base(acadObjectHandle)
      {
         // The same handle also goes to the base constructor. The MirilixInteropHandle setter
         // later changes only this field.
         m_oThis = acadObjectHandle;
      }

        /// <summary>
        /// callback for ObjectName
        /// </summary>
        public virtual string ObjectName
        {
            get 
            {
                return (string) m_oThis.GetType().InvokeMember("ObjectName", BindingFlags.GetProperty, null, m_oThis, null);
            }
        }

        /// <summary>
        /// callback for color
        /// </summary>
        public virtual AcadAcCmColor color
        {
            get 
            {
                // Each read creates a new wrapper. Two reads give different instances, and ==
                // treats them as equal only when the COM side returns the same object.
                return new AcadAcCmColor(m_oThis.GetType().InvokeMember("color", BindingFlags.GetProperty, null, m_oThis, null));
            }
            set
            {
                // A null value throws NullReferenceException on the next line. The raw handle, not
                // the wrapper, is what the COM setter receives.
                AcadAcCmColor acadObjectHandle  = (AcadAcCmColor) value;
                 m_oThis.GetType().InvokeMember("color", BindingFlags.SetProperty, null, m_oThis, new object[] { acadObjectHandle.MirilixInteropHandle });
            }
        }

        /// <summary>
        /// callback for Layer
        /// </summary>
        public virtual string Layer
        {
            get 
            {
                return (string) m_oThis.GetType().InvokeMember("Layer", BindingFlags.GetProperty, null, m_oThis, null);
            }
        }

        /// <summary>
        /// callback for Linetype
        /// </summary>
        public virtual string Linetype
        {
            get 
            {
                return (string) m_oThis.GetType().InvokeMember("Linetype", BindingFlags.GetProperty, null, m_oThis, null);
            }
        }

        /// <summary>
        /// callback for LinetypeScale
        /// </summary>
        public virtual double LinetypeScale
        {
            get 
            {
                // Unboxing throws if the COM side returns null or anything other than a boxed
                // double.
                return (double) m_oThis.GetType().InvokeMember("LinetypeScale", BindingFlags.GetProperty, null, m_oThis, null);
            }
        }

        /// <summary>
        /// callback for PlotStyleName
        /// </summary>
        public virtual string PlotStyleName
        {
            get 
            {
                return (string) m_oThis.GetType().InvokeMember("PlotStyleName", BindingFlags.GetProperty, null, m_oThis, null);
            }
        }

        /// <summary>
        /// callback for Lineweight
        /// </summary>
        public virtual ACAD_LWEIGHT Lineweight
        {
            get 
            {
                // Unboxing succeeds only when the value is boxed as the enum itself or as its
                // exact underlying type.
                return (ACAD_LWEIGHT) m_oThis.GetType().InvokeMember("Lineweight", BindingFlags.GetProperty, null, m_oThis, null);
            }
        }

        /// <summary>
        /// callback for Hyperlinks
        /// </summary>
        public virtual AcadHyperlinks Hyperlinks
        {
            get 
            {
                return new AcadHyperlinks(m_oThis.GetType().InvokeMember("Hyperlinks", BindingFlags.GetProperty, null, m_oThis, null));
            }
        }

        /// <summary>
        /// callback for Material
        /// </summary>
        public virtual string Material
        {
            get 
            {
                return (string) m_oThis.GetType().InvokeMember("Material", BindingFlags.GetProperty, null, m_oThis, null);
            }
            set
            {
                // The value is passed through unchanged, including null.
                m_oThis.GetType().InvokeMember("Material", BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// callback for CreaseType
        /// </summary>
        public virtual AcMeshCreaseType CreaseType
        {
            get 
            {
                return (AcMeshCreaseType) m_oThis.GetType().InvokeMember("CreaseType", BindingFlags.GetProperty, null, m_oThis, null);
            }
            set
            {
                m_oThis.GetType().InvokeMember("CreaseType", BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// callback for CreaseLevel
        /// </summary>
        public virtual double CreaseLevel
        {
            get 
            {
                return (double) m_oThis.GetType().InvokeMember("CreaseLevel", BindingFlags.GetProperty, null, m_oThis, null);
            }
            set
            {
                m_oThis.GetType().InvokeMember("CreaseLevel", BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// This is used internally for Mirilix's Interops
        /// </summary>
        public virtual object MirilixInteropHandle
        {
            get 
            {
                return m_oThis;
            }
            set
            {
                // This retargets every later call. Modified subscribers are moved to a provider
                // bound to the new handle.
                if (m_oEventProvider != null && m_oModifiedHandlers != null)
                {
                    foreach (Delegate d in m_oModifiedHandlers.GetInvocationList())
                    {
                        m_oEventProvider.Modified -= (IAcadObjectEvents_ModifiedEventHandler) d;
                    }
                }
                m_oEventProvider = null;
                m_oThis = value;
                if (m_oModifiedHandlers != null)
                {
                    foreach (Delegate d in m_oModifiedHandlers.GetInvocationList())
                    {
                        EventProvider.Modified += (IAcadObjectEvents_ModifiedEventHandler) d;
                    }
                }
            }
        }


        /// <summary>
        /// callback for OnModified
        /// </summary>
        public virtual void OnModified()
        {
            m_oThis.GetType().InvokeMember("OnModified", BindingFlags.InvokeMethod, null, m_oThis, new object[0]);
        }


        /// <summary>
        /// Declared without override, so it hides Object.ToString. A call through an object-typed
        /// reference runs Object's version, not this forwarder.
        /// </summary>
        public virtual String ToString()
        {
            return (string) m_oThis.GetType().InvokeMember("ToString", BindingFlags.InvokeMethod, null, m_oThis, new object[0]);
        }

        public virtual object GetLifetimeService()
        {
            return m_oThis.GetType().InvokeMember("GetLifetimeService", BindingFlags.InvokeMethod, null, m_oThis, new object[0]);
        }

        public virtual object InitializeLifetimeService()
        {
            return m_oThis.GetType().InvokeMember("InitializeLifetimeService", BindingFlags.InvokeMethod, null, m_oThis, new object[0]);
        }

        public virtual System.Runtime.Remoting.ObjRef CreateObjRef(Type requestedType)
        {
            return (System.Runtime.Remoting.ObjRef) m_oThis.GetType().InvokeMember("CreateObjRef", BindingFlags.InvokeMethod, null, m_oThis, new object[] { requestedType });
        }

        /// <summary>
        /// This hides Object.Equals in the same way. Collections and the static Object.Equals(a, b)
        /// use the base reference comparison instead of this call.
        /// </summary>
        public virtual bool Equals(Object obj)
        {
            return (bool) m_oThis.GetType().InvokeMember("Equals", BindingFlags.InvokeMethod, null, m_oThis, new object[] { obj is AcadSubDMeshFace ? ((AcadSubDMeshFace)obj).MirilixInteropHandle : obj });
        }

        /// <summary>
        ///	GetHashCode
        /// </summary>
        public virtual int GetHashCode()
        {
            // This hides Object.GetHashCode, so hashing containers keep using the base hash.
            return (int) m_oThis.GetType().InvokeMember("GetHashCode", BindingFlags.InvokeMethod, null, m_oThis, new object[0]);
        }

        public virtual Type GetType()
        {
            // m_oThis is typed object, so every m_oThis.GetType() in this class binds to
            // Object.GetType and never recurses into this member.
            return (Type) m_oThis.GetType().InvokeMember("GetType", BindingFlags.InvokeMethod, null, m_oThis, new object[0]);
        }
   }
}
