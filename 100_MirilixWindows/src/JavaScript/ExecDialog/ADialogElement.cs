/*
 * Turns a script-supplied dialog description into a tree of dialog elements and moves values
 * between that tree and script objects. Parse reads the common properties, then builds each child
 * through TryParse, which picks a concrete element from the child's "type" string and passes down
 * the inherited child alignment. After parsing, ProcessEnable, ProcessLoad and ProcessStore walk
 * the tree recursively and match leaf elements to dictionary keys by their ID. Elements call back
 * into script through TryExecuteFunction, which looks up a function by name on the shared monitor
 * object.
 */
extern alias v8;
using v8::Mirilix.JavaScript;
using Mirilix.Core.Utilities.UI.Support;
using Microsoft.ClearScript;
using System;
using System.Collections.Generic;

namespace Mirilix.Windows.JavaScript.ExecDialog
{
    internal abstract class ADialogElement
    {
        /// <summary>
        /// Values are matched by exact, case-sensitive name against the "align_children" string in
        /// Parse, so the member names are part of the script contract.
        /// </summary>
        public enum DialogAlignmentEnum : byte
        {
            align_left,
            align_center,
            align_right,
            align_top,
            align_fill,
            align_distribute,
            align_row,
            align_offscreen,
            align_parent_row
        }

        protected static bool SHOW_DEBUG_GUIDLINES = false;


        #region Instance Data
        protected string m_sName;
        /// <summary>
        /// Filled by Parse in the order of the description's "elements" array; it stays empty for
        /// elements without children.
        /// </summary>
        protected List<DialogControlElement> m_oChildren;
        /// <summary>
        /// Script object whose named properties are looked up as callback functions by
        /// TryExecuteFunction; the same object is handed to every child built in Parse.
        /// </summary>
        protected ScriptObject _monitorObject;
        protected JSDialog m_oDialog;

        /// <summary>
        /// Both sizes stay 0 unless the description supplies them; Parse stores them already scaled
        /// for screen DPI.
        /// </summary>
        protected int m_iWidth;
        protected int m_iHeight;
        /// <summary>
        /// Null at the root, because the root is parsed with no parent alignment; otherwise it
        /// holds the parent's value unless this element sets its own.
        /// </summary>
        protected DialogAlignmentEnum? m_eAlignChildren;
        #endregion

        #region Static Methods

        /// <summary>
        /// Factory for one child description: it creates the element class for the "type" string
        /// and returns that element's own Parse result, for example {type:"ok_cancel"} gives a
        /// result-button element of type OK_Cancel. A missing, non-string or unknown type throws a
        /// Properties error instead of returning false.
        /// </summary>
        private static bool TryParse(ScriptObject pMonitorObj, JSDialog pDialog, ScriptObject pObj, DialogAlignmentEnum? pParentAlignment, out DialogControlElement pElement)
        {
            pElement = null;

            string type = pObj.GetProperty( "type" ) as string;
            if ( type == null )
            {
                throw new JSError( JSErrorEnum.Properties );
            }

            switch ( type )
            {
                case "button":
                    pElement = new DialogButtonElement( pMonitorObj, pDialog );
                    break;
                case "check_box":
                    pElement = new DialogCheckBoxElement( pMonitorObj, pDialog );
                    break;
                case "cluster":
                    pElement = new DialogClusterElement( pMonitorObj, pDialog );
                    break;
                case "edit_text":
                    pElement = new DialogEditTextElement( pMonitorObj, pDialog );
                    break;
                case "gap":
                    pElement = new DialogGapElement( pMonitorObj, pDialog );
                    break;
                case "hier_list_box":
                    pElement = new DialogHierListBoxElement( pMonitorObj, pDialog );
                    break;
                case "image":
                    pElement = new DialogImageElement( pMonitorObj, pDialog );
                    break;
                case "list_box":
                    pElement = new DialogListBoxElement( pMonitorObj, pDialog );
                    break;
                case "ok":
                    pElement = new DialogResultButtonElement( pMonitorObj, pDialog, DialogResultButtonElement.DialogResultButtonTypes.OK );
                    break;
                case "ok_cancel":
                    pElement = new DialogResultButtonElement( pMonitorObj, pDialog, DialogResultButtonElement.DialogResultButtonTypes.OK_Cancel );
                    break;
                case "ok_cancel_other":
                    pElement = new DialogResultButtonElement( pMonitorObj, pDialog, DialogResultButtonElement.DialogResultButtonTypes.OK_Cancel_Other );
                    break;
                case "popup":
                    pElement = new DialogPopupElement( pMonitorObj, pDialog );
                    break;
                case "radio":
                    pElement = new DialogRadioElement( pMonitorObj, pDialog );
                    break;
                case "static_text":
                    pElement = new DialogStaticTextElement( pMonitorObj, pDialog );
                    break;
                case "view":
                    pElement = new DialogViewElement( pMonitorObj, pDialog );
                    break;
            }

            if ( pElement != null )
            {
                return pElement.Parse( pObj, pParentAlignment );
            }
            else
            {
                throw new JSError( JSErrorEnum.Properties );
            }
        }

        #endregion 

        #region Constructors

        /// <summary>
        /// The children list exists from construction, so Children and the Process methods work on
        /// an unparsed element and see it as empty.
        /// </summary>
        public ADialogElement( ScriptObject pMonObject, JSDialog pDialog )
        {
            _monitorObject = pMonObject;
            m_oDialog = pDialog;
            m_oChildren = new List<DialogControlElement>();
        }

        #endregion

        #region Properties

        public string Name
        {
            get
            {
                return m_sName;
            }
        }

        /// <summary>
        /// Returns the live list, so callers that change it change this element's tree.
        /// </summary>
        public List<DialogControlElement> Children
        {
            get
            {
                return m_oChildren;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Returns false for a badly typed width, height or align_children value or a failing
        /// child, but throws for a badly typed name, elements or list item. Children already parsed
        /// before a failure stay in m_oChildren.
        /// </summary>
        public virtual bool Parse( ScriptObject pObj, DialogAlignmentEnum? pParentAlignment )
        {
            object aObj = pObj[ "name" ];
            // An absent name is allowed and leaves the name null; any present value that is not a
            // string is rejected.
            if ( aObj is Undefined )
            {
                m_sName = null;
            }
            else
            {
                string _sName = aObj as string;
                if ( _sName == null )
                {
                    throw new JSError( JSErrorEnum.Properties );
                }
                m_sName = _sName;
            }

            aObj = pObj[ "width" ];
            if ( !( aObj is Undefined ) )
            {
                int _w;
                // Only a script integer is accepted, so a fractional number such as 100.5 makes
                // Parse return false.
                if ( aObj is int )
                {
                    _w = (int)aObj;
                }
                else
                {
                    return false;
                }
                // Sizes are scaled by 120 divided by the screen DPI and truncated: 100 at 96 DPI
                // becomes 125, at 120 DPI stays 100, and at 144 DPI becomes 83.
                m_iWidth = (int)( _w * ( 120f / FormsUtil.ScreenDPI.Width ) );
            }

            aObj = pObj[ "height" ];
            if ( !( aObj is Undefined ) )
            {
                int _h;
                if ( aObj is int )
                {
                    _h = (int)aObj;
                }
                else
                {
                    return false;
                }
                // Uses the same DPI width factor as the width above.
                m_iHeight = (int)( _h * ( 120f / FormsUtil.ScreenDPI.Width ) );
            }

            // The inherited alignment is set first so that children get the parent's value when
            // this element does not name its own.
            m_eAlignChildren = pParentAlignment;
            aObj = pObj[ "align_children" ];
            if ( !( aObj is Undefined ) )
            {
                string align = aObj as string;
                if ( align == null )
                {
                    return false;
                }

                try
                {
                    // Enum.Parse throws for an unknown name, and the catch turns that into a false
                    // result.
                    m_eAlignChildren = (DialogAlignmentEnum)Enum.Parse( typeof( DialogAlignmentEnum ), align );
                }
                catch
                {
                    return false;
                }
            }

            aObj = pObj["elements"];
            if ( !( aObj is Undefined ) )
            {
                var _list = aObj as IList<object>;
                // A present "elements" value must be a list, otherwise a Properties error is
                // thrown.
                if ( !( aObj is IList<object> ) )
                {
                    throw new JSError( JSErrorEnum.Properties );
                }

                foreach ( var elem in _list )
                {
                    var objListItem = elem as ScriptObject;
                    if ( objListItem == null )
                    {
                        throw new JSError( JSErrorEnum.Properties );
                    }

                    DialogControlElement currentElement;
                    // The child alignment resolved above is passed down, so a whole subtree
                    // inherits it until some element overrides it.
                    if ( !TryParse( _monitorObject, m_oDialog, objListItem, m_eAlignChildren, out currentElement ) )
                    {
                        return false;
                    }

                    m_oChildren.Add( currentElement );
                }
            }

            return true;
        }

        /// <summary>
        /// Accepts either a real boolean or a string that bool.TryParse understands, such as "true"
        /// or "False". Anything else throws. When the property is absent the value is null. Every
        /// path that does not throw returns true.
        /// </summary>
        protected bool TryParseBool( ScriptObject pObj, string pProperty, out bool? pValue )
        {
            pValue = null;
            object aObj = pObj[ pProperty ];
            if ( !( aObj is Undefined ) )
            {
                string sVal = aObj as string;
                if ( sVal != null )
                {
                    bool bRetVal;
                    if ( !bool.TryParse( sVal, out bRetVal ) )
                    {
                        throw new JSError( JSErrorEnum.Properties );
                    }

                    pValue = bRetVal;
                }
                else
                {
                    bool bVal;
                    if ( !( aObj is bool ) )
                    {
                        throw new JSError( JSErrorEnum.Properties );
                    }

                    bVal = (bool)aObj;
                    pValue = bVal;
                }
            }

            return true;

        }

        /// <summary>
        /// Overload for callers that only need to know whether the call succeeded.
        /// </summary>
        protected bool TryExecuteFunction( string pFuncName )
        {
            bool _bTmp;
            object _objTmp;
            return TryExecuteFunction( pFuncName, out _bTmp, out _objTmp );
        }

        /// <summary>
        /// Returns false when the monitor object has no such property or it is not a script object,
        /// and then pExecuted stays false. When the function runs, it gets the dialog as its
        /// argument. Any exception it throws is swallowed and reported as false with pExecuted true
        /// and pRval still Undefined.
        /// </summary>
        protected bool TryExecuteFunction( string pFuncName, out bool pExecuted, out object pRval )
        {
            pExecuted = false;
            pRval = Undefined.Value;
            ScriptObject func = _monitorObject[ pFuncName ] as ScriptObject;
            if ( func == null )
            {
                return false;
            }

            try
            {
                pExecuted = true;
                pRval = func.InvokeAsFunction( m_oDialog );
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Only leaf elements with a non-empty ID are enabled or disabled, by their ID key.
        /// Containers are not changed themselves; the walk just goes into their children. IDs
        /// missing from the dictionary leave the control as it is. No branch here returns false on
        /// its own.
        /// </summary>
        internal bool ProcessEnable( Dictionary<string, bool> pEnableHash )
        {
            foreach ( var child in m_oChildren )
            {
                string id = child.ID;
                if ( child.Children.Count == 0 && !string.IsNullOrEmpty( id ) )
                {
                    bool enable;
                    if ( pEnableHash.TryGetValue( id, out enable ) )
                    {
                        child.Control.Enabled = enable;
                    }
                }
                else
                {
                    if ( !child.ProcessEnable( pEnableHash ) )
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        internal bool ProcessLoad( Dictionary<string, object> pPropHash )
        {
            foreach ( var child in m_oChildren )
            {
                string id = child.ID;
                object tmp;
                // A leaf with an ID but no matching key falls to the else branch and recurses into
                // its empty child list, which succeeds without loading anything.
                if ( child.Children.Count == 0 && !string.IsNullOrEmpty( id ) && pPropHash.TryGetValue( id, out tmp ) )
                {
                    try
                    {
                        // DoAfterLoad sits in the finally block, so it runs after every
                        // DoBeforeLoad, even when Load returns false or throws.
                        child.DoBeforeLoad();

                        if ( !child.Load( tmp ) )
                        {
                            return false;
                        }
                    }
                    finally
                    {
                        child.DoAfterLoad();
                    }
                }
                else
                {
                    if ( !child.ProcessLoad( pPropHash ) )
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Each leaf with a non-empty ID writes its stored value under that ID, and the indexer
        /// overwrites earlier entries. If two leaves share ID "a", the later one in tree order
        /// wins. The first TryStore failure stops the walk with entries already written left in
        /// place.
        /// </summary>
        internal bool ProcessStore( Dictionary<string, object> pPropHash )
        {
            foreach ( var child in m_oChildren )
            {
                string id = child.ID;
                if ( child.Children.Count == 0 && !string.IsNullOrEmpty( id ) )
                {
                    object obj;
                    if ( !child.TryStore( out obj ) )
                    {
                        return false;
                    }

                    pPropHash[ id ] = obj;
                }
                else
                {
                    if ( !child.ProcessStore( pPropHash ) )
                    {
                        return false;
                    }
                }
            }

            return true;
        }
        #endregion
    }
}
