/*
 * Wraps a late-bound aligned-dimension object held in m_oThis and exposes its properties and
 * methods as typed C# members. Every member gets the wrapped object's runtime type and calls
 * Type.InvokeMember by name with GetProperty, SetProperty or InvokeMethod. It then unboxes or
 * casts the returned object, returns it raw, or wraps it in another Acad* wrapper such as
 * AcadDatabase. Setters and methods pack their arguments into an object array in the order the
 * callee expects, and the two members with out parameters mark those slots by-reference and read
 * them back from the array afterwards. Every member reads m_oThis at call time, except the event
 * provider, which captures it once on first use.
 */
using System;
using System.Runtime;
using System.Runtime.InteropServices;

namespace Mirilix.Interop.acad
{
    /// <summary>
    /// ComSourceInterfaces names IAcadObjectEvents as the event interface this class sources for
    /// COM clients, and the Guid fixes the class identifier used when the type is exposed to COM,
    /// so changing it changes that identity.
    /// </summary>
    [ComSourceInterfaces(typeof(IAcadObjectEvents))]
    [Guid("D66EDBA8-1E41-4287-8DCF-C933EEC98A22")]
    public class AcadDimAligned : InteropMirilixBase, IAcadDimAligned, IAcadObjectEvents_Event
    {
        /// <summary>
        /// The object every member dispatches to. It is set by the constructor and can be replaced
        /// through MirilixInteropHandle, and each property and method reads it afresh, so a swap
        /// redirects them at once. When it is null, each member's m_oThis.GetType() throws
        /// NullReferenceException before any dispatch happens.
        /// </summary>
        private object m_oThis;
        /// <summary>
        /// Built on first use from whatever m_oThis held at that moment, and kept from then on. A
        /// later change of MirilixInteropHandle does not move existing event subscriptions to the
        /// new object.
        /// </summary>
        private IAcadObjectEvents_EventProvider m_oEventProvider;

        #region Public Properties

        /// <summary>
        /// Any read creates the provider if it is missing, whether the read comes from adding or
        /// from removing a Modified handler or from an outside caller. Later reads return that same
        /// instance, so all subscriptions made through this wrapper sit on one provider.
        /// </summary>
        public IAcadObjectEvents_EventProvider EventProvider 
        { 
            get
            {
                // The null test is what keeps the provider single; without it each access would
                // build a fresh provider, and a handler removed later would be looked for on a
                // different instance from the one it was added to.
                if (m_oEventProvider == null)
                {
                    m_oEventProvider = new IAcadObjectEvents_EventProvider(m_oThis);
                }
                return m_oEventProvider;
            }
        }

        #endregion

        #region Event Delegation
        /// <summary>
        /// The custom accessors keep no delegate list in this class; each handler goes straight to
        /// the provider's Modified event. Removing a handler that was never added is passed to the
        /// provider as well, and if that is the first touch it still creates the provider.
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



        #endregion

        /// <summary>
        /// Builds a new wrapper around obj.Value on every conversion, so two casts of the same
        /// ObjectWrapper give two distinct instances. Those instances compare equal under == only
        /// if Value returns the same reference both times. A null obj throws NullReferenceException
        /// when Value is read.
        /// </summary>
        public static explicit operator AcadDimAligned(ObjectWrapper obj)
        {
        	return (AcadDimAligned)new AcadDimAligned(obj.Value);
        }
        
        /// <summary>
        /// MirilixInteropHandle is typed object, so the final comparison is reference identity on
        /// the wrapped objects, not a value comparison. Example: new AcadDimAligned(h) == new
        /// AcadDimAligned(h) is true, while wrappers around two different objects give false even
        /// if those objects hold equal data.
        /// </summary>
        public static bool operator == (AcadDimAligned a, AcadDimAligned b)
        {
          // If both are null, or both are same instance, return true.
          if (System.Object.ReferenceEquals(a, b))
          {
              return true;
          }

          // If one is null, but not both, return false.
          if (((object)a == null) || ((object)b == null))
          {
              return false;
          }

          // Return true if the fields match:
          return a.MirilixInteropHandle == b.MirilixInteropHandle;
        }
          
        /// <summary>
        /// Defined as the negation of == so the two always agree: two nulls give false, exactly one
        /// null gives true, and two wrappers give true only when their handles are different
        /// references.
        /// </summary>
        public static bool operator != (AcadDimAligned a, AcadDimAligned b)
        {
        	  return !(a == b);
        }        
        /// <summary>
        /// Gives the handle to the base constructor and also keeps it in m_oThis, which is what
        /// every member here dispatches through. No null check is made; a null handle is stored and
        /// only shows up as NullReferenceException on the first member call.
        /// </summary>
        public AcadDimAligned(object acadObjectHandle)
            : base(acadObjectHandle)
        {
            // Without this assignment m_oThis would stay null and every property and method would
            // throw at its first GetType call, whatever the base constructor did with the same
            // handle.
            m_oThis = acadObjectHandle;
        }


        #region IAcadDimAligned Members

        /// <summary>
        /// Handle is the entity's own property fetched by name, not MirilixInteropHandle. It is
        /// read-only because no setter is forwarded.
        /// </summary>
        public virtual System.String Handle
        {
            get
            {
                // GetType on the object-typed field binds to Object.GetType, not to the GetType
                // this class declares near its end, so this gets the wrapped object's runtime type
                // and does not call back into the wrapper.
                System.Type type = m_oThis.GetType();
                object result;
                // GetProperty with a null argument array reads the named property on m_oThis. The
                // name is only a string, so a misspelt or missing member is not caught at compile
                // time and surfaces as an exception out of InvokeMember when the getter runs.
                result = type.InvokeMember("Handle", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                // Casting a null result to string gives null rather than throwing; a result of any
                // other type throws InvalidCastException.
                return (System.String)result;
            }
        }

        public virtual System.String ObjectName
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("ObjectName", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                return (System.String)result;
            }
        }

        public virtual System.Int64 ObjectID
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("ObjectID", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                // The cast unboxes, so it succeeds only when the box holds exactly a 64-bit
                // integer. A boxed Int32 with the same numeric value throws InvalidCastException,
                // and a null result throws NullReferenceException.
                return (System.Int64)result;
            }
        }

        /// <summary>
        /// Returned as the raw object, not wrapped, so callers get exactly what InvokeMember
        /// produced and must cast or wrap it themselves.
        /// </summary>
        public virtual object Application
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("Application", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                return result;
            }
        }

        public virtual AcadDatabase Database
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object dispObject;
                dispObject = type.InvokeMember("Database", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                // Each read wraps the result in a new AcadDatabase, so two reads give two separate
                // wrapper instances even when the wrapped object hands back the same reference
                // both times.
                return new AcadDatabase(dispObject);
            }
        }

        public virtual System.Boolean HasExtensionDictionary
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("HasExtensionDictionary", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                // Unboxing a null result to Boolean throws NullReferenceException. The value is
                // fetched on every access, so it reflects the wrapped object at that moment rather
                // than any earlier GetExtensionDictionary call.
                return (System.Boolean)result;
            }
        }

        public virtual System.Int64 OwnerID
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("OwnerID", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                // Same 64-bit unboxing rule as ObjectID. The two ids come from separate
                // dispatches, so reading both costs two calls into the wrapped object.
                return (System.Int64)result;
            }
        }

        public virtual object Document
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("Document", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                // Like Application, passed back unwrapped.
                return result;
            }
        }

        /// <summary>
        /// The getter wraps the returned object in a new AcadAcCmColor, and the setter unwraps its
        /// argument through MirilixInteropHandle, so only the inner object ever reaches the wrapped
        /// entity.
        /// </summary>
        public virtual AcadAcCmColor TrueColor
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object dispObject;
                dispObject = type.InvokeMember("TrueColor", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                return new AcadAcCmColor(dispObject);
            }
            set
            {
                System.Type type = m_oThis.GetType();
                // value.MirilixInteropHandle is read before the dispatch, so assigning null throws
                // NullReferenceException here and nothing is sent to the wrapped object.
                type.InvokeMember("TrueColor", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value.MirilixInteropHandle });
            }
        }

        /// <summary>
        /// Plain string properties like this one pass the value through unchanged in a one-element
        /// argument array. Null is sent as it is, and any check on the name is left to the wrapped
        /// object.
        /// </summary>
        public virtual System.String Layer
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("Layer", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                return (System.String)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("Layer", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }

        public virtual System.String Linetype
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("Linetype", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                return (System.String)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("Linetype", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }

        public virtual System.Double LinetypeScale
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("LinetypeScale", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                return (System.Double)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                // The setter boxes the value as Double, the same type the getter unboxes, so a
                // round trip needs no conversion in the wrapper. Any rejection of the value by the
                // wrapped object comes out of InvokeMember as an exception.
                type.InvokeMember("LinetypeScale", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }

        public virtual System.Boolean Visible
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("Visible", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                // The wrapper holds no copy of any property. Setting Visible and reading it back
                // makes two dispatches, and the read always reports what the wrapped object holds.
                return (System.Boolean)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("Visible", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }

        public virtual System.String PlotStyleName
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("PlotStyleName", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                return (System.String)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("PlotStyleName", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }

        public virtual ACAD_LWEIGHT Lineweight
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("Lineweight", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                // The enum cast unboxes. It works when the box holds this enum type or its exact
                // underlying integer type, and throws InvalidCastException for any other numeric
                // type.
                return (ACAD_LWEIGHT)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                // The enum value is boxed as it stands and handed to InvokeMember; no mapping to
                // another number happens in the wrapper.
                type.InvokeMember("Lineweight", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }

        public virtual System.String EntityTransparency
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("EntityTransparency", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                return (System.String)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                // Transparency travels as a string in both directions. The wrapper neither parses
                // it nor checks a range, so the text reaches the wrapped object exactly as given.
                type.InvokeMember("EntityTransparency", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// Only a getter is forwarded, so the hyperlink collection is reached only through the
        /// returned AcadHyperlinks, which is a new wrapper on each read.
        /// </summary>
        public virtual AcadHyperlinks Hyperlinks
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object dispObject;
                dispObject = type.InvokeMember("Hyperlinks", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                return new AcadHyperlinks(dispObject);
            }
        }


        public virtual System.String Material
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("Material", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                return (System.String)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("Material", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }


        public virtual System.String EntityName
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("EntityName", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                return (System.String)result;
            }
        }

        public virtual System.Int32 EntityType
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("EntityType", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                // Unboxed as Int32, so a result boxed as Int16 or Int64 throws
                // InvalidCastException even when the number fits.
                return (System.Int32)result;
            }
        }

        public virtual ACAD_COLOR color
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                // The lower-case name is passed exactly as written, and BindingFlags.IgnoreCase is
                // not set. For a target bound by ordinary .NET reflection, the wrapped member must
                // therefore have this exact spelling.
                result = type.InvokeMember("color", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                return (ACAD_COLOR)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("color", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }


        /// <summary>
        /// The normal vector is an untyped object in both directions. No shape or length check
        /// happens here, so whatever the caller supplies reaches the wrapped object unchanged.
        /// </summary>
        public virtual object Normal
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("Normal", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                return result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("Normal", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }


        public virtual System.Double Rotation
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("Rotation", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                // Rotation and TextRotation are separate names with separate dispatches. Setting
                // one does nothing in the wrapper to the other.
                return (System.Double)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("Rotation", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// The point is neither converted nor copied by the wrapper. The getter returns the
        /// dispatch result as it is, and the setter sends the caller's object inside a one-element
        /// array.
        /// </summary>
        public virtual object TextPosition
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("TextPosition", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                return result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("TextPosition", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }

        public virtual System.Double TextRotation
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("TextRotation", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                return (System.Double)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("TextRotation", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }

        public virtual System.String TextOverride
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("TextOverride", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                // A null override is sent as null. Whatever the wrapped object does with an empty
                // or null override is decided there, not in this setter.
                return (System.String)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("TextOverride", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }

        public virtual System.String StyleName
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("StyleName", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                // StyleName and TextStyle are distinct names dispatched separately, both as
                // strings. Setting one does not touch the other here.
                return (System.String)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("StyleName", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }

        public virtual ACAD_COLOR TextColor
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("TextColor", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                // Uses the same ACAD_COLOR enum and the same unboxing rule as color,
                // DimensionLineColor, ExtensionLineColor and TextFillColor, but each reads its own
                // member of the wrapped object.
                return (ACAD_COLOR)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("TextColor", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }

        public virtual System.String DecimalSeparator
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("DecimalSeparator", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                // The separator is a string, not a char, so a string of any length, including
                // empty or null, goes through unchanged.
                return (System.String)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("DecimalSeparator", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }

        public virtual System.Double TextGap
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("TextGap", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                return (System.Double)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("TextGap", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }

        public virtual System.String TextPrefix
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("TextPrefix", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                // Prefix and suffix are two independent dispatches. Updating both makes two calls,
                // and between them the wrapped object holds the new prefix with the old suffix.
                return (System.String)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("TextPrefix", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }

        public virtual System.String TextSuffix
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("TextSuffix", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                return (System.String)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("TextSuffix", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }

        public virtual System.Double ScaleFactor
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("ScaleFactor", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                // This property is distinct from the ScaleFactor parameter of ScaleEntity further
                // down. That method sends its own argument and never reads or writes this
                // property.
                return (System.Double)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("ScaleFactor", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }

        public virtual AcDimVerticalJustification VerticalTextPosition
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("VerticalTextPosition", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                // VerticalTextPosition and HorizontalTextPosition use different enum types,
                // AcDimVerticalJustification and AcDimHorizontalJustification, and each value is
                // cast to its own enum.
                return (AcDimVerticalJustification)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("VerticalTextPosition", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }

        public virtual AcDimPrecision TolerancePrecision
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("TolerancePrecision", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                // AcDimPrecision is shared by this, AltUnitsPrecision, AltTolerancePrecision and
                // PrimaryUnitsPrecision, but each one reads and writes its own member of the
                // wrapped object.
                return (AcDimPrecision)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("TolerancePrecision", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }

        public virtual System.Double ToleranceHeightScale
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("ToleranceHeightScale", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                return (System.Double)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("ToleranceHeightScale", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }

        public virtual System.Double ToleranceLowerLimit
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("ToleranceLowerLimit", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                // The lower and upper tolerance limits are set independently. The wrapper does not
                // compare them, so sending a lower limit above the upper one is left to the
                // wrapped object.
                return (System.Double)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("ToleranceLowerLimit", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }

        public virtual AcDimTextMovement TextMovement
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("TextMovement", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                return (AcDimTextMovement)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("TextMovement", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }

        public virtual AcDimToleranceMethod ToleranceDisplay
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("ToleranceDisplay", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                // ToleranceDisplay, ToleranceJustification and the tolerance limits are separate
                // dispatches. Any dependency between them is handled by the wrapped object, not
                // enforced here.
                return (AcDimToleranceMethod)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("ToleranceDisplay", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }

        public virtual AcDimToleranceJustify ToleranceJustification
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("ToleranceJustification", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                return (AcDimToleranceJustify)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("ToleranceJustification", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }

        public virtual System.Double ToleranceUpperLimit
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("ToleranceUpperLimit", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                return (System.Double)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("ToleranceUpperLimit", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }

        public virtual System.String TextStyle
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("TextStyle", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                return (System.String)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("TextStyle", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }

        public virtual System.Double TextHeight
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("TextHeight", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                return (System.Double)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("TextHeight", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }

        public virtual System.Boolean SuppressLeadingZeros
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("SuppressLeadingZeros", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                // Each zero-suppression flag, whether primary, tolerance or alternate, is its own
                // property with its own dispatch and Boolean unboxing. A null result throws
                // NullReferenceException at the cast.
                return (System.Boolean)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("SuppressLeadingZeros", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }

        public virtual System.Boolean SuppressTrailingZeros
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("SuppressTrailingZeros", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                return (System.Boolean)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("SuppressTrailingZeros", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }

        public virtual System.Boolean ToleranceSuppressLeadingZeros
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("ToleranceSuppressLeadingZeros", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                return (System.Boolean)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("ToleranceSuppressLeadingZeros", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }

        public virtual System.Boolean ToleranceSuppressTrailingZeros
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("ToleranceSuppressTrailingZeros", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                return (System.Boolean)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("ToleranceSuppressTrailingZeros", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }

        public virtual System.Boolean TextFill
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("TextFill", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                // TextFill and TextFillColor are not linked in the wrapper. Setting a fill colour
                // while TextFill is false is still sent as it stands.
                return (System.Boolean)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("TextFill", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }

        public virtual ACAD_COLOR TextFillColor
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("TextFillColor", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                return (ACAD_COLOR)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("TextFillColor", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }

        public virtual System.Boolean DimTxtDirection
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("DimTxtDirection", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                // A plain Boolean dispatch; whatever text-direction rules depend on it are applied
                // by the wrapped object.
                return (System.Boolean)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("DimTxtDirection", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }


        public virtual object ExtLine1Point
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("ExtLine1Point", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                // The first extension-line point is sent and returned as an untyped object with no
                // conversion.
                return result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("ExtLine1Point", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }


        public virtual object ExtLine2Point
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("ExtLine2Point", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                // Moving both definition points takes two setter calls. Between them, the wrapped
                // object holds one new point and one old point.
                return result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("ExtLine2Point", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }


        public virtual System.Boolean AltUnits
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("AltUnits", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                // The alternate-unit properties below are forwarded whether or not this flag is
                // set. Writing them does not turn AltUnits on in the wrapper.
                return (System.Boolean)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("AltUnits", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }

        public virtual AcDimPrecision AltUnitsPrecision
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("AltUnitsPrecision", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                return (AcDimPrecision)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("AltUnitsPrecision", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }

        public virtual System.Double AltUnitsScale
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("AltUnitsScale", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                // Unboxed as Double; a result boxed as Single or Int32 throws InvalidCastException
                // at this cast.
                return (System.Double)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("AltUnitsScale", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }

        public virtual System.Double AltRoundDistance
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("AltRoundDistance", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                // AltRoundDistance and RoundDistance are separate members. Each is read and
                // written on its own, with no shared value in the wrapper.
                return (System.Double)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("AltRoundDistance", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }

        public virtual AcDimPrecision AltTolerancePrecision
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("AltTolerancePrecision", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                return (AcDimPrecision)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("AltTolerancePrecision", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }

        public virtual AcDimUnits AltUnitsFormat
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("AltUnitsFormat", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                // Alternate units use AcDimUnits while UnitsFormat uses AcDimLUnits, so the two
                // formats are typed with different enums in this wrapper.
                return (AcDimUnits)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("AltUnitsFormat", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }

        public virtual System.String AltTextPrefix
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("AltTextPrefix", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                return (System.String)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("AltTextPrefix", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }

        public virtual System.String AltTextSuffix
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("AltTextSuffix", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                return (System.String)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("AltTextSuffix", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }

        public virtual ACAD_COLOR DimensionLineColor
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("DimensionLineColor", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                return (ACAD_COLOR)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("DimensionLineColor", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }

        public virtual ACAD_COLOR ExtensionLineColor
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("ExtensionLineColor", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                // Dimension-line and extension-line colours are stored by separate names, so one
                // can be changed without sending anything for the other.
                return (ACAD_COLOR)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("ExtensionLineColor", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }

        public virtual AcDimPrecision PrimaryUnitsPrecision
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("PrimaryUnitsPrecision", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                return (AcDimPrecision)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("PrimaryUnitsPrecision", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }


        public virtual System.Double DimensionLineExtend
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("DimensionLineExtend", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                // DimensionLineExtend and ExtensionLineExtend are independent Double properties,
                // each with its own dispatch and unboxing.
                return (System.Double)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("DimensionLineExtend", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }


        public virtual System.Double ExtensionLineExtend
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("ExtensionLineExtend", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                return (System.Double)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("ExtensionLineExtend", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }


        public virtual AcDimFit Fit
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("Fit", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                // The fit choice is unboxed to AcDimFit. How it interacts with TextMovement,
                // TextInside or ForceLineInside is decided by the wrapped object, not here.
                return (AcDimFit)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("Fit", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }

        public virtual AcDimFractionType FractionFormat
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("FractionFormat", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                // Cast to AcDimFractionType with the same enum unboxing rule as the other
                // enum-typed properties.
                return (AcDimFractionType)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("FractionFormat", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }

        public virtual AcDimHorizontalJustification HorizontalTextPosition
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("HorizontalTextPosition", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                return (AcDimHorizontalJustification)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("HorizontalTextPosition", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }

        public virtual System.Double LinearScaleFactor
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("LinearScaleFactor", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                // Unboxed as Double; each read asks the wrapped object again, and nothing is
                // cached between calls.
                return (System.Double)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("LinearScaleFactor", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }

        public virtual AcDimLUnits UnitsFormat
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("UnitsFormat", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                return (AcDimLUnits)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("UnitsFormat", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }

        public virtual ACAD_LWEIGHT ExtensionLineWeight
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("ExtensionLineWeight", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                // ExtensionLineWeight and DimensionLineWeight share ACAD_LWEIGHT with Lineweight,
                // but each addresses its own member of the wrapped object.
                return (ACAD_LWEIGHT)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("ExtensionLineWeight", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }

        public virtual System.Double RoundDistance
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("RoundDistance", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                return (System.Double)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("RoundDistance", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }

        public virtual System.Boolean DimLine1Suppress
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("DimLine1Suppress", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                // Each side of the dimension line has its own suppression flag, and 1 and 2 are
                // two distinct member names.
                return (System.Boolean)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("DimLine1Suppress", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }

        public virtual System.Boolean DimLine2Suppress
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("DimLine2Suppress", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                return (System.Boolean)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("DimLine2Suppress", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }

        public virtual System.Boolean ExtLine1Suppress
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("ExtLine1Suppress", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                // The extension-line suppression flags work per side like DimLine1Suppress and
                // DimLine2Suppress. Suppressing both sides takes two setter calls.
                return (System.Boolean)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("ExtLine1Suppress", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }

        public virtual System.Boolean ExtLine2Suppress
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("ExtLine2Suppress", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                return (System.Boolean)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("ExtLine2Suppress", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }

        public virtual System.Boolean DimLineInside
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("DimLineInside", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                // The inside and outside placement flags that follow are independent Booleans. The
                // wrapper sends each one alone and leaves their combination to the wrapped object.
                return (System.Boolean)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("DimLineInside", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }

        public virtual System.Boolean TextInsideAlign
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("TextInsideAlign", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                return (System.Boolean)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("TextInsideAlign", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }

        public virtual System.Boolean TextInside
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("TextInside", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                return (System.Boolean)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("TextInside", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }

        public virtual System.Boolean ForceLineInside
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("ForceLineInside", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                return (System.Boolean)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("ForceLineInside", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }

        public virtual System.Boolean TextOutsideAlign
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("TextOutsideAlign", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                return (System.Boolean)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("TextOutsideAlign", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }

        public virtual System.Double ExtensionLineOffset
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("ExtensionLineOffset", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                // Extension-line offset is a plain Double, sent boxed and read back by unboxing,
                // with no range check in the wrapper.
                return (System.Double)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("ExtensionLineOffset", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }

        public virtual System.Boolean AltSuppressLeadingZeros
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("AltSuppressLeadingZeros", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                return (System.Boolean)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("AltSuppressLeadingZeros", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }

        public virtual System.Boolean AltSuppressTrailingZeros
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("AltSuppressTrailingZeros", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                return (System.Boolean)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("AltSuppressTrailingZeros", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }

        public virtual System.Boolean AltSuppressZeroFeet
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("AltSuppressZeroFeet", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                return (System.Boolean)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("AltSuppressZeroFeet", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }

        public virtual System.Boolean AltSuppressZeroInches
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("AltSuppressZeroInches", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                return (System.Boolean)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("AltSuppressZeroInches", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }

        public virtual System.Boolean AltToleranceSuppressLeadingZeros
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("AltToleranceSuppressLeadingZeros", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                return (System.Boolean)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("AltToleranceSuppressLeadingZeros", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }

        public virtual System.Boolean AltToleranceSuppressTrailingZeros
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("AltToleranceSuppressTrailingZeros", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                return (System.Boolean)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("AltToleranceSuppressTrailingZeros", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }

        public virtual System.Boolean AltToleranceSuppressZeroFeet
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("AltToleranceSuppressZeroFeet", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                return (System.Boolean)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("AltToleranceSuppressZeroFeet", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }

        public virtual System.Boolean AltToleranceSuppressZeroInches
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("AltToleranceSuppressZeroInches", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                return (System.Boolean)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("AltToleranceSuppressZeroInches", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }

        public virtual System.Boolean SuppressZeroFeet
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("SuppressZeroFeet", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                return (System.Boolean)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("SuppressZeroFeet", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }

        public virtual System.Boolean SuppressZeroInches
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("SuppressZeroInches", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                return (System.Boolean)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("SuppressZeroInches", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }

        public virtual System.Boolean ToleranceSuppressZeroFeet
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("ToleranceSuppressZeroFeet", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                return (System.Boolean)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("ToleranceSuppressZeroFeet", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }

        public virtual System.Boolean ToleranceSuppressZeroInches
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("ToleranceSuppressZeroInches", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                return (System.Boolean)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("ToleranceSuppressZeroInches", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }

        public virtual ACAD_LWEIGHT DimensionLineWeight
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("DimensionLineWeight", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                return (ACAD_LWEIGHT)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("DimensionLineWeight", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }

        public virtual System.Double ArrowheadSize
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("ArrowheadSize", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                // Arrowhead size is one value for both ends, unlike the per-end type and block
                // properties below.
                return (System.Double)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("ArrowheadSize", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }

        public virtual AcDimArrowheadType Arrowhead1Type
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("Arrowhead1Type", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                // Arrowhead1Type and Arrowhead2Type are set per end. Both are cast to
                // AcDimArrowheadType, and changing one sends nothing for the other.
                return (AcDimArrowheadType)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("Arrowhead1Type", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }

        public virtual AcDimArrowheadType Arrowhead2Type
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("Arrowhead2Type", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                return (AcDimArrowheadType)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("Arrowhead2Type", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }


        /// <summary>
        /// Read-only here, because only a getter is forwarded. The value comes from the wrapped
        /// object, and nothing in the wrapper computes it.
        /// </summary>
        public virtual System.Double Measurement
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("Measurement", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                return (System.Double)result;
            }
        }

        public virtual System.String Arrowhead1Block
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("Arrowhead1Block", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                // Block names for each arrowhead end travel as strings. Arrowhead1Type and
                // Arrowhead1Block are written by separate calls, so the wrapper does not keep them
                // in step.
                return (System.String)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("Arrowhead1Block", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }

        public virtual System.String Arrowhead2Block
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("Arrowhead2Block", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                return (System.String)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("Arrowhead2Block", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }

        public virtual System.String DimensionLinetype
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("DimensionLinetype", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                // DimensionLinetype and the two extension-line linetypes are three separate string
                // properties, separate also from the entity-wide Linetype further up.
                return (System.String)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("DimensionLinetype", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }

        public virtual System.String ExtLine1Linetype
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("ExtLine1Linetype", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                return (System.String)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("ExtLine1Linetype", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }

        public virtual System.String ExtLine2Linetype
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("ExtLine2Linetype", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                return (System.String)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("ExtLine2Linetype", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }

        public virtual System.Boolean ExtLineFixedLenSuppress
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("ExtLineFixedLenSuppress", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                // The fixed-length flag and ExtLineFixedLen are written independently. Setting the
                // length does not set the flag in the wrapper.
                return (System.Boolean)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("ExtLineFixedLenSuppress", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }

        public virtual System.Double ExtLineFixedLen
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("ExtLineFixedLen", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                return (System.Double)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("ExtLineFixedLen", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }


        public virtual System.Boolean DimConstrForm
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("DimConstrForm", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                // The DimConstr properties that follow each forward one member of the wrapped
                // object, as Boolean or string, with no parsing of names or expressions here.
                return (System.Boolean)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("DimConstrForm", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }

        public virtual System.Boolean DimConstrReference
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("DimConstrReference", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                return (System.Boolean)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("DimConstrReference", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }

        public virtual System.String DimConstrName
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("DimConstrName", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                return (System.String)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("DimConstrName", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }

        public virtual System.String DimConstrExpression
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("DimConstrExpression", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                // An expression string is passed through unevaluated. Any parse or evaluation
                // error comes from the wrapped object as an exception out of InvokeMember.
                return (System.String)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("DimConstrExpression", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }

        public virtual System.String DimConstrValue
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("DimConstrValue", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                return (System.String)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("DimConstrValue", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }

        public virtual System.String DimConstrDesc
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("DimConstrDesc", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                return (System.String)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("DimConstrDesc", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }

        public virtual System.String SubUnitsSuffix
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("SubUnitsSuffix", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                // The sub-unit suffix and factor are sent separately. The factor is a Double the
                // wrapper never checks, so zero or a negative number goes through unchanged.
                return (System.String)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("SubUnitsSuffix", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }

        public virtual System.Double SubUnitsFactor
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("SubUnitsFactor", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                return (System.Double)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("SubUnitsFactor", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }

        public virtual System.String AltSubUnitsSuffix
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("AltSubUnitsSuffix", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                return (System.String)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("AltSubUnitsSuffix", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }

        /// <summary>
        /// The alternate sub-unit factor mirrors SubUnitsFactor but addresses its own member, so
        /// primary and alternate sub-units can differ.
        /// </summary>
        public virtual System.Double AltSubUnitsFactor
        {
            get
            {
                System.Type type = m_oThis.GetType();
                object result;
                result = type.InvokeMember("AltSubUnitsFactor", (System.Reflection.BindingFlags.GetProperty), null, m_oThis, null);
                return (System.Double)result;
            }
            set
            {
                System.Type type = m_oThis.GetType();
                type.InvokeMember("AltSubUnitsFactor", (System.Reflection.BindingFlags.SetProperty), null, m_oThis, new object[] { value });
            }
        }

        #endregion


        #region IInteropMirilixBase Members

        /// <summary>
        /// Reads and writes m_oThis directly. Writing it redirects every property and method at
        /// once, because each reads the field per call. This setter touches nothing else: it does
        /// not pass the value to the base class and does not rebuild an existing event provider.
        /// </summary>
        public virtual object MirilixInteropHandle
        {
            get { return m_oThis; }
            set { m_oThis = value; }
        }

        #endregion

        /// <summary>
        /// Returns extended data through two out parameters by calling the wrapped method with
        /// by-reference slots and then copying those slots back out.
        /// </summary>
        public virtual void GetXData(System.String AppName, out object XDataType, out object XDataValue)
        {
            // The out parameters must be assigned before the method returns; the null values also
            // serve as the starting content of the argument slots the callee writes into.
            XDataType = null;
            XDataValue = null;
            System.Type type = m_oThis.GetType();
            object[] args;
            System.Reflection.ParameterModifier[] mods;
            // Slot order is the callee's parameter order: args starts as {AppName, null, null},
            // and after the call args[1] and args[2] hold whatever the callee wrote, or still null
            // if it wrote nothing.
            args = new object[] { AppName, XDataType, XDataValue };
            // One ParameterModifier covers all three arguments. Index 0 stays false so AppName
            // goes by value, and indices 1 and 2 are set to true so their slots are passed by
            // reference.
            mods = new System.Reflection.ParameterModifier[] { new System.Reflection.ParameterModifier(3) };
            mods[0][1] = true;
            mods[0][2] = true;
            // This overload is the one that accepts the modifiers. The current culture governs any
            // type coercion the default binder performs on the arguments.
            object result = type.InvokeMember("GetXData", (System.Reflection.BindingFlags.InvokeMethod), null, m_oThis, args, mods, System.Globalization.CultureInfo.CurrentCulture, null);
            // Reading back from args is what gives the out parameters their values. The locals
            // given to the array earlier are not updated by the call.
            XDataType = args[1];
            XDataValue = args[2];
        }

        /// <summary>
        /// Both values go through unchanged as two positional arguments. Any pairing or length rule
        /// between them is left to the wrapped method.
        /// </summary>
        public virtual void SetXData(object XDataType, object XDataValue)
        {
            System.Type type = m_oThis.GetType();
            object[] args;
            args = new object[] { XDataType, XDataValue };
            object result = type.InvokeMember("SetXData", (System.Reflection.BindingFlags.InvokeMethod), null, m_oThis, args);
        }

        /// <summary>
        /// Delete and Erase each forward a parameterless call. Afterwards m_oThis still refers to
        /// the same object, so later member calls still dispatch to it and any failure comes from
        /// the wrapped object.
        /// </summary>
        public virtual void Delete()
        {
            System.Type type = m_oThis.GetType();
            object[] args;
            args = new object[] { };
            object result = type.InvokeMember("Delete", (System.Reflection.BindingFlags.InvokeMethod), null, m_oThis, args);
        }

        public virtual AcadDictionary GetExtensionDictionary()
        {
            System.Type type = m_oThis.GetType();
            object[] args;
            args = new object[] { };
            object result = type.InvokeMember("GetExtensionDictionary", (System.Reflection.BindingFlags.InvokeMethod), null, m_oThis, args);
            // The result is wrapped in a new AcadDictionary on each call; if the wrapped method
            // returns null, that null is what the wrapper receives.
            return new AcadDictionary(result);
        }

        public virtual void Erase()
        {
            System.Type type = m_oThis.GetType();
            object[] args;
            args = new object[] { };
            object result = type.InvokeMember("Erase", (System.Reflection.BindingFlags.InvokeMethod), null, m_oThis, args);
        }

        /// <summary>
        /// Arguments are boxed in the order count, angle, centre. Swapping them would send a Double
        /// where an Int32 is expected. The created objects are returned raw, not wrapped.
        /// </summary>
        public virtual object ArrayPolar(System.Int32 NumberOfObjects, System.Double AngleToFill, object CenterPoint)
        {
            System.Type type = m_oThis.GetType();
            object[] args;
            args = new object[] { NumberOfObjects, AngleToFill, CenterPoint };
            object result = type.InvokeMember("ArrayPolar", (System.Reflection.BindingFlags.InvokeMethod), null, m_oThis, args);
            return result;
        }

        /// <summary>
        /// Six arguments in fixed order: three Int32 counts, then three Double distances. Example:
        /// (2, 3, 1, 10.0, 5.0, 0.0) asks for 2 rows and 3 columns on one level, 10 apart between
        /// rows and 5 between columns.
        /// </summary>
        public virtual object ArrayRectangular(System.Int32 NumberOfRows, System.Int32 NumberOfColumns, System.Int32 NumberOfLevels, System.Double DistBetweenRows, System.Double DistBetweenCols, System.Double DistBetweenLevels)
        {
            System.Type type = m_oThis.GetType();
            object[] args;
            args = new object[] { NumberOfRows, NumberOfColumns, NumberOfLevels, DistBetweenRows, DistBetweenCols, DistBetweenLevels };
            object result = type.InvokeMember("ArrayRectangular", (System.Reflection.BindingFlags.InvokeMethod), null, m_oThis, args);
            return result;
        }

        /// <summary>
        /// Sends a single Boolean. Any visual effect happens in the wrapped object; the wrapper
        /// records no highlight state.
        /// </summary>
        public virtual void Highlight(System.Boolean HighlightFlag)
        {
            System.Type type = m_oThis.GetType();
            object[] args;
            args = new object[] { HighlightFlag };
            object result = type.InvokeMember("Highlight", (System.Reflection.BindingFlags.InvokeMethod), null, m_oThis, args);
        }

        /// <summary>
        /// The copy comes back as the raw object, not as an AcadDimAligned. Pass it to the
        /// constructor to reach typed members on it.
        /// </summary>
        public virtual object Copy()
        {
            System.Type type = m_oThis.GetType();
            object[] args;
            args = new object[] { };
            object result = type.InvokeMember("Copy", (System.Reflection.BindingFlags.InvokeMethod), null, m_oThis, args);
            return result;
        }

        /// <summary>
        /// Both points are sent untyped in from, to order. Swapping them moves the entity the
        /// opposite way.
        /// </summary>
        public virtual void Move(object FromPoint, object ToPoint)
        {
            System.Type type = m_oThis.GetType();
            object[] args;
            args = new object[] { FromPoint, ToPoint };
            object result = type.InvokeMember("Move", (System.Reflection.BindingFlags.InvokeMethod), null, m_oThis, args);
        }

        /// <summary>
        /// The base point goes first and the angle second, boxed as Double; no angle normalisation
        /// happens in the wrapper.
        /// </summary>
        public virtual void Rotate(object BasePoint, System.Double RotationAngle)
        {
            System.Type type = m_oThis.GetType();
            object[] args;
            args = new object[] { BasePoint, RotationAngle };
            object result = type.InvokeMember("Rotate", (System.Reflection.BindingFlags.InvokeMethod), null, m_oThis, args);
        }

        /// <summary>
        /// Two points define the axis and the angle follows. The order of the points is passed
        /// through exactly as given.
        /// </summary>
        public virtual void Rotate3D(object Point1, object Point2, System.Double RotationAngle)
        {
            System.Type type = m_oThis.GetType();
            object[] args;
            args = new object[] { Point1, Point2, RotationAngle };
            object result = type.InvokeMember("Rotate3D", (System.Reflection.BindingFlags.InvokeMethod), null, m_oThis, args);
        }

        /// <summary>
        /// The mirror line is given by two points, and the result of the wrapped call is returned
        /// raw.
        /// </summary>
        public virtual object Mirror(object Point1, object Point2)
        {
            System.Type type = m_oThis.GetType();
            object[] args;
            args = new object[] { Point1, Point2 };
            object result = type.InvokeMember("Mirror", (System.Reflection.BindingFlags.InvokeMethod), null, m_oThis, args);
            return result;
        }

        /// <summary>
        /// Three points define the mirror plane. The last parameter is named point3 in lower case,
        /// but only its position in the array matters to the dispatch.
        /// </summary>
        public virtual object Mirror3D(object Point1, object Point2, object point3)
        {
            System.Type type = m_oThis.GetType();
            object[] args;
            args = new object[] { Point1, Point2, point3 };
            object result = type.InvokeMember("Mirror3D", (System.Reflection.BindingFlags.InvokeMethod), null, m_oThis, args);
            return result;
        }

        /// <summary>
        /// The ScaleFactor here is the method parameter, which shadows the property of the same
        /// name inside this body, so the caller's argument is sent and the property is neither read
        /// nor written.
        /// </summary>
        public virtual void ScaleEntity(object BasePoint, System.Double ScaleFactor)
        {
            System.Type type = m_oThis.GetType();
            object[] args;
            args = new object[] { BasePoint, ScaleFactor };
            object result = type.InvokeMember("ScaleEntity", (System.Reflection.BindingFlags.InvokeMethod), null, m_oThis, args);
        }

        /// <summary>
        /// The matrix object is passed through as given. Its shape or size is not checked in the
        /// wrapper.
        /// </summary>
        public virtual void TransformBy(object TransformationMatrix)
        {
            System.Type type = m_oThis.GetType();
            object[] args;
            args = new object[] { TransformationMatrix };
            object result = type.InvokeMember("TransformBy", (System.Reflection.BindingFlags.InvokeMethod), null, m_oThis, args);
        }

        /// <summary>
        /// A parameterless call. The wrapper does nothing else before or after it.
        /// </summary>
        public virtual void Update()
        {
            System.Type type = m_oThis.GetType();
            object[] args;
            args = new object[] { };
            object result = type.InvokeMember("Update", (System.Reflection.BindingFlags.InvokeMethod), null, m_oThis, args);
        }

        /// <summary>
        /// Same by-reference pattern as GetXData, but both slots are outputs. args starts as {null,
        /// null}, both indices are marked, and after the call args[0] and args[1] become MinPoint
        /// and MaxPoint.
        /// </summary>
        public virtual void GetBoundingBox(out object MinPoint, out object MaxPoint)
        {
            MinPoint = null;
            MaxPoint = null;
            System.Type type = m_oThis.GetType();
            object[] args;
            System.Reflection.ParameterModifier[] mods;
            args = new object[] { MinPoint, MaxPoint };
            mods = new System.Reflection.ParameterModifier[] { new System.Reflection.ParameterModifier(2) };
            mods[0][0] = true;
            mods[0][1] = true;
            object result = type.InvokeMember("GetBoundingBox", (System.Reflection.BindingFlags.InvokeMethod), null, m_oThis, args, mods, System.Globalization.CultureInfo.CurrentCulture, null);
            MinPoint = args[0];
            MaxPoint = args[1];
        }

        /// <summary>
        /// The enum option is boxed as its enum type and sent second. The intersection points come
        /// back as the raw result object.
        /// </summary>
        public virtual object IntersectWith(object IntersectObject, AcExtendOption option)
        {
            System.Type type = m_oThis.GetType();
            object[] args;
            args = new object[] { IntersectObject, option };
            object result = type.InvokeMember("IntersectWith", (System.Reflection.BindingFlags.InvokeMethod), null, m_oThis, args);
            return result;
        }

        #region Object Members

        /// <summary>
        /// Declared virtual without override, so it hides Object.ToString. Through a variable typed
        /// AcadDimAligned it returns the wrapped object's ToString result, while string formatting
        /// through an object reference runs Object.ToString on the wrapper.
        /// </summary>
        public virtual string ToString()
        {
            System.Type type = m_oThis.GetType();
            object[] args;
            args = new object[] { };
            object result = type.InvokeMember("ToString", (System.Reflection.BindingFlags.InvokeMethod), null, m_oThis, args);
            return (string)result;
        }

        /// <summary>
        /// GetLifetimeService and InitializeLifetimeService are dispatched by name to the wrapped
        /// object, not handled by the wrapper itself, and their results are returned raw.
        /// </summary>
        public virtual object GetLifetimeService()
        {
            System.Type type = m_oThis.GetType();
            object[] args;
            args = new object[] { };
            object result = type.InvokeMember("GetLifetimeService", (System.Reflection.BindingFlags.InvokeMethod), null, m_oThis, args);
            return result;
        }

        public virtual object InitializeLifetimeService()
        {
            System.Type type = m_oThis.GetType();
            object[] args;
            args = new object[] { };
            object result = type.InvokeMember("InitializeLifetimeService", (System.Reflection.BindingFlags.InvokeMethod), null, m_oThis, args);
            return result;
        }

        /// <summary>
        /// requestedType is sent as the only argument. A null result casts to null, and any other
        /// non-ObjRef result throws InvalidCastException.
        /// </summary>
        public virtual System.Runtime.Remoting.ObjRef CreateObjRef(System.Type requestedType)
        {
            System.Type type = m_oThis.GetType();
            object[] args;
            args = new object[] { requestedType };
            object result = type.InvokeMember("CreateObjRef", (System.Reflection.BindingFlags.InvokeMethod), null, m_oThis, args);
            return (System.Runtime.Remoting.ObjRef)result;
        }

        /// <summary>
        /// Declared virtual without override, so it hides Object.Equals, and a call through an
        /// object-typed reference does not run it. obj goes to the wrapped object, another wrapper
        /// replaced by its handle, so the answer is that object's own comparison. The == operator
        /// compares handles instead.
        /// </summary>
        public virtual bool Equals(object obj)
        {
            System.Type type = m_oThis.GetType();
            object[] args;
            // Only an AcadDimAligned argument is unwrapped. A wrapper of any other type is sent as
            // the wrapper object itself, and a null argument is sent as null.
            args = new object[] { obj is AcadDimAligned ? ((AcadDimAligned)obj).MirilixInteropHandle : obj };
            object result = type.InvokeMember("Equals", (System.Reflection.BindingFlags.InvokeMethod), null, m_oThis, args);
            return (bool)result;
        }

        /// <summary>
        /// Hides Object.GetHashCode rather than overriding it, so a Dictionary or HashSet using the
        /// default comparer calls Object.GetHashCode on the wrapper. Two wrappers that are equal
        /// under == can then fall into different buckets.
        /// </summary>
        public virtual int GetHashCode()
        {
            System.Type type = m_oThis.GetType();
            object[] args;
            args = new object[] { };
            object result = type.InvokeMember("GetHashCode", (System.Reflection.BindingFlags.InvokeMethod), null, m_oThis, args);
            return (int)result;
        }

        /// <summary>
        /// Through a variable typed AcadDimAligned, this returns what GetType invoked by name on
        /// the wrapped object yields, not typeof(AcadDimAligned). Through an object-typed
        /// reference, Object.GetType runs and gives the wrapper's own type.
        /// </summary>
        public virtual System.Type GetType()
        {
            System.Type type = m_oThis.GetType();
            object[] args;
            args = new object[] { };
            object result = type.InvokeMember("GetType", (System.Reflection.BindingFlags.InvokeMethod), null, m_oThis, args);
            return (System.Type)result;
        }

        #endregion

    }
}
