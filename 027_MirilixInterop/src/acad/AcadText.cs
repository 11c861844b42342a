/*
 * Wraps a late-bound object handle and exposes a text entity's properties and methods as typed C#
 * members. Most members take the runtime type of the stored handle and call Type.InvokeMember with
 * the member's name. They then cast the result or wrap it in another wrapper class (AcadDatabase,
 * AcadAcCmColor, AcadHyperlinks, AcadDictionary). Setters pass the new value, or for TrueColor its
 * handle, as the single argument. The handle comes from the constructor or the explicit conversion
 * from ObjectWrapper and can be replaced through MirilixInteropHandle, after which every forwarded
 * call targets the new object. Modified subscriptions go through a lazily built event provider,
 * the == and != operators compare handles by reference, and Equals, GetHashCode, ToString and
 * GetType are forwarded to the wrapped object.
 */
using System;
using System.Linq;
using System.Diagnostics.CodeAnalysis;

namespace Mirilix.Interop.acad
{
    /// <summary>
    /// AcadText Class
    /// </summary>
    [System.Runtime.InteropServices.ComSourceInterfaces(typeof(IAcadObjectEvents))]
    [System.Runtime.InteropServices.GuidAttribute("410C5378-CED6-4C12-89E1-9524EA4757D8")]
    public class AcadText : InteropMirilixBase, IAcadText, IAcadEntity, IAcadObject, IAcadObjectEvents_Event
    {
        /// <summary>
        /// The wrapped object that every reflective call below targets; set by the constructor and
        /// replaceable through MirilixInteropHandle. Nothing checks it for null, so with a null
        /// handle each forwarding member throws NullReferenceException at m_oThis.GetType(), before
        /// anything reaches the target.
        /// </summary>
        private object m_oThis;

        
        
        /// <summary>
        /// Event source behind the Modified event; within this class only the Modified accessors
        /// read it, so it is first built by a subscription or by a direct read of this property.
        /// </summary>
        public IAcadObjectEvents_EventProvider EventProvider
        {
          get
          {
            // The provider is built once, on first access, from whatever m_oThis holds at that
            // moment. Assigning MirilixInteropHandle later does not rebuild it, so events keep
            // coming from the first object.
            if (m_oEventProvider == null) {
                  m_oEventProvider = new IAcadObjectEvents_EventProvider(m_oThis);
            }
            return m_oEventProvider;
          }
        }
        
        /// <summary>
        /// Backing field for EventProvider; it stays null until the first read of EventProvider or
        /// the first add or remove on Modified.
        /// </summary>
        private IAcadObjectEvents_EventProvider m_oEventProvider;
        
        /// <summary>
        /// Both accessors go through EventProvider, so even a remove issued before any add forces
        /// the provider to be created around the current handle.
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
        /// Explicitly convert an ObjectWrapper to a AcadText.
        /// Typically this would be done to take something like 
        /// the Selection.Item, which returns an ObjectWrapper in C#/COM
        /// and get the properties and methods of the underlying
        /// object.
        /// </summary>
        /// <param name="obj">Instance of ObjectWrapper</param>
        /// <returns>AcadText instance</returns>
        public static explicit operator AcadText(ObjectWrapper obj)
        {
          // Each conversion creates a fresh wrapper around obj.Value, and a null obj throws
          // NullReferenceException on the Value access. Converting the same ObjectWrapper twice
          // gives two distinct AcadText instances. They still compare equal with == as long as
          // Value returned the same reference both times.
          return new AcadText(obj.Value);
        }

        /// <summary>
        /// Checks if two AcadText objects are the same (or equivalent) object, e.g.
        /// you started with one object wrapper and one AcadText object, and you want
        /// to know if the underlying object is the same as the ObjectWrapper.
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool operator ==(AcadText a, AcadText b)
        {
          // Handles the same wrapper on both sides and also both operands null; for example,
          // (AcadText)null == null returns true here without reading any handle.
          if (object.ReferenceEquals(a, b))
            return true;

          // Casting to object makes these plain reference checks against null instead of recursive
          // calls into this operator; exactly one null operand ends here as false.
          if (((object)a == null) || ((object)b == null))
            return false;

          // MirilixInteropHandle is typed object, so this is reference equality. Two wrappers
          // compare equal only when they hold the very same handle reference; distinct references
          // are never equal here, whatever they point to.
          return (a.MirilixInteropHandle == b.MirilixInteropHandle);
        }

        /// <summary>
        /// Checks if two AcadText objects are different objects, e.g.
        /// you started with one object wrapper and one AcadText object, and you want
        /// to know if the underlying object is the different from the ObjectWrapper.
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool operator !=(AcadText a, AcadText b)
        {
          // Defined through == so that the two operators always agree, including when either or
          // both operands are null.
          return !(a == b);
        }
        
        #region "Constructors"

        /// <summary>
        /// Subclass constructor
        /// </summary>
        public AcadText(object acadObjectHandle) : base(acadObjectHandle)
        {
            // The base class receives the same handle, while this class keeps its own copy because
            // every forwarding member reads m_oThis directly. No check is made here, so a null
            // handle is accepted and fails only when a member is used.
            this.m_oThis = acadObjectHandle;
        }

        #endregion // end Constructors
        
        #region "AcadObject properties"


        #region "Handle"
        
        public virtual string Handle
        {
          get
          {
// The member is looked up by name at run time on the handle's actual type. For a COM object that
// type is the runtime's COM wrapper, and the call is dispatched by name through late binding
// rather than through a compiled interface.
System.Type t = m_oThis.GetType();
object oRet = t.InvokeMember("Handle", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
// A null result casts to a null string without error; a result of any other non-string type throws
// InvalidCastException here.
return (string)oRet;
        
          }
          
              }
        #endregion
        #region "ObjectName"
        
        public virtual string ObjectName
        {
          get
          {
System.Type t = m_oThis.GetType();
object oRet = t.InvokeMember("ObjectName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
return (string)oRet;
        
          }
          
              }
        #endregion
        #region "ObjectID"
        
        public virtual long ObjectID
        {
          get
          {
System.Type t = m_oThis.GetType();
object oRet = t.InvokeMember("ObjectID", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
// This is an unboxing cast, so it succeeds only when the returned box holds exactly a long. A box
// holding a different numeric type throws InvalidCastException instead of widening, and a null
// result throws NullReferenceException.
return (long)oRet;
        
          }
          
              }
        #endregion
        #region "Application"
        
        public virtual object Application
        {
          get
          {
System.Type t = m_oThis.GetType();
object oRet = t.InvokeMember("Application", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
// Returned raw and unwrapped, unlike Database below, so callers see whatever object the target
// hands back.
return oRet;
          }
          
              }
        #endregion
        #region "Database"
        
        public virtual AcadDatabase Database
        {
          get
          {
System.Type t = m_oThis.GetType();
object oRet = t.InvokeMember("Database", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
// Every read wraps the result in a new AcadDatabase, so two reads give distinct wrappers even when
// the underlying object is the same.
return new AcadDatabase((object)oRet);
          }
          
              }
        #endregion
        #region "HasExtensionDictionary"
        
        public virtual bool HasExtensionDictionary
        {
          get
          {
System.Type t = m_oThis.GetType();
object oRet = t.InvokeMember("HasExtensionDictionary", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
// Unboxing a null result to bool throws NullReferenceException, so this getter never yields a
// default false for a missing value.
return (bool)oRet;
        
          }
          
              }
        #endregion
        #region "OwnerID"
        
        public virtual long OwnerID
        {
          get
          {
System.Type t = m_oThis.GetType();
object oRet = t.InvokeMember("OwnerID", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
// Same unboxing rule as ObjectID: the returned box must hold a long.
return (long)oRet;
        
          }
          
              }
        #endregion

        #endregion // end AcadObject properties


        #region "Document"
        
        public virtual object Document
        {
          get
          {
System.Type t = m_oThis.GetType();
object oRet = t.InvokeMember("Document", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
// Returned raw, like Application; the cast to object changes nothing.
return  (object)oRet;
          }
          
        }
        #endregion
        #region "TrueColor"
        
        public virtual AcadAcCmColor TrueColor
        {
          get
          {
System.Type t = m_oThis.GetType();
object oRet = t.InvokeMember("TrueColor", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
// Wraps the returned color in a new AcadAcCmColor on each read; the setter below unwraps one
// again.
return new AcadAcCmColor((object)oRet);
          }
          
          set
          {
System.Type t = m_oThis.GetType();
// Passes the color's MirilixInteropHandle rather than the wrapper, so the target receives the same
// kind of raw object the getter wraps. A null value throws NullReferenceException on that property
// access before anything is sent.
t.InvokeMember("TrueColor", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value.MirilixInteropHandle });
          }
        }
        #endregion
        #region "Layer"
        
        public virtual string Layer
        {
          get
          {
System.Type t = m_oThis.GetType();
object oRet = t.InvokeMember("Layer", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
return (string)oRet;
        
          }
          
          set
          {
System.Type t = m_oThis.GetType();
// The string goes as the only element of the argument array; null is forwarded as is and any
// rejection comes from the target as an exception out of InvokeMember.
t.InvokeMember("Layer", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
          }
        }
        #endregion
        #region "Linetype"
        
        public virtual string Linetype
        {
          get
          {
System.Type t = m_oThis.GetType();
object oRet = t.InvokeMember("Linetype", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
return (string)oRet;
        
          }
          
          set
          {
System.Type t = m_oThis.GetType();
t.InvokeMember("Linetype", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
          }
        }
        #endregion
        #region "LinetypeScale"
        
        public virtual double LinetypeScale
        {
          get
          {
System.Type t = m_oThis.GetType();
object oRet = t.InvokeMember("LinetypeScale", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
// Unboxes to double; a null or non-double result throws rather than converting.
return (double)oRet;
        
          }
          
          set
          {
System.Type t = m_oThis.GetType();
t.InvokeMember("LinetypeScale", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
          }
        }
        #endregion
        #region "Visible"
        
        public virtual bool Visible
        {
          get
          {
System.Type t = m_oThis.GetType();
object oRet = t.InvokeMember("Visible", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
return (bool)oRet;
        
          }
          
          set
          {
System.Type t = m_oThis.GetType();
t.InvokeMember("Visible", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
          }
        }
        #endregion
        #region "PlotStyleName"
        
        public virtual string PlotStyleName
        {
          get
          {
System.Type t = m_oThis.GetType();
object oRet = t.InvokeMember("PlotStyleName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
return (string)oRet;
        
          }
          
          set
          {
System.Type t = m_oThis.GetType();
t.InvokeMember("PlotStyleName", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
          }
        }
        #endregion
        #region "Lineweight"
        
        public virtual ACAD_LWEIGHT Lineweight
        {
          get
          {
System.Type t = m_oThis.GetType();
object oRet = t.InvokeMember("Lineweight", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
// The unboxing cast succeeds for a boxed ACAD_LWEIGHT or a box of its underlying integral type,
// since the runtime allows unboxing between an enum and its underlying type.
return (ACAD_LWEIGHT)oRet;
        
          }
          
          set
          {
System.Type t = m_oThis.GetType();
// The enum value is boxed as ACAD_LWEIGHT in the argument array; any conversion to what the target
// expects is left to InvokeMember's default binder.
t.InvokeMember("Lineweight", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
          }
        }
        #endregion
        #region "EntityTransparency"
        
        public virtual string EntityTransparency
        {
          get
          {
System.Type t = m_oThis.GetType();
object oRet = t.InvokeMember("EntityTransparency", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
return (string)oRet;
        
          }
          
          set
          {
System.Type t = m_oThis.GetType();
t.InvokeMember("EntityTransparency", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
          }
        }
        #endregion
        #region "Hyperlinks"
        
        public virtual AcadHyperlinks Hyperlinks
        {
          get
          {
System.Type t = m_oThis.GetType();
object oRet = t.InvokeMember("Hyperlinks", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
// A new AcadHyperlinks wrapper is created on every read, around whatever object the target
// returns.
return new AcadHyperlinks((object)oRet);
          }
          
              }
        #endregion
        #region "Material"
        
        public virtual string Material
        {
          get
          {
System.Type t = m_oThis.GetType();
object oRet = t.InvokeMember("Material", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
return (string)oRet;
        
          }
          
          set
          {
System.Type t = m_oThis.GetType();
t.InvokeMember("Material", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
          }
        }
        #endregion
        #region "EntityName"
        
        public virtual string EntityName
        {
          get
          {
System.Type t = m_oThis.GetType();
object oRet = t.InvokeMember("EntityName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
return (string)oRet;
        
          }
          
              }
        #endregion
        #region "EntityType"
        
        public virtual int EntityType
        {
          get
          {
System.Type t = m_oThis.GetType();
object oRet = t.InvokeMember("EntityType", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
// Unboxes to int; the value is handed on without interpretation.
return (int)oRet;
        
          }
          
              }
        #endregion
        #region "color"
        
        public virtual ACAD_COLOR color
        {
          get
          {
System.Type t = m_oThis.GetType();
object oRet = t.InvokeMember("color", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
// The name string is forwarded exactly as written, lower-case first letter included, and must
// resolve on the target's type.
return (ACAD_COLOR)oRet;
        
          }
          
          set
          {
System.Type t = m_oThis.GetType();
// The ACAD_COLOR value is boxed as the enum; the default binder handles any conversion.
t.InvokeMember("color", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
          }
        }
        #endregion
        #region "TextString"
        
        public virtual string TextString
        {
          get
          {
System.Type t = m_oThis.GetType();
object oRet = t.InvokeMember("TextString", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
return (string)oRet;
        
          }
          
          set
          {
System.Type t = m_oThis.GetType();
// Writes the displayed text through the target; null is forwarded unchanged.
t.InvokeMember("TextString", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
          }
        }
        #endregion
        #region "StyleName"
        
        public virtual string StyleName
        {
          get
          {
System.Type t = m_oThis.GetType();
object oRet = t.InvokeMember("StyleName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
return (string)oRet;
        
          }
          
          set
          {
System.Type t = m_oThis.GetType();
// Like Layer, the style is set by name, and a name the target cannot resolve surfaces as an
// exception from InvokeMember.
t.InvokeMember("StyleName", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
          }
        }
        #endregion
        #region "Alignment"
        
        public virtual AcAlignment Alignment
        {
          get
          {
System.Type t = m_oThis.GetType();
object oRet = t.InvokeMember("Alignment", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
// Same enum unboxing rule as Lineweight: a box of AcAlignment or of its underlying type succeeds,
// anything else throws.
return (AcAlignment)oRet;
        
          }
          
          set
          {
System.Type t = m_oThis.GetType();
// The enum is boxed and forwarded; this class keeps no relation between Alignment and the separate
// horizontal and vertical settings below.
t.InvokeMember("Alignment", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
          }
        }
        #endregion
        #region "HorizontalAlignment"
        
        public virtual AcHorizontalAlignment HorizontalAlignment
        {
          get
          {
System.Type t = m_oThis.GetType();
object oRet = t.InvokeMember("HorizontalAlignment", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
// Unboxes to AcHorizontalAlignment under the same enum rule as Alignment.
return (AcHorizontalAlignment)oRet;
        
          }
          
          set
          {
System.Type t = m_oThis.GetType();
t.InvokeMember("HorizontalAlignment", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
          }
        }
        #endregion
        #region "VerticalAlignment"
        
        public virtual AcVerticalAlignment VerticalAlignment
        {
          get
          {
System.Type t = m_oThis.GetType();
object oRet = t.InvokeMember("VerticalAlignment", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
// Unboxes to AcVerticalAlignment under the same enum rule as Alignment.
return (AcVerticalAlignment)oRet;
        
          }
          
          set
          {
System.Type t = m_oThis.GetType();
t.InvokeMember("VerticalAlignment", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
          }
        }
        #endregion
        #region "Height"
        
        public virtual double Height
        {
          get
          {
System.Type t = m_oThis.GetType();
object oRet = t.InvokeMember("Height", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
// Unboxes to double; no range is enforced on this side, so the target alone decides what values it
// accepts.
return (double)oRet;
        
          }
          
          set
          {
System.Type t = m_oThis.GetType();
// Forwarded without validation; a zero or negative height reaches the target unchanged.
t.InvokeMember("Height", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
          }
        }
        #endregion
        #region "Rotation"
        
        public virtual double Rotation
        {
          get
          {
System.Type t = m_oThis.GetType();
object oRet = t.InvokeMember("Rotation", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
// Returned as the target reports it; no unit conversion happens here.
return (double)oRet;
        
          }
          
          set
          {
System.Type t = m_oThis.GetType();
t.InvokeMember("Rotation", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
          }
        }
        #endregion
        #region "ScaleFactor"
        
        public virtual double ScaleFactor
        {
          get
          {
System.Type t = m_oThis.GetType();
object oRet = t.InvokeMember("ScaleFactor", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
return (double)oRet;
        
          }
          
          set
          {
System.Type t = m_oThis.GetType();
// Sets the entity property; it is unrelated to the ScaleEntity parameter of the same name further
// down.
t.InvokeMember("ScaleFactor", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
          }
        }
        #endregion
        #region "ObliqueAngle"
        
        public virtual double ObliqueAngle
        {
          get
          {
System.Type t = m_oThis.GetType();
object oRet = t.InvokeMember("ObliqueAngle", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
// Unboxes to double like the other numeric properties.
return (double)oRet;
        
          }
          
          set
          {
System.Type t = m_oThis.GetType();
t.InvokeMember("ObliqueAngle", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
          }
        }
        #endregion
        #region "TextAlignmentPoint"
        
        public virtual object TextAlignmentPoint
        {
          get
          {
System.Type t = m_oThis.GetType();
object oRet = t.InvokeMember("TextAlignmentPoint", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
// Point-valued properties travel as untyped objects in both directions with no conversion, so the
// caller must supply and read whatever shape the target uses.
return  (object)oRet;
          }
          
          set
          {
System.Type t = m_oThis.GetType();
            // The value is wrapped in a one-element array exactly as given, so a null point is
            // forwarded as null.
            t.InvokeMember("TextAlignmentPoint", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value});
            
          }
        }
        #endregion
        #region "InsertionPoint"
        
        public virtual object InsertionPoint
        {
          get
          {
System.Type t = m_oThis.GetType();
object oRet = t.InvokeMember("InsertionPoint", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
// Returned raw, as with TextAlignmentPoint.
return (object)oRet;
          }
          
          set
          {
System.Type t = m_oThis.GetType();
t.InvokeMember("InsertionPoint", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
          }
        }
        #endregion
        #region "Normal"
        
        public virtual object Normal
        {
          get
          {
System.Type t = m_oThis.GetType();
object oRet = t.InvokeMember("Normal", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
// Returned raw; the caller must interpret the value in the target's own form.
return (object)oRet;
          }
          
          set
          {
System.Type t = m_oThis.GetType();
t.InvokeMember("Normal", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
          }
        }
        #endregion
        #region "TextGenerationFlag"
        
        public virtual int TextGenerationFlag
        {
          get
          {
System.Type t = m_oThis.GetType();
object oRet = t.InvokeMember("TextGenerationFlag", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
// Unboxes to int; the flag bits are passed through uninterpreted.
return (int)oRet;
        
          }
          
          set
          {
System.Type t = m_oThis.GetType();
t.InvokeMember("TextGenerationFlag", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
          }
        }
        #endregion
        #region "Thickness"
        
        public virtual double Thickness
        {
          get
          {
System.Type t = m_oThis.GetType();
object oRet = t.InvokeMember("Thickness", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
// Unboxes to double like the other numeric getters.
return (double)oRet;
        
          }
          
          set
          {
System.Type t = m_oThis.GetType();
t.InvokeMember("Thickness", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
          }
        }
        #endregion
        #region "UpsideDown"
        
        public virtual bool UpsideDown
        {
          get
          {
System.Type t = m_oThis.GetType();
object oRet = t.InvokeMember("UpsideDown", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
// Unboxes to bool; a null result throws NullReferenceException.
return (bool)oRet;
        
          }
          
          set
          {
System.Type t = m_oThis.GetType();
t.InvokeMember("UpsideDown", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
          }
        }
        #endregion
        #region "Backward"
        
        public virtual bool Backward
        {
          get
          {
System.Type t = m_oThis.GetType();
object oRet = t.InvokeMember("Backward", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
// Same bool unboxing rule as UpsideDown.
return (bool)oRet;
        
          }
          
          set
          {
System.Type t = m_oThis.GetType();
t.InvokeMember("Backward", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
          }
        }
        #endregion

        #region "AcadText properties"


        #region "MirilixInteropHandle"
        
        public virtual object MirilixInteropHandle
        {
          get
          {
            // The raw handle; == compares wrappers through it and other wrappers read it to unwrap
            // their values, for example the TrueColor setter of this class.
            return  m_oThis;
          }
          set
          {
            // Only m_oThis is assigned, so every later forwarded call and every later ==
            // comparison uses the new handle.
            m_oThis = value;
          }
        }
        #endregion

        #endregion // end AcadText properties

        #region "AcadObject methods" 


        #region "FieldCode"
        
        public virtual string FieldCode()
        {

    System.Type t = m_oThis.GetType();
    // An empty array, not null, is passed for a parameterless target method; the same pattern
    // repeats in the other parameterless methods below.
    object[] args = new object[0];
    object oRet = t.InvokeMember("FieldCode", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
    // A null result is returned as a null string; any other non-string result throws
    // InvalidCastException.
    return (string)oRet;
      
              

        }
        #endregion
        #region "GetXData"
        
        public virtual void GetXData(string AppName, 
    out object XDataType, 
    out object XDataValue)
        {
// Out parameters must be assigned before they are read into the array; these nulls also fill the
// two by-reference slots the target writes into.
XDataType = null;
XDataValue = null;
System.Type t = m_oThis.GetType();
object[] args = new object[]
{
AppName,
XDataType,
XDataValue
};
// The modifier's length of 3 matches args. Marking indices 1 and 2 as by-reference lets the target
// write its results back into args, while AppName at index 0 stays by value. ParameterModifier is
// honoured only when the target is a COM object.
var mod = new System.Reflection.ParameterModifier(3);
mod[1] = true;
mod[2] = true;
// Uses the longer InvokeMember overload, the only one that accepts parameter modifiers; the binder
// is null and the current culture governs any value conversion.
t.InvokeMember("GetXData", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args, new System.Reflection.ParameterModifier[1] { mod }, System.Globalization.CultureInfo.CurrentCulture, null);
// The results are read back from the array after the call; slots the target did not write still
// hold the nulls placed there above.
XDataType = args[1];
XDataValue = args[2];
              

        }
        #endregion
        #region "SetXData"
        
        public virtual void SetXData(object XDataType, object XDataValue)
        {

    System.Type t = m_oThis.GetType();
    object[] args = new object[] 
    { 
      XDataType, 
      XDataValue 
    };
    // Both values are forwarded by value exactly as given; any shape or length checks happen on
    // the target side.
    t.InvokeMember("SetXData", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
    
              

        }
        #endregion
        #region "Delete"
        
        public virtual void Delete()
        {

    System.Type t = m_oThis.GetType();
    object[] args = new object[0];
    // Forwards with no arguments. Nothing in this wrapper changes afterwards, so m_oThis still
    // refers to the same object.
    t.InvokeMember("Delete", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
    
              

        }
        #endregion
        #region "GetExtensionDictionary"
        
        public virtual AcadDictionary GetExtensionDictionary()
        {

System.Type t = m_oThis.GetType();
object[] args = new object[0];
object oRet = t.InvokeMember("GetExtensionDictionary", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
// The returned object is wrapped in a new AcadDictionary without a null check here.
return new AcadDictionary(oRet);
        

        }
        #endregion
        #region "Erase"
        
        public virtual void Erase()
        {

    System.Type t = m_oThis.GetType();
    object[] args = new object[0];
    // Like Delete, this only forwards the call; the handle kept in m_oThis is left unchanged.
    t.InvokeMember("Erase", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
    
              

        }
        #endregion
        #region "ArrayPolar"
        
        public virtual object ArrayPolar(int NumberOfObjects, double AngleToFill, object CenterPoint)
        {

System.Type t = m_oThis.GetType();
object[] args = new object[] 
{ 
  NumberOfObjects,
  AngleToFill,
  CenterPoint
};
// Arguments are positional, so this order must match the target's signature; the result comes back
// raw and unwrapped.
object oRet = t.InvokeMember("ArrayPolar", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
return oRet;
          

        }
        #endregion
        #region "ArrayRectangular"
        
        public virtual object ArrayRectangular(int NumberOfRows, int NumberOfColumns, int NumberOfLevels, double DistBetweenRows, double DistBetweenCols, double DistBetweenLevels)
        {

System.Type t = m_oThis.GetType();
object[] args = new object[] 
{ 
  NumberOfRows,
  NumberOfColumns,
  NumberOfLevels,
  DistBetweenRows,
  DistBetweenCols,
  DistBetweenLevels
};
// Six positional arguments, with the three counts followed by the three distances, in exactly the
// target's order; the result comes back raw.
object oRet = t.InvokeMember("ArrayRectangular", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
return oRet;
          

        }
        #endregion
        #region "Highlight"
        
        public virtual void Highlight(bool HighlightFlag)
        {

System.Type t = m_oThis.GetType();
object[] args = new object[] { HighlightFlag };
// The bool is boxed into a one-element array and forwarded.
t.InvokeMember("Highlight", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
          

        }
        #endregion
        #region "Copy"
        
        public virtual object Copy()
        {

System.Type t = m_oThis.GetType();
object[] args = new object[0];
object oRet = t.InvokeMember("Copy", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
// The copy comes back as a raw object, not an AcadText; for typed access, wrap it with new
// AcadText(result).
return oRet;
          

        }
        #endregion
        #region "Move"
        
        public virtual void Move(object FromPoint, object ToPoint)
        {

    System.Type t = m_oThis.GetType();
    object[] args = new object[] 
    { 
      FromPoint,
      ToPoint
    };
    // Both points are forwarded untouched, in from, to order.
    t.InvokeMember("Move", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
    
              

        }
        #endregion
        #region "Rotate"
        
        public virtual void Rotate(object BasePoint, double RotationAngle)
        {

    System.Type t = m_oThis.GetType();
    object[] args = new object[] 
    { 
      BasePoint,
      RotationAngle
    };
    // Forwards the base point and angle positionally; the angle is passed as given, with no unit
    // conversion.
    t.InvokeMember("Rotate", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
    
              

        }
        #endregion
        #region "Rotate3D"
        
        public virtual void Rotate3D(object Point1, object Point2, double RotationAngle)
        {

    System.Type t = m_oThis.GetType();
    object[] args = new object[] 
    { 
      Point1,
      Point2,
      RotationAngle
    };
    // Both axis points come first, then the angle, matching the target's positional order.
    t.InvokeMember("Rotate3D", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
    
              

        }
        #endregion
        #region "Mirror"
        
        public virtual object Mirror(object Point1, object Point2)
        {

System.Type t = m_oThis.GetType();
object[] args = new object[] 
{ 
  Point1,
  Point2
};
// The mirrored result is returned raw, like Copy.
object oRet = t.InvokeMember("Mirror", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
return oRet;
          

        }
        #endregion
        #region "Mirror3D"
        
        public virtual object Mirror3D(object Point1, object Point2, object point3)
        {

System.Type t = m_oThis.GetType();
object[] args = new object[] 
{ 
  Point1,
  Point2,
  point3
};
// Three points are forwarded positionally; the lower-case point3 name has no effect on the call.
object oRet = t.InvokeMember("Mirror3D", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
return oRet;
          

        }
        #endregion
        #region "ScaleEntity"
        
        public virtual void ScaleEntity(object BasePoint, double ScaleFactor)
        {

    System.Type t = m_oThis.GetType();
    object[] args = new object[] 
    { 
      BasePoint,
      ScaleFactor
    };
    // The ScaleFactor parameter shadows the ScaleFactor property inside this method, so the array
    // holds the argument, not the entity's current scale factor.
    t.InvokeMember("ScaleEntity", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
    
              

        }
        #endregion
        #region "TransformBy"
        
        public virtual void TransformBy(object TransformationMatrix)
        {

    System.Type t = m_oThis.GetType();
    object[] args = new object[] { TransformationMatrix };
    // The matrix object is forwarded as given, and its shape must suit the target.
    t.InvokeMember("TransformBy", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
    
              

        }
        #endregion
        #region "Update"
        
        public virtual void Update()
        {

    System.Type t = m_oThis.GetType();
    object[] args = new object[0];
    // Forwards with no arguments and no result.
    t.InvokeMember("Update", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
    
              

        }
        #endregion
        #region "GetBoundingBox"
        
        public virtual void GetBoundingBox(out object MinPoint, 
    out object MaxPoint)
        {
// Both outputs are initialized so they can fill the by-reference slots of args, mirroring
// GetXData.
MinPoint = null;
MaxPoint = null;
System.Type t = m_oThis.GetType();
object[] args = new object[]
{
MinPoint,
MaxPoint
};
// Both slots are marked by-reference, so the target writes the two corners back into args[0] and
// args[1].
var mod = new System.Reflection.ParameterModifier(2);
mod[0] = true;
mod[1] = true;
t.InvokeMember("GetBoundingBox", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args, new System.Reflection.ParameterModifier[1] { mod }, System.Globalization.CultureInfo.CurrentCulture, null);
// If the call throws, these lines never run and the out parameters stay null.
MinPoint = args[0];
MaxPoint = args[1];
              

        }
        #endregion
        #region "IntersectWith"
        
        public virtual object IntersectWith(object IntersectObject, AcExtendOption option)
        {

System.Type t = m_oThis.GetType();
object[] args = new object[] 
{ 
  IntersectObject,
  option
};
// IntersectObject is forwarded as given; an AcadText passed here is not unwrapped, unlike in
// Equals. The result comes back raw.
object oRet = t.InvokeMember("IntersectWith", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
return oRet;
          

        }
        #endregion
        #region "ToString"
        
        /// <summary>
        /// Declared virtual rather than override, so it hides the inherited ToString and runs only
        /// through references typed AcadText or a subclass. A call through an object reference uses
        /// the inherited version; the same holds for Equals, GetHashCode and GetType below.
        /// </summary>
        public virtual string ToString()
        {

    System.Type t = m_oThis.GetType();
    object[] args = new object[0];
    // Returns the target's own ToString text, not a description of this wrapper.
    object oRet = t.InvokeMember("ToString", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
    return (string)oRet;
      
              

        }
        #endregion
        #region "GetLifetimeService"
        
        public virtual object GetLifetimeService()
        {

System.Type t = m_oThis.GetType();
object[] args = new object[0];
object oRet = t.InvokeMember("GetLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
// Forwarded to the target by name; the result is returned without a cast.
return oRet;
          

        }
        #endregion
        #region "InitializeLifetimeService"
        
        public virtual object InitializeLifetimeService()
        {

System.Type t = m_oThis.GetType();
object[] args = new object[0];
object oRet = t.InvokeMember("InitializeLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
return oRet;
          

        }
        #endregion
        #region "CreateObjRef"
        
        public virtual System.Runtime.Remoting.ObjRef CreateObjRef(System.Type requestedType)
        {

System.Type t = m_oThis.GetType();
object[] args = new object[] { requestedType };
object oRet = t.InvokeMember("CreateObjRef", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
// A null result casts to null, and a result of any other type throws InvalidCastException.
return (System.Runtime.Remoting.ObjRef)oRet;
          

        }
        #endregion
        #region "Equals"
        
        public virtual bool Equals(object obj)
        {

System.Type t = m_oThis.GetType();
// An AcadText argument is unwrapped to its handle so the target compares against a raw object; any
// other value, null included, is forwarded unchanged.
object[] args = new object[] { obj is AcadText ? ((AcadText)obj).MirilixInteropHandle : obj };
object oRet = t.InvokeMember("Equals", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
// Unboxing a null result to bool throws NullReferenceException.
return (bool)oRet;
          

        }
        #endregion
        #region "GetHashCode"
        
        public virtual int GetHashCode()
        {

    System.Type t = m_oThis.GetType();
    object[] args = new object[0];
    object oRet = t.InvokeMember("GetHashCode", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
    // The hash is the target's own, so wrappers around the same handle report the same value.
    return (int)oRet;
      
              

        }
        #endregion
        #region "GetType"
        
        public virtual System.Type GetType()
        {

// m_oThis.GetType() here is the ordinary GetType of the field's object, not this method, so there
// is no recursion. The value returned below comes from invoking GetType on the target by name.
System.Type t = m_oThis.GetType();
object[] args = new object[0];
object oRet = t.InvokeMember("GetType", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
return (System.Type)oRet;
          

        }
        #endregion

        #endregion // end methods

    } // End AcadText class definition


} // End namespace
