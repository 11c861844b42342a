/*
 * Carries each viewer callback into an argument object and on to a host control. For each method
 * of ExpressViewerDll.IAdViewerEvents, AxCExpressViewerControlEventMulticaster builds the matching
 * IAdViewerEvents_*Event holder from the arguments. It then calls the parent control's RaiseOnOn*
 * method for that event, passing parent first and the holder second. The holders are plain classes
 * whose public, writable fields are all set by their constructors, and the delegate types give
 * handlers the (sender, holder) shape. The only state the multicaster keeps is the parent
 * reference, so it must be built with its control before any callback arrives.
 */
#pragma warning disable 1591

namespace AxExpressViewerDll {
    
    /// <summary>
    ///OnUnloadItemイベントのデータを格納するクラス
    /// </summary>
    public class IAdViewerEvents_OnUnloadItemEvent {
        
        /// <summary>
        ///bstrItemType パラメータ
        /// </summary>
        public string bstrItemType;
        
        /// <summary>
        ///vState パラメータ
        /// </summary>
        public object vState;
        
        /// <summary>
        ///vData パラメータ
        /// </summary>
        public object vData;
        
        /// <summary>
        ///pHandled パラメータ
        /// </summary>
        public object pHandled;
        
        /// <summary>
        /// Copies each argument into the field of the same name, in the order bstrItemType, vState,
        /// vData, pHandled. The object arguments are stored as references, so the holder points at
        /// whatever the caller passed rather than at a copy of it.
        /// </summary>
        public IAdViewerEvents_OnUnloadItemEvent(string bstrItemType, object vState, object vData, object pHandled) {
            this.bstrItemType = bstrItemType;
            this.vState = vState;
            this.vData = vData;
            // Reassigning pHandled later changes only this field. The multicaster receives the
            // value as a by-value parameter, so the caller's own variable is untouched, and only
            // changes made inside a referenced object are visible outside.
            this.pHandled = pHandled;
        }
    }
    
    /// <summary>
    ///OnInitLoadItemイベントのデータを格納するクラス
    /// </summary>
    public class IAdViewerEvents_OnInitLoadItemEvent {
        
        /// <summary>
        ///bstrItemType パラメータ
        /// </summary>
        public string bstrItemType;
        
        /// <summary>
        ///vState パラメータ
        /// </summary>
        public object vState;
        
        /// <summary>
        ///vData パラメータ
        /// </summary>
        public object vData;
        
        /// <summary>
        ///pHandled パラメータ
        /// </summary>
        public object pHandled;
        
        /// <summary>
        /// Uses the same four-field layout as the unload holder, so code handling both events can
        /// read the fields identically. No argument is checked, so a null bstrItemType is stored as
        /// null and only shows up when a handler reads it.
        /// </summary>
        public IAdViewerEvents_OnInitLoadItemEvent(string bstrItemType, object vState, object vData, object pHandled) {
            this.bstrItemType = bstrItemType;
            this.vState = vState;
            this.vData = vData;
            this.pHandled = pHandled;
        }
    }
    
    /// <summary>
    ///OnCommandイベントのデータを格納するクラス
    /// </summary>
    public class IAdViewerEvents_OnCommandEvent {
        
        /// <summary>
        ///msg パラメータ
        /// </summary>
        public int msg;
        
        /// <summary>
        ///wparam パラメータ
        /// </summary>
        public int wparam;
        
        /// <summary>
        ///lparam パラメータ
        /// </summary>
        public int lparam;
        
        /// <summary>
        ///pHandled パラメータ
        /// </summary>
        public object pHandled;
        
        /// <summary>
        /// The first three arguments are all int, so the compiler cannot catch a swapped msg,
        /// wparam or lparam. For example, OnCommand(1, 2, 3, h) yields msg=1, wparam=2 and lparam=3
        /// only because both signatures list them in this order.
        /// </summary>
        public IAdViewerEvents_OnCommandEvent(int msg, int wparam, int lparam, object pHandled) {
            this.msg = msg;
            this.wparam = wparam;
            this.lparam = lparam;
            this.pHandled = pHandled;
        }
    }
    
    /// <summary>
    ///OnUpdateUiItemイベントのデータを格納するクラス
    /// </summary>
    public class IAdViewerEvents_OnUpdateUiItemEvent {
        
        /// <summary>
        ///bstrItemName パラメータ
        /// </summary>
        public string bstrItemName;
        
        /// <summary>
        ///vState パラメータ
        /// </summary>
        public object vState;
        
        /// <summary>
        ///vData パラメータ
        /// </summary>
        public object vData;
        
        /// <summary>
        /// Takes no handled argument, unlike the show-item holder: it carries only bstrItemName,
        /// vState and vData, matching the three-argument OnUpdateUiItem callback.
        /// </summary>
        public IAdViewerEvents_OnUpdateUiItemEvent(string bstrItemName, object vState, object vData) {
            this.bstrItemName = bstrItemName;
            this.vState = vState;
            this.vData = vData;
        }
    }
    
    /// <summary>
    ///OnShowUiItemイベントのデータを格納するクラス
    /// </summary>
    public class IAdViewerEvents_OnShowUiItemEvent {
        
        /// <summary>
        ///bstrItemName パラメータ
        /// </summary>
        public string bstrItemName;
        
        /// <summary>
        ///vState パラメータ
        /// </summary>
        public object vState;
        
        /// <summary>
        ///vData パラメータ
        /// </summary>
        public object vData;
        
        /// <summary>
        ///bHandled パラメータ
        /// </summary>
        public object bHandled;
        
        /// <summary>
        /// The last field is named bHandled, not pHandled as in the other holders. Code that reads
        /// that flag across several holder types must treat this class separately.
        /// </summary>
        public IAdViewerEvents_OnShowUiItemEvent(string bstrItemName, object vState, object vData, object bHandled) {
            this.bstrItemName = bstrItemName;
            this.vState = vState;
            this.vData = vData;
            this.bHandled = bHandled;
        }
    }
    
    /// <summary>
    ///OnEndLoadItemイベントのデータを格納するクラス
    /// </summary>
    public class IAdViewerEvents_OnEndLoadItemEvent {
        
        /// <summary>
        ///bstrItemName パラメータ
        /// </summary>
        public string bstrItemName;
        
        /// <summary>
        ///vData パラメータ
        /// </summary>
        public object vData;
        
        /// <summary>
        ///vResult パラメータ
        /// </summary>
        public object vResult;
        
        /// <summary>
        /// Carries bstrItemName, vData and vResult, with no vState and no handled field. The
        /// begin-load holder stores bstrItemType instead, so code matching a begin event to its end
        /// cannot use one field name for both.
        /// </summary>
        public IAdViewerEvents_OnEndLoadItemEvent(string bstrItemName, object vData, object vResult) {
            this.bstrItemName = bstrItemName;
            this.vData = vData;
            this.vResult = vResult;
        }
    }
    
    /// <summary>
    ///OnBeginLoadItemイベントのデータを格納するクラス
    /// </summary>
    public class IAdViewerEvents_OnBeginLoadItemEvent {
        
        /// <summary>
        ///bstrItemType パラメータ
        /// </summary>
        public string bstrItemType;
        
        /// <summary>
        ///vData パラメータ
        /// </summary>
        public object vData;
        
        /// <summary>
        /// Stores only bstrItemType and vData, the fewest fields of the load holders, with no
        /// state, result or handled field.
        /// </summary>
        public IAdViewerEvents_OnBeginLoadItemEvent(string bstrItemType, object vData) {
            this.bstrItemType = bstrItemType;
            this.vData = vData;
        }
    }
    
    /// <summary>
    ///OnSelectObjectイベントのデータを格納するクラス
    /// </summary>
    public class IAdViewerEvents_OnSelectObjectEvent {
        
        /// <summary>
        ///piAdPageObjectNode パラメータ
        /// </summary>
        public object piAdPageObjectNode;
        
        /// <summary>
        ///pHandled パラメータ
        /// </summary>
        public object pHandled;
        
        /// <summary>
        /// Stores the node as object with no type check. Any cast a handler makes on
        /// piAdPageObjectNode happens in that handler, so a failing cast is raised there and not
        /// during construction.
        /// </summary>
        public IAdViewerEvents_OnSelectObjectEvent(object piAdPageObjectNode, object pHandled) {
            this.piAdPageObjectNode = piAdPageObjectNode;
            this.pHandled = pHandled;
        }
    }
    
    /// <summary>
    ///OnLeaveObjectイベントのデータを格納するクラス
    /// </summary>
    public class IAdViewerEvents_OnLeaveObjectEvent {
        
        /// <summary>
        ///piAdPageObjectNode パラメータ
        /// </summary>
        public object piAdPageObjectNode;
        
        /// <summary>
        /// Holds only the node. Unlike the over and select holders it has no pHandled, matching the
        /// one-argument OnLeaveObject callback.
        /// </summary>
        public IAdViewerEvents_OnLeaveObjectEvent(object piAdPageObjectNode) {
            this.piAdPageObjectNode = piAdPageObjectNode;
        }
    }
    
    /// <summary>
    ///OnOverObjectイベントのデータを格納するクラス
    /// </summary>
    public class IAdViewerEvents_OnOverObjectEvent {
        
        /// <summary>
        ///piAdPageObjectNode パラメータ
        /// </summary>
        public object piAdPageObjectNode;
        
        /// <summary>
        ///pHandled パラメータ
        /// </summary>
        public object pHandled;
        
        /// <summary>
        /// Has the same node-plus-pHandled shape as the select holder, so logic written against one
        /// can read the other's fields by the same names.
        /// </summary>
        public IAdViewerEvents_OnOverObjectEvent(object piAdPageObjectNode, object pHandled) {
            this.piAdPageObjectNode = piAdPageObjectNode;
            this.pHandled = pHandled;
        }
    }
    
    /// <summary>
    ///OnKeyUpイベントのデータを格納するクラス
    /// </summary>
    public class IAdViewerEvents_OnKeyUpEvent {
        
        /// <summary>
        ///wChar パラメータ
        /// </summary>
        public int wChar;
        
        /// <summary>
        ///pHandled パラメータ
        /// </summary>
        public object pHandled;
        
        /// <summary>
        /// Stores wChar as the raw int received, with no conversion to char, so any int value
        /// reaches the handler unchanged.
        /// </summary>
        public IAdViewerEvents_OnKeyUpEvent(int wChar, object pHandled) {
            this.wChar = wChar;
            this.pHandled = pHandled;
        }
    }
    
    /// <summary>
    ///OnKeyDownイベントのデータを格納するクラス
    /// </summary>
    public class IAdViewerEvents_OnKeyDownEvent {
        
        /// <summary>
        ///wChar パラメータ
        /// </summary>
        public int wChar;
        
        /// <summary>
        ///pHandled パラメータ
        /// </summary>
        public object pHandled;
        
        /// <summary>
        /// Mirrors the key-up holder field for field. Only the class type tells a press from a
        /// release, which is why each has its own delegate type.
        /// </summary>
        public IAdViewerEvents_OnKeyDownEvent(int wChar, object pHandled) {
            this.wChar = wChar;
            this.pHandled = pHandled;
        }
    }
    
    /// <summary>
    ///OnLeaveURLイベントのデータを格納するクラス
    /// </summary>
    public class IAdViewerEvents_OnLeaveURLEvent {
        
        /// <summary>
        ///nX パラメータ
        /// </summary>
        public int nX;
        
        /// <summary>
        ///nY パラメータ
        /// </summary>
        public int nY;
        
        /// <summary>
        ///pLink パラメータ
        /// </summary>
        public object pLink;
        
        /// <summary>
        /// Stores the coordinates and the link as passed. There is no pHandled here, unlike the
        /// over-URL holder, because OnLeaveURL supplies none.
        /// </summary>
        public IAdViewerEvents_OnLeaveURLEvent(int nX, int nY, object pLink) {
            this.nX = nX;
            this.nY = nY;
            this.pLink = pLink;
        }
    }
    
    /// <summary>
    ///OnOverURLイベントのデータを格納するクラス
    /// </summary>
    public class IAdViewerEvents_OnOverURLEvent {
        
        /// <summary>
        ///nX パラメータ
        /// </summary>
        public int nX;
        
        /// <summary>
        ///nY パラメータ
        /// </summary>
        public int nY;
        
        /// <summary>
        ///pLink パラメータ
        /// </summary>
        public object pLink;
        
        /// <summary>
        ///pHandled パラメータ
        /// </summary>
        public object pHandled;
        
        /// <summary>
        /// Adds pHandled after the coordinates and link. The order nX, nY, pLink, pHandled must
        /// match OnOverURL, since swapping the two int coordinates would compile and go unnoticed.
        /// </summary>
        public IAdViewerEvents_OnOverURLEvent(int nX, int nY, object pLink, object pHandled) {
            this.nX = nX;
            this.nY = nY;
            this.pLink = pLink;
            this.pHandled = pHandled;
        }
    }
    
    /// <summary>
    ///OnExecuteURLイベントのデータを格納するクラス
    /// </summary>
    public class IAdViewerEvents_OnExecuteURLEvent {
        
        /// <summary>
        ///piAdPageLink パラメータ
        /// </summary>
        public object piAdPageLink;
        
        /// <summary>
        ///nIndex パラメータ
        /// </summary>
        public int nIndex;
        
        /// <summary>
        ///pHandled パラメータ
        /// </summary>
        public object pHandled;
        
        /// <summary>
        /// Keeps no coordinates, unlike the other link holders: only piAdPageLink, an int nIndex
        /// and pHandled. For example, OnExecuteURL(link, 2, h) gives nIndex=2 and the same link
        /// reference the caller passed.
        /// </summary>
        public IAdViewerEvents_OnExecuteURLEvent(object piAdPageLink, int nIndex, object pHandled) {
            this.piAdPageLink = piAdPageLink;
            this.nIndex = nIndex;
            this.pHandled = pHandled;
        }
    }
    
    /// <summary>
    ///OnMouseWheelイベントのデータを格納するクラス
    /// </summary>
    public class IAdViewerEvents_OnMouseWheelEvent {
        
        /// <summary>
        ///nX パラメータ
        /// </summary>
        public int nX;
        
        /// <summary>
        ///nY パラメータ
        /// </summary>
        public int nY;
        
        /// <summary>
        ///nWheeldelta パラメータ
        /// </summary>
        public int nWheeldelta;
        
        /// <summary>
        ///pHandled パラメータ
        /// </summary>
        public object pHandled;
        
        /// <summary>
        /// Takes three ints in a row. OnMouseWheel(10, 20, 3, h) stores nX=10, nY=20 and
        /// nWheeldelta=3, and reordering either signature would silently mislabel them.
        /// </summary>
        public IAdViewerEvents_OnMouseWheelEvent(int nX, int nY, int nWheeldelta, object pHandled) {
            this.nX = nX;
            this.nY = nY;
            this.nWheeldelta = nWheeldelta;
            this.pHandled = pHandled;
        }
    }
    
    /// <summary>
    ///OnRButtonDblClickイベントのデータを格納するクラス
    /// </summary>
    public class IAdViewerEvents_OnRButtonDblClickEvent {
        
        /// <summary>
        ///nX パラメータ
        /// </summary>
        public int nX;
        
        /// <summary>
        ///nY パラメータ
        /// </summary>
        public int nY;
        
        /// <summary>
        ///pHandled パラメータ
        /// </summary>
        public object pHandled;
        
        /// <summary>
        /// The double-click, up and down holders for each button share this nX, nY, pHandled
        /// layout. Only the class type tells which action was reported.
        /// </summary>
        public IAdViewerEvents_OnRButtonDblClickEvent(int nX, int nY, object pHandled) {
            this.nX = nX;
            this.nY = nY;
            this.pHandled = pHandled;
        }
    }
    
    /// <summary>
    ///OnRButtonUpイベントのデータを格納するクラス
    /// </summary>
    public class IAdViewerEvents_OnRButtonUpEvent {
        
        /// <summary>
        ///nX パラメータ
        /// </summary>
        public int nX;
        
        /// <summary>
        ///nY パラメータ
        /// </summary>
        public int nY;
        
        /// <summary>
        ///pHandled パラメータ
        /// </summary>
        public object pHandled;
        
        /// <summary>
        /// The coordinates are plain ints with no range check, so negative or out-of-window values
        /// are stored exactly as received.
        /// </summary>
        public IAdViewerEvents_OnRButtonUpEvent(int nX, int nY, object pHandled) {
            this.nX = nX;
            this.nY = nY;
            this.pHandled = pHandled;
        }
    }
    
    /// <summary>
    ///OnRButtonDownイベントのデータを格納するクラス
    /// </summary>
    public class IAdViewerEvents_OnRButtonDownEvent {
        
        /// <summary>
        ///nX パラメータ
        /// </summary>
        public int nX;
        
        /// <summary>
        ///nY パラメータ
        /// </summary>
        public int nY;
        
        /// <summary>
        ///pHandled パラメータ
        /// </summary>
        public object pHandled;
        
        /// <summary>
        /// Has the same layout as the right-button up holder. Building the wrong one of the pair
        /// still compiles, so each multicaster method must name its matching type.
        /// </summary>
        public IAdViewerEvents_OnRButtonDownEvent(int nX, int nY, object pHandled) {
            this.nX = nX;
            this.nY = nY;
            this.pHandled = pHandled;
        }
    }
    
    /// <summary>
    ///OnMButtonDblClickイベントのデータを格納するクラス
    /// </summary>
    public class IAdViewerEvents_OnMButtonDblClickEvent {
        
        /// <summary>
        ///nX パラメータ
        /// </summary>
        public int nX;
        
        /// <summary>
        ///nY パラメータ
        /// </summary>
        public int nY;
        
        /// <summary>
        ///pHandled パラメータ
        /// </summary>
        public object pHandled;
        
        /// <summary>
        /// Repeats the right-button layout for the middle button, so a handler reads nX and nY the
        /// same way whichever of these classes it receives.
        /// </summary>
        public IAdViewerEvents_OnMButtonDblClickEvent(int nX, int nY, object pHandled) {
            this.nX = nX;
            this.nY = nY;
            this.pHandled = pHandled;
        }
    }
    
    /// <summary>
    ///OnMButtonUpイベントのデータを格納するクラス
    /// </summary>
    public class IAdViewerEvents_OnMButtonUpEvent {
        
        /// <summary>
        ///nX パラメータ
        /// </summary>
        public int nX;
        
        /// <summary>
        ///nY パラメータ
        /// </summary>
        public int nY;
        
        /// <summary>
        ///pHandled パラメータ
        /// </summary>
        public object pHandled;
        
        /// <summary>
        /// The fields are public and writable. If one holder instance reaches more than one
        /// handler, a change one handler makes to nX or nY is what the next handler reads.
        /// </summary>
        public IAdViewerEvents_OnMButtonUpEvent(int nX, int nY, object pHandled) {
            this.nX = nX;
            this.nY = nY;
            this.pHandled = pHandled;
        }
    }
    
    /// <summary>
    ///OnMButtonDownイベントのデータを格納するクラス
    /// </summary>
    public class IAdViewerEvents_OnMButtonDownEvent {
        
        /// <summary>
        ///nX パラメータ
        /// </summary>
        public int nX;
        
        /// <summary>
        ///nY パラメータ
        /// </summary>
        public int nY;
        
        /// <summary>
        ///pHandled パラメータ
        /// </summary>
        public object pHandled;
        
        /// <summary>
        /// Each call to the matching multicaster method creates a new instance, so no field value
        /// carries over from one event to the next.
        /// </summary>
        public IAdViewerEvents_OnMButtonDownEvent(int nX, int nY, object pHandled) {
            this.nX = nX;
            this.nY = nY;
            this.pHandled = pHandled;
        }
    }
    
    /// <summary>
    ///OnLButtonDblClickイベントのデータを格納するクラス
    /// </summary>
    public class IAdViewerEvents_OnLButtonDblClickEvent {
        
        /// <summary>
        ///nX パラメータ
        /// </summary>
        public int nX;
        
        /// <summary>
        ///nY パラメータ
        /// </summary>
        public int nY;
        
        /// <summary>
        ///pHandled パラメータ
        /// </summary>
        public object pHandled;
        
        /// <summary>
        /// Takes nX before nY: a call with (5, 7, h) stores nX=5 and nY=7.
        /// </summary>
        public IAdViewerEvents_OnLButtonDblClickEvent(int nX, int nY, object pHandled) {
            this.nX = nX;
            this.nY = nY;
            this.pHandled = pHandled;
        }
    }
    
    /// <summary>
    ///OnLButtonUpイベントのデータを格納するクラス
    /// </summary>
    public class IAdViewerEvents_OnLButtonUpEvent {
        
        /// <summary>
        ///nX パラメータ
        /// </summary>
        public int nX;
        
        /// <summary>
        ///nY パラメータ
        /// </summary>
        public int nY;
        
        /// <summary>
        ///pHandled パラメータ
        /// </summary>
        public object pHandled;
        
        public IAdViewerEvents_OnLButtonUpEvent(int nX, int nY, object pHandled) {
            this.nX = nX;
            this.nY = nY;
            this.pHandled = pHandled;
        }
    }
    
    /// <summary>
    ///OnLButtonDownイベントのデータを格納するクラス
    /// </summary>
    public class IAdViewerEvents_OnLButtonDownEvent {
        
        /// <summary>
        ///nX パラメータ
        /// </summary>
        public int nX;
        
        /// <summary>
        ///nY パラメータ
        /// </summary>
        public int nY;
        
        /// <summary>
        ///pHandled パラメータ
        /// </summary>
        public object pHandled;
        
        /// <summary>
        /// Shares its shape with the other left-button holders. The class name alone separates a
        /// press from a release or a double click.
        /// </summary>
        public IAdViewerEvents_OnLButtonDownEvent(int nX, int nY, object pHandled) {
            this.nX = nX;
            this.nY = nY;
            this.pHandled = pHandled;
        }
    }
    
    /// <summary>
    ///OnMouseMoveイベントのデータを格納するクラス
    /// </summary>
    public class IAdViewerEvents_OnMouseMoveEvent {
        
        /// <summary>
        ///nButtons パラメータ
        /// </summary>
        public int nButtons;
        
        /// <summary>
        ///nX パラメータ
        /// </summary>
        public int nX;
        
        /// <summary>
        ///nY パラメータ
        /// </summary>
        public int nY;
        
        /// <summary>
        ///pHandled パラメータ
        /// </summary>
        public object pHandled;
        
        /// <summary>
        /// Puts nButtons before the coordinates, unlike the button holders, which start with nX.
        /// For example, OnMouseMove(1, 10, 20, h) stores nButtons=1, nX=10 and nY=20.
        /// </summary>
        public IAdViewerEvents_OnMouseMoveEvent(int nButtons, int nX, int nY, object pHandled) {
            this.nButtons = nButtons;
            this.nX = nX;
            this.nY = nY;
            this.pHandled = pHandled;
        }
    }
    
    /// <summary>
    ///OnEndDrawイベントのデータを格納するクラス
    /// </summary>
    public class IAdViewerEvents_OnEndDrawEvent {
        
        /// <summary>
        ///nReason パラメータ
        /// </summary>
        public int nReason;
        
        /// <summary>
        ///vResult パラメータ
        /// </summary>
        public object vResult;
        
        /// <summary>
        /// Holds an int nReason and an object vResult. Neither is validated, and vResult is the
        /// same reference the caller passed.
        /// </summary>
        public IAdViewerEvents_OnEndDrawEvent(int nReason, object vResult) {
            this.nReason = nReason;
            this.vResult = vResult;
        }
    }
    
    /// <summary>
    ///OnBeginDrawイベントのデータを格納するクラス
    /// </summary>
    public class IAdViewerEvents_OnBeginDrawEvent {
        
        /// <summary>
        ///nReason パラメータ
        /// </summary>
        public int nReason;
        
        /// <summary>
        ///pVal パラメータ
        /// </summary>
        public object pVal;
        
        /// <summary>
        /// Pairs nReason with pVal rather than vResult, so code reading both draw holders cannot
        /// use one field name for the second value.
        /// </summary>
        public IAdViewerEvents_OnBeginDrawEvent(int nReason, object pVal) {
            this.nReason = nReason;
            this.pVal = pVal;
        }
    }

    
    /// <summary>
    ///EventMulticasterのサンプル実装。
    ///すべてのイベントを常に同じデリゲートに処理させる場合はこのクラスを使用してください。
    /// </summary>
    public class AxCExpressViewerControlEventMulticaster : ExpressViewerDll.IAdViewerEvents {
        
        /// <summary>
        /// The control that every event is forwarded to, passed both as the target and as the first
        /// argument of each Raise call. Only the constructor assigns it, so one multicaster serves
        /// a single control for its whole lifetime.
        /// </summary>
        private AxCExpressViewerControl parent;
        
        /// <summary>
        /// Stores parent with no null check. A null parent is only detected when the first callback
        /// dereferences it, and that callback then throws NullReferenceException.
        /// </summary>
        public AxCExpressViewerControlEventMulticaster(AxCExpressViewerControl parent) {
            this.parent = parent;
        }
        
        /// <summary>
        /// Every callback takes the same two steps: wrap the arguments in a new holder, then call
        /// the parent's RaiseOnOn method with parent and the holder. Because the method is virtual,
        /// a subclass can override it to build the holder differently or to skip raising.
        /// </summary>
        public virtual void OnUnloadItem(string bstrItemType, object vState, object vData, object pHandled) {
            IAdViewerEvents_OnUnloadItemEvent e = new IAdViewerEvents_OnUnloadItemEvent(bstrItemType, vState, vData, pHandled);
            // The call is synchronous: OnUnloadItem returns only after RaiseOnOnUnloadItem does,
            // and any exception thrown there propagates out of this callback to its caller.
            parent.RaiseOnOnUnloadItem(parent, e);
        }
        
        /// <summary>
        /// Passes parent, not this multicaster, in the first position of the Raise call. Code
        /// receiving that value gets the control, never the multicaster.
        /// </summary>
        public virtual void OnInitLoadItem(string bstrItemType, object vState, object vData, object pHandled) {
            IAdViewerEvents_OnInitLoadItemEvent e = new IAdViewerEvents_OnInitLoadItemEvent(bstrItemType, vState, vData, pHandled);
            parent.RaiseOnOnInitLoadItem(parent, e);
        }
        
        /// <summary>
        /// Forwards msg, wparam and lparam in the order the holder's constructor declares them.
        /// Since all three are int, keeping these two orders in step is the only guard against a
        /// silent mix-up.
        /// </summary>
        public virtual void OnCommand(int msg, int wparam, int lparam, object pHandled) {
            IAdViewerEvents_OnCommandEvent e = new IAdViewerEvents_OnCommandEvent(msg, wparam, lparam, pHandled);
            parent.RaiseOnOnCommand(parent, e);
        }
        
        /// <summary>
        /// Builds a fresh holder on each call, and after the Raise call returns this class keeps no
        /// reference to it.
        /// </summary>
        public virtual void OnUpdateUiItem(string bstrItemName, object vState, object vData) {
            IAdViewerEvents_OnUpdateUiItemEvent e = new IAdViewerEvents_OnUpdateUiItemEvent(bstrItemName, vState, vData);
            parent.RaiseOnOnUpdateUiItem(parent, e);
        }
        
        /// <summary>
        /// Passes its last argument through as bHandled, the one holder field not named pHandled.
        /// </summary>
        public virtual void OnShowUiItem(string bstrItemName, object vState, object vData, object bHandled) {
            IAdViewerEvents_OnShowUiItemEvent e = new IAdViewerEvents_OnShowUiItemEvent(bstrItemName, vState, vData, bHandled);
            parent.RaiseOnOnShowUiItem(parent, e);
        }
        
        /// <summary>
        /// Builds the end-load holder from the name, data and result. This callback has no state
        /// argument to forward.
        /// </summary>
        public virtual void OnEndLoadItem(string bstrItemName, object vData, object vResult) {
            IAdViewerEvents_OnEndLoadItemEvent e = new IAdViewerEvents_OnEndLoadItemEvent(bstrItemName, vData, vResult);
            parent.RaiseOnOnEndLoadItem(parent, e);
        }
        
        /// <summary>
        /// Forwards both arguments of this two-argument callback unchanged, type first and data
        /// second.
        /// </summary>
        public virtual void OnBeginLoadItem(string bstrItemType, object vData) {
            IAdViewerEvents_OnBeginLoadItemEvent e = new IAdViewerEvents_OnBeginLoadItemEvent(bstrItemType, vData);
            parent.RaiseOnOnBeginLoadItem(parent, e);
        }
        
        /// <summary>
        /// Forwards the node and pHandled as object references. Neither is cast or checked here, so
        /// a null node reaches the Raise call as null.
        /// </summary>
        public virtual void OnSelectObject(object piAdPageObjectNode, object pHandled) {
            IAdViewerEvents_OnSelectObjectEvent e = new IAdViewerEvents_OnSelectObjectEvent(piAdPageObjectNode, pHandled);
            parent.RaiseOnOnSelectObject(parent, e);
        }
        
        /// <summary>
        /// Has no handled argument, so the holder carries only the node that the callback received.
        /// </summary>
        public virtual void OnLeaveObject(object piAdPageObjectNode) {
            IAdViewerEvents_OnLeaveObjectEvent e = new IAdViewerEvents_OnLeaveObjectEvent(piAdPageObjectNode);
            parent.RaiseOnOnLeaveObject(parent, e);
        }
        
        /// <summary>
        /// Follows the same wrap-and-raise steps as the select callback but uses the over-object
        /// holder and Raise method. Mixing these up would compile only if the types also matched,
        /// which they do not.
        /// </summary>
        public virtual void OnOverObject(object piAdPageObjectNode, object pHandled) {
            IAdViewerEvents_OnOverObjectEvent e = new IAdViewerEvents_OnOverObjectEvent(piAdPageObjectNode, pHandled);
            parent.RaiseOnOnOverObject(parent, e);
        }
        
        /// <summary>
        /// Passes wChar through as an int with no conversion, wrapping it with pHandled in a new
        /// key-up holder.
        /// </summary>
        public virtual void OnKeyUp(int wChar, object pHandled) {
            IAdViewerEvents_OnKeyUpEvent e = new IAdViewerEvents_OnKeyUpEvent(wChar, pHandled);
            parent.RaiseOnOnKeyUp(parent, e);
        }
        
        /// <summary>
        /// Mirrors the key-up callback but builds a key-down holder and calls the key-down Raise
        /// method, so the two stay distinguishable to handlers.
        /// </summary>
        public virtual void OnKeyDown(int wChar, object pHandled) {
            IAdViewerEvents_OnKeyDownEvent e = new IAdViewerEvents_OnKeyDownEvent(wChar, pHandled);
            parent.RaiseOnOnKeyDown(parent, e);
        }
        
        /// <summary>
        /// Forwards the coordinates and link without any pHandled, since the leave-URL holder has
        /// no such field.
        /// </summary>
        public virtual void OnLeaveURL(int nX, int nY, object pLink) {
            IAdViewerEvents_OnLeaveURLEvent e = new IAdViewerEvents_OnLeaveURLEvent(nX, nY, pLink);
            parent.RaiseOnOnLeaveURL(parent, e);
        }
        
        /// <summary>
        /// Argument order nX, nY, pLink, pHandled matches the holder's constructor one to one.
        /// </summary>
        public virtual void OnOverURL(int nX, int nY, object pLink, object pHandled) {
            IAdViewerEvents_OnOverURLEvent e = new IAdViewerEvents_OnOverURLEvent(nX, nY, pLink, pHandled);
            parent.RaiseOnOnOverURL(parent, e);
        }
        
        /// <summary>
        /// Forwards the link, index and pHandled. The int nIndex sits between two object arguments,
        /// so a misordered call here would fail to compile rather than mislabel silently.
        /// </summary>
        public virtual void OnExecuteURL(object piAdPageLink, int nIndex, object pHandled) {
            IAdViewerEvents_OnExecuteURLEvent e = new IAdViewerEvents_OnExecuteURLEvent(piAdPageLink, nIndex, pHandled);
            parent.RaiseOnOnExecuteURL(parent, e);
        }
        
        /// <summary>
        /// Passes the three ints straight through in order. A call with (10, 20, 3, h) reaches the
        /// Raise method as a holder with nX=10, nY=20 and nWheeldelta=3.
        /// </summary>
        public virtual void OnMouseWheel(int nX, int nY, int nWheeldelta, object pHandled) {
            IAdViewerEvents_OnMouseWheelEvent e = new IAdViewerEvents_OnMouseWheelEvent(nX, nY, nWheeldelta, pHandled);
            parent.RaiseOnOnMouseWheel(parent, e);
        }
        
        /// <summary>
        /// Each button callback from here on builds its own holder type and calls its own Raise
        /// method. The shared nX, nY, pHandled layout means only these two names keep the events
        /// apart.
        /// </summary>
        public virtual void OnRButtonDblClick(int nX, int nY, object pHandled) {
            IAdViewerEvents_OnRButtonDblClickEvent e = new IAdViewerEvents_OnRButtonDblClickEvent(nX, nY, pHandled);
            parent.RaiseOnOnRButtonDblClick(parent, e);
        }
        
        public virtual void OnRButtonUp(int nX, int nY, object pHandled) {
            IAdViewerEvents_OnRButtonUpEvent e = new IAdViewerEvents_OnRButtonUpEvent(nX, nY, pHandled);
            parent.RaiseOnOnRButtonUp(parent, e);
        }
        
        /// <summary>
        /// Raises the press event on the right button, with the same argument flow as the release
        /// and double-click callbacks above.
        /// </summary>
        public virtual void OnRButtonDown(int nX, int nY, object pHandled) {
            IAdViewerEvents_OnRButtonDownEvent e = new IAdViewerEvents_OnRButtonDownEvent(nX, nY, pHandled);
            parent.RaiseOnOnRButtonDown(parent, e);
        }
        
        public virtual void OnMButtonDblClick(int nX, int nY, object pHandled) {
            IAdViewerEvents_OnMButtonDblClickEvent e = new IAdViewerEvents_OnMButtonDblClickEvent(nX, nY, pHandled);
            parent.RaiseOnOnMButtonDblClick(parent, e);
        }
        
        public virtual void OnMButtonUp(int nX, int nY, object pHandled) {
            IAdViewerEvents_OnMButtonUpEvent e = new IAdViewerEvents_OnMButtonUpEvent(nX, nY, pHandled);
            parent.RaiseOnOnMButtonUp(parent, e);
        }
        
        /// <summary>
        /// Forwards the middle-button press. A new holder per call means handlers never see
        /// coordinates left over from an earlier event.
        /// </summary>
        public virtual void OnMButtonDown(int nX, int nY, object pHandled) {
            IAdViewerEvents_OnMButtonDownEvent e = new IAdViewerEvents_OnMButtonDownEvent(nX, nY, pHandled);
            parent.RaiseOnOnMButtonDown(parent, e);
        }
        
        public virtual void OnLButtonDblClick(int nX, int nY, object pHandled) {
            IAdViewerEvents_OnLButtonDblClickEvent e = new IAdViewerEvents_OnLButtonDblClickEvent(nX, nY, pHandled);
            parent.RaiseOnOnLButtonDblClick(parent, e);
        }
        
        public virtual void OnLButtonUp(int nX, int nY, object pHandled) {
            IAdViewerEvents_OnLButtonUpEvent e = new IAdViewerEvents_OnLButtonUpEvent(nX, nY, pHandled);
            parent.RaiseOnOnLButtonUp(parent, e);
        }
        
        /// <summary>
        /// Forwards the left-button press. An exception thrown by a handler propagates out of this
        /// method, because nothing here catches it.
        /// </summary>
        public virtual void OnLButtonDown(int nX, int nY, object pHandled) {
            IAdViewerEvents_OnLButtonDownEvent e = new IAdViewerEvents_OnLButtonDownEvent(nX, nY, pHandled);
            parent.RaiseOnOnLButtonDown(parent, e);
        }
        
        /// <summary>
        /// Keeps nButtons ahead of the coordinates, matching the mouse-move holder's constructor
        /// order.
        /// </summary>
        public virtual void OnMouseMove(int nButtons, int nX, int nY, object pHandled) {
            IAdViewerEvents_OnMouseMoveEvent e = new IAdViewerEvents_OnMouseMoveEvent(nButtons, nX, nY, pHandled);
            parent.RaiseOnOnMouseMove(parent, e);
        }
        
        /// <summary>
        /// Wraps the int reason and the result reference. vResult is passed by reference identity,
        /// not copied.
        /// </summary>
        public virtual void OnEndDraw(int nReason, object vResult) {
            IAdViewerEvents_OnEndDrawEvent e = new IAdViewerEvents_OnEndDrawEvent(nReason, vResult);
            parent.RaiseOnOnEndDraw(parent, e);
        }
        
        /// <summary>
        /// Wraps nReason and pVal in the begin-draw holder and raises it, following the same steps
        /// as every other callback here.
        /// </summary>
        public virtual void OnBeginDraw(int nReason, object pVal) {
            IAdViewerEvents_OnBeginDrawEvent e = new IAdViewerEvents_OnBeginDrawEvent(nReason, pVal);
            parent.RaiseOnOnBeginDraw(parent, e);
        }
    }
    

    /// <summary>
    ///OnBeginDrawイベントのイベント・ハンドラを表します。
    /// </summary>
    public delegate void IAdViewerEvents_OnBeginDrawEventHandler(object sender, IAdViewerEvents_OnBeginDrawEvent e);
    
    /// <summary>
    ///OnBeginLoadItemイベントのイベント・ハンドラを表します。
    /// </summary>
    public delegate void IAdViewerEvents_OnBeginLoadItemEventHandler(object sender, IAdViewerEvents_OnBeginLoadItemEvent e);
    
    /// <summary>
    ///OnCommandイベントのイベント・ハンドラを表します。
    /// </summary>
    public delegate void IAdViewerEvents_OnCommandEventHandler(object sender, IAdViewerEvents_OnCommandEvent e);
    
    /// <summary>
    ///OnEndDrawイベントのイベント・ハンドラを表します。
    /// </summary>
    public delegate void IAdViewerEvents_OnEndDrawEventHandler(object sender, IAdViewerEvents_OnEndDrawEvent e);
    
    /// <summary>
    ///OnEndLoadItemイベントのイベント・ハンドラを表します。
    /// </summary>
    public delegate void IAdViewerEvents_OnEndLoadItemEventHandler(object sender, IAdViewerEvents_OnEndLoadItemEvent e);
    
    /// <summary>
    ///OnExecuteURLイベントのイベント・ハンドラを表します。
    /// </summary>
    public delegate void IAdViewerEvents_OnExecuteURLEventHandler(object sender, IAdViewerEvents_OnExecuteURLEvent e);
    
    /// <summary>
    ///OnInitLoadItemイベントのイベント・ハンドラを表します。
    /// </summary>
    public delegate void IAdViewerEvents_OnInitLoadItemEventHandler(object sender, IAdViewerEvents_OnInitLoadItemEvent e);
    
    /// <summary>
    ///OnKeyDownイベントのイベント・ハンドラを表します。
    /// </summary>
    public delegate void IAdViewerEvents_OnKeyDownEventHandler(object sender, IAdViewerEvents_OnKeyDownEvent e);
    
    /// <summary>
    ///OnKeyUpイベントのイベント・ハンドラを表します。
    /// </summary>
    public delegate void IAdViewerEvents_OnKeyUpEventHandler(object sender, IAdViewerEvents_OnKeyUpEvent e);
    
    /// <summary>
    ///OnLButtonDblClickイベントのイベント・ハンドラを表します。
    /// </summary>
    public delegate void IAdViewerEvents_OnLButtonDblClickEventHandler(object sender, IAdViewerEvents_OnLButtonDblClickEvent e);
    
    /// <summary>
    ///OnLButtonDownイベントのイベント・ハンドラを表します。
    /// </summary>
    public delegate void IAdViewerEvents_OnLButtonDownEventHandler(object sender, IAdViewerEvents_OnLButtonDownEvent e);
    
    /// <summary>
    ///OnLButtonUpイベントのイベント・ハンドラを表します。
    /// </summary>
    public delegate void IAdViewerEvents_OnLButtonUpEventHandler(object sender, IAdViewerEvents_OnLButtonUpEvent e);
    
    /// <summary>
    ///OnLeaveObjectイベントのイベント・ハンドラを表します。
    /// </summary>
    public delegate void IAdViewerEvents_OnLeaveObjectEventHandler(object sender, IAdViewerEvents_OnLeaveObjectEvent e);
    
    /// <summary>
    ///OnLeaveURLイベントのイベント・ハンドラを表します。
    /// </summary>
    public delegate void IAdViewerEvents_OnLeaveURLEventHandler(object sender, IAdViewerEvents_OnLeaveURLEvent e);
    
    /// <summary>
    ///OnMButtonDblClickイベントのイベント・ハンドラを表します。
    /// </summary>
    public delegate void IAdViewerEvents_OnMButtonDblClickEventHandler(object sender, IAdViewerEvents_OnMButtonDblClickEvent e);
    
    /// <summary>
    ///OnMButtonDownイベントのイベント・ハンドラを表します。
    /// </summary>
    public delegate void IAdViewerEvents_OnMButtonDownEventHandler(object sender, IAdViewerEvents_OnMButtonDownEvent e);
    
    /// <summary>
    ///OnMButtonUpイベントのイベント・ハンドラを表します。
    /// </summary>
    public delegate void IAdViewerEvents_OnMButtonUpEventHandler(object sender, IAdViewerEvents_OnMButtonUpEvent e);
    
    /// <summary>
    ///OnMouseMoveイベントのイベント・ハンドラを表します。
    /// </summary>
    public delegate void IAdViewerEvents_OnMouseMoveEventHandler(object sender, IAdViewerEvents_OnMouseMoveEvent e);
    
    /// <summary>
    ///OnMouseWheelイベントのイベント・ハンドラを表します。
    /// </summary>
    public delegate void IAdViewerEvents_OnMouseWheelEventHandler(object sender, IAdViewerEvents_OnMouseWheelEvent e);
    
    /// <summary>
    ///OnOverObjectイベントのイベント・ハンドラを表します。
    /// </summary>
    public delegate void IAdViewerEvents_OnOverObjectEventHandler(object sender, IAdViewerEvents_OnOverObjectEvent e);
    
    /// <summary>
    ///OnOverURLイベントのイベント・ハンドラを表します。
    /// </summary>
    public delegate void IAdViewerEvents_OnOverURLEventHandler(object sender, IAdViewerEvents_OnOverURLEvent e);
    
    /// <summary>
    ///OnRButtonDblClickイベントのイベント・ハンドラを表します。
    /// </summary>
    public delegate void IAdViewerEvents_OnRButtonDblClickEventHandler(object sender, IAdViewerEvents_OnRButtonDblClickEvent e);
    
    /// <summary>
    ///OnRButtonDownイベントのイベント・ハンドラを表します。
    /// </summary>
    public delegate void IAdViewerEvents_OnRButtonDownEventHandler(object sender, IAdViewerEvents_OnRButtonDownEvent e);
    
    /// <summary>
    ///OnRButtonUpイベントのイベント・ハンドラを表します。
    /// </summary>
    public delegate void IAdViewerEvents_OnRButtonUpEventHandler(object sender, IAdViewerEvents_OnRButtonUpEvent e);
    
    /// <summary>
    ///OnSelectObjectイベントのイベント・ハンドラを表します。
    /// </summary>
    public delegate void IAdViewerEvents_OnSelectObjectEventHandler(object sender, IAdViewerEvents_OnSelectObjectEvent e);
    
    /// <summary>
    ///OnShowUiItemイベントのイベント・ハンドラを表します。
    /// </summary>
    public delegate void IAdViewerEvents_OnShowUiItemEventHandler(object sender, IAdViewerEvents_OnShowUiItemEvent e);
    
    /// <summary>
    ///OnUnloadItemイベントのイベント・ハンドラを表します。
    /// </summary>
    public delegate void IAdViewerEvents_OnUnloadItemEventHandler(object sender, IAdViewerEvents_OnUnloadItemEvent e);
    
    /// <summary>
    ///OnUpdateUiItemイベントのイベント・ハンドラを表します。
    /// </summary>
    public delegate void IAdViewerEvents_OnUpdateUiItemEventHandler(object sender, IAdViewerEvents_OnUpdateUiItemEvent e);
}
