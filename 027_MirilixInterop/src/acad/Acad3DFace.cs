#pragma warning disable 1591

namespace Mirilix.Interop.acad
{
    using System;
    using System.Runtime.InteropServices;
    using System.Reflection;
    using System.Runtime.InteropServices.ComTypes;
    using System.Runtime.Remoting;

    
    [ComSourceInterfaces(typeof(IAcadObjectEvents))]
    [Guid("5CE57A82-0435-4196-8903-784464A922BC")]
    public class Acad3DFace : Mirilix.Interop.acad.InteropMirilixBase, IAcad3DFace, IAcadEntity, IAcadObject, IAcadObjectEvents_Event
    {
        /// <summary>
        /// Target of every late-bound call in this class. It is set by the constructor and can be
        /// replaced through MirilixInteropHandle.
        /// </summary>
        private object m_oThis;
        /// <summary>
        /// Stays null until the EventProvider getter first runs, which is the only place it is
        /// assigned.
        /// </summary>
        private IAcadObjectEvents_EventProvider m_oEventProvider;
        /// <summary>
        /// Created lazily on first use and then kept. It stays bound to whatever m_oThis held at
        /// that moment, so replacing MirilixInteropHandle afterwards does not move existing or
        /// later subscriptions to the new object.
        /// </summary>
        public IAcadObjectEvents_EventProvider EventProvider
        {
            get
            {
                if (m_oEventProvider == null)
                    m_oEventProvider = new IAcadObjectEvents_EventProvider(m_oThis);
                return m_oEventProvider;
            }
        }
        /// <summary>
        /// Both accessors go through the EventProvider getter, so even a remove on a wrapper that
        /// never subscribed creates the provider first.
        /// </summary>
        public event IAcadObjectEvents_ModifiedEventHandler Modified
        {
            add { EventProvider.Modified += value; }
            remove { EventProvider.Modified -= value; }
        }
        
        
        /// <summary>
        /// Builds a new wrapper on each cast, sharing obj.Value rather than copying it. Two casts
        /// of the same ObjectWrapper give distinct wrappers that == treats as equal only if Value
        /// returned the same reference both times.
        /// </summary>
        public static explicit operator Acad3DFace(Mirilix.Interop.acad.ObjectWrapper obj)
        {
            return new Acad3DFace(obj.Value);
        }
        
        /// <summary>
        /// Compares the wrapped objects, not the wrappers. MirilixInteropHandle is typed object,
        /// so the last comparison is by reference: two wrappers are equal only when they hold the
        /// very same reference.
        /// </summary>
        public static bool operator ==(Acad3DFace a, Acad3DFace b)
        {
            // Covers both a wrapper compared with itself and null compared with null, before the
            // null checks below.
            if (object.ReferenceEquals(a, b)) return true;

            // if either is null, return true iff the other is null
            if ((object)a == null || (object)b == null)
                return false;

            // For example, two wrappers built from the same acadObjectHandle compare equal. After
            // one wrapper's handle is replaced, the comparison uses the new handle.
            return a.MirilixInteropHandle == b.MirilixInteropHandle;
        }

        /// <summary>
        /// Defined as the negation of == so the two operators can never disagree.
        /// </summary>
        public static bool operator !=(Acad3DFace a, Acad3DFace b)
        {
            return !(a == b);
        }
        
        /// <summary>
        /// The handle goes both to the base constructor and into m_oThis. Later replacing
        /// MirilixInteropHandle changes only m_oThis. A null handle makes every later member throw
        /// NullReferenceException at m_oThis.GetType().
        /// </summary>
        public Acad3DFace(object acadObjectHandle) : base(acadObjectHandle)
        {
            m_oThis = acadObjectHandle;
        }
        
        #region Property accessors
        
        public virtual string Handle
        {
            get
            {
                // Each accessor resolves the member on the runtime type of the held object at call
                // time, so a name that does not exist fails only when it is used, not when the
                // wrapper is built.
                Type thisType = m_oThis.GetType();
                object ret = thisType.InvokeMember("Handle", BindingFlags.GetProperty, null, m_oThis, null);
                // A null result passes through the string cast as null, while a value of any other
                // type throws InvalidCastException.
                return (string)ret;
            }
        }

        public virtual string ObjectName
        {
            get
            {
                Type thisType = m_oThis.GetType();
                object ret = thisType.InvokeMember("ObjectName", BindingFlags.GetProperty, null, m_oThis, null);
                return (string)ret;
            }
        }

        public virtual long ObjectID
        {
            get
            {
                Type thisType = m_oThis.GetType();
                object ret = thisType.InvokeMember("ObjectID", BindingFlags.GetProperty, null, m_oThis, null);
                // Unboxing requires the result to be exactly a boxed long. A boxed int, for
                // instance, would throw InvalidCastException rather than widen.
                return (long)ret;
            }
        }

        public virtual object Application
        {
            get
            {
                Type thisType = m_oThis.GetType();
                object ret = thisType.InvokeMember("Application", BindingFlags.GetProperty, null, m_oThis, null);
                // Returned raw and unwrapped, unlike Database below, so callers receive the
                // underlying object itself.
                return ret;
            }
        }

        public virtual AcadDatabase Database
        {
            get
            {
                Type thisType = m_oThis.GetType();
                object ret = thisType.InvokeMember("Database", BindingFlags.GetProperty, null, m_oThis, null);
                // Wraps the result in a new AcadDatabase on every read, so repeated reads give
                // different wrapper instances around whatever the target returns.
                return new AcadDatabase(ret);
            }
        }

        public virtual bool HasExtensionDictionary
        {
            get
            {
                Type thisType = m_oThis.GetType();
                object ret = thisType.InvokeMember("HasExtensionDictionary", BindingFlags.GetProperty, null, m_oThis, null);
                // The result must be a boxed bool, otherwise the unbox throws.
                return (bool)ret;
            }
        }

        public virtual long OwnerID
        {
            get
            {
                Type thisType = m_oThis.GetType();
                object ret = thisType.InvokeMember("OwnerID", BindingFlags.GetProperty, null, m_oThis, null);
                return (long)ret;
            }
        }

        public virtual object Document
        {
            get
            {
                Type thisType = m_oThis.GetType();
                object ret = thisType.InvokeMember("Document", BindingFlags.GetProperty, null, m_oThis, null);
                // Returned raw, like Application.
                return ret;
            }
        }

        public virtual AcadAcCmColor TrueColor
        {
            get
            {
                Type thisType = m_oThis.GetType();
                object ret = thisType.InvokeMember("TrueColor", BindingFlags.GetProperty, null, m_oThis, null);
                // A fresh AcadAcCmColor is built on every read; changes made through it act on the
                // returned object, not on this wrapper.
                return new AcadAcCmColor(ret);
            }
            set
            {
                Type thisType = m_oThis.GetType();
                // Passes the wrapped handle rather than the wrapper itself. A null value throws
                // NullReferenceException here, before any call is made.
                thisType.InvokeMember("TrueColor", BindingFlags.SetProperty, null, m_oThis, new object[] { value.MirilixInteropHandle });
            }
        }

        public virtual string Layer
        {
            get
            {
                Type thisType = m_oThis.GetType();
                object ret = thisType.InvokeMember("Layer", BindingFlags.GetProperty, null, m_oThis, null);
                return (string)ret;
            }
            set
            {
                Type thisType = m_oThis.GetType();
                // The string goes through unchanged; the setters below follow the same
                // single-argument pattern with their own value types boxed.
                thisType.InvokeMember("Layer", BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        public virtual string Linetype
        {
            get
            {
                Type thisType = m_oThis.GetType();
                object ret = thisType.InvokeMember("Linetype", BindingFlags.GetProperty, null, m_oThis, null);
                return (string)ret;
            }
            set
            {
                Type thisType = m_oThis.GetType();
                thisType.InvokeMember("Linetype", BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        public virtual double LinetypeScale
        {
            get
            {
                Type thisType = m_oThis.GetType();
                object ret = thisType.InvokeMember("LinetypeScale", BindingFlags.GetProperty, null, m_oThis, null);
                // The result must be a boxed double, so an integral result would fail to unbox.
                return (double)ret;
            }
            set
            {
                Type thisType = m_oThis.GetType();
                thisType.InvokeMember("LinetypeScale", BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        public virtual bool Visible
        {
            get
            {
                Type thisType = m_oThis.GetType();
                object ret = thisType.InvokeMember("Visible", BindingFlags.GetProperty, null, m_oThis, null);
                return (bool)ret;
            }
            set
            {
                Type thisType = m_oThis.GetType();
                thisType.InvokeMember("Visible", BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        public virtual string PlotStyleName
        {
            get
            {
                Type thisType = m_oThis.GetType();
                object ret = thisType.InvokeMember("PlotStyleName", BindingFlags.GetProperty, null, m_oThis, null);
                return (string)ret;
            }
            set
            {
                Type thisType = m_oThis.GetType();
                thisType.InvokeMember("PlotStyleName", BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        public virtual ACAD_LWEIGHT Lineweight
        {
            get
            {
                Type thisType = m_oThis.GetType();
                object ret = thisType.InvokeMember("Lineweight", BindingFlags.GetProperty, null, m_oThis, null);
                // Unboxing to the enum succeeds when the boxed value is the enum itself or its
                // underlying integral type.
                return (ACAD_LWEIGHT)ret;
            }
            set
            {
                Type thisType = m_oThis.GetType();
                // The value is boxed as the enum type, and the target decides how to accept it.
                thisType.InvokeMember("Lineweight", BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        public virtual string EntityTransparency
        {
            get
            {
                Type thisType = m_oThis.GetType();
                object ret = thisType.InvokeMember("EntityTransparency", BindingFlags.GetProperty, null, m_oThis, null);
                return (string)ret;
            }
            set
            {
                Type thisType = m_oThis.GetType();
                thisType.InvokeMember("EntityTransparency", BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        public virtual AcadHyperlinks Hyperlinks
        {
            get
            {
                Type thisType = m_oThis.GetType();
                object ret = thisType.InvokeMember("Hyperlinks", BindingFlags.GetProperty, null, m_oThis, null);
                // Wrapped in a new AcadHyperlinks on every read, the same way as Database.
                return new AcadHyperlinks(ret);
            }
        }

        public virtual string Material
        {
            get
            {
                Type thisType = m_oThis.GetType();
                object ret = thisType.InvokeMember("Material", BindingFlags.GetProperty, null, m_oThis, null);
                return (string)ret;
            }
            set
            {
                Type thisType = m_oThis.GetType();
                thisType.InvokeMember("Material", BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        public virtual string EntityName
        {
            get
            {
                Type thisType = m_oThis.GetType();
                object ret = thisType.InvokeMember("EntityName", BindingFlags.GetProperty, null, m_oThis, null);
                return (string)ret;
            }
        }

        public virtual int EntityType
        {
            get
            {
                Type thisType = m_oThis.GetType();
                object ret = thisType.InvokeMember("EntityType", BindingFlags.GetProperty, null, m_oThis, null);
                // The result must be exactly a boxed int.
                return (int)ret;
            }
        }

        public virtual ACAD_COLOR color
        {
            get
            {
                Type thisType = m_oThis.GetType();
                // The lowercase member name is passed literally, so the lookup uses it as written.
                object ret = thisType.InvokeMember("color", BindingFlags.GetProperty, null, m_oThis, null);
                return (ACAD_COLOR)ret;
            }
            set
            {
                Type thisType = m_oThis.GetType();
                thisType.InvokeMember("color", BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        public virtual object Coordinates
        {
            get
            {
                Type thisType = m_oThis.GetType();
                object ret = thisType.InvokeMember("Coordinates", BindingFlags.GetProperty, null, m_oThis, null);
                // Returned as the raw object without converting or copying any array inside it.
                return ret;
            }
            set
            {
                Type thisType = m_oThis.GetType();
                thisType.InvokeMember("Coordinates", BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        public virtual bool VisibilityEdge1
        {
            get
            {
                Type thisType = m_oThis.GetType();
                // The four VisibilityEdge properties share one pattern and differ only in the
                // member name they resolve.
                object ret = thisType.InvokeMember("VisibilityEdge1", BindingFlags.GetProperty, null, m_oThis, null);
                return (bool)ret;
            }
            set
            {
                Type thisType = m_oThis.GetType();
                thisType.InvokeMember("VisibilityEdge1", BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        public virtual bool VisibilityEdge2
        {
            get
            {
                Type thisType = m_oThis.GetType();
                object ret = thisType.InvokeMember("VisibilityEdge2", BindingFlags.GetProperty, null, m_oThis, null);
                return (bool)ret;
            }
            set
            {
                Type thisType = m_oThis.GetType();
                thisType.InvokeMember("VisibilityEdge2", BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        public virtual bool VisibilityEdge3
        {
            get
            {
                Type thisType = m_oThis.GetType();
                object ret = thisType.InvokeMember("VisibilityEdge3", BindingFlags.GetProperty, null, m_oThis, null);
                return (bool)ret;
            }
            set
            {
                Type thisType = m_oThis.GetType();
                thisType.InvokeMember("VisibilityEdge3", BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        public virtual bool VisibilityEdge4
        {
            get
            {
                Type thisType = m_oThis.GetType();
                object ret = thisType.InvokeMember("VisibilityEdge4", BindingFlags.GetProperty, null, m_oThis, null);
                return (bool)ret;
            }
            set
            {
                Type thisType = m_oThis.GetType();
                thisType.InvokeMember("VisibilityEdge4", BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        public virtual object Coordinate
        {
            get
            {
                Type thisType = m_oThis.GetType();
                // This unindexed form passes no arguments. The indexed form in get_Coordinate and
                // set_Coordinate passes Index as the first argument.
                object ret = thisType.InvokeMember("Coordinate", BindingFlags.GetProperty, null, m_oThis, null);
                return ret;
            }
            set
            {
                Type thisType = m_oThis.GetType();
                thisType.InvokeMember("Coordinate", BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        public virtual object get_Coordinate(int Index)
        {
            // Reads the parameterized Coordinate property by passing Index as the property's
            // argument list.
            return m_oThis.GetType().InvokeMember("Coordinate", BindingFlags.GetProperty, null, m_oThis, new object[] { Index });
        }

        public virtual void set_Coordinate(int Index, object pVal)
        {
            // Argument order is index first, then value, which is the order InvokeMember expects
            // for an indexed property set.
            m_oThis.GetType().InvokeMember("Coordinate", BindingFlags.SetProperty, null, m_oThis, new object[] { Index, pVal });
        }

        /// <summary>
        /// Swapping this retargets every later forwarded call. It has no null check, so assigning
        /// null makes each member throw at m_oThis.GetType().
        /// </summary>
        public virtual object MirilixInteropHandle
        {
            get { return m_oThis; }
            set { m_oThis = value; }
        }

        #endregion

        #region Methods

        public virtual void GetXData(String AppName, out object XDataType, out object XDataValue)
        {
            // Out parameters must be definitely assigned before they are read into args below, so
            // both start as null.
            XDataType = null;
            XDataValue = null;
            
            Type thisType = m_oThis.GetType();
            object[] args = new object[] { AppName, XDataType, XDataValue };
            // Sized to the three arguments. Marking positions 1 and 2 as by-reference lets the
            // call write its results back into those array slots.
            ParameterModifier pm = new ParameterModifier(3);
            pm[1] = true;
            pm[2] = true;
            ParameterModifier[] mods = new ParameterModifier[] { pm };
            // Uses the overload that accepts modifiers, with the current culture for any argument
            // conversion and no named parameters.
            thisType.InvokeMember("GetXData", BindingFlags.InvokeMethod, null, m_oThis, args, mods,System.Globalization.CultureInfo.CurrentCulture, null);
            
            // Reads the results after the call from args, not from the locals, because the
            // invocation writes into the array slots. For example, args[1] starts as null and
            // holds the returned type data afterwards.
            XDataType = args[1];
            XDataValue = args[2];
        }

        public virtual void SetXData(Object XDataType, Object XDataValue)
        {
            Type thisType = m_oThis.GetType();
            // Both values are forwarded unchanged. No by-reference modifiers are used because
            // nothing is read back.
            object[] args = new object[] { XDataType, XDataValue };
            
            thisType.InvokeMember("SetXData", BindingFlags.InvokeMethod, null, m_oThis, args);
        }

        /// <summary>
        /// Delete and Erase are distinct members on the target, each invoked with an empty argument
        /// array.
        /// </summary>
        public virtual void Delete()
        {
            Type thisType = m_oThis.GetType();
            object[] args = new object[] { };
            thisType.InvokeMember("Delete", BindingFlags.InvokeMethod, null, m_oThis, args);
        }
        
        public virtual AcadDictionary GetExtensionDictionary()
        {
            Type thisType = m_oThis.GetType();
            object[] args = new object[] { };
            // The result is wrapped in a new AcadDictionary, the same way the property getters
            // wrap their results.
            object ret = thisType.InvokeMember("GetExtensionDictionary", BindingFlags.InvokeMethod, null, m_oThis, args);
return new AcadDictionary(ret);
        }

        public virtual void Erase()
        {
            Type thisType = m_oThis.GetType();
            object[] args = new object[] { };
            thisType.InvokeMember("Erase", BindingFlags.InvokeMethod, null, m_oThis, args);
        }

        public virtual object ArrayPolar(Int32 NumberOfObjects, double AngleToFill, Object CenterPoint)
        {
            Type thisType = m_oThis.GetType();
            // Arguments are placed in the order of the parameters, since InvokeMember matches them
            // by position.
            object[] args = new object[] { NumberOfObjects, AngleToFill, CenterPoint };
            object ret = thisType.InvokeMember("ArrayPolar", BindingFlags.InvokeMethod, null, m_oThis, args);
return ret;
        }

        public virtual object ArrayRectangular(Int32 NumberOfRows, Int32 NumberOfColumns, Int32 NumberOfLevels, double DistBetweenRows, double DistBetweenCols, double DistBetweenLevels)
        {
            Type thisType = m_oThis.GetType();
            // All six values are boxed in parameter order: three counts followed by three
            // distances.
            object[] args = new object[] { NumberOfRows, NumberOfColumns, NumberOfLevels, DistBetweenRows, DistBetweenCols, DistBetweenLevels };
            object ret = thisType.InvokeMember("ArrayRectangular", BindingFlags.InvokeMethod, null, m_oThis, args);
return ret;
        }

        public virtual void Highlight(bool HighlightFlag)
        {
            Type thisType = m_oThis.GetType();
            object[] args = new object[] { HighlightFlag };
            thisType.InvokeMember("Highlight", BindingFlags.InvokeMethod, null, m_oThis, args);
        }

        public virtual object Copy()
        {
            Type thisType = m_oThis.GetType();
            object[] args = new object[] { };
            // The result is returned raw rather than as an Acad3DFace; callers can wrap it by
            // passing it to the constructor.
            object ret = thisType.InvokeMember("Copy", BindingFlags.InvokeMethod, null, m_oThis, args);
return ret;
        }

        public virtual void Move(Object FromPoint, Object ToPoint)
        {
            Type thisType = m_oThis.GetType();
            object[] args = new object[] { FromPoint, ToPoint };
            thisType.InvokeMember("Move", BindingFlags.InvokeMethod, null, m_oThis, args);
        }

        public virtual void Rotate(Object BasePoint, double RotationAngle)
        {
            Type thisType = m_oThis.GetType();
            object[] args = new object[] { BasePoint, RotationAngle };
            thisType.InvokeMember("Rotate", BindingFlags.InvokeMethod, null, m_oThis, args);
        }

        public virtual void Rotate3D(Object Point1, Object Point2, double RotationAngle)
        {
            Type thisType = m_oThis.GetType();
            object[] args = new object[] { Point1, Point2, RotationAngle };
            thisType.InvokeMember("Rotate3D", BindingFlags.InvokeMethod, null, m_oThis, args);
        }

        public virtual object Mirror(Object Point1, Object Point2)
        {
            Type thisType = m_oThis.GetType();
            object[] args = new object[] { Point1, Point2 };
            // Mirror and Mirror3D also return their results raw.
            object ret = thisType.InvokeMember("Mirror", BindingFlags.InvokeMethod, null, m_oThis, args);
return ret;
        }

        public virtual object Mirror3D(Object Point1, Object Point2, Object point3)
        {
            Type thisType = m_oThis.GetType();
            object[] args = new object[] { Point1, Point2, point3 };
            object ret = thisType.InvokeMember("Mirror3D", BindingFlags.InvokeMethod, null, m_oThis, args);
return ret;
        }

        public virtual void ScaleEntity(Object BasePoint, double ScaleFactor)
        {
            Type thisType = m_oThis.GetType();
            object[] args = new object[] { BasePoint, ScaleFactor };
            thisType.InvokeMember("ScaleEntity", BindingFlags.InvokeMethod, null, m_oThis, args);
        }

        public virtual void TransformBy(Object TransformationMatrix)
        {
            Type thisType = m_oThis.GetType();
            object[] args = new object[] { TransformationMatrix };
            // The matrix object is forwarded unchanged, with no shape or size checks done here.
            thisType.InvokeMember("TransformBy", BindingFlags.InvokeMethod, null, m_oThis, args);
        }

        public virtual void Update()
        {
            Type thisType = m_oThis.GetType();
            object[] args = new object[] { };
            thisType.InvokeMember("Update", BindingFlags.InvokeMethod, null, m_oThis, args);
        }

        public virtual void GetBoundingBox(out object MinPoint, out object MaxPoint)
        {
            // Same pattern as GetXData: both outputs start as null, then each is marked
            // by-reference and read back from args after the call.
            MinPoint = null;
            MaxPoint = null;
            
            Type thisType = m_oThis.GetType();
            object[] args = new object[] { MinPoint, MaxPoint };
            ParameterModifier pm = new ParameterModifier(2);
            // Both positions are by-reference because this call takes no input arguments, only the
            // two outputs.
            pm[0] = true;
            pm[1] = true;
            ParameterModifier[] mods = new ParameterModifier[] { pm };
            thisType.InvokeMember("GetBoundingBox", BindingFlags.InvokeMethod, null, m_oThis, args, mods,System.Globalization.CultureInfo.CurrentCulture, null);
            
            // For example, args[0] holds the minimum corner after the call and args[1] holds the
            // maximum corner.
            MinPoint = args[0];
            MaxPoint = args[1];
        }

        public virtual object IntersectWith(Object IntersectObject, AcExtendOption option)
        {
            Type thisType = m_oThis.GetType();
            // IntersectObject is forwarded as given. Unlike Equals, no Acad3DFace wrapper is
            // unwrapped here.
            object[] args = new object[] { IntersectObject, option };
            object ret = thisType.InvokeMember("IntersectWith", BindingFlags.InvokeMethod, null, m_oThis, args);
return ret;
        }

        public virtual bool GetInvisibleEdge(Int32 Index)
        {
            Type thisType = m_oThis.GetType();
            object[] args = new object[] { Index };
            object ret = thisType.InvokeMember("GetInvisibleEdge", BindingFlags.InvokeMethod, null, m_oThis, args);
// The result must be a boxed bool, otherwise the cast throws.
return (bool)(ret);
        }

        public virtual void SetInvisibleEdge(Int32 Index, bool State)
        {
            Type thisType = m_oThis.GetType();
            // Index and State are boxed in order and passed to the target, which interprets the
            // index.
            object[] args = new object[] { Index, State };
            thisType.InvokeMember("SetInvisibleEdge", BindingFlags.InvokeMethod, null, m_oThis, args);
        }

        /// <summary>
        /// Declared virtual rather than override, so it hides Object.ToString. The forwarding runs
        /// only when it is called through an Acad3DFace-typed reference.
        /// </summary>
        public virtual String ToString()
        {
            Type thisType = m_oThis.GetType();
            object[] args = new object[] { };
            object ret = thisType.InvokeMember("ToString", BindingFlags.InvokeMethod, null, m_oThis, args);
return (String)(ret);
        }

        public virtual Object GetLifetimeService()
        {
            Type thisType = m_oThis.GetType();
            object[] args = new object[] { };
            // Forwarded by name to the held object, like every other method here.
            object ret = thisType.InvokeMember("GetLifetimeService", BindingFlags.InvokeMethod, null, m_oThis, args);
return ret;
        }

        public virtual Object InitializeLifetimeService()
        {
            Type thisType = m_oThis.GetType();
            object[] args = new object[] { };
            object ret = thisType.InvokeMember("InitializeLifetimeService", BindingFlags.InvokeMethod, null, m_oThis, args);
return ret;
        }

        public virtual ObjRef CreateObjRef(Type requestedType)
        {
            Type thisType = m_oThis.GetType();
            object[] args = new object[] { requestedType };
            object ret = thisType.InvokeMember("CreateObjRef", BindingFlags.InvokeMethod, null, m_oThis, args);
// The result is cast to ObjRef, so a null result stays null and any other type throws
// InvalidCastException.
return (System.Runtime.Remoting.ObjRef)(ret);
        }

        /// <summary>
        /// Hides Object.Equals in the same way as ToString, so collections that call Object.Equals
        /// do not reach this method.
        /// </summary>
        public virtual bool Equals(object obj)
        {
            Type thisType = m_oThis.GetType();
            // Unwraps an Acad3DFace argument so the target compares itself against the underlying
            // object. For example, a.Equals(b) passes b's handle, while any other argument is
            // passed as it is.
            object[] args = new object[] { obj is Acad3DFace ? ((Acad3DFace)obj).MirilixInteropHandle : obj };
            object ret = thisType.InvokeMember("Equals", BindingFlags.InvokeMethod, null, m_oThis, args);
return (bool)(ret);
        }

        public virtual int GetHashCode()
        {
            Type thisType = m_oThis.GetType();
            object[] args = new object[] { };
            object ret = thisType.InvokeMember("GetHashCode", BindingFlags.InvokeMethod, null, m_oThis, args);
// Asks the held object for its hash code. A result that is not a boxed int throws.
return (int)(ret);
        }

        /// <summary>
        /// Hides Object.GetType. Inside it, m_oThis is typed object, so m_oThis.GetType() calls
        /// Object's own method and does not recurse into this one.
        /// </summary>
        public virtual Type GetType()
        {
            Type thisType = m_oThis.GetType();
            object[] args = new object[] { };
            object ret = thisType.InvokeMember("GetType", BindingFlags.InvokeMethod, null, m_oThis, args);
return (System.Type)(ret);
        }

        #endregion
    }
}
#pragma warning restore 1591
