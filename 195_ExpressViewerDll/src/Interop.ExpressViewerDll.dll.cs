/*
 * Receives calls made through the IAdViewerEvents interface and hands each one on to a delegate
 * stored in a matching public field. Each of the 28 interface methods checks its own field and,
 * when a handler is present, calls it with the same arguments in the same order; when the field is
 * null the call simply returns and the event is dropped. The delegate fields are the only state
 * besides an integer cookie, and all of them start empty, so a handler has an effect only from the
 * moment it is assigned. Nothing here subscribes to or unsubscribes from the event source itself.
 */
namespace ExpressViewerDll
{
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// ClassInterfaceType.None tells the runtime not to build an automatic class interface for COM,
    /// so COM callers reach this object only through the interfaces it implements, which here is
    /// IAdViewerEvents alone.
    /// </summary>
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public sealed class IAdViewerEvents_SinkHelper : IAdViewerEvents
    {

        /// <summary>
        /// Each of these public fields backs exactly one interface method of the same event name,
        /// and null means no handler. Because the fields are public, any code holding the object
        /// can assign, combine or clear a handler directly; a combined multicast delegate runs
        /// every one of its targets for a single event.
        /// </summary>
        public IAdViewerEvents_OnUnloadItemEventHandler m_OnUnloadItemDelegate;

        public IAdViewerEvents_OnInitLoadItemEventHandler m_OnInitLoadItemDelegate;

        public IAdViewerEvents_OnCommandEventHandler m_OnCommandDelegate;

        public IAdViewerEvents_OnUpdateUiItemEventHandler m_OnUpdateUiItemDelegate;

        public IAdViewerEvents_OnShowUiItemEventHandler m_OnShowUiItemDelegate;

        public IAdViewerEvents_OnEndLoadItemEventHandler m_OnEndLoadItemDelegate;

        public IAdViewerEvents_OnBeginLoadItemEventHandler m_OnBeginLoadItemDelegate;

        public IAdViewerEvents_OnSelectObjectEventHandler m_OnSelectObjectDelegate;

        public IAdViewerEvents_OnLeaveObjectEventHandler m_OnLeaveObjectDelegate;

        public IAdViewerEvents_OnOverObjectEventHandler m_OnOverObjectDelegate;

        public IAdViewerEvents_OnKeyUpEventHandler m_OnKeyUpDelegate;

        public IAdViewerEvents_OnKeyDownEventHandler m_OnKeyDownDelegate;

        public IAdViewerEvents_OnLeaveURLEventHandler m_OnLeaveURLDelegate;

        public IAdViewerEvents_OnOverURLEventHandler m_OnOverURLDelegate;

        public IAdViewerEvents_OnExecuteURLEventHandler m_OnExecuteURLDelegate;

        public IAdViewerEvents_OnMouseWheelEventHandler m_OnMouseWheelDelegate;

        public IAdViewerEvents_OnRButtonDblClickEventHandler m_OnRButtonDblClickDelegate;

        public IAdViewerEvents_OnRButtonUpEventHandler m_OnRButtonUpDelegate;

        public IAdViewerEvents_OnRButtonDownEventHandler m_OnRButtonDownDelegate;

        public IAdViewerEvents_OnMButtonDblClickEventHandler m_OnMButtonDblClickDelegate;

        public IAdViewerEvents_OnMButtonUpEventHandler m_OnMButtonUpDelegate;

        public IAdViewerEvents_OnMButtonDownEventHandler m_OnMButtonDownDelegate;

        public IAdViewerEvents_OnLButtonDblClickEventHandler m_OnLButtonDblClickDelegate;

        public IAdViewerEvents_OnLButtonUpEventHandler m_OnLButtonUpDelegate;

        public IAdViewerEvents_OnLButtonDownEventHandler m_OnLButtonDownDelegate;

        public IAdViewerEvents_OnMouseMoveEventHandler m_OnMouseMoveDelegate;

        public IAdViewerEvents_OnEndDrawEventHandler m_OnEndDrawDelegate;

        public IAdViewerEvents_OnBeginDrawEventHandler m_OnBeginDrawDelegate;

        /// <summary>
        /// Set to zero by the constructor and never read or changed by any method of this class, so
        /// its meaning depends entirely on the code that creates and holds the helper.
        /// </summary>
        public int m_dwCookie;


        /// <summary>
        /// All forwarding methods follow this shape: a null field makes the call a silent no-op, so
        /// an event nobody listens to raises nothing. An exception thrown by the handler is not
        /// caught here and travels back to whoever invoked the interface method.
        /// </summary>
        public void OnUnloadItem(string a, object b, object c, object d)
        {
            if ((this.m_OnUnloadItemDelegate != null))
            {
                this.m_OnUnloadItemDelegate(a, b, c, d);
                return;
            }
        }
        
        /// <summary>
        /// Same four-argument shape as OnUnloadItem, a string followed by three objects, forwarded
        /// unchanged.
        /// </summary>
        public void OnInitLoadItem(string a, object b, object c, object d)
        {
            if ((this.m_OnInitLoadItemDelegate != null))
            {
                this.m_OnInitLoadItemDelegate(a, b, c, d);
                return;
            }
        }
        
        /// <summary>
        /// Takes three integers and then an object, unlike the item events before it, which start
        /// with a string; the delegate type must keep this exact parameter order for the call to
        /// compile.
        /// </summary>
        public void OnCommand(int a, int b, int c, object d)
        {
            if ((this.m_OnCommandDelegate != null))
            {
                this.m_OnCommandDelegate(a, b, c, d);
                return;
            }
        }
        
        /// <summary>
        /// Only three arguments here, one fewer than OnShowUiItem below, so the two handler types
        /// are not interchangeable.
        /// </summary>
        public void OnUpdateUiItem(string a, object b, object c)
        {
            if ((this.m_OnUpdateUiItemDelegate != null))
            {
                this.m_OnUpdateUiItemDelegate(a, b, c);
                return;
            }
        }
        
        public void OnShowUiItem(string a, object b, object c, object d)
        {
            if ((this.m_OnShowUiItemDelegate != null))
            {
                this.m_OnShowUiItemDelegate(a, b, c, d);
                return;
            }
        }
        
        public void OnEndLoadItem(string a, object b, object c)
        {
            if ((this.m_OnEndLoadItemDelegate != null))
            {
                this.m_OnEndLoadItemDelegate(a, b, c);
                return;
            }
        }
        
        /// <summary>
        /// The shortest of the load-item callbacks, forwarding just a string and one object.
        /// </summary>
        public void OnBeginLoadItem(string a, object b)
        {
            if ((this.m_OnBeginLoadItemDelegate != null))
            {
                this.m_OnBeginLoadItemDelegate(a, b);
                return;
            }
        }
        
        /// <summary>
        /// Object events carry only object arguments; OnLeaveObject below passes a single one,
        /// while select and over pass two.
        /// </summary>
        public void OnSelectObject(object a, object b)
        {
            if ((this.m_OnSelectObjectDelegate != null))
            {
                this.m_OnSelectObjectDelegate(a, b);
                return;
            }
        }
        
        public void OnLeaveObject(object a)
        {
            if ((this.m_OnLeaveObjectDelegate != null))
            {
                this.m_OnLeaveObjectDelegate(a);
                return;
            }
        }
        
        public void OnOverObject(object a, object b)
        {
            if ((this.m_OnOverObjectDelegate != null))
            {
                this.m_OnOverObjectDelegate(a, b);
                return;
            }
        }
        
        /// <summary>
        /// Key events pass an integer first and an object second; the integer is forwarded without
        /// any conversion or range check.
        /// </summary>
        public void OnKeyUp(int a, object b)
        {
            if ((this.m_OnKeyUpDelegate != null))
            {
                this.m_OnKeyUpDelegate(a, b);
                return;
            }
        }
        
        public void OnKeyDown(int a, object b)
        {
            if ((this.m_OnKeyDownDelegate != null))
            {
                this.m_OnKeyDownDelegate(a, b);
                return;
            }
        }

        /// <summary>
        /// The URL events differ in their argument lists: leave passes two integers and an object,
        /// over adds a second object, and execute below starts with an object rather than an
        /// integer.
        /// </summary>
        public void OnLeaveURL(int a, int b, object c)
        {
            if ((this.m_OnLeaveURLDelegate != null))
            {
                this.m_OnLeaveURLDelegate(a, b, c);
                return;
            }
        }
        
        public void OnOverURL(int a, int b, object c, object d)
        {
            if ((this.m_OnOverURLDelegate != null))
            {
                this.m_OnOverURLDelegate(a, b, c, d);
                return;
            }
        }
        
        /// <summary>
        /// The first argument is an object here, while the other URL callbacks begin with integers,
        /// so reordering parameters while editing would break the match with the handler type.
        /// </summary>
        public void OnExecuteURL(object a, int b, object c)
        {
            if ((this.m_OnExecuteURLDelegate != null))
            {
                this.m_OnExecuteURLDelegate(a, b, c);
                return;
            }
        }
        
        /// <summary>
        /// Wheel and mouse-move events take three integers before the trailing object, while every
        /// button event below takes only two.
        /// </summary>
        public void OnMouseWheel(int a, int b, int c, object d)
        {
            if ((this.m_OnMouseWheelDelegate != null))
            {
                this.m_OnMouseWheelDelegate(a, b, c, d);
                return;
            }
        }
        
        /// <summary>
        /// The nine button callbacks, double-click, up and down for the right, middle and left
        /// buttons, share the signature of two integers and an object and differ only in which
        /// field they read.
        /// </summary>
        public void OnRButtonDblClick(int a, int b, object c)
        {
            if ((this.m_OnRButtonDblClickDelegate != null))
            {
                this.m_OnRButtonDblClickDelegate(a, b, c);
                return;
            }
        }
        
        public void OnRButtonUp(int a, int b, object c)
        {
            if ((this.m_OnRButtonUpDelegate != null))
            {
                this.m_OnRButtonUpDelegate(a, b, c);
                return;
            }
        }
        
        public void OnRButtonDown(int a, int b, object c)
        {
            if ((this.m_OnRButtonDownDelegate != null))
            {
                this.m_OnRButtonDownDelegate(a, b, c);
                return;
            }
        }
        
        public void OnMButtonDblClick(int a, int b, object c)
        {
            if ((this.m_OnMButtonDblClickDelegate != null))
            {
                this.m_OnMButtonDblClickDelegate(a, b, c);
                return;
            }
        }
        
        public void OnMButtonUp(int a, int b, object c)
        {
            if ((this.m_OnMButtonUpDelegate != null))
            {
                this.m_OnMButtonUpDelegate(a, b, c);
                return;
            }
        }
        
        public void OnMButtonDown(int a, int b, object c)
        {
            if ((this.m_OnMButtonDownDelegate != null))
            {
                this.m_OnMButtonDownDelegate(a, b, c);
                return;
            }
        }
        
        public void OnLButtonDblClick(int a, int b, object c)
        {
            if ((this.m_OnLButtonDblClickDelegate != null))
            {
                this.m_OnLButtonDblClickDelegate(a, b, c);
                return;
            }
        }
        
        public void OnLButtonUp(int a, int b, object c)
        {
            if ((this.m_OnLButtonUpDelegate != null))
            {
                this.m_OnLButtonUpDelegate(a, b, c);
                return;
            }
        }
        
        public void OnLButtonDown(int a, int b, object c)
        {
            if ((this.m_OnLButtonDownDelegate != null))
            {
                this.m_OnLButtonDownDelegate(a, b, c);
                return;
            }
        }
        
        /// <summary>
        /// Like the wheel event, this one forwards three integers and an object; mouse-move
        /// callbacks can arrive often, so handler cost here adds up per event.
        /// </summary>
        public void OnMouseMove(int a, int b, int c, object d)
        {
            if ((this.m_OnMouseMoveDelegate != null))
            {
                this.m_OnMouseMoveDelegate(a, b, c, d);
                return;
            }
        }
        
        /// <summary>
        /// Drawing notifications pass one integer and one object; OnEndDraw and OnBeginDraw below
        /// are independent, and nothing here enforces that a begin precedes an end.
        /// </summary>
        public void OnEndDraw(int a, object b)
        {
            if ((this.m_OnEndDrawDelegate != null))
            {
                this.m_OnEndDrawDelegate(a, b);
                return;
            }
        }
        
        public void OnBeginDraw(int a, object b)
        {
            if ((this.m_OnBeginDrawDelegate != null))
            {
                this.m_OnBeginDrawDelegate(a, b);
                return;
            }
        }

        /// <summary>
        /// The internal constructor lets only code inside this assembly create the helper. The
        /// explicit assignments repeat the default values fields already have in C#, zero for the
        /// cookie and null for every delegate, so a new instance forwards nothing until handlers
        /// are set.
        /// </summary>
        internal IAdViewerEvents_SinkHelper()
        {
            this.m_dwCookie = 0;
            this.m_OnUnloadItemDelegate = null;
            this.m_OnInitLoadItemDelegate = null;
            this.m_OnCommandDelegate = null;
            this.m_OnUpdateUiItemDelegate = null;
            this.m_OnShowUiItemDelegate = null;
            this.m_OnEndLoadItemDelegate = null;
            this.m_OnBeginLoadItemDelegate = null;
            this.m_OnSelectObjectDelegate = null;
            this.m_OnLeaveObjectDelegate = null;
            this.m_OnOverObjectDelegate = null;
            this.m_OnKeyUpDelegate = null;
            this.m_OnKeyDownDelegate = null;
            this.m_OnLeaveURLDelegate = null;
            this.m_OnOverURLDelegate = null;
            this.m_OnExecuteURLDelegate = null;
            this.m_OnMouseWheelDelegate = null;
            this.m_OnRButtonDblClickDelegate = null;
            this.m_OnRButtonUpDelegate = null;
            this.m_OnRButtonDownDelegate = null;
            this.m_OnMButtonDblClickDelegate = null;
            this.m_OnMButtonUpDelegate = null;
            this.m_OnMButtonDownDelegate = null;
            this.m_OnLButtonDblClickDelegate = null;
            this.m_OnLButtonUpDelegate = null;
            this.m_OnLButtonDownDelegate = null;
            this.m_OnMouseMoveDelegate = null;
            this.m_OnEndDrawDelegate = null;
            this.m_OnBeginDrawDelegate = null;
        }
    }
}
