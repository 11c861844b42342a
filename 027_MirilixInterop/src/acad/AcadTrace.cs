/*
 * Wraps a late-bound object handle in a typed class: each property and method looks up the member
 * of the same name on the held object with Type.InvokeMember and converts the boxed result to the
 * declared type. The handle lives in m_oThis, set by the constructor or by the
 * MirilixInteropHandle setter, and every member reads it at call time, so replacing it redirects
 * later calls. Some object results are wrapped in new wrapper instances, and Equals unwraps an
 * AcadTrace argument to its handle before passing it on. Out parameters travel back through the
 * argument array using ParameterModifier flags, and events go to an event provider created lazily
 * on first use.
 */
namespace Mirilix.Interop.acad
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Names IAcadObjectEvents as the source interface for events this class exposes to COM
    /// clients, and the fixed GUID gives the class a stable COM class identity.
    /// </summary>
    [ComSourceInterfaces(typeof(IAcadObjectEvents))]
    [Guid("0B986F63-9DDA-41DC-AB65-1770AD991B66")]
    public class AcadTrace : InteropMirilixBase, IAcadTrace
    {

        /// <summary>
        /// The wrapped object that every member calls into. Each member calls GetType on it first,
        /// so if it is null, every member except MirilixInteropHandle throws NullReferenceException
        /// before anything is invoked.
        /// </summary>
        private object m_oThis;
        /// <summary>
        /// The explicit cast builds a fresh wrapper around the ObjectWrapper's Value every time, so
        /// two casts of one ObjectWrapper give two distinct instances; == therefore compares held
        /// handles instead of wrapper instances. Both handles are typed object, so the final
        /// comparison is reference equality: two wrappers over the same underlying object are
        /// equal, while wrappers over two distinct objects are not.
        /// </summary>
        public static explicit operator AcadTrace(ObjectWrapper obj) { return new AcadTrace(obj.Value); }        public static bool operator ==(AcadTrace a, AcadTrace b)
        {
            // The same instance, or two nulls, counts as equal before any handle is read.
            if (System.Object.ReferenceEquals(a, b)) { return true; }
            // Casting to object keeps this test from recursing into the operator itself; with
            // exactly one null operand the result is false and no handle is touched, so no
            // NullReferenceException arises.
            if ((object)a == null || (object)b == null) { return false; }
            return a.MirilixInteropHandle == b.MirilixInteropHandle;
        }
        public static bool operator !=(AcadTrace a, AcadTrace b)
        {
            // Defined through == so the two operators always agree, including every null case.
            return !(a == b);
        }
        /// <summary>
        /// The handle goes both to the base constructor and into m_oThis, and every member in this
        /// class reads only m_oThis. No null check is made here.
        /// </summary>
        public AcadTrace(object acadObjectHandle) : base(acadObjectHandle) { m_oThis = acadObjectHandle;
        }
        /// <summary>
        /// Null until EventProvider is first read; afterwards every event subscription on this
        /// wrapper shares the one provider.
        /// </summary>
        private IAcadObjectEvents_EventProvider m_oEventProvider = null;
        public IAcadObjectEvents_EventProvider EventProvider
        {
            get
            {
                // Lazy creation binds the provider to whatever m_oThis holds at first access; a
                // later change through MirilixInteropHandle does not rebind a provider that
                // already exists.
                if (m_oEventProvider == null)
                    m_oEventProvider = new IAcadObjectEvents_EventProvider(m_oThis);
                return m_oEventProvider;
            }
        }
        /// <summary>
        /// Adding or removing a handler goes through EventProvider, so either one creates the
        /// provider if it does not exist yet, even a remove that comes before any add.
        /// </summary>
        public event acad.IAcadObjectEvents_ModifiedEventHandler Modified
        {
            add { EventProvider.Modified += value; }
            remove { EventProvider.Modified -= value; }
        }
        public virtual string Handle
        {
            get
            {
                // Each read makes a fresh late-bound call and nothing is cached, so the value
                // reflects the object's state at that moment.
                System.Type thisType = m_oThis.GetType();
                // An empty argument array is used because a plain property get takes no index
                // arguments.
                object result = thisType.InvokeMember("Handle", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new object[] { });
                // A result that is not a string throws InvalidCastException, while a null result
                // comes back as null.
                return (string)result;
            }
        }
        public virtual string ObjectName
        {
            get
            {
                System.Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember("ObjectName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new object[] { });
                return (string)result;
            }
        }
        /// <summary>
        /// Read through InvokeMember like every other property; the cast below decides which boxed
        /// results are accepted.
        /// </summary>
        public virtual System.Int64 ObjectID
        {
            get
            {
                System.Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember("ObjectID", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new object[] { });
                // Unboxing needs a boxed Int64 exactly: a boxed Int32 would throw
                // InvalidCastException, and a null result throws NullReferenceException.
                return (System.Int64)result;
            }
        }
        /// <summary>
        /// Returned raw without any wrapping, unlike Database, so callers get the underlying object
        /// itself.
        /// </summary>
        public virtual object Application
        {
            get
            {
                System.Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember("Application", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new object[] { });
                return result;
            }
        }
        public virtual acad.AcadDatabase Database
        {
            get
            {
                System.Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember("Database", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new object[] { });
                // A new AcadDatabase wrapper is built on every read, so two reads give two
                // distinct instances around the same result.
                return new acad.AcadDatabase(result);
            }
        }
        public virtual bool HasExtensionDictionary
        {
            get
            {
                System.Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember("HasExtensionDictionary", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new object[] { });
                // Unboxing to bool throws NullReferenceException if the call returns null.
                return (bool)result;
            }
        }
        public virtual System.Int64 OwnerID
        {
            get
            {
                System.Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember("OwnerID", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new object[] { });
                // The same unboxing rule as ObjectID applies here.
                return (System.Int64)result;
            }
        }
        public virtual object Document
        {
            get
            {
                System.Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember("Document", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new object[] { });
                return result;
            }
        }
        public virtual acad.AcadAcCmColor TrueColor
        {
            get
            {
                System.Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember("TrueColor", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new object[] { });
                // A new color wrapper is made on each read; changes made through it reach the
                // wrapped color only if that wrapper forwards them.
                return new acad.AcadAcCmColor(result);
            }
            set
            {
                System.Type thisType = m_oThis.GetType();
                // The setter unwraps the given color to its handle before passing it; a null value
                // throws NullReferenceException here, before any call is made.
                thisType.InvokeMember("TrueColor", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value.MirilixInteropHandle });
            }
        }
        public virtual string Layer
        {
            get
            {
                System.Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember("Layer", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new object[] { });
                return (string)result;
            }
            set
            {
                System.Type thisType = m_oThis.GetType();
                // The name is passed on unchanged; no check of it is made in this class.
                thisType.InvokeMember("Layer", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }
        public virtual string Linetype
        {
            get
            {
                System.Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember("Linetype", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new object[] { });
                return (string)result;
            }
            set
            {
                System.Type thisType = m_oThis.GetType();
                thisType.InvokeMember("Linetype", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }
        public virtual double LinetypeScale
        {
            get
            {
                System.Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember("LinetypeScale", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new object[] { });
                // Unboxing to double needs a boxed double; a boxed float or int would throw
                // InvalidCastException.
                return (double)result;
            }
            set
            {
                System.Type thisType = m_oThis.GetType();
                thisType.InvokeMember("LinetypeScale", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }
        public virtual bool Visible
        {
            get
            {
                System.Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember("Visible", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new object[] { });
                return (bool)result;
            }
            set
            {
                System.Type thisType = m_oThis.GetType();
                thisType.InvokeMember("Visible", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }
        public virtual string PlotStyleName
        {
            get
            {
                System.Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember("PlotStyleName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new object[] { });
                return (string)result;
            }
            set
            {
                System.Type thisType = m_oThis.GetType();
                thisType.InvokeMember("PlotStyleName", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }
        public virtual acad.ACAD_LWEIGHT Lineweight
        {
            get
            {
                System.Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember("Lineweight", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new object[] { });
                // Unboxing to the enum needs a boxed value of the enum type or of its underlying
                // integer type; the setter passes the boxed enum as it is.
                return (acad.ACAD_LWEIGHT)result;
            }
            set
            {
                System.Type thisType = m_oThis.GetType();
                thisType.InvokeMember("Lineweight", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }
        public virtual string EntityTransparency
        {
            get
            {
                System.Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember("EntityTransparency", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new object[] { });
                return (string)result;
            }
            set
            {
                System.Type thisType = m_oThis.GetType();
                thisType.InvokeMember("EntityTransparency", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }
        public virtual acad.AcadHyperlinks Hyperlinks
        {
            get
            {
                System.Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember("Hyperlinks", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new object[] { });
                // Wrapped in a new AcadHyperlinks on every read, in the same way as Database.
                return new acad.AcadHyperlinks(result);
            }
        }
        public virtual string Material
        {
            get
            {
                System.Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember("Material", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new object[] { });
                return (string)result;
            }
            set
            {
                System.Type thisType = m_oThis.GetType();
                thisType.InvokeMember("Material", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }
        public virtual string EntityName
        {
            get
            {
                System.Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember("EntityName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new object[] { });
                return (string)result;
            }
        }
        public virtual int EntityType
        {
            get
            {
                System.Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember("EntityType", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new object[] { });
                // The result must be a boxed int; null throws NullReferenceException and another
                // numeric type throws InvalidCastException.
                return (int)result;
            }
        }
        public virtual acad.ACAD_COLOR color
        {
            get
            {
                System.Type thisType = m_oThis.GetType();
                // The member name string passed to InvokeMember is the name looked up on the
                // wrapped object, so it must stay exactly as written, lower-case included.
                object result = thisType.InvokeMember("color", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new object[] { });
                return (acad.ACAD_COLOR)result;
            }
            set
            {
                System.Type thisType = m_oThis.GetType();
                thisType.InvokeMember("color", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }
        public virtual object Coordinates
        {
            get
            {
                System.Type thisType = m_oThis.GetType();
                // Coordinates go through as raw objects in both directions; no array shape or
                // element type is checked or converted here.
                object result = thisType.InvokeMember("Coordinates", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new object[] { });
                return result;
            }
            set
            {
                System.Type thisType = m_oThis.GetType();
                thisType.InvokeMember("Coordinates", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }
        public virtual object Normal
        {
            get
            {
                System.Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember("Normal", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new object[] { });
                return result;
            }
            set
            {
                System.Type thisType = m_oThis.GetType();
                thisType.InvokeMember("Normal", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }
        public virtual double Thickness
        {
            get
            {
                System.Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember("Thickness", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new object[] { });
                return (double)result;
            }
            set
            {
                System.Type thisType = m_oThis.GetType();
                thisType.InvokeMember("Thickness", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }
        /// <summary>
        /// Without an index this reads or writes the property with no arguments; get_Coordinate and
        /// set_Coordinate below send an index as an extra argument.
        /// </summary>
        public virtual object Coordinate
        {
            get
            {
                System.Type thisType = m_oThis.GetType();
                object result = thisType.InvokeMember("Coordinate", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new object[] { });
                return result;
            }
            set
            {
                System.Type thisType = m_oThis.GetType();
                thisType.InvokeMember("Coordinate", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }
        /// <summary>
        /// The index becomes the only argument to the property get; for example get_Coordinate(2)
        /// invokes Coordinate with the argument list {2}.
        /// </summary>
        public virtual object get_Coordinate(int Index)
        {
            System.Type thisType = m_oThis.GetType();
            return thisType.InvokeMember("Coordinate", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new object[] { Index });
        }
        /// <summary>
        /// With SetProperty, InvokeMember treats the last array element as the value to assign, so
        /// the index must come first: set_Coordinate(2, p) sends {2, p}.
        /// </summary>
        public virtual void set_Coordinate(int Index, object pVal)
        {
            System.Type thisType = m_oThis.GetType();
            thisType.InvokeMember("Coordinate", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { Index, pVal });
        }
        /// <summary>
        /// Exposes the raw handle so it can be passed as an argument: the TrueColor setter reads a
        /// color's handle this way, and Equals reads another AcadTrace's. Assigning it redirects
        /// all later calls, but not an EventProvider that already exists.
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
            // Out parameters must be assigned before they are copied into the argument array, so
            // both start out null.
            XDataType = default(object);
            XDataValue = default(object);
            System.Type thisType = m_oThis.GetType();
            object[] paramaters = new object[] { AppName, XDataType, XDataValue};
            // Three slots match the three arguments; slots 1 and 2 are flagged as by-reference so
            // the call can write results back into the array, while AppName in slot 0 goes by
            // value.
            System.Reflection.ParameterModifier paramModifierOut = new System.Reflection.ParameterModifier(3);
            paramModifierOut[1] = true;
            paramModifierOut[2] = true;
            System.Reflection.ParameterModifier[] modifiers = new System.Reflection.ParameterModifier[]{paramModifierOut};
            // Only this InvokeMember overload accepts the modifiers; the culture given and the
            // null named-parameter list play no other part here.
            thisType.InvokeMember("GetXData", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramaters, modifiers, System.Globalization.CultureInfo.CurrentCulture, null);
            // Results are read back from the array rather than the locals, because only the array
            // entries receive what the call wrote.
            XDataType = paramaters[1];
            XDataValue = paramaters[2];
        }
        public virtual void SetXData(object XDataType, object XDataValue)
        {
            System.Type thisType = m_oThis.GetType();
            object[] paramaters = new object[] { XDataType, XDataValue};
            // No by-reference flags are given, so nothing is read back; both values are forwarded
            // exactly as received.
            thisType.InvokeMember("SetXData", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramaters);
        }
        public virtual void Delete()
        {
            System.Type thisType = m_oThis.GetType();
            object[] paramaters = new object[] { };
            // After this call the wrapper still holds its handle, and later member calls keep
            // going to that same object.
            thisType.InvokeMember("Delete", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramaters);
        }
        public virtual acad.AcadDictionary GetExtensionDictionary()
        {
            System.Type thisType = m_oThis.GetType();
            object[] paramaters = new object[] { };
            object result = thisType.InvokeMember("GetExtensionDictionary", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramaters);
            // Wrapped in a new AcadDictionary on each call, so two calls return two distinct
            // wrapper instances.
            return new acad.AcadDictionary(result);
        }
        public virtual void Erase()
        {
            System.Type thisType = m_oThis.GetType();
            object[] paramaters = new object[] { };
            thisType.InvokeMember("Erase", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramaters);
        }
        public virtual object ArrayPolar(int NumberOfObjects, double AngleToFill, object CenterPoint)
        {
            System.Type thisType = m_oThis.GetType();
            object[] paramaters = new object[] { NumberOfObjects, AngleToFill, CenterPoint};
            object result;
            // The result, whatever shape it has, is returned raw and is not wrapped here.
            result = thisType.InvokeMember("ArrayPolar", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramaters);
            return result;
        }
        public virtual object ArrayRectangular(int NumberOfRows, int NumberOfColumns, int NumberOfLevels, double DistBetweenRows, double DistBetweenCols, double DistBetweenLevels)
        {
            System.Type thisType = m_oThis.GetType();
            // InvokeMember binds by position, so the order is fixed: rows, columns and levels
            // first, then the three spacings in the same sequence.
            object[] paramaters = new object[] { NumberOfRows, NumberOfColumns, NumberOfLevels, DistBetweenRows, DistBetweenCols, DistBetweenLevels};
            object result;
            result = thisType.InvokeMember("ArrayRectangular", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramaters);
            return result;
        }
        public virtual void Highlight(bool HighlightFlag)
        {
            System.Type thisType = m_oThis.GetType();
            object[] paramaters = new object[] { HighlightFlag};
            thisType.InvokeMember("Highlight", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramaters);
        }
        public virtual object Copy()
        {
            System.Type thisType = m_oThis.GetType();
            object[] paramaters = new object[] { };
            object result;
            // The copy comes back as the raw result, not as an AcadTrace; comparing it with ==
            // needs a wrapper built around it.
            result = thisType.InvokeMember("Copy", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramaters);
            return result;
        }
        public virtual void Move(object FromPoint, object ToPoint)
        {
            System.Type thisType = m_oThis.GetType();
            // Both points are forwarded as raw objects with no conversion or check here.
            object[] paramaters = new object[] { FromPoint, ToPoint};
            thisType.InvokeMember("Move", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramaters);
        }
        public virtual void Rotate(object BasePoint, double RotationAngle)
        {
            System.Type thisType = m_oThis.GetType();
            // The angle is passed on as given; no unit conversion happens in this class.
            object[] paramaters = new object[] { BasePoint, RotationAngle};
            thisType.InvokeMember("Rotate", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramaters);
        }
        public virtual void Rotate3D(object Point1, object Point2, double RotationAngle)
        {
            System.Type thisType = m_oThis.GetType();
            object[] paramaters = new object[] { Point1, Point2, RotationAngle};
            thisType.InvokeMember("Rotate3D", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramaters);
        }
        public virtual object Mirror(object Point1, object Point2)
        {
            System.Type thisType = m_oThis.GetType();
            object[] paramaters = new object[] { Point1, Point2};
            object result;
            // The raw result is returned unwrapped, as with Copy.
            result = thisType.InvokeMember("Mirror", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramaters);
            return result;
        }
        public virtual object Mirror3D(object Point1, object Point2, object point3)
        {
            System.Type thisType = m_oThis.GetType();
            object[] paramaters = new object[] { Point1, Point2, point3};
            object result;
            result = thisType.InvokeMember("Mirror3D", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramaters);
            return result;
        }
        public virtual void ScaleEntity(object BasePoint, double ScaleFactor)
        {
            System.Type thisType = m_oThis.GetType();
            object[] paramaters = new object[] { BasePoint, ScaleFactor};
            thisType.InvokeMember("ScaleEntity", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramaters);
        }
        public virtual void TransformBy(object TransformationMatrix)
        {
            System.Type thisType = m_oThis.GetType();
            object[] paramaters = new object[] { TransformationMatrix};
            // The matrix object is forwarded unchecked; its shape is whatever the caller supplies.
            thisType.InvokeMember("TransformBy", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramaters);
        }
        public virtual void Update()
        {
            System.Type thisType = m_oThis.GetType();
            object[] paramaters = new object[] { };
            thisType.InvokeMember("Update", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramaters);
        }
        public virtual void GetBoundingBox(out object MinPoint, out object MaxPoint)
        {
            MinPoint = default(object);
            MaxPoint = default(object);
            System.Type thisType = m_oThis.GetType();
            // The same write-back scheme as GetXData, but both arguments are outputs, so the
            // modifier flags slots 0 and 1.
            object[] paramaters = new object[] { MinPoint, MaxPoint};
            System.Reflection.ParameterModifier paramModifierOut = new System.Reflection.ParameterModifier(2);
            paramModifierOut[0] = true;
            paramModifierOut[1] = true;
            System.Reflection.ParameterModifier[] modifiers = new System.Reflection.ParameterModifier[]{paramModifierOut};
            thisType.InvokeMember("GetBoundingBox", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramaters, modifiers, System.Globalization.CultureInfo.CurrentCulture, null);
            // On return MinPoint and MaxPoint hold whatever the call stored in the array; if it
            // stored nothing they stay null.
            MinPoint = paramaters[0];
            MaxPoint = paramaters[1];
        }
        public virtual object IntersectWith(object IntersectObject, acad.AcExtendOption option)
        {
            System.Type thisType = m_oThis.GetType();
            // IntersectObject is forwarded as given; Equals is the only member in this class that
            // unwraps an AcadTrace argument.
            object[] paramaters = new object[] { IntersectObject, option};
            object result;
            result = thisType.InvokeMember("IntersectWith", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramaters);
            return result;
        }
        public virtual string ToString()
        {
            System.Type thisType = m_oThis.GetType();
            object[] paramaters = new object[] { };
            // Forwards to the wrapped object's own ToString by late binding, so the text describes
            // that object rather than this wrapper.
            object result = thisType.InvokeMember("ToString", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramaters);
            return (string)result;
        }
        public virtual object GetLifetimeService()
        {
            System.Type thisType = m_oThis.GetType();
            object[] paramaters = new object[] { };
            // Forwarded by name to the wrapped object, and the result is returned untyped.
            object result = thisType.InvokeMember("GetLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramaters);
            return result;
        }
        public virtual object InitializeLifetimeService()
        {
            System.Type thisType = m_oThis.GetType();
            object[] paramaters = new object[] { };
            object result = thisType.InvokeMember("InitializeLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramaters);
            return result;
        }
        public virtual System.Runtime.Remoting.ObjRef CreateObjRef(System.Type requestedType)
        {
            System.Type thisType = m_oThis.GetType();
            object[] paramaters = new object[] { requestedType};
            object result;
            result = thisType.InvokeMember("CreateObjRef", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramaters);
            // The cast throws InvalidCastException if the call returns something other than an
            // ObjRef; a null result passes through as null.
            return (System.Runtime.Remoting.ObjRef)result;
        }
        public virtual bool Equals(object obj)
        {
            System.Type thisType = m_oThis.GetType();
            // An AcadTrace argument is unwrapped to its handle so the wrapped object compares
            // itself with another wrapped object; for example, with two wrappers over one handle
            // h, a.Equals(b) calls Equals on h with argument h. Any other argument is passed as it
            // is.
            object[] paramaters = new object[] { obj is AcadTrace ? ((AcadTrace)obj).MirilixInteropHandle : obj};
            object result;
            result = thisType.InvokeMember("Equals", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramaters);
            // A null result throws NullReferenceException on unboxing.
            return (bool)result;
        }
        public virtual int GetHashCode()
        {
            System.Type thisType = m_oThis.GetType();
            object[] paramaters = new object[] { };
            // The hash comes from the wrapped object, so two wrappers over one handle give the
            // same hash code.
            object result = thisType.InvokeMember("GetHashCode", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramaters);
            return (int)result;
        }
        public virtual System.Type GetType()
        {
            // The call on m_oThis is object's own GetType, giving the wrapped object's runtime
            // type; the GetType member is then invoked late-bound on that type.
            System.Type thisType = m_oThis.GetType();
            object[] paramaters = new object[] { };
            object result = thisType.InvokeMember("GetType", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, paramaters);
            // Callers get whatever the wrapped object's GetType returns, not typeof(AcadTrace).
            return (System.Type)result;
        }
    }
}
