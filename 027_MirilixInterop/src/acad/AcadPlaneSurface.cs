/*
 * Late-bound wrapper for a plane-surface entity held as a plain object, with no compile-time type
 * behind it. Every property and method looks up the wrapped object's runtime type and forwards by
 * member name through Type.InvokeMember to m_oThis, casting or wrapping what comes back. Results
 * that are themselves entities or collections (Database, TrueColor, Hyperlinks,
 * GetExtensionDictionary) get a fresh wrapper on each call, while points, arrays and copies come
 * back as raw objects. The Modified event goes through an event provider that is built on first
 * use. Equality between wrappers compares the wrapped objects by reference, so
 * MirilixInteropHandle is the identity that counts.
 */
namespace Mirilix.Interop.acad
{
    using System;
    using System.Globalization;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Runtime.Remoting;

    /// <summary>
    /// The Guid fixes the class identity seen by COM, and ComSourceInterfaces advertises
    /// IAcadObjectEvents as the outgoing event interface, which the Modified event below maps onto.
    /// </summary>
    [Guid("56E6D9EA-2CD2-4CC1-9EDA-A1C75B601C99"), ComSourceInterfaces(typeof(IAcadObjectEvents))]
    public class AcadPlaneSurface : InteropMirilixBase, IAcadPlaneSurface, IAcadSurface, IAcadEntity, IAcadObject, IAcadObjectEvents_Event
    {
        /// <summary>
        /// This is the target of every forwarded call. MirilixInteropHandle can replace it, and
        /// later calls then go to the new object.
        /// </summary>
        private object m_oThis;
        /// <summary>
        /// Stays null until EventProvider or the Modified accessors first touch it; after that it
        /// is reused for every subscription.
        /// </summary>
        private IAcadObjectEvents_EventProvider m_oEventProvider;

        /// <summary>
        /// The same handle goes to the base class and into m_oThis. A null handle is accepted here,
        /// but any forwarded member then throws NullReferenceException at m_oThis.GetType().
        /// </summary>
        public AcadPlaneSurface(object acadObjectHandle) : base(acadObjectHandle)
        {
            this.m_oThis = acadObjectHandle;
        }

        public IAcadObjectEvents_EventProvider EventProvider
        {
            get
            {
                // The provider is created on first use from the object wrapped at that moment, and
                // the same provider is kept afterwards. Replacing MirilixInteropHandle later does
                // not rebuild it.
                if (this.m_oEventProvider == null)
                {
                    this.m_oEventProvider = new IAcadObjectEvents_EventProvider(this.m_oThis);
                }
                return this.m_oEventProvider;
            }
        }

        /// <summary>
        /// Both accessors go through EventProvider, so even a remove with no prior add creates the
        /// provider. Handlers added and removed must be the same delegate instances for removal to
        /// take effect.
        /// </summary>
        public event IAcadObjectEvents_ModifiedEventHandler Modified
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

        /// <summary>
        /// Each getter looks up the type afresh on every call, so a handle swapped through
        /// MirilixInteropHandle takes effect on the next access. The (string) cast throws
        /// InvalidCastException if the target returns a non-string, and passes a null result
        /// through.
        /// </summary>
        public virtual string Handle
        {
            get
            {
                Type type = this.m_oThis.GetType();
                return (string) type.InvokeMember("Handle", BindingFlags.GetProperty, null, this.m_oThis, null);
            }
        }

        public virtual string ObjectName
        {
            get
            {
                Type type = this.m_oThis.GetType();
                return (string) type.InvokeMember("ObjectName", BindingFlags.GetProperty, null, this.m_oThis, null);
            }
        }

        /// <summary>
        /// Unboxing to long succeeds only when the target hands back a boxed long; a boxed value of
        /// another integer type throws InvalidCastException at this cast.
        /// </summary>
        public virtual long ObjectID
        {
            get
            {
                Type type = this.m_oThis.GetType();
                return (long) type.InvokeMember("ObjectID", BindingFlags.GetProperty, null, this.m_oThis, null);
            }
        }

        public virtual object Application
        {
            get
            {
                Type type = this.m_oThis.GetType();
                return type.InvokeMember("Application", BindingFlags.GetProperty, null, this.m_oThis, null);
            }
        }

        /// <summary>
        /// Each read builds a new AcadDatabase around whatever the target returns, so two reads
        /// give two distinct wrapper instances over what may be the same underlying object.
        /// </summary>
        public virtual AcadDatabase Database
        {
            get
            {
                Type type = this.m_oThis.GetType();
                return new AcadDatabase(type.InvokeMember("Database", BindingFlags.GetProperty, null, this.m_oThis, null));
            }
        }

        public virtual bool HasExtensionDictionary
        {
            get
            {
                Type type = this.m_oThis.GetType();
                return (bool) type.InvokeMember("HasExtensionDictionary", BindingFlags.GetProperty, null, this.m_oThis, null);
            }
        }

        public virtual long OwnerID
        {
            get
            {
                Type type = this.m_oThis.GetType();
                return (long) type.InvokeMember("OwnerID", BindingFlags.GetProperty, null, this.m_oThis, null);
            }
        }

        public virtual object Document
        {
            get
            {
                Type type = this.m_oThis.GetType();
                return type.InvokeMember("Document", BindingFlags.GetProperty, null, this.m_oThis, null);
            }
        }

        /// <summary>
        /// The getter wraps the result in a new AcadAcCmColor. The setter unwraps the given wrapper
        /// and hands its raw handle to the target, so a null value throws NullReferenceException
        /// before any call is made.
        /// </summary>
        public virtual AcadAcCmColor TrueColor
        {
            get
            {
                Type type = this.m_oThis.GetType();
                return new AcadAcCmColor(type.InvokeMember("TrueColor", BindingFlags.GetProperty, null, this.m_oThis, null));
            }
            set
            {
                Type type = this.m_oThis.GetType();
                object[] args = new object[] { value.MirilixInteropHandle };
                type.InvokeMember("TrueColor", BindingFlags.SetProperty, null, this.m_oThis, args);
            }
        }

        public virtual string Layer
        {
            get
            {
                Type type = this.m_oThis.GetType();
                return (string) type.InvokeMember("Layer", BindingFlags.GetProperty, null, this.m_oThis, null);
            }
            set
            {
                Type type = this.m_oThis.GetType();
                object[] args = new object[] { value };
                type.InvokeMember("Layer", BindingFlags.SetProperty, null, this.m_oThis, args);
            }
        }

        public virtual string Linetype
        {
            get
            {
                Type type = this.m_oThis.GetType();
                return (string) type.InvokeMember("Linetype", BindingFlags.GetProperty, null, this.m_oThis, null);
            }
            set
            {
                Type type = this.m_oThis.GetType();
                object[] args = new object[] { value };
                type.InvokeMember("Linetype", BindingFlags.SetProperty, null, this.m_oThis, args);
            }
        }

        public virtual double LinetypeScale
        {
            get
            {
                Type type = this.m_oThis.GetType();
                return (double) type.InvokeMember("LinetypeScale", BindingFlags.GetProperty, null, this.m_oThis, null);
            }
            set
            {
                Type type = this.m_oThis.GetType();
                object[] args = new object[] { value };
                type.InvokeMember("LinetypeScale", BindingFlags.SetProperty, null, this.m_oThis, args);
            }
        }

        /// <summary>
        /// Setters box the value into a one-element argument array; InvokeMember with SetProperty
        /// assigns it to the named property on the wrapped object.
        /// </summary>
        public virtual bool Visible
        {
            get
            {
                Type type = this.m_oThis.GetType();
                return (bool) type.InvokeMember("Visible", BindingFlags.GetProperty, null, this.m_oThis, null);
            }
            set
            {
                Type type = this.m_oThis.GetType();
                object[] args = new object[] { value };
                type.InvokeMember("Visible", BindingFlags.SetProperty, null, this.m_oThis, args);
            }
        }

        public virtual string PlotStyleName
        {
            get
            {
                Type type = this.m_oThis.GetType();
                return (string) type.InvokeMember("PlotStyleName", BindingFlags.GetProperty, null, this.m_oThis, null);
            }
            set
            {
                Type type = this.m_oThis.GetType();
                object[] args = new object[] { value };
                type.InvokeMember("PlotStyleName", BindingFlags.SetProperty, null, this.m_oThis, args);
            }
        }

        /// <summary>
        /// The returned object is unboxed straight into the enum, so the target must return a value
        /// whose runtime type the CLR can unbox as ACAD_LWEIGHT.
        /// </summary>
        public virtual ACAD_LWEIGHT Lineweight
        {
            get
            {
                Type type = this.m_oThis.GetType();
                return (ACAD_LWEIGHT) type.InvokeMember("Lineweight", BindingFlags.GetProperty, null, this.m_oThis, null);
            }
            set
            {
                Type type = this.m_oThis.GetType();
                object[] args = new object[] { value };
                type.InvokeMember("Lineweight", BindingFlags.SetProperty, null, this.m_oThis, args);
            }
        }

        public virtual string EntityTransparency
        {
            get
            {
                Type type = this.m_oThis.GetType();
                return (string) type.InvokeMember("EntityTransparency", BindingFlags.GetProperty, null, this.m_oThis, null);
            }
            set
            {
                Type type = this.m_oThis.GetType();
                object[] args = new object[] { value };
                type.InvokeMember("EntityTransparency", BindingFlags.SetProperty, null, this.m_oThis, args);
            }
        }

        /// <summary>
        /// As with Database, each access wraps the result in a new AcadHyperlinks instance.
        /// </summary>
        public virtual AcadHyperlinks Hyperlinks
        {
            get
            {
                Type type = this.m_oThis.GetType();
                return new AcadHyperlinks(type.InvokeMember("Hyperlinks", BindingFlags.GetProperty, null, this.m_oThis, null));
            }
        }

        public virtual string Material
        {
            get
            {
                Type type = this.m_oThis.GetType();
                return (string) type.InvokeMember("Material", BindingFlags.GetProperty, null, this.m_oThis, null);
            }
            set
            {
                Type type = this.m_oThis.GetType();
                object[] args = new object[] { value };
                type.InvokeMember("Material", BindingFlags.SetProperty, null, this.m_oThis, args);
            }
        }

        public virtual string EntityName
        {
            get
            {
                Type type = this.m_oThis.GetType();
                return (string) type.InvokeMember("EntityName", BindingFlags.GetProperty, null, this.m_oThis, null);
            }
        }

        public virtual int EntityType
        {
            get
            {
                Type type = this.m_oThis.GetType();
                return (int) type.InvokeMember("EntityType", BindingFlags.GetProperty, null, this.m_oThis, null);
            }
        }

        /// <summary>
        /// The lowercase member name is passed as written, so name lookup on the target depends on
        /// that exact string.
        /// </summary>
        public virtual ACAD_COLOR color
        {
            get
            {
                Type type = this.m_oThis.GetType();
                return (ACAD_COLOR) type.InvokeMember("color", BindingFlags.GetProperty, null, this.m_oThis, null);
            }
            set
            {
                Type type = this.m_oThis.GetType();
                object[] args = new object[] { value };
                type.InvokeMember("color", BindingFlags.SetProperty, null, this.m_oThis, args);
            }
        }

        public virtual string SurfaceType
        {
            get
            {
                Type type = this.m_oThis.GetType();
                return (string) type.InvokeMember("SurfaceType", BindingFlags.GetProperty, null, this.m_oThis, null);
            }
        }

        public virtual int UIsolineDensity
        {
            get
            {
                Type type = this.m_oThis.GetType();
                return (int) type.InvokeMember("UIsolineDensity", BindingFlags.GetProperty, null, this.m_oThis, null);
            }
            set
            {
                Type type = this.m_oThis.GetType();
                object[] args = new object[] { value };
                type.InvokeMember("UIsolineDensity", BindingFlags.SetProperty, null, this.m_oThis, args);
            }
        }

        public virtual int VIsolineDensity
        {
            get
            {
                Type type = this.m_oThis.GetType();
                return (int) type.InvokeMember("VIsolineDensity", BindingFlags.GetProperty, null, this.m_oThis, null);
            }
            set
            {
                Type type = this.m_oThis.GetType();
                object[] args = new object[] { value };
                type.InvokeMember("VIsolineDensity", BindingFlags.SetProperty, null, this.m_oThis, args);
            }
        }

        public virtual AcWireframeType WireframeType
        {
            get
            {
                Type type = this.m_oThis.GetType();
                return (AcWireframeType) type.InvokeMember("WireframeType", BindingFlags.GetProperty, null, this.m_oThis, null);
            }
            set
            {
                Type type = this.m_oThis.GetType();
                object[] args = new object[] { value };
                type.InvokeMember("WireframeType", BindingFlags.SetProperty, null, this.m_oThis, args);
            }
        }

        public virtual int MaintainAssociativity
        {
            get
            {
                Type type = this.m_oThis.GetType();
                return (int) type.InvokeMember("MaintainAssociativity", BindingFlags.GetProperty, null, this.m_oThis, null);
            }
            set
            {
                Type type = this.m_oThis.GetType();
                object[] args = new object[] { value };
                type.InvokeMember("MaintainAssociativity", BindingFlags.SetProperty, null, this.m_oThis, args);
            }
        }

        public virtual bool ShowAssociativity
        {
            get
            {
                Type type = this.m_oThis.GetType();
                return (bool) type.InvokeMember("ShowAssociativity", BindingFlags.GetProperty, null, this.m_oThis, null);
            }
            set
            {
                Type type = this.m_oThis.GetType();
                object[] args = new object[] { value };
                type.InvokeMember("ShowAssociativity", BindingFlags.SetProperty, null, this.m_oThis, args);
            }
        }

        /// <summary>
        /// Values pass through untyped in both directions. Whatever array or variant the target
        /// uses is handed back as is and must be given back in the same shape.
        /// </summary>
        public virtual object EdgeExtensionDistances
        {
            get
            {
                Type type = this.m_oThis.GetType();
                return type.InvokeMember("EdgeExtensionDistances", BindingFlags.GetProperty, null, this.m_oThis, null);
            }
            set
            {
                Type type = this.m_oThis.GetType();
                object[] args = new object[] { value };
                type.InvokeMember("EdgeExtensionDistances", BindingFlags.SetProperty, null, this.m_oThis, args);
            }
        }

        public virtual object SurfTrimAssociativity
        {
            get
            {
                Type type = this.m_oThis.GetType();
                return type.InvokeMember("SurfTrimAssociativity", BindingFlags.GetProperty, null, this.m_oThis, null);
            }
            set
            {
                Type type = this.m_oThis.GetType();
                object[] args = new object[] { value };
                type.InvokeMember("SurfTrimAssociativity", BindingFlags.SetProperty, null, this.m_oThis, args);
            }
        }

        /// <summary>
        /// Reading returns the raw wrapped object, which callers pass on to other wrappers, such as
        /// in the TrueColor setter. Assigning redirects every forwarded member and the == operator
        /// to the new object.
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
        /// The arguments are boxed into the array in the target's parameter order, because
        /// InvokeMember binds by position. For example, (6, 6.283, center) goes out as [6, 6.283,
        /// center]. The result is returned raw, not wrapped.
        /// </summary>
        public virtual object ArrayPolar(int NumberOfObjects, double AngleToFill, object CenterPoint)
        {
            Type type = this.m_oThis.GetType();
            object[] callArgs = new object[3];
            callArgs[0] = NumberOfObjects;
            callArgs[1] = AngleToFill;
            callArgs[2] = CenterPoint;
            object[] args = callArgs;
            return type.InvokeMember("ArrayPolar", BindingFlags.InvokeMethod, null, this.m_oThis, args);
        }

        /// <summary>
        /// The six values are boxed in the target's positional order: rows, columns, levels, then
        /// the three spacings. Swapping two entries would silently pass a row count as a column
        /// count.
        /// </summary>
        public virtual object ArrayRectangular(int NumberOfRows, int NumberOfColumns, int NumberOfLevels, double DistBetweenRows, double DistBetweenCols, double DistBetweenLevels)
        {
            Type type = this.m_oThis.GetType();
            object[] callArgs = new object[6];
            callArgs[0] = NumberOfRows;
            callArgs[1] = NumberOfColumns;
            callArgs[2] = NumberOfLevels;
            callArgs[3] = DistBetweenRows;
            callArgs[4] = DistBetweenCols;
            callArgs[5] = DistBetweenLevels;
            object[] args = callArgs;
            return type.InvokeMember("ArrayRectangular", BindingFlags.InvokeMethod, null, this.m_oThis, args);
        }

        /// <summary>
        /// An empty array rather than null is passed for a call with no parameters. The copy comes
        /// back as a raw object, so callers wrap it themselves if they need typed access.
        /// </summary>
        public virtual object Copy()
        {
            Type type = this.m_oThis.GetType();
            object[] args = new object[0];
            return type.InvokeMember("Copy", BindingFlags.InvokeMethod, null, this.m_oThis, args);
        }

        /// <summary>
        /// The request is forwarded to the wrapped object, and the result is cast to ObjRef, so a
        /// non-ObjRef result throws InvalidCastException.
        /// </summary>
        public virtual ObjRef CreateObjRef(Type requestedType)
        {
            Type type = this.m_oThis.GetType();
            object[] args = new object[] { requestedType };
            return (ObjRef) type.InvokeMember("CreateObjRef", BindingFlags.InvokeMethod, null, this.m_oThis, args);
        }

        public virtual void Delete()
        {
            Type type = this.m_oThis.GetType();
            object[] args = new object[0];
            type.InvokeMember("Delete", BindingFlags.InvokeMethod, null, this.m_oThis, args);
        }

        /// <summary>
        /// An argument that is itself an AcadPlaneSurface is unwrapped first, so the target
        /// compares against the underlying object rather than the wrapper. Any other argument is
        /// passed as given.
        /// </summary>
        public virtual bool Equals(object obj)
        {
            Type type = this.m_oThis.GetType();
            object[] args = new object[] { obj is AcadPlaneSurface ? ((AcadPlaneSurface)obj).MirilixInteropHandle : obj };
            return (bool) type.InvokeMember("Equals", BindingFlags.InvokeMethod, null, this.m_oThis, args);
        }

        public virtual void Erase()
        {
            Type type = this.m_oThis.GetType();
            object[] args = new object[0];
            type.InvokeMember("Erase", BindingFlags.InvokeMethod, null, this.m_oThis, args);
        }

        /// <summary>
        /// Both outputs are set to null first because C# needs out parameters assigned before they
        /// can be read into callArgs.
        /// </summary>
        public virtual void GetBoundingBox(out object MinPoint, out object MaxPoint)
        {
            MinPoint = null;
            MaxPoint = null;
            Type type = this.m_oThis.GetType();
            object[] callArgs = new object[2];
            callArgs[0] = MinPoint;
            callArgs[1] = MaxPoint;
            object[] args = callArgs;
            // One modifier covering both positions marks them as by-reference, so the target can
            // write the minimum and maximum points back into the args array.
            ParameterModifier[] modifiers = new ParameterModifier[] { new ParameterModifier(2) };
            modifiers[0][0] = true;
            modifiers[0][1] = true;
            type.InvokeMember("GetBoundingBox", BindingFlags.InvokeMethod, null, this.m_oThis, args, modifiers, CultureInfo.CurrentCulture, null);
            // The outputs are read from args, not from the local variables, because InvokeMember
            // writes by-reference results back into the array it was given.
            MinPoint = args[0];
            MaxPoint = args[1];
        }

        /// <summary>
        /// Wraps the returned dictionary in a new AcadDictionary on every call.
        /// </summary>
        public virtual AcadDictionary GetExtensionDictionary()
        {
            Type type = this.m_oThis.GetType();
            object[] args = new object[0];
            return new AcadDictionary(type.InvokeMember("GetExtensionDictionary", BindingFlags.InvokeMethod, null, this.m_oThis, args));
        }

        /// <summary>
        /// The hash comes from the wrapped object, so two wrappers over the same handle hash alike.
        /// The == operator below compares handles by reference and does not consult this value.
        /// </summary>
        public virtual int GetHashCode()
        {
            Type type = this.m_oThis.GetType();
            object[] args = new object[0];
            return (int) type.InvokeMember("GetHashCode", BindingFlags.InvokeMethod, null, this.m_oThis, args);
        }

        public virtual object GetLifetimeService()
        {
            Type type = this.m_oThis.GetType();
            object[] args = new object[0];
            return type.InvokeMember("GetLifetimeService", BindingFlags.InvokeMethod, null, this.m_oThis, args);
        }

        /// <summary>
        /// The call is forwarded by name, so the Type returned is whatever the wrapped object
        /// reports, not the wrapper's own type.
        /// </summary>
        public virtual Type GetType()
        {
            Type type = this.m_oThis.GetType();
            object[] args = new object[0];
            return (Type) type.InvokeMember("GetType", BindingFlags.InvokeMethod, null, this.m_oThis, args);
        }

        /// <summary>
        /// Same by-reference pattern as GetBoundingBox, but with three slots. AppName in slot 0
        /// goes in by value, and the two outputs in slots 1 and 2 are marked by reference and read
        /// back after the call.
        /// </summary>
        public virtual void GetXData(string AppName, out object XDataType, out object XDataValue)
        {
            XDataType = null;
            XDataValue = null;
            Type type = this.m_oThis.GetType();
            object[] callArgs = new object[3];
            callArgs[0] = AppName;
            callArgs[1] = XDataType;
            callArgs[2] = XDataValue;
            object[] args = callArgs;
            ParameterModifier[] modifiers = new ParameterModifier[] { new ParameterModifier(3) };
            // Slot 0 is left unmarked because only the type and value slots are results; AppName
            // is input only.
            modifiers[0][1] = true;
            modifiers[0][2] = true;
            type.InvokeMember("GetXData", BindingFlags.InvokeMethod, null, this.m_oThis, args, modifiers, CultureInfo.CurrentCulture, null);
            XDataType = args[1];
            XDataValue = args[2];
        }

        public virtual void Highlight(bool HighlightFlag)
        {
            Type type = this.m_oThis.GetType();
            object[] args = new object[] { HighlightFlag };
            type.InvokeMember("Highlight", BindingFlags.InvokeMethod, null, this.m_oThis, args);
        }

        public virtual object InitializeLifetimeService()
        {
            Type type = this.m_oThis.GetType();
            object[] args = new object[0];
            return type.InvokeMember("InitializeLifetimeService", BindingFlags.InvokeMethod, null, this.m_oThis, args);
        }

        /// <summary>
        /// The other entity is passed exactly as given, not unwrapped. A caller holding a wrapper
        /// must pass its MirilixInteropHandle, unlike with Equals.
        /// </summary>
        public virtual object IntersectWith(object IntersectObject, AcExtendOption option)
        {
            Type type = this.m_oThis.GetType();
            object[] args = new object[] { IntersectObject, option };
            return type.InvokeMember("IntersectWith", BindingFlags.InvokeMethod, null, this.m_oThis, args);
        }

        public virtual object Mirror(object Point1, object Point2)
        {
            Type type = this.m_oThis.GetType();
            object[] args = new object[] { Point1, Point2 };
            return type.InvokeMember("Mirror", BindingFlags.InvokeMethod, null, this.m_oThis, args);
        }

        public virtual object Mirror3D(object Point1, object Point2, object point3)
        {
            Type type = this.m_oThis.GetType();
            object[] args = new object[] { Point1, Point2, point3 };
            return type.InvokeMember("Mirror3D", BindingFlags.InvokeMethod, null, this.m_oThis, args);
        }

        /// <summary>
        /// Points are passed through untyped in the order given. Their layout is whatever the
        /// target accepts.
        /// </summary>
        public virtual void Move(object FromPoint, object ToPoint)
        {
            Type type = this.m_oThis.GetType();
            object[] args = new object[] { FromPoint, ToPoint };
            type.InvokeMember("Move", BindingFlags.InvokeMethod, null, this.m_oThis, args);
        }

        public virtual void Rotate(object BasePoint, double RotationAngle)
        {
            Type type = this.m_oThis.GetType();
            object[] args = new object[] { BasePoint, RotationAngle };
            type.InvokeMember("Rotate", BindingFlags.InvokeMethod, null, this.m_oThis, args);
        }

        public virtual void Rotate3D(object Point1, object Point2, double RotationAngle)
        {
            Type type = this.m_oThis.GetType();
            object[] args = new object[] { Point1, Point2, RotationAngle };
            type.InvokeMember("Rotate3D", BindingFlags.InvokeMethod, null, this.m_oThis, args);
        }

        public virtual void ScaleEntity(object BasePoint, double ScaleFactor)
        {
            Type type = this.m_oThis.GetType();
            object[] args = new object[] { BasePoint, ScaleFactor };
            type.InvokeMember("ScaleEntity", BindingFlags.InvokeMethod, null, this.m_oThis, args);
        }

        /// <summary>
        /// The two arrays are forwarded unchanged and in this order, type codes first and values
        /// second, matching what GetXData reads back.
        /// </summary>
        public virtual void SetXData(object XDataType, object XDataValue)
        {
            Type type = this.m_oThis.GetType();
            object[] args = new object[] { XDataType, XDataValue };
            type.InvokeMember("SetXData", BindingFlags.InvokeMethod, null, this.m_oThis, args);
        }

        /// <summary>
        /// The text comes from the wrapped object, so a non-string result throws
        /// InvalidCastException at the cast.
        /// </summary>
        public virtual string ToString()
        {
            Type type = this.m_oThis.GetType();
            object[] args = new object[0];
            return (string) type.InvokeMember("ToString", BindingFlags.InvokeMethod, null, this.m_oThis, args);
        }

        /// <summary>
        /// The matrix is forwarded untyped. Its shape and element types must be what the target
        /// accepts.
        /// </summary>
        public virtual void TransformBy(object TransformationMatrix)
        {
            Type type = this.m_oThis.GetType();
            object[] args = new object[] { TransformationMatrix };
            type.InvokeMember("TransformBy", BindingFlags.InvokeMethod, null, this.m_oThis, args);
        }

        public virtual void Update()
        {
            Type type = this.m_oThis.GetType();
            object[] args = new object[0];
            type.InvokeMember("Update", BindingFlags.InvokeMethod, null, this.m_oThis, args);
        }

        // Operators
        public static explicit operator AcadPlaneSurface(ObjectWrapper obj)
        {
            // Wraps whatever obj.Value holds, with no type check. A mismatched object is only
            // detected later, when a forwarded member name fails on it.
            return new AcadPlaneSurface(obj.Value);
        }

        /// <summary>
        /// Equality is by identity of the wrapped objects, not of the wrappers. Two wrappers built
        /// from the same handle compare equal, while wrappers over different handles compare
        /// unequal even if the target's own Equals would match them.
        /// </summary>
        public static bool operator ==(AcadPlaneSurface a, AcadPlaneSurface b)
        {
            // Covers the same instance and also both sides null, which returns true before any
            // member is read.
            if (ReferenceEquals(a, b))
            {
                return true;
            }
            // The casts to object force reference comparison with null; comparing as
            // AcadPlaneSurface would call this operator again and recurse.
            if (((object) a == null) || ((object) b == null))
            {
                return false;
            }
            // Both handles are typed object, so this == compares references, not values.
            return (a.MirilixInteropHandle == b.MirilixInteropHandle);
        }

        /// <summary>
        /// Defined as the negation of ==, so the two operators always agree, including for null
        /// operands.
        /// </summary>
        public static bool operator !=(AcadPlaneSurface a, AcadPlaneSurface b)
        {
            return !(a == b);
        }
    }
}
