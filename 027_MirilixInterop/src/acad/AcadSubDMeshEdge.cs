namespace Mirilix.Interop.acad
{
    using System;
    using System.Reflection;
    using System.Runtime.InteropServices;
    
    /// <summary>
    ///  The AcadSubDMeshEdge COM class that implements IAcadSubDMeshEdge
    /// </summary>
    [Guid("7655FFC4-20D8-4336-BFFB-ECCA54C0D35D")]
    [ComSourceInterfaces(typeof(IAcadObjectEvents))]
    public class AcadSubDMeshEdge : InteropMirilixBase, IAcadSubDMeshEdge, IAcadSubEntity, IAcadObjectEvents_Event
    {
        /// <summary>
        /// The wrapped COM object. All members reach it through Type.InvokeMember by name, so the
        /// name strings must match the COM members.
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
            // The provider is created on first access from the handle held at that moment.
            // Reassigning MirilixInteropHandle rebuilds it and moves the Modified handlers over.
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
            // The first subscription is what instantiates EventProvider.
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
        static public explicit operator AcadSubDMeshEdge(ObjectWrapper obj)
        {
           // A null obj throws NullReferenceException. obj.Value is wrapped without a check that
           // it is an IAcadSubDMeshEdge.
           return new AcadSubDMeshEdge( obj.Value );
      }

      /// <summary>
      /// equal (==) operator 
      /// </summary>
      /// <param name="a">compared object 1</param>
      /// <param name="b">compared object 2</param>
      /// <returns>true if equal otherwise false.</returns>
      static public bool operator == (AcadSubDMeshEdge a, AcadSubDMeshEdge b)
      {
         if (System.Object.ReferenceEquals(a, b))
         {
            return true;
         }
         // The object casts keep this test from re-entering the operator.
         if (((object) a == null) || ((object) b == null))
         {
            return false;
         }
         // Both sides are typed object, so this is reference identity of the wrapped COM objects,
         // not a call to Equals.
         return a.MirilixInteropHandle == b.MirilixInteropHandle;
      }

      /// <summary>
      /// not equal (!=) operator 
      /// </summary>
      /// <param name="a">compared object 1</param>
      /// <param name="b">compared object 2</param>
      /// <returns>true if not equal otherwise false.</returns>
      public static bool operator != (AcadSubDMeshEdge a, AcadSubDMeshEdge b) 
      {
         return !(a == b);
      }

      /// <summary>
      /// Constructor of the COM Class
      /// </summary>
      /// <param name="acadObjectHandle">A COM object that implements IAcadSubDMeshEdge</param>
      public AcadSubDMeshEdge(Object acadObjectHandle) : base(acadObjectHandle)
      {
         // The base constructor gets the same handle. Only this field follows later assignments to
         // MirilixInteropHandle.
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
                // Every read returns a fresh wrapper. Compare instances with ==, which looks at
                // the handles, rather than by reference.
                return new AcadAcCmColor(m_oThis.GetType().InvokeMember("color", BindingFlags.GetProperty, null, m_oThis, null));
            }
            set
            {
                // Throws NullReferenceException for a null value. The COM setter receives the
                // inner handle, not the wrapper.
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
                // Unboxing throws when the COM result is null or not a boxed double.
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
                // The cast unboxes, so the result must be boxed as the enum or as its exact
                // underlying type.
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
                // Retargets all later calls and moves the Modified handlers to a provider for the
                // new handle.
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
        /// Without override this hides Object.ToString, and a call through an object-typed
        /// reference skips the forwarder.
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
        /// Hides Object.Equals. Collections and the static Object.Equals(a, b) still use the base
        /// reference comparison.
        /// </summary>
        public virtual bool Equals(Object obj)
        {
            AcadSubDMeshEdge other = obj as AcadSubDMeshEdge;
            return (bool) m_oThis.GetType().InvokeMember("Equals", BindingFlags.InvokeMethod, null, m_oThis, new object[] { (object) other != null ? other.MirilixInteropHandle : obj });
        }

        /// <summary>
        ///	GetHashCode
        /// </summary>
        public virtual int GetHashCode()
        {
            // Hides Object.GetHashCode, so dictionaries and hash sets use the base hash.
            return (int) m_oThis.GetType().InvokeMember("GetHashCode", BindingFlags.InvokeMethod, null, m_oThis, new object[0]);
        }

        public virtual Type GetType()
        {
            // m_oThis is typed object, so the reflection calls above use Object.GetType and do not
            // recurse here.
            return (Type) m_oThis.GetType().InvokeMember("GetType", BindingFlags.InvokeMethod, null, m_oThis, new object[0]);
        }
   }
}
