/*
 * Holds the parsed source-set tree and drives record navigation over its single data source.
 * Initialize must run first: it checks that the root has exactly one source and builds the
 * DataAccess layer that the navigation handlers move through. Scripting calls arrive by name at
 * InvokeScriptingMethod and are looked up in a table that maps next, previous, first and last to
 * those handlers. Each handler moves the cursor and then raises DataChanged with the record it
 * lands on.
 */
using Mirilix.XFA.DataAccess;
using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.DOMSourceSet;
using Mirilix.XFA.DOMTemplate;
using Mirilix.XFA.SOM;
using System;
using System.Collections.Generic;

namespace Mirilix.XFA.DOMRoots
{
  internal class SourceSetDOM : DOM
  {
    protected delegate void OnLVEventCaller(IEnumerable<String> args);

    #region Fields

    [XFAXMLElement( SourceSetElement.TagName )]
    private SourceSetElement rootSourceSetNode;

    #endregion

    #region Properties

    internal DataAccess.DataAccess DataAccessLayer { get; private set; }

    public override IEnumerable<DOMElement> this[SOMExpression somExpression]
    {
      get
      {
        if(somExpression == null)
          throw new ArgumentException();

        throw new System.NotImplementedException();
      }
    }

    public SourceSetElement RootSourceSetNode
    {
      get
      {
        return rootSourceSetNode;
      }
      set
      {
        rootSourceSetNode = value;
      }
    }

    protected override DOMElement RootDOMElement
    {
      get
      {
        return RootSourceSetNode;
      }
    }

    protected override SOMExpression RootSOMAddress
    {
      get
      {
        return SOMExpression.SourceSetRootNodeName;
      }
    }

    /// <summary>
    /// Builds a new dictionary on each read; because the property is virtual, a subclass can supply
    /// a different name-to-handler table.
    /// </summary>
    protected virtual Dictionary<String, OnLVEventCaller> LVScriptingItems
    {
      get
      {
        return
          new Dictionary<string, OnLVEventCaller>()
            {
              { "next", this.OnNext },
              { "previous", this.OnPrevious },
              { "first", this.OnFirst },
              { "last", this.OnLast }
            };
      }
    }

    #endregion

    #region Events

    public event EventHandler<DataRecord> DataChanged;

    #endregion

    #region Public methods

    /// <summary>
    /// DataAccessLayer is null until Initialize has run, so this handler and the other three would
    /// throw NullReferenceException before then.
    /// </summary>
    public void OnNext( IEnumerable<String> args )
    {
      this.DataAccessLayer.MoveNext();
      this.OnDataChanged( this.DataAccessLayer.CurrentRecord );
    }
    public void OnPrevious( IEnumerable<String> args )
    {
      this.DataAccessLayer.MovePrevious();
      this.OnDataChanged( this.DataAccessLayer.CurrentRecord );
    }
    public void OnFirst( IEnumerable<String> args )
    {
      this.DataAccessLayer.MoveFirst();
      this.OnDataChanged( this.DataAccessLayer.CurrentRecord );
    }
    public void OnLast( IEnumerable<String> args )
    {
      this.DataAccessLayer.MoveLast();
      this.OnDataChanged( this.DataAccessLayer.CurrentRecord );
    }
    #endregion

    #region Private methods

    /// <summary>
    /// The sender is this DOM and the payload is the record now current; nothing is raised when no
    /// handler is attached.
    /// </summary>
    private void OnDataChanged( DataRecord dataRecord )
    {
      if( this.DataChanged != null )
        this.DataChanged( this, dataRecord );
    }
    #endregion

    #region Internal methods

    internal 
     virtual
      void InvokeScriptingMethod( String scriptingMethodName, IEnumerable<String> args )
    {
      // Names must match exactly, since the dictionary uses the default string comparer: "Next"
      // does not match "next" and throws NotImplementedException.
      if( this.LVScriptingItems.ContainsKey( scriptingMethodName ) )
      {
       OnLVEventCaller onScriptingMethod =  this.LVScriptingItems[ scriptingMethodName ];

        if( onScriptingMethod != null )
          onScriptingMethod( args );
      }
      else
        throw new NotImplementedException( String.Format( "LVScripting Method {0}", scriptingMethodName ) );
    }
     #endregion

    #region Object model

    internal void Initialize()
    {
      if( this.RootSourceSetNode.Sources == null )
        throw new ArgumentNullException( "this.RootSourceSetNode.Sources" );

      // A count of zero throws ArgumentException just as two or more does; only Sources[0] is
      // passed to DataAccess.
      if( this.rootSourceSetNode.Sources.Count != 1 )
        throw new ArgumentException( "More than one source object" );

      this.DataAccessLayer = new DataAccess.DataAccess( this.rootSourceSetNode.Sources[ 0 ] );
    }
    #endregion
  }
}
