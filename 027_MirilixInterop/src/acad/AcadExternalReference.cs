/*
 * Wraps a late-bound object handle so callers can use typed properties and methods that forward to
 * it by name. Most members call GetType on the handle in m_oThis and use Type.InvokeMember to
 * reach the property or method of the same name. The result is then cast, unboxed, passed through
 * as object, or wrapped in another wrapper class. Members with out parameters pass a
 * ParameterModifier array, so values the target writes are copied back out of the argument array.
 * The Modified event goes through a provider built on first use, and == compares the held handles
 * rather than the wrapper instances.
 */
using System;
using System.Runtime.InteropServices;

namespace Mirilix.Interop.acad
{
  /// <summary>
  /// Instances are built over an existing handle, either through the constructor or the explicit
  /// conversion. Besides whatever the base class keeps, this class adds only the handle and the
  /// lazily created event provider.
  /// </summary>
  [ComSourceInterfaces(typeof(IAcadObjectEvents))]
  [Guid("B1A1FC63-1196-487D-873A-06165407A826")]
  public class AcadExternalReference : InteropMirilixBase, IAcadExternalReference, IAcadBlockReference, IAcadEntity, IAcadObject, IAcadObjectEvents_Event
  {
    /// <summary>
    /// This is the wrapped automation object. Every member reads it afresh, so replacing it through
    /// MirilixInteropHandle redirects all later calls.
    /// </summary>
    private object m_oThis;
    /// <summary>
    /// Stays null until EventProvider is first read, which happens on the first add or remove of a
    /// Modified handler.
    /// </summary>
    private IAcadObjectEvents_EventProvider m_oEventProvider;

    /// <summary>
    /// Subscribers reach the wrapped object's events only through this property, and reading it
    /// creates the provider as a side effect.
    /// </summary>
    public IAcadObjectEvents_EventProvider EventProvider
    {
      get
      {
        // The provider is built from whatever handle m_oThis holds at first access and is kept
        // after that. A later change of MirilixInteropHandle does not rebuild it.
        if (m_oEventProvider == null)
          {
            m_oEventProvider = new IAcadObjectEvents_EventProvider(m_oThis);
          }
        return m_oEventProvider;
      }
    }

    public event IAcadObjectEvents_ModifiedEventHandler Modified
    {
      add
      {
        EventProvider.Modified += value;
      }
      remove
      {
        // Removing a handler before any was added still creates the provider, because the remove
        // accessor also goes through EventProvider.
        EventProvider.Modified -= value;
      }
    }

    /// <summary>
    /// Uses obj.Value as the handle without checking it. A null obj throws NullReferenceException
    /// when Value is read.
    /// </summary>
    public static explicit operator AcadExternalReference(ObjectWrapper obj)
    {
      return new AcadExternalReference(obj.Value);
    }

    /// <summary>
    /// Two wrappers are equal when they hold the same handle object, even if they are different
    /// instances. For example, two separate conversions over one handle give wrappers that compare
    /// equal, while a wrapper compared with null does not.
    /// </summary>
    public static bool operator ==(AcadExternalReference a, AcadExternalReference b)
    {
      // Covers the same instance and also both operands being null, so null == null yields true.
      if (object.ReferenceEquals(a, b))
      {
        return true;
      }

      // The casts to object make these null tests plain reference comparisons instead of recursive
      // calls to this operator.
      if ((object)a == null || ((object)b == null))
      {
        return false;
      }

      // Both handles are typed object, so this compares references and does not call their Equals.
      // Two distinct handle objects compare unequal even if their own Equals would call them
      // equal.
      return a.MirilixInteropHandle == b.MirilixInteropHandle;
    }

    /// <summary>
    /// Defined in terms of ==, so the two operators always agree.
    /// </summary>
    public static bool operator !=(AcadExternalReference a, AcadExternalReference b)
    {
      return !(a == b);
    }

    /// <summary>
    /// The handle goes both to the base constructor and into m_oThis. The forwarding members below
    /// read only m_oThis.
    /// </summary>
    public AcadExternalReference(object acadObjectHandle)
      : base(acadObjectHandle)
    {
      m_oThis = acadObjectHandle;
    }

    public virtual string Handle
    {
      get
      {
        // m_oThis is typed object, so this GetType is the handle's own runtime type, not the
        // GetType member declared at the end of this class. If the handle is a COM object,
        // InvokeMember dispatches the name late-bound.
        Type objectType = m_oThis.GetType();
        // GetProperty with a null argument array reads the named property. A name the target lacks
        // fails only at run time, and a null m_oThis throws before the call is made.
        object result = objectType.InvokeMember("Handle", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
        // A null result casts to a null string. A result of any other non-string type throws
        // InvalidCastException.
        return (string)result;
      }
    }

    public virtual string ObjectName
    {
      get
      {
        Type objectType = m_oThis.GetType();
        object result = objectType.InvokeMember("ObjectName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
        return (string)result;
      }
    }

    public virtual long ObjectID
    {
      get
      {
        Type objectType = m_oThis.GetType();
        object result = objectType.InvokeMember("ObjectID", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
        // Unboxing needs a boxed long exactly. A boxed int or a null result throws instead of
        // widening.
        return (long)result;
      }
    }

    public virtual object Application
    {
      get
      {
        Type objectType = m_oThis.GetType();
        object result = objectType.InvokeMember("Application", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
        // The result is passed through as it came back. The cast to object changes nothing.
        return (object)result;
      }
    }

    public virtual AcadDatabase Database
    {
      get
      {
        Type objectType = m_oThis.GetType();
        object result = objectType.InvokeMember("Database", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
        // Each read builds a new AcadDatabase around the returned object, so two reads give two
        // distinct wrapper instances.
        return new AcadDatabase(result);
      }
    }

    public virtual bool HasExtensionDictionary
    {
      get
      {
        Type objectType = m_oThis.GetType();
        object result = objectType.InvokeMember("HasExtensionDictionary", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
        // The unbox needs a boxed bool. A null result throws NullReferenceException.
        return (bool)result;
      }
    }

    public virtual long OwnerID
    {
      get
      {
        Type objectType = m_oThis.GetType();
        object result = objectType.InvokeMember("OwnerID", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
        return (long)result;
      }
    }

    public virtual object Document
    {
      get
      {
        Type objectType = m_oThis.GetType();
        object result = objectType.InvokeMember("Document", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
        return (object)result;
      }
    }

    public virtual AcadAcCmColor TrueColor
    {
      get
      {
        Type objectType = m_oThis.GetType();
        object result = objectType.InvokeMember("TrueColor", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
        // As with Database, every read creates a fresh wrapper around the returned object.
        return new AcadAcCmColor(result);
      }
      set
      {
        Type objectType = m_oThis.GetType();
        // Sends the handle held by the color wrapper, not the wrapper itself. A null value throws
        // NullReferenceException before any call is made.
        objectType.InvokeMember("TrueColor", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value.MirilixInteropHandle });
      }
    }

    public virtual string Layer
    {
      get
      {
        Type objectType = m_oThis.GetType();
        object result = objectType.InvokeMember("Layer", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
        return (string)result;
      }
      set
      {
        Type objectType = m_oThis.GetType();
        // Setters pass the value as the only element of the argument array with SetProperty. Any
        // check of the value is left to the target.
        objectType.InvokeMember("Layer", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
      }
    }

    public virtual string Linetype
    {
      get
      {
        Type objectType = m_oThis.GetType();
        object result = objectType.InvokeMember("Linetype", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
        return (string)result;
      }
      set
      {
        Type objectType = m_oThis.GetType();
        objectType.InvokeMember("Linetype", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
      }
    }

    public virtual double LinetypeScale
    {
      get
      {
        Type objectType = m_oThis.GetType();
        object result = objectType.InvokeMember("LinetypeScale", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
        return (double)result;
      }
      set
      {
        Type objectType = m_oThis.GetType();
        objectType.InvokeMember("LinetypeScale", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
      }
    }

    public virtual bool Visible
    {
      get
      {
        Type objectType = m_oThis.GetType();
        object result = objectType.InvokeMember("Visible", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
        return (bool)result;
      }
      set
      {
        Type objectType = m_oThis.GetType();
        objectType.InvokeMember("Visible", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
      }
    }

    public virtual string PlotStyleName
    {
      get
      {
        Type objectType = m_oThis.GetType();
        object result = objectType.InvokeMember("PlotStyleName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
        return (string)result;
      }
      set
      {
        Type objectType = m_oThis.GetType();
        objectType.InvokeMember("PlotStyleName", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
      }
    }

    public virtual ACAD_LWEIGHT Lineweight
    {
      get
      {
        Type objectType = m_oThis.GetType();
        object result = objectType.InvokeMember("Lineweight", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
        // Unboxing to the enum works when the target returns a boxed value of the enum or of its
        // underlying integer type. Any other type throws.
        return (ACAD_LWEIGHT)result;
      }
      set
      {
        Type objectType = m_oThis.GetType();
        objectType.InvokeMember("Lineweight", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
      }
    }

    public virtual string EntityTransparency
    {
      get
      {
        Type objectType = m_oThis.GetType();
        object result = objectType.InvokeMember("EntityTransparency", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
        return (string)result;
      }
      set
      {
        Type objectType = m_oThis.GetType();
        objectType.InvokeMember("EntityTransparency", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
      }
    }

    public virtual AcadHyperlinks Hyperlinks
    {
      get
      {
        Type objectType = m_oThis.GetType();
        object result = objectType.InvokeMember("Hyperlinks", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
        return new AcadHyperlinks(result);
      }
    }

    public virtual string Material
    {
      get
      {
        Type objectType = m_oThis.GetType();
        object result = objectType.InvokeMember("Material", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
        return (string)result;
      }
      set
      {
        Type objectType = m_oThis.GetType();
        objectType.InvokeMember("Material", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
      }
    }

    public virtual string EntityName
    {
      get
      {
        Type objectType = m_oThis.GetType();
        object result = objectType.InvokeMember("EntityName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
        return (string)result;
      }
    }

    public virtual int EntityType
    {
      get
      {
        Type objectType = m_oThis.GetType();
        object result = objectType.InvokeMember("EntityType", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
        return (int)result;
      }
    }

    public virtual ACAD_COLOR color
    {
      get
      {
        Type objectType = m_oThis.GetType();
        // The target name here is the lowercase "color", the same as this property's name. For
        // managed targets, InvokeMember matches names case-sensitively unless IgnoreCase is given.
        object result = objectType.InvokeMember("color", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
        return (ACAD_COLOR)result;
      }
      set
      {
        Type objectType = m_oThis.GetType();
        objectType.InvokeMember("color", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
      }
    }

    public virtual object InsertionPoint
    {
      get
      {
        Type objectType = m_oThis.GetType();
        object result = objectType.InvokeMember("InsertionPoint", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
        // Points go out and come back as plain object. This wrapper does no conversion, so callers
        // must supply and read whatever form the target uses.
        return (object)result;
      }
      set
      {
        Type objectType = m_oThis.GetType();
        objectType.InvokeMember("InsertionPoint", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
      }
    }

    public virtual string Name
    {
      get
      {
        Type objectType = m_oThis.GetType();
        object result = objectType.InvokeMember("Name", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
        return (string)result;
      }
      set
      {
        Type objectType = m_oThis.GetType();
        objectType.InvokeMember("Name", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
      }
    }

    public virtual object Normal
    {
      get
      {
        Type objectType = m_oThis.GetType();
        object result = objectType.InvokeMember("Normal", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
        return (object)result;
      }
      set
      {
        Type objectType = m_oThis.GetType();
        objectType.InvokeMember("Normal", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
      }
    }

    public virtual double Rotation
    {
      get
      {
        Type objectType = m_oThis.GetType();
        object result = objectType.InvokeMember("Rotation", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
        return (double)result;
      }
      set
      {
        Type objectType = m_oThis.GetType();
        objectType.InvokeMember("Rotation", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
      }
    }

    public virtual double XScaleFactor
    {
      get
      {
        Type objectType = m_oThis.GetType();
        object result = objectType.InvokeMember("XScaleFactor", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
        return (double)result;
      }
      set
      {
        Type objectType = m_oThis.GetType();
        objectType.InvokeMember("XScaleFactor", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
      }
    }

    public virtual double YScaleFactor
    {
      get
      {
        Type objectType = m_oThis.GetType();
        object result = objectType.InvokeMember("YScaleFactor", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
        return (double)result;
      }
      set
      {
        Type objectType = m_oThis.GetType();
        objectType.InvokeMember("YScaleFactor", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
      }
    }

    public virtual double ZScaleFactor
    {
      get
      {
        Type objectType = m_oThis.GetType();
        object result = objectType.InvokeMember("ZScaleFactor", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
        return (double)result;
      }
      set
      {
        Type objectType = m_oThis.GetType();
        objectType.InvokeMember("ZScaleFactor", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
      }
    }

    public virtual bool HasAttributes
    {
      get
      {
        Type objectType = m_oThis.GetType();
        object result = objectType.InvokeMember("HasAttributes", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
        return (bool)result;
      }
    }

    public virtual string EffectiveName
    {
      get
      {
        Type objectType = m_oThis.GetType();
        object result = objectType.InvokeMember("EffectiveName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
        return (string)result;
      }
    }

    public virtual bool IsDynamicBlock
    {
      get
      {
        Type objectType = m_oThis.GetType();
        object result = objectType.InvokeMember("IsDynamicBlock", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
        return (bool)result;
      }
    }

    public virtual double XEffectiveScaleFactor
    {
      get
      {
        Type objectType = m_oThis.GetType();
        object result = objectType.InvokeMember("XEffectiveScaleFactor", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
        return (double)result;
      }
      set
      {
        Type objectType = m_oThis.GetType();
        objectType.InvokeMember("XEffectiveScaleFactor", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
      }
    }

    public virtual double YEffectiveScaleFactor
    {
      get
      {
        Type objectType = m_oThis.GetType();
        object result = objectType.InvokeMember("YEffectiveScaleFactor", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
        return (double)result;
      }
      set
      {
        Type objectType = m_oThis.GetType();
        objectType.InvokeMember("YEffectiveScaleFactor", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
      }
    }

    public virtual double ZEffectiveScaleFactor
    {
      get
      {
        Type objectType = m_oThis.GetType();
        object result = objectType.InvokeMember("ZEffectiveScaleFactor", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
        return (double)result;
      }
      set
      {
        Type objectType = m_oThis.GetType();
        objectType.InvokeMember("ZEffectiveScaleFactor", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
      }
    }

    public virtual string InsUnits
    {
      get
      {
        Type objectType = m_oThis.GetType();
        object result = objectType.InvokeMember("InsUnits", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
        return (string)result;
      }
    }

    public virtual double InsUnitsFactor
    {
      get
      {
        Type objectType = m_oThis.GetType();
        object result = objectType.InvokeMember("InsUnitsFactor", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
        return (double)result;
      }
    }

    public virtual string Path
    {
      get
      {
        Type objectType = m_oThis.GetType();
        object result = objectType.InvokeMember("Path", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
        return (string)result;
      }
      set
      {
        Type objectType = m_oThis.GetType();
        objectType.InvokeMember("Path", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value });
      }
    }

    public virtual bool LayerPropertyOverrides
    {
      get
      {
        Type objectType = m_oThis.GetType();
        object result = objectType.InvokeMember("LayerPropertyOverrides", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
        return (bool)result;
      }
    }

    public virtual object MirilixInteropHandle
    {
      get { return m_oThis; }
      // Setting null makes each forwarding member throw NullReferenceException at its GetType
      // call. This setter updates only m_oThis and passes nothing to the base class.
      set { m_oThis = value; }
    }

    public virtual object Explode()
    {
      Type objectType = m_oThis.GetType();
      // Parameterless methods are called with InvokeMethod and an empty argument array. The result
      // comes back as object and is not cast.
      object result = objectType.InvokeMember("Explode", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[] { });
      return result;
    }

    public virtual object GetAttributes()
    {
      Type objectType = m_oThis.GetType();
      object result = objectType.InvokeMember("GetAttributes", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[] { });
      return result;
    }

    public virtual object GetConstantAttributes()
    {
      Type objectType = m_oThis.GetType();
      object result = objectType.InvokeMember("GetConstantAttributes", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[] { });
      return result;
    }

    public virtual object GetDynamicBlockProperties()
    {
      Type objectType = m_oThis.GetType();
      object result = objectType.InvokeMember("GetDynamicBlockProperties", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[] { });
      return result;
    }

    public virtual void ResetBlock()
    {
      Type objectType = m_oThis.GetType();
      objectType.InvokeMember("ResetBlock", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[] { });
    }

    public virtual void ConvertToAnonymousBlock()
    {
      Type objectType = m_oThis.GetType();
      objectType.InvokeMember("ConvertToAnonymousBlock", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[] { });
    }

    public virtual void ConvertToStaticBlock(string newBlockName)
    {
      Type objectType = m_oThis.GetType();
      object[] args = new object[] { newBlockName };
      objectType.InvokeMember("ConvertToStaticBlock", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
    }

    /// <summary>
    /// C# requires out parameters to be assigned, so both start as null, and those nulls seed the
    /// argument array.
    /// </summary>
    public virtual void GetXData(string AppName, out object XDataType, out object XDataValue)
    {
      XDataType = null;
      XDataValue = null;
      Type objectType = m_oThis.GetType();
      // Element 0 carries AppName by value. Elements 1 and 2 are slots the target fills.
      object[] parameters = new object[] { AppName, XDataType, XDataValue  };
      // The modifier's size of 3 matches the argument count. Positions set to true are passed by
      // reference, so the binder writes results back into the array.
      System.Reflection.ParameterModifier parameterModifier = new System.Reflection.ParameterModifier(3);
      parameterModifier[1] = true;
      parameterModifier[2] = true;
      System.Reflection.ParameterModifier[] parameterModifiers = new System.Reflection.ParameterModifier[] { parameterModifier };
      // This overload is the one that accepts modifiers. The current culture is used for any
      // conversion the binder makes, and the final null means no named parameters.
      objectType.InvokeMember("GetXData", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, parameters, parameterModifiers, System.Globalization.CultureInfo.CurrentCulture, null);
      // Results are read from the array, not from the out variables, because InvokeMember updates
      // only the array elements. For example, after the call parameters[1] holds what the target
      // wrote, and that becomes XDataType.
      XDataType = parameters[1];
      XDataValue = parameters[2];
    }

    /// <summary>
    /// Both values are passed by value with no modifiers, so nothing is read back from the target.
    /// </summary>
    public virtual void SetXData(object XDataType, object XDataValue)
    {
      Type objectType = m_oThis.GetType();
      object[] args = new object[]
      {
        XDataType,
        XDataValue
      };
      objectType.InvokeMember("SetXData", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
    }

    public virtual void Delete()
    {
      Type objectType = m_oThis.GetType();
      objectType.InvokeMember("Delete", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[] { });
    }

    public virtual AcadDictionary GetExtensionDictionary()
    {
      Type objectType = m_oThis.GetType();
      object result = objectType.InvokeMember("GetExtensionDictionary", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[] { });
      // Like Database, this builds a new wrapper around whatever the call returns.
      return new AcadDictionary(result);
    }

    public virtual void Erase()
    {
      Type objectType = m_oThis.GetType();
      objectType.InvokeMember("Erase", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[] { });
    }

    /// <summary>
    /// Arguments are placed in declaration order. InvokeMember binds by position here, so the order
    /// must match the target's parameter order.
    /// </summary>
    public virtual object ArrayPolar(int NumberOfObjects, double AngleToFill, object CenterPoint)
    {
      Type objectType = m_oThis.GetType();
      object[] args = new object[]
      {
        NumberOfObjects,
        AngleToFill,
        CenterPoint
      };
      object result = objectType.InvokeMember("ArrayPolar", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
      return result;
    }

    /// <summary>
    /// Reordering these six would pass row, column and level values to the wrong parameters without
    /// any error, since several share a type.
    /// </summary>
    public virtual object ArrayRectangular(int NumberOfRows, int NumberOfColumns, int NumberOfLevels, double DistBetweenRows, double DistBetweenCols, double DistBetweenLevels)
    {
      Type objectType = m_oThis.GetType();
      object[] args = new object[]
      {
        NumberOfRows,
        NumberOfColumns,
        NumberOfLevels,
        DistBetweenRows,
        DistBetweenCols,
        DistBetweenLevels
      };
      object result = objectType.InvokeMember("ArrayRectangular", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
      return result;
    }

    public virtual void Highlight(bool HighlightFlag)
    {
      Type objectType = m_oThis.GetType();
      object[] args = new object[]
      {
        HighlightFlag
      };
      objectType.InvokeMember("Highlight", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
    }

    /// <summary>
    /// The copy comes back as the raw returned object, not wrapped. Callers can wrap it with the
    /// constructor.
    /// </summary>
    public virtual object Copy()
    {
      Type objectType = m_oThis.GetType();
      object result = objectType.InvokeMember("Copy", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[] { });
      return result;
    }

    public virtual void Move(object FromPoint, object ToPoint)
    {
      Type objectType = m_oThis.GetType();
      object[] args = new object[]
      {
        FromPoint,
        ToPoint
      };
      objectType.InvokeMember("Move", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
    }

    public virtual void Rotate(object BasePoint, double RotationAngle)
    {
      Type objectType = m_oThis.GetType();
      object[] args = new object[]
      {
        BasePoint,
        RotationAngle
      };
      objectType.InvokeMember("Rotate", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
    }

    public virtual void Rotate3D(object Point1, object Point2, double RotationAngle)
    {
      Type objectType = m_oThis.GetType();
      object[] args = new object[]
      {
        Point1,
        Point2,
        RotationAngle
      };
      objectType.InvokeMember("Rotate3D", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
    }

    /// <summary>
    /// Like Copy, the result is returned unwrapped.
    /// </summary>
    public virtual object Mirror(object Point1, object Point2)
    {
      Type objectType = m_oThis.GetType();
      object[] args = new object[]
      {
        Point1,
        Point2
      };
      object result = objectType.InvokeMember("Mirror", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
      return result;
    }

    public virtual object Mirror3D(object Point1, object Point2, object point3)
    {
      Type objectType = m_oThis.GetType();
      object[] args = new object[]
      {
        Point1,
        Point2,
        point3
      };
      object result = objectType.InvokeMember("Mirror3D", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
      return result;
    }

    public virtual void ScaleEntity(object BasePoint, double ScaleFactor)
    {
      Type objectType = m_oThis.GetType();
      object[] args = new object[]
      {
        BasePoint,
        ScaleFactor
      };
      objectType.InvokeMember("ScaleEntity", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
    }

    /// <summary>
    /// The matrix is passed along as given, without inspection.
    /// </summary>
    public virtual void TransformBy(object TransformationMatrix)
    {
      Type objectType = m_oThis.GetType();
      object[] args = new object[]
      {
        TransformationMatrix
      };
      objectType.InvokeMember("TransformBy", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
    }

    public virtual void Update()
    {
      Type objectType = m_oThis.GetType();
      objectType.InvokeMember("Update", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[] { });
    }

    /// <summary>
    /// Uses the same by-reference scheme as GetXData, but here both positions are outputs. MinPoint
    /// is taken from parameters[0] and MaxPoint from parameters[1] after the call.
    /// </summary>
    public virtual void GetBoundingBox(out object MinPoint, out object MaxPoint)
    {
      MinPoint = null;
      MaxPoint = null;
      Type objectType = m_oThis.GetType();
      object[] parameters = new object[] { MinPoint, MaxPoint  };
      System.Reflection.ParameterModifier parameterModifier = new System.Reflection.ParameterModifier(2);
      parameterModifier[0] = true;
      parameterModifier[1] = true;
      System.Reflection.ParameterModifier[] parameterModifiers = new System.Reflection.ParameterModifier[] { parameterModifier };
      objectType.InvokeMember("GetBoundingBox", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, parameters, parameterModifiers, System.Globalization.CultureInfo.CurrentCulture, null);
      MinPoint = parameters[0];
      MaxPoint = parameters[1];
    }

    /// <summary>
    /// IntersectObject is sent as given. If it is a wrapper, the wrapper itself goes to the target,
    /// because unlike Equals this member does not unwrap it.
    /// </summary>
    public virtual object IntersectWith(object IntersectObject, AcExtendOption option)
    {
      Type objectType = m_oThis.GetType();
      object[] args = new object[]
      {
        IntersectObject,
        option
      };
      object result = objectType.InvokeMember("IntersectWith", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
      return result;
    }

    /// <summary>
    /// Forwards to the handle's ToString by name, so the text is whatever the handle's type
    /// produces, not a description built here.
    /// </summary>
    public virtual string ToString()
    {
      Type objectType = m_oThis.GetType();
      object result = objectType.InvokeMember("ToString", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[] { });
      return (string)result;
    }

    /// <summary>
    /// The lifetime and remoting members are forwarded by name like the rest, and their results are
    /// returned as the handle gives them.
    /// </summary>
    public virtual object GetLifetimeService()
    {
      Type objectType = m_oThis.GetType();
      object result = objectType.InvokeMember("GetLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[] { });
      return result;
    }

    public virtual object InitializeLifetimeService()
    {
      Type objectType = m_oThis.GetType();
      object result = objectType.InvokeMember("InitializeLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[] { });
      return result;
    }

    public virtual System.Runtime.Remoting.ObjRef CreateObjRef(Type requestedType)
    {
      Type objectType = m_oThis.GetType();
      object[] args = new object[]
      {
        requestedType
      };
      object result = objectType.InvokeMember("CreateObjRef", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
      // The cast requires the target to return an ObjRef or null. Any other type throws
      // InvalidCastException.
      return (System.Runtime.Remoting.ObjRef)result;
    }

    /// <summary>
    /// Unlike ==, which compares handles, this leaves equality to the wrapped object. Another
    /// wrapper is replaced by the handle it holds.
    /// </summary>
    public virtual bool Equals(object obj)
    {
      Type objectType = m_oThis.GetType();
      // Unwrapping means that for wrapper A and wrapper B over the same handle h, this call
      // becomes h.Equals(h).
      object[] args = new object[]
      {
        obj is AcadExternalReference ? ((AcadExternalReference)obj).MirilixInteropHandle : obj
      };
      object result = objectType.InvokeMember("Equals", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
      // A result that is not a boxed bool throws when unboxed.
      return (bool)result;
    }

    /// <summary>
    /// The hash comes from the handle, so wrappers over one handle share a hash, which matches ==
    /// comparing handles.
    /// </summary>
    public virtual int GetHashCode()
    {
      Type objectType = m_oThis.GetType();
      object result = objectType.InvokeMember("GetHashCode", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[] { });
      return (int)result;
    }

    public virtual Type GetType()
    {
      // Because the field is typed object, this call goes to the handle's own GetType, so this
      // member does not call itself.
      Type objectType = m_oThis.GetType();
      // Invoking GetType by name on the handle means the reported type comes from the handle, not
      // from this wrapper.
      object result = objectType.InvokeMember("GetType", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, new object[] { });
      return (Type)result;
    }
  }
}
