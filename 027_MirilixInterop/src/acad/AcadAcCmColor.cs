/*
 * Wraps a late-bound color object, held as a plain object, and exposes its members as typed .NET
 * properties and methods. Every member except MirilixInteropHandle and the operators looks up the
 * member by name on the wrapped object's runtime type with Type.InvokeMember, then casts the
 * untyped result, so a wrong name or argument type fails only at run time. The constructor stores
 * the object both here and in InteropMirilixBase. The == operator compares wrappers by the
 * reference they hold, while Equals and GetHashCode ask the wrapped object.
 */
using System;
namespace Mirilix.Interop.acad
{
    [System.Runtime.InteropServices.Guid("D97EB149-1A3D-46FD-813B-59EFCE6E46B9")]
    [System.Runtime.InteropServices.TypeLibType((short)2)]
    public class AcadAcCmColor : InteropMirilixBase, IAcadAcCmColor
    {
        /// <summary>
        /// The object that every forwarded call in this class targets.
        /// </summary>
        private object m_oThis;

        /// <summary>
        /// Builds a fresh wrapper on every cast, so two casts of one ObjectWrapper give distinct
        /// instances that still compare equal under == when Value is the same reference.
        /// </summary>
        public static explicit operator AcadAcCmColor(ObjectWrapper obj)
        {
            return new AcadAcCmColor(obj.Value);
        }

        public static bool operator ==(AcadAcCmColor a, AcadAcCmColor b)
        {
            if (System.Object.ReferenceEquals(a, b))
            {
                return true; //Both null.
            }
            if (((object)a == null) || ((object)b == null))
            {
                return false; //Only one is null.
            }
            // MirilixInteropHandle is typed object, so this == is reference equality: wrappers
            // built from one handle object are equal, and two distinct handle objects are unequal
            // even if the wrapped objects' own Equals would match them.
            return a.MirilixInteropHandle == b.MirilixInteropHandle;
        }

        public static bool operator !=(AcadAcCmColor a, AcadAcCmColor b)
        {
            return !(a == b);
        }

        public AcadAcCmColor(object acadObjectHandle) : base(acadObjectHandle)
        {
            this.m_oThis = acadObjectHandle;
        }
        public virtual int EntityColor
        {
            get
            {
                // m_oThis is typed object, so this call resolves to System.Object.GetType and
                // returns the wrapped object's runtime type, not the GetType declared below; a
                // null handle throws NullReferenceException here.
                System.Type t = this.m_oThis.GetType();
                object val = t.InvokeMember("EntityColor", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {});
                // The cast is an unboxing: it succeeds only when the box holds an int, and throws
                // InvalidCastException for another numeric type or NullReferenceException for
                // null.
                return ((int)(val));
            }
            set
            {
                System.Type t = this.m_oThis.GetType();
                // The new value goes as the single argument; the result of the set is not used.
                object val = t.InvokeMember("EntityColor", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value});
            }
        }
        public virtual string ColorName
        {
            get
            {
                System.Type t = this.m_oThis.GetType();
                object val = t.InvokeMember("ColorName", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {});
                // A string cast of null yields null, so a missing name comes back as null rather
                // than throwing.
                return ((string)(val));
            }
        }
        public virtual string BookName
        {
            get
            {
                System.Type t = this.m_oThis.GetType();
                object val = t.InvokeMember("BookName", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {});
                return ((string)(val));
            }
        }
        public virtual int Red
        {
            get
            {
                System.Type t = this.m_oThis.GetType();
                object val = t.InvokeMember("Red", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {});
                return ((int)(val));
            }
        }
        public virtual int Blue
        {
            get
            {
                System.Type t = this.m_oThis.GetType();
                object val = t.InvokeMember("Blue", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {});
                return ((int)(val));
            }
        }
        public virtual int Green
        {
            get
            {
                System.Type t = this.m_oThis.GetType();
                object val = t.InvokeMember("Green", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {});
                return ((int)(val));
            }
        }
        public virtual Mirilix.Interop.acad.AcColorMethod ColorMethod
        {
            get
            {
                System.Type t = this.m_oThis.GetType();
                object val = t.InvokeMember("ColorMethod", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {});
                // Unboxing to an enum also accepts a box of the enum's underlying integer type;
                // any other boxed type throws InvalidCastException.
                return ((Mirilix.Interop.acad.AcColorMethod)(val));
            }
            set
            {
                System.Type t = this.m_oThis.GetType();
                object val = t.InvokeMember("ColorMethod", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {value});
            }
        }
        public virtual Mirilix.Interop.acad.AcColor ColorIndex
        {
            get
            {
                System.Type t = this.m_oThis.GetType();
                object val = t.InvokeMember("ColorIndex", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {});
                return ((Mirilix.Interop.acad.AcColor)(val));
            }
            set
            {
                System.Type t = this.m_oThis.GetType();
                object val = t.InvokeMember("ColorIndex", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] { value});
            }
        }
        public virtual object MirilixInteropHandle
        {
            get
            {
                return m_oThis;
            }
            set
            {
                // Only this class's field changes, so later forwarded calls go to the new object
                // while the base class keeps the constructor's object for Is and As.
                m_oThis = value;
            }
        }
        public virtual void SetNames(string ColorName, string BookName)
        {
            System.Type t = this.m_oThis.GetType();
            // ColorName goes first here, while SetColorBookColor below takes the same two strings
            // with BookName first.
            object val = t.InvokeMember("SetNames", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] { ColorName, BookName });
        }
        public virtual void Delete()
        {
            System.Type t = this.m_oThis.GetType();
            object val = t.InvokeMember("Delete", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] { });
        }
        public virtual void SetRGB(int Red, int Green, int Blue)
        {
            System.Type t = this.m_oThis.GetType();
            object val = t.InvokeMember("SetRGB", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] { Red, Green, Blue });
        }
        public virtual void SetColorBookColor(string BookName, string ColorName)
        {
            System.Type t = this.m_oThis.GetType();
            object val = t.InvokeMember("SetColorBookColor", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] { BookName, ColorName });
        }
        public virtual string ToString()
        {
            System.Type t = this.m_oThis.GetType();
            object val = t.InvokeMember("ToString", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] { });
            return ((string)(val));
        }
        public virtual object GetLifetimeService()
        {
            System.Type t = this.m_oThis.GetType();
            object val = t.InvokeMember("GetLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] { });
            return val;
        }
        public virtual object InitializeLifetimeService()
        {
            System.Type t = this.m_oThis.GetType();
            object val = t.InvokeMember("InitializeLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] { });
            return val;
        }
        public virtual System.Runtime.Remoting.ObjRef CreateObjRef(System.Type requestedType)
        {
            System.Type t = this.m_oThis.GetType();
            object val = t.InvokeMember("CreateObjRef", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] { requestedType });
            // A reference cast, not an unboxing: a null result passes through as null, and an
            // object of another type throws InvalidCastException.
            return ((System.Runtime.Remoting.ObjRef)(val));
        }
        public virtual bool Equals(object obj)
        {
            System.Type t = this.m_oThis.GetType();
            // A null obj fails the is test and is forwarded as null; the bool cast then needs a
            // non-null boxed bool back.
            object val = t.InvokeMember("Equals", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] { obj is AcadAcCmColor ? ((AcadAcCmColor)obj).MirilixInteropHandle : obj });
            // Another wrapper is replaced by the handle it holds before the argument reaches the
            // wrapped object.
            return ((bool)(val));
        }
        public virtual int GetHashCode()
        {
            System.Type t = this.m_oThis.GetType();
            // The hash comes from the wrapped object and so agrees with Equals above, which also
            // defers to it; == instead compares held references.
            object val = t.InvokeMember("GetHashCode", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] { });
            return ((int)(val));
        }
        public virtual new System.Type GetType()
        {
            System.Type t = this.m_oThis.GetType();
            // GetType is invoked by name on the wrapped object, so the returned Type describes
            // that object rather than this wrapper.
            object val = t.InvokeMember("GetType", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] { });
            return ((System.Type)(val));
        }
    }
}
