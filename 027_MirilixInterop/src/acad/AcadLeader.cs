/*
 * Wraps one late-bound leader object and exposes its properties and methods as typed .NET members.
 * Each member takes the runtime type of the held object and calls InvokeMember by name. Results
 * are cast to a .NET type, wrapped in another wrapper class, or returned as they are. Wrapper
 * arguments are unwrapped to their MirilixInteropHandle before the call. The held object lives in
 * m_oThis, which the constructor or the MirilixInteropHandle setter sets. Events come through a
 * lazily built IAcadObjectEvents_EventProvider, and the equality operators compare held objects
 * rather than wrappers.
 */
using System;
using Mirilix.Interop;

namespace Mirilix.Interop.acad
{
    /// <summary>
    /// Names IAcadObjectEvents as the event source interface that COM clients see for this class.
    /// </summary>
    [System.Runtime.InteropServices.ComSourceInterfaces(typeof(IAcadObjectEvents))]
    [System.Runtime.InteropServices.Guid("B3672CF4-0658-49B3-95D8-7D1824AA4971")]
    public class AcadLeader : InteropMirilixBase, IAcadLeader, IAcadEntity, IAcadObject, IAcadObjectEvents_Event
    {

        #region Private fields

        /// <summary>
        /// The object every member calls into. It is not checked for null, so with a null handle
        /// any member throws NullReferenceException from m_oThis.GetType().
        /// </summary>
        private object m_oThis;
        /// <summary>
        /// Stays null until EventProvider is first read; after that the same provider is kept for
        /// the wrapper's lifetime.
        /// </summary>
        private IAcadObjectEvents_EventProvider m_oEventProvider;

        #endregion

        #region Constructor


        public IAcadObjectEvents_EventProvider EventProvider
        {
            get
            {
                // The provider is built once, from the object held at that moment. Setting
                // MirilixInteropHandle afterwards does not rebind it, so subscriptions stay with
                // the first object.
                if(m_oEventProvider == null)
                {
                    m_oEventProvider = new IAcadObjectEvents_EventProvider(m_oThis);
                }
                return m_oEventProvider;
            }
        }

        /// <summary>
        /// Add and remove both go through EventProvider, so the first subscription creates the
        /// provider from the current m_oThis. A removal made before any add creates it too.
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
        /// Wraps obj.Value directly, and a null obj throws NullReferenceException here. No type
        /// check is made, so a mismatched value shows up only when a member name is invoked and the
        /// held object does not expose it.
        /// </summary>
        public static explicit operator AcadLeader(ObjectWrapper obj)
        {
            return new AcadLeader(obj.Value);
        }

        public static bool operator ==(AcadLeader a, AcadLeader b)
        {
            if(ReferenceEquals(a, b))
            {
                // Same instance (or both are null)
                return true;
            }
            // The casts to object make these null tests reference comparisons; without them, this
            // operator would call itself.
            if((object)a == null || (object)b == null)
            {
                return false;
            }
            // MirilixInteropHandle is typed object, so this compares references. Two wrappers
            // built separately around the same live object compare equal, for example two made
            // through the explicit conversion.
            return a.MirilixInteropHandle == b.MirilixInteropHandle;
        }

        public static bool operator !=(AcadLeader a, AcadLeader b)
        {
            return !(a == b);
        }

        /// <summary>
        /// Hands the handle to the base class and keeps its own copy in m_oThis; the members below
        /// read only m_oThis.
        /// </summary>
        public AcadLeader(object acadObjectHandle)
            : base(acadObjectHandle)
        {
            m_oThis = acadObjectHandle;
        }


        #endregion

        #region IAcadLeader Members

        /// <summary>
        /// Read-only, so only a GetProperty call is made. A null result stays null because casting
        /// to string accepts null; a non-string result throws InvalidCastException.
        /// </summary>
        public virtual string Handle
        {
            get
            {
                // Each accessor follows this pattern: take the held object's runtime type, then
                // call InvokeMember with the member name as a string. The string must name a
                // member the held object exposes, or the call throws.
                Type T = m_oThis.GetType();
                object retValue = T.InvokeMember("Handle", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (System.String)retValue;
            }
        }

        public virtual string ObjectName
        {
            get
            {
                Type T = m_oThis.GetType();
                object retValue = T.InvokeMember("ObjectName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (System.String)retValue;
            }
        }

        /// <summary>
        /// The cast is an unboxing, so the returned value must be a boxed long. A boxed int throws
        /// InvalidCastException, and null throws NullReferenceException.
        /// </summary>
        public virtual Int64 ObjectID
        {
            get
            {
                Type T = m_oThis.GetType();
                object retValue = T.InvokeMember("ObjectID", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (System.Int64)retValue;
            }
        }

        /// <summary>
        /// Returned as the raw object the call produced, without a wrapper; Document below is
        /// handled the same way.
        /// </summary>
        public virtual object Application
        {
            get
            {
                Type T = m_oThis.GetType();
                object retValue = T.InvokeMember("Application", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return retValue;
            }
        }

        /// <summary>
        /// Each read builds a new AcadDatabase around the returned object, so two reads give two
        /// distinct wrapper instances over what the held object returned.
        /// </summary>
        public virtual AcadDatabase Database
        {
            get
            {
                Type T = m_oThis.GetType();
                object retValue = T.InvokeMember("Database", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return new AcadDatabase(retValue);
            }
        }

        public virtual bool HasExtensionDictionary
        {
            get
            {
                Type T = m_oThis.GetType();
                object retValue = T.InvokeMember("HasExtensionDictionary", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (System.Boolean)retValue;
            }
        }

        public virtual Int64 OwnerID
        {
            get
            {
                Type T = m_oThis.GetType();
                object retValue = T.InvokeMember("OwnerID", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (System.Int64)retValue;
            }
        }

        public virtual object Document
        {
            get
            {
                Type T = m_oThis.GetType();
                object retValue = T.InvokeMember("Document", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return retValue;
            }
        }

        /// <summary>
        /// The getter wraps the result in a new AcadAcCmColor on every read, and the setter passes
        /// in the other direction.
        /// </summary>
        public virtual AcadAcCmColor TrueColor
        {
            get
            {
                Type T = m_oThis.GetType();
                object retValue = T.InvokeMember("TrueColor", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return new AcadAcCmColor(retValue);
            }
            set
            {
                Type T = m_oThis.GetType();
                // Passes the color wrapper's MirilixInteropHandle, not the wrapper, so the held
                // object receives the underlying object. A null value throws
                // NullReferenceException before any call is made.
                T.InvokeMember("TrueColor", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value.MirilixInteropHandle });
            }
        }

        public virtual string Layer
        {
            get
            {
                Type T = m_oThis.GetType();
                object retValue = T.InvokeMember("Layer", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (System.String)retValue;
            }
            set
            {
                Type T = m_oThis.GetType();
                T.InvokeMember("Layer", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        public virtual string Linetype
        {
            get
            {
                Type T = m_oThis.GetType();
                object retValue = T.InvokeMember("Linetype", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (System.String)retValue;
            }
            set
            {
                Type T = m_oThis.GetType();
                T.InvokeMember("Linetype", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        public virtual double LinetypeScale
        {
            get
            {
                Type T = m_oThis.GetType();
                object retValue = T.InvokeMember("LinetypeScale", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (System.Double)retValue;
            }
            set
            {
                Type T = m_oThis.GetType();
                T.InvokeMember("LinetypeScale", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        public virtual bool Visible
        {
            get
            {
                Type T = m_oThis.GetType();
                object retValue = T.InvokeMember("Visible", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (System.Boolean)retValue;
            }
            set
            {
                Type T = m_oThis.GetType();
                T.InvokeMember("Visible", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        public virtual string PlotStyleName
        {
            get
            {
                Type T = m_oThis.GetType();
                object retValue = T.InvokeMember("PlotStyleName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (System.String)retValue;
            }
            set
            {
                Type T = m_oThis.GetType();
                T.InvokeMember("PlotStyleName", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// Unboxing to an enum works only when the boxed result is this enum or its underlying
        /// integer type. The setter sends the boxed enum value as it is.
        /// </summary>
        public virtual ACAD_LWEIGHT Lineweight
        {
            get
            {
                Type T = m_oThis.GetType();
                object retValue = T.InvokeMember("Lineweight", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (ACAD_LWEIGHT)retValue;
            }
            set
            {
                Type T = m_oThis.GetType();
                T.InvokeMember("Lineweight", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        public virtual string EntityTransparency
        {
            get
            {
                Type T = m_oThis.GetType();
                object retValue = T.InvokeMember("EntityTransparency", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (System.String)retValue;
            }
            set
            {
                Type T = m_oThis.GetType();
                T.InvokeMember("EntityTransparency", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// A new AcadHyperlinks wrapper is built on each read; no wrapper is cached here.
        /// </summary>
        public virtual AcadHyperlinks Hyperlinks
        {
            get
            {
                Type T = m_oThis.GetType();
                object retValue = T.InvokeMember("Hyperlinks", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return new AcadHyperlinks(retValue);
            }
        }

        public virtual string Material
        {
            get
            {
                Type T = m_oThis.GetType();
                object retValue = T.InvokeMember("Material", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (System.String)retValue;
            }
            set
            {
                Type T = m_oThis.GetType();
                T.InvokeMember("Material", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        public virtual string EntityName
        {
            get
            {
                Type T = m_oThis.GetType();
                object retValue = T.InvokeMember("EntityName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (System.String)retValue;
            }
        }

        /// <summary>
        /// The cast unboxes rather than converts, so the result must be a boxed int; any other
        /// numeric type throws InvalidCastException.
        /// </summary>
        public virtual int EntityType
        {
            get
            {
                Type T = m_oThis.GetType();
                object retValue = T.InvokeMember("EntityType", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (System.Int32)retValue;
            }
        }

        public virtual ACAD_COLOR color
        {
            get
            {
                Type T = m_oThis.GetType();
                object retValue = T.InvokeMember("color", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (ACAD_COLOR)retValue;
            }
            set
            {
                Type T = m_oThis.GetType();
                T.InvokeMember("color", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// Passed through untouched in both directions. The point data has whatever shape the held
        /// object returns or accepts.
        /// </summary>
        public virtual object Coordinates
        {
            get
            {
                Type T = m_oThis.GetType();
                object retValue = T.InvokeMember("Coordinates", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return retValue;
            }
            set
            {
                Type T = m_oThis.GetType();
                T.InvokeMember("Coordinates", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        public virtual object Normal
        {
            get
            {
                Type T = m_oThis.GetType();
                object retValue = T.InvokeMember("Normal", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return retValue;
            }
        }

        public virtual string StyleName
        {
            get
            {
                Type T = m_oThis.GetType();
                object retValue = T.InvokeMember("StyleName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (System.String)retValue;
            }
            set
            {
                Type T = m_oThis.GetType();
                T.InvokeMember("StyleName", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// This property is named Type, yet the local declarations "Type T" in this class still
        /// mean System.Type, because a type name in a declaration is looked up among types only.
        /// </summary>
        public virtual AcLeaderType Type
        {
            get
            {
                Type T = m_oThis.GetType();
                object retValue = T.InvokeMember("Type", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (AcLeaderType)retValue;
            }
            set
            {
                Type T = m_oThis.GetType();
                T.InvokeMember("Type", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// Sends no index argument; the indexed form is reached through get_Coordinate and
        /// set_Coordinate below.
        /// </summary>
        public virtual object Coordinate
        {
            get
            {
                Type T = m_oThis.GetType();
                object retValue = T.InvokeMember("Coordinate", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return retValue;
            }
            set
            {
                Type T = m_oThis.GetType();
                T.InvokeMember("Coordinate", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// Index is the only entry in a GetProperty argument array, where reflection treats it as
        /// the property index. For example, get_Coordinate(0) sends { 0 }.
        /// </summary>
        public virtual object get_Coordinate(int Index)
        {
            return m_oThis.GetType().InvokeMember("Coordinate", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new object[] { Index });
        }

        /// <summary>
        /// For SetProperty the last argument is the value and any before it are indexes, so
        /// set_Coordinate(2, pt) sends { 2, pt }. Reversing the order would send pt as the index.
        /// </summary>
        public virtual void set_Coordinate(int Index, object pVal)
        {
            m_oThis.GetType().InvokeMember("Coordinate", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { Index, pVal });
        }

        /// <summary>
        /// The getter always wraps the result in the general AcadEntity wrapper, never in a more
        /// specific one.
        /// </summary>
        public virtual AcadEntity Annotation
        {
            get
            {
                Type T = m_oThis.GetType();
                object retValue = T.InvokeMember("Annotation", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return new AcadEntity(retValue);
            }
            set
            {
                Type T = m_oThis.GetType();
                // Unwraps the entity to its handle before sending it, and a null value throws
                // NullReferenceException here.
                T.InvokeMember("Annotation", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value.MirilixInteropHandle });
            }
        }

        public virtual double ArrowheadSize
        {
            get
            {
                Type T = m_oThis.GetType();
                object retValue = T.InvokeMember("ArrowheadSize", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (System.Double)retValue;
            }
            set
            {
                Type T = m_oThis.GetType();
                T.InvokeMember("ArrowheadSize", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        public virtual AcDimArrowheadType ArrowheadType
        {
            get
            {
                Type T = m_oThis.GetType();
                object retValue = T.InvokeMember("ArrowheadType", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (AcDimArrowheadType)retValue;
            }
            set
            {
                Type T = m_oThis.GetType();
                T.InvokeMember("ArrowheadType", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        public virtual ACAD_COLOR DimensionLineColor
        {
            get
            {
                Type T = m_oThis.GetType();
                object retValue = T.InvokeMember("DimensionLineColor", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (ACAD_COLOR)retValue;
            }
            set
            {
                Type T = m_oThis.GetType();
                T.InvokeMember("DimensionLineColor", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        public virtual ACAD_LWEIGHT DimensionLineWeight
        {
            get
            {
                Type T = m_oThis.GetType();
                object retValue = T.InvokeMember("DimensionLineWeight", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (ACAD_LWEIGHT)retValue;
            }
            set
            {
                Type T = m_oThis.GetType();
                T.InvokeMember("DimensionLineWeight", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// Unboxed as double, so the held object must return a boxed double; the setter sends the
        /// double boxed as it is.
        /// </summary>
        public virtual double ScaleFactor
        {
            get
            {
                Type T = m_oThis.GetType();
                object retValue = T.InvokeMember("ScaleFactor", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (System.Double)retValue;
            }
            set
            {
                Type T = m_oThis.GetType();
                T.InvokeMember("ScaleFactor", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        public virtual AcDimVerticalJustification VerticalTextPosition
        {
            get
            {
                Type T = m_oThis.GetType();
                object retValue = T.InvokeMember("VerticalTextPosition", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (AcDimVerticalJustification)retValue;
            }
            set
            {
                Type T = m_oThis.GetType();
                T.InvokeMember("VerticalTextPosition", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        public virtual double TextGap
        {
            get
            {
                Type T = m_oThis.GetType();
                object retValue = T.InvokeMember("TextGap", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (System.Double)retValue;
            }
            set
            {
                Type T = m_oThis.GetType();
                T.InvokeMember("TextGap", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        public virtual string ArrowheadBlock
        {
            get
            {
                Type T = m_oThis.GetType();
                object retValue = T.InvokeMember("ArrowheadBlock", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
                return (System.String)retValue;
            }
            set
            {
                Type T = m_oThis.GetType();
                T.InvokeMember("ArrowheadBlock", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
            }
        }

        #endregion

        /// <summary>
        /// The setter replaces only m_oThis, so every later member call and both equality operators
        /// use the new object. The base class received its handle in the constructor and is not
        /// updated here.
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
        /// <summary>
        /// Out parameters must be assigned before they can be read. The nulls also become the
        /// second and third entries of Args, which hold the places the callee writes into.
        /// </summary>
        public virtual void GetXData(string AppName, out object XDataType, out object XDataValue)
        {

            XDataType = null;
            XDataValue = null;

            Type T = m_oThis.GetType();
            object[] Args = new object[] { AppName, XDataType, XDataValue };
            // Marks positions 1 and 2 as by-reference for the late-bound call, so values written
            // by the callee replace those Args entries. Position 0, AppName, stays by value, and
            // the modifier is sized to the three entries of Args.
            System.Reflection.ParameterModifier oPM = new System.Reflection.ParameterModifier(3);
            oPM[1] = true;
            oPM[2] = true;
            System.Reflection.ParameterModifier[] aPM = { oPM };
            T.InvokeMember("GetXData", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, Args, aPM, System.Globalization.CultureInfo.CurrentCulture, null);

            // Read back from the array, not from the out parameters, because the callee writes
            // into the array elements only.
            XDataType = Args[1];
            XDataValue = Args[2];



        }
        /// <summary>
        /// Both values go by value in a single call; no ParameterModifier is given because nothing
        /// is read back.
        /// </summary>
        public virtual void SetXData(object XDataType, object XDataValue)
        {

            Type T = m_oThis.GetType();
            object[] args = new object[] { XDataType, XDataValue };
            T.InvokeMember("SetXData", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);

        }
        /// <summary>
        /// Sends an empty argument array. The wrapper keeps holding the object reference
        /// afterwards, and nothing here clears m_oThis.
        /// </summary>
        public virtual void Delete()
        {

            Type T = m_oThis.GetType();
            object[] args = new object[] { };
            T.InvokeMember("Delete", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);

        }
        /// <summary>
        /// Builds a new AcadDictionary around each result; nothing is cached between calls.
        /// </summary>
        public virtual AcadDictionary GetExtensionDictionary()
        {

            Type T = m_oThis.GetType();
            object[] args = new object[] { };
            object retValue = T.InvokeMember("GetExtensionDictionary", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
            return new AcadDictionary(retValue);

        }
        public virtual void Erase()
        {

            Type T = m_oThis.GetType();
            object[] args = new object[] { };
            T.InvokeMember("Erase", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);

        }
        /// <summary>
        /// The result is returned raw, unlike Database or Annotation, which are wrapped. The
        /// argument order in args must follow the held method's parameter order.
        /// </summary>
        public virtual object ArrayPolar(Int32 NumberOfObjects, double AngleToFill, object CenterPoint)
        {

            Type T = m_oThis.GetType();
            object[] args = new object[] { NumberOfObjects, AngleToFill, CenterPoint };
            object retValue = T.InvokeMember("ArrayPolar", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
            return retValue;

        }
        /// <summary>
        /// The arguments go in the order rows, columns, levels, then the three distances in that
        /// same order. Swapping two Int32 counts would not be caught here.
        /// </summary>
        public virtual object ArrayRectangular(Int32 NumberOfRows, Int32 NumberOfColumns, Int32 NumberOfLevels, double DistBetweenRows, double DistBetweenCols, double DistBetweenLevels)
        {

            Type T = m_oThis.GetType();
            object[] args = new object[] { NumberOfRows, NumberOfColumns, NumberOfLevels, DistBetweenRows, DistBetweenCols, DistBetweenLevels };
            object retValue = T.InvokeMember("ArrayRectangular", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
            return retValue;

        }
        public virtual void Highlight(bool HighlightFlag)
        {

            Type T = m_oThis.GetType();
            object[] args = new object[] { HighlightFlag };
            T.InvokeMember("Highlight", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);

        }
        /// <summary>
        /// Returns the copy as the raw object; to use it as a leader, wrap it with new
        /// AcadLeader(result).
        /// </summary>
        public virtual object Copy()
        {

            Type T = m_oThis.GetType();
            object[] args = new object[] { };
            object retValue = T.InvokeMember("Copy", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
            return retValue;

        }
        /// <summary>
        /// FromPoint and ToPoint are passed as given; their point format is whatever the held
        /// object accepts.
        /// </summary>
        public virtual void Move(object FromPoint, object ToPoint)
        {

            Type T = m_oThis.GetType();
            object[] args = new object[] { FromPoint, ToPoint };
            T.InvokeMember("Move", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);

        }
        public virtual void Rotate(object BasePoint, double RotationAngle)
        {

            Type T = m_oThis.GetType();
            object[] args = new object[] { BasePoint, RotationAngle };
            T.InvokeMember("Rotate", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);

        }
        public virtual void Rotate3D(object Point1, object Point2, double RotationAngle)
        {

            Type T = m_oThis.GetType();
            object[] args = new object[] { Point1, Point2, RotationAngle };
            T.InvokeMember("Rotate3D", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);

        }
        public virtual object Mirror(object Point1, object Point2)
        {

            Type T = m_oThis.GetType();
            object[] args = new object[] { Point1, Point2 };
            object retValue = T.InvokeMember("Mirror", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
            return retValue;

        }
        public virtual object Mirror3D(object Point1, object Point2, object point3)
        {

            Type T = m_oThis.GetType();
            object[] args = new object[] { Point1, Point2, point3 };
            object retValue = T.InvokeMember("Mirror3D", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
            return retValue;

        }
        /// <summary>
        /// Inside this method, ScaleFactor means the parameter, which hides the ScaleFactor
        /// property, so the property is neither read nor changed here.
        /// </summary>
        public virtual void ScaleEntity(object BasePoint, double ScaleFactor)
        {

            Type T = m_oThis.GetType();
            object[] args = new object[] { BasePoint, ScaleFactor };
            T.InvokeMember("ScaleEntity", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);

        }
        public virtual void TransformBy(object TransformationMatrix)
        {

            Type T = m_oThis.GetType();
            object[] args = new object[] { TransformationMatrix };
            T.InvokeMember("TransformBy", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);

        }
        public virtual void Update()
        {

            Type T = m_oThis.GetType();
            object[] args = new object[] { };
            T.InvokeMember("Update", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);

        }
        /// <summary>
        /// Same write-back pattern as GetXData, except both positions are marked by-reference and
        /// the modifier is sized to the two entries.
        /// </summary>
        public virtual void GetBoundingBox(out object MinPoint, out object MaxPoint)
        {

            MinPoint = null;
            MaxPoint = null;

            Type T = m_oThis.GetType();
            object[] Args = new object[] { MinPoint, MaxPoint };
            System.Reflection.ParameterModifier oPM = new System.Reflection.ParameterModifier(2);
            oPM[0] = true;
            oPM[1] = true;
            System.Reflection.ParameterModifier[] aPM = { oPM };
            T.InvokeMember("GetBoundingBox", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, Args, aPM, System.Globalization.CultureInfo.CurrentCulture, null);

            // Both points come from the array elements the callee filled in, not from the nulls
            // assigned above.
            MinPoint = Args[0];
            MaxPoint = Args[1];



        }
        /// <summary>
        /// The option is sent as a boxed AcExtendOption; the result comes back raw.
        /// </summary>
        public virtual object IntersectWith(object IntersectObject, AcExtendOption option)
        {

            Type T = m_oThis.GetType();
            object[] args = new object[] { IntersectObject, option };
            object retValue = T.InvokeMember("IntersectWith", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
            return retValue;

        }
        public virtual void Evaluate()
        {

            Type T = m_oThis.GetType();
            object[] args = new object[] { };
            T.InvokeMember("Evaluate", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);

        }
        #region Methods for System.Object

        /// <summary>
        /// Forwards to the held object's ToString through InvokeMember, so the text comes from the
        /// held object, not from this wrapper. The result is cast to string.
        /// </summary>
        public virtual String ToString()
        {
            Type T = m_oThis.GetType();
            object[] args = new object[] { };
            object retValue = T.InvokeMember("ToString", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
            return (System.String)retValue;
        }
        public virtual object GetLifetimeService()
        {
            Type T = m_oThis.GetType();
            object[] args = new object[] { };
            object retValue = T.InvokeMember("GetLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
            return retValue;
        }
        public virtual object InitializeLifetimeService()
        {
            Type T = m_oThis.GetType();
            object[] args = new object[] { };
            object retValue = T.InvokeMember("InitializeLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
            return retValue;
        }
        /// <summary>
        /// requestedType goes across as an ordinary argument, and the result must be an ObjRef or
        /// null for the cast to succeed.
        /// </summary>
        public virtual System.Runtime.Remoting.ObjRef CreateObjRef(Type requestedType)
        {
            Type T = m_oThis.GetType();
            object[] args = new object[] { requestedType };
            object retValue = T.InvokeMember("CreateObjRef", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
            return (System.Runtime.Remoting.ObjRef)retValue;
        }
        public virtual bool Equals(object obj)
        {
            Type T = m_oThis.GetType();
            // An AcadLeader argument is unwrapped to its handle first, so passing a wrapper and
            // passing the raw object it holds send the same argument.
            object[] args = new object[] { obj is AcadLeader ? ((AcadLeader)obj).MirilixInteropHandle : obj };
            object retValue = T.InvokeMember("Equals", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
            return (System.Boolean)retValue;
        }
        /// <summary>
        /// Forwards to the held object by name and unboxes the result as int.
        /// </summary>
        public virtual int GetHashCode()
        {
            Type T = m_oThis.GetType();
            object[] args = new object[] { };
            object retValue = T.InvokeMember("GetHashCode", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
            return (System.Int32)retValue;
        }
        /// <summary>
        /// Returns what invoking GetType on the held object yields, cast to System.Type; it does
        /// not report the wrapper's own type.
        /// </summary>
        public virtual Type GetType()
        {
            // m_oThis is typed object, so this call binds to Object.GetType on the held object,
            // not to the method it sits in, and so it does not recurse.
            Type T = m_oThis.GetType();
            object[] args = new object[] { };
            object retValue = T.InvokeMember("GetType", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
            return (System.Type)retValue;
        }

        #endregion
    }
}
