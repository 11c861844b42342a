/*
 * Wraps a late-bound section entity object so callers get typed properties and methods instead of
 * writing reflection calls. Most members take the wrapped object held in m_oThis, look up its
 * runtime type and call Type.InvokeMember with the same member name, passing arguments in an
 * object array and then casting, wrapping or returning the result raw. Wrapper arguments such as
 * colors and entities are unwrapped to their MirilixInteropHandle before being passed on. Methods
 * with out parameters mark those array slots as by-reference with a ParameterModifier and read the
 * values back from the same array after the call. Equality through == compares handles, and the
 * Modified event goes to a provider created lazily from the handle.
 */
namespace Mirilix.Interop.acad
{
  
  using System;
  using System.Reflection;
  using System.Runtime.InteropServices;
  
  /// <summary>
  /// The Guid attribute gives the class a fixed COM class identifier, and ComSourceInterfaces
  /// declares IAcadObjectEvents as its source event interface; the Modified event below is the
  /// member that matches that interface.
  /// </summary>
  [System.Runtime.InteropServices.GuidAttribute("2AC7454A-258E-4661-B888-317A6112745B")]
  [System.Runtime.InteropServices.ComSourceInterfaces(typeof(IAcadObjectEvents))]
  public class AcadSection : InteropMirilixBase, IAcadSection2, IAcadSection, IAcadEntity, IAcadObject, IAcadObjectEvents_Event
  {
    
    #region Class Members
	
    /// <summary>
    /// The wrapped object that forwarded calls are made on. The constructor sets it and
    /// MirilixInteropHandle can replace it. Nothing here checks it for null, so a null handle makes
    /// the first forwarded call throw NullReferenceException at m_oThis.GetType().
    /// </summary>
    private object m_oThis;
	
    #endregion
    
    #region Events Code

    //Event Provider
    private IAcadObjectEvents_EventProvider m_oEventProvider;

    //Event Provider Property
    public IAcadObjectEvents_EventProvider EventProvider
    {
      get
      {
        // The provider is created on first access from whatever m_oThis holds at that moment and
        // is kept afterwards. Replacing the handle later through MirilixInteropHandle therefore
        // leaves the provider bound to the old object.
        if (m_oEventProvider == null)
        {
          m_oEventProvider = new IAcadObjectEvents_EventProvider(m_oThis);
        }

        return m_oEventProvider;
      }
    }  

    //Event
    public event IAcadObjectEvents_ModifiedEventHandler Modified
    {
      add
      {
        // The first add or remove goes through EventProvider, so subscribing is what causes the
        // provider to be created.
        EventProvider.Modified += value;
      }
      remove
      {
        EventProvider.Modified -= value;
      }
    }

    #endregion

    #region Casting Operators

    //Convert ObjectWrapper to AcadSection
    public static explicit operator AcadSection(ObjectWrapper obj)
    {
      // Builds a fresh wrapper around obj.Value on every cast. Two casts of the same ObjectWrapper
      // give distinct instances, which compare equal with == when Value returns the same object
      // both times. A null obj throws NullReferenceException when Value is read.
      return new AcadSection(obj.Value);
    }

    //Comparison Operator
    public static bool operator ==(AcadSection a, AcadSection b)
    {
      // If both are null, or both are same instance, return true.
      if (System.Object.ReferenceEquals(a, b))
      {
        return true;
      }

      // If one is null, but not both, return false.
      if (((object)a == null) || ((object)b == null))
      {
        // Reached only when exactly one side is null, because the reference check above already
        // returned true when both are null.
        return false;
      }

      // Both operands are typed object, so this is reference equality on the handles. Two wrappers
      // built around the same handle object are equal. Wrappers around different handle objects
      // are unequal, even if the wrapped objects' own Equals would say otherwise.
      return a.MirilixInteropHandle == b.MirilixInteropHandle;
    }

    public static bool operator !=(AcadSection a, AcadSection b)
    {
      // Written as the negation of ==, so the two operators always agree, including in the null
      // cases.
      return !(a == b);
    }
    #endregion

    #region Constructor

    //Constructor
    public AcadSection(object acadObjectHandle)
       : base(acadObjectHandle)
    {
      // The same handle goes to the base constructor and is kept here; the MirilixInteropHandle
      // setter later changes only this field.
      m_oThis = acadObjectHandle; 
    }

    #endregion
    
    #region Properties
    
    public virtual string Handle
    {
      get
      {
        Type T = m_oThis.GetType();
        // This is the pattern for most properties below. The member is resolved by name at run
        // time on the wrapped object's type on every call. A misspelled or missing member
        // therefore fails only when the property is used, with an exception from InvokeMember.
        object retObj = T.InvokeMember("Handle",BindingFlags.GetProperty,null,m_oThis,null);
        
        // The cast to string accepts null, so a null result passes through as null instead of
        // throwing.
        return (string)retObj;
      }
    }

    public virtual string ObjectName
    {
      get
      {
        Type T = m_oThis.GetType();
        object retObj = T.InvokeMember("ObjectName",BindingFlags.GetProperty,null,m_oThis,null);
        
        return (string)retObj;
      }
    }

    public virtual long ObjectID
    {
      get
      {
        Type T = m_oThis.GetType();
        object retObj = T.InvokeMember("ObjectID",BindingFlags.GetProperty,null,m_oThis,null);
        
        // Unboxing requires retObj to be exactly a boxed long. A boxed int or any other numeric
        // type throws InvalidCastException, and null throws NullReferenceException.
        return (long)retObj;
      }
    }

    public virtual object Application
    {
      get
      {
        Type T = m_oThis.GetType();
        object retObj = T.InvokeMember("Application",BindingFlags.GetProperty,null,m_oThis,null);
        
        // Returned as the raw object without a wrapper, unlike Database below.
        return retObj;
      }
    }

    public virtual AcadDatabase Database
    {
      get
      {
        Type T = m_oThis.GetType();
        object retObj = T.InvokeMember("Database",BindingFlags.GetProperty,null,m_oThis,null);
        
        // A new AcadDatabase wrapper is built on every read, so two reads give two different
        // wrapper instances.
        return new AcadDatabase(retObj);
      }
    }

    public virtual bool HasExtensionDictionary
    {
      get
      {
        Type T = m_oThis.GetType();
        object retObj = T.InvokeMember("HasExtensionDictionary",BindingFlags.GetProperty,null,m_oThis,null);
        
        // The bool unboxing throws if the call returns null. GetExtensionDictionary further down
        // is the member that actually fetches the dictionary.
        return (bool)retObj;
      }
    }

    public virtual long OwnerID
    {
      get
      {
        Type T = m_oThis.GetType();
        object retObj = T.InvokeMember("OwnerID",BindingFlags.GetProperty,null,m_oThis,null);
        
        return (long)retObj;
      }
    }

    public virtual object Document
    {
      get
      {
        Type T = m_oThis.GetType();
        object retObj = T.InvokeMember("Document",BindingFlags.GetProperty,null,m_oThis,null);
        
        return retObj;
      }
    }

    public virtual AcadAcCmColor TrueColor
    {
      get
      {
        Type T = m_oThis.GetType();
        object retObj = T.InvokeMember("TrueColor",BindingFlags.GetProperty,null,m_oThis,null);
        
        // Each read wraps the returned color object in a new AcadAcCmColor.
        return new AcadAcCmColor(retObj);
      }
      set
      {
        Type T = m_oThis.GetType();
        // The setter passes the color's handle, not the wrapper. A null value throws
        // NullReferenceException here, before the wrapped object is called.
        object retObj = T.InvokeMember("TrueColor", BindingFlags.SetProperty, null, m_oThis, new object[]{value.MirilixInteropHandle});
      }
    }

    public virtual string Layer
    {
      get
      {
        Type T = m_oThis.GetType();
        object retObj = T.InvokeMember("Layer",BindingFlags.GetProperty,null,m_oThis,null);
        
        return (string)retObj;
      }
      set
      {
        Type T = m_oThis.GetType();
        // Setters pass the value as the only element of the argument array and discard whatever
        // InvokeMember returns.
        object retObj = T.InvokeMember("Layer", BindingFlags.SetProperty, null, m_oThis, new object[]{value});
      }
    }

    public virtual string Linetype
    {
      get
      {
        Type T = m_oThis.GetType();
        object retObj = T.InvokeMember("Linetype",BindingFlags.GetProperty,null,m_oThis,null);
        
        return (string)retObj;
      }
      set
      {
        Type T = m_oThis.GetType();
        object retObj = T.InvokeMember("Linetype", BindingFlags.SetProperty, null, m_oThis, new object[]{value});
      }
    }

    public virtual double LinetypeScale
    {
      get
      {
        Type T = m_oThis.GetType();
        object retObj = T.InvokeMember("LinetypeScale",BindingFlags.GetProperty,null,m_oThis,null);
        
        return (double)retObj;
      }
      set
      {
        Type T = m_oThis.GetType();
        object retObj = T.InvokeMember("LinetypeScale", BindingFlags.SetProperty, null, m_oThis, new object[]{value});
      }
    }

    public virtual bool Visible
    {
      get
      {
        Type T = m_oThis.GetType();
        object retObj = T.InvokeMember("Visible",BindingFlags.GetProperty,null,m_oThis,null);
        
        return (bool)retObj;
      }
      set
      {
        Type T = m_oThis.GetType();
        object retObj = T.InvokeMember("Visible", BindingFlags.SetProperty, null, m_oThis, new object[]{value});
      }
    }

    public virtual string PlotStyleName
    {
      get
      {
        Type T = m_oThis.GetType();
        object retObj = T.InvokeMember("PlotStyleName",BindingFlags.GetProperty,null,m_oThis,null);
        
        return (string)retObj;
      }
      set
      {
        Type T = m_oThis.GetType();
        object retObj = T.InvokeMember("PlotStyleName", BindingFlags.SetProperty, null, m_oThis, new object[]{value});
      }
    }

    public virtual ACAD_LWEIGHT Lineweight
    {
      get
      {
        Type T = m_oThis.GetType();
        object retObj = T.InvokeMember("Lineweight",BindingFlags.GetProperty,null,m_oThis,null);
        
        // Unboxing to an enum accepts a boxed value of that enum or of its underlying integer
        // type. Any other boxed type throws InvalidCastException.
        return (ACAD_LWEIGHT)retObj;
      }
      set
      {
        Type T = m_oThis.GetType();
        object retObj = T.InvokeMember("Lineweight", BindingFlags.SetProperty, null, m_oThis, new object[]{value});
      }
    }

    public virtual string EntityTransparency
    {
      get
      {
        Type T = m_oThis.GetType();
        object retObj = T.InvokeMember("EntityTransparency",BindingFlags.GetProperty,null,m_oThis,null);
        
        return (string)retObj;
      }
      set
      {
        Type T = m_oThis.GetType();
        object retObj = T.InvokeMember("EntityTransparency", BindingFlags.SetProperty, null, m_oThis, new object[]{value});
      }
    }

    public virtual AcadHyperlinks Hyperlinks
    {
      get
      {
        Type T = m_oThis.GetType();
        object retObj = T.InvokeMember("Hyperlinks",BindingFlags.GetProperty,null,m_oThis,null);
        
        // Like Database, this builds a new wrapper around the returned collection object on every
        // read.
        return new AcadHyperlinks(retObj);
      }
    }

    public virtual string Material
    {
      get
      {
        Type T = m_oThis.GetType();
        object retObj = T.InvokeMember("Material",BindingFlags.GetProperty,null,m_oThis,null);
        
        return (string)retObj;
      }
      set
      {
        Type T = m_oThis.GetType();
        object retObj = T.InvokeMember("Material", BindingFlags.SetProperty, null, m_oThis, new object[]{value});
      }
    }

    public virtual string EntityName
    {
      get
      {
        Type T = m_oThis.GetType();
        object retObj = T.InvokeMember("EntityName",BindingFlags.GetProperty,null,m_oThis,null);
        
        return (string)retObj;
      }
    }

    public virtual int EntityType
    {
      get
      {
        Type T = m_oThis.GetType();
        object retObj = T.InvokeMember("EntityType",BindingFlags.GetProperty,null,m_oThis,null);
        
        return (int)retObj;
      }
    }

    public virtual ACAD_COLOR color
    {
      get
      {
        Type T = m_oThis.GetType();
        object retObj = T.InvokeMember("color",BindingFlags.GetProperty,null,m_oThis,null);
        
        return (ACAD_COLOR)retObj;
      }
      set
      {
        Type T = m_oThis.GetType();
        object retObj = T.InvokeMember("color", BindingFlags.SetProperty, null, m_oThis, new object[]{value});
      }
    }

    public virtual string Name
    {
      get
      {
        Type T = m_oThis.GetType();
        object retObj = T.InvokeMember("Name",BindingFlags.GetProperty,null,m_oThis,null);
        
        return (string)retObj;
      }
      set
      {
        Type T = m_oThis.GetType();
        object retObj = T.InvokeMember("Name", BindingFlags.SetProperty, null, m_oThis, new object[]{value});
      }
    }

    public virtual AcSectionState State
    {
      get
      {
        Type T = m_oThis.GetType();
        object retObj = T.InvokeMember("State",BindingFlags.GetProperty,null,m_oThis,null);
        
        // As with Lineweight, the returned value must be a boxed enum value or its underlying
        // integer type.
        return (AcSectionState)retObj;
      }
      set
      {
        Type T = m_oThis.GetType();
        object retObj = T.InvokeMember("State", BindingFlags.SetProperty, null, m_oThis, new object[]{value});
      }
    }

    public virtual object ViewingDirection
    {
      get
      {
        Type T = m_oThis.GetType();
        object retObj = T.InvokeMember("ViewingDirection",BindingFlags.GetProperty,null,m_oThis,null);
        
        // Direction vectors travel as plain objects in both directions. No conversion or shape
        // check happens here, so values are passed through unchanged.
        return retObj;
      }
      set
      {
        Type T = m_oThis.GetType();
        object retObj = T.InvokeMember("ViewingDirection", BindingFlags.SetProperty, null, m_oThis, new object[]{value});
      }
    }

    public virtual object VerticalDirection
    {
      get
      {
        Type T = m_oThis.GetType();
        object retObj = T.InvokeMember("VerticalDirection",BindingFlags.GetProperty,null,m_oThis,null);
        
        return retObj;
      }
      set
      {
        Type T = m_oThis.GetType();
        object retObj = T.InvokeMember("VerticalDirection", BindingFlags.SetProperty, null, m_oThis, new object[]{value});
      }
    }

    public virtual object Normal
    {
      get
      {
        Type T = m_oThis.GetType();
        object retObj = T.InvokeMember("Normal",BindingFlags.GetProperty,null,m_oThis,null);
        
        // Read-only: there is no setter, so only the wrapped object's value is exposed.
        return retObj;
      }
    }

    public virtual bool LiveSectionEnabled
    {
      get
      {
        Type T = m_oThis.GetType();
        object retObj = T.InvokeMember("LiveSectionEnabled",BindingFlags.GetProperty,null,m_oThis,null);
        
        return (bool)retObj;
      }
      set
      {
        Type T = m_oThis.GetType();
        object retObj = T.InvokeMember("LiveSectionEnabled", BindingFlags.SetProperty, null, m_oThis, new object[]{value});
      }
    }

    public virtual int IndicatorTransparency
    {
      get
      {
        Type T = m_oThis.GetType();
        object retObj = T.InvokeMember("IndicatorTransparency",BindingFlags.GetProperty,null,m_oThis,null);
        
        return (int)retObj;
      }
      set
      {
        Type T = m_oThis.GetType();
        object retObj = T.InvokeMember("IndicatorTransparency", BindingFlags.SetProperty, null, m_oThis, new object[]{value});
      }
    }

    public virtual AcadAcCmColor IndicatorFillColor
    {
      get
      {
        Type T = m_oThis.GetType();
        object retObj = T.InvokeMember("IndicatorFillColor",BindingFlags.GetProperty,null,m_oThis,null);
        
        return new AcadAcCmColor(retObj);
      }
      set
      {
        Type T = m_oThis.GetType();
        // As with TrueColor, the setter passes the color's handle rather than the wrapper, and a
        // null value throws before the call.
        object retObj = T.InvokeMember("IndicatorFillColor", BindingFlags.SetProperty, null, m_oThis, new object[]{value.MirilixInteropHandle});
      }
    }

    public virtual double Elevation
    {
      get
      {
        Type T = m_oThis.GetType();
        object retObj = T.InvokeMember("Elevation",BindingFlags.GetProperty,null,m_oThis,null);
        
        return (double)retObj;
      }
      set
      {
        Type T = m_oThis.GetType();
        object retObj = T.InvokeMember("Elevation", BindingFlags.SetProperty, null, m_oThis, new object[]{value});
      }
    }

    public virtual double TopHeight
    {
      get
      {
        Type T = m_oThis.GetType();
        object retObj = T.InvokeMember("TopHeight",BindingFlags.GetProperty,null,m_oThis,null);
        
        return (double)retObj;
      }
      set
      {
        Type T = m_oThis.GetType();
        object retObj = T.InvokeMember("TopHeight", BindingFlags.SetProperty, null, m_oThis, new object[]{value});
      }
    }

    public virtual double BottomHeight
    {
      get
      {
        Type T = m_oThis.GetType();
        object retObj = T.InvokeMember("BottomHeight",BindingFlags.GetProperty,null,m_oThis,null);
        
        return (double)retObj;
      }
      set
      {
        Type T = m_oThis.GetType();
        object retObj = T.InvokeMember("BottomHeight", BindingFlags.SetProperty, null, m_oThis, new object[]{value});
      }
    }

    public virtual int NumVertices
    {
      get
      {
        Type T = m_oThis.GetType();
        object retObj = T.InvokeMember("NumVertices",BindingFlags.GetProperty,null,m_oThis,null);
        
        // This property is read-only. The vertex list itself changes through Vertices, AddVertex
        // and RemoveVertex.
        return (int)retObj;
      }
    }

    public virtual object Vertices
    {
      get
      {
        Type T = m_oThis.GetType();
        object retObj = T.InvokeMember("Vertices",BindingFlags.GetProperty,null,m_oThis,null);
        
        return retObj;
      }
      set
      {
        Type T = m_oThis.GetType();
        object retObj = T.InvokeMember("Vertices", BindingFlags.SetProperty, null, m_oThis, new object[]{value});
      }
    }

    public virtual object Coordinate
    {
      get
      {
        Type T = m_oThis.GetType();
        // The unindexed form passes no arguments. The indexed accessors below pass an index to the
        // same member name.
        object retObj = T.InvokeMember("Coordinate",BindingFlags.GetProperty,null,m_oThis,null);
        
        return retObj;
      }
      set
      {
        Type T = m_oThis.GetType();
        object retObj = T.InvokeMember("Coordinate", BindingFlags.SetProperty, null, m_oThis, new object[]{value});
      }
    }

    public virtual object get_Coordinate(int Index)
    {
      // The index is the only argument of the property get, so the wrapped object resolves it as
      // an indexed property. For example, get_Coordinate(2) becomes a get of Coordinate with
      // argument 2.
      return m_oThis.GetType().InvokeMember("Coordinate",BindingFlags.GetProperty,null,m_oThis,new object[]{Index});
    }

    public virtual void set_Coordinate(int Index, object pVal)
    {
      // For the indexed set, the index comes first and the new value last in the argument array.
      m_oThis.GetType().InvokeMember("Coordinate", BindingFlags.SetProperty, null, m_oThis, new object[]{Index, pVal});
    }

    public virtual AcadSectionSettings Settings
    {
      get
      {
        Type T = m_oThis.GetType();
        object retObj = T.InvokeMember("Settings",BindingFlags.GetProperty,null,m_oThis,null);
        
        // A new AcadSectionSettings wrapper is built on every read around the returned settings
        // object.
        return new AcadSectionSettings(retObj);
      }
    }

    public virtual AcSectionState2 State2
    {
      get
      {
        Type T = m_oThis.GetType();
        object retObj = T.InvokeMember("State2",BindingFlags.GetProperty,null,m_oThis,null);
        
        return (AcSectionState2)retObj;
      }
      set
      {
        Type T = m_oThis.GetType();
        object retObj = T.InvokeMember("State2", BindingFlags.SetProperty, null, m_oThis, new object[]{value});
      }
    }

    public virtual double SliceDepth
    {
      get
      {
        Type T = m_oThis.GetType();
        object retObj = T.InvokeMember("SliceDepth",BindingFlags.GetProperty,null,m_oThis,null);
        
        return (double)retObj;
      }
      set
      {
        Type T = m_oThis.GetType();
        object retObj = T.InvokeMember("SliceDepth", BindingFlags.SetProperty, null, m_oThis, new object[]{value});
      }
    }

    public virtual double SectionPlaneOffset
    {
      get
      {
        Type T = m_oThis.GetType();
        object retObj = T.InvokeMember("SectionPlaneOffset",BindingFlags.GetProperty,null,m_oThis,null);
        
        return (double)retObj;
      }
      set
      {
        Type T = m_oThis.GetType();
        object retObj = T.InvokeMember("SectionPlaneOffset", BindingFlags.SetProperty, null, m_oThis, new object[]{value});
      }
    }


    #endregion

    public virtual object MirilixInteropHandle
    {
      get
      {
        // Exposes the wrapped object itself. This is what == compares and what methods such as
        // GenerateSectionGeometry read from wrapper arguments.
        return m_oThis;
      }
      set
      {
        // Replacing the handle redirects every later forwarded call to the new object. An
        // EventProvider that already exists stays bound to the old one.
        m_oThis = value;
      }
    }

    #region Methods
    
    public virtual void AddVertex(int nIndex, object val)
    {
      // The index comes first and the vertex value second, in the order the wrapped method
      // receives them.
      object[] parameters = new object[]{
               nIndex,
               val};

      Type T = m_oThis.GetType();
      object retObj = T.InvokeMember("AddVertex",BindingFlags.InvokeMethod,null,m_oThis,parameters);
    }

    public virtual void RemoveVertex(int nIndex)
    {
      object[] parameters = new object[]{
               nIndex};

      Type T = m_oThis.GetType();
      object retObj = T.InvokeMember("RemoveVertex",BindingFlags.InvokeMethod,null,m_oThis,parameters);
    }

    public virtual void HitTest(object varPtHit, out bool pHit, out int pSegmentIndex, out object pPtOnSegment, out AcSectionSubItem pSubItem)
    {
      // The out parameters get defaults so they are definitely assigned, and so each by-reference
      // slot of the array below starts with a value.
      pHit = false;
      pSegmentIndex = 0;
      pPtOnSegment = null;
      pSubItem = AcSectionSubItem.acSectionSubItemkNone;

      object[] parameters = new object[]{
               varPtHit,
               pHit,
               pSegmentIndex,
               pPtOnSegment,
               pSubItem};

      // Slots 1 to 4 are marked by-reference for the late-bound call. Slot 0, the hit point, stays
      // input only.
      System.Reflection.ParameterModifier pm1 = new System.Reflection.ParameterModifier(5);
      pm1[1] = true;
      pm1[2] = true;
      pm1[3] = true;
      pm1[4] = true;
      System.Reflection.ParameterModifier[] pma = {pm1};

      Type T = m_oThis.GetType();
      // This InvokeMember overload is the one that takes the ParameterModifier array. The culture
      // affects only type conversions the binder performs.
      object retObj = T.InvokeMember("HitTest",BindingFlags.InvokeMethod,null, m_oThis,parameters,pma,System.Globalization.CultureInfo.CurrentCulture,null);

      // The read-back must come after the call, because only the array elements receive the
      // returned values while the locals still hold their defaults. If a slot is not written, its
      // default comes back: for example, pHit stays false and pSegmentIndex stays 0.
      pHit = (bool)parameters[1];
      pSegmentIndex = (int)parameters[2];
      pPtOnSegment = parameters[3];
      pSubItem = (AcSectionSubItem)parameters[4];
    }

    public virtual void CreateJog(object varPt)
    {
      object[] parameters = new object[]{
               varPt};

      Type T = m_oThis.GetType();
      object retObj = T.InvokeMember("CreateJog",BindingFlags.InvokeMethod,null,m_oThis,parameters);
    }

    public virtual void GenerateSectionGeometry(AcadEntity pEntity, out object pIntersectionBoundaryObjs, out object pIntersectionFillObjs, out object pBackgroudnObjs, out object pForegroudObjs, out object pCurveTangencyObjs)
    {
      pIntersectionBoundaryObjs = null;
      pIntersectionFillObjs = null;
      pBackgroudnObjs = null;
      pForegroudObjs = null;
      pCurveTangencyObjs = null;

      // Slot 0 carries the entity's handle rather than the wrapper, so a null pEntity throws
      // NullReferenceException before the call. Slots 1 to 5 hold the null starting values of the
      // five outputs.
      object[] parameters = new object[]{
               pEntity.MirilixInteropHandle,
               pIntersectionBoundaryObjs,
               pIntersectionFillObjs,
               pBackgroudnObjs,
               pForegroudObjs,
               pCurveTangencyObjs};

      // As in HitTest, only the output slots are marked by-reference, and the leading input stays
      // by-value.
      System.Reflection.ParameterModifier pm1 = new System.Reflection.ParameterModifier(6);
      pm1[1] = true;
      pm1[2] = true;
      pm1[3] = true;
      pm1[4] = true;
      pm1[5] = true;
      System.Reflection.ParameterModifier[] pma = {pm1};

      Type T = m_oThis.GetType();
      object retObj = T.InvokeMember("GenerateSectionGeometry",BindingFlags.InvokeMethod,null, m_oThis,parameters,pma,System.Globalization.CultureInfo.CurrentCulture,null);

      // The five outputs come back as raw objects, without wrapping or casting, in the same order
      // as the out parameters.
      pIntersectionBoundaryObjs = parameters[1];
      pIntersectionFillObjs = parameters[2];
      pBackgroudnObjs = parameters[3];
      pForegroudObjs = parameters[4];
      pCurveTangencyObjs = parameters[5];
    }

    public virtual void GetXData(string AppName, out object XDataType, out object XDataValue)
    {
      XDataType = null;
      XDataValue = null;

      object[] parameters = new object[]{
               AppName,
               XDataType,
               XDataValue};

      // AppName in slot 0 is input only; the type and value results come back through slots 1 and
      // 2.
      System.Reflection.ParameterModifier pm1 = new System.Reflection.ParameterModifier(3);
      pm1[1] = true;
      pm1[2] = true;
      System.Reflection.ParameterModifier[] pma = {pm1};

      Type T = m_oThis.GetType();
      object retObj = T.InvokeMember("GetXData",BindingFlags.InvokeMethod,null, m_oThis,parameters,pma,System.Globalization.CultureInfo.CurrentCulture,null);

      // Both results are returned as plain objects and stay null if the call writes nothing back.
      XDataType = parameters[1];
      XDataValue = parameters[2];
    }

    public virtual void SetXData(object XDataType, object XDataValue)
    {
      // Unlike GetXData, both arguments are inputs, so no ParameterModifier is needed and the
      // plain InvokeMember overload is used.
      object[] parameters = new object[]{
               XDataType,
               XDataValue};

      Type T = m_oThis.GetType();
      object retObj = T.InvokeMember("SetXData",BindingFlags.InvokeMethod,null,m_oThis,parameters);
    }

    public virtual void Delete()
    {
      // An empty array, not null, is passed for a call with no arguments, and the return value is
      // ignored.
      object[] parameters = new object[]{};

      Type T = m_oThis.GetType();
      object retObj = T.InvokeMember("Delete",BindingFlags.InvokeMethod,null,m_oThis,parameters);
    }

    public virtual AcadDictionary GetExtensionDictionary()
    {
      object[] parameters = new object[]{};

      Type T = m_oThis.GetType();
      object retObj = T.InvokeMember("GetExtensionDictionary",BindingFlags.InvokeMethod,null,m_oThis,parameters);
      
      // The returned object goes into a new AcadDictionary without any null check.
      return new AcadDictionary(retObj);
    }

    public virtual void Erase()
    {
      object[] parameters = new object[]{};

      Type T = m_oThis.GetType();
      object retObj = T.InvokeMember("Erase",BindingFlags.InvokeMethod,null,m_oThis,parameters);
    }

    public virtual object ArrayPolar(int NumberOfObjects, double AngleToFill, object CenterPoint)
    {
      object[] parameters = new object[]{
               NumberOfObjects,
               AngleToFill,
               CenterPoint};
      
      Type T = m_oThis.GetType();
      // The created copies are returned as the raw result of the call, unwrapped.
      object retObj = T.InvokeMember("ArrayPolar",BindingFlags.InvokeMethod,null,m_oThis,parameters);

      return retObj;
    }

    public virtual object ArrayRectangular(int NumberOfRows, int NumberOfColumns, int NumberOfLevels, double DistBetweenRows, double DistBetweenCols, double DistBetweenLevels)
    {
      object[] parameters = new object[]{
               NumberOfRows,
               NumberOfColumns,
               NumberOfLevels,
               DistBetweenRows,
               DistBetweenCols,
               DistBetweenLevels};
      
      Type T = m_oThis.GetType();
      // The three counts come first and the three spacings follow, in the parameter order; the
      // result is returned unwrapped.
      object retObj = T.InvokeMember("ArrayRectangular",BindingFlags.InvokeMethod,null,m_oThis,parameters);

      return retObj;
    }

    public virtual void Highlight(bool HighlightFlag)
    {
      object[] parameters = new object[]{
               HighlightFlag};

      Type T = m_oThis.GetType();
      object retObj = T.InvokeMember("Highlight",BindingFlags.InvokeMethod,null,m_oThis,parameters);
    }

    public virtual object Copy()
    {
      object[] parameters = new object[]{};
      
      Type T = m_oThis.GetType();
      // The copy is returned as a raw object, not as a new AcadSection. Pass it to the constructor
      // to use these members on it.
      object retObj = T.InvokeMember("Copy",BindingFlags.InvokeMethod,null,m_oThis,parameters);

      return retObj;
    }

    public virtual void Move(object FromPoint, object ToPoint)
    {
      object[] parameters = new object[]{
               FromPoint,
               ToPoint};

      Type T = m_oThis.GetType();
      object retObj = T.InvokeMember("Move",BindingFlags.InvokeMethod,null,m_oThis,parameters);
    }

    public virtual void Rotate(object BasePoint, double RotationAngle)
    {
      object[] parameters = new object[]{
               BasePoint,
               RotationAngle};

      Type T = m_oThis.GetType();
      object retObj = T.InvokeMember("Rotate",BindingFlags.InvokeMethod,null,m_oThis,parameters);
    }

    public virtual void Rotate3D(object Point1, object Point2, double RotationAngle)
    {
      object[] parameters = new object[]{
               Point1,
               Point2,
               RotationAngle};

      Type T = m_oThis.GetType();
      object retObj = T.InvokeMember("Rotate3D",BindingFlags.InvokeMethod,null,m_oThis,parameters);
    }

    public virtual object Mirror(object Point1, object Point2)
    {
      object[] parameters = new object[]{
               Point1,
               Point2};
      
      Type T = m_oThis.GetType();
      object retObj = T.InvokeMember("Mirror",BindingFlags.InvokeMethod,null,m_oThis,parameters);

      return retObj;
    }

    public virtual object Mirror3D(object Point1, object Point2, object point3)
    {
      object[] parameters = new object[]{
               Point1,
               Point2,
               point3};
      
      Type T = m_oThis.GetType();
      object retObj = T.InvokeMember("Mirror3D",BindingFlags.InvokeMethod,null,m_oThis,parameters);

      return retObj;
    }

    public virtual void ScaleEntity(object BasePoint, double ScaleFactor)
    {
      object[] parameters = new object[]{
               BasePoint,
               ScaleFactor};

      Type T = m_oThis.GetType();
      object retObj = T.InvokeMember("ScaleEntity",BindingFlags.InvokeMethod,null,m_oThis,parameters);
    }

    public virtual void TransformBy(object TransformationMatrix)
    {
      object[] parameters = new object[]{
               TransformationMatrix};

      Type T = m_oThis.GetType();
      object retObj = T.InvokeMember("TransformBy",BindingFlags.InvokeMethod,null,m_oThis,parameters);
    }

    public virtual void Update()
    {
      object[] parameters = new object[]{};

      Type T = m_oThis.GetType();
      object retObj = T.InvokeMember("Update",BindingFlags.InvokeMethod,null,m_oThis,parameters);
    }

    public virtual void GetBoundingBox(out object MinPoint, out object MaxPoint)
    {
      MinPoint = null;
      MaxPoint = null;

      object[] parameters = new object[]{
               MinPoint,
               MaxPoint};

      // Unlike HitTest, both slots are outputs, so slot 0 is marked by-reference as well.
      System.Reflection.ParameterModifier pm1 = new System.Reflection.ParameterModifier(2);
      pm1[0] = true;
      pm1[1] = true;
      System.Reflection.ParameterModifier[] pma = {pm1};

      Type T = m_oThis.GetType();
      object retObj = T.InvokeMember("GetBoundingBox",BindingFlags.InvokeMethod,null, m_oThis,parameters,pma,System.Globalization.CultureInfo.CurrentCulture,null);

      // The corner points come back as raw objects after the call and remain null if nothing is
      // written.
      MinPoint = parameters[0];
      MaxPoint = parameters[1];
    }

    public virtual object IntersectWith(object IntersectObject, AcExtendOption option)
    {
      // IntersectObject is passed through unchanged. The entity argument of
      // GenerateSectionGeometry, by contrast, is unwrapped to its handle first.
      object[] parameters = new object[]{
               IntersectObject,
               option};
      
      Type T = m_oThis.GetType();
      object retObj = T.InvokeMember("IntersectWith",BindingFlags.InvokeMethod,null,m_oThis,parameters);

      return retObj;
    }
    
    public virtual string ToString()
    {
      object[] parameters = new object[]{};
      
      Type T = m_oThis.GetType();
      // Calls through an AcadSection reference reach this method and return the wrapped object's
      // text. Because it is declared virtual rather than override, it hides Object.ToString, so
      // calls through an object reference do not come here.
      object retObj = T.InvokeMember("ToString",BindingFlags.InvokeMethod,null,m_oThis,parameters);

      return (string)retObj;
    }
    
    public virtual object GetLifetimeService()
    {
      object[] parameters = new object[]{};
      
      Type T = m_oThis.GetType();
      // Forwarded by name like the other members, and the result is returned as a plain object.
      object retObj = T.InvokeMember("GetLifetimeService",BindingFlags.InvokeMethod,null,m_oThis,parameters);

      return retObj;
    }
    
    public virtual object InitializeLifetimeService()
    {
      object[] parameters = new object[]{};
      
      Type T = m_oThis.GetType();
      object retObj = T.InvokeMember("InitializeLifetimeService",BindingFlags.InvokeMethod,null,m_oThis,parameters);

      return retObj;
    }
    
    public virtual System.Runtime.Remoting.ObjRef CreateObjRef(System.Type requestedType)
    {
      object[] parameters = new object[]{
               requestedType};
      
      Type T = m_oThis.GetType();
      // The requested type is passed on, and the result is cast to ObjRef; a null result passes
      // through the cast.
      object retObj = T.InvokeMember("CreateObjRef",BindingFlags.InvokeMethod,null,m_oThis,parameters);

      return (System.Runtime.Remoting.ObjRef)retObj;
    }
    
    public virtual bool Equals(object obj)
    {
      // Only AcadSection arguments are unwrapped; wrappers of other types and null are passed
      // unchanged.
      object[] parameters = new object[]{
               obj is AcadSection ? ((AcadSection)obj).MirilixInteropHandle : obj};
      
      Type T = m_oThis.GetType();
      // This forwards to the wrapped object's Equals, another wrapper replaced by its handle. It
      // does not use the handle comparison that == applies.
      object retObj = T.InvokeMember("Equals",BindingFlags.InvokeMethod,null,m_oThis,parameters);

      // The bool cast throws if the wrapped call returns null or a non-bool value.
      return (bool)retObj;
    }
    
    public virtual int GetHashCode()
    {
      object[] parameters = new object[]{};
      
      Type T = m_oThis.GetType();
      // The hash comes from the wrapped object, not from the wrapper instance.
      object retObj = T.InvokeMember("GetHashCode",BindingFlags.InvokeMethod,null,m_oThis,parameters);

      return (int)retObj;
    }
    
    public virtual System.Type GetType()
    {
      object[] parameters = new object[]{};
      
      Type T = m_oThis.GetType();
      // Inside this class m_oThis is typed object, so m_oThis.GetType() here and in the other
      // members calls Object.GetType on the wrapped object, not this method. This method returns
      // whatever the wrapped object's GetType call yields.
      object retObj = T.InvokeMember("GetType",BindingFlags.InvokeMethod,null,m_oThis,parameters);

      return (System.Type)retObj;
    }
    #endregion
  }
}
