namespace Mirilix
{
    namespace Interop
    {
        namespace acad
        {
            #region _DAcadApplicationEventsBroker Interface

            /// <summary>
            /// Holds one delegate per application event plus a cookie. It is a plain .NET
            /// interface, not a COM one, so member order here has no effect on binding.
            /// </summary>
            public interface _DAcadApplicationEventsBroker
            {
                // No member listed, please check the documentation for specific information.
                _DAcadApplicationEvents_SysVarChangedEventHandler SysVarChangedDelegate { get; set; }
                // No member listed, please check the documentation for specific information.
                _DAcadApplicationEvents_NewDrawingEventHandler NewDrawingDelegate { get; set; }
                // No member listed, please check the documentation for specific information.
                _DAcadApplicationEvents_AppActivateEventHandler AppActivateDelegate { get; set; }
                // No member listed, please check the documentation for specific information.
                _DAcadApplicationEvents_AppDeactivateEventHandler AppDeactivateDelegate { get; set; }
                // No member listed, please check the documentation for specific information.
                _DAcadApplicationEvents_WindowMovedOrResizedEventHandler WindowMovedOrResizedDelegate { get; set; }
                // No member listed, please check the documentation for specific information.
                _DAcadApplicationEvents_BeginModalEventHandler BeginModalDelegate { get; set; }
                // No member listed, please check the documentation for specific information.
                _DAcadApplicationEvents_EndModalEventHandler EndModalDelegate { get; set; }
                // No member listed, please check the documentation for specific information.
                _DAcadApplicationEvents_BeginQuitEventHandler BeginQuitDelegate { get; set; }
                // No member listed, please check the documentation for specific information.
                _DAcadApplicationEvents_BeginFileDropEventHandler BeginFileDropDelegate { get; set; }
                // No member listed, please check the documentation for specific information.
                _DAcadApplicationEvents_ARXLoadedEventHandler ARXLoadedDelegate { get; set; }
                // No member listed, please check the documentation for specific information.
                _DAcadApplicationEvents_ARXUnloadedEventHandler ARXUnloadedDelegate { get; set; }
                // No member listed, please check the documentation for specific information.
                _DAcadApplicationEvents_BeginPlotEventHandler BeginPlotDelegate { get; set; }
                // No member listed, please check the documentation for specific information.
                _DAcadApplicationEvents_EndPlotEventHandler EndPlotDelegate { get; set; }
                /// <summary>
                /// Each property's type is the matching event delegate, so a handler's signature
                /// must match the event method's parameters, ref included.
                /// </summary>
                _DAcadApplicationEvents_BeginSaveEventHandler BeginSaveDelegate { get; set; }
                _DAcadApplicationEvents_EndSaveEventHandler EndSaveDelegate { get; set; }
                _DAcadApplicationEvents_BeginOpenEventHandler BeginOpenDelegate { get; set; }
                _DAcadApplicationEvents_EndOpenEventHandler EndOpenDelegate { get; set; }
                _DAcadApplicationEvents_BeginCommandEventHandler BeginCommandDelegate { get; set; }
                _DAcadApplicationEvents_EndCommandEventHandler EndCommandDelegate { get; set; }
                // No member listed, please check the documentation for specific information.
                _DAcadApplicationEvents_BeginLispEventHandler BeginLispDelegate { get; set; }
                // No member listed, please check the documentation for specific information.
                _DAcadApplicationEvents_EndLispEventHandler EndLispDelegate { get; set; }
                // No member listed, please check the documentation for specific information.
                _DAcadApplicationEvents_LispCancelledEventHandler LispCancelledDelegate { get; set; }
                // No member listed, please check the documentation for specific information.
                _DAcadApplicationEvents_WindowChangedEventHandler WindowChangedDelegate { get; set; }
                /// <summary>
                /// DwCookie is an int. In the COM connection-point pattern, the cookie returned by
                /// Advise is what Unadvise needs, so overwriting it loses the way to disconnect.
                /// </summary>
                int DwCookie { get; set; }
            }
            #endregion

            #region _DAcadApplicationEvents Interface
            /// <summary>
            /// Each delegate mirrors one _DAcadApplicationEvents method, parameter for parameter.
            /// Changing a signature here without changing the interface leaves the two out of step.
            /// </summary>
            public delegate void _DAcadApplicationEvents_ARXLoadedEventHandler(string AppName);
            public delegate void _DAcadApplicationEvents_ARXUnloadedEventHandler(string AppName);
            public delegate void _DAcadApplicationEvents_AppActivateEventHandler();
            public delegate void _DAcadApplicationEvents_AppDeactivateEventHandler();
            public delegate void _DAcadApplicationEvents_BeginCommandEventHandler(string CommandName);
            /// <summary>
            /// Cancel is ref, as on the event interface. A handler must assign the parameter
            /// itself, not a local copy, for the value to reach the program.
            /// </summary>
            public delegate void _DAcadApplicationEvents_BeginFileDropEventHandler(string FileName, ref bool Cancel);
            public delegate void _DAcadApplicationEvents_BeginLispEventHandler(string FirstLine);
            public delegate void _DAcadApplicationEvents_BeginModalEventHandler();
            /// <summary>
            /// FileName is a ref string, so an assignment to it is seen by the caller after the
            /// handler returns.
            /// </summary>
            public delegate void _DAcadApplicationEvents_BeginOpenEventHandler(ref string FileName);
            public delegate void _DAcadApplicationEvents_BeginPlotEventHandler(string DrawingName);
            /// <summary>
            /// The same by-ref Cancel rule as BeginFileDrop applies here.
            /// </summary>
            public delegate void _DAcadApplicationEvents_BeginQuitEventHandler(ref bool Cancel);
            #endregion

        }
    }
}
