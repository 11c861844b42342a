/*
 * Exposes page and geometry information to form scripts as the "layout" object. ExecMethod maps a
 * script method name to a private handler, and most handlers query the LayoutDOM passed in through
 * the LayoutDOM setter. GetMethods and GetProperties publish this class's own names first,
 * followed by the base class's names. ExecMethod registers this object with XFARoot as a
 * dependency before it dispatches. It returns a void value when no LayoutDOM has been set, and it
 * turns any exception raised during dispatch into a logged void value. Handlers that take a node
 * read it from the first argument and return void when that argument is not an XFANode.
 */
using System;
using System.Collections.Generic;
using Mirilix.Core.XFA.DOMRoots.Interfaces;
using Mirilix.Core.XFA.SOM;

namespace Mirilix.Core.XFA.DOMRoots
{
    /// <summary>
    ///     A class to represent a pseudomodel "layout".
    /// </summary>
    internal class LayoutPseudoModel : XFAModel
    {
        #region Private Properties
        /// <summary>
        /// This field is assigned only through the LayoutDOM setter and stays null until then.
        /// While it is null, ExecMethod returns void for every method name, including names the
        /// base class would handle, and PageCount returns -1.
        /// </summary>
        private LayoutDOM               _layoutDOM;

        /// <summary>
        /// SupportedEvents returns this list as it is, without copying it, so all instances share
        /// it. Its one event, ready, is the same name as the one entry in _properties.
        /// </summary>
        private static List<EventActivity> _supportedEvents = new List<EventActivity>()
        {
            EventActivity.ready
        };

        /// <summary>
        /// Each entry pairs a script method name with the number 1, matching the "argCount is 1"
        /// notes on the handlers. Every name here has its own case in ExecMethod, so the published
        /// list and the dispatch stay in step only if both are edited together.
        /// </summary>
        private static List<Tuple<string, int>> _methods = new List<Tuple<string, int>>
        {
            Tuple.Create("absPage", 1),
            Tuple.Create("absPageCount", 1),
            Tuple.Create("absPageCountInBatch", 1),
            Tuple.Create("absPageInBatch", 1),
            Tuple.Create("absPageSpan", 1),
            Tuple.Create("h", 1),
            Tuple.Create("page", 1),
            Tuple.Create("pageContent", 1),
            Tuple.Create("pageCount", 1),
            Tuple.Create("pageSpan", 1),
            Tuple.Create("relayout", 1),
            Tuple.Create("relayoutPageArea", 1),
            Tuple.Create("sheet", 1),
            Tuple.Create("sheetCount", 1),
            Tuple.Create("sheetCountInBatch", 1),
            Tuple.Create("sheetInBatch", 1),
            Tuple.Create("w", 1),
            Tuple.Create("x", 1),
            Tuple.Create("y", 1)
        };

        /// <summary>
        /// "ready" is the only property of this class. IsXFAProperty recognises it, and
        /// GetXFAProperty intercepts it before the base class sees it.
        /// </summary>
        private static List<string> _properties = new List<string>
        {
            "ready"
        };
        #endregion

        #region Public Overrides
        public override string  className
                                {
                                    get
                                    {
                                        return "layout";
                                    }
                                }
        #endregion

        #region Constructors
        public LayoutPseudoModel()
        {
        }
        #endregion

        #region Public Overriding Properties
        public override SOMExpression SOMExpression
        {
            get { return SOMExpression.LayoutRootNodeName; }
        }

        protected override SOMExpression RootSOMAddress
        {
            get { return SOMExpression.LayoutRootNodeName; }
        }
        #endregion
        #region Public Properties
        /// <summary>
        /// This property can only be written. It must be set before scripts run if they are to get
        /// values other than void from this object.
        /// </summary>
        public LayoutDOM LayoutDOM
        {
            set
            {
                _layoutDOM = value;
            }
        }
        /// <summary>
        /// The result matches the pageCount script method, since both call GetPageCount(false).
        /// When no LayoutDOM is set, the null-conditional call gives null, and the ?? operator
        /// turns that into -1.
        /// </summary>
        public int PageCount
        {
            get
            {
                return _layoutDOM?.GetPageCount(false) ?? -1;
            }
        }
        #endregion

        #region Public Overriding Methods
        public override List<EventActivity> SupportedEvents
        {
            get { return _supportedEvents; }
        }
        /// <summary>
        /// A new list is built on each call, so callers may change it without affecting
        /// _properties. This class's names come before the base class's names.
        /// </summary>
        public override List<string> GetProperties()
        {
            List<string> results = new List<string>();
            results.AddRange(_properties);
            results.AddRange(base.GetProperties());
            return results;
        }
        /// <summary>
        /// As with GetProperties, the result is a new list each time, with this class's entries
        /// first and the base class's entries after them.
        /// </summary>
        public override List<Tuple<string, int>> GetMethods()
        {
            List<Tuple<string, int>> methods = new List<Tuple<string, int>>();
            methods.AddRange(_methods);
            methods.AddRange( base.GetMethods() );
            return methods;
        }

        public override JSXFAVal ExecMethod(string pMethodName, List<object> pArgs)
        {
            // Registration happens before the null check below, so the dependency is recorded even
            // when the call ends up returning void.
            XFARoot.RegisterDependency(this);

            if( _layoutDOM == null )
            {
                return new JSXFAVal( jsXFAType.JSVoid );
            }

            // The try also covers bad arguments. An empty pArgs makes pArgs[0] throw
            // ArgumentOutOfRangeException in the node handlers, and a null pArgs throws
            // NullReferenceException there. The catch turns both into a void result after logging
            // the exception message.
            try
            {
                switch (pMethodName)
                {
                    case "absPage":
                        return _absPage(pArgs);
                    case "absPageCount":
                        return _absPageCount(pArgs);
                    case "absPageCountInBatch":
                        LOG_DEBUG_SCRIPTING_MSG(pMethodName + " Exec not implemented");
                        return _absPageCountInBatch(pArgs);
                    case "absPageInBatch":
                        LOG_DEBUG_SCRIPTING_MSG(pMethodName + " Exec not implemented");
                        return _absPageInBatch(pArgs);
                    case "absPageSpan":
                        return _absPageSpan(pArgs);
                    case "h":
                        return _h(pArgs);
                    case "page":
                        return _page(pArgs);
                    case "pageContent":
                        return _pageContent(pArgs);
                    case "pageCount":
                        return _pageCount(pArgs);
                    case "pageSpan":
                        return _pageSpan(pArgs);
                    case "relayout":
                        return _relayout(pArgs);
                    case "relayoutPageArea":
                        return _relayoutPageArea(pArgs);
                    case "sheet":
                        return _sheet(pArgs);
                    case "sheetCount":
                        return _sheetCount(pArgs);
                    case "sheetCountInBatch":
                        LOG_DEBUG_SCRIPTING_MSG(pMethodName + " Exec not implemented");
                        return _sheetCountInBatch(pArgs);
                    case "sheetInBatch":
                        LOG_DEBUG_SCRIPTING_MSG(pMethodName + " Exec not implemented");
                        return _sheetInBatch(pArgs);
                    case "w":
                        return _w(pArgs);
                    case "x":
                        return _x(pArgs);
                    case "y":
                        return _y(pArgs);
                    default:
                        // Unknown names go to the base class. This call is still inside the try,
                        // so exceptions from the base are also logged and turned into void.
                        return base.ExecMethod(pMethodName, pArgs);
                }
            }
            catch (Exception e)
            {
                LOG_DEBUG_SCRIPTING_MSG(pMethodName + " threw exception " + e.Message);
                return new JSXFAVal(jsXFAType.JSVoid);
            }
        }

        /// <summary>
        /// This class's own property list is checked first, and any name not in it is left to the
        /// base class to decide.
        /// </summary>
        public override bool IsXFAProperty(string pPropertyName)
        {
            if( _properties.Contains(pPropertyName) )
            {
                return true;
            }
            return base.IsXFAProperty(pPropertyName);
        }

        /// <summary>
        /// For "ready" this returns void without calling the base class. Any other name goes to the
        /// base, and an exception there is logged without its message and becomes void.
        /// </summary>
        public override JSXFAVal GetXFAProperty(string pPropertyName)
        {
            try
            {
                switch (pPropertyName)
                {
                    case "ready":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        return new JSXFAVal(jsXFAType.JSVoid);
                }
                return base.GetXFAProperty(pPropertyName);
            }
            catch (Exception)
            {
                LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " get Exception thrown");
                return new JSXFAVal(jsXFAType.JSVoid);
            }
        }
        #endregion

        #region Private Methods
        /*
         *  absPage
         *  argCount is 1
        */
        private JSXFAVal _absPage(List<object> pArgs)
        {
            XFARoot.RegisterDependency(this);

            // The as operator gives null for a null argument or for any value that is not an
            // XFANode, and both cases fall through to void. An empty pArgs throws here instead,
            // and ExecMethod catches the exception.
            XFANode node = pArgs[0] as XFANode;
            if( node != null )
            {
                // The true argument is the only difference from _page, which passes false for the
                // same node. The same true/false pairing separates absPageCount from pageCount and
                // absPageSpan from pageSpan.
                int page = _layoutDOM.GetPageNumberContainingNode(node, true);
                return new JSXFAVal(jsXFAType.JSInteger, page);
            }
            return new JSXFAVal(jsXFAType.JSVoid);
        }

        /*
         *  absPageCount
         *  argCount is 1
        */
        private JSXFAVal _absPageCount(List<object> pArgs)
        {
            XFARoot.RegisterDependency(this);

            // This handler ignores pArgs and returns whatever integer GetPageCount(true) gives,
            // with no range check.
            return new JSXFAVal(jsXFAType.JSInteger, _layoutDOM.GetPageCount(true));
        }

        /*
         *  absPageCountInBatch
         *  argCount is 1
        */
        private JSXFAVal _absPageCountInBatch(List<object> pArgs)
        {
            return new JSXFAVal(jsXFAType.JSVoid);
        }

        /*
         *  absPageInBatch
         *  argCount is 1
        */
        private JSXFAVal _absPageInBatch(List<object> pArgs)
        {
            return new JSXFAVal(jsXFAType.JSVoid);
        }

        /*
         *  absPageSpan
         *  argCount is 1
        */
        private JSXFAVal _absPageSpan(List<object> pArgs)
        {
            XFANode node = pArgs[0] as XFANode;
            if( node != null )
            {
                // The span that GetNodePageSpan returns is passed through unchecked, unlike the
                // measurements in _h, _w, _x and _y.
                int page = _layoutDOM.GetNodePageSpan(node, true);
                return new JSXFAVal(jsXFAType.JSInteger, page);
            }
            return new JSXFAVal(jsXFAType.JSVoid);
        }
        
        /*
         *  page
         *  argCount is 1
        */
        private JSXFAVal _page(List<object> pArgs)
        {
            XFANode node = pArgs[0] as XFANode;
            if( node != null )
            {
                int page = _layoutDOM.GetPageNumberContainingNode(node, false);
                return new JSXFAVal(jsXFAType.JSInteger, page);
            }
            return new JSXFAVal(jsXFAType.JSVoid);
        }

        /*
         *  pageContent
         *  argCount is 1
        */
        private JSXFAVal _pageContent(List<object> pArgs)
        {
            return new JSXFAVal(jsXFAType.JSVoid);
        }
        
        /*
         *  pageCount
         *  argCount is 1
        */
        private JSXFAVal _pageCount(List<object> pArgs)
        {
            // The call is the same as in PageCount, but this path is reached only after ExecMethod
            // has checked that _layoutDOM is not null, so the -1 fallback does not apply.
            return new JSXFAVal(jsXFAType.JSInteger, _layoutDOM.GetPageCount(false));
        }

        /*
         *  pageSpan
         *  argCount is 1
        */
        private JSXFAVal _pageSpan(List<object> pArgs)
        {
            XFANode node = pArgs[0] as XFANode;
            if( node != null )
            {
                int page = _layoutDOM.GetNodePageSpan(node, false);
                return new JSXFAVal(jsXFAType.JSInteger, page);
            }
            return new JSXFAVal(jsXFAType.JSVoid);
        }

        /*
         *  relayout
         *  argCount is 1
        */
        private JSXFAVal _relayout(List<object> pArgs)
        {
            // This handler does not use _layoutDOM. It passes this object to
            // XFARoot.Form.SetTriggerLayout and always returns void.
            XFARoot.Form.SetTriggerLayout(this);
            return new JSXFAVal(jsXFAType.JSVoid);
        }

        /*
         *  relayoutPageArea
         *  argCount is 1
        */
        private JSXFAVal _relayoutPageArea(List<object> pArgs)
        {
            return new JSXFAVal(jsXFAType.JSVoid);
        }
        
        /*
         *  sheet
         *  argCount is 1
        */
        private JSXFAVal _sheet(List<object> pArgs)
        {
            return new JSXFAVal(jsXFAType.JSVoid);
        }

        /*
         *  sheetCount
         *  argCount is 1
        */
        private JSXFAVal _sheetCount(List<object> pArgs)
        {

            // This handler ignores pArgs and returns GetSheetCount as an integer.
            return new JSXFAVal(jsXFAType.JSInteger, _layoutDOM.GetSheetCount());
        }
        
        /*
         *  sheetCountInBatch
         *  argCount is 1
        */
        private JSXFAVal _sheetCountInBatch(List<object> pArgs)
        {
            return new JSXFAVal(jsXFAType.JSVoid);
        }

        /*
         *  sheetInBatch
         *  argCount is 1
        */
        private JSXFAVal _sheetInBatch(List<object> pArgs)
        {
            return new JSXFAVal(jsXFAType.JSVoid);
        }
        
        /*
         *  h
         *  argCount is 1
        */
        private JSXFAVal _h(List<object> pArgs)
        {
            XFANode node = pArgs[0] as XFANode;
            if( node != null )
            {
                // A negative result is treated as having no value. For example, a height of -1
                // becomes void, while a height of 0 is returned as the float 0.
                float height = _layoutDOM.GetH(node, "pts");
                if( height >= 0 )
                {
                    return new JSXFAVal(jsXFAType.JSFloat, height);
                }
            }        
            return new JSXFAVal(jsXFAType.JSVoid);
        }

        /*
         *  w
         *  argCount is 1
        */
        private JSXFAVal _w(List<object> pArgs)
        {
            XFANode node = pArgs[0] as XFANode;
            if( node != null )
            {
                // The width follows the same rule as _h: it is asked for in "pts", and a negative
                // result gives void.
                float width = _layoutDOM.GetW(node, "pts");
                if( width >= 0 )
                {
                    return new JSXFAVal(jsXFAType.JSFloat, width);
                }
            }        
            return new JSXFAVal(jsXFAType.JSVoid);
        }

        /*
         *  x
         *  argCount is 1
        */
        private JSXFAVal _x(List<object> pArgs)
        {
            XFANode node = pArgs[0] as XFANode;
            if( node != null )
            {
                // Because negatives are filtered, a node whose x coordinate is below zero in "pts"
                // yields void rather than its position.
                float x = _layoutDOM.GetX(node, "pts");
                if( x >= 0 )
                {
                    return new JSXFAVal(jsXFAType.JSFloat, x);
                }
            }        
            return new JSXFAVal(jsXFAType.JSVoid);
        }

        /*
         *  y
         *  argCount is 1
        */
        private JSXFAVal _y(List<object> pArgs)
        {
            XFANode node = pArgs[0] as XFANode;
            if( node != null )
            {
                // As with _x, a y coordinate below zero in "pts" yields void.
                float y = _layoutDOM.GetY(node, "pts");
                if( y >= 0 )
                {
                    return new JSXFAVal(jsXFAType.JSFloat, y);
                }
            }        
            return new JSXFAVal(jsXFAType.JSVoid);
        }
        #endregion
    }
}
