namespace Mirilix.Interop.acad
{
    using System;
    using System.Reflection;
    using System.Runtime.InteropServices;
    
    /// <summary>
    ///  The AcadSubDMeshVertex COM class that implements IAcadSubDMeshVertex
    /// </summary>
    [Guid("231E1D77-7508-479A-B832-02F6FCCE5AE8")]
    [ComSourceInterfaces(typeof(IAcadObjectEvents))]
    public class AcadSubDMeshVertex : InteropMirilixBase, IAcadSubDMeshVertex, IAcadSubEntity, IAcadObjectEvents_Event
    {
        /// <summary>
        /// The wrapped COM object. Each member calls it by name through Type.InvokeMember, so the
        /// strings must match the COM members' names.
        /// </summary>
        private object m_oThis;

        private IAcadObjectEvents_EventProvider m_oEventProvider;

      /// <summary>
      /// Event Provider of Mirilix Interop
      /// </summary>
      public IAcadObjectEvents_EventProvider EventProvider
      {
         get
         {
            // Built once, from the handle held at first access. Setting MirilixInteropHandle
            // later does not rebuild it.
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
            // The first handler added is what creates the provider.
            EventProvider.Modified += value;
         }
         remove
         {
            EventProvider.Modified -= value;
         }
      }
        /// <summary>
        /// This is required for objects to work with BbLISP
        /// </summary>
        static public explicit operator AcadSubDMeshVertex(ObjectWrapper obj)
        {
           // Throws NullReferenceException for a null obj. obj.Value is not checked for
           // IAcadSubDMeshVertex.
           return new AcadSubDMeshVertex( obj.Value );
      }

      /// <summary>
      /// equal (==) operator 
      /// </summary>
      /// <param name="a">compared object 1</param>
      /// <param name="b">compared object 2</param>
      /// <returns>true if equal otherwise false.</returns>
      static public bool operator == (AcadSubDMeshVertex a, AcadSubDMeshVertex b)
      {
         if (System.Object.ReferenceEquals(a, b))
         {
            return true;
         }
         // Casting to object stops this comparison from calling the overloaded operator again.
         if (((object) a == null) || ((object) b == null))
         {
            return false;
         }
         // The handles are typed object, so this is reference identity of the COM objects and does
         // not reach Equals.
         return a.MirilixInteropHandle == b.MirilixInteropHandle;
      }

      /// <summary>
      /// not equal (!=) operator 
      /// </summary>
      /// <param name="a">compared object 1</param>
      /// <param name="b">compared object 2</param>
      /// <returns>true if not equal otherwise false.</returns>
      public static bool operator != (AcadSubDMeshVertex a, AcadSubDMeshVertex b) 
      {
         return !(a == b);
      }

      /// <summary>
      /// Constructor of the COM Class
      /// </summary>
      /// <param name="acadObjectHandle">A COM object that implements IAcadSubDMeshVertex</param>
      public AcadSubDMeshVertex(Object acadObjectHandle) : base(acadObjectHandle)
      {
         // The base constructor receives the same handle. Later assignments through
         // MirilixInteropHandle update only this field.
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
                // A new wrapper is made on every read, so compare results with ==, not by
                // reference.
                return new AcadAcCmColor(m_oThis.GetType().InvokeMember("color", BindingFlags.GetProperty, null, m_oThis, null));
            }
            set
            {
                // A null value throws NullReferenceException on the next line. The inner handle,
                // not the wrapper, is passed to the COM setter.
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
                // Unboxing throws if the COM side hands back null or something other than a boxed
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
                // Unboxing requires the value to be boxed as the enum or as its exact underlying
                // type.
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
        /// callback for Coordinates
        /// </summary>
        public virtual object Coordinates
        {
            get 
            {
                // Returned untyped, exactly as the COM side produces it. The caller must know its
                // shape.
                return m_oThis.GetType().InvokeMember("Coordinates", BindingFlags.GetProperty, null, m_oThis, null);
            }
            set
            {
                // Nothing is converted or checked here, so the COM setter alone decides which
                // shapes and lengths it accepts.
                m_oThis.GetType().InvokeMember("Coordinates", BindingFlags.SetProperty, null, m_oThis, new object[] { value });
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
                // Retargets every later call. An EventProvider that already exists keeps the
                // earlier handle.
                m_oThis = value;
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
        /// Declared without override, so it hides Object.ToString. Object-typed references still
        /// reach Object's version.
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
        /// Hides Object.Equals, so collections and the static Object.Equals(a, b) keep the base
        /// reference comparison.
        /// </summary>
        public virtual bool Equals(Object obj)
        {
            return (bool) m_oThis.GetType().InvokeMember("Equals", BindingFlags.InvokeMethod, null, m_oThis, new object[] { obj is AcadSubDMeshVertex ? ((AcadSubDMeshVertex)obj).MirilixInteropHandle : obj });
        }

        /// <summary>
        ///	GetHashCode
        /// </summary>
        public virtual int GetHashCode()
        {
            // Hides Object.GetHashCode, and hashing containers use the base hash.
            return (int) m_oThis.GetType().InvokeMember("GetHashCode", BindingFlags.InvokeMethod, null, m_oThis, new object[0]);
        }

        public virtual Type GetType()
        {
            // Because m_oThis is typed object, the m_oThis.GetType() calls in this class bind to
            // Object.GetType and never recurse into this member.
            return (Type) m_oThis.GetType().InvokeMember("GetType", BindingFlags.InvokeMethod, null, m_oThis, new object[0]);
        }
   }
}
