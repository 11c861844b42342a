/*
 * Wraps a late-bound collection object whose Item, Add and enumeration yield AcadUCS wrappers,
 * forwarding its properties and methods to it by name through Type.InvokeMember. The target is
 * stored in m_oThis. Each forwarding member invokes the same-named member on it, then unboxes the
 * result, returns it raw, or wraps it in AcadDatabase, AcadDictionary or AcadUCS. Modified
 * subscriptions pass through a lazily created provider bound to the target. The == and !=
 * operators test target identity, while Equals and GetHashCode defer to the target.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
namespace Mirilix.Interop.acad

{
    /// <summary>
    /// ComSourceInterfaces names IAcadObjectEvents as the event source interface, and DefaultMember
    /// lets Type.InvokeMember resolve an empty name to Item.
    /// </summary>
    [ComSourceInterfaces(typeof(IAcadObjectEvents))]
    [Guid("4F7A6E2D-F382-42A4-8AF7-E9C3C834102D")]
    [DefaultMember("Item")]
    public class AcadUCSs : InteropMirilixBase, IAcadUCSs, IAcadObject, global::System.Collections.IEnumerable, IAcadObjectEvents_Event
    {
        /// <summary>
        /// The late-bound target for the forwarding members, replaceable via MirilixInteropHandle.
        /// A null value makes m_oThis.GetType() throw NullReferenceException.
        /// </summary>
        private object m_oThis;
        /// <summary>
        /// Null until EventProvider is first read; one instance then handles all adds and removes.
        /// </summary>
        private IAcadObjectEvents_EventProvider m_oEventProvider;

        public IAcadObjectEvents_EventProvider EventProvider
        {
            get
            {
                // The provider is built once, from the handle held at first access. Setting
                // MirilixInteropHandle later does not rebind it, so handlers stay attached to the
                // first object.
                if (m_oEventProvider == null)
                {
                    m_oEventProvider = new IAcadObjectEvents_EventProvider(m_oThis);
                }
                return m_oEventProvider;
            }
        }

        /// <summary>
        /// The first add creates the provider. Remove detaches only a delegate equal to one that
        /// was added.
        /// </summary>
        public event IAcadObjectEvents_ModifiedEventHandler Modified
        {
            add
            {
                EventProvider.Modified += value;
            }

            remove
            {
                EventProvider.Modified -= value;
            }
        }


        /// <summary>
        /// Wraps the value held by the passed-in wrapper in a new wrapper of this type.
        /// </summary>
        public static explicit operator AcadUCSs(ObjectWrapper obj)
        {
            // A null obj throws NullReferenceException at obj.Value.
            return new AcadUCSs(obj.Value);
        }

        /// <summary>
        /// This operator is overloaded to provide the missing equal to comparison.
        /// </summary>
        public static bool operator ==(AcadUCSs a, AcadUCSs b)
        {
            // Example: two wrappers over the same target object t return true, and wrappers over
            // different targets return false even if the targets' Equals would agree. Two nulls
            // are reference-equal and return true.
            if (!object.ReferenceEquals(a, b))
            {
                if ((object)a == null || (object)b == null)
                {
                    // either a or b are Nothing, but not both
                    return false;
                }
                else
                {
                    // Comparing two object-typed values, so this tests identity and never calls
                    // the target's Equals.
                    return a.MirilixInteropHandle == b.MirilixInteropHandle;
                }
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// This operator is overloaded to provide the missing not-equal to comparison.
        /// </summary>
        public static bool operator !=(AcadUCSs a, AcadUCSs b)
        {
            // Negates == exactly, so null and identity cases mirror it.
            return !(a == b);
        }


        /// <summary>
        /// The new constructor passes the parameter to the base and stores it in the wrapper's handle field.
        /// </summary>
        public AcadUCSs(object acadObjectHandle)
            : base(acadObjectHandle)
        {
            // The handle is kept here as well as in the base, and MirilixInteropHandle reads and
            // writes only this copy.
            m_oThis = acadObjectHandle;
        }


        /// <summary>
        /// Reads the target's Handle property, which is not MirilixInteropHandle, the target object
        /// itself.
        /// </summary>
        public virtual string Handle
        {
            get
            {
                Type thisType = m_oThis.GetType();
                // GetProperty with null args reads the property. An absent member raises an
                // exception rather than returning null, and target failures arrive wrapped in
                // TargetInvocationException.
                object result = thisType.InvokeMember("Handle", BindingFlags.GetProperty, null, m_oThis, null);

                // A null result passes through, and a non-string result throws
                // InvalidCastException.
                return ((string)result);
            }
            
        }


        public virtual string ObjectName
        {
            get
            {
                Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember("ObjectName", BindingFlags.GetProperty, null, m_oThis, null);

                return ((string)result);
            }
            
        }


        public virtual long ObjectID
        {
            get
            {
                Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember("ObjectID", BindingFlags.GetProperty, null, m_oThis, null);

                // Requires a boxed long exactly; a boxed int throws InvalidCastException rather
                // than widening.
                return ((long)result);
            }
            
        }


        public virtual object Application
        {
            get
            {
                Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember("Application", BindingFlags.GetProperty, null, m_oThis, null);

                // The raw object is returned without a wrapper, unlike Database.
                return result;
            }
            
        }


        public virtual AcadDatabase Database
        {
            get
            {
                Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember("Database", BindingFlags.GetProperty, null, m_oThis, null);

                // A new AcadDatabase is built on each read, so two reads give two wrapper
                // instances.
                return new AcadDatabase(result);
            }
            
        }


        public virtual bool HasExtensionDictionary
        {
            get
            {
                Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember("HasExtensionDictionary", BindingFlags.GetProperty, null, m_oThis, null);

                // Unboxing throws NullReferenceException for null and InvalidCastException for a
                // non-bool.
                return ((bool)result);
            }
            
        }


        public virtual long OwnerID
        {
            get
            {
                Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember("OwnerID", BindingFlags.GetProperty, null, m_oThis, null);

                // The same exact-long unboxing rule as ObjectID applies.
                return ((long)result);
            }
            
        }


        public virtual object Document
        {
            get
            {
                Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember("Document", BindingFlags.GetProperty, null, m_oThis, null);

                return result;
            }
            
        }


        public virtual int Count
        {
            get
            {
                Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember("Count", BindingFlags.GetProperty, null, m_oThis, null);

                // Fetched from the target on each access and never cached; it must be a boxed int.
                return ((int)result);
            }
            
        }


        /// <summary>
        /// Setting this redirects all later forwarded reads and calls, and == compares the new
        /// object from then on.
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


        public virtual void GetXData(string AppName, out object XDataType, out object XDataValue)
        {
            // Explicitly initialize all [out] parameters.
            XDataType = null;
            XDataValue = null;

            Type thisType = m_oThis.GetType();
            // Index 0 is AppName; indexes 1 and 2 are null placeholders for the outputs.
            object[] args = { AppName, XDataType, XDataValue };
            var modifiers = new ParameterModifier(3);
            // By-reference flags on 1 and 2 let a by-reference callee write its outputs back into
            // args, while index 0 stays by value.
            modifiers[1] = true;
            modifiers[2] = true;
            ParameterModifier[] modifiersArray = { modifiers };
            // This overload is needed for the modifier array. CurrentCulture drives any argument
            // conversion by the default binder.
            thisType.InvokeMember("GetXData", BindingFlags.InvokeMethod, null, m_oThis, args, modifiersArray, System.Globalization.CultureInfo.CurrentCulture, null);
            // The outputs are taken from args, because the out locals still hold null.
            XDataType = args[1];
            XDataValue = args[2];
        }


        public virtual void SetXData(object XDataType, object XDataValue)
        {
            Type thisType = m_oThis.GetType();
            object[] args = { XDataType, XDataValue };
            // Passed positionally with no checks, leaving validation to the target.
            thisType.InvokeMember("SetXData", BindingFlags.InvokeMethod, null, m_oThis, args);
        }


        public virtual void Delete()
        {
            Type thisType = m_oThis.GetType();
            object[] args = { };
            // An empty args array selects the parameterless member, and m_oThis stays the same
            // target.
            thisType.InvokeMember("Delete", BindingFlags.InvokeMethod, null, m_oThis, args);
        }


        public virtual AcadDictionary GetExtensionDictionary()
        {
            Type thisType = m_oThis.GetType();
            object[] args = { };
            object result = thisType.InvokeMember("GetExtensionDictionary", BindingFlags.InvokeMethod, null, m_oThis, args);

            // A new AcadDictionary wraps the result on each call.
            return new AcadDictionary(result);
        }

        public virtual void Erase()
        {
            Type thisType = m_oThis.GetType();
            object[] args = { };
            thisType.InvokeMember("Erase", BindingFlags.InvokeMethod, null, m_oThis, args);
        }


        public virtual AcadUCS Item(object Index)
        {
            Type thisType = m_oThis.GetType();
            object[] args = { Index };
            // Index is passed untyped, so whatever key kinds the target accepts work here; each
            // call returns a new AcadUCS.
            object result = thisType.InvokeMember("Item", BindingFlags.InvokeMethod, null, m_oThis, args);

            return new AcadUCS(result);
        }


        public virtual global::System.Collections.IEnumerator GetEnumerator()
        {
            Type thisType = m_oThis.GetType();
            object[] args = { };
            object result = thisType.InvokeMember("GetEnumerator", BindingFlags.InvokeMethod, null, m_oThis, args);

            // Throws InvalidCastException unless the result implements IEnumerator. Elements are
            // typed AcadUCS, the same type Item returns.
            var gr = new InteropGenericEnumerator<AcadUCS>((global::System.Collections.IEnumerator)result);

            return gr;
        }


        public virtual AcadUCS Add(object Origin, object XAxisPoint, object YAxisPoint, string Name)
        {
            Type thisType = m_oThis.GetType();
            // Arguments are positional, so this order (Origin, XAxisPoint, YAxisPoint, Name) must
            // match the target's Add parameters; the points pass through untyped.
            object[] args = { Origin, XAxisPoint, YAxisPoint, Name };
            object result = thisType.InvokeMember("Add", BindingFlags.InvokeMethod, null, m_oThis, args);

            // The new element is wrapped in a fresh AcadUCS.
            return new AcadUCS(result);
        }

        public virtual string ToString()
        {
            Type thisType = m_oThis.GetType();
            object[] args = { };
            object result = thisType.InvokeMember("ToString", BindingFlags.InvokeMethod, null, m_oThis, args);

            return (string)result;
        }

        public virtual object GetLifetimeService()
        {
            Type thisType = m_oThis.GetType();
            object[] args = { };
            object result = thisType.InvokeMember("GetLifetimeService", BindingFlags.InvokeMethod, null, m_oThis, args);

            return result;
        }

        public virtual object InitializeLifetimeService()
        {
            Type thisType = m_oThis.GetType();
            object[] args = { };
            object result = thisType.InvokeMember("InitializeLifetimeService", BindingFlags.InvokeMethod, null, m_oThis, args);

            return result;
        }

        public virtual global::System.Runtime.Remoting.ObjRef CreateObjRef(Type requestedType)
        {
            Type thisType = m_oThis.GetType();
            object[] args = { requestedType };
            object result = thisType.InvokeMember("CreateObjRef", BindingFlags.InvokeMethod, null, m_oThis, args);

            // A result that is not an ObjRef throws InvalidCastException.
            return (global::System.Runtime.Remoting.ObjRef)result;
        }

        /// <summary>
        /// The target decides equality here, so distinct but equal targets can be equal here while
        /// == reports false.
        /// </summary>
        public virtual bool Equals(object obj)
        {
            Type thisType = m_oThis.GetType();
            object[] args = { obj is AcadUCSs ? ((AcadUCSs)obj).MirilixInteropHandle : obj };
            // Another wrapper is replaced by the handle it holds before obj is passed.
            object result = thisType.InvokeMember("Equals", BindingFlags.InvokeMethod, null, m_oThis, args);

            // Unboxing throws if the target returns null or a non-bool.
            return (bool)result;
        }

        public virtual int GetHashCode()
        {
            Type thisType = m_oThis.GetType();
            object[] args = { };
            object result = thisType.InvokeMember("GetHashCode", BindingFlags.InvokeMethod, null, m_oThis, args);

            // The hash is the target's, so wrappers sharing one target share a hash.
            return (int)result;
        }

        public virtual Type GetType()
        {
            // thisType is object.GetType of the target, while the value returned is what the
            // target's own GetType member gives.
            Type thisType = m_oThis.GetType();
            object[] args = { };
            object result = thisType.InvokeMember("GetType", BindingFlags.InvokeMethod, null, m_oThis, args);

            return (global::System.Type)result;
        }
    }

}
