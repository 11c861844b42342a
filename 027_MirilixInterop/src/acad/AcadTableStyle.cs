/*
 * Wraps a late-bound table style object so that callers get typed properties and methods. Each
 * member looks up the runtime type of the object held in m_oThis and forwards the call by name
 * through Type.InvokeMember, packing arguments into an object array and casting the returned
 * object to the declared type. Results that are themselves wrapped objects (colors, database,
 * extension dictionary) come back inside new wrapper instances, and wrapper arguments are
 * unwrapped to their MirilixInteropHandle before the call. Members with out or ref parameters mark
 * those array slots as by-reference with a ParameterModifier and read the values back from the
 * same array afterwards. The == operator compares handles by reference, while Equals, GetHashCode
 * and the other object-like members ask the wrapped object.
 */
namespace Mirilix.Interop.acad
{
  using System;
  using Mirilix;

  /// <summary>
  /// These attributes give the class a fixed interface identity, mark its type as creatable, and
  /// declare IAcadObjectEvents as the interface it raises events through.
  /// </summary>
  [System.Runtime.InteropServices.Guid("99E5E0B7-1075-4690-A71F-2C0BD8FB3CCF")]
  [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
  [System.Runtime.InteropServices.ComSourceInterfaces(typeof(IAcadObjectEvents))]
  public class AcadTableStyle : InteropMirilixBase, IAcadTableStyle, IAcadObject, IAcadObjectEvents_Event
  {


    #region Event automation providers management

    /// <summary>
    /// Target of every late-bound call below. It starts as the constructor argument and can be
    /// swapped through MirilixInteropHandle.
    /// </summary>
    private object m_oThis;
    /// <summary>
    /// Stays null until EventProvider is first read, so a wrapper that never touches events never
    /// builds a provider.
    /// </summary>
    private IAcadObjectEvents_EventProvider m_oEventProvider;

    /// <summary>
    /// Modified's add and remove accessors both read this property, so the first subscription or
    /// unsubscription creates the provider.
    /// </summary>
    public IAcadObjectEvents_EventProvider EventProvider
    {
      get
      {
        if(m_oEventProvider == null)
        {
          // The provider captures m_oThis as it is at this moment. Assigning MirilixInteropHandle
          // later does not rebind an existing provider.
          m_oEventProvider = new IAcadObjectEvents_EventProvider(m_oThis);
        }
        return m_oEventProvider;
      }
    }

    #endregion


    #region Events


    public event IAcadObjectEvents_ModifiedEventHandler Modified
    {
      // The handler is stored on the provider, not on this wrapper, so it receives events from
      // whatever handle the provider captured when it was built.
      add { EventProvider.Modified += value; }
      // Removal goes through the same provider; if nothing was added yet, this still creates a
      // provider before removing.
      remove { EventProvider.Modified -= value; }
    }

    #endregion


    #region Conversion Operators

    /// <summary>
    /// Cast operator <see cref="ObjectWrapper"/> to <see cref="AcadTableStyle"/> object.
    /// </summary>
    /// <param name="obj"> <see cref="ObjectWrapper"/> object.</param>
    public static explicit operator AcadTableStyle(ObjectWrapper obj)
    {
      // Each cast builds a separate wrapper around obj.Value, so two casts of the same
      // ObjectWrapper are different instances that == still treats as equal.
      return new AcadTableStyle(obj.Value);
    }

    /// <summary>
    /// == operator
    /// Compares <see cref="AcadTableStyle"/> objects.
    /// </summary>
    /// <param name="a">The first <see cref="AcadTableStyle"/>.</param>
    /// <param name="b">The second <see cref="AcadTableStyle"/>.</param>
    public static bool operator==(AcadTableStyle a, AcadTableStyle b)
    {
      // Handles the same instance and the case where both sides are null, which therefore counts
      // as equal.
      if(object.ReferenceEquals(a, b))
      {
        return true;
      }
      // The casts to object make these null checks use reference comparison instead of re-entering
      // this operator, which would recurse. Reaching this point with exactly one side null gives
      // false.
      if(((object) a == null) || ((object) b == null))
      {
        return false;
      }
      // MirilixInteropHandle is typed System.Object, so this is a reference comparison. Two
      // wrappers built separately around the same handle h give true, while wrappers around
      // different objects give false even if those objects would call themselves equal.
      return a.MirilixInteropHandle == b.MirilixInteropHandle;
    }

    /// <summary>
    /// != operator
    /// Compares <see cref="AcadTableStyle"/> objects.
    /// </summary>
    /// <param name="a">The first <see cref="AcadTableStyle"/>.</param>
    /// <param name="b">The second <see cref="AcadTableStyle"/>.</param>
    public static bool operator!=(AcadTableStyle a, AcadTableStyle b)
    {
      // Defined through == so that the null and same-instance handling above applies here as well.
      return !(a == b);
    }

    #endregion


    #region Constructor

    /// <summary>
    /// The handle is passed to the base constructor and also stored in m_oThis, which every member
    /// below reads. If the handle is null, the first member call throws a NullReferenceException at
    /// m_oThis.GetType().
    /// </summary>
    public AcadTableStyle(object acadObjectHandle)
    : base(acadObjectHandle)
    {
      m_oThis = acadObjectHandle;
    }

    #endregion


    #region IAcadObject Members


    public virtual System.String Handle
    {
      get
      {
        // The type is read from m_oThis on every call rather than cached, so assigning
        // MirilixInteropHandle redirects all later calls. For a COM object this runtime type
        // dispatches the member by name through IDispatch.
        Type oType = m_oThis.GetType();
        object o = oType.InvokeMember("Handle", System.Reflection.BindingFlags.GetProperty ,null, m_oThis, null);
        // A null result gives a null string, and a result of any other type throws
        // InvalidCastException.
        return (System.String)o;
            }    }

    public virtual System.String ObjectName
    {
      get
      {
        Type oType = m_oThis.GetType();
        object o = oType.InvokeMember("ObjectName", System.Reflection.BindingFlags.GetProperty ,null, m_oThis, null);
        return (System.String)o;
            }    }

    public virtual System.Int64 ObjectID
    {
      get
      {
        Type oType = m_oThis.GetType();
        object o = oType.InvokeMember("ObjectID", System.Reflection.BindingFlags.GetProperty ,null, m_oThis, null);
        // The cast unboxes, so it succeeds only if the boxed value is exactly a long. A boxed int
        // here would throw InvalidCastException rather than widen.
        return (System.Int64)o;
            }    }

    public virtual System.Object Application
    {
      get
      {
        Type oType = m_oThis.GetType();
        object o = oType.InvokeMember("Application", System.Reflection.BindingFlags.GetProperty ,null, m_oThis, null);
        // Returned as the raw object with no wrapper, unlike Database below.
        return o;
          }    }

    public virtual AcadDatabase Database
    {
      get
      {
        Type oType = m_oThis.GetType();
        object o = oType.InvokeMember("Database", System.Reflection.BindingFlags.GetProperty ,null, m_oThis, null);
        // Every read builds a new AcadDatabase around the returned object, so repeated reads give
        // distinct wrapper instances.
        return new AcadDatabase(o);
            }    }

    public virtual System.Boolean HasExtensionDictionary
    {
      get
      {
        Type oType = m_oThis.GetType();
        object o = oType.InvokeMember("HasExtensionDictionary", System.Reflection.BindingFlags.GetProperty ,null, m_oThis, null);
        // Unboxing a null result to bool throws NullReferenceException, and a non-bool result
        // throws InvalidCastException.
        return (System.Boolean)o;
            }    }

    public virtual System.Int64 OwnerID
    {
      get
      {
        Type oType = m_oThis.GetType();
        object o = oType.InvokeMember("OwnerID", System.Reflection.BindingFlags.GetProperty ,null, m_oThis, null);
        return (System.Int64)o;
            }    }

    public virtual System.Object Document
    {
      get
      {
        Type oType = m_oThis.GetType();
        object o = oType.InvokeMember("Document", System.Reflection.BindingFlags.GetProperty ,null, m_oThis, null);
        // Returned raw, like Application.
        return o;
          }    }


    #endregion


    #region IAcadTableStyle Members


    public virtual System.String Name
    {
      get
      {
        Type oType = m_oThis.GetType();
        object o = oType.InvokeMember("Name", System.Reflection.BindingFlags.GetProperty ,null, m_oThis, null);
        return (System.String)o;
      }

      set
      {
        Type oType = m_oThis.GetType();
        // The new value becomes the single argument of the property set. With SetProperty,
        // InvokeMember treats the last array element as the value being assigned.
        object[] oParams = new object[] {value};
        oType.InvokeMember("Name", System.Reflection.BindingFlags.SetProperty ,null, m_oThis, oParams);
      }
    }

    public virtual System.String Description
    {
      get
      {
        Type oType = m_oThis.GetType();
        object o = oType.InvokeMember("Description", System.Reflection.BindingFlags.GetProperty ,null, m_oThis, null);
        return (System.String)o;
      }

      set
      {
        Type oType = m_oThis.GetType();
        object[] oParams = new object[] {value};
        oType.InvokeMember("Description", System.Reflection.BindingFlags.SetProperty ,null, m_oThis, oParams);
      }
    }

    public virtual System.Int32 BitFlags
    {
      get
      {
        Type oType = m_oThis.GetType();
        object o = oType.InvokeMember("BitFlags", System.Reflection.BindingFlags.GetProperty ,null, m_oThis, null);
        return (System.Int32)o;
      }

      set
      {
        Type oType = m_oThis.GetType();
        object[] oParams = new object[] {value};
        // The int goes to the wrapped object unchanged, with no check on which bits are set.
        oType.InvokeMember("BitFlags", System.Reflection.BindingFlags.SetProperty ,null, m_oThis, oParams);
      }
    }

    public virtual AcTableDirection FlowDirection
    {
      get
      {
        Type oType = m_oThis.GetType();
        object o = oType.InvokeMember("FlowDirection", System.Reflection.BindingFlags.GetProperty ,null, m_oThis, null);
        // Unboxing to the enum succeeds when the boxed value is the enum itself or its int
        // underlying type, so a plain int code from the wrapped object converts without error.
        return (AcTableDirection)o;
      }

      set
      {
        Type oType = m_oThis.GetType();
        object[] oParams = new object[] {value};
        // The enum is boxed as the enum type, and the wrapped object receives it in that form.
        oType.InvokeMember("FlowDirection", System.Reflection.BindingFlags.SetProperty ,null, m_oThis, oParams);
      }
    }

    public virtual System.Double HorzCellMargin
    {
      get
      {
        Type oType = m_oThis.GetType();
        object o = oType.InvokeMember("HorzCellMargin", System.Reflection.BindingFlags.GetProperty ,null, m_oThis, null);
        return (System.Double)o;
      }

      set
      {
        Type oType = m_oThis.GetType();
        object[] oParams = new object[] {value};
        // Margins go through as doubles with no range check in this wrapper.
        oType.InvokeMember("HorzCellMargin", System.Reflection.BindingFlags.SetProperty ,null, m_oThis, oParams);
      }
    }

    public virtual System.Double VertCellMargin
    {
      get
      {
        Type oType = m_oThis.GetType();
        object o = oType.InvokeMember("VertCellMargin", System.Reflection.BindingFlags.GetProperty ,null, m_oThis, null);
        return (System.Double)o;
      }

      set
      {
        Type oType = m_oThis.GetType();
        object[] oParams = new object[] {value};
        oType.InvokeMember("VertCellMargin", System.Reflection.BindingFlags.SetProperty ,null, m_oThis, oParams);
      }
    }

    public virtual System.Boolean TitleSuppressed
    {
      get
      {
        Type oType = m_oThis.GetType();
        object o = oType.InvokeMember("TitleSuppressed", System.Reflection.BindingFlags.GetProperty ,null, m_oThis, null);
        return (System.Boolean)o;
      }

      set
      {
        Type oType = m_oThis.GetType();
        object[] oParams = new object[] {value};
        // Hiding the title and the header are separate properties, each a single boolean on the
        // wrapped object.
        oType.InvokeMember("TitleSuppressed", System.Reflection.BindingFlags.SetProperty ,null, m_oThis, oParams);
      }
    }

    public virtual System.Boolean HeaderSuppressed
    {
      get
      {
        Type oType = m_oThis.GetType();
        object o = oType.InvokeMember("HeaderSuppressed", System.Reflection.BindingFlags.GetProperty ,null, m_oThis, null);
        return (System.Boolean)o;
      }

      set
      {
        Type oType = m_oThis.GetType();
        object[] oParams = new object[] {value};
        oType.InvokeMember("HeaderSuppressed", System.Reflection.BindingFlags.SetProperty ,null, m_oThis, oParams);
      }
    }

    public virtual System.Int32 NumCellStyles
    {
      get
      {
        Type oType = m_oThis.GetType();
        object o = oType.InvokeMember("NumCellStyles", System.Reflection.BindingFlags.GetProperty ,null, m_oThis, null);
        // Read-only count, and there is no setter. The number changes only through the cell style
        // methods such as CreateCellStyle and DeleteCellStyle.
        return (System.Int32)o;
            }    }

    public virtual System.Int64 TemplateId
    {
      get
      {
        Type oType = m_oThis.GetType();
        object o = oType.InvokeMember("TemplateId", System.Reflection.BindingFlags.GetProperty ,null, m_oThis, null);
        return (System.Int64)o;
      }

      set
      {
        Type oType = m_oThis.GetType();
        object[] oParams = new object[] {value};
        // Setting the property passes only the id. SetTemplateId below also passes an
        // AcMergeCellStyleOption.
        oType.InvokeMember("TemplateId", System.Reflection.BindingFlags.SetProperty ,null, m_oThis, oParams);
      }
    }

    /// <summary>
    /// Changing this affects every later forwarded call and the result of ==. It does not rebind an
    /// event provider that already exists.
    /// </summary>
    public virtual System.Object MirilixInteropHandle
    {
      get{return m_oThis;}
      set{m_oThis = value;}
    }
    public virtual AcCellAlignment GetAlignment2(System.String bstrCellStyle)
    {
      Type oType = m_oThis.GetType();
      object[] oParams = new object[] {bstrCellStyle};
      // InvokeMethod calls a method named GetAlignment2 on the wrapped object. The cell style name
      // goes in as a single string argument, and the result is unboxed to the enum.
      object oResult = oType.InvokeMember("GetAlignment2", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oParams);
      return (AcCellAlignment)oResult;
        }

    public virtual void SetAlignment2(System.String bstrCellStyle, AcCellAlignment cellAlignment)
    {
      Type oType = m_oThis.GetType();
      object[] oParams = new object[] {bstrCellStyle, cellAlignment};
      // For void methods the return value of InvokeMember is stored but not read.
      object oResult = oType.InvokeMember("SetAlignment2", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oParams);
    }

    public virtual AcadAcCmColor GetColor2(System.String bstrCellStyle)
    {
      Type oType = m_oThis.GetType();
      object[] oParams = new object[] {bstrCellStyle};
      object oResult = oType.InvokeMember("GetColor2", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oParams);
      // The returned color is a fresh wrapper. Changing it does not change the style until it is
      // passed back through SetColor2.
      return new AcadAcCmColor(oResult);
        }

    public virtual void SetColor2(System.String bstrCellStyle, AcadAcCmColor color)
    {
      Type oType = m_oThis.GetType();
      // The handle the AcadAcCmColor wrapper holds goes into the argument array.
      object[] oParams = new object[] {bstrCellStyle, color.MirilixInteropHandle};
      object oResult = oType.InvokeMember("SetColor2", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oParams);
    }

    public virtual AcadAcCmColor GetBackgroundColor2(System.String bstrCellStyle)
    {
      Type oType = m_oThis.GetType();
      object[] oParams = new object[] {bstrCellStyle};
      object oResult = oType.InvokeMember("GetBackgroundColor2", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oParams);
      return new AcadAcCmColor(oResult);
        }

    public virtual void SetBackgroundColor2(System.String bstrCellStyle, AcadAcCmColor color)
    {
      Type oType = m_oThis.GetType();
      // A null color makes the handle read throw NullReferenceException before any call reaches
      // the wrapped object.
      object[] oParams = new object[] {bstrCellStyle, color.MirilixInteropHandle};
      object oResult = oType.InvokeMember("SetBackgroundColor2", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oParams);
    }

    public virtual void GetDataType2(System.String bstrCellStyle, out AcValueDataType pDataType, out AcValueUnitType pUnitType)
    {
      // C# requires out parameters to be assigned before they are read. These defaults also fill
      // the array slots below, so a callee that writes nothing leaves pDataType as
      // acUnknownDataType and pUnitType as acUnitless.
      pDataType = AcValueDataType.acUnknownDataType;
      pUnitType = AcValueUnitType.acUnitless;
      Type oType = m_oThis.GetType();
      object[] oParams = new object[] {bstrCellStyle, pDataType, pUnitType};
      // The modifier is sized to the three arguments. Slot 0, the style name, stays by value, and
      // slots 1 and 2 are marked by-reference so the callee's writes are copied back into oParams.
      System.Reflection.ParameterModifier osParamMods = new System.Reflection.ParameterModifier(3);
      osParamMods[1] = true;
      osParamMods[2] = true;
      System.Reflection.ParameterModifier[] oParamMods = new[]{osParamMods};

      // This overload is needed to pass the modifiers. The binder argument is null, CurrentCulture
      // governs any argument conversions, and the last null means there are no named parameters.
      oType.InvokeMember("GetDataType2", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oParams, oParamMods, System.Globalization.CultureInfo.CurrentCulture, null);
            // The results are read from the array, not from the locals, because only the array
            // receives the callee's writes. The enum casts follow the same unboxing rule as
            // FlowDirection.
            pDataType = (AcValueDataType)oParams[1];
      pUnitType = (AcValueUnitType)oParams[2];
    }

    public virtual void SetDataType2(System.String bstrCellStyle, AcValueDataType nDataType, AcValueUnitType nUnitType)
    {
      Type oType = m_oThis.GetType();
      object[] oParams = new object[] {bstrCellStyle, nDataType, nUnitType};
      object oResult = oType.InvokeMember("SetDataType2", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oParams);
    }

    public virtual void GetFormat2(System.String bstrCellStyle, out System.String pbstrFormat)
    {
      // Starts as an empty string. That is what comes back if the callee does not write slot 1.
      pbstrFormat = string.Empty;
      Type oType = m_oThis.GetType();
      object[] oParams = new object[] {bstrCellStyle, pbstrFormat};
      // Two slots: the style name by value, and the format string by reference in slot 1.
      System.Reflection.ParameterModifier osParamMods = new System.Reflection.ParameterModifier(2);
      osParamMods[1] = true;
      System.Reflection.ParameterModifier[] oParamMods = new[]{osParamMods};

      oType.InvokeMember("GetFormat2", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oParams, oParamMods, System.Globalization.CultureInfo.CurrentCulture, null);
            pbstrFormat = (System.String)oParams[1];
    }

    public virtual void SetFormat2(System.String bstrCellStyle, System.String bstrFormat)
    {
      Type oType = m_oThis.GetType();
      object[] oParams = new object[] {bstrCellStyle, bstrFormat};
      object oResult = oType.InvokeMember("SetFormat2", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oParams);
    }

    public virtual System.Int32 GetCellClass(System.String bstrCellStyle)
    {
      Type oType = m_oThis.GetType();
      object[] oParams = new object[] {bstrCellStyle};
      object oResult = oType.InvokeMember("GetCellClass", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oParams);
      // The class code is returned as a raw int with no enum mapping.
      return (System.Int32)oResult;
        }

    public virtual void SetCellClass(System.String bstrCellStyle, System.Int32 cellClass)
    {
      Type oType = m_oThis.GetType();
      object[] oParams = new object[] {bstrCellStyle, cellClass};
      object oResult = oType.InvokeMember("SetCellClass", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oParams);
    }

    public virtual System.Double GetRotation(System.String bstrCellStyle)
    {
      Type oType = m_oThis.GetType();
      object[] oParams = new object[] {bstrCellStyle};
      object oResult = oType.InvokeMember("GetRotation", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oParams);
      return (System.Double)oResult;
        }

    public virtual void SetRotation(System.String bstrCellStyle, System.Double Rotation)
    {
      Type oType = m_oThis.GetType();
      object[] oParams = new object[] {bstrCellStyle, Rotation};
      // Rotation is sent as a double exactly as given, with no unit conversion or normalising in
      // this wrapper.
      object oResult = oType.InvokeMember("SetRotation", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oParams);
    }

    public virtual System.Boolean GetIsMergeAllEnabled(System.String bstrCellStyle)
    {
      Type oType = m_oThis.GetType();
      object[] oParams = new object[] {bstrCellStyle};
      object oResult = oType.InvokeMember("GetIsMergeAllEnabled", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oParams);
      return (System.Boolean)oResult;
        }

    public virtual void EnableMergeAll(System.String bstrCellStyle, System.Boolean bEnable)
    {
      Type oType = m_oThis.GetType();
      object[] oParams = new object[] {bstrCellStyle, bEnable};
      // bEnable is a plain input, unlike the ref boolean in SetBackgroundColorNone.
      object oResult = oType.InvokeMember("EnableMergeAll", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oParams);
    }

    public virtual ACAD_LWEIGHT GetGridLineWeight2(System.String bstrCellStyle, AcGridLineType gridLineType)
    {
      Type oType = m_oThis.GetType();
      object[] oParams = new object[] {bstrCellStyle, gridLineType};
      // The line weight comes back unboxed to ACAD_LWEIGHT, under the same rule as the other enum
      // casts.
      object oResult = oType.InvokeMember("GetGridLineWeight2", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oParams);
      return (ACAD_LWEIGHT)oResult;
        }

    public virtual void SetGridLineWeight2(System.String bstrCellStyle, AcGridLineType gridLineTypes, ACAD_LWEIGHT Lineweight)
    {
      Type oType = m_oThis.GetType();
      object[] oParams = new object[] {bstrCellStyle, gridLineTypes, Lineweight};
      // The per-cell-style grid setters take AcGridLineType, while the per-row-type grid setters
      // further down take System.Int32 for the grid line types.
      object oResult = oType.InvokeMember("SetGridLineWeight2", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oParams);
    }

    public virtual AcadAcCmColor GetGridColor2(System.String bstrCellStyle, AcGridLineType gridLineType)
    {
      Type oType = m_oThis.GetType();
      object[] oParams = new object[] {bstrCellStyle, gridLineType};
      object oResult = oType.InvokeMember("GetGridColor2", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oParams);
      return new AcadAcCmColor(oResult);
        }

    public virtual void SetGridColor2(System.String bstrCellStyle, AcGridLineType gridLineTypes, AcadAcCmColor pColor)
    {
      Type oType = m_oThis.GetType();
      // The color is unwrapped to its handle, the same way as in SetColor2.
      object[] oParams = new object[] {bstrCellStyle, gridLineTypes, pColor.MirilixInteropHandle};
      object oResult = oType.InvokeMember("SetGridColor2", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oParams);
    }

    public virtual System.Boolean GetGridVisibility2(System.String bstrCellStyle, AcGridLineType gridLineType)
    {
      Type oType = m_oThis.GetType();
      object[] oParams = new object[] {bstrCellStyle, gridLineType};
      object oResult = oType.InvokeMember("GetGridVisibility2", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oParams);
      return (System.Boolean)oResult;
        }

    public virtual void SetGridVisibility2(System.String bstrCellStyle, AcGridLineType gridLineTypes, System.Boolean bValue)
    {
      Type oType = m_oThis.GetType();
      object[] oParams = new object[] {bstrCellStyle, gridLineTypes, bValue};
      object oResult = oType.InvokeMember("SetGridVisibility2", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oParams);
    }

    public virtual void SetTemplateId(System.Int64 val, AcMergeCellStyleOption option)
    {
      Type oType = m_oThis.GetType();
      object[] oParams = new object[] {val, option};
      // Unlike the TemplateId property setter, this method also passes the merge option to the
      // wrapped object.
      object oResult = oType.InvokeMember("SetTemplateId", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oParams);
    }

    public virtual void GetXData(System.String AppName, out object XDataType, out object XDataValue)
    {
      // Both out values start as null, so everything the caller receives comes from the callee's
      // writes into slots 1 and 2.
      XDataType = null;
      XDataValue = null;
      Type oType = m_oThis.GetType();
      object[] oParams = new object[] {AppName, XDataType, XDataValue};
      System.Reflection.ParameterModifier osParamMods = new System.Reflection.ParameterModifier(3);
      osParamMods[1] = true;
      osParamMods[2] = true;
      System.Reflection.ParameterModifier[] oParamMods = new[]{osParamMods};

      oType.InvokeMember("GetXData", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oParams, oParamMods, System.Globalization.CultureInfo.CurrentCulture, null);
            // No cast is applied, so the caller gets whatever objects the wrapped object wrote, in
            // whatever shape it chose.
            XDataType = oParams[1];
      XDataValue = oParams[2];
    }

    public virtual void SetXData(object XDataType, object XDataValue)
    {
      Type oType = m_oThis.GetType();
      object[] oParams = new object[] {XDataType, XDataValue};
      // Both values are passed through untouched. They are not unwrapped even if they are wrapper
      // instances.
      object oResult = oType.InvokeMember("SetXData", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oParams);
    }

    public virtual void Delete()
    {
      Type oType = m_oThis.GetType();
      // An empty argument array makes this a call with no arguments. Delete and Erase are
      // forwarded as separate, distinct method names.
      object[] oParams = new object[0];
      object oResult = oType.InvokeMember("Delete", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oParams);
    }

    public virtual AcadDictionary GetExtensionDictionary()
    {
      Type oType = m_oThis.GetType();
      object[] oParams = new object[0];
      object oResult = oType.InvokeMember("GetExtensionDictionary", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oParams);
      // Every call wraps the result in a new AcadDictionary instance.
      return new AcadDictionary(oResult);
    }

    public virtual void Erase()
    {
      Type oType = m_oThis.GetType();
      object[] oParams = new object[0];
      object oResult = oType.InvokeMember("Erase", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oParams);
    }

    /// <summary>
    /// The row-type getters take an AcRowType, and the matching setters take System.Int32. The int
    /// is sent to the wrapped object unchanged.
    /// </summary>
    public virtual System.String GetTextStyle(AcRowType rowType)
    {
      Type oType = m_oThis.GetType();
      object[] oParams = new object[] {rowType};
      object oResult = oType.InvokeMember("GetTextStyle", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oParams);
      return (System.String)oResult;
        }

    public virtual void SetTextStyle(System.Int32 rowTypes, System.String bstrName)
    {
      Type oType = m_oThis.GetType();
      object[] oParams = new object[] {rowTypes, bstrName};
      object oResult = oType.InvokeMember("SetTextStyle", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oParams);
    }

    public virtual System.Double GetTextHeight(AcRowType rowType)
    {
      Type oType = m_oThis.GetType();
      object[] oParams = new object[] {rowType};
      object oResult = oType.InvokeMember("GetTextHeight", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oParams);
      return (System.Double)oResult;
        }

    public virtual void SetTextHeight(System.Int32 rowTypes, System.Double TextHeight)
    {
      Type oType = m_oThis.GetType();
      object[] oParams = new object[] {rowTypes, TextHeight};
      object oResult = oType.InvokeMember("SetTextHeight", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oParams);
    }

    public virtual AcCellAlignment GetAlignment(AcRowType rowType)
    {
      Type oType = m_oThis.GetType();
      object[] oParams = new object[] {rowType};
      object oResult = oType.InvokeMember("GetAlignment", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oParams);
      // The value is unboxed to AcCellAlignment, the same enum that GetAlignment2 returns for a
      // named cell style.
      return (AcCellAlignment)oResult;
        }

    public virtual void SetAlignment(System.Int32 rowTypes, AcCellAlignment cellAlignment)
    {
      Type oType = m_oThis.GetType();
      object[] oParams = new object[] {rowTypes, cellAlignment};
      object oResult = oType.InvokeMember("SetAlignment", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oParams);
    }

    public virtual AcadAcCmColor GetColor(AcRowType rowType)
    {
      Type oType = m_oThis.GetType();
      object[] oParams = new object[] {rowType};
      object oResult = oType.InvokeMember("GetColor", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oParams);
      // Returns a new color wrapper for each call, as GetColor2 does.
      return new AcadAcCmColor(oResult);
        }

    public virtual void SetColor(System.Int32 rowTypes, AcadAcCmColor pColor)
    {
      Type oType = m_oThis.GetType();
      // The color is unwrapped to its handle before the call, so a null pColor throws here.
      object[] oParams = new object[] {rowTypes, pColor.MirilixInteropHandle};
      object oResult = oType.InvokeMember("SetColor", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oParams);
    }

    public virtual AcadAcCmColor GetBackgroundColor(AcRowType rowType)
    {
      Type oType = m_oThis.GetType();
      object[] oParams = new object[] {rowType};
      object oResult = oType.InvokeMember("GetBackgroundColor", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oParams);
      return new AcadAcCmColor(oResult);
        }

    public virtual void SetBackgroundColor(System.Int32 rowTypes, AcadAcCmColor pColor)
    {
      Type oType = m_oThis.GetType();
      object[] oParams = new object[] {rowTypes, pColor.MirilixInteropHandle};
      object oResult = oType.InvokeMember("SetBackgroundColor", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oParams);
    }

    public virtual System.Boolean GetBackgroundColorNone(AcRowType rowType)
    {
      Type oType = m_oThis.GetType();
      object[] oParams = new object[] {rowType};
      object oResult = oType.InvokeMember("GetBackgroundColorNone", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oParams);
      return (System.Boolean)oResult;
        }

    /// <summary>
    /// Unlike the other setters, the boolean is a ref parameter. Its value is sent in slot 1, and
    /// whatever the wrapped object leaves in that slot is copied back into bValue.
    /// </summary>
    public virtual void SetBackgroundColorNone(System.Int32 rowTypes, ref System.Boolean bValue)
    {
      Type oType = m_oThis.GetType();
      object[] oParams = new object[] {rowTypes, bValue};
      System.Reflection.ParameterModifier osParamMods = new System.Reflection.ParameterModifier(2);
      // Only slot 1 is by-reference. The row types in slot 0 go in by value.
      osParamMods[1] = true;
      System.Reflection.ParameterModifier[] oParamMods = new[]{osParamMods};

      oType.InvokeMember("SetBackgroundColorNone", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oParams, oParamMods, System.Globalization.CultureInfo.CurrentCulture, null);
            // A null left in the slot would make this unboxing throw NullReferenceException.
            bValue = (System.Boolean )oParams[1];
    }

    public virtual ACAD_LWEIGHT GetGridLineWeight(AcGridLineType gridLineType, AcRowType rowType)
    {
      Type oType = m_oThis.GetType();
      object[] oParams = new object[] {gridLineType, rowType};
      object oResult = oType.InvokeMember("GetGridLineWeight", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oParams);
      // The grid line type comes first and the row type second, the reverse of the per-cell-style
      // overloads, which put the style name first.
      return (ACAD_LWEIGHT)oResult;
        }

    public virtual void SetGridLineWeight(System.Int32 gridLineTypes, System.Int32 rowTypes, ACAD_LWEIGHT Lineweight)
    {
      Type oType = m_oThis.GetType();
      object[] oParams = new object[] {gridLineTypes, rowTypes, Lineweight};
      // Both the grid line types and the row types travel as ints, and this wrapper does not check
      // their combinations.
      object oResult = oType.InvokeMember("SetGridLineWeight", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oParams);
    }

    public virtual AcadAcCmColor GetGridColor(AcGridLineType gridLineType, AcRowType rowType)
    {
      Type oType = m_oThis.GetType();
      object[] oParams = new object[] {gridLineType, rowType};
      object oResult = oType.InvokeMember("GetGridColor", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oParams);
      return new AcadAcCmColor(oResult);
        }

    public virtual void SetGridColor(System.Int32 gridLineTypes, System.Int32 rowTypes, AcadAcCmColor pColor)
    {
      Type oType = m_oThis.GetType();
      object[] oParams = new object[] {gridLineTypes, rowTypes, pColor.MirilixInteropHandle};
      // A null pColor throws before the call, as in SetColor.
      object oResult = oType.InvokeMember("SetGridColor", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oParams);
    }

    public virtual System.Boolean GetGridVisibility(AcGridLineType gridLineType, AcRowType rowType)
    {
      Type oType = m_oThis.GetType();
      object[] oParams = new object[] {gridLineType, rowType};
      object oResult = oType.InvokeMember("GetGridVisibility", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oParams);
      return (System.Boolean)oResult;
        }

    public virtual void SetGridVisibility(System.Int32 gridLineTypes, System.Int32 rowTypes, System.Boolean bValue)
    {
      Type oType = m_oThis.GetType();
      object[] oParams = new object[] {gridLineTypes, rowTypes, bValue};
      // Visibility is passed as a plain boolean input.
      object oResult = oType.InvokeMember("SetGridVisibility", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oParams);
    }

    public virtual void GetDataType(AcRowType rowType, out AcValueDataType pDataType, out AcValueUnitType pUnitType)
    {
      // Same defaults and by-reference handling as GetDataType2, but keyed by an AcRowType value
      // instead of a cell style name.
      pDataType = AcValueDataType.acUnknownDataType;
      pUnitType = AcValueUnitType.acUnitless;
      Type oType = m_oThis.GetType();
      object[] oParams = new object[] {rowType, pDataType, pUnitType};
      System.Reflection.ParameterModifier osParamMods = new System.Reflection.ParameterModifier(3);
      osParamMods[1] = true;
      osParamMods[2] = true;
      System.Reflection.ParameterModifier[] oParamMods = new[]{osParamMods};

      // After this call, slots 1 and 2 hold the callee's values, or the defaults above if it wrote
      // nothing.
      oType.InvokeMember("GetDataType", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oParams, oParamMods, System.Globalization.CultureInfo.CurrentCulture, null);
            pDataType = (AcValueDataType)oParams[1];
      pUnitType = (AcValueUnitType)oParams[2];
    }

    public virtual void SetDataType(System.Int32 rowTypes, AcValueDataType nDataType, AcValueUnitType nUnitType)
    {
      Type oType = m_oThis.GetType();
      object[] oParams = new object[] {rowTypes, nDataType, nUnitType};
      object oResult = oType.InvokeMember("SetDataType", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oParams);
    }

    public virtual System.String GetFormat(AcRowType rowType)
    {
      Type oType = m_oThis.GetType();
      object[] oParams = new object[] {rowType};
      object oResult = oType.InvokeMember("GetFormat", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oParams);
      // Here the format comes back as the return value, while GetFormat2 returns it through an out
      // parameter.
      return (System.String)oResult;
        }

    public virtual void SetFormat(System.Int32 rowTypes, System.String val)
    {
      Type oType = m_oThis.GetType();
      object[] oParams = new object[] {rowTypes, val};
      object oResult = oType.InvokeMember("SetFormat", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oParams);
    }

    public virtual void CreateCellStyle(System.String bstrCellStyle)
    {
      Type oType = m_oThis.GetType();
      object[] oParams = new object[] {bstrCellStyle};
      // The new cell style's name is passed as given. This wrapper does not check for duplicates;
      // GetUniqueCellStyleName can supply a free name.
      object oResult = oType.InvokeMember("CreateCellStyle", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oParams);
    }

    public virtual void CreateCellStyleFromStyle(System.String bstrCellStyle, System.String bstrSourceCellStyle)
    {
      Type oType = m_oThis.GetType();
      object[] oParams = new object[] {bstrCellStyle, bstrSourceCellStyle};
      // The new style name comes first and the source style name second.
      object oResult = oType.InvokeMember("CreateCellStyleFromStyle", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oParams);
    }

    public virtual void RenameCellStyle(System.String bstrOldName, System.String bstrNewName)
    {
      Type oType = m_oThis.GetType();
      object[] oParams = new object[] {bstrOldName, bstrNewName};
      object oResult = oType.InvokeMember("RenameCellStyle", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oParams);
    }

    public virtual void DeleteCellStyle(System.String bstrCellStyle)
    {
      Type oType = m_oThis.GetType();
      object[] oParams = new object[] {bstrCellStyle};
      // The style name goes in as given. GetIsCellStyleInUse can be asked first whether any cell
      // still refers to it.
      object oResult = oType.InvokeMember("DeleteCellStyle", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oParams);
    }

    public virtual System.String GetUniqueCellStyleName(System.String pszBaseName)
    {
      Type oType = m_oThis.GetType();
      object[] oParams = new object[] {pszBaseName};
      object oResult = oType.InvokeMember("GetUniqueCellStyleName", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oParams);
      // Returns whatever name the wrapped object derives from the base name, cast to string.
      return (System.String)oResult;
        }

    public virtual System.Boolean GetIsCellStyleInUse(System.String pszCellStyle)
    {
      Type oType = m_oThis.GetType();
      object[] oParams = new object[] {pszCellStyle};
      object oResult = oType.InvokeMember("GetIsCellStyleInUse", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oParams);
      return (System.Boolean)oResult;
        }

    public virtual void GetCellStyles(ref System.Object cellStylesArray)
    {
      Type oType = m_oThis.GetType();
      // The array is inferred as object[] because cellStylesArray is typed object. The caller's
      // current value is sent in slot 0.
      object[] oParams = new[] {cellStylesArray};
      System.Reflection.ParameterModifier osParamMods = new System.Reflection.ParameterModifier(1);
      // Marking the only slot as by-reference lets the callee replace the value, and that
      // replacement is what the caller gets back.
      osParamMods[0] = true;
      System.Reflection.ParameterModifier[] oParamMods = new[]{osParamMods};

      oType.InvokeMember("GetCellStyles", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oParams, oParamMods, System.Globalization.CultureInfo.CurrentCulture, null);
            // The caller's variable is overwritten with whatever the callee left in slot 0, which
            // is null if that is what it wrote.
            cellStylesArray = (System.Object)oParams[0];
    }

    public virtual System.Int64 GetTextStyleId(System.String bstrCellStyle)
    {
      Type oType = m_oThis.GetType();
      object[] oParams = new object[] {bstrCellStyle};
      object oResult = oType.InvokeMember("GetTextStyleId", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oParams);
      // Unboxing requires a boxed long, like ObjectID.
      return (System.Int64)oResult;
        }

    public virtual void SetTextStyleId(System.String bstrCellStyle, System.Int64 val)
    {
      Type oType = m_oThis.GetType();
      object[] oParams = new object[] {bstrCellStyle, val};
      object oResult = oType.InvokeMember("SetTextStyleId", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oParams);
    }

    public virtual System.Double GetTextHeight2(System.String bstrCellStyle)
    {
      Type oType = m_oThis.GetType();
      object[] oParams = new object[] {bstrCellStyle};
      object oResult = oType.InvokeMember("GetTextHeight2", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oParams);
      // Per cell style. GetTextHeight above works per row type.
      return (System.Double)oResult;
        }

    public virtual void SetTextHeight2(System.String bstrCellStyle, System.Double Height)
    {
      Type oType = m_oThis.GetType();
      object[] oParams = new object[] {bstrCellStyle, Height};
      object oResult = oType.InvokeMember("SetTextHeight2", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oParams);
    }

    #endregion
        public virtual System.String ToString()
    {
      Type oType = m_oThis.GetType();
      object[] oParams = new object[0];
      // Forwards to the wrapped object's own ToString, so the text comes from that object and not
      // from this wrapper.
      object oResult = oType.InvokeMember("ToString", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oParams);
      return (System.String)oResult;
        }
    public virtual System.Object GetLifetimeService()
    {
      Type oType = m_oThis.GetType();
      object[] oParams = new object[0];
      // The lifetime object is returned raw, without a wrapper.
      object oResult = oType.InvokeMember("GetLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oParams);
      return oResult;
        }
    public virtual System.Object InitializeLifetimeService()
    {
      Type oType = m_oThis.GetType();
      object[] oParams = new object[0];
      // Also forwarded and returned raw.
      object oResult = oType.InvokeMember("InitializeLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oParams);
      return oResult;
        }
    public virtual System.Runtime.Remoting.ObjRef CreateObjRef(System.Type requestedType)
    {
      Type oType = m_oThis.GetType();
      object[] oParams = new object[] {requestedType};
      // The requested type is passed through as is, and the result is cast to ObjRef. A null
      // result gives null.
      object oResult = oType.InvokeMember("CreateObjRef", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oParams);
      return (System.Runtime.Remoting.ObjRef)oResult;
        }
    /// <summary>
    /// Unlike ==, this asks the wrapped object. An AcadTableStyle argument is replaced by the
    /// handle it holds.
    /// </summary>
    public virtual System.Boolean Equals(System.Object obj)
    {
      Type oType = m_oThis.GetType();
      object[] oParams = new[] {obj is AcadTableStyle ? ((AcadTableStyle)obj).MirilixInteropHandle : obj};
      object oResult = oType.InvokeMember("Equals", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oParams);
      // A non-bool result throws InvalidCastException, and a null result throws
      // NullReferenceException.
      return (System.Boolean)oResult;
        }
    /// <summary>
    /// The hash is the wrapped object's, not derived from the MirilixInteropHandle reference that
    /// == compares.
    /// </summary>
    public virtual System.Int32 GetHashCode()
    {
      Type oType = m_oThis.GetType();
      object[] oParams = new object[0];
      object oResult = oType.InvokeMember("GetHashCode", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oParams);
      // The wrapped object's hash is returned, so wrappers around the same handle agree with each
      // other.
      return (System.Int32)oResult;
        }
    public virtual System.Type GetType()
    {
      // m_oThis is typed object, so this call resolves to object.GetType and not to this method.
      // The result of the invoked GetType is then cast and returned.
      Type oType = m_oThis.GetType();
      object[] oParams = new object[0];
      object oResult = oType.InvokeMember("GetType", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oParams);
      return (System.Type)oResult;
        }    }

}
