/*
 * Tracks the form-side instances created for one repeatable template subform and exposes that
 * subform's instance limits. Its minimum, maximum and initial counts are read straight from the
 * template SubForm through its IRepeatable side. AddInstance builds each new FormDOMElementSubForm
 * and appends it to a private list, and RemoveInstance takes entries out of that list by position.
 * The manager's name is the subform name with an underscore in front, and name comparisons use
 * that form.
 */
using Mirilix.XFA.DOMData;
using Mirilix.XFA.DOMRoots;
using Mirilix.XFA.DOMTemplate;
using Mirilix.XFA.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.XFA.DOMForm
{
  internal class InstanceManager : IInstanceManager, IRepeatable
  {
    /// <summary>
    /// Instances in the order AddInstance appended them; RemoveInstance shifts later entries down
    /// by one.
    /// </summary>
    private IList<FormDOMElementSubForm> subForms = new List<FormDOMElementSubForm>();
    
    public InstanceManager( FormDOMElement parentFormDOMElement, SubForm subForm )
    {
      // subForm is checked before the parent, so when both are null the exception names subForm.
      if( subForm == null )
        throw new ArgumentNullException( "subForm" );

      if( parentFormDOMElement == null )
        throw new ArgumentNullException( "parentFormDOMElement" );

      this.SubForm = subForm;
      this.ParentFormDOMElement = parentFormDOMElement;
    }

    public SubForm SubForm
    {
      get;
      private set;
    }

    public FormDOMElement ParentFormDOMElement
    {
      get;
      private set;
    }

    private IRepeatable Repeatable
    {
      get
      {
        return this.SubForm;
      }
    }

    public int MinInstances
    {
      get
      {
        return this.Repeatable.MinInstances;
      }
    }

    public int MaxInstances
    {
      get
      {
        return this.Repeatable.MaxInstances;
      }
    }

    public int InitialInstances
    {
      get
      {
        return this.Repeatable.InitialInstances;
      }
    }

    public int SubFormCount
    {
      get
      {
        return this.subForms.Count;
      }
    }

    #region FormDOMContent

    internal FormDOMElementSubForm AddInstance( FormDOMElement parent,
      XFAData dataElement, TemplateElement templateElement, int templateElementIndex,
      FormDOM formDOM
    , bool setSOMExpression )
    {
      var subForm = new FormDOMElementSubForm( parent, dataElement, templateElement, templateElementIndex,
      formDOM,
      setSOMExpression );

      this.subForms.Add( subForm );

      return subForm;
    }

    internal FormDOMElement RemoveInstance( int index )
    {
      FormDOMElement removedInstance = null;

      // An index at or past the count returns null and leaves the list unchanged.
      if( index < this.subForms.Count )
      {
        removedInstance = this.subForms[ index ];
        this.subForms.RemoveAt( index );
      }

      return removedInstance;
    }

    #endregion

    internal int CompareNameWithSubForm(string subFormName)
    {
      // The comparison is ordinal, so case-sensitive: with SubForm.Name "item", passing "item"
      // compares "_item" with "_item" and returns 0, while passing "Item" gives a nonzero result.
      return String.CompareOrdinal( (this as IInstanceManager).Name, BuildInstanceManagerName(subFormName) );
    }
    
    #region IInstanceManager

    String IInstanceManager.Name
    {
      get
      {
        return BuildInstanceManagerName( this.SubForm.Name );
      }
    }

    /// <summary>
    /// For example, a subform named "row" yields "_row".
    /// </summary>
    String BuildInstanceManagerName(String subFormName)
    {
      return String.Format("_{0}", subFormName);
    }

    IXFAFormField IInstanceManager.AddInstance()
    {
      throw new NotImplementedException();
    }

    void IInstanceManager.RemoveInstance( IXFAFormField subForm )
    {
      throw new NotImplementedException();
    }

    Int32 IInstanceManager.SubFormCount
    {
      get 
      { 
        return this.SubFormCount; 
      }
    }

    Int32 IInstanceManager.CompareNameWithSubForm( string subFormName )
    {
      return this.CompareNameWithSubForm( subFormName );
    }

    #endregion
  }
}
